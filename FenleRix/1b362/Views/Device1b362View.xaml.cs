namespace FenleRix.Views
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Windows.Controls;
   using System.Windows.Media;

   using FenleRix.Controls;
   using FenleRix.IPC.Types;
   using FenleRix.Models;
   using FenleRix.Util;

   using LanbeTro;
   using LanbeTro.Helpers;
   using Calbelia;

   /// <summary>
   /// Interaction logic for Device1b362View.xaml.
   /// </summary>
   public partial class Device1b362View : DeviceBase
   {
      public const uint DEVICE_ID = 0x1b362;

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="Device1b362View"/> class.
      /// </summary>
      public Device1b362View()
      {
         this.InitializeComponent();
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Device1b362View"/> class.
      /// </summary>
      /// <param name="parent">Parent for this object.</param>
      /// <param name="devId">Output device identifier.</param>
      /// <param name="extId">Extra identifier.</param>
      public Device1b362View(ICoreUI parent, uint devId, uint extId)
         : base(parent, DEVICE_ID, DeviceType.Mouse, 0)
      {
         GarlanixTracer.TraceInformation(string.Format("{0:x} : {1} ctor - Initialize", DEVICE_ID, extId));
         // DataContext is set before InitializeComponent so XAML bindings resolve against this
         // view as they are created.
         this.DataContext = this;
         this.InitializeComponent();

         // setup all base class members for this device
         this.BasePresentationGrid = this.PresentationGrid;
         this.BaseProductImage = this.ProductImage;
         this.BaseDeviceTabShade = this.DeviceTabShade;
         this.BaseDeviceTabControl = this.DeviceTabControl;
         this.BaseFirstTabItem = this.FirstTabItem;
         this.BaseFirstTabContent = this.FirstTabContent;
         this.BaseSecondTabItem = this.SecondTabItem;
         this.BaseSecondTabContent = this.SecondTabContent;
         this.BaseIsTabContentSeparated = true;

         //Split Ribbon Resource Dictionary
         foreach (System.Windows.ResourceDictionary dictionary in this.BaseDictionaries)
         {
            // Merging the base dictionaries lets resource lookups in this view find entries
            // defined there.
            this.Resources.MergedDictionaries.Add(dictionary);
         }
      }

      #endregion Constructors

      #region Overrides

      /// <summary>
      /// Identifies when the device is loaded.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">Any args for the event.</param>
      protected override void DeviceBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
      {
         base.DeviceBase_Loaded(sender, e);

         int geoId = RegionHelper.GetUserGeoId();
         // Geo id 122 gets the Calvara logo, and every other region gets Calbelia. If the resource
         // is missing, the cast yields null and the overlay has no background.
         string resourceName = (122 == geoId) ? "CalvaraLogoWhite" : "CalbeliaLogoWhite";
         this.ProductLogoOverlay.Background = this.TryFindResource(resourceName) as System.Windows.Media.Brush;
      }

      #region HostInfo Support

      /// <summary>
      /// Informs the view that the device connected and that its value should be shown.
      /// </summary>
      /// <param name="fromDevSel">If this came from device selected.</param>
      public override void AddedToView(bool fromDevSel)
      {
         PostToMgr.SendGet4531HostInfo(DEVICE_ID);
         PostToMgr.SendGet1815HostInfo(DEVICE_ID);
         base.AddedToView(fromDevSel);
      }

      /// <summary>
      /// Informs the view that the device has arrived and that its value should be grabbed.
      /// </summary>
      /// <param name="e">Any args for the event.</param>
      public override void DeviceArrived(DeviceArrivedEventArgs e)
      {
         base.DeviceArrived(e);
         if (e.DeviceId == this.DeviceId)
         {
            PostToMgr.SendGet1815HostInfo(this.DeviceId);
            PostToMgr.SendGet4531HostInfo(this.DeviceId);
         }
      }

      /// <summary>
      /// Handles the device host info change notification.
      /// </summary>
      /// <param name="deviceId">Device ID of mouse connected.</param>
      /// <param name="unitId">Unit ID of mouse connected.</param>
      /// <param name="bIsActive">Active state of device.</param>
      public override void DeviceHostInfoUpdate(uint deviceId, uint unitId, bool bIsActive)
      {
         base.DeviceHostInfoUpdate(deviceId, unitId, bIsActive);
         bool unspecified = false;
         // UnitId changes only for this device and only to a nonzero, different value.
         if ((this.DeviceId == deviceId) && (this.UnitId != unitId) && (unitId != 0))
         {
            this.UnitId = unitId;
         }

         // The bound collection is emptied first, then replaced with the freshly built one at the
         // end.
         if (this.HostInfoCollection == null)
         {
            this.HostInfoCollection = new ObservableCollection<CustomHostInfoObject>();
         }
         else
         {
            this.HostInfoCollection.Clear();
         }

         ObservableCollection<CustomHostInfoObject> hciCollection = new ObservableCollection<CustomHostInfoObject>();
         if ((null != this.CoreWindow.Actual.HostInfo1815Dict) && this.CoreWindow.Actual.HostInfo1815Dict.ContainsKey(DEVICE_ID))
         {
            // update host info collection with data from device
            for (int i = 0; i < this.CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].hostsinfos.Length; i++)
            {
               CustomHostInfoObject hostInfo = new CustomHostInfoObject();
               // DisplayId is 1-based, so index 0 is shown as host 1.
               hostInfo.DisplayId = (uint)(i + 1);
               if ((null != this.CoreWindow.Actual.HostSwitchDict) &&
                  this.CoreWindow.Actual.HostSwitchDict.ContainsKey(DEVICE_ID) &&
                  this.CoreWindow.Actual.HostSwitchDict[DEVICE_ID].cookies.Length > i)
               {
                  hostInfo.CookieVal = this.CoreWindow.Actual.HostSwitchDict[DEVICE_ID].cookies[i];
               }
               else
               {
                  // The cookie defaults to 1 when switch data is absent or shorter than the host
                  // list.
                  hostInfo.CookieVal = 1;
               }

               hostInfo.Hi1815 = this.CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].hostsinfos[i];
               hostInfo.DisplayHostName = hostInfo.Hi1815.host_friendly_name;
               // The active flag needs both conditions: this slot is the device's current host
               // index and the update reports the device as active. Since bIsActive is false for
               // every slot when inactive, no host is active then.
               hostInfo.IsActive = (i == this.CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index) & bIsActive;
               // The active host always counts as set, even if its status is false.
               hostInfo.IsSet = hostInfo.IsActive || hostInfo.Hi1815.status;
               // A nonzero OS type from the 1815 data wins over the other sources. The version is
               // appended as major[.minor[.patch]], and each part is added only if the one before
               // it is nonzero. For example, 10/0/3 shows " 10" and drops the patch.
               if (hostInfo.Hi1815.osType > 0)
               {
                  Feature1815Platforms platform = (Feature1815Platforms)hostInfo.Hi1815.osType;
                  // The resource key is "MPHostInfo:" plus the enum name. A value not defined in
                  // the enum turns into its number, so the key is not found and the fallback below
                  // applies.
                  hostInfo.DisplayOsName = this.CoreWindow.Actual.TryFindResource("MPHostInfo:" + platform.ToString()) as string;
                  if (null != hostInfo.DisplayOsName && hostInfo.Hi1815.OSMajorVersion > 0)
                  {
                     hostInfo.DisplayOsName += string.Format(" {0}", hostInfo.Hi1815.OSMajorVersion);
                     if (hostInfo.Hi1815.OSMinorVersion > 0)
                     {
                        hostInfo.DisplayOsName += string.Format(".{0}", hostInfo.Hi1815.OSMinorVersion);
                        if (hostInfo.Hi1815.OSPatchVersion > 0)
                        {
                           hostInfo.DisplayOsName += string.Format(".{0}", hostInfo.Hi1815.OSPatchVersion);
                        }
                     }
                  }

                  if (null == hostInfo.DisplayOsName)
                  {
                     // With no matching resource, the label falls back to the 1-based host number.
                     hostInfo.DisplayOsName = string.Format("{0}", hostInfo.DisplayId);
                  }
               }
               else if (hostInfo.IsActive)
               {
                  // The active host with no reported OS type is labelled with this computer's
                  // Windows version.
                  hostInfo.DisplayOsName = string.Format("Windows {0}", OsVersionHelper.getDoubleOsVersion());
               }
               else if ((null != this.CoreWindow.Actual.HostInfo4531Dict) &&
                  this.CoreWindow.Actual.HostInfo4531Dict.ContainsKey(DEVICE_ID) &&
                  this.CoreWindow.Actual.HostInfo4531Dict[DEVICE_ID].hosts.Length > i &&
                  hostInfo.IsSet)
               {
                  hostInfo.Hi4531 = this.CoreWindow.Actual.HostInfo4531Dict[DEVICE_ID].hosts[i];
                  Feature4351Platforms platform = (Feature4351Platforms)hostInfo.Hi4531.os_type;
                  hostInfo.DisplayOsName = this.CoreWindow.Actual.TryFindResource("MPHostInfo:" + platform.ToString()) as string;
                  if (null == hostInfo.DisplayOsName)
                  {
                     hostInfo.DisplayOsName = string.Format("{0}", hostInfo.DisplayId);
                  }
               }
               else
               {
                  hostInfo.DisplayOsName = this.CoreWindow.Actual.TryFindResource("MPHostInfo:None") as string;
                  unspecified = true;
               }

               hciCollection.Add(hostInfo);
            }
         }

         this.HostInfoCollection = hciCollection;
      }

      /// <summary>
      /// Handles the device Connection flow Update notification.
      /// </summary>
      /// <param name="deviceId">Device ID of mouse.</param>
      /// <param name="unitId">Unit ID of mouse.</param>
      /// <param name="bIsActive">Active state of device.</param>
      public override void DeviceConnectionFlowUpdate(uint deviceId, uint unitId, bool bIsActive)
      {
         GarlanixTracer.TraceInformation(string.Format("Device1b362View.DeviceConnectionFlowUpdate() for device id {0:x} unit id {1:x}", deviceId, unitId));

         base.DeviceConnectionFlowUpdate(deviceId, unitId, bIsActive);

         // The view only updates in place for a three-host list, and -1 means no current host. Any
         // other list waits for the next host info rebuild.
         if ((null != this.HostInfoCollection) &&
            (3 == this.HostInfoCollection.Count) &&
            (-1 != this.CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index))
         {
            this.HostInfoCollection[this.CoreWindow.Actual.HostInfo1815Dict[DEVICE_ID].current_host_index].IsActive = bIsActive;
         }
      }
      #endregion HostInfo Support

      #endregion Overrides
   }
}
