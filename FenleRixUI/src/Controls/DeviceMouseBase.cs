using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenleRix.IPC.Types;
using FenleRix.Models;
using FenleRix.Models.Device;
using FenleRix.Util;

namespace FenleRix.Controls
{
    /// <summary>
    /// The base of a mouse's page: the global button swap, the app profile the page shows and
    /// the screen arrangement panel of its multi-computer settings.
    /// </summary>
    public class DeviceMouseBase : DeviceBase
    {
        protected uint _customGestureFeatureId;
        protected ToggleButton _fnGestureButton;
        CheckBox _swapCheckbox;
        bool _isSwapUpdating;
        AppProfileItem _appProfile;

        public DeviceMouseBase()
        {
        }

        public DeviceMouseBase(ICoreUI parent, uint devId, DeviceType type, uint extId = 0) : base(parent, devId, type, extId)
        {
        }

        /// <summary>
        /// The box of the system's left/right button swap, kept in step with it.
        /// </summary>
        public CheckBox BaseGlobalButtonSwapCheckbox
        {
            set
            {
                if (_swapCheckbox == value)
                    return;
                _swapCheckbox = value;
                _swapCheckbox.Checked += SwapCheckbox_Changed;
                _swapCheckbox.Unchecked += SwapCheckbox_Changed;
            }
        }

        public CheckBox BaseButtonSwapCheckbox
        {
            set => BaseGlobalButtonSwapCheckbox = value;
        }

        public bool IsWatchTutorialsButtonVisible { get; set; } = true;

        public bool InAppProfile { get; set; }

        /// <summary>
        /// The point and scroll settings are off while an app profile says so.
        /// </summary>
        public bool DisablePointScrollUI => InAppProfile && DeviceSettings.AppSetting(DeviceModel?.Device, "appSpecificPointScrollSettings") == "-1";

        /// <summary>
        /// The guid of the app profile the page is showing; empty for the global settings.
        /// </summary>
        public string GetProfileGuid()
        {
            return _appProfile?.UniqueId ?? "";
        }

        public void SetAppProfile(AppProfileItem profile)
        {
            _appProfile = profile;
            InAppProfile = !string.IsNullOrEmpty(GetProfileGuid());
            if (BaseAppProfStripPanel != null)
                BaseAppProfStripPanel.SelectedProfile = profile;
        }

        public override void AddedToView(bool fromDevSel)
        {
            base.AddedToView(fromDevSel);
            SyncButtonSwap();
        }

        public void SyncButtonSwap()
        {
            if (_swapCheckbox != null && _swapCheckbox.IsChecked != CoreWindow.Actual.IsGlobalButtonSwapEnabled)
            {
                _isSwapUpdating = true;
                _swapCheckbox.IsChecked = CoreWindow.Actual.IsGlobalButtonSwapEnabled;
            }
        }

        void SwapCheckbox_Changed(object sender, RoutedEventArgs e)
        {
            // A change made by SyncButtonSwap only follows the system.
            if (_isSwapUpdating)
            {
                _isSwapUpdating = false;
                return;
            }
            CoreWindow.Actual.ToggleGlobalButtonSwapState();
        }

        public virtual void ShowScreenArrangementControl()
        {
            TraceScreenArrangement("Show");
        }

        public virtual void HideScreenArrangementControl()
        {
            TraceScreenArrangement("Hide");
        }

        public virtual void FadeInScreenArrangementControl()
        {
            TraceScreenArrangement("FadeIn");
        }

        void TraceScreenArrangement(string change)
        {
            LanbeTro.GarlanixTracer.TraceInformation($"{DeviceId:x} screen arrangement: {change}");
        }
    }

    /// <summary>
    /// The base of a page that plays the device's tutorial video.
    /// </summary>
    public class DeviceVideoBase : DeviceBase
    {
        public DeviceVideoBase()
        {
        }

        public DeviceVideoBase(ICoreUI parent, uint devId, DeviceType type) : base(parent, devId, type)
        {
        }

        public DockPanel BaseVideoPlayerPanel { get; set; }
        public WPFMediaKit.DirectShow.Controls.MediaUriElement BaseVideoPlayerActual { get; set; }
        public Grid BaseVideoPlayerPlaceholder { get; set; }
    }
}
