/*
 * Drives the settings screen for device 0x4032: it builds image and region resources, loads the
 * device model and video description in the background, and lets the user edit key functions,
 * gesture options and Fn inversion while looping short video clips for the selected gesture. Three
 * independent loads (images in the constructor, the model through SetDeviceModel, the video
 * through SetVideoInfo) each set their own completion flag and call CheckLoadingCompleted. Only
 * when all three are set does the view finish its Loaded work, fade in and report
 * DeviceFullLoadComplete to the core window. The key options panel, hover pointer, shade and
 * disabled areas are opened by Key_Click and torn down by TaskSelectKilled. Video playback state
 * (clip window, loop count, timer) is shared by UpdateVideoPlayback and VideoTimer_Tick.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using FenleRix.Controls;
using FenleRix.IPC.Message;
using FenleRix.Models;
using FenleRix.Models.Device;
using FenleRix.Models.Device.Features;
using FenleRix.Models.Device.Gestures;
using FenleRix.Models.Device.ImgData;
using FenleRix.Models.Device.VideoInfo;
using FenleRix.Util;
using Calbelia;
using LanbeTro.Helpers;
using Gesture = FenleRix.Models.Device.Gestures.Gesture;

namespace FenleRix.Views
{
	/// <summary>
	/// Interaktionslogik für Device4032View.xaml
	/// </summary>

	public partial class Device4032View : UserControl, IDeviceUI, INotifyPropertyChanged
	{
		/// <summary>
		/// Used in folder and model names through hex formats: "{1:x4}" and "{0:x}" both render
		/// 0x4032 as "4032".
		/// </summary>
		public const uint DEVICE_ID = 0x4032;

		public uint DeviceId
		{
			get { return DEVICE_ID; }
		}

		public UserControl Actual
		{
			get { return this; }
		}

		/// <summary>
		/// Set only by the parameterized constructor. Loading, video and modal code all reach the
		/// core window through this property.
		/// </summary>
		public ICoreUI CoreWindow
		{
			get { return (ICoreUI)GetValue(CoreWindowProperty); }

			private set { SetValue(CoreWindowProperty, value); }
		}

		/// <summary>
		/// Replaced with a new collection by ResetGestureOptions rather than edited in place, so
		/// bindings (DataContext is this view) see the new instance through the dependency
		/// property.
		/// </summary>
		public ObservableCollection<IGestureOption> PointClickOptions
		{
			get { return (ObservableCollection<IGestureOption>)GetValue(PointClickOptionsProperty); }
			set { SetValue(PointClickOptionsProperty, value); }
		}

		public ObservableCollection<IGestureOption> GestureOptions
		{
			get { return (ObservableCollection<IGestureOption>)GetValue(GestureOptionsProperty); }
			set { SetValue(GestureOptionsProperty, value); }
		}

		public String DeviceName
		{
			get { return (String)GetValue(DeviceNameProperty); }
			set { SetValue(DeviceNameProperty, value); }
		}

		/// <summary>
		/// True whenever the device's fnInversionState parameter is anything other than "1".
		/// FnInversion_Checked writes the inverse mapping back.
		/// </summary>
		public Boolean IsFnInversionOff
		{
			get { return (Boolean)GetValue(IsFnInversionOffProperty); }
			set { SetValue(IsFnInversionOffProperty, value); }
		}

		/// <summary>
		/// Set by DisableAreas while a key options panel is open, and cleared by EnableAreas when
		/// it closes.
		/// </summary>
		public Boolean IsPartiallyDisabled
		{
			get { return (Boolean)GetValue(IsPartiallyDisabledProperty); }
			set { SetValue(IsPartiallyDisabledProperty, value); }
		}

		public BitmapImage DeviceImage
		{
			get { return _devImg; }
		}

		/// <summary>
		/// A new brush is built on every read, so LoadImages raises a change for this property
		/// alongside DeviceImage whenever the keyboard image is replaced.
		/// </summary>
		public ImageBrush DeviceImageBrush
		{
			get
			{
				return new ImageBrush
				{
					ImageSource = DeviceImage,
					Stretch = Stretch.Uniform,
					AlignmentX = AlignmentX.Center,
					AlignmentY = AlignmentY.Center,
				};
			}
		}

		public Point DeviceImagePoint
		{
			get { return new Point(25, 134); }
		}

		public Size DeviceImageSize
		{
			get { return new Size(950, 327); }
		}

		/// <summary>
		/// Each scale starts at 1 and is replaced in LoadImages only by a value within [0.5, 1.0].
		/// </summary>
		public Double ImageScaleTwo
		{
			get { return _imageScale2; }
		}

		public Double ImageScaleThree
		{
			get { return _imageScale3; }
		}

		public Double ImageScaleFour
		{
			get { return _imageScale4; }
		}

		public Double ImageScaleSeven
		{
			get { return _imageScale7; }
		}

		public DeviceViewModel DeviceModel
		{
			get { return _viewModel; }
			protected set { _viewModel = value; }
		}

		/// <summary>
		/// Start and length of the clip currently looping. UpdateVideoPlayback computes them, and
		/// VideoTimer_Tick seeks back to the start on every tick.
		/// </summary>
		private TimeSpan _lastMediaDuration = TimeSpan.Zero;
		private TimeSpan _lastMediaPosition = TimeSpan.Zero;
		/// <summary>
		/// Its interval is set to the clip length, so each tick marks the end of one pass through
		/// the clip.
		/// </summary>
		private readonly DispatcherTimer _timer = new DispatcherTimer();
		/// <summary>
		/// Counts timer ticks. Ticks 1 to 20 restart the clip and tick 21 stops it, so a clip plays
		/// 21 times in all.
		/// </summary>
		private const int MAX_VIDEO_LOOP = 21;
		/// <summary>
		/// Keeps the first LoadVideoCompleted from requesting a video update when the file is
		/// missing.
		/// </summary>
		private Boolean _firstVideoLoad = true;
		/// <summary>
		/// Stays true until FadeIn has run once. Until then AddedToView leaves the fade-in to the
		/// Loaded handler.
		/// </summary>
		private Boolean _firstRender = true;
		private KeyHandlerOptionsControl _keyOpts;
		private KeyFunctionPointerControl _keyPointer;
		/// <summary>
		/// Non-null exactly while a key options panel is open. Several handlers close the panel
		/// first when this is set.
		/// </summary>
		private ZoomButton _activeKey;
		private VideoInfo _videoInfo;
		/// <summary>
		/// Video after a user-requested download and Software after ManualUpdateStarted. It decides
		/// whether update results raise modals.
		/// </summary>
		private UpdateTypes _curUpdateType;
		private Int32 _videoLoopCount = 0;
		private Boolean _isVideoPresent = false;
		private Boolean _isVideoLoading = false;
		private Boolean _isVideoLoaded = false;
		private Boolean _isVideoUpdating = false;
		/// <summary>
		/// Lets the first qualifying SelectionChanged pass without starting playback. Later changes
		/// call UpdateVideoPlayback.
		/// </summary>
		private Boolean _hasPointClickOptionsChanged = false;
		private Boolean _hasGestureOptionsChanged = false;
		/// <summary>
		/// Set when Loaded fires before all loading has finished, so that CheckLoadingCompleted
		/// replays the Loaded handler later.
		/// </summary>
		private Boolean _isWaitingForLoad = false;

		public static readonly DependencyProperty CoreWindowProperty =
			DependencyProperty.Register("CoreWindow",
			typeof(ICoreUI),
			typeof(Device4032View),
			new PropertyMetadata(null));

		public static readonly DependencyProperty PointClickOptionsProperty =
			DependencyProperty.Register("PointClickOptions",
			typeof(ObservableCollection<IGestureOption>),
			typeof(Device4032View),
			new PropertyMetadata(null));

		public static readonly DependencyProperty GestureOptionsProperty =
			DependencyProperty.Register("GestureOptions",
			typeof(ObservableCollection<IGestureOption>),
			typeof(Device4032View),
			new PropertyMetadata(null));

		public static readonly DependencyProperty DeviceNameProperty =
			DependencyProperty.Register("DeviceName",
			typeof(String),
			typeof(Device4032View),
			new PropertyMetadata(String.Empty));

		public static readonly DependencyProperty IsFnInversionOffProperty =
			DependencyProperty.Register("IsFnInversionOff",
			typeof(Boolean),
			typeof(Device4032View),
			new PropertyMetadata(false));

		public static readonly DependencyProperty IsPartiallyDisabledProperty = DependencyProperty.Register("IsPartiallyDisabled",
			typeof(Boolean),
			typeof(Device4032View),
			new PropertyMetadata(false));

		public Device4032View()
		{
			// Bindings in the XAML resolve against this view's own properties.
			DataContext = this;
			// Registered before InitializeComponent, so the handler is in place before any Loaded
			// event can be raised.
			AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(Device4032View_Loaded));

			InitializeComponent();

			_timer.Tick += VideoTimer_Tick;

			Int32 geoId = RegionHelper.GetUserGeoId();
			String assemblyName = GetType().Assembly.GetName().Name;
			// Geo id 45 picks "China", 122 picks "Japan" and any other id picks "Other". For
			// example, with geo id 122 the path ends in ";component/Resources/Regions/Japan.xaml".
			String uri = String.Format("pack://application:,,,/{0};component/Resources/Regions/{1}.xaml", assemblyName,
				(45 == geoId ? "China" : (122 == geoId ? "Japan" : "Other")));
			ResourceDictionary regionDict = new ResourceDictionary();
			// Any failure to load the region dictionary is swallowed, and the view goes on without
			// those region resources.
			try
			{
				regionDict.Source = new Uri(uri, UriKind.Absolute);
				Resources.MergedDictionaries.Add(regionDict);
			}
			catch
			{
			}

			// Images are loaded synchronously here, so the image flag is already set before the
			// model or video can complete.
			LoadImages();
		}

		public Device4032View(ICoreUI parent, UInt32 devId)
			: this()
		{
			// Must be assigned before LoadVideo, which reads CoreWindow.Actual.
			CoreWindow = parent;

			MainWindow.LoadDeviceModelDelegate asyncLoader = new MainWindow.LoadDeviceModelDelegate(LoadDeviceModelAsync);
			// Delegate BeginInvoke runs LoadDeviceModelAsync on a pool thread. The result comes
			// back through the dispatcher, not through an async callback.
			asyncLoader.BeginInvoke(parent.Actual, devId, null, null);

			LoadVideo();
		}

		// ensures a certain position in the tab order
		private void Device4032View_Loaded(object sender, RoutedEventArgs e)
		{
			// Loaded can fire before the model, images and video are all ready. The work is then
			// deferred, and CheckLoadingCompleted calls this handler again with null arguments,
			// which it never reads.
			if (!_isAllLoadingComplete)
			{
				_isWaitingForLoad = true;
				return;
			}

			KeyboardTabItem.Focus();
			Keyboard.Focus(KeyboardTabItem);

			// Coming from the device list, the grid starts shifted 1000 units right before
			// FadeIn(true) starts the transition storyboard.
			if (_wasFromDeviceSelect)
				PresentationGrid.Margin = new Thickness(1000, 0, 0, 0);

			// Queued at Loaded priority so the storyboards start after the current layout pass
			// instead of inside it.
			Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
				new MainWindow.SimpleBooleanDelegate(FadeIn), _wasFromDeviceSelect);
		}

		#region Images

		private BitmapImage _devImg;
		private Double _imageScale2 = 1;
		private Double _imageScale3 = 1;
		private Double _imageScale4 = 1;
		private Double _imageScale7 = 1;

		public ImageSource KeyboardLogoImageSource
		{
			get
			{
				Int32 geoId = RegionHelper.GetUserGeoId();
				String keyString = (122 == geoId) ? "Japan" : "Other";
				// Geo id 122 looks up "4032KeyboardLogoJapanImage" and any other id
				// "4032KeyboardLogoOtherImage", so China uses the Other logo here. A missing key
				// or a non-BitmapImage resource yields null.
				ImageSource logo = TryFindResource(String.Format("4032KeyboardLogo{0}Image", keyString)) as BitmapImage;

				return logo;
			}
		}

		private void LoadImages()
		{
			// Images are searched first in a per-device folder under common application data, then
			// in a Support_Files folder five levels above the assembly. Each ImageRef adds a
			// Key+"Image" and a Key+"Brush" resource.
			String commonFolder = SpecialFolder.GetFolderPath(SpecialFolder.SpecialFolderId.CommonApplicationData);
			String curDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			String imgDir = string.Format("{0}\\{1:x4}", commonFolder, DeviceId);
			String cDir = string.Format("{0}\\..\\..\\..\\..\\..\\Support_Files\\devices\\{1:x4}", curDir, DeviceId);

			ImgData data = ModelFactory<ImgData>.CreateModel("imgdata", imgDir, cDir);

			if (null != data)
			{
				// An invalid ImgScale falls back to 1.0, and each specific scale falls back to
				// that default. For example, ImgScale 0.8 and ImgScale2 0 give _imageScale2 0.8,
				// while ImgScale 1.2 gives a default of 1.0.
				Double defScale = ((0.5 <= data.ImgScale) && (1.0 >= data.ImgScale)) ? data.ImgScale : 1.0;
				_imageScale2 = ((0.5 <= data.ImgScale2) && (1.0 >= data.ImgScale2)) ? data.ImgScale2 : defScale;
				_imageScale3 = ((0.5 <= data.ImgScale3) && (1.0 >= data.ImgScale3)) ? data.ImgScale3 : defScale;
				_imageScale4 = ((0.5 <= data.ImgScale4) && (1.0 >= data.ImgScale4)) ? data.ImgScale4 : defScale;
				_imageScale7 = ((0.5 <= data.ImgScale7) && (1.0 >= data.ImgScale7)) ? data.ImgScale7 : defScale;

				foreach (ImageRef img in data.ImageRefs)
				{
					// The common data folder wins when the file exists in both folders, and null
					// means neither folder has it.
					String imgFile = (File.Exists(imgDir + "\\" + img.Filename)) ? imgDir + "\\" + img.Filename :
													(File.Exists(cDir + "\\" + img.Filename)) ? cDir + "\\" + img.Filename :
													null;

					var verbBitmapImage = new BitmapImage();
					Boolean isValid = (null != imgFile);
					if (isValid)
					{
						try
						{
							verbBitmapImage.BeginInit();
							//  this caching is required by the mouse graphic in particular, but not adds a lot of memory in releave mode either
							verbBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
							verbBitmapImage.UriSource = new Uri(imgFile);
							verbBitmapImage.EndInit();
						}
						catch
						{
							// A bad URI or an undecodable file is treated like a missing file.
							isValid = false;
						}
					}

					if (isValid)
					{
						if (img.Filename.Equals("Keyboard.png"))
						{
							// Only the entry named "Keyboard.png" becomes the device image, and
							// both dependent properties are refreshed.
							_devImg = verbBitmapImage;
							OnPropertyChanged("DeviceImage");
							OnPropertyChanged("DeviceImageBrush");
						}

						// ResourceDictionary.Add rejects a key that is already present, so
						// ImageRef keys must be distinct.
						Resources.Add(img.Key + "Image", verbBitmapImage);

						var newBrush = new ImageBrush(verbBitmapImage);
						Resources.Add(img.Key + "Brush", newBrush);
					}
					else
					{
						// Missing images still register their keys with null values, so resource
						// lookups find the key instead of searching further up.
						Resources.Add(img.Key + "Image", null);
						Resources.Add(img.Key + "Brush", null);
					}
				}

				// Raised after the images are added because the logo getter finds its image among
				// these resources.
				OnPropertyChanged("KeyboardLogoImageSource");
			}

			// Set even when no image data was found, so a missing imgdata model does not block the
			// full load.
			_isImageLoadComplete = true;
			CheckLoadingCompleted();
		}

		#endregion

		#region Models

		private void LoadDeviceModelAsync(MainWindow parent, UInt32 devId)
		{
			// Runs on the pool thread. The new model is handed, with devId, to the parent window's
			// completion method on the UI thread.
			DeviceViewModel model = new DeviceViewModel(DeviceId);

			this.Dispatcher.BeginInvoke(new MainWindow.LoadDeviceModelCompletedDelegate(parent.Actual.LoadDeviceModelCompleted),
				DispatcherPriority.Normal, model, devId);
		}

		protected DeviceViewModel _viewModel;

		/************************************************************************/
		/* Controls animation when the model is done loading.                   */
		/************************************************************************/

		private Boolean _wasFromDeviceSelect;

		private void FadeIn(Boolean fromDevSel)
		{
			// Coming from the device list plays the transition storyboard, otherwise the plain
			// fade-in. A missing storyboard is skipped.
			Storyboard story = PresentationGrid.TryFindResource(fromDevSel ? "TransitionFromDevicesStoryboard" : "FadeInStoryboard") as Storyboard;

			if (story != null)
			{
				story.Begin();
			}

			story = KeyboardTabContent.TryFindResource("KeysComeInStoryboard") as Storyboard;

			if (story != null)
			{
				story.Begin();
			}

			// From now on AddedToView calls FadeIn directly instead of waiting for Loaded.
			_firstRender = false;
		}

		private void ResetGestureOptions()
		{
			// Rebuilds both option lists from the first feature 0x6501. UITab 1 gestures become
			// point-and-click options (select or slider), and UITab 2 gestures become gesture
			// options (select only). Existing options are cleaned up first.
			Double osVersion = OsVersionHelper.getDoubleOsVersion();

			if (null != PointClickOptions)
			{
				foreach (IGestureOption item in PointClickOptions)
				{
					// Each old option gets CleanUp before the collection is dropped.
					item.CleanUp();
				}

				PointClickOptions.Clear();
			}

			// Assigned through the dependency property so bound lists switch to the new
			// collection.
			PointClickOptions = new ObservableCollection<IGestureOption>();

			foreach (Feature curFeature in DeviceModel.Device.Features)
			{
				//  ReprogGestures
				if (0x6501 == curFeature.FeatureId)
				{
					//  read tabs
					Dictionary<Int16, List<Gesture>> groups = new Dictionary<Int16, List<Gesture>>();
					foreach (Gesture gesture in curFeature.Gestures)
					{
						if (1 == gesture.UITab)
						{
							// Gestures that share an Index are kept together in their original
							// feature order.
							if (groups.Keys.Contains(gesture.Index))
								groups[gesture.Index].Add(gesture);
							else
								groups.Add(gesture.Index, new List<Gesture>() { gesture });
						}
					}

					//  look for sequenced indexes
					foreach (KeyValuePair<Int16, List<Gesture>> group in groups.OrderBy(i => i.Key))
					{
						foreach (Gesture gesture in group.Value)
						{
							// A gesture is skipped when the OS version is below its minimum or
							// above its maximum, and a null bound means no limit. For example, a
							// minimum of 10 on OS version 6.1 skips it.
							if (   (null != gesture.MinimumOSVersion && (osVersion < gesture.MinimumOSVersion))
								|| (null != gesture.MaximumOSVersion && (osVersion > gesture.MaximumOSVersion)))
								continue;

							// Classes other than "select" and "slider" are ignored.
							if (gesture.Class.Equals("select"))
							{
								PointClickOptions.Add(new GestureOptionSelect(this, gesture));
							}
							else if (gesture.Class.Equals("slider"))
							{
								PointClickOptions.Add(new GestureOptionSlider(this, gesture));
							}
						}
					}

					// Only the first feature with this id is used.
					break;
				}
			}

			if (0 < PointClickOptions.Count)
			{
				// The first option starts selected so a list never shows without a selection.
				PointClickOptionsList.SelectedItem = PointClickOptions[0];
			}


			if (null != GestureOptions)
			{
				foreach (IGestureOption item in GestureOptions)
				{
					item.CleanUp();
				}

				GestureOptions.Clear();
			}

			GestureOptions = new ObservableCollection<IGestureOption>();

			foreach (Feature curFeature in DeviceModel.Device.Features)
			{
				//  ReprogGestures
				if (0x6501 == curFeature.FeatureId)
				{
					//  read tabs
					Dictionary<Int16, List<Gesture>> groups = new Dictionary<Int16, List<Gesture>>();
					foreach (Gesture gesture in curFeature.Gestures)
					{
						if (2 == gesture.UITab)
						{
							if (groups.Keys.Contains(gesture.Index))
								groups[gesture.Index].Add(gesture);
							else
								groups.Add(gesture.Index, new List<Gesture>() { gesture });
						}
					}

					//  look for sequenced indexes
					foreach (KeyValuePair<Int16, List<Gesture>> group in groups.OrderBy(i => i.Key))
					{
						foreach (Gesture gesture in group.Value)
						{
							if ((null != gesture.MinimumOSVersion && (osVersion < gesture.MinimumOSVersion))
								|| (null != gesture.MaximumOSVersion && (osVersion > gesture.MaximumOSVersion)))
								continue;

							// On this tab only "select" gestures become options, and sliders are
							// dropped.
							if (gesture.Class.Equals("select"))
							{
								GestureOptions.Add(new GestureOptionSelect(this, gesture));
							}
						}
					}

					break;
				}
			}

			if (0 < GestureOptions.Count)
			{
				GestureOptionsList.SelectedItem = GestureOptions[0];
			}
		}

		private void ResetFnInversion()
		{
			// Every matching feature and parameter is visited without a break, so the last
			// fnInversionState found decides the value.
			foreach (Feature curFeature in DeviceModel.Device.Features)
			{
				//  FnInversion
				if (0x40a2 == curFeature.FeatureId)
				{
					foreach (Parameter param in curFeature.Parameters)
					{
						if (param.Name.Equals("fnInversionState"))
						{
							IsFnInversionOff = !param.Value.Equals("1");
						}
					}
				}
			}
		}

		#endregion

		#region Video

		private void LoadVideo()
		{
			// Prevents overlapping loads. LoadVideoCompleted clears the flag.
			if (_isVideoLoading)
				return;
			_isVideoLoading = true;

			MainWindow.LoadVideoDelegate asyncLoader = new MainWindow.LoadVideoDelegate(LoadVideoAsync);
			asyncLoader.BeginInvoke(CoreWindow.Actual, DeviceId, null, null);
		}

		private void LoadVideoAsync(MainWindow parent, UInt32 devId)
		{
			// Runs on a pool thread. OS versions below 8 map to "Win7", below 10 to "Win8", and
			// others to "Win10", so 6.1 builds the model name "4032_Win7_Video". The result goes
			// to the parent window on the UI thread.
			Double osVersion = OsVersionHelper.getDoubleOsVersion();

			String folderPath = string.Format("{0}\\{1:x}", SpecialFolder.GetFolderPath(SpecialFolder.SpecialFolderId.CommonApplicationData), DeviceId);
			String osString = (osVersion < 8) ? "Win7" : ((osVersion < 10) ? "Win8" : "Win10");
			String modelName = string.Format("{0:x}_{1}_Video", DeviceId, osString);
			VideoInfo vInfo = ModelFactory<VideoInfo>.CreateModel(modelName, folderPath);

			this.Dispatcher.BeginInvoke(new MainWindow.LoadVideoCompletedDelegate(parent.Actual.LoadVideoCompleted),
				DispatcherPriority.Normal, vInfo, devId);
		}

		private void LoadVideoCompleted()
		{
			// The expected file is "<CommonAppData>\4032\4032_Win10.wmv" on OS version 10 or
			// above, with the same OS cut-offs as LoadVideoAsync. The video is used only when both
			// the file and the video info exist.
			Double osVersion = OsVersionHelper.getDoubleOsVersion();

			StringBuilder rootBuilder = new StringBuilder();
			rootBuilder.Append(SpecialFolder.GetFolderPath(SpecialFolder.SpecialFolderId.CommonApplicationData));
			rootBuilder.Append(string.Format("\\{0:x}\\{0:x}_", DeviceId));
			rootBuilder.Append((osVersion < 8) ? "Win7.wmv" : ((osVersion < 10) ? "Win8.wmv" : "Win10.wmv"));

			_isVideoLoading = false;
			if (File.Exists(rootBuilder.ToString()) && null != _videoInfo)
			{
				_isVideoLoaded = true;
				_isVideoPresent = true;

				if (_isVideoPresent)
				{
					_isVideoPresent = true;

					// set source
					VideoPlayerActual.Source = new Uri(rootBuilder.ToString(), UriKind.RelativeOrAbsolute);

					// get rid of the placeholder
					VideoPlayerPlaceholder.Visibility = Visibility.Hidden;
					VideoPlayerActual.Visibility = Visibility.Visible;

					// play the intro
					VideoPlayerActual.Play();
				}
			}
			else if (!_isVideoUpdating && !_firstVideoLoad)
			{
				PostToMgr.SendDeviceVideoUpdateCheck(DeviceId);
				_isVideoUpdating = true;
			}

			_firstVideoLoad = false;

			// Set whether or not a video was found, so a missing video does not hold up the full
			// load.
			_isVideoLoadComplete = true;
			CheckLoadingCompleted();
		}

		#endregion

		/************************************************************************/
		/* Controls visuals that might be needed mid way though a fadeout.      */
		/************************************************************************/

		private void FadeIn_Completed(object sender, EventArgs e)
		{
		}

		private Boolean _isAnimatingOut = false;

		/// <summary>
		/// Acts only while an outgoing animation is flagged. AddedToView clears the flag, so a
		/// fade-out that ends after the view is shown again does not hide it.
		/// </summary>
		private void FadeOut_Completed(object sender, EventArgs e)
		{
			if (!_isAnimatingOut)
				return;

			CoreWindow.HideDeviceView();
			_isAnimatingOut = false;
		}


		/************************************************************************/
		/* Loading sequence and reset management.                               */
		/************************************************************************/

		private Boolean _isAllLoadingComplete = false;
		private Boolean _isModelLoadComplete = false;
		private Boolean _isImageLoadComplete = false;
		private Boolean _isVideoLoadComplete = false;

		/// <summary>
		/// Called after each of the three loads. The work inside runs only on the false-to-true
		/// transition, and the shown code never clears the flags, so it runs once.
		/// </summary>
		private Boolean CheckLoadingCompleted()
		{
			Boolean wasComplete = _isAllLoadingComplete;
			_isAllLoadingComplete = _isModelLoadComplete && _isImageLoadComplete && _isVideoLoadComplete;

			if (!wasComplete && _isAllLoadingComplete)
			{
				if (_isWaitingForLoad)
				{
					// Replays the deferred Loaded handler now that everything it needs exists.
					Device4032View_Loaded(this, null);
					_isWaitingForLoad = false;
				}

				CoreWindow.DeviceFullLoadComplete(DeviceId);
				MoreSettingsCtl.Reset();
			}

			return _isAllLoadingComplete;
		}

		public Boolean IsFullLoadComplete
		{
			get { return _isAllLoadingComplete; }
		}

		/************************************************************************/
		/* All IDeviceUI interface logic.                                       */
		/************************************************************************/

		public void SetDeviceModel(DeviceViewModel model)
		{
			// The model must be stored before the two Reset calls, which read
			// DeviceModel.Device.Features.
			_viewModel = model;
			DeviceName = model.DeviceName;

			_isModelLoadComplete = true;

			ResetGestureOptions();
			ResetFnInversion();

			CheckLoadingCompleted();
		}

		public void SetVideoInfo(VideoInfo vInfo)
		{
			// Stored before LoadVideoCompleted, which needs non-null video info to use the file.
			_videoInfo = vInfo;
			LoadVideoCompleted();
		}

		public void AddedToView(Boolean fromDevSel)
		{
			// Cancels any pending fade-out so FadeOut_Completed will not hide the view that is
			// being shown again.
			if (_isAnimatingOut)
				_isAnimatingOut = false;

			if (!_firstRender)
				FadeIn(fromDevSel);

			// The first time the view is shown, the fade-in is left to the Loaded handler, which
			// reads _wasFromDeviceSelect stored below.
			AddDevButton.SetButtonState(_firstRender);

			_wasFromDeviceSelect = fromDevSel;
			DeviceTabControl.SelectedIndex = 0;
		}

		public void RemovedFromView()
		{
			// Closes an open key panel, saving its edits, before the view is removed.
			if (null != _keyOpts)
				KeyboardTabShade_MouseDown(this, null);
		}

		public void EnableAreas()
		{
			IsPartiallyDisabled = false;
		}

		public void DisableAreas()
		{
			IsPartiallyDisabled = true;
		}


		public void ShowModal(ModalTypes type, String message)
		{
			CoreWindow.ShowModal(type, message);
		}

		public void ReturnFromModal(ModalTypes type, ButtonTypes button)
		{
			// Only the Dual modal raised during a manual software update matters. Confirm installs
			// pending updates, and any other button ends the update state.
			if (ModalTypes.Dual == type && UpdateTypes.Software == _curUpdateType)
			{
				if (ButtonTypes.Confirm == button)
				{
					PostToMgr.SendInstallPendingUpdates();
				}
				else
				{
					_curUpdateType = UpdateTypes.None;
				}
			}
		}

		/// <summary>
		/// Sets model to default values and notifies management.
		/// </summary>
		/// 
		public void RestoreDefaults()
		{
			// Replaces the device with its defaults, persists it, notifies the manager, then
			// rebuilds the option lists, Fn inversion and more-settings panel from the new device.
			DeviceModel.Device = DeviceModel.DefaultDevice;
			DeviceFactory.SerializeDevice(DeviceModel.Device);

			PostToMgr.SendRestoreDefaults(DeviceId);

			ResetGestureOptions();
			ResetFnInversion();
			MoreSettingsCtl.Reset();
		}

		public void ExternalKeyFeeder(Int32 vkCode, Boolean shift, Boolean control, Boolean alt, Boolean win)
		{
			// Forwarded key input is used only while a key options panel is open.
			if (null == _keyOpts)
				return;

			_keyOpts.ExternalKeyFeeder(vkCode, shift, control, alt, win);
		}

		public KeyEventArgs ExternalKeyDown(KeyEventArgs e)
		{
			// Escape first closes the more-settings panel. If that is not open, it closes the key
			// panel, unless the panel's keystroke box has focus.
			if (MoreSettingsCtl.IsMoreSettingsOpen && Key.Escape == e.Key)
			{
				MoreSettingsCtl.Close();
				e.Handled = true;
			}
			else if (null != _keyOpts && !_keyOpts.IsKeystrokeBoxFocused && Key.Escape == e.Key)
			{
				KeyboardTabShade_MouseDown(this, null);
				e.Handled = true;
			}

			return e;
		}

		public void ManualUpdateStarted()
		{
			_curUpdateType = UpdateTypes.Software;
		}

		/************************************************************************/
		/* User element event handlers.                                         */
		/************************************************************************/

		// only fired when devview is active and in view
		public void YourDevicesButton_Click(object sender, RoutedEventArgs e)
		{
			// Closes any open key panel before the outgoing storyboards start. _isAnimatingOut
			// then lets FadeOut_Completed hide this view.
			if (null != _activeKey)
				KeyboardTabShade_MouseDown(this, null);

			Storyboard story = PresentationGrid.TryFindResource("TransitionToDevicesStoryboard") as Storyboard;

			if (story != null)
			{
				story.Begin();
			}

			story = KeyboardTabContent.TryFindResource("KeysGoOutStoryboard") as Storyboard;

			if (story != null)
			{
				story.Begin();
			}

			_isAnimatingOut = true;

			CoreWindow.ShowDeviceListView();
		}

		public void FadeAway()
		{
			// Same outgoing sequence as YourDevicesButton_Click, but with the plain fade-out and
			// without showing the device list.
			if (null != _activeKey)
				KeyboardTabShade_MouseDown(this, null);

			Storyboard story = PresentationGrid.TryFindResource("FadeOutStoryboard") as Storyboard;

			if (story != null)
			{
				story.Begin();
			}

			story = KeyboardTabContent.TryFindResource("KeysGoOutStoryboard") as Storyboard;

			if (story != null)
			{
				story.Begin();
			}

			_isAnimatingOut = true;
		}

		public void AddDevice_Click(Object sender, RoutedEventArgs e)
		{
			// An open key panel is closed (and saved) before the add-device modal appears.
			if (null != _activeKey)
				KeyboardTabShade_MouseDown(this, null);

			CoreWindow.ShowAddDeviceModal();
		}

		/// <summary>
		/// Performs any actions associated with what to do when a user edits an option.
		/// </summary>
		public void OptionChanged()
		{
		}

		/// <summary>
		/// Performs any actions associated with what to do when a user edits a shortcut key.
		/// </summary>
		public void ShortcutKeyUpdated()
		{
		}

		#region Keyboard Tab

		private void Key_Click(Object sender, RoutedEventArgs e)
		{
			// when in use, clicking on a key will act like "click off"
			if (null != _activeKey)
			{
				// While a panel is open, clicking any key only dismisses it. A second click is
				// needed to open the new key.
				KeyboardTabShade_MouseDown(sender, null);
				return;
			}
			
			// kill keypointer
			ClearKeyPointer();

			//disable everything
			DisableAreas();

			//create newpanel
			_keyOpts = new KeyHandlerOptionsControl(this, (FrameworkElement)sender, 0x1b04);

			// The panel is placed at Z 150, below the hover pointer at 200.
			Panel.SetZIndex(_keyOpts, 150);

			//store active key (has to be after newpanel construction)
			_activeKey = (ZoomButton)sender;
			_activeKey.IsChecked = true;
			_activeKey.IsEnabled = true;

			//display newpanel with keyboard
			KeyboardTabContent.Children.Add(_keyOpts);

			// The shade catches clicks outside the panel and routes them to
			// KeyboardTabShade_MouseDown.
			KeyboardTabShade.IsEnabled = true;
			KeyboardTabShade.Visibility = Visibility.Visible;
			CoreWindow.DisableAreas();
		}

		private void KeyboardTabShade_MouseDown(Object sender, MouseButtonEventArgs e)
		{
			// Saves and kills the panel, but leaves _keyOpts and _activeKey set. TaskSelectKilled
			// clears them and removes the panel. Programmatic callers pass e as null.
			if (null != _keyOpts)
			{
				_keyOpts.Save();
				_keyOpts.Kill();

				// always have to do this last because i occupies a 100% gridview with alpha of 0
				_activeKey.IsChecked = false;
			}

			if (null != e)
				e.Handled = true;
		}

		/*
		 * Callback when keyfunction task/taskgroup button unselected manually.
		 * Called by _keyOpts.
		 */
		public void TaskSelectKilled()
		{
			// Undoes everything Key_Click set up: it hides the shade, re-enables this view and the
			// core window, unchecks and releases the key, and removes the panel.
			KeyboardTabShade.Visibility = Visibility.Hidden;
			CoreWindow.EnableAreas();
			EnableAreas();

			// cleanup and release control
			if (null != _activeKey)
			{
				_activeKey.ForceBlur();
				_activeKey.IsChecked = false;
			}
			_activeKey = null;

			KeyboardTabContent.Children.Remove(_keyOpts);
			_keyOpts = null;
		}

		private void DeviceTab_Changed(Object sender, SelectionChangedEventArgs e)
		{
			// SelectionChanged bubbles up from nested lists, so only changes raised by the
			// TabControl itself close the panel.
			if (null != _keyOpts && e.Source is TabControl)
				KeyboardTabShade_MouseDown(sender, null);
		}

		private void ZoomButton_MouseEnter(Object sender, MouseEventArgs e)
		{
			// A new pointer is created on each hover and removed on mouse leave through
			// ClearKeyPointer. At Z 200 it draws above an open panel.
			_keyPointer = new KeyFunctionPointerControl(this, (FrameworkElement)sender, 0x1b04);
			Panel.SetZIndex(_keyPointer, 200);
			KeyboardTabContent.Children.Add(_keyPointer);
		}

		private void ZoomButton_MouseLeave(Object sender, MouseEventArgs e)
		{
			ClearKeyPointer();
		}

		private void ClearKeyPointer()
		{
			if (null != _keyPointer)
			{
				KeyboardTabContent.Children.Remove(_keyPointer);
				_keyPointer.CleanUp();
				_keyPointer = null;
			}
		}

		#endregion

		#region PointAndClick Tab

		private void MoreButton_Click(object sender, RoutedEventArgs e)
		{
			MoreSettingsCtl.Open();
		}

		private void RestoreButton_Click(object sender, RoutedEventArgs e)
		{
			ShowModal(ModalTypes.SinglePositive, TryFindResource("Modal:RestoreDefaultsWarning") as String);
		}

		#endregion

		#region Misc Tab

		private void FnInversion_Checked(object sender, RoutedEventArgs e)
		{
			CheckBox cb = sender as CheckBox;
			if (null == cb) return;

			foreach (Feature curFeature in DeviceModel.Device.Features)
			{
				//  FnInversion
				if (0x40a2 == curFeature.FeatureId)
				{
					foreach (Parameter param in curFeature.Parameters)
					{
						if (param.Name.Equals("fnInversionState"))
						{
							// Checked writes "0" and unchecked or indeterminate writes "1". This
							// is the reverse of ResetFnInversion, so a checked box matches
							// IsFnInversionOff.
							param.Value = ((cb.IsChecked.HasValue && cb.IsChecked.Value) ? "0" : "1");
						}
					}
				}
			}

			// The change is persisted locally and then sent to the manager for feature 0x40a2.
			DeviceFactory.SerializeDevice(DeviceModel.Device);
			PostToMgr.SendFeatureSettingsChange(DeviceId, 0x40a2, 0);
		}

		#endregion  

		#region Video Tab

		private void VideoDownload_Click(Object sender, RoutedEventArgs e)
		{
			// Marks the update as user-requested so failure modals appear. LoadVideo then requests
			// a download if the file is still missing after the first load.
			_curUpdateType = UpdateTypes.Video;
			LoadVideo();
		}

		private void VideoPlayer_MediaOpened(Object sender, RoutedEventArgs e)
		{
			UpdateVideoPlayback();
		}

		public void StopVideo()
		{
			// Stops the player only when a source was set.
			if (_isVideoLoaded)
				VideoPlayerActual.Stop();
			if (null != _timer)
				_timer.Stop();
		}

		public void UpdateVideoPlayback()
		{
			// Plays the clip for the option selected in whichever list is visible, and hides and
			// stops the player when neither is. The clip id comes from the video gesture with the
			// same id: its own clip if non-zero, otherwise the clip of the task matching the
			// selected option, following sub-gestures through ProcessSubGesture.
			GestureOptionSelect gestureOpt = null;

			// current goal is to have everything loaded instead of loading on demand, keeping this as a refactoring spot
			if (!_isVideoLoaded)
				LoadVideo();

			// hookup proper gesture
			if (PointClickOptionsList.IsVisible)
			{
				gestureOpt = PointClickOptionsList.SelectedItem as GestureOptionSelect;
				VideoPlayerPanel.Visibility = Visibility.Visible;
			}
			else if (GestureOptionsList.IsVisible)
			{
				gestureOpt = GestureOptionsList.SelectedItem as GestureOptionSelect;
				VideoPlayerPanel.Visibility = Visibility.Visible;
			}
			else
			{
				VideoPlayerPanel.Visibility = Visibility.Hidden;
				StopVideo();
				return;
			}

			// track down the task based on how things are incoded, tricky part of this job due to design
			if (null == gestureOpt)
				return;

			// Without a loaded video there are no markers or clips to look up.
			if (!_isVideoLoaded)
				return;

			Feature curFeature = null;
			foreach (Feature item in DeviceModel.Device.Features)
			{
				// Sub-gesture lookup needs the device's first 0x6501 feature. If it is absent,
				// tasks with sub-gestures yield no clip.
				if (0x6501 == item.FeatureId)
				{
					curFeature = item;
					break;
				}
			}

			UInt16 clipId = 0;
			foreach (FenleRix.Models.Device.VideoInfo.Gesture gesture in _videoInfo.Gestures)
			{
				if (null != gesture && gesture.Id == gestureOpt.GestureId)
				{
					if (0 == gesture.Clip)
					{
						if (0 < gesture.Tasks.Count)
						{
							foreach (FenleRix.Models.Device.VideoInfo.Task gt in gesture.Tasks)
							{
								if (null == gt)
									continue;

								if (null != gestureOpt.SelectedOption && gt.Id == gestureOpt.SelectedOption.Id)
								{
									// checking if empty groups contain a direct clip
									if (0 < gt.Clip && null == gt.SubGesture)
									{
										clipId = gt.Clip;
									}
									else if (null != gt.SubGesture && null != curFeature)
									{
										clipId = ProcessSubGesture(curFeature, gt);
									}
									break;
								}
							}
						}
					}
					else if (0 < gesture.Clip)
					{
						clipId = gesture.Clip;
					}
					break;
				}
			}


			// find the clip's start end
			if (0 < clipId)
			{
				Boolean found = false;
				foreach (Marker clip in _videoInfo.Markers)
				{
					if (null != clip && clip.Id == clipId)
					{
						// Marker start and end are converted to seconds with the video frame rate.
						// The length is end minus start, for example 12.0 − 9.5 = 2.5 s.
						Double startTime = VideoHelper.MarkerToDoubleSeconds(clip.Start, _videoInfo.Version.Framerate, MarkerAdjustmentType.Begin);
						Double endTime = VideoHelper.MarkerToDoubleSeconds(clip.End, _videoInfo.Version.Framerate, MarkerAdjustmentType.End);
						_lastMediaPosition = TimeSpan.FromSeconds(startTime);
						_lastMediaDuration = TimeSpan.FromSeconds(endTime - startTime);
						found = true;
						break;
					}
				}

				// markers always have an up to .2 second offset from the clips
				// using the clips' start and end when no marker exists
				if (!found)
				{
					// If the clip id matches neither a marker nor a clip, the previous position
					// and length stay in effect.
					foreach (Clip clip in _videoInfo.Clips)
					{
						if (null != clip && clip.Id == clipId)
						{
							_lastMediaPosition = TimeSpan.FromSeconds(clip.Begin);
							_lastMediaDuration = TimeSpan.FromSeconds(clip.Duration);
							break;
						}
					}
				}
			}
			// if no clipdata was found for a given item, play the intro
			else
			{
				_lastMediaPosition = TimeSpan.Zero;
				// MediaDuration is read in ticks, so 74,400,000 ticks becomes 7.44 s. A duration
				// of zero or less falls back to 7.44 s.
				_lastMediaDuration = (VideoPlayerActual.MediaDuration > 0)
					? TimeSpan.FromSeconds(VideoPlayerActual.MediaDuration / (Double)TimeSpan.TicksPerSecond)
					: TimeSpan.FromSeconds(7.44);
			}

			// play
			_videoLoopCount = 0;
			VideoPlayerActual.Stop();

			// Seconds become 100-ns ticks, so 2.5 s is 25,000,000 ticks.
			Int64 ticks = (Int64)(_lastMediaPosition.TotalSeconds * TimeSpan.TicksPerSecond);
			VideoPlayerActual.MediaPosition = ticks;
			VideoPlayerActual.Play();

			_timer.Stop();
			// Restarting the timer with the clip length makes the first tick fall at the clip's
			// end.
			_timer.Interval = _lastMediaDuration;
			_timer.Start();
		}

		private static UInt16 ProcessSubGesture(Feature curFeature, FenleRix.Models.Device.VideoInfo.Task task)
		{
			// Finds the device gesture whose hex id matches the sub-gesture, then the sub-task
			// whose Id equals that gesture's assigned task. It returns the sub-task's clip, or
			// recurses into a further sub-gesture. A return of 0 means no clip was found, and
			// UpdateVideoPlayback then plays the intro.
			foreach (Gesture gesture in curFeature.Gestures)
			{
				if (gesture.IdAsHexString.Equals(task.SubGesture.IdAsHexString))
				{
					foreach (FenleRix.Models.Device.VideoInfo.Task st in task.SubGesture.Tasks)
					{
						if (null == st || null == gesture)
							continue;

						if (st.Id == gesture.GestureTask.Id)
						{
							if (0 < st.Clip && null == st.SubGesture)
							{
								return st.Clip;
							}
							else if (null != st.SubGesture && null != curFeature)
							{
								return ProcessSubGesture(curFeature, st);
							}
							break;
						}
					}
				}
			}

			return 0;
		}

		private void VideoTimer_Tick(Object sender, EventArgs e)
		{
			// Trace: UpdateVideoPlayback resets the count to 0. Ticks 1 to 20 seek back and
			// replay, and tick 21 reaches MAX_VIDEO_LOOP and stops both player and timer.
			_videoLoopCount++;

			if (MAX_VIDEO_LOOP <= _videoLoopCount)
			{
				VideoPlayerActual.Stop();
				_timer.Stop();
			}
			else
			{
				Int64 ticks = (Int64)(_lastMediaPosition.TotalSeconds * TimeSpan.TicksPerSecond);
				VideoPlayerActual.MediaPosition = ticks;
				VideoPlayerActual.Play();
			}
		}

		/*
		 * Magic event X- only way to detect changes since modes are the-same across groups.
		 * Also the earliest entry to video playback.
		 */
		private void PointClickOptionsList_SelectionChanged(Object sender, SelectionChangedEventArgs e)
		{
			// Only selection changes raised by a ListBox or ComboBox count, so bubbled events from
			// other controls are ignored.
			if (!(e.Source is ListBox)
				&& !(e.Source is ComboBox))
				return;

			if (!_hasPointClickOptionsChanged)
			{
				_hasPointClickOptionsChanged = true;
				return;
			}
			UpdateVideoPlayback();
		}

		private void PointClickOptionsList_IsVisibleChanged(Object sender, DependencyPropertyChangedEventArgs e)
		{
			// Switching tabs changes visibility, which starts playback for the visible list or
			// stops it.
			UpdateVideoPlayback();
		}

		private void GestureOptionsList_SelectionChanged(Object sender, SelectionChangedEventArgs e)
		{
			if (!(e.Source is ListBox)
				&& !(e.Source is ComboBox))
				return;

			if (!_hasGestureOptionsChanged)
			{
				_hasGestureOptionsChanged = true;
				return;
			}
			UpdateVideoPlayback();
		}

		private void GestureOptionsList_IsVisibleChanged(Object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateVideoPlayback();
		}

		#endregion

		public void ConnectivityChanged(ConnectivityStatusChangedEventArgs e)
		{
			// Icon brush and tooltip come from the core window for the device id in the event.
			ConnectStatus.Background = CoreWindow.Actual.GetConnectivityIconBrush(e.DeviceId);
			ConnectStatusTooltip.Content = CoreWindow.Actual.GetConnectivityIconTooltip(e.DeviceId);
		}

		public void BatteryChanged(BatteryStatusChangedEventArgs e)
		{
			BatteryStatus.Visibility = CoreWindow.Actual.GetBatteryIconVisibility(e.DeviceId);
			BatteryStatus.Background = CoreWindow.Actual.GetBatteryIconBrush(e.DeviceId);
			BatteryStatusTooltip.Content = CoreWindow.Actual.GetBatteryIconTooltip(e.DeviceId);
		}

		public void FirmwareChanged(FirmwareVersionChangedEventArgs e)
		{
			MoreSettingsCtl.FirmwareVersion = (TryFindResource("More:FirmwareVersion") as String) + " " + e.Version;
		}

		public void DeviceArrived(DeviceArrivedEventArgs e)
		{
			// An open more-settings panel gets a fresh firmware version query whenever any device
			// arrives.
			if (MoreSettingsCtl.IsMoreSettingsOpen)
				PostToMgr.SendDeviceFirmwareVersionQuery(DeviceId);

			AddDevButton.CheckDeviceButtonState();

			// The connection icon is refreshed only when the arriving device is this one.
			if (e.DeviceId == DeviceId)
			{
				ConnectStatus.Background = CoreWindow.Actual.GetConnectivityIconBrush(DeviceId);
				ConnectStatusTooltip.Content = CoreWindow.Actual.GetConnectivityIconTooltip(DeviceId);
			}
		}

		public void DeviceDeparted(DeviceDepartedEventArgs e)
		{
			AddDevButton.CheckDeviceButtonState();
		}

		public void EnumerateDeviceBegin(EnumerateDeviceBeginEventArgs e)
		{
			AddDevButton.CheckDeviceButtonState();
		}

		public void EnumerateDeviceEnd(EnumerateDeviceEndEventArgs e)
		{
			AddDevButton.CheckDeviceButtonState();
		}

		public void SoftwareUpdates(SoftwareUpdateResultsEventArgs e)
		{
			// Video results for this device: success reloads the video, while failures end the
			// pending update and show a modal only for a user-requested, non-automatic download.
			// Results for other updates are handled only during a manual software update.
			if (SoftwareUpdateId.DeviceVideo == e.SwId && DeviceId == e.SwIdParameter)
			{
				switch (e.Result)
				{
					case SoftwareUpdateResult.Succeeded:
						LoadVideo();
						_isVideoUpdating = false;
						break;
					case SoftwareUpdateResult.Incompatible:
					case SoftwareUpdateResult.ExtractFail:
					case SoftwareUpdateResult.Failed:
						_isVideoUpdating = false;
						if (!e.AutomaticCheck && UpdateTypes.Video == _curUpdateType)
							ShowModal(ModalTypes.SingleNegative, TryFindResource("Video:VideoFailDialog") as String);
						break;
					case SoftwareUpdateResult.NoInternetConnection:
						_isVideoUpdating = false;
						if (!e.AutomaticCheck && UpdateTypes.Video == _curUpdateType)
							ShowModal(ModalTypes.SingleNegative, TryFindResource("UpdateStatus:NoInternetConnection") as String);
						break;
				}

				// Any video result ends a user-requested video download.
				if (_curUpdateType == UpdateTypes.Video)
					_curUpdateType = UpdateTypes.None;
			}
			else if (_curUpdateType == UpdateTypes.Software)
			{
				// Interactive installs ask for confirmation except for the two receiver update
				// ids. ReturnFromModal handles the answer.
				if (e.SwId != SoftwareUpdateId.ReceiverInfo
					&& e.SwId != SoftwareUpdateId.ReceiverUpdate
					&& SoftwareUpdateResult.InteractiveInstall == e.Result)
					ShowModal(ModalTypes.Dual, TryFindResource("Modal:InteractiveUpdates") as String);

				// A successful application update with parameter 0 asks for a relaunch.
				if (SoftwareUpdateId.Application == e.SwId
					&& 0 == e.SwIdParameter
					&& SoftwareUpdateResult.Succeeded == e.Result)
					ShowModal(ModalTypes.Relaunch, TryFindResource("Modal:RelaunchUI") as String);

				Brush textBrush = (SoftwareUpdateResult.ExtractFail == e.Result || SoftwareUpdateResult.Failed == e.Result)
					? TryFindResource("TaihoMediumFontBrush") as SolidColorBrush
					: TryFindResource("TealHighlightBrush") as SolidColorBrush;

				MoreSettingsCtl.SetSoftwareUpdateBrush(textBrush);
				// The status text key is "UpdateStatus:" plus the result name, for example
				// "UpdateStatus:Failed". It is not set while a Dual modal is showing.
				if (ModalTypes.Dual != CoreWindow.Actual.CurrentModalType)
					MoreSettingsCtl.SetSoftwareUpdateText(TryFindResource("UpdateStatus:" + e.Result.ToString()) as String);

				if (SoftwareUpdateResult.AllUpToDate == e.Result)
				{
					// AllUpToDate overrides the text just set with the install-success text.
					MoreSettingsCtl.SetSoftwareUpdateBrush(TryFindResource("TealHighlightBrush") as SolidColorBrush);
					MoreSettingsCtl.SetSoftwareUpdateText(TryFindResource("UpdateStatus:InstallSuccess") as String);
				}
				else if (SoftwareUpdateResult.InteractiveInstall == e.Result)
				{
					MoreSettingsCtl.SetSoftwareUpdateText(String.Empty);
				}
			}
		}

		public CustomPopupPlacement[] PopupPlacement_RightEdgeAlignTop(Size popupSize, Size targetSize, Point offset)
		{
			// Right edges are aligned and the popup sits 6 above the target. For target width 200
			// and a 120×40 popup, the offset is (80, −46).
			CustomPopupPlacement placement =
				new CustomPopupPlacement(new Point(targetSize.Width - popupSize.Width, -6 - popupSize.Height), PopupPrimaryAxis.Vertical);

			return new CustomPopupPlacement[] { placement };
		}

		public CustomPopupPlacement[] PopupPlacement_RightEdgeAlignBottom(Size popupSize, Size targetSize, Point offset)
		{
			// Right edges are aligned 6 below the target. For a 200×30 target and a 120-wide
			// popup, the offset is (80, 36).
			CustomPopupPlacement placement =
				new CustomPopupPlacement(new Point(targetSize.Width - popupSize.Width, targetSize.Height + 6), PopupPrimaryAxis.Vertical);

			return new CustomPopupPlacement[] { placement };
		}

		public CustomPopupPlacement[] PopupPlacement_LeftEdgeAlignBottom(Size popupSize, Size targetSize, Point offset)
		{
			// The popup is shifted 2 left of the target and placed 2 below it.
			CustomPopupPlacement placement =
				new CustomPopupPlacement(new Point(-2, targetSize.Height + 2), PopupPrimaryAxis.Vertical);

			return new CustomPopupPlacement[] { placement };
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(String propertyName)
		{
			// Copying the delegate to a local means an unsubscription between the null check and
			// the call cannot leave it null.
			PropertyChangedEventHandler handler = PropertyChanged;

			if (null != handler)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
