/*
 * Pairs one device's defaults file with its tools manifest.
 */
using Newtonsoft.Json;

namespace LanbeTro.Models
{
    public class PluginDevice
    {
        public PluginDefaultFile Defaults { get; set; }
        public PluginToolsManifest Tools { get; set; }
    }
}
