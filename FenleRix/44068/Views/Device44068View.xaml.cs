/*
 * Presents a mouse device with ID 0x44068 as a WPF view built on DeviceVideoBase. The
 * parameterized constructor loads the XAML and hands its named controls (grid, product image,
 * tabs, option lists and video player parts) to the base class's Base* references. It then merges
 * the base class's resource dictionaries into the view's own resources.
 */
using System.Windows;
using FenleRix.Controls;
using FenleRix.IPC.Types;
using FenleRix.Util;
using LanbeTro;
using WPFMediaKit.DirectShow.Controls;
using System.Windows.Controls;

namespace FenleRix.Views
{
  public partial class Device44068View : DeviceVideoBase
  {
    public const uint DEVICE_ID = 0x44068;

    /// <summary>
    /// Only loads the XAML and assigns none of the Base* references.
    /// </summary>
    public Device44068View()
    {
      InitializeComponent();
    }

    public Device44068View(ICoreUI parent, uint devId, uint extId)
      : base(
        parent,
        DEVICE_ID,
        DeviceType.Mouse
        )
      {
        GarlanixTracer.TraceInformation(string.Format("{0:x} ctor - Initialize", DEVICE_ID));
        // Makes the view itself the binding source for its XAML bindings.
        DataContext = this;

        InitializeComponent();
        // These assignments must come after InitializeComponent, because the named controls are
        // null until the XAML has loaded.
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

        BaseVideoPlayerPanel = VideoPlayerPanel;
        BaseVideoPlayerActual = VideoPlayerActual;
        BaseVideoPlayerPlaceholder = VideoPlayerPlaceholder;
        // Adds every dictionary from BaseDictionaries, so resource lookups in this view can
        // resolve keys defined there.
        foreach ( ResourceDictionary dict in BaseDictionaries )
          Resources.MergedDictionaries.Add(dict);
      }
  }
}
