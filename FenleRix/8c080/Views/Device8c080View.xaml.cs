/*
 * A WPF view for device 0x8c080 hands its named XAML elements to DeviceBase and posts
 * function-key, backlight and host-info requests to the manager. It rebuilds a per-host display
 * list from the shared dictionaries on CoreWindow.Actual, keyed by DEVICE_ID: 1815 host info,
 * host-switch cookies and 4531 host info. DeviceHostInfoUpdate swaps in a freshly built
 * HostInfoCollection, and DeviceConnectionFlowUpdate later flips IsActive on the entry at the
 * current host index.
 */
using FenleRix.Controls;
using FenleRix.Controls.Crown;
using FenleRix.IPC.Types;
using FenleRix.Models;
using FenleRix.Util;
using LanbeTro;
using LanbeTro.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace FenleRix.Views
{
    public partial class Device8c080View : DeviceBase
    {
        public const uint DEVICE_ID = 0x8c080;
        
        /// <summary>
        /// Only loads the XAML; no base slots are assigned and no resource dictionaries are merged,
        /// so this form lacks the wiring the other constructor performs.
        /// </summary>
        public Device8c080View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The devId and extId arguments are not used; the base always receives DEVICE_ID,
        /// DeviceType.Unknown and 0.
        /// </summary>
        public Device8c080View(ICoreUI parent, uint devId, uint extId)
            : base(parent, DEVICE_ID, DeviceType.Unknown, 0)
        {
            GarlanixTracer.TraceInformation($"{DEVICE_ID:x} ctor - Initialize");

            DataContext = this;
            InitializeComponent();

            // These assignments must follow InitializeComponent, because the named element fields
            // are only populated by it.
            BasePresentationGrid = this.PresentationGrid;
            BaseProductImage = this.ProductImage;
            BaseDeviceTabShade = this.DeviceTabShade;
            BaseFirstTabShade = this.DeviceTabShade;
            BaseSecondTabShade = this.SecondTabShade;
            BaseDeviceTabControl = this.DeviceTabControl;
            BaseFirstTabItem = this.FirstTabItem;
            BaseFirstTabContent = this.FirstTabContent;
            BaseSecondTabItem = this.SecondTabItem;
            BaseSecondTabContent = this.SecondTabContent;
            BaseThirdTabItem = this.ThirdTabItem;
            BaseThirdTabContent = this.ThirdTabContent;
            BaseIsTabContentSeparated = true;
            BaseAppProfStripPanel = this.AppProfileControl;
            BaseKeyboardFnKeyStandardFunctionCheckBox = this.KeyboardFnKeyStandardFunctionCheckBox;

            // Merging the base dictionaries lets resource lookups from this view's XAML find
            // entries supplied by the base.
            foreach (ResourceDictionary item in BaseDictionaries)
            {
                Resources.MergedDictionaries.Add(item);
            }

            CrownHelperObject = new CrownHelper();
        }

        public override void AddedToView(bool fromDevSel)
        {
            // All requests are posted before base.AddedToView runs; the host-info pair asks for
            // the 1815 and 4531 data that DeviceHostInfoUpdate reads.
            PostToMgr.SendGetFnKeyCompatiblePair(0);
            PostToMgr.SendGetFnKeySupportedDevices();
            PostToMgr.SendGetFnKeyState(DEVICE_ID, UnitId, "", "");
            PostToMgr.SendGetBacklightState(DEVICE_ID, UnitId, "", "");
            PostToMgr.SendGet4531HostInfo(DEVICE_ID);
            PostToMgr.SendGet1815HostInfo(DEVICE_ID);
            base.AddedToView(fromDevSel);
        }

        public override void DeviceArrived(DeviceArrivedEventArgs e)
        {
            base.DeviceArrived(e);

            // Host info is re-requested only when the arriving device is this one, compared
            // against the DeviceId property.
            if (e.DeviceId == DeviceId)
            {
                PostToMgr.SendGet1815HostInfo(DeviceId);
                PostToMgr.SendGet4531HostInfo(DeviceId);
            }
        }

        public override void DeviceHostInfoUpdate(uint deviceId, uint unitId, bool bIsActive)
        {
            base.DeviceHostInfoUpdate(deviceId, unitId, bIsActive);

            // A reported unit id is adopted only for this device, only when it differs, and never
            // when it is 0.
            if ((DeviceId == deviceId) && (UnitId != unitId) && (unitId != 0))
            {
                UnitId = unitId;
            }

            // The old collection is emptied before being replaced, so anything still bound to that
            // instance sees an empty list.
            if (HostInfoCollection == null)
            {
                HostInfoCollection = new ObservableCollection<CustomHostInfoObject>();
            }
            else
            {
                HostInfoCollection.Clear();
            }

            var newCollection = new ObservableCollection<CustomHostInfoObject>();

            // Without a 1815 entry for this device the loop is skipped and the view ends up with
            // an empty collection.
            if ((CoreWindow.Actual.HostInfo1815Dict != null)
                &&
                (CoreWindow.Actual.HostInfo1815Dict.ContainsKey(DEVICE_ID)))
            {
                for (int i = 0; i < CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].hostsinfos.Length; i++)
                {
                    var newHostInfo = new CustomHostInfoObject();
                    // DisplayId is one-based, so index 0 shows as host 1.
                    newHostInfo.DisplayId = (uint)(i + 1);

                    // When no switch cookie exists at index i, CookieVal falls back to 1.
                    if ((CoreWindow.Actual.HostSwitchDict != null)
                        &&
                        (CoreWindow.Actual.HostSwitchDict.ContainsKey(DEVICE_ID))
                        &&
                        (CoreWindow.Actual.HostSwitchDict[DEVICE_ID].cookies.Length > i))
                    {
                        newHostInfo.CookieVal = CoreWindow.Actual.HostSwitchDict[DEVICE_ID].cookies[i];
                    }
                    else
                    {
                        newHostInfo.CookieVal = 1;
                    }

                    newHostInfo.Hi1815 = CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].hostsinfos[i];
                    newHostInfo.DisplayHostName = newHostInfo.Hi1815.host_friendly_name;
                    // A host is active only when it is the current host index and the caller
                    // reports the connection as active; IsSet is also true when the 1815 status
                    // flag is set.
                    newHostInfo.IsActive = ((i == CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index)
                        && bIsActive);
                    newHostInfo.IsSet = newHostInfo.IsActive || newHostInfo.Hi1815.status;

                    // The OS name comes from the first match in this order: the 1815 osType when
                    // it is above 0, the local Windows version for the active host, 4531 data for
                    // a set host, or the "None" resource.
                    if (newHostInfo.Hi1815.osType > 0)
                    {
                        Feature1815Platforms platformType = (Feature1815Platforms)newHostInfo.Hi1815.osType;
                        newHostInfo.DisplayOsName =
                            CoreWindow.Actual.TryFindResource("MPHostInfo:" + platformType.ToString()) as string;

                        // Version parts are appended only while each one is above 0. For example,
                        // major 14, minor 2 and patch 1 give " 14.2.1", while major 10, minor 0
                        // and patch 5 give only " 10".
                        if ((newHostInfo.DisplayOsName != null)
                            &&
                            (newHostInfo.Hi1815.OSMajorVersion > 0))
                        {
                            newHostInfo.DisplayOsName += string.Format(" {0}", newHostInfo.Hi1815.OSMajorVersion);

                            if (newHostInfo.Hi1815.OSMinorVersion > 0)
                            {
                                newHostInfo.DisplayOsName += string.Format(".{0}", newHostInfo.Hi1815.OSMinorVersion);

                                if (newHostInfo.Hi1815.OSPatchVersion > 0)
                                {
                                    newHostInfo.DisplayOsName += string.Format(".{0}", newHostInfo.Hi1815.OSPatchVersion);
                                }
                            }
                        }

                        // If no resource matches the platform name, the host number is shown
                        // instead, for example "2".
                        if (newHostInfo.DisplayOsName == null)
                        {
                            newHostInfo.DisplayOsName = string.Format("{0}", newHostInfo.DisplayId);
                        }
                    }
                    else if (newHostInfo.IsActive)
                    {
                        // This branch takes the version from the local machine through
                        // OsVersionHelper rather than from device data.
                        newHostInfo.DisplayOsName = string.Format("Windows {0}", OsVersionHelper.getDoubleOsVersion());
                    }
                    else if ((CoreWindow.Actual.HostInfo4531Dict != null)
                        &&
                        (CoreWindow.Actual.HostInfo4531Dict.ContainsKey(DEVICE_ID))
                        &&
                        (CoreWindow.Actual.HostInfo4531Dict[DEVICE_ID].hosts.Length > i)
                        &&
                        (newHostInfo.IsSet))
                    {
                        newHostInfo.Hi4531 = CoreWindow.Actual.HostInfo4531Dict[DEVICE_ID].hosts[i];

                        // The 4531 os_type is cast to Feature4351Platforms, and its name forms the
                        // resource key.
                        Feature4351Platforms platformType = (Feature4351Platforms)newHostInfo.Hi4531.os_type;
                        newHostInfo.DisplayOsName =
                            CoreWindow.Actual.TryFindResource("MPHostInfo:" + platformType.ToString()) as string;

                        if (newHostInfo.DisplayOsName == null)
                        {
                            newHostInfo.DisplayOsName = string.Format("{0}", newHostInfo.DisplayId);
                        }
                    }
                    else
                    {
                        newHostInfo.DisplayOsName = CoreWindow.Actual.TryFindResource("MPHostInfo:None") as string;
                    }

                    newCollection.Add(newHostInfo);
                }
            }

            HostInfoCollection = newCollection;
        }

        public override void DeviceConnectionFlowUpdate(uint deviceId, uint unitId, bool bIsActive)
        {
            GarlanixTracer.TraceInformation($"Device8c080View.DeviceConnectionFlowUpdate() for device id {deviceId:x} unit id {unitId:x}");
            base.DeviceConnectionFlowUpdate(deviceId, unitId, bIsActive);
            
            // The entry is updated only when exactly three hosts are listed and the current index
            // is not -1. The 1815 dictionary entry is indexed directly here, without a ContainsKey
            // check.
            if ((HostInfoCollection != null)
                && (HostInfoCollection.Count == 3)
                && (CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index != -1))
            {
                HostInfoCollection[CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index].IsActive = bIsActive;
            }
        }

        private void NZB_DeviceList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Escape))
            {
                // Pressing Escape in the device list calls Kill on the function-key device
                // control.
                this._fnKeyDeviceControl.Kill();
            }
        }
    }
}
