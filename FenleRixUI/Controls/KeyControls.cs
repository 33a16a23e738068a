using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CefSharp.Wpf;
using FenleRix.Controls.Onboarding;
using FenleRix.IPC.Types;
using FenleRix.Models.Assignments;
using FenleRix.Models.Device;
using FenleRix.Models.Device.Features;
using FenleRix.Models.Device.Gestures;
using FenleRix.Util;

namespace FenleRix.Controls
{
    public class IconButton : Button
    {
    }

    /// <summary>
    /// The your-devices button of a page: back to the device list, or to adding a device when
    /// none is there yet, through the page's own handlers.
    /// </summary>
    public class AddYourDevicesButton : Button
    {
        public AddYourDevicesButton()
        {
            Click += (s, e) =>
            {
                var page = FindPage() as IDeviceUI;
                if (IsFirstRender)
                    page?.AddDevice_Click(this, e);
                else
                    page?.YourDevicesButton_Click(this, e);
            };
        }

        public bool IsFirstRender { get; private set; }

        public void SetButtonState(bool firstRender)
        {
            IsFirstRender = firstRender;
            CheckDeviceButtonState();
        }

        public void CheckDeviceButtonState()
        {
            Content = IsFirstRender ? "Add devices" : "Your devices";
        }

        DependencyObject FindPage()
        {
            DependencyObject node = this;
            while (node != null && !(node is IDeviceUI))
                node = System.Windows.Media.VisualTreeHelper.GetParent(node);
            return node;
        }
    }

    /// <summary>
    /// The picture of a key that zooms while hovered.
    /// </summary>
    public class ZoomButton : ToggleButton
    {
    }

    /// <summary>
    /// The editor of a key's task: lists the core tasks; the chosen one is the key's new task.
    /// </summary>
    public class KeyHandlerOptionsControl : UserControl
    {
        readonly IDeviceUI _parent;
        readonly ushort _featureId;
        readonly ControlId _control;
        readonly ListBox _tasks;

        public KeyHandlerOptionsControl(IDeviceUI parent, FrameworkElement key, ushort featureId)
        {
            _parent = parent;
            _featureId = featureId;
            _control = KeyAssignments.ControlOf(parent.DeviceModel?.Device, featureId, key.Name);
            List<Task> tasks = parent.CoreWindow.CoreModel.Defaults.Tasks;
            _tasks = new ListBox { ItemsSource = tasks, DisplayMemberPath = nameof(Task.Name) };
            _tasks.SelectedItem = tasks.FirstOrDefault(t => t.TaskId == _control?.Task?.TaskId);
            Content = _tasks;
        }

        /// <summary>
        /// The key has no control of the feature, so it can't be assigned.
        /// </summary>
        public bool IsError => _control == null;

        /// <summary>
        /// The editor takes a keystroke only in its keystroke box, which it does not have.
        /// </summary>
        public bool IsKeystrokeBoxFocused => false;

        public void ExternalKeyFeeder(int vkCode, bool shift, bool control, bool alt, bool win)
        {
        }

        public void UpdateSelectedDpiChannel()
        {
        }

        public virtual void Save()
        {
            if (!IsError && _tasks.SelectedItem is Task task && task.TaskId != _control.Task?.TaskId)
                KeyAssignments.Assign(_parent.DeviceModel, _featureId, _control, task);
        }

        /// <summary>
        /// The page is told the editor is gone once the caller's own closing steps are done.
        /// </summary>
        public void Kill()
        {
            Dispatcher.BeginInvoke(new Action(_parent.TaskSelectKilled));
        }
    }

    /// <summary>
    /// The callout of a hovered key: the task it runs. It does not take the mouse, which stays
    /// on the key.
    /// </summary>
    public class KeyFunctionPointerControl : UserControl
    {
        public KeyFunctionPointerControl(IDeviceUI parent, FrameworkElement key, ushort featureId)
        {
            IsHitTestVisible = false;
            Content = new TextBlock { Text = KeyAssignments.ControlOf(parent.DeviceModel?.Device, featureId, key.Name)?.Task?.Name ?? key.Name };
        }

        public void CleanUp()
        {
            Content = null;
        }
    }

    /// <summary>
    /// The devices that share the Fn key with the keyboard, as the device manager lists them in
    /// its replies.
    /// </summary>
    public class FnKeyDeviceListControl : UserControl
    {
        readonly ListBox _devices = new ListBox();

        public FnKeyDeviceListControl()
        {
            Content = _devices;
        }

        /// <summary>
        /// Shows the list, empty, in the container and asks the manager for the devices.
        /// </summary>
        public void Open(Panel container)
        {
            _devices.Items.Clear();
            container.Children.Add(this);
            PostToMgr.SendGetFnKeySupportedDevices();
        }

        /// <summary>
        /// A device of the manager's reply.
        /// </summary>
        public void AddDevice(uint deviceId)
        {
            _devices.Items.Add(deviceId.ToString("x"));
        }

        public void Kill()
        {
            (Parent as Panel)?.Children.Remove(this);
        }
    }

    /// <summary>
    /// The more-settings overlay: the device's kind, firmware version and software updates.
    /// </summary>
    public class MoreSettingsControl : UserControl
    {
        readonly TextBlock _firmware = new TextBlock();
        readonly TextBlock _softwareUpdate = new TextBlock();

        public MoreSettingsControl()
        {
            var panel = new StackPanel();
            panel.Children.Add(_firmware);
            panel.Children.Add(_softwareUpdate);
            Content = panel;
            Visibility = Visibility.Collapsed;
        }

        public DeviceType DeviceType { get; private set; }

        public void SetDeviceType(DeviceType type)
        {
            DeviceType = type;
        }

        public void SetSoftwareUpdateText(string text)
        {
            _softwareUpdate.Text = text;
        }

        public void SetSoftwareUpdateBrush(System.Windows.Media.Brush brush)
        {
            _softwareUpdate.Foreground = brush;
        }

        /// <summary>
        /// Back to the closed overlay with no update news.
        /// </summary>
        public void Reset()
        {
            _softwareUpdate.Text = "";
            Close();
        }

        public bool IsMoreSettingsOpen => Visibility == Visibility.Visible;

        public string FirmwareVersion
        {
            set => _firmware.Text = value;
        }

        public void Open()
        {
            Visibility = Visibility.Visible;
        }

        public void Close()
        {
            Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// One host of the keyboard's host list.
    /// </summary>
    public class CustomHostInfoObject : INotifyPropertyChanged
    {
        bool _isActive;

        public event PropertyChangedEventHandler PropertyChanged;

        public uint DisplayId { get; set; }
        public uint CookieVal { get; set; }
        public HostInfo1815Entry Hi1815 { get; set; }
        public HostInfo4531Entry Hi4531 { get; set; }
        public string DisplayHostName { get; set; }
        public string BusType { get; set; }
        public string DisplayOsName { get; set; }
        public bool IsSet { get; set; }

        public bool IsActive
        {
            get => _isActive;
            set { _isActive = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsActive))); }
        }
    }

    /// <summary>
    /// A gesture of the option lists; its choice is the gesture's task.
    /// </summary>
    public class GestureOptionSelect : UserControl, IGestureOption
    {
        readonly ComboBox _choices;

        public GestureOptionSelect(IDeviceUI parent, Gesture gesture)
        {
            Gesture = gesture;
            _choices = new ComboBox { ItemsSource = gesture.Options, DisplayMemberPath = nameof(GestureTask.Name), SelectedIndex = gesture.Options.FindIndex(o => o.Id == gesture.GestureTask?.Id) };
            _choices.SelectionChanged += (s, e) =>
            {
                if (_choices.SelectedItem is GestureTask task)
                    DeviceSettings.SetGestureTask(parent.DeviceModel, gesture, task);
                parent.OptionChanged();
            };
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = DisplayName });
            panel.Children.Add(_choices);
            Content = panel;
        }

        public Gesture Gesture { get; }
        public int GestureId => Gesture.Id;
        public string DisplayName => Gesture.Name;
        public GestureTask SelectedOption => Gesture.GestureTask;

        public void CleanUp()
        {
        }
    }

    /// <summary>
    /// A gesture of the option lists whose tasks are the steps of a slider.
    /// </summary>
    public class GestureOptionSlider : UserControl, IGestureOption
    {
        readonly Slider _slider;

        public GestureOptionSlider(IDeviceUI parent, Gesture gesture)
        {
            Gesture = gesture;
            _slider = new Slider { Minimum = 0, Maximum = System.Math.Max(0, gesture.Options.Count - 1), IsSnapToTickEnabled = true, TickFrequency = 1 };
            _slider.Value = System.Math.Max(0, gesture.Options.FindIndex(o => o.Id == gesture.GestureTask?.Id));
            _slider.ValueChanged += (s, e) =>
            {
                if (gesture.Options.Count > 0)
                    DeviceSettings.SetGestureTask(parent.DeviceModel, gesture, gesture.Options[(int)_slider.Value]);
                parent.OptionChanged();
            };
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = gesture.Name });
            panel.Children.Add(_slider);
            Content = panel;
        }

        public Gesture Gesture { get; }

        public void CleanUp()
        {
        }
    }

    /// <summary>
    /// The editor of a gesture button: as the key editor, on the reprogrammable control; the
    /// custom gesture it keeps is handed back to the page.
    /// </summary>
    public class GestureHandlerControl : KeyHandlerOptionsControl
    {
        readonly IDeviceUI _parent;
        readonly int _gestureId;

        public GestureHandlerControl(IDeviceUI parent, FrameworkElement key, ushort reprogFeatureId, ushort customGestureFeatureId, CustomGestureInfo info = null)
            : base(parent, key, reprogFeatureId)
        {
            _parent = parent;
            CustomGestureFeatureId = customGestureFeatureId;
            Info = info ?? new CustomGestureInfo();
            // Keyed as the pages look it up: the button's hex Tag + 10000, -1 without a Tag.
            _gestureId = key.Tag is string tag ? Extensions.TryParseHexStringToInt32(tag) + 10000 : -1;
        }

        public ushort CustomGestureFeatureId { get; }
        public CustomGestureInfo Info { get; }

        public override void Save()
        {
            base.Save();
            (_parent as ICustomGestureUpdates)?.UpdateCustomGestureInfo(_gestureId, Info);
        }
    }

    /// <summary>
    /// The HTML animation of the gestures, in a browser.
    /// </summary>
    public class GestureOnboardingCtl : UserControl
    {
        public GestureOnboardingCtl()
        {
            Content = chromiumWebBrowser;
        }

        public ChromiumWebBrowser chromiumWebBrowser { get; } = new ChromiumWebBrowser();

        /// <summary>
        /// The last load found no animation for the device.
        /// </summary>
        public bool LoadingFailedDontLaunch { get; private set; }

        /// <summary>
        /// Loads the device's animation page (Web\gestures\device id.html beside the
        /// application); false when there is none.
        /// </summary>
        public bool LoadOnboardingTutorial(uint deviceId)
        {
            string page = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Web", "gestures", deviceId.ToString("x") + ".html");
            LoadingFailedDontLaunch = !File.Exists(page);
            if (!LoadingFailedDontLaunch)
                chromiumWebBrowser.Load(new System.Uri(page).AbsoluteUri);
            return !LoadingFailedDontLaunch;
        }

        public void ShowScene(int gestureId, bool scrollDirectionReversed)
        {
            chromiumWebBrowser.ExecuteScriptAsync($"showScene({gestureId}, {scrollDirectionReversed.ToString().ToLowerInvariant()})");
        }

        public void CloseWindow(OnboardingCommandEnum command)
        {
            chromiumWebBrowser.ExecuteScriptAsync($"closeWindow('{command}')");
        }
    }
}

namespace FenleRix.Controls.Crown
{
    /// <summary>
    /// A button of one of the dial's actions.
    /// </summary>
    public class CrownActionButton : ToggleButton
    {
    }

    /// <summary>
    /// Keeps one dial action selected at a time.
    /// </summary>
    public class CrownHelper
    {
        public CrownActionButton Selected { get; private set; }

        public void Select(CrownActionButton button)
        {
            if (Selected != null && Selected != button)
                Selected.IsChecked = false;
            Selected = button;
            button.IsChecked = true;
        }
    }
}
