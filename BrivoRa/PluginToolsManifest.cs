/*
 * Defines the object shape that Newtonsoft.Json reads and writes for a plugin tools manifest: a
 * manifest holds an identifier plus lists of tools and tasks, and each tool holds a list of
 * options. The classes carry only properties and no logic, so any checking or use of these values
 * happens in the code that loads them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrivoRa
{
    /// <summary>
    /// With no JsonProperty attributes here, keys map to the property names themselves: output uses
    /// "GUID", "tools" and "tasks" as spelled, and reading matches them without regard to case. A
    /// list missing from the JSON stays null.
    /// </summary>
    public class PluginToolsManifest
    {
        public string GUID { get; set; }
        public List<PluginTool> tools { get; set; }
        public List<PluginTask> tasks { get; set; }
    }


    public class PluginTask
    {
        [JsonProperty("win_id")]
        public string WinId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("rotate_left_text")]
        public string RotateLeftText { get; set; }

        [JsonProperty("rotate_left_image_file_path")]
        public string RotateLeftImageFilePath { get; set; }

        [JsonProperty("rotate_right_text")]
        public string RotateRightText { get; set; }

        [JsonProperty("rotate_right_image_file_path")]
        public string RotateRightImageFilePath { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a null value is left out of the written JSON, and a JSON
        /// null is skipped on reading, so the property keeps its default of null.
        /// </summary>
        [JsonProperty("image_file_path", NullValueHandling = NullValueHandling.Ignore)]
        public string ImageFilePath { get; set; }

        /// <summary>
        /// Nullable, so a missing flag can be told apart from an explicit false.
        /// </summary>
        [JsonProperty("ratchet_enabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? RatchetEnabled { get; set; }

        [JsonProperty("mac_id", NullValueHandling = NullValueHandling.Ignore)]
        public long? MacId { get; set; }

        [JsonProperty("overlay_width", NullValueHandling = NullValueHandling.Ignore)]
        public int? OverlayWidth { get; set; }
    }



    public class PluginTool
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// A plain bool, so a missing "enabled" key reads as false.
        /// </summary>
        [JsonProperty("enabled")]
        public bool IsEnabled { get; set; }

        [JsonProperty("tool_options")]
        public List<PluginToolOption> ToolOptions { get; set; }
    }


    public class PluginToolOption
    {
        [JsonProperty("index")]
        public long Index { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("image_file_path")]
        public string ImageFilePath { get; set; }

        [JsonProperty("enabled")]
        public bool IsEnabled { get; set; }

        [JsonProperty("ratchet_enabled")]
        public bool RatchetEnabled { get; set; }

        [JsonProperty("task")]
        public string Task { get; set; }

        [JsonProperty("builtin_action")]
        public bool BuiltinAction { get; set; }

        /// <summary>
        /// Unlike the other flags in this class, this one is nullable and has no Ignore setting, so
        /// a null value is written out as an explicit JSON null.
        /// </summary>
        [JsonProperty("update_overlay_on_value_change")]
        public bool? UpdateOverlayOnValueChange { get; set; }

        [JsonProperty("hint_text", NullValueHandling = NullValueHandling.Ignore)]
        public string HintText { get; set; }

        [JsonProperty("hint_text_edit", NullValueHandling = NullValueHandling.Ignore)]
        public string HintTextEdit { get; set; }

        [JsonProperty("min_value_text", NullValueHandling = NullValueHandling.Ignore)]
        public string MinValueText { get; set; }

        [JsonProperty("max_value_text", NullValueHandling = NullValueHandling.Ignore)]
        public string MaxValueText { get; set; }

        [JsonProperty("edit_mode", NullValueHandling = NullValueHandling.Ignore)]
        public string EditMode { get; set; }

        /// <summary>
        /// Absent size keys leave these null rather than zero.
        /// </summary>
        [JsonProperty("overlay_width", NullValueHandling = NullValueHandling.Ignore)]
        public int? OverlayWidth { get; set; }

        [JsonProperty("overlay_height", NullValueHandling = NullValueHandling.Ignore)]
        public int? OverlayHeight { get; set; }
    }
}
