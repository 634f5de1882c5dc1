/*
 * Edits up to three graph annotation lines held in GraphDef.AnnotationsDefList of a PresGraphDef
 * given through SetData or the GraphDef property. Init creates three default entries when the list
 * is missing or short, loads each entry into its row of controls and shows as many rows as there
 * are active entries, with the typeCounter field holding that count. Radio buttons activate the
 * first N entries, while the combo and up-down handlers write type and line style straight into
 * the entries; the colour buttons keep the chosen colour on their own backgrounds, where the
 * preview lines and the save step read it. UpdateData copies the visible rows back through
 * UpdateGraphDef and passes the definition to a callback, and CheckUpdateData rejects repeated
 * Average or Median types with a message. Init must run after GraphDef is set, because every
 * handler indexes entries 0 to 2.
 */
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Graphic;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;

namespace SolriNia.WPF.GraphicOptions
{
    /// <summary>
    /// Interaction logic for GraphOptionsAnnotations.xaml
    /// </summary>
    public partial class GraphOptionsAnnotations : ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
    {
        #region Private fields

        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        private readonly IDialogService _dialogService;
        /// <summary>
        /// Number of active annotations, 0 to 3 in normal use. SetVisiblePanels and
        /// rbActivated_Checked set it, UpdateGraphDef recounts it, and CheckUpdateData reads it as
        /// last set. Rows are treated as a prefix: a count of 2 stands for entries 0 and 1,
        /// whichever entries actually carry the flag.
        /// </summary>
        private int typeCounter;

        /// <summary>
        /// Stored by the ParentViewControl setter and handed on by the parameterless Init.
        /// </summary>
        private GraphicViewControl parentViewControl;
        /// <summary>
        /// The definition that every handler edits in place. SetData fills it with data.Clone(),
        /// while the GraphDef setter stores the given instance itself.
        /// </summary>
        private PresGraphDef rtGraphDef;
        private AllPowerResult rtAllPowerResult;
        private GraphicViewControl rtParentViewControl;
        private bool rtDisposed;

        #endregion Private fields

        #region Constructor

        /// <summary>
        /// Fills the three type combos and the three alignment combos, then hooks the type handler.
        /// That handler indexes GraphDef.AnnotationsDefList, so a selection change needs GraphDef
        /// and its three entries to be in place.
        /// </summary>
        public GraphOptionsAnnotations()
        {
            InitializeComponent();

            // Resolved once and used both for the colour picker dialog and for the validation
            // message in CheckUpdateData.
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();

            GeneralHelper.FillComboWithEnum<GraphAnnotations.EAnnotationType>(cmbAnnotationType1);
            GeneralHelper.FillComboWithEnum<GraphAnnotations.EAnnotationType>(cmbAnnotationType2);
            GeneralHelper.FillComboWithEnum<GraphAnnotations.EAnnotationType>(cmbAnnotationType3);

            // Textalignment
            List<string> lst = new()
            {
                "Left".GetLocalized(),
                "Center".GetLocalized(),
                "Right".GetLocalized()
            };

            // The item order Left, Center, Right gives indices 0, 1 and 2, which UpdateGraphDef
            // and Init map to and from PresAppearance.HAlign. The same list instance is shared by
            // all three combos.
            cmbText1HorAlignment.ItemsSource = lst;
            cmbText2HorAlignment.ItemsSource = lst;
            cmbText3HorAlignment.ItemsSource = lst;

            // Attached here rather than in Init, so the combo selections Init makes also run
            // through cmbAnnotationType_SelectionChanged whenever they change the selection.
            cmbAnnotationType1.SelectionChanged += cmbAnnotationType_SelectionChanged;
            cmbAnnotationType2.SelectionChanged += cmbAnnotationType_SelectionChanged;
            cmbAnnotationType3.SelectionChanged += cmbAnnotationType_SelectionChanged;
        }

        #endregion Constructor

        #region Public properties

        public GraphicViewControl ParentViewControl
        {
            get => parentViewControl;
            set => parentViewControl = value;
        }

        public PresGraphDef GraphDef
        {
            get => rtGraphDef;

            set => rtGraphDef = value;
        }

        public AllPowerResult AllPowerResult
        {
            set => rtAllPowerResult = value;
        }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Copies the visible rows into GraphDef first, so the callback receives the definition
        /// with the latest control values. A null callback is skipped.
        /// </summary>
        public void UpdateData(Action<PresGraphDef> afterUpdateAction)
        {
            UpdateGraphDef();

            afterUpdateAction?.Invoke(rtGraphDef);
        }

        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// Stores data.Clone() rather than data itself. UpdateData's callback later receives this
        /// stored object, and data must not be null.
        /// </summary>
        public void SetData(PresGraphDef data) => rtGraphDef = data.Clone();

        /// <summary>
        /// Uses the control stored through ParentViewControl. GraphDef must already be set, since
        /// Init reads its annotation list.
        /// </summary>
        public void Init() => Init(parentViewControl);

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Recounts the active entries and copies control values only into the first typeCounter
        /// entries. Inactive rows keep what Init loaded or what the live handlers wrote. Colour is
        /// read back from each button background, which ColorButton_Click uses as the store for a
        /// pending colour. For example, with two active entries rows 1 and 2 are saved and the
        /// controls of row 3 are ignored.
        /// </summary>
        private void UpdateGraphDef()
        {
            typeCounter = GraphDef.AnnotationsDefList.Where(x => x.Activated).Count();

            if (typeCounter > 0)
            {
                GraphDef.AnnotationsDefList[0].FixedYValue = (int)nupdQuantil1Free.Value;
                GraphDef.AnnotationsDefList[0].PercentValue = (int)nupdQuantil1.Value;
                GraphDef.AnnotationsDefList[0].LineThickness = (int)nupdLineThickness1.Value;
                GraphDef.AnnotationsDefList[0].LineDottedWidth = (int)nupdLineDottedWidth1.Value;
                GraphDef.AnnotationsDefList[0].LineDottedSpace = (int)nupdLineDottedSpace1.Value;
                GraphDef.AnnotationsDefList[0].ShowValue = (bool)cbShowValue1.IsChecked;
                GraphDef.AnnotationsDefList[0].SkipLeadingNullValues = (bool)cbSkipLeadingNullValues1.IsChecked;
                GraphDef.AnnotationsDefList[0].SkipTrackingNullValues = (bool)cbSkipTrackingNullValus1.IsChecked;
                GraphDef.AnnotationsDefList[0].Color = btnLineColor1.Background.GetArgbColorFromBrush();
                GraphDef.AnnotationsDefList[0].Text = tbText1.Text;
                // Index 0 maps to Left, 1 to Center, and anything else to Right, including -1 when
                // nothing is selected. Init shows a stored Auto as Center, so an Auto entry is
                // stored as Center once its row is saved.
                GraphDef.AnnotationsDefList[0].TextHAlign = cmbText1HorAlignment.SelectedIndex == 0 ? PresAppearance.HAlign.Left : cmbText1HorAlignment.SelectedIndex == 1 ? PresAppearance.HAlign.Center : PresAppearance.HAlign.Right;
                // The selected value must be a ComboBoxItemAdv whose DataContext holds the enum
                // value, which is the same shape cmbAnnotationType_SelectionChanged reads.
                GraphDef.AnnotationsDefList[0].Type = (GraphAnnotations.EAnnotationType)((ComboBoxItemAdv)cmbAnnotationType1.SelectedValue).DataContext;
            }

            if (typeCounter > 1)
            {
                GraphDef.AnnotationsDefList[1].FixedYValue = (int)nupdQuantil2Free.Value;
                GraphDef.AnnotationsDefList[1].PercentValue = (int)nupdQuantil2.Value;
                GraphDef.AnnotationsDefList[1].LineThickness = (int)nupdLineThickness2.Value;
                GraphDef.AnnotationsDefList[1].LineDottedWidth = (int)nupdLineDottedWidth2.Value;
                GraphDef.AnnotationsDefList[1].LineDottedSpace = (int)nupdLineDottedSpace2.Value;
                GraphDef.AnnotationsDefList[1].ShowValue = (bool)cbShowValue2.IsChecked;
                GraphDef.AnnotationsDefList[1].SkipLeadingNullValues = (bool)cbSkipLeadingNullValues2.IsChecked;
                GraphDef.AnnotationsDefList[1].SkipTrackingNullValues = (bool)cbSkipTrackingNullValus2.IsChecked;
                GraphDef.AnnotationsDefList[1].Color = btnLineColor2.Background.GetArgbColorFromBrush();
                GraphDef.AnnotationsDefList[1].Text = tbText2.Text;
                GraphDef.AnnotationsDefList[1].TextHAlign = cmbText2HorAlignment.SelectedIndex == 0 ? PresAppearance.HAlign.Left : cmbText2HorAlignment.SelectedIndex == 1 ? PresAppearance.HAlign.Center : PresAppearance.HAlign.Right;
                GraphDef.AnnotationsDefList[1].Type = (GraphAnnotations.EAnnotationType)((ComboBoxItemAdv)cmbAnnotationType2.SelectedValue).DataContext;
            }

            // The third row is saved only when all three entries are active, matching the third
            // panel that SetVisiblePanels opens only for a count of 3.
            if (typeCounter > 2)
            {
                GraphDef.AnnotationsDefList[2].FixedYValue = (int)nupdQuantil3Free.Value;
                GraphDef.AnnotationsDefList[2].PercentValue = (int)nupdQuantil3.Value;
                GraphDef.AnnotationsDefList[2].LineThickness = (int)nupdLineThickness3.Value;
                GraphDef.AnnotationsDefList[2].LineDottedWidth = (int)nupdLineDottedWidth3.Value;
                GraphDef.AnnotationsDefList[2].LineDottedSpace = (int)nupdLineDottedSpace3.Value;
                GraphDef.AnnotationsDefList[2].ShowValue = (bool)cbShowValue3.IsChecked;
                GraphDef.AnnotationsDefList[2].SkipLeadingNullValues = (bool)cbSkipLeadingNullValues3.IsChecked;
                GraphDef.AnnotationsDefList[2].SkipTrackingNullValues = (bool)cbSkipTrackingNullValus3.IsChecked;
                GraphDef.AnnotationsDefList[2].Color = btnLineColor3.Background.GetArgbColorFromBrush();
                GraphDef.AnnotationsDefList[2].Text = tbText3.Text;
                GraphDef.AnnotationsDefList[2].TextHAlign = cmbText3HorAlignment.SelectedIndex == 0 ? PresAppearance.HAlign.Left : cmbText3HorAlignment.SelectedIndex == 1 ? PresAppearance.HAlign.Center : PresAppearance.HAlign.Right;
                GraphDef.AnnotationsDefList[2].Type = (GraphAnnotations.EAnnotationType)((ComboBoxItemAdv)cmbAnnotationType3.SelectedValue).DataContext;
            }
        }

        /// <summary>
        /// Replaces the list with three defaults whenever it is null or holds fewer than three
        /// entries. It then loads all three entries into their rows and opens the panels for the
        /// active count.
        /// </summary>
        public void Init(GraphicViewControl pmParentViewControl)
        {
            //Neu Anlegen
            if (GraphDef.AnnotationsDefList == null || GraphDef.AnnotationsDefList.Count < 3)
            {
                // A list of one or two entries is discarded here rather than extended, so the
                // settings of those entries are lost.
                GraphDef.AnnotationsDefList = new List<GraphAnnotations>();
                // Defaults are an Average line in blue and two Percent lines at 25 and 75 in red
                // and green, all inactive with thickness 3. The first uses dash 1 and gap 1, the
                // others dash 2 and gap 5.
                GraphAnnotations pmGraphAnnotation_01 = new()
                {
                    Activated = false,
                    Type = GraphAnnotations.EAnnotationType.Average,
                    Color = new SolidColorBrush(Colors.Blue).GetArgbColorFromBrush(),
                    LineThickness = 3,
                    LineDottedWidth = 1,
                    LineDottedSpace = 1,
                    Text = "Average".GetLocalized(),
                    TextHAlign = PresAppearance.HAlign.Auto
                };
                GraphDef.AnnotationsDefList.Add(pmGraphAnnotation_01);

                GraphAnnotations pmGraphAnnotation_02 = new()
                {
                    Activated = false,
                    Type = GraphAnnotations.EAnnotationType.Percent,
                    Color = new SolidColorBrush(Colors.Red).GetArgbColorFromBrush(),
                    LineThickness = 3,
                    LineDottedWidth = 2,
                    LineDottedSpace = 5,
                    PercentValue = 25,
                    Text = "LowerQuartil".GetLocalized(),
                    TextHAlign = PresAppearance.HAlign.Auto
                };
                GraphDef.AnnotationsDefList.Add(pmGraphAnnotation_02);

                GraphAnnotations pmGraphAnnotation_03 = new()
                {
                    Activated = false,
                    Type = GraphAnnotations.EAnnotationType.Percent,
                    Color = new SolidColorBrush(Colors.Green).GetArgbColorFromBrush(),
                    LineThickness = 3,
                    LineDottedWidth = 2,
                    LineDottedSpace = 5,
                    PercentValue = 75,
                    Text = "UpperQuartil".GetLocalized(),
                    TextHAlign = PresAppearance.HAlign.Auto
                };
                GraphDef.AnnotationsDefList.Add(pmGraphAnnotation_03);
            }

            // All panels start collapsed. SetVisiblePanels below reopens as many panels as there
            // are active entries.
            gridAnnotation2.Visibility = gridAnnotation3.Visibility = gridAnnotation1.Visibility = Visibility.Collapsed;

            // The combos are set before the text boxes below. If a selection here raises
            // cmbAnnotationType_SelectionChanged, the default text it writes is then replaced by
            // the stored Text.
            GeneralHelper.SelectItemInComboBox<GraphAnnotations.EAnnotationType>(cmbAnnotationType1, GraphDef.AnnotationsDefList[0].Type);
            GeneralHelper.SelectItemInComboBox<GraphAnnotations.EAnnotationType>(cmbAnnotationType2, GraphDef.AnnotationsDefList[1].Type);
            GeneralHelper.SelectItemInComboBox<GraphAnnotations.EAnnotationType>(cmbAnnotationType3, GraphDef.AnnotationsDefList[2].Type);

            // Recounts the active entries into typeCounter and checks the matching radio button
            // before the per-row loading below.
            SetVisiblePanels();

            // Count never yields a negative value, so this guard and the two below hold for every
            // count. All three rows are therefore loaded, including inactive ones that sit in
            // collapsed panels.
            if (typeCounter >= 0)
            {
                // From here on the button background holds the row's colour, and both
                // UpdatePreview and UpdateGraphDef read it from there. The tooltip shows the
                // brush's string form.
                btnLineColor1.Background = GraphDef.AnnotationsDefList[0].Color.GetSolidColorBrushFromArgbColor();
                btnLineColor1.ToolTip = $"{"Color".GetLocalized()} : {GraphDef.AnnotationsDefList[0].Color.GetSolidColorBrushFromArgbColor()}";
                UpdatePreview(0);

                // Auto has no item of its own in the alignment combo, so it is shown as Center.
                switch (GraphDef.AnnotationsDefList[0].TextHAlign)
                {
                    case PresAppearance.HAlign.Auto:
                    case PresAppearance.HAlign.Center:
                        cmbText1HorAlignment.SelectedIndex = 1;
                        break;

                    case PresAppearance.HAlign.Left:
                        cmbText1HorAlignment.SelectedIndex = 0;
                        break;

                    case PresAppearance.HAlign.Right:
                        cmbText1HorAlignment.SelectedIndex = 2;
                        break;
                }

                cbShowValue1.IsChecked = GraphDef.AnnotationsDefList[0].ShowValue;
                cbSkipLeadingNullValues1.IsChecked = GraphDef.AnnotationsDefList[0].SkipLeadingNullValues;
                cbSkipTrackingNullValus1.IsChecked = GraphDef.AnnotationsDefList[0].SkipTrackingNullValues;
                tbText1.Text = GraphDef.AnnotationsDefList[0].Text;
                // Both value fields are loaded here, and the row's type decides in
                // cmbAnnotationType_SelectionChanged which one is visible.
                nupdQuantil1.Value = GraphDef.AnnotationsDefList[0].PercentValue;
                nupdQuantil1Free.Value = GraphDef.AnnotationsDefList[0].FixedYValue;
                nupdLineThickness1.Value = GraphDef.AnnotationsDefList[0].LineThickness;
                nupdLineDottedWidth1.Value = GraphDef.AnnotationsDefList[0].LineDottedWidth;
                nupdLineDottedSpace1.Value = GraphDef.AnnotationsDefList[0].LineDottedSpace;
            }

            if (typeCounter >= 0)
            {
                btnLineColor2.Background = GraphDef.AnnotationsDefList[1].Color.GetSolidColorBrushFromArgbColor();
                btnLineColor2.ToolTip = $"{"Color".GetLocalized()} : {GraphDef.AnnotationsDefList[1].Color.GetSolidColorBrushFromArgbColor()}";
                UpdatePreview(1);

                switch (GraphDef.AnnotationsDefList[1].TextHAlign)
                {
                    case PresAppearance.HAlign.Auto:
                    case PresAppearance.HAlign.Center:
                        cmbText2HorAlignment.SelectedIndex = 1;
                        break;

                    case PresAppearance.HAlign.Left:
                        cmbText2HorAlignment.SelectedIndex = 0;
                        break;

                    case PresAppearance.HAlign.Right:
                        cmbText2HorAlignment.SelectedIndex = 2;
                        break;
                }

                cbShowValue2.IsChecked = GraphDef.AnnotationsDefList[1].ShowValue;
                cbSkipLeadingNullValues2.IsChecked = GraphDef.AnnotationsDefList[1].SkipLeadingNullValues;
                cbSkipTrackingNullValus2.IsChecked = GraphDef.AnnotationsDefList[1].SkipTrackingNullValues;
                tbText2.Text = GraphDef.AnnotationsDefList[1].Text;
                nupdQuantil2.Value = GraphDef.AnnotationsDefList[1].PercentValue;
                nupdQuantil2Free.Value = GraphDef.AnnotationsDefList[1].FixedYValue;
                nupdLineThickness2.Value = GraphDef.AnnotationsDefList[1].LineThickness;
                nupdLineDottedWidth2.Value = GraphDef.AnnotationsDefList[1].LineDottedWidth;
                nupdLineDottedSpace2.Value = GraphDef.AnnotationsDefList[1].LineDottedSpace;
            }

            if (typeCounter >= 0)
            {
                btnLineColor3.Background = GraphDef.AnnotationsDefList[2].Color.GetSolidColorBrushFromArgbColor();
                btnLineColor3.ToolTip = $"{"Color".GetLocalized()} : {GraphDef.AnnotationsDefList[2].Color.GetSolidColorBrushFromArgbColor()}";
                UpdatePreview(2);

                switch (GraphDef.AnnotationsDefList[2].TextHAlign)
                {
                    case PresAppearance.HAlign.Auto:
                    case PresAppearance.HAlign.Center:
                        cmbText3HorAlignment.SelectedIndex = 1;
                        break;

                    case PresAppearance.HAlign.Left:
                        cmbText3HorAlignment.SelectedIndex = 0;
                        break;

                    case PresAppearance.HAlign.Right:
                        cmbText3HorAlignment.SelectedIndex = 2;
                        break;
                }

                cbShowValue3.IsChecked = GraphDef.AnnotationsDefList[2].ShowValue;
                cbSkipLeadingNullValues3.IsChecked = GraphDef.AnnotationsDefList[2].SkipLeadingNullValues;
                cbSkipTrackingNullValus3.IsChecked = GraphDef.AnnotationsDefList[2].SkipTrackingNullValues;
                tbText3.Text = GraphDef.AnnotationsDefList[2].Text;
                nupdQuantil3.Value = GraphDef.AnnotationsDefList[2].PercentValue;
                nupdQuantil3Free.Value = GraphDef.AnnotationsDefList[2].FixedYValue;
                nupdLineThickness3.Value = GraphDef.AnnotationsDefList[2].LineThickness;
                nupdLineDottedWidth3.Value = GraphDef.AnnotationsDefList[2].LineDottedWidth;
                nupdLineDottedSpace3.Value = GraphDef.AnnotationsDefList[2].LineDottedSpace;
            }

            // Detaching before attaching keeps one subscription per radio button however often
            // Init runs, so a single check never runs the handler twice.
            rbActivated0.Checked -= rbActivated_Checked;
            rbActivated1.Checked -= rbActivated_Checked;
            rbActivated2.Checked -= rbActivated_Checked;
            rbActivated3.Checked -= rbActivated_Checked;

            rbActivated0.Checked += rbActivated_Checked;
            rbActivated1.Checked += rbActivated_Checked;
            rbActivated2.Checked += rbActivated_Checked;
            rbActivated3.Checked += rbActivated_Checked;
        }

        /// <summary>
        /// Redraws one sample line from the row's button background and its GraphDef line settings;
        /// an index outside 0 to 2 does nothing. A gap of 0 clears the dash array and gives a solid
        /// line. WPF scales dash values by the stroke thickness, so thickness 3 with dash 2 and gap
        /// 5 draws 6-unit dashes with 15-unit gaps.
        /// </summary>
        private void UpdatePreview(int index)
        {
            if (index == 0)
            {
                line1.Stroke = btnLineColor1.Background;
                // With a zero gap the dash width is ignored, even when it is non-zero.
                line1.StrokeDashArray = GraphDef.AnnotationsDefList[0].LineDottedSpace == 0 ? null : new System.Windows.Media.DoubleCollection() { GraphDef.AnnotationsDefList[0].LineDottedWidth, GraphDef.AnnotationsDefList[0].LineDottedSpace };
                line1.StrokeThickness = GraphDef.AnnotationsDefList[0].LineThickness;
            }
            else if (index == 1)
            {
                line2.Stroke = btnLineColor2.Background;
                line2.StrokeDashArray = GraphDef.AnnotationsDefList[1].LineDottedSpace == 0 ? null : new System.Windows.Media.DoubleCollection() { GraphDef.AnnotationsDefList[1].LineDottedWidth, GraphDef.AnnotationsDefList[1].LineDottedSpace };
                line2.StrokeThickness = GraphDef.AnnotationsDefList[1].LineThickness;
            }
            else if (index == 2)
            {
                line3.Stroke = btnLineColor3.Background;
                line3.StrokeDashArray = GraphDef.AnnotationsDefList[2].LineDottedSpace == 0 ? null : new System.Windows.Media.DoubleCollection() { GraphDef.AnnotationsDefList[2].LineDottedWidth, GraphDef.AnnotationsDefList[2].LineDottedSpace };
                line3.StrokeThickness = GraphDef.AnnotationsDefList[2].LineThickness;
            }
        }

        /// <summary>
        /// Counts Activated flags rather than their positions, and opens that many panels from the
        /// top. With flags false, true, false the count is 1, so only the first panel and
        /// rbActivated1 are shown while entry 0 stays inactive.
        /// </summary>
        private void SetVisiblePanels()
        {
            gridAnnotation1.Visibility = gridAnnotation2.Visibility = gridAnnotation3.Visibility = Visibility.Collapsed;

            typeCounter = GraphDef.AnnotationsDefList.Where(x => x.Activated).Count();

            switch (typeCounter)
            {
                case 0:
                    rbActivated0.IsChecked = true;
                    break;

                case 1:
                    rbActivated1.IsChecked = true;
                    gridAnnotation1.Visibility = Visibility.Visible;
                    break;

                case 2:
                    rbActivated2.IsChecked = true;
                    gridAnnotation1.Visibility = gridAnnotation2.Visibility = Visibility.Visible;
                    break;

                case 3:
                    rbActivated3.IsChecked = true;
                    gridAnnotation1.Visibility = gridAnnotation2.Visibility = gridAnnotation3.Visibility = Visibility.Visible;
                    break;

                // Reached only when more than three entries are active, which a list longer than
                // three can hold, because Init keeps lists of three or more unchanged. All panels
                // then stay collapsed and no radio button changes.
                default:
                    break;
            }
        }

        #endregion Private methods

        #region UI Events

        /// <summary>
        /// Finds the row from the sender's Name, so the XAML names must be exactly btnLineColor1 to
        /// btnLineColor3. For any other name the picker opens with a null colour and the chosen
        /// colour is applied nowhere.
        /// </summary>
        private void ColorButton_Click(object pmSender, RoutedEventArgs e)
        {
            ArgbColor color = null;

            if (pmSender is Button btn)
            {
                switch (btn.Name)
                {
                    case "btnLineColor1":
                        // The background must be a SolidColorBrush, and Init sets one from the
                        // stored colour.
                        color = ((SolidColorBrush)btnLineColor1.Background).GetArgbColorFromBrush();
                        break;

                    case "btnLineColor2":
                        color = ((SolidColorBrush)btnLineColor2.Background).GetArgbColorFromBrush();
                        break;

                    case "btnLineColor3":
                        color = ((SolidColorBrush)btnLineColor3.Background).GetArgbColorFromBrush();
                        break;
                };

                ColorPickerDialog ctrl = new();
                ctrl.Init(color);

                // GetAwaiter().GetResult() blocks this handler until the dialog task completes, so
                // the result is known before the switch below runs.
                var result = _dialogService.ShowDialogWithResultAsync(new DialogPar() { DialogType = DialogType.CUSTOM, Content = ctrl, Width = 680, Height = 540, CanResize = false, CanMaximize = false }).ConfigureAwait(true);
                // Only a YES result applies the colour. Any other result leaves the button and the
                // preview unchanged.
                if (result.GetAwaiter().GetResult() == DialogResult.YES)
                {

                    SolidColorBrush c = ctrl.GetData().GetSolidColorBrushFromArgbColor();

                    switch (btn.Name)
                    {
                        case "btnLineColor1":
                            // The new colour lives only on the button until UpdateGraphDef reads
                            // it back, and it does so only for active rows. GraphDef's Color is
                            // not changed here.
                            btnLineColor1.Background = c;
                            btnLineColor1.ToolTip = btnLineColor1.ToolTip = $"{"Color".GetLocalized()}: {c}";
                            UpdatePreview(0);
                            break;

                        case "btnLineColor2":
                            btnLineColor2.Background = c;
                            btnLineColor2.ToolTip = btnLineColor2.ToolTip = $"{"Color".GetLocalized()}: {c}";
                            UpdatePreview(1);
                            break;

                        case "btnLineColor3":
                            btnLineColor3.Background = c;
                            btnLineColor3.ToolTip = btnLineColor3.ToolTip = $"{"Color".GetLocalized()}: {c}";
                            UpdatePreview(2);
                            break;
                    }
                }
            }
        }

        #endregion UI Events

        #region Events

        /// <summary>
        /// Uses typeCounter as last set, without recounting. It returns true for fewer than two
        /// active entries, since there is nothing to compare.
        /// </summary>
        public bool CheckUpdateData()
        {
            bool erg = true;

            // Wenn nicht 2 belegt sind dann mus nichts geprüft werden
            if (typeCounter < 2)
            {
                return true;
            }

            //XOR-logic für 2 gewählten Annotations
            if (typeCounter == 2 && GraphDef.AnnotationsDefList[0].Type.IsAnyOf(GraphAnnotations.EAnnotationType.Average, GraphAnnotations.EAnnotationType.Median))
            {
                // With two active entries the pair fails only when the first is Average or Median
                // and the second has the same type. Average, Average fails, while Percent, Percent
                // and Average, Median pass.
                erg = GraphDef.AnnotationsDefList[0].Type == GraphDef.AnnotationsDefList[1].Type ? false : true;
            }

            // With three active entries every list entry is counted, and more than one Average or
            // more than one Median fails. Average, Median, Average gives cntAverage 2 and returns
            // false, while Percent, Percent, Median passes.
            if (typeCounter == 3)
            {
                //Annotationstype Average and Median
                int cntAverage = GraphDef.AnnotationsDefList.Where(x => x.Type == GraphAnnotations.EAnnotationType.Average).Count();
                int cntMedian = GraphDef.AnnotationsDefList.Where(x => x.Type == GraphAnnotations.EAnnotationType.Median).Count();

                erg = cntAverage > 1 || cntMedian > 1 ? false : true;
            }

            if (!erg)
            {
                // The message dialog is started without waiting for its result. The method returns
                // false right away, and the caller decides what follows.
                _ = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    DialogType = DialogType.OK,
                    Content = "AnnotationTypeNotUnique".GetLocalized(),
                    DialogIcon = DialogIcon.QUESTION,
                    CanDownSize = false,
                    CanMaximize = false
                }).ConfigureAwait(true);
            }

            return erg;
        }

        /// <summary>
        /// Radio button N activates exactly the first N entries and deactivates the rest, so the
        /// Activated flags form the prefix that UpdateGraphDef relies on. SetVisiblePanels then
        /// recounts the same number and opens the matching panels.
        /// </summary>
        private void rbActivated_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton rb)
            {
                //Alle sind unselected
                if (rb == rbActivated0)
                {
                    GraphDef.AnnotationsDefList[0].Activated = GraphDef.AnnotationsDefList[1].Activated = GraphDef.AnnotationsDefList[2].Activated = false;
                    typeCounter = 0;
                }
                else if (rb == rbActivated1)
                {
                    GraphDef.AnnotationsDefList[0].Activated = true;
                    GraphDef.AnnotationsDefList[1].Activated = GraphDef.AnnotationsDefList[2].Activated = false;
                    typeCounter = 1;
                }
                else if (rb == rbActivated2)
                {
                    GraphDef.AnnotationsDefList[0].Activated = GraphDef.AnnotationsDefList[1].Activated = true;
                    GraphDef.AnnotationsDefList[2].Activated = false;
                    typeCounter = 2;
                }
                else if (rb == rbActivated3)
                {
                    GraphDef.AnnotationsDefList[0].Activated = GraphDef.AnnotationsDefList[1].Activated = GraphDef.AnnotationsDefList[2].Activated = true;
                    typeCounter = 3;
                }

                SetVisiblePanels();
            }
        }

        /// <summary>
        /// Returns the localized name for Average, Median, Percent or Free, and an empty string for
        /// any other value. cmbAnnotationType_SelectionChanged uses it to overwrite the row's text
        /// on each type change.
        /// </summary>
        private string GetDefaultText(GraphAnnotations.EAnnotationType eAnnotationType)
        {
            string erg = string.Empty;

            switch (eAnnotationType)
            {
                case GraphAnnotations.EAnnotationType.Average:
                    erg = "Average".GetLocalized();
                    break;

                case GraphAnnotations.EAnnotationType.Median:
                    erg = "Median".GetLocalized();
                    break;

                case GraphAnnotations.EAnnotationType.Percent:
                    erg = "Percent".GetLocalized();
                    break;

                case GraphAnnotations.EAnnotationType.Free:
                    erg = "Free".GetLocalized();
                    break;
            }

            return erg;
        }

        /// <summary>
        /// Writes the new type straight into GraphDef and adapts the row. Free swaps the percent
        /// up-down for the fixed-value one and disables both skip-null checkboxes, and Percent adds
        /// ( % ) to the value label. Each type change replaces the row's text with the type's
        /// default, discarding any typed text.
        /// </summary>
        private void cmbAnnotationType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (sender is ComboBoxAdv cmb)
            {
                var selType = (GraphAnnotations.EAnnotationType)(((ComboBoxItemAdv)cmb.SelectedValue).DataContext);

                if (cmb == cmbAnnotationType1)
                {
                    GraphDef.AnnotationsDefList[0].Type = selType;
                    if (selType == GraphAnnotations.EAnnotationType.Free)
                    {
                        nupdQuantil1.Visibility = Visibility.Collapsed;
                        nupdQuantil1Free.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        nupdQuantil1.Visibility = Visibility.Visible;
                        nupdQuantil1Free.Visibility = Visibility.Collapsed;
                    }
                    tbText1.Text = GetDefaultText(selType);
                    cbShowValue1.IsEnabled = true;
                    cbSkipLeadingNullValues1.IsEnabled = cbSkipTrackingNullValus1.IsEnabled = selType != GraphAnnotations.EAnnotationType.Free;

                    tbValue1.Text = selType != GraphAnnotations.EAnnotationType.Percent ? "Value".GetLocalized() + "" : "Value".GetLocalized() + " ( % )";
                    // The inner assignment sets the Free up-down, and its result sets the percent
                    // up-down, so both end in the same state. They are disabled for Average or
                    // Median and enabled for Percent, Free or any other type.
                    nupdQuantil1.IsEnabled = selType.IsAnyOf(GraphAnnotations.EAnnotationType.Average, GraphAnnotations.EAnnotationType.Median) ? nupdQuantil1Free.IsEnabled = false : nupdQuantil1Free.IsEnabled = true;
                }
                else if (cmb == cmbAnnotationType2)
                {
                    GraphDef.AnnotationsDefList[1].Type = selType;
                    if (selType == GraphAnnotations.EAnnotationType.Free)
                    {
                        nupdQuantil2.Visibility = Visibility.Collapsed;
                        nupdQuantil2Free.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        nupdQuantil2.Visibility = Visibility.Visible;
                        nupdQuantil2Free.Visibility = Visibility.Collapsed;
                    }

                    tbText2.Text = GetDefaultText(selType);
                    cbShowValue2.IsEnabled = true;
                    cbSkipLeadingNullValues2.IsEnabled = cbSkipTrackingNullValus2.IsEnabled = selType != GraphAnnotations.EAnnotationType.Free;
                    tbValue2.Text = selType != GraphAnnotations.EAnnotationType.Percent ? "Value".GetLocalized() + "" : "Value".GetLocalized() + " ( % )";
                    nupdQuantil2.IsEnabled = selType.IsAnyOf(GraphAnnotations.EAnnotationType.Average, GraphAnnotations.EAnnotationType.Median) ? nupdQuantil2Free.IsEnabled = false : nupdQuantil2Free.IsEnabled = true;
                }
                else if (cmb == cmbAnnotationType3)
                {
                    GraphDef.AnnotationsDefList[2].Type = selType;
                    if (selType == GraphAnnotations.EAnnotationType.Free)
                    {
                        nupdQuantil3.Visibility = Visibility.Collapsed;
                        nupdQuantil3Free.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        nupdQuantil3.Visibility = Visibility.Visible;
                        nupdQuantil3Free.Visibility = Visibility.Collapsed;
                    }
                    tbText3.Text = GetDefaultText(selType);
                    cbShowValue3.IsEnabled = true;
                    cbSkipLeadingNullValues3.IsEnabled = cbSkipTrackingNullValus3.IsEnabled = selType != GraphAnnotations.EAnnotationType.Free;
                    tbValue3.Text = selType != GraphAnnotations.EAnnotationType.Percent ? "Value".GetLocalized() + "" : "Value".GetLocalized() + " ( % )";
                    nupdQuantil3.IsEnabled = selType.IsAnyOf(GraphAnnotations.EAnnotationType.Average, GraphAnnotations.EAnnotationType.Median) ? nupdQuantil3Free.IsEnabled = false : nupdQuantil3Free.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Handles only the nine line-style up-downs, writing each value to its entry at once and
        /// refreshing that row's preview. The value up-downs are not handled here and reach
        /// GraphDef only through UpdateGraphDef. The cast to int truncates any fraction, so 2.7 is
        /// stored as 2.
        /// </summary>
        private void Nupd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            if (sender is GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown nupd)
            {
                int newVal = (int)nupd.Value;

                if (nupd == nupdLineThickness1)
                {
                    GraphDef.AnnotationsDefList[0].LineThickness = newVal;
                    UpdatePreview(0);
                }
                else if (nupd == nupdLineDottedWidth1)
                {
                    GraphDef.AnnotationsDefList[0].LineDottedWidth = newVal;
                    UpdatePreview(0);
                }
                else if (nupd == nupdLineDottedSpace1)
                {
                    GraphDef.AnnotationsDefList[0].LineDottedSpace = newVal;
                    UpdatePreview(0);
                }
                else if (nupd == nupdLineThickness2)
                {
                    GraphDef.AnnotationsDefList[1].LineThickness = newVal;
                    UpdatePreview(1);
                }
                else if (nupd == nupdLineDottedWidth2)
                {
                    GraphDef.AnnotationsDefList[1].LineDottedWidth = newVal;
                    UpdatePreview(1);
                }
                else if (nupd == nupdLineDottedSpace2)
                {
                    GraphDef.AnnotationsDefList[1].LineDottedSpace = newVal;
                    UpdatePreview(1);
                }
                else if (nupd == nupdLineThickness3)
                {
                    GraphDef.AnnotationsDefList[2].LineThickness = newVal;
                    UpdatePreview(2);
                }
                else if (nupd == nupdLineDottedWidth3)
                {
                    GraphDef.AnnotationsDefList[2].LineDottedWidth = newVal;
                    UpdatePreview(2);
                }
                else if (nupd == nupdLineDottedSpace3)
                {
                    GraphDef.AnnotationsDefList[2].LineDottedSpace = newVal;
                    UpdatePreview(2);
                }
            }
        }
        #endregion Events
        #region IDisposable

        /// <summary>
        /// disposes the unmanaged stuff
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the held handle once.
        /// </summary>
        ///
        /// <param name="pmDisposing">
        /// True, if the object is explicitly disposed.
        /// False, if the object is disposed by the garbage collector.
        /// </param>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            // The handle is released only on an explicit Dispose. A call with false just marks the
            // object as disposed.
            if (pmDisposing)
            {
                rtHandle.Dispose();
            }

            // Set in both paths, so any later call returns at the guard above.
            rtDisposed = true;
        }

        #endregion IDisposable
    }
}
