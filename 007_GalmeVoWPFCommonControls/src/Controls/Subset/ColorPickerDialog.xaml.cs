/*
 * Implements a color picker dialog where the user sets one ARGB color through four numeric
 * spinners, a hex text box, a filterable grid of named colors (WPF system colors, RAL or Pantone
 * lists), or a panel of standard swatch rectangles. Every input path writes the chosen color into
 * selectedArgbColor and repaints the ColorRectangle preview, and GetData returns that field. Init
 * should run before the dialog is shown, because it seeds the spinners and hex text and builds the
 * swatch panel. Handlers that set other inputs detach those inputs' change handlers first, so one
 * edit does not start a chain of updates. An alpha of zero is handled on its own: the preview
 * shows an image brush, and the stored color becomes white with alpha 0.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Media.Imaging;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Services;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using CalvoVia.Appearance;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GalmeVo.WPF.StaticHelpers;
using Syncfusion.UI.Xaml.Grid;
using System.Windows.Input;
using GalmeVo.WPF.Localization;
using System.Windows;

namespace GalmeVo.WPF.CommonControls.Controls.Subset;

/// <summary>
/// Interaction logic for ColorPickerDialog.xaml
/// </summary>
public partial class ColorPickerDialog : IDisposable, IClosableControl
    {
        /// <summary>
        /// Characters allowed after the leading '#' in HexBox; HexBox_TextChanging removes any
        /// other character. Both letter cases are listed so lowercase input is kept, then
        /// upper-cased.
        /// </summary>
        private readonly char[]                           rtAllowedHexChars = {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f', 'A', 'B', 'C', 'D', 'E', 'F',};
        /// <summary>
        /// Key-to-name map read from StyleHelper in the constructor; the RAL branch of
        /// ComboBox_SelectionChanged puts each key into NamedColor.ARGB and its value into Name.
        /// </summary>
        private readonly Dictionary<string, string>       rtDictionaryPantone;
        /// <summary>
        /// Same shape as the Pantone map, used the same way by the RAL branch of
        /// ComboBox_SelectionChanged.
        /// </summary>
        private readonly Dictionary<string, string>       rtDictionaryRal;
        /// <summary>
        /// Wraps IntPtr.Zero with ownsHandle true; it is disposed first in Dispose(bool).
        /// </summary>
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Becomes true only at the end of the constructor; until then FillRectangleWithArgb
        /// returns at once.
        /// </summary>
        private readonly bool                             rtInitialized;
        private          IColorSpecListProvider           _colorSpecListProvider;
        /// <summary>
        /// True while the spinners hold values copied from a grid row; the first later spinner edit
        /// clears the grid selection and resets this flag.
        /// </summary>
        private          bool                             rtSelected;

        /// <summary>
        /// Static, so every instance shares one reference; the constructor and each palette switch
        /// replace it with a new collection.
        /// </summary>
        private static ObservableCollection<NamedColor> UIColors;
        /// <summary>
        /// The dialog's result, returned by GetData and overwritten by every input path.
        /// </summary>
        private ArgbColor selectedArgbColor;
        /// <summary>
        /// Makes Dispose(bool) run its cleanup at most once.
        /// </summary>
        private bool      rtDisposed;

        public event EventHandler<DialogResult> InvokeCloseControl;

        public ColorPickerDialog()
        {
            InitializeComponent();
            _colorSpecListProvider = new ColorSpecListProvider();            
            // Cancels editing of the filter-row cell in the "Farbe" column.
            this.MyGrid.CurrentCellBeginEdit += dataGrid_CurrentCellBeginEdit;

            // Detaches the spinner handlers while the defaults are set below. Removing a handler
            // that was never attached does nothing in C#, so this is harmless on first
            // construction.
            this.NumericUpDownA.ValueChanged -= NumericUpDownA_ValueChanged;
            this.NumericUpDownR.ValueChanged -= NumericUpDownR_ValueChanged;
            this.NumericUpDownG.ValueChanged -= NumericUpDownG_ValueChanged;
            this.NumericUpDownB.ValueChanged -= NumericUpDownB_ValueChanged;

            this.rtDictionaryRal = StyleHelper.DictionaryRal;
            this.rtDictionaryPantone = StyleHelper.DictionaryPantone;
            // Attached before ItemsSource is assigned below, so the filter-row column setup can
            // run for the first list as well.
            this.MyGrid.ItemsSourceChanged += MyGridItemsSourceChanged;
            this.MyGrid.FilterChanging += this.ThemesGridFilterChanging;
            // The key "FilterText" must match the FilterRowEditorType that
            // MyGridItemsSourceChanged assigns to the columns.
            this.MyGrid.FilterRowCellRenderers.Add("FilterText", new FilterTextBoxRenderer());

            UIColors = new ObservableCollection<NamedColor>();

            // Reflection over the static properties of Colors; GetValue(null) works because they
            // are static. Each property gives one row, such as Name "AliceBlue" with its Color.
            // The names are kept unchanged here.
            foreach (var colorProperty in typeof(System.Windows.Media.Colors).GetRuntimeProperties())
            {
                var colorItem = new NamedColor();
                colorItem.Name = colorProperty.Name;
                colorItem.Color = (System.Windows.Media.Color)colorProperty.GetValue(null);
                UIColors.Add(colorItem);
            }

            this.MyGrid.ItemsSource = UIColors;

            // Opaque white is the starting color, with A, R, G and B all 255.
            this.NumericUpDownA.Value = 255;
            this.NumericUpDownR.Value = 255;
            this.NumericUpDownG.Value = 255;
            this.NumericUpDownB.Value = 255;

            this.NumericUpDownA.ValueChanged += NumericUpDownA_ValueChanged;
            this.NumericUpDownR.ValueChanged += NumericUpDownR_ValueChanged;
            this.NumericUpDownG.ValueChanged += NumericUpDownG_ValueChanged;
            this.NumericUpDownB.ValueChanged += NumericUpDownB_ValueChanged;

            // Set after the spinners hold values, so the call below paints opaque white and stores
            // it in selectedArgbColor.
            this.rtInitialized = true;
            this.FillRectangleWithArgb();

            // Header texts are looked up by resource key through GetLocalized.
            this.CbxPalettesHeader.Text = "ColorPalette".GetLocalized();
            this.CbxValueHeader.Text = "Value".GetLocalized();
            this.TxbSelectedColor.Text = "SelectedColor".GetLocalized();
        }

        public ArgbColor GetData()
        {
            // Returns whatever color the last input path stored. Before any input this is opaque
            // white from the constructor.
            return this.selectedArgbColor;
        }

        public static ArgbColor GetArgbColorFromBrush(Brush pmBrush)
        {
            // Reads SolidColorBrush.ColorProperty from the brush four times, once per channel.
            // ArgbColor's constructor takes R, G, B and then A, which is why alpha is passed last.
            var rtA = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).A;
            var rtR = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).R;
            var rtG = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).G;
            var rtB = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).B;
            return new ArgbColor(rtR, rtG, rtB, rtA);
        }

        public string ArgbToHex(int pmA, int pmR, int pmG, int pmB)
        {
            // Each value is formatted as at least two uppercase hex digits, so (255, 0, 128, 16)
            // gives "#FF008010". The X2 format only sets a minimum width.
            return "#" + pmA.ToString("X2") + pmR.ToString("X2") + pmG.ToString("X2") + pmB.ToString("X2");
        }

        public void FillRectangleWithArgb()
        {
            // Returns early while the constructor is still running, before rtInitialized is set.
            if( !this.rtInitialized)
            {
                return;
            }
            // Value is a nullable double; its text must parse as a byte, so this expects whole
            // numbers from 0 to 255 in each spinner.
            byte rtA = byte.Parse(this.NumericUpDownA.Value.ToString());
            byte rtR = byte.Parse(this.NumericUpDownR.Value.ToString());
            byte rtG = byte.Parse(this.NumericUpDownG.Value.ToString());
            byte rtB = byte.Parse(this.NumericUpDownB.Value.ToString());
            var rtColor = new ArgbColor(rtR, rtG, rtB, rtA);
            // Fill shows the preview. DataContext gets a separate solid brush of the same color;
            // every path in this class keeps DataContext as a solid brush, including the
            // alpha-zero paths where Fill is an image.
            this.ColorRectangle.Fill = StyleHelper.GetSolidColorBrushFromArgbColor(rtColor);
            this.ColorRectangle.DataContext = StyleHelper.GetSolidColorBrushFromArgbColor(rtColor);

            this.selectedArgbColor = rtColor;

        }

        public void FillRectangleWithHex()
        {
            // Parses HexBox.Text through StyleHelper three times. HexBox_TextChanging calls this
            // only when the text is exactly nine characters long and its alpha digits are not
            // "00".
            this.ColorRectangle.Fill = StyleHelper.GetSolidColorBrushFromHexValue(this.HexBox.Text);
            this.ColorRectangle.DataContext = StyleHelper.GetSolidColorBrushFromHexValue(this.HexBox.Text);
            this.selectedArgbColor = StyleHelper.GetArgbColorFromHexValue(this.HexBox.Text);
        }

        /// <summary>
        /// Expects "#AARRGGBB"; the substrings at offsets 1, 3, 5 and 7 give the four channels. For
        /// example, "#80FF0000" gives A=128, R=255, G=0, B=0, and characters after the ninth are
        /// ignored.
        /// </summary>
        public ArgbColor GetArgbColorFromHexValue(string pmHexColor)
        {
            try
            {
                var rtA = Convert.ToByte(pmHexColor.Substring(1, 2), 16);
                var rtR = Convert.ToByte(pmHexColor.Substring(3, 2), 16);
                var rtG = Convert.ToByte(pmHexColor.Substring(5, 2), 16);
                var rtB = Convert.ToByte(pmHexColor.Substring(7, 2), 16);
                return new ArgbColor(rtR, rtG, rtB, rtA);
            }
            catch
            {
                // Reached when the text is too short or holds non-hex digits. Given the R, G, B, A
                // argument order, the fallback is opaque black.
                return new ArgbColor(0, 0, 0, 255);
            }
            
        }

        public void Init(ArgbColor pmBackground)
        {
            // A null argument is replaced by Colors.Transparent, converted through StyleHelper.
            if (null == pmBackground)
            {
                pmBackground = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(System.Windows.Media.Colors.Transparent));
            }
            // The spinner handlers are attached by now, so each assignment below repaints the
            // preview and may rewrite HexTextBox; the explicit hex assignment then sets the final
            // text.
            this.NumericUpDownA.Value = pmBackground.A;
            this.NumericUpDownR.Value = pmBackground.R;
            this.NumericUpDownG.Value = pmBackground.G;
            this.NumericUpDownB.Value = pmBackground.B;
            var hex = StyleHelper.GetHexValueFromArgb(pmBackground.A, pmBackground.R, pmBackground.G, pmBackground.B);
            this.HexTextBox.Text = hex;

            // Clears old swatches so that calling Init again does not add them twice.
            this.VswGStandart.Items.Clear();

            // One swatch rectangle is built for each entry of ColorPickerHelper.CreateInitialList.
            var rtColorSpecs = BelveRio.Helpers.ColorPickerHelper.CreateInitialList().ToList();
            foreach (var colorSpec in rtColorSpecs)
            {
                var sp = new System.Windows.Shapes.Rectangle();
                // Uses the local hex parser, so an entry with malformed Hex shows as opaque black.
                var fill = StyleHelper.GetSolidColorBrushFromArgbColor(this.GetArgbColorFromHexValue(colorSpec.Hex));


                ToolTipService.SetToolTip(sp, colorSpec.Name);
                sp.Fill = fill;
                sp.Margin = new Thickness(5);
                sp.VerticalAlignment = VerticalAlignment.Stretch;
                sp.HorizontalAlignment = HorizontalAlignment.Stretch;
                sp.StrokeThickness = 1.0;
                sp.DataContext = colorSpec;
                // Tag keeps the entry's hex text; RecentColorOnMouseDown copies it into both text
                // boxes.
                sp.Tag = colorSpec.Hex;
                sp.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                sp.StrokeThickness = 1.0;
                // Spaces become underscores, so "Light Blue" becomes "Light_Blue". WPF only
                // accepts valid identifier names here, and the "Transparent" checks below and in
                // RecentColorOnMouseDown compare against this derived name.
                sp.Name = colorSpec.Name.Trim().Replace(" ", "_");
                sp.MouseDown += RecentColorOnMouseDown;
                this.VswGStandart.Items.Add(sp);

                // The swatch named "Transparent" gets the packaged transparent.png image instead
                // of its solid fill.
                if (sp.Name == "Transparent")
                {
                    var imageBrush = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri($"pack://application:,,,/{Assembly.GetExecutingAssembly().GetName().Name};component/Images/transparent.png")),
                        Stretch = Stretch.UniformToFill
                    };
                    sp.Fill = imageBrush;
                }
            }

            // Runs after the spinner handlers have fired, so the preview and stored color end up
            // exactly as pmBackground. Otherwise an alpha-zero start would leave white with zero
            // alpha.
            this.ColorRectangle.Fill = StyleHelper.GetSolidColorBrushFromArgbColor(pmBackground);
            this.selectedArgbColor = pmBackground;
        }
        
        private void CbxValue_OnSelectionChanged(object pmSender, System.Windows.Controls.SelectionChangedEventArgs pmSelectionChangedEventArgs)
        {
            // Switches on the selected item's displayed text; any value other than "ARGB", "RGB"
            // or "Hex" leaves the panels unchanged.
            var rtComboBoxAdv = (Syncfusion.Windows.Tools.Controls.ComboBoxItemAdv)((Syncfusion.Windows.Tools.Controls.ComboBoxAdv)pmSender).SelectedItem;
            if (rtComboBoxAdv?.Content != null)
            {
                switch (rtComboBoxAdv.Content.ToString())
                {
                    case "ARGB":
                        this.AStackPanel.Visibility = Visibility.Visible;
                        this.RStackPanel.Visibility = Visibility.Visible;
                        this.GStackPanel.Visibility = Visibility.Visible;
                        this.BStackPanel.Visibility = Visibility.Visible;
                        this.HStackPanel.Visibility = System.Windows.Visibility.Hidden;
                        this.HexStackPanel.Visibility = Visibility.Hidden;
                        // Along with the input panels, exactly one of the three grid value columns
                        // is left visible.
                        this.ColumnArgb.IsHidden = false;
                        this.ColumnRgb.IsHidden = true;
                        this.ColumnHex.IsHidden = true;
                        break;
                    case "RGB":
                        this.AStackPanel.Visibility = Visibility.Hidden;
                        this.RStackPanel.Visibility = Visibility.Visible;
                        this.GStackPanel.Visibility = Visibility.Visible;
                        this.BStackPanel.Visibility = Visibility.Visible;
                        this.HStackPanel.Visibility = Visibility.Hidden;
                        this.HexStackPanel.Visibility = Visibility.Hidden;
                        // RGB mode forces full opacity. NumericUpDownA_ValueChanged then repaints
                        // the preview and updates the hex text.
                        this.NumericUpDownA.Value = 255;
                        this.ColumnArgb.IsHidden = true;
                        this.ColumnRgb.IsHidden = false;
                        this.ColumnHex.IsHidden = true;
                        break;
                    case "Hex":

                        // This assignment fires HexBox_TextChanging, which normalizes the text
                        // and, at nine characters, syncs the preview and spinners.
                        this.HexBox.Text = this.HexTextBox.Text;
                        this.AStackPanel.Visibility = Visibility.Hidden;
                        this.RStackPanel.Visibility = Visibility.Hidden;
                        this.GStackPanel.Visibility = Visibility.Hidden;
                        this.BStackPanel.Visibility = Visibility.Hidden;
                        this.HStackPanel.Visibility = Visibility.Visible;
                        this.HexStackPanel.Visibility = Visibility.Hidden;
                        this.ColumnArgb.IsHidden = true;
                        this.ColumnRgb.IsHidden = true;
                        this.ColumnHex.IsHidden = false;
                        break;
                }
            }
        }

        private void ComboBox_SelectionChanged(object pmSender, System.Windows.Controls.SelectionChangedEventArgs pmE)
        {
            var rtComboBoxAdv = (Syncfusion.Windows.Tools.Controls.ComboBoxItemAdv)((Syncfusion.Windows.Tools.Controls.ComboBoxAdv)pmSender).SelectedItem;
            if (rtComboBoxAdv?.Content != null)
            {
                // Switches on the item's Name, not its displayed text as
                // CbxValue_OnSelectionChanged does.
                switch (rtComboBoxAdv.Name)
                {
                    case "StandardItem":
                        {
                            this.MyGrid.Visibility = Visibility.Hidden;
                            this.BrdStandart.Visibility = Visibility.Visible;
                            this.VswGStandart.Visibility = Visibility.Visible;
                        }
                        break;
                    case "WindowsColorsItem":
                        {
                            this.MyGrid.Visibility = Visibility.Visible;
                            this.BrdStandart.Visibility = Visibility.Hidden;
                            this.VswGStandart.Visibility = Visibility.Hidden;

                            // Each grid palette builds a new collection and reassigns ItemsSource,
                            // which raises ItemsSourceChanged again so the filter-row setup is
                            // applied to the new list.
                            UIColors = new ObservableCollection<NamedColor>();

                            foreach (var colorProperty in typeof(System.Windows.Media.Colors).GetRuntimeProperties())
                            {
                                // Unlike the constructor, this branch replaces underscores in
                                // property names with spaces.
                                var colorItem = new NamedColor()
                                {
                                    Name = colorProperty.Name.Replace("_", " "),
                                    Color = (System.Windows.Media.Color)colorProperty.GetValue(null),
                                };
                                UIColors.Add(colorItem);
                            }

                            this.MyGrid.ItemsSource = UIColors;
                        }
                        break;
                    case "RalItem":
                        {
                            this.MyGrid.Visibility = Visibility.Visible;
                            this.BrdStandart.Visibility = Visibility.Hidden;
                            this.VswGStandart.Visibility = Visibility.Hidden;

                            UIColors = new ObservableCollection<NamedColor>();

                            foreach (var colorProperty in this.rtDictionaryRal.Keys)
                            {
                                // RAL rows set ARGB from the dictionary key and Name from its
                                // value, and do not set Color directly.
                                var colorItem = new NamedColor()
                                {
                                    Name = this.rtDictionaryRal[colorProperty],
                                    ARGB = colorProperty, 
                                };
                                UIColors.Add(colorItem);
                            }

                            this.MyGrid.ItemsSource = UIColors;
                        }

                        break;
                    case "PantoneItem":
                        this.MyGrid.Visibility = Visibility.Visible;
                        this.BrdStandart.Visibility = Visibility.Hidden;
                        this.VswGStandart.Visibility = Visibility.Hidden;

                        UIColors = new ObservableCollection<NamedColor>();

                        // Same construction as the RAL branch, using the Pantone map.
                        foreach (var colorProperty in this.rtDictionaryPantone.Keys)
                        {
                            var colorItem = new NamedColor()
                            {
                                Name = this.rtDictionaryPantone[colorProperty],
                                ARGB = colorProperty,
                            };
                            UIColors.Add(colorItem);
                        }

                        this.MyGrid.ItemsSource = UIColors;
                        break;
                }
            }
        }

        private void dataGrid_CurrentCellBeginEdit(object pmSender, CurrentCellBeginEditEventArgs pmArgs)
        {
            if (pmArgs.Column.MappingName == "Farbe")
            {
                // Only the filter row is blocked; normal data rows of this column stay editable.
                if (GridIndexResolver.IsFilterRowIndex(this.MyGrid, pmArgs.RowColumnIndex.RowIndex))
                {
                    pmArgs.Cancel = true;
                }
            }
        }

        private void HexBox_TextChanging(object pmSender, System.Windows.Controls.TextChangedEventArgs pmArgs)
        {
            // Detaches itself so that the Text assignments below do not re-enter this handler; it
            // is reattached at the end.
            this.HexBox.TextChanged -= HexBox_TextChanging;

            if (this.HexBox.Text.Length > 0)
            {
                // Removes the first character and looks for '#' in the rest. For example, "#12#34"
                // becomes "#1234" and the caret moves to the end.
                var rtRight = this.HexBox.Text.Remove(0, 1);
                if (rtRight.Contains("#"))
                {
                    this.HexBox.Text = "#" + rtRight.Replace("#", "");
                    this.HexBox.SelectionStart = this.HexBox.Text.Length;
                    this.HexBox.SelectionLength = 0;
                }

                // Adds a leading '#' if it is missing, so "FF00" becomes "#FF00".
                if (!this.HexBox.Text.StartsWith("#"))
                {
                    this.HexBox.Text = this.HexBox.Text.Insert(0, "#");
                    this.HexBox.SelectionStart = this.HexBox.Text.Length;
                    this.HexBox.SelectionLength = 0;
                }

                // Starts at index 1 to skip the '#'. After a removal, i is decremented so the
                // character that shifted into position i is checked too, and the caret steps back
                // one place but not below zero.
                for( int i = 1; i < this.HexBox.Text.Length; i++ )
                {
                    var position = this.HexBox.SelectionStart;
                    if (Array.IndexOf(this.rtAllowedHexChars, this.HexBox.Text[i]) < 0)
                    {
                        this.HexBox.Text = this.HexBox.Text.Remove(i,1);
                        this.HexBox.SelectionStart = Math.Max(0, position-1);
                        i--;
                    }
                }
            }
            else
            {
                // An empty box is reset to "#" with the caret after it.
                this.HexBox.Text = "#";
                this.HexBox.SelectionStart = this.HexBox.Text.Length;
                this.HexBox.SelectionLength = 0;
            }

            this.HexBox.Text = this.HexBox.Text.ToUpper();

            // Nine characters means '#' plus eight hex digits. This branch handles every alpha
            // except "00". It updates the preview and HexTextBox, then sets the spinners with
            // their handlers detached, so they do not recompute the hex text or clear the grid.
            if (this.HexBox.Text.Length == 9 && this.HexBox.Text.Substring(1,2) != "00")
            {
                this.FillRectangleWithHex();
                this.HexTextBox.Text = this.HexBox.Text;
                var rtArgbColor = this.GetArgbColorFromHexValue(this.HexTextBox.Text);
                this.NumericUpDownA.ValueChanged -= NumericUpDownA_ValueChanged;
                this.NumericUpDownR.ValueChanged -= NumericUpDownR_ValueChanged;
                this.NumericUpDownG.ValueChanged -= NumericUpDownG_ValueChanged;
                this.NumericUpDownB.ValueChanged -= NumericUpDownB_ValueChanged;
                this.NumericUpDownA.Value = rtArgbColor.A;
                this.NumericUpDownR.Value = rtArgbColor.R;
                this.NumericUpDownG.Value = rtArgbColor.G;
                this.NumericUpDownB.Value = rtArgbColor.B;
                this.NumericUpDownA.ValueChanged += NumericUpDownA_ValueChanged;
                this.NumericUpDownR.ValueChanged += NumericUpDownR_ValueChanged;
                this.NumericUpDownG.ValueChanged += NumericUpDownG_ValueChanged;
                this.NumericUpDownB.ValueChanged += NumericUpDownB_ValueChanged;

                // Clears the grid selection because the color now comes from typed text.
                // MyGrid_SelectionChanged ignores a null selection.
                this.MyGrid.SelectedItem = null;
            }else if (this.HexBox.Text.Length == 9 && this.HexBox.Text.Substring(1,2) == "00")
            {
                this.ColorRectangle.Fill = new ImageBrush
                {
                    ImageSource = new BitmapImage(new Uri($"pack://application:,,,/{Assembly.GetExecutingAssembly().GetName().Name};component/Images/transparent.png")),
                    Stretch = Stretch.UniformToFill
                };
                this.selectedArgbColor = new ArgbColor(255, 255, 255, 0);
                this.ColorRectangle.DataContext = StyleHelper.GetSolidColorBrushFromArgbColor(this.selectedArgbColor);
            }

            this.HexBox.TextChanged += HexBox_TextChanging;
        }

        private void MyGrid_SelectionChanged(object pmSender, GridSelectionChangedEventArgs pmE)
        {
            // The cast of a null selection gives null, which the check below handles.
            var rtColorItem = (NamedColor)this.MyGrid.SelectedItem;
            if (this.MyGrid.SelectedItem != null)
            {
                // Cleared first, so the spinner handlers fired by the four assignments below do
                // not clear the grid selection this color came from. It is set to true afterwards.
                this.rtSelected = false;
                this.NumericUpDownA.Value = rtColorItem.Color.A;
                this.NumericUpDownR.Value = rtColorItem.Color.R;
                this.NumericUpDownG.Value = rtColorItem.Color.G;
                this.NumericUpDownB.Value = rtColorItem.Color.B;
                this.HexTextBox.Text = this.ArgbToHex(rtColorItem.Color.A, rtColorItem.Color.R, rtColorItem.Color.G, rtColorItem.Color.B);
                // HexBox is written with its handler detached, so the text is not normalized or
                // applied a second time.
                this.HexBox.TextChanged -= HexBox_TextChanging;
                this.HexBox.Text = this.HexTextBox.Text;
                this.HexBox.TextChanged += HexBox_TextChanging;
                this.rtSelected = true;
            }
        }

        private void MyGridItemsSourceChanged(object pmSender, GridItemsSourceChangedEventArgs pmE)
        {
            // Configures grid columns 1 to 4; column 0 is left alone. The grid therefore needs at
            // least five columns.
            for( var rtIt = 1; rtIt < 5; rtIt++ )
            {
                this.MyGrid.Columns[rtIt].FilterRowCondition = FilterRowCondition.Contains;
                this.MyGrid.Columns[rtIt].ImmediateUpdateColumnFilter = true;
                this.MyGrid.Columns[rtIt].FilterRowOptionsVisibility = Visibility.Hidden;
                // Uses the renderer registered under "FilterText" in the constructor.
                this.MyGrid.Columns[rtIt].FilterRowEditorType = "FilterText";

            }
        }

        private void MyGridOnCellDoubleTapped(object pmSender, GridCellDoubleTappedEventArgs pmE)
        {
            // Closes with OK. The color was already stored when the row became selected.
            this.InvokeCloseControl?.Invoke(this, DialogResult.OK);
        }

        private void NumericUpDownA_ValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
        {
            // Alpha zero shows the transparent image and stores white with alpha 0; HexTextBox is
            // not updated in this case.
            if (int.Parse(this.NumericUpDownA.Value.ToString())==0)
            {
                this.ColorRectangle.Fill = new ImageBrush
                {
                    ImageSource = new BitmapImage(new Uri($"pack://application:,,,/{Assembly.GetExecutingAssembly().GetName().Name};component/Images/transparent.png")),
                    Stretch = Stretch.UniformToFill
                };
                this.selectedArgbColor = new ArgbColor(255, 255, 255, 0);
                this.ColorRectangle.DataContext = StyleHelper.GetSolidColorBrushFromArgbColor(this.selectedArgbColor);
            }
            else if (int.Parse(this.NumericUpDownA.Value.ToString()) != 0)
            {
                this.FillRectangleWithArgb();
                this.HexTextBox.Text = this.ArgbToHex(int.Parse(this.NumericUpDownA.Value.ToString()), int.Parse(this.NumericUpDownR.Value.ToString()), int.Parse(this.NumericUpDownG.Value.ToString()), int.Parse(this.NumericUpDownB.Value.ToString()));
                // A manual alpha change after a grid pick removes the grid selection and resets
                // the flag, so later edits do not clear it again.
                if (this.rtSelected)
                {
                    this.MyGrid.SelectedItem = null;
                    this.rtSelected = false;
                }
            }
        }

        private void NumericUpDownB_ValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
        {
            // The R, G and B handlers share this shape, but use SetRectangleDataContext when alpha
            // is zero.
            if (int.Parse(this.NumericUpDownA.Value.ToString()) == 0)
            {
                // With zero alpha, changes to a color channel only refresh the transparent preview
                // and the stored color.
                this.SetRectangleDataContext();
            }
            else if (int.Parse(this.NumericUpDownA.Value.ToString()) != 0)
            {
                // Nonzero alpha: repaint from all four spinners and rewrite HexTextBox, e.g.
                // A=255, R=0, G=128, B=255 gives "#FF0080FF".
                this.FillRectangleWithArgb();
                this.HexTextBox.Text = this.ArgbToHex(int.Parse(this.NumericUpDownA.Value.ToString()), int.Parse(this.NumericUpDownR.Value.ToString()), int.Parse(this.NumericUpDownG.Value.ToString()), int.Parse(this.NumericUpDownB.Value.ToString()));
                if (this.rtSelected)
                {
                    this.MyGrid.SelectedItem = null;
                    this.rtSelected = false;
                }
            }
        }

        private void NumericUpDownG_ValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
        {
            // Same logic as the B handler, triggered by the G spinner.
            if (int.Parse(this.NumericUpDownA.Value.ToString()) == 0)
            {
                this.SetRectangleDataContext();
            }
            else if (int.Parse(this.NumericUpDownA.Value.ToString()) != 0)
            {
                this.FillRectangleWithArgb();
                this.HexTextBox.Text = this.ArgbToHex(int.Parse(this.NumericUpDownA.Value.ToString()), int.Parse(this.NumericUpDownR.Value.ToString()), int.Parse(this.NumericUpDownG.Value.ToString()), int.Parse(this.NumericUpDownB.Value.ToString()));
                if (this.rtSelected)
                {
                    this.MyGrid.SelectedItem = null;
                    this.rtSelected = false;
                }
            }
        }

        private void NumericUpDownR_ValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
        {
            // Same logic as the B handler, triggered by the R spinner.
            if (int.Parse(this.NumericUpDownA.Value.ToString()) == 0)
            {
                this.SetRectangleDataContext();
            }
            else if (int.Parse(this.NumericUpDownA.Value.ToString()) != 0)
            {
                this.FillRectangleWithArgb();
                this.HexTextBox.Text = this.ArgbToHex(int.Parse(this.NumericUpDownA.Value.ToString()), int.Parse(this.NumericUpDownR.Value.ToString()), int.Parse(this.NumericUpDownG.Value.ToString()), int.Parse(this.NumericUpDownB.Value.ToString()));
                if (this.rtSelected)
                {
                    this.MyGrid.SelectedItem = null;
                    this.rtSelected = false;
                }
            }
        }

        private void RecentColorOnMouseDown(object sender, MouseButtonEventArgs pmE)
        {
            var rtMyColor = sender as Rectangle;

            // Resets every swatch to a thin gray border before the clicked one is highlighted.
            // Every item is a Rectangle added by Init.
            foreach (var rtMyRectangle in this.VswGStandart.Items)
            {
                var rtMy = rtMyRectangle as Rectangle;
                rtMy.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                rtMy.StrokeThickness = 1.0;
            }
            
            if( null != rtMyColor )
            {
                rtMyColor.Stroke = new SolidColorBrush(System.Windows.Media.Colors.SlateGray);
                rtMyColor.StrokeThickness = 3.0;

                if (rtMyColor.Name != "Transparent")
                {
                    // Assigning HexBox runs HexBox_TextChanging, which for a nine-character hex
                    // with nonzero alpha already syncs the spinners. The spinners are then set
                    // again from the swatch's brush.
                    this.HexTextBox.Text = rtMyColor.Tag.ToString();
                    this.HexBox.Text = rtMyColor.Tag.ToString();

                    var rtArgbColor = GetArgbColorFromBrush(rtMyColor.Fill);
                    this.NumericUpDownA.Value = rtArgbColor.A;
                    this.NumericUpDownR.Value = rtArgbColor.R;
                    this.NumericUpDownG.Value = rtArgbColor.G;
                    this.NumericUpDownB.Value = rtArgbColor.B;
                    // The preview reuses the swatch's own brush, and the stored color is rebuilt
                    // from the parsed channels in R, G, B, A order.
                    this.ColorRectangle.Fill = rtMyColor.Fill;

                    this.selectedArgbColor = new ArgbColor(rtArgbColor.R, rtArgbColor.G, rtArgbColor.B, rtArgbColor.A);
                    this.ColorRectangle.DataContext = StyleHelper.GetSolidColorBrushFromArgbColor(this.selectedArgbColor);
                }
                else
                {
                    // The transparent swatch sets alpha to 0 and R, G, B to 255. The A handler
                    // therefore takes its zero branch.
                    this.HexTextBox.Text = rtMyColor.Tag.ToString();
                    this.HexBox.Text = rtMyColor.Tag.ToString();
                    this.NumericUpDownA.Value = 0.0;
                    this.NumericUpDownR.Value = 255;
                    this.NumericUpDownG.Value = 255;
                    this.NumericUpDownB.Value = 255;
                    
                    // The preview takes the swatch's image brush.
                    this.ColorRectangle.Fill = rtMyColor.Fill;
                    this.selectedArgbColor = new ArgbColor(255, 255, 255, 0);
                    this.ColorRectangle.DataContext = StyleHelper.GetSolidColorBrushFromArgbColor(this.selectedArgbColor);
                }
                
            }
            
        }

        private void SetRectangleDataContext()
        {
            // Used by the R, G and B handlers when alpha is zero. The preview shows the packaged
            // transparent image, and the default stored color is white with zero alpha.
            this.ColorRectangle.Fill = new ImageBrush
            {
                ImageSource = new BitmapImage(new Uri($"pack://application:,,,/{Assembly.GetExecutingAssembly().GetName().Name};component/Images/transparent.png")),
                Stretch = Stretch.UniformToFill
                
            };
            this.selectedArgbColor = new ArgbColor(255, 255, 255, 0);
            this.ColorRectangle.DataContext = StyleHelper.GetSolidColorBrushFromArgbColor(this.selectedArgbColor);
            // Checks R, G and A only. For example, A=0, R=0, G=0, B=200 stores ArgbColor(0, 0, 0,
            // 0).
            if ((int.Parse(this.NumericUpDownR.Value.ToString()) == 0) && (int.Parse(this.NumericUpDownG.Value.ToString()) == 0) && (int.Parse(this.NumericUpDownA.Value.ToString()) == 0))
            {
                this.selectedArgbColor = new ArgbColor(0, 0, 0, 0);
                this.ColorRectangle.DataContext = StyleHelper.GetSolidColorBrushFromArgbColor(this.selectedArgbColor);
            }
        }

        private void ThemesGridFilterChanging(object pmSender, GridFilterEventArgs pmE)
        {
            // Only the first predicate is switched to strongly typed filtering; a null or empty
            // list is left untouched.
            if (pmE.FilterPredicates != null && pmE.FilterPredicates.Count > 0)
            {
                pmE.FilterPredicates[0].FilterBehavior = Syncfusion.Data.FilterBehavior.StronglyTyped;
            }
        }

        public void Dispose()
        {
            this.Dispose(pmDisposing: true);
            // The finalizer call is suppressed because cleanup has already run here.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // A second call returns at once; the flag is set at the end whether or not pmDisposing
            // is true.
            if (this.rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // Managed cleanup runs only when called from Dispose(): the handle, the swatches,
                // both maps, the provider and the shared list.
                this.rtHandle.Dispose();
                this.VswGStandart.Items?.Clear();
                this.rtDictionaryPantone?.Clear();
                this.rtDictionaryRal?.Clear();
                ((IDisposable)this._colorSpecListProvider)?.Dispose();
                // UIColors is static, so this clears whichever collection the type currently
                // references, possibly one assigned by another instance.
                UIColors?.Clear();
                // Each spinner has its handler detached before it is disposed, so a late value
                // change cannot reach this dialog.
                if (this.NumericUpDownA != null)
                {
                    this.NumericUpDownA.ValueChanged -= NumericUpDownA_ValueChanged;
                    this.NumericUpDownA?.Dispose();
                }
                
                if (this.NumericUpDownR != null)
                {
                    this.NumericUpDownR.ValueChanged -= NumericUpDownR_ValueChanged;
                    this.NumericUpDownR?.Dispose();
                }

                if (this.NumericUpDownB != null)
                {
                    this.NumericUpDownB.ValueChanged -= NumericUpDownB_ValueChanged;
                    this.NumericUpDownB?.Dispose();
                }

                if (this.NumericUpDownG != null)
                {
                    this.NumericUpDownG.ValueChanged -= NumericUpDownG_ValueChanged;
                    this.NumericUpDownG?.Dispose();
                }

                if(this.HexBox != null)
                {
                    this.HexBox.TextChanged -= HexBox_TextChanging;
                }

                // Detaches the three grid handlers attached in the constructor, clears the
                // registered filter renderers and disposes the grid.
                if(this.MyGrid != null)
                {
                    this.MyGrid.CurrentCellBeginEdit -= dataGrid_CurrentCellBeginEdit;
                    this.MyGrid.ItemsSourceChanged -= MyGridItemsSourceChanged;
                    this.MyGrid.FilterChanging -= this.ThemesGridFilterChanging;
                    this.MyGrid.FilterRowCellRenderers?.Clear();
                    this.MyGrid?.Dispose();
                }
                
            }

            this.rtDisposed = true;
        }
    }
