/*
 * The view for the mouse whose ID is 0x006B01D binds its XAML elements into the base class's
 * slots, then handles loading, tab changes, screen-arrangement animations, onboarding and
 * plugin-profile resets. Loading shows the plugin tutorial once per device ID and then makes sure
 * the stored device and its app profiles carry the expected app settings. Restoring defaults runs
 * ResetFeatureOptions, then ResetPluginTasks, MergePluginProfileSettings and
 * CopyAllSupportedControlIds. That chain copies plugin default tasks into feature 0x1B04's control
 * IDs, saves the device and tells the manager. DuoLink onboarding subscribes to the shared
 * onboarding control and unsubscribes on close, timeout or cancel.
 */
namespace FenleRix.Views
{
    using FenleRix;
    using FenleRix.Controls;
    using FenleRix.Controls.Onboarding;
    using FenleRix.IPC.Types;
    using FenleRix.Models.Device;
    using FenleRix.Models.Device.Features;
    using FenleRix.Util;
    using LanbeTro;
    using LanbeTro.Helpers;
    using LanbeTro.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Xml;
    using System.Windows.Media.Animation;
    using FenleRix.Controls.Flow;
    using FenleRix.Controls.Plugins;

    /// <summary>
    /// Device view for the 6b01d mouse
    /// </summary>
    public partial class Device6b01dView : DeviceMouseBase
    {
        /// <summary>
        /// The device ID.
        /// </summary>
        public const uint DEVICE_ID = 0x006B01D;

        /// <summary>
        /// Only loads the XAML. None of the base bindings, the DataContext or the gesture feature
        /// ID that the other constructor sets are applied here.
        /// </summary>
        public Device6b01dView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Device6b01dView"/> class.
        /// </summary>
        /// <param name="parent">The parent of the UI.</param>
        /// <param name="devId">The device ID.</param>
        /// <param name="extId">The extended ID.</param>
        public Device6b01dView(ICoreUI parent, uint devId, uint extId) : base(parent, DEVICE_ID, FenleRix.IPC.Types.DeviceType.Mouse, extId)
        {
            GarlanixTracer.TraceInformation(string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId));

            InitializeComponent();

            // Setting the view itself as DataContext lets the XAML bind directly to this view's
            // properties.
            DataContext = this;

            //Custom Gesture Feature ID
            _customGestureFeatureId = 0x1B04;

            // Define name bindings to Base Control
            this.BasePresentationGrid = this.PresentationGrid;
            // These assignments give the base class handles on this layout's named elements, so
            // shared base logic works on this view's controls.
            this.BaseProductImage = this.ProductImage;

            this.BaseDeviceTabShade = this.DeviceTabShade;
            this.BaseDeviceTabControl = this.DeviceTabControl;
            this.BaseFirstTabItem = this.FirstTabItem;
            this.BaseSecondTabItem = this.SecondTabItem;
            this.BaseFirstTabContent = this.FirstTabContent;
            this.BaseSecondTabContent = this.SecondTabContent;
            this.BaseThirdTabItem = this.ThirdTabItem;
            this.BaseThirdTabContent = this.ThirdTabContent;
            this.BaseGlobalButtonSwapCheckbox = this.GlobalButtonSwapCheckbox;

            this.BaseIsTabContentSeparated = true;

            this.BasePointClickOptionsList = this.PointClickOptionsList;
            // Both the global and the per-view button-swap slots point at the same
            // GlobalButtonSwapCheckbox.
            this.BaseButtonSwapCheckbox = this.GlobalButtonSwapCheckbox;

            this.BaseAppProfStripPanel = this.AppProfileControl;
            // The plugin onboarding installer becomes the tutorial control that DeviceBase_Loaded,
            // ShowDeviceOnboardingControl and PluginInstallationStateResults drive.
            this.BaseTutorialControl = this.HerzogPluginOnboardingInstaller;

            // Define FnGesture Toggle button
            _fnGestureButton = FnGestureToggleButton;

            // Base dictionaries are merged into this view's own resources, so resource lookups
            // from this view's XAML can resolve them.
            foreach (ResourceDictionary dict in this.BaseDictionaries)
            {
                this.Resources.MergedDictionaries.Add(dict);
            }

            IsFeatureTourButtonVisible = true;

            IsPluginEnabledDevice = true;
            // The view counts as being in an app profile whenever GetProfileGuid returns a
            // non-empty string.
            InAppProfile = !string.IsNullOrEmpty(GetProfileGuid());
        }

        /// <summary>
        /// Runs the base load first. The tutorial check and enablePlugin then run on every load.
        /// </summary>
        protected override void DeviceBase_Loaded(object sender, RoutedEventArgs e)
        {
            base.DeviceBase_Loaded(sender, e);

            //Show onboarding the first time a device is added, but not each time the device view is shown
            if (!RegistryHelper.HasSeenPluginTutorial(DeviceId))
            {
                // The seen flag is written before the tutorial is shown. Any later load of the
                // same device ID skips it, even if this showing is dismissed early.
                RegistryHelper.HasSeenPluginTutorial(DeviceId, true);

                BaseTutorialControl.StartOnboarding();
                BaseTutorialControl.ShowOnboarding();
            }

            // Adds any missing app settings to the stored device and its profiles, saving each
            // change.
            enablePlugin();
        }

        public override void AddedToView(bool fromDevSel)
        {
            // Asks the manager for Fn-key pairing, Flow host and host-switch information, then
            // lets the base handle the addition.
            PostToMgr.SendGetFnKeyCompatiblePair();
            PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
            PostToMgr.SendGetHostSwitchInfo(DEVICE_ID);

            base.AddedToView(fromDevSel);
        }

        /// <summary>
        /// Handles changes of the device tab
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        protected override void DeviceTab_Changed(object sender, SelectionChangedEventArgs e)
        {
            base.DeviceTab_Changed(sender, e);
            // Clearing the selection leaves only the base handler to run.
            if (e.AddedItems.Count != 1)
            {
                return;
            }

            // The tab selection is read from the added item, and its Tag must be non-null for the
            // comparison below.
            var tabItem = ((TabItem)e.AddedItems[0]);
            // The Tag is compared as a string. On the tab tagged "SecondTabContent", the side
            // image is dimmed to 0.3 when point-scroll UI is disabled. On every other tab it is
            // fully opaque.
            if (tabItem.Tag.ToString() == "SecondTabContent")
            {
                if (DisablePointScrollUI)
                {
                    //Dim the image, because point scroll is disabled
                    SideViewImage.Opacity = 0.3;
                }
                else
                {
                    SideViewImage.Opacity = 1;
                }
            }
            else
            {
                SideViewImage.Opacity = 1;
            }

            // Clear app profile filter if the USER switches to flow tab
            if (e.AddedItems.Count == 1 && ((TabItem)e.AddedItems[0]).Header.Equals(CoreWindow.Actual.TryFindResource("DeviceSettings:Flow")))
            {
                // On the Flow tab, identified by matching the header to the "DeviceSettings:Flow"
                // resource, host info is requested again and the app profile is cleared with null.
                PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
                SetAppProfile(null);
            }
        }

        /// <summary>
        /// Shows the screen arrangement control.
        /// </summary>
        public override void ShowScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation("Device6b01dView.ShowScreenArrangementControl()");

            base.ShowScreenArrangementControl();

            // The storyboard is looked up from FlowControlContainerFade's resources. If it is
            // absent, no animation plays, but the base method has already run.
            var sb = FlowControlContainerFade.TryFindResource("ShowScreenArrangement") as Storyboard;
            if (sb != null)
            {
                sb.Begin();
            }
        }

        /// <summary>
        /// Hides the screen arrangement control.
        /// </summary>
        public override void HideScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation("Device6b01dView.HideScreenArrangementControl()");

            base.HideScreenArrangementControl();

            // Same lookup pattern as the show path. A missing "HideScreenArrangement" storyboard
            // just skips the animation.
            var sb = FlowControlContainerFade.TryFindResource("HideScreenArrangement") as Storyboard;
            if (sb != null)
            {
                sb.Begin();
            }
        }

        /// <summary>
        /// Fade In the screen arrangement control.
        /// </summary>
        public override void FadeInScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation("Device6b01dView.FadeInScreenArrangementControl()");

            base.FadeInScreenArrangementControl();

            // Uses the slow fade-in storyboard, which is likewise skipped if not found.
            var sb = FlowControlContainerFade.TryFindResource("FadeInScreenArrangementSlow") as Storyboard;

            if (sb != null)
            {
                sb.Begin();
            }
        }

        /// <summary>
        /// Shows the crown tutorial control.
        /// </summary>
        /// <param name="crownTutorialState">State of the crown tutorial.</param>
        public override void ShowDeviceOnboardingControl(PluginOnboardingInstallerStates crownTutorialState)
        {
            GarlanixTracer.TraceInformation("Start");

            BaseTutorialControl.StartOnboarding();
            // Onboarding always starts. The application-scanning screen is added only in the
            // waiting-for-elevation state.
            if (crownTutorialState == PluginOnboardingInstallerStates.PluginInstallWaitingForElevating)
            {
                BaseTutorialControl.ShowApplicationScanning();
            }
        }

        public override void PluginInstallationStateResults(PluginInstalationStateEventArgs e)
        {
            GarlanixTracer.TraceInformation("Start");

            // Forwards each installation state change straight to the tutorial control.
            BaseTutorialControl.PluginInstallationStatusChanged(e);
        }

        /// <summary>
        /// When user clicks "Restore Device Defaults", this function gets called so that the specific device should reset its feature options
        /// </summary>
        protected override void ResetFeatureOptions(bool restoreDefaults)
        {
            GarlanixTracer.TraceInformation("Start");

            //Call the base first restoring device settings
            base.ResetFeatureOptions(restoreDefaults);

            // Runs after the base reset, so plugin tasks are applied on top of the restored device
            // settings.
            ResetPluginTasks(restoreDefaults);
        }

        #region crowctl
        protected virtual void ResetPluginTasks(bool restoreDefaults)
        {
            GarlanixTracer.TraceInformation("restore defaults:" + restoreDefaults);

            // Does nothing unless restoreDefaults is true. It also needs app profiles enabled and
            // a selected profile whose UniqueId maps to a non-null device in AppProfileDict.
            if (restoreDefaults)
            {
                Device pluginDevice = DeviceModel.Device;
                string guid = "9ce6ef53-2501-4ecc-93fe-06a076b1695e";
                string profileId = string.Empty;
                        
                if (IsAppProfilesEnabled &&
                    SelectedAppProfile != null && 
                    DeviceModel.AppProfileDict.ContainsKey(SelectedAppProfile.UniqueId) && 
                    DeviceModel.AppProfileDict[SelectedAppProfile.UniqueId] != null)
                {
                    profileId = SelectedAppProfile.UniqueId;
                    pluginDevice = DeviceModel.AppProfileDict[profileId];

                    // A merge happens only when the manifest scanner reports the profile's
                    // application as supported for this device. The profile's UniqueId is then
                    // passed as guid, and its profile device as the target.
                    if (CoreWindow.Actual.PluginManifestScanner.IsPluginSupportedApplicationForDevice(DeviceId, profileId))
                    {
                        guid = profileId;
                        MergePluginProfileSettings(pluginDevice, guid);
                    }
                }
            }
        }

        private bool CopyAllSupportedControlIds(
                Feature feature1b04,
                PluginDevice pluginDevice)
        {
            // Returns true when at least one control ID received a new task. The caller uses this
            // to decide whether to notify the manager.
            GarlanixTracer.TraceInformation("Start");

            var hasBeenUpdated = false;

            // A plugin without default control IDs leaves the feature untouched and reports false.
            if (pluginDevice.Defaults.ControlIds == null)
            {
                return hasBeenUpdated;
            }

            // We have so many control ids we need to make sure we pull all of them from the plugin in rather than just attaching to the featureData32
            foreach (PluginControlId pluginControlId in pluginDevice.Defaults.ControlIds)
            {
                // Each plugin ID is parsed from its hex string and matched against the feature's
                // numeric Id. Plugin IDs with no matching control are skipped, and if ids repeat,
                // only the first match is updated.
                ControlId controlId32 = feature1b04.ControlIds.FirstOrDefault(c => c.Id == NumberHelper.ConvertHexStringToUint(pluginControlId.IdAsString));
                if (controlId32 != null)
                {
                    // The plugin task is chosen by its DefaultTask name and may be null if no tool
                    // task has that name. It is passed on as is.
                    PluginTask pluginTask = pluginDevice.Tools.PluginTasks.FirstOrDefault(t => t.Name == pluginControlId.DefaultTask);

                    FenleRix.Models.Assignments.Task task = CoreWindow.Actual.PluginManifestScanner.GetTaskFromCoreDefaults(CoreWindow.CoreModel.Defaults.Tasks, pluginTask);
                    if (task != null)
                    {
                        // The converted task replaces the control's Task in place. This mutates
                        // the feature of the device the caller serializes next.
                        controlId32.Task = FenleRix.Models.Assignments.Task.ConvertFromPluginTask(task, pluginTask);

                        hasBeenUpdated = true;
                    }
                }
            }

            return hasBeenUpdated;
        }
        /// <summary>
        /// The whole merge sits in a try block, so any exception is traced and swallowed and the
        /// caller continues.
        /// </summary>
        protected override void MergePluginProfileSettings(Device pluginDevice, string guid)
        {
            try
            {
                GarlanixTracer.TraceInformation("Start");
                
                if (pluginDevice == null)
                {
                    // With no device supplied, one is created by the factory for this device ID
                    // and guid.
                    pluginDevice = DeviceFactory.CreateDevice(DeviceId, guid);
                }

                GarlanixTracer.TraceInformation(string.Format("Reseting app profile: {0} for device: {1} from plugin: {2}", guid, DeviceId, guid));

                // 0x1B04 is the same custom-gesture feature ID set in the constructor. A device
                // without that feature is left unchanged and unsaved.
                Feature feature1b04 = pluginDevice.Features.FirstOrDefault(f => f.FeatureId == 0x1B04);
                if (feature1b04 != null)
                {
                    // With no plugin device registered for this guid, nothing is copied or saved
                    // and only a trace is written.
                    PluginDevice pluginDeviceForGuid = CoreWindow.Actual.PluginManifestScanner.GetPluginDeviceByGuid(DeviceId, guid);
                    if (pluginDeviceForGuid != null)
                    {
                        GarlanixTracer.TraceInformation(string.Format("Found supported plugin: {0} for device: {1}", guid, DeviceId));

                        var ControlIdsUpdated = false;
                        var OnboardSettingsUpdated = false;

                        ControlIdsUpdated = CopyAllSupportedControlIds(feature1b04, pluginDeviceForGuid);

                        // A blank or whitespace guid saves the device without a profile key and
                        // sends notifications without a guid. Otherwise both the save and the
                        // notifications carry the guid. In both cases the device is saved even
                        // when no control changed, but the manager is told only when something
                        // did.
                        if (string.IsNullOrWhiteSpace(guid))
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, false);
                            if (ControlIdsUpdated)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x1B04, 0);
                            }
                            if (OnboardSettingsUpdated)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x2150, 0);
                            }
                        }
                        else
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, guid);
                            if (ControlIdsUpdated)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x1B04, 0, guid);
                            }
                            if (OnboardSettingsUpdated)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x2150, 0, guid);
                            }
                        }
                    }
                    else
                    {
                        GarlanixTracer.TraceInformation(string.Format("Failed to match supported plugin: {0} for device: {1} with profile: {2}", guid, DeviceId, guid));
                    }
                }
            }
            catch (Exception e)
            {
                GarlanixTracer.TraceException(e);
            }
        }
        #endregion crowctl

        #region DuoLink callbacks
        /// <summary>
        /// The Click event of the FnGestureHelpIcon.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void FnGestureHelpIcon_Click(object sender, RoutedEventArgs e)
        {
            // The help icon always opens the DuoLink tutorial, whether or not it was viewed
            // before.
            ShowDuolinkOnboarding();
        }

        /// <summary>
        /// The Checked event of the FnGestureToggleButton.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void FnGestureToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the toggle opens the tutorial only while the core window reports it as not
            // yet viewed.
            if (!CoreWindow.Actual.DuolinkTutorialViewed)
            {
                ShowDuolinkOnboarding();
            }
        }

        /// <summary>
        /// Show DuoLink Onboarding
        /// </summary>
        private void ShowDuolinkOnboarding()
        {
            GarlanixTracer.TraceInformation("Start");
            
            // Removing the handler before adding it keeps repeated calls from stacking duplicate
            // subscriptions on the shared onboarding control.
            CoreWindow.Actual.OnboardingCtl.OnboardingCommand -= OnboardingCtl_OnboardingCommand;
            CoreWindow.Actual.OnboardingCtl.OnboardingCommand += OnboardingCtl_OnboardingCommand;

            // Shows the DuoLink tutorial for this device and extended ID, with no extra argument.
            CoreWindow.MainWindow_ShowOnboarding(OnboardingTutorials.Duolink, DeviceId, ExtendedId, null);
        }

        /// <summary>
        /// Done, Cancel, or Timeout.  Stop listening to the onboarding control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnboardingCtl_OnboardingCommand(object sender, EventArgs e)
        {
            GarlanixTracer.TraceInformation("Device6b01dView.OnboardingCtl_OnboardingCommand() - Start");

            // The cast assumes the event args are OnboardingCommandEventArgs; any other type
            // throws here.
            switch (((OnboardingCommandEventArgs)e).CommandArg)
            {
                case OnboardingCommandEnum.Close:
                case OnboardingCommandEnum.TimeOUT:
                case OnboardingCommandEnum.ExecuteCanceled:
                    // Close, timeout and cancel detach the handler. Any other command keeps it
                    // listening for a later one.
                    CoreWindow.Actual.OnboardingCtl.OnboardingCommand -= OnboardingCtl_OnboardingCommand;

                    break;
                default:
                    break;
            }
        }
        #endregion DuoLink callbacks
        #region Private Function
        private void enablePlugin()
        {
            // default to AppProfiles enabled on to match behavior with mouse/kb
            bool appSettingFound = false;
            // Scans every entry without stopping early. Names are matched with string.Equals,
            // which is ordinal and case-sensitive.
            for (int i = 0; i < DeviceModel.Device.AppSettings.Count; i++)
            {
                if (DeviceModel.Device.AppSettings[i].Name.Equals("appProfilesEnabled"))
                    appSettingFound = true;
            }
            if (DeviceModel.Device.AppSettings.Count < 1 || appSettingFound == false)
            {
                // A missing "appProfilesEnabled" entry is added with the value "0". The device is
                // then saved at once under the main key, which is null.
                DeviceModel.Device.AppSettings.Add(new Parameter("appProfilesEnabled", "0"));
                DeviceFactory.SerializeDevice(DeviceModel.Device, null);
            }

            // default to AppSpecificPointScrollSettings = -1 / default to unsupported app
            appSettingFound = false;
            for (int i = 0; i < DeviceModel.Device.AppSettings.Count; i++)
            {
                if (DeviceModel.Device.AppSettings[i].Name.Equals("appSpecificPointScrollSettings"))
                    appSettingFound = true;
            }
            if (DeviceModel.Device.AppSettings.Count < 1 || appSettingFound == false)
            {
                // A missing "appSpecificPointScrollSettings" entry is added as "-1", which
                // triggers a second save if both settings were absent.
                DeviceModel.Device.AppSettings.Add(new Parameter("appSpecificPointScrollSettings", "-1"));
                DeviceFactory.SerializeDevice(DeviceModel.Device, null);
            }

            // default the pluginDevices to AppSpecificPointScrollSettings = -1 / default to unsupported app
            foreach (KeyValuePair<string, Device> item in DeviceModel.AppProfileDict)
            {
                var tmpPluginDevice = item.Value;
                // Null profile entries and profiles for other device IDs are skipped.
                if (tmpPluginDevice != null && tmpPluginDevice.DeviceId == DeviceId)
                {
                    appSettingFound = false;
                    for (int i = 0; i < tmpPluginDevice.AppSettings.Count; i++)
                    {
                        if (tmpPluginDevice.AppSettings[i].Name.Equals("appSpecificPointScrollSettings"))
                            appSettingFound = true;
                    }
                    if (DeviceModel.Device.AppSettings.Count < 1 || appSettingFound == false)
                    {
                        tmpPluginDevice.AppSettings.Add(new Parameter("appSpecificPointScrollSettings", "-1"));
                        // Each profile device is saved under its own dictionary key, so only that
                        // profile's stored copy changes.
                        DeviceFactory.SerializeDevice(tmpPluginDevice, item.Key);
                    }
                }
            }
        }

        #endregion Private Function
    }
}
