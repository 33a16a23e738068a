using FenleRix.IPC.Types;
using FenleRix.Controls;
using LanbeTro;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenleRix.Util;
using System.Windows.Media.Animation;

namespace FenleRix.Views
{
    /// <summary>
    /// Interaction logic for Device4406eView.xaml
    /// </summary>
    public partial class Device4406eView : DeviceBase
    {
        public Device4406eView() { InitializeComponent(); }

        public Device4406eView(ICoreUI parent, uint devId, uint extId) : base(parent, DEVICE_ID, DeviceType.Unknown, extId)
        {

            GarlanixTracer.TraceInformation($"{DEVICE_ID:x} : {extId} ctor - Initialize");

            // DataContext is set to the view itself so the XAML bindings resolve against this
            // instance's properties.
            DataContext = this;

            InitializeComponent();
            //Using the DeviceBase, define the correct parameters so DeviceBase can utilize them.
            BasePresentationGrid = PresentationGrid;
            BaseProductImage = ProductImage;
            BaseDeviceTabShade = DeviceTabShade;
            BaseDeviceTabControl = DeviceTabControl;
            BaseFirstTabItem = FirstTabItem;
            BaseFirstTabContent = FirstTabContent;
            BaseSecondTabItem = SecondTabItem;
            BaseSecondTabContent = SecondTabContent;
            BaseIsTabContentSeparated = true;
            //Dictionaries should be declared after the.InitializeComponent method.
            foreach (ResourceDictionary dict in BaseDictionaries)
            {
                // Merged after InitializeComponent so they are added on top of the resources
                // declared in the XAML.
                Resources.MergedDictionaries.Add(dict);
            }
        }
        /// <summary>
        /// Both host-info requests are posted before the base runs, so they go out every time the
        /// screen is shown, including when it comes from device selection.
        /// </summary>
        public override void AddedToView(bool fromDevSel)
        {
            PostToMgr.SendGet4531HostInfo(DEVICE_ID);
			PostToMgr.SendGet1815HostInfo(DEVICE_ID);
            base.AddedToView(fromDevSel);
        }
        /// <summary>
        /// On device arrival, e.g restart or hotplug to another system, request the host info again
        /// </summary>
        public override void DeviceArrived(DeviceArrivedEventArgs e)
        {
            base.DeviceArrived(e);
            // DeviceArrived fires for any device, so the host-info requests are only repeated when
            // the arriving device is this one.
            if (e.DeviceId == DeviceId)
            {
				PostToMgr.SendGet1815HostInfo(DeviceId);
				PostToMgr.SendGet4531HostInfo(DeviceId);
			}
        }
        /// <summary>
        /// Fixed identifier for this keyboard model; the constructor passes it to the base instead
        /// of the devId argument, so every instance registers under this value.
        /// </summary>
        public const uint DEVICE_ID = 0x4406e;
    }
}
