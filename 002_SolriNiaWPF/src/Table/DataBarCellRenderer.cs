/*
 * Syncfusion cell renderer that shows numeric cells as DataBar controls. Init reads the column
 * definition from the table view's current result and formats the value text. It then sizes the
 * bar by where the value falls between the column's MinVal and MaxVal, and colours it by
 * progress-bar or traffic-light rules through the table view's TableDefHelper.
 */
using Syncfusion.UI.Xaml.Grid.Cells;
using System;

namespace SolriNia.WPF.Table
{
    public class DataBarCellRenderer : GridVirtualizingCellRenderer<DataBar, DataBar>
    {
        private readonly TableViewControl rtTableViewControl;

        public DataBarCellRenderer(TableViewControl pmTableViewControl)
        {
            rtTableViewControl = pmTableViewControl;
        }

        private void Init(DataBar pmDataBar, double pmDoubleVal, int pmColIndex)
        {
            // A column index beyond the result's columns leaves the DataBar untouched.
            if (rtTableViewControl.ActualAllPowerResult.StarDataset.Cols.Length > pmColIndex)
            {
                var lcColumn = rtTableViewControl.ActualAllPowerResult.StarDataset.Cols[pmColIndex];

                pmDataBar.DataText = rtTableViewControl.ConvertDoubleToString(pmDoubleVal, lcColumn);

                if (lcColumn.StarLightColType == CalvoVia.AllPower.EStarLightColType.ProgressBar)
                    pmDataBar.DataTextVisible = true;
                else
                    pmDataBar.DataTextVisible = lcColumn.TrafficLightDefs?.SymbolsOnLeft ?? false;

                // A width of zero or less keeps the DataBar's current width.
                if (lcColumn.Width > 0)
                    pmDataBar.BarWidth = lcColumn.Width;
                // Text visibility and width are set before this line because the ratio setter
                // reads both.
                pmDataBar.BarWidthRatio = Ratio(pmDataBar, pmDoubleVal, lcColumn.MinVal, lcColumn.MaxVal);

                CalvoVia.Appearance.ArgbColor lcArgbColor;

                if (lcColumn.StarLightColType == CalvoVia.AllPower.EStarLightColType.ProgressBar)
                    lcArgbColor = rtTableViewControl.TableDefHelper.ProgressBarBrush(rtTableViewControl.ActualAllPowerResult.TableDef.AbcdDef, pmDoubleVal);
                else
                    lcArgbColor = rtTableViewControl.TableDefHelper.TrafficLightBrush(lcColumn, pmColIndex, pmDoubleVal);

                pmDataBar.Fill = rtTableViewControl.TableDefHelper.CreateSolidColorBrush(lcArgbColor);
            }
        }

        private double Ratio(DataBar pmDataBar, double pmValue, double pmMin, double pmMax)
        {
            // A range lying wholly on one side of zero is shifted so its nearer end becomes 0, and
            // one bar column is hidden. Min -50, max -10, value -30 gives -20/40 = -0.5; min 10,
            // max 110, value 60 gives 50/100 = 0.5. A range spanning zero is not shifted: min -20,
            // max 80, value -10 gives -0.1.
            if (pmMax <= 0)
            {
                pmMin -= pmMax;
                pmValue -= pmMax;
                pmMax -= pmMax;
                pmDataBar.InitAllNegativ();
            }
            else
                if (pmMin >= 0)
            {
                pmValue -= pmMin;
                pmMax -= pmMin;
                pmMin -= pmMin;
                pmDataBar.InitAllPositiv();
            }

            var lcDenom = Math.Abs(pmMax - pmMin);

            // A zero or NaN span becomes 1, so the division returns the shifted value unchanged.
            if (!(lcDenom > 0.0))
                lcDenom = 1.0;

            return  pmValue / lcDenom;
        }
    }
}
