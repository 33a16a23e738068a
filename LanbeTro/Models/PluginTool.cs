/*
 * Holds a plugin tool's name, read from the JSON "name" field by Json.NET.
 */
using Newtonsoft.Json;

namespace LanbeTro.Models
{
    public class PluginTool
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
