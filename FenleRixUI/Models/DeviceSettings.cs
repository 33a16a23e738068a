using System.Linq;
using FenleRix.Models.Device.Features;
using FenleRix.Util;

namespace FenleRix.Models.Device
{
    /// <summary>
    /// Changes a device's settings as its page does: writes the value, saves the settings and
    /// tells the device manager.
    /// </summary>
    public static class DeviceSettings
    {
        public static void SetParameter(DeviceViewModel model, int featureId, Parameter parameter, string value)
        {
            parameter.Value = value;
            DeviceFactory.SerializeDevice(model.Device);
            ushort.TryParse(value, out ushort number);
            PostToMgr.SendFeatureSettingsChange(model.Device.DeviceId, (ushort)featureId, number);
        }

        /// <summary>
        /// Gives the gesture (feature 0x6501) the task, saves the settings and tells the manager.
        /// </summary>
        public static void SetGestureTask(DeviceViewModel model, Gestures.Gesture gesture, Gestures.GestureTask task)
        {
            gesture.GestureTask = task;
            DeviceFactory.SerializeDevice(model.Device);
            PostToMgr.SendFeatureSettingsChange(model.Device.DeviceId, 0x6501, 0);
        }

        /// <summary>
        /// The value of an app setting; null when the device has none.
        /// </summary>
        public static string AppSetting(Device device, string name)
        {
            return device?.AppSettings.FirstOrDefault(p => p.Name == name)?.Value;
        }
    }
}
