/*
 * Shows one radio button for each FillAction.oneAction in the given list and reports the chosen
 * action through the callback passed to the constructor. All buttons share the group name
 * "highlander", so checking one unchecks the others. Each action is also given back its button,
 * the accordion item and that item's name, linking the action to where it appears.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Controls.Layout;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs;

/// <summary>
/// Interaction logic for ActionControl.xaml
/// </summary>
public partial class ActionControl
{
    /// <summary>
    /// Action die die RadioButton nach Click ausgeführt
    /// </summary>
    private readonly Action<FillAction.oneAction> actionSelected;

    private ObservableCollection<FillAction.oneAction> liste;

    /// <summary>
    /// Accordion Item des Objects 
    /// </summary>
    private SfAccordionItem sfAccordionItem;

    public ObservableCollection<FillAction.oneAction> Liste
    {
        get => liste;
        set => liste = value;
    }

    public SfAccordionItem SfAccordionItem
    {
        get => sfAccordionItem;
        set => sfAccordionItem = value;
    }

    public ActionControl()
    {
        InitializeComponent();
    }

    public ActionControl(ObservableCollection<FillAction.oneAction> attributeList, Action<FillAction.oneAction> btnAll_click, SfAccordionItem item)
       
        : this()
    {
        actionSelected = btnAll_click;
        sfAccordionItem = item;
        Liste = attributeList;
        bool first = true;
        foreach (FillAction.oneAction oA in attributeList)
        {
            // Only the first button gets a top margin of 5; the buttons are stacked in StpAction
            // in list order.
            RadioButton rb = new()
            {
                Content = oA.Name,
                IsChecked = false,
                Tag = oA,
                Height = 20,
                GroupName = "highlander"
            };
            if (first)
            {
                rb.Margin = new Thickness(0, 5, 0, 0);
                first = false;
            }

            rb.Checked += Rb_Checked;
            // Storing the button on the action lets other code reach and check it through the
            // action.
            oA.radioButton = rb;
            StpAction.Children.Add(rb);
            oA.ItemName = item.Name;
            oA.SfAccordionItem = sfAccordionItem;
        }
    }

    private void Rb_Checked(object sender, RoutedEventArgs e)
    {
        // The action comes from the button's Tag, so a button whose Tag is not a oneAction does
        // not call the callback.
        if (sender is RadioButton { Tag: FillAction.oneAction thisButton })
        {
            actionSelected.Invoke(thisButton);
        }
    }
}
