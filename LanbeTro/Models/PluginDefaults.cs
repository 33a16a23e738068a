/*
 * Marked obsolete, holds the GUID, info block and crown feature read from a plugin defaults JSON;
 * PluginInfoFile can be built from it, keeping only GUID and info.
 */
using System;
using Newtonsoft.Json;

namespace LanbeTro.Models
{
    using System;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [Obsolete]
    public class PluginDefaults
    {
        [JsonProperty("crown")]
        public CrownFeature CrownFeature { get; set; }

        [JsonProperty("GUID")]
        public string GUID { get; set; }

        [JsonProperty("info")]
        public PluginInfo Info { get; set; }
        
        public static PluginDefaults FromJson(string json) => JsonConvert.DeserializeObject<PluginDefaults>(json, Converter.Settings);
    }

}
