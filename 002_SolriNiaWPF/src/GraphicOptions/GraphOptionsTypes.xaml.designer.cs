using global::System;
using global::System.CodeDom.Compiler;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Diagnostics;
using global::System.Diagnostics.CodeAnalysis;
using global::System.Windows;
using global::System.Windows.Media;
using global::System.Windows.Media.Animation;
using global::System.Windows.Controls;
using global::SolriNia.WPF.Controls;

namespace SolriNia.WPF.GraphicOptions {
    
    
    /// <summary>
    /// GraphOptionsTypes
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.4.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class GraphOptionsTypes : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown nupdLineThickness;

        internal GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown nupdMarkerThickness;

        internal GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown nupdLineDottedWidth;

        internal GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown nupdLineDottedSpace;

        internal System.Windows.Controls.ComboBox cmbMarkerSymbol;

        internal System.Windows.Controls.CheckBox cbHideLeadingNullValuesInLineGraph;

        internal System.Windows.Controls.CheckBox cbHideTrackingNullValuesInLineGraph;

        internal System.Windows.Controls.CheckBox cbHideTrackingNullValuesInLineGraphPerCum;

        internal System.Windows.Controls.ComboBox cmbExplosionValue;

        internal GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown nupdDognutCoefizient;

        internal System.Windows.Controls.TextBlock PyramidFunnelTextBlock;

        internal System.Windows.Controls.Grid PyramidFunnelGrid;

        internal GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown nupdLinePieGapRatio;

        internal System.Windows.Controls.CheckBox cbHideConnectorLine;

        internal System.Windows.Controls.Grid SunburstGrid;

        internal GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown nupdSunburstMaxBurnlevel;

        internal System.Windows.Controls.CheckBox cbSunburstShowColumnDim;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.4.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/SolriNia.WPF;component/graphicoptions/graphoptionstypes.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\GraphicOptions\GraphOptionsTypes.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.4.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.nupdLineThickness = ((GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown)(target));
            return;
            case 2:
            this.nupdMarkerThickness = ((GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown)(target));
            return;
            case 3:
            this.nupdLineDottedWidth = ((GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown)(target));
            return;
            case 4:
            this.nupdLineDottedSpace = ((GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown)(target));
            return;
            case 5:
            this.cmbMarkerSymbol = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 6:
            this.cbHideLeadingNullValuesInLineGraph = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 7:
            this.cbHideTrackingNullValuesInLineGraph = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 8:
            this.cbHideTrackingNullValuesInLineGraphPerCum = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 9:
            this.cmbExplosionValue = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 10:
            this.nupdDognutCoefizient = ((GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown)(target));
            return;
            case 11:
            this.PyramidFunnelTextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 12:
            this.PyramidFunnelGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 13:
            this.nupdLinePieGapRatio = ((GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown)(target));
            return;
            case 14:
            this.cbHideConnectorLine = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 15:
            this.SunburstGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 16:
            this.nupdSunburstMaxBurnlevel = ((GalmeVo.WPF.CommonControls.Controls.Common.LanravanUpDown)(target));
            return;
            case 17:
            this.cbSunburstShowColumnDim = ((System.Windows.Controls.CheckBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
