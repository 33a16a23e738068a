/*
 * Connects a XAML-defined view for device 0x4032, a mouse, to its video-capable base class. The
 * constructor loads the markup and hands each named element to a matching base property, so shared
 * base code can drive the tabs, option lists and video player. It then merges the base's resource
 * dictionaries into this view.
 */
namespace FenleRix.Views
{
    using System.Windows;

    using FenleRix.Controls;
    using FenleRix.IPC.Types;
    using FenleRix.Util;

    /// <summary>
    /// Interaction logic for Device4032View.xaml
    /// </summary>
    public partial class Device4032View : DeviceVideoBase
    {
        /// <summary>
        /// Only loads the markup. No base property is assigned and no dictionary is merged.
        /// </summary>
        public Device4032View()
        {
            InitializeComponent();
        }

        public Device4032View(ICoreUI parent, uint devId) : base(parent, 0x4032, DeviceType.Mouse)
        {
            // Setting DataContext for bindings
            DataContext = this;

            // Initialize XAML Components
            this.InitializeComponent();

            #region BaseInitializeComponent

            // All objects used in codebehind need to be mapped here
            BasePresentationGrid = PresentationGrid;
            BaseProductImage = ProductImage;
            BaseDeviceTabShade = DeviceTabShade;
            BaseDeviceTabControl = DeviceTabControl;
            BaseFirstTabItem = FirstTabItem;
            BaseSecondTabItem = SecondTabItem;
            BaseThirdTabItem = ThirdTabItem;
            BaseFirstTabContent = FirstTabContent;
            BaseSecondTabContent = SecondTabContent;
            BaseThirdTabContent = ThirdTabContent;
            BasePointClickOptionsList = PointClickOptionsList;
            BaseGestureOptionsList = GestureOptionsList;

            // Video specific initialization
            BaseVideoPlayerPanel = VideoPlayerPanel;
            // The video elements are mapped like the others, so base code can reach the panel, the
            // player and its placeholder.
            BaseVideoPlayerActual = VideoPlayerActual;
            BaseVideoPlayerPlaceholder = VideoPlayerPlaceholder;

            // Processing Controls Dictionaries 
            foreach (ResourceDictionary resourceDictionaries in BaseDictionaries)
            {
                // This runs after InitializeComponent, so each dictionary is appended to any the
                // XAML already set up rather than being replaced by it.
                Resources.MergedDictionaries.Add(resourceDictionaries);
            }

            #endregion BaseInitializeComponent
        }
    }
}
