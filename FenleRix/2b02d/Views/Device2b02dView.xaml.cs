/*
 * Drives the settings view for one mouse model: it wires its XAML elements into the shared device
 * base class, picks a highlight color from the extension id, and manages a plugin onboarding
 * tutorial and screen-arrangement animations. When defaults are restored for an app profile that a
 * plugin supports, ResetPluginTasks calls MergePluginProfileSettings. That method copies the
 * plugin's default task for each matching control of feature 0x1b04 onto the profile's device
 * model. It then saves the model and notifies the manager only if a control changed.
 */
using FenleRix.Controls;
using FenleRix.Controls.Plugins;
using FenleRix.IPC.Types;
using FenleRix.Models;
using FenleRix.Models.Device;
using FenleRix.Models.Device.Features;
using FenleRix.Util;
using LanbeTro;
using LanbeTro.Helpers;
using LanbeTro.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FenleRix.Views
{
    /// <summary>
    /// Interaction logic for Device2b02dView.xaml
    /// </summary>
    public partial class Device2b02dView : DeviceMouseBase
    {
        public const uint DEVICE_ID = 0x2b02d;
        private string _selected_highlightColor;
        public string Selected_highlightColor
        {
            get => _selected_highlightColor;
            set
            {
                _selected_highlightColor = value;
                OnPropertyChanged("Selected_highlightColor");
            }
        }

        /// <summary>
        /// Maps extension ids 0 to 4 to the highlight color bound through Selected_highlightColor;
        /// ids outside this table fall back to entry 0.
        /// </summary>
        public Dictionary<uint, string> extId_highlight_color_codes = new Dictionary<uint, string> { { 0, "white" }, { 1, "#2f3132" }, { 2, "black" }, { 3, "white" }, { 4, "#2f3132" } };

        /// <summary>
        /// Only initializes the XAML; it sets no data context and does none of the base-class
        /// wiring the other constructor does.
        /// </summary>
        public Device2b02dView()
        {
            this.InitializeComponent();
        }

        public Device2b02dView(ICoreUI parent, uint devId, uint extId)
            : base(parent, DEVICE_ID, DeviceType.Mouse, extId)
        {
            // The table is rebuilt here with the same entries as the field initializer.
            extId_highlight_color_codes = new Dictionary<uint, string>
            {
                { 0, "white" },
                { 1, "#2f3132" },
                { 2, "black" },
                { 3, "white" },
                { 4, "#2f3132" }
            };
            GarlanixTracer.TraceInformation($"{DEVICE_ID:x} : {extId} ctor - Initialize");
            this.InitializeComponent();
            // Bindings in the XAML, such as the highlight color, resolve against this view itself.
            this.DataContext = this;
            this._customGestureFeatureId = 0x1b04;
            // The base class works through these Base properties, so they must be assigned after
            // InitializeComponent, once the named XAML fields exist.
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

            // For example extId 3 gives "white", while an unlisted extId such as 9 falls back to
            // the color for 0, also "white".
            this.Selected_highlightColor = extId_highlight_color_codes.ContainsKey(extId) ? extId_highlight_color_codes[extId] : extId_highlight_color_codes[0];
            // Resource dictionaries supplied by the base class are merged so the XAML can resolve
            // their keys.
            foreach (var par in this.BaseDictionaries)
            {
                this.Resources.MergedDictionaries.Add(par);
            }
            this.IsWatchTutorialsButtonVisible = false;
            this.IsFeatureTourButtonVisible = true;
            this.IsPluginEnabledDevice = true;
            // The view starts in app-profile mode whenever GetProfileGuid returns a non-empty
            // string.
            this.InAppProfile = !String.IsNullOrEmpty(GetProfileGuid()) ? true : false;
        }


        protected override void DeviceBase_Loaded(object sender, RoutedEventArgs e)
        {
            base.DeviceBase_Loaded(sender, e);
            // The seen flag is written before onboarding starts, so the tutorial opens
            // automatically only on the first load for this device id.
            if (!RegistryHelper.HasSeenPluginTutorial(DeviceId))
            {
                RegistryHelper.HasSeenPluginTutorial(DeviceId, true);
                this.BaseTutorialControl.StartOnboarding();
                this.BaseTutorialControl.ShowOnboarding();
            }

        }

        public override void AddedToView(bool fromDevSel)
        {
            // These requests are posted before the base call runs.
            PostToMgr.SendGetFnKeyCompatiblePair(0);
            PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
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
            // The points-and-scrolling tab is matched by its Tag; the side image is dimmed to 30%
            // while DisablePointScrollUI is set, and every other tab restores full opacity.
            if (((TabItem)e.AddedItems[0]).Tag.ToString() == "SecondTabContent")
            {
                if (this.DisablePointScrollUI)
                {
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


            // The Flow tab is matched by comparing its header with the localized resource, so a
            // header that differs from that resource skips the refresh and the SetAppProfile(null)
            // call.
            if (e.AddedItems.Count == 1 && ((TabItem)e.AddedItems[0]).Header.Equals(CoreWindow.Actual.TryFindResource("DeviceSettings:Flow")))
            {
                PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
                SetAppProfile(null);
            }
        }

        public override void ShowScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation($"Device2b02dView.ShowScreenArrangementControl()");

            base.ShowScreenArrangementControl();
            // If the storyboard key is not found, only the base behavior runs and nothing is
            // animated.
            if (this.FlowControlContainerFade.TryFindResource("ShowScreenArrangement") is Storyboard showSb)
            {
                showSb.Begin();
            }
        }

        public override void HideScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation($"Device2b02dView.HideScreenArrangementControl()");

            base.HideScreenArrangementControl();
            // Same lookup as the show case: a missing key skips the animation after the base call.
            if (this.FlowControlContainerFade.TryFindResource("HideScreenArrangement") is Storyboard hideSb)
            {
                hideSb.Begin();
            }
        }

        public override void FadeInScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation($"Device2b02dView.FadeInScreenArrangementControl()");

            base.FadeInScreenArrangementControl();
            // Uses the slow fade-in storyboard, again only when the key resolves to a Storyboard.
            if (this.FlowControlContainerFade.TryFindResource("FadeInScreenArrangementSlow") is Storyboard hideSb)
            {
                hideSb.Begin();
            }
        }

        public override void ShowDeviceOnboardingControl(PluginOnboardingInstallerStates crownTutorialState)
        {
            GarlanixTracer.TraceInformation($"Start");
            this.BaseTutorialControl.StartOnboarding();
            // Onboarding always starts; the application-scanning step is shown only when the state
            // reports the application as installed.
            if (crownTutorialState == PluginOnboardingInstallerStates.CrownApplicationInstalled)
            {                
                this.BaseTutorialControl.ShowApplicationScanning();
            }
        }

        public override void PluginInstallationStateResults(PluginInstalationStateEventArgs e)
        {
            GarlanixTracer.TraceInformation($"Start");
            // Forwards the installation result to the tutorial control so it can move to its next
            // step.
            this.BaseTutorialControl.PluginInstallationStatusChanged(e);
        }

        protected override void ResetFeatureOptions(bool restoreDefaults)
        {
            GarlanixTracer.TraceInformation($"Start");
            base.ResetFeatureOptions(restoreDefaults);
            // Plugin tasks are reset after the base features, so plugin defaults are applied on
            // top of what the base reset leaves.
            ResetPluginTasks(restoreDefaults);
        }

        protected virtual void ResetPluginTasks(bool restoreDefaults)
        {
            GarlanixTracer.TraceInformation($"restore defaults:{restoreDefaults}");
            // With restoreDefaults false nothing happens; merging needs app profiles enabled, a
            // selected profile with a non-null model in AppProfileDict, and a plugin that supports
            // that profile's application.
            if (restoreDefaults == true)
            {
                Device model = this.DeviceModel.Device;
                string guid = "9ce6ef53-2501-4ecc-93fe-06a076b1695e";
                string appProfileGuid = "";
                if (this.IsAppProfilesEnabled && this.SelectedAppProfile != null && this.DeviceModel.AppProfileDict.ContainsKey(this.SelectedAppProfile.UniqueId) && this.DeviceModel.AppProfileDict[this.SelectedAppProfile.UniqueId] != null)
                {
                    appProfileGuid = this.SelectedAppProfile.UniqueId;
                    model = this.DeviceModel.AppProfileDict[this.SelectedAppProfile.UniqueId];
                    if (this.CoreWindow.Actual.PluginManifestScanner.IsPluginSupportedApplicationForDevice(this.DeviceId, appProfileGuid))
                    {
                        guid = appProfileGuid;
                        // The profile's own model and unique id are passed, so the merge writes
                        // into that app profile rather than the device-wide settings.
                        this.MergePluginProfileSettings(model, guid);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when at least one control received a new task, and false when the plugin
        /// lists no default control ids or none matched.
        /// </summary>
        private bool CopyAllSupportedControlIds(Feature feature1b04, PluginDevice pluginDevice)
        {
            GarlanixTracer.TraceInformation($"Start");
            bool changedSettings = false;
            if (pluginDevice.Defaults.ControlIds != null)
            {
                foreach (PluginControlId controlId in pluginDevice.Defaults.ControlIds)
                {
                    // The plugin gives ids as hex strings; each is converted to uint and compared
                    // with the feature's control ids, and a control missing from the feature is
                    // skipped.
                    ControlId setting = feature1b04.ControlIds
                        .FirstOrDefault(c => c.Id == NumberHelper.ConvertHexStringToUint(controlId.IdAsString));
                    if (setting != null)
                    {
                        // The plugin task named as the control's default is mapped to a core
                        // default task; only when that mapping succeeds is the control's task
                        // replaced.
                        PluginTask matchedPluginTask = pluginDevice.Tools.PluginTasks.FirstOrDefault(t => t.Name == controlId.DefaultTask);
                        Models.Assignments.Task matchedCoreTask = CoreWindow.Actual.PluginManifestScanner.GetTaskFromCoreDefaults(CoreWindow.CoreModel.Defaults.Tasks, matchedPluginTask);
                        if (matchedCoreTask != null)
                        {
                            setting.Task = Models.Assignments.Task.ConvertFromPluginTask(matchedCoreTask, matchedPluginTask);
                            changedSettings = true;
                        }
                    }
                }
            }
            
            return changedSettings;
        }

        protected override void MergePluginProfileSettings(Device pluginDevice, string guid)
        {
            try
            {
                GarlanixTracer.TraceInformation($"Start");
                if (pluginDevice == null)
                {
                    // With no model supplied, one is created for this device and profile guid
                    // before merging.
                    pluginDevice = DeviceFactory.CreateDevice(this.DeviceId, guid);
                }
                GarlanixTracer.TraceInformation($"Reseting app profile: {guid} for device: {this.DeviceId} from plugin: {guid}");
                //Get feature payload
                Feature mouse1b04 = pluginDevice.Features.FirstOrDefault(f => f.FeatureId == 0x1b04);
                if (mouse1b04 != null)
                {
                    //Get Plugin that matches the GUID
                    PluginDevice matchedPlugin = this.CoreWindow.Actual.PluginManifestScanner.GetPluginDeviceByGuid(this.DeviceId, guid);
                    if (matchedPlugin != null)
                    {
                        GarlanixTracer.TraceInformation($"Found supported plugin: {guid} for device: {this.DeviceId}");

                        bool changedSettings = false;
                        // This call changes the feature's controls in place on pluginDevice, which
                        // the save below then writes out.
                        changedSettings = CopyAllSupportedControlIds(mouse1b04, matchedPlugin);

                        // Save the device to the management layer
                        if (String.IsNullOrWhiteSpace(guid))
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, false);
                            if (changedSettings)
                            {
                                // The manager is notified only when a control actually changed,
                                // although the model is saved in either case.
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x1b04, 0);
                            }
                        }
                        else
                        {
                            DeviceFactory.SerializeDevice(pluginDevice, guid);
                            if (changedSettings)
                            {
                                PostToMgr.SendFeatureSettingsChange(DeviceId, 0x1b04, 0, guid);
                            }
                        }
                    }
                    else
                    {
                        // No plugin matched the guid, so nothing is copied or saved.
                        GarlanixTracer.TraceInformation($"Failed to match supported plugin: {guid} for device: {this.DeviceId} with profile: {guid}");
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is traced and swallowed, so callers such as ResetPluginTasks
                // continue without an error.
                GarlanixTracer.TraceException(e);
            }
        }

     
    }
}
