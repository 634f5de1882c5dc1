/*
 * Settings page that edits a tacho definition through the embedded template options control.
 * SetData stores ProtobufHelper.Clone's result. Init passes that definition, the star helper and
 * the tree navigator to the inner control and starts filling its options. UpdateData reads the
 * edited definition back and then passes it to the caller's action. The StarHelper and
 * TreeNavigatorParent setters and SetData must run before Init, because Init reads those fields
 * only once.
 */
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Themes;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace SolriNia.WPF.TachoOptions
{
    /// <summary> Interaction logic for TachoOptionsTemplates.xaml </summary>
    public partial class TachoOptionsTemplates : UserControl, ISettingsView<CalvoVia.Controls.Tacho.PresTachoDef>
    {
        private readonly IDispatcherHelper rtDispatcherHelper;
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        private IStarHelper rtStarHelper;

        private CalvoVia.Controls.Tacho.PresTachoDef rtTachoDef;
        private TachoOptionsControlTreeNavigator rtTreeNavigatorParent;

        private bool rtDisposed = false;

        #region constructor

        public TachoOptionsTemplates(IDispatcherHelper dispatcherHelper)
        {
            rtDispatcherHelper = dispatcherHelper;
            InitializeComponent();

            Localize();
        }

        #endregion

        #region property

        public IStarHelper StarHelper
        {
            set
            {
                rtStarHelper = value;
            }
        }

        public TachoOptionsControlTreeNavigator TreeNavigatorParent
        {
            set { rtTreeNavigatorParent = value; }
        }

        #endregion

        #region public methods

        public void Init()
        {
            CtlOptionsControlTemplate.TachoDef              = rtTachoDef;                   
            CtlOptionsControlTemplate.StarHelper            = rtStarHelper;          
            CtlOptionsControlTemplate.TreeNavigatorTachoParent  = rtTreeNavigatorParent;  
                
            // The fill runs on the dispatcher inside a task that is not awaited, so Init returns
            // before the options are filled.
            Task.Run(async () =>
            {
                await rtDispatcherHelper.RunAsync(async () =>
                {
                    await CtlOptionsControlTemplate.FillOptions(ELanravanThemeItemType.AbcdTablesOptions);
                });
            });
        }

        public void Localize()
        {
            try
            {
                // A failure while localizing is logged and does not stop construction.
                CtlOptionsControlTemplate.RbSelectedTemplate.Content = "ApplyTachoTemplate".GetLocalized();                                          
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        public void SetData(CalvoVia.Controls.Tacho.PresTachoDef starGenSettings)
        {
            // Callers get the edited definition back only through UpdateData's action, never
            // through the object they passed in.
            rtTachoDef = ProtobufHelper.Clone(starGenSettings);
        }

        public void UpdateData(Action<CalvoVia.Controls.Tacho.PresTachoDef> afterUpdateAction)
        {
            UpdateOptions();
            afterUpdateAction?.Invoke(rtTachoDef);
        }

        public void UpdateDataTileControl()
        {
        }

        public void UpdateOptions(bool pmSaveToDef = true)
        {
            // pmSaveToDef goes to the inner control's GetOptions; the field then takes whatever
            // TachoDef the control holds afterwards.
            CtlOptionsControlTemplate.GetOptions(pmSaveToDef);
            rtTachoDef = CtlOptionsControlTemplate.TachoDef;
        }

        public bool CheckUpdateData()
        {
            // Always true, so this page never blocks an update.
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();

                // Also disposes the inner control and drops the navigator reference.
                CtlOptionsControlTemplate?.Dispose();
                TreeNavigatorParent = null;
            }
            rtDisposed = true;
        }

        #endregion
    }
}
