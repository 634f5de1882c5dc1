/*
 * Base for presentation wrappers that pair the layout data of a PresBaseObj with a WPF element
 * (Control) and a StarObj. Subclasses set Control and StarObj first, then call CopyFromBase to
 * take over the descriptive properties. Their overridden Text and Visible setters push values into
 * Control and StarObj during that copy.
 */
using System.Windows;
using GalmeVo.WPF.Presentation.MainPage;
using CalvoVia.Controls;

namespace GalmeVo.WPF.Presentation.Controls
{
    public class StandardObj : PresBaseObj
    {
        public FrameworkElement Control { get; set; }

        public StarObj StarObj { get; set; }

        /// <summary>
        /// Subclasses declare their own CopyFromBase that hides this one. This version runs only
        /// when called through a StandardObj reference, and it copies Text without language
        /// processing.
        /// </summary>
        public void CopyFromBase(PresBaseObj pmPresBaseObj)
        {
            this.Visible = pmPresBaseObj.Visible;
            this.Enabled = pmPresBaseObj.Enabled;
            this.Name = pmPresBaseObj.Name;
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
            // Falls back to the base ToString when Name is null or empty.
            return string.IsNullOrEmpty(this.Name) ? base.ToString() : this.Name;
        }

        public void OnClickIt(object sender, object event1)
        {
            // The sender is passed on, but event1 is dropped and a new empty RoutedEventArgs is
            // sent. Nothing happens when StarObj is null.
            this.StarObj?.Click(sender, new RoutedEventArgs());
        }
    }
}
