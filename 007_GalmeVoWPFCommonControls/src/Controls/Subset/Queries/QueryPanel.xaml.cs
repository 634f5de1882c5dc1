/*
 * Backs a panel that edits one query. SetInfos stores the query being shown and whether it belongs
 * to the column axis. FillData then finds the variable, dataset and reference dimensions, fills
 * the combo boxes from them and from the fixed relation and comparison lists, and selects the
 * query's stored values. The user's choices stay in the controls until GetData writes them back,
 * both onto the panel's own query object and onto the entry with the same caption in a passed
 * query collection. The helper classes below turn the relation, comparison and operand enums into
 * display labels and supply the items for the two enum combo boxes in a fixed order, while
 * StarQueryToShow carries the query's values between the panel and the stored query.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using VelnoNia;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.Subset.Queries
{
    /// <summary>
    /// Interaction logic for QueryPanel.xaml
    /// </summary>
    public partial class QueryPanel : IQueryPanel
    {
        /// <summary>
        /// Working copy of the query being shown. SetInfos sets it, FillData reads it to preselect
        /// the controls, and GetData updates it together with the matching stored query.
        /// </summary>
        private StarQueryToShow starQuery;

        private IStarMainPage starMainPage;

        private IStarLightLanravanObj starLightLanravanObj;

        /// <summary>
        /// Set by FillData from the cube's dimension of type Variable and used as the source of the
        /// cbVariable items. If a later cube has no such dimension, the value from the previous
        /// load stays.
        /// </summary>
        private StarDim varDim;

        private StarDim datasetDim;

        /// <summary>
        /// Reference dimension, taken from the first subset on the axis opposite to the panel's own
        /// axis; it is the source of the cbRefMem items.
        /// </summary>
        private StarDim bezugsDim;

        private IWcfConnector _wcfConnector;

        /// <summary>
        /// True when the query belongs to the column axis. FillData then reads the reference
        /// dimension from the row subsets; otherwise it reads it from the column subsets.
        /// </summary>
        private bool isCol;

        /// <summary>
        /// Resolved from the shared container on first access and cached in _wcfConnector, so later
        /// reads reuse the same instance.
        /// </summary>
        public IWcfConnector WcfConnector => _wcfConnector ?? (_wcfConnector = 
            CommonControlsStaticInstances.Container.Resolve<IWcfConnector>());

        /// <summary>
        /// Exposes the working copy so callers can read the values that GetData wrote back.
        /// </summary>
        internal StarQueryToShow SelctedStarQuery => starQuery;

        public QueryPanel()
        {
            InitializeComponent();
            // All five combo boxes send their key presses to the shared navigation helper.
            cbCompMem.KeyDown += KeyDownInControl;
            cbCompTyp.KeyDown += KeyDownInControl;
            cbRefMem.KeyDown += KeyDownInControl;
            cbTyp.KeyDown += KeyDownInControl;
            cbVariable.KeyDown += KeyDownInControl;
        }

        private void KeyDownInControl(object sender, KeyEventArgs e)
        {
            StarNavigationUtilities.KeyDownInControl(sender, e);
        }

        /// <summary>
        /// Must run before GetData, because it stores the query and axis flag that FillData and
        /// GetData rely on and then loads every control.
        /// </summary>
        public void SetInfos(StarQueryToShow starQueryIn, bool isColIn, StarDim rtStarDim, IStarHelper rtStarHelper,
            ObservableCollection<StarSubsetElement> starSubsetElements, StarCube starCube, AllPowerResult allPowerResult)
        {
            starQuery = starQueryIn;
            isCol = isColIn;

            FillData(starCube, allPowerResult);
        }


        private void FillData(StarCube starCube, AllPowerResult allPowerResult)
        {
            // Uses the passed cube when one is given; otherwise asks the navigation helper for the
            // cube that belongs to the result's dataset.
            StarCube actStarCube;
            if (starCube == null)
                actStarCube = StarNavigationUtilities.GetActStarCube(allPowerResult.StarDataset, starMainPage.MetaData);
            else
                actStarCube = starCube;

            if (actStarCube != null)
            {
                // Remembers each dimension of type Dataset or Variable and ignores other types. If
                // a cube held two dimensions of the same type, the later one would win.
                foreach (StarDim dim in actStarCube.Dims)
                {
                    switch (dim.Type)
                    {
                        case EStarDimType.Dataset:
                            datasetDim = dim;
                            break;
                        case EStarDimType.Variable:
                            varDim = dim;
                            break;
                    }
                }
            }
            if (allPowerResult.TempDataSource != null)
            {
                // Reference members come from the other axis. For a column query (isCol true) the
                // first row subset is used; for a row query the first column subset is used.
                StarDimSubsets starSubsets = isCol ? allPowerResult.TempDataSource.RowSubsets : allPowerResult.TempDataSource.ColSubsets;
                if (starSubsets?.Subsets != null && starSubsets.Subsets.Count > 0)
                {
                    // A subset may carry only its dimension ID. In that case the dimension is
                    // loaded through the connector and stored on the subset, so a later load finds
                    // it already set.
                    if (starSubsets.Subsets[0].Dim == null)
                    {
                        starSubsets.Subsets[0].Dim = WcfConnector.GetDimFromDimId(starSubsets.Subsets[0].DimId, true);
                    }

                    bezugsDim = starSubsets.Subsets[0].Dim;
                }
            }

            FillcbVariable();
            // Selects the stored variable by element ID. Without one, the first item in caption
            // order is chosen.
            if (starQuery.StarElement != null)
            {
                StarNavigationUtilities.SelectActStarElementInComboBox(cbVariable, starQuery.StarElement.ID); 
            }
            else
            {
                cbVariable.SelectedIndex = 0;
            }

            FillcbRefMem();
            if (starQuery.RefMem != null)
            {
                StarNavigationUtilities.SelectActStarElementInComboBox(cbRefMem, starQuery.RefMem.ID);
            }
            else
            {
                cbRefMem.SelectedIndex = 0;
            }

            FillcbTyp();
            // Relation and comparison items hold enum values rather than elements, so they are
            // matched by SelectActItemInComboBox instead of by ID.
            SelectActItemInComboBox(cbTyp, starQuery);

            // The stored bounds go straight into the numeric controls; GetData reads them back
            // only when the controls hold a value.
            nupdMinumum.Value = starQuery.MinValue;
            nupdMaximum.Value = starQuery.MaxValue;

            FillcbCompTyp();
            SelectActItemInComboBox(cbCompTyp, starQuery);

            // The enabled state follows the stored comparison at load time; after that, the
            // selection handler sets it together with visibility, so both properties control this list.
            if (starQuery.Comparison == EStarQueryComparison.Dataset)
            {
                cbCompMem.IsEnabled = true;
            }
            else
            {
                cbCompMem.IsEnabled = false;
            }
            // Unlike the other element lists, no fallback index is set here, so cbCompMem stays
            // unselected when the query has no comparison member.
            FillcbCompMem();
            if (starQuery.ComparisonMem != null)
            {
                StarNavigationUtilities.SelectActStarElementInComboBox(cbCompMem, starQuery.ComparisonMem.ID);
            }

            // Cumulated is a plain bool, so the check box starts either checked or unchecked and
            // never indeterminate.
            cbShowCumulate.IsChecked = starQuery.Cumulated;
        }

        /// <summary>
        /// Walks the items with a running index and selects the first ComboBoxItem whose
        /// DataContext equals the query's Relation or Comparison, depending on which enum the item
        /// holds. The same method serves cbTyp and cbCompTyp because each list holds only one of
        /// the two enum types. If nothing matches, the current selection is left as it is.
        /// </summary>
        private static void SelectActItemInComboBox(ComboBox comboBoxIn, StarQueryToShow starQueryIn)
        {
            int i = 0;
            foreach (var item in comboBoxIn.Items)
            {
                if (item is ComboBoxItem)
                {
                    ComboBoxItem comboBoxItem = item as ComboBoxItem;

                    if (comboBoxItem.DataContext != null)
                    {
                        if (comboBoxItem.DataContext is EStarQueryRelation)
                        {
                            EStarQueryRelation itemRelation = (EStarQueryRelation)comboBoxItem.DataContext;
                            if (itemRelation == starQueryIn.Relation)
                            {
                                comboBoxIn.SelectedValue = itemRelation;
                                comboBoxIn.SelectedIndex = i;

                                return;
                            }
                        }
                        else if (comboBoxItem.DataContext is EStarQueryComparison)
                        {
                            EStarQueryComparison itemComparison = (EStarQueryComparison)comboBoxItem.DataContext;
                            if (itemComparison == starQueryIn.Comparison)
                            {
                                comboBoxIn.SelectedValue = itemComparison;
                                comboBoxIn.SelectedIndex = i;

                                return;
                            }
                        }
                    }
                }

                // Counted for every item, including skipped ones, so i always equals the item's
                // position in Items.
                i++;
            }
        }

        /// <summary>
        /// Rebuilds the variable list from scratch, sorted by caption. With no variable dimension,
        /// or one without elements, the list stays empty.
        /// </summary>
        private void FillcbVariable()
        {
            cbVariable.Items.Clear();

            if (varDim != null && varDim.Elements != null)
            {
                foreach (StarElement starElement in varDim.Elements.OrderBy(x => x.Caption))
                {
                    AddComboBoxItemFillSecondYAxisLine(cbVariable, starElement);
                }
            }
        }

        /// <summary>
        /// Same pattern as FillcbVariable, fed by the reference dimension.
        /// </summary>
        private void FillcbRefMem()
        {
            cbRefMem.Items.Clear();

            if (bezugsDim != null && bezugsDim.Elements != null)
            {
                foreach (StarElement starElement in bezugsDim.Elements.OrderBy(x => x.Caption))
                {
                    AddComboBoxItemFillSecondYAxisLine(cbRefMem, starElement);
                }
            }
        }

        /// <summary>
        /// Same pattern, fed by the dataset dimension; these are the members that a Dataset
        /// comparison can compare against.
        /// </summary>
        private void FillcbCompMem()
        {
            cbCompMem.Items.Clear();

            if (datasetDim != null && datasetDim.Elements != null)
            {
                foreach (StarElement starElement in datasetDim.Elements.OrderBy(x => x.Caption))
                {
                    AddComboBoxItemFillSecondYAxisLine(cbCompMem, starElement);
                }
            }
        }

        /// <summary>
        /// Items follow the order in which StarQueryRelations adds them: Absolute,
        /// AbsoluteDeviation, RelativeDeviation.
        /// </summary>
        private void FillcbTyp()
        {
            cbTyp.Items.Clear();

            foreach (StarQueryRelation item in new StarQueryRelations())
            {
                AddComboBoxItemStarQueryRelation(cbTyp, item);
            }
        }

        /// <summary>
        /// Items follow the order of StarQueryComparisons: Dataset, None, Perious, PreviousYear.
        /// </summary>
        private void FillcbCompTyp()
        {
            cbCompTyp.Items.Clear();

            foreach (StarQueryComparison item in new StarQueryComparisons())
            {
                AddComboBoxItemStarQueryComparison(cbCompTyp, item);
            }
        }

        /// <summary>
        /// Shows the caption and keeps the element itself in DataContext, where GetData and the
        /// ID-based selection helper read it back.
        /// </summary>
        private void AddComboBoxItemFillSecondYAxisLine(ComboBox comboBoxIn, StarElement elementIn)
        {
            ComboBoxItem comboBoxItem = new ComboBoxItem()
            {
                Content = elementIn.Caption,
                DataContext = elementIn
            };

            comboBoxIn.Items.Add(comboBoxItem);
        }

        /// <summary>
        /// The enum value, not the wrapper object, goes into DataContext, because that is what
        /// SelectActItemInComboBox and GetData test against.
        /// </summary>
        private void AddComboBoxItemStarQueryComparison(ComboBox comboBoxIn, StarQueryComparison starQueryRelationIn)
        {
            ComboBoxItem comboBoxItem = new ComboBoxItem()
            {
                Content = starQueryRelationIn.StarQueryComparisonName.GetLocalized(),
                DataContext = starQueryRelationIn.StarQueryComparisonType
            };

            comboBoxIn.Items.Add(comboBoxItem);
        }

        private void AddComboBoxItemStarQueryRelation(ComboBox comboBoxIn, StarQueryRelation starQueryRelationIn)
        {
            ComboBoxItem comboBoxItem = new ComboBoxItem()
            {
                Content = starQueryRelationIn.StarQueryRelationName.GetLocalized(),
                DataContext = starQueryRelationIn.StarQueryRelationType
            };

            comboBoxIn.Items.Add(comboBoxItem);
        }

        /// <summary>
        /// Shows and enables the comparison member list only for a Dataset comparison; every other
        /// comparison collapses and disables it. An item without an enum DataContext leaves the
        /// list as it was.
        /// </summary>
        private void CbCompTyp_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbCompTyp.SelectedItem is ComboBoxItem selectedCompTyp)
            {
                if (selectedCompTyp.DataContext is EStarQueryComparison sub)
                {
                    if (sub == EStarQueryComparison.Dataset)
                    {
                        cbCompMem.Visibility = Visibility.Visible;
                        cbCompMem.IsEnabled = true;
                    }
                    else
                    {
                        cbCompMem.Visibility = Visibility.Collapsed;
                        cbCompMem.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Copies each control value to the working query and to the stored query whose Caption
        /// equals the working query's Caption. A field is written only when such a stored query
        /// exists, so with no match nothing changes and the method still returns true. An exception
        /// is logged and makes the method return false; this happens, for example, when
        /// SingleOrDefault finds two stored queries with the same caption or a stored caption is
        /// null. Fields written before the exception stay written.
        /// </summary>
        internal bool GetData(StarQuerys seletedStarQuerys)
        {
            bool toReturn = true;

            try
            {
                StarQuery starQueryFiltered = seletedStarQuerys.Queries
                    .SingleOrDefault(x => x.Caption.Equals(starQuery.Caption));

                // Variable
                if (cbVariable.SelectedItem is ComboBoxItem selectedVariable)
                {
                    if (selectedVariable.DataContext is StarElement starElementVariable && starQueryFiltered != null)
                    {
                        starQuery.StarElement = starElementVariable;
                        starQueryFiltered.StarElement = starElementVariable;
                    }
                }

                // Referenz
                if (cbRefMem.SelectedItem is ComboBoxItem selectedRefMem)
                {
                    if (selectedRefMem.DataContext is StarElement starElementRef && starQueryFiltered != null)
                    {
                        starQuery.RefMem = starElementRef;
                        starQueryFiltered.RefMem = starElementRef;
                    }
                }

                // Minimum
                if (nupdMinumum.Value != null && starQueryFiltered != null)
                {
                    // An empty numeric control leaves the previous bound in place instead of
                    // writing a default.
                    starQuery.MinValue = starQueryFiltered.MinValue = nupdMinumum.Value.Value;
                }

                // Maximum
                if (nupdMaximum.Value != null && starQueryFiltered != null)
                {
                    starQuery.MaxValue = starQueryFiltered.MaxValue = nupdMaximum.Value.Value;
                }

                // Vergleichsmember
                if (cbCompMem.SelectedItem is ComboBoxItem selectedCompMem)
                {
                    if (selectedCompMem.DataContext is StarElement starElementComp && starQueryFiltered != null)
                    {
                        starQuery.ComparisonMem = starElementComp;
                        starQueryFiltered.ComparisonMem = starElementComp;
                    }
                }

                // Kumulieren
                if (starQueryFiltered != null)
                {
                    // ConvertToBool turns the check box's nullable state into a plain bool for
                    // both queries.
                    starQuery.Cumulated = GeneralHelper.ConvertToBool(cbShowCumulate.IsChecked);
                    starQueryFiltered.Cumulated = GeneralHelper.ConvertToBool(cbShowCumulate.IsChecked);
                }

                if (cbTyp.SelectedItem is ComboBoxItem selectedTyp)
                {
                    if (selectedTyp.DataContext is EStarQueryRelation starQueryRelation && starQueryFiltered != null)
                    {
                        starQuery.Relation = starQueryRelation;
                        starQueryFiltered.Relation = starQueryRelation;
                    }
                }

                // Vergleich
                if (cbCompTyp.SelectedItem is ComboBoxItem selectedCompTyp)
                {
                    if (selectedCompTyp.DataContext is EStarQueryComparison starQueryComparison && starQueryFiltered != null)
                    {
                        starQuery.Comparison = starQueryComparison;
                        starQueryFiltered.Comparison = starQueryComparison;
                    }
                }

                if (starQueryFiltered != null)
                {
                    // No control on this panel edits Operand, so the working query's value is
                    // carried over to the stored query unchanged.
                    starQueryFiltered.Operand = starQuery.Operand;
                }
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
                toReturn = false;
            }

            return toReturn;
        }
    }

    /// <summary>
    /// Display wrapper for one comparison enum value; the comparison combo box shows its localized
    /// name.
    /// </summary>
    public class StarQueryComparison
    {
        public EStarQueryComparison StarQueryComparisonType { get; set; }

        public string StarQueryComparisonName
        {
            get => ToString();
        }

        /// <summary>
        /// Maps the enum to a localized label. A value outside the four handled cases gives an
        /// empty string.
        /// </summary>
        public override string ToString()
        {
            string toReturn = "";

            switch (StarQueryComparisonType)
            {
                case EStarQueryComparison.Dataset:
                    toReturn = "Datenart".GetLocalized();
                    break;
                case EStarQueryComparison.None:
                    toReturn = "Keine".GetLocalized();
                    break;
                case EStarQueryComparison.Perious:
                    toReturn = "Vorperiode".GetLocalized();
                    break;
                case EStarQueryComparison.PreviousYear:
                    toReturn = "Vorjahr".GetLocalized();
                    break;
            }

            return toReturn;
        }
    }

    /// <summary>
    /// The four comparison choices, in the order the comparison combo box lists them.
    /// </summary>
    public class StarQueryComparisons : List<StarQueryComparison>
    {
        public StarQueryComparisons()
        {
            AddOne(EStarQueryComparison.Dataset);
            AddOne(EStarQueryComparison.None);
            AddOne(EStarQueryComparison.Perious);
            AddOne(EStarQueryComparison.PreviousYear);
        }

        private void AddOne(EStarQueryComparison specIn)
        {
            StarQueryComparison starQueryComparison = new StarQueryComparison
            {
                StarQueryComparisonType = specIn
            };

            Add(starQueryComparison);
        }
    }

    /// <summary>
    /// Display wrapper for a query operand, shown in English or localized depending on
    /// ShowOnlyEnglish.
    /// </summary>
    public class StarQueryOperand
    {
        public EStarQueryOperand StarQueryOperandType { get; set; }

        public string StarQueryOperandName
        {
            get => ToString();
        }

        public bool ShowOnlyEnglish { get; set; }

        readonly ResourceManager rm = new ResourceManager("Lanravan.StarLight.AdHoc.StringsToTranslateAdHoc", typeof(StarQueryOperand).Assembly);

        /// <summary>
        /// With ShowOnlyEnglish set, returns fixed English text; otherwise the key is passed
        /// through GetLocalized. In both modes an unmatched value gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string toReturn = "";

            if (ShowOnlyEnglish)
            {
                switch (StarQueryOperandType)
                {
                    case EStarQueryOperand.And:
                        toReturn = "And";
                        break;
                    case EStarQueryOperand.AndNot:
                        toReturn = "And not";
                        break;
                    case EStarQueryOperand.Ignore:
                        toReturn = "Ignore";
                        break;
                    case EStarQueryOperand.Or:
                        toReturn = "Or";
                        break;
                    case EStarQueryOperand.OrNot:
                        toReturn = "Or not";
                        break;
                }
            }
            else
            {
                switch (StarQueryOperandType)
                {
                    case EStarQueryOperand.And:
                        toReturn = "Und".GetLocalized();
                        break;
                    case EStarQueryOperand.AndNot:
                        toReturn = "Und nicht".GetLocalized();
                        break;
                    case EStarQueryOperand.Ignore:
                        toReturn = "Ignorieren".GetLocalized();
                        break;
                    case EStarQueryOperand.Or:
                        toReturn = "Oder".GetLocalized();
                        break;
                    case EStarQueryOperand.OrNot:
                        toReturn = "Oder nicht".GetLocalized();
                        break;
                }
            }

            return toReturn;
        }
    }

    /// <summary>
    /// Display wrapper for a relation enum value. ShowOnlyEnglish defaults to false, so items built
    /// by StarQueryRelations show localized names.
    /// </summary>
    public class StarQueryRelation
    {
        public EStarQueryRelation StarQueryRelationType { get; set; }

        public string StarQueryRelationName
        {
            get => ToString();
        }

        public bool ShowOnlyEnglish { get; set; }

        public override string ToString()
        {
            string toReturn = "";

            if (ShowOnlyEnglish)
            {
                switch (StarQueryRelationType)
                {
                    case EStarQueryRelation.Absolute:
                        toReturn = "Absolute";
                        break;
                    case EStarQueryRelation.AbsoluteDeviation:
                        toReturn = "Absolute deviation";
                        break;
                    case EStarQueryRelation.RelativeDeviation:
                        toReturn = "Relative deviation";
                        break;
                }
            }
            else
            {
                switch (StarQueryRelationType)
                {
                    case EStarQueryRelation.Absolute:
                        toReturn = "Absolut".GetLocalized();
                        break;
                    case EStarQueryRelation.AbsoluteDeviation:
                        toReturn = "Absolute Abweichung".GetLocalized();
                        break;
                    case EStarQueryRelation.RelativeDeviation:
                        toReturn = "Relative Abweichung".GetLocalized();
                        break;
                }
            }

            return toReturn;
        }
    }

    /// <summary>
    /// The three relation choices, in the order the type combo box lists them.
    /// </summary>
    public class StarQueryRelations : List<StarQueryRelation>
    {
        public StarQueryRelations()
        {
            AddOne(EStarQueryRelation.Absolute);
            AddOne(EStarQueryRelation.AbsoluteDeviation);
            AddOne(EStarQueryRelation.RelativeDeviation);
        }

        private void AddOne(EStarQueryRelation specIn)
        {
            StarQueryRelation starQueryRelation = new StarQueryRelation
            {
                StarQueryRelationType = specIn
            };

            Add(starQueryRelation);
        }
    }

    /// <summary>
    /// Carries one query's values between the stored query and the panel. The second constructor
    /// takes each value from a StarQuery, and GetData writes them back field by field.
    /// </summary>
    public class StarQueryToShow
    {
        public StarQueryToShow()
        {
        }

        public StarQueryToShow(StarQuery starQueryIn)
        {
            StarElement = starQueryIn.StarElement;
            Relation = starQueryIn.Relation;
            Caption = starQueryIn.Caption;
            RefMem = starQueryIn.RefMem;
            Operand = starQueryIn.Operand;
            MinValue = starQueryIn.MinValue;
            MaxValue = starQueryIn.MaxValue;
            Comparison = starQueryIn.Comparison;
            ComparisonMem = starQueryIn.ComparisonMem;
            Cumulated = starQueryIn.Cumulated;
        }
        public StarElement StarElement { get; set; }

        public EStarQueryRelation Relation { get; set; }

        public string Caption { get; set; }

        public StarElement RefMem { get; set; }

        public EStarQueryOperand Operand { get; set; }

        /// <summary>
        /// Builds a new localized operand wrapper on every read, so it always reflects the current
        /// Operand.
        /// </summary>
        public StarQueryOperand QueryOperand
        {
            get => new StarQueryOperand()
            {
                StarQueryOperandType = Operand,
                ShowOnlyEnglish = false
            };
        }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public EStarQueryComparison Comparison { get; set; }

        public StarElement ComparisonMem { get; set; }

        public bool Cumulated { get; set; }
    }

}
