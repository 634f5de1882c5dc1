/*
 * Presentation wrapper for a WPF Button. Text becomes a wrapping TextBlock set as the button's
 * content. Visible shows or collapses the StarObj's original element and mirrors the flag into
 * StarObj.PresObj.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using CalvoVia.Controls;

namespace GalmeVo.WPF.Presentation.Controls
{
    public class StarButtonObj : StandardObj
    {
        public StarButtonObj()
        {
        }
        
        public StarButtonObj(PresBaseObj pmPresBaseObjIn, StarObj pmStarObjIn, FrameworkElement pmControlIn)
        {
            // Set before CopyFromBase so that the Text and Visible setters reach the button and
            // the StarObj.
            this.Control = pmControlIn;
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
                    var button = this.Control as Button;
                    // A wrapping TextBlock as content lets a long caption break over lines instead
                    // of being cut off. A control that is not a Button gets nothing.
                    var txtRaptor = new TextBlock { Text = value, TextWrapping = System.Windows.TextWrapping.Wrap };
                    if (button != null) button.Content = txtRaptor;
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
                // Both the StarObj and its original element must be present.
                if (this.StarObj != null && this.StarObj.SilverlightControlOriginalFe != null)
                {
                    if (value)
                    {
                        this.StarObj.SilverlightControlOriginalFe.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Collapsed, not Hidden, so the element takes no layout space while
                        // invisible.
                        this.StarObj.SilverlightControlOriginalFe.Visibility = Visibility.Collapsed;
                    }
                    // Hit testing follows visibility, so a hidden element no longer takes mouse
                    // input.
                    this.StarObj.SilverlightControlOriginalFe.IsHitTestVisible = value;
                }
                // Kept apart from the block above, but skipped as well when StarObj is null.
                if (this.StarObj != null)
                {
                    this.StarObj.PresObj.Visible = value;
                }
            }
        }

        public void CopyFromBase(PresBaseObj pmPresBaseObj)
        {
            this.Visible = pmPresBaseObj.Visible;
            this.Enabled = pmPresBaseObj.Enabled;
            this.Name = pmPresBaseObj.Name;
            // The text is copied as given, without the language helper that the label and the rich
            // text box use.
            this.Text = pmPresBaseObj.Text;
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
