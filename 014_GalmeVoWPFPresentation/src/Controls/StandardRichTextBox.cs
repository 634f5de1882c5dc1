/*
 * Presentation wrapper for a WPF RichTextBox. Setting Text rebuilds the box's document, and
 * setting Visible is mirrored into StarObj.PresObj. The constructor stores the control and StarObj
 * before copying properties, so the overridden setters reach both while CopyFromBase runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using CalvoVia.Controls;

namespace GalmeVo.WPF.Presentation.Controls
{
    public class StandardRichTextBox : StandardObj
    {
        #region Constructors

        public StandardRichTextBox()
        {
        }

        public StandardRichTextBox(PresBaseObj pmPresBaseObjIn, StarObj pmStarObjIn,
                                          FrameworkElement pmControlIn)
        {
            // Control and StarObj must be set before CopyFromBase; otherwise the text and the
            // visibility are not pushed to them.
            this.Control = pmControlIn;
            this.StarObj = pmStarObjIn;
            // Resolves to the hiding CopyFromBase in this class, so the text goes through the
            // language helper.
            this.CopyFromBase(pmPresBaseObjIn);

        }

        #endregion Constructors/Destructor

        #region Public Properties and public overrides

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // With no control, only the stored text changes. A control that is not a
                // RichTextBox also gets only base.Text.
                if (this.Control != null)
                {
                    var rtb = this.Control as RichTextBox;
                    var tbtest = new TextBlock();
                    tbtest.Text = value;
                    tbtest.TextWrapping = System.Windows.TextWrapping.Wrap;
                    if (rtb != null)
                    {
                        // Each set replaces the whole document, so any formatting in the box is
                        // lost. The text becomes one paragraph with one run, read back through the
                        // getter from base.Text.
                        rtb.Document = new FlowDocument();
                        rtb.Document.Blocks.Add(new Paragraph(new Run(Text)));
                    }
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
        #endregion Public Properties and public overrides

        #region PublicMethods

        public void CopyFromBase(PresBaseObj pmPresBaseObj)
        {
            // Visible is set first, so StarObj.PresObj is updated before the other properties.
            this.Visible = pmPresBaseObj.Visible;
            this.Enabled = pmPresBaseObj.Enabled;
            this.Name = pmPresBaseObj.Name;
            // The source text goes through LanguagePresHelper, with the source object passed
            // along.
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
        #endregion PublicMethods
    }
}
