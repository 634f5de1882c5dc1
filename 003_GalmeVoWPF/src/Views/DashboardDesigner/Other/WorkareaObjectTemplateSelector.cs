/*
 * Chooses the template for a workarea item. A wrapper that is a layout object gets the other-page
 * template while the container's IsLayoutPageActive is false; every other wrapper gets the
 * selectable template.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.ViewModels.DashboardDesigner;

namespace GalmeVo.WPF.Views.DashboardDesigner.Other;

public class WorkareaObjectTemplateSelector : DataTemplateSelector
{
    public DataTemplate? SelectableObjectTemlate { get; set; }
        
    public DataTemplate? ObjectFromOtherPageTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (item is StarObjectViewModelWrapper wrapper)
        {
            // The flag is read from the container, so each item host can carry its own value.
            bool isLayoutPageActive = TemplateSelectorParameters.GetIsLayoutPageActive(container);

            if (wrapper.IsLayoutObject && !isLayoutPageActive)
            {
                return ObjectFromOtherPageTemplate;
            }

            return SelectableObjectTemlate;
        }

        return null;
    }
}
