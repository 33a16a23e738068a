/*
 * Groups a plugin's info file and two flags with per-device data in a uint-keyed dictionary.
 */
using System.Collections.Generic;

namespace LanbeTro.Models
{
    public class PluginModel
    {
        public bool IsThirdparty { get; set; }
        public bool IsSigned { get; set; }

        public PluginInfoFile InfoFile { get; set; }
        public Dictionary<uint, PluginDevice> Devices { get; set; }
    }
}
