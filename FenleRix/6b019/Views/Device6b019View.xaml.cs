/*
 * A WPF view for one mouse model that hands its XAML-named elements to the DeviceMouseBase class,
 * which works with them through its Base* slots. When the view is added, it posts requests for
 * Fn-key pairing, Flow host and host-switch info to the manager. Selecting the Flow tab refreshes
 * the Flow host list and clears the app profile. The screen-arrangement overrides run the base
 * behaviour and then play a storyboard if one is found. The Fn gesture handlers open the Duolink
 * onboarding and stay subscribed to its command event until the onboarding finishes or closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using LanbeTro;
using FenleRix.Controls;
using FenleRix.Models;
using FenleRix.Util;

namespace FenleRix.Views
{
    public partial class Device6b019View : DeviceMouseBase
    {
        public const uint DEVICE_ID = 0x6b019;

        /// <summary>
        /// Runs only InitializeComponent, so none of the Base* slots or the merged dictionaries are
        /// set up on this path.
        /// </summary>
        public Device6b019View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base receives DEVICE_ID instead of devId, so every instance reports this fixed id.
        /// </summary>
        public Device6b019View(ICoreUI parent, uint devId, uint extId)
            : base(parent, DEVICE_ID, IPC.Types.DeviceType.Mouse, extId)
        {
            GarlanixTracer.TraceInformation(string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId));
            InitializeComponent();
            // Makes XAML bindings resolve against this view's own properties.
            DataContext = this;

            _customGestureFeatureId = 0x1B04;

            // These assignments must come after InitializeComponent, because the named elements
            // are null until it has built them.
            BasePresentationGrid = PresentationGrid;
            BaseProductImage = ProductImage;

            BaseDeviceTabShade = DeviceTabShade;
            BaseDeviceTabControl = DeviceTabControl;
            BaseFirstTabItem = FirstTabItem;
            BaseSecondTabItem = SecondTabItem;
            BaseFirstTabContent = FirstTabContent;
            BaseSecondTabContent = SecondTabContent;
            BaseThirdTabItem = ThirdTabItem;  // Flow
            BaseThirdTabContent = ThirdTabContent; // Flow
            BaseGlobalButtonSwapCheckbox = GlobalButtonSwapCheckbox;

            BaseIsTabContentSeparated = true;
            BasePointClickOptionsList = PointClickOptionsList;
            BaseButtonSwapCheckbox = GlobalButtonSwapCheckbox;

            BaseAppProfStripPanel = AppProfileControl;

            _fnGestureButton = FnGestureToggleButton;

            // Add dictionaries
            foreach (ResourceDictionary dictionary in BaseDictionaries)
            {
                // Merging the base dictionaries into this view's Resources lets lookups from its
                // elements find the shared styles and strings.
                Resources.MergedDictionaries.Add(dictionary);
            }
        }

        public override void AddedToView(bool fromDevSel)
        {
            // The requests are posted before base.AddedToView runs, so they go out ahead of
            // whatever the base does when the view is added.
            PostToMgr.SendGetFnKeyCompatiblePair(0);
            PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
            PostToMgr.SendGetHostSwitchInfo(DEVICE_ID);

            base.AddedToView(fromDevSel);
        }

        /// <summary>
        ///   Checks whether the Flow tab has been added and only then triggers IPC
        /// </summary>
        protected override void DeviceTab_Changed(object sender, SelectionChangedEventArgs e)
        {
            base.DeviceTab_Changed(sender, e);

            // Matches only when exactly one item was added and its header equals the Flow header
            // resource. The cast assumes every added item is a TabItem.
            if (e.AddedItems.Count == 1 && ((TabItem)e.AddedItems[0]).Header.Equals(CoreWindow.Actual.TryFindResource("DeviceSettings:Flow")))
            {
                // Refresh list of compatible hosts
                PostToMgr.SendGetFlowHostInfo(DEVICE_ID);

                // Don't show app profile UI in flow screen arrangement
                SetAppProfile(null);
            }
        }

        #region Flow Settings

        /// <summary>
        /// Show the Flow Screen Arrangement UI
        /// </summary>
        public override void ShowScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation("Device6b019View.ShowScreenArrangementControl()");
            base.ShowScreenArrangementControl();

            // The lookup starts at FlowControlContainerFade. If no Storyboard is found under this
            // key, the base behaviour has already run and no animation plays.
            Storyboard board = FlowControlContainerFade.TryFindResource("ShowScreenArrangement") as Storyboard;
            if (board != null)
            {
                board.Begin();
            }
        }

        /// <summary>
        /// Hide the Flow Screen Arrangement UI
        /// </summary>
        public override void HideScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation("Device6b019View.HideScreenArrangementControl()");
            base.HideScreenArrangementControl();
            Storyboard board = FlowControlContainerFade.TryFindResource("HideScreenArrangement") as Storyboard;
            if (board != null)
            {
                board.Begin();
            }
        }

        /// <summary>
        /// Slowly Fade In the Flow Screen Arrangement UI
        /// </summary>
        public override void FadeInScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation("Device6b019View.FadeInScreenArrangementControl()");
            base.FadeInScreenArrangementControl();

            // Uses the slow fade storyboard, not the one used by ShowScreenArrangementControl.
            Storyboard board = FlowControlContainerFade.TryFindResource("FadeInScreenArrangementSlow") as Storyboard;
            if (board != null)
            {
                board.Begin();
            }
        }

        #endregion
        
        #region Fn gesture button Duolink
        //US99085: Show Duolink Discovery from gear icon location (Device 6b019)
        private void FnGestureHelpIcon_Click(object sender, RoutedEventArgs e)
        {
            ShowDuolinkOnboarding();
        }

        //US99085: Show Duolink Discovery from gear icon location (Device 6b019)
        private void FnGestureToggleButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens onboarding automatically only until the Duolink tutorial is marked as viewed.
            // The help icon opens it every time.
            if (!CoreWindow.Actual.DuolinkTutorialViewed)
            {
                ShowDuolinkOnboarding();
            }
        }

        private void ShowDuolinkOnboarding()
        {
            GarlanixTracer.TraceInformation("Start");
            // Removing the handler before adding it keeps a single subscription, so repeated opens
            // don't make the handler run more than once per command.
            CoreWindow.Actual.OnboardingCtl.OnboardingCommand -= OnboardingCtl_OnboardingCommand;
            CoreWindow.Actual.OnboardingCtl.OnboardingCommand += OnboardingCtl_OnboardingCommand;
            CoreWindow.MainWindow_ShowOnboarding(OnboardingTutorials.Duolink, DeviceId, ExtendedId);
        }

        private void OnboardingCtl_OnboardingCommand(object sender, EventArgs e)
        {
            GarlanixTracer.TraceInformation("Device6b019View.OnboardingCtl_OnboardingCommand() - Start");
            // The cast assumes the event always carries OnboardingCommandEventArgs. Any other
            // EventArgs type would throw InvalidCastException.
            var commandArg = ((Controls.Onboarding.OnboardingCommandEventArgs)e).CommandArg;

            switch (commandArg)
            {
                // These three commands end the onboarding session, so the handler unsubscribes.
                // Any other command leaves it attached for later commands.
                case Controls.Onboarding.OnboardingCommandEnum.ViewAgain:
                case Controls.Onboarding.OnboardingCommandEnum.Done:
                case Controls.Onboarding.OnboardingCommandEnum.OnboardingClosing:
                    CoreWindow.Actual.OnboardingCtl.OnboardingCommand -= OnboardingCtl_OnboardingCommand;
                    break;

                default:
                    break;
            }
        }
        #endregion
    }
}
