/*
 * Declares the attached bool property IsLayoutPageActive, default false, with static get and set
 * accessors. WorkareaObjectTemplateSelector reads it from the container it is choosing a template
 * for.
 */
using System.Windows;

namespace GalmeVo.WPF.Views.DashboardDesigner.Other;

public class TemplateSelectorParameters : DependencyObject
{
    public static readonly DependencyProperty IsLayoutPageActiveProperty =
        DependencyProperty.RegisterAttached(
            "IsLayoutPageActive",
            typeof(bool),
            typeof(TemplateSelectorParameters),
            new PropertyMetadata(false));

    public static bool GetIsLayoutPageActive(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsLayoutPageActiveProperty);
    }

    public static void SetIsLayoutPageActive(DependencyObject obj, bool value)
    {
        obj.SetValue(IsLayoutPageActiveProperty, value);
    }
}
