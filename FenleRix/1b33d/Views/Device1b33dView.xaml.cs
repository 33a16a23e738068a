/*
 * Shows the WPF view for the keyboard whose id is 0x1b33d, building on DeviceBase. The constructor
 * hands its named XAML elements to the base class and merges the base dictionaries into its
 * resources. It asks for host info through PostToMgr in two cases: when the view is added, and
 * when this device arrives.
 */
using System.Windows;
using System.Windows.Controls;
using FenleRix.Controls;
using FenleRix.IPC.Types;
using FenleRix.Util;
using LanbeTro;

namespace FenleRix.Views
{
    /// <summary>
    /// Interaction logic for Device1b33dView.xaml
    /// </summary>
    public partial class Device1b33dView : DeviceBase
    {
        public const uint DEVICE_ID = 0x1b33d;

        /// <summary>
        /// This constructor only loads the XAML, so the base-class element slots and dictionaries
        /// stay unset.
        /// </summary>
        public Device1b33dView()
        {
            InitializeComponent();
        }

        public Device1b33dView(ICoreUI parent, uint devId, uint extId)
            : base(parent, DEVICE_ID, DeviceType.Keyboard, 0)
        {
            GarlanixTracer.TraceInformation(string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId));

            this.DataContext = this;

            InitializeComponent();

            // These must follow InitializeComponent, because the named XAML elements exist only
            // after it has run.
            this.BasePresentationGrid = this.PresentationGrid;
            this.BaseProductImage = this.ProductImage;
            this.BaseDeviceTabShade = this.DeviceTabShade;
            this.BaseDeviceTabControl = this.DeviceTabControl;
            this.BaseFirstTabItem = this.FirstTabItem;
            this.BaseFirstTabContent = this.FirstTabContent;

            foreach (ResourceDictionary r in BaseDictionaries)
            {
                base.Resources.MergedDictionaries.Add(r);
            }
            
        }     

        public override void AddedToView(bool fromDevSel)
        {
            // The request goes out whether or not fromDevSel is set, before base handling runs.
            PostToMgr.SendGet4531HostInfo(DEVICE_ID);

            base.AddedToView(fromDevSel);
        }

        public override void DeviceArrived(DeviceArrivedEventArgs e)
        {
            base.DeviceArrived(e);
            // Arrivals of other devices still reach base handling but send no request.
            if (e.DeviceId == this.DeviceId) // if this device has just been attached...
            {
                PostToMgr.SendGet4531HostInfo(this.DeviceId);
            }
        }
    }
}
