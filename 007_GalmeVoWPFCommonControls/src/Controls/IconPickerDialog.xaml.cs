/*
 * Lets the user choose an icon in one of three forms: a font glyph from a palette grid, an image
 * file from disk, or, in dashboard mode, one of a fixed set of embedded bitmaps. One Init overload
 * handles the plain case (image bytes or a glyph string) and the other handles the dashboard case
 * (an ImageBaseObj). The current glyph, font and brush fields feed UpdateFontIcon. Whichever of
 * IconPreviewRect or IconPreviewTextBlock is visible decides what GetData and GetData4DashBoard
 * return. Changing the palette rebuilds the button grid through LoadList, which empties and
 * refills the shared icon list provider. GetData4DashBoard and the dashboard handlers dereference
 * ImageBaseObj, so they need the ImageBaseObj overload of Init to have run first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using Unity;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Services;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using PrinoVia.Helpers;
using CalvoVia.Controls;
using Syncfusion.Data.Extensions;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using Brushes = System.Windows.Media.Brushes;
using ColorConverter = System.Windows.Media.ColorConverter;
using Cursors = System.Windows.Input.Cursors;
using DockPanel = System.Windows.Controls.DockPanel;
using FileMode = System.IO.FileMode;
using FontFamily = System.Windows.Media.FontFamily;
using Image = System.Windows.Controls.Image;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using ToolTip = System.Windows.Controls.ToolTip;
using UpDown = Syncfusion.Windows.Shared.UpDown;
using UserControl = System.Windows.Controls.UserControl;

namespace GalmeVo.WPF.CommonControls.Controls
{
    public partial class IconPickerDialog : UserControl, IDisposable
    {
        #region Fields
        /// <summary>
        /// Resolved from the shared container in the constructor and used only to show the colour
        /// picker as a modal dialog.
        /// </summary>
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Its CurrentList holds the icons of the palette currently shown. LoadList clears it, and
        /// the Create*List methods refill it through Append.
        /// </summary>
        private readonly IIconListProvider rtIconListProvider;
        /// <summary>
        /// These names are the keys InitializeSymbolList compares with Equals to decide which
        /// helper list to load. Palette_SelectionChanged passes these same fields, so the
        /// comparison matches even though the Shapes name is localized.
        /// </summary>
        private readonly string rtStandardIconListName;
        private readonly string rtEmojiIconListName;
        private readonly string rtShapesIconListName;
        private readonly string rtArrowsIconListName;
        private readonly string rtDiversIconListName;
        private readonly string rtDashboardListName;
        /// <summary>
        /// Backing field for ImageBaseObj. It always holds the dialog's own copy, because the
        /// property setter clones the value it receives.
        /// </summary>
        private ImageBaseObj imageBaseObj;
        /// <summary>
        /// The bitmap currently shown in the rectangle preview. Only SetIconPreviewRect sets it,
        /// and GetData and GetData4DashBoard turn it back into bytes.
        /// </summary>
        private BitmapImage rtSelectedBitmapImage;

        /// <summary>
        /// Colour of the glyph preview, also used as the colour button's background. UpdateFontIcon
        /// and SetToolTipsColors cast it to SolidColorBrush, so any value assigned here must be a
        /// SolidColorBrush.
        /// </summary>
        private Brush rtActualBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);

        /// <summary>
        /// Default font, which SetDefaultIcon uses when neither image bytes nor a glyph string are
        /// supplied.
        /// </summary>
        private FontFamily rtActualFontFamily = new FontFamily("Segoe MDL2 Assets");

        /// <summary>
        /// Default glyph code point in the default font. Picking a palette button or loading a
        /// glyph string replaces it.
        /// </summary>
        private string rtActualGlyph = "\ue10a";

        /// <summary>
        /// Decides whether the colour controls appear after a glyph is picked. Every palette case
        /// in Palette_SelectionChanged sets it to true.
        /// </summary>
        private bool rtAllowColorChange = true;

        /// <summary>
        /// True when an embedded dashboard bitmap is the current choice. GetData4DashBoard then
        /// keeps ImageBaseObj.Image exactly as it is. Picking a glyph resets it to false.
        /// </summary>
        private bool isPredifinedIcon;

        /// <summary>
        /// Set by the two Init overloads. In dashboard mode the font-size panel and the
        /// stretch-mode selection are shown and kept in sync.
        /// </summary>
        private bool isDashboardDesigner;

        /// <summary>
        /// Makes Dispose(bool) run its cleanup only once.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// Created with a zero handle that the wrapper owns. It is released in Dispose(bool).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        #endregion Fields
        #region Constructor

        /// <summary>
        /// Builds the control, loads the embedded dashboard bitmaps, picks the Standard palette and
        /// fills its grid before it starts listening for palette changes.
        /// </summary>
        public IconPickerDialog()
        {
            // Must come first, because every named element used below is null until the XAML has
            // been loaded.
            InitializeComponent();
            // These hidden Image elements hold the predefined dashboard bitmaps.
            // btnPreDefined_Click casts their Source back to BitmapImage, so the sources must stay
            // BitmapImage instances.
            Home32Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Home32.png", UriKind.RelativeOrAbsolute));
            Home16Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Home16.png", UriKind.RelativeOrAbsolute));
            MoveDown16Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/MoveDownOrange16.png", UriKind.RelativeOrAbsolute));
            MoveDown32Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/MoveDownOrange16.png", UriKind.RelativeOrAbsolute));
            Logout16Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/logout16.png", UriKind.RelativeOrAbsolute));
            Logout32Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/logout32.png", UriKind.RelativeOrAbsolute));
            Print16Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Print-Details16.png", UriKind.RelativeOrAbsolute));
            Print32Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Print-Details32.png", UriKind.RelativeOrAbsolute));
            DocExcel16Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Doc-Excel16.png", UriKind.RelativeOrAbsolute));
            DocExcel32Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Doc-Excel32.png", UriKind.RelativeOrAbsolute));
            Chart16Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Chart16.png", UriKind.RelativeOrAbsolute));
            Chart32Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Chart32.png", UriKind.RelativeOrAbsolute));
            Acrobat16Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Doc-Acrobat16.png", UriKind.RelativeOrAbsolute));
            Acrobat32Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Doc-Acrobat32.png", UriKind.RelativeOrAbsolute));
            Table16Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/dbTable16.png", UriKind.RelativeOrAbsolute));
            Table32Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/dbTable32.png", UriKind.RelativeOrAbsolute));
            UpOneLevel16Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Up-One-Level.png", UriKind.RelativeOrAbsolute));
            UpOneLevel32Image.Source = new BitmapImage(new Uri("pack://application:,,,/SolriNia.WPF;component/Images/PictureBoxImages/Up-One-Level.png", UriKind.RelativeOrAbsolute));
            
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();

            rtStandardIconListName = "Standard";
            rtEmojiIconListName = "Emoji";
            // Unlike the other names, this one is localized, so its text depends on the UI
            // culture.
            rtShapesIconListName = ResourceExtensions.GetLocalized("Shapes");
            rtArrowsIconListName = "Arrows";
            rtDiversIconListName = "Divers";
            rtDashboardListName = "Dashboard Icons";

            // Each dialog instance gets its own provider, and Dispose disposes it.
            rtIconListProvider = new IconListProvider();

            // Because the handler is not yet attached, selecting Standard here does not fill the
            // grid, so LoadList is called directly once.
            CmbxPalette.SelectedItem = Standard;
            LoadList(rtStandardIconListName);
            // register here, or the changed event of the first combobox item is thrown in InitializeComponent()
            CmbxPalette.SelectionChanged += Palette_SelectionChanged;
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// The setter stores a copy made by ProtobufHelper.Clone, so edits made in the dialog do
        /// not reach the caller's object. The getter returns that internal copy, and it is the copy
        /// that GetData4DashBoard fills and hands back.
        /// </summary>
        public ImageBaseObj ImageBaseObj
        {
            get => imageBaseObj;
            set => imageBaseObj = ProtobufHelper.Clone<ImageBaseObj>(value);
        }
        #endregion

        #region Methods

        #region Public
        
        /// <summary>
        /// Plain mode: hides all dashboard-only controls, then lets FillIconPicker choose the
        /// preview. Image bytes take priority over the glyph string.
        /// </summary>
        public void Init(byte[] imageArray, string iconColorInfo)
        {
            isDashboardDesigner = false;
            spPredifinedIcons.Visibility = Visibility.Collapsed;
            DashboardIcons.Visibility = Visibility.Collapsed;
            spFontSize.Visibility = Visibility.Collapsed;
            cmbStrechMode.Visibility = Visibility.Collapsed;
            FillIconPicker(imageArray, iconColorInfo);
        }

		/// <summary>
		/// Dashboard mode: clones the object, shows the predefined-icon buttons, and fills the
		/// stretch-mode list. It then shows either the stored bitmap or the stored glyph or image.
		/// </summary>
		public void Init(ImageBaseObj _imageBaseObj)
		{
            // Goes through the property setter, so from here on ImageBaseObj is a clone, not the
            // caller's instance.
            ImageBaseObj = _imageBaseObj;
            spPredifinedIcons.Visibility = Visibility.Visible;
            DashboardIcons.Visibility = Visibility.Visible;
            // Fills the stretch-mode list with the enum values, then selects the object's current
            // SizeMode, if any.
            GeneralHelper.FillComboWithEnum<ImageBaseObj.ESizeMode>(cmbStrechMode);
            GeneralHelper.SelectItemInComboBox<ImageBaseObj.ESizeMode>(cmbStrechMode, ImageBaseObj?.SizeMode);
            isDashboardDesigner = true;
            // Height 16 maps to index 0; any other height maps to index 1. For example, 24 gives
            // index 1. If the index changes, CmbFontSize_SelectionChanged can run and write 32
            // back into the object's width and height.
            cmbFontSize.SelectedIndex = (ImageBaseObj.ImageHeight == 16) ? 0 : 1;
            // Hides the prompt again, in case the size selection above made it visible.
            tbSelectAdain.Visibility = Visibility.Collapsed;

            // A true flag means the stored bytes are a predefined bitmap. The image width is
            // passed for both dimensions, so the bitmap is treated as square.
            if (_imageBaseObj.StarightBitMap)
            {
                var lcBitmapSource = BitmapImageHelper.ByteArrayToBitmapSource(ImageBaseObj.Image, ImageBaseObj.ImageWidth, ImageBaseObj.ImageWidth);
                var lcIconImageBrush = new ImageBrush
                {
                    ImageSource = lcBitmapSource,
                    Stretch = Stretch.UniformToFill
                };

                // Predefined bitmaps are shown at 40×40 inside a 60×60 grid, which is much smaller
                // than the 146×146 used for file images.
                IconPreviewRect.Child = new Rectangle { Fill = lcIconImageBrush, Margin = new Thickness(0), Width = 40, Height = 40 };
                PreviewGrid.Width = 60;
                PreviewGrid.Height = 60;

                IconPreviewRect.Visibility = Visibility.Visible;
                IconPreviewTextBlock.Visibility = Visibility.Collapsed;

                // Colour does not apply to a bitmap, so the colour label and button are hidden.
                tbSelectColor.Visibility = BtnIconColor.Visibility = Visibility.Collapsed;
                isPredifinedIcon = true;
                CmbxPalette.SelectedItem = "DashboardIcons";
                // Changing the palette selection raises Palette_SelectionChanged, which acts
                // according to the selected item's Name.
                CmbxPalette.SelectedIndex = 5;
            }
            else
            {
                // Not a predefined bitmap: show the stored image bytes if there are any, otherwise
                // the stored glyph description.
                FillIconPicker(ImageBaseObj.Image, ImageBaseObj.StandardSymbolInfo);
                isPredifinedIcon = false;
            }
        }

        /// <summary>
        /// Writes the current choice into the internal ImageBaseObj and returns it.
        /// isPredifinedIcon is checked first, then which preview is visible. If neither preview is
        /// visible, the object is returned with its previous content.
        /// </summary>
        public ImageBaseObj GetData4DashBoard()
		{
            if (isPredifinedIcon)
			{
                // The bitmap bytes were already stored by btnPreDefined_Click or by Init, so only
                // the flag and the glyph info change.
                ImageBaseObj.StarightBitMap = true;
                ImageBaseObj.StandardSymbolInfo = null;
            }
			else if (IconPreviewRect.Visibility == Visibility.Visible)
			{
                // An image file was chosen: its bytes replace Image, and any glyph description is
                // cleared.
                ImageBaseObj.Image = BitmapImageHelper.BitmapImageToBytes(rtSelectedBitmapImage);
                ImageBaseObj.StarightBitMap = false;
                ImageBaseObj.StandardSymbolInfo = null;
            }
			else if (IconPreviewTextBlock.Visibility == Visibility.Visible)
			{
                // A glyph was chosen. The model combines the foreground colour as hex, the glyph,
                // the colour name kept in the text block's Tag by UpdateFontIcon, the font family
                // name and FontSizePreview.
                var lcModel = new FontIconModel(StyleHelper.GetHexValueFromBrush(IconPreviewTextBlock.Foreground), rtActualGlyph,
                    IconPreviewTextBlock.Tag.ToString(),
                    IconPreviewTextBlock.FontFamily.ToString(),
                    FontSizePreview
                );
                // The glyph is stored as a serialized string and Image is cleared, so the object
                // holds only one form of icon.
                ImageBaseObj.StandardSymbolInfo = FontIconModelHelper.BuildStringFromTheModel(lcModel);

                ImageBaseObj.Image = null;
                ImageBaseObj.StarightBitMap = false;
            }
            return ImageBaseObj;
		}

        /// <summary>
        /// Plain-mode result. It returns either a glyph model or image bytes. It returns both as
        /// null when no preview is visible, for example after a size change in dashboard mode has
        /// hidden the image.
        /// </summary>
        public (FontIconModel modelIcon, byte[] imageIcon) GetData()
        {
            if (IconPreviewRect.Visibility == Visibility.Visible)
            {
                // Only logs; the bytes are still returned. For example, 1200×900 gives 1,080,000
                // pixels and is logged, while 1000×1000 is exactly the limit and is not.
                if (rtSelectedBitmapImage.PixelWidth * rtSelectedBitmapImage.PixelHeight > 1000000)
                {
                    Logger.LogDebug($"!!! IconPickerControl bitmap is really big {rtSelectedBitmapImage.PixelWidth}*{rtSelectedBitmapImage.PixelHeight} Pixel !!!");
                }
                return (null, BitmapImageHelper.BitmapImageToBytes(rtSelectedBitmapImage));
            }

            if (IconPreviewTextBlock.Visibility != Visibility.Visible)
            {
                return (null, null);
            }

            // The spinner value is cast to int, which drops the fraction; for example, 20.7
            // becomes 20.
            return (new FontIconModel(StyleHelper.GetHexValueFromBrush(IconPreviewTextBlock.Foreground), rtActualGlyph, IconPreviewTextBlock.Tag.ToString(), IconPreviewTextBlock.FontFamily.ToString()){ FontSize = (int) nupdSize.Value }, null);
        }

        /// <summary>
        /// Font size of the glyph preview, 100 by default. nupdSize_ValueChanged updates it,
        /// UpdateFontIcon applies it, and GetData4DashBoard stores it.
        /// </summary>
        private double fontSizePreview = 100;
        public double FontSizePreview { get => fontSizePreview; set => fontSizePreview = value; }

        /// <summary>
        /// Chooses a preview in this order: image bytes, then a glyph string, then the default
        /// glyph. If decoding the bytes throws, the error is logged and the default glyph is shown
        /// instead. Every path then refreshes the colour button background and its tooltip.
        /// </summary>
        private void FillIconPicker(byte[] pmInput, string iconColorInfo)
        {
            if (pmInput != null)
            {
                try
                {
                    var lcIconImage = BitmapImageHelper.BytesToBitmapImage(pmInput);
                    SetIconPreviewRect(lcIconImage);
                    cmbStrechMode.Visibility = Visibility.Visible;
                    spFontSize.Visibility = Visibility.Collapsed;
                    spPredifinedIcons.Visibility = Visibility.Collapsed;

                    if(isDashboardDesigner == true)
					{
                        // In dashboard mode, the saved stretch mode is selected again once an
                        // image is shown.
                        GeneralHelper.SelectItemInComboBox<ImageBaseObj.ESizeMode>(cmbStrechMode, ImageBaseObj?.SizeMode);
                    }
                }
                catch (Exception lcEx)
                {
                    Logger.LogError(lcEx);
                    SetDefaultIcon();
                }
            }
            else if (!string.IsNullOrWhiteSpace(iconColorInfo))
            {
                IconPreviewRect.Visibility = Visibility.Collapsed;
                IconPreviewTextBlock.Visibility = Visibility.Visible;
                tbSelectColor.Visibility = BtnIconColor.Visibility = Visibility.Visible;
                spFontSize.Visibility = Visibility.Visible;
                spPredifinedIcons.Visibility = Visibility.Collapsed;


                // If parsing returns null, the text preview is still made visible but is not
                // refreshed, and the glyph, font and brush fields keep their earlier values.
                var lcModel = FontIconModelHelper.BuildModelFromString(iconColorInfo);
                if (lcModel != null)
                {
                    rtActualFontFamily = new FontFamily(lcModel.Font);
                    rtActualGlyph = lcModel.Code;
                    rtActualBrush = StyleHelper.GetSolidColorBrushFromHexValue(lcModel.IconHexColor);
                    if (isDashboardDesigner == true)
                    {
                        nupdSize.Value = lcModel.FontSize;
                    }
                    else
                    {
                        spFontSize.Visibility = Visibility.Collapsed;
                    }
                    UpdateFontIcon(IconPreviewTextBlock);
                }
            }
            else
            {
                spFontSize.Visibility = Visibility.Collapsed;
                spPredifinedIcons.Visibility = Visibility.Collapsed;

                SetDefaultIcon();
            }

            BtnIconColor.Background = rtActualBrush;
            SetToolTipsColors();
        }

        /// <summary>
        /// Shows the glyph described by the current fields in the text preview. Before any choice,
        /// these are the Segoe MDL2 Assets defaults.
        /// </summary>
        private void SetDefaultIcon()
        {
            IconPreviewRect.Visibility = Visibility.Collapsed;
            IconPreviewTextBlock.Visibility = Visibility.Visible;
            tbSelectColor.Visibility = BtnIconColor.Visibility = Visibility.Visible;
            UpdateFontIcon(IconPreviewTextBlock);
        }

        /// <summary>
        /// Records the bitmap for GetData, shows it at 146×146 in the rectangle preview and hides
        /// the text preview and colour controls, because colour does not apply to images.
        /// </summary>
        private void SetIconPreviewRect(BitmapImage bitmap)
        {
            var lcIconImageBrush = new ImageBrush
            {
                ImageSource = bitmap,
                Stretch = Stretch.UniformToFill
            };
            rtSelectedBitmapImage = bitmap;
            IconPreviewRect.Visibility = Visibility.Visible;
            IconPreviewTextBlock.Visibility = Visibility.Collapsed;
            IconPreviewRect.Child = new Rectangle { Fill = lcIconImageBrush, Margin = new Thickness(1), Width = 146, Height = 146 };
            tbSelectColor.Visibility = BtnIconColor.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Copies the current glyph, font, size and brush into the text block. The colour name goes
        /// into Tag, which GetData and GetData4DashBoard read back. The cast requires rtActualBrush
        /// to be a SolidColorBrush.
        /// </summary>
        private void UpdateFontIcon(TextBlock iconTextBlock)
        {
            iconTextBlock.FontFamily = rtActualFontFamily;
            iconTextBlock.Text = rtActualGlyph;
            iconTextBlock.FontSize = FontSizePreview;
            iconTextBlock.Foreground = rtActualBrush;
            iconTextBlock.Tag = StyleHelper.GetColorName((SolidColorBrush) rtActualBrush);
            PreviewGrid.Width = 130;
            PreviewGrid.Height = 130;
        }
        #endregion Public

        #region Private
        /// <summary>
        /// Each Create*List method appends to the provider without clearing it. They rely on
        /// LoadList having emptied CurrentList first; otherwise palettes would pile up.
        /// </summary>
        private void CreateInitialList()
        {
            IconPickerHelper.CreateInitialList().ForEach(pmIcon => { rtIconListProvider.Append(pmIcon); });
        }

        private void CreateEmojiList()
        {
            IconPickerHelper.GenerateEmojiIcons().ForEach(pmIcon => { rtIconListProvider.Append(pmIcon); });
        }

        private void CreateArrowsList()
        {
            IconPickerHelper.CreateArrowsList().ForEach(pmIcon => { rtIconListProvider.Append(pmIcon); });
        }

        private void CreateShapesList()
        {
            IconPickerHelper.CreateShapesList().ForEach(pmIcon => { rtIconListProvider.Append(pmIcon); });
        }

        private void CreateDiversList()
        {
            IconPickerHelper.CreateDiversList().ForEach(pmIcon =>
            {
                rtIconListProvider.Append(pmIcon);
            });
        }

        /// <summary>
        /// Acts on the selected item's Name, not its content, and ignores items whose Content is
        /// null. The five glyph palettes rebuild the grid and hide the dashboard controls.
        /// DashboardIcons empties the grid and shows the predefined bitmap buttons instead. Any
        /// other name does nothing.
        /// </summary>
        private void Palette_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            var lcSelectedPalette = (ComboBoxItemAdv)((ComboBoxAdv)pmSender).SelectedItem;
            if (lcSelectedPalette?.Content != null)
            {
                switch (lcSelectedPalette.Name)
                {
                    case "Standard":
                        LoadList(rtStandardIconListName);
                        rtAllowColorChange = true;
                        spPredifinedIcons.Visibility = Visibility.Collapsed;
                        cmbStrechMode.Visibility = Visibility.Collapsed;
                        // In plain mode isDashboardDesigner is false, so the size panel stays
                        // hidden.
                        if(isDashboardDesigner == true)
						{
                            spFontSize.Visibility = Visibility.Visible;
                        }
                        break;

                    case "Emoji":
                        LoadList(rtEmojiIconListName);
                        rtAllowColorChange = true;
                        spPredifinedIcons.Visibility = Visibility.Collapsed;
                        cmbStrechMode.Visibility = Visibility.Collapsed;
                        if (isDashboardDesigner == true)
                        {
                            spFontSize.Visibility = Visibility.Visible;
                        }
                        break;

                    case "Shapes":
                        LoadList(rtShapesIconListName);
                        rtAllowColorChange = true;
                        spPredifinedIcons.Visibility = Visibility.Collapsed;
                        cmbStrechMode.Visibility = Visibility.Collapsed;
                        if (isDashboardDesigner == true)
                        {
                            spFontSize.Visibility = Visibility.Visible;
                        }
                        break;

                    case "Arrows":
                        LoadList(rtArrowsIconListName);
                        rtAllowColorChange = true;
                        spPredifinedIcons.Visibility = Visibility.Collapsed;
                        cmbStrechMode.Visibility = Visibility.Collapsed;
                        if (isDashboardDesigner == true)
                        {
                            spFontSize.Visibility = Visibility.Visible;
                        }
                        break;

                    case "Divers":
                        LoadList(rtDiversIconListName);
                        rtAllowColorChange = true;
                        spPredifinedIcons.Visibility = Visibility.Collapsed;
                        cmbStrechMode.Visibility = Visibility.Collapsed;
                        if (isDashboardDesigner == true)
                        {
                            spFontSize.Visibility = Visibility.Visible;
                        }
                        break;

                    case "DashboardIcons":
                        spPredifinedIcons.Visibility = Visibility.Visible;
                        cmbStrechMode.Visibility = Visibility.Collapsed;
                        spFontSize.Visibility = Visibility.Collapsed;
                        // Both the provider list and the button grid are emptied, so no glyph
                        // buttons remain while the predefined bitmaps are shown.
                        rtIconListProvider.CurrentList.Clear();
                        VswGStandard.Items.Clear();
                        rtAllowColorChange = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the glyph grid. It empties the provider and the grid, loads the named list and
        /// creates one button per icon. A name that InitializeSymbolList does not recognise leaves
        /// the grid empty.
        /// </summary>
        private void LoadList(string pmName)
        {
            rtIconListProvider.CurrentList.Clear();
            VswGStandard.Items.Clear();
            InitializeSymbolList(pmName);
            foreach (var lcIcon in rtIconListProvider.CurrentList)
            {
                var lcButton = new Button();
                // The icon name serves as both tooltip and Tag. The glyph code itself travels in
                // the inner TextBlock's Tag, which SymbolButtonOnClick reads.
                ToolTipService.SetToolTip(lcButton, lcIcon.Name);
                lcButton.Height = 51.5;
                lcButton.Width = 51.5;
                lcButton.Tag = lcIcon.Name;

                var lcTextBlock = (new TextBlock { Text = lcIcon.Code, FontFamily = new FontFamily(lcIcon.Font), Tag = lcIcon.Code });
                
                // Looked up in the application resources for every button. If the style is
                // missing, the error is logged and the text block keeps its default look.
                var lcGridContentStyle = System.Windows.Application.Current.TryFindResource("IconBaseTextBlockStyle");

                if ((lcGridContentStyle != null) && (lcGridContentStyle is Style lcGridContentStyleConnect))
                {
                    lcTextBlock.Style = lcGridContentStyleConnect;
                }
                else
                {
                    Logger.LogError("IconBaseTextBlockStyle style not found");
                }

                lcButton.Content = lcTextBlock;
                lcButton.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
                lcButton.FontFamily = new FontFamily(lcIcon.Font);

                lcButton.Click += SymbolButtonOnClick;
                // The button's DataContext is the button itself.
                lcButton.DataContext = lcButton;

                // Emoji buttons use size 20 and every other palette uses 25.
                if (pmName.Equals(rtEmojiIconListName))
                {
                    lcButton.FontSize = 20;
                }
                else
                {
                    lcButton.FontSize = 25;
                }

                // Same lookup as above. If the style is missing, the error is logged and the
                // button keeps the default button style.
                var lcGridContentStyleButton = System.Windows.Application.Current.TryFindResource("BorderlessClickButtonStyle");
                if ((lcGridContentStyleButton != null) && (lcGridContentStyleButton is Style lcGridContentStyleConnectButton))
                {
                    lcButton.Style = lcGridContentStyleConnectButton;
                }
                else
                {
                    Logger.LogError("BorderlessClickButtonStyle style not found");
                }

                lcButton.BorderThickness = new Thickness(2);

                VswGStandard.Items.Add(lcButton);
            }
        }

        /// <summary>
        /// Uses exact, case-sensitive string equality against the list-name fields. If no name
        /// matches, nothing is appended.
        /// </summary>
        private void InitializeSymbolList(string pmName)
        {
            if (pmName.Equals(rtStandardIconListName))
            {
                CreateInitialList();
            }
            else if (pmName.Equals(rtEmojiIconListName))
            {
                CreateEmojiList();
            }
            else if (pmName.Equals(rtShapesIconListName))
            {
                CreateShapesList();
            }
            else if (pmName.Equals(rtArrowsIconListName))
            {
                CreateArrowsList();
            }
            else if (pmName.Equals(rtDiversIconListName))
            {
                CreateDiversList();
            }
        }

        /// <summary>
        /// Takes the glyph from the clicked button's TextBlock Tag and the font from the button. It
        /// then switches to the text preview and clears isPredifinedIcon, so GetData4DashBoard
        /// takes its glyph branch.
        /// </summary>
        private void SymbolButtonOnClick(object pmSender, RoutedEventArgs pmE)
        {
            if (!(pmSender is Button lcButton) || lcButton.Content == null)
            {
                return;
            }

            // If the content is not a TextBlock, the glyph becomes null and the preview text is
            // empty.
            rtActualGlyph = (lcButton.Content as TextBlock)?.Tag?.ToString();
            rtActualFontFamily = lcButton.FontFamily;
            isPredifinedIcon = false;
            // rtAllowColorChange is true in every palette case, so the colour controls are shown
            // here.
            tbSelectColor.Visibility = BtnIconColor.Visibility = rtAllowColorChange == true ? Visibility.Visible : Visibility.Collapsed;
            IconPreviewRect.Visibility = Visibility.Collapsed;
            IconPreviewTextBlock.Visibility = Visibility.Visible;
            UpdateFontIcon(IconPreviewTextBlock);
            cmbStrechMode.Visibility = Visibility.Collapsed;
            if (isDashboardDesigner == true)
            {
                spFontSize.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Opens the colour picker, seeded with the colour button's current background, and waits
        /// synchronously for the result of the async dialog. Only Yes applies the new colour.
        /// </summary>
        private void ColorButton_Click(object pmSender, RoutedEventArgs pmEventArgs)
        {
            var lcColorPickerDialog = new Subset.ColorPickerDialog();
            // This cast relies on the button's background always being a SolidColorBrush, which
            // FillIconPicker and this handler ensure.
            var lcIconBackgroundBrush = (SolidColorBrush)BtnIconColor.Background;
            lcColorPickerDialog.Init(StyleHelper.GetArgbColorFromBrush(lcIconBackgroundBrush));
            var lcDialogPar = new DialogPar()
            {
                DialogType = DialogType.CustomContent,
                Content = lcColorPickerDialog,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false
            };

            var lcResult = _dialogService.ShowDialogWithResultAsync(lcDialogPar).ConfigureAwait(true).GetAwaiter().GetResult();
            if (lcResult == DialogResult.Yes)
            {
                var lcSelectedBrush = StyleHelper.GetSolidColorBrushFromArgbColor(lcColorPickerDialog.GetData());
                // The chosen brush becomes both the button background and the glyph colour. The
                // preview then switches to text, even if an image was shown before.
                BtnIconColor.Background = rtActualBrush = lcSelectedBrush;
                IconPreviewRect.Visibility = Visibility.Collapsed;
                IconPreviewTextBlock.Visibility = Visibility.Visible;
                UpdateFontIcon(IconPreviewTextBlock);
                SetToolTipsColors();
            }
        }

        /// <summary>
        /// Sets the colour button's tooltip to the colour name. An exception, such as an invalid
        /// cast when the brush is not a SolidColorBrush, is logged and not rethrown.
        /// </summary>
        private void SetToolTipsColors()
        {
            try
            {
                ToolTipService.SetToolTip(BtnIconColor, StyleHelper.GetColorName((SolidColorBrush) rtActualBrush));
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }
        }
        #endregion Private
        #region BtnPreDefined_Click

        /// <summary>
        /// Dashboard only. It maps the clicked button's Name to a pair of embedded bitmaps and
        /// takes the 16-px version when size index 0 is selected, otherwise the 32-px version. The
        /// bytes are shown at 40×40 and stored in ImageBaseObj.Image.
        /// </summary>
        private void btnPreDefined_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
			{
                // Marks the choice as a predefined bitmap in both the dialog and the object. This
                // dereferences ImageBaseObj, so the dashboard Init must have run first.
                isPredifinedIcon = ImageBaseObj.StarightBitMap = true;
                BitmapSource bitmapSource = null;
                byte[] byteArr = null;

                if (btn.Name == "btnHome")
                {
                    byteArr = cmbFontSize.SelectedIndex == 0 ? BitmapImageHelper.BitmapImageToBytes((BitmapImage)Home16Image.Source) : BitmapImageHelper.BitmapImageToBytes((BitmapImage)Home32Image.Source);
                }
                else if (btn.Name == "btnMoveUp")
                {
                    byteArr = cmbFontSize.SelectedIndex == 0 ? BitmapImageHelper.BitmapImageToBytes((BitmapImage)MoveDown16Image.Source) : BitmapImageHelper.BitmapImageToBytes((BitmapImage)MoveDown32Image.Source);

                }
                else if (btn.Name == "btnLogout")
                { 
                    byteArr = cmbFontSize.SelectedIndex == 0 ? BitmapImageHelper.BitmapImageToBytes((BitmapImage)Logout16Image.Source) : BitmapImageHelper.BitmapImageToBytes((BitmapImage)Logout32Image.Source);

                }
                else if (btn.Name == "btnPrintDetails") 
                {
                    byteArr = cmbFontSize.SelectedIndex == 0 ? BitmapImageHelper.BitmapImageToBytes((BitmapImage)Print16Image.Source) : BitmapImageHelper.BitmapImageToBytes((BitmapImage)Print32Image.Source);
                }
                else if (btn.Name == "btnDocExcel") 
                {
                    byteArr = cmbFontSize.SelectedIndex == 0 ? BitmapImageHelper.BitmapImageToBytes((BitmapImage)DocExcel16Image.Source) : BitmapImageHelper.BitmapImageToBytes((BitmapImage)DocExcel32Image.Source);
                }
                else if (btn.Name == "btnChart") 
                {
                    byteArr = cmbFontSize.SelectedIndex == 0 ? BitmapImageHelper.BitmapImageToBytes((BitmapImage)Chart16Image.Source) : BitmapImageHelper.BitmapImageToBytes((BitmapImage)Chart32Image.Source);
                }
                else if (btn.Name == "btnAcrobat") 
                {
                    byteArr = cmbFontSize.SelectedIndex == 0 ? BitmapImageHelper.BitmapImageToBytes((BitmapImage)Acrobat16Image.Source) : BitmapImageHelper.BitmapImageToBytes((BitmapImage)Acrobat32Image.Source);
                }
                else if (btn.Name == "btnDbTable") 
                {
                    byteArr = cmbFontSize.SelectedIndex == 0 ? BitmapImageHelper.BitmapImageToBytes((BitmapImage)Table16Image.Source) : BitmapImageHelper.BitmapImageToBytes((BitmapImage)Table32Image.Source);
                }
                else if (btn.Name == "btnUpOneLevel") 
                {
                    byteArr = cmbFontSize.SelectedIndex == 0 ? BitmapImageHelper.BitmapImageToBytes((BitmapImage)UpOneLevel16Image.Source) : BitmapImageHelper.BitmapImageToBytes((BitmapImage)UpOneLevel32Image.Source);
                }
                else
                {
                    return;
                }

                if(byteArr != null)
				{
                    // The bytes are decoded again only to build the preview brush.
                    // GetData4DashBoard later returns the stored bytes unchanged.
                    bitmapSource = BitmapImageHelper.ByteArrayToBitmapSource(byteArr);

                    var lcIconImageBrush = new ImageBrush
                    {
                        ImageSource = bitmapSource,
                        Stretch = Stretch.UniformToFill
                    };

                    IconPreviewRect.Child = new Rectangle { Fill = lcIconImageBrush, Margin = new Thickness(0), Width = 40, Height = 40 };
                    PreviewGrid.Width = 60;
                    PreviewGrid.Height = 60;

                    IconPreviewRect.Visibility = Visibility.Visible;
                    IconPreviewTextBlock.Visibility = Visibility.Collapsed;

                    tbSelectColor.Visibility = BtnIconColor.Visibility = Visibility.Collapsed;

                    ImageBaseObj.Image = byteArr;
                    // A bitmap of the chosen size is now shown, so the prompt to choose again is
                    // hidden.
                    tbSelectAdain.Visibility = Visibility.Collapsed;
                }
            }
        }

		#endregion
        #region CmbRiconSize_SelectionChanged

        /// <summary>
        /// Index 0 sets both dimensions to 16 and index 1 sets both to 32; any other index leaves
        /// them unchanged. It then shows the prompt to choose again and hides the image preview, so
        /// the user picks a bitmap matching the new size.
        /// </summary>
        private void CmbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxAdv cmbFontSize = sender as ComboBoxAdv;
            if (cmbFontSize != null)
			{
                if (cmbFontSize.SelectedIndex == 0)
				{
                    ImageBaseObj.ImageHeight = ImageBaseObj.ImageWidth = 16;
                }
				else if(cmbFontSize.SelectedIndex == 1)
				{
                    ImageBaseObj.ImageHeight = ImageBaseObj.ImageWidth = 32;
                }

                tbSelectAdain.Visibility = Visibility.Visible;
                IconPreviewRect.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region CmbStrechMode_SelectionChanged
  
        /// <summary>
        /// Reads the enum value from the selected item's DataContext and stores it as the object's
        /// SizeMode. Any selection that is not a ComboBoxItem is ignored.
        /// </summary>
        private void CmbStrechMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ComboBox)sender).SelectedItem is ComboBoxItem item)
            {
                ImageBaseObj.SizeMode = (ImageBaseObj.ESizeMode)item.DataContext;
            }
        }

        #endregion

        #region FileOpenClick

        private void FileOpenClick(object pmSender, RoutedEventArgs pmE)
        {
            // The dialog's filter index is one-based. Index 6 selects the combined "All files"
            // entry, which follows the five single-extension entries.
            var lcDialog = new OpenFileDialog
            {
                Multiselect = false,
                CheckFileExists = true,
                Filter = ".png|*.png|.bmp|*.bmp|.jpg|*.jpg|.jpeg|*.jpeg|.ico|*.ico|" +
                         "All files|*.png;*.bmp;*.jpg;*.jpeg;*.ico",
                FilterIndex = 6,

                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)
            };
            lcDialog.CustomPlaces.Add(FileDialogCustomPlaces.Pictures);
            var lcDialogResult = lcDialog.ShowDialog();

            // If the user cancels or the dialog fails, the current choice stays as it is.
            if (lcDialogResult == true)
            {
                BitmapImage lcIconImage;
                // The file stream is closed as soon as the image has been built from it.
                using (var lcFileStream = lcDialog.OpenFile())
                {
                    lcIconImage = BitmapImageHelper.ToBitmapImage(lcFileStream);
                }
                // Shows the image and records it for GetData. The size panel is hidden and the
                // stretch mode is shown, because they apply to glyphs and images respectively.
                SetIconPreviewRect(lcIconImage);
                // deactivate Icon Size
                spFontSize.Visibility = Visibility.Collapsed;
                cmbStrechMode.Visibility = Visibility.Visible;
                spPredifinedIcons.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region nupdSize_ValueChanged

        /// <summary>
        /// Applies the spinner value to FontSizePreview and the text preview. If the value is
        /// cleared to null, it is reset to 20 and that size is applied, so the preview never loses
        /// its size.
        /// </summary>
        private void nupdSize_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(nupdSize.Value != null)
			{
                IconPreviewTextBlock.FontSize = (FontSizePreview = (double)nupdSize.Value);
            }
            else
			{
                nupdSize.Value = 20;
                IconPreviewTextBlock.FontSize = (FontSizePreview = (double)nupdSize.Value);
            }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Runs the cleanup, then tells the runtime that no finalizer call is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only once, guarded by rtDisposed. When called with true, it releases the handle,
        /// empties the glyph grid and disposes the icon list provider.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }
            if (pmDisposing)
            {
                rtHandle.Dispose();
                VswGStandard?.Items?.Clear();
                rtIconListProvider?.Dispose();
            }
            rtDisposed = true;
        }


        #endregion IDisposable

        #endregion
    }
}
