/*
 * Tests two dictionary-like collections. In HashTable, Add replaces an existing key's value, a
 * null key is not stored and a missing key reads as null. In HashTableString, Add also replaces,
 * but a missing key throws KeyNotFoundException, as a plain Dictionary does.
 */
using System.Collections.Generic;
using GalmeVo.WPF.Presentation.Compatible;
using Xunit;

namespace Program.Tests.GalmeVoWPFPresentation
{
    public class CompatibleTests
    {
        [Fact]
        public void HashTableReadsMissingKeysAsNullAndAddOverwrites()
        {
            var table = new HashTable();
            table.Add("a", 1);
            table.Add("a", 2);
            table.Add(null, 3);

            Assert.Equal(2, table["a"]);
            Assert.Null(table["missing"]);
            Assert.Equal(new List<string> { "a" }, table.Keys);
            Assert.True(table.Contains("a"));
        }

        [Fact]
        public void HashTableStringThrowsForAMissingKey()
        {
            var table = new HashTableString();
            table.Add("k", "v");
            table.Add("k", "w");

            Assert.Equal("w", table["k"]);
            Assert.Throws<KeyNotFoundException>(() => table["missing"]);
        }
    }
}
