using SolriNia.WPF.Controls;
using PrinoVia.Helpers;
using System;
using System.Windows.Controls.Primitives;

namespace SolriNia.WPF.MapOptions
{
    class MapOptionsHelper
    {
        #region Public Method

        /// <summary>
        /// Shows a popup with the given string.
        /// </summary>
        /// <param name="pmPopupMessage">Popup to display the message.</param>
        /// <param name="pmText">Message to be shown.</param>
        public static void ShowMessagePopup(Popup pmPopupMessage, string pmText)
        {
            // Any failure while building or opening the popup is only logged, so the caller never
            // sees an exception and the message may simply not appear.
            try
            {
                // Each call replaces the popup's content, so only the latest message is shown.
                pmPopupMessage.Child = new MessageControl
                {
                    Title = "Starlight+ - Maps",
                    Message = pmText
                };
                pmPopupMessage.IsOpen = true;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        #endregion Public Methods
    }
}
