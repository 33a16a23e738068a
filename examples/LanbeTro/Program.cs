// Example: the shared helpers as the main program uses them: a plugin's data files, the
// enterprise policy switches, the per-device tutorial flag and hex control ids.
using System;
using System.Collections.Generic;
using System.IO;
using LanbeTro.Helpers;
using LanbeTro.Models;

class Program
{
    const uint DeviceId = 0x2b030;

    static void Main()
    {
        // The folder is named after the plugin GUID under the temp path, and CreateDirectory does
        // nothing if the folder already exists, so a rerun writes into the same place.
        string folder = Path.Combine(Path.GetTempPath(), PluginHelper.WORD_PLUGIN_GUID);
        Directory.CreateDirectory(folder);
        var tools = new PluginToolsManifest
        {
            GUID = PluginHelper.WORD_PLUGIN_GUID,
            PluginTasks = new List<PluginTask> { new PluginTask { Name = "fontsize" } },
            PluginTools = new List<PluginTool> { new PluginTool { Name = "text" } }
        };
        string toolsFile = Path.Combine(folder, "tools.json");
        Console.WriteLine($"tools manifest written: {PluginToolsManifest.ToJsonFile(tools, toolsFile)} ({toolsFile})");
        // Tools is read back from the file that was just written, so the device gets the JSON
        // round trip of the manifest rather than the in-memory object.
        var device = new PluginDevice
        {
            Tools = PluginToolsManifest.FromJsonFile(toolsFile),
            Defaults = JsonDefaults("{\"control_ids\":[{\"id\":\"0x00c3\",\"default_task\":\"fontsize\"}]}")
        };
        var plugins = new Dictionary<string, PluginModel>
        {
            [tools.GUID] = new PluginModel { Devices = new Dictionary<uint, PluginDevice> { [DeviceId] = device } }
        };
        Console.WriteLine($"plugin supported by {DeviceId:x}: {PluginHelper.IsPluginSupportedByDevice(plugins, tools.GUID, DeviceId)}");
        // Each control id stays a hex string such as "0x00c3" and is converted only for printing;
        // Find returns null when no task has the control's default name, and ?. then prints an
        // empty name.
        foreach (PluginControlId controlId in device.Defaults.ControlIds)
            Console.WriteLine($"control {controlId.IdAsString} = {NumberHelper.ConvertHexStringToUint(controlId.IdAsString)} starts with task {device.Tools.PluginTasks.Find(t => t.Name == controlId.DefaultTask)?.Name}");
        Console.WriteLine($"installer level of the Word plugin: {PluginHelper.GetInstallerUtilityLevel(tools.GUID)}");

        Console.WriteLine($"policy: flow disabled {B2BHelper.IsFlowDisabled()}, updates disabled {B2BHelper.IsUpdateDisabled()}, quiet install {B2BHelper.IsQuietInstall()}, analytics disabled {B2BHelper.IsAnalyticsDisabled()}, SSO disabled {B2BHelper.IsSSODisabled()}");

        bool seen = RegistryHelper.HasSeenPluginTutorial(DeviceId);
        Console.WriteLine($"plugin tutorial seen for {DeviceId:x}: {seen}");
        // Only the first run records the flag; later runs read true and skip this block.
        if (!seen)
        {
            RegistryHelper.HasSeenPluginTutorial(DeviceId, true);
            Console.WriteLine($"recorded; seen now: {RegistryHelper.HasSeenPluginTutorial(DeviceId)}");
        }
    }

    static PluginDefaultFile JsonDefaults(string json)
    {
        return Newtonsoft.Json.JsonConvert.DeserializeObject<PluginDefaultFile>(json, Converter.Settings);
    }
}
