/*
 * Hosts one mouse device's settings view and hands its XAML controls to the shared DeviceMouseBase
 * through the Base* properties, so the base class can drive them. The parameterized constructor
 * must call InitializeComponent before making those assignments, because the named controls exist
 * only after it runs. Selecting the Flow tab asks the manager for Flow host info and clears the
 * app profile. The other overrides only trace and defer to the base.
 */
using System.Media;
using System.Windows;
using System.Windows.Controls;

using FenleRix.IPC.Types;
using FenleRix.Models;
using FenleRix.Util;
using LanbeTro;

namespace FenleRix.Views
{
	/// <summary>
	/// Interaction logic for Device2b02fView.xaml
	/// </summary>
	public partial class Device2b02fView : FenleRix.Controls.DeviceMouseBase
	{
		public const uint DEVICE_ID = 0x2b02f;

		public Device2b02fView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The base receives the DEVICE_ID constant, not the devId argument.
		/// </summary>
		public Device2b02fView(ICoreUI parent, uint devId, uint extId) :
			base(parent, DEVICE_ID, DeviceType.Mouse, extId)
		{
			GarlanixTracer.TraceInformation(string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId));
			InitializeComponent();

			// Set the Data Context to 'this' so we can access the viewModel
			DataContext = this;

			_customGestureFeatureId = 0x1b04;
			BasePresentationGrid = PresentationGrid;
			BaseProductImage = ProductImage;
			BaseDeviceTabShade = DeviceTabShade;
			BaseDeviceTabControl = DeviceTabControl;
			BaseFirstTabItem = FirstTabItem;
			BaseSecondTabItem = SecondTabItem;
			BaseFirstTabContent = FirstTabContent;
			BaseSecondTabContent = SecondTabContent;
			BaseGlobalButtonSwapCheckbox = GlobalButtonSwapCheckbox;
			BaseIsTabContentSeparated = true;

			BasePointClickOptionsList = PointClickOptionsList;
			// The same checkbox also backs BaseGlobalButtonSwapCheckbox above.
			BaseButtonSwapCheckbox = GlobalButtonSwapCheckbox;

			BaseAppProfStripPanel = AppProfileControl;
			// Merging the base dictionaries lets resource lookups from this view find the entries
			// the base class supplies.
			foreach (ResourceDictionary rd in BaseDictionaries)
			{
				Resources.MergedDictionaries.Add(rd);
			}
		}

		public override void AddedToView(bool fromDevSel)
		{
			base.AddedToView(fromDevSel);
		}

		protected override void DeviceTab_Changed(object sender, SelectionChangedEventArgs e)
		{
			base.DeviceTab_Changed(sender, e);

			// This acts only when exactly one tab is newly selected and its header equals the
			// localized Flow title.
			if (e.AddedItems.Count == 1 && ((TabItem)e.AddedItems[0]).Header.Equals(CoreWindow.Actual.TryFindResource("DeviceSettings:Flow")))
			{
				PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
				this.SetAppProfile(null);
			}
		}

		public override void ShowScreenArrangementControl()
		{
			GarlanixTracer.TraceInformation("Device2b02fView.ShowScreenArrangementControl()");
			base.ShowScreenArrangementControl();
		}
		public override void HideScreenArrangementControl()
		{
			GarlanixTracer.TraceInformation("Device2b02fView.HideScreenArrangementControl()");
			base.HideScreenArrangementControl();
		}

		public override void FadeInScreenArrangementControl()
		{
			GarlanixTracer.TraceInformation("Device2b02fView.FadeInScreenArrangementControl()");
			base.FadeInScreenArrangementControl();
		}
	}
}
