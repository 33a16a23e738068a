/*
 * Defines the WPF view for one mouse model with a fixed device id. Its constructor builds the
 * XAML, hands the named elements to the mouse base class through its Base properties, and merges
 * the base class's resource dictionaries into its own resources. When the view is added, it asks
 * for host-switch info before the base class's added-to-view handling runs.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using LanbeTro;
using FenleRix.Controls;
using FenleRix.IPC.Types;
using FenleRix.Util;

namespace FenleRix.Views {
    /// <summary>
    /// Interaction logic for Device6b01eView.xaml
    /// </summary>
    public partial class Device6b01eView : DeviceMouseBase
    {
        public const uint DEVICE_ID = 0x6B01E;

        /// <summary>
        /// Builds only the XAML tree; no Base properties or merged dictionaries are set on this
        /// path.
        /// </summary>
        public Device6b01eView() {
            this.InitializeComponent();
        }

        public Device6b01eView(ICoreUI parent, uint devId, uint extId) :
            base(parent, DEVICE_ID, DeviceType.Mouse, extId) {
            LogiTracer.TraceInformation(
                string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId));
            // Must run before the assignments below, because it creates the named elements they
            // read.
            this.InitializeComponent();
            // Makes XAML bindings resolve against this view's own properties.
            this.DataContext = this;

            _customGestureFeatureId = 0x1B04;

            //Populate mandatory ControlTemplate resources with the layout from this derived device. Required resources

            // Base views
            BasePresentationGrid = PresentationGrid;
            BaseProductImage = ProductImage;
            BaseDeviceTabShade = DeviceTabShade;
            BaseDeviceTabControl = DeviceTabControl;
            BaseFirstTabItem = FirstTabItem;
            BaseSecondTabItem = SecondTabItem;
            BaseFirstTabContent = FirstTabContent;
            BaseSecondTabContent = SecondTabContent;
            BaseGlobalButtonSwapCheckbox = GlobalButtonSwapCheckbox;

            // Additional base views
            BaseIsTabContentSeparated = true;
            BasePointClickOptionsList = PointClickOptionsList;
            // The same checkbox also fills BaseGlobalButtonSwapCheckbox, so both base properties
            // point to one control.
            BaseButtonSwapCheckbox = GlobalButtonSwapCheckbox;
            BaseAppProfStripPanel = AppProfileControl;

            // Link base resources
            foreach (ResourceDictionary dict in BaseDictionaries)
            { this.Resources.MergedDictionaries.Add(dict); }
        }

        public override void AddedToView(bool fromDevSel) {
            // The request always uses DEVICE_ID, not the instance's extId.
            PostToMgr.SendGetHostSwitchInfo(DEVICE_ID);
            base.AddedToView(fromDevSel);
        }
    }
}
