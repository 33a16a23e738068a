/*
 * Holds the selected tool and its option as two public strings.
 */
using Newtonsoft.Json;

namespace BrivoRa
{
  public class TaskOptions
  {
    public string current_tool;
    public string current_tool_option;

    public TaskOptions()
    {
    }
  }
}
