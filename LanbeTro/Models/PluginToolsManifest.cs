/*
 * Holds a plugin's GUID with its task and tool lists and moves them to and from JSON strings or
 * files. Reading goes through Converter.Settings, while writing uses default serializer settings,
 * so the two paths need not match.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;

namespace LanbeTro.Models
{
    public class PluginToolsManifest
    {
        /// <summary>
        /// Has no JsonProperty, so it is serialized under its own name.
        /// </summary>
        public bool IsThirdparty { get; set; }

        [JsonProperty("GUID")]
        public string GUID { get; set; }

        [JsonProperty("tasks")]
        public List<PluginTask> PluginTasks { get; set; }

        [JsonProperty("tools")]
        public List<PluginTool> PluginTools { get; set; }

        public static PluginToolsManifest FromJson(string json) => JsonConvert.DeserializeObject<PluginToolsManifest>(json, Converter.Settings);

        public static PluginToolsManifest FromJsonFile(string path)
        {
            using (var sr = new StreamReader(path))
                return FromJson(sr.ReadToEnd());
        }

        public static string ToJson(PluginToolsManifest pluginToolsManifest)
        {
            return JsonConvert.SerializeObject(pluginToolsManifest);
        }

        /// <summary>
        /// Replaces any existing file and reports every failure as false; FromJsonFile instead lets
        /// exceptions propagate.
        /// </summary>
        public static bool ToJsonFile(PluginToolsManifest pluginToolsManifest, string path)
        {
            try
            {
                using (StreamWriter file = File.CreateText(path))
                {
                    var serializer = new JsonSerializer();
                    serializer.Serialize(file, pluginToolsManifest);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
