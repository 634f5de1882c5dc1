/*
 * Presentation wrapper for a WPF Label. Text becomes a wrapping TextBlock set as the label's
 * content, underlined when the StarObj's font data asks for it. Visible is mirrored into
 * StarObj.PresObj.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using CalvoVia.Controls;

namespace GalmeVo.WPF.Presentation.Controls
{
    public class StarLabelObj : StandardObj
    {
        public StarLabelObj()
        {
        }
        
        public StarLabelObj(PresBaseObj pmPresBaseObjIn, StarObj pmStarObjIn, FrameworkElement pmControlIn)
        {
            this.Control = pmControlIn;
            // StarObj must be set before CopyFromBase. The Text setter reads StarObj.PresObj
            // whenever Control is set, and a null StarObj there throws a NullReferenceException.
            this.StarObj = pmStarObjIn;
            this.CopyFromBase(pmPresBaseObjIn);
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                if (this.Control != null)
                {
                    var label = this.Control as Label;
                    var txtRaptor = new TextBlock { Text = value, TextWrapping = System.Windows.TextWrapping.Wrap };
                    // Underline comes from StarObj.PresObj's appearance, not from this object's
                    // PresAppearance, so it does not depend on PresAppearance having been copied.
                    if (this.StarObj.PresObj.PresAppearance.FontData.Underline)
                    {
                        txtRaptor.TextDecorations = TextDecorations.Underline;
                    }
                    // A control that is not a Label gets nothing, even though the text block is
                    // built.
                    if (label != null) label.Content = txtRaptor;
                }
            }
        }

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                // The flag is mirrored only when a StarObj is present.
                if (this.StarObj != null)
                    this.StarObj.PresObj.Visible = value;
            }
        }
        /// <summary>
        /// Hides the base version. Visible runs first, and Text runs before
        /// PresAppearance is copied.
        /// </summary>
        public void CopyFromBase(PresBaseObj pmPresBaseObj)
        {
            this.Visible = pmPresBaseObj.Visible;
            this.Enabled = pmPresBaseObj.Enabled;
            this.Name = pmPresBaseObj.Name;
            // The source text goes through LanguagePresHelper, with the source object passed
            // along, before the Text setter builds the label content.
            this.Text = LanguagePresHelper.SetLanguageOnCreation(pmPresBaseObj.Text, pmPresBaseObj);
            this.Top = pmPresBaseObj.Top;
            this.Left = pmPresBaseObj.Left;
            this.Width = pmPresBaseObj.Width;
            this.Height = pmPresBaseObj.Height;
            this.Uid = pmPresBaseObj.Uid;
            this.PresAppearance = pmPresBaseObj.PresAppearance;
            this.PageName = pmPresBaseObj.PageName;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(this.Name) ? base.ToString() : this.Name;
        }
    }
}
