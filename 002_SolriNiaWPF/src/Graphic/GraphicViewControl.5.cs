using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.ScrollAxis;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Interaktionslogik für GraphicView.xaml
    /// </summary>
    public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl, IViewControl, VelnoNia.CtrlInterfaces.ITreeNavigator
    {
        private enum EMenuItemType
        {
            DrillUpRow,
            DrillUpCol,
            DrillDownRow,
            DrillDownCol,
            Recalculate,
            Options,
            RowSubset,
            ColSubset,
            HideShowDataLabelForRow,
            HideShowAllDataLabels,
            CallAdhoc,
            DeviantChartTypeForSingleRow,
            Comment,
            ResetZooming,
            HideShowDataForRow,
            SavedRowSubset,
            SavedColSubset,
            ShowTablePopup,
        }
    }
}
