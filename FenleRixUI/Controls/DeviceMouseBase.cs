using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using FenleRix.IPC.Message;
using FenleRix.IPC.Types;
using FenleRix.Models;
using FenleRix.Models.Device;
using FenleRix.Models.Device.Gestures;
using FenleRix.Models.Device.VideoInfo;
using FenleRix.Util;
using Calbelia;
using LanbeTro.Helpers;
using WPFMediaKit.DirectShow.Controls;
using VideoInfoGesture = FenleRix.Models.Device.VideoInfo.Gesture;
using VideoInfoTask = FenleRix.Models.Device.VideoInfo.Task;
using Gesture = FenleRix.Models.Device.Gestures.Gesture;

namespace FenleRix.Controls
{
    /// <summary>
    /// The base of a mouse's page: the buttons of its picture, the global button swap, the DPI
    /// shift, the app profile the page shows and the screen arrangement panel of its
    /// multi-computer settings.
    /// </summary>
    public class DeviceMouseBase : DeviceBase, IMouseUI, ICustomGestureUpdates
    {
        protected uint _customGestureFeatureId;
        protected ToggleButton _fnGestureButton;
        CheckBox _swapCheckbox;
        bool _isSwapUpdating;
        readonly Dictionary<int, CustomGestureInfo> _customGestureDict = new Dictionary<int, CustomGestureInfo>();

        public DeviceMouseBase()
        {
        }

        public DeviceMouseBase(ICoreUI parent, uint devId, DeviceType type, uint extId = 0) : base(parent, devId, type, extId)
        {
            // The pages' XAML wires no handler to the buttons of the mouse's picture.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(MouseButton_Click));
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

        /// <summary>
        /// The page shows an app profile's settings: one is selected in the profile strip. The
        /// pages set it from GetProfileGuid(), which reads the same selection.
        /// </summary>
        public bool InAppProfile
        {
            get => !string.IsNullOrEmpty(GetProfileGuid());
            set { }
        }

        /// <summary>
        /// The point and scroll settings are off while the selected app profile says so.
        /// </summary>
        public bool DisablePointScrollUI => InAppProfile && DeviceModel != null && DeviceModel.AppProfileDict.TryGetValue(GetProfileGuid(), out Device profile)
            && DeviceSettings.AppSetting(profile, "appSpecificPointScrollSettings") == "-1";

        /// <summary>
        /// The guid of the app profile the page is showing; empty for the global settings.
        /// </summary>
        public string GetProfileGuid()
        {
            return SelectedAppProfile?.UniqueId ?? "";
        }

        public void SetAppProfile(AppProfileItem profile)
        {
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
            ShowButtonSwap(CoreWindow.Actual.IsGlobalButtonSwapEnabled);
        }

        public void ButtonSwapState(ButtonSwapStateEventArgs e)
        {
            ShowButtonSwap(e.State == GlobalButtonSwapState.GBSS_Swapped);
        }

        void ShowButtonSwap(bool swapped)
        {
            if (_swapCheckbox != null && _swapCheckbox.IsChecked != swapped)
            {
                _isSwapUpdating = true;
                _swapCheckbox.IsChecked = swapped;
            }
        }

        void SwapCheckbox_Changed(object sender, RoutedEventArgs e)
        {
            // A change made by ShowButtonSwap only follows the system.
            if (_isSwapUpdating)
            {
                _isSwapUpdating = false;
                return;
            }
            CoreWindow.Actual.ToggleGlobalButtonSwapState();
        }

        /// <summary>
        /// A button of the mouse's picture opens its editor, with the custom gesture kept for the
        /// button; with an editor open, the click closes it instead.
        /// </summary>
        void MouseButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is NonZoomButton button))
                return;
            int gestureId = button.Tag is string tag ? Extensions.TryParseHexStringToInt32(tag) + 10000 : -1;
            _customGestureDict.TryGetValue(gestureId, out CustomGestureInfo info);
            OpenEditor(button, () => new GestureHandlerControl(this, button, 0x1B04, (ushort)_customGestureFeatureId, info));
        }

        public void UpdateCustomGestureInfo(int gestureId, CustomGestureInfo info)
        {
            _customGestureDict[gestureId] = info;
        }

        /// <summary>
        /// The manager shifted the DPI: the open editor and the DPI slider show it.
        /// </summary>
        public void DpiShiftUpdated(DpiShiftUpdatedEventArgs e)
        {
            _keyOptions?.UpdateSelectedDpiChannel();
            UpdatePointerSpeed(e.DeviceId);
        }

        /// <summary>
        /// The first DPI slider (0x2201) takes the device's shifted DPI, when the shift is of
        /// that feature.
        /// </summary>
        public void UpdatePointerSpeed(uint devId)
        {
            ParamOptionSlider slider = PointClickOptions.OfType<ParamOptionSlider>().FirstOrDefault(o => o.FeatureId == 0x2201);
            if (slider != null && CoreWindow.Actual.DpiShiftDict.TryGetValue(devId, out DpiShiftTracking shift) && shift.FeatureId == 0x2201)
                slider.UpdateValue(shift.Value, false);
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
    /// The base of a page that plays the device's tutorial video: the clip of the option selected
    /// in the visible list loops, from the video and its description in the product's common data
    /// folder (device id\device id_OS.wmv and device id_OS_Video.xml).
    /// </summary>
    public class DeviceVideoBase : DeviceBase
    {
        const int MaxVideoLoop = 21;
        readonly DispatcherTimer _timer = new DispatcherTimer();
        MediaUriElement _player;
        VideoInfo _videoInfo;
        bool _isVideoLoading;
        bool _isVideoLoaded;
        int _videoLoopCount;
        TimeSpan _clipStart = TimeSpan.Zero;
        TimeSpan _clipLength = TimeSpan.Zero;

        public DeviceVideoBase()
        {
        }

        public DeviceVideoBase(ICoreUI parent, uint devId, DeviceType type) : base(parent, devId, type)
        {
            _timer.Tick += VideoTimer_Tick;
            LoadVideo();
        }

        public DockPanel BaseVideoPlayerPanel { get; set; }
        public Grid BaseVideoPlayerPlaceholder { get; set; }

        public MediaUriElement BaseVideoPlayerActual
        {
            get => _player;
            set
            {
                _player = value;
                _player.MediaOpened += (s, e) => UpdateVideoPlayback();
            }
        }

        /// <summary>
        /// The option lists play the selected option; the page's XAML wires none of their events.
        /// </summary>
        public new ListBox BasePointClickOptionsList
        {
            get => base.BasePointClickOptionsList;
            set
            {
                base.BasePointClickOptionsList = value;
                value.SelectionChanged += PointClickOptionsList_SelectionChanged;
                value.IsVisibleChanged += PointClickOptionsList_IsVisibleChanged;
            }
        }

        public new ListBox BaseGestureOptionsList
        {
            get => base.BaseGestureOptionsList;
            set
            {
                base.BaseGestureOptionsList = value;
                value.SelectionChanged += GestureOptionsList_SelectionChanged;
                value.IsVisibleChanged += GestureOptionsList_IsVisibleChanged;
            }
        }

        static string OsName
        {
            get
            {
                double os = OsVersionHelper.getDoubleOsVersion();
                return os < 8 ? "Win7" : os < 10 ? "Win8" : "Win10";
            }
        }

        string VideoFolder => Path.Combine(SpecialFolder.GetFolderPath(SpecialFolder.SpecialFolderId.CommonApplicationData), DeviceId.ToString("x"));

        /// <summary>
        /// Reads the video's description off the UI thread; the main window hands it back through
        /// SetVideoInfo.
        /// </summary>
        void LoadVideo()
        {
            if (_isVideoLoading)
                return;
            _isVideoLoading = true;
            System.Threading.Tasks.Task.Run(() => ModelFactory<VideoInfo>.CreateModel($"{DeviceId:x}_{OsName}_Video", VideoFolder))
                .ContinueWith(loaded => Dispatcher.BeginInvoke(new Action(() => CoreWindow.Actual.LoadVideoCompleted(loaded.Result, DeviceId))),
                    System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        /// <summary>
        /// With both the description and the video, the video replaces the placeholder and plays.
        /// </summary>
        public override void SetVideoInfo(VideoInfo videoInfo)
        {
            _videoInfo = videoInfo;
            _isVideoLoading = false;
            string video = Path.Combine(VideoFolder, $"{DeviceId:x}_{OsName}.wmv");
            if (videoInfo != null && File.Exists(video))
            {
                _isVideoLoaded = true;
                BaseVideoPlayerPlaceholder.Visibility = Visibility.Hidden;
                _player.Visibility = Visibility.Visible;
                _player.Source = new Uri(video);
                _player.Play();
            }
        }

        public override void StopVideo()
        {
            if (_isVideoLoaded)
                _player.Stop();
            _timer.Stop();
        }

        /// <summary>
        /// Loops the clip of the gesture selected in the visible list: the gesture's own clip, or
        /// that of its chosen task, else the whole video.
        /// </summary>
        public override void UpdateVideoPlayback()
        {
            if (!_isVideoLoaded)
                LoadVideo();
            ListBox list = BasePointClickOptionsList?.IsVisible == true ? BasePointClickOptionsList : BaseGestureOptionsList?.IsVisible == true ? BaseGestureOptionsList : null;
            if (list == null)
            {
                BaseVideoPlayerPanel.Visibility = Visibility.Hidden;
                StopVideo();
                return;
            }
            BaseVideoPlayerPanel.Visibility = Visibility.Visible;
            if (!(list.SelectedItem is GestureOptionSelect option) || !_isVideoLoaded)
                return;

            VideoInfoGesture gesture = _videoInfo.Gestures.FirstOrDefault(g => g?.Id == option.GestureId);
            ushort clipId = gesture == null ? (ushort)0 : ClipOf(gesture, option.SelectedOption?.Id, true);
            Marker marker = _videoInfo.Markers.FirstOrDefault(m => m?.Id == clipId);
            Clip clip = _videoInfo.Clips.FirstOrDefault(c => c?.Id == clipId);
            if (clipId == 0)
            {
                _clipStart = TimeSpan.Zero;
                _clipLength = TimeSpan.FromSeconds(_player.MediaDuration > 0 ? _player.MediaDuration / (double)TimeSpan.TicksPerSecond : 7.44);
            }
            else if (marker != null)
            {
                double start = VideoHelper.MarkerToDoubleSeconds(marker.Start, _videoInfo.Version.Framerate, MarkerAdjustmentType.Begin);
                _clipStart = TimeSpan.FromSeconds(start);
                _clipLength = TimeSpan.FromSeconds(VideoHelper.MarkerToDoubleSeconds(marker.End, _videoInfo.Version.Framerate, MarkerAdjustmentType.End) - start);
            }
            else if (clip != null)
            {
                _clipStart = TimeSpan.FromSeconds(clip.Begin);
                _clipLength = TimeSpan.FromSeconds(clip.Duration);
            }

            _videoLoopCount = 0;
            _player.Stop();
            _player.MediaPosition = (long)(_clipStart.TotalSeconds * TimeSpan.TicksPerSecond);
            _player.Play();
            _timer.Stop();
            _timer.Interval = _clipLength;
            _timer.Start();
        }

        /// <summary>
        /// The clip of a gesture of the video: its own (a top-level gesture), else that of the task
        /// chosen for it, a sub-gesture's task chosen in the device's settings; 0 for none.
        /// </summary>
        ushort ClipOf(VideoInfoGesture gesture, int? taskId, bool topLevel)
        {
            if (topLevel && gesture.Clip > 0)
                return gesture.Clip;
            VideoInfoTask task = gesture.Tasks.FirstOrDefault(t => t != null && t.Id == taskId);
            if (task?.SubGesture == null)
                return task?.Clip ?? 0;
            Gesture chosen = DeviceGestures.FirstOrDefault(g => g.IdAsHexString == task.SubGesture.IdAsHexString);
            return chosen == null ? (ushort)0 : ClipOf(task.SubGesture, chosen.GestureTask?.Id, false);
        }

        void VideoTimer_Tick(object sender, EventArgs e)
        {
            if (MaxVideoLoop <= ++_videoLoopCount)
            {
                _player.Stop();
                _timer.Stop();
            }
            else
            {
                _player.MediaPosition = (long)(_clipStart.TotalSeconds * TimeSpan.TicksPerSecond);
                _player.Play();
            }
        }
    }
}
