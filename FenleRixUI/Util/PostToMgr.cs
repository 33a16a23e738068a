/*
 * Builds request objects for the device manager and hands them off as JSON. Each public method
 * fills only the DeviceUIRequest fields its message needs and passes the message kind to Send,
 * which stamps the id and sends. None of them returns a reply.
 */
using FenleRix.IPC.Types;
using Newtonsoft.Json;

namespace FenleRix.Util
{
    /// <summary>
    /// The device pages' requests to the device manager: each call writes one JSON line on the
    /// manager's pipe.
    /// </summary>
    public static class PostToMgr
    {
        static void Send(DeviceUIRequest request, DeviceUIMessages id)
        {
            // The id has to be set before serialization so that the JSON names the message kind;
            // the enum value is cast to uint to fit the request field.
            request.Id = (uint)id;
            // Serialized with Newtonsoft's default settings, since none are passed.
            BrivoRa.PostToMgr.SendMessage(JsonConvert.SerializeObject(request));
        }

        /// <summary>
        /// The device that shares the Fn key with this one; 0 asks for the global control.
        /// </summary>
        public static void SendGetFnKeyCompatiblePair(uint deviceId = 0)
        {
            // Only DeviceId is filled, so the default of 0 goes out when the caller gives none.
            Send(new DeviceUIRequest { DeviceId = deviceId }, DeviceUIMessages.LDEVICEMGR_GET_FN_KEY_COMPATIBLE_PAIR);
        }

        public static void SendGetFlowHostInfo(uint deviceId)
        {
            Send(new DeviceUIRequest { DeviceId = deviceId }, DeviceUIMessages.LDEVICEMGR_GET_FLOW_HOST_INFO);
        }

        public static void SendGetHostSwitchInfo(uint deviceId)
        {
            Send(new DeviceUIRequest { DeviceId = deviceId }, DeviceUIMessages.LDEVICEMGR_GET_HOST_SWITCH_INFO);
        }

        public static void SendGet1815HostInfo(uint deviceId)
        {
            Send(new DeviceUIRequest { DeviceId = deviceId }, DeviceUIMessages.LDEVICEMGR_GET_1815_HOST_INFO);
        }

        public static void SendGet4531HostInfo(uint deviceId)
        {
            Send(new DeviceUIRequest { DeviceId = deviceId }, DeviceUIMessages.LDEVICEMGR_GET_4531_HOST_INFO);
        }

        public static void SendGetFnKeySupportedDevices()
        {
            // Sends a request with no fields set beyond the id.
            Send(new DeviceUIRequest(), DeviceUIMessages.LDEVICEMGR_GET_FN_KEY_SUPPORTED_DEVICES);
        }

        public static void SendGetFnKeyState(uint deviceId, uint unitId, string param1 = "", string param2 = "")
        {
            // Param1 and Param2 default to empty strings, not null.
            Send(new DeviceUIRequest { DeviceId = deviceId, UnitId = unitId, Param1 = param1, Param2 = param2 }, DeviceUIMessages.LDEVICEMGR_GET_FN_KEY_STATE);
        }

        public static void SendGetBacklightState(uint deviceId, uint unitId, string param1 = "", string param2 = "")
        {
            Send(new DeviceUIRequest { DeviceId = deviceId, UnitId = unitId, Param1 = param1, Param2 = param2 }, DeviceUIMessages.LDEVICEMGR_GET_BACKLIGHT_STATE);
        }

        /// <summary>
        /// The settings of a feature changed, in the global settings or in those of an app
        /// profile.
        /// </summary>
        public static void SendFeatureSettingsChange(uint deviceId, ushort featureId, ushort value, string profileGuid = null)
        {
            // DeviceSettings.SetParameter passes the parameter's text parsed as a ushort: "800"
            // sends 800, while "abc" or "70000" fail TryParse and send 0. The gesture and key
            // setters always send 0, and none of those callers passes profileGuid, so it stays
            // null.
            Send(new DeviceUIRequest { DeviceId = deviceId, FeatureId = featureId, Value = value, ProfileGuid = profileGuid }, DeviceUIMessages.LDEVICEMGR_FEATURE_SETTINGS_CHANGE);
        }

        public static void SendRestoreDefaults(uint deviceId)
        {
            Send(new DeviceUIRequest { DeviceId = deviceId }, DeviceUIMessages.LDEVICEMGR_RESTORE_DEFAULTS);
        }

        public static void SendDeviceFirmwareVersionQuery(uint deviceId)
        {
            Send(new DeviceUIRequest { DeviceId = deviceId }, DeviceUIMessages.LDEVICEMGR_DEVICE_FIRMWARE_VERSION_QUERY);
        }

        public static void SendDeviceVideoUpdateCheck(uint deviceId)
        {
            Send(new DeviceUIRequest { DeviceId = deviceId }, DeviceUIMessages.LDEVICEMGR_DEVICE_VIDEO_UPDATE_CHECK);
        }

        public static void SendInstallPendingUpdates()
        {
            Send(new DeviceUIRequest(), DeviceUIMessages.LDEVICEMGR_INSTALL_PENDING_UPDATES);
        }
    }
}
