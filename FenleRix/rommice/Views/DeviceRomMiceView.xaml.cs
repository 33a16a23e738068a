namespace FenleRix.Views
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;

    using FenleRix.IPC;
    using FenleRix.IPC.Types;
    using FenleRix.Util;
    using FenleRix.Controls;

    using System.Timers;
    using LanbeTro;

    /// <summary>
    /// Interaction logic for DeviceRomMiceView.xaml
    /// </summary>
    public partial class DeviceRomMiceView : DeviceMouseBase {

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <remarks>
        /// This is required for designing the window.
        /// It should never be used during runtime for any purpose.
        /// </remarks>
        public DeviceRomMiceView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initialize the real view
        /// </summary>
        /// <param name="parent">Containing page</param>
        /// <param name="devId">Device ID</param>
        /// <param name="extId">Device extId</param>
        public DeviceRomMiceView(ICoreUI parent, uint devId, uint extId)
            : base(parent, devId, DeviceType.Mouse, 0) {
            // The device ID is written in hexadecimal so trace lines match the form used
            // elsewhere; the base receives a fixed 0 rather than extId.
            GarlanixTracer.TraceInformation(string.Format("{0:x} ctor - Initialize", devId));
            this.InitializeComponent();
            // Binding against this view itself means XAML bindings resolve to members of
            // DeviceMouseBase.
            this.DataContext = this;

            // hook up controls to DeviceBase logic
            this.BasePresentationGrid = this.PresentationGrid;
            // These assignments hand the named XAML parts to the shared base logic, so they must
            // follow InitializeComponent, which creates them.
            this.BaseProductImage = this.ProductImage;
            this.BaseDeviceTabShade = DeviceTabShade;
            this.BaseDeviceTabControl = this.DeviceTabControl;
            this.BaseFirstTabItem = this.FirstTabItem;
            this.BaseSecondTabItem = this.SecondTabItem;
            this.BaseFirstTabContent = this.FirstTabContent;
            this.BaseSecondTabContent = this.SecondTabContent;
            this.BaseGlobalButtonSwapCheckbox = this.GlobalButtonSwapCheckbox;
            this.BasePointClickOptionsList = this.PointClickOptionsList;
            // Marks this layout as keeping tab content in separate grids outside the TabControl,
            // as the XAML places them.
            this.BaseIsTabContentSeparated = true;

            // merge dictionaries so controls can find their resources
            foreach (ResourceDictionary dict in this.BaseDictionaries) {
                // Merged after InitializeComponent, so resources are found only when looked up at
                // run time, not during XAML loading.
                this.Resources.MergedDictionaries.Add(dict);
            }
        }
    }
}
