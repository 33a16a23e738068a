/*
 * A WPF view for one mouse model that hands its named XAML controls to the DeviceMouseBase base
 * class and adds model-specific behaviour on top. The full constructor assigns each control to a
 * base property and then merges the base dictionaries into its own resources. When the view is
 * added, or the Flow tab is selected, it asks the manager for Flow host info. The
 * screen-arrangement overrides call the base first and then start a storyboard from
 * FlowControlContainerFade. The Fn gesture toggle and help icon open the Duolink onboarding, whose
 * command handler removes itself when an initialize command arrives.
 */
using System;
using System.Windows;

using FenleRix.Util;
using LanbeTro;
using FenleRix.IPC.Types;
using FenleRix.Controls.Onboarding;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using FenleRix.Models;

namespace FenleRix.Views
{
    /// <summary>
    /// Interaction logic for Device6b01bView.xaml
    /// </summary>
    public partial class Device6b01bView : Controls.DeviceMouseBase
    {
        #region Constants
        /// <summary>
        /// The constructor passes this constant to the base instead of its devId argument, and
        /// every manager request in this view uses it as well.
        /// </summary>
        public const uint DEVICE_ID = 0x06B01B;
        #endregion

        #region Constructor

        /// <summary>
        /// Loads only the XAML, and sets neither the data context nor any of the base control
        /// references that the other constructor assigns.
        /// </summary>
        public Device6b01bView()
        {
            InitializeComponent();
        }

        public Device6b01bView(ICoreUI parent, uint devId, uint extId)
            : base(parent, DEVICE_ID, DeviceType.Mouse, extId)
        {
            GarlanixTracer.TraceInformation($"{DEVICE_ID:x} : {extId} ctor - Initialize");
            // Must come before the assignments below, because the named XAML fields stay null
            // until the component is initialized.
            InitializeComponent();

            // Bindings in the XAML resolve against this view's own properties.
            this.DataContext = this;
            base._customGestureFeatureId = 0x1B04;
            base.BasePresentationGrid = PresentationGrid;
            base.BaseProductImage = ProductImage;
            base.BaseDeviceTabShade = DeviceTabShade;
            base.BaseDeviceTabControl = DeviceTabControl;
            base.BaseFirstTabItem = FirstTabItem;
            base.BaseSecondTabItem = SecondTabItem;
            base.BaseFirstTabContent = FirstTabContent;
            base.BaseSecondTabContent = SecondTabContent;
            base.BaseThirdTabItem = ThirdTabItem;
            base.BaseThirdTabContent = ThirdTabContent;
            base.BaseGlobalButtonSwapCheckbox = GlobalButtonSwapCheckbox;
            base.BaseIsTabContentSeparated = true;
            base.BasePointClickOptionsList = PointClickOptionsList;
            // The same checkbox also fills BaseGlobalButtonSwapCheckbox, so both base properties
            // point at one control.
            base.BaseButtonSwapCheckbox = GlobalButtonSwapCheckbox;
            BaseAppProfStripPanel = AppProfileControl;
            _fnGestureButton = FnGestureToggleButton;

            // Each base dictionary is appended to this view's merged dictionaries, so resource
            // lookups from this view also search them.
            foreach (var d in BaseDictionaries)
            {
                this.Resources.MergedDictionaries.Add(d);
            }
        }
        #endregion



        public override void AddedToView(bool fromDevSel)
        {
            //Request FnKey Compatible pairs
            PostToMgr.SendGetFnKeyCompatiblePair();

            //Request Flow device info
            PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
            PostToMgr.SendGetHostSwitchInfo(DEVICE_ID);

            // The manager requests above are posted before the base handling runs.
            base.AddedToView(fromDevSel);
        }

        protected override void DeviceTab_Changed(object sender, SelectionChangedEventArgs e)
        {
            base.DeviceTab_Changed(sender, e);
            // Runs only when exactly one tab is added; a selection event with no added items or
            // with several does nothing here.
            if (e.AddedItems.Count == 1)
            {
                var selectedTabItem = (TabItem)e.AddedItems[0];

                // The header is compared with the localized Flow string. If that resource is
                // missing, TryFindResource gives null, Equals returns false, and no request is
                // sent.
                if (selectedTabItem.Header.Equals(CoreWindow.Actual.TryFindResource("DeviceSettings:Flow")))
                {
                    PostToMgr.SendGetFlowHostInfo(DEVICE_ID);
                    SetAppProfile(null);
                }
            }
        }


        public override void ShowScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation( $"Device6b01bView.ShowScreenArrangementControl()");
            base.ShowScreenArrangementControl();

            // Start Animation
            var storyboard = FlowControlContainerFade.TryFindResource("ShowScreenArrangement") as Storyboard;
            // If the resource is missing or is not a Storyboard, no animation plays, but the base
            // call above has already run.
            if (storyboard != null)
            {
                storyboard.Begin();
            }
        }

        public override void HideScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation($"Device6b01bView.HideScreenArrangementControl()");
            base.HideScreenArrangementControl();

            // Start Animation
            var storyboard = FlowControlContainerFade.TryFindResource("HideScreenArrangement") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Begin();
            }
        }

        public override void FadeInScreenArrangementControl()
        {
            GarlanixTracer.TraceInformation($"Device6b01bView.FadeInScreenArrangementControl()");
            base.FadeInScreenArrangementControl();

            // Start Animation
            var storyboard = FlowControlContainerFade.TryFindResource("FadeInScreenArrangementSlow") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Begin();
            }
        }
        
        #region Button Event Handlers
        private void FnGestureHelpIcon_Click(object sender, RoutedEventArgs e)
        {
            //Show Fn Gesture dialog
            ShowDuolinkOnboarding();
        }

        /// <summary>
        /// The onboarding opens automatically only until the Duolink tutorial is marked as viewed;
        /// the help icon opens it at any time.
        /// </summary>
        private void FnGestureToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            //Show Duolink first time onboarding
            if (!CoreWindow.Actual.DuolinkTutorialViewed)
            {
                ShowDuolinkOnboarding();
            }
        }
        #endregion

        #region OnBoarding
        private void ShowDuolinkOnboarding()
        {
            GarlanixTracer.TraceInformation($"Start");

            //Unwire first, in case the onboarding view stays in memory after closing
            CoreWindow.Actual.OnboardingCtl.OnboardingCommand -= this.OnboardingCtl_OnboardingCommand;
            // The remove-then-add pair keeps at most one subscription, so repeated clicks do not
            // make the handler run several times per command.
            CoreWindow.Actual.OnboardingCtl.OnboardingCommand += this.OnboardingCtl_OnboardingCommand;

            //Show onboarding view
            CoreWindow.MainWindow_ShowOnboarding( OnboardingTutorials.Duolink, DeviceId, ExtendedId);
        }

        /// <summary>
        /// This is called once onboarding view is loaded.
        /// Use it to switch views/tabs accordingly, depending on the tutorial.
        /// </summary>
        private void OnboardingCtl_OnboardingCommand(object sender, EventArgs e)
        {
            GarlanixTracer.TraceInformation("Device6b01bView.OnboardingCtl_OnboardingCommand() - Start");

            // The cast throws if the event arguments are not OnboardingCommandEventArgs.
            var cmd = ((OnboardingCommandEventArgs)e).CommandArg;
            switch (cmd)
            {
                //handled in base view, only here we take care of unwiring
                case OnboardingCommandEnum.Initialize_Buttons:
                case OnboardingCommandEnum.Initialize_Flow:
                case OnboardingCommandEnum.Initialize_Duolink:
                    {
                        // The handler removes itself on the first of these three commands, so
                        // later commands from the same onboarding no longer reach this view.
                        CoreWindow.Actual.OnboardingCtl.OnboardingCommand -= this.OnboardingCtl_OnboardingCommand;
                    }
                    break;
                // Any other command leaves the subscription in place until an initialize command
                // arrives.
                default:
                    {
                        //pass
                    }
                    break;
            }
        }
        #endregion
    }
}
