/*
 * Checks the text that ToString gives for a server action and for a table object.
 */
using CalvoVia.Controls;
using CalvoVia.Controls.Table;
using CalvoVia.Server;
using Xunit;

namespace Program.Tests.CalvoVia
{
    public class ShownTypeNamesTests
    {
        [Fact]
        public void ActionsAndObjectsShowTheirTypesFirstDeclaredNameNotAnAlias()
        {
            // ExportToExcel is shown as "Export" and RecalcSource as "Recalc", not by the member
            // names used to set them.
            Assert.Equal("Export", new ServerAction { ActionType = EActionType.ExportToExcel }.ToString());
            Assert.Equal("Recalc", new ServerAction { ActionType = EActionType.RecalcSource }.ToString());
            // A table object shows the word "Table" and then "Sales".
            Assert.Equal("Table Sales", new TableBaseObj("Sales", "1", "Sales", 0, 0, 10, 10) { ObjectType = PresBaseObj.EObjectType.PublicTableDoc }.ToString());
        }
    }
}
