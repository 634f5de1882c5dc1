/*
 * Edits the comment settings of a table definition. SetData stores a clone, Init fills the
 * controls from it and from the star helper's cubes, and UpdateData writes the controls back into
 * that clone and hands it to the callback. Allowing comments depends on the comment cube combo
 * having entries. A colorize checkbox and a color button share the comment background color, and
 * checking the box with no color chosen opens a color picker through the dialog service. SetData
 * and both property setters must run before Init, since FillOptions reads all three.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using Unity;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;

namespace SolriNia.WPF.TableOptions;

public partial class TableOptionsComment : ISettingsView<PresTableDef>, IDisposable, IInitializableSettingsView
{
    #region Variables
    
    /// <summary>
    /// Working copy edited by this view. It is null until SetData runs, and both FillOptions and
    /// UpdateOptionsComments depend on it.
    /// </summary>
    private PresTableDef rtTableDef;
    private AllPowerResult rtAllPowerResult;
    private IStarHelper rtStarHelper;
    private readonly IDialogService _dialogService;

    #endregion Variables

    #region Constructor, Destructor

    public TableOptionsComment()
    {
        InitializeComponent();
        // Resolved once from the shared container and used only by ShowColorPickerDialog.
        _dialogService = StaticInstances.Container.Resolve<IDialogService>();
    }

    #endregion Constructor, Destructor

    #region Properties
    public AllPowerResult AllPowerResult
    {
        set => rtAllPowerResult = value;
    }

    public IStarHelper StarHelper
    {
        set => rtStarHelper = value;
    }

    #endregion Properties

    #region Interface ISettingsView<PresTableDef>


    public void UpdateData(Action<PresTableDef> afterUpdateAction)
    {
        UpdateOptionsComments();

        afterUpdateAction?.Invoke(rtTableDef);
    }
        
    public void UpdateDataTileControl()
    {
    }
        
    public void SetData(PresTableDef data)
    {
        rtTableDef = ProtobufHelper.Clone(data);
    }
    #endregion Interface ISettingsView<PresTableDef>

    public void Init()
    {
        // Any exception escaping FillOptions is dropped here so that Localize still runs.
        try
        {
            FillOptions();
        }
        catch
        { }

        Localize();
    }
    private void Localize()
    {
        lblComments.Text = "Comments".GetLocalized();
        cbAllowComments.Content = "ActivateCommentFunctionalityForCube".GetLocalized();
        cbAllowFormattingComments.Content = "AllowFormattingOfComments".GetLocalized();
        lblFormatCellComments.Text = "FormatForCellsWithComment".GetLocalized();
    }

    #region Update-Methods
    private void FillOptions()
    {
        try
        {
            if (rtStarHelper != null)
            {
                StarCubes allStarCubes = rtStarHelper.AllStarCubes;
                StarCube currentStarCube = null;
                // Looks for the cube whose ID and database caption match the power result. It
                // stays null when nothing matches, and is then passed to the combo filler as the
                // current cube.
                foreach (StarCube scube in rtStarHelper.AllStarCubes)
                {
                    if (scube.CubeId.ID == rtAllPowerResult.CubeID &&
                        scube.CubeId.DatabaseCaption == rtAllPowerResult.StarDataset.DatabaseName)
                    {
                        currentStarCube = scube;
                        break;
                    }
                }
                GeneralHelper.FillCubeCombo(ComboBoxCommentCubes, allStarCubes, EStarCubeType.UserWriteableCube, rtTableDef.CommentCubeId, currentStarCube, true);
            }
            else
            {
                Logger.Log("TableOptionsComment.FillOptions rtStarHelper = null");
            }

            // With an empty or missing combo the box is unchecked and disabled, even when the
            // stored definition allows comments. The null-conditional makes a missing combo
            // compare as false.
            cbAllowComments.IsChecked = rtTableDef.AllowComments && ComboBoxCommentCubes?.Items.Count > 0;
            cbAllowComments.IsEnabled = ComboBoxCommentCubes?.Items.Count > 0;

            cbAllowFormattingComments.IsChecked = rtTableDef.AllowAdvancedCommentFormatting;
        
            // The handlers are detached while the stored state is applied, so setting IsChecked
            // here cannot open the color picker through cbColorizeComment_Checked. They are
            // reattached at the end.
            cbColorizeComment.Checked -= cbColorizeComment_Checked;
            cbColorizeComment.Unchecked -= cbColorizeComment_Unchecked;
            cbColorizeComment.IsChecked = rtTableDef.CommentFormatted;
            // A missing appearance is replaced by a new one and colorizing is forced off. This
            // lets UpdateOptionsComments later write BackColor through CommentAppearance.
            if (rtTableDef.CommentAppearance == null)
            {
                cbColorizeComment.IsChecked = false;
                rtTableDef.CommentAppearance = new PresAppearance();
                BtnCommentColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.CommentAppearance.BackColor);
            }
            else
            {
                BtnCommentColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.CommentAppearance.BackColor);
            }

            // The color button is usable only while colorizing is on.
            BtnCommentColor.IsEnabled = cbColorizeComment.IsChecked.Value;
        
            cbColorizeComment.Checked += cbColorizeComment_Checked;
            cbColorizeComment.Unchecked += cbColorizeComment_Unchecked;
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }
    }

    private void UpdateOptionsComments()
    {
        try
        {
            // Cleared first, so when no cube is selected or the checkbox state is null, the
            // definition ends with an empty comment cube ID rather than the old one.
            rtTableDef.CommentCubeId = string.Empty;
            if (cbAllowComments.IsChecked.HasValue)
            {
                rtTableDef.AllowComments = cbAllowComments.IsChecked.Value;
                if (GeneralHelper.GetSelectedStarCube(ComboBoxCommentCubes) is StarCube cube)
                {
                    rtTableDef.CommentCubeId = cube.CubeId.ID;
                }
            }

            rtTableDef.CommentFormatted = cbColorizeComment.IsChecked.Value;
            rtTableDef.CommentAppearance.BackColor = StyleHelper.GetArgbColorFromBrush(BtnCommentColor.Background);
            rtTableDef.AllowAdvancedCommentFormatting = cbAllowFormattingComments.IsChecked.Value;
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }
    }
        
    public bool CheckUpdateData()
    {
        return true;
    }
    
    #endregion Update-Methods

    #region Buttons

    private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
    {
        var colorDialog = new ColorPickerDialog();
        colorDialog.Init(fixedColor);

        var dialogPar = new DialogPar
        {
            DialogType = DialogType.Okay_Abort,
            Content = colorDialog, 
            Width = 680,
            Height = 540,
            CanResize = false,
            CanMaximize = false
        };

        // Blocks until the dialog closes by waiting on the async call's result. Okay returns the
        // picked color, and any other result returns null.
        DialogResult res = _dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true).GetAwaiter().GetResult();
        if (res == DialogResult.Okay)
        {
            return colorDialog.GetData();
        }

        return null;
    }

    private void BtnCommentColor_Click(object sender, RoutedEventArgs e)
    {
        if (sender is Button btn)
        {
            ArgbColor fixedColor;
            if (btn == BtnCommentColor)
            {
                // The button's current background seeds the picker. The cast requires that
                // background to be a SolidColorBrush.
                fixedColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)BtnCommentColor.Background);
            }
            else
            {
                //Fall kann eigentlich nicht auftreten
                return;
            }

            // A null result means the dialog was not confirmed, so the button keeps its color and
            // tooltip.
            ArgbColor colored = ShowColorPickerDialog(fixedColor);
            if (colored != null)
            {
                btn.Background = StyleHelper.GetSolidColorBrushFromArgbColor(colored);
                btn.SetValue(System.Windows.Controls.ToolTipService.ToolTipProperty,
                    "Color".GetLocalized() + "\n" + StyleHelper.GetColorName((SolidColorBrush)btn.Background));
            }
        }
    }

    private void cbColorizeComment_Checked(object sender, RoutedEventArgs e)
    {
        if (sender is CheckBox cb)
        {
            if (cb == cbColorizeComment)
            {
                // A background that is the shared Brushes.Transparent instance means no color has
                // been picked, so a raised Click opens the picker. If the background is still
                // transparent afterwards, the picker was not confirmed and the box is unchecked
                // again, which also fires cbColorizeComment_Unchecked.
                if (BtnCommentColor.Background == Brushes.Transparent)
                {
                    BtnCommentColor.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, BtnCommentColor));
                    if (BtnCommentColor.Background == Brushes.Transparent)
                    {
                        cb.IsChecked = false;
                    }
                }
                // Follows the final checkbox state, so a picker closed without a color leaves the
                // button disabled.
                BtnCommentColor.IsEnabled = cb.IsChecked.Value;
            }
        }
    }

    private void cbColorizeComment_Unchecked(object sender, RoutedEventArgs e)
    {
        BtnCommentColor.IsEnabled = false;
    }

    #endregion Buttons
        
    #region IDisposable
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
        
    private readonly System.Runtime.InteropServices.SafeHandle rtHandle =
        new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    private bool rtDisposed;

    /// <summary>
    /// rtDisposed makes repeated calls do nothing. Only the handle is released here, and only when
    /// pmDisposing is true.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
        if (rtDisposed)
        {
            return;
        }
        if (pmDisposing)
        {
            // Free the managed resources.
            rtHandle.Dispose();
        }
        rtDisposed = true;
    }
    #endregion IDisposable
}
