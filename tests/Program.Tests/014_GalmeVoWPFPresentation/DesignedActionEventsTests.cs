using System;
using System.Collections.Generic;
using CalvoVia.Controls;
using CalvoVia.Server;
using Xunit;

namespace Program.Tests.GalmeVoWPFPresentation
{
    public class DesignedActionEventsTests
    {
        [Fact]
        public void AClickActionStoredByTheDesignerIsFoundByTheRuntimeClickEvent()
        {
            // The designer stores the chosen trigger name as the action's event (FillAction); the
            // runtime's BuildObjects.GetFilteredAction and StarObj.GetNrRelevantActions, which need
            // WPF, match an object's actions by equality with OnClick or MouseLeftButtonUp.
            Assert.True(Enum.TryParse("Click", out EActionEvent stored));
            var action = new ServerAction { ActionEvent = stored, ActionType = EActionType.SetPage };
            var button = new PresBaseObj { Name = "Btn", Actions = new List<ServerAction> { action } };

            Assert.Same(action, button.Actions.Find(a => a.ActionEvent == EActionEvent.OnClick));
            Assert.Same(action, button.Actions.Find(a => a.ActionEvent == EActionEvent.MouseLeftButtonUp));
        }
    }
}
