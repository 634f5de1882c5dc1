/*
 * A collapsible tool box that holds a query tool bar and a sidebar accordion for the map. The full
 * constructor chains through the bool constructor and then the parameterless one.
 * InitializeComponent and the container lookup therefore run before the tool bar and accordion are
 * initialised.
 */
using GalmeVo.WPF.CommonControls.Controls.Query;
using SolriNia.WPF.Document;
using SolriNia.WPF.MapSidebar;
using SolriNia.WPF.Result;
using VelnoNia;
using CalvoVia.AllPower;
using System.Windows;
using System.Windows.Controls;
using Unity;
using static SolriNia.WPF.Helpers.StaticInstances;

namespace SolriNia.WPF.Map
{
    public partial class MapToolBox : UserControl
    {
        private readonly IWcfConnector _wcfConnector;
        private readonly MapViewControl rtMapViewControl;
        private DocumentViewControl rtDocumentViewControl;
        private ResultViewControl rtResultViewControl;
        private AllPowerResult rtAllPowerResult;

        public MapToolBox()
        {
            InitializeComponent();
            // The "as" cast leaves the field null when the resolved IWcfConnector is not a
            // PrinoVia.WcfConnector.
            _wcfConnector = Container.Resolve<IWcfConnector>() as PrinoVia.WcfConnector;

            // This is only the default. The bool constructor overrides it right after this body
            // runs.
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Visibility follows the document view's toggle button; the query tool bar and the
        /// accordion are set up for the map.
        /// </summary>
        public MapToolBox(DocumentViewControl pmDocumentViewControl, ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, MapViewControl pmParentViewControl)
            : this(pmDocumentViewControl.IsToggleButtonChecked())
        {
            // By this point the chained constructors have already created the XAML controls, so
            // CtlQueryToolBar and CtlMapAccordion are non-null here.
            rtDocumentViewControl = pmDocumentViewControl;
            rtResultViewControl = pmResultViewControl;
            rtAllPowerResult = pmAllPowerResult;
            rtMapViewControl = pmParentViewControl;
            // When StarDataset is null, the tool bar receives an empty cube name instead of a null
            // one.
            CtlQueryToolBar.Init(pmDocumentViewControl, pmResultViewControl, true, pmAllPowerResult.StarDataset?.CubeName ?? "");
            InitAccordion(pmResultViewControl, pmAllPowerResult, pmParentViewControl);
        }

        public QueryToolBar QueryToolBar
        {
            get
            {
                return CtlQueryToolBar;
            }
        }

        public MapSidebarAccordionControl MapAccordionControl
        {
            get
            {
                return CtlMapAccordion;
            }
        }

        public void InitAccordion(ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, MapViewControl pmParentViewControl)
        {
            // The accordion gets the result view's star and query helpers, so the result view must
            // already have them set.
            MapAccordionControl.Init(pmResultViewControl.StarHelper, pmResultViewControl.QueryHelper, pmAllPowerResult, pmParentViewControl);
        }

        public MapToolBox(bool pmOpen)
            : this()
        {
            if (pmOpen == true)
            {
                Visibility = Visibility.Visible;
            }
            else
            {
                Visibility = Visibility.Collapsed;
            }
        }
    }
}
