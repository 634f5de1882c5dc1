/*
 * Turns the three-dimensional cell array of a query result into the model collections that the
 * chart series of this graphic view bind to, and lets the user view, write or delete a comment on
 * a chart cell. The cell array is indexed as [dataset column, dataset row, comparison]. Most
 * generators take only the first comparison of one slice of it, and several size their loops from
 * the passed array but read values from the rtCellArray field, so the two must hold the same data.
 * The generators log any exception and then return null. Two helpers prepare the data: one sets
 * the leading zeros of line rows to NaN, and the other drops columns that are all NaN at either
 * end of a column data set. The comment handler maps the clicked position to a stored (row,
 * column) pair, shows a dialog, updates the local comment store and the server, and then redraws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Markup;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.SyncfusionControls;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Models;
using SolriNia.WPF.Table;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using Syncfusion.UI.Xaml.Charts;
using Unity;

namespace SolriNia.WPF.Graphic
{
    public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl
    {
        #region comment to edit funktions
        /// <summary>
        /// Handler for the comment command on a chart cell. It is async void, so nothing awaits it.
        /// It reads the clicked position from rtRowColumnIndex and reads rtSegmentValue and the
        /// caption fields, so these must describe the current cell before it runs. It looks up the
        /// existing comment, shows a dialog whose buttons depend on whether a comment exists and on
        /// the user's rights, then saves the edited text or, after a confirmation, deletes it, both
        /// locally and through rtQueryHelper, and finally redraws with Refresh.
        /// </summary>
        private async void EditCommentAsync(object pmSender, RoutedEventArgs pmE)
        {
            var lcComment = string.Empty;
            // ABC charts draw one bar per dataset row, since GenerateAbcdData takes each bar
            // caption from StarDataset.Rows. Their comments are therefore stored with the bar
            // index as the row and 0 as the column, while other charts use the clicked row and
            // column.
            if (IsAbcChart(rtAllPowerResult))
            {
                var lcColIndex = rtRowColumnIndex.ColumnIndex;
                // A tornado chart inserts each bar at the front, so the bars appear in reverse
                // order. With 5 dataset rows, a click on displayed column 0 maps back to stored
                // row 4, and displayed column 4 maps back to row 0.
                if (this.rtAllPowerResult.GraphDef.ChartType == EChartType.ABC_TORNADO)
                {
                    // #NV225036 Tornado
                    lcColIndex = rtAllPowerResult.StarDataset.Rows.Length - lcColIndex - 1;
                }

                lcComment = GetComment(lcColIndex, 0);
            }
            else
            {
                lcComment = GetComment(rtRowColumnIndex.RowIndex, rtRowColumnIndex.ColumnIndex);
            }

            // When there is no segment value, the header shows "-" instead of an empty value.
            var lcCellValue = rtSegmentValue == null ? "-" : rtSegmentValue as object;
            // Header text for the dialog: the column caption, the row caption and the cell value,
            // each on its own line, with localized labels.
            var lcTablenfo = $"{"ColCaption".GetLocalized()} : '{this.rtColCaption}'" + $"\n{"RowCaption".GetLocalized()} : '{this.rtRowCaption}'" + $"\n{"CellValue".GetLocalized()} : {lcCellValue}";
            // A new editor control is created on each call and kept in rtCellCommentControl; the
            // save path reads its document after the dialog closes.
            rtCellCommentControl = new CellCommentControl(lcTablenfo, lcComment, rtAllPowerResult.GraphDef.AllowAdvancedCommentFormatting);
            rtCellCommentControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            rtCellCommentControl.VerticalAlignment = VerticalAlignment.Stretch;
            // The connector is resolved from the shared Unity container on each call; its user
            // infos decide below whether an existing comment may be changed.
            var lcWcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();
            DialogResult result;
            // There are three dialog variants. When input is blocked and the user lacks the admin
            // flag, an existing comment is only shown, with an Information dialog. Otherwise an
            // existing comment gets accept and delete buttons. When there is no comment yet, an
            // OkCancelEdit dialog opens for writing one.
            if (!String.IsNullOrEmpty(lcComment))
            {
                // ConfigureAwait(true) here and after every other await in this method keeps the
                // continuation on the UI thread. The steps that follow need this, because they
                // touch the editor's document and the chart fields.
                if (lcWcfConnector.ExtendedUserInfos.UserInfos.BlockInput && !lcWcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                    result = await _dialogService.ShowDialogWithResultAsync(new DialogPar()
                    {
                        Content = rtCellCommentControl, DialogType = DialogType.Information, IsLocalized = false, CanDownSize = false, CanMaximize = true, CanResize = true, Width = 540, Height = 550,
                        CanExecuteOkFunc = rtCellCommentControl.canExecute
                    }).ConfigureAwait(true);
                else
                {
                    // Below, a Cancel result from this dialog starts the delete path; the
                    // confirmation dialog shown there still lets the user back out.
                    result = await _dialogService.ShowDialogWithResultAsync(new DialogPar()
                    {
                        Content = rtCellCommentControl, DialogType = DialogType.OkCancelDelete, PrimaryButtonText = "AcceptChanges", SecondaryButtonText = "Delete", IsLocalized = false, CanDownSize = false, CanMaximize = true, CanResize = true, Width = 540, Height = 550,
                        CanExecuteOkFunc = rtCellCommentControl.canExecute
                    }).ConfigureAwait(true);
                }
            }
            else
            {
                // IsLocalized is not set here, unlike in the two other variants, so the dialog
                // service's default applies to this variant.
                result = await _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = rtCellCommentControl, DialogType = DialogType.OkCancelEdit, CanDownSize = false, CanMaximize = true, CanResize = true, Width = 540, Height = 550,
                    CanExecuteOkFunc = rtCellCommentControl.canExecute
                }).ConfigureAwait(true);
            }

            if (result == DialogResult.OK)
            {
                // Save
                var lcText = System.Windows.Markup.XamlWriter.Save(rtCellCommentControl.CtlTextBox.Document);
                // The XAML of the whole document is kept only when the graph definition stores
                // formatted comments; otherwise it is replaced by the document's plain text.
                if (rtAllPowerResult.GraphDef.CommentFormatted == false)
                {
                    lcText = new TextRange(rtCellCommentControl.CtlTextBox.Document.ContentStart, rtCellCommentControl.CtlTextBox.Document.ContentEnd).Text;
                    // Only a text ending in CR LF is trimmed, and then every trailing CR and LF is
                    // removed. For example, "abc\r\n\r\n" becomes "abc", while "abc\n" stays as it
                    // is.
                    if (lcText.EndsWith("\r\n"))
                    {
                        lcText = lcText.TrimEnd('\r', '\n');
                    }
                }

                // The comment counts as unchanged when the new text equals the old non-empty text,
                // or when both are empty. Every other case, including clearing an existing comment
                // in the editor, is written as a change.
                var lcOldText = lcComment;
                var lcCommentChanged = true;
                if (!string.IsNullOrEmpty(lcText) && lcText.Equals(lcOldText))
                {
                    lcCommentChanged = false;
                }
                else if (string.IsNullOrEmpty(lcText) && string.IsNullOrEmpty(lcOldText))
                {
                    lcCommentChanged = false;
                }
                if (lcCommentChanged)
                {
                    try
                    {
                        // ABC charts again store the comment under the bar index as the row with
                        // column 0; for a tornado chart, the reversal here counts back from
                        // NrAbcCols.
                        if (IsAbcChart(rtAllPowerResult))
                        {
                            var lcColIndex = rtRowColumnIndex.ColumnIndex;
                            if (this.rtAllPowerResult.GraphDef.ChartType == EChartType.ABC_TORNADO)
                            {
                                // Tornado
                                lcColIndex = this.NrAbcCols - lcColIndex - 1;
                            }

                            // The local store is updated first and the server write follows.
                            // WriteCommentAsync takes (text, column, row, id), so column 0 and the
                            // bar index as the row are passed, which matches SetComment(row,
                            // column).
                            SetComment(lcColIndex, 0, lcText);
                            await rtQueryHelper.WriteCommentAsync(lcText, 0, lcColIndex, rtAllPowerResult.ActiveAllPowerControlID).ConfigureAwait(true);
                        }
                        else
                        {
                            // SetComment takes the row before the column, while WriteCommentAsync
                            // takes the column before the row; this is why the two calls pass them
                            // in opposite order.
                            SetComment(rtRowColumnIndex.RowIndex, rtRowColumnIndex.ColumnIndex, lcText);
                            await rtQueryHelper.WriteCommentAsync(lcText, rtRowColumnIndex.ColumnIndex, rtRowColumnIndex.RowIndex, rtAllPowerResult.ActiveAllPowerControlID).ConfigureAwait(true);
                        }

                        // Refresh redraws the chart so the new comment shows. It runs only when
                        // both writes succeed, because any exception jumps to the catch.
                        await Refresh().ConfigureAwait(true);
                    }
                    catch (Exception pmEx)
                    {
                        // A failure is only logged with its message. The local store may then
                        // already hold the new text while the server does not.
                        Logger.Log(pmEx.Message);
                    }
                }
            }
            else if (result == DialogResult.Cancel)
            {
                // Delete
                var lcDialogResult = await _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = "Comment".GetLocalized() + " " + "Delete".GetLocalized(), DialogType = DialogType.OkCancel, DialogIcon = DialogIcon.Hand, CanDownSize = false, CanMaximize = false, CanResize = false
                }).ConfigureAwait(true);
                // Only a confirmed second dialog deletes the comment. Cancelling it leaves the
                // comment untouched and skips the refresh.
                if (lcDialogResult == DialogResult.OK)
                {
                    // The index mapping here is the same as in the lookup at the top: ABC bars use
                    // (bar index, 0), and the tornado order is reversed using the dataset row
                    // count.
                    if(IsAbcChart(this.rtAllPowerResult))
                    {
                        var lcColIndex = rtRowColumnIndex.ColumnIndex;
                        if (this.rtAllPowerResult.GraphDef.ChartType == EChartType.ABC_TORNADO) // #NV225036 Tornado
                        {
                            lcColIndex = rtAllPowerResult.StarDataset.Rows.Length - lcColIndex - 1;
                        }

                        // The local entry is removed before the server is called. On the server
                        // side, the comment is cleared by writing an empty string to the same
                        // position.
                        DeleteComment(lcColIndex, 0);
                        try
                        {
                            await this.rtQueryHelper.WriteCommentAsync(String.Empty, 0, lcColIndex, this.rtAllPowerResult.ActiveAllPowerControlID).ConfigureAwait(true);
                        }
                        catch (Exception pmEx)
                        {
                            Logger.Log(pmEx);
                        }
                    }
                    else
                    {
                        // As in the ABC branch, a failed server delete is only logged.
                        DeleteComment(rtRowColumnIndex.RowIndex, rtRowColumnIndex.ColumnIndex);
                        try
                        {
                            await rtQueryHelper.WriteCommentAsync(String.Empty, rtRowColumnIndex.ColumnIndex, rtRowColumnIndex.RowIndex, rtAllPowerResult.ActiveAllPowerControlID).ConfigureAwait(true);
                        }
                        catch (Exception pmEx)
                        {
                            Logger.Log(pmEx);
                        }
                    }


                    // The refresh runs even when the server delete failed, so the chart shows the
                    // local state.
                    await Refresh().ConfigureAwait(true);
                }
            }
        }
        #endregion comment
        #region generateGraphData 


        /// <summary>
        /// Builds the ranking suffix that is appended to an ABC bar caption. Rank 3 with 12.34
        /// percent gives " {# 3 (12.3%)}", with the percentage formatted as N1 in the current
        /// culture. On a formatting failure it logs the exception and returns an empty string, so
        /// the caption only gains the extra space.
        /// </summary>
        private static string AbcGetPercentString(int pmNrIn, double pmPercentIn)
        {
            try
            {
                var lcPercent = string.Format("{0:N" + 1.ToString() + "}", pmPercentIn);
                return " {# " + pmNrIn.ToString() + " (" + lcPercent + "%)}";
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
                return "";
            }
        }

        /// <summary>
        /// Bar three colors
        /// </summary>
        public ObservableCollection<ColumnDataModel> GenerateAbcdData(AllPowerResult pmAllPowerResult, double[,,] pmCellArray, out List<string> pmColCaptions, out double pmColValMax, bool pmIsAbcdChart)
        {
            // Replaces the OcStandardDataWithComparison field with one ColumnDataModel per entry
            // of cell row 0, reading each value as a percentage share and assigning a class from
            // the running total. Each model has one slot per class, and only the slot of its own
            // class gets a value, so each bar appears in its class series. The filled field is
            // also returned.
            try
            {
                // On success, the captions list stays empty and the maximum stays double.MinValue;
                // only the catch block sets them to anything else.
                pmColCaptions = new List<string>();
                pmColValMax = double.MinValue;
                OcStandardDataWithComparison = new ObservableCollection<ColumnDataModel>();
                var lcCols = pmCellArray.GetLength(1);
                var lcRow = 0;
                // The slot count equals the number of classes: A, B and C, plus D for ABCD charts.
                var lcNumberOfRowValues = 3;
                if (pmIsAbcdChart)
                    lcNumberOfRowValues = 4;
                var lcClassNr = 0;
                double lcCurrVal = 0;
                // Bars come from dimension 1 of the cell array. That length must not exceed the
                // number of dataset rows, because Rows[i] is read for each bar.
                for (int i = 0; i < lcCols; i++)
                {
                    ColumnDataModel lcColumnData = new ColumnDataModel(this);
                    lcColumnData.ColCaption = pmAllPowerResult.StarDataset.Rows[i].Text;
                    lcColumnData.RowValues = new double?[lcNumberOfRowValues];
                    var lcAddValue = true;
                    // lcRow stays 0, so only the first cell row and the first comparison are used.
                    var lcCurrPercent = pmCellArray[lcRow, i, 0];
                    if (pmAllPowerResult.GraphDef.AbcdDef.ShowRanking)
                    {
                        lcColumnData.ColCaption = lcColumnData.ColCaption + " " + AbcGetPercentString(i + 1, lcCurrPercent);
                    }

                    // The class depends on the cumulative percentage, not on the single share.
                    // Example with A=70, B=20, C=10, D=0 and shares 50, 25, 17, 8: the running
                    // totals 50, 75, 92 and 100 give classes A, B, C and C, because 100 is still
                    // within 70+20+10.
                    lcCurrVal += lcCurrPercent;
                    if (lcCurrVal <= pmAllPowerResult.GraphDef.AbcdDef.ClassAPercent)
                    {
                        lcClassNr = 0;
                    }
                    else if (lcCurrVal <= pmAllPowerResult.GraphDef.AbcdDef.ClassAPercent + pmAllPowerResult.GraphDef.AbcdDef.ClassBPercent)
                    {
                        lcClassNr = 1;
                    }
                    else if (lcCurrVal <= pmAllPowerResult.GraphDef.AbcdDef.ClassAPercent + pmAllPowerResult.GraphDef.AbcdDef.ClassBPercent + pmAllPowerResult.GraphDef.AbcdDef.ClassCPercent)
                    {
                        lcClassNr = 2;
                    }
                    else if (pmAllPowerResult.GraphDef.AbcdDef.ClassDPercent > 0)
                    {
                        lcClassNr = 3;
                    }
                    else
                    {
                        // Once the total passes A+B+C and no D share is configured, the bar is
                        // left out. For example, a total of 100.01 against limits that sum to 100
                        // drops the last bar.
                        lcAddValue = false;
                    }

                    if (lcAddValue)
                    {
                        // The stored value is the running total, so the bar heights climb toward
                        // 100 instead of showing each single share.
                        lcColumnData.RowValues[lcClassNr] = lcCurrVal;
                        // Bars are collected only for BAR and ABC_TORNADO charts; for any other
                        // chart type, the returned collection stays empty.
                        if (pmAllPowerResult.GraphDef.ChartType == EChartType.BAR)
                        {
                            this.OcStandardDataWithComparison.Add(lcColumnData);
                        }
                        else if (pmAllPowerResult.GraphDef.ChartType == EChartType.ABC_TORNADO)
                        {
                            // Inserting at position 0 reverses the order for the tornado chart;
                            // the comment code undoes this with "count - index - 1".
                            this.OcStandardDataWithComparison.Insert(0, lcColumnData);
                        }
                    }
                }

                return OcStandardDataWithComparison;

            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
                // On failure the out values are reset and null is returned, so callers must check
                // for null before binding.
                pmColCaptions = null;
                pmColValMax = 0;
                return null;
            }
        }

        #region Sunburst
        /// <summary>
        /// Builds flat Sunburst items from cell row 0. Each item carries the captions of its
        /// ancestors, from Level1Caption down to its own level, so the items can be grouped into
        /// rings. Dataset row levels are read relative to the level of the first row: rows at that
        /// level start a new group, and deeper rows become children of the most recent group.
        /// Values come from the rtCellArray field, while the loop sizes come from pmCellArray.
        /// </summary>
        public ObservableCollection<SunburstDataModel> GenerateSunburstData(AllPowerResult pmAllPowerResult, double[,,] pmCellArray, out int pmMaxLevel, out bool pmNotValidData)
        {
            try
            {
                Logger.LogDebug("START GenerateSunburstData");
                pmMaxLevel = -1;
                pmNotValidData = false;
                ObservableCollection<SunburstDataModel> lcOcData = new ObservableCollection<SunburstDataModel>();
                var lcCols = pmCellArray.GetLength(1);
                // When there are no cell rows, the empty collection is returned with
                // pmNotValidData false and pmMaxLevel -1.
                if (pmCellArray.GetLength(0) > 0)
                {
                    // A single negative value anywhere in cell row 0 stops the build before any
                    // item is created, returning an empty collection with pmNotValidData set.
                    for (int lcColIndex = 0; lcColIndex < lcCols; lcColIndex++)
                    {
                        if (this.rtCellArray[0, lcColIndex, 0] < 0d)
                        {
                            pmNotValidData = true; // Negative Data is not allowed in Sunburst Chart - clear Syncfusion-Exception
                            return lcOcData;
                        }
                    }

                    // lcCurrLevel is the base level, taken from dataset row 0, but only when that
                    // row has a caption. lcNewLevel starts at 100 so that the first base-level row
                    // passes the test below.
                    var lcCurrLevel = -1;
                    var lcNewLevel = 100;
                    // lcCaptions holds the caption path of the current branch, one entry per
                    // relative depth; deeper rows read their ancestors' captions from it.
                    var lcCaptions = new string[10];
                    for (int i = 0; i < lcCols; i++)
                    {
                        SunburstDataModel lcColumnData = new SunburstDataModel(this);
                        if (pmAllPowerResult.StarDataset != null && pmAllPowerResult.StarDataset.Rows != null && pmAllPowerResult.StarDataset.Rows.Length > i && !string.IsNullOrEmpty(pmAllPowerResult.StarDataset.Rows[i].Caption))
                        {
                            if (i == 0)
                            {
                                lcCurrLevel = pmAllPowerResult.StarDataset.Rows[0].Level;
                            }

                            // Zero values are skipped as well, so such rows add no item and do not
                            // update the caption path.
                            if (this.rtCellArray[0, i, 0] > 0d) // because Sunburst don't show negative values 
                            {
                                var lcRow = pmAllPowerResult.StarDataset.Rows[i];
                                // A row at the base level opens a new top-level group and starts a
                                // fresh caption path, so later children cannot pick up captions
                                // from the previous group.
                                if (lcRow.Level <= lcNewLevel && lcRow.Level == lcCurrLevel)
                                {
                                    // no hierarchy -> New level 1
                                    lcNewLevel = lcRow.Level;
                                    lcCaptions = new string[10];
                                    lcCaptions[0] = lcRow.Caption;
                                    lcColumnData.Level = lcRow.Level;
                                    lcColumnData.Level1Caption = lcRow.Caption;
                                    lcColumnData.Value = this.rtCellArray[0, i, 0];
                                    lcOcData.Add(lcColumnData);
                                    // Top-level items only raise pmMaxLevel to 0, while child rows
                                    // raise it to their relative depth.
                                    pmMaxLevel = Math.Max(pmMaxLevel, 0);
                                }
                                else
                                {
                                    lcNewLevel = lcRow.Level;
                                    // The relative depth counts from 1 at the base level. With
                                    // base level 2, a row of level 4 gets lcDiffLevel 3 and is
                                    // stored with Level1Caption and Level2Caption from the path
                                    // and its own caption as Level3Caption. Only depths 2 to 7
                                    // create an item.
                                    var lcDiffLevel = lcRow.Level - lcCurrLevel + 1;
                                    pmMaxLevel = lcDiffLevel > pmMaxLevel ? lcDiffLevel : pmMaxLevel;
                                    if (lcDiffLevel == 2)
                                    {
                                        lcCaptions[1] = lcRow.Caption;
                                        lcColumnData.Level = lcRow.Level;
                                        lcColumnData.Level1Caption = lcCaptions[0];
                                        lcColumnData.Level2Caption = lcRow.Caption;
                                        lcColumnData.Value = this.rtCellArray[0, i, 0];
                                        lcOcData.Add(lcColumnData);

                                        // When the item just added directly follows its parent (a
                                        // lower level in the same top-level group), the parent's
                                        // own value is set to 0. For example, a parent of 100 with
                                        // children of 60 and 40 would otherwise add its 100 on top
                                        // of the children.
                                        if (lcOcData[lcOcData.Count - 2].Level < lcColumnData.Level
                                            && lcOcData[lcOcData.Count - 2].Level1Caption.Equals(lcColumnData.Level1Caption)
                                        )
                                            // anderenfalls zählt er den Betrag doppelt beim übergeordneten Element zusätzlichen drauf
                                            lcOcData[lcOcData.Count - 2].Value = 0;
                                    }

                                    if (lcDiffLevel == 3)
                                    {
                                        lcCaptions[2] = lcRow.Caption;
                                        lcColumnData.Level = lcRow.Level;
                                        lcColumnData.Level1Caption = lcCaptions[0];
                                        lcColumnData.Level2Caption = lcCaptions[1];
                                        lcColumnData.Level3Caption = lcRow.Caption;
                                        lcColumnData.Value = this.rtCellArray[0, i, 0];
                                        lcOcData.Add(lcColumnData);
                                    }

                                    if (lcDiffLevel == 4)
                                    {
                                        lcCaptions[3] = lcRow.Caption;
                                        lcColumnData.Level = lcRow.Level;
                                        lcColumnData.Level1Caption = lcCaptions[0];
                                        lcColumnData.Level2Caption = lcCaptions[1];
                                        lcColumnData.Level3Caption = lcCaptions[2];
                                        lcColumnData.Level4Caption = lcRow.Caption;
                                        lcColumnData.Value = this.rtCellArray[0, i, 0];
                                        lcOcData.Add(lcColumnData);
                                    }

                                    if (lcDiffLevel == 5)
                                    {
                                        lcCaptions[4] = lcRow.Caption;
                                        lcColumnData.Level = lcRow.Level;
                                        lcColumnData.Level1Caption = lcCaptions[0];
                                        lcColumnData.Level2Caption = lcCaptions[1];
                                        lcColumnData.Level3Caption = lcCaptions[2];
                                        lcColumnData.Level4Caption = lcCaptions[3];
                                        lcColumnData.Level5Caption = lcRow.Caption;
                                        lcColumnData.Value = this.rtCellArray[0, i, 0];
                                        lcOcData.Add(lcColumnData);
                                    }

                                    if (lcDiffLevel == 6)
                                    {
                                        lcCaptions[5] = lcRow.Caption;
                                        lcColumnData.Level = lcRow.Level;
                                        lcColumnData.Level1Caption = lcCaptions[0];
                                        lcColumnData.Level2Caption = lcCaptions[1];
                                        lcColumnData.Level3Caption = lcCaptions[2];
                                        lcColumnData.Level4Caption = lcCaptions[3];
                                        lcColumnData.Level5Caption = lcCaptions[4];
                                        lcColumnData.Level6Caption = lcRow.Caption;
                                        lcColumnData.Value = this.rtCellArray[0, i, 0];
                                        lcOcData.Add(lcColumnData);
                                    }

                                    if (lcDiffLevel == 7)
                                    {
                                        lcCaptions[6] = lcRow.Caption;
                                        lcColumnData.Level = lcRow.Level;
                                        lcColumnData.Level1Caption = lcCaptions[0];
                                        lcColumnData.Level2Caption = lcCaptions[1];
                                        lcColumnData.Level3Caption = lcCaptions[2];
                                        lcColumnData.Level4Caption = lcCaptions[3];
                                        lcColumnData.Level5Caption = lcCaptions[4];
                                        lcColumnData.Level6Caption = lcCaptions[5];
                                        lcColumnData.Level7Caption = lcRow.Caption;
                                        lcColumnData.Value = this.rtCellArray[0, i, 0];
                                        lcOcData.Add(lcColumnData);
                                    }

                                    // Applies the same parent reset for every child depth. Only
                                    // the item directly before the new one is examined, so a
                                    // parent is set to zero only by its first child.
                                    if (lcDiffLevel >= 2)
                                    {
                                        if (lcOcData[lcOcData.Count - 2].Level < lcColumnData.Level
                                            && lcOcData[lcOcData.Count - 2].Level1Caption.Equals(lcColumnData.Level1Caption))
                                            // anderenfalls zählt er den Betrag doppelt beim übergeordneten Element zusätzlichen drauf
                                            lcOcData[lcOcData.Count - 2].Value = 0;
                                    }
                                }


                            }

                        }


                    }
                }

                // Rows dropped by the caption or value checks add no item, so the result can be
                // empty even when pmNotValidData is false.
                return lcOcData;

            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
                pmMaxLevel = 0;
                // Any exception yields null with pmNotValidData set, so callers that test this
                // flag treat the failure like invalid data.
                pmNotValidData = true;
                return null;
            }
        }
        #endregion Sunburst

        #region Waterfall
        /// <summary>
        /// Builds one waterfall bar per visible dataset column from cell row 0 and computes the
        /// axis range. INCREMENTAL columns, and a RED_VALUE column in the first position, are
        /// flagged as summary bars. RED_VALUE amounts are made non-negative and DECREMENTAL amounts
        /// non-positive. The loop size comes from pmCellArray, while the values come from the
        /// rtCellArray field.
        /// </summary>
        public ObservableCollection<WaterfallDataModel> GenerateWaterfallData(AllPowerResult pmAllPowerResult, double[,,] pmCellArray, out double pmColValMax, out double pmColValMin, out double pmAbsColMax)
        {
            try
            {
                Logger.LogDebug("START GenerateWaterfallData");

                var lcRedValueSum = 0d;
                var lcHasSummaryElement = false;

                pmColValMax = 0;
                pmColValMin = 0;
                pmAbsColMax = 0;
                ObservableCollection<WaterfallDataModel> lcOcData = new ObservableCollection<WaterfallDataModel>();
                // Dimension 0 of the cell array is the dataset column, and its length must not
                // exceed StarDataset.Cols.Length.
                var lcCols = pmCellArray.GetLength(0);
                var lcValSumActBalance = 0d;
                var lcValSumRedValueMax = 0d;
                for (int i = 0; i < lcCols; i++)
                {
                    if (!pmAllPowerResult.StarDataset.Cols[i].Hidden)
                    {
                        WaterfallDataModel lcColumnData = new WaterfallDataModel(this) { Category = pmAllPowerResult.StarDataset.Cols[i].Caption };
                        lcColumnData.Value = this.rtCellArray[i, 0, 0];
                        lcColumnData.IsSummary = pmAllPowerResult.StarDataset.Cols[i].WaterFallColumn == EWaterFallColumn.INCREMENTAL || (pmAllPowerResult.StarDataset.Cols[i].WaterFallColumn == EWaterFallColumn.RED_VALUE && i == 0);
                        // Debug trace of each column's type, caption and value, before and after
                        // the sign change.
                        var lcWssThreads = $"Col {i} Col type = {pmAllPowerResult.StarDataset.Cols[i].WaterFallColumn} - Caption = {lcColumnData.Category} Val = {lcColumnData.Value} IsSum = {lcColumnData.IsSummary}";

                        if (pmAllPowerResult.StarDataset.Cols[i].WaterFallColumn == EWaterFallColumn.RED_VALUE)
                        {
                            if (lcColumnData.Value < 0)
                            {
                                lcColumnData.Value = -lcColumnData.Value;
                                lcWssThreads += " -> change ";
                            }
                        }
                        else if (pmAllPowerResult.StarDataset.Cols[i].WaterFallColumn == EWaterFallColumn.DECREMENTAL)
                        {
                            if (lcColumnData.Value > 0)
                            {
                                lcColumnData.Value = -lcColumnData.Value;
                                lcWssThreads += " -> change ";
                            }
                        }
                        lcWssThreads += $" Val after = {lcColumnData.Value}";
                        Logger.LogDebug(lcWssThreads);
                        // pmAbsColMax covers the adjusted values of all visible columns, summary
                        // bars included.
                        if (Math.Abs(lcColumnData.Value) > pmAbsColMax)
                        {
                            pmAbsColMax = Math.Abs(lcColumnData.Value);
                        }

                        // A first column that is a summary with a value of 0 or less starts a
                        // second running sum over the following non-summary columns. The peak of
                        // that sum can raise the upper axis limit at the end.
                        if (i == 0 && lcColumnData.Value <= 0 && lcColumnData.IsSummary)
                        {
                            lcHasSummaryElement = true;
                        }
                        else if (lcHasSummaryElement && !lcColumnData.IsSummary)
                        {
                            lcRedValueSum += lcColumnData.Value;
                            if (lcRedValueSum > lcValSumRedValueMax)
                            {
                                lcValSumRedValueMax = lcRedValueSum;
                            }
                        }

                        // Summary bars after the first column are left out of the running balance.
                        // Because the balance starts at 0, pmColValMax never drops below 0 and
                        // pmColValMin never rises above 0.
                        if (i == 0 || !lcColumnData.IsSummary)
                        {
                            lcValSumActBalance += lcColumnData.Value;

                            if (lcValSumActBalance > pmColValMax)
                            {
                                pmColValMax = lcValSumActBalance;
                            }
                            if (lcValSumActBalance < pmColValMin)
                            {
                                pmColValMin = lcValSumActBalance;
                            }
                        }

                        lcOcData.Add(lcColumnData);
                    }

                }

                // Example: the first column is INCREMENTAL with -50, then a DECREMENTAL column
                // with 30 (made -30), then a column of another type with 120. The balance goes
                // -50, -80, 40, giving a max of 40 and a min of -80. The second sum goes -30, 90,
                // so its peak of 90 replaces 40 as pmColValMax.
                if (lcValSumRedValueMax > pmColValMax)
                {
                    pmColValMax = lcValSumRedValueMax;
                }
                Logger.LogDebug("END GenerateWaterfallData");
                return lcOcData;

            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
                pmColValMax = 0;
                pmColValMin = 0;
                pmAbsColMax = 0;
                return null;
            }
        }
        #endregion Waterfall
        #region Pie
        /// <summary>
        /// Pie cannot show negative Values -> Exception !!
        /// </summary>
        public ObservableCollection<PieDataModel>? GeneratePieDataAsync(AllPowerResult? pmAllPowerResult, double[,,]? pmCellArray, out List<string> pmRowCaptions, out string? pmInfoMessage)
        {
            // Builds one pie slice per captioned dataset row from cell row 0 and the first
            // comparison, with a parallel list of captions in pmRowCaptions. The info message is
            // set before the try, so it has a value even when an exception is caught.
            pmInfoMessage = "";
            try
            {
                pmRowCaptions = new List<string>();
                ObservableCollection<PieDataModel> lcOcData = new ObservableCollection<PieDataModel>();
                // Slices come from dimension 1 of the cell array, and the values are read from the
                // rtCellArray field. Nothing is added when dimension 0 is empty.
                var lcRows = pmCellArray.GetLength(1);
                if (pmCellArray.GetLength(0) > 0)
                {
                    for (int lcRow = 0; lcRow < lcRows; lcRow++)
                    {
                        PieDataModel lcColumnData = new PieDataModel(this);
                        // Rows without a caption, or beyond the dataset's row list, get no slice
                        // and no caption entry, which keeps the caption list aligned with the
                        // slices.
                        if (pmAllPowerResult.StarDataset != null && pmAllPowerResult.StarDataset.Rows != null && pmAllPowerResult.StarDataset.Rows.Length > lcRow && !string.IsNullOrEmpty(pmAllPowerResult.StarDataset.Rows[lcRow].Caption))
                        {
                            pmRowCaptions.Add(pmAllPowerResult.StarDataset.Rows[lcRow].Caption);
                            lcColumnData.RowCaption = pmAllPowerResult.StarDataset.Rows[lcRow].Caption;
                            lcColumnData.RowValue = this.rtCellArray[0, lcRow, 0];
                            lcColumnData.ShowLegendForPie = pmAllPowerResult.GraphDef.ShowLegend;
                            // The label format comes from the dataset's decimal count, so every
                            // slice gets the same format.
                            lcColumnData.FormatStringForPie = GetFormatString(pmAllPowerResult.StarDataset.NumberDecimals);
                            lcOcData.Add(lcColumnData);
                        }

                        // The limit is checked after the add. When the loop reaches index 40, that
                        // is with 41 or more rows, the message is set and any further rows are
                        // ignored.
                        if (lcRow >= 40)
                        {
                            pmInfoMessage = "TooManyDataPoints".GetLocalized();
                            break;
                        }
                    }

                }
                return lcOcData;

            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
                pmRowCaptions = null;
                return null;
            }
        }
        #endregion Pie
        /// <summary>
        /// Removes columns at either end of a column data set when every row value in them is NaN,
        /// keeping the caption list in step; both lists are changed in place. Equals is used
        /// because NaN == NaN is false, while double.NaN.Equals(double.NaN) is true. A null slot
        /// does not equal NaN, so a column holding nulls counts as filled and is kept.
        /// </summary>
        private void RemoveNanCols(ref ObservableCollection<ColumnDataModel> lcOcData, ref List<string> pmColCaptions, bool removeLeadingNanCols, bool removeTrackingNanCols)
        {
            if (removeTrackingNanCols)
            {
                //tracking NaN cols
                for (var i = lcOcData.Count - 1; i >= 0; i--) // remove the "empty" lastColumn(s)
                {
                    // Trailing pass: walks back from the last column and stops at the first column
                    // that holds a value.
                    var remove = true;
                    foreach (var lcRowValue in lcOcData[i].RowValues)
                    {
                        if (!(lcRowValue.Equals(double.NaN)))
                        {
                            remove = false;
                            break;
                        }
                    }

                    if (remove)
                    {
                        if (lcOcData.Count > 0)
                        {
                            // Removal is always at the current last index. This equals i, because
                            // each removal shortens the list by one as i steps down. The caption
                            // is removed only when the caption list is long enough.
                            var index = lcOcData.Count - 1;
                            lcOcData.RemoveAt(index);
                            if (pmColCaptions.Count > index)
                            {
                                Logger.Log("GenerateStandardDataWithComparison remove null col (last) : " + pmColCaptions[index]);
                                pmColCaptions.RemoveAt(index);
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            if (removeLeadingNanCols)
            {
                //leading Nan cols
                List<int> remList = new List<int>();
                // Leading pass: collects indices from the front up to the first column that holds
                // a value; when all columns are NaN, every index is collected.
                for (var i = 0; i < lcOcData.Count; i++)
                {
                    var remove = true;
                    foreach (var lcRowValue in lcOcData[i].RowValues)
                    {
                        if (!(lcRowValue.Equals(double.NaN)))
                        {
                            remove = false;
                            break;
                        }
                    }

                    if (remove)
                    {
                        remList.Add(i);
                    }
                    else
                    {
                        break;
                    }
                }

                // Removing from the highest collected index down keeps the lower indices valid;
                // with columns 0 and 1 empty, 1 is removed before 0. The caption list must be at
                // least as long as the data here, because it is indexed without a check.
                for (var i = remList.Count - 1; i >= 0; i--) // remove the "empty" leadingColumn(s)
                {
                    if (lcOcData.Count > 0)
                    {
                        Logger.Log("GenerateStandardDataWithComparison remove null col (first) : " + pmColCaptions[i]);
                        lcOcData.RemoveAt(i);
                        pmColCaptions.RemoveAt(i);
                    }
                }


            }

        }

        /// <summary>
        /// The side-by-side layout applies only when stacking is SIDE_BY_SIDE and the chart is a
        /// BAR or ABC_TORNADO chart; every other chart type returns false, whatever the stacking
        /// setting.
        /// </summary>
        private bool isSideBySide(AllPowerResult pmAllPowerResult)
        {
            if (pmAllPowerResult.GraphDef.StackedChartType == PresGraphDef.EStackedChartType.SIDE_BY_SIDE)
            {
                if (pmAllPowerResult.GraphDef.ChartType == EChartType.BAR || pmAllPowerResult.GraphDef.ChartType == EChartType.ABC_TORNADO) // only with "3D-Bar"
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether a dataset row is drawn as a line. With UseUltimateRows, the row's own
        /// GraphGallery decides when it is defined and differs from the chart type; otherwise the
        /// chart type decides. Without UseUltimateRows, a row chosen for the secondary y axis
        /// counts as a line whatever the chart type.
        /// </summary>
        private bool rowIsLineType(AllPowerResult pmAllPowerResult, int pmRowIndex)
        {
            var lcRow = pmAllPowerResult.StarDataset.Rows[pmRowIndex];
            if (pmAllPowerResult.TempDataSource.UseUltimateRows)
            {
                if (lcRow.GraphGallery != EChartType.UNDEFINED && lcRow.GraphGallery != pmAllPowerResult.GraphDef.ChartType)
                {
                    return IsLineType(lcRow.GraphGallery);
                }

                return IsLineType(pmAllPowerResult.GraphDef.ChartType);
            }

            // The row is identified by its ElementID, or by the first MemIdTupel entry when
            // ElementID is null, and this id is compared with SecondaryYaxisRowID.
            var lcRowId = lcRow.ElementID == null ? lcRow.MemIdTupel[0] : lcRow.ElementID;

            if (pmAllPowerResult.GraphDef?.SecondaryYaxis ?? false)
            {
                if (pmAllPowerResult.GraphDef?.SecondaryYaxisRowID == lcRowId)
                {
                    return true;
                }
            }

            return IsLineType(pmAllPowerResult.GraphDef.ChartType);
        }


        /// <summary>
        /// Sets the leading zero cells of line rows to NaN, so these rows start at their first real
        /// value, and returns whether any cell was changed. Hidden and null columns are neither
        /// checked nor changed. Example: a line row with visible values 0, 0, 5, 3 gets NaN in
        /// columns 0 and 1 for every comparison, while bar rows and rows whose column 0 already
        /// holds a value stay as they are.
        /// </summary>
        private bool ManageLeadingNullValuesInLines(AllPowerResult pmAllPowerResult, double[,,] pmCellArray)
        {
            var retVal = false;
            // minCols[row] ends up as the first visible column that holds a value in any
            // comparison, or -1 when the row has no such column or is not a line row.
            int[] minCols = new int[pmAllPowerResult.StarDataset.Rows.Length];
            for (var row = 0; row < pmAllPowerResult.StarDataset.Rows.Length; row++)
            {
                minCols[row] = -1;
            }
            for (var row = 0; row < pmAllPowerResult.StarDataset.Rows.Length; row++)
            {
                if (rowIsLineType(pmAllPowerResult, row))
                {
                    // The scan runs from the last column down and overwrites minCols on every hit,
                    // so the lowest index wins.
                    for (var i = pmAllPowerResult.StarDataset.Cols.Length - 1; i >= 0; i--)
                    {
                        var lcCol = pmAllPowerResult.StarDataset.Cols[i];
                        if (lcCol != null && !lcCol.Hidden)
                        {
                            for (var j = 0; j < pmAllPowerResult.StarDataset.NumberComparisons; j++)
                            {
                                // Values whose magnitude is below ZeroTolerance count as zero, so
                                // tiny rounding residues before the first real value are also set
                                // to NaN.
                                if (Math.Abs(pmCellArray[i, row, j]) >= ZeroTolerance)
                                {
                                    minCols[row] = i;
                                }
                            }
                        }
                    }
                }
            }

            var hasLeadingNanCols = false;
            for (var i = 0; i < pmAllPowerResult.StarDataset.Rows.Length; i++)
            {
                // Only values above 0 matter: a row whose first value is already in column 0 has
                // nothing to blank, and -1 marks rows that are left alone.
                if (minCols[i] > 0)
                {
                    hasLeadingNanCols = true;
                    break;
                }
            }
            if (hasLeadingNanCols)
            {
                for (var row = 0; row < pmAllPowerResult.StarDataset.Rows.Length; row++)
                {
                    // only for rows which are shown as line type
                    if (minCols[row] > 0)
                    {
                        for (var i = 0; i < minCols[row]; i++)
                        {
                            var lcCol = pmAllPowerResult.StarDataset.Cols[i];
                            if (lcCol != null && !lcCol.Hidden)
                            {
                                for (var j = 0; j < pmAllPowerResult.StarDataset.NumberComparisons; j++)
                                {
                                    // retVal is set inside the comparison loop, so it stays false
                                    // when NumberComparisons is 0.
                                    pmCellArray[i, row, j] = Double.NaN;
                                    retVal = true;
                                }
                            }
                        }
                    }
                }
            }


            return retVal;


        }
        #region Portfolio
        /// <summary>
        /// Builds a list with one collection per dataset row, each holding a single bubble. Dataset
        /// columns 0, 1 and 2 give the bubble's X, Y and Z values from the first comparison.
        /// </summary>
        public List<ObservableCollection<BubbleDataModel>> GeneratePortfolioData(AllPowerResult pmAllPowerResult, double[,,] pmCellArray)
        {
            try
            {
                List<ObservableCollection<BubbleDataModel>> lcOcDataList = new List<ObservableCollection<BubbleDataModel>>();
                var lcRows = pmCellArray.GetLength(1);
                // At least three dataset columns are needed for X, Y and Z; with fewer, the list
                // is returned empty. The values are read from the rtCellArray field.
                if (pmCellArray.GetLength(0) >= 3)
                {
                    for (int lcRow = 0; lcRow < lcRows; lcRow++)
                    {
                        ObservableCollection<BubbleDataModel> lcOcData = new ObservableCollection<BubbleDataModel>();
                        BubbleDataModel lcColumnData = new BubbleDataModel(this);
                        lcColumnData.RowCaption = pmAllPowerResult.StarDataset.Rows[lcRow].Caption;
                        lcColumnData.XValue = this.rtCellArray[0, lcRow, 0];
                        lcColumnData.YValue = this.rtCellArray[1, lcRow, 0];
                        lcColumnData.ZValue = this.rtCellArray[2, lcRow, 0];
                        // The axis captions, taken from the first three column captions, are set
                        // only on the bubble of the first row.
                        if (lcRow == 0)
                        {
                            lcColumnData.XCaption = pmAllPowerResult.StarDataset.Cols[0].Caption;
                            lcColumnData.YCaption = pmAllPowerResult.StarDataset.Cols[1].Caption;
                            lcColumnData.ZCaption = pmAllPowerResult.StarDataset.Cols[2].Caption;
                        }

                        lcOcData.Add(lcColumnData);
                        lcOcDataList.Add(lcOcData);
                    }
                }


                return lcOcDataList;

            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
                return null;
            }
        }
        #endregion Portfolio
        #endregion generateGraphData

        /// <summary>
        /// Sets every legend item back to full opacity. When the legend is not a ChartLegend,
        /// nothing happens. Each item is cast to LegendItem, so any other item type ends in the
        /// logged exception.
        /// </summary>
        private void RestoreLegendItems()
        {
            try
            {
                var lcLegendItems = (this.rtChart.Legend as ChartLegend)?.Items;
                if (lcLegendItems != null && lcLegendItems.Count > 0)
                {
                    foreach (var lcLegendItem in lcLegendItems)
                    {
                        // restore 1
                        ((LegendItem)lcLegendItem).Opacity = 1;
                    }
                }
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }
        }

        #region [Drag and Drop in the ChartView]
        /// <summary>
        /// Any drag over the axis grid panel is offered as a move.
        /// </summary>
        private void AxisGridPanel_DragOver(object pmSender, DragEventArgs pmE)
        {
            pmE.Effects = DragDropEffects.Move;
            var lcSourceOfDrop = (pmE.OriginalSource as FrameworkElement)?.DataContext as ChartAxisLabel;
        }

        private void AxisGridPanel_DragLeave(object pmSender, DragEventArgs pmE)
        {
            // Leaving the panel resets the effect, so no drop is offered outside it.
            pmE.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// When a drag enters, the grid's current background is saved in defaultColorOfLegend; when
        /// the sender is not a Grid, the field keeps its previous value.
        /// </summary>
        private void AxisGridPanel_OnDragEnter(object sender, DragEventArgs e)
        {
            var lcGrid = sender as Grid;
            if (lcGrid != null)
            {
                defaultColorOfLegend = lcGrid.Background;
            }
        }


        #endregion [Drag and Drop in the ChartView]
    }


}
