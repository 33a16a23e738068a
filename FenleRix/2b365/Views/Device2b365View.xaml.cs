/*
 * Code-behind for one device's WPF view. The full constructor hooks the XAML elements into the
 * base class's slots and picks a highlight colour from the extension id. When the view is shown or
 * the device arrives, it posts state and host-info requests to the manager. DeviceHostInfoUpdate
 * rebuilds the bound host list from CoreWindow.Actual's 1815, 4531 and host-switch dictionaries,
 * and DeviceConnectionFlowUpdate later flips the current host's active flag in that list. When
 * defaults are restored for a plugin-supported app profile, the plugin's default control-id tasks
 * are copied into feature 0x1B04, serialized, and announced to the manager.
 */
using FenleRix.Controls;
using FenleRix.Controls.Plugins;
using FenleRix.IPC.Types;
using FenleRix.Models;
using FenleRix.Models.Assignments;
using FenleRix.Models.Device;
using FenleRix.Models.Device.Features;
using FenleRix.Util;
using LanbeTro;
using LanbeTro.Helpers;
using LanbeTro.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenleRix.Views
{
    /// <summary>
    /// Interaction logic for Device2b365View.xaml
    /// </summary>
    public partial class Device2b365View : DeviceBase
    {
        /// <summary>
        /// The base constructor gets this value, not the constructor's devId argument, and all
        /// host-info dictionary lookups below use it as their key.
        /// </summary>
        public const uint DEVICE_ID = 0x2b365;

        /// <summary>
        /// Builds only the XAML tree; it sets no base slots, data context or highlight colour, so
        /// members filled in by the other constructor stay unset when this one is used.
        /// </summary>
        public Device2b365View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext is set before InitializeComponent so bindings resolve against this view, and
        /// the Base* slots are assigned afterwards because the named XAML fields are only populated
        /// by InitializeComponent.
        /// </summary>
        public Device2b365View(ICoreUI parent, uint devId, uint extId )
            //this is a hack to be able to use the constructor upstreams
            : base(parent, DEVICE_ID, DeviceType.Unknown, extId)

        {
            GarlanixTracer.TraceInformation($"{DEVICE_ID:x} : {extId} ctor - Initialize");

            //Set the data context for Xaml bindings
            this.DataContext = this;

            //Initialize Xaml
            InitializeComponent();

            //set the control element base variables
            BasePresentationGrid = PresentationGrid;
            BaseProductImage = ProductImage;
            BaseDeviceTabShade = DeviceTabShade;
            BaseDeviceTabControl = DeviceTabControl;
            BaseFirstTabItem = FirstTabItem;
            BaseFirstTabContent = FirstTabContent;
            BaseSecondTabItem = SecondTabItem;
            BaseSecondTabContent = SecondTabContent;
            BaseIsTabContentSeparated = true;
            BaseAppProfStripPanel = AppProfileControl;
            // The onboarding installer control becomes BaseTutorialControl, which
            // ShowDeviceOnboardingControl, PluginInstallationStateResults and DeviceBase_Loaded
            // all drive.
            BaseTutorialControl = HerzogPluginOnboardingInstaller;
            BaseKeyboardFnKeyStandardFunctionCheckBox = KeyboardFnKeyStandardFunctionCheckBox;

            // Field initializers run before the constructor body, so the colour dictionary is
            // already filled here; extId 1 gives "#2f3132", while an id missing from the table,
            // such as 7, falls back to the entry for 0, "white".
            Selected_highlightColor = extId_highlight_color_codes.ContainsKey(extId) ? extId_highlight_color_codes[extId] : extId_highlight_color_codes[0];

            //load device resources
            foreach (ResourceDictionary dictionary in BaseDictionaries)
            {
                // Merging the base dictionaries into this view's Resources lets the XAML and
                // resource lookups made from this view resolve against them.
                Resources.MergedDictionaries.Add(dictionary);
            }

            //Enabled FeatureTour button/Onboarding
            IsFeatureTourButtonVisible = true;
            IsPluginEnabledDevice = true;

        }

        // string containing selected highlight color hex code
        private string _selected_highlightColor;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public string Selected_highlightColor
        {
            get { return _selected_highlightColor; }
            set { _selected_highlightColor = value; OnPropertyChanged("Selected_highlightColor"); }
        }

        // dictionary containing the colors for selected highlight of the 5 extension ids
        public Dictionary<uint, string> extId_highlight_color_codes = new Dictionary<uint, string>
        {
            { 0, "white"},
            { 1, "#2f3132"},
            { 2, "white"},
            { 3, "white"},
            { 4, "white"}
        };

        /// <summary>
        /// AddedToView()  Called from the base class when the device is added to view
        /// </summary>
        /// <param name="fromDevSel"></param>
        public override void AddedToView(bool fromDevSel)
        {
            //Request the FnKey compatible pair
            PostToMgr.SendGetFnKeyCompatiblePair(0);

            //Request the FnKey Supported devices
            PostToMgr.SendGetFnKeySupportedDevices();

            //Request the FnKeyState
            PostToMgr.SendGetFnKeyState(DEVICE_ID, UnitId);

            //Request the current backlight state
            PostToMgr.SendGetBacklightState(DEVICE_ID, UnitId);

            //Request to see if this device supports a feature of 4531
            PostToMgr.SendGet4531HostInfo(DEVICE_ID);

            //Request to see if this device supports a feature of 1815
            PostToMgr.SendGet1815HostInfo(DEVICE_ID);

            // The requests above are only posted before the base handler runs; this method neither
            // waits for nor reads any reply.
            base.AddedToView(fromDevSel);
        }

        /// <summary>
        /// DeviceArrived
        /// Called from base class when a device arrives
        /// </summary>
        /// <param name="e"></param>
        public override void DeviceArrived(DeviceArrivedEventArgs e)
        {
            // The base handler runs first; the follow-up host-info requests go out only when the
            // arriving device is this view's DeviceId.
            base.DeviceArrived(e);

            if (e.DeviceId == DeviceId)
            {
                //Request to see if this device supports a feature of 1815
                PostToMgr.SendGet1815HostInfo(DeviceId);

                //request if this device supports a feature of 4531
                PostToMgr.SendGet4531HostInfo(DeviceId);
            }
        }

        /// <summary>
        /// DeviceHostInfoUpdate()
        /// To be called from active device's view when it needs to be updated
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="unitId"></param>
        /// <param name="bIsActive"></param>
        public override void DeviceHostInfoUpdate(uint deviceId, uint unitId, bool bIsActive)
        {
            base.DeviceHostInfoUpdate(deviceId, unitId, bIsActive);

            // A new unit id is adopted only for this device, only when it differs, and only when
            // it is non-zero, so a zero unit id never overwrites the stored one.
            if (DeviceId == deviceId && UnitId != unitId && unitId != 0)
            {
                UnitId = unitId;
            }

            // An existing list is emptied in place before the fresh collection replaces it below;
            // if the 1815 dictionary has no entry for DEVICE_ID, the result is an empty list.
            if (HostInfoCollection == null)
            {
                HostInfoCollection = new ObservableCollection<CustomHostInfoObject>();
            }
            else
            {
                HostInfoCollection.Clear();
            }

            ObservableCollection<CustomHostInfoObject> newCollection = new ObservableCollection<CustomHostInfoObject>();

            if (CoreWindow.Actual.HostInfo1815Dict != null && CoreWindow.Actual.HostInfo1815Dict.ContainsKey(DEVICE_ID))
            {
                // One entry is built per 1815 host record, in record order.
                for (int i = 0; i < CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].hostsinfos.Length; i++)
                {
                    CustomHostInfoObject newCustomHost = new CustomHostInfoObject();

                    // Display ids are 1-based: record 0 shows as 1.
                    newCustomHost.DisplayId = (uint)i + 1;

                    // The cookie comes from the host-switch data only when that array is long
                    // enough; with 3 hosts and 2 cookies, the third host gets 1.
                    if (CoreWindow.Actual.HostSwitchDict != null && CoreWindow.Actual.HostSwitchDict.ContainsKey(DEVICE_ID) && CoreWindow.Actual.HostSwitchDict[DEVICE_ID].cookies.Length > i)
                    {
                        newCustomHost.CookieVal = CoreWindow.Actual.HostSwitchDict[DEVICE_ID].cookies[i];
                    }
                    else
                    {
                        newCustomHost.CookieVal = 1;
                    }

                    newCustomHost.Hi1815 = CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].hostsinfos[i];

                    newCustomHost.DisplayHostName = newCustomHost.Hi1815.host_friendly_name;

                    // A host is active only when its index equals current_host_index and bIsActive
                    // is true, so a false bIsActive leaves every host inactive.
                    newCustomHost.IsActive = i == CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index && bIsActive;

                    // A host counts as set when it is active or its 1815 status flag is true; the
                    // 4531 branch below requires this.
                    newCustomHost.IsSet = newCustomHost.IsActive || newCustomHost.Hi1815.status;

                    // Enum.ToString yields the member name, or the bare number for a bus_type with
                    // no named member.
                    newCustomHost.BusType = ((ConnectionType)CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].hostsinfos[i].bus_type).ToString();

                    // The OS name is chosen in order: the 1815 OS type, the local Windows version
                    // for an active host, 4531 data for a set host, and otherwise the "None"
                    // resource.
                    if (newCustomHost.Hi1815.osType > 0)
                    {
                        Feature1815Platforms platform = (Feature1815Platforms)newCustomHost.Hi1815.osType;

                        newCustomHost.DisplayOsName = CoreWindow.Actual.TryFindResource($"MPHostInfo:{platform.ToString()}") as string;

                        // The version is appended only when the resource lookup succeeded; major
                        // 14, minor 2, patch 1 gives " 14.2.1", while minor 0 stops at " 14" and
                        // also skips the patch.
                        if (newCustomHost.DisplayOsName != null && newCustomHost.Hi1815.OSMajorVersion > 0)
                        {
                            newCustomHost.DisplayOsName += $" {newCustomHost.Hi1815.OSMajorVersion}";

                            if (newCustomHost.Hi1815.OSMinorVersion > 0)
                            {
                                newCustomHost.DisplayOsName += $".{newCustomHost.Hi1815.OSMinorVersion}";
                                if (newCustomHost.Hi1815.OSPatchVersion > 0)
                                {
                                    newCustomHost.DisplayOsName += $".{newCustomHost.Hi1815.OSPatchVersion}";
                                }
                            }
                        }

                        // If no resource matched, the host's display id is shown instead, for
                        // example "2".
                        if (newCustomHost.DisplayOsName == null)
                        {
                            newCustomHost.DisplayOsName = $"{newCustomHost.DisplayId}";
                        }
                    }
                    else if (newCustomHost.IsActive)  //if the host's os type is empty and it's active
                    {
                        // An active host with no reported OS type is shown with the version of
                        // Windows this code is running on.
                        newCustomHost.DisplayOsName = $"Windows {OsVersionHelper.getDoubleOsVersion()}";
                    }
                    else if (CoreWindow.Actual.HostInfo4531Dict != null && CoreWindow.Actual.HostInfo4531Dict.ContainsKey(DEVICE_ID) && CoreWindow.Actual.HostInfo4531Dict[DEVICE_ID].hosts.Length > i && newCustomHost.IsSet)
                    {
                        // This branch is reached only when the 4531 entry for DEVICE_ID holds more
                        // than i hosts and the host is set.
                        newCustomHost.Hi4531 = CoreWindow.Actual.HostInfo4531Dict[DEVICE_ID].hosts[i];

                        Feature4351Platforms platform = (Feature4351Platforms)newCustomHost.Hi4531.os_type;

                        newCustomHost.DisplayOsName = CoreWindow.Actual.TryFindResource($"MPHostInfo:{platform.ToString()}") as string;

                        if (newCustomHost.DisplayOsName == null)
                        {
                            newCustomHost.DisplayOsName = $"{newCustomHost.DisplayId}";
                        }
                    }
                    else  //device won't provide info about OS running on the host
                    {
                        // This resource lookup has no fallback, so DisplayOsName stays null if the
                        // resource is missing.
                        newCustomHost.DisplayOsName = CoreWindow.Actual.TryFindResource("MPHostInfo:None") as string;
                    }

                    newCollection.Add(newCustomHost);
                }
            }

            HostInfoCollection = newCollection;
        }
        public override void DeviceConnectionFlowUpdate(uint deviceId, uint unitId, bool bIsActive)
        {
            GarlanixTracer.TraceInformation($"Device2b365View.DeviceConnectionFlowUpdate() for device id {deviceId:x} unit id {unitId:x}");
            base.DeviceConnectionFlowUpdate(deviceId, unitId, bIsActive);
            // Only a three-entry list is updated, and only when current_host_index is not -1; the
            // dictionary is indexed directly, so it must hold an entry for DEVICE_ID and the index
            // must be below 3.
            if (HostInfoCollection != null && HostInfoCollection.Count == 3 && CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index != -1)
                HostInfoCollection[CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index].IsActive = bIsActive;


        }

        /// <summary>
        /// ShowDeviceOnboardingControl()
        /// This will trigger the onboarding process for the herzog
        /// </summary>
        /// <param name="crownTutorialState"></param>
        public override void ShowDeviceOnboardingControl(PluginOnboardingInstallerStates crownTutorialState)
        {
            GarlanixTracer.TraceInformation("Start");

            // Onboarding always starts; the Downloaded state additionally moves the control on to
            // application scanning.
            BaseTutorialControl.StartOnboarding();

            if (crownTutorialState == PluginOnboardingInstallerStates.Downloaded)
            {
                BaseTutorialControl.ShowApplicationScanning();
            }
        }

        /// <summary>
        /// PluginInstallationStateResults()
        /// This will handle the response from the plugin installation process
        /// </summary>
        /// <param name="e"></param>
        public override void PluginInstallationStateResults(PluginInstalationStateEventArgs e)
        {
            GarlanixTracer.TraceInformation("Start");

            // The installation result is passed to the tutorial control unchanged.
            BaseTutorialControl.PluginInstallationStatusChanged(e);
        }

        /// <summary>
        /// ResetFeatureOptions()
        /// To be called from the Device's constructor
        /// </summary>
        /// <param name="restoreDefaults"></param>
        protected override void ResetFeatureOptions(bool restoreDefaults)
        {
            GarlanixTracer.TraceInformation("Start");

            base.ResetFeatureOptions(restoreDefaults);

            // Plugin tasks are reset after the base reset has run.
            ResetPluginTasks(restoreDefaults);
        }

        protected override void DeviceBase_Loaded(object sender, RoutedEventArgs e)
        {
            base.DeviceBase_Loaded(sender, e);

            //Yes, this is correct.  We call it the first time to just fetch the boolean.  The second time to actually set it
            if (!RegistryHelper.HasSeenPluginTutorial(DeviceId, false))
            {
                RegistryHelper.HasSeenPluginTutorial(DeviceId, true);
                //Immediately start the onboarding
                BaseTutorialControl.StartOnboarding();
                // Because the flag is recorded before showing, the onboarding appears
                // automatically only on the first load for a given DeviceId.
                BaseTutorialControl.ShowOnboarding();
            }
        }

        /// <summary>
        /// NZB_DeviceList_KeyDown()
        /// Close the Fn key device list on Escape
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NZB_DeviceList_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Escape is handled; other keys pass through, and e.Handled is not set.
            switch (e.Key)
            {
                case Key.Escape:
                    this._fnKeyDeviceControl.Kill();
                    break;
            }
        }

        /// <summary>
        /// ResetPluginTasks()
        /// Handle the public remote control plugin
        /// </summary>
        /// <param name="restoreDefaults"></param>
        protected virtual void ResetPluginTasks(bool restoreDefaults)
        {
            GarlanixTracer.TraceInformation("restore defaults:" + restoreDefaults.ToString());

            // Nothing happens unless defaults are being restored.
            if (restoreDefaults)
            {
                Device pluginDevice = DeviceModel.Device;
                string guid = "9ce6ef53-2501-4ecc-93fe-06a076b1695e";
                string uniqueid = string.Empty;

                // A merge happens only when app profiles are enabled, the selected profile has a
                // non-null device entry, and the scanner reports the application as
                // plugin-supported; guid then equals the profile's UniqueId.
                if (IsAppProfilesEnabled && SelectedAppProfile != null)
                {
                    if ((DeviceModel.AppProfileDict.ContainsKey(SelectedAppProfile.UniqueId)) && DeviceModel.AppProfileDict[SelectedAppProfile.UniqueId] != null)
                    {
                        uniqueid = SelectedAppProfile.UniqueId;
                        pluginDevice = DeviceModel.AppProfileDict[uniqueid];

                        if (CoreWindow.Actual.PluginManifestScanner.IsPluginSupportedApplicationForDevice(DeviceId, uniqueid))
                        {
                            guid = uniqueid;
                            MergePluginProfileSettings(pluginDevice, guid);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// CopyAllSupportedControlIds()
        /// Copy the control Ids from the plugin to the feature
        /// </summary>
        /// <param name="feature1b04"></param>
        /// <param name="pluginDevice"></param>
        private bool CopyAllSupportedControlIds(Feature feature1b04, PluginDevice pluginDevice)
        {
            GarlanixTracer.TraceInformation("Start");

            bool bModifedDevice = false;

            // Without plugin default control ids, the method returns false and changes nothing.
            if (pluginDevice.Defaults.ControlIds == null)
            {
                return bModifedDevice;
            }

            foreach (PluginControlId pluginControlId in pluginDevice.Defaults.ControlIds)
            {
                // The plugin's hex id string is converted to a number and matched against the
                // feature's control ids; plugin ids with no match are skipped.
                ControlId controlId = feature1b04.ControlIds.FirstOrDefault(c => c.Id == NumberHelper.ConvertHexStringToUint(pluginControlId.IdAsString));
                if (controlId != null)
                {
                    // The plugin's default task is found by name, and a control is changed only
                    // when a matching core task is found for it.
                    PluginTask pluginTask = pluginDevice.Tools.PluginTasks.FirstOrDefault(t => t.Name == pluginControlId.DefaultTask);
                    Task coreTask = CoreWindow.Actual.PluginManifestScanner.GetTaskFromCoreDefaults(CoreWindow.CoreModel.Defaults.Tasks, pluginTask);
                    if (coreTask != null)
                    {
                        controlId.Task = Task.ConvertFromPluginTask(coreTask, pluginTask);
                        bModifedDevice = true;
                    }
                }
            }
            // The result is true if at least one control's task was replaced, and it decides
            // whether the 0x1B04 change is announced.
            return bModifedDevice;
        }
        /// <summary>
        /// MergePluginProfileSettings()
        /// Merge the plugin's settings down to the selected profile
        /// </summary>
        /// <param name="pluginDevice"></param>
        /// <param name="guid"></param>
        protected override void MergePluginProfileSettings(Device pluginDevice, string guid)
        {

            // Any exception is traced and swallowed, so the caller continues; anything serialized
            // before the failure stays saved.
            try
            {
                GarlanixTracer.TraceInformation("Start");

                if (pluginDevice == null)
                {
                    // With no device passed in, one is created from the factory for this DeviceId
                    // and guid.
                    pluginDevice = DeviceFactory.CreateDevice(DeviceId, guid);
                }

                GarlanixTracer.TraceInformation($"Reseting app profile: {guid} for device: {DeviceId} from plugin: {guid}");


                // Feature 0x1B04 drives the whole merge; a device without it is left untouched.
                Feature pluginFeature1B04 = pluginDevice.Features.FirstOrDefault(f => f.FeatureId == 0x1B04);

                if (pluginFeature1B04 != null)
                {
                    PluginDevice foundPluginDevice = CoreWindow.Actual.PluginManifestScanner.GetPluginDeviceByGuid(DeviceId, guid);
                    if (foundPluginDevice != null)
                    {
                        GarlanixTracer.TraceInformation($"Found supported plugin: {guid} for device: {DeviceId}");

                        bool b1B04Change = false;
                        bool b2150Change = false;

                        b1B04Change = CopyAllSupportedControlIds(pluginFeature1B04, foundPluginDevice);


                        Feature feature2150 = pluginDevice.Features.FirstOrDefault(f => f.FeatureId == 0x2150);


                        // A blank guid saves device-wide settings and sends notifications without
                        // a profile; any other guid saves and notifies for that profile.
                        if (string.IsNullOrWhiteSpace(guid))
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, false);

                            if (b1B04Change)
                            {
                                // The manager is told about the 0x1B04 change only if a task was
                                // actually copied, and only after serialization.
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x1B04, 0);
                            }
                            if (b2150Change)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x2150, 0);
                            }
                        }
                        else
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, guid);

                            if (b1B04Change)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x1B04, 0, guid);
                            }
                            if (b2150Change)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x2150, 0, guid);
                            }
                        }
                    }
                    else
                    {
                        // With no plugin device found for the guid, nothing is copied or saved.
                        GarlanixTracer.TraceInformation($"Failed to match supported plugin: {guid} for device: {DeviceId} with profile: {guid}");
                    }

                }
            }
            catch (Exception ex)
            {
                GarlanixTracer.TraceException(ex);
            }
        }
    }

}
