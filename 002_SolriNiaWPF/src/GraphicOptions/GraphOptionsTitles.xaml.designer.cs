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
    /// GraphOptionsTitles
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.4.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class GraphOptionsTitles : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Grid gridOptions;

        internal SolriNia.WPF.Controls.OptionsControlTitles CtlOptionsControlTitles;
        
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
            System.Uri resourceLocater = new System.Uri("/SolriNia.WPF;component/graphicoptions/graphoptionstitles.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\GraphicOptions\GraphOptionsTitles.xaml"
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
            this.gridOptions = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.CtlOptionsControlTitles = ((SolriNia.WPF.Controls.OptionsControlTitles)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
