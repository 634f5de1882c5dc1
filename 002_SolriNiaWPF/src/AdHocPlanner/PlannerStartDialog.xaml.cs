/*
 * Edits the PlannerStartInfos passed in for a planner start. The constructor fills the dataset
 * combo from the cube's dataset dimension and preselects the stored Otherdatasetid. Picking a
 * dataset writes its ID into Otherdatasetid and NewDatasetId and shows the resulting target in
 * tbNach. The growth and absolute fields are converted into each other against the base value
 * oldabsval. The checkbox mirrors KeepFatherValues into the info and its Copydef. GetData copies
 * both numeric values into the held info object.
 */
using GalmeVo.WPF.StaticHelpers;
using VelnoNia;

using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Unity;

namespace SolriNia.WPF.AdHocPlanner
{
    /// <summary>
    /// Interaktionslogik für PlannerStartDialog.xaml
    /// </summary>
    public partial class PlannerStartDialog : UserControl
    {
        #region .ctor und Felder

        private const Visibility collapsed = Visibility.Collapsed,
                                 hidden = Visibility.Hidden,
                                 show = Visibility.Visible;

        /// <summary>
        /// Holds the caller's instance, and every handler writes into it directly, so edits reach
        /// the caller as soon as they are made.
        /// </summary>
        private PlannerStartInfos plannerStartInfosIn;
        private readonly StarPlannerDef starPlannerDef;
        private readonly StarCube aktCube;
        private readonly IStarHelper starHelper;
        /// <summary>
        /// This is the base value that both value-changed handlers convert against.
        /// </summary>
        private readonly double oldabsval = 0.0;
        private readonly bool onlyrel = false;

        public PlannerStartDialog(StarCube pmAktCube, PlannerStartInfos pmPlannerStartInfos, IStarHelper pmStarHelper)
        {
            InitializeComponent();
            aktCube = pmAktCube;
            plannerStartInfosIn = pmPlannerStartInfos;
            starHelper = pmStarHelper;
            // This runs last because filling the combo needs starHelper, aktCube and
            // plannerStartInfosIn already assigned.
            FillcmbDataset();
        }

        #endregion .ctor und Felder

        #region Properties

        public PlannerStartInfos PlannerStartInfosIn
        {
            get { return plannerStartInfosIn; }
            set { plannerStartInfosIn = value; }
        }

        #endregion

        #region Daten abholen

        /// <summary>
        /// Die eingegebenen Daten abholen.
        /// </summary>
        public void GetData(PlannerStartInfos rtPlannerStartInfosIn)
        {
            // Both casts need the fields to hold a value, because casting a null double? throws
            // InvalidOperationException.
            plannerStartInfosIn.Resolvedgrowth = (double)nupdZuwachs.Value;
            plannerStartInfosIn.Splashvalue = (double)nupdAbsolutWert.Value;
            rtPlannerStartInfosIn = plannerStartInfosIn;
        }
        #endregion

        #region Ereignisbehandlungsroutinen
        /// <summary>
        /// Die Comboboxdaten einfüllen.
        /// </summary>
        private void FillcmbDataset()
        {
            // The handler is detached while the combo is filled and the stored ID is preselected,
            // so that doing so does not overwrite Otherdatasetid, NewDatasetId and tbNach. It is
            // reattached afterwards.
            cbDataset.SelectionChanged -= CmbDataset_SelectionChanged;
            PlannerActionUtils.AddAllComboItems(
                starHelper.GetDimFromDimType(aktCube, EStarDimType.Datasets, true),
                cbDataset, true);
            StarNavigationUtilities.SelectActStarElementInComboBox(cbDataset,
                plannerStartInfosIn.Otherdatasetid, true);
            cbDataset.SelectionChanged += CmbDataset_SelectionChanged;
        }

        /// <summary>
        /// SelectionChanged
        /// </summary>
        private void CmbDataset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If there is no selection, or the selection is not a ComboBoxItem, nothing changes.
            var item = ((ComboBox)sender).SelectedItem as ComboBoxItem;
            if (item == null)
            {
                return;
            }
            // An item without a StarElement DataContext falls to the else branch, which shows the
            // DiffElements text or the localized "none" text.
            var starelement = item.DataContext as StarElement;
            if (starelement != null)
            {
                PlannerStartInfosIn.Otherdatasetid = starelement.ID;
                PlannerStartInfosIn.NewDatasetId = starelement.ID;
                // If the DiffElements render empty, the target is just the dataset caption.
                // Otherwise, elements of other dimensions are kept, any dataset element is dropped
                // and the new dataset is appended. For example, region X plus dataset A, with B
                // chosen, shows X and B.
                if (string.IsNullOrEmpty(PlannerActionUtils.ListOfStarElementsToString(PlannerStartInfosIn.DiffElements)))
                {
                    tbNach.Text = starelement.Caption;
                }
                else
                {
                    List<StarElement> newlist = [];
                    foreach (StarElement stel in PlannerStartInfosIn.DiffElements)
                    {
                        if (stel.Dim.Type != EStarDimType.Datasets)
                        {
                            newlist.Add(stel);
                        }
                    }
                    newlist.Add(starelement);
                    tbNach.Text = PlannerActionUtils.ListOfStarElementsToString(newlist);
                }
            }
            else
            {
                var text = PlannerActionUtils.ListOfStarElementsToString(PlannerStartInfosIn.DiffElements);
                tbNach.Text = string.IsNullOrEmpty(text) ? GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("EFilterCondition.None") : text;
            }
        }

        /// <summary>
        /// Bei Änderung des Zuwachses prozentual rechnen
        /// </summary>
        private void nupdZuwachs_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // Growth is a percentage of oldabsval, so 10 on a base of 200 gives 10 * 200 / 100 +
            // 200 = 220. With oldabsval at 0 the result is always 0. A null Value changes nothing.
            if (nupdZuwachs.Value == null)
            {
                return;
            }
            var newvalue = ((double)(nupdZuwachs.Value) * oldabsval) / 100 + oldabsval;
            nupdAbsolutWert.Value = newvalue;
            PlannerStartInfosIn.Splashvalue = newvalue;
        }

        /// <summary>
        /// Bei Änderung des Absolutwertes prozentuale Steigerung angeben
        /// </summary>
        private void nupdAbsolutWert_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // Absolute changes feed back into the percentage, so 220 on a base of 200 gives (220 -
            // 200) / 200 * 100 = 10. A zero base is skipped, which avoids division by zero.
            if (onlyrel == false)
            {
                if (oldabsval != 0)
                {
                    var percentvalue = (((double)(nupdAbsolutWert.Value) - oldabsval) / oldabsval) * 100.0;
                    nupdZuwachs.Value = percentvalue;
                }
            }
        }


        private void cbWertVaeterunveraendertlassen_Checked(object sender, RoutedEventArgs e)
        {
            // The flag is set on both the info and its Copydef so the two stay in step, and
            // Unchecked clears both.
            PlannerStartInfosIn.KeepFatherValues = true;
            PlannerStartInfosIn.Copydef.KeepFatherValues = true;
        }


        private void cbWertVaeterunveraendertlassen_Unchecked(object sender, RoutedEventArgs e)
        {
            PlannerStartInfosIn.KeepFatherValues = false;
            PlannerStartInfosIn.Copydef.KeepFatherValues = false;
        }
        #endregion Ereignisbehandlungsroutinen
    }
}
