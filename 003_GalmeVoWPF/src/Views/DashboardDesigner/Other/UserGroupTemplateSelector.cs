/*
 * Returns the name template for string items and the object template for UserGroup items. Any
 * other item, null included, gets no template.
 */
using System.Windows;
using System.Windows.Controls;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.Views.DashboardDesigner.Other;

public class UserGroupTemplateSelector : DataTemplateSelector
{
    public DataTemplate? UserGroupNameTemplate { get; set; }
    public DataTemplate? UserGroupObjectTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (item is string)
        {
            return UserGroupNameTemplate;
        }

        if (item is UserGroup)
        {
            return UserGroupObjectTemplate;
        }

        return null;
    }
}
