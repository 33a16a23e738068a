/*
 * WPF view for one mouse device that, after loading its XAML, assigns its named controls to
 * DeviceMouseBase properties: presentation grid, product image, tab shade and tab items, the
 * button swap checkbox, point-and-click list and application profile strip. The device constructor
 * has to call InitializeComponent first, because the named elements exist only after that.
 * AddedToView sends a host switch info request before the base handling runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenleRix.Controls;
using FenleRix.IPC;
using FenleRix.IPC.Types;
using FenleRix.Util;
using LanbeTro;

namespace FenleRix.Views
{
    /// <summary>
    /// Interaction logic for Device6b01fView.xaml
    /// </summary>
    public partial class Device6b01fView : DeviceMouseBase
    {
        public Device6b01fView()
        {
            InitializeComponent();
        }

        #region DEVICE_STUFF

        public const uint DEVICE_ID = 0x6b01f;

        public Device6b01fView(ICoreUI parent, uint devId, uint extId)
            : base(parent, DEVICE_ID, DeviceType.Mouse, extId)
        {
            GarlanixTracer.TraceInformation(string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId));
            InitializeComponent();

            // Bindings in the XAML resolve against this view's own properties.
            DataContext = this;

            _customGestureFeatureId = 0x1B04;

            //init presenter - use in OOB
            BasePresentationGrid = PresentationGrid;
            BaseProductImage = ProductImage;

            //the hole splits into 2 visual pieces, and we need the content of the tabs not to move
            BaseDeviceTabShade = DeviceTabShade;
            BaseDeviceTabControl = DeviceTabControl;
            BaseFirstTabItem = FirstTabItem;
            BaseSecondTabItem = SecondTabItem;
            BaseFirstTabContent = FirstTabContent;
            BaseSecondTabContent = SecondTabContent;
            BaseGlobalButtonSwapCheckbox = GlobalButtonSwapCheckbox;
            BaseIsTabContentSeparated = true;

            //Point and click
            BasePointClickOptionsList = PointClickOptionsList;

            // The same checkbox is also given to BaseGlobalButtonSwapCheckbox above, so both base
            // properties refer to one control.
            BaseButtonSwapCheckbox = GlobalButtonSwapCheckbox;

            //app prof
            BaseAppProfStripPanel = AppProfileControl;

            // Copies each base dictionary into this view's merged resources.
            foreach (var res in BaseDictionaries)
            {
                Resources.MergedDictionaries.Add(res);
            }
        }

        public override void AddedToView(bool fromDevSel)
        {
            PostToMgr.SendGetHostSwitchInfo(DEVICE_ID);
            base.AddedToView(fromDevSel);
        }

        #endregion //DEVICE_STUFF

        /// <summary>
        /// Adds no behaviour and defers entirely to the base handler.
        /// </summary>
        protected override void DeviceTab_Changed(object sender, SelectionChangedEventArgs e)
        {
            base.DeviceTab_Changed(sender, e);
        }
    }
}
