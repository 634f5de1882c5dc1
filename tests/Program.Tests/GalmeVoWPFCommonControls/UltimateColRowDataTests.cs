/*
 * Tests how setting ColRowData.ResolvedTyp to an EColRowType name changes the StarUltimateColRow
 * it wraps. Make builds a data/row pair with matching keys and a CountingCommand as RebuildKeys,
 * so each test can count rebuild requests. Switching to TopArea clears every key and asks for one
 * rebuild. Switching a keyed row to Formula keeps its key without a rebuild, while an unkeyed row
 * switched to Data asks for one. A HandleArea row ignores the change.
 */
using System;
using System.Windows.Input;
using CalvoVia.AllPower;
using GalmeVo.WPF.CommonControls.UltimateDesigner;
using Xunit;

namespace Program.Tests.GalmeVoWPFCommonControls
{
    public class UltimateColRowDataTests
    {
        /// <summary>
        /// CanExecute always returns true and CanExecuteChanged ignores handlers, so Count equals
        /// the number of Execute calls.
        /// </summary>
        private sealed class CountingCommand : ICommand
        {
            public int Count { get; private set; }
            public event EventHandler CanExecuteChanged { add { } remove { } }
            public bool CanExecute(object parameter) => true;
            public void Execute(object parameter) => Count++;
        }

        private static (ColRowData, StarUltimateColRow, CountingCommand) Make(ColRowDefinition.EColRowType type, string key)
        {
            var colRow = new StarUltimateColRow { ColRowType = type, Key = key, GridKey = key };
            var rebuild = new CountingCommand();
            var data = new ColRowData { StarUltimateColRow = colRow, Key = key, RebuildKeys = rebuild };
            return (data, colRow, rebuild);
        }

        [Fact]
        public void ChangingToAKeylessTypeClearsTheKeysAndRebuildsTheOthers()
        {
            var (data, colRow, rebuild) = Make(ColRowDefinition.EColRowType.Data, "[K1]");

            // ResolvedTyp takes the enum member's name as a string, hence nameof.
            data.ResolvedTyp = nameof(ColRowDefinition.EColRowType.TopArea);

            Assert.Equal(ColRowDefinition.EColRowType.TopArea, colRow.ColRowType);
            Assert.Equal(1, rebuild.Count);
            Assert.Equal(string.Empty, data.Key);
            Assert.Equal(string.Empty, colRow.Key);
            Assert.Equal(string.Empty, colRow.GridKey);
            // A row without a key shows "-" on its button.
            Assert.Equal("-", data.TextForButton);
        }

        [Fact]
        public void AKeyedTypeAsksForAKeyOnlyWhenItHasNone()
        {
            var (keyed, keyedRow, keyedRebuild) = Make(ColRowDefinition.EColRowType.Data, "[K1]");
            keyed.ResolvedTyp = nameof(ColRowDefinition.EColRowType.Formula);
            Assert.Equal(ColRowDefinition.EColRowType.Formula, keyedRow.ColRowType);
            Assert.Equal(0, keyedRebuild.Count);
            Assert.Equal("[K1]", keyed.Key);

            var (unkeyed, _, unkeyedRebuild) = Make(ColRowDefinition.EColRowType.TopArea, "");
            unkeyed.ResolvedTyp = nameof(ColRowDefinition.EColRowType.Data);
            Assert.Equal(1, unkeyedRebuild.Count);
        }

        [Fact]
        public void AHandleAreaRowKeepsItsTypeAndKey()
        {
            var (data, colRow, rebuild) = Make(ColRowDefinition.EColRowType.HandleArea, "[H]");

            data.ResolvedTyp = nameof(ColRowDefinition.EColRowType.Formula);

            // The value is read back as "FirstCol", not the name that was set, and the row's type
            // and key are untouched.
            Assert.Equal("FirstCol", data.ResolvedTyp);
            Assert.Equal(ColRowDefinition.EColRowType.HandleArea, colRow.ColRowType);
            Assert.Equal("[H]", colRow.Key);
            Assert.Equal(0, rebuild.Count);
        }
    }
}
