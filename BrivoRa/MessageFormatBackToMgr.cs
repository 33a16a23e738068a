/*
 * Declares the JSON contracts exchanged with the manager, serialized with Newtonsoft.Json. Every
 * message carries an "id", which SendToolOptionChanged fills from CrownPipeMessages. The classes
 * add plugin, tool and crown data through inheritance, so a CrownEventMessage also carries the
 * process, task and plugin fields. Enum fields are written as their numeric values under the
 * default settings.
 */
using LanbeTro.Models;
using Newtonsoft.Json;

namespace BrivoRa
{
	public class MessageBase
	{
		[JsonProperty("id")]
		public uint Id;
	}

	public class PluginMessageBase : MessageBase
	{
		[JsonProperty("active_plugin_guid")]
		public string PluginGuid;
	}

	public class PluginRegisterMessage : PluginMessageBase
	{
		[JsonProperty("tools")]
		public PluginToolsManifest Tools;
	}

	/// <summary>
	/// Uses the key "plugin_guid", which is distinct from the "active_plugin_guid" key of
	/// PluginMessageBase.
	/// </summary>
	public class PluginUnregisterMessage : MessageBase
	{
		[JsonProperty("plugin_guid")]
		public string PluginGuid;
	}

	/// <summary>
	/// Adds no fields, so it serializes as just "id" and "active_plugin_guid".
	/// </summary>
	public class PluginDeactivateMessage : PluginMessageBase
	{
	}

	public class ToolChangeMessage : PluginMessageBase
	{
		[JsonProperty("process_id")]
		public int ProcessId;

		[JsonProperty("task_id")]
		public string TaskId;

		[JsonProperty("task_options")]
		public TaskOption TaskOptions;
	}

	public class CrownEventMessage : ToolChangeMessage
	{
		[JsonProperty("crown_event")]
		public CrownEventTypes CrownEvent;

		[JsonProperty("crown_event_value")]
		public string CrownEventValue;
	}

	public class NotificationEventMessage : MessageBase
	{
		[JsonProperty("notification_event")]
		public NotificationEventTypes Event;

		/// <summary>
		/// Ignoring nulls has no effect on these value-type fields, which are never null, so
		/// "param", "duration" and "foster_mini" are written as 0 or false when unset.
		/// </summary>
		[JsonProperty("param", NullValueHandling = NullValueHandling.Ignore)]
		public int Value;

		[JsonProperty("duration", NullValueHandling = NullValueHandling.Ignore)]
		public int duration;

        [JsonProperty("foster_mini", NullValueHandling = NullValueHandling.Ignore)]
        public bool FosterMini;
    }

    public class TaskStatusEventMessage : MessageBase
    {
        [JsonProperty("task_status_event")]
        public TaskStatusEventTypes Event;

        [JsonProperty("state", NullValueHandling = NullValueHandling.Ignore)]
        public TaskState State;

        [JsonProperty("notification_state", NullValueHandling = NullValueHandling.Ignore)]
        public TaskState notificationState;

        [JsonProperty("icon_state", NullValueHandling = NullValueHandling.Ignore)]
        public TaskState IconState;
    }

    public enum TaskState : uint
    {
        hide = 0,
        show = 1,
    }

    public enum TaskStatusEventTypes : uint
    {
        MIC_MUTE = 1,
    }

	public class TaskOption
	{
		[JsonProperty("current_tool")]
		public string CurrentTool;

		[JsonProperty("current_tool_option")]
		public string CurrentToolOption;
	}

	public class DPIEventMessage : MessageBase
	{
		[JsonProperty("value")]
		public int Value;

		/// <summary>
		/// Because they are nullable, the limits are left out of the JSON when null.
		/// </summary>
		[JsonProperty("min_value", NullValueHandling = NullValueHandling.Ignore)]
		public int? MinValue { get; set; }

		[JsonProperty("max_value", NullValueHandling = NullValueHandling.Ignore)]
		public int? MaxValue { get; set; }

		[JsonProperty("mode")]
		public string Mode;

		[JsonProperty("editing")]
		public bool IsEditing;

		[JsonProperty("profile_guid")]
		public string ProfileGuid;

		[JsonProperty("icon_path")]
		public string IconPath;

		[JsonProperty("device_type")]
		public int DeviceType;

		/// <summary>
		/// Without a JsonProperty attribute, these two are serialized under their member names
		/// "DeviceEvent" and "TaskOptions".
		/// </summary>
		public CrownEventTypes DeviceEvent;

		public TaskOption TaskOptions;
	}
}
