/*
 * Holds a plugin task's name, read from the JSON "name" field by Json.NET.
 */
using Newtonsoft.Json;

namespace LanbeTro.Models
{
    public class PluginTask
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
