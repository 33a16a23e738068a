using Newtonsoft.Json;

namespace LanbeTro.Models
{
    /// <summary>
    /// A plugin's defaults for one device: the task each control and the thumbwheel start with.
    /// </summary>
    public class PluginDefaultFile
    {
        [JsonProperty("control_ids")]
        public PluginControlId[] ControlIds { get; set; }

        [JsonProperty("thumbwheel")]
        public PluginThumbwheel Thumbwheel { get; set; }
    }

    public class PluginControlId
    {
        /// <summary>
        /// Hex control id, with or without "0x".
        /// </summary>
        [JsonProperty("id")]
        public string IdAsString { get; set; }

        [JsonProperty("default_task")]
        public string DefaultTask { get; set; }
    }

    public class PluginThumbwheel
    {
        [JsonProperty("rotate")]
        public PluginThumbwheelRotate Rotate { get; set; }
    }

    public class PluginThumbwheelRotate
    {
        [JsonProperty("default_task")]
        public string DefaultTask { get; set; }
    }
}
