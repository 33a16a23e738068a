using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using FenleRix.Models.Assignments;
using LanbeTro.Helpers;
using LanbeTro.Models;

namespace FenleRix.Models
{
    /// <summary>
    /// The core catalogue of the tasks and action groups controls can be assigned, shipped as
    /// Data\core.xml.
    /// </summary>
    public class CoreModel
    {
        public CoreDefaults Defaults { get; set; }

        public static CoreModel Load()
        {
            using (var reader = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "core.xml")))
                return new CoreModel { Defaults = (CoreDefaults)new XmlSerializer(typeof(CoreDefaults)).Deserialize(reader) };
        }
    }

    [XmlRoot("Defaults")]
    public class CoreDefaults
    {
        [XmlArrayItem("Task")]
        public List<Task> Tasks { get; set; } = new List<Task>();

        [XmlArrayItem("ActionGroup")]
        public List<ActionGroup> ActionGroups { get; set; } = new List<ActionGroup>();
    }

    public class AppProfileItem
    {
        public string UniqueId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// The installed plugins: a folder per plugin guid with its info.json, and a folder per
    /// device id (hex) with the plugin's defaults.json and tools.json for that device.
    /// </summary>
    public class PluginManifestScanner
    {
        public PluginManifestScanner(string pluginsFolder)
        {
            Plugins = new Dictionary<string, PluginModel>();
            if (!Directory.Exists(pluginsFolder))
                return;
            foreach (string pluginFolder in Directory.GetDirectories(pluginsFolder))
            {
                var plugin = new PluginModel { Devices = new Dictionary<uint, PluginDevice>() };
                string info = Path.Combine(pluginFolder, "info.json");
                if (File.Exists(info))
                    plugin.InfoFile = PluginInfoFile.FromJsonFile(info);
                foreach (string deviceFolder in Directory.GetDirectories(pluginFolder))
                {
                    string defaults = Path.Combine(deviceFolder, "defaults.json");
                    string tools = Path.Combine(deviceFolder, "tools.json");
                    plugin.Devices[NumberHelper.ConvertHexStringToUint(Path.GetFileName(deviceFolder))] = new PluginDevice
                    {
                        Defaults = File.Exists(defaults) ? Newtonsoft.Json.JsonConvert.DeserializeObject<PluginDefaultFile>(File.ReadAllText(defaults), Converter.Settings) : null,
                        Tools = File.Exists(tools) ? PluginToolsManifest.FromJsonFile(tools) : null
                    };
                }
                Plugins[Path.GetFileName(pluginFolder)] = plugin;
            }
        }

        public Dictionary<string, PluginModel> Plugins { get; }

        /// <summary>
        /// Whether the plugin of the app profile has both defaults and tools for the device.
        /// </summary>
        public bool IsPluginSupportedApplicationForDevice(uint deviceId, string guid)
        {
            return guid != null && PluginHelper.IsPluginSupportedByDevice(Plugins, guid, deviceId);
        }

        public PluginDevice GetPluginDeviceByGuid(uint deviceId, string guid)
        {
            return guid != null && PluginHelper.ContainsDevice(Plugins, guid, deviceId) ? Plugins[guid].Devices[deviceId] : null;
        }

        /// <summary>
        /// The core task that runs a plugin's task, or null when there is no plugin task.
        /// </summary>
        public Task GetTaskFromCoreDefaults(List<Task> tasks, PluginTask pluginTask)
        {
            return pluginTask == null ? null : tasks.FirstOrDefault(task => task.TaskClass == Task.PluginTaskClass);
        }
    }
}
