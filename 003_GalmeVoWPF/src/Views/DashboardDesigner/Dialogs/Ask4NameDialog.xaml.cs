/*
 * Collects a name and display text for adding or renaming a dashboard object or a page, with an
 * optional appearance template, a shape picker and per-language captions. Every constructor chains
 * into the three-argument one, which fills the text boxes, resolves services from the container
 * and shows or hides panels by object type; the others only set the title, note and defaults
 * tooltip. SetData has to be called after construction to fill the template list, hide the
 * language button when there are no translations, and mark and scroll to a shape chosen earlier.
 * Event handlers keep the fields objectName, objectText, pathData, SelectedTemplate and
 * captionTranslations in step with the controls, and CanExecute runs Validate against those
 * fields.
 */
using Microsoft.VisualStudio.Threading;
using BelveRio.Infrastructure;
using static CalvoVia.Controls.PresBaseObj;
using VelnoNia.PresInterfaces;
using GalmeVo.WPF.Presentation.MainPage;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using PrinoVia.Helpers;
using GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs;
using CalvoVia.Appearance;
using static GalmeVo.WPF.Localization.ResourceExtensions;
using GalmeVo.WPF.StaticHelpers;
using Unity;


namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
  /// <summary>
  /// Interaction logic for Ask4NameDialog.xaml
  /// </summary>
  public partial class Ask4NameDialog : UserControl
  {
    string objectName;
    string objectText;
    string selectedTemplate;
    /// <summary>
    /// Holds either the invariant-culture string of a Path geometry or one of the markers "#Line1",
    /// "#Line2", "#Line3" and "#Rect"; BtnShape_Click writes it and SetData reads it back, so both
    /// must use the same strings.
    /// </summary>
    string pathData;
    bool isShape;
    private IDialogService _dialogService;
    private readonly IStarSettings _starSettings;
    private readonly StarMainPage starMainPage;
    /// <summary>
    /// Index of the user's language inside captionTranslations; read once from the main page's user
    /// infos in the constructor.
    /// </summary>
    private readonly int UserLanguageIndex;
    /// <summary>
    /// One caption per language, with the standard text kept at index 0 by BtnEditLanguage_Click;
    /// empty until a caller assigns a filled list.
    /// </summary>
    private List<string> captionTranslations;
    bool withData;
    DefaultDashboardValues defaultValue;
    /// <summary>
    /// Assigned in the constructor to call Validate, so each call checks the field values current
    /// at that moment.
    /// </summary>
    public Func<bool> CanExecute;


    public bool WithData
    {
      get { return withData; }
      set { withData = value; }
    }

    public string ObjectName
    {
      get { return objectName; }
      set { objectName = value; }
    }
    public string ObjectText
    {
      get { return objectText; }
      set { objectText = value; }
    }


    /// <summary>
    /// Names already in use; Validate rejects an exact, case-sensitive match with the trimmed name.
    /// </summary>
    List<string> listOfExists = new List<string>();
    public List<string> ListOfExists
    {
      get { return listOfExists; }
      set { listOfExists = value; }
    }

    /// <summary>
    /// When this list is non-empty, Validate also rejects a text that exactly equals one of its
    /// entries.
    /// </summary>
    List<string> listOfAliases = new List<string>();
    public List<string> ListOfAliases
    {
      get { return listOfAliases; }
      set { listOfAliases = value; }
    }

    public string SelectedTemplate
    {
      get { return selectedTemplate; }
      set { selectedTemplate = value; }
    }

    public string PathData
    {
      get { return pathData; }
      set { pathData = value; }
    }

    public List<string> CaptionTranslations
    {
      get { return captionTranslations; }
      set { captionTranslations = value; }
    }


    /// <summary>
    /// A null text falls back to the name, so both boxes start equal. The main page must resolve to
    /// StarMainPage, or the cast throws. One login language hides the language button; value lists
    /// get a text box of at most three lines, shapes show the picker, and group boxes hide the text
    /// panel.
    /// </summary>
    public Ask4NameDialog(string _name, string _text, EObjectType objectType)
    {
      InitializeComponent();
      CanExecute = new Func<bool>(() => { return Validate(); });
      ObjectName = tbName.Text = _name;
      if (_text == null)
        ObjectText = tbText.Text = _name;
      else
        ObjectText = tbText.Text = _text;
      _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
      _starSettings = WcfStaticInstances.Container.Resolve<IStarSettings>();
      starMainPage = (StarMainPage)WcfStaticInstances.Container.Resolve<VelnoNia.IStarMainPage>();
      UserLanguageIndex = starMainPage.WcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex;
      CaptionTranslations = new List<string>();
      if (_starSettings.LoginLanguages.Count == 1)
        SetEditLanguageInvisible();

      isShape = (objectType == EObjectType.Shape);
      if (objectType == EObjectType.PresValueList)
      {
        tbText.AcceptsReturn = true;
        tbText.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        tbText.MaxLines = 3;
      }
      if (isShape)
        dpShapes.Visibility = Visibility.Visible;
      if (objectType == EObjectType.GroupBox)
        dpText.Visibility = Visibility.Collapsed;

      CmbTemplates.SelectionChanged += CmbTemplates_SelectionChanged;
    }
    /// <summary>
    /// Add mode: the name doubles as the initial text, no template is preselected and the note is
    /// hidden; a default-values object adds an info icon whose tooltip lists those defaults.
    /// </summary>
    public Ask4NameDialog(string _name, EObjectType objectType, DefaultDashboardValues defaultDashboardValue = null) : this(_name, _name, objectType)
    {
      tbTitle.Text = "Add".GetLocalized();
      tbTitle.Text += $" '{CalvoVia.Functions.EnumUtils.FirstName(objectType)}'";
      SelectedTemplate = string.Empty;
      TbNote.Visibility = Visibility.Hidden;
      if (defaultDashboardValue != null)
      {
        defaultValue = defaultDashboardValue;
        tbInfo.Visibility = Visibility.Visible;
        // Builds one "label : value" line per setting; the prefix and each colour line appear only
        // when set, and PresAppearance and FontData must be non-null here.
        string sInfo = "DefaultDesc".GetLocalized() + Environment.NewLine;
        if (!String.IsNullOrEmpty(defaultValue.Prefix))
          sInfo += "Prefix          : " + defaultValue.Prefix + "\n";
        sInfo += $"Enabled         : {defaultValue.IsEnabled}\n";
        sInfo += $"Visible         : {defaultValue.IsVisible}\n";
        sInfo += $"Printable       : {defaultValue.IsPrintable}\n";
        sInfo += $"Invisible print : {defaultValue.IsInvisibleOnPrinting}\n";
        sInfo += "Fontname        : " + defaultValue.PresAppearance.FontData.Name + "\n";
        sInfo += $"Fontsize        : {defaultValue.PresAppearance.FontData.SizeInPoints}\n";
        if (!defaultValue.PresAppearance.ForeColor.isEmpty)
          sInfo += "FontColor       : " + StyleHelper.GetColorName(defaultValue.PresAppearance.ForeColor) + "\n";
        if (!defaultValue.PresAppearance.BackColor.isEmpty)
          sInfo += "BackColor       : " + StyleHelper.GetColorName(defaultValue.PresAppearance.BackColor) + "\n";
        sInfo += $"BorderThickness : {defaultValue.PresAppearance.BorderThickness}\n";
        if (!defaultValue.PresAppearance.BorderColor.isEmpty)
          sInfo += "BorderColor     : " + StyleHelper.GetColorName(defaultValue.PresAppearance.BorderColor) + "\n";
        sInfo += $"AlignmentV      : {CalvoVia.Functions.EnumUtils.FirstName(defaultValue.PresAppearance.TextVAlign)}\n";
        sInfo += $"AlignmentH      : {CalvoVia.Functions.EnumUtils.FirstName(defaultValue.PresAppearance.TextHAlign)}\n";
        ToolTipService.SetToolTip(tbInfo, sInfo);
      }
    }
    /// <summary>
    /// Rename mode for objects: the appearance key is stored so SetData can preselect it in the
    /// template combo once the list is filled.
    /// </summary>
    public Ask4NameDialog(string _name, string _text, string PresAppearanceKey, EObjectType objectType) : this(_name, _text, objectType)
    {
      tbTitle.Text = "Rename".GetLocalized();
      tbTitle.Text += $" '{CalvoVia.Functions.EnumUtils.FirstName(objectType)}'";
      SelectedTemplate = PresAppearanceKey;
      TbNoteText.Text = "Renamingtheobjectrequiresrecompilingthepagescript".GetLocalized();
    }
    /// <summary>
    /// Page mode passes EObjectType.None, so no shape or text-panel changes apply, and a null alias
    /// falls back to the name as text. showNote matters only when renaming; the text label becomes
    /// "Alias".
    /// </summary>
    public Ask4NameDialog(string _name, bool isAdd, string _alias = null, bool showNote = true) : this(_name, _alias, EObjectType.None)
    {
      if (isAdd)
      {
        tbTitle.Text = "Add".GetLocalized();
        tbTitle.Text += " '" + "Page".GetLocalized() + @"'";
        TbNote.Visibility = Visibility.Hidden;
      }
      else
      {
        tbTitle.Text = "Rename".GetLocalized();
        tbTitle.Text += " '" + _name + @"'";
        if (showNote)
        {
          TbNoteText.Text = "Renamingthepagerequiresrecompilingthepagescript".GetLocalized();
          TbNote.Visibility = Visibility.Visible;
        }
      }
      SelectedTemplate = string.Empty;
      lbText.Content = "Alias".GetLocalized();
      tbName.SelectAll();
      tbName.Focus();
    }



    public void SetEditLanguageInvisible()
    {
      BtnEditLanguage.Visibility = Visibility.Collapsed;
    }
    /// <summary>
    /// Has to run after a constructor, since it relies on SelectedTemplate, CaptionTranslations and
    /// PathData set before it; the select argument picks which box gets focus.
    /// </summary>
    public void SetData(StarMainPage _starMainPage, object select)
    {
      // An empty entry is put in front of the appearance keys. With keys "A" and "B" the list is
      // "", "A", "B"; its count of 3 is above 1, so the combo is shown, while a project with no
      // appearances gives a count of 1 and keeps it hidden.
      var templates = _starMainPage.PresProject.PresAppearances?.Select(x => x.AppKey).Prepend(string.Empty);
      if (templates != null && templates.Count() > 1)
      {
        CmbTemplates.ItemsSource = templates;
        // Choosing index 0 selects the empty entry, which CmbTemplates_SelectionChanged turns into
        // a null SelectedTemplate.
        if (string.IsNullOrEmpty(SelectedTemplate))
          CmbTemplates.SelectedIndex = 0;
        else
          CmbTemplates.SelectedValue = SelectedTemplate;
        dpTemplate.Visibility = Visibility.Visible;
      }

      // CaptionTranslations must not be null here; an empty list hides the button, because
      // BtnEditLanguage_Click indexes into it.
      if (CaptionTranslations.Count == 0)
        BtnEditLanguage.Visibility = Visibility.Collapsed;

      // The markers are matched first, then PathData is compared with each Path's geometry string;
      // a match turns that shape red and scrolls the picker right by that branch's fixed count of
      // line steps.
      if (isShape && PathData != null)
      {
        if (PathData == "#Line1")
        {
          ScrollToShape(15);
          Shape16.Stroke = Brushes.Red;
        }
        else if (PathData == "#Line2")
        {
          ScrollToShape(15);
          Shape17.Stroke = Brushes.Red;
        }
        else if (PathData == "#Line3")
        {
          ScrollToShape(18);
          Shape18.Stroke = Brushes.Red;
        }

        else if (PathData == Shape1.Data.ToString(CultureInfo.InvariantCulture))
          Shape1.Stroke = Brushes.Red;
        else if (PathData == Shape2.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape2.Stroke = Brushes.Red;
          ScrollToShape(1);
        }
        else if (PathData == Shape3.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape3.Stroke = Brushes.Red;
          ScrollToShape(2);
        }
        else if (PathData == Shape4.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape4.Stroke = Brushes.Red;
          ScrollToShape(4);
        }
        else if (PathData == Shape5.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape5.Stroke = Brushes.Red;
          ScrollToShape(5);
        }
        else if (PathData == Shape6.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape6.Stroke = Brushes.Red;
          ScrollToShape(6);
        }
        else if (PathData == Shape7.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape7.Stroke = Brushes.Red;
          ScrollToShape(7);
        }
        else if (PathData == Shape8.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape8.Stroke = Brushes.Red;
          ScrollToShape(8);
        }
        else if (PathData == Shape9.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape9.Stroke = Brushes.Red;
          ScrollToShape(9);
        }
        else if (PathData == Shape10.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape10.Stroke = Brushes.Red;
          ScrollToShape(10);
        }
        else if (PathData == Shape11.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape11.Stroke = Brushes.Red;
          ScrollToShape(11);
        }
        else if (PathData == Shape12.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape12.Stroke = Brushes.Red;
          ScrollToShape(12);
        }
        else if (PathData == Shape13.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape13.Stroke = Brushes.Red;
          ScrollToShape(13);
        }
        else if (PathData == Shape14.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape14.Stroke = Brushes.Red;
          ScrollToShape(14);
        }
        else if (PathData == Shape15.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape15.Stroke = Brushes.Red;
          ScrollToShape(15);
        }

        else if (PathData == Shape19.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape19.Stroke = Brushes.Red;
          ScrollToShape(22);
        }
        else if (PathData == Shape20.Data.ToString(CultureInfo.InvariantCulture))
        {
          Shape20.Stroke = Brushes.Red;
          ScrollToShape(24);
        }
        else if (PathData == "#Rect")
        {
          ScrollToShape(25);
          Shape21.Stroke = Brushes.Red;
        }
      }
      // Only the strings "Text" and "Name" move focus and select the box contents; any other value
      // leaves focus unchanged.
      if (select is string s)
      {
        if (s.Equals("Text"))
        {
          tbText.Focus();
          tbText.SelectAll();
        }
        else if (s.Equals("Name"))
        {
          tbName.Focus();
          tbName.SelectAll();
        }
      }
    }
    /// <summary>
    /// Each LineRight moves the scroll viewer one line step right from where it is, so repeated
    /// calls add up; a count of 0 does nothing.
    /// </summary>
    private void ScrollToShape(int count)
    {
      for (int i = 0; i < count; i++)
      {
        scrollviewer.LineRight();
      }
    }

    /// <summary>
    /// Checks run in order and stop at the first failure. A shape needs a chosen path, and the
    /// empty-name check must come before objectName[0]. The name must start with a letter and
    /// contain only letters, digits and '_'. For example "Chart_1" passes, while "1Chart" and
    /// "my-chart" fail. Char.IsLetter accepts any Unicode letter.
    /// </summary>
    bool Validate()
    {
      if (isShape && string.IsNullOrEmpty(pathData))
        return false;
      if (objectName.Length == 0)
        return false;
      // With aliases present, the text is checked against them with an exact match; the
      // first-letter test here is also run again below for every case.
      if (ListOfAliases.Count > 0)
      {
        if (!Char.IsLetter(objectName[0]))
          return false;
        if (ListOfAliases.Contains(objectText))
          return false;
      }
      if (!Char.IsLetter(objectName[0]))
        return false;
      foreach (var item in objectName)
      {
        if (!char.IsLetter(item) && !char.IsDigit(item) && item != '_')
          return false;
      }
      // Runs last, so a free name is accepted only after its characters have passed.
      if (listOfExists.Contains(objectName))
        return false;

      return true;
    }

    private void tbName_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Trimming keeps leading or trailing spaces from failing the character check in Validate.
      objectName = tbName.Text.Trim();
    }
    private void tbText_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Edits also go into the user's language slot when the list is long enough to have that
      // index; with the default empty list only objectText changes.
      if (captionTranslations != null && captionTranslations.Count > UserLanguageIndex)
        objectText = captionTranslations[UserLanguageIndex] = tbText.Text;
      else
        objectText = tbText.Text;
    }
    private void CmbTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The empty entry maps to null, not an empty string; a selection that isn't a string leaves
      // SelectedTemplate as it was.
      if (CmbTemplates.SelectedItem is string template)
      {
        if (string.IsNullOrEmpty(template))
        {
          SelectedTemplate = null;
          return;
        }
        SelectedTemplate = template;
      }
    }



    private void BtnShape_Click(object sender, RoutedEventArgs e)
    {
      // All 21 shapes go back to black before the clicked one is marked, so at most one stays red.
      Shape9.Stroke =
      Shape8.Stroke =
      Shape7.Stroke =
      Shape6.Stroke =
      Shape5.Stroke =
      Shape4.Stroke =
      Shape1.Stroke =
      Shape2.Stroke =
      Shape3.Stroke =
      Shape10.Stroke =
      Shape11.Stroke =
      Shape12.Stroke =
      Shape13.Stroke =
      Shape14.Stroke =
      Shape15.Stroke =
      Shape16.Stroke =
      Shape17.Stroke =
      Shape18.Stroke =
      Shape19.Stroke =
      Shape20.Stroke =
      Shape21.Stroke = Brushes.Black;

      if (sender is Button btn)
      {
        // An empty text box takes the button's tooltip as default text; the cast needs that
        // tooltip to be a string or null.
        if (string.IsNullOrEmpty(tbText.Text))
          tbText.Text = objectText = (string)btn.ToolTip;

        // Buttons 16, 17, 18 and 21 store a marker instead of the geometry string, and SetData
        // tests those markers before comparing geometries.
        if (btn == Btn1)
        {
          Shape1.Stroke = Brushes.Red;
          pathData = Shape1.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn2)
        {
          Shape2.Stroke = Brushes.Red;
          pathData = Shape2.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn3)
        {
          Shape3.Stroke = Brushes.Red;
          pathData = Shape3.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn4)
        {
          Shape4.Stroke = Brushes.Red;
          pathData = Shape4.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn5)
        {
          Shape5.Stroke = Brushes.Red;
          pathData = Shape5.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn6)
        {
          Shape6.Stroke = Brushes.Red;
          pathData = Shape6.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn7)
        {
          Shape7.Stroke = Brushes.Red;
          pathData = Shape7.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn8)
        {
          Shape8.Stroke = Brushes.Red;
          pathData = Shape8.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn9)
        {
          Shape9.Stroke = Brushes.Red;
          pathData = Shape9.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn10)
        {
          Shape10.Stroke = Brushes.Red;
          pathData = Shape10.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn11)
        {
          Shape11.Stroke = Brushes.Red;
          pathData = Shape11.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn12)
        {
          Shape12.Stroke = Brushes.Red;
          pathData = Shape12.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn13)
        {
          Shape13.Stroke = Brushes.Red;
          pathData = Shape13.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn14)
        {
          Shape14.Stroke = Brushes.Red;
          pathData = Shape14.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn15)
        {
          Shape15.Stroke = Brushes.Red;
          pathData = Shape15.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn16)
        {
          Shape16.Stroke = Brushes.Red;
          pathData = "#Line1";
          return;
        }
        else if (btn == Btn17)
        {
          Shape17.Stroke = Brushes.Red;
          pathData = "#Line2";
          return;
        }
        else if (btn == Btn18)
        {
          Shape18.Stroke = Brushes.Red;
          pathData = "#Line3";
          return;
        }
        else if (btn == Btn19)
        {
          Shape19.Stroke = Brushes.Red;
          pathData = Shape19.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn20)
        {
          Shape20.Stroke = Brushes.Red;
          pathData = Shape20.Data.ToString(CultureInfo.InvariantCulture);
          return;
        }
        else if (btn == Btn21)
        {
          Shape21.Stroke = Brushes.Red;
          pathData = "#Rect";
          return;
        }
      }
    }



    /// <summary>
    /// Needs captionTranslations to contain index 0 and UserLanguageIndex; SetData hides this
    /// button when the list is empty. Empty slots are filled with the current text so the dialog
    /// opens with something in them.
    /// </summary>
    private void BtnEditLanguage_Click(object sender, RoutedEventArgs e)
    {
      if (String.IsNullOrEmpty(captionTranslations[0]))
        captionTranslations[0] = tbText.Text;
      if (String.IsNullOrEmpty(captionTranslations[UserLanguageIndex]))
        captionTranslations[UserLanguageIndex] = tbText.Text;
      EditCaptionsDialog box = new EditCaptionsDialog(captionTranslations, _starSettings, _dialogService, UserLanguageIndex);
      box.SetPlaceholderInvisible();
      DialogPar dp = new DialogPar
      {
        Content = box,
        DialogType = DialogType.Custom,
        Height = box.CalculateHeight(),
        Width = 500,
        CanMaximize = false,
        CanResize = false
      };
      // Blocks on the async dialog until it closes; the list is only replaced when the result is
      // OK.
      if (_dialogService.ShowDialogWithResultAsync(dp).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
      {
        var result = box.GetData();
        string standardText = result.Item1; //to match the language of the list 
        List<string> Translations = result.Item2;
        // Rebuilds the list with the standard text at index 0 and takes Translations only from
        // index 1 on. For example, standard "Sales" with translations ["x","Umsatz","Ventes"]
        // gives ["Sales","Umsatz","Ventes"].
        CaptionTranslations = new List<string>(Translations.Count) { standardText };
        for (int i = 1; i < Translations.Count; i++)
        {
          CaptionTranslations.Add(Translations[i]);
        }
        // The box and objectText then show the caption from the user's language slot.
        tbText.Text = objectText = captionTranslations[UserLanguageIndex];
      }
    }

    /// <summary>
    /// The check box state is copied into withData, which is read through WithData.
    /// </summary>
    private void cbWithData_Checked(object sender, RoutedEventArgs e)
    {
      withData = true;
    }

    private void cbWithData_Unchecked(object sender, RoutedEventArgs e)
    {
      withData = false;
    }
  }
}
