using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Calbelia;

namespace FenleRix.Models.Device
{
    /// <summary>
    /// Loads and saves the settings of each device as files: the global settings and those of
    /// each app profile, under the user's product data folder; a device without saved settings
    /// starts from the defaults shipped in the application's Data\Defaults folder.
    /// </summary>
    public static class DeviceFactory
    {
        const string GlobalSettings = "global";
        static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Device));

        public static string SettingsFolder { get; set; } = Path.Combine(SpecialFolder.GetFolderPath(SpecialFolder.SpecialFolderId.SFID_PRODUCT_DATA_LOCALAPPDATA), "Settings");

        static string DeviceFolder(uint deviceId) => Path.Combine(SettingsFolder, deviceId.ToString("x"));

        static string SettingsFile(uint deviceId, string guid) => Path.Combine(DeviceFolder(deviceId), (string.IsNullOrWhiteSpace(guid) ? GlobalSettings : guid) + ".xml");

        static Device Load(string file)
        {
            using (var reader = File.OpenRead(file))
                return (Device)Serializer.Deserialize(reader);
        }

        /// <summary>
        /// The shipped defaults of the device, or a device without features when none ship.
        /// </summary>
        public static Device CreateDefaultDevice(uint deviceId)
        {
            string defaults = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Defaults", deviceId.ToString("x") + ".xml");
            Device device = File.Exists(defaults) ? Load(defaults) : new Device();
            device.DeviceId = deviceId;
            return device;
        }

        /// <summary>
        /// The saved settings of the device for the app profile (the global ones for a blank
        /// guid), else its defaults.
        /// </summary>
        public static Device CreateDevice(uint deviceId, string guid)
        {
            string file = SettingsFile(deviceId, guid);
            return File.Exists(file) ? Load(file) : CreateDefaultDevice(deviceId);
        }

        /// <summary>
        /// The app profiles the device has settings for, by guid.
        /// </summary>
        public static Dictionary<string, Device> LoadAppProfiles(uint deviceId)
        {
            string folder = DeviceFolder(deviceId);
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.xml").Select(Path.GetFileNameWithoutExtension).Where(guid => guid != GlobalSettings)
                    .ToDictionary(guid => guid, guid => Load(SettingsFile(deviceId, guid)))
                : new Dictionary<string, Device>();
        }

        public static void SerializeDevice(Device device)
        {
            SerializeDevice(device, null);
        }

        /// <summary>
        /// Without a profile guid only the global settings can be saved.
        /// </summary>
        public static void SerializeDevice(Device device, bool appProfile)
        {
            SerializeDevice(device, null);
        }

        /// <summary>
        /// Saves the settings of the app profile; a null or blank guid saves the global ones.
        /// </summary>
        public static void SerializeDevice(Device device, string guid)
        {
            string file = SettingsFile(device.DeviceId, guid);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var writer = File.Create(file))
                Serializer.Serialize(writer, device);
        }
    }

    /// <summary>
    /// A device's settings as its page shows them: global, per app profile, and the defaults.
    /// Loads from files, so it is made off the UI thread.
    /// </summary>
    public class DeviceViewModel
    {
        readonly uint _deviceId;

        public DeviceViewModel(uint deviceId)
        {
            _deviceId = deviceId;
            Device = DeviceFactory.CreateDevice(deviceId, null);
            DeviceName = DefaultDevice.Name;
            AppProfileDict = DeviceFactory.LoadAppProfiles(deviceId);
        }

        public Device Device { get; set; }

        /// <summary>
        /// The device's defaults, read anew each time, so a restored device does not share them.
        /// </summary>
        public Device DefaultDevice => DeviceFactory.CreateDefaultDevice(_deviceId);

        public string DeviceName { get; }
        public Dictionary<string, Device> AppProfileDict { get; }
    }
}
