/*
 * Fills a read-only information panel for a result: cube and database, first column and row
 * dimension, column and row counts, result id, and for view controls the access, last-change and
 * optional user entries of the document's extended infos. Init does all of this and stores the
 * star helper; Update later re-reads only the extended infos through that stored helper, so Init
 * must run first. For map views it also shows how many map ranges the definition holds.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Document;
using SolriNia.WPF.Map;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Controls.Layout;

namespace SolriNia.WPF.MapSidebar
{
    /// <summary>
    /// Interaktionslogik für SidebarInformation.xaml
    /// </summary>
    public partial class SidebarInformation : UserControl
    {
        /// <summary>
        /// Set in Init by casting the passed helper; Update reads its WcfConnector, and it is null
        /// if the helper is not a StarHelper.
        /// </summary>
        private StarHelper starHelper;

        public SidebarInformation()
        {
            InitializeComponent();
        }

        public void Init(AllPowerResult pmAllPowerResult, UserControl userControl, SfAccordion pmAccordion, IStarHelper pmStarHelper)
        {
            starHelper = pmStarHelper as StarHelper;

            // A cube matches only when both its ID and database caption equal the result's; the
            // first match wins, and without a match tbCubeType keeps its text.
            foreach (StarCube theCube in pmStarHelper.AllStarCubes)
            {
                if (theCube.CubeId.ID == pmAllPowerResult.CubeID &&
                    theCube.CubeId.DatabaseCaption == pmAllPowerResult.StarDataset.DatabaseName)
                {
                    tbCubeType.Text = $"{theCube.Caption} / {theCube.CubeId.DatabaseCaption}";
                    tbCubeType.ToolTip = $"{("Cube").GetLocalized()}: {theCube.Caption}\nDatabase: {theCube.CubeId.DatabaseCaption}\nID: {theCube.CubeId.ID}";
                    break;
                }
            }
            // Only the first column subset and the first row subset are shown, by dimension
            // caption.
            if (pmAllPowerResult.TempDataSource?.ColSubsets?.Subsets.Count > 0)
            {
                StarDim theDim = pmStarHelper.GetDimFromDimId(pmAllPowerResult.TempDataSource.ColSubsets.Subsets[0].DimId, true);
                tbViewCol.ToolTip = tbViewCol.Text = theDim.Caption;
            }

            if (pmAllPowerResult.TempDataSource?.RowSubsets?.Subsets.Count > 0)
            {
                StarDim theDim = pmStarHelper.GetDimFromDimId(pmAllPowerResult.TempDataSource.RowSubsets.Subsets[0].DimId, true);
                tbViewRow.ToolTip = tbViewRow.Text = theDim.Caption;
            }

            // With ultimate columns the count is their item count; otherwise it is the dataset's
            // column count, 0 when that array is null.
            if (pmAllPowerResult.TempDataSource?.UseUltimateCols ?? false)
            {
                tbStatusCol.Text = $"{pmAllPowerResult.TempDataSource.UltimateCols.Items.Count} Ultimate-{("Cols").GetLocalized()}";
            }
            else
            {
                tbStatusCol.Text = $"{pmAllPowerResult.StarDataset.Cols?.Length ?? 0} {("ColSubset").GetLocalized()}";
            }

            // When neither ultimate rows nor dataset rows exist, tbStatusRow keeps its previous
            // text.
            if (pmAllPowerResult.TempDataSource?.UseUltimateRows ?? false)
            {
                tbStatusRow.Text = $"{pmAllPowerResult.TempDataSource.UltimateRows.Items.Count} Ultimate-{("Rows").GetLocalized()}";
            }
            else if (pmAllPowerResult.StarDataset?.Rows != null)
            {
                tbStatusRow.Text = $"{pmAllPowerResult.StarDataset.Rows.Length} {("RowSubset").GetLocalized()}";
            }

            // Shows the second dot-separated segment, e.g. "A.B.C" gives "B"; an id without a dot
            // throws IndexOutOfRangeException.
            tbResId.Text = pmAllPowerResult.ActiveAllPowerControlID.Split('.')[1];

            // Extended infos are read only for view controls; the user line additionally needs the
            // admin flag of the connected user.
            if (userControl is IViewControl viewControl)
            {
                bool showUserInfo = starHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;
                GetExtendedInfos(viewControl.GetDocumentView(), showUserInfo);
            }

            // The map count panel is set only for map views; for other controls its visibility
            // stays as it was.
            if (userControl is MapViewControl)
            {
                if (pmAllPowerResult.MapDef.MapRangesList?.Count > 0)
                {
                    spMaps.Visibility = Visibility.Visible;
                    tbMaps.Text = $"{pmAllPowerResult.MapDef.MapRangesList.Count}";
                }
                else
                {
                    spMaps.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Reads fixed positions of ExtendedInfos (0 last change, 1 read access, 2 write access, 4
        /// user), each expected as "key=value"; an entry not splitting into exactly two parts, e.g.
        /// "a=b=c", leaves its field unchanged.
        /// </summary>
        private void GetExtendedInfos(IDocumentViewControl documentView, bool showUserInfo)
        {
            if (documentView.LanravanThemeItem?.ExtendedInfos != null)
            {
                string[] infoParts = documentView.LanravanThemeItem.ExtendedInfos[1].Split('=');
                if (infoParts.Length == 2)
                {
                    tbReadAccess.Text = infoParts[1];
                }

                infoParts = documentView.LanravanThemeItem.ExtendedInfos[2].Split('=');
                if (infoParts.Length == 2)
                {
                    tbWriteAccess.Text = infoParts[1];
                }

                infoParts = documentView.LanravanThemeItem.ExtendedInfos[0].Split('=');
                if (infoParts.Length == 2)
                {
                    // Parsed first as en-US, then as de-DE, and shown with ToString in the current
                    // culture; text neither culture parses is shown as it is.
                    if (DateTime.TryParse(infoParts[1], new CultureInfo("en-US"), DateTimeStyles.AdjustToUniversal, out DateTime dt))
                    {
                        tbLastChange.Text = dt.ToString();
                    }
                    else if (DateTime.TryParse(infoParts[1], new CultureInfo("de-DE"), DateTimeStyles.AdjustToUniversal, out DateTime dt2))
                    {
                        tbLastChange.Text = dt2.ToString();
                    }
                    else
                    {
                        tbLastChange.Text = infoParts[1];
                    }
                }

                // spUser is only ever made visible here, so an earlier visible state stays even if
                // the entry is malformed now.
                if (showUserInfo)
                {
                    infoParts = documentView.LanravanThemeItem.ExtendedInfos[4].Split('=');
                    if (infoParts.Length == 2)
                    {
                        tbUser.Text = infoParts[1];
                        spUser.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes only the extended infos for another document view, using the helper Init
        /// stored.
        /// </summary>
        public void Update(DocumentViewControl documentViewControl)
        {
            bool showUserInfo = starHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;
            GetExtendedInfos(documentViewControl, showUserInfo);
        }
    }
}
