/*
 * Shows one mouse model by handing the elements named in its markup to the shared mouse base
 * class, which then runs the tabs, images, options and profile strip. The constructor must build
 * the markup first, then assign those elements, then merge the base resource dictionaries. When
 * shown, the view requests host switch info and then runs the base handling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using FenleRix.Controls;
using FenleRix.IPC;
using FenleRix.Util;
using LanbeTro;

namespace FenleRix.Views
{
    public partial class Device6b018View : DeviceMouseBase
    {
        public const uint DEVICE_ID = 0x6b018;

        public Device6b018View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The devId argument is ignored; the base always receives DEVICE_ID.
        /// </summary>
        public Device6b018View(ICoreUI parent, uint devId, uint extId) : base(parent, DEVICE_ID, IPC.Types.DeviceType.Mouse, extId)
        {
            LogiTracer.TraceInformation(String.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId));
            InitializeComponent();
            this.DataContext = this; // For binding to work

            _customGestureFeatureId = 0x1B04;

            // These assignments must follow InitializeComponent, which fills the named fields;
            // before it they are null.
            this.BasePresentationGrid = this.PresentationGrid;
            this.BaseProductImage = this.ProductImage;
            this.BaseDeviceTabShade = this.DeviceTabShade;
            this.BaseDeviceTabControl = this.DeviceTabControl;
            this.BaseFirstTabItem = this.FirstTabItem;
            this.BaseSecondTabItem = this.SecondTabItem;

            this.BaseFirstTabContent = this.FirstTabContent;
            this.BaseSecondTabContent = this.SecondTabContent;
            this.BaseGlobalButtonSwapCheckbox = this.GlobalButtonSwapCheckbox;

            this.BaseIsTabContentSeparated = true;

            this.BasePointClickOptionsList = PointClickOptionsList;
            // The same checkbox is also assigned to BaseGlobalButtonSwapCheckbox above.
            this.BaseButtonSwapCheckbox = GlobalButtonSwapCheckbox;
            this.BaseAppProfStripPanel = this.AppProfileControl;

            foreach (ResourceDictionary dict in base.BaseDictionaries)
            {
                base.Resources.MergedDictionaries.Add(dict);
            }
        }

        public override void AddedToView(bool fromDevSel)
        {
            // The request is sent before the base's own handling runs.
            PostToMgr.SendGetHostSwitchInfo(DEVICE_ID);

            base.AddedToView(fromDevSel);
        }
    }
}
