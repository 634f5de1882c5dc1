#region NameSpaces

using System;
using System.Windows.Controls;


#endregion NameSpaces

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// TextBlock mit zusätzlicher Funktionalität.
    /// Die Funktionalität basiert darauf, dass in diesem Control ein 
    /// Ereignis-Behandlungsmethode angebunden werden kann die dann aufgerufen wird, wenn 
    /// die Anzeige des TextBlocks-Inhaltes geändert wird.
    /// </summary>
    public class LanravanTextBlock : TextBlock
    {
        /// <summary>
        /// Hier wird eine Ereignis-Behandlungsmethode definiert die dann aufgerufen wird, wenn 
        /// sich die Anzeige des Inhaltes ändert
        /// </summary>
        public event Action<object, string>? ChangeDisplayTextOnSelectionChanged;

        #region Protected Methods

        /// <summary>
        /// Derived controls call this to raise the event; without subscribers nothing happens.
        /// </summary>
        protected virtual void OnChangeDisplayTextOnSelectionChanged(object sender,string text)
        {
            ChangeDisplayTextOnSelectionChanged?.Invoke(sender, text);
        }
        #endregion Protected Methods
    }
}
