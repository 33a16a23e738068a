/*
 * Shows the settings page for the mouse with id 0x44050 as a WPF user control, and answers the
 * host window through its device UI interfaces. Construction merges a region resource dictionary
 * and loads images. The two-argument form also builds the device model on a worker thread. Three
 * load flags meet in CheckLoadingCompleted, which replays a deferred Loaded handler and reports
 * the full load to the host. ResetFeatureOptions turns device features into pointer-speed and
 * scroll option controls. Edits are saved by serializing the device and messaging the manager, and
 * pointer-speed changes are debounced by a timer. Key and gesture editors open over a shade that
 * closes them, and manager events refresh connectivity, battery, firmware, update status and
 * button swap.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading; 
using System.ComponentModel;
using System.Xml;
using FenleRix.Util;
using FenleRix.Models;
using FenleRix.Models.Device;
using FenleRix.Models.Device.ImgData;
using FenleRix.Models.Device.VideoInfo;
using FenleRix.Models.Device.Features;
using FenleRix.Controls;
using Calbelia;



namespace FenleRix.Views
{
    /// <summary>
    /// Interaction logic for Device44050View.xaml
    /// </summary>
    public partial class Device44050View : System.Windows.Controls.UserControl, IMouseUI, IDeviceUI, ICustomGestureUpdates
    {
        #region Public Constants

        /// <summary>
        /// Returned as DeviceId and formatted with {1:x4} into the per-device image folder names,
        /// which gives "44050" here.
        /// </summary>
        public const uint DEVICE_ID = 0x44050;

        /// <summary>
        /// Geo ids that pick the "China" or "Japan" region string; every other id falls back to
        /// "Other", both in the constructor and in the logo lookup.
        /// </summary>
        private const int GEOID_CHINA = 45;
        private const int GEOID_JAPAN = 122;

        #endregion Public Constants

        #region Dependency Properties

        //---------parent-----------//
        public static readonly DependencyProperty CoreWindowProperty =
            DependencyProperty.Register("CoreWindow", typeof(ICoreUI), typeof(Device44050View), new PropertyMetadata(null));
        //------------point 'n' click------//
        public static readonly DependencyProperty PointClickOptionsProperty =
           DependencyProperty.Register("PointClickOptions", typeof(ObservableCollection<IGestureOption>), typeof(Device44050View), new PropertyMetadata(null));
        //-----------other options-----------//
        public static readonly DependencyProperty AdditionalOptionsProperty =
            DependencyProperty.Register("AdditionalOptions", typeof(ObservableCollection<IGestureOption>), typeof(Device44050View), new PropertyMetadata(null));
        //-----product image----//
        public static readonly DependencyProperty DeviceNameProperty =
            DependencyProperty.Register("DeviceName", typeof(string), typeof(Device44050View), new PropertyMetadata(string.Empty));
        //---pointer speed stuff---//
        public static readonly DependencyProperty PS_MinValueProperty =
            DependencyProperty.Register("PS_MinValue", typeof(int), typeof(Device44050View), new PropertyMetadata(0));
        public static readonly DependencyProperty PS_MaxValueProperty =
            DependencyProperty.Register("PS_MaxValue", typeof(int), typeof(Device44050View), new PropertyMetadata(0));
        /// <summary>
        /// The constructor hooks a value-changed listener on this property, so every change of
        /// PS_CurValue restarts the pointer-speed save timer.
        /// </summary>
        public static readonly DependencyProperty PS_CurValueProperty =
            DependencyProperty.Register("PS_CurValue", typeof(int), typeof(Device44050View), new PropertyMetadata(0));
        //---scroll options---//
        public static readonly DependencyProperty IsSmoothScrollEnabledProperty =
            DependencyProperty.Register("IsSmoothScrollEnabled", typeof(bool), typeof(Device44050View), new PropertyMetadata(false));
        public static readonly DependencyProperty IsScrollDirectionReversedProperty =
            DependencyProperty.Register("IsScrollDirectionReversed", typeof(bool), typeof(Device44050View), new PropertyMetadata(false));
        /// <summary>
        /// Set to true by DisableAreas and back to false by EnableAreas while a key or gesture
        /// editor is open.
        /// </summary>
        public static readonly DependencyProperty IsPartiallyDisabledProperty =
            DependencyProperty.Register("IsPartiallyDisabled", typeof(bool), typeof(Device44050View), new PropertyMetadata(false));

        #endregion Dependency Properties

        #region IDeviceUI Members

        public uint DeviceId
        {
            get { return DEVICE_ID; }
        }

        public UserControl Actual
        {
            get { return this; }
        }

        /// <summary>
        /// Set only by the two-argument constructor. GetResString, CheckLoadingCompleted and most
        /// handlers dereference it, so it must be set before any of them runs.
        /// </summary>
        public ICoreUI CoreWindow
        {
            get { return (ICoreUI)GetValue(CoreWindowProperty); }
            private set { SetValue(CoreWindowProperty, value); }
        }

        /// <summary>
        /// ResetFeatureOptions assigns a new collection here rather than only clearing the old one,
        /// after calling CleanUp on each old option.
        /// </summary>
        public ObservableCollection<IGestureOption> PointClickOptions
        {
            get { return (ObservableCollection<IGestureOption>)GetValue(PointClickOptionsProperty); }
            set 
            {
                SetValue(PointClickOptionsProperty, value);
            }
        }

        /// <summary>
        /// Rebuilt together with PointClickOptions: the old options are cleaned up and cleared,
        /// then a new empty collection is set.
        /// </summary>
        public ObservableCollection<IGestureOption> AdditionalOptions
        {
            get { return (ObservableCollection<IGestureOption>)GetValue(AdditionalOptionsProperty); }
            set 
            {
                SetValue(AdditionalOptionsProperty, value);
            }
        }


        public string DeviceName
        {
            get { return (string)GetValue(DeviceNameProperty); }
            set { SetValue(DeviceNameProperty, value); }
        }

        /// <summary>
        /// Builds a new BitmapImage from a pack URI inside this assembly on every read, so each
        /// read loads the file again. Returns null when the resource cannot be loaded.
        /// </summary>
        public ImageSource DeviceLogoImageSource
        {
            get
            {
                int id = RegionHelper.GetUserGeoId();
                // For example, geo id 122 gives "Japan", and the URI below then ends in
                // KeyboardLogoJapan.png.
                string region = (GEOID_CHINA == id) ? "China" : ((GEOID_JAPAN == id) ? "Japan" : "Other");
                BitmapImage image = new BitmapImage();

                string asmName = GetType().Assembly.GetName().Name;
                string customerUri = string.Format("pack://application:,,,/{0};component/Resources/Images/KeyboardLogo{1}.png", asmName, region);

                try
                {
                    image.BeginInit();
                    // OnLoad decodes the whole image during EndInit and IgnoreImageCache skips any
                    // cached copy, so a missing resource fails inside the try and not later at
                    // render time.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    image.UriSource = new Uri(customerUri);
                    image.EndInit();
                }
                catch (System.Exception)
                {
                    return null;
                }
                return image;
            }
        }

        /// <summary>
        /// Filled by LoadImages from the region-specific resource. It stays null when that resource
        /// is not found.
        /// </summary>
        private BitmapImage _devImg;
        public BitmapImage DeviceImage { get { return _devImg; } }


        /// <summary>
        /// Makes a new brush on each read that centres the device image and scales it uniformly.
        /// Its ImageSource is null until LoadImages has found an image.
        /// </summary>
        public ImageBrush DeviceImageBrush
        {
            get
            {
                ImageBrush brush = new ImageBrush { ImageSource = DeviceImage, Stretch = Stretch.Uniform, AlignmentX = AlignmentX.Center, AlignmentY = AlignmentY.Center };

                return brush;
            }
        }

        /// <summary>
        /// Fixed layout values, returned as new structs on each read.
        /// </summary>
        public System.Windows.Point DeviceImagePoint { get { return new System.Windows.Point(25, 134); } }

        public System.Windows.Size DeviceImageSize { get { return new System.Windows.Size(950, 327); } }

        private BitmapImage _devShadowImg;
        public BitmapImage DeviceShadowImage { get { return _devShadowImg; } }

        private BitmapImage _devSideViewImg;
        public BitmapImage DeviceSideViewImage { get { return _devSideViewImg; } }

        /// <summary>
        /// Same as DeviceImageBrush, but for the side-view image.
        /// </summary>
        public ImageBrush DeviceSideViewImageBrush
        {
            get
            {
                ImageBrush brush = new ImageBrush { ImageSource = DeviceSideViewImage, Stretch = Stretch.Uniform, AlignmentX = AlignmentX.Center, AlignmentY = AlignmentY.Center };
                return brush;
            }
        }

        private BitmapImage _devSideViewShadowImg;
        public BitmapImage DeviceSideViewShadowImage { get { return _devSideViewShadowImg; } }

        /// <summary>
        /// Per-image scale factors. They stay 1.0 unless LoadImages reads image data, and after
        /// that each lies between 0.5 and 1.0.
        /// </summary>
        private double _imageScale2 = 1.0;
        public double ImageScaleTwo { get { return _imageScale2; } }
        private double _imageScale3 = 1.0;
        public double ImageScaleThree { get { return _imageScale3;  } }
        private double _imageScale4 = 1.0;
        public double ImageScaleFour { get { return _imageScale4; } }
        private double _imageScale7 = 1.0;
        public double ImageScaleSeven { get { return _imageScale7; } }

        /// <summary>
        /// Backed by _viewModel, which stays null until SetDeviceModel runs. ResetFeatureOptions,
        /// _timer_Tick, RestoreDefaults and ScrollOption_Changed all go through DeviceModel.Device.
        /// </summary>
        public DeviceViewModel DeviceModel
        {
            get { return _viewModel; }
            protected set { _viewModel = value; }
        }


        //---pointer speed stuff---//
        public int PS_MinValue
        {
            get { return (int)GetValue(PS_MinValueProperty); }
            set { SetValue(PS_MinValueProperty, value); }
        }
        public int PS_MaxValue
        {
            get { return (int)GetValue(PS_MaxValueProperty); }
            set { SetValue(PS_MaxValueProperty, value); }
        }
        public int PS_CurValue
        {
            get { return (int)GetValue(PS_CurValueProperty); }
            set { SetValue(PS_CurValueProperty, value); }
        }
        //---scroll options---//
        public bool IsSmoothScrollEnabled
        {
            get
            { return (bool)GetValue(IsSmoothScrollEnabledProperty); }
            set
            { SetValue(IsSmoothScrollEnabledProperty, value); }
        }
        public bool IsScrollDirectionReversed
        {
            get
            { return (bool)GetValue(IsScrollDirectionReversedProperty); }
            set
            { SetValue(IsScrollDirectionReversedProperty, value); }
        }

        public bool IsPartiallyDisabled
        {
            get
            { return (bool)GetValue(IsPartiallyDisabledProperty); }
            set
            { SetValue(IsPartiallyDisabledProperty, value); }
        }

        private TimeSpan _lastMediaDuration = TimeSpan.Zero;
        private TimeSpan _lastMediaPosition = TimeSpan.Zero;

        /// <summary>
        /// Passed to every key editor, gesture editor and hover pointer created here. The gesture
        /// editor also receives the literal 0x1B04 as a separate argument.
        /// </summary>
        private ushort _reprogFeatureId = 0x1B04;

        #endregion IDeviceUI Members

        #region Member Variables

        /// <summary>
        /// Holds the open key editor. At most one of _keyOpts and _gestureControl is opened at a
        /// time, because both click handlers first close any editor tied to _activeKey.
        /// </summary>
        private KeyHandlerOptionsControl _keyOpts;
        private KeyFunctionPointerControl _keyPointer;
        private GestureHandlerControl _gestureControl;
        /// <summary>
        /// The toggle button whose editor is open. While it is non-null, a click on any key only
        /// closes the current editor.
        /// </summary>
        private ToggleButton _activeKey;
        /// <summary>
        /// Created lazily by ResetPointerSpeedChangeTimer and reused for every later restart.
        /// </summary>
        private DispatcherTimer _pointerSpeedChangeTimer;
        private VideoInfo _videoInfo;
        private UpdateTypes _curUpdateType;
        /// <summary>
        /// Records a Loaded event that arrived before all three load flags below were true, so
        /// CheckLoadingCompleted can run the handler later.
        /// </summary>
        private bool _isWaitingForLoad;
        private bool _isAllLoadingComplete;
        private bool _isModelLoadComplete;
        private bool _isImageLoadComplete;
        private bool _isVideoLoadComplete;
        /// <summary>
        /// Set in AddedToView and read by the Loaded handler to choose between the device-list
        /// transition and the plain fade.
        /// </summary>
        private bool _wasFromDeviceSelect;
        /// <summary>
        /// Lets the first qualifying selection change of the options list pass without any action.
        /// </summary>
        private bool _hasPointClickOptionsChanged;
        /// <summary>
        /// True from an outward transition until FadeOut_Completed hides the view or AddedToView
        /// brings the view back.
        /// </summary>
        private bool _isAnimatingOut;
        /// <summary>
        /// Tells SwapLeftRight_Changed to ignore one change event that comes from syncing the
        /// checkbox to the system state, instead of from the user.
        /// </summary>
        private bool _isGlobalSwapUpdating;
        private DeviceViewModel _viewModel;

        /// <summary>
        /// True until FadeIn has run once. AddedToView only starts the fade itself after that first
        /// run.
        /// </summary>
        private bool _firstRender = true;

        #endregion Member Variables

        #region IMouseUI Members

        /// <summary>
        /// Custom gesture data keyed by gesture id, which is the hex button tag plus 10000.
        /// UpdateCustomGestureInfo fills it, GestureButton_Click reads it, and RestoreDefaults
        /// empties it.
        /// </summary>
        private Dictionary<int, CustomGestureInfo> _customGestureDict = new Dictionary<int, CustomGestureInfo>();

        public Device44050View()
        {
            // Set before InitializeComponent so the bindings the XAML creates resolve against this
            // view's own properties.
            DataContext = this;

            // Registered before InitializeComponent. The handler defers itself until all loading
            // is complete.
            AddHandler(Control.LoadedEvent, new RoutedEventHandler(Device44050View_Loaded));

            InitializeComponent();

            int id = RegionHelper.GetUserGeoId();
            string region = (GEOID_CHINA == id) ? "China" : ((GEOID_JAPAN == id) ? "Japan" : "Other");
            string asmName = GetType().Assembly.GetName().Name;
            string customerUri = string.Format("pack://application:,,,/{0};component/Resources/Regions/{1}.xaml", asmName, region);
            ResourceDictionary customerResDic = new ResourceDictionary();

            // A missing or unreadable region dictionary is ignored. The view then carries on
            // without the resources that dictionary would have supplied.
            try
            {
                customerResDic.Source = new Uri(customerUri, UriKind.Absolute);
                Resources.MergedDictionaries.Add(customerResDic);
            }
            catch (Exception)
            {
            }

            // Runs synchronously during construction, so the image flag is already set before
            // either constructor returns.
            LoadImages(region);

            // Debounces pointer-speed edits: each change of PS_CurValue restarts a 300 ms timer,
            // and only its tick saves the device.
            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(PS_CurValueProperty, typeof(Device44050View));
            if (null != descriptor)
            {
                descriptor.AddValueChanged(this, delegate
                {
                    ResetPointerSpeedChangeTimer();
                });
            }
        }

        // this c'tor is called by the device list, when it wants to take us to a specific device
        public Device44050View(ICoreUI parent, uint devId)
            : this()
        {
            // we want to create all our models off the UI thread so that switching to this device is more seamless
            // Model Factory c'tors are the ones which make IPC calls on the calling thread and block
            CoreWindow = parent;
            // Delegate.BeginInvoke runs LoadDeviceModelAsync on a thread-pool thread, so this
            // constructor returns without waiting for the model.
            MainWindow.LoadDeviceModelDelegate dModel = new MainWindow.LoadDeviceModelDelegate(LoadDeviceModelAsync);
            dModel.BeginInvoke(parent.Actual, devId, null, null);

            // LoadVideo only sets the video flag. It comes after the CoreWindow assignment because
            // CheckLoadingCompleted calls CoreWindow once every flag is set.
            LoadVideo();
        }

        private void Device44050View_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire before the model has arrived. The handler then only records the
            // wait, and CheckLoadingCompleted calls it again once loading finishes.
            if (!_isAllLoadingComplete)
            {
                _isWaitingForLoad = true;
                return;
            }

            FirstTabItem.Focus();
            Keyboard.Focus(FirstTabItem);

            // jump right to the animation target
            if (_wasFromDeviceSelect)
            {
                PresentationGrid.Margin = new Thickness(1000, 0, 0, 0);
            }

            // Deferred to Loaded priority so the storyboards start after layout. The flag chooses
            // between the transition storyboard and the plain fade storyboard.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new MainWindow.SimpleBooleanDelegate(FadeIn), _wasFromDeviceSelect);

            // The more-settings panel is told the device type again on every completed Loaded
            // pass.
            this.MoreSettingsCtl.SetDeviceType(FenleRix.IPC.Types.DeviceType.Mouse);
        }

        private void LoadImages(string region)
        {
            // Images are searched in two folders that both end in the hex device id: a per-user
            // product data folder first, then a support folder found by walking up from the UI
            // assembly's directory.
            string pathCommon = Calbelia.SpecialFolder.GetFolderPath(Calbelia.SpecialFolder.SpecialFolderId.SFID_PRODUCT_DATA_LOCALAPPDATA);
            string pathUI = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            #region ImgData-based Loading
            string devicePathData = string.Format(@"{0}\{1:x4}", pathCommon, DeviceId);
            string devicePathSupport = string.Format(@"{0}\..\..\..\..\..\Support_Files\devices\{1:x4}", pathUI, DeviceId);

            // CreateModel receives both folders. When it returns null, no ImageRef resources are
            // added and all scale factors stay 1.0.
            ImgData iData = ModelFactory<ImgData>.CreateModel("imgdata",
                                                                                 devicePathData, devicePathSupport);
            if (null != iData)
            {
                // Scales outside 0.5 to 1.0 are rejected. For example, ImgScale 0.8 and ImgScale2
                // 1.2 give _imageScale2 = 0.8, while an ImgScale of 0 makes the fallback 1.0.
                double defaultScale = (iData.ImgScale >= 0.5 && iData.ImgScale <= 1.0) ? iData.ImgScale : 1.0;

                _imageScale2 = (iData.ImgScale2 >= 0.5 && iData.ImgScale2 <= 1.0) ? iData.ImgScale2 : defaultScale;
                _imageScale3 = (iData.ImgScale3 >= 0.5 && iData.ImgScale3 <= 1.0) ? iData.ImgScale3 : defaultScale;
                _imageScale4 = (iData.ImgScale4 >= 0.5 && iData.ImgScale4 <= 1.0) ? iData.ImgScale4 : defaultScale;
                _imageScale7 = (iData.ImgScale7 >= 0.5 && iData.ImgScale7 <= 1.0) ? iData.ImgScale7 : defaultScale;

                // Maps file name to decoded image so that each file is decoded only once per call,
                // however many ImageRefs point at it.
                Dictionary<string, BitmapImage> loadedImages = new Dictionary<string, BitmapImage>();

                foreach (ImageRef imgRef in iData.ImageRefs)
                {
                    BitmapImage tempImage = new BitmapImage();
                    bool isOK = false;

                    // An image already decoded for an earlier ImageRef with the same file name is
                    // reused, so several keys can share one BitmapImage.
                    if (loadedImages.Keys.Contains(imgRef.Filename))
                    {
                        tempImage = loadedImages[imgRef.Filename];
                        isOK = true;
                    }
                    else  // has not been processed yet, so process it
                    {
                        // A file in the data folder wins over one of the same name in the support
                        // folder. If neither folder has it, the path is null and the image counts
                        // as failed.
                        string imgPath = System.IO.File.Exists(devicePathData + @"\" + imgRef.Filename) ? devicePathData + @"\" + imgRef.Filename :
                                        System.IO.File.Exists(devicePathSupport + @"\" + imgRef.Filename) ? devicePathSupport + @"\" + imgRef.Filename : null;

                        isOK = (null != imgPath);
                        if (isOK)
                        {
                            try
                            {
                                tempImage.BeginInit();
                                tempImage.CacheOption = BitmapCacheOption.OnLoad;
                                tempImage.UriSource = new Uri(imgPath); 
                                tempImage.EndInit();
                                loadedImages.Add(imgRef.Filename, tempImage);
                            }
                            catch
                            {
                                // A decode failure is not added to loadedImages, so a later
                                // ImageRef naming the same file tries to decode it again.
                                isOK = false;
                            }
                        }
                    }

                    if (isOK)
                    {
                        // Each ImageRef adds the resources Key+"Image" and Key+"Brush".
                        // ResourceDictionary.Add throws on a repeated key, so two ImageRefs with
                        // the same Key make this throw.
                        Resources.Add(imgRef.Key + "Image", tempImage);

                        ImageBrush tempBrush = new ImageBrush(tempImage);
                        Resources.Add(imgRef.Key + "Brush", tempBrush);
                    }
                    else
                    {
                        // Missing or failed files still add both keys, with null values.
                        Resources.Add(imgRef.Key + "Image", null);
                        Resources.Add(imgRef.Key + "Brush", null);
                    }
                }

                OnPropertyChanged("DeviceLogoImageSource");
            }
            #endregion ImgData-based Loading

            // TryFindResource looks in this control's resources, including the entries just added
            // and the merged region dictionary, and then outward. A missing key leaves the field
            // null.
            this._devImg = this.TryFindResource("44050Mouse" + region + "Image") as BitmapImage;
            OnPropertyChanged("DeviceImage");
            OnPropertyChanged("DeviceImageBrush");

            this._devSideViewImg = this.TryFindResource("44050SideView" + region + "Image") as BitmapImage;
            OnPropertyChanged("DeviceSideViewImage");
            OnPropertyChanged("DeviceSideViewImageBrush");

            // Added again under a region-neutral key so the XAML can use one name whatever region
            // was chosen. Add throws if this key already exists in the dictionary.
            Resources.Add("SideViewImage", _devSideViewImg);

            this._devShadowImg = this.TryFindResource("44050MouseShadow" + region + "Image") as BitmapImage;
            OnPropertyChanged("DeviceShadowImage");

            Resources.Add("DeviceShadowImage", _devShadowImg);

            this._devSideViewShadowImg = this.TryFindResource("44050SideViewShadow" + region + "Image") as BitmapImage;
            OnPropertyChanged("DeviceSideViewShadowImage");

            Resources.Add("SideViewShadowImage", _devSideViewShadowImg);

            // The image flag is set even when some or all images were not found.
            _isImageLoadComplete = true;
            CheckLoadingCompleted();
        }

        public bool IsFullLoadComplete
        {
            get { return _isAllLoadingComplete; }
        }

        private void LoadDeviceModelAsync(MainWindow parent, uint devId)
        {
            // now that we are on a background thread, lets create our models
            DeviceViewModel dvm = new DeviceViewModel(DeviceId);

            // Hands the finished model back through the parent window's dispatcher at Background
            // priority. devId is only passed along; the model itself is built from this view's
            // DeviceId.
            parent.Actual.Dispatcher.BeginInvoke(DispatcherPriority.Background, new MainWindow.LoadDeviceModelCompletedDelegate(parent.Actual.LoadDeviceModelCompleted),
                dvm, devId);
        }

        private void FadeIn(bool fromDevSel)
        {
            // Both storyboards are optional: a missing resource is skipped without error.
            Storyboard story = PresentationGrid.TryFindResource(fromDevSel ? "TransitionFromDevicesStoryboard" : "FadeInStoryboard") as Storyboard;
            if (null != story)
            {
                story.Begin();
            }
            story = FirstTabContent.TryFindResource("KeysComeInStoryboard") as Storyboard;
            if (null != story)
            {
                story.Begin();
            }
            // Cleared here so that later AddedToView calls start the fade themselves instead of
            // waiting for Loaded.
            _firstRender = false;
        }

        private void ResetFeatureOptions()
        {
            double os = LanbeTro.Helpers.OsVersionHelper.getDoubleOsVersion();

            // Without a device, nothing is rebuilt and the old collections stay as they are.
            if (null == DeviceModel.Device)
                return;

            // Each old option gets CleanUp before its collection is cleared and replaced.
            if (null != PointClickOptions)
            {
                foreach (IGestureOption option in PointClickOptions)
                {
                    option.CleanUp();
                }
                PointClickOptions.Clear();
            }
            // Assigning a new instance sets the dependency property, so anything bound to it sees
            // a fresh list.
            PointClickOptions = new ObservableCollection<IGestureOption>();

            if (null != AdditionalOptions)
            {
                foreach (IGestureOption option in AdditionalOptions)
                {
                    option.CleanUp();
                }
                AdditionalOptions.Clear();
            }
            AdditionalOptions = new ObservableCollection<IGestureOption>();

            //Pointer Speed
            foreach (Feature feature in DeviceModel.Device.Features)
            {
                // Parameters of feature 0x2201 are rewritten into the form the slider takes,
                // beginning with condensed=1.
                if (0x2201 == feature.FeatureId)
                {
                    List<Parameter> pxParams = new List<Parameter>();
                    Parameter pxParam;

                    pxParam = new Parameter();
                    pxParam.Name = "condensed";
                    pxParam.Value = "1";
                    pxParams.Add(pxParam);

                    foreach (Parameter baseParam in feature.Parameters)
                    {
                        // The match is exact and case-sensitive. Every "sensor" parameter found
                        // adds its entries to the same list.
                        if (baseParam.Name.Equals("sensor"))
                        {
                            pxParam = new Parameter();
                            pxParam.Name = "name";
                            // Because of the match above, the "name" entry always holds "sensor".
                            pxParam.Value = baseParam.Name;
                            pxParams.Add(pxParam);

                            pxParam = new Parameter();
                            pxParam.Name = "value";
                            pxParam.Value = baseParam.Value;
                            pxParams.Add(pxParam);

                            foreach (XmlAttribute attr in baseParam.OptionalAttributes)
                            {
                                // Only five attributes are kept, and four are renamed. For
                                // example, minDPI="400" maxDPI="4000" stepDPI="50" foo="x" gives
                                // min=400, max=4000, step=50, and foo is dropped.
                                string newName = attr.Name.Equals("minDPI") ? "min" : attr.Name.Equals("maxDPI") ? "max" :
                                                 attr.Name.Equals("cur") ? "cur" : attr.Name.Equals("stepDPI") ? "step" :
                                                 attr.Name.Equals("defaultDPI") ? "def" : null;
                                if (!string.IsNullOrEmpty(newName))
                                {
                                    pxParam = new Parameter();
                                    pxParam.Name = newName;
                                    pxParam.Value = attr.Value;
                                    pxParams.Add(pxParam);
                                }
                            }
                        }
                    }

                    // Each 0x2201 feature gets one slider, even when it has no sensor parameter;
                    // its list then holds only condensed=1.
                    ParamOptionSlider slider = new ParamOptionSlider(this, feature.FeatureId, GetResString("MouseFeatures:PointerSpeed"), pxParams)
                    {
                        IsShowingHints = false
                    };
                    PointClickOptions.Add(slider);
                }
            }
            // Each feature id gets its own pass, so the list order is all 0x2201 sliders, then
            // 0x2205 sliders, then 0x2121 and 0x2130 options, whatever order the device lists its
            // features in.
            foreach (Feature feature in DeviceModel.Device.Features)
            {
                if (0x2205 == feature.FeatureId)
                {
                    // Feature 0x2205 passes its parameters to the slider unchanged. Its "cur" value
                    // is written back by _timer_Tick.
                    ParamOptionSlider slider = new ParamOptionSlider(this, feature.FeatureId, GetResString("MouseFeatures:PointerSpeed"), feature.Parameters)
                    {
                        IsShowingHints = false
                    };
                    PointClickOptions.Add(slider);
                }
            }


            foreach (Feature feature in DeviceModel.Device.Features)
            {
                // 0x2121 and 0x2130 are handled the same way. A device reporting both gets each scroll
                // option twice.
                if (0x2121 == feature.FeatureId)
                {
                    foreach (Parameter param in feature.Parameters)
                    {
                        // Names are matched without regard to case. Enabled maps to "1" and
                        // Disabled to "0".
                        if (param.Name.Equals("divert", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParamOptionSelect option = new ParamOptionSelect(this, feature.FeatureId, param, GetResString("MouseFeatures:SmoothScroll"),
                                new List<string> { GetResString("MouseFeatures:Enabled"), GetResString("MouseFeatures:Disabled") }, new List<string> { "1", "0" }) { IsHilightable = false };
                            PointClickOptions.Add(option);
                        }
                        else if (param.Name.Equals("naturalScrollDirection", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Traditional maps to "0" and Inverted to "1", the reverse of the
                            // smooth-scroll order.
                            ParamOptionSelect option = new ParamOptionSelect(this, feature.FeatureId, param, GetResString("MouseFeatures:ScrollDirection"),
                                new List<string> { GetResString("MouseFeatures:Traditional"), GetResString("MouseFeatures:Inverted") }, new List<string> { "0", "1" }) { IsHilightable = false };
                            PointClickOptions.Add(option);
                        }
                    }
                }
            }


            foreach (Feature feature in DeviceModel.Device.Features)
            {
                if (0x2130 == feature.FeatureId)
                {
                    foreach (Parameter param in feature.Parameters)
                    {
                        if (param.Name.Equals("divert", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParamOptionSelect option = new ParamOptionSelect(this, feature.FeatureId, param, GetResString("MouseFeatures:SmoothScroll"),
                                new List<string> { GetResString("MouseFeatures:Enabled"), GetResString("MouseFeatures:Disabled") }, new List<string> { "1", "0" }) { IsHilightable = false };
                            PointClickOptions.Add(option);
                        }
                        else if (param.Name.Equals("naturalScrollDirection", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParamOptionSelect option = new ParamOptionSelect(this, feature.FeatureId, param, GetResString("MouseFeatures:ScrollDirection"),
                                new List<string> { GetResString("MouseFeatures:Traditional"), GetResString("MouseFeatures:Inverted") }, new List<string> { "0", "1" }) { IsHilightable = false };
                            PointClickOptions.Add(option);
                        }
                    }
                }
            }
        }

        private void LoadVideo()
        {
            // The video flag is set at once. After the first full load, later calls change
            // nothing, because CheckLoadingCompleted only acts on the false-to-true transition.
            _isVideoLoadComplete = true;
            CheckLoadingCompleted();
        }

        private void LoadVideoAsync(MainWindow parent, ushort devId)
        {
        }

        private void LoadVideoCompleted()
        {
        }

        #endregion IDeviceUI Members

        #region UI Event Handlers

        private void FadeIn_Completed(object sender, EventArgs e)
        {
            
        }

        private void FadeOut_Completed(object sender, EventArgs e)
        {
            // Does nothing unless an outward transition is pending, so a completion that arrives
            // after AddedToView reset the flag leaves the view shown.
            if (!_isAnimatingOut)
                return;

            CoreWindow.HideDeviceView();
            _isAnimatingOut = false;
        }

        #endregion UI Event Handlers

        #region Private Methods

        private bool CheckLoadingCompleted()
        {
            bool prevState = _isAllLoadingComplete;

            // All three flags are needed. For example, with images and video done but the model
            // pending, the result stays false and nothing else happens.
            _isAllLoadingComplete = (_isModelLoadComplete && _isImageLoadComplete && _isVideoLoadComplete);

            // Acts only on the first transition to complete, so the host is told about the full
            // load once.
            if (!prevState && _isAllLoadingComplete)
            {
                if (_isWaitingForLoad)
                {
                    // Replays the deferred Loaded handler, which now passes its guard because the
                    // flag above is already true.
                    Device44050View_Loaded(this, null);
                    _isWaitingForLoad = false;
                }

                CoreWindow.DeviceFullLoadComplete(DeviceId);
                // The more-settings panel is reset once the full load is done.
                this.MoreSettingsCtl.Reset();
            }
            return _isAllLoadingComplete;
        }

        protected void ResetPointerSpeedChangeTimer()
        {
            if (null == _pointerSpeedChangeTimer)
            {
                _pointerSpeedChangeTimer = new DispatcherTimer();
                _pointerSpeedChangeTimer.Tick += _timer_Tick;
                _pointerSpeedChangeTimer.Interval = TimeSpan.FromMilliseconds(300);
            }

            // Stop followed by Start restarts the interval. For example, changes at 0, 100 and 200
            // ms give a single tick at about 500 ms.
            if (_pointerSpeedChangeTimer.IsEnabled)
            {
                _pointerSpeedChangeTimer.Stop();
            }
            _pointerSpeedChangeTimer.Start();
        }

        /// <summary>
        /// Copies PS_CurValue into the "cur" parameter of the first 0x2205 feature, saves the device
        /// and tells the manager. The device is saved and the message sent even when no 0x2205
        /// feature exists.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            // Only the first 0x2205 feature and its first "cur" parameter are updated; both loops
            // break after the first match.
            foreach (Feature feature in DeviceModel.Device.Features)
            {
                if (0x2205 == feature.FeatureId)
                {
                    foreach (Parameter param in feature.Parameters)
                    {
                        if (param.Name.Equals("cur"))
                        {
                            param.Value = PS_CurValue.ToString();
                            break;
                        }
                    }
                    break;
                }
            }

            // The device is saved first, and then the manager is told about feature 0x2205 with a
            // value argument of 0. The new speed is carried only in the saved device.
            DeviceFactory.SerializeDevice(DeviceModel.Device);
            PostToMgr.SendFeatureSettingsChange(DeviceId, 0x2205, 0);

            // Stopping here makes one burst of changes produce a single save.
            _pointerSpeedChangeTimer.Stop();
            _pointerSpeedChangeTimer.IsEnabled = false;
        }

        private string GetResString(string key)
        {
            // Reads strings from the host window's resources. The result is null when the key is
            // missing or does not hold a string.
            return CoreWindow.Actual.TryFindResource(key) as string;
        }
        #endregion Private Methods

        #region IDeviceUI Members

        public void SetDeviceModel(DeviceViewModel model)
        {
            _viewModel = model;
            DeviceName = model.DeviceName;

            _isModelLoadComplete = true;

            // Options are rebuilt before CheckLoadingCompleted, so they exist before the deferred
            // Loaded pass runs and before the host is told the load is complete.
            ResetFeatureOptions();

            CheckLoadingCompleted();
        }

        public void SetVideoInfo(VideoInfo vInfo)
        {
            _videoInfo = vInfo;
            LoadVideoCompleted();
        }

        public void AddedToView(bool fromDevSel)
        {
            // Bringing the view back cancels a pending outward transition, so FadeOut_Completed
            // then does not hide it.
            if (_isAnimatingOut)
            {
                _isAnimatingOut = false;
            }

            // On the first showing, the Loaded handler starts the fade instead, with
            // _wasFromDeviceSelect set below.
            if (!_firstRender)
            {
                FadeIn(fromDevSel);
            }

            AddDevButton.SetButtonState(_firstRender);

            _wasFromDeviceSelect = fromDevSel;

            // Each showing starts on the first tab.
            DeviceTabControl.SelectedIndex = 0;

            bool? isChecked = GlobalButtonSwapCheckbox.IsChecked;
            // Flags the next checkbox event as a sync rather than a user action. For example, a
            // checkbox at false with the system at true sets the flag, and the Checked event that
            // follows consumes it. When the two already match, no event fires and the flag stays
            // false.
            _isGlobalSwapUpdating = (isChecked != CoreWindow.Actual.IsGlobalButtonSwapEnabled);
            GlobalButtonSwapCheckbox.IsChecked = CoreWindow.Actual.IsGlobalButtonSwapEnabled;

            // Snaps the product image to its left position with no animation.
            Storyboard story = ProductImage.TryFindResource("InstantLeftStoryboard") as Storyboard;
            if (null != story)
            {
                story.Begin();
            }
        }

        public void RemovedFromView()
        {
            // An open key editor is saved and closed before the view leaves.
            if (null != _keyOpts)
            {
                DeviceTabShade_MouseDown(this, null);
            }
        }

        public void EnableAreas()
        {
            IsPartiallyDisabled = false;
        }

        public void DisableAreas()
        {
            IsPartiallyDisabled = true;
        }

        public void ShowModal(ModalTypes type, string message)
        {
            CoreWindow.ShowModal(type, message);
        }

        public void ReturnFromModal(ModalTypes type, ButtonTypes button)
        {
            // Acts only on a download prompt during a full update check. The primary button
            // installs the pending updates; any other button ends the update mode.
            if (type == ModalTypes.GenericDownload && _curUpdateType == UpdateTypes.All)
            {
                if (button == ButtonTypes.Primary)
                {
                    PostToMgr.SendInstallPendingUpdates();
                }
                else
                {
                    _curUpdateType = UpdateTypes.Unknown;
                }
            }
        }

        public void RestoreDefaults()
        {
            // Order matters: the default device replaces the current one, is saved, the manager is
            // told, and only then are the options rebuilt from the new device.
            DeviceModel.Device = DeviceModel.DefaultDevice;
            
            DeviceFactory.SerializeDevice(DeviceModel.Device);

            PostToMgr.SendRestoreDefaults(DeviceId);

            ResetFeatureOptions();

            MoreSettingsCtl.Reset();

            // Cached custom gesture data is dropped so that gesture editors opened afterwards
            // start without it.
            _customGestureDict.Clear();
        }

        public void ExternalKeyFeeder(int vkCode, bool shift, bool control, bool alt, bool win)
        {
            // Keys go to the key editor when one is open, otherwise to the gesture editor, and are
            // ignored when neither is open.
            if (null != _keyOpts)
            {
                _keyOpts.ExternalKeyFeeder(vkCode, shift, control, alt, win);
            }
            else if (null != _gestureControl)
            {
                _gestureControl.ExternalKeyFeeder(vkCode, shift, control, alt, win);
            }
        }

        public KeyEventArgs ExternalKeyDown(KeyEventArgs e)
        {
            // Escape first closes the more-settings panel. Otherwise it closes an open editor,
            // saving it, unless that editor's keystroke box has focus; in that case the key is
            // left unhandled.
            if (MoreSettingsCtl.IsMoreSettingsOpen && (Key.Escape == e.Key))
            {
                MoreSettingsCtl.Close();
                e.Handled = true;
            }
            else if (((null != _keyOpts) && !_keyOpts.IsKeystrokeBoxFocused && (Key.Escape == e.Key)) ||
                     ((null != _gestureControl) && !_gestureControl.IsKeystrokeBoxFocused && (Key.Escape == e.Key)))
            {
                DeviceTabShade_MouseDown(this, null);
                e.Handled = true;
            }

            // Returned to the caller whether or not it was handled, so the caller can see if the
            // view used the key.
            return e;
        }

        public void ManualUpdateStarted()
        {
            _curUpdateType = UpdateTypes.All;
        }

        public void YourDevicesButton_Click(object sender, RoutedEventArgs e)
        {
            // An open editor is saved and closed before the view leaves.
            if (null != _activeKey)
            {
                DeviceTabShade_MouseDown(this, null);
            }

            Storyboard story = PresentationGrid.TryFindResource("TransitionToDevicesStoryboard") as Storyboard;
            if (null != story)
            {
                story.Begin();
            }

            story = FirstTabContent.TryFindResource("KeysGoOutStoryboard") as Storyboard;
            if (null != story)
            {
                story.Begin();
            }

            // Lets FadeOut_Completed hide the view when the outward storyboard finishes.
            _isAnimatingOut = true;

            CoreWindow.ShowDeviceListView();
        }

        public void FadeAway()
        {
            if (null != _activeKey)
            {
                DeviceTabShade_MouseDown(this, null);
            }

            Storyboard story = PresentationGrid.TryFindResource("FadeOutStoryboard") as Storyboard;
            if (null != story)
            {
                story.Begin();
            }

            story = FirstTabContent.TryFindResource("KeysGoOutStoryboard") as Storyboard;
            if (null != story)
            {
                story.Begin();
            }

            // No view switch is asked for here; FadeOut_Completed hides the view only while this
            // flag is set.
            _isAnimatingOut = true;
        }

        public void AddDevice_Click(object sender, RoutedEventArgs e)
        {
            // Saves and closes an open editor before the add-device dialog covers the view.
            if (null != _activeKey)
            {
                DeviceTabShade_MouseDown(this, null);
            }

            CoreWindow.ShowAddDeviceModal();
        }

        public void OptionChanged()
        {
        }

        public void UpdateCustomGestureInfo(int gestureId, CustomGestureInfo info)
        {
            // Inserts a new entry or replaces an existing one, so the latest info for a gesture id
            // wins.
            if (_customGestureDict.ContainsKey(gestureId))
            {
                _customGestureDict[gestureId] = info;
            }
            else
            {
                _customGestureDict.Add(gestureId, info);
            }
        }

        public void ShortcutKeyUpdated()
        {
            // not here for this device
        }

        #endregion IDeviceUI Members

        #region UI Event Handlers

        private void ProgramControl_Click(object sender, RoutedEventArgs e)
        {
            if (null != _activeKey) // someone is already being edited
            {
                // A click on any key while an editor is open only saves and closes that editor. A
                // second click is needed to open the new one.
                DeviceTabShade_MouseDown(sender, null);
                return;
            }

            _keyOpts = new KeyHandlerOptionsControl(this, sender as FrameworkElement, this._reprogFeatureId);

            // When the editor reports an error, nothing else is set up.
            if (_keyOpts.IsError)
                return;

            // The hover pointer is removed so that it does not sit on top of the editor.
            ClearKeyPointer();
            DisableAreas();

            // The editor sits at z-index 150, below the hover pointer's 200.
            Panel.SetZIndex(_keyOpts, 150);
            _activeKey = sender as ToggleButton;
            _activeKey.IsChecked = true;
            _activeKey.IsEnabled = true;
            FirstTabContent.Children.Add(_keyOpts);

            // The shade catches clicks outside the editor. Its MouseDown saves and closes the
            // editor.
            DeviceTabShade.IsEnabled = true;
            DeviceTabShade.Visibility = Visibility.Visible;

            // The host window's areas are disabled as well. TaskSelectKilled enables both again.
            CoreWindow.DisableAreas();
        }

        private void GestureButton_Click(object sender, RoutedEventArgs e)
        {
            if (null != _activeKey) // someone is already being edited
            {
                DeviceTabShade_MouseDown(sender, null);
                return;
            }

            FrameworkElement element = sender as FrameworkElement;
            string tag = (null == element) ? null : element.Tag as string;
            // The hex tag is offset by 10000. For example, tag "C3" gives 195 + 10000 = 10195, and
            // a missing tag gives -1.
            int gestureId = (null == tag) ? -1 : Extensions.TryParseHexStringToInt32(tag) + 10000;

            // Saved custom gesture info, when present, is passed to the new editor.
            if (_customGestureDict.ContainsKey(gestureId))
            {
                _gestureControl = new GestureHandlerControl(this, sender as FrameworkElement, this._reprogFeatureId, 0x1B04, _customGestureDict[gestureId]);
            }
            else
            {
                _gestureControl = new GestureHandlerControl(this, sender as FrameworkElement, this._reprogFeatureId, 0x1B04);
            }

            // On error the button is unchecked and the editor dropped, so the attempt leaves no
            // state behind.
            if (_gestureControl.IsError)
            {
                (sender as ToggleButton).IsChecked = false;
                _gestureControl = null;
                return;
            }

            ClearKeyPointer();
            DisableAreas();

            Panel.SetZIndex(_gestureControl, 150);
            _activeKey = sender as ToggleButton;
            _activeKey.IsChecked = true;
            _activeKey.IsEnabled = true;
            FirstTabContent.Children.Add(_gestureControl);

            DeviceTabShade.IsEnabled = true;
            DeviceTabShade.Visibility = Visibility.Visible;

            CoreWindow.DisableAreas();
        }

        private void DeviceTabShade_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (null != _keyOpts)
            {
                // Each open editor is saved before it is killed. The fields themselves are cleared
                // in TaskSelectKilled.
                _keyOpts.Save();
                _keyOpts.Kill();
            }

            if (null != _gestureControl)
            {
                _gestureControl.Save();
                _gestureControl.Kill();
            }

            // Internal callers pass null. Only a real mouse event is marked handled.
            if (null != e)
            {
                e.Handled = true;
            }
        }

        public void TaskSelectKilled()
        {
            // Undoes what the click handlers set up: hides the shade, enables both areas, unchecks
            // the key and removes any editor from the panel.
            DeviceTabShade.Visibility = Visibility.Hidden;
            CoreWindow.EnableAreas();
            EnableAreas();

            if (null != _activeKey)
            {
                // Focus is taken off the button before it is unchecked.
                _activeKey.ForceBlur();
                _activeKey.IsChecked = false;
            }
            _activeKey = null;

            if (null != _keyOpts)
            {
                FirstTabContent.Children.Remove(_keyOpts);
                _keyOpts = null;
            }

            if (null != _gestureControl)
            {
                FirstTabContent.Children.Remove(_gestureControl);
                _gestureControl = null;
            }
        }

        private void DeviceTab_Changed(object sender, SelectionChangedEventArgs e)
        {
            // Filters out SelectionChanged events that bubble up from lists or combo boxes inside
            // the tabs.
            if (e.Source is System.Windows.Controls.TabControl)
            {
                // Changing tab saves and closes any open editor.
                if (null != _keyOpts || null != _gestureControl)
                {
                    DeviceTabShade_MouseDown(sender, null);
                }

                // The product image slides left when the first tab is selected, and right for any
                // other tab.
                Storyboard story = ProductImage.TryFindResource((1 == e.AddedItems.Count && e.AddedItems[0] == FirstTabItem) ? "SlideLeftStoryboard" : "SlideRightStoryboard") as Storyboard;
                if (null != story)
                {
                    story.Begin();
                }

                if ((1 == e.AddedItems.Count) && (null != (e.AddedItems[0] as TabItem)))
                {
                    // Each TabItem's Tag names an element in PresentationGrid. That element fades
                    // in when its tab is selected and fades out when its tab is left.
                    string controlName = (e.AddedItems[0] as TabItem).Tag.ToString();
                    FrameworkElement childControl = PresentationGrid.FindName(controlName) as FrameworkElement;

                    if (null != childControl)
                    {
                        story = childControl.TryFindResource("FadeInStoryboard") as Storyboard;
                        if (null != story)
                        {
                            story.Begin();
                        }
                    }
                }

                if ((1 == e.RemovedItems.Count) && (null != (e.RemovedItems[0] as TabItem)))
                {
                    string controlName = (e.RemovedItems[0] as TabItem).Tag.ToString();
                    FrameworkElement childControl = PresentationGrid.FindName(controlName) as FrameworkElement;

                    if (null != childControl)
                    {
                        story = childControl.TryFindResource("FadeOutStoryboard") as Storyboard;
                        if (null != story)
                        {
                            story.Begin();
                        }
                    }
                }
            }
        }

        private void ZoomButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // A new pointer is made on every enter, at z-index 200 so it sits above an editor at
            // 150.
            _keyPointer = new KeyFunctionPointerControl(this, sender as FrameworkElement, this._reprogFeatureId);
            Panel.SetZIndex(_keyPointer, 200);
            FirstTabContent.Children.Add(_keyPointer);
        }

        private void ZoomButton_MouseLeave(object sender, MouseEventArgs e)
        {
            ClearKeyPointer();
        }

        private void ClearKeyPointer()
        {
            // Removes the pointer from the panel and calls CleanUp, so later calls find nothing to
            // do.
            if (null != _keyPointer)
            {
                FirstTabContent.Children.Remove(_keyPointer);
                _keyPointer.CleanUp();
                _keyPointer = null;
            }
        }

        private void MoreButton_Click(object sender, RoutedEventArgs e)
        {
            MoreSettingsCtl.Open();
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            // Only shows the warning. The restore itself runs through RestoreDefaults.
            ShowModal(ModalTypes.EnumedChoice, TryFindResource("Modal:RestoreDefaultsWarning") as string);
        }

        private void SwapLeftRight_Changed(object sender, RoutedEventArgs e)
        {
            if (_isGlobalSwapUpdating) // hack so that the checkbox ignores the highlight when system flips
            {
                _isGlobalSwapUpdating = false;
                return;
            }
            // Any change not caused by syncing toggles the system-wide swap through the host
            // window.
            CoreWindow.Actual.ToggleGlobalButtonSwapState();
        }

        private void SwapLeftRight_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the system state directly, apart from the checkbox change handler.
            CoreWindow.Actual.ToggleGlobalButtonSwapState();
        }


        /// <summary>
        /// The CheckBox Tag names the 0x2130 parameter to set. IsChecked.Value throws if the box is
        /// three-state and indeterminate.
        /// </summary>
        private void ScrollOption_Changed(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (null != cb)
            {
                string name = cb.Tag.ToString();
                // For example, a checked box gives "1" and an unchecked box gives "0".
                string value = cb.IsChecked.Value ? "1" : "0";

                foreach (Feature feature in DeviceModel.Device.Features)
                {
                    if (0x2130 == feature.FeatureId)
                    {
                        foreach (Parameter param in feature.Parameters)
                        {
                            // Names are matched case-sensitively. Each matching parameter is saved
                            // and sent on its own, so two matches give two saves and two messages.
                            if (param.Name.Equals(name))
                            {
                                param.Value = value;
                                DeviceFactory.SerializeDevice(DeviceModel.Device);
                                PostToMgr.SendFeatureSettingsChange(DeviceId, (ushort)feature.FeatureId, (ushort)(cb.IsChecked.Value ? 1 : 0));
                            }
                        }
                    }
                }
            }
        }

        private void VideoDownload_Click(object sender, RoutedEventArgs e)
        {
            // Sets video update mode, which SoftwareUpdates clears again once this device's update
            // result arrives.
            _curUpdateType = UpdateTypes.Video;
            LoadVideo();
        }

        private void VideoPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            UpdateVideoPlayback();
        }

        private void PointClickOptionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes that do not come from a ListBox or ComboBox.
            if (!(e.Source is System.Windows.Controls.ListBox) && !(e.Source is System.Windows.Controls.ComboBox)) 
                return;

            // The first qualifying change only sets the flag. Only later changes reach
            // UpdateVideoPlayback.
            if (!_hasPointClickOptionsChanged)
            {
                _hasPointClickOptionsChanged = true;
                return;
            }

            UpdateVideoPlayback();
        }

        private void PointClickOptionsList_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateVideoPlayback();
        }

        #endregion UI Event Handlers

        #region Non-trivial Property Handlers

        public void StopVideo()
        {
        }

        public void UpdateVideoPlayback()
        {
        }

        #endregion Non-Trivial Properties

        #region Vertical Integration Event Handlers

        public void ConnectivityChanged(ConnectivityStatusChangedEventArgs e)
        {
            // Events of every device reach the shown page; only this device's change is shown.
            if (e.DeviceId == DeviceId)
            {
                ConnectStatus.Background = CoreWindow.Actual.GetConnectivityIconBrush(e.DeviceId);
                ConnectStatusTooltip.Content = CoreWindow.Actual.GetConnectivityIconTooltip(e.DeviceId);
            }
        }

        public void BatteryChanged(BatteryStatusChangedEventArgs e)
        {
            // Like connectivity, battery events for other devices are ignored. Visibility, icon
            // and tooltip all come from the host window.
            if (e.DeviceId == DeviceId)
            {
                BatteryStatus.Visibility = CoreWindow.Actual.GetBatteryIconVisibility(e.DeviceId);
                BatteryStatus.Background = CoreWindow.Actual.GetBatteryIconBrush(e.DeviceId);
                BatteryStatusTooltip.Content = CoreWindow.Actual.GetBatteryIconTooltip(e.DeviceId);
            }
        }

        public void FirmwareChanged(FirmwareVersionChangedEventArgs e)
        {
            // The label resource and the version are joined with one space; a missing label leaves
            // the text starting with that space.
            MoreSettingsCtl.FirmwareVersion = this.TryFindResource("More:FirmwareVersion") + " " + e.Version;
        }

        public void DeviceArrived(DeviceArrivedEventArgs e)
        {
            if (MoreSettingsCtl.IsMoreSettingsOpen) // query for fw, in case it just resolved itself (for always connected devs)
            {
                PostToMgr.SendDeviceFirmwareVersionQuery(DeviceId);
            }

            // The add-device button state is refreshed for any device's arrival, not only this
            // one.
            AddDevButton.CheckDeviceButtonState();

            // Only this device's arrival refreshes the connectivity icon and tooltip.
            if (e.DeviceId == DeviceId)
            {
                ConnectStatus.Background = CoreWindow.Actual.GetConnectivityIconBrush(DeviceId);
                ConnectStatusTooltip.Content = CoreWindow.Actual.GetConnectivityIconTooltip(DeviceId);
            }
        }

        public void DeviceDeparted(DeviceDepartedEventArgs e)
        {
            // The add-device button is refreshed on departures and on enumeration start and end.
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
            // for handling video software update
            if (e.SwId == FenleRix.IPC.Message.SoftwareUpdateId.Update_Device && DeviceId == e.SwIdParameter)
            {
                // A device update result for this device only ends video update mode.
                if (_curUpdateType == UpdateTypes.Video)
                {
                    _curUpdateType = UpdateTypes.Unknown;
                }
            }
            else if (_curUpdateType == UpdateTypes.All)
            {
                // During a full update check, a required download prompts the user, except for app
                // icon and device definition updates.
                if (FenleRix.IPC.Message.SoftwareUpdateId.Update_AppIcons != e.SwId &&
                    FenleRix.IPC.Message.SoftwareUpdateId.Update_DeviceDefs != e.SwId &&
                    FenleRix.IPC.Message.SoftwareUpdateResult.One_Download_Required == e.Result)
                    ShowModal(ModalTypes.GenericDownload, TryFindResource("Modal:InteractiveUpdates") as string);
                // A result of "no updates" for the update component with parameter 0 asks the user
                // to relaunch.
                if (FenleRix.IPC.Message.SoftwareUpdateId.Update_AppIcons != e.SwId &&
                    FenleRix.IPC.Message.SoftwareUpdateId.Update_Conductor == e.SwId &&
                    0 == e.SwIdParameter &&
                    FenleRix.IPC.Message.SoftwareUpdateResult.No_Updates == e.Result)
                    ShowModal(ModalTypes.Message, TryFindResource("Modal:RelaunchUI") as string);

                // The status uses the medium font brush while downloading or installing, and the
                // teal highlight otherwise.
                string brushResource = (e.Result == FenleRix.IPC.Message.SoftwareUpdateResult.Downloading ||
                                        e.Result == FenleRix.IPC.Message.SoftwareUpdateResult.Installing) ?
                                            "TaihoMediumFontBrush" : "TealHighlightBrush";
                MoreSettingsCtl.SetSoftwareUpdateBrush(TryFindResource(brushResource) as SolidColorBrush);

                // The status text is looked up from the result's name, for example
                // "UpdateStatus:Downloading". It is left as it is while the download prompt is
                // shown.
                if (ModalTypes.GenericDownload != CoreWindow.Actual.CurrentModalType)
                    MoreSettingsCtl.SetSoftwareUpdateText(TryFindResource("UpdateStatus:" + e.Result.ToString()) as string);

                // Success overrides the status set above with the install-success text in teal,
                // and a required download clears the text.
                if (FenleRix.IPC.Message.SoftwareUpdateResult.Update_Success == e.Result)
                {
                    MoreSettingsCtl.SetSoftwareUpdateBrush(TryFindResource("TealHighlightBrush") as SolidColorBrush);
                    MoreSettingsCtl.SetSoftwareUpdateText(TryFindResource("UpdateStatus:InstallSuccess") as string);
                }
                else if (FenleRix.IPC.Message.SoftwareUpdateResult.One_Download_Required == e.Result)
                {
                    MoreSettingsCtl.SetSoftwareUpdateText(string.Empty);
                }
            }
        }

        public void ButtonSwapState(ButtonSwapStateEventArgs e)
        {
            bool? isChecked = GlobalButtonSwapCheckbox.IsChecked;
            // Same guard as in AddedToView: the flag is set only when assigning the checkbox will
            // really raise a change event.
            _isGlobalSwapUpdating = (isChecked != (e.State == FenleRix.IPC.Message.GlobalButtonSwapState.GBSS_Swapped));
            GlobalButtonSwapCheckbox.IsChecked = (e.State == FenleRix.IPC.Message.GlobalButtonSwapState.GBSS_Swapped);

        }

        public void DpiShiftUpdated(DpiShiftUpdatedEventArgs e)
        {
            // update the UI
            if (null != _keyOpts)
            {
                // Open editors refresh their selected DPI channel before the slider is updated.
                _keyOpts.UpdateSelectedDpiChannel();
            }
            if (null != _gestureControl)
            {
                _gestureControl.UpdateSelectedDpiChannel();
            }

            UpdatePointerSpeed(e.DeviceId);
        }

        /// <summary>
        /// Updates only the first 0x2201 slider. It returns without change if the device has no
        /// DPI-shift entry or that entry belongs to another feature.
        /// </summary>
        public void UpdatePointerSpeed(uint devId)
        {
            // The loop ends at the first 0x2201 slider, whether or not it was updated.
            foreach (IGestureOption option in PointClickOptions)
            {
                ParamOptionSlider slider = option as ParamOptionSlider;
                if (slider != null && 0x2201 == slider.FeatureId)
                {
                    if (!CoreWindow.Actual.DpiShiftDict.ContainsKey(devId)) // device unplugged
                        break;

                    FenleRix.Models.DpiShiftTracking dst = CoreWindow.Actual.DpiShiftDict[devId];
                    if (dst.FeatureId != 0x2201)
                        break;

                    slider.UpdateValue(dst.Value, false);
                    break;
                }
            }
        }

        #endregion Vertical Integration Event Handlers

        #region Popup Placements
        public System.Windows.Controls.Primitives.CustomPopupPlacement[] PopupPlacement_RightEdgeAlignTop(Size popupSize, Size targetSize, Point offset)
        {
            // Aligns the right edges and places the popup 6 units above the target. For example, a
            // 100x30 target and a 200x50 popup give (-100, -56).
            CustomPopupPlacement pp1 = new CustomPopupPlacement(new Point(targetSize.Width - popupSize.Width, -6 - popupSize.Height), PopupPrimaryAxis.Vertical);

            return new CustomPopupPlacement[] { pp1 };
        }

        public System.Windows.Controls.Primitives.CustomPopupPlacement[] PopupPlacement_RightEdgeAlignBottom(Size popupSize, Size targetSize, Point offset)
        {
            // Aligns the right edges and places the popup 6 units below the target. With the same
            // sizes this gives (-100, 36).
            CustomPopupPlacement pp1 = new CustomPopupPlacement(new Point(targetSize.Width - popupSize.Width, targetSize.Height + 6), PopupPrimaryAxis.Vertical);

            return new CustomPopupPlacement[] { pp1 };
        }

        public System.Windows.Controls.Primitives.CustomPopupPlacement[] PopupPlacement_LeftEdgeAlignBottom(Size popupSize, Size targetSize, Point offset)
        {
            // Sets the popup 2 units left of the target's left edge and 2 units below it. A
            // 30-high target gives (-2, 32), whatever the popup size.
            CustomPopupPlacement pp1 = new CustomPopupPlacement(new Point(-2, targetSize.Height + 2), PopupPrimaryAxis.Vertical);

            return new CustomPopupPlacement[] { pp1 };
        }
        #endregion Popup Placements

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Checks for listeners before raising, because the event is null when nothing has
            // subscribed.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
