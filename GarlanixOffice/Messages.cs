/*
 * Plain data classes for JSON. Each root object carries a message_type field, and the tool and
 * crown messages also carry a session_id.
 */
using System.Collections.Generic;

namespace GarlanixOffice
{
    // The messages the Office add-ins exchange with the device manager over its WebSocket. The
    // JSON keys are the member names.

    public class IxtarelRegisterRootObject
    {
        public string message_type { get; set; }
        public string plugin_guid { get; set; }
        /// <summary>
        /// The process id is the one number in registration; the other fields are strings.
        /// </summary>
        public int PID { get; set; }
    }

    public class ToolChangeObject
    {
        public string message_type { get; set; }
        public string session_id { get; set; }
        public string tool_id { get; set; }
    }

    public class ToolOption
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    public class ToolUpdateRootObject
    {
        public string message_type { get; set; }
        public string session_id { get; set; }
        public string tool_id { get; set; }
        /// <summary>
        /// show_overlay and play_task are strings, not booleans, so their values travel as JSON
        /// text.
        /// </summary>
        public string show_overlay { get; set; }
        /// <summary>
        /// This has no initializer, so the list is null until it is set or read from JSON.
        /// </summary>
        public List<ToolOption> tool_options { get; set; }
        public string play_task { get; set; }
    }

    public class IxtarelTaskOptions
    {
        public string current_tool { get; set; }
        public string current_tool_option { get; set; }
    }

    public class IxtarelCrownRootObject
    {
        public string message_type { get; set; }
        public string session_id { get; set; }
        public string task_id { get; set; }
        public string state { get; set; }
        /// <summary>
        /// delta, ratchet_delta and touch_state are integers; task_options nests the current tool
        /// and its option.
        /// </summary>
        public int delta { get; set; }
        public int ratchet_delta { get; set; }
        public int touch_state { get; set; }
        public IxtarelTaskOptions task_options { get; set; }
    }
}
