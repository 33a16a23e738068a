/*
 * Reads and writes a plugin's GUID and info block as JSON, from a string or a file, and can be
 * built from a PluginDefaults. Reading uses Converter.Settings; both writers use default
 * serializer settings instead.
 */
using System.IO;
using Newtonsoft.Json;

namespace LanbeTro.Models
{
    using System;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class PluginInfoFile
    {
        public PluginInfoFile()
        {

        }

        /// <summary>
        /// Copies references, so Info stays shared with the source; CrownFeature is dropped, and a
        /// null argument throws.
        /// </summary>
        public PluginInfoFile(PluginDefaults pluginDefaults)
        {
            GUID = pluginDefaults.GUID;
            Info = pluginDefaults.Info;
        }

        /// <summary>
        /// Has no JsonProperty, so it is serialized under its own name.
        /// </summary>
        public bool IsThirdparty { get; set; }

        [JsonProperty("GUID")]
        public string GUID { get; set; }

        [JsonProperty("info")]
        public PluginInfo Info { get; set; }

        public static PluginInfoFile FromJson(string json) => JsonConvert.DeserializeObject<PluginInfoFile>(json, Converter.Settings);

        public static PluginInfoFile FromJsonFile(string path)
        {
            using (StreamReader r = new StreamReader(path))
            {
                return FromJson(r.ReadToEnd());
            }
        }

        public static string ToJson(PluginInfoFile pluginInfoFile)
        {
            return JsonConvert.SerializeObject(pluginInfoFile);
        }

        /// <summary>
        /// Overwrites any existing file; any exception yields false, unlike FromJsonFile, which
        /// lets exceptions propagate.
        /// </summary>
        public static bool ToJsonFile(PluginInfoFile pluginInfoFile, string path)
        {
            try
            {
                using (StreamWriter file = File.CreateText(path))
                {
                    var serializer = new JsonSerializer();
                    serializer.Serialize(file, pluginInfoFile);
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
