/*
 * Creates a WPF device view that loads its markup, hands its named controls to the DeviceBase
 * class, and merges the base class's resource dictionaries into its own resources.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using FenleRix.Controls;
using FenleRix.IPC.Types;
using FenleRix.Util;

namespace FenleRix.Views
{
    public partial class Deviceb330View : DeviceBase
    {
        public Deviceb330View(ICoreUI parent, uint devId, uint extId) : base(parent, 0xB330, DeviceType.Unknown, 0)
        {
            base.DataContext = this;
            InitializeComponent();
            // These assignments must follow InitializeComponent, because the named controls are
            // null until the markup is loaded.
            base.BasePresentationGrid = PresentationGrid;
            base.BaseProductImage = ProductImage;
            base.BaseDeviceTabShade = DeviceTabShade;
            base.BaseDeviceTabControl = DeviceTabControl;
            base.BaseFirstTabItem = FirstTabItem;
            base.BaseFirstTabContent = FirstTabContent;
            // Each base dictionary is appended in order, so a later dictionary's keys take
            // precedence.
            foreach (ResourceDictionary dict in this.BaseDictionaries)
            {
                base.Resources.MergedDictionaries.Add(dict);
            }
        }
    }
}
