/*
 * Wraps one embedded template options control as a settings page for a graph definition. SetData
 * stores a clone of the definition. The host also sets the star helper and tree navigator, and
 * Init then copies all three onto the child and asks it to fill its options for graph themes.
 * Reading back goes through GetOptions, which makes the child collect its UI state and then adopts
 * the child's definition as this page's own.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Controls.Graph;
using CalvoVia.Themes;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace SolriNia.WPF.GraphicOptions
{
    /// <summary>
    /// Interaction logic for GraphOptionsTemplates.xaml
    /// </summary>
    public partial class GraphOptionsTemplates : UserControl, ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
    {
        private IStarHelper rtStarHelper;

        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        private GraphOptionsControlTreeNavigator rtTreeNavigatorParent;

        public static string DefaultThemeId;
        private bool rtDisposed;

        public GraphOptionsTemplates()
        {
            InitializeComponent();
            // Localize runs in the constructor so the apply-template label is set before the page
            // is shown.
            Localize();
        }

        public PresGraphDef GraphDef { get; set; }
        public IStarHelper StarHelper
        {
            set { rtStarHelper = value; }
        }
        public GraphOptionsControlTreeNavigator TreeNavigatorParent
        {
            set { rtTreeNavigatorParent = value; }
        }

        public void Localize()
        {
            // Any exception from the resource lookup or the label assignment is logged and
            // swallowed, so construction of the page still completes.
            try
            {
                CtlOptionsControlTemplate.RbSelectedTemplate.Content = ResourceExtensions.GetLocalized("ApplyGraphTemplate");
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Because Init is async void, it hands control back to its caller at the first await,
        /// before FillOptions has finished. GraphDef, StarHelper and TreeNavigatorParent must
        /// already be set, since they are copied across before that await.
        /// </summary>
        public async void Init()
        {
            CtlOptionsControlTemplate.GraphDef = GraphDef;
            CtlOptionsControlTemplate.StarHelper = rtStarHelper;
            CtlOptionsControlTemplate.TreeNavigatorGraphParent = rtTreeNavigatorParent;
            await CtlOptionsControlTemplate.FillOptions(ELanravanThemeItemType.Graphs);
        }

        /// <summary>
        /// Collect all information from UI
        /// </summary>
        public void GetOptions(bool pmSaveToDef = true)
        {
            CtlOptionsControlTemplate.GetOptions(pmSaveToDef);
            // The definition is taken from the child after it collected its options, so GraphDef
            // now refers to whatever object the child holds rather than necessarily the clone
            // stored by SetData.
            GraphDef = CtlOptionsControlTemplate.GraphDef;
        }

        private void UpdateGraphDef()
        {
            GetOptions();
        }

        void ISettingsView<PresGraphDef>.UpdateData(Action<PresGraphDef> afterUpdateAction)
        {
            UpdateGraphDef();
            // The callback receives the refreshed definition; a null callback just skips the
            // notification.
            if (afterUpdateAction != null) afterUpdateAction(GraphDef);
        }

        public void UpdateDataTileControl()
        {
        }

        void ISettingsView<PresGraphDef>.SetData(PresGraphDef data)
        {
            // Storing a clone keeps edits on this page off the caller's object until UpdateData
            // hands the result back.
            GraphDef = ProtobufHelper.Clone(data);
        }

        public bool CheckUpdateData()
        {
            return true;
        }

        /// <summary>  
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>  
        /// Implementation of Dispose pattern.  
        /// pmDisposing: Always call this method with <c>true</c> 
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            // The flag makes every Dispose call after the first do nothing.
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                // Free any other managed objects here.
                rtHandle.Dispose();
                CtlOptionsControlTemplate?.Dispose();
            }

            rtDisposed = true;
        }
    }
}
