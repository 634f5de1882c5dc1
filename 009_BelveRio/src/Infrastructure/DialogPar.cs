/*
 * Holds the settings for showing a dialog: size, title, content, button captions, window options,
 * and callbacks for enabling, validating, confirming and cancelling. The constructor sets
 * fallbacks for a 400-by-200 resizable, maximizable, localized dialog with no icon. Setting
 * DialogType fills in localized button captions for that type, and the type also decides which
 * DialogResult the cancel and secondary buttons report. Localize is meant to run after all
 * properties are set. It translates the captions, title and string content in place and clears the
 * validation and OK-pressed callbacks for Ok, DialogClose and YesNoCancel dialogs.
 */
using System;

namespace BelveRio.Infrastructure
{
    using Helpers;
    using GalmeVo.WPF.Localization;

    public class DialogPar
    {
        /// <summary>
        /// Left null by the constructor, unlike the cancel and secondary texts. It gets a value
        /// only from PrimaryButtonText or the DialogType setter.
        /// </summary>
        private string primaryButtonText;
        private string cancelButtonText;
        private string secondaryButtonText;
        private int width;
        private int height;
        private object content;
        private string title;
        private Func<bool> canExecuteOkFunc;
        /// <summary>
        /// Cleared by Localize for Ok, DialogClose and YesNoCancel dialogs, together with
        /// okPressedFunc.
        /// </summary>
        private Func<bool> validate4ok;
        private bool canMaximize;
        private bool canResize;
        private bool isLocalized;
        private bool canDownSize;
        private DialogType dialogType;
        private DialogIcon dialogIcon;
        private Func<bool> okPressedFunc;
        private Action cancelPressed;
        private bool isOkButtonDefault;
        private bool showInTaskbar;


        /// <summary>
        /// Set default fallback values...
        /// </summary>
        public DialogPar()
        {
            // These start as empty strings rather than null, so Localize's IsNullOrEmpty checks
            // skip them until a caller supplies text.
            title = string.Empty;
            cancelButtonText = string.Empty;
            secondaryButtonText = string.Empty;
            isOkButtonDefault = false;

            // Set through the properties, which only store the values. The result is not shown in
            // the taskbar and not centered.
            CanResize = true;
            CanMaximize = true;
            IsLocalized = true;
            CanDownSize = true;
            Height = 200; 
            Width = 400; 
            dialogIcon = DialogIcon.None;
            okPressedFunc = null;
            cancelPressed = null;
            showInTaskbar = false;
            ShowCenterScreen = false;
        }


        public int Width
        {
            get { return width; }
            set
            {
                width = value;
            }
        }

        public int Height
        {
            get { return height; }
            set
            {
                height = value;
            }
        }

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
            }
        }

        public bool CanMaximize
        {
            get
            {
                return canMaximize;
            }
            set
            {
                canMaximize = value;
            }
        }

        public Func<bool> CanExecuteOkFunc
        {
            get { return canExecuteOkFunc; }
            set { canExecuteOkFunc = value; }
        }

        public Func<bool> OkPressedFunc
        {
            get { return okPressedFunc; }
            set { okPressedFunc = value; }
        }

        public Action CancelPressed
        {
            get { return cancelPressed; }
            set { cancelPressed = value; }
        }

        public string PrimaryButtonText
        {
            get { return primaryButtonText; }
            set { primaryButtonText = value; }
        }

        public string CancelButtonText
        {
            get { return cancelButtonText; }
            set { cancelButtonText = value; }
        }

        public string SecondaryButtonText
        {
            get { return secondaryButtonText; }
            set { secondaryButtonText = value; }
        }

        public bool CanResize
        {
            get { return canResize; }
            set { canResize = value; }
        }

        public bool IsLocalized
        {
            get { return isLocalized; }
            set { isLocalized = value; }
        }

        public bool CanDownSize
        {
            get { return canDownSize; }
            set { canDownSize = value; }
        }

        public Func<bool> Validate4OK
        {
            get { return validate4ok; }
            set { validate4ok = value; }
        }

        public object ResultWindow { get; set; }

        public object Parent { get; set; }

        public bool ShowNotModal { get; set; }


        public DialogType DialogType
        {
            get { return dialogType; }

            // This setter overwrites captions chosen earlier, so set DialogType before any custom
            // caption. A type not listed here keeps the current captions. A type that sets only
            // the primary caption keeps the old cancel text, so switching from YesNo to Ok keeps
            // the localized "No" caption.
            set
            {
                dialogType = value;

                if (dialogType == DialogType.Ok)
                {
                    primaryButtonText = "OK".GetLocalized();
                    
                }
                else if (dialogType == DialogType.DialogClose)
                {
                    primaryButtonText = "DialogClose".GetLocalized();
                }
                else if (dialogType == DialogType.OkCancel || dialogType == DialogType.OkClose)
                {
                    primaryButtonText = "OK".GetLocalized();
                    cancelButtonText = "cancel".GetLocalized();
                }
                else if (dialogType == DialogType.YesNo)
                {
                    primaryButtonText = "Yes".GetLocalized();
                    cancelButtonText = "No".GetLocalized();
                }
                else if (dialogType == DialogType.AcceptCancel)
                {
                    primaryButtonText = "AcceptChanges".GetLocalized();
                    cancelButtonText = "cancel".GetLocalized();
                }
                else if (dialogType == DialogType.SelectCancel)
                {
                    primaryButtonText = "Select".GetLocalized();
                    cancelButtonText = "cancel".GetLocalized();
                }
                else if (dialogType == DialogType.AddCancel)
                {
                    primaryButtonText = "Add".GetLocalized();
                    cancelButtonText = "cancel".GetLocalized();
                }
                else if (dialogType == DialogType.RenameCancel)
                {
                    primaryButtonText = "Rename".GetLocalized();
                    cancelButtonText = "cancel".GetLocalized();
                }

                else if (dialogType == DialogType.YesNoCancel)
                {
                    // This is the only type that fills all three captions. The cancel button shows
                    // Cancel and the secondary button shows No, so No is reported as
                    // DialogResult.Secondary rather than DialogResult.No.
                    primaryButtonText = "Yes".GetLocalized();
                    cancelButtonText = "Cancel".GetLocalized();
                    secondaryButtonText = "No".GetLocalized();
                }
            }
        }


        /// <summary>
        /// What the secondary button answers: Cancel in an OkClose dialog, whose callers take it
        /// as delete; Secondary otherwise.
        /// </summary>
        public DialogResult SecondaryButtonResult
        {
            get { return dialogType == DialogType.OkClose ? DialogResult.Cancel : DialogResult.Secondary; }
        }

        /// <summary>
        /// What the cancel button, and closing the window without a button, answer: No in a YesNo
        /// dialog, where it is the No button; None in an OkClose dialog, where it only closes;
        /// Cancel otherwise.
        /// </summary>
        public DialogResult CancelButtonResult
        {
            get { return dialogType == DialogType.YesNo ? DialogResult.No : dialogType == DialogType.OkClose ? DialogResult.None : DialogResult.Cancel; }
        }

        public DialogIcon DialogIcon
        {
            get { return dialogIcon; }
            set { dialogIcon = value; }
        }

       

        public bool IsOkButtonDefault
        {
            get
            {
                return isOkButtonDefault;
            }
            set
            {

                isOkButtonDefault = value;
            }
        }

        public bool ShowInTaskbar
        {
            get { return showInTaskbar; }
            set { showInTaskbar = value; }
        }

        public bool ShowCenterScreen { get; set; }
        /// <summary>
        /// Call it, whenever you want to use the localized properties-> call it after all property
        /// </summary>
        public void Localize()
        {
            // Each text goes through GetLocalized only when non-empty. Captions already produced
            // by the DialogType setter are passed through GetLocalized again here.
            if (!string.IsNullOrEmpty(primaryButtonText))
            {
                primaryButtonText = primaryButtonText.GetLocalized();
            }
            if (!string.IsNullOrEmpty(cancelButtonText))
            {
                cancelButtonText = cancelButtonText.GetLocalized();
            }
            if (!string.IsNullOrEmpty(secondaryButtonText))
            {
                secondaryButtonText = secondaryButtonText.GetLocalized();
            }

         
            // For these types the validation and OK-pressed callbacks are set to null, so any
            // assigned before this call are discarded. CanExecuteOkFunc and CancelPressed are
            // kept.
            if (this.DialogType.IsAnyOf(DialogType.Ok, DialogType.DialogClose, DialogType.YesNoCancel))
            {
                validate4ok = null;
                okPressedFunc = null;
            }

            if (!string.IsNullOrEmpty(title))
            {
                title = title.GetLocalized();
            }

            // Only string content is translated; any other content object is left as it is.
            if (content is string)
            {
                content = ((string)content).GetLocalized();
            }
        }
    }
}
