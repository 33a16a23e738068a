/*
 * Device-specific settings view built on the shared mouse view base: the main constructor hands
 * its named XAML elements to the base so shared logic can drive them, and it fixes the device id,
 * flags and resources. Tab changes adjust the product image opacity and refresh Flow data.
 * Resetting feature options goes on to merge plugin defaults into the selected app profile,
 * copying gesture-button control tasks and the thumbwheel rotate task and then saving the device
 * and notifying the manager. Onboarding handlers subscribe to the shared onboarding control and
 * detach on close, next or back.
 */
using FenleRix.Controls;
using FenleRix.Controls.Onboarding;
using FenleRix.Controls.Plugins;
using FenleRix.IPC.Types;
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
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FenleRix.Views
{
    /// <summary>
    /// Interaction logic for Device2b030View.xaml
    /// </summary>
    public partial class Device2b030View : DeviceMouseBase
    {
        /// <summary>
        /// Passed to the base and to every manager request in this view, whatever device id the
        /// caller supplies.
        /// </summary>
        public const uint DEVICE_ID = 0x2b030;

        /// <summary>
        /// Builds only the XAML tree; unlike the other constructor it wires no base fields, sets no
        /// flags and merges no dictionaries.
        /// </summary>
        public Device2b030View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The devId argument is not used: the base always receives DEVICE_ID, while extId is
        /// passed through.
        /// </summary>
        public Device2b030View(ICoreUI parent, uint devId, uint extId) : base(parent, DEVICE_ID, DeviceType.Mouse, extId)
        {
            LogiTracer.TraceInformation(string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId), null, 0, null);

            InitializeComponent();
            DataContext = this;

            _customGestureFeatureId = (uint)DeviceFeatureTypes.CustomGestureButtons; //0x1b04

            // These assignments give the base class references to this view's named XAML elements,
            // so they must follow InitializeComponent, which creates them.
            BasePresentationGrid    = PresentationGrid;
            BaseProductImage        = ProductImage;
            BaseDeviceTabShade      = DeviceTabShade;

            BaseDeviceTabControl    = DeviceTabControl;
            BaseFirstTabItem        = FirstTabItem;
            BaseSecondTabItem       = SecondTabItem;
            BaseFirstTabContent     = FirstTabContent;
            BaseSecondTabContent    = SecondTabContent;

            BaseThirdTabItem        = ThirdTabItem;
            BaseThirdTabContent     = ThirdTabContent;

            BaseGlobalButtonSwapCheckbox = GlobalButtonSwapCheckbox;
            BaseIsTabContentSeparated = true;
            BasePointClickOptionsList = PointClickOptionsList;
            BaseButtonSwapCheckbox  = GlobalButtonSwapCheckbox;
            BaseAppProfStripPanel   = AppProfileControl;
            BaseTutorialControl     = HerzogPluginOnboardingInstaller;
            
            // Merges the base-supplied dictionaries into this view's own resources, making their
            // keys reachable from this view's elements.
            foreach (ResourceDictionary rd in BaseDictionaries)
            {
                Resources.MergedDictionaries.Add(rd);
            }

            // Override to hide button for webview
            IsWatchTutorialsButtonVisible = false; 
            // Always show Feature Tour button
            IsFeatureTourButtonVisible = true;
            IsPluginEnabledDevice = true;

            // The view counts as being in an app profile only when GetProfileGuid returns a
            // non-empty string.
            InAppProfile = !string.IsNullOrEmpty(GetProfileGuid());
        }

        protected override void DeviceBase_Loaded(object sender, RoutedEventArgs e)
        {
            base.DeviceBase_Loaded(sender, e);

            // Only when the helper reports the plugin tutorial as unseen does the view call it
            // again with true and then start and show the onboarding; otherwise loading does
            // nothing more than the base.
            if (!RegistryHelper.HasSeenPluginTutorial(this.DeviceId, false))
            {
                RegistryHelper.HasSeenPluginTutorial(this.DeviceId, true);
                BaseTutorialControl.StartOnboarding();
                BaseTutorialControl.ShowOnboarding();
            }
        }

        /// <summary>
        /// The three requests to the manager are posted before the base handling runs.
        /// </summary>
        public override void AddedToView(bool fromDevSel)
        {
            //REQUEST THE FN KEY GESTURE COMPATIBLE DEVICE ID STATE FROM THE MGR
            PostToMgr.SendGetFnKeyCompatiblePair();

            //REQUEST THE FLOW HOST INFO FROM THE MGR
            PostToMgr.SendGetFlowHostInfo(DEVICE_ID);

            //REQUEST THE HOST SWITCH INFO FROM THE MGR
            PostToMgr.SendGetHostSwitchInfo(DEVICE_ID);

            base.AddedToView(fromDevSel);
        }

        protected override void DeviceTab_Changed(object sender, SelectionChangedEventArgs e)
        {
            base.DeviceTab_Changed(sender, e);
            // Clearing the selection leaves only the base handler to run.
            if (e.AddedItems.Count != 1)
            {
                return;
            }

            // The added item is a TabItem: the base hands on only the tab control's own changes.
            if (((TabItem)e.AddedItems[0]).Tag.ToString() == nameof(SecondTabContent))
            {
                // The second tab dims the image to 0.3 while point-and-scroll UI is disabled and
                // shows it fully otherwise.
                if (DisablePointScrollUI)
                {
                    ProductImage.Opacity = 0.3;
                }
                else
                {
                    ProductImage.Opacity = 1;
                }
            }
            else if(((TabItem)(e.AddedItems[0])).Header.Equals(CoreWindow.Actual.TryFindResource("DeviceSettings:Flow")))
            {
                ProductImage.Opacity = 0;
            }
            else
            {
                ProductImage.Opacity = 1;
            }


            // Selecting the Flow tab also asks for fresh flow host info and clears the selected
            // app profile.
            if (e.AddedItems.Count == 1 && ((TabItem)(e.AddedItems[0])).Header.Equals(CoreWindow.Actual.TryFindResource("DeviceSettings:Flow")))
            {
                PostToMgr.SendGetFlowHostInfo(DEVICE_ID);

                SetAppProfile(null);
            }
        }

        public override void ShowScreenArrangementControl()
        {
            LogiTracer.TraceInformation(string.Format("{0}.ShowScreenArrangementControl()", nameof(Device2b030View)), null, 0, null);

            base.ShowScreenArrangementControl();

            // The storyboard is looked up from the fade container's resources; if none is found
            // the base call still runs and no animation starts.
            Storyboard sb = FlowControlContainerFade.TryFindResource("ShowScreenArrangement") as Storyboard;
            if (sb != null)
            {
                sb.Begin();
            }
        }

        public override void HideScreenArrangementControl()
        {
            LogiTracer.TraceInformation(string.Format("{0}.HideScreenArrangementControl()", nameof(Device2b030View)), null, 0, null);

            base.HideScreenArrangementControl();

            // Same pattern as showing, using the "HideScreenArrangement" storyboard.
            Storyboard sb = FlowControlContainerFade.TryFindResource("HideScreenArrangement") as Storyboard;
            if (sb != null)
            {
                sb.Begin();
            }
        }

        public override void FadeInScreenArrangementControl()
        {
            LogiTracer.TraceInformation(string.Format("{0}.FadeInScreenArrangementControl()", nameof(Device2b030View)), null, 0, null);

            base.FadeInScreenArrangementControl();

            // Same pattern, using the slower fade-in storyboard.
            Storyboard sb = FlowControlContainerFade.TryFindResource("FadeInScreenArrangementSlow") as Storyboard;
            if (sb != null)
            {
                sb.Begin();
            }
        }

        public override void ShowDeviceOnboardingControl(PluginOnboardingInstallerStates crownTutorialState)
        {
            LogiTracer.TraceInformation("Start", null, 0, null);

            // Onboarding is always started; only the application-scanning state also shows the
            // scanning step.
            BaseTutorialControl.StartOnboarding();

            if (crownTutorialState == PluginOnboardingInstallerStates.OnboardApplicationScanning)
            {
                BaseTutorialControl.ShowApplicationScanning();
            }
        }

        public override void PluginInstallationStateResults(PluginInstalationStateEventArgs e)
        {
            LogiTracer.TraceInformation("Start", null, 0, null);

            BaseTutorialControl.PluginInstallationStatusChanged(e);
        }

        protected override void ResetFeatureOptions(bool restoreDefaults)
        {
            LogiTracer.TraceInformation("Start", null, 0, null);
            // Base options are reset first, then the plugin-driven tasks.
            base.ResetFeatureOptions(restoreDefaults);
            ResetPluginTasks(restoreDefaults);
        }

        protected virtual void ResetPluginTasks(bool restoreDefaults)
        {
            LogiTracer.TraceInformation("restore defaults:" + restoreDefaults, null, 0, null);

            // With restoreDefaults false nothing is reset here.
            if (restoreDefaults)
            {
                Device pluginDevice = DeviceModel.Device;
                string source = "9ce6ef53-2501-4ecc-93fe-06a076b1695e"; //Use Onboarding GUID as base UI Profile because it is never installed
                string profileId = "";

                // Merging only happens when app profiles are on and the selected profile has a
                // non-null device entry in the dictionary, and then only if the plugin scanner
                // supports that application for this device.
                if ((IsAppProfilesEnabled) && (SelectedAppProfile != null) && (DeviceModel.AppProfileDict.ContainsKey(SelectedAppProfile.UniqueId)) && (DeviceModel.AppProfileDict[SelectedAppProfile.UniqueId] != null))
                {
                    profileId = SelectedAppProfile.UniqueId;
                    pluginDevice = DeviceModel.AppProfileDict[profileId];

                    if (CoreWindow.Actual.PluginManifestScanner.IsPluginSupportedApplicationForDevice(DeviceId, profileId))
                    {
                        source = profileId;
                        MergePluginProfileSettings(pluginDevice, source); // Let's change the current application with the plugin defaults
                    }
                }
            }
        }

        /// <summary>
        /// Returns true once at least one device control id received a task; a plugin without
        /// control ids yields false.
        /// </summary>
        private bool CopyAllSupportedControlIds(Feature feature1b04, PluginDevice pluginDevice)
        {
            LogiTracer.TraceInformation("Start", null, 0, null);

            bool updated = false;

            if (pluginDevice.Defaults.ControlIds == null)
            {
                return updated;
            }

            foreach (var pluginControlId in pluginDevice.Defaults.ControlIds)
            {
                // The plugin's hex string id is converted to a number and matched against the
                // feature's control ids; the first match wins and unmatched plugin ids are
                // skipped.
                ControlId deviceControlId = feature1b04.ControlIds.FirstOrDefault(c => c.Id == NumberHelper.ConvertHexStringToUint(pluginControlId.IdAsString));
                if (deviceControlId != null)
                {
                    // The plugin task is found by the default task name, then mapped to a core
                    // default task; a control id is changed only when that mapping gives a task.
                    PluginTask pluginTask = pluginDevice.Tools.PluginTasks.FirstOrDefault(t => t.Name == pluginControlId.DefaultTask);
                    Task deviceTask = CoreWindow.Actual.PluginManifestScanner.GetTaskFromCoreDefaults(CoreWindow.CoreModel.Defaults.Tasks, pluginTask);
                    if (deviceTask != null)
                    {
                        deviceControlId.Task = Task.ConvertFromPluginTask(deviceTask, pluginTask);
                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Sets the action's task and group id from the named plugin task and sets the ref flag to
        /// true on success; a null action or no mapped core task leaves everything, including the
        /// flag, unchanged.
        /// </summary>
        private void GetMatchingThumbwheelGestureAction(PluginDevice pluginDevice, GestureAction gestureAction, string defaultTask, ref bool updatedThumbwheel)
        {
            if (gestureAction != null)
            {
                PluginTask pluginTask = pluginDevice.Tools.PluginTasks.FirstOrDefault(t => t.Name == defaultTask);
                Task deviceTask = CoreWindow.Actual.PluginManifestScanner.GetTaskFromCoreDefaults(CoreWindow.CoreModel.Defaults.Tasks, pluginTask);
                if (deviceTask != null)
                {
                    gestureAction.Task = Task.ConvertFromPluginTask(deviceTask, pluginTask);
                    gestureAction.Id = GetActionGroupIdForTaskId(deviceTask);
                    updatedThumbwheel = true;
                }
            }

            // Returns the id of the first core action group containing an action with the same
            // task id, falling back to the task's class when no group matches.
            string GetActionGroupIdForTaskId(Task deviceTask)
            {
                foreach (ActionGroup actionGroup in CoreWindow.CoreModel.Defaults.ActionGroups)
                {
                    if (actionGroup.Actions.FirstOrDefault(t => t.TaskId == deviceTask.TaskId) != null)
                    {
                        return actionGroup.Id;
                    }
                }

                return deviceTask.TaskClass;
            }
        }

        private bool CopyThumbwheelTask(Feature feature2150, PluginDevice pluginDevice)
        {
            LogiTracer.TraceInformation("Start", null, 0, null);

            bool updatedThumbwheel = false;

            // Without thumbwheel or rotate defaults in the plugin, the thumbwheel is left as is
            // and false is returned.
            if ((pluginDevice.Defaults.Thumbwheel == null) || (pluginDevice.Defaults.Thumbwheel.Rotate == null))
            {
                LogiTracer.TraceInformation("Plugin is missing thumbwheel information", null, 0, null);
                return updatedThumbwheel;
            }

            // Only the rotate default task is applied, and only to the standard configuration's
            // action group.
            GetMatchingThumbwheelGestureAction(pluginDevice, feature2150.Configuration.Standard.ActionGroup, 
                                               pluginDevice.Defaults.Thumbwheel.Rotate.DefaultTask, ref updatedThumbwheel);
            return updatedThumbwheel;
        }

        /// <summary>
        /// Exceptions anywhere in the merge are logged and swallowed, so callers never see a
        /// failure and a partial merge may remain.
        /// </summary>
        protected override void MergePluginProfileSettings(Device pluginDevice, string guid)
        {
            try
            {
                LogiTracer.TraceInformation("Start", null, 0, null);

                // With no device given, one is created for this device id and the profile guid.
                if (pluginDevice == null)
                {
                    pluginDevice = DeviceFactory.CreateDevice(DeviceId, guid);
                }
                LogiTracer.TraceInformation(string.Format("Reseting app profile: {0} for device: {1} from plugin: {2}", guid, DeviceId, guid), null, 0, null);

                Feature feature1b04 = pluginDevice.Features.FirstOrDefault(f => f.FeatureId == (ushort)DeviceFeatureTypes.CustomGestureButtons);
                // Without the custom gesture button feature nothing is merged, not even the
                // thumbwheel.
                if (feature1b04 != null)
                {
                    PluginDevice pluginDeviceEx = CoreWindow.Actual.PluginManifestScanner.GetPluginDeviceByGuid(DeviceId, guid);
                    if (pluginDeviceEx != null)
                    {
                        LogiTracer.TraceInformation(string.Format("Found supported plugin: {0} for device: {1}", guid, DeviceId), null, 0, null);

                        bool updated = false;
                        bool updatedThumbwheel = false;

                        updated = CopyAllSupportedControlIds(feature1b04, pluginDeviceEx);

                        Feature feature2150 = pluginDevice.Features.FirstOrDefault(f => f.FeatureId == (ushort)DeviceFeatureTypes.Thumbwheel);
                        if (feature2150 != null)
                        {
                            updatedThumbwheel = CopyThumbwheelTask(feature2150, pluginDeviceEx);
                        }

                        // A blank guid saves the device through the overload taking false and
                        // sends change notices without a profile; otherwise the device is saved
                        // under the guid and notices carry it. The device is saved even when
                        // nothing changed, but a notice goes out only for a feature that was
                        // updated.
                        if (string.IsNullOrWhiteSpace(guid))
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, false);

                            if (updated)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, (ushort)DeviceFeatureTypes.CustomGestureButtons, 0);
                            }

                            if (updatedThumbwheel)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, (ushort)DeviceFeatureTypes.Thumbwheel, 0);
                            }
                            
                        }
                        else
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, guid);

                            if (updated)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, (ushort)DeviceFeatureTypes.CustomGestureButtons, 0, guid);
                            }

                            if (updatedThumbwheel)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, (ushort)DeviceFeatureTypes.Thumbwheel, 0, guid);
                            }
                        }
                    }
                    else
                    {
                        LogiTracer.TraceInformation(string.Format("Failed to match supported plugin: {0} for device: {1} with profile: {2}", guid, DeviceId, guid), null, 0, null);
                    }
                }
            }
            catch (Exception ex)
            {
                LogiTracer.TraceException(ex);
            }
        }

        private void FnGestureHelpIcon_Click(object sender, RoutedEventArgs e)
        {
            ShowDuolinkOnboarding();
        }


        /// <summary>
        /// The onboarding opens automatically on checking only until the tutorial has been viewed;
        /// the help icon always opens it.
        /// </summary>
        private void FnGestureToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            if (!CoreWindow.Actual.DuolinkTutorialViewed)
            {
                ShowDuolinkOnboarding();
            }
        }

        private void ShowDuolinkOnboarding()
        {
            LogiTracer.TraceInformation("Start", null, 0, null);

            // Removing before adding keeps exactly one subscription, since removing an absent
            // handler does nothing and repeated clicks would otherwise stack handlers.
            CoreWindow.Actual.OnboardingCtl.OnboardingCommand -= OnboardingCtl_OnboardingCommand;
            CoreWindow.Actual.OnboardingCtl.OnboardingCommand += OnboardingCtl_OnboardingCommand;
            CoreWindow.MainWindow_ShowOnboarding(OnboardingTutorials.Plugin_FnEqualsG, DeviceId, ExtendedId);
        }

        private void OnboardingCtl_OnboardingCommand(object sender, EventArgs e)
        {
            LogiTracer.TraceInformation(string.Format("{0}.{1}() - Start", nameof(Device2b030View), nameof(OnboardingCtl_OnboardingCommand)), null, 0, null);

            OnboardingCommandEventArgs eventArgs = (OnboardingCommandEventArgs)e;
            // Close, next and back detach the handler; any other command leaves it subscribed.
            switch (eventArgs.CommandArg)
            {
                case OnboardingCommandEnum.Close:
                case OnboardingCommandEnum.Next:
                case OnboardingCommandEnum.Back:
                    // Unsubscribe when close, next, or back buttons pressed
                    CoreWindow.Actual.OnboardingCtl.OnboardingCommand -= OnboardingCtl_OnboardingCommand;
                    break;
            }
        }
    }
}
