using System.Linq;
using FenleRix.Models.Assignments;
using FenleRix.Models.Device.Features;
using FenleRix.Util;

namespace FenleRix.Models.Device
{
    /// <summary>
    /// The task each key of a device runs, as the key editor reads and changes it.
    /// </summary>
    public static class KeyAssignments
    {
        /// <summary>
        /// The control of the feature behind the page's key element; null when the device has
        /// none.
        /// </summary>
        public static ControlId ControlOf(Device device, ushort featureId, string keyName)
        {
            return device?.Features.FirstOrDefault(f => f.FeatureId == featureId)?.ControlIds.FirstOrDefault(c => c.Key == keyName);
        }

        /// <summary>
        /// Gives the key the task, saves the settings and tells the device manager.
        /// </summary>
        public static void Assign(DeviceViewModel model, ushort featureId, ControlId control, Task task)
        {
            control.Task = task;
            DeviceFactory.SerializeDevice(model.Device);
            PostToMgr.SendFeatureSettingsChange(model.Device.DeviceId, featureId, 0);
        }

        /// <summary>
        /// Writes the Fn inversion (feature 0x40A2): with the standard functions of the F keys
        /// in use it is off ("0"), else on ("1"); the settings are saved and the manager told.
        /// </summary>
        public static void SetFnInversion(DeviceViewModel model, bool standardFunctions)
        {
            foreach (Parameter parameter in model.Device.Features.Where(f => f.FeatureId == 0x40A2).SelectMany(f => f.Parameters).Where(p => p.Name == "fnInversionState"))
                parameter.Value = standardFunctions ? "0" : "1";
            DeviceFactory.SerializeDevice(model.Device);
            PostToMgr.SendFeatureSettingsChange(model.Device.DeviceId, 0x40A2, 0);
        }
    }
}
