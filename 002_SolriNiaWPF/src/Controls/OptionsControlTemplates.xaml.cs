/*
 * Lets the user choose how a graphic, table, map or tacho design uses a template: no template, the
 * default template, or one picked from a list. FillOptions must run first, after the design model,
 * star helper and navigator for the item type are assigned. It sets the radio buttons from the
 * model, loads the public template documents into both combo boxes, and only then attaches the
 * change handlers. Each later radio or combo change runs SetUsedTemplate, which reads the controls
 * into the private template fields and passes them to the matching tree navigator. GetOptions with
 * its default argument also writes those fields back into the graphic or map model.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.GraphicOptions;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.MapOptions;
using SolriNia.WPF.TableOptions;
using SolriNia.WPF.TachoOptions;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Tacho;
using CalvoVia.Themes;

namespace SolriNia.WPF.Controls
{
    public partial class OptionsControlTemplates : UserControl, IDisposable
    {
        #region Felder
        /// <summary>
        /// The table, map and tacho models hold what ProtobufHelper.Clone returned for the value
        /// given to the property setter. FillOptions reads them for the matching item type.
        /// </summary>
        private PresTableDef rtTableDef;
        private PresMapDef rtMapDef;
        private PresTachoDef rtTachoDef;
        /// <summary>
        /// Must be set before FillOptions, which reads its StarGenSettings and calls GetPublicDocs
        /// on it without a null check.
        /// </summary>
        private IStarHelper rtStarHelper;
        /// <summary>
        /// These receive the caption update from SetUsedTemplate. Only the one matching
        /// rtELanravanThemeItemType is used, and a null one is skipped.
        /// </summary>
        private GraphicOptions.GraphOptionsControlTreeNavigator rtTreeNavigatorGraphParent;
        private TableOptions.TableOptionsControlTreeNavigator rtTreeNavigatorTableParent;
        private MapOptions.MapOptionsControlTreeNavigator rtTreeNavigatorMapParent;
        private TachoOptions.TachoOptionsControlTreeNavigator rtTreeNavigatorTachoParent;
        /// <summary>
        /// Item type stored by FillOptions. It decides which model and which navigator GetOptions
        /// and SetUsedTemplate use.
        /// </summary>
        private ELanravanThemeItemType rtELanravanThemeItemType;
        /// <summary>
        /// Static, so one value is shared by every instance. FillOptions resets it to an empty
        /// string and then sets it from the star generation settings for the item type.
        /// </summary>
        public static string DefaultThemeId;
        #endregion
        #region perment private Felder

        /// <summary>
        /// Result of the last GetOptionsTemplates run. That method clears all three flags first,
        /// and each branch sets at most one of them, so at most one is true.
        /// </summary>
        private bool rtNoTemplates;
        private bool rtDefaultTemplate;
        /// <summary>
        /// Id and name come from the LanravanThemeItem in the DataContext of the chosen combo box
        /// entry.
        /// </summary>
        private string rtTemplateId;
        private string rtTemplateName;
        private bool rtSelectedTemplate;

        #region ResourceHandler

        /// <summary>
        /// Set by Dispose(bool), so a second Dispose call does nothing.
        /// </summary>
        private bool rtDisposed;
        #endregion
        #endregion

        #region public Properties

        /// <summary>
        /// These expose the XAML-generated controls so code outside this control can read or change
        /// them.
        /// </summary>
        public RadioButton RbNoTemplate
        {
            get { return rbNoTemplate; }
        }

        public RadioButton RbDefaultTemplate
        {
            get { return rbDefaultTemplate; }
        }

        public ComboBox CmbTemplateDefault
        {
            get { return cmbTemplateDefault; }
        }

        public RadioButton RbSelectedTemplate
        {
            get { return rbSelectedTemplate; }
        }

        public ComboBox CmbSelectedTemplate
        {
            get { return cmbSelectedTemplate; }
        }

        public CheckBox CbNoRowFormatsOnTemplates
        {
            get { return cbNoRowFormatsOnTemplates; }
        }



        /// <summary>
        /// Get und Set des Graphic Design Modell - Wird von Management gesetzt!
        /// </summary>
        public PresGraphDef GraphDef { get; set; }

        /// <summary>
        /// Get und Set des Table Design Modell - Wird von Management gesetzt!
        /// </summary>
        public PresTableDef TableDef
        {
            get { return rtTableDef; }
            // The stored value is whatever Clone returns, and the getter hands back that result.
            // GraphDef, unlike this one, is stored without passing through Clone.
            set { rtTableDef = ProtobufHelper.Clone(value); }
        }

        /// <summary>
        /// Get und Set des Map Design Modell - Wird von Management gesetzt!
        /// </summary>
        public PresMapDef MapDef
        {
            get { return rtMapDef; }
            set { rtMapDef = ProtobufHelper.Clone(value); }
        }

        /// <summary>
        /// Get und Set des Tacho Design Modell - Wird von Management gesetzt!
        /// </summary>
        public PresTachoDef TachoDef
        {
            get { return rtTachoDef; }
            set { rtTachoDef = ProtobufHelper.Clone(value); }
        }

        public IStarHelper StarHelper
        {
            set { rtStarHelper = value; }
        }

        public GraphOptionsControlTreeNavigator TreeNavigatorGraphParent
        {
            set { rtTreeNavigatorGraphParent = value; }
        }

        public TableOptionsControlTreeNavigator TreeNavigatorTableParent
        {
            set { rtTreeNavigatorTableParent = value; }
        }

        public MapOptionsControlTreeNavigator TreeNavigatorMapParent
        {
            set { rtTreeNavigatorMapParent = value; }
        }

        public TachoOptionsControlTreeNavigator TreeNavigatorTachoParent
        {
            set { rtTreeNavigatorTachoParent = value; }
        }

        #endregion

        #region ResourceHandler

        /// <summary>
        /// Released by Dispose(bool) when it is called with pmDisposing true.
        /// </summary>
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        #endregion

        public OptionsControlTemplates()
        {
            InitializeComponent();
            // Only the no-template radio button is attached here. FillOptions detaches and
            // reattaches all five handlers, so after it runs each handler is attached exactly
            // once.
            rbNoTemplate.Checked += RadioButtons_Checked;
            cmbTemplateDefault.SelectionChanged += CmbSelectedTemplate_SelectionChanged;
            cmbSelectedTemplate.SelectionChanged += CmbSelectedTemplate_SelectionChanged;
        }

        private void RadioButtons_Checked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            SetUsedTemplate();
        }

        private void CmbSelectedTemplate_SelectionChanged(object pmSender, SelectionChangedEventArgs pmSelectionChangedEventArgs)
        {
            SetUsedTemplate();
        }

        /// <summary>
        /// Refreshes the template fields from the controls without touching the models, then
        /// forwards the choice to the navigator for the current item type. Any exception is logged
        /// instead of leaving the event handler.
        /// </summary>
        private void SetUsedTemplate()
        {
            try
            {
                // Passing false leaves GraphDef and the map model unchanged while the user is
                // still choosing.
                GetOptions(false);
                if (rtELanravanThemeItemType == ELanravanThemeItemType.MapTemplate)
                {
                    rtTreeNavigatorMapParent?.SetUsedTemplateCaption(rtNoTemplates, rtSelectedTemplate, rtTemplateId);
                }
                else if (rtELanravanThemeItemType == ELanravanThemeItemType.TableTemplate)
                {
                    rtTreeNavigatorTableParent?.SetUsedTemplateCaption(rtNoTemplates, rtSelectedTemplate, rtTemplateId);
                }
                else if (rtELanravanThemeItemType == ELanravanThemeItemType.TachoTemplate)
                {
                    rtTreeNavigatorTachoParent?.SetUsedTemplateCaption(rtNoTemplates, rtSelectedTemplate, rtTemplateId);
                }
                else if (rtELanravanThemeItemType == ELanravanThemeItemType.GraphicTemplate)
                {
                    rtTreeNavigatorGraphParent?.SetUsedTemplateCaption(rtNoTemplates, rtSelectedTemplate, rtTemplateId);
                }
            }
            catch (Exception lcE)
            {
                Logger.Log(lcE);
            }
        }

        /// <summary>
        /// For graphic and map items with pmSaveToDef true, the model gets the no-template flag
        /// plus either an empty id and name (default template picked) or the chosen id and name.
        /// For table and tacho items, the call only refreshes the fields.
        /// </summary>
        public void GetOptions(bool pmSaveToDef = true)
        {
            try
            {
                GetOptionsTemplates();
                if (pmSaveToDef)
                {
                    if (rtELanravanThemeItemType == ELanravanThemeItemType.GraphicTemplate)
                    {
                        GraphDef.NoTemplates = rtNoTemplates;
                        // Example: the default radio with a theme item selected gives NoTemplates
                        // false and an empty id and name. The chosen-template radio at
                        // SelectedIndex 2 with a theme item gives NoTemplates false and that
                        // item's ResourceID and Caption.
                        if (rtDefaultTemplate)
                        {
                            GraphDef.TemplateGraphId = "";
                            GraphDef.TemplateGraphName = "";
                        }
                        else
                        {
                            GraphDef.TemplateGraphId = rtTemplateId;
                            GraphDef.TemplateGraphName = rtTemplateName;
                        }
                    }
                    else if (rtELanravanThemeItemType == ELanravanThemeItemType.MapTemplate)
                    {
                        rtMapDef.NoTemplates = rtNoTemplates;
                        if (rtDefaultTemplate)
                        {
                            rtMapDef.TemplateMapId = "";
                            rtMapDef.TemplateMapName = "";
                        }
                        else
                        {
                            rtMapDef.TemplateMapId = rtTemplateId;
                            rtMapDef.TemplateMapName = rtTemplateName;
                        }
                    }
                }
            }
            catch (Exception lcE)
            {
                Logger.Log(lcE);
            }
        }

        /// <summary>
        /// Checks the radio buttons in the order default, none, selected and acts on the first one
        /// that is checked. If none is checked, all three flags stay false.
        /// </summary>
        private void GetOptionsTemplates()
        {
            try
            {
                rtNoTemplates = false;
                rtDefaultTemplate = false;
                rtSelectedTemplate = false;
                if (rbDefaultTemplate.IsChecked == true)
                {
                    rtTemplateId = "";
                    // The selected entry is read as a ComboBoxItem whose DataContext holds the
                    // theme item. An entry without a LanravanThemeItem counts as no template.
                    ComboBoxItem lcCboItem = cmbTemplateDefault.SelectedItem as ComboBoxItem;
                    if (lcCboItem.DataContext is LanravanThemeItem)
                    {
                        rtDefaultTemplate = true;
                        rtTemplateId = (lcCboItem.DataContext as LanravanThemeItem)?.ResourceID;
                        rtTemplateName = (lcCboItem.DataContext as LanravanThemeItem)?.Caption;
                    }
                    else
                    {
                        rtTemplateName = "";
                        rtNoTemplates = true;
                    }
                }
                else if (rbNoTemplate.IsChecked == true)
                {
                    rtNoTemplates = true;
                    rtTemplateId = "";
                }
                else if (rbSelectedTemplate.IsChecked == true)
                {
                    // The entry at index 0 counts as no template. For example, SelectedIndex 0
                    // gives rtNoTemplates true, while SelectedIndex 3 with a theme item gives
                    // rtSelectedTemplate true plus that item's id and name.
                    if (cmbSelectedTemplate.SelectedIndex > 0)
                    {
                        if (cmbSelectedTemplate.SelectedItem is ComboBoxItem)
                        {
                            ComboBoxItem lcCboItem = cmbSelectedTemplate.SelectedItem as ComboBoxItem;
                            if (lcCboItem.DataContext is LanravanThemeItem)
                            {
                                rtTemplateId = (lcCboItem.DataContext as LanravanThemeItem)?.ResourceID;
                                rtTemplateName = (lcCboItem.DataContext as LanravanThemeItem)?.Caption;
                                rtSelectedTemplate = true;
                            }
                        }
                    }
                    else
                    {
                        rtTemplateName = "";
                        rtNoTemplates = true;
                    }
                }
            }
            catch (Exception lcE)
            {
                Logger.Log(lcE);
            }
        }

        /// <summary>
        /// Requires StarHelper and the model for pmLanravanThemeItemType to be set, since both are
        /// dereferenced without checks.
        /// </summary>
        public async Task FillOptions(ELanravanThemeItemType pmLanravanThemeItemType)
        {
            rtELanravanThemeItemType = pmLanravanThemeItemType;
            // Handlers are detached so the programmatic radio and combo changes below do not run
            // SetUsedTemplate before the combo boxes are filled.
            rbNoTemplate.Checked -= RadioButtons_Checked;
            rbSelectedTemplate.Checked -= RadioButtons_Checked;
            rbDefaultTemplate.Checked -= RadioButtons_Checked;
            cmbTemplateDefault.SelectionChanged -= CmbSelectedTemplate_SelectionChanged;
            cmbSelectedTemplate.SelectionChanged -= CmbSelectedTemplate_SelectionChanged;
            string lcSelectedThemeId = "";
            DefaultThemeId = "";

            try
            {
                // All three are cleared so that only the button set below ends up checked.
                // Exceptions raised here are swallowed.
                rbNoTemplate.IsChecked = false;
                rbSelectedTemplate.IsChecked = false;
                rbDefaultTemplate.IsChecked = false;
            }
            catch
            {
            }

            // The default radio button stays checked unless the model asks for no template or
            // names a template id.
            rbDefaultTemplate.IsChecked = true;
            bool lcNoTemplates = true;
            string lcTemplateId = "";
            var lcStarGenSettings = rtStarHelper.StarGenSettings;

            // Hidden for every item type except tables, which make it visible again below.
            cbNoRowFormatsOnTemplates.Visibility = Visibility.Collapsed;
            
            switch (pmLanravanThemeItemType)
            {
                case ELanravanThemeItemType.GraphicTemplate:
                    rbSelectedTemplate.Content = ResourceExtensions.GetLocalized("ApplyGraphicTemplate");
                    lcNoTemplates = GraphDef.NoTemplates;
                    lcTemplateId = GraphDef.TemplateGraphId;
                    // A non-empty graphic template id from the settings becomes DefaultThemeId;
                    // otherwise DefaultThemeId stays empty. The other item types follow the same
                    // rule with their own setting.
                    if (!string.IsNullOrEmpty(lcStarGenSettings?.GraphTemplateId))
                    {
                        DefaultThemeId = lcStarGenSettings.GraphTemplateId;
                    }

                    break;
                case ELanravanThemeItemType.TableTemplate:
                    rbSelectedTemplate.Content = ResourceExtensions.GetLocalized("ApplyTableTemplate");
                    lcNoTemplates = rtTableDef.NoTemplates;
                    lcTemplateId = rtTableDef.TemplateTableId;
                    if (!string.IsNullOrEmpty(lcStarGenSettings?.TableTemplateId))
                    {
                        DefaultThemeId = lcStarGenSettings.TableTemplateId;
                    }
                    // Only tables show the row-format check box, and it is preset from the table
                    // model.
                    cbNoRowFormatsOnTemplates.Visibility = Visibility.Visible;
                    cbNoRowFormatsOnTemplates.IsChecked = rtTableDef.TemplateWithoutRowFormats;
                    break;
                case ELanravanThemeItemType.MapTemplate:
                    rbSelectedTemplate.Content = ResourceExtensions.GetLocalized("ApplyMapTemplate");
                    lcNoTemplates = rtMapDef.NoTemplates;
                    lcTemplateId = rtMapDef.TemplateMapId;
                    if (!string.IsNullOrEmpty(lcStarGenSettings?.MapTemplateId))
                    {
                        DefaultThemeId = lcStarGenSettings.MapTemplateId;
                    }

                    break;
                case ELanravanThemeItemType.TachoTemplate:
                    rbSelectedTemplate.Content = ResourceExtensions.GetLocalized("ApplyTachoTemplate");
                    lcNoTemplates = rtTachoDef.NoTemplates;
                    lcTemplateId = rtTachoDef.TemplateTachoId;
                    if (!string.IsNullOrEmpty(lcStarGenSettings?.TachoTemplateId))
                    {
                        DefaultThemeId = lcStarGenSettings.TachoTemplateId;
                    }

                    break;
            }

            // The no-template flag wins over a stored id. An id alone checks the chosen-template
            // radio and is preselected in the second combo box.
            if (lcNoTemplates)
            {
                rbNoTemplate.IsChecked = true;
            }
            else if (!string.IsNullOrEmpty(lcTemplateId))
            {
                rbSelectedTemplate.IsChecked = true;
                lcSelectedThemeId = lcTemplateId;
            }

            // Copied before the await because DefaultThemeId is static, and another FillOptions
            // run could reset it in the meantime.
            var lcDefaultThemeId = DefaultThemeId;
            var lcItems = await rtStarHelper.GetPublicDocs(pmLanravanThemeItemType, true);
            // Ordinal comparison sorts captions by character code, so it is case-sensitive and
            // uppercase letters come before lowercase ones.
            lcItems.Sort((pmThemeItem1, pmThemeItem2) => string.Compare(pmThemeItem1.Caption, pmThemeItem2.Caption, StringComparison.Ordinal));

            GeneralHelper.FillComboBoxWithThemeItems(cmbTemplateDefault, lcItems, lcDefaultThemeId, true);
            // The default combo box only displays the default template and is disabled, so the
            // user cannot change it.
            cmbTemplateDefault.IsEnabled = false;
            GeneralHelper.FillComboBoxWithThemeItems(cmbSelectedTemplate, lcItems, lcSelectedThemeId, true);
            // Handlers are reattached last, after both combo boxes are filled, so filling them
            // does not trigger SetUsedTemplate.
            rbNoTemplate.Checked += RadioButtons_Checked;
            rbSelectedTemplate.Checked += RadioButtons_Checked;
            rbDefaultTemplate.Checked += RadioButtons_Checked;
            cmbTemplateDefault.SelectionChanged += CmbSelectedTemplate_SelectionChanged;
            cmbSelectedTemplate.SelectionChanged += CmbSelectedTemplate_SelectionChanged;
        }
        #region IDisposeable
        /// <summary>
        /// Releases the handle through Dispose(true) and tells the garbage collector not to
        /// finalize this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }
            rtDisposed = true;
        }
        #endregion
    }
}
