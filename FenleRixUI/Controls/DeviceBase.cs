using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using FenleRix.Controls.Crown;
using FenleRix.Controls.Plugins;
using FenleRix.IPC.Types;
using FenleRix.Models;
using FenleRix.Models.Device;
using FenleRix.Models.Device.Features;
using FenleRix.Models.Device.Gestures;
using FenleRix.Util;
using LanbeTro;

namespace FenleRix.Controls
{
    /// <summary>
    /// The base of a device's settings page: the page hands it its elements (the Base* slots)
    /// and it does what every page does: loads the device's settings, shows the tabs, fills the
    /// point & click options, keeps the app profile and restores the defaults.
    /// </summary>
    public class DeviceBase : UserControl, INotifyPropertyChanged, IDeviceUI
    {
        static readonly Lazy<ResourceDictionary[]> SharedDictionaries = new Lazy<ResourceDictionary[]>(() => new[]
        {
            new ResourceDictionary { Source = new Uri("pack://application:,,,/FenleRixUI;component/Resources/BaseDictionary.xaml") }
        });

        TabControl _tabControl;
        bool _isLoaded;
        bool _isFadingOut;
        bool _isFeatureTourButtonVisible;
        bool _isPluginEnabledDevice;
        ObservableCollection<IGestureOption> _pointClickOptions = new ObservableCollection<IGestureOption>();
        ObservableCollection<IGestureOption> _gestureOptions = new ObservableCollection<IGestureOption>();
        ListBox _pointClickOptionsList;
        ListBox _gestureOptionsList;
        ToggleButton _activeKey;
        /// <summary>
        /// The open key or button editor.
        /// </summary>
        protected KeyHandlerOptionsControl _keyOptions;
        KeyFunctionPointerControl _keyPointer;
        ObservableCollection<CustomHostInfoObject> _hostInfoCollection;
        MoreSettingsControl _moreSettings;
        bool _hasPointClickOptionsChanged;
        bool _isFnKeyStateUpdating;
        bool _hasGestureOptionsChanged;
        bool _isResettingOptions;
        /// <summary>
        /// The list of the devices that share the Fn key; the Fn device list button opens it.
        /// </summary>
        protected FnKeyDeviceListControl _fnKeyDeviceControl;

        public DeviceBase()
        {
        }

        public DeviceBase(ICoreUI parent, uint devId, DeviceType type, uint extId = 0)
        {
            CoreWindow = parent;
            DeviceId = devId;
            DeviceType = type;
            ExtendedId = extId;
            _fnKeyDeviceControl = new FnKeyDeviceListControl();
            Loaded += (sender, e) =>
            {
                _isLoaded = true;
                LoadedWithModel(e);
            };
            // The settings are read from files off the UI thread; the main window hands them back
            // through SetDeviceModel.
            System.Threading.Tasks.Task.Run(() => new DeviceViewModel(devId))
                .ContinueWith(loaded => Dispatcher.BeginInvoke(new Action(() => CoreWindow.Actual.LoadDeviceModelCompleted(loaded.Result, devId))),
                    System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICoreUI CoreWindow { get; }
        public uint DeviceId { get; }
        public uint ExtendedId { get; }
        public DeviceType DeviceType { get; }
        public uint UnitId { get; set; }
        public DeviceViewModel DeviceModel { get; private set; }
        public UserControl Actual => this;
        public bool IsFullLoadComplete { get; private set; }

        /// <summary>
        /// The shared styles and strings, which the page merges into its resources.
        /// </summary>
        public IEnumerable<ResourceDictionary> BaseDictionaries => SharedDictionaries.Value;

        public Grid BasePresentationGrid { get; set; }
        public Image BaseProductImage { get; set; }
        public Border BaseDeviceTabShade { get; set; }
        public TabItem BaseFirstTabItem { get; set; }
        public TabItem BaseSecondTabItem { get; set; }
        public TabItem BaseThirdTabItem { get; set; }
        public Grid BaseFirstTabContent { get; set; }
        public Grid BaseSecondTabContent { get; set; }
        public Grid BaseThirdTabContent { get; set; }
        /// <summary>
        /// The tab contents stand beside the tab control: each tab names its content in its Tag,
        /// or else is the Base tab item of the Base tab content beside it.
        /// </summary>
        public bool BaseIsTabContentSeparated { get; set; }
        public HerzogPluginOnboardingInstallerControl BaseTutorialControl { get; set; }

        public TabControl BaseDeviceTabControl
        {
            set
            {
                _tabControl = value;
                _tabControl.SelectionChanged += TabControl_SelectionChanged;
            }
        }

        public ListBox BasePointClickOptionsList
        {
            get => _pointClickOptionsList;
            set
            {
                _pointClickOptionsList = value;
                _pointClickOptionsList.ItemsSource = _pointClickOptions;
            }
        }

        public ListBox BaseGestureOptionsList
        {
            get => _gestureOptionsList;
            set
            {
                _gestureOptionsList = value;
                _gestureOptionsList.ItemsSource = _gestureOptions;
            }
        }

        public DeviceAppProfileControl BaseAppProfStripPanel { get; set; }
        public Border BaseFirstTabShade { get; set; }
        public Border BaseSecondTabShade { get; set; }
        public CheckBox BaseKeyboardFnKeyStandardFunctionCheckBox { get; set; }
        public CrownHelper CrownHelperObject { get; set; }
        public GestureOnboardingCtl BaseOnboardingCtl { get; set; }

        /// <summary>
        /// The gesture list, rather than the point & click list, was the last one hovered.
        /// </summary>
        public bool IsGestureOptionsList { get; set; }

        /// <summary>
        /// The device scrolls the natural way round.
        /// </summary>
        public bool IsScrollDirectionReversed => DeviceModel?.Device.Features.Where(f => f.FeatureId == 0x2121 || f.FeatureId == 0x2130)
            .SelectMany(f => f.Parameters).Any(p => p.Name == "naturalScrollDirection" && p.Value == "1") ?? false;

        /// <summary>
        /// The hosts of a multi-host keyboard, rebuilt from the manager's host data.
        /// </summary>
        public ObservableCollection<CustomHostInfoObject> HostInfoCollection
        {
            get => _hostInfoCollection;
            set { _hostInfoCollection = value; OnPropertyChanged(nameof(HostInfoCollection)); }
        }

        public ObservableCollection<IGestureOption> PointClickOptions => _pointClickOptions;

        public bool IsFeatureTourButtonVisible
        {
            get => _isFeatureTourButtonVisible;
            set { _isFeatureTourButtonVisible = value; OnPropertyChanged(nameof(IsFeatureTourButtonVisible)); }
        }

        public bool IsPluginEnabledDevice
        {
            get => _isPluginEnabledDevice;
            set { _isPluginEnabledDevice = value; OnPropertyChanged(nameof(IsPluginEnabledDevice)); }
        }

        public bool IsAppProfilesEnabled => DeviceSettings.AppSetting(DeviceModel?.Device, "appProfilesEnabled") == "1";

        public AppProfileItem SelectedAppProfile => BaseAppProfStripPanel?.SelectedProfile;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void SetDeviceModel(DeviceViewModel model)
        {
            DeviceModel = model;
            if (BaseAppProfStripPanel != null)
                BaseAppProfStripPanel.Profiles = model.AppProfileDict.Keys.Select(guid => new AppProfileItem { UniqueId = guid, Name = guid }).ToList();
            ResetFeatureOptions(false);
            LoadedWithModel(null);
        }

        void LoadedWithModel(RoutedEventArgs e)
        {
            if (_isLoaded && DeviceModel != null && !IsFullLoadComplete)
            {
                IsFullLoadComplete = true;
                DeviceBase_Loaded(this, e ?? new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Runs once the page is on screen and its settings are loaded: the first tab shows and
        /// the page fades in.
        /// </summary>
        protected virtual void DeviceBase_Loaded(object sender, RoutedEventArgs e)
        {
            SelectFirstTab();
            BeginStoryboard(BasePresentationGrid, "FadeInStoryboard");
            CoreWindow.DeviceFullLoadComplete(DeviceId);
        }

        public virtual void AddedToView(bool fromDevSel)
        {
            _isFadingOut = false;
            if (IsFullLoadComplete)
                BeginStoryboard(BasePresentationGrid, "FadeInStoryboard");
            SelectFirstTab();
        }

        public virtual void RemovedFromView()
        {
            CloseKeyEditor();
            ClearKeyPointer();
            CoreWindow.EnableAreas();
        }

        /// <summary>
        /// Fades the page out; the main window removes it once the fade ends.
        /// </summary>
        public virtual void FadeAway()
        {
            _isFadingOut = true;
            if (!BeginStoryboard(BasePresentationGrid, "FadeOutStoryboard"))
                FadeOut_Completed(this, EventArgs.Empty);
        }

        protected void FadeOut_Completed(object sender, EventArgs e)
        {
            if (_isFadingOut)
            {
                _isFadingOut = false;
                CoreWindow.HideDeviceView();
            }
        }

        protected void FadeIn_Completed(object sender, EventArgs e)
        {
        }

        void SelectFirstTab()
        {
            if (_tabControl != null && _tabControl.Items.Count > 0)
                _tabControl.SelectedIndex = 0;
        }

        /// <summary>
        /// Begins the storyboard on the element it was found from, which is its target unless it
        /// names one.
        /// </summary>
        static bool BeginStoryboard(FrameworkElement element, string key)
        {
            var storyboard = element?.TryFindResource(key) as Storyboard;
            storyboard?.Begin(element);
            return storyboard != null;
        }

        void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of the lists inside the tabs reach the tab control too. A page's
            // XAML may wire DeviceTab_Changed as well, and then the change is already handled.
            if (e.OriginalSource == _tabControl && !e.Handled)
                DeviceTab_Changed(sender, e);
        }

        /// <summary>
        /// Shows the selected tab's content; changes that come from the lists inside the tabs
        /// are left alone.
        /// </summary>
        protected virtual void DeviceTab_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != _tabControl)
                return;
            e.Handled = true;
            CloseKeyEditor();
            if (BaseIsTabContentSeparated)
            {
                foreach (TabItem tab in _tabControl.Items.OfType<TabItem>())
                {
                    UIElement content = tab.Tag is string contentName ? FindName(contentName) as UIElement
                        : tab == BaseFirstTabItem ? BaseFirstTabContent : tab == BaseSecondTabItem ? BaseSecondTabContent : tab == BaseThirdTabItem ? BaseThirdTabContent : null;
                    if (content != null)
                        content.Visibility = tab.IsSelected ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        public virtual void UpdateVideoPlayback()
        {
        }

        public virtual void DeviceArrived(DeviceArrivedEventArgs e)
        {
        }

        public virtual void DeviceHostInfoUpdate(uint deviceId, uint unitId, bool bIsActive)
        {
        }

        public virtual void DeviceConnectionFlowUpdate(uint deviceId, uint unitId, bool bIsActive)
        {
        }

        public virtual void ShowDeviceOnboardingControl(PluginOnboardingInstallerStates state)
        {
            BaseTutorialControl?.StartOnboarding();
        }

        public virtual void PluginInstallationStateResults(PluginInstalationStateEventArgs e)
        {
        }

        public void OptionChanged()
        {
        }

        public void ShortcutKeyUpdated()
        {
        }

        public virtual void SetVideoInfo(Models.Device.VideoInfo.VideoInfo videoInfo)
        {
        }

        public void EnableAreas()
        {
            IsEnabled = true;
        }

        public void DisableAreas()
        {
            IsEnabled = false;
        }

        public void ShowModal(ModalTypes type, string message)
        {
            CoreWindow.ShowModal(type, message);
        }

        public void ReturnFromModal(ModalTypes type, ButtonTypes button)
        {
        }

        /// <summary>
        /// Keys typed anywhere go to the open key editor.
        /// </summary>
        public void ExternalKeyFeeder(int vkCode, bool shift, bool control, bool alt, bool win)
        {
            _keyOptions?.ExternalKeyFeeder(vkCode, shift, control, alt, win);
        }

        /// <summary>
        /// Escape closes the more-settings overlay first, then the open key editor.
        /// </summary>
        public KeyEventArgs ExternalKeyDown(KeyEventArgs e)
        {
            if (_moreSettings != null && _moreSettings.IsMoreSettingsOpen && e.Key == Key.Escape)
            {
                _moreSettings.Close();
                e.Handled = true;
            }
            else if (_keyOptions != null && !_keyOptions.IsKeystrokeBoxFocused && e.Key == Key.Escape)
            {
                CloseKeyEditor();
                e.Handled = true;
            }
            return e;
        }

        public void ManualUpdateStarted()
        {
        }

        public void YourDevicesButton_Click(object sender, RoutedEventArgs e)
        {
            CoreWindow.ShowDeviceListView();
        }

        public void AddDevice_Click(object sender, RoutedEventArgs e)
        {
            CoreWindow.ShowAddDeviceModal();
        }

        public virtual void StopVideo()
        {
        }

        public virtual void ConnectivityChanged(ConnectivityStatusChangedEventArgs e)
        {
        }

        public virtual void BatteryChanged(BatteryStatusChangedEventArgs e)
        {
        }

        public virtual void DeviceDeparted(DeviceDepartedEventArgs e)
        {
        }

        public virtual void EnumerateDeviceBegin(EnumerateDeviceBeginEventArgs e)
        {
        }

        public virtual void EnumerateDeviceEnd(EnumerateDeviceEndEventArgs e)
        {
        }

        public virtual void SoftwareUpdates(SoftwareUpdateResultsEventArgs e)
        {
        }

        public virtual void FirmwareChanged(FirmwareVersionChangedEventArgs e)
        {
            if (_moreSettings != null)
                _moreSettings.FirmwareVersion = e.Version;
        }

        /// <summary>
        /// Opens the editor of the clicked key; with an editor open, a click closes it instead.
        /// </summary>
        protected void ProgramControl_Click(object sender, RoutedEventArgs e)
        {
            OpenEditor((ToggleButton)sender, () => new KeyHandlerOptionsControl(this, (FrameworkElement)sender, 0x1B04));
        }

        /// <summary>
        /// Opens the editor made for the key over the first tab; with an editor open, the click
        /// closes that one instead. A key the device has no control for gets no editor.
        /// </summary>
        protected void OpenEditor(ToggleButton key, Func<KeyHandlerOptionsControl> editor)
        {
            if (_keyOptions != null)
            {
                CloseKeyEditor();
                return;
            }
            _keyOptions = editor();
            if (_keyOptions.IsError)
            {
                key.IsChecked = false;
                _keyOptions = null;
                return;
            }
            ClearKeyPointer();
            Panel.SetZIndex(_keyOptions, 150);
            _activeKey = key;
            _activeKey.IsChecked = true;
            BaseFirstTabContent.Children.Add(_keyOptions);
            ShowShades(Visibility.Visible);
            CoreWindow.DisableAreas();
        }

        protected void PluginKeyButton_Click(object sender, RoutedEventArgs e)
        {
            ProgramControl_Click(sender, e);
        }

        /// <summary>
        /// A click beside the editor saves and closes it.
        /// </summary>
        protected void DeviceTabShade_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CloseKeyEditor();
            if (e != null)
                e.Handled = true;
        }

        void CloseKeyEditor()
        {
            if (_keyOptions != null)
            {
                _keyOptions.Save();
                _keyOptions.Kill();
            }
        }

        /// <summary>
        /// The editor has closed: the key, the shades and the main window are as before.
        /// </summary>
        public void TaskSelectKilled()
        {
            ShowShades(Visibility.Hidden);
            CoreWindow.EnableAreas();
            if (_activeKey != null)
                _activeKey.IsChecked = false;
            _activeKey = null;
            BaseFirstTabContent.Children.Remove(_keyOptions);
            _keyOptions = null;
        }

        void ShowShades(Visibility visibility)
        {
            foreach (Border shade in new[] { BaseDeviceTabShade, BaseFirstTabShade, BaseSecondTabShade }.Where(s => s != null).Distinct())
                shade.Visibility = visibility;
        }

        protected void ZoomButton_MouseEnter(object sender, MouseEventArgs e)
        {
            ClearKeyPointer();
            _keyPointer = new KeyFunctionPointerControl(this, (FrameworkElement)sender, 0x1B04);
            Panel.SetZIndex(_keyPointer, 200);
            BaseFirstTabContent.Children.Add(_keyPointer);
        }

        protected void ZoomButton_MouseLeave(object sender, MouseEventArgs e)
        {
            ClearKeyPointer();
        }

        void ClearKeyPointer()
        {
            if (_keyPointer != null)
            {
                BaseFirstTabContent.Children.Remove(_keyPointer);
                _keyPointer.CleanUp();
                _keyPointer = null;
            }
        }

        /// <summary>
        /// A checked box means the F keys run their standard functions: the Fn inversion is off.
        /// </summary>
        protected void FnInversion_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox box && DeviceModel != null)
                KeyAssignments.SetFnInversion(DeviceModel, box.IsChecked == true);
        }

        protected void FnKeyState_Checked(object sender, RoutedEventArgs e)
        {
            // A change made by DeviceStateReply only shows the device's state.
            if (_isFnKeyStateUpdating)
            {
                _isFnKeyStateUpdating = false;
                return;
            }
            FnInversion_Checked(sender, e);
        }

        /// <summary>
        /// The manager's replies about the Fn key: each device that shares it joins the Fn device
        /// list, and the Fn key state of this device (its Fn inversion, 1 = on) shows in the Fn
        /// key box.
        /// </summary>
        public void DeviceStateReply(DeviceStateEventArgs e)
        {
            if (e.Request == DeviceUIMessages.LDEVICEMGR_GET_FN_KEY_SUPPORTED_DEVICES)
                _fnKeyDeviceControl.AddDevice(e.DeviceId);
            else if (e.Request == DeviceUIMessages.LDEVICEMGR_GET_FN_KEY_STATE && e.DeviceId == DeviceId && BaseKeyboardFnKeyStandardFunctionCheckBox != null)
            {
                _isFnKeyStateUpdating = BaseKeyboardFnKeyStandardFunctionCheckBox.IsChecked != (e.Value == 0);
                BaseKeyboardFnKeyStandardFunctionCheckBox.IsChecked = e.Value == 0;
            }
        }

        protected void FnDeviceListButton_Click(object sender, RoutedEventArgs e)
        {
            _fnKeyDeviceControl.Kill();
            _fnKeyDeviceControl.Open(BaseFirstTabContent);
        }

        protected void CrownButton_Click(object sender, RoutedEventArgs e)
        {
            CrownHelperObject?.Select((CrownActionButton)sender);
        }

        /// <summary>
        /// Opens the more-settings overlay and asks the manager for the firmware version.
        /// </summary>
        protected void MoreButton_Click(object sender, RoutedEventArgs e)
        {
            if (_moreSettings == null)
            {
                _moreSettings = new MoreSettingsControl();
                BasePresentationGrid.Children.Add(_moreSettings);
            }
            _moreSettings.Open();
            PostToMgr.SendDeviceFirmwareVersionQuery(DeviceId);
        }

        protected void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            CoreWindow.Actual.ConfirmRestoreDefaults();
        }

        /// <summary>
        /// Selections inside the option items reach the list too; only those of a list or a
        /// choice count, and not the first, which the list makes when it is filled, nor those of
        /// a restore, which rebuilds the lists and then shows what is selected.
        /// </summary>
        protected void PointClickOptionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((e.Source is ListBox || e.Source is ComboBox) && !_isResettingOptions && !FirstChange(ref _hasPointClickOptionsChanged))
                UpdateVideoPlayback();
        }

        protected void GestureOptionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((e.Source is ListBox || e.Source is ComboBox) && !_isResettingOptions && !FirstChange(ref _hasGestureOptionsChanged))
                UpdateVideoPlayback();
        }

        static bool FirstChange(ref bool changed)
        {
            bool first = !changed;
            changed = true;
            return first;
        }

        protected void PointClickOptionsList_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateVideoPlayback();
        }

        protected void GestureOptionsList_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateVideoPlayback();
        }

        /// <summary>
        /// The device's saved settings become its defaults again, and the manager is told.
        /// </summary>
        public void RestoreDefaults()
        {
            DeviceModel.Device = DeviceModel.DefaultDevice;
            DeviceFactory.SerializeDevice(DeviceModel.Device);
            PostToMgr.SendRestoreDefaults(DeviceId);
            _isResettingOptions = true;
            ResetFeatureOptions(true);
            _isResettingOptions = false;
            UpdateVideoPlayback();
        }

        /// <summary>
        /// Builds the option lists from the device's settings: the gestures of feature 0x6501 (by
        /// their tab), pointer speed (0x2201, 0x2205) and the scroll choices (0x2121, 0x2130), and
        /// selects the first option of each list. Pages of plugin devices also merge the app
        /// profile's plugin tasks when the defaults are restored.
        /// </summary>
        protected virtual void ResetFeatureOptions(bool restoreDefaults)
        {
            foreach (IGestureOption option in _pointClickOptions.Concat(_gestureOptions))
                option.CleanUp();
            _pointClickOptions.Clear();
            _gestureOptions.Clear();
            if (DeviceModel?.Device == null)
                return;
            foreach (Gesture gesture in GesturesOfTab(2).Where(g => g.Class == "select"))
                _gestureOptions.Add(new GestureOptionSelect(this, gesture));
            foreach (Gesture gesture in GesturesOfTab(1).Where(g => g.Class == "select" || g.Class == "slider"))
                _pointClickOptions.Add(gesture.Class == "select" ? (IGestureOption)new GestureOptionSelect(this, gesture) : new GestureOptionSlider(this, gesture));
            foreach (Feature feature in DeviceModel.Device.Features)
            {
                if (feature.FeatureId == 0x2201)
                    _pointClickOptions.Add(new ParamOptionSlider(this, feature.FeatureId, Text("MouseFeatures:PointerSpeed"), DpiSliderParameters(feature)));
                if (feature.FeatureId == 0x2205)
                    _pointClickOptions.Add(new ParamOptionSlider(this, feature.FeatureId, Text("MouseFeatures:PointerSpeed"), feature.Parameters));
                if (feature.FeatureId != 0x2121 && feature.FeatureId != 0x2130)
                    continue;
                foreach (Parameter parameter in feature.Parameters)
                {
                    if (parameter.Name.Equals("divert", StringComparison.InvariantCultureIgnoreCase))
                        _pointClickOptions.Add(new ParamOptionSelect(this, feature.FeatureId, parameter, Text("MouseFeatures:SmoothScroll"),
                            new List<string> { Text("MouseFeatures:Enabled"), Text("MouseFeatures:Disabled") }, new List<string> { "1", "0" }));
                    else if (parameter.Name.Equals("naturalScrollDirection", StringComparison.InvariantCultureIgnoreCase))
                        _pointClickOptions.Add(new ParamOptionSelect(this, feature.FeatureId, parameter, Text("MouseFeatures:ScrollDirection"),
                            new List<string> { Text("MouseFeatures:Traditional"), Text("MouseFeatures:Inverted") }, new List<string> { "0", "1" }));
                }
            }
            if (_pointClickOptionsList != null && _pointClickOptions.Count > 0)
                _pointClickOptionsList.SelectedItem = _pointClickOptions[0];
            if (_gestureOptionsList != null && _gestureOptions.Count > 0)
                _gestureOptionsList.SelectedItem = _gestureOptions[0];
        }

        /// <summary>
        /// The gestures of the device: those of its first 0x6501 feature.
        /// </summary>
        protected IEnumerable<Gesture> DeviceGestures => DeviceModel.Device.Features.Where(f => f.FeatureId == 0x6501).Take(1).SelectMany(f => f.Gestures);

        /// <summary>
        /// The gestures shown on the tab, by their Index, without those outside their OS versions.
        /// </summary>
        IEnumerable<Gesture> GesturesOfTab(int tab)
        {
            double os = LanbeTro.Helpers.OsVersionHelper.getDoubleOsVersion();
            return DeviceGestures
                .Where(g => g.UITab == tab && !(os < g.MinimumOSVersion) && !(os > g.MaximumOSVersion)).OrderBy(g => g.Index);
        }

        /// <summary>
        /// The DPI slider's parameters: each sensor's value and its DPI range under the slider's
        /// names.
        /// </summary>
        static List<Parameter> DpiSliderParameters(Feature feature)
        {
            var names = new Dictionary<string, string> { ["minDPI"] = "min", ["maxDPI"] = "max", ["cur"] = "cur", ["stepDPI"] = "step", ["defaultDPI"] = "def" };
            var parameters = new List<Parameter> { new Parameter("condensed", "1") };
            foreach (Parameter sensor in feature.Parameters.Where(p => p.Name == "sensor"))
            {
                parameters.Add(new Parameter("name", sensor.Name));
                parameters.Add(new Parameter("value", sensor.Value));
                parameters.AddRange(sensor.OptionalAttributes.Where(a => names.ContainsKey(a.Name)).Select(a => new Parameter(names[a.Name], a.Value)));
            }
            return parameters;
        }

        /// <summary>
        /// Applies the plugin defaults of the app profile; the pages of plugin devices do it.
        /// </summary>
        protected virtual void MergePluginProfileSettings(Device pluginDevice, string guid)
        {
        }

        protected string Text(string key)
        {
            return CoreWindow?.Actual.TryFindResource(key) as string ?? key;
        }
    }
}
