using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using FenleRix.IPC;
using FenleRix.IPC.Types;
using FenleRix.Models;
using FenleRix.Models.Device;
using FenleRix.Models.Device.Features;
using FenleRix.Util;
using LanbeTro.Helpers;
using LanbeTro.Models;
using Xunit;
using Task = FenleRix.Models.Assignments.Task;

namespace Security.Tests
{
    [Collection("ManagerPipe")]
    public class FenleRixCoreTests
    {
        [Fact]
        public void EachRequestIsOneLineOnTheManagerPipe()
        {
            ManagerPipe.Start();
            var requests = new List<Tuple<Action, string>>
            {
                Tuple.Create<Action, string>(() => PostToMgr.SendGetFnKeyCompatiblePair(), "{\"device_id\":0,\"id\":1001}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendGetFlowHostInfo(0x2b030), "{\"device_id\":176176,\"id\":1002}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendGetHostSwitchInfo(1), "{\"device_id\":1,\"id\":1003}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendGet1815HostInfo(1), "{\"device_id\":1,\"id\":1004}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendGet4531HostInfo(1), "{\"device_id\":1,\"id\":1005}"),
                Tuple.Create<Action, string>(PostToMgr.SendGetFnKeySupportedDevices, "{\"id\":1006}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendGetFnKeyState(1, 2), "{\"device_id\":1,\"unit_id\":2,\"param1\":\"\",\"param2\":\"\",\"id\":1007}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendGetBacklightState(1, 2, "a", "b"), "{\"device_id\":1,\"unit_id\":2,\"param1\":\"a\",\"param2\":\"b\",\"id\":1008}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendFeatureSettingsChange(1, 0x1B04, 0), "{\"device_id\":1,\"feature_id\":6916,\"value\":0,\"id\":1009}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendFeatureSettingsChange(1, 0x2150, 1, "g"), "{\"device_id\":1,\"feature_id\":8528,\"value\":1,\"profile_guid\":\"g\",\"id\":1009}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendRestoreDefaults(1), "{\"device_id\":1,\"id\":1010}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendDeviceFirmwareVersionQuery(1), "{\"device_id\":1,\"id\":1011}"),
                Tuple.Create<Action, string>(() => PostToMgr.SendDeviceVideoUpdateCheck(1), "{\"device_id\":1,\"id\":1012}"),
                Tuple.Create<Action, string>(PostToMgr.SendInstallPendingUpdates, "{\"id\":1013}")
            };
            requests.ForEach(request => request.Item1());
            foreach (var request in requests)
                Assert.Equal(request.Item2, ManagerPipe.Next());
        }

        [Fact]
        public void ManagerRepliesKeepHostDataAndRaiseEvents()
        {
            var listener = new MgrToUI();
            var events = new List<string>();
            listener.DeviceHostInfoUpdate += (s, e) => events.Add($"host {e.DeviceId:x} {e.UnitId} {e.IsActive}");
            listener.DeviceConnectionFlowUpdate += (s, e) => events.Add($"flow {e.DeviceId:x} {e.UnitId} {e.IsActive}");
            listener.DeviceArrived += (s, e) => events.Add($"arrived {e.DeviceId:x}");
            listener.DeviceDeparted += (s, e) => events.Add($"departed {e.DeviceId:x}");
            listener.FirmwareChanged += (s, e) => events.Add($"firmware {e.Version}");
            listener.PluginInstallationState += (s, e) => events.Add($"plugin {e.PluginGuid} {e.State}");
            listener.ScreenArrangement += (s, action) => events.Add($"screens {action}");
            listener.BatteryChanged += (s, e) => events.Add($"battery {e.DeviceId}");
            listener.SoftwareUpdates += (s, e) => events.Add($"update {e.SwId} {e.Result}");

            listener.Start();
            using (var pipe = new NamedPipeClientStream(".", MgrToUI.PipeName, PipeDirection.Out))
            {
                pipe.Connect(5000);
                using (var writer = new StreamWriter(pipe))
                {
                    writer.WriteLine("{\"id\":1004,\"device_id\":111458,\"unit_id\":7,\"active\":true,\"data\":{\"hostsinfos\":[{\"host_friendly_name\":\"desk\",\"status\":true,\"osType\":1,\"OSMajorVersion\":10}],\"current_host_index\":0}}");
                    writer.WriteLine("{\"id\":1100,\"device_id\":111458}");
                }
            }
            OfficeManager.Eventually(() => events.Count == 2);
            Assert.Equal(new[] { "host 1b362 7 True", "arrived 1b362" }, events);
            Assert.Equal("desk", listener.HostInfo1815Dict[0x1b362].hostsinfos[0].host_friendly_name);
            Assert.Equal(Feature1815Platforms.Windows, (Feature1815Platforms)listener.HostInfo1815Dict[0x1b362].hostsinfos[0].osType);

            events.Clear();
            listener.Handle("{\"id\":1003,\"device_id\":1,\"data\":{\"cookies\":[5,6]}}");
            listener.Handle("{\"id\":1005,\"device_id\":1,\"data\":{\"hosts\":[{\"os_type\":5}]}}");
            listener.Handle("{\"id\":1102,\"device_id\":1,\"unit_id\":2}");
            listener.Handle("{\"id\":1101,\"device_id\":1}");
            listener.Handle("{\"id\":1011,\"device_id\":1,\"version\":\"RQM 12.01\"}");
            listener.Handle("{\"id\":1104,\"device_id\":1,\"state\":\"Downloaded\",\"plugin_guid\":\"g\"}");
            listener.Handle("{\"id\":1105,\"action\":\"show\"}");
            listener.Handle("{\"id\":1107,\"device_id\":1,\"level\":5}");
            listener.Handle("{\"id\":1109,\"sw_id\":\"DeviceVideo\",\"result\":\"Downloading\"}");
            listener.Handle("{\"id\":9999,\"device_id\":1}");
            listener.Handle("not json");
            listener.Handle("{\"device_id\":1}");
            Assert.Equal(new[] { "host 1 0 False", "host 1 0 False", "flow 1 2 False", "departed 1", "firmware RQM 12.01", "plugin g Downloaded", "screens show", "battery 1", "update DeviceVideo Downloading" }, events);
            Assert.Equal(5, listener.BatteryDict[1]);
            Assert.Equal(new uint[] { 5, 6 }, listener.HostSwitchDict[1].cookies);
            Assert.Equal(Feature4351Platforms.MacOS, (Feature4351Platforms)listener.HostInfo4531Dict[1].hosts[0].os_type);
        }

        [Fact]
        public void SettingsAreSavedAndLoadedGloballyAndPerProfile()
        {
            DeviceFactory.SettingsFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Device device = DeviceFactory.CreateDevice(0x2b030, null);
            Assert.Equal(0x2b030u, device.DeviceId);
            ControlId back = device.Features.Single(f => f.FeatureId == 0x1B04).ControlIds.Single(c => c.Id == 0x53);
            Assert.Equal("back", back.Task.TaskId);

            back.Task = new FenleRix.Models.Assignments.Task { TaskId = "forward" };
            DeviceFactory.SerializeDevice(device, false);
            device.AppSettings.Add(new Parameter("appProfilesEnabled", "1"));
            DeviceFactory.SerializeDevice(device, "word-guid");

            var model = new DeviceViewModel(0x2b030);
            Assert.Equal("forward", model.Device.Features[0].ControlIds.Single(c => c.Id == 0x53).Task.TaskId);
            Assert.Empty(model.Device.AppSettings);
            Assert.Equal("1", model.AppProfileDict["word-guid"].AppSettings.Single().Value);
            Assert.Equal("back", model.DefaultDevice.Features[0].ControlIds.Single(c => c.Id == 0x53).Task.TaskId);
            Assert.Equal("Mouse 2b030", model.DeviceName);

            Device unknown = DeviceFactory.CreateDevice(0x1234, "none");
            Assert.Equal(0x1234u, unknown.DeviceId);
            Assert.Empty(unknown.Features);
        }

        [Fact]
        public void AnOptionChangeIsSavedAndTheManagerTold()
        {
            ManagerPipe.Start();
            DeviceFactory.SettingsFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var model = new DeviceViewModel(0x2b02f);
            var scroll = new Feature { FeatureId = 0x2130, Parameters = { new Parameter("naturalScrollDirection", "0") } };
            model.Device.Features.Add(scroll);
            DeviceSettings.SetParameter(model, scroll.FeatureId, scroll.Parameters[0], "1");
            Assert.Equal("{\"device_id\":176175,\"feature_id\":8496,\"value\":1,\"id\":1009}", ManagerPipe.Next());
            Assert.Equal("1", DeviceFactory.CreateDevice(0x2b02f, null).Features.Single().Parameters.Single().Value);

            Assert.Null(DeviceSettings.AppSetting(model.Device, "appProfilesEnabled"));
            model.Device.AppSettings.Add(new Parameter("appProfilesEnabled", "1"));
            Assert.Equal("1", DeviceSettings.AppSetting(model.Device, "appProfilesEnabled"));
            Assert.Null(DeviceSettings.AppSetting(null, "appProfilesEnabled"));
        }

        [Fact]
        public void AKeyIsReassignedAndTheFnInversionSetThroughTheSavedSettings()
        {
            ManagerPipe.Start();
            DeviceFactory.SettingsFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var model = new DeviceViewModel(0x1b362);
            Assert.Null(KeyAssignments.ControlOf(model.Device, 0x1B04, "ZB_F1"));
            ControlId f5 = KeyAssignments.ControlOf(model.Device, 0x1B04, "ZB_F5");
            KeyAssignments.Assign(model, 0x1B04, f5, CoreModel.Load().Defaults.Tasks.Single(t => t.TaskId == "volume"));
            Assert.Equal("{\"device_id\":111458,\"feature_id\":6916,\"value\":0,\"id\":1009}", ManagerPipe.Next());
            Assert.Equal("volume", KeyAssignments.ControlOf(new DeviceViewModel(0x1b362).Device, 0x1B04, "ZB_F5").Task.TaskId);

            KeyAssignments.SetFnInversion(model, true);
            Assert.Equal("{\"device_id\":111458,\"feature_id\":16546,\"value\":0,\"id\":1009}", ManagerPipe.Next());
            Parameter Inversion() => new DeviceViewModel(0x1b362).Device.Features.Single(f => f.FeatureId == 0x40A2).Parameters.Single();
            Assert.Equal("0", Inversion().Value);
            KeyAssignments.SetFnInversion(model, false);
            ManagerPipe.Next();
            Assert.Equal("1", Inversion().Value);
        }

        [Fact]
        public void DescriptionFilesOfImagesAndVideoAreRead()
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Devices");
            var images = ModelFactory<FenleRix.Models.Device.ImgData.ImgData>.CreateModel("imgdata", Path.Combine(data, "missing"), Path.Combine(data, "4032"));
            Assert.Equal(0.8, images.ImgScale3);
            Assert.Equal("4032Keyboard", images.ImageRefs.Single().Key);
            Assert.Null(ModelFactory<FenleRix.Models.Device.ImgData.ImgData>.CreateModel("imgdata", Path.Combine(data, "missing")));

            var video = ModelFactory<FenleRix.Models.Device.VideoInfo.VideoInfo>.CreateModel("4032_Win10_Video", Path.Combine(data, "4032"));
            Assert.Equal(0x101, video.Gestures[1].Id);
            Assert.Equal(3, video.Gestures[1].Tasks[1].Clip);
            Assert.Equal(1.0, VideoHelper.MarkerToDoubleSeconds(video.Markers[0].Start, video.Version.Framerate, MarkerAdjustmentType.Begin), 6);
            Assert.Equal(3.0, VideoHelper.MarkerToDoubleSeconds(video.Markers[0].End, video.Version.Framerate, MarkerAdjustmentType.End), 6);
            Assert.Equal(0x1b04, Extensions.TryParseHexStringToInt32("0x1B04"));
            Assert.Equal(-1, Extensions.TryParseHexStringToInt32(null));
        }

        [Fact]
        public void PluginTasksComeFromTheScannedPluginsThroughTheCoreCatalogue()
        {
            string plugins = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string deviceFolder = Path.Combine(plugins, PluginHelper.WORD_PLUGIN_GUID, "2b030");
            Directory.CreateDirectory(deviceFolder);
            File.WriteAllText(Path.Combine(deviceFolder, "defaults.json"), "{\"control_ids\":[{\"id\":\"0x53\",\"default_task\":\"fontsize\"}],\"thumbwheel\":{\"rotate\":{\"default_task\":\"zoom\"}}}");
            PluginToolsManifest.ToJsonFile(new PluginToolsManifest { PluginTasks = new List<PluginTask> { new PluginTask { Name = "fontsize" } } }, Path.Combine(deviceFolder, "tools.json"));
            Directory.CreateDirectory(Path.Combine(plugins, "tools-only", "2b030"));

            var scanner = new PluginManifestScanner(plugins);
            Assert.True(scanner.IsPluginSupportedApplicationForDevice(0x2b030, PluginHelper.WORD_PLUGIN_GUID));
            Assert.False(scanner.IsPluginSupportedApplicationForDevice(0x2b028, PluginHelper.WORD_PLUGIN_GUID));
            Assert.False(scanner.IsPluginSupportedApplicationForDevice(0x2b030, "tools-only"));
            Assert.False(scanner.IsPluginSupportedApplicationForDevice(0x2b030, null));
            Assert.Null(scanner.GetPluginDeviceByGuid(0x2b030, "unknown"));
            PluginDevice pluginDevice = scanner.GetPluginDeviceByGuid(0x2b030, PluginHelper.WORD_PLUGIN_GUID);
            Assert.Equal("zoom", pluginDevice.Defaults.Thumbwheel.Rotate.DefaultTask);
            Assert.Equal(0x53u, NumberHelper.ConvertHexStringToUint(pluginDevice.Defaults.ControlIds[0].IdAsString));

            List<Task> coreTasks = CoreModel.Load().Defaults.Tasks;
            Task core = scanner.GetTaskFromCoreDefaults(coreTasks, pluginDevice.Tools.PluginTasks[0]);
            Task assigned = Task.ConvertFromPluginTask(core, pluginDevice.Tools.PluginTasks[0]);
            Assert.Equal("plugin_task", assigned.TaskId);
            Assert.Equal("fontsize", assigned.PluginTaskName);
            Assert.Null(scanner.GetTaskFromCoreDefaults(coreTasks, null));
            Assert.Null(new PluginManifestScanner(Path.Combine(plugins, "missing")).GetPluginDeviceByGuid(0x2b030, PluginHelper.WORD_PLUGIN_GUID));
        }
    }
}
