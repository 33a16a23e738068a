/*
 * Carries a plugin's name, publisher, versions and per-platform compatibility bounds, each
 * property bound to its JSON key by attribute.
 */
using System;
using Newtonsoft.Json;

namespace LanbeTro.Models
{
    public class PluginInfo
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("publisher")]
        public string Publisher { get; set; }

        /// <summary>
        /// Every version field is a raw string; nothing here parses or compares versions, so
        /// callers must parse them before any range check.
        /// </summary>
        [JsonProperty("mac_maximum_supported_version")]
        public string MacMaximumSupportedVersion { get; set; }

        [JsonProperty("mac_bundle")]
        public string MacBundle { get; set; }

        [JsonProperty("mac_minimum_supported_version")]
        public string MacMinimumSupportedVersion { get; set; }

        [JsonProperty("win_maximum_supported_version")]
        public string WinMaximumSupportedVersion { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("api_version")]
        public string ApiVersion { get; set; }

        [JsonProperty("win_minimum_supported_version")]
        public string WinMinimumSupportedVersion { get; set; }

        /// <summary>
        /// Platform-specific name alongside Name; the class has no mac_ counterpart.
        /// </summary>
        [JsonProperty("win_name")]
        public string WinName { get; set; }
    }
}
