/*
 * Builds the settings view for the mouse with device id 0x2b028 on top of DeviceMouseBase. The
 * constructor hands the view's named XAML elements to the base class's Base* properties and uses
 * the extended id to decide whether the plugin onboarding and guided tour are shown; the overrides
 * add tab, flow screen-arrangement and onboarding behaviour. When feature options are reset to
 * defaults, ResetPluginTasks looks at the selected app profile. If the plugin manifest scanner
 * supports that application, MergePluginProfileSettings copies the plugin's default tasks onto the
 * device's 0x1B04 control ids and 0x2150 thumbwheel action, serializes the device and tells the
 * core about each feature that changed. The state shared with the base class is DeviceModel,
 * SelectedAppProfile and CoreWindow.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using FenleRix.Controls;
using FenleRix.IPC;
using FenleRix.Models;
using FenleRix.Models.Assignments;
using FenleRix.Models.Device;
using FenleRix.Models.Device.Features;
using FenleRix.Models.Device.Gestures;
using FenleRix.Properties;
using FenleRix.Util;
using LanbeTro;
using LanbeTro.Helpers;
using LanbeTro.Models;

namespace FenleRix.Views
{
    /// <summary>
    /// Interaction logic for Device2b028View.xaml
    /// </summary>
    public partial class Device2b028View : DeviceMouseBase
    {
        /// <summary>
        /// Passed to the base constructor and used for the flow and host-switch requests sent from
        /// this view.
        /// </summary>
        public const uint DEVICE_ID = 0x2b028;

        /// <summary>
        /// Extended id for which the constructor hides the onboarding installer and guided tour,
        /// and DeviceBase_Loaded skips the first-run tutorial.
        /// </summary>
        private static uint _herzogMacExtId = 3;

        /// <summary>
        /// Only builds the XAML tree; none of the Base* links, merged resources or profile state
        /// set by the other constructor are assigned here.
        /// </summary>
        public Device2b028View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initial load constructor
        /// </summary>
        /// <param name="parent">View's parent</param>
        /// <param name="devId">Device Id</param>
        public Device2b028View(ICoreUI parent, uint devId, uint extId)
            : base(parent, DEVICE_ID, IPC.Types.DeviceType.Mouse, extId)
        {
            LogiTracer.TraceInformation(
                String.Format(
                    "{0:x} : {1} ctor - Initialize",
                    DEVICE_ID,
                    extId
                )
            );

            // The named elements read below stay null until InitializeComponent has loaded the
            // XAML, so this call must come first.
            InitializeComponent();

            // Bindings in the XAML resolve against this view's own properties.
            this.DataContext = this;

            // 0x1B04 speciality features for controller plugins
            _customGestureFeatureId = 0x1B04;

            // The base class reaches the view's elements only through these Base* properties, so
            // each assignment links a XAML element to shared base logic.
            BasePresentationGrid = PresentationGrid;
            BaseProductImage = ProductImage;

            // Tab Control
            BaseDeviceTabShade = this.DeviceTabShade;
            BaseDeviceTabControl = this.DeviceTabControl;

            BaseFirstTabItem = this.FirstTabItem;
            BaseSecondTabItem = this.SecondTabItem;
            BaseFirstTabContent = this.FirstTabContent;
            BaseSecondTabContent = this.SecondTabContent;

            // Flow
            BaseThirdTabItem = this.ThirdTabItem;
            BaseThirdTabContent = this.ThirdTabContent;
            // Separate swap checkbox
            BaseGlobalButtonSwapCheckbox = this.GlobalButtonSwapCheckbox;

            BaseIsTabContentSeparated = true;

            BasePointClickOptionsList = PointClickOptionsList;
            // The same checkbox is assigned to both BaseGlobalButtonSwapCheckbox and
            // BaseButtonSwapCheckbox.
            BaseButtonSwapCheckbox = GlobalButtonSwapCheckbox;

            BaseAppProfStripPanel = AppProfileControl;
            // DeviceBase_Loaded, ShowDeviceOnboardingControl and PluginInstallationStateResults
            // all drive this control through BaseTutorialControl.
            BaseTutorialControl = HerzogPluginOnboardingInstaller;

            // Resource Dictionaries
            foreach (ResourceDictionary d in BaseDictionaries)
            {
                // Merging the base dictionaries makes their resource keys available to the
                // elements of this view.
                this.Resources.MergedDictionaries.Add(d);
            }

            IsWatchTutorialsButtonVisible = false;

            // Extended id 3 collapses the installer and hides the tour; any other value, for
            // example 0 or 1, shows the tour.
            if (extId == _herzogMacExtId)
            {
                // Turn off Herzog Plugin Onboarding Installer
                HerzogPluginOnboardingInstaller.Visibility = Visibility.Collapsed;

                // Do not display Guided Tour
                IsFeatureTourButtonVisible = false;
            }
            else
            {
                // Display Guided tour
                IsFeatureTourButtonVisible = true;
            }

            IsPluginEnabledDevice = true;

            // True only when GetProfileGuid returns a non-empty string; null or "" gives false.
            this.InAppProfile = !String.IsNullOrEmpty(GetProfileGuid());
        }

        protected override void DeviceBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            base.DeviceBase_Loaded(sender, e);

            // The flag is written before onboarding starts, so the next load sees it and skips the
            // tutorial even if onboarding is left unfinished.
            if (ExtendedId != _herzogMacExtId && !RegistryHelper.HasSeenPluginTutorial(DeviceId))
            {
                RegistryHelper.HasSeenPluginTutorial(DeviceId, true);

                BaseTutorialControl.StartOnboarding();
                BaseTutorialControl.ShowOnboarding();
            }
        }

        /// <summary>
        /// The three requests go to the manager before base.AddedToView runs; the function-key
        /// request uses 0 where the other two use DEVICE_ID.
        /// </summary>
        public override void AddedToView(bool fromDevSel)
        {
            // for F-Lock C*F+6: Global control
            PostToMgr.SendGetFnKeyCompatiblePair(0);
            // for flow: get the current host name
            PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
            PostToMgr.SendGetHostSwitchInfo(DEVICE_ID);
            base.AddedToView(fromDevSel);
        }

        protected override void DeviceTab_Changed(object sender, SelectionChangedEventArgs e)
        {
            // The base handler runs on every selection change, including one that only removes
            // items.
            base.DeviceTab_Changed(sender, e);
            // Clearing the selection leaves only the base handler to run.
            if (e.AddedItems.Count != 1)
            {
                return;
            }

            // This assumes the added item's Tag is set; a null Tag would throw here.
            if (((TabItem)e.AddedItems[0]).Tag.ToString() == "SecondTabContent")
            {
                // On the second tab, the side image is dimmed to 0.30 while DisablePointScrollUI
                // is set and fully opaque otherwise; every other tab sets it back to 1.
                if (DisablePointScrollUI)
                {
                    this.SideViewImage.Opacity = 0.30;
                }
                else
                {
                    this.SideViewImage.Opacity = 1;
                }
            }
            else
            {
                this.SideViewImage.Opacity = 1;
            }

            // for flow
            if (e.AddedItems.Count == 1 && (e.AddedItems[0] as TabItem).Header.Equals(CoreWindow.Actual.TryFindResource("DeviceSettings:Flow")))
            {
                // The flow tab is recognised by comparing its header with the
                // "DeviceSettings:Flow" resource; on a match the host info is requested again and
                // the app profile is cleared by passing null.
                PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
                SetAppProfile(null);
            }
        }

        public override void ShowScreenArrangementControl()
        {
            LogiTracer.TraceInformation("Device2b028View.ShowScreenArrangementControl()");

            base.ShowScreenArrangementControl();

            // If the key is missing or the resource is not a Storyboard, the result is null and
            // the animation is skipped, while the base behaviour above still runs.
            var story = FlowControlContainerFade.TryFindResource("ShowScreenArrangement") as Storyboard;
            if (story != null)
            {
                story.Begin();
            }
        }

        public override void HideScreenArrangementControl()
        {
            LogiTracer.TraceInformation("Device2b028View.HideScreenArrangementControl()");

            base.HideScreenArrangementControl();

            Storyboard story = FlowControlContainerFade.TryFindResource("HideScreenArrangement") as Storyboard;
            if (story != null)
            {
                story.Begin();
            }
        }

        public override void FadeInScreenArrangementControl()
        {
            LogiTracer.TraceInformation("Device2b028View.FadeInScreenArrangementControl()");

            base.FadeInScreenArrangementControl();

            // Uses the "FadeInScreenArrangementSlow" key, with the same null handling as the show
            // and hide methods.
            Storyboard story = FlowControlContainerFade.TryFindResource("FadeInScreenArrangementSlow") as Storyboard;
            if (story != null)
            {
                story.Begin();
            }
        }

        public override void ShowDeviceOnboardingControl(PluginOnboardingInstallerStates crownTutorialState)
        {
            LogiTracer.TraceInformation("Start");

            // Onboarding always starts. Application scanning is shown only in the
            // ReadyForPluginApplicationScanning state; any other state only starts the onboarding.
            BaseTutorialControl.StartOnboarding();

            if (crownTutorialState == PluginOnboardingInstallerStates.ReadyForPluginApplicationScanning)
            {
                BaseTutorialControl.ShowApplicationScanning();
            }
        }

        ///<summary>
        /// plugin installation state callback.
        ///</summary>
        public override void PluginInstallationStateResults(PluginInstalationStateEventArgs e)
        {
            LogiTracer.TraceInformation("Start");

            // Forwards the installation state to the onboarding control, which reacts to it.
            BaseTutorialControl.PluginInstallationStatusChanged(e);
        }

        protected override void ResetFeatureOptions(bool restoreDefaults)
        {
            LogiTracer.TraceInformation("Start");

            base.ResetFeatureOptions(restoreDefaults);

            // Runs after the base reset on every call, but does nothing unless restoreDefaults is
            // true.
            ResetPluginTasks(restoreDefaults);
        }

        protected virtual void ResetPluginTasks(bool restoreDefaults)
        {
            LogiTracer.TraceInformation(@"restore defaults:" + restoreDefaults.ToString());

            if (restoreDefaults)
            {
                Models.Device.Device pluginAppProf = this.DeviceModel.Device;

                // set hint profile guid to target type plugin in core.
                string guid = "9ce6ef53-2501-4ecc-93fe-06a076b1695e";

                // use the selected app profile if a plugin supports it
                string appId = String.Empty;
                // All conditions must hold: app profiles are enabled, a profile is selected, and
                // AppProfileDict has a non-null entry under its UniqueId. ContainsKey is checked
                // first so the indexer cannot throw for a missing key.
                if (IsAppProfilesEnabled && this.SelectedAppProfile != null && DeviceModel.AppProfileDict.ContainsKey(SelectedAppProfile.UniqueId) && DeviceModel.AppProfileDict[SelectedAppProfile.UniqueId] != null)
                {
                    appId = this.SelectedAppProfile.UniqueId;
                    pluginAppProf = this.DeviceModel.AppProfileDict[appId];

                    // Only when the scanner reports the application as supported for this device
                    // does the guid become the app id and the merge run; otherwise nothing is
                    // written.
                    if (this.CoreWindow.Actual.PluginManifestScanner.IsPluginSupportedApplicationForDevice(DeviceId, appId))
                    {
                        guid = appId;

                        MergePluginProfileSettings(pluginAppProf, guid);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if at least one control id received a task. Each plugin control's hex
        /// IdAsString is converted to a uint and matched against the Id values in the feature's
        /// ControlIds.
        /// </summary>
        private bool CopyAllSupportedControlIds(Feature feature1b04, PluginDevice pluginDevice)
        {
            LogiTracer.TraceInformation("Start");

            bool updated = false;
            // A null ControlIds list returns false and changes nothing.
            if (pluginDevice.Defaults.ControlIds == null)
            {
                return updated;
            }

            foreach (PluginControlId pluginControlId in pluginDevice.Defaults.ControlIds)
            {
                // Plugin control ids that have no matching entry in the feature are skipped.
                ControlId controlId = feature1b04.ControlIds.FirstOrDefault((c) => c.Id == NumberHelper.ConvertHexStringToUint(pluginControlId.IdAsString));
                if (controlId != null)
                {
                    PluginTask pluginTask = pluginDevice.Tools.PluginTasks.FirstOrDefault(t => t.Name == pluginControlId.DefaultTask);
                    // The matching core default task is looked up for the plugin task named by
                    // DefaultTask. If no core task is found, the control keeps its current task
                    // and the flag is not set.
                    Models.Assignments.Task deviceTask = CoreWindow.Actual.PluginManifestScanner.GetTaskFromCoreDefaults(CoreWindow.CoreModel.Defaults.Tasks, pluginTask);
                    if (deviceTask != null)
                    {
                        controlId.Task = Models.Assignments.Task.ConvertFromPluginTask(deviceTask, pluginTask);
                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Returns the Id of the first default action group that holds an action with the task's
        /// TaskId. If no group does, it falls back to the task's TaskClass.
        /// </summary>
        private string GetActionId(Models.Assignments.Task deviceTask)
        {
            foreach (Models.Assignments.ActionGroup actionGroup in CoreWindow.CoreModel.Defaults.ActionGroups)
            {
                if (actionGroup.Actions.FirstOrDefault(t => t.TaskId == deviceTask.TaskId) != null)
                {
                    return actionGroup.Id;
                }
            }

            return deviceTask.TaskClass;
        }

        /// <summary>
        /// Sets updatedThumbwheel to true only when a task is applied and never resets it, so the
        /// caller's initial false survives a null action or an unmatched task.
        /// </summary>
        private void GetMatchingThumbwheelGestureAction(PluginDevice pluginDevice, GestureAction gestureAction, string defaultTask, ref bool updatedThumbwheel)
        {
            if (gestureAction != null)
            {
                PluginTask pluginTask = pluginDevice.Tools.PluginTasks.FirstOrDefault(t => t.Name == defaultTask);
                Models.Assignments.Task deviceTask = CoreWindow.Actual.PluginManifestScanner.GetTaskFromCoreDefaults(CoreWindow.CoreModel.Defaults.Tasks, pluginTask);
                if (deviceTask != null)
                {
                    gestureAction.Task = Models.Assignments.Task.ConvertFromPluginTask(deviceTask, pluginTask);

                    // action id of the default action group holding the task
                    gestureAction.Id = GetActionId(deviceTask);
                    updatedThumbwheel = true;
                }
            }
        }

        private bool CopyThumbwheelTask(Feature feature2150, PluginDevice pluginDevice)
        {
            LogiTracer.TraceInformation("Start");

            bool updatedThumbwheel = false;

            // Missing Thumbwheel or Rotate defaults return false without touching the feature.
            if (pluginDevice.Defaults.Thumbwheel == null || (pluginDevice.Defaults.Thumbwheel.Rotate == null))
            {
                LogiTracer.TraceInformation("Plugin is missing thumbwheel information");
                return updatedThumbwheel;
            }

            string defaultTask = pluginDevice.Defaults.Thumbwheel.Rotate.DefaultTask;

            // Only the ActionGroup of the Standard configuration is updated.
            GetMatchingThumbwheelGestureAction(pluginDevice, feature2150.Configuration.Standard.ActionGroup, defaultTask, ref updatedThumbwheel);

            return updatedThumbwheel;
        }

        /// <summary>
        /// reset PluginProfile settings
        /// </summary>
        protected override void MergePluginProfileSettings(Models.Device.Device pluginDevice, string guid)
        {
            // Any exception is logged and not rethrown, so callers such as ResetPluginTasks carry
            // on.
            try
            {
                LogiTracer.TraceInformation("Start");

                bool updatedControlLists = false;
                bool updatedThumbwheel = false;

                // A null device is replaced by one that DeviceFactory creates for this DeviceId
                // and guid.
                if (pluginDevice == null)
                {
                    pluginDevice = DeviceFactory.CreateDevice(DeviceId, guid);
                }

                LogiTracer.TraceInformation(string.Format("Reseting app profile: {0} for device: {1} from plugin: {2}", guid, DeviceId, guid));

                // Get the custom gesture feature 0x1B04
                Feature feature1b04 = pluginDevice.Features.FirstOrDefault(f => f.FeatureId == 0x1B04);

                // Without the 0x1B04 feature nothing is copied, serialized or sent, even if the
                // thumbwheel feature is present.
                if (feature1b04 != null)
                {
                    // get the PluginDevice from the pluginscanner model.
                    PluginDevice pluginDevicePlugin = CoreWindow.Actual.PluginManifestScanner.GetPluginDeviceByGuid(DeviceId, guid);

                    // A null result means no plugin matched this DeviceId and guid, and only a log
                    // line is written.
                    if (pluginDevicePlugin != null)
                    {
                        LogiTracer.TraceInformation(string.Format("Found supported plugin: {0} for device: {1}", guid, DeviceId));

                        // get equivalent FenleRix.Models.Device.Features.ControlId from LanbeTro.Models.PluginControlId by controlId
                        // then apply PluginTask by Name match with control task name

                        updatedControlLists = CopyAllSupportedControlIds(feature1b04, pluginDevicePlugin);

                        // 0x2150 Thumb Wheel
                        Feature feature2150 = pluginDevice.Features.FirstOrDefault(f => f.FeatureId == 0x2150);

                        // The thumbwheel feature is optional; without it, only the control ids are
                        // copied.
                        if (feature2150 != null)
                        {
                            updatedThumbwheel = CopyThumbwheelTask(feature2150, pluginDevicePlugin);
                        }

                        // A blank guid selects the serialize and notify overloads without a guid;
                        // any other value uses the guid-keyed overloads. Notifications go out only
                        // for the features whose copy reported a change. For example, updated
                        // control ids with an unchanged thumbwheel send only the 0x1B04 message.
                        if (string.IsNullOrWhiteSpace(guid))
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, false);

                            if (updatedControlLists)
                            {
                                // send to the core that the plugin application has changed
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x1B04, 0);
                            }

                            if (updatedThumbwheel)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x2150, 0);
                            }
                        }
                        else
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, guid);

                            if (updatedControlLists)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x1B04, 0, guid);
                            }

                            if (updatedThumbwheel)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x2150, 0, guid);
                            }
                        }
                    }
                    else
                    {
                        LogiTracer.TraceInformation(string.Format("Failed to match supported plugin: {0} for device: {1} with profile: {2}", guid, DeviceId, guid));
                    }
                }
            }
            catch (Exception ex)
            {
                LogiTracer.TraceException(ex);
            }
        }
    }
}
