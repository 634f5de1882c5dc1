/*
 * Converts the shown document into a graph or table copy, wraps server requests, drives the busy
 * indicator and progress ring, and gives access to the star objects of the single and multi
 * document panels. ChangeResultToAsync saves a clone of the current theme item under a caption
 * that is not yet taken and reloads the theme tree. It copies the source item's children onto the
 * clone through a drag-and-drop server action, opens the clone, and carries title, footnote, key,
 * comment and appearance settings over between the table and graph definitions. InitAsync,
 * ReloadDocumentAsync and RefreshDocumentAsync each run their load through StartSelectedTask,
 * which cancels the shared CancellationTokenSource before creating a new one, so a newer load
 * takes over from an older one. The server wrappers log exceptions and return null instead of
 * throwing.
 */
#nullable disable
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.Presentation;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Result;
using SolriNia.WPF.Table;
using SolriNia.WPF.Theme;
using SolriNia.WPF.UltimatePreview;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Server;
using CalvoVia.Themes;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;

namespace SolriNia.WPF.Document;

/// <summary>
/// Interaction logic for DocumentViewControl.xaml
/// </summary>
public partial class DocumentViewControl : UserControl, IDocumentViewControl
{
  #region startup and dispose

  /// <summary>
  /// Acts only when CtlResult holds a ResultViewControl that has a result; with other content it
  /// does nothing, and with no result it logs an error. Only the Graphic and Table target types
  /// reach a conversion branch, and every exception is logged and swallowed, so callers cannot tell
  /// success from failure.
  /// </summary>
  public async Task ChangeResultToAsync(ELanravanThemeItemType pmLanravanThemeItemType)
  {
    try
    {
      if (CtlResult.Content is ResultViewControl lcResultViewControl)
      {
        if (lcResultViewControl.ActualAllPowerResult != null)
        {
          // Works on a protobuf clone, so the caption and type changes below leave the item that
          // is currently shown untouched.
          LanravanThemeItem cloneThemeItem = ProtobufHelper.Clone<LanravanThemeItem>(LanravanThemeItem);
          cloneThemeItem.Type = pmLanravanThemeItemType;

          List<LanravanThemeItem> lcTis;
          // The theme's public flag decides whether the public or the private document list is
          // fetched for the caption collision check.
          if (LanravanTheme.IsPublic)
          {
            lcTis = await rtWcfConnector.StarHelper.GetPublicDocs(pmLanravanThemeItemType).ConfigureAwait(true);
          }
          else
          {
            lcTis = await rtWcfConnector.StarHelper.GetPrivateDocs(pmLanravanThemeItemType).ConfigureAwait(true);
          }

          // The new caption is the source caption plus "_as" and a suffix that EnumUtils.FirstName
          // derives from the target type.
          string orgCaption = cloneThemeItem.Caption + $"_as{CalvoVia.Functions.EnumUtils.FirstName(pmLanravanThemeItemType)}";

          string tryCaption = orgCaption;
          int i = 1;
          // Numbers are appended to orgCaption and do not accumulate. If orgCaption and
          // orgCaption1 both exist, the loop tries orgCaption1 and then orgCaption2, and
          // orgCaption2 is used.
          while (CaptionExist(tryCaption, lcTis))
          {
            string suffix = i++.ToString();
            tryCaption = orgCaption + suffix;
          }

          cloneThemeItem.Caption = tryCaption;
          // A null or empty string means the save succeeded; any other value is error text shown
          // in the dialog further down. IsBusy is cleared afterwards whatever the outcome.
          string lcResult = await SaveDocAsAsync(cloneThemeItem, LanravanTheme, null, null, false, -1);
          IsBusy = false;
          if (string.IsNullOrEmpty(lcResult))
          {
            // The tree reload, child copy and settings transfer run only when OnlyObjectsIn is
            // null or false; otherwise the saved copy is left as saved.
            if (rtThemesCompositeControl.ThemesPanel.OnlyObjectsIn is null or false)
            {
              // Reloads first so that the theme fetched next by caption already contains the new
              // item.
              await rtThemesCompositeControl.ThemesPanel.ReloadAndReselectThemes();
              LanravanTheme lcTheme = rtThemesCompositeControl.GetTheme(this.LanravanTheme.Caption);
              // Both items are found by caption, and Find returns the first match, or null when
              // there is none.
              LanravanThemeItem clonedItem = lcTheme.ThemeItems.Find(ti => ti.Caption == cloneThemeItem.Caption);
              LanravanThemeItem sourceItem = lcTheme.ThemeItems.Find(ti => ti.Caption == this.LanravanThemeItem.Caption);
              // A null Children list yields false, so children are copied only when the source
              // actually has some.
              bool lcCopyChildren = sourceItem.Children?.Count > 0;
              // Builds a drag-and-drop action from the source onto the clone, sends it, reloads
              // the tree again to show the result, and then shows the clone by its ResourceID,
              // which makes it the selected document read below.
              ServerAction lcServerAction = BelveRio.Helpers.ServerActionHelper.CreateDragAndDropThemeTreeItemsServerAction(clonedItem, sourceItem, lcCopyChildren, false);
              await rtThemesCompositeControl.GetAllPowerResultByServerActionAsync(lcServerAction);
              await rtThemesCompositeControl.ThemesPanel.ReloadAndReselectThemes();
              await this.rtThemesCompositeControl.ThemesPanel.ReloadAndShow(this.LanravanTheme.Caption, clonedItem.ResourceID);
              if (rtThemesCompositeControl.ThemesPanel.GetSelectedDocumentControl() is DocumentViewControl lcDocumentViewControl)
              {
                // This is the view of the newly shown copy; lcResultViewControl still refers to
                // the original document, whose result supplies the settings.
                ResultViewControl lcResultViewControlNeu = lcDocumentViewControl.CtlResult.Content as ResultViewControl;
                switch (pmLanravanThemeItemType)
                {
                  case ELanravanThemeItemType.Graphic:
                    {
                      if (lcResultViewControlNeu.ContentViewControl is GraphicViewControl lcGvc)
                      {
                        AllPowerResult lcAllPowerResultOld = lcResultViewControl.ActualAllPowerResult;
                        StarAnalysisOptions lcStarAnalysisOptions = new StarAnalysisOptions();
                        // Settings are transferred only when the old result has analysis options;
                        // otherwise the copy keeps its defaults and only a debug line is written.
                        if (lcResultViewControl.ActualAllPowerResult?.TempDataSource?.AnalysisOptions != null)
                        {
                          // Assigns a clone of the analysis options, so the two documents do not
                          // share one options object.
                          lcStarAnalysisOptions = ProtobufHelper.Clone<StarAnalysisOptions>(lcAllPowerResultOld.TempDataSource.AnalysisOptions);
                          lcGvc.ActualAllPowerResult.TempDataSource.AnalysisOptions = lcStarAnalysisOptions;
                          lcGvc.ActualAllPowerResult.GraphDef.ShowTitle = lcAllPowerResultOld.TableDef.ShowTitle;
                          lcGvc.ActualAllPowerResult.GraphDef.Title1 = lcAllPowerResultOld.TableDef.Title1;
                          lcGvc.ActualAllPowerResult.GraphDef.Title1Appearance = lcAllPowerResultOld.TableDef.Title1Appearance;
                          lcGvc.ActualAllPowerResult.GraphDef.MainTitleTextHAlign = lcAllPowerResultOld.TableDef.MainTitleTextHAlign;
                          lcGvc.ActualAllPowerResult.GraphDef.ShowFootNote = lcAllPowerResultOld.TableDef.ShowFootNote;
                          lcGvc.ActualAllPowerResult.GraphDef.ShowOptionsText = lcAllPowerResultOld.TableDef.ShowOptionsText;
                          lcGvc.ActualAllPowerResult.GraphDef.ShowUnitTitle = lcAllPowerResultOld.TableDef.ShowUnitTitle;
                          lcGvc.ActualAllPowerResult.GraphDef.FootNote = lcAllPowerResultOld.TableDef.FootNote;
                          lcGvc.ActualAllPowerResult.GraphDef.FootNoteAppearance = lcAllPowerResultOld.TableDef.FootNoteAppearance;
                          lcGvc.ActualAllPowerResult.GraphDef.FootNoteTextHAlign = lcAllPowerResultOld.TableDef.FootNoteTextHAlign;
                          // The table's PagerRows sets both MaxRows and MaxLines of the graph, and
                          // the table back color sets both InsideColor and BackGroundColor.
                          lcGvc.ActualAllPowerResult.GraphDef.MaxRows = lcAllPowerResultOld.TableDef.PagerRows;
                          lcGvc.ActualAllPowerResult.GraphDef.AbcdDef = lcAllPowerResultOld.TableDef.AbcdDef;
                          lcGvc.ActualAllPowerResult.GraphDef.ColKeyNr = lcAllPowerResultOld.TableDef.ColKeyNr;
                          lcGvc.ActualAllPowerResult.GraphDef.ColAliasNr = lcAllPowerResultOld.TableDef.ColAliasNr;
                          lcGvc.ActualAllPowerResult.GraphDef.RowKeyNr = lcAllPowerResultOld.TableDef.RowKeyNr;
                          lcGvc.ActualAllPowerResult.GraphDef.RowAliasNr = lcAllPowerResultOld.TableDef.RowAliasNr;
                          lcGvc.ActualAllPowerResult.GraphDef.AllowDrillDown = lcAllPowerResultOld.TableDef.AllowDrillDown;
                          lcGvc.ActualAllPowerResult.GraphDef.AllowComments = lcAllPowerResultOld.TableDef.AllowComments;
                          lcGvc.ActualAllPowerResult.GraphDef.CommentCubeId = lcAllPowerResultOld.TableDef.CommentCubeId;
                          lcGvc.ActualAllPowerResult.GraphDef.CommentIndicatorAppearance = lcAllPowerResultOld.TableDef.CommentAppearance;
                          lcGvc.ActualAllPowerResult.GraphDef.InsideColor = lcAllPowerResultOld.TableDef.Appearance.BackColor;
                          lcGvc.ActualAllPowerResult.GraphDef.BackGroundColor = lcAllPowerResultOld.TableDef.Appearance.BackColor;
                          lcGvc.ActualAllPowerResult.GraphDef.MaxLines = lcAllPowerResultOld.TableDef.PagerRows;

                          // The changed definition is first applied through QueryHelper and only
                          // then reported to the control, which updates its view.
                          await QueryHelper.SetGraphDefChanged(lcGvc, lcGvc.ActualAllPowerResult, lcGvc.ActualAllPowerResult.GraphDef);
                          await lcGvc.GraphDefChanged(lcGvc.ActualAllPowerResult.GraphDef);

                        }
                        else
                        {
                          Logger.LogDebug("ChangeResultToAsync table -> graph TempDataSource?.AnalysisOptions == null");
                        }
                        break;
                      }
                      else
                      {
                        // Reached when the selected copy does not show a GraphicViewControl.
                        string lcMessage = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("DocumentNotConverted") + ": " + lcResult;
                        await DialogService.ShowInfoDialogAsync(lcMessage, GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.starlight+:  " + GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error"), 500, 300);
                      }

                      break;
                    }
                  case ELanravanThemeItemType.Table:
                    {
                      // Mirrors the graph branch with source and target swapped and adds font and
                      // header settings.
                      if (lcResultViewControlNeu.ContentViewControl is TableViewControl
                            lcTvc)
                      {
                        AllPowerResult lcAllPowerResultOld = lcResultViewControl.ActualAllPowerResult;
                        StarAnalysisOptions lcStarAnalysisOptions = new StarAnalysisOptions();
                        if (lcResultViewControl.ActualAllPowerResult?.TempDataSource?.AnalysisOptions != null)
                        {
                          lcStarAnalysisOptions = ProtobufHelper.Clone<StarAnalysisOptions>(lcAllPowerResultOld.TempDataSource.AnalysisOptions);
                          lcTvc.ActualAllPowerResult.TempDataSource.AnalysisOptions = lcStarAnalysisOptions;
                          lcTvc.ActualAllPowerResult.TableDef.ShowTitle = lcAllPowerResultOld.GraphDef.ShowTitle;
                          lcTvc.ActualAllPowerResult.TableDef.Title1 = lcAllPowerResultOld.GraphDef.Title1;
                          lcTvc.ActualAllPowerResult.TableDef.Title1Appearance = lcAllPowerResultOld.GraphDef.Title1Appearance;
                          lcTvc.ActualAllPowerResult.TableDef.MainTitleTextHAlign = lcAllPowerResultOld.GraphDef.MainTitleTextHAlign;
                          lcTvc.ActualAllPowerResult.TableDef.ShowFootNote = lcAllPowerResultOld.GraphDef.ShowFootNote;
                          lcTvc.ActualAllPowerResult.TableDef.ShowOptionsText = lcAllPowerResultOld.GraphDef.ShowOptionsText;
                          lcTvc.ActualAllPowerResult.TableDef.ShowUnitTitle = lcAllPowerResultOld.GraphDef.ShowUnitTitle;
                          lcTvc.ActualAllPowerResult.TableDef.FootNote = lcAllPowerResultOld.GraphDef.FootNote;
                          lcTvc.ActualAllPowerResult.TableDef.FootNoteAppearance = lcAllPowerResultOld.GraphDef.FootNoteAppearance;
                          lcTvc.ActualAllPowerResult.TableDef.FootNoteTextHAlign = lcAllPowerResultOld.GraphDef.FootNoteTextHAlign;
                          // PagerRows is first taken from MaxRows and may be overwritten a few
                          // lines below.
                          lcTvc.ActualAllPowerResult.TableDef.PagerRows = lcAllPowerResultOld.GraphDef.MaxRows;
                          lcTvc.ActualAllPowerResult.TableDef.AbcdDef = lcAllPowerResultOld.GraphDef.AbcdDef;
                          lcTvc.ActualAllPowerResult.TableDef.ColKeyNr = lcAllPowerResultOld.GraphDef.ColKeyNr;
                          lcTvc.ActualAllPowerResult.TableDef.ColAliasNr = lcAllPowerResultOld.GraphDef.ColAliasNr;
                          lcTvc.ActualAllPowerResult.TableDef.RowKeyNr = lcAllPowerResultOld.GraphDef.RowKeyNr;
                          lcTvc.ActualAllPowerResult.TableDef.RowAliasNr = lcAllPowerResultOld.GraphDef.RowAliasNr;
                          lcTvc.ActualAllPowerResult.TableDef.AllowDrillDown = lcAllPowerResultOld.GraphDef.AllowDrillDown;
                          lcTvc.ActualAllPowerResult.TableDef.AllowComments = lcAllPowerResultOld.GraphDef.AllowComments;
                          lcTvc.ActualAllPowerResult.TableDef.CommentCubeId = lcAllPowerResultOld.GraphDef.CommentCubeId;
                          lcTvc.ActualAllPowerResult.TableDef.CommentAppearance = lcAllPowerResultOld.GraphDef.CommentIndicatorAppearance;
                          lcTvc.ActualAllPowerResult.TableDef.Appearance.BackColor = lcAllPowerResultOld.GraphDef.InsideColor;
                          // MaxLines replaces PagerRows only when it differs from 25. For example,
                          // MaxRows 10 with MaxLines 25 gives PagerRows 10, while MaxLines 40
                          // gives PagerRows 40.
                          if (lcAllPowerResultOld.GraphDef.MaxLines != 25)
                          {
                            lcTvc.ActualAllPowerResult.TableDef.PagerRows = lcAllPowerResultOld.GraphDef.MaxLines;
                          };
                          // The table's data font comes from the graph's data label font, and its
                          // header font and color come from the X axis appearance.
                          lcTvc.ActualAllPowerResult.TableDef.Appearance.FontData = lcAllPowerResultOld.GraphDef.DataLabelAppearance.FontData;
                          lcTvc.ActualAllPowerResult.TableDef.HeaderAppearance.FontData = lcAllPowerResultOld.GraphDef.XAxisAppearance.FontData; ;
                          lcTvc.ActualAllPowerResult.TableDef.HeaderAppearance.ForeColor = lcAllPowerResultOld.GraphDef.XAxisAppearance.ForeColor;

                          await QueryHelper.SetTableDefChanged(lcTvc, lcTvc.ActualAllPowerResult, lcTvc.ActualAllPowerResult.TableDef, false);
                          await lcTvc.TableDefChanged(lcTvc.ActualAllPowerResult.TableDef);

                        }
                        else
                        {
                          Logger.LogDebug("ChangeResultToAsync graph -> table TempDataSource?.AnalysisOptions == null");
                        }
                        break;

                      }
                      else
                      {
                        string lcMessage = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("DocumentNotConverted") + ": " + lcResult;
                        await DialogService.ShowInfoDialogAsync(lcMessage, GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.starlight+:  " + GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error"), 500, 300);
                      }

                      break;
                    }
                }
              }
            }
          }
          else
          {
            // Save failed: the message combines the localized text with the error string returned
            // by SaveDocAsAsync.
            string lcMessage = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("DocumentNotSaved") + ": " + lcResult;
            await DialogService.ShowInfoDialogAsync(lcMessage, GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.starlight+:  " + GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Error"), 500, 300);
          }
        }
        else
        {
          Logger.LogError("DocumentViewControl.ChangeResultToAsync AllPowerResult = null");
        }
      }
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }
  }

  #endregion startup and dispose

  public double GetActualThemePanelWidth()
  {
    // Returns -1 when no MDI controller has been set.
    return rtAdhocPageMdiController?.GetActualThemePanelWidth() ?? -1;
  }


  /// <summary>
  /// No-op: nothing is released here.
  /// </summary>
  public void CloseDocument()
  {
  }

  /// <summary>
  /// Discarding is a full reload from the server, using ReloadDocumentAsync's busy flag and token
  /// handling.
  /// </summary>
  public async Task DiscardChangesAsync()
  {
    await ReloadDocumentAsync();
  }

  public void SetBusyIndicator(string messageIn)
  {
    // The UI changes run through _dispatcher.Run. The indicator shows messageIn and the ring spins
    // until ClearBusyIndicator resets both.
    _dispatcher.Run(() =>
    {
      DocumentBusyIndicator.IsBusy = true;
      DocumentBusyIndicator.Content = messageIn;
      DataFetchProgressRing.IsIndeterminate = true;
    });
  }

  public void ClearBusyIndicator()
  {
    _dispatcher.Run(() =>
    {
      DocumentBusyIndicator.IsBusy = false;
      DocumentBusyIndicator.Content = "";
      DataFetchProgressRing.IsIndeterminate = false;
    });
  }

  public async Task<CalvoVia.Project.ServerData> ExecuteServerActionWithServerDataAsync(ServerAction pmServeraction)
  {
    CalvoVia.Project.ServerData lcRetVal = null;
    try
    {
      // The connector's server-data request takes no token, so this request is not cancelled.
      lcRetVal = await WcfConnector.GetServerDataByServerActionAsync(pmServeraction);
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }

    return lcRetVal;
  }


  /// <summary>
  /// The token and instance id are passed to the connector unchanged. Any exception, including
  /// cancellation, is logged and turned into a null result.
  /// </summary>
  public async Task<AllPowerResult> ExecuteServerActionAsync(ServerAction pmServeraction, CancellationToken token = default, string pmAllPowerResultInstanceId = "")
  {
    AllPowerResult lcRetVal = null;
    try
    {
      lcRetVal = await WcfConnector.GetAllPowerResultByServerActionAsync(pmServeraction, token, pmAllPowerResultInstanceId);
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }

    return lcRetVal;
  }

  /// <summary>
  /// Returns null, not an empty list, when the request throws.
  /// </summary>
  public async Task<List<AllPowerResult>> ExecuteServerActionMultiAsync(ServerAction pmServeraction, CancellationToken token = default)
  {
    List<AllPowerResult> lcRetVal = null;
    try
    {
      lcRetVal = await WcfConnector.GetAllPowerResultByServerActionListAsync(pmServeraction, token);
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }

    return lcRetVal;
  }

  public void FullScreen(bool pmOn)
  {
    // Uses rtAdhocPageMdiController, which InitAsync sets, so the call expects initialization to
    // have happened first.
    Logger.LogDebug( $"DocumentViewControl FullScreen = {pmOn}");
    rtAdhocPageMdiController.FullScreen(pmOn);
  }

  /// <summary>
  /// The progress ring is started before the request and stopped in finally, so it stops on
  /// success, on failure and on a null item. A null item returns null without any server call.
  /// </summary>
  public async Task<AllPowerResult> GetAllPowerAsync(LanravanThemeItem pmLanravanThemeItem)
  {
    AllPowerResult lcAllPowerResult = null;
    try
    {
      _dispatcher.Run(() =>
      {
        DataFetchProgressRing.IsIndeterminate = true;
      });
      if (pmLanravanThemeItem != null)
      {
        lcAllPowerResult = await WcfConnector.GetAllPowerAsync(pmLanravanThemeItem, false, false);
      }

      return lcAllPowerResult;
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
      return null;
    }
    finally
    {
      _dispatcher.Run(() =>
      {
        DataFetchProgressRing.IsIndeterminate = false;
      });
    }
  }

  /// <summary>
  /// Only stores the references. No reload happens, and the toolbar and UltimatePreviewHelper are
  /// not updated.
  /// </summary>
  public void SetThemesAndThemeItem(LanravanTheme pmLanravanTheme, LanravanThemeItem pmLanravanThemeItem)
  {
    rtLanravanTheme = pmLanravanTheme;
    rtLanravanThemeItem = pmLanravanThemeItem;
  }


  /// <summary>
  /// Sets up the toolbar, stores all collaborators in fields and runs the item-based load through
  /// StartSelectedTask. Returns an empty string on success, otherwise a message.
  /// UltimatePreviewHelper is updated only after the load has completed.
  /// </summary>
  public async Task<string> InitAsync(ThemesCompositeControl pmThemesCompositeControl, LanravanTheme pmLanravanTheme, LanravanThemeItem pmLanravanThemeItem, WcfConnector pmWcfConnector, AdhocPageMdiController pmAdhocPageMdiController, bool pmReadOnly)
  {
    // pmLanravanThemeItem must not be null. It is dereferenced here, before the try block.
    Logger.LogDebug($"START DocumentViewControl InitAsync (6) themeItem='{pmLanravanThemeItem.Caption}'");
    CtlToolBar.ThemesCompositeControl = pmThemesCompositeControl;
    CtlToolBar.LanravanTheme = pmLanravanTheme;
    CtlToolBar.LanravanThemeItemType = pmLanravanThemeItem.Type;
    CtlToolBar.ReadOnly = pmReadOnly;
    CtlToolBar.UnsavedChanges = false;
    try
    {
      rtThemesCompositeControl = pmThemesCompositeControl;
      rtLanravanTheme = pmLanravanTheme;
      rtLanravanThemeItem = pmLanravanThemeItem;
      rtWcfConnector = pmWcfConnector;
      rtAdhocPageMdiController = pmAdhocPageMdiController;
      // The lambda reads Token when it is invoked, which is after StartSelectedTask has created
      // the new token source.
      await StartSelectedTask(async () => await InitAsync(pmThemesCompositeControl, rtLanravanThemeItem, pmReadOnly, Token), () => DoAbort().ConfigureAwait(true));
      UltimatePreviewHelper.LanravanTheme = pmLanravanTheme;
      UltimatePreviewHelper.LanravanThemeItem = pmLanravanThemeItem;
      return string.Empty;
    }
    catch (OperationCanceledException)
    {
      // StartSelectedTask already swallows cancellations from the load, so this handler only sees
      // cancellations raised outside doFunc.
      return "Operation cancelled";
    }
    catch (ThreadAbortException)
    {
      return "Operation aborted";
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
      return ex.Message;
    }
  }

  public bool IsToggleButtonChecked()
  {
    // An indeterminate (null) toggle state counts as unchecked.
    return ToolBar.ToolboxToogleButton.IsChecked ?? false;
  }

  public void SetContextMenu(object contextMenu)
  {
    // Any argument that is not a ContextMenu, including null, clears the control's context menu.
    ContextMenu = contextMenu as ContextMenu;
  }

  public async Task ReloadDataAsync()
  {
    Logger.Log("START ReloadDataAsync");
    ResultViewControl lcResultViewControl = CtlResult.Content as ResultViewControl;
    if (lcResultViewControl != null)
    {
      // Requests a recalculation of all values and conditional colors for the result currently
      // shown, and applies it through UpdateAsync.
      ServerAction lcServeraction = SolriNia.WPF.Helpers.ServerActionHelper.CreateRecalcServerAction(
        lcResultViewControl.ActualAllPowerResult,
        CalvoVia.AllPower.RecalcStarAllPower.ERecalcStarAllPower.AllValuesAndCondColor);
      Logger.LogDebug("-> await UpdateAsync");
      await UpdateAsync(lcServeraction);
      Logger.LogDebug("<- UpdateAsync");
    }
    else
    {
      // With other content nothing is recalculated; only a warning is logged.
      Logger.LogWarning("ReloadDataAsync called with Content NOT ResultViewControl");
    }
    Logger.Log("END ReloadDataAsync");
  }

  /// <summary>
  /// Cancels any running load before starting doFunc with a fresh token source. After the call, its
  /// own source is disposed and, while still current, replaced, so Token never refers to a disposed
  /// source. doAbort is not called here.
  /// </summary>
  private async Task StartSelectedTask(Func<Task<object>> doFunc, Func<object> doAbort)
  {
    if (_cts != null)
    {
      // Signals cancellation to the load started by the previous call, whose token came from this
      // source.
      _cts.Cancel();
      while (!_cts.IsCancellationRequested)
      {
        Thread.Sleep(200);
      }
    }

    _stopLoop = false;
    _cts = new CancellationTokenSource();
    // Keeps this call's own source, so finally disposes exactly that source even if a later call
    // has replaced _cts in the meantime.
    CancellationTokenSource lcCts = _cts;
    // Starts a worker loop that runs until finally sets _stopLoop to true.
    Task.Factory.StartNew(() =>
    {
      while (true)
      {
        if (_stopLoop) break;
      }

      return true;
    });
    try
    {
      await doFunc();
      return;
    }
    catch (OperationCanceledException)
    {
      // Cancellations are swallowed here, while any other exception from doFunc propagates to the
      // caller.
      Console.WriteLine($"\nOperationCanceledException thrown\n");
      return;
    }
    finally
    {
      _stopLoop = true;
      lcCts.Dispose();
      if (_cts == lcCts)
      {
        _cts = new CancellationTokenSource();
      }
    }
  }

  /// <summary>
  /// Keeps IsBusy true for the whole reload and clears it in finally. Cancellations and aborts are
  /// ignored silently; other errors are logged.
  /// </summary>
  public async Task ReloadDocumentAsync()
  {
    try
    {
      IsBusy = true;
      await StartSelectedTask(async () =>
      {
        // Reloads from the stored theme item when there is one; otherwise the document is rebuilt
        // from SelectedAllPowerResult and the current result type.
        if (rtLanravanThemeItem != null)
        {
          return await InitAsync(rtThemesCompositeControl, rtLanravanThemeItem, CtlToolBar.ReadOnly, Token);
        }


        return await InitAsync(SelectedAllPowerResult, ResultView.CurrentLanravanThemeItemType, rtThemesCompositeControl, rtLanravanTheme, rtLanravanThemeItem, Token);
      }, null);
    }
    catch (OperationCanceledException)
    {
    }
    catch (ThreadAbortException)
    {
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }
    finally
    {
      IsBusy = false;
    }
  }

  /// <summary>
  /// Re-runs RefreshAllPowerControls with keyCode, '%' by default, through the shared token
  /// handling. Unlike a reload, it does not set IsBusy.
  /// </summary>
  public async Task RefreshDocumentAsync(char keyCode = '%')
  {
    try
    {
      await StartSelectedTask(async () =>
      {
        await RefreshAllPowerControls(keyCode);
        return null;
      }, null);
    }
    catch (OperationCanceledException)
    {
    }
    catch (ThreadAbortException)
    {
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }
  }

  public void SetLanravanThemeItem(LanravanThemeItem theme)
  {
    // Only replaces the stored item; the next ReloadDocumentAsync uses it.
    rtLanravanThemeItem = theme;
  }

  public bool IsSaveDocumentPossible()
  {
    // Saving counts as possible exactly when the toolbar's save button is enabled.
    return CtlToolBar.BtnSave.IsEnabled;
  }

  public void DisposeToken()
  {
    // Disposes without cancelling first, then installs a fresh source for later loads.
    _cts.Dispose();
    _cts = new CancellationTokenSource();
  }

  public async Task UpdateSlicerButtonsAsync(AllPowerResult pmAllPowerResult, IResultViewControl pmResultView, IGraphicViewControl pmGraphicViewControl, List<string> pmSyncDimIds)
  {
    try
    {
      // A null result leaves the view unchanged.
      if (pmAllPowerResult != null)
      {
        // SyncDimIds is set on the current result before PreservePresDefs merges its presentation
        // definitions into the new result, which then replaces the result view's content.
        pmGraphicViewControl.ActualAllPowerResult.MultiDocDef.SyncDimIds = pmSyncDimIds;
        pmAllPowerResult = QueryHelper.PreservePresDefs(pmGraphicViewControl.ActualAllPowerResult,
          pmAllPowerResult);
        await pmResultView.UpdateContentControlAsync(pmAllPowerResult, null);
      }
    }
    catch (Exception ex)
    {
      Logger.Log(ex);
    }
  }

  /// <summary>
  /// Returns the multi-document star object; when none is set and returnSingleIfNotMulti is true,
  /// it falls back to the star object of the active single panel.
  /// </summary>
  public IStarObj GetMultiStarObj(bool returnSingleIfNotMulti)
  {
    IStarObj retVal = multiStarObj;
    if (retVal == null && returnSingleIfNotMulti)
    {
      retVal = GetAktStarObj();
    }

    return retVal;
  }

  public IStarObj GetAktStarObj()
  {
    IStarObj retVal = null;
    // Returns null when the list is null or empty, or when no entry is marked IsActual.
    if (SingleDocPanelAndStarObjList != null && SingleDocPanelAndStarObjList.Count > 0)
    {
      SingleDocPanelAndStarObj lcSelectedSingleDocPanelAndStarObj = GetSelectedSingleDocPanelAndStarObj();
      if (lcSelectedSingleDocPanelAndStarObj != null)
      {
        retVal = lcSelectedSingleDocPanelAndStarObj.SingleStarObj;
      }
    }
    return retVal;
  }

  private SingleDocPanelAndStarObj GetSelectedSingleDocPanelAndStarObj()
  {
    SingleDocPanelAndStarObj retVal = null;
    // The first entry marked IsActual wins; any later ones are ignored.
    foreach (SingleDocPanelAndStarObj lcItem in SingleDocPanelAndStarObjList)
    {
      if (lcItem.IsActual)
      {
        retVal = lcItem;
        break;
      }
    }

    return retVal;
  }

  public void SetMultiStarObj(IStarObj multiStarObjIn)
  {
    multiStarObj = multiStarObjIn;
  }

  /// <summary>
  /// No-op: refreshAllIn is ignored.
  /// </summary>
  public void SetToolbarVisibility(bool refreshAllIn)
  {
  }

  /// <summary>
  /// No-op: isActualIn is ignored.
  /// </summary>
  public void SetActualInfos(bool isActualIn)
  {
  }
}
