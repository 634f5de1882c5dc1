/*
 * Picks the dialog's content template: string content gets MessageDataTemplate, and any other
 * item, including null, gets no template.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.Dialog {
    public class DialogContentTemplateSelector : DataTemplateSelector {
        public DataTemplate MessageDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            if (item is string) {
                return MessageDataTemplate;
            }

            return null;
        }
    }
}
