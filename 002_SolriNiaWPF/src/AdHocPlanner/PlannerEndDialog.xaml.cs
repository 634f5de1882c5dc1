/*
 * Shows the outcome of a planner run: the function name, the source, target and reference
 * elements, the counts of used values, deleted values and errors, and the calculation time. The
 * constructor fills everything once from the PlannerResult. The only interaction is a button that
 * opens the run's protocol text in an info dialog through the container's dialog service.
 */
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using CalvoVia.AllPower;
using CalvoVia.Planner;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace SolriNia.WPF.AdHocPlanner
{
    /// <summary>
    /// Interaktionslogik für PlannerEndDialog.xaml
    /// </summary>
    public partial class PlannerEndDialog : UserControl
    {
        readonly IUnityContainer _container;
        private readonly IDialogService _dialogService;
        PlannerResult result;

        public PlannerEndDialog(PlannerResult pmResult, PlannerStartInfos plannerStartInfosIn)
        {
            InitializeComponent();
            _container = StaticInstances.Container;
            // Resolved once from the shared container so the click handler can reuse it.
            _dialogService = _container.Resolve<IDialogService>();
            result = pmResult;
            tbHeader.Text = "PlanningDefHeader".GetLocalized();

            // The run's last function name takes priority, and the start infos' copy definition
            // name is the fallback. With neither, the header name is left unchanged.
            if (!string.IsNullOrEmpty(result.LastPlannerFunc))
            {
                tbHeaderName.Text = result.LastPlannerFunc;
            }
            else if (plannerStartInfosIn != null)
            {
                tbHeaderName.Text = plannerStartInfosIn.Copydef.Name;
            }
            tbVon.Text = PlannerActionUtils.ListOfStarElementsToString(result.SourceElements);
            string nach = PlannerActionUtils.ListOfStarElementsToString(result.DiffElements);
            // An empty element list shows the localized "none" text instead of a blank field.
            if (string.IsNullOrEmpty(nach))
            {
                nach = "EFilterCondition.None".GetLocalized();
            }
            tbNach.Text = nach;
            nach = PlannerActionUtils.ListOfStarElementsToString(result.RefElements);
            if (string.IsNullOrEmpty(nach))
            {
                nach = "EFilterCondition.None".GetLocalized();
            }
            tbKey.Text = nach;
            if (string.IsNullOrEmpty(result.Protocol))
            {
                // Without a protocol there is nothing to show, so the button is disabled.
                btnVerarbeiteteWerte.IsEnabled = false;
            }
            tbUsedValues.Text = result.NumberUsedValues.ToString();
            tbDeletedValues.Text = result.NumberDeletedValues.ToString();
            tbErrors.Text = result.NumberErrors.ToString();
            // Formats to two decimals, so 3.456 seconds shows as 3.46.
            tbCalcTime.Text = $"{result.CalcTimeInSec:0.00}";
        }

        private void BtnVerarbeiteteWerte_Click(object sender, RoutedEventArgs e)
        {
            _dialogService.ShowInfoDialogAsync(result.Protocol, "OK", "LANRAVAN.starlight+", 500d, 300d, false);
        }

    }
}
