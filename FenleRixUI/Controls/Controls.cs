using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using FenleRix.Models;
using FenleRix.Models.Device;
using FenleRix.Models.Device.Features;
using FenleRix.Util;

namespace FenleRix.Controls
{
    /// <summary>
    /// The picture of a button of the device; checked while its editor is open.
    /// </summary>
    public class NonZoomButton : ToggleButton
    {
    }

    /// <summary>
    /// The picture of a key of the device; checked while its editor is open.
    /// </summary>
    public class IxtarelNonZoomButton : ToggleButton
    {
    }

    /// <summary>
    /// The toggle between the global and the app-specific point and scroll settings.
    /// </summary>
    public class KinematicSlider : ToggleButton
    {
    }

    /// <summary>
    /// The picture of the Fn gesture button.
    /// </summary>
    public class FnGestureButton : Control
    {
    }

    /// <summary>
    /// The strip of app profiles; the page's settings apply to the selected one (none: global).
    /// </summary>
    public class DeviceAppProfileControl : UserControl
    {
        readonly ListBox _profiles = new ListBox { DisplayMemberPath = nameof(AppProfileItem.Name) };

        public DeviceAppProfileControl()
        {
            Content = _profiles;
            _profiles.SelectionChanged += (s, e) => SelectedProfileChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler SelectedProfileChanged;

        public IEnumerable<AppProfileItem> Profiles
        {
            get => _profiles.ItemsSource as IEnumerable<AppProfileItem>;
            set => _profiles.ItemsSource = value;
        }

        public AppProfileItem SelectedProfile
        {
            get => _profiles.SelectedItem as AppProfileItem;
            set => _profiles.SelectedItem = value;
        }
    }

    /// <summary>
    /// An item of the point & click and gesture option lists.
    /// </summary>
    public interface IGestureOption
    {
        void CleanUp();
    }

    /// <summary>
    /// A choice bound to one parameter of a feature: each label stands for the value at the same
    /// place. A choice is written to the device's settings, saved, and the manager told.
    /// </summary>
    public class ParamOptionSelect : UserControl, IGestureOption
    {
        readonly IDeviceUI _parent;
        readonly int _featureId;
        readonly Parameter _parameter;
        readonly List<string> _values;
        readonly ComboBox _choices;

        public ParamOptionSelect(IDeviceUI parent, int featureId, Parameter parameter, string title, List<string> labels, List<string> values)
        {
            _parent = parent;
            _featureId = featureId;
            _parameter = parameter;
            _values = values;
            _choices = new ComboBox { ItemsSource = labels, SelectedIndex = values.IndexOf(parameter.Value) };
            _choices.SelectionChanged += Choice_Changed;
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = title });
            panel.Children.Add(_choices);
            Content = panel;
        }

        public bool IsHilightable { get; set; } = true;

        void Choice_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (_choices.SelectedIndex >= 0)
                DeviceSettings.SetParameter(_parent.DeviceModel, _featureId, _parameter, _values[_choices.SelectedIndex]);
            _parent.OptionChanged();
        }

        public void CleanUp()
        {
            _choices.SelectionChanged -= Choice_Changed;
        }
    }

    /// <summary>
    /// A slider over the "cur" parameter of a feature, between its "min" and "max".
    /// </summary>
    public class ParamOptionSlider : UserControl, IGestureOption
    {
        readonly IDeviceUI _parent;
        readonly Parameter _current;
        readonly Slider _slider;

        public ParamOptionSlider(IDeviceUI parent, int featureId, string title, List<Parameter> parameters)
        {
            _parent = parent;
            FeatureId = featureId;
            string Value(string name) => parameters.FirstOrDefault(p => p.Name == name)?.Value;
            _current = parameters.FirstOrDefault(p => p.Name == "cur");
            _slider = new Slider
            {
                Minimum = double.Parse(Value("min") ?? "0"),
                Maximum = double.Parse(Value("max") ?? "100"),
                Value = double.Parse(_current?.Value ?? "0")
            };
            _slider.PreviewMouseUp += Slider_Released;
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = title });
            panel.Children.Add(_slider);
            Content = panel;
        }

        public int FeatureId { get; }
        public bool IsShowingHints { get; set; }

        public void UpdateValue(int value, bool save)
        {
            _slider.Value = value;
            if (save && _current != null)
                DeviceSettings.SetParameter(_parent.DeviceModel, FeatureId, _current, value.ToString());
        }

        void Slider_Released(object sender, RoutedEventArgs e)
        {
            UpdateValue((int)_slider.Value, true);
            _parent.OptionChanged();
        }

        public void CleanUp()
        {
            _slider.PreviewMouseUp -= Slider_Released;
        }
    }
}

namespace FenleRix.Controls.Flow
{
    /// <summary>
    /// The multi-computer settings, with the storyboards that show, hide and fade in its screen
    /// arrangement panel.
    /// </summary>
    public class FlowConfigurationControl : UserControl
    {
        readonly Border _screenArrangement = new Border { Opacity = 0 };

        public FlowConfigurationControl()
        {
            Content = _screenArrangement;
            Resources["ShowScreenArrangement"] = Fade(1, 0.3);
            Resources["HideScreenArrangement"] = Fade(0, 0.3);
            Resources["FadeInScreenArrangementSlow"] = Fade(1, 1.5);
        }

        Storyboard Fade(double opacity, double seconds)
        {
            var fade = new DoubleAnimation(opacity, TimeSpan.FromSeconds(seconds));
            Storyboard.SetTarget(fade, _screenArrangement);
            Storyboard.SetTargetProperty(fade, new PropertyPath(OpacityProperty));
            var storyboard = new Storyboard();
            storyboard.Children.Add(fade);
            return storyboard;
        }
    }
}

namespace FenleRix.Controls.Plugins
{
    /// <summary>
    /// The plugin installer: its onboarding, the scan for supported applications and the
    /// installation's progress.
    /// </summary>
    public class HerzogPluginOnboardingInstallerControl : UserControl
    {
        readonly TextBlock _status = new TextBlock();

        public HerzogPluginOnboardingInstallerControl()
        {
            Content = _status;
            Visibility = Visibility.Collapsed;
        }

        public string Status => _status.Text;

        public void StartOnboarding()
        {
            _status.Text = "Onboarding";
            Visibility = Visibility.Visible;
        }

        public void ShowOnboarding()
        {
            Visibility = Visibility.Visible;
        }

        public void ShowApplicationScanning()
        {
            _status.Text = "Scanning for applications";
            Visibility = Visibility.Visible;
        }

        public void PluginInstallationStatusChanged(PluginInstalationStateEventArgs e)
        {
            _status.Text = $"{e.PluginGuid}: {e.State}";
        }
    }
}

namespace FenleRix.Controls.Onboarding
{
    /// <summary>
    /// The commands of the shared tutorial overlay, under every name the pages use.
    /// </summary>
    public enum OnboardingCommandEnum
    {
        Close,
        Next,
        Back,
        EndTutorialCommand,
        CancelTutorialCommand,
        ExitOnboardingCommand,
        Initialize_Buttons,
        Initialize_Flow,
        Initialize_Duolink,
        Hide,
        ViewAgain,
        Done,
        OnboardingClosing,
        TimeOUT,
        ExecuteCanceled
    }

    public class OnboardingCommandEventArgs : EventArgs
    {
        public OnboardingCommandEventArgs(OnboardingCommandEnum command)
        {
            CommandArg = command;
        }

        public OnboardingCommandEnum CommandArg { get; }
    }

    /// <summary>
    /// The shared tutorial overlay of the main window: the tutorial's name and a close button.
    /// </summary>
    public class OnboardingControl : UserControl
    {
        readonly TextBlock _name = new TextBlock();

        public OnboardingControl()
        {
            var close = new Button { Content = "Close" };
            close.Click += (s, e) =>
            {
                Raise(OnboardingCommandEnum.OnboardingClosing);
                Raise(OnboardingCommandEnum.Close);
            };
            var panel = new StackPanel();
            panel.Children.Add(_name);
            panel.Children.Add(close);
            Content = panel;
        }

        public event EventHandler OnboardingCommand;

        public OnboardingTutorials Tutorial { get; private set; }

        /// <summary>
        /// Shows the tutorial; the pages that asked for it are told it is initialized.
        /// </summary>
        public void Show(OnboardingTutorials tutorial)
        {
            Tutorial = tutorial;
            _name.Text = tutorial.ToString();
            Visibility = Visibility.Visible;
            Raise(tutorial == OnboardingTutorials.Duolink ? OnboardingCommandEnum.Initialize_Duolink : OnboardingCommandEnum.Initialize_Buttons);
        }

        public void Raise(OnboardingCommandEnum command)
        {
            if (command == OnboardingCommandEnum.Close || command == OnboardingCommandEnum.Done)
                Visibility = Visibility.Collapsed;
            OnboardingCommand?.Invoke(this, new OnboardingCommandEventArgs(command));
        }
    }
}
