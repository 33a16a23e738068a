using System.Windows;
using FenleRix.Controls;
using FenleRix.IPC.Types;
using FenleRix.Util;

namespace FenleRix.Views
{
  /// <summary>
  /// Interaction logic for Deviceb330View.xaml
  /// </summary>
  public partial class Deviceb330View : DeviceBase
  {
    /// <summary>
    /// Parameterless constructor for B330 view.
    /// </summary>
    public Deviceb330View()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Main constructor for B330 view.
    /// </summary>
    /// <param name="parent">Top level core ui UI instance</param>
    /// <param name="devId">Device id</param>
    public Deviceb330View(ICoreUI parent, uint devId): base(parent, 0xB330, DeviceType.Mouse)
    {
      // Set before InitializeComponent so bindings created while the XAML loads already see this
      // view as their source.
      DataContext = this;

      InitializeComponent();

      // Hands the XAML-named elements to DeviceBase, which works on them through these properties.
      BasePresentationGrid = PresentationGrid;
      BaseProductImage = ProductImage;
      BaseDeviceTabShade = DeviceTabShade;
      BaseDeviceTabControl = DeviceTabControl;
      BaseFirstTabItem = FirstTabItem;
      BaseFirstTabContent = FirstTabContent;

      // Merges each dictionary from BaseDictionaries into this view's resources, so the shared
      // styles resolve here alongside anything declared in the XAML.
      foreach (ResourceDictionary dict in BaseDictionaries)
        Resources.MergedDictionaries.Add(dict);
    }
  }
}
