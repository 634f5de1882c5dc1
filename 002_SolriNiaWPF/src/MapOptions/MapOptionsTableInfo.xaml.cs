/*
 * Links a map definition to a relational table and stores traffic-light settings for each of the
 * table's key figures. SetData stores the map definition, the document view and an initial
 * key-figure list, then fills the combo box through FillItemSource. The table button loads public
 * relational tables and shows a picker. It then loads the chosen table's data through the document
 * view to rebuild the key-figure list, and resets the panel if that fails. The traffic-light and
 * delete handlers use MapDef and the combo box, so SetData must run before any button is used.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Controls;
using SolriNia.WPF.Document;
using SolriNia.WPF.Map;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Map;
using CalvoVia.Themes;
using Unity;

namespace SolriNia.WPF.MapOptions
{
    public partial class MapOptionsTableInfo
    {
        private readonly IWcfConnector _wcfConnector;
        private readonly IDialogService _dialogService;
        private DocumentViewControl _documentViewControl;
        /// <summary>
        /// Initial key-figure list from SetData. Choosing a new table does not update it, so the
        /// delete button's restore branch always brings back this first list.
        /// </summary>
        private List<string> _kennzahlen;

        public PresMapDef MapDef { get; set; }

        public MapOptionsTableInfo()
        {
            
            InitializeComponent();

            // Both services come from the static container when the control is constructed, so the
            // container must be set up before this control is created.
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
            _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
        } // MapOptionsTableInfo

        /// <summary>
        /// Traffic-light entries are matched to key figures by position. The list is padded but
        /// never trimmed: a null list with 3 key figures becomes 1 entry and is then padded to 3,
        /// while 5 entries with 2 key figures stay 5. With no key figures both controls are
        /// disabled, but their visibility is left as it was.
        /// </summary>
        private void FillItemSource(List<string> kennzahlen)
        {
            if (MapDef.TrafficLightDefsList == null)
            {
                MapDef.TrafficLightDefsList = new List<TrafficLights> { new TrafficLights() };
            }

            while (MapDef.TrafficLightDefsList.Count < kennzahlen.Count)
            {
                MapDef.TrafficLightDefsList.Add(new TrafficLights());
            }

            // Clearing ItemsSource first makes the combo box rebind even when the same list
            // instance is passed again.
            cmbKennzahlen.ItemsSource = null;
            cmbKennzahlen.ItemsSource = kennzahlen;
            cmbKennzahlen.IsEnabled = kennzahlen.Count > 0;
            BtnTrafficlight.IsEnabled = kennzahlen.Count > 0;

            if (kennzahlen.Count > 0)
            {
                // Selecting the first key figure gives the traffic-light button a valid
                // SelectedIndex.
                cmbKennzahlen.SelectedIndex = 0;
                cmbKennzahlen.Visibility = Visibility.Visible;
                BtnTrafficlight.Visibility = Visibility.Visible;
                lbKeyFigues.Visibility = Visibility.Visible;
            }
        } // FillItemSource

        public void SetData(PresMapDef mapDef, DocumentViewControl documentViewControl, List<string> kennzahlen)
        {
            MapDef = mapDef;
            _documentViewControl = documentViewControl;
            _kennzahlen = kennzahlen;

            tbTableID.Text = mapDef.TableCaption;
            FillItemSource(kennzahlen);
        } // SetData

        private async void BtntbTableID_Click(object sender, RoutedEventArgs e)
        {
            DocumentSelectControl lcSearchControl = new DocumentSelectControl();
            // The wait cursor is reset on every path. If loading the tables throws, the handler
            // returns without showing the dialog.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                lcSearchControl.Init();

                // The true argument is passed through to GetPublicRelationalTables unchanged.
                List<LanravanThemeItem> lcList = await _wcfConnector.StarHelper.GetPublicRelationalTables(true)
                    .ConfigureAwait(true);

                // Sorting is ordinal, so it is case-sensitive by character code: "Zeta" sorts
                // before "alpha".
                lcList.Sort((pmThemeItem1, pmThemeItem2) =>
                    string.Compare(pmThemeItem1.Caption, pmThemeItem2.Caption, StringComparison.Ordinal));

                lcSearchControl.SetData(ELanravanThemeItemType.All_connectedTables, lcList);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // OK is enabled only once an item is selected, so SelectedThemeItem is non-null in the
            // OK branch.
            DialogResult lcDialogResult = await _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = lcSearchControl,
                    Width = 600,
                    Height = 600,
                    IsOkButtonDefault = true,
                    DialogType = DialogType.IconTextAutoHide,
                    CanExecuteOkFunc = () => lcSearchControl.SelectedThemeItem != null
                }).ConfigureAwait(true);

            if (lcDialogResult == DialogResult.Ok)
            {
                tbError.Visibility = Visibility.Hidden;

                LanravanThemeItem lcLanravanThemeItem = lcSearchControl.SelectedThemeItem;

                // The table ID and caption are written to MapDef before the data is loaded. The
                // catch block below clears them again if loading fails.
                MapDef.TableResourceID = lcLanravanThemeItem.ResourceID;
                MapDef.TableCaption = tbTableID.Text = lcLanravanThemeItem.Caption;

                // Any failure while loading the data or reading its columns, including a null
                // result, resets the panel and unlinks the table.
                try
                {
                    AllPowerResult lcAllPowerResult = null;
                    lcAllPowerResult = await _documentViewControl.GetAllPowerAsync(lcLanravanThemeItem)
                        .ConfigureAwait(true);

                    MapViewControl.ColsInfo lcColsInfo = new MapViewControl.ColsInfo(
                        lcAllPowerResult.StarDataset, lcAllPowerResult.TempDataSource.UseUltimateCols);

                    List<string> lcKeyFigures = new List<string>();

                    // The order in which the Values are enumerated becomes the key-figure order,
                    // and that order decides which traffic-light entry each key figure uses.
                    if (lcColsInfo.ListKeyFigures != null)
                    {
                        if (lcColsInfo.ListKeyFigures?.Count > 0)
                        {
                            foreach (string lcKennzahl in lcColsInfo.ListKeyFigures.Values)
                            {
                                lcKeyFigures.Add(lcKennzahl);
                            } // for Each
                        }
                    }

                    // Traffic-light entries left over from an earlier table are kept and matched
                    // by position to the new key figures.
                    FillItemSource(lcKeyFigures);
                    tbSuccess.Visibility = Visibility.Visible;
                    // The number of key figures found is passed as the format argument to the
                    // localized message.
                    tbSuccess.Text = string.Format("SucessRelationalTablesFound".GetLocalized(), lcKeyFigures.Count);

                    cmbKennzahlen.Visibility = Visibility.Visible;
                    BtnTrafficlight.Visibility = Visibility.Visible;
                    lbKeyFigues.Visibility = Visibility.Visible;
                }
                catch (Exception)
                {
                    tbError.Visibility = Visibility.Visible;
                    tbSuccess.Visibility = Visibility.Hidden;

                    cmbKennzahlen.ItemsSource = null;
                    cmbKennzahlen.Visibility = Visibility.Hidden;
                    BtnTrafficlight.Visibility = Visibility.Hidden;
                    lbKeyFigues.Visibility = Visibility.Hidden;
                    tbTableID.Text = string.Empty;
                    cmbKennzahlen.ItemsSource = null;
                    cmbKennzahlen.IsEnabled = false;
                    MapDef.TableResourceID = string.Empty;
                    MapDef.TableCaption = tbTableID.Text = string.Empty;
                }
            }
        } // BtntbTableID_Click end

        /// <summary>
        /// Edits or creates the traffic-light entry at the combo's SelectedIndex. The dialog result
        /// is awaited synchronously through GetAwaiter().GetResult().
        /// </summary>
        private void BtnTrafficlight_Click(object sender, RoutedEventArgs e)
        {
            TrafficLightDialog lcDialog = new TrafficLightDialog(_dialogService, _wcfConnector.StarGenSettings, true);

            if (MapDef.TrafficLightDefsList == null)
            {
                MapDef.TrafficLightDefsList = new List<TrafficLights> { new TrafficLights() };
            }

            // Pads the list so the selected index exists. For example, SelectedIndex 2 with a
            // single entry adds two new entries.
            while (MapDef.TrafficLightDefsList.Count - 1 < cmbKennzahlen.SelectedIndex)
            {
                MapDef.TrafficLightDefsList.Add(new TrafficLights());
            }

            TrafficLights lcTrafficLights = MapDef.TrafficLightDefsList[cmbKennzahlen.SelectedIndex];
            // The entry is renamed to the selected key figure before the dialog opens, so the new
            // name stays even if the dialog is cancelled.
            lcTrafficLights.Name = cmbKennzahlen.SelectedItem.ToString();
            lcDialog.SetData(lcTrafficLights, null, false, false, cmbKennzahlen.SelectedItem.ToString(), true);

            if (_dialogService.ShowDialogWithResultAsync(new DialogPar { 
                    Content = lcDialog,
                    CanExecuteOkFunc = lcDialog.CanExecuteOkFunc,
                    DialogType = DialogType.IconTextAutoHide,
                    Width = 650,
                    Height = 650,
                    CanDownSize = false,
                    CanMaximize = false,
                }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
            {
                // The edited settings replace the entry object. Its icon font size and
                // DynamicCount, which is the number of definitions in the dialog's result, are
                // then copied from the dialog.
                MapDef.TrafficLightDefsList[cmbKennzahlen.SelectedIndex] = lcDialog.TrafficLights;

                MapDef.TrafficLightDefsList[cmbKennzahlen.SelectedIndex].IconFontSize = lcDialog.FontSizeForIcons;
                MapDef.TrafficLightDefsList[cmbKennzahlen.SelectedIndex].DynamicCount =
                    lcDialog.TrafficLights.TrafficLightDefs.Count;
            }
        } // BtnTrafficlight_Click

        /// <summary>
        /// When a table is shown, it is unlinked and all traffic-light entries are dropped. When
        /// the table field is empty, the initial key figures from SetData are restored instead.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(tbTableID.Text))
            {
                MapDef.TableResourceID = tbTableID.Text = MapDef.TableCaption = string.Empty;
                cmbKennzahlen.ItemsSource = null;
                cmbKennzahlen.IsEnabled = false;

                // FillItemSource and the traffic-light button recreate entries as needed after
                // this clear.
                MapDef.TrafficLightDefsList?.Clear();

                BtnTrafficlight.IsEnabled = false;
                tbError.Visibility = Visibility.Hidden;
                tbSuccess.Visibility = Visibility.Hidden;
                cmbKennzahlen.Visibility = Visibility.Hidden;
                BtnTrafficlight.Visibility = Visibility.Hidden;
                lbKeyFigues.Visibility = Visibility.Hidden;
            }
            else
            {
                tbError.Visibility = Visibility.Hidden;
                tbSuccess.Visibility = Visibility.Hidden;
                cmbKennzahlen.ItemsSource = _kennzahlen;
                cmbKennzahlen.IsEnabled = true;
                // SelectedIndex 0 with an empty or null list leaves nothing selected, so the
                // traffic-light button is only enabled when key figures exist.
                cmbKennzahlen.SelectedIndex = 0;
                BtnTrafficlight.IsEnabled = _kennzahlen?.Count > 0;
                cmbKennzahlen.Visibility = Visibility.Visible;
                BtnTrafficlight.Visibility = Visibility.Visible;
                lbKeyFigues.Visibility = Visibility.Visible;
            }
        } // BtnDelete_Click end
    } // ClassMapOptionsTableInfo end
} // Namespace end
