/*
 * Lists each object on every page of a main page that has a non-empty appearance template key, and
 * shows its page, template key, name and object type in a grid.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using Syncfusion.Data.Extensions;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs;

public partial class TemplatesInfo : UserControl
{
    private readonly StarMainPage starMainPage;
    internal List<TemplateInfo> TemplateInfos { get; set; }

    public TemplatesInfo(StarMainPage _starMainPage)
    {
        InitializeComponent();
        starMainPage = _starMainPage;
        TemplateInfos = new List<TemplateInfo>();
    }

    /// <summary>
    /// Must be called after construction to fill the grid; the list is not cleared, so calling this
    /// again appends the same entries a second time.
    /// </summary>
    public void Init()
    {
        foreach (var starPage in starMainPage)
        {
            var pageText = starPage.PageName.Text;
            foreach (StarObj starObj in starPage)
            {
                // Objects without a template key are left out of the list.
                if (!string.IsNullOrEmpty(starObj.PresObj.PresAppearance.AppKey))
                {
                    TemplateInfos.Add(new TemplateInfo
                    {
                        Page = pageText,
                        Template = starObj.PresObj.PresAppearance.AppKey,
                        Name = starObj.PresObj.Name,
                        Object = CalvoVia.Functions.EnumUtils.FirstName(starObj.PresObj.ObjectType)
                    });
                }
            }
        }

        CtlDataGrid.ItemsSource = TemplateInfos;
    }

    /// <summary>
    /// Row model bound to the grid; Object holds the EnumUtils.FirstName text of the object's type.
    /// </summary>
    internal class TemplateInfo
    {
        public string Page { get; set; }
        public string Template { get; set; }
        public string Name { get; set; }
        public string Object { get; set; }
    }
}
