using System.Runtime.CompilerServices;
using CalvoVia.Controls;
using CalvoVia.Server;
using GalmeVo.WPF.Presentation.MainPage;
using Xunit;

namespace Program.Tests.GalmeVoWPFPresentation
{
    public class DesignedScriptActionTests
    {
        [Fact]
        public void AVbActionStoredByTheDesignerRunsTheScriptMethodTheDesignerWroteForIt()
        {
            // The designer's "EditVBAction" (InsertActionCommand) stores a Script action and opens
            // the object script at Name_Event_UiD (EditObjectScriptCommand); the actions tab offers
            // the same editor for Execute. StarObj.ExecuteInternalAction, which needs WPF, runs an
            // Execute action through BuildScripts.ExecuteObjectScript, which calls the method
            // GetMethodName names (BuildScripts is made without its constructor, whose main page
            // type needs WPF).
            var stored = new ServerAction { ActionType = EActionType.Script, ActionEvent = EActionEvent.MouseEnter, UiD = "a1b2c3" };
            var button = new PresBaseObj { Name = "Btn1" };

            Assert.Equal(EActionType.Execute, stored.ActionType);
            Assert.Equal("Btn1_MouseEnter_a1b", ((BuildScripts)RuntimeHelpers.GetUninitializedObject(typeof(BuildScripts))).GetMethodName(button, stored, false));
        }
    }
}
