/*
 * Loads a theme item's result objects into this document view, picks single-result or
 * multi-document display, and sets up the toolbar and result viewer. The private InitAsync
 * overload styles the toolbar, sets the busy flag and calls InitDocAsync. InitDocAsync builds star
 * objects through _objBuilder or fetches results from the server, then hands more than one result
 * to InitMultiDocAsync and a single result to the public InitAsync overload. Both paths set
 * _currentStarObj, which GetStarObjectForDocument and the two setters read. Errors come back as
 * strings, and cancellation returns a fixed message instead of throwing.
 */
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;
using SolriNia.WPF.Result;
using SolriNia.WPF.Theme;
using SolriNia.WPF.UltimatePreview;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.RecalcStarAllPower;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Themes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;

namespace SolriNia.WPF.Document
{
	/// <summary>
	/// Interaction logic for DocumentView.xaml
	/// </summary>
	public partial class DocumentViewControl : UserControl, IDocumentViewControl
	{
		/// <summary>
		/// Returns the error text from loading, where null or empty means success. On success it
		/// also fills the star object's AllPowerData and DataSource, applies preset slicer elements
		/// and records an Opening history entry. The finally block clears IsBusy on every path,
		/// including the early return from the cancel handler.
		/// </summary>
		private async Task<string> InitAsync(ThemesCompositeControl pmThemesCompositeControl, LanravanThemeItem pmLanravanThemeItem, bool pmReadOnly, CancellationToken token = default)
		{
			Logger.LogDebug("START DocumentViewControl InitAsync (4) themeItem='" + pmLanravanThemeItem.Caption + "'");

			this.CtlToolBar.ThemesCompositeControl = pmThemesCompositeControl;

			this.CtlToolBar.LanravanThemeItemType = pmLanravanThemeItem.Type;
			this.CtlToolBar.ReadOnly = pmReadOnly;
			this.CtlToolBar.UnsavedChanges = false;


			// The false call's brush is used for the background and the true call's brush for the
			// foreground. A null brush leaves the toolbar's existing value in place.
			Brush lcBrush = StyleHelper.ApplyAppGuiAppearances(false, "AdhocDocumentStyle");
			if (lcBrush != null)
			{
				this.CtlToolBar.Background = this.CtlToolBar.DocumentToolBarTray.Background = lcBrush;
			}

			Brush lcFontBrush = StyleHelper.ApplyAppGuiAppearances(true, "AdhocDocumentStyle");
			if (lcFontBrush != null)
			{
				this.CtlToolBar.Foreground = lcFontBrush;
			}

			// Both unsaved-change flags are reset, so a freshly loaded document starts without
			// pending table-definition or send-data changes.
			this.UnsavedChangesTableDef = false;

			this.UnsavedChangesSendData = false;


			string lcError;
			try
			{
				// A token that is already cancelled goes straight to the cancel handler, before
				// IsBusy is set or InitDocAsync runs.
				token.ThrowIfCancellationRequested();
				_dispatcher.Run(() =>
				{
					this.IsBusy = true;
					this.CtlToolBar.DocumentViewControl = this;
				});
				// Null is passed for the changed multi-document definition, so the first result
				// keeps the definition it was loaded with.
				lcError = await InitDocAsync(pmLanravanThemeItem, null, token);
				if (string.IsNullOrEmpty(lcError))
				{
					_dispatcher.Run(() =>
					{
						this.CtlToolBar.Visibility = Visibility.Visible;
					});
					_dispatcher.Run(() =>
					{
						this.CtlToolBar.BtnExport.IsEnabled = true;
					});
					this.CtlToolBar.AdhocPageMdiController = this.rtAdhocPageMdiController;
					this.CtlToolBar.AdjustCmbResultDisplay();

					// Comments are refreshed only when the toolbar already holds a comments
					// object. Deserializing the description runs on a thread-pool task under the
					// same token.
					if (this.CtlToolBar.Comments != null)
						this.CtlToolBar.Comments = await Task.Run(() => (DocumentDescription.Deserialize(pmLanravanThemeItem.Description).DocumentComments), token);

					this.CtlToolBar.CheckToolbarVisibility(true);
					this.CtlToolBar.SetHistoryButtonsVisibility();

					var lcStarObj = GetStarObjectForDocument();
					if (lcStarObj?.LanravanObj != null)
					{
						// AllPowerData is fetched only when the star object has none, and the
						// result is stored through ProtobufHelper.Clone.
						if (lcStarObj.LanravanObj.AllPowerData == null)
						{
							var lcAllPowerResult = await GetAllPowerAsync(pmLanravanThemeItem);
							lcStarObj.LanravanObj.AllPowerData = ProtobufHelper.Clone(lcAllPowerResult);
						}
						// DataSource is taken from TempDataSource. Without one, a warning is
						// logged and the existing DataSource stays.
						if (lcStarObj.LanravanObj?.AllPowerData?.TempDataSource != null)
						{
							lcStarObj.LanravanObj.DataSource = ProtobufHelper.Clone(lcStarObj.LanravanObj?.AllPowerData.TempDataSource);
						}
						else Logger.LogWarning("DocumentViewControl.InitAsync 'allPowerResult.TempDataSource = null'");
						if (lcStarObj.LanravanObj?.DataSource != null)
						{
							// The data source's CubeId follows the AllPowerData's CubeID, and
							// becomes null if AllPowerData is missing.
							lcStarObj.LanravanObj.DataSource.CubeId = lcStarObj.LanravanObj?.AllPowerData?.CubeID;
						}
					}
					else Logger.LogWarning("DocumentViewControl.InitAsync 'starObj = null'");


					if (lcStarObj?.LanravanObj?.AllPowerData != null)
					{
						// When the direct cube lookup fails, it retries with the database name and
						// cube ID from the first entry of MultiResults.
						StarCube lcStarCube = rtWcfConnector.StarHelper.GetStarCube(lcStarObj.LanravanObj.AllPowerData);
						if (lcStarCube == null && lcStarObj.MultiResults != null)
						{
							lcStarCube = rtWcfConnector.StarHelper.GetStarCube(lcStarObj.MultiResults[0].StarDataset.DatabaseName, lcStarObj.MultiResults[0].StarDataset.CubeID);
						}
						var lcHasPreSettings = HasPreSettings(lcStarCube);
						// Presets are applied only when the cube exists and has presets,
						// usePreSettingsOnOpening is set, and the AllPowerData does not block
						// element settings.
						if (lcStarCube != null && lcHasPreSettings && usePreSettingsOnOpening && !lcStarObj.LanravanObj.AllPowerData.BlockElementSettings)
						{
							foreach (StarDim lcdim in lcStarCube.Dims)
							{
								DimId lcDimId = lcdim.DimId;
								// Each dimension's preset view-node ID is resolved to an element
								// in that dimension's view and database. Dimensions with no preset
								// or no matching element are skipped. Each ChangeSlicerAsync is
								// awaited, so slicer changes apply one at a time in the cube's
								// dimension order.
								var lcStarElementViewNodeId = GetPreSettingViewnodeId(lcDimId);
								if (!string.IsNullOrEmpty(lcStarElementViewNodeId))
								{
									var lcStarElement = rtWcfConnector.StarHelper.GetStarElement(lcStarElementViewNodeId, lcDimId.ViewId, lcDimId.DatabaseId);
									if (lcStarElement != null)
										await this.ChangeSlicerAsync(lcStarElement, false, lcStarObj.LanravanObj.AllPowerData.ActiveAllPowerControlID, SelectedResultViewControl, false);
								}
							}
						}


					}
					// The Opening history entry is added on every successful load, whether or not
					// a star object was found or presets were applied.
					StarNavigationUtilities.AddHistory(lcStarObj, ERecalcStarAllPower.Opening);
				}
				else
				{
					// On a load error the individual export buttons are made visible, except CSV,
					// which is collapsed. The whole toolbar is then collapsed and export is
					// disabled.
					this.CtlToolBar.BtnExport.Visibility = Visibility.Visible;
					this.CtlToolBar.BtnExportExcel.Visibility = Visibility.Visible;
					this.CtlToolBar.BtnExportXylona.Visibility = Visibility.Visible;
					this.CtlToolBar.BtnImagePng.Visibility = Visibility.Visible;
					this.CtlToolBar.BtnClipboard.Visibility = Visibility.Visible;
					this.CtlToolBar.BtnExportCSV.Visibility = Visibility.Collapsed;
					this.CtlToolBar.BtnExportPdf.Visibility = Visibility.Visible;
					this.CtlToolBar.Visibility = Visibility.Collapsed;
					this.CtlToolBar.BtnExport.IsEnabled = false;
				}
			}
			catch (OperationCanceledException) // If the initialization is cancelled during execution
			{
				// _cts gets a new CancellationTokenSource, so later operations do not start with
				// an already-cancelled source.
				this._cts = new CancellationTokenSource();
				this.CtlToolBar.Visibility = Visibility.Collapsed;
				this.CtlToolBar.BtnExport.IsEnabled = false;
				return "Operation cancelled";
			}
			catch (Exception ex)
			{
				// Any other failure hides the toolbar, logs the exception and returns its message
				// as the error.
				this.CtlToolBar.Visibility = Visibility.Collapsed;
				this.CtlToolBar.BtnExport.IsEnabled = false;
				Logger.Log(ex);
				lcError = ex.Message;
			}
			finally
			{
				GeneralHelper.DoEvents();
				_dispatcher.Run(() =>
				{
					this.IsBusy = false;
				});
			}
			Logger.LogDebug("END DocumentViewControl InitAsync (4)");
			return lcError;
		}
		/// <summary>
		/// Stops the running calculation, then hides the toolbar and disables export on the
		/// dispatcher. It awaits nothing, so it completes synchronously.
		/// </summary>
		private async Task DoAbort()
		{
			AbortCurrentCalculation();
			_dispatcher.Run(() =>
			{
				this.CtlToolBar.Visibility = Visibility.Collapsed;
				this.CtlToolBar.BtnExport.IsEnabled = false;
			}); 
		}

		/// <summary>
		/// Shows one result in this document and marks it ad hoc. The optional theme arguments
		/// overwrite the stored fields only when they are non-null. It returns "" on success, the
		/// exception message on failure, and "Operation cancelled" on cancellation. InitDocAsync
		/// calls it with only the result and type.
		/// </summary>
		public async Task<string> InitAsync(AllPowerResult pmAllPowerResult, ELanravanThemeItemType pmType, ThemesCompositeControl pmThemesCompositeControl = null,
			LanravanTheme pmLanravanTheme = null, LanravanThemeItem pmLanravanThemeItem = null, CancellationToken token = default
			)
		{
			Logger.LogDebug("START DocumentViewControl InitAsync (3)");
			string lcError = "";
			this.IsAdhoc = true;
			try
			{
				token.ThrowIfCancellationRequested();
				if (pmThemesCompositeControl != null)
				{
					this.rtThemesCompositeControl = pmThemesCompositeControl;
				}
				if (pmLanravanThemeItem != null)
				{
					this.rtLanravanThemeItem = pmLanravanThemeItem;
				}
				if (pmLanravanTheme != null)
				{
					this.rtLanravanTheme = pmLanravanTheme;
				}

				if (pmThemesCompositeControl != null)
					this.CtlToolBar.ThemesCompositeControl = pmThemesCompositeControl;


				try
				{
					// Picks the first active-page object whose AllPowerInfos ResourceID is a
					// prefix of the result's ActiveAllPowerControlID. For example, ID "R12_ctl3"
					// matches ResourceID "R12", and it would also match an earlier "R1".
					// Exceptions are swallowed, and a missed match leaves _currentStarObj at its
					// previous value.
					var lcStarObj = _starMainPage.ActPage?.FirstOrDefault(obj => obj.AllPowerInfos != null && pmAllPowerResult.ActiveAllPowerControlID != null && pmAllPowerResult.ActiveAllPowerControlID.StartsWith(obj.AllPowerInfos.ResourceID));
					if (lcStarObj != null)
					{ _currentStarObj = lcStarObj; }
				}
				catch { }

				// Objects are built from the theme item only when no star object is known yet. The
				// built entry for this exact item becomes current, or null if there is none.
				if (pmLanravanThemeItem != null && this._currentStarObj == null)
				{
					await _objBuilder.BuildAllPowerObjectFromThemeItem(pmLanravanThemeItem, this);
					var _list = _objBuilder.SingleDocPanelAndStarObjList;
					_currentStarObj = _list.FirstOrDefault(x => x.LanravanThemeItem == pmLanravanThemeItem)?.SingleStarObj;
				}

				// Unlike the fields above, these static preview properties are assigned even when
				// null, so the two-argument call from InitDocAsync sets both to null.
				UltimatePreviewHelper.LanravanTheme = pmLanravanTheme;
				UltimatePreviewHelper.LanravanThemeItem = pmLanravanThemeItem;
				this.CtlToolBar.LanravanThemeItemType = pmType;

				_dispatcher.Run(() =>
				{
					this.CtlToolBar.DocumentViewControl = this;
				});
				this.CtlToolBar.AdjustCmbResultDisplay();

				// Relational and text-bearing datasets each adjust the toolbar independently, so
				// both adjustments can apply to one result.
				if (pmAllPowerResult.StarDataset?.IsRelational == true)
				{
					this.CtlToolBar.InitForRelationalTable();
				}
				if (pmAllPowerResult.StarDataset?.TextCube == true || pmAllPowerResult.StarDataset?.HasTextColumns == true
					|| pmAllPowerResult.StarDataset?.TextRows?.Count > 0)
				{
					this.CtlToolBar.InitForTableWithText();
				}

				// The viewer is resolved from the container only when CtlResult is empty, and
				// later calls reuse it. If the content is not a ResultViewControl, Init and
				// history are skipped. The size passed in is CtlResult's current actual size,
				// truncated to whole pixels.
				await _dispatcher.RunAsync(async () =>
				{
					if (this.CtlResult.Content == null)
					{
						Logger.LogDebug("DocumentViewControl set CtlResult.Content = lcResultViewControl");
						var lcResultViewControl = StaticInstances.Container.Resolve<IResultViewControl>() as ResultViewControl;

						this.CtlResult.Content = lcResultViewControl;
					}
					var resultViewer = CtlResult.Content as ResultViewControl;

					if (resultViewer != null)
					{
						await resultViewer.Init(pmAllPowerResult, pmType, this.DocumentName, this.WcfConnector.StarHelper, this.QueryHelper, this.rtAdhocPageMdiController, new System.Drawing.Size((int)this.CtlResult.ActualWidth, (int)this.CtlResult.ActualHeight), this.CtlToolBox, this);
						StarNavigationUtilities.AddHistory(_currentStarObj, ERecalcStarAllPower.Opening);
					}
				});
			}
			catch (OperationCanceledException) // If the initialization is cancelled during execution
			{
				return "Operation cancelled";
			}catch(Exception ex)
			{
				Logger.Log(ex);
				lcError = ex.Message;
			}
			Logger.LogDebug("END DocumentViewControl InitAsync (3)");
			return lcError;
		}


		public IStarObj GetStarObjectForDocument()
		{
			// With false, a document without a current object yields the multi-document object
			// rather than its selected member.
			return GetStarObjectForDocument(false);
		}

		/// <summary>
		/// Get the starObject for the document or the selected starObject of a MultiDoc
		/// </summary>
		/// <param name="getSingleObjectinMultiDocIn">
		/// If true then get the selected starObject of a MultiDoc.
		/// If the document is no mutli doc or multi elem then the value of the param is ignored.
		/// </param>
		/// <returns></returns>
		public IStarObj GetStarObjectForDocument(bool getSingleObjectinMultiDocIn)
		{
			// _currentStarObj wins regardless of the flag. Only without it is the multi-document
			// object used, and when the flag is set GetAktStarObj is preferred, falling back to
			// the multi object if that returns null.
			if (_currentStarObj != null)
			{
				return _currentStarObj;
			}
			else
			{
				IStarObj lcMultiStarObj = GetMultiStarObj(false);
				if (lcMultiStarObj != null && getSingleObjectinMultiDocIn)
				{
					return GetAktStarObj() ?? lcMultiStarObj;

				}
				else
				{
					return lcMultiStarObj;
				}
			}
		}

		public void SetCurrentStarObjAnalysisOptions(StarAnalysisOptions pmStarAnalysisOptions)
		{
			// Options are replaced only when the current data source already has options, so a
			// missing object, data source or options leaves everything unchanged.
			if (_currentStarObj?.LanravanObj?.DataSource?.AnalysisOptions != null)
			{
				_currentStarObj.LanravanObj.DataSource.AnalysisOptions = pmStarAnalysisOptions;
			}
		}

		public void SetCurrentStarObjTempDataSoucre(StarDataSource pmStarDataSource)
		{
			// The data source is replaced only when one already exists. Without a current object
			// or data source, the call does nothing.
			if (_currentStarObj?.LanravanObj?.DataSource != null)
			{
				_currentStarObj.LanravanObj.DataSource = pmStarDataSource;
			}
		}


		private async Task<string> InitDocAsync(LanravanThemeItem pmLanravanThemeItem, PresMultiDocDef pmMultiDocDefChanged = null, CancellationToken token = default)
		{
			Logger.LogDebug("START DocumentViewControl InitDocAsync (3) themeItem='" + pmLanravanThemeItem.Caption + "'");
			string lcError = "";
			List<AllPowerResult> lcAllPowerResultList = null;
			try
			{
				// A build failure is logged and swallowed, leaving the result list null, so the
				// server fetch below runs instead.
				await _objBuilder.BuildAllPowerObjectFromThemeItem(pmLanravanThemeItem, this);
				var _list = _objBuilder.SingleDocPanelAndStarObjList;
				if (_list != null && _list.Count > 0)
				{
					lcAllPowerResultList = new List<AllPowerResult>();
					foreach (var doc in _list)
					{
						if (doc.SingleStarObj != null && doc.SingleStarObj.LanravanObj != null)
						{
							lcAllPowerResultList.Add(doc.SingleStarObj.LanravanObj.AllPowerData);
						}
					}
					// The entry built for this exact theme item becomes current. _currentStarObj
					// is set to null when the builder returns nothing, but keeps its old value if
					// building throws.
					_currentStarObj = _list.FirstOrDefault(x => x.LanravanThemeItem == pmLanravanThemeItem)?.SingleStarObj;
				}
				else
				{
					_currentStarObj = null;
				}
				Logger.LogDebug($"DocumentViewControl InitDocAsync (3) _list count ='{_list.Count}'");

			}
			catch (Exception ex)
			{
				Logger.Log(ex);
			}

			try
			{
				token.ThrowIfCancellationRequested();
				// Server results are fetched only when building produced no results.
				if (lcAllPowerResultList == null || lcAllPowerResultList.Count == 0)
				{
					lcAllPowerResultList = await GetAllPowerMultiDocAsync(pmLanravanThemeItem,token);
				}
				if (lcAllPowerResultList != null)
				{
					// More than one result means a multi-document display, which loads only when
					// DocumentName equals the item's caption. A changed definition overrides the
					// first result's definition, and that first result becomes
					// MasterAllPowerResult.
					if (lcAllPowerResultList.Count > 1)
					{
						if (this.DocumentName.Equals(pmLanravanThemeItem.Caption))
						{
							if (pmMultiDocDefChanged != null && lcAllPowerResultList.Count > 0)
							{
								lcAllPowerResultList[0].MultiDocDef = pmMultiDocDefChanged;
							}

							this.MasterAllPowerResult = lcAllPowerResultList[0];

							lcError = await InitMultiDocAsync(pmLanravanThemeItem.Type, lcAllPowerResultList, Token);
						}
					}
					else if (lcAllPowerResultList.Count > 0)
					{
						// Definitions are stored on the current object in the order table, graph,
						// map, tacho, and only the first non-null one is used. TempDataSource,
						// when present, replaces the DataSource.
						AllPowerResult lcAllPowerResult = lcAllPowerResultList[0];
						if (_currentStarObj != null)
						{
							if (lcAllPowerResult.TableDef != null)
							{
								_currentStarObj.LanravanObj.Table.TableDef = ProtobufHelper.Clone(lcAllPowerResult.TableDef);
							}
							else if (lcAllPowerResult.GraphDef != null)
							{
								_currentStarObj.LanravanObj.Graph.GraphDef = ProtobufHelper.Clone(lcAllPowerResult.GraphDef);
							}
							else if (lcAllPowerResult.MapDef != null)
							{
								_currentStarObj.LanravanObj.Map.MapDef = ProtobufHelper.Clone(lcAllPowerResult.MapDef);
							}
							else if (lcAllPowerResult.TachoDef != null)
							{
								_currentStarObj.LanravanObj.Tacho.TachoDef = ProtobufHelper.Clone(lcAllPowerResult.TachoDef);
							}

							if (lcAllPowerResult.TempDataSource != null)
							{
								_currentStarObj.LanravanObj.DataSource = ProtobufHelper.Clone(lcAllPowerResult.TempDataSource);
							}
						}

						// Display needs DocumentName to equal the caption. Only a Message result,
						// or an Error result for a Project item, goes on to InitAsync. Every other
						// server result yields "Server Error : " plus the enum name. For an
						// Exception whose message contains "DbcState=Lost", a localized dialog is
						// also shown.
						if (this.DocumentName.Equals(pmLanravanThemeItem.Caption))
						{
							if (lcAllPowerResult.ServerResult == EServerResult.Message)
							{
								lcError = await InitAsync(lcAllPowerResult, pmLanravanThemeItem.Type);
							}
							else if (lcAllPowerResult.ServerResult == EServerResult.Error && pmLanravanThemeItem.Type == ELanravanThemeItemType.Project)
							{
								lcError = await InitAsync(lcAllPowerResult, pmLanravanThemeItem.Type);
							}else if(lcAllPowerResult.ServerResult == EServerResult.Exception)
							{
								if(lcAllPowerResult.ServerResultMessage.Contains("DbcState=Lost"))
								{
									lcError = $"Server Error : {CalvoVia.Functions.EnumUtils.FirstName(lcAllPowerResult.ServerResult)}";
									string lcTmpMsg = ResourceExtensions.GetLocalized("DocumentNotOpened") + " (" + ResourceExtensions.GetLocalized("DbcStateLost") + ")";
									await DialogService.ShowInfoDialogAsync(lcTmpMsg, ResourceExtensions.GetLocalized("OK"), "LANRAVAN.starlight+", 500, 200);
								}
								else lcError = $"Server Error : {CalvoVia.Functions.EnumUtils.FirstName(lcAllPowerResult.ServerResult)}";
							}
							else
							{
								lcError = $"Server Error : {CalvoVia.Functions.EnumUtils.FirstName(lcAllPowerResult.ServerResult)}";
							}
						}
					}
					else
					{
						
						// An empty list reports the connector's last error.
						lcError = WcfConnector.GetLastError();
					}
					
				}
				else
				{
					// A null list reports the connector's last error. A dialog is shown only when
					// that error contains one of the three localized connection-failure texts;
					// otherwise the error is just logged.
					lcError = WcfConnector.GetLastError();
					
					string lcTmpError1 = ResourceExtensions.GetLocalized("ConnectionFailureMsgFromServerDE");
					string lcTmpError2 = ResourceExtensions.GetLocalized("ConnectionFailureMsgFromServerEN");
					string lcTmpError3 = ResourceExtensions.GetLocalized("ConnectionFailureMsgFromServerFR");

					if (lcError.Contains(lcTmpError1) || lcError.Contains(lcTmpError2) || lcError.Contains(lcTmpError3))
					{
						string lcTmpMsg = ResourceExtensions.GetLocalized("DocumentNotOpened")+" ("+lcError+")";
						await DialogService.ShowInfoDialogAsync(lcTmpMsg, ResourceExtensions.GetLocalized("OK"), "LANRAVAN.starlight+", 500, 200);



					}
					else
					{
						Logger.LogError(lcError);
					}
					
				}
			}
			catch (OperationCanceledException) // If the initialization is cancelled during execution
			{
				// Cancellation hides the toolbar and disables export, and returns a lower-case
				// message unlike the two InitAsync overloads.
				this.CtlToolBar.Visibility = Visibility.Collapsed;
				this.CtlToolBar.BtnExport.IsEnabled = false;
				return "operation cancelled";
			}
			catch(Exception ex)
			{
				Logger.Log(ex);
				lcError = ex.Message;
			}
			Logger.LogDebug("END DocumentViewControl InitDocAsync (3) themeItem='" + pmLanravanThemeItem.Caption + "'");

			return lcError;
		}
	}
}
