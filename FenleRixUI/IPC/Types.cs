using BrivoRa;
using Newtonsoft.Json;

namespace FenleRix.IPC.Types
{
    /// <summary>
    /// The kind of a device.
    /// </summary>
    public enum DeviceType
    {
        Unknown = 0,
        Mouse = 1,
        Keyboard = 2
    }

    /// <summary>
    /// Ids of the device pages' requests to the device manager (a reply carries its request's
    /// id) and of the manager's events to the UI. These numbers go over the pipes.
    /// </summary>
    public enum DeviceUIMessages : uint
    {
        IPC_PROTOCOL_GROUP__DEVICE_UI = 1000,
        LDEVICEMGR_GET_FN_KEY_COMPATIBLE_PAIR,
        LDEVICEMGR_GET_FLOW_HOST_INFO,
        LDEVICEMGR_GET_HOST_SWITCH_INFO,
        LDEVICEMGR_GET_1815_HOST_INFO,
        LDEVICEMGR_GET_4531_HOST_INFO,
        LDEVICEMGR_GET_FN_KEY_SUPPORTED_DEVICES,
        LDEVICEMGR_GET_FN_KEY_STATE,
        LDEVICEMGR_GET_BACKLIGHT_STATE,
        LDEVICEMGR_FEATURE_SETTINGS_CHANGE,
        LDEVICEMGR_RESTORE_DEFAULTS,
        LDEVICEMGR_DEVICE_FIRMWARE_VERSION_QUERY,
        LDEVICEMGR_DEVICE_VIDEO_UPDATE_CHECK,
        LDEVICEMGR_INSTALL_PENDING_UPDATES,
        DEVICEUI_DEVICE_ARRIVED = 1100,
        DEVICEUI_DEVICE_DEPARTED,
        DEVICEUI_CONNECTION_FLOW_UPDATE,
        DEVICEUI_PLUGIN_ONBOARDING,
        DEVICEUI_PLUGIN_INSTALLATION_STATE,
        DEVICEUI_SCREEN_ARRANGEMENT,
        DEVICEUI_CONNECTIVITY_CHANGED,
        DEVICEUI_BATTERY_CHANGED,
        DEVICEUI_DPI_SHIFT_UPDATED,
        DEVICEUI_SOFTWARE_UPDATE_RESULT,
        DEVICEUI_ENUMERATE_BEGIN,
        DEVICEUI_ENUMERATE_END,
        DEVICEUI_BUTTON_SWAP_STATE
    }

    /// <summary>
    /// One request of a device page to the device manager; unset fields are left out.
    /// </summary>
    public class DeviceUIRequest : MessageBase
    {
        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public uint? DeviceId;

        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public uint? UnitId;

        [JsonProperty("feature_id", NullValueHandling = NullValueHandling.Ignore)]
        public ushort? FeatureId;

        [JsonProperty("value", NullValueHandling = NullValueHandling.Ignore)]
        public ushort? Value;

        [JsonProperty("profile_guid", NullValueHandling = NullValueHandling.Ignore)]
        public string ProfileGuid;

        [JsonProperty("param1", NullValueHandling = NullValueHandling.Ignore)]
        public string Param1;

        [JsonProperty("param2", NullValueHandling = NullValueHandling.Ignore)]
        public string Param2;
    }

    /// <summary>
    /// The hosts a multi-host device (feature 0x1815) is paired with.
    /// </summary>
    public class HostInfo1815
    {
        public HostInfo1815Entry[] hostsinfos { get; set; }
        /// <summary>
        /// -1 when no host is current.
        /// </summary>
        public int current_host_index { get; set; } = -1;
    }

    public class HostInfo1815Entry
    {
        public string host_friendly_name { get; set; }
        public bool status { get; set; }
        public int bus_type { get; set; }
        public int osType { get; set; }
        public int OSMajorVersion { get; set; }
        public int OSMinorVersion { get; set; }
        public int OSPatchVersion { get; set; }
    }

    /// <summary>
    /// The cookie of each host slot of the device's host switch.
    /// </summary>
    public class HostSwitchInfo
    {
        public uint[] cookies { get; set; }
    }

    /// <summary>
    /// The platforms of the hosts (feature 0x4531).
    /// </summary>
    public class HostInfo4531
    {
        public HostInfo4531Entry[] hosts { get; set; }
    }

    public class HostInfo4531Entry
    {
        public int os_type { get; set; }
    }

    /// <summary>
    /// A host's OS as feature 0x1815 reports it; the names are the keys of their labels
    /// (MPHostInfo:name).
    /// </summary>
    public enum Feature1815Platforms
    {
        Unknown = 0,
        Windows = 1,
        WinEmb = 2,
        Linux = 3,
        Chrome = 4,
        Android = 5,
        MacOS = 6,
        IOS = 7
    }

    /// <summary>
    /// A host's platform as feature 0x4531 reports it.
    /// </summary>
    public enum Feature4351Platforms
    {
        Windows = 0,
        WinEmb = 1,
        Linux = 2,
        Chrome = 3,
        Android = 4,
        MacOS = 5,
        IOS = 6
    }

    public enum ConnectionType
    {
        Undefined = 0,
        USB = 1,
        eQuad = 2,
        Bluetooth = 3,
        BLE = 4
    }
}
