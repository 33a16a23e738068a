/*
 * Builds the WPF view for mouse device 0x4032 on top of DeviceVideoBase. The full constructor
 * passes the parent, product id and device type to the base, binds the view to itself, loads the
 * XAML, hands the named controls to the base class's Base properties, and then merges the base's
 * resource dictionaries into this view.
 */
using FenleRix.IPC.Types;
using FenleRix.Controls;
using FenleRix.Util;

namespace FenleRix.Views
{
    /// <summary>
    /// Interaction logic for Device4032View.xaml
    /// </summary>
    public partial class Device4032View : DeviceVideoBase
    {
        /// <summary>
        /// Only loads the XAML; none of the Base properties are assigned here.
        /// </summary>
        public Device4032View()
        {
            InitializeComponent();
        }

        public Device4032View(ICoreUI parent, uint devId, uint extId)
            : base(parent, 0x4032, DeviceType.Mouse)
        {
            this.DataContext = this;

            InitializeComponent();

            // These assignments must come after InitializeComponent, because the named elements
            // are null until the XAML is loaded.
            this.BasePresentationGrid = this.PresentationGrid;
            this.BaseProductImage = this.ProductImage;
            this.BaseDeviceTabShade = this.DeviceTabShade;
            this.BaseDeviceTabControl = this.DeviceTabControl;
            this.BaseFirstTabItem = this.FirstTabItem;
            this.BaseSecondTabItem = this.SecondTabItem;
            this.BaseThirdTabItem = this.ThirdTabItem;
            this.BaseFirstTabContent = this.FirstTabContent;
            this.BaseSecondTabContent = this.SecondTabContent;
            this.BaseThirdTabContent = this.ThirdTabContent;
            this.BasePointClickOptionsList = this.PointClickOptionsList;
            this.BaseGestureOptionsList = this.GestureOptionsList;
            this.BaseVideoPlayerPanel = this.VideoPlayerPanel;
            this.BaseVideoPlayerActual = this.VideoPlayerActual;
            this.BaseVideoPlayerPlaceholder = this.VideoPlayerPlaceholder;

            // Adds each of the base's dictionaries to this view's own merged resources.
            foreach(var resDict in this.BaseDictionaries)
            {
                this.Resources.MergedDictionaries.Add(resDict);
            }
        }
    }
}
