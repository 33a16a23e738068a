#pragma warning disable 1591

namespace FenleRix.Views {
    
    
    /// <summary>
    /// Device6b01bView
    /// </summary>
    public partial class Device6b01bView : FenleRix.Controls.DeviceMouseBase, System.Windows.Markup.IComponentConnector {
        
        #line 20 "..\Views\Device6b01bView.xaml"
        internal FenleRix.Views.Device6b01bView DeviceViewActual;
        
        #line default
        #line hidden
        
        
        #line 21 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Grid PresentationGrid;
        
        #line default
        #line hidden
        
        
        #line 25 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Image SideViewImage;
        
        #line default
        #line hidden
        
        
        #line 39 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Image ProductImage;
        
        #line default
        #line hidden
        
        
        #line 51 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.TabControl DeviceTabControl;
        
        #line default
        #line hidden
        
        
        #line 53 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.TabItem FirstTabItem;
        
        #line default
        #line hidden
        
        
        #line 54 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.TabItem SecondTabItem;
        
        #line default
        #line hidden
        
        
        #line 55 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.TabItem ThirdTabItem;
        
        #line default
        #line hidden
        
        
        #line 78 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Grid FirstTabContent;
        
        #line default
        #line hidden
        
        
        #line 91 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Primitives.ToggleButton FnGestureToggleButton;
        
        #line default
        #line hidden
        
        
        #line 111 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Button FnGestureHelpIcon;
        
        #line default
        #line hidden
        
        
        #line 125 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Border ButtonSwapBorder;
        
        #line default
        #line hidden
        
        
        #line 143 "..\Views\Device6b01bView.xaml"
        internal FenleRix.Controls.FnGestureButton FnGestureButton;
        
        #line default
        #line hidden
        
        
        #line 181 "..\Views\Device6b01bView.xaml"
        internal FenleRix.Controls.NonZoomButton MiddleButton;
        
        #line default
        #line hidden
        
        
        #line 186 "..\Views\Device6b01bView.xaml"
        internal FenleRix.Controls.NonZoomButton BackButton;
        
        #line default
        #line hidden
        
        
        #line 190 "..\Views\Device6b01bView.xaml"
        internal FenleRix.Controls.NonZoomButton ForwardButton;
        
        #line default
        #line hidden
        
        
        #line 194 "..\Views\Device6b01bView.xaml"
        internal FenleRix.Controls.NonZoomButton RightScroll;
        
        #line default
        #line hidden
        
        
        #line 198 "..\Views\Device6b01bView.xaml"
        internal FenleRix.Controls.NonZoomButton LeftScroll;
        
        #line default
        #line hidden
        
        
        #line 204 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.CheckBox GlobalButtonSwapCheckbox;
        
        #line default
        #line hidden
        
        
        #line 232 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Border DeviceTabShade;
        
        #line default
        #line hidden
        
        
        #line 241 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Grid SecondTabContent;
        
        #line default
        #line hidden
        
        
        #line 251 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.ListBox PointClickOptionsList;
        
        #line default
        #line hidden
        
        
        #line 289 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Grid ThirdTabContent;
        
        #line default
        #line hidden
        
        
        #line 298 "..\Views\Device6b01bView.xaml"
        internal FenleRix.Controls.Flow.FlowConfigurationControl FlowControlContainerFade;
        
        #line default
        #line hidden
        
        
        #line 301 "..\Views\Device6b01bView.xaml"
        internal System.Windows.Controls.Border ExtraTabShadeBorder;
        
        #line default
        #line hidden
        
        
        #line 310 "..\Views\Device6b01bView.xaml"
        internal FenleRix.Controls.DeviceAppProfileControl AppProfileControl;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/6b01b;component/views/device6b01bview.xaml", System.UriKind.Relative);
            
            #line 1 "..\Views\Device6b01bView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
    }
}

#pragma warning restore 1591
