/*
 * Untagged fields serialize under their own names, such as "task_id".
 */
using Newtonsoft.Json;

namespace BrivoRa.OverlayToMgrMessages
{
	public class ToolOptionValueUpdateMessage : MessageBase
	{
		public string active_plugin_guid;
		public string task_id;
		public TaskOption task_options;
	}
}
