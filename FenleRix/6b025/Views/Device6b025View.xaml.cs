/*
 * Runs the settings view for one mouse model, identified by DEVICE_ID. Both constructors wire the
 * XAML elements into the DeviceMouseBase slots, pick a highlight colour from the extended id and
 * merge the base resource dictionaries. Tab changes, screen-arrangement animations and plugin
 * onboarding call the base handler first and then adjust this view. When a reset restores
 * defaults, ResetPluginTasks picks the selected app profile's device model. If the plugin manifest
 * scanner supports that app, MergePluginProfileSettings copies the plugin's default tasks onto
 * features 0x1b04 and 0x2150, serializes the model and posts change notices. Duolink onboarding
 * subscribes to the shared onboarding control and unsubscribes once the tutorial ends, is
 * cancelled or is exited.
 */
using FenleRix.Controls;
using FenleRix.Controls.Flow;
using FenleRix.Controls.Plugins;
using FenleRix.IPC;
using FenleRix.Models;
using FenleRix.Models.Assignments;
using FenleRix.Models.Device;
using FenleRix.Models.Device.Features;
using FenleRix.Models.Device.Gestures;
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
using System.Windows.Media.Animation;

/// @brief FenleRix.Views Namespace
namespace FenleRix.Views
{
    public partial class Device6b025View : DeviceMouseBase
    {
        /// <summary>
        /// Fixed id passed to the base constructor and sent with the flow and host-switch requests.
        /// The constructors log it in hex.
        /// </summary>
        public const uint DEVICE_ID = 0x6b025;

        private string _selected_highlightColor;
        /// <summary>
        /// Bound colour string. The setter raises PropertyChanged on every assignment, even when
        /// the value is the same.
        /// </summary>
        public string Selected_highlightColor
        {
            get { return _selected_highlightColor; }
            set
            {
                _selected_highlightColor = value;
                OnPropertyChanged("Selected_highlightColor");
            }
        }

        /// <summary>
        /// Maps extended ids to a colour string. The constructors fall back to the Default entry
        /// for ids not listed here. Default and White share "white", and Graphite and Rose share
        /// "#2f3132".
        /// </summary>
        public Dictionary<uint, string> extId_highlight_color_codes = new Dictionary<uint, string>()
        {
            {(uint)ExtendedDevices.Default, "white" },
            {(uint)ExtendedDevices.Graphite, "#2f3132" },
            {(uint)ExtendedDevices.GatesGray, "black" },
            {(uint)ExtendedDevices.White, "white" },
            {(uint)ExtendedDevices.Rose, "#2f3132" },
        };

        /// <summary>
        /// Create the view
        /// </summary>
        public Device6b025View()
        {

            // This constructor reads ExtendedId from the base, because it has no extended id
            // argument.
            GarlanixTracer.TraceInformation(string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, this.ExtendedId));
            InitializeComponent();
            // Binding to the view itself lets XAML bind directly to properties such as
            // Selected_highlightColor.
            this.DataContext = this;

            // The same feature id that MergePluginProfileSettings looks up for control
            // assignments.
            _customGestureFeatureId = 0x1b04;

            // The base class works through these Base* references, so they are set only after
            // InitializeComponent has created the named elements.
            this.BasePresentationGrid = this.PresentationGrid;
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
            // The same checkbox fills both the global and the plain button-swap slots.
            this.BaseButtonSwapCheckbox = this.GlobalButtonSwapCheckbox;
            this.BaseAppProfStripPanel = this.AppProfileControl;
            // DeviceBase_Loaded and the onboarding methods below drive the tutorial through this
            // reference.
            this.BaseTutorialControl = this.HerzogPluginOnboardingInstaller;
            // Example: an id listed as Graphite gets "#2f3132", while any id not in the map gets
            // the Default entry, "white".
            this.Selected_highlightColor = extId_highlight_color_codes.ContainsKey(this.ExtendedId) ? extId_highlight_color_codes[this.ExtendedId] : extId_highlight_color_codes[(uint)ExtendedDevices.Default];

            // Each base dictionary is merged into this view's resources, so lookups from XAML can
            // resolve its keys.
            foreach (ResourceDictionary dict in this.BaseDictionaries)
            {
                this.Resources.MergedDictionaries.Add(dict);
            }

            this.IsWatchTutorialsButtonVisible = false;
            this.IsFeatureTourButtonVisible = true;
            this.IsPluginEnabledDevice = true;
            // The view counts as being in an app profile when GetProfileGuid returns a non-empty
            // string.
            this.InAppProfile = !string.IsNullOrEmpty(this.GetProfileGuid());
        }

        /// <summary>
        /// The base always receives DEVICE_ID and the Mouse device type, together with the given
        /// extended id.
        /// </summary>
        public Device6b025View(ICoreUI parent, uint devId, uint extId)
            : base(parent, DEVICE_ID, FenleRix.IPC.Types.DeviceType.Mouse, extId)

        {
            // Rebuilds the colour map with the same entries as the field initializer.
            extId_highlight_color_codes = new Dictionary<uint, string>()
            {
                {(uint)ExtendedDevices.Default, "white" },
                {(uint)ExtendedDevices.Graphite, "#2f3132" },
                {(uint)ExtendedDevices.GatesGray, "black" },
                {(uint)ExtendedDevices.White, "white" },
                {(uint)ExtendedDevices.Rose, "#2f3132" },
            };

            GarlanixTracer.TraceInformation(string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId));
            InitializeComponent();
            this.DataContext = this;

            _customGestureFeatureId = 0x1b04;

            this.BasePresentationGrid = this.PresentationGrid;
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
            this.BaseButtonSwapCheckbox = this.GlobalButtonSwapCheckbox;
            this.BaseAppProfStripPanel = this.AppProfileControl;
            this.BaseTutorialControl = this.HerzogPluginOnboardingInstaller;
            // Unlike the parameterless constructor, this lookup uses the extId argument.
            this.Selected_highlightColor = extId_highlight_color_codes.ContainsKey(extId) ? extId_highlight_color_codes[extId] : extId_highlight_color_codes[(uint)ExtendedDevices.Default];

            foreach (ResourceDictionary dict in this.BaseDictionaries)
            {
                this.Resources.MergedDictionaries.Add(dict);
            }

            this.IsWatchTutorialsButtonVisible = false;
            this.IsFeatureTourButtonVisible = true;
            this.IsPluginEnabledDevice = true;
            this.InAppProfile = !string.IsNullOrEmpty(this.GetProfileGuid());
        }

        /// <summary>
        /// The plugin tutorial is shown only on the first load for this device id.
        /// </summary>
        protected override void DeviceBase_Loaded(object sender, RoutedEventArgs e)
        {
            base.DeviceBase_Loaded(sender, e);

             // The one-argument call serves as the check. The call with true records the flag
             // before the tutorial shows, so a later load does not show it again even if the
             // tutorial is left early.
             if (!RegistryHelper.HasSeenPluginTutorial(this.DeviceId))
            {
                RegistryHelper.HasSeenPluginTutorial(this.DeviceId, true);
                this.BaseTutorialControl.StartOnboarding();
                this.BaseTutorialControl.ShowOnboarding(); 
               
            }
        }

        /// <summary>
        /// The manager is asked for Fn-key, flow host and host-switch info before the base handles
        /// the view being added.
        /// </summary>
        public override void AddedToView(bool fromDevSel)
        {
            PostToMgr.SendGetFnKeyCompatiblePair(0);
            PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
            PostToMgr.SendGetHostSwitchInfo(DEVICE_ID);

            base.AddedToView(fromDevSel);
        }

        protected override void DeviceTab_Changed(object sender, SelectionChangedEventArgs e)
        {
            // The base handler always runs, including when the selection is cleared.
            base.DeviceTab_Changed(sender, e);
            // Clearing the selection leaves only the base handler to run.
            if (e.AddedItems.Count != 1)
            {
                return;
            }

            // Only the tab tagged "SecondTabContent" dims the side image, to 0.3, and only when
            // DisablePointScrollUI is set. Every other tab resets opacity to 1, so the dimming
            // does not carry over.
            if (((TabItem)e.AddedItems[0]).Tag.ToString() == "SecondTabContent")
            {
                //Update image
                if (this.DisablePointScrollUI)
                {
                    this.SideViewImage.Opacity = 0.3;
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

            // The Flow tab is matched by comparing its header with the "DeviceSettings:Flow"
            // resource. Selecting it refreshes the flow host info and clears the app profile.
            if (e.AddedItems.Count == 1 && ((TabItem)e.AddedItems[0]).Header.Equals(CoreWindow.Actual.TryFindResource("DeviceSettings:Flow")))
            {
                PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
                this.SetAppProfile(null);
            }
        }

        /// <summary>
        /// Shows the screen arrangement screen using animations.
        /// </summary>
        public override void ShowScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation("Device6b025View.ShowScreenArrangementControl()");

            // The base runs first, then the "ShowScreenArrangement" storyboard. If that resource
            // is not found, the animation is skipped without error.
            base.ShowScreenArrangementControl();

            Storyboard animation = FlowControlContainerFade.TryFindResource("ShowScreenArrangement") as Storyboard;

            if (animation != null)
            {
                animation.Begin();
            }
        }

        /// <summary>
        /// Hides the screen arrangement screen using animations
        /// </summary>
        public override void HideScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation("Device6b025View.HideScreenArrangementControl()");

            // Same order as showing: the base runs first, then the "HideScreenArrangement"
            // storyboard plays if it is found.
            base.HideScreenArrangementControl();

            Storyboard animation = FlowControlContainerFade.TryFindResource("HideScreenArrangement") as Storyboard;

            if (animation != null)
            {
                animation.Begin();
            }
        }

        /// <summary>
        /// Screen Arrangement Fade In animation.
        /// </summary>
        public override void FadeInScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation("Device6b025View.FadeInScreenArrangementControl()");

            // Uses the slow fade-in storyboard, which plays only when it is found.
            base.FadeInScreenArrangementControl();

            Storyboard animation = FlowControlContainerFade.TryFindResource("FadeInScreenArrangementSlow") as Storyboard;

            if (animation != null)
            {
                animation.Begin();
            }
        }

        /// <summary>
        /// Onboarding always starts. The application scan view is added only in the Scanning state.
        /// </summary>
        public override void ShowDeviceOnboardingControl(PluginOnboardingInstallerStates crownTutorialState)
        {
            GarlanixTracer.TraceInformation("Start");
            // start Loader
            this.BaseTutorialControl.StartOnboarding();

            if (crownTutorialState == PluginOnboardingInstallerStates.Scanning)
            {
                this.BaseTutorialControl.ShowApplicationScanning();
            }
        }

        public override void PluginInstallationStateResults(PluginInstalationStateEventArgs e)
        {
            GarlanixTracer.TraceInformation("Start");
            // The installation result is forwarded unchanged to the tutorial control.
            this.BaseTutorialControl.PluginInstallationStatusChanged(e);
        }

        protected override void ResetFeatureOptions(bool restoreDefaults)
        {
            GarlanixTracer.TraceInformation("Start");

            // The base features are reset before the plugin tasks, so plugin defaults are applied
            // on top of the restored settings.
            base.ResetFeatureOptions(restoreDefaults);
            this.ResetPluginTasks(restoreDefaults);
        }

        protected virtual void ResetPluginTasks(bool restoreDefaults)
        {
            GarlanixTracer.TraceInformation("restore defaults:" + restoreDefaults.ToString());

            // A reset that does not restore defaults leaves the plugin tasks alone.
            if (restoreDefaults == false)
            {
                return;
            }

            Device pluginDevice = this.DeviceModel.Device;
            string guid = "9ce6ef53-2501-4ecc-93fe-06a076b1695e";
            string currentProfileId = "";
            // Four conditions must all hold: app profiles enabled, a profile selected, its id
            // present in AppProfileDict, and a non-null entry for it. Otherwise nothing is merged.
            if (this.IsAppProfilesEnabled && this.SelectedAppProfile != null && this.DeviceModel.AppProfileDict.ContainsKey(this.SelectedAppProfile.UniqueId))
            {
                if (this.DeviceModel.AppProfileDict[this.SelectedAppProfile.UniqueId] != null)
                {
                    currentProfileId = this.SelectedAppProfile.UniqueId;
                    pluginDevice = this.DeviceModel.AppProfileDict[currentProfileId];

                    // Plugin settings are merged only when the scanner reports that this device's
                    // plugin supports the selected application.
                    bool pluginSupportedAppProfileSelected = this.CoreWindow.Actual.PluginManifestScanner.IsPluginSupportedApplicationForDevice(this.DeviceId, currentProfileId);
                    if (pluginSupportedAppProfileSelected)
                    {
                        guid = currentProfileId;
                        this.MergePluginProfileSettings(pluginDevice, guid);
                    }
                }
            }
        }

        /// <summary>
        /// For each plugin control id, the hex IdAsString is parsed and matched against the
        /// feature's controls. The plugin task named by DefaultTask is resolved against the core
        /// default tasks and converted into the control's Task. The method returns true if at least
        /// one control was changed. It returns false when the plugin lists no control ids.
        /// </summary>
        private bool CopyAllSupportedControlIds(Feature feature1b04, PluginDevice pluginDevice)
        {
            GarlanixTracer.TraceInformation("Start");

            bool updateDevice = false;

            PluginControlId[] pluginControlIds = pluginDevice.Defaults.ControlIds;
            if (pluginControlIds == null)
            {
                return updateDevice;
            }

            foreach (PluginControlId pluginControlId in pluginControlIds)
            {
                ControlId deviceControlIds = feature1b04.ControlIds.FirstOrDefault(c => c.Id == NumberHelper.ConvertHexStringToUint(pluginControlId.IdAsString));
                // Plugin ids that have no matching device control are skipped.
                if (deviceControlIds != null)
                {
                    PluginTask pluginTask = pluginDevice.Tools.PluginTasks.FirstOrDefault(t => t.Name == pluginControlId.DefaultTask);
                    Models.Assignments.Task deviceTask =
                    this.CoreWindow.Actual.PluginManifestScanner.GetTaskFromCoreDefaults(this.CoreWindow.CoreModel.Defaults.Tasks, pluginTask);

                    // A control keeps its current task when no core default task is resolved for
                    // it.
                    if (deviceTask != null)
                    {
                        deviceControlIds.Task = FenleRix.Models.Assignments.Task.ConvertFromPluginTask(deviceTask, pluginTask);
                        updateDevice = true;
                    }
                }
            }

            return updateDevice;
        }

        /// <summary>
        /// Sets the gesture's task from the plugin's default task. The gesture Id becomes the first
        /// default action group that contains the task's TaskId, or the task's TaskClass if no
        /// group has it. The ref flag is set only when a task is resolved. A null gestureAction
        /// leaves the flag as it was.
        /// </summary>
        private void GetMatchingThumbwheelGestureAction(PluginDevice pluginDevice, GestureAction gestureAction, string defaultTask, ref bool updatedThumbwheel)
        {
            if (gestureAction != null)
            {
                PluginTask thumbPluginTask = pluginDevice.Tools.PluginTasks.FirstOrDefault(t => t.Name == defaultTask);
                Models.Assignments.Task deviceTask = this.CoreWindow.Actual.PluginManifestScanner.GetTaskFromCoreDefaults(this.CoreWindow.CoreModel.Defaults.Tasks, thumbPluginTask);

                if (deviceTask != null)
                {
                    gestureAction.Task = FenleRix.Models.Assignments.Task.ConvertFromPluginTask(deviceTask, thumbPluginTask);

                    // Fallback id, used when no action group lists this task.
                    string actionGroupId = deviceTask.TaskClass;
                    foreach (ActionGroup actionGroup in this.CoreWindow.CoreModel.Defaults.ActionGroups)
                    {
                        TaskAction taskAction = actionGroup.Actions.FirstOrDefault(t => t.TaskId == deviceTask.TaskId);
                        if (taskAction != null)
                        {
                            actionGroupId = actionGroup.Id;
                            break;
                        }
                    }

                    gestureAction.Id = actionGroupId;
                    updatedThumbwheel = true;
                }
            }
        }

        /// <summary>
        /// Applies the plugin's thumbwheel rotate default to the standard configuration's action
        /// group. It returns true only if that gesture was updated.
        /// </summary>
        private bool CopyThumbwheelTask(Feature feature2150, PluginDevice pluginDevice)
        {
            GarlanixTracer.TraceInformation("Start");

            bool updateDevice = false;

            // Without both Thumbwheel and Rotate defaults, there is no task to copy.
            if (pluginDevice.Defaults.Thumbwheel == null || pluginDevice.Defaults.Thumbwheel.Rotate == null)
            {
                GarlanixTracer.TraceInformation("Plugin is missing thumbwheel information");
                return updateDevice;
            }

            GestureAction gestureAction = feature2150.Configuration.Standard.ActionGroup;
            GetMatchingThumbwheelGestureAction(pluginDevice, gestureAction, pluginDevice.Defaults.Thumbwheel.Rotate.DefaultTask, ref updateDevice);            
            return updateDevice;
        }

        //convert device plugin settings to core device model and serialize
        protected override void MergePluginProfileSettings(Device pluginDevice, string guid)
        {
            // Any exception is traced and not rethrown, so the reset calling this method carries
            // on.
            try
            {
                GarlanixTracer.TraceInformation("Start");

                // A null model is replaced with one that DeviceFactory creates for this device and
                // guid.
                if (pluginDevice == null)
                {
                    pluginDevice = DeviceFactory.CreateDevice(this.DeviceId, guid);
                }

                GarlanixTracer.TraceInformation(string.Format("Reseting app profile: {0} for device: {1} from plugin: {2}", guid, this.DeviceId, guid));

                // - Get model device 1b04
                Feature feature1b04 = pluginDevice.Features.FirstOrDefault(f => f.FeatureId == 0x1b04);
                // Without feature 0x1b04 nothing is merged or serialized, even if feature 0x2150
                // is present.
                if (feature1b04 != null)
                {
                    // The plugin manifest is looked up by device id and guid. If none is found,
                    // the only result is a trace message.
                    PluginDevice device = this.CoreWindow.Actual.PluginManifestScanner.GetPluginDeviceByGuid(this.DeviceId, guid);
                    if (device != null)
                    {
                        GarlanixTracer.TraceInformation(string.Format("Found supported plugin: {0} for device: {1}", guid, this.DeviceId));

                        bool updatedControlIds = false;
                        bool updatedThumbwheel = false;

                        // - Set supported controls
                        updatedControlIds = CopyAllSupportedControlIds(feature1b04, device);

                        // - Thumbwheel
                        Feature feature2150 = pluginDevice.Features.FirstOrDefault(f => f.FeatureId == 0x2150);
                        if (feature2150 != null)
                        {
                            updatedThumbwheel = CopyThumbwheelTask(feature2150, device);
                        }

                        // A blank guid saves the device-wide settings and sends notices without a
                        // profile. Any other guid saves and notifies for that profile. In both
                        // branches a notice goes out only for a feature whose tasks actually
                        // changed.
                        if (string.IsNullOrWhiteSpace(guid))
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, false);

                            if (updatedControlIds)
                            {
                                PostToMgr.SendFeatureSettingsChange(this.DeviceId, 0x1b04, 0);
                            }

                            if (updatedThumbwheel)
                            {
                                PostToMgr.SendFeatureSettingsChange(this.DeviceId, 0x2150, 0);
                            }
                        }
                        else
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, guid);

                            if (updatedControlIds)
                            {
                                PostToMgr.SendFeatureSettingsChange(this.DeviceId, 0x1b04, 0, guid);
                            }

                            if (updatedThumbwheel)
                            {
                                PostToMgr.SendFeatureSettingsChange(this.DeviceId, 0x2150, 0, guid);
                            }
                        }
                    }
                    else
                    {
                        GarlanixTracer.TraceInformation(string.Format("Failed to match supported plugin: {0} for device: {1} with profile: {2}", guid, this.DeviceId, guid));
                    }
                }
            }
            catch (Exception ex)
            {
                GarlanixTracer.TraceException(ex);
            }
        }

        private void FnGestureHelpIcon_Click(object sender, RoutedEventArgs e)
        {
            // The help icon always opens the Duolink tutorial.
            ShowDuolinkOnboarding();
        }

        private void FnGestureToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the toggle opens the tutorial only if it has not been viewed yet.
            if (!CoreWindow.Actual.DuolinkTutorialViewed)
            {
                ShowDuolinkOnboarding();
            }
        }

        private void ShowDuolinkOnboarding()
        {
            GarlanixTracer.TraceInformation("Start");
            // Removing the handler before adding it keeps one subscription, however many times
            // onboarding is opened.
            CoreWindow.Actual.OnboardingCtl.OnboardingCommand -= OnboardingCtl_OnboardingCommand;
            CoreWindow.Actual.OnboardingCtl.OnboardingCommand += OnboardingCtl_OnboardingCommand;
            CoreWindow.MainWindow_ShowOnboarding(OnboardingTutorials.Duolink, DeviceId, ExtendedId);
        }

        private void OnboardingCtl_OnboardingCommand(object sender, EventArgs e)
        {
            GarlanixTracer.TraceInformation("Device6b025View.OnboardingCtl_OnboardingCommand() - Start");
            // The shared control's event is typed as EventArgs, so the args are cast to the
            // onboarding command type.
            var eventArgs = (Controls.Onboarding.OnboardingCommandEventArgs)e;

            switch (eventArgs.CommandArg)
            {
                // Ending, cancelling or exiting the tutorial detaches the handler. Any other
                // command keeps it subscribed.
                case Controls.Onboarding.OnboardingCommandEnum.EndTutorialCommand:
                case Controls.Onboarding.OnboardingCommandEnum.CancelTutorialCommand:
                case Controls.Onboarding.OnboardingCommandEnum.ExitOnboardingCommand:
                    CoreWindow.Actual.OnboardingCtl.OnboardingCommand -= OnboardingCtl_OnboardingCommand;
                    break;

                default:
                    break;
            }
        }
    }
}
