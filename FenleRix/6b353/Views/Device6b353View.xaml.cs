using CefSharp.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Resources;
using System.Windows.Markup;
using System.Xaml;

using FenleRix;
using FenleRix.Controls;
using FenleRix.Controls.Onboarding;
using FenleRix.Models;
using FenleRix.Properties;
using FenleRix.Util;
using FenleRix.IPC.Types;
using LanbeTro;
using LanbeTro.Helpers;

namespace FenleRix.Views
{
    public partial class Device6b353View : DeviceBase
    {
        public const uint DEVICE_ID = 0x6b353;

        public Device6b353View()
        {
            this.InitializeComponent();
        }

        public Device6b353View(ICoreUI parent, uint devId, uint extId) : base(parent, DEVICE_ID, FenleRix.IPC.Types.DeviceType.Keyboard, extId)
        {
            GarlanixTracer.TraceInformation(string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId), TraceCategories.TraceDeviceLifeCycle);
            // DataContext is set before InitializeComponent, so bindings resolve against this view
            // as soon as they are created.
            this.DataContext = this;

            this.InitializeComponent();

            // Copy all the Xaml generated object to the base 
            BasePresentationGrid = PresentationGrid;
            BaseProductImage = ProductImage;
            BaseDeviceTabShade = DeviceTabShade;
            // BaseFirstTabShade receives the same border as BaseDeviceTabShade.
            BaseFirstTabShade = DeviceTabShade;
            BaseDeviceTabControl = DeviceTabControl;
            BaseFirstTabItem = FirstTabItem;
            BaseFirstTabContent = FirstTabContent;
            BaseSecondTabItem = SecondTabItem;
            BaseSecondTabContent = SecondTabContent;
            BaseThirdTabItem = ThirdTabItem;
            BaseThirdTabContent = ThirdTabContent;

            BasePointClickOptionsList = PointClickOptionsList;
            BaseGestureOptionsList = GestureOptionsList;

            // Tab content lives in separate grids beside the TabControl rather than inside the tab
            // items.
            BaseIsTabContentSeparated = true;

            // Copy the other object that we need
            BaseOnboardingCtl = GestureOnboardingControl;

            // Merge all the resources to the Control that I need too
            foreach (ResourceDictionary res in BaseDictionaries)
            {
                // The base dictionaries are merged after InitializeComponent, so they sit above
                // any merged dictionaries declared in XAML.
                base.Resources.MergedDictionaries.Add(res);
            }
        }
        #region View Method from base
        /// <summary>
        /// Device Added must be called once all the items are set on the NextZoomDevice
        /// </summary>
        /// <param name="fromDevSel"></param>
        public override void AddedToView(bool fromDevSel)
        {
            PostToMgr.SendGet4531HostInfo(DEVICE_ID);
            PostToMgr.SendGet1815HostInfo(DEVICE_ID);
            base.AddedToView(fromDevSel);

            // Add the flag for the interrupt to the CefBrowser here
            // This will allow us to not have to wait for the flag + Attempt to load the BrowserView several times
            // The IsBrowserInitializedChanged flag works only once - BUT Re-open Layout app will result in this never being called
            // Taken off first, so each show leaves one subscription.
            BaseOnboardingCtl.chromiumWebBrowser.IsBrowserInitializedChanged -= ChromiumWebBrowser_IsBrowserInitializedChanged;
            BaseOnboardingCtl.chromiumWebBrowser.IsBrowserInitializedChanged += ChromiumWebBrowser_IsBrowserInitializedChanged;
            // If loading fails here, UpdateVideoPlayback retries it later through
            // LoadingFailedDontLaunch.
            BaseOnboardingCtl.LoadOnboardingTutorial(DEVICE_ID);

        }

        public override void UpdateVideoPlayback()
        {
            // Should not be null - it should be processed on AddedToView
            if (BaseOnboardingCtl == null)
            {
                return;
            }

            // The Browser control is not ready to load the Animation - Wait for the InitializedChanged flag
            if (!BaseOnboardingCtl.chromiumWebBrowser.IsBrowserInitialized)
            {
                return;
            }

            // Default to load the VideoPlayback
            bool result = true;

            // Catches the Animation that is hovered over
            GestureOptionSelect hoveredGesture = null;

            // Handles the condition where HTML animation fails to load -> we can re-attempt load animation from this function call
            if (BaseOnboardingCtl.LoadingFailedDontLaunch)
            {
                // The retry result decides whether playback continues. While it stays false,
                // nothing is shown and the method exits quietly.
                result = BaseOnboardingCtl.LoadOnboardingTutorial(DeviceId);
            }

            // The Onboarding Tutorial did not load - file and init error - Show the Default Content
            if (result == false)
            {
                GarlanixTracer.TraceInformation(string.Format("LoadHTMLAnimation() {0:x} - BaseOnboardingCtl are unset - cannot play animation!", DeviceId), TraceCategories.TraceOnboardingAnimation);
                return;
            }

            // All condition goes through two checks 1) List is visible 2) List is mouse over
            if (BasePointClickOptionsList.IsVisible && BaseGestureOptionsList.IsVisible)
            {
                // Point Click List is the current active list on mouse over
                if (BasePointClickOptionsList.IsMouseOver)
                {
                    // The list under the mouse wins, and the other list's selection is cleared so
                    // only one gesture stays selected.
                    hoveredGesture = BasePointClickOptionsList.SelectedItem as GestureOptionSelect;

                    BaseGestureOptionsList.SelectedIndex = -1;  // Reset the other list
                    // IsGestureOptionsList remembers the last hovered list, so once the mouse
                    // leaves both lists its selection keeps playing.
                    IsGestureOptionsList = false;
                } // End of Point Click Options List is Mouse Over
                else if (BaseGestureOptionsList.IsMouseOver)
                {
                    // Gesture List is the current active list on mouse over
                    hoveredGesture = BaseGestureOptionsList.SelectedItem as GestureOptionSelect;

                    BasePointClickOptionsList.SelectedIndex = -1;   // Reset the other list
                    IsGestureOptionsList = true;
                } // End of Gesture Options List is Mouse Over
                // Default to play the previous Gestrue HTML animation
                else
                {
                    // If neither list is mouse overed, simply use the Boolean to track the list
                    if (IsGestureOptionsList)
                    {
                        hoveredGesture = BaseGestureOptionsList.SelectedItem as GestureOptionSelect;
                        BasePointClickOptionsList.SelectedIndex = -1;   // Reset the other list
                    }
                    else
                    {
                        hoveredGesture = BasePointClickOptionsList.SelectedItem as GestureOptionSelect;
                        BaseGestureOptionsList.SelectedIndex = -1;  // Reset the other list
                    }
                } // End of Play the Underlying animation

                // A hovered list with nothing selected, such as one just reset above, leaves the
                // scene as it is.
                if (hoveredGesture == null)
                {
                    return;
                }

                BaseOnboardingCtl.Visibility = Visibility.Visible;
                GarlanixTracer.TraceInformation(string.Format("UpdateVideoPlayback() {0:x} - Gesture {1} is mouse overed", DeviceId, hoveredGesture.DisplayName), TraceCategories.TraceOnboardingAnimation);
            
                // The browser is checked again because the window can be shown before the browser
                // has finished starting.
                if (BaseOnboardingCtl.chromiumWebBrowser.IsBrowserInitialized)
                {
                    BaseOnboardingCtl.ShowScene(hoveredGesture.GestureId, IsScrollDirectionReversed);
                }
            } // End of Both lists are visible
            else
            {
                // Show the default content of the Content Control
                BaseOnboardingCtl.Visibility = Visibility.Hidden;
                BaseOnboardingCtl.CloseWindow(OnboardingCommandEnum.Hide);
                GarlanixTracer.TraceInformation(string.Format("UpdateVideoPlayback() {0:x} - No Gesture List is Visible", DeviceId), TraceCategories.TraceOnboardingAnimation);
            }
        }

        private void ChromiumWebBrowser_IsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only on the change to initialized, since a false value means the browser cannot
            // yet take a scene.
            if ((bool)e.NewValue)
            {
                UpdateVideoPlayback();
            }
        }
        
        public override void DeviceArrived(DeviceArrivedEventArgs e)
        {
            base.DeviceArrived(e);

            // Arrival events for other devices reach here too. Host info is requested only for
            // this device's own arrival.
            if (e.DeviceId == base.DeviceId)
            {
                PostToMgr.SendGet1815HostInfo(DeviceId);
                PostToMgr.SendGet4531HostInfo(DeviceId);
            }
        }

        /// <summary>
        /// Device Host Info Update can be called by various interrupts that pass back the HI's
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="unitId"></param>
        /// <param name="bIsActive"></param>
        public override void DeviceHostInfoUpdate(uint deviceId, uint unitId, bool bIsActive)
        {
            base.DeviceHostInfoUpdate(deviceId, unitId, bIsActive);

            // Always Sync the Unit ID if it changes - this will disrupt the Pending Connection Flow
            if (base.DeviceId == deviceId && base.UnitId != unitId && unitId != 0)
            {
                base.UnitId = unitId;
            }

            // Add the base object here
            if (base.HostInfoCollection == null)
            {
                base.HostInfoCollection = new ObservableCollection<CustomHostInfoObject>();
            }
            else
            {
                base.HostInfoCollection.Clear();
            }

            // The list is built aside and assigned in one step at the end, so bindings see a
            // single replacement rather than one change per added host.
            var hostInfoList = new ObservableCollection<CustomHostInfoObject>();

            // Process the 1815 HI since we do not have the 4531 responses yet 
            if (CoreWindow.Actual.HostInfo1815Dict != null && CoreWindow.Actual.HostInfo1815Dict.ContainsKey(DEVICE_ID))
            {
                for (int i = 0; i < CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].hostsinfos.Length; i++)
                {
                    CustomHostInfoObject hostInfo = new CustomHostInfoObject();
                    // DisplayId is one-based, so the first host shows as 1. It is also the
                    // fallback OS label when no resource string matches.
                    hostInfo.DisplayId = (uint)(i + 1);

                    // Add the Cookie Value
                    if (CoreWindow.Actual.HostSwitchDict != null && CoreWindow.Actual.HostSwitchDict.ContainsKey(DEVICE_ID) && CoreWindow.Actual.HostSwitchDict[DEVICE_ID].cookies.Length > i)
                    {
                        hostInfo.CookieVal = CoreWindow.Actual.HostSwitchDict[DEVICE_ID].cookies[i];
                    }
                    else // Default value
                    { hostInfo.CookieVal = 0x1; }

                    // Add the 1815 reponse
                    hostInfo.Hi1815 = CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].hostsinfos[i];

                    hostInfo.DisplayHostName = hostInfo.Hi1815.host_friendly_name;
                    // Only the host at current_host_index is active, and only while the caller
                    // reports the device active. With bIsActive false no host is marked active.
                    hostInfo.IsActive = (i == CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index) && bIsActive;

                    // Mark the Host as Set - If the host is active it is set also if the Status flat in 1815 is set
                    hostInfo.IsSet = hostInfo.IsActive || hostInfo.Hi1815.status;

                    hostInfo.BusType = ((ConnectionType)CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].hostsinfos[i].bus_type).ToString();

                    // Determine Display OS Name For Active Device - May not be necessary but is good failover if the Device is connected, but doesn't send 4531 in a timely fashion
                    if (hostInfo.Hi1815.osType > 0)
                    {
                        Feature1815Platforms os_type = (Feature1815Platforms)hostInfo.Hi1815.osType;

                        hostInfo.DisplayOsName = CoreWindow.Actual.TryFindResource("MPHostInfo:" + os_type.ToString()) as string;

                        // Version parts are appended only while each one is nonzero, and a part is
                        // skipped when the previous one was zero. For example, major 10, minor 0,
                        // patch 3 shows as " 10".
                        if (hostInfo.DisplayOsName != null && hostInfo.Hi1815.OSMajorVersion > 0)
                        {
                            hostInfo.DisplayOsName += string.Format(" {0}", hostInfo.Hi1815.OSMajorVersion);

                            if (hostInfo.Hi1815.OSMinorVersion > 0)
                            {
                                hostInfo.DisplayOsName += string.Format(".{0}", hostInfo.Hi1815.OSMinorVersion);

                                if (hostInfo.Hi1815.OSPatchVersion > 0)
                                {
                                    hostInfo.DisplayOsName += string.Format(".{0}", hostInfo.Hi1815.OSPatchVersion);
                                }
                            }
                        }

                        if (hostInfo.DisplayOsName == null)
                        {
                            hostInfo.DisplayOsName = string.Format("{0}", hostInfo.DisplayId);
                        }
                    }
                    else if (hostInfo.IsActive)
                    {
                        // Falls back to the local Windows version because an active host with no
                        // 1815 OS type is taken to be this computer.
                        hostInfo.DisplayOsName = string.Format("Windows {0}", OsVersionHelper.getDoubleOsVersion());
                    }
                    else if (CoreWindow.Actual.HostInfo4531Dict != null && CoreWindow.Actual.HostInfo4531Dict.ContainsKey(DEVICE_ID) && CoreWindow.Actual.HostInfo4531Dict[DEVICE_ID].hosts.Length > i && hostInfo.IsSet)
                    {
                        hostInfo.Hi4531 = CoreWindow.Actual.HostInfo4531Dict[DEVICE_ID].hosts[i];

                        Feature4351Platforms os_type = (Feature4351Platforms)hostInfo.Hi4531.os_type;
                        hostInfo.DisplayOsName = CoreWindow.Actual.TryFindResource("MPHostInfo:" + os_type.ToString()) as string;

                        if (hostInfo.DisplayOsName == null)
                        {
                            hostInfo.DisplayOsName = string.Format("{0}", hostInfo.DisplayId);
                        }
                    }
                    else
                    {
                        hostInfo.DisplayOsName = CoreWindow.Actual.TryFindResource("MPHostInfo:None") as string;
                    }

                    // Add the object to the collection
                    hostInfoList.Add(hostInfo);
                }
            }

            // Replacing the collection drops the instance that was just created or cleared above.
            // Anything bound to the old instance has to rebind through the property.
            base.HostInfoCollection = hostInfoList;
        }

        public override void DeviceConnectionFlowUpdate(uint deviceId, uint unitId, bool bIsActive)
        {
            GarlanixTracer.TraceInformation(string.Format("Device6b353View.DeviceConnectionFlowUpdate() for device id {0:x} unit id {1:x}", deviceId, unitId), TraceCategories.TraceViewInfo);
            //Send up NotifyDeviceHostInfo, force update of DeviceHostInfoUpdate
            base.DeviceConnectionFlowUpdate(deviceId, unitId, bIsActive);

            // Runs only when the collection holds exactly three hosts, so the index from the
            // host-info response is used inside that range. Any other count leaves the active flag
            // alone and waits for the next DeviceHostInfoUpdate to rebuild the list.
            if (base.HostInfoCollection != null && base.HostInfoCollection.Count == 3 && CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index != -1)
            {
                // The 1815 current host index doubles as the position in HostInfoCollection. That
                // holds only while the collection is built in 1815 order, one entry per host, as
                // DeviceHostInfoUpdate does.
                HostInfoCollection[CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index].IsActive = bIsActive;
            }
        }
        #endregion

        #region FnInversion Keyboards

        private void NZB_DeviceList_KeyDown(object sender, KeyEventArgs e)
        {
            //Kill capture on Escape
            if (e.Key == Key.Escape)
            {
                // Escape ends any active key capture on the function-key control.
                _fnKeyDeviceControl.Kill();
            }
        }
        #endregion 
    }
}
