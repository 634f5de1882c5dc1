/*
 * Lets the user choose, for one graph, table, tacho or map definition, between no template, the
 * default template and a specific template, and writes that choice back into the definition. A
 * caller sets StarHelper and the definition for the item type, optionally sets
 * TreeNavigatorParent, and then awaits FillOptions. FillOptions sets the radio buttons from the
 * definition and fills both combo boxes from the public documents. After that, each radio or combo
 * change runs SetUsedTemplate, which reads the controls into the rt fields through
 * GetOptions(false) and reports them to the tree navigator. Calling GetOptions with its default
 * argument also stores the choice in the definition, which the caller reads back through the
 * matching property.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Tacho;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Infrastructure;
using GalmeVo.WPF.Localization;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    public partial class OptionsControlTemplates : UserControl, IDisposable
    {                        
        #region Constructors

        /// <summary>
        /// Only rbNoTemplate and the two combo boxes get handlers here; the other two radio buttons
        /// are wired at the end of FillOptions.
        /// </summary>
        public OptionsControlTemplates()
        {
            InitializeComponent();

            rbNoTemplate.Checked       += RadioButtons_Checked;      
            cmbTemplateDefault.SelectionChanged += CmbSelectedTemplate_SelectionChanged;
            cmbSelectedTemplate.SelectionChanged += CmbSelectedTemplate_SelectionChanged;
            Localize();
        } 

        #endregion

        #region Properties

        public CheckBox CbNoRowFormatsOnTemplates => cbNoRowFormatsOnTemplates;

        public ComboBox CmbSelectedTemplate => cmbSelectedTemplate;

        public ComboBox CmbTemplateDefault => cmbTemplateDefault;

        /// <summary>
        /// Stores what ProtobufHelper.Clone returns; GetOptions writes into that stored object and
        /// this getter returns it, so callers read the saved choice from here. TableDef, TachoDef
        /// and GraphDef follow the same pattern.
        /// </summary>
        public PresMapDef MapDef
        {
            set => rtMapDef = ProtobufHelper.Clone(value);
            get => rtMapDef;
        }

        public RadioButton RbDefaultTemplate => rbDefaultTemplate;

        public RadioButton RbNoTemplate => rbNoTemplate;

        public RadioButton RbSelectedTemplate => rbSelectedTemplate;        

        /// <summary>
        /// Must be set before FillOptions, which reads StarGenSettings from it and awaits
        /// GetPublicDocs on it.
        /// </summary>
        public IStarHelper StarHelper
        {
            set => rtStarHelper = value;
        }

        public PresTableDef TableDef
        {
            set => rtTableDef = ProtobufHelper.Clone(value);
            get => rtTableDef;
        }

        public PresTachoDef TachoDef
        {
            set => rtTachoDef = ProtobufHelper.Clone(value);
            get => rtTachoDef;
        }

        public PresGraphDef GraphDef
        {
            set => rtGraphDef = ProtobufHelper.Clone(value);
            get => rtGraphDef;
        }

        /// <summary>
        /// Optional; SetUsedTemplate skips the notification while this is null.
        /// </summary>
        public ICanSetUsedTemplateCaption TreeNavigatorParent
        {
            set => treeNavigator = value;
        }        

        #endregion

        #region Methods

        public async Task FillOptions(ELanravanThemeItemType pmLanravanThemeItemType)
        {
            rtELanravanThemeItemType     = pmLanravanThemeItemType;

            // Handlers come off first so that setting IsChecked and refilling the combo boxes
            // below does not run SetUsedTemplate in the middle of loading; they are attached again
            // at the end.
            rbNoTemplate.Checked -= RadioButtons_Checked;
            rbSelectedTemplate.Checked -= RadioButtons_Checked;
            rbDefaultTemplate.Checked -= RadioButtons_Checked;
            cmbTemplateDefault.SelectionChanged -= CmbSelectedTemplate_SelectionChanged;
            cmbSelectedTemplate.SelectionChanged -= CmbSelectedTemplate_SelectionChanged;
            string                   lcSelectedThemeId = "";

            // DefaultThemeId is static, so every instance shares it. Each fill copies it before
            // the await below, so a fill of another panel cannot change the id this one shows.
            DefaultThemeId          = "";

            try
            {
                // Clearing all three before checking Default means a check left from a previous
                // fill does not survive; any exception here is swallowed.
                rbNoTemplate.IsChecked        = false;
                rbSelectedTemplate.IsChecked  = false;
                rbDefaultTemplate.IsChecked   = false;
            }
            catch
            {
                // ignored
            }
            // Default is the fallback: it stays checked unless the definition asks for no template
            // or names a template id.
            rbDefaultTemplate.IsChecked   = true;

            bool                    lcNoTemplate = true;
            string                  lcTemplateId = "";

            // A null settings object is tolerated by the ?. checks below, which then leave
            // DefaultThemeId empty.
            StarGenSettings lcStarGenSettings= rtStarHelper.StarGenSettings;

            cbNoRowFormatsOnTemplates.Visibility = Visibility.Hidden;
            switch (pmLanravanThemeItemType)
            {
                case ELanravanThemeItemType.Graph:
                    rbSelectedTemplate.Content = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ApplyGraphicTemplate");
                    lcNoTemplate = GraphDef.NoTemplates;
                    lcTemplateId = GraphDef.TemplateGraphId;
                    if (!string.IsNullOrEmpty(lcStarGenSettings?.GraphTemplateId))
                    {
                        DefaultThemeId = lcStarGenSettings.GraphTemplateId;
                    }                    
                    break;
                case ELanravanThemeItemType.Table:
                    rbSelectedTemplate.Content = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ApplyTableTemplate");
                    // Table, Map and Tacho read the rt fields directly, so the matching definition
                    // property must be set before this call.
                    lcNoTemplate = rtTableDef.NoTemplates;
                    lcTemplateId = rtTableDef.TemplateTableId;
                    if (!string.IsNullOrEmpty(lcStarGenSettings?.TableTemplateId))
                    {
                        DefaultThemeId = lcStarGenSettings.TableTemplateId;
                    }
                    // Only tables show the row-format check box; it was hidden above for every
                    // other type.
                    cbNoRowFormatsOnTemplates.Visibility = Visibility.Visible;
                    cbNoRowFormatsOnTemplates.IsChecked = rtTableDef.TemplateWithoutRowFormats;
                    break;
                case ELanravanThemeItemType.Map:
                    rbSelectedTemplate.Content = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ApplyMapTemplate");
                    lcNoTemplate = rtMapDef.NoTemplates;
                    lcTemplateId = rtMapDef.TemplateMapId;
                    if (!string.IsNullOrEmpty(lcStarGenSettings?.MapTemplateId))
                    {
                        DefaultThemeId = lcStarGenSettings.MapTemplateId;
                    }
                    break;
                case ELanravanThemeItemType.Tacho:
                    rbSelectedTemplate.Content = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ApplyTachoTemplate");
                    lcNoTemplate = rtTachoDef.NoTemplates;
                    lcTemplateId = rtTachoDef.TemplateTachoId;
                    if (!string.IsNullOrEmpty(lcStarGenSettings?.TachoTemplateId))
                    {
                        DefaultThemeId = lcStarGenSettings.TachoTemplateId;
                    }
                    break;
            }
            string                  lcDefaultThemeId = DefaultThemeId;
            // NoTemplates takes precedence over a stored id. Example: NoTemplates false with
            // TemplateTableId "" leaves Default checked and lcSelectedThemeId empty, so the
            // selected combo is filled with an empty id.
            if (lcNoTemplate)
            {
                rbNoTemplate.IsChecked = true;
            }
            else if (!string.IsNullOrEmpty(lcTemplateId))
            {
                rbSelectedTemplate.IsChecked = true;
                lcSelectedThemeId            = lcTemplateId;
            }

            // The radio state is already set before this await, and the handlers stay detached
            // until both combos are filled.
            List<LanravanThemeItem>      lcLanravanThemeitems = await rtStarHelper.GetPublicDocs(pmLanravanThemeItemType, true);

            // Ordinal comparison orders by character code, so uppercase captions come before
            // lowercase ones: "Zeta" sorts before "alpha".
            lcLanravanThemeitems.Sort(delegate(LanravanThemeItem pmThemeItem1, LanravanThemeItem pmThemeItem2)
                                            {
                                                return String.Compare(pmThemeItem1.Caption, pmThemeItem2.Caption, StringComparison.Ordinal);
                                            }
                                 );
            GeneralHelper.FillComboBoxWithThemeItems(cmbTemplateDefault, 
                                                       lcLanravanThemeitems,
                                                       lcDefaultThemeId, true);
            // The default combo only displays the configured default; the user cannot change it
            // here.
            cmbTemplateDefault.IsEnabled = false;

            GeneralHelper.FillComboBoxWithThemeItems(cmbSelectedTemplate, 
                                                       lcLanravanThemeitems,
                                                       lcSelectedThemeId, true);
            // Each -= at the top pairs with one += here, so repeated fills do not stack handlers,
            // and the fill's own selection changes raise nothing.
            rbNoTemplate.Checked                  += RadioButtons_Checked;      
            rbSelectedTemplate.Checked            += RadioButtons_Checked;
            rbDefaultTemplate.Checked             += RadioButtons_Checked;
            cmbTemplateDefault.SelectionChanged   += CmbSelectedTemplate_SelectionChanged;           
            cmbSelectedTemplate.SelectionChanged  += CmbSelectedTemplate_SelectionChanged;                       
        }

        #region Public Methods

        /// <summary>
        /// Reads the controls into the rt fields. When pmSaveToDef is true, it also writes them
        /// into the definition for the type from the last FillOptions; SetUsedTemplate passes false
        /// to read without saving. Any exception is logged and swallowed.
        /// </summary>
        public void GetOptions(bool pmSaveToDef = true)
        {
            try
            {
                GetOptionsTemplates();
                if (pmSaveToDef)
                {
                    if (rtELanravanThemeItemType == ELanravanThemeItemType.Graph)
                    {
                        rtGraphDef.NoTemplates      = rtNoTemplates;
                        // A default choice is stored as an empty id and name, which FillOptions
                        // shows as Default again because neither NoTemplates nor a non-empty id is
                        // present.
                        if (rtDefaultTemplate)
                        {
                            rtGraphDef.TemplateGraphId   = "";
                            rtGraphDef.TemplateGraphName = "";
                        }
                        else
                        {
                            // Reached for both the specific and the no-template choices; for no
                            // template, the NoTemplates flag set above decides what FillOptions
                            // shows, whatever id is stored.
                            rtGraphDef.TemplateGraphId   = rtTemplateId;
                            rtGraphDef.TemplateGraphName = rtTemplateName;
                        }
                    }
                    else if (rtELanravanThemeItemType == ELanravanThemeItemType.Table)
                    {
                        rtTableDef.NoTemplates      = rtNoTemplates;
                        if (rtDefaultTemplate)
                        {
                            rtTableDef.TemplateTableId   = "";
                            rtTableDef.TemplateTableName = "";
                        }
                        else
                        {
                            rtTableDef.TemplateTableId   = rtTemplateId;
                            rtTableDef.TemplateTableName = rtTemplateName;
                        }                        
                        var lcWithoutRowFormats        = rtTableDef.TemplateWithoutRowFormats;
                        // IsChecked is null only for an indeterminate three-state check box, and
                        // then the stored value is kept.
                        if (cbNoRowFormatsOnTemplates.IsChecked.HasValue)
                        {
                            lcWithoutRowFormats        = cbNoRowFormatsOnTemplates.IsChecked.Value;
                        }
                        rtTableDef.TemplateWithoutRowFormats = lcWithoutRowFormats;
                    }
                    else if (rtELanravanThemeItemType == ELanravanThemeItemType.Tacho)
                    {
                        rtTachoDef.NoTemplates      = rtNoTemplates;
                        if (rtDefaultTemplate)
                        {
                            rtTachoDef.TemplateTachoId   = "";
                            rtTachoDef.TemplateTachoName = "";
                        }
                        else
                        {
                            rtTachoDef.TemplateTachoId   = rtTemplateId;
                            rtTachoDef.TemplateTachoName = rtTemplateName;
                        }
                    }
                    else if (rtELanravanThemeItemType == ELanravanThemeItemType.Map)
                    {
                        rtMapDef.NoTemplates      = rtNoTemplates;
                        if (rtDefaultTemplate)
                        {
                            rtMapDef.TemplateMapId    = "";
                            rtMapDef.TemplateMapName  = "";                            
                        }
                        else
                        {
                            rtMapDef.TemplateMapId    = rtTemplateId;
                            rtMapDef.TemplateMapName  = rtTemplateName;
                        }
                    }
                }
            }
            catch (Exception lcException)
            {
                Logger.Log(lcException);
            }            
        }

        #endregion
        #endregion

        #region Delegates

        private void CmbSelectedTemplate_SelectionChanged(object pmSender, SelectionChangedEventArgs pmSelectionChangedEventArgs)
        {
            // Both combo boxes share this handler, so a change in either one re-reads the whole
            // choice.
            SetUsedTemplate();
        }

        #endregion

        #region GetOptions

        /// <summary>
        /// Clears the three flags, then checks the radio buttons in the order Default, No template,
        /// Selected and records the first one that is checked. The id and name fields are not reset
        /// up front, so a branch that does not set them keeps values from the previous call.
        /// </summary>
        private void GetOptionsTemplates()
        {
            try
            {   
                rtNoTemplates           = false;
                rtDefaultTemplate       = false;
                rtSelectedTemplate      = false;

                if (rbDefaultTemplate.IsChecked != null)
                {
                    if (rbDefaultTemplate.IsChecked.Value)
                    {
                        rtTemplateId         = "";
                        // When the default combo's item carries no LanravanThemeItem, the Default
                        // choice falls back to no template.
                        ComboBoxItem        lcComboBoxItem  = cmbTemplateDefault.SelectedItem as ComboBoxItem;
                        if (lcComboBoxItem.DataContext is LanravanThemeItem)
                        {
                            rtDefaultTemplate    = true;
                            rtTemplateId         = (lcComboBoxItem.DataContext as LanravanThemeItem).ResourceID;
                            rtTemplateName       = (lcComboBoxItem.DataContext as LanravanThemeItem).Caption;                                                                                                
                        }
                        else
                        {
                            rtTemplateName       = "";
                            rtNoTemplates        = true;
                        }
                        return;
                    }
                }

                if (rbNoTemplate.IsChecked != null)
                {
                    if (rbNoTemplate.IsChecked.Value)
                    {
                        rtNoTemplates   = true;
                        rtTemplateId    = "";
                        return;
                    }
                }

                if (rbSelectedTemplate.IsChecked  != null)
                {
                    if (rbSelectedTemplate.IsChecked.Value)
                    {
                        // SelectedIndex 0 and -1 (no selection) are both treated as no template;
                        // only a later entry can name a specific template.
                        if (cmbSelectedTemplate.SelectedIndex > 0)
                        {
                            if (cmbSelectedTemplate.SelectedItem is ComboBoxItem)
                            {
                                ComboBoxItem        lcComboBoxItem  = cmbSelectedTemplate.SelectedItem as ComboBoxItem;    
                                // An item without a LanravanThemeItem leaves all three flags
                                // false.
                                if (lcComboBoxItem.DataContext is LanravanThemeItem)
                                {
                                    rtTemplateId        = (lcComboBoxItem.DataContext as LanravanThemeItem).ResourceID;
                                    rtTemplateName      = (lcComboBoxItem.DataContext as LanravanThemeItem).Caption;                                                                       
                                    rtSelectedTemplate  = true;
                                }
                            }
                        }
                        else
                        {
                            rtTemplateName      = "";
                            rtNoTemplates       = true;
                        }
                    }
                }
            }
            catch (Exception lcException)
            {
                Logger.Log(lcException);
            }  
        }

        #endregion

        #region SetOptions

        /// <summary>
        /// Shared by all three radio buttons; Checked is raised only when a button becomes checked,
        /// not when it is cleared.
        /// </summary>
        private void RadioButtons_Checked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {      
            SetUsedTemplate();
        }

        /// <summary>
        /// Recomputes the flags without touching the definitions, then tells the navigator whether
        /// no template or a specific template is in use, plus the id. For a Default choice both
        /// flags are false and the id is the default template's ResourceID.
        /// </summary>
        private void SetUsedTemplate()
        {
            try
            {
                GetOptions(false);
                if (treeNavigator != null)
                {
                    treeNavigator.SetUsedTemplateCaption(rtNoTemplates, rtSelectedTemplate, rtTemplateId);
                }
            }
            catch (Exception lcException)
            {
                Logger.Log(lcException);
            }              
        }

        #endregion
        #region Fields

        /// <summary>
        /// Static, so it holds the default id from whichever instance ran FillOptions last.
        /// </summary>
        public static string           DefaultThemeId;
        private bool                rtDefaultTemplate;
        private ELanravanThemeItemType   rtELanravanThemeItemType;
        private bool                rtNoTemplates;
        private bool                rtSelectedTemplate;

        private IStarHelper         rtStarHelper;

        private PresGraphDef        rtGraphDef;
        private PresTableDef        rtTableDef;
        private PresTachoDef        rtTachoDef;
        private PresMapDef          rtMapDef;

        private string              rtTemplateId, rtTemplateName;
        /// <summary>
        /// A SafeFileHandle around IntPtr.Zero that owns its handle; the Dispose pattern below
        /// releases it.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private ICanSetUsedTemplateCaption treeNavigator;
        #endregion

        #region IDisposable

        private bool rtDisposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed flag makes second and later calls return at once.
        /// </summary>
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

        /// <summary>
        /// The text set on rbSelectedTemplate here is replaced per item type in FillOptions.
        /// </summary>
        private void Localize()
        {
            lblTemplateHeader.Text = ResourceExtensions.GetLocalized("Templates");
            rbNoTemplate.Content = ResourceExtensions.GetLocalized("Without");
            rbDefaultTemplate.Content = ResourceExtensions.GetLocalized("Default");
            rbSelectedTemplate.Content = ResourceExtensions.GetLocalized("ApplyOnlyForThisLanravanObject");
            cbNoRowFormatsOnTemplates.Content = ResourceExtensions.GetLocalized("NoRowFormatsOnTemplates");
        }
    }
}
