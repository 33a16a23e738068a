using System.Collections.Generic;
using System.Xml.Serialization;
using LanbeTro.Models;

namespace FenleRix.Models.Assignments
{
    /// <summary>
    /// A task a control or gesture can be assigned: a task of the core catalogue, or a plugin's
    /// task run through the catalogue's plugin task.
    /// </summary>
    public class Task
    {
        public const string PluginTaskClass = "PluginTask";

        [XmlAttribute]
        public string TaskId { get; set; }

        [XmlAttribute]
        public string TaskClass { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The name of the plugin task this task runs; absent for core tasks.
        /// </summary>
        [XmlAttribute]
        public string PluginTaskName { get; set; }

        /// <summary>
        /// The assignable task: the core task, running the plugin task when one is given.
        /// </summary>
        public static Task ConvertFromPluginTask(Task coreTask, PluginTask pluginTask)
        {
            return new Task { TaskId = coreTask.TaskId, TaskClass = coreTask.TaskClass, Name = pluginTask?.Name ?? coreTask.Name, PluginTaskName = pluginTask?.Name };
        }
    }

    public class TaskAction
    {
        [XmlAttribute]
        public string TaskId { get; set; }
    }

    /// <summary>
    /// A group of actions of the core catalogue.
    /// </summary>
    public class ActionGroup
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlElement("Action")]
        public List<TaskAction> Actions { get; set; } = new List<TaskAction>();
    }
}
