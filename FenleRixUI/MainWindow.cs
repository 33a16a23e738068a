/*
 * Hosts a single device page, builds its layout in code, and passes the device manager's events on
 * to the page. Every manager event goes through OnPage onto the dispatcher, so page methods run on
 * the UI thread and are skipped while no page is loaded. The page reaches shared data through this
 * window as ICoreUI: the manager's dictionaries are forwarded live, and the connectivity and
 * battery icon values are computed from them. App.Main reads the command line, and once the window
 * has loaded, ShowDevice loads the page by reflection. Modals block on a MessageBox, and the page
 * is then told which button closed it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Calbelia;
using FenleRix.Controls;
using FenleRix.Controls.Onboarding;
using FenleRix.IPC;
using FenleRix.IPC.Types;
using FenleRix.Models;
using FenleRix.Models.Device;
using FenleRix.Util;
using GarvoNor;
using Microsoft.Win32;

namespace FenleRix
{
    /// <summary>
    /// The main window: shows the settings page of one device and hands it the device manager's
    /// events.
    /// </summary>
    public class MainWindow : Window, ICoreUI
    {
        public delegate void LoadDeviceModelDelegate(MainWindow parent, uint deviceId);
        public delegate void LoadDeviceModelCompletedDelegate(DeviceViewModel model, uint deviceId);
        public delegate void LoadVideoDelegate(MainWindow parent, uint deviceId);
        public delegate void LoadVideoCompletedDelegate(Models.Device.VideoInfo.VideoInfo videoInfo, uint deviceId);
        public delegate void SimpleBooleanDelegate(bool value);

        /// <summary>
        /// A full registry path under the current user, used with the static Registry.GetValue and
        /// SetValue for the tutorial-viewed flag.
        /// </summary>
        const string FenleRixKey = @"HKEY_CURRENT_USER\Software\Calbelia\FenleRix";
        /// <summary>
        /// Its events are subscribed in the constructor before Start is called, so no message is
        /// handled before the handlers are attached.
        /// </summary>
        readonly MgrToUI _manager = new MgrToUI();
        readonly DockPanel _layout = new DockPanel();
        readonly Button _devicesButton = new Button { Content = "Your devices" };
        readonly Button _restoreButton = new Button { Content = "Restore defaults" };
        readonly ContentControl _view = new ContentControl();
        IDeviceUI _page;

        public MainWindow()
        {
            Title = "FenleRix";
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/FenleRixUI;component/Resources/BaseDictionary.xaml") });
            DockPanel.SetDock(_devicesButton, Dock.Top);
            DockPanel.SetDock(_restoreButton, Dock.Top);
            // OnboardingCtl is an auto-property initializer, so it already exists here; it stays
            // collapsed until MainWindow_ShowOnboarding shows it.
            DockPanel.SetDock(OnboardingCtl, Dock.Bottom);
            OnboardingCtl.Visibility = Visibility.Collapsed;
            _devicesButton.Click += (s, e) => ShowDeviceListView();
            _restoreButton.Click += (s, e) => ConfirmRestoreDefaults();
            _layout.Children.Add(_devicesButton);
            _layout.Children.Add(_restoreButton);
            _layout.Children.Add(OnboardingCtl);
            // Added last, because DockPanel's LastChildFill gives the final child the space left
            // over, which lets the page fill the window.
            _layout.Children.Add(_view);
            Content = _layout;

            _manager.DeviceArrived += (s, e) => OnPage(page => page.DeviceArrived(e));
            // Host and connection-flow updates reach only pages derived from DeviceBase; the
            // as-cast makes other IDeviceUI pages ignore them.
            _manager.DeviceHostInfoUpdate += (s, e) => OnPage(page => (page as DeviceBase)?.DeviceHostInfoUpdate(e.DeviceId, e.UnitId, e.IsActive));
            _manager.DeviceConnectionFlowUpdate += (s, e) => OnPage(page => (page as DeviceBase)?.DeviceConnectionFlowUpdate(e.DeviceId, e.UnitId, e.IsActive));
            _manager.FirmwareChanged += (s, e) => OnPage(page => page.FirmwareChanged(e));
            _manager.DeviceDeparted += (s, e) => OnPage(page => page.DeviceDeparted(e));
            _manager.ConnectivityChanged += (s, e) => OnPage(page => page.ConnectivityChanged(e));
            _manager.BatteryChanged += (s, e) => OnPage(page => page.BatteryChanged(e));
            _manager.SoftwareUpdates += (s, e) => OnPage(page => page.SoftwareUpdates(e));
            _manager.EnumerateDeviceBegin += (s, e) => OnPage(page => page.EnumerateDeviceBegin(e));
            _manager.EnumerateDeviceEnd += (s, e) => OnPage(page => page.EnumerateDeviceEnd(e));
            // Only mouse pages handle DPI shift and button swap; for other pages the call is
            // skipped.
            _manager.DpiShiftUpdated += (s, e) => OnPage(page => (page as IMouseUI)?.DpiShiftUpdated(e));
            _manager.ButtonSwapState += (s, e) => OnPage(page => (page as IMouseUI)?.ButtonSwapState(e));
            _manager.DeviceStateReply += (s, e) => OnPage(page => (page as DeviceBase)?.DeviceStateReply(e));
            // Key events are already on the UI thread, so this one bypasses OnPage; it does
            // nothing while no page is loaded.
            PreviewKeyDown += (s, e) => _page?.ExternalKeyDown(e);
            _manager.PluginOnboarding += (s, e) => OnPage(page => (page as DeviceBase)?.ShowDeviceOnboardingControl(e.State));
            _manager.PluginInstallationState += (s, e) => OnPage(page => (page as DeviceBase)?.PluginInstallationStateResults(e));
            // Any action other than "show" or "hide", including null, fades the control in; pages
            // that are not DeviceMouseBase ignore it.
            _manager.ScreenArrangement += (s, action) => OnPage(page =>
            {
                if (page is DeviceMouseBase mousePage)
                {
                    if (action == "show")
                        mousePage.ShowScreenArrangementControl();
                    else if (action == "hide")
                        mousePage.HideScreenArrangementControl();
                    else
                        mousePage.FadeInScreenArrangementControl();
                }
            });
            _manager.Start();
        }

        /// <summary>
        /// The page's settings go back to the device's defaults once the user confirms.
        /// </summary>
        public void ConfirmRestoreDefaults()
        {
            // ShowModal restores defaults by comparing the message text with this same resource,
            // so the page resets only when this modal is confirmed.
            ShowModal(ModalTypes.SinglePositive, TryFindResource("Modal:RestoreDefaultsWarning") as string);
        }

        /// <summary>
        /// These forwarders return the manager's own live dictionaries, which the pipe thread keeps
        /// writing while pages read them.
        /// </summary>
        public MainWindow Actual => this;
        public CoreModel CoreModel { get; } = CoreModel.Load();
        public PluginManifestScanner PluginManifestScanner { get; } = new PluginManifestScanner(Path.Combine(SpecialFolder.GetFolderPath(SpecialFolder.SpecialFolderId.CommonApplicationData), "Plugins"));
        public OnboardingControl OnboardingCtl { get; } = new OnboardingControl();
        public System.Collections.Generic.IDictionary<uint, HostInfo1815> HostInfo1815Dict => _manager.HostInfo1815Dict;
        public System.Collections.Generic.IDictionary<uint, HostSwitchInfo> HostSwitchDict => _manager.HostSwitchDict;
        public System.Collections.Generic.IDictionary<uint, HostInfo4531> HostInfo4531Dict => _manager.HostInfo4531Dict;
        public System.Collections.Generic.IDictionary<uint, DpiShiftTracking> DpiShiftDict => _manager.DpiShiftDict;
        /// <summary>
        /// The modal on screen; none when no modal is showing.
        /// </summary>
        public ModalTypes? CurrentModalType { get; private set; }

        public System.Windows.Media.Brush GetConnectivityIconBrush(uint deviceId)
        {
            // A device never reported, or reported disconnected, gets gray; only a stored true
            // gives green.
            return _manager.ConnectivityDict.TryGetValue(deviceId, out bool connected) && connected ? System.Windows.Media.Brushes.SeaGreen : System.Windows.Media.Brushes.Gray;
        }

        public object GetConnectivityIconTooltip(uint deviceId)
        {
            return _manager.ConnectivityDict.TryGetValue(deviceId, out bool connected) && connected ? "Connected" : "Not connected";
        }

        public System.Windows.Media.Brush GetBatteryIconBrush(uint deviceId)
        {
            // A level of 10 gives red and 11 gives green; a device with no level also gets green,
            // but GetBatteryIconVisibility hides its icon.
            return _manager.BatteryDict.TryGetValue(deviceId, out int level) && level <= 10 ? System.Windows.Media.Brushes.IndianRed : System.Windows.Media.Brushes.SeaGreen;
        }

        public object GetBatteryIconTooltip(uint deviceId)
        {
            // Returning null gives a device with no reported level no tooltip.
            return _manager.BatteryDict.TryGetValue(deviceId, out int level) ? $"Battery {level}%" : null;
        }

        public Visibility GetBatteryIconVisibility(uint deviceId)
        {
            return _manager.BatteryDict.ContainsKey(deviceId) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Whether the user has seen the Fn gesture (Duolink) tutorial.
        /// </summary>
        public bool DuolinkTutorialViewed => Convert.ToBoolean(Registry.GetValue(FenleRixKey, "DuolinkTutorialViewed", 0) ?? 0);

        /// <summary>
        /// The system's swap as it is now (SM_SWAPBUTTON); WPF's SystemParameters keeps the value
        /// it read until the system announces a change, which SwapMouseButton does not.
        /// </summary>
        public bool IsGlobalButtonSwapEnabled => GetSystemMetrics(23) != 0;

        [DllImport("user32.dll")]
        static extern int GetSystemMetrics(int index);

        [DllImport("user32.dll")]
        static extern bool SwapMouseButton(bool swap);

        public void ToggleGlobalButtonSwapState()
        {
            // Reads the current system-wide swap and writes its opposite, which affects every
            // application; the mouse page then updates its own display to match.
            SwapMouseButton(!IsGlobalButtonSwapEnabled);
            (_page as DeviceMouseBase)?.SyncButtonSwap();
        }

        /// <summary>
        /// Makes the page of the device from its assembly (named like the device id) with the
        /// constructor the page has, shows it and tells it so.
        /// </summary>
        public void ShowDevice(string pageAssembly, uint deviceId, uint extendedId)
        {
            // The assembly name comes from the first command-line argument and is resolved next to
            // the executable.
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pageAssembly + ".dll"));
            // Exactly one IDeviceUI type in the FenleRix.Views namespace must exist; Single throws
            // on none or several, and the exception leaves this Loaded handler.
            Type pageType = assembly.GetTypes().Single(t => typeof(IDeviceUI).IsAssignableFrom(t) && t.Namespace == "FenleRix.Views");
            // The three-argument constructor is used when the page has one; otherwise the
            // (ICoreUI, uint) constructor is used and extendedId is dropped.
            ConstructorInfo withExtendedId = pageType.GetConstructor(new[] { typeof(ICoreUI), typeof(uint), typeof(uint) });
            _page = (IDeviceUI)(withExtendedId != null
                ? withExtendedId.Invoke(new object[] { this, deviceId, extendedId })
                : Activator.CreateInstance(pageType, (ICoreUI)this, deviceId));
            _view.Content = _page.Actual;
            // Called only after the page is the view's content.
            _page.AddedToView(false);
        }

        public void LoadDeviceModelCompleted(DeviceViewModel model, uint deviceId)
        {
            OnPage(page => page.SetDeviceModel(model));
        }

        public void LoadVideoCompleted(Models.Device.VideoInfo.VideoInfo videoInfo, uint deviceId)
        {
            OnPage(page => page.SetVideoInfo(videoInfo));
        }

        void OnPage(Action<IDeviceUI> action)
        {
            // BeginInvoke queues the call without waiting, and _page is read when the call runs,
            // so an event queued for one page goes to whichever page is current then.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_page != null)
                    action(_page);
            }));
        }

        public void MainWindow_ShowOnboarding(OnboardingTutorials tutorial, uint deviceId, uint extendedId, object context = null)
        {
            // The flag is written before the tutorial shows, so DuolinkTutorialViewed reads true
            // from then on.
            if (tutorial == OnboardingTutorials.Duolink)
                Registry.SetValue(FenleRixKey, "DuolinkTutorialViewed", 1);
            OnboardingCtl.Show(tutorial);
        }

        public void HideDeviceView()
        {
            // _page is not cleared here, so OnPage keeps delivering manager events to the removed
            // page.
            _page.RemovedFromView();
            _view.Content = new TextBlock { Text = "Your devices" };
        }

        public void DeviceFullLoadComplete(uint deviceId)
        {
            // With no device name, the title ends with the id in hex: device id 16514 gives
            // "4082".
            Title = $"FenleRix - {_page?.DeviceModel?.DeviceName ?? deviceId.ToString("x")}";
        }

        /// <summary>
        /// Shows the page's message; the page hears which button closed it.
        /// </summary>
        public void ShowModal(ModalTypes type, string message)
        {
            // Set only while MessageBox.Show blocks, so it is non-null only during the modal.
            CurrentModalType = type;
            // A Message modal offers OK only; every other type offers OK and Cancel.
            MessageBoxResult result = MessageBox.Show(this, message, Title, type == ModalTypes.Message ? MessageBoxButton.OK : MessageBoxButton.OKCancel);
            CurrentModalType = null;
            // OK maps to Confirm; Cancel, or closing the box, maps to Primary.
            _page?.ReturnFromModal(type, result == MessageBoxResult.OK ? ButtonTypes.Confirm : ButtonTypes.Primary);
            if (result == MessageBoxResult.OK && message == TryFindResource("Modal:RestoreDefaultsWarning") as string)
                _page?.RestoreDefaults();
        }

        public void ShowAddDeviceModal()
        {
            ShowModal(ModalTypes.Message, "Connect the device, and it is added to your devices.");
        }

        public void ShowDeviceListView()
        {
            // The page decides what fading away does; the window's view is not changed here.
            _page?.FadeAway();
        }

        public void DisableAreas()
        {
            // Both header buttons share one enabled state.
            _devicesButton.IsEnabled = _restoreButton.IsEnabled = false;
        }

        public void EnableAreas()
        {
            _devicesButton.IsEnabled = _restoreButton.IsEnabled = true;
        }
    }

    /// <summary>
    /// Starts the main window on the page of the device named on the command line:
    /// FenleRixUI.exe page-assembly device-id-hex [extended-id].
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// WPF requires the UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Only the string "1" opts in; a missing value reads as "0", and a missing key gives
            // null, which converts to an empty string.
            UIToAnalytics.OptInOut(Convert.ToString(Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Calbelia\FenleRix\Analytics", "Enabled", "0")) == "1", false);
            UIToAnalytics.Open("FenleRixUI");
            var window = new MainWindow();
            var app = new App();
            app.Exit += (s, e) => UIToAnalytics.Exit();
            // The device id is parsed as hex ("1a2b" gives 6699) and the optional extended id as
            // decimal; fewer than two arguments throws. The page is loaded only once the window
            // has loaded.
            window.Loaded += (s, e) => window.ShowDevice(args[0], Convert.ToUInt32(args[1], 16), args.Length > 2 ? uint.Parse(args[2]) : 0);
            // Run blocks until the window closes; analytics is shut down in the Exit handler after
            // that.
            app.Run(window);
        }
    }
}
