/*
 * Tests the FenleRix core against the manager pipe and its saved settings. Requests from PostToMgr
 * must reach ManagerPipe as one JSON line each with a fixed id. Replies given to MgrToUI, by pipe
 * or through Handle, must fill its per-device dictionaries and raise the matching events in order.
 * DeviceFactory, DeviceViewModel, DeviceSettings and KeyAssignments must save changes, tell the
 * manager, and read the changes back globally or per profile. The remaining tests check the
 * shipped device data and how plugin tasks found by PluginManifestScanner map onto the core task
 * catalogue.
 */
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
    /// <summary>
    /// Shares ManagerPipe's static state with BrivoRaTests, so the collection keeps the two classes
    /// from reading it at the same time.
    /// </summary>
    [Collection("ManagerPipe")]
    public class FenleRixCoreTests
    {
        [Fact]
        public void EachRequestIsOneLineOnTheManagerPipe()
        {
            // Each test that reads ManagerPipe starts it itself.
            ManagerPipe.Start();
            // Each send is paired with the exact line it must produce. Ids run from 1001 to 1013,
            // device ids are written in decimal (0x2b030 becomes 176176), and requests with no
            // arguments carry only id. GetFnKeyState writes empty strings for param1 and param2,
            // and profile_guid appears only in the feature change that is given one.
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
            // All sends finish before any read, so the loop checks the order the pipe keeps as
            // well as each line's text.
            requests.ForEach(request => request.Item1());
            foreach (var request in requests)
                Assert.Equal(request.Item2, ManagerPipe.Next());
        }

        [Fact]
        public void ManagerRepliesKeepHostDataAndRaiseEvents()
        {
            // Every handler turns its event into a short string, so one list comparison checks
            // which replies raise events, in what order and with what fields.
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
            listener.DeviceStateReply += (s, e) => events.Add($"state {e.Request} {e.DeviceId:x} {e.FeatureId:x} {e.Value}");

            // Start listens on MgrToUI.PipeName; the test connects as a client within 5000 ms and
            // writes one JSON message per line.
            listener.Start();
            using (var pipe = new NamedPipeClientStream(".", MgrToUI.PipeName, PipeDirection.Out))
            {
                pipe.Connect(5000);
                using (var writer = new StreamWriter(pipe))
                {
                    // Id 1004 holds host info for 0x1b362 (111458 in decimal) with unit 7 and
                    // active true, and id 1100 reports the same device as arrived.
                    writer.WriteLine("{\"id\":1004,\"device_id\":111458,\"unit_id\":7,\"active\":true,\"data\":{\"hostsinfos\":[{\"host_friendly_name\":\"desk\",\"status\":true,\"osType\":1,\"OSMajorVersion\":10}],\"current_host_index\":0}}");
                    writer.WriteLine("{\"id\":1100,\"device_id\":111458}");
                }
            }
            // The pipe lines are handled after the writes return, so the test waits until both
            // events have been raised.
            OfficeManager.Eventually(() => events.Count == 2);
            Assert.Equal(new[] { "host 1b362 7 True", "arrived 1b362" }, events);
            // The 1004 reply is also kept by device id, and osType 1 reads as
            // Feature1815Platforms.Windows.
            Assert.Equal("desk", listener.HostInfo1815Dict[0x1b362].hostsinfos[0].host_friendly_name);
            Assert.Equal(Feature1815Platforms.Windows, (Feature1815Platforms)listener.HostInfo1815Dict[0x1b362].hostsinfos[0].osType);

            events.Clear();
            // Handle takes a line without the pipe. Replies 1003 and 1005 each raise a host event
            // with unit 0 and inactive, then come flow (1102), departed (1101), firmware, plugin
            // state, screens, battery and software update.
            listener.Handle("{\"id\":1003,\"device_id\":1,\"data\":{\"cookies\":[5,6]}}");
            listener.Handle("{\"id\":1005,\"device_id\":1,\"data\":{\"hosts\":[{\"os_type\":5}]}}");
            listener.Handle("{\"id\":1102,\"device_id\":1,\"unit_id\":2}");
            listener.Handle("{\"id\":1101,\"device_id\":1}");
            listener.Handle("{\"id\":1011,\"device_id\":1,\"version\":\"RQM 12.01\"}");
            listener.Handle("{\"id\":1104,\"device_id\":1,\"state\":\"Downloaded\",\"plugin_guid\":\"g\"}");
            listener.Handle("{\"id\":1105,\"action\":\"show\"}");
            listener.Handle("{\"id\":1107,\"device_id\":1,\"level\":5}");
            listener.Handle("{\"id\":1109,\"sw_id\":\"DeviceVideo\",\"result\":\"Downloading\"}");
            // Replies 1006, 1007 and 1008 raise DeviceStateReply, which names the request. Fields
            // a reply lacks read as 0, and 573568 is 0x8c080.
            listener.Handle("{\"id\":1006,\"device_id\":176176}");
            listener.Handle("{\"id\":1007,\"device_id\":573568,\"feature_id\":16546,\"value\":1}");
            listener.Handle("{\"id\":1008,\"device_id\":573568,\"value\":3}");
            // An unknown id, text that is not JSON, and a message with no id raise nothing, and
            // since the test goes on, Handle must not throw for them.
            listener.Handle("{\"id\":9999,\"device_id\":1}");
            listener.Handle("not json");
            listener.Handle("{\"device_id\":1}");
            Assert.Equal(new[] { "host 1 0 False", "host 1 0 False", "flow 1 2 False", "departed 1", "firmware RQM 12.01", "plugin g Downloaded", "screens show", "battery 1", "update DeviceVideo Downloading",
                "state LDEVICEMGR_GET_FN_KEY_SUPPORTED_DEVICES 2b030 0 0", "state LDEVICEMGR_GET_FN_KEY_STATE 8c080 40a2 1", "state LDEVICEMGR_GET_BACKLIGHT_STATE 8c080 0 3" }, events);
            // Battery level, host-switch cookies and the 1005 host list are kept per device id;
            // os_type 5 reads as Feature4351Platforms.MacOS.
            Assert.Equal(5, listener.BatteryDict[1]);
            Assert.Equal(new uint[] { 5, 6 }, listener.HostSwitchDict[1].cookies);
            Assert.Equal(Feature4351Platforms.MacOS, (Feature4351Platforms)listener.HostInfo4531Dict[1].hosts[0].os_type);
        }

        [Fact]
        public void SettingsAreSavedAndLoadedGloballyAndPerProfile()
        {
            // A fresh temporary folder means nothing has been saved yet, so the device starts from
            // the shipped defaults.
            DeviceFactory.SettingsFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Device device = DeviceFactory.CreateDevice(0x2b030, null);
            Assert.Equal(0x2b030u, device.DeviceId);
            // Control 0x53 of feature 0x1B04 is looked up with Single, so it must exist exactly
            // once; its default task is back.
            ControlId back = device.Features.Single(f => f.FeatureId == 0x1B04).ControlIds.Single(c => c.Id == 0x53);
            Assert.Equal("back", back.Task.TaskId);

            back.Task = new FenleRix.Models.Assignments.Task { TaskId = "forward" };
            // Passing false saves this change to the global settings.
            DeviceFactory.SerializeDevice(device, false);

            device.AppSettings.Add(new Parameter("appSpecificPointScrollSettings", "-1"));
            // This save goes only to the "word-guid" profile, which is why the global device below
            // lacks the app setting.
            DeviceFactory.SerializeDevice(device, "word-guid");

            // A new view model reads everything back: the global device has forward, the profile
            // has -1, and DefaultDevice still has back. The name is built from the hex id.
            var model = new DeviceViewModel(0x2b030);
            Assert.Equal("forward", model.Device.Features[0].ControlIds.Single(c => c.Id == 0x53).Task.TaskId);
            Assert.Null(DeviceSettings.AppSetting(model.Device, "appSpecificPointScrollSettings"));
            Assert.Equal("-1", DeviceSettings.AppSetting(model.AppProfileDict["word-guid"], "appSpecificPointScrollSettings"));
            Assert.Equal("back", model.DefaultDevice.Features[0].ControlIds.Single(c => c.Id == 0x53).Task.TaskId);
            Assert.Equal("Mouse 2b030", model.DeviceName);
            // Each restore takes the defaults anew: a restored device that is changed leaves them.
            model.Device = model.DefaultDevice;
            // Clearing the task on the restored device must leave DefaultDevice's task set.
            model.Device.Features[0].ControlIds.Single(c => c.Id == 0x53).Task = null;
            Assert.NotNull(model.DefaultDevice.Features[0].ControlIds.Single(c => c.Id == 0x53).Task);

            // An id with no shipped defaults still yields a device with that id and an empty
            // feature list.
            Device unknown = DeviceFactory.CreateDevice(0x1234, "none");
            Assert.Equal(0x1234u, unknown.DeviceId);
            Assert.Empty(unknown.Features);
        }

        [Fact]
        public void AnOptionChangeIsSavedAndTheManagerTold()
        {
            ManagerPipe.Start();
            DeviceFactory.SettingsFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // 0x2b02f is sent as 176175 and feature 0x2130 as 8496.
            var model = new DeviceViewModel(0x2b02f);
            var scroll = new Feature { FeatureId = 0x2130, Parameters = { new Parameter("naturalScrollDirection", "0") } };
            model.Device.Features.Add(scroll);
            // SetParameter both sends feature change 1009 with value 1 and saves "1", which a
            // fresh CreateDevice reads back.
            DeviceSettings.SetParameter(model, scroll.FeatureId, scroll.Parameters[0], "1");
            Assert.Equal("{\"device_id\":176175,\"feature_id\":8496,\"value\":1,\"id\":1009}", ManagerPipe.Next());
            Assert.Equal("1", DeviceFactory.CreateDevice(0x2b02f, null).Features.Single(f => f.FeatureId == 0x2130).Parameters.Single().Value);

            var gestures = new DeviceViewModel(0x4032);
            FenleRix.Models.Device.Gestures.Gesture swipe = gestures.Device.Features.Single(f => f.FeatureId == 0x6501).Gestures[0];
            // Choosing the gesture's second option sends value 0 for feature 0x6501 (25857) and
            // saves task id 2, which a new view model reads back.
            DeviceSettings.SetGestureTask(gestures, swipe, swipe.Options[1]);
            Assert.Equal("{\"device_id\":16434,\"feature_id\":25857,\"value\":0,\"id\":1009}", ManagerPipe.Next());
            Assert.Equal(2, new DeviceViewModel(0x4032).Device.Features.Single(f => f.FeatureId == 0x6501).Gestures[0].GestureTask.Id);

            // AppSetting gives null for a name that is not present and for a null device, and
            // otherwise the stored string.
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
            // ControlOf finds a control by name under feature 0x1B04; ZB_F1 is absent for 0x1b362,
            // so it gives null.
            Assert.Null(KeyAssignments.ControlOf(model.Device, 0x1B04, "ZB_F1"));
            ControlId f5 = KeyAssignments.ControlOf(model.Device, 0x1B04, "ZB_F5");
            // Assigning the catalogue's volume task sends a change for feature 6916 (0x1B04) with
            // value 0 and saves it, so a new view model finds volume on ZB_F5.
            KeyAssignments.Assign(model, 0x1B04, f5, CoreModel.Load().Defaults.Tasks.Single(t => t.TaskId == "volume"));
            Assert.Equal("{\"device_id\":111458,\"feature_id\":6916,\"value\":0,\"id\":1009}", ManagerPipe.Next());
            Assert.Equal("volume", KeyAssignments.ControlOf(new DeviceViewModel(0x1b362).Device, 0x1B04, "ZB_F5").Task.TaskId);

            // Turning inversion on sends feature 16546 (0x40A2) with value 0 and saves "0";
            // turning it off saves "1". The message for off is read only to clear it.
            KeyAssignments.SetFnInversion(model, true);
            Assert.Equal("{\"device_id\":111458,\"feature_id\":16546,\"value\":0,\"id\":1009}", ManagerPipe.Next());
            // Building a new view model on each call makes Inversion read the saved state instead
            // of the model in memory.
            Parameter Inversion() => new DeviceViewModel(0x1b362).Device.Features.Single(f => f.FeatureId == 0x40A2).Parameters.Single();
            Assert.Equal("0", Inversion().Value);
            KeyAssignments.SetFnInversion(model, false);
            ManagerPipe.Next();
            Assert.Equal("1", Inversion().Value);
        }

        [Fact]
        public void EveryServedDeviceStartsFromDefaultsHoldingWhatItsPageReads()
        {
            // Keys puts the prefix before each name, so Keys("ZB_F", "4") gives "ZB_F4".
            string[] Keys(string prefix, params string[] names) => names.Select(name => prefix + name).ToArray();
            string[] threeButtons = { "MiddleButton", "BackButton", "ForwardButton" };
            string[] tiltButtons = threeButtons.Concat(new[] { "RightScroll", "LeftScroll" }).ToArray();
            string[] smartShiftButtons = { "MiddleButton", "SmartShiftButton", "BackButton", "ForwardButton" };
            string[] thumbWheelButtons = smartShiftButtons.Concat(new[] { "GestureButton", "ThumbWheel" }).ToArray();
            // Each id lists the 0x1B04 control names its page reads. 0x44068 has none, so only the
            // feature checks below apply to it.
            var mice = new Dictionary<uint, string[]>
            {
                [0x6b01e] = thumbWheelButtons, [0x6b01b] = tiltButtons, [0x44068] = new string[0], [0x2b030] = new[] { "MiddleButton", "UnicodeEmojiMenuButton" },
                [0x4082] = new[] { "HotspotButton" }, [0x2b028] = thumbWheelButtons, [0x6b01f] = tiltButtons, [0x6b018] = threeButtons,
                [0x6b025] = smartShiftButtons, [0x6b019] = threeButtons, [0x2b02d] = smartShiftButtons, [0x2b02f] = threeButtons,
                [0x6b01d] = threeButtons, [0x44050] = new[] { "TiltRightButton", "TiltLeftButton", "MiddleButton", "GestureButton" }
            };
            var keyboards = new Dictionary<uint, string[]>
            {
                [0x1b362] = Keys("ZB_F", "4", "5", "6", "7"),
                [0x4406e] = Keys("ZB_", "F1", "F2", "F3", "F4", "F8", "F9", "Calc"),
                [0x6b353] = Keys("ZB_", "F4", "F5", "F6", "F7", "F8", "F9", "F10", "F11", "F12", "Home", "Back", "AppSwitch", "Search"),
                [0x2b365] = Keys("ZB_", "F4", "F5", "F6", "F7", "F8", "F9", "F10", "F11", "F12", "F13", "EMO1", "EMO2", "EMO3", "EMO4", "EMO5"),
                [0xb330] = Keys("ZB_", "F1", "F2", "F3", "F4", "F5", "Lock"),
                [0x1b33d] = Keys("ZB_", "F1", "F2", "F3", "F4", "F5", "Lock"),
                [0x8c080] = Keys("ZoomButton_", "F1", "F2", "F3", "F4", "F5", "F6", "F7", "F8", "F9", "F10", "F11", "F12", "Mute", "Calc", "Photo", "Web", "Lock"),
                [0x4032] = Keys("ZB_", "F2", "F3", "F4", "F5", "F6", "F7", "F8", "F9", "INS", "DEL")
            };
            // Read collects parameters from every feature with the id. SingleOrDefault gives null
            // when none matches and throws when two do, so each checked name must be unique there.
            Parameter Read(Device device, int featureId, string name) => device.Features.Where(f => f.FeatureId == featureId).SelectMany(f => f.Parameters).SingleOrDefault(p => p.Name == name);

            foreach (var page in mice.Concat(keyboards))
            {
                Device device = DeviceFactory.CreateDefaultDevice(page.Key);
                Assert.All(page.Value, key => Assert.NotNull(KeyAssignments.ControlOf(device, 0x1B04, key)));
                // Ids in mice must also have cur, min and max on 0x2205 and the sensor attributes
                // on 0x2201 in the listed order. Their scroll parameters are on 0x2130 for 0x44050
                // and on 0x2121 otherwise. Keyboards need fnInversionState on 0x40A2.
                if (mice.ContainsKey(page.Key))
                {
                    Assert.All(new[] { "cur", "min", "max" }, name => Assert.NotNull(Read(device, 0x2205, name)));
                    Assert.Equal(new[] { "minDPI", "maxDPI", "stepDPI", "defaultDPI", "cur" }, Read(device, 0x2201, "sensor").OptionalAttributes.Select(a => a.Name));
                    int scroll = page.Key == 0x44050 ? 0x2130 : 0x2121;
                    Assert.All(new[] { "divert", "naturalScrollDirection" }, name => Assert.NotNull(Read(device, scroll, name)));
                }
                else
                    Assert.NotNull(Read(device, 0x40A2, "fnInversionState"));
            }

            foreach (uint id in new uint[] { 0x44068, 0x4032, 0x6b353 })
            {
                // For these three ids, the 0x6501 gestures must use exactly UI tabs 1 and 2, and
                // each gesture's current task must be one of its options.
                List<FenleRix.Models.Device.Gestures.Gesture> gestures = DeviceFactory.CreateDefaultDevice(id).Features.Single(f => f.FeatureId == 0x6501).Gestures;
                Assert.Equal(new[] { 1, 2 }, gestures.Select(g => g.UITab).Distinct().OrderBy(tab => tab));
                Assert.All(gestures, g => Assert.Contains(g.Options, o => o.Id == g.GestureTask.Id));
                // 0x6b353 has no video; its gestures page is checked after the loop. For the
                // others, the video description must list every gesture id, and the .wmv must
                // exist.
                if (id != 0x6b353)
                {
                    // id.ToString("x") gives lower-case hex with no prefix, so 0x4032 finds the
                    // folder "4032".
                    string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Devices", id.ToString("x"));
                    var video = ModelFactory<FenleRix.Models.Device.VideoInfo.VideoInfo>.CreateModel(id.ToString("x") + "_Win10_Video", folder);
                    Assert.All(gestures, g => Assert.Contains(video.Gestures, v => v.Id == g.Id));
                    Assert.True(File.Exists(Path.Combine(folder, id.ToString("x") + "_Win10.wmv")));
                }
            }
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Web", "gestures", "6b353.html")));

            // These six ids must ship with appProfilesEnabled set to "1".
            foreach (uint id in new uint[] { 0x2b030, 0x2b028, 0x2b365, 0x6b025, 0x2b02d, 0x6b01d })
                Assert.Equal("1", DeviceSettings.AppSetting(DeviceFactory.CreateDefaultDevice(id), "appProfilesEnabled"));
        }

        [Fact]
        public void DescriptionFilesOfImagesAndVideoAreRead()
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Devices");
            // CreateModel tries the folders in order: the missing one is passed over and 4032
            // supplies the model. With only the missing folder, it gives null.
            var images = ModelFactory<FenleRix.Models.Device.ImgData.ImgData>.CreateModel("imgdata", Path.Combine(data, "missing"), Path.Combine(data, "4032"));
            Assert.Equal(0.8, images.ImgScale3);
            Assert.Equal("Keyboard.png", images.ImageRefs[0].Filename);
            Assert.Null(ModelFactory<FenleRix.Models.Device.ImgData.ImgData>.CreateModel("imgdata", Path.Combine(data, "missing")));

            // Every image file named in the descriptions must exist beside them.
            foreach (string id in new[] { "4032", "44050" })
                Assert.All(ModelFactory<FenleRix.Models.Device.ImgData.ImgData>.CreateModel("imgdata", Path.Combine(data, id)).ImageRefs, image => Assert.True(File.Exists(Path.Combine(data, id, image.Filename))));
            var mouseImages = ModelFactory<FenleRix.Models.Device.ImgData.ImgData>.CreateModel("imgdata", Path.Combine(data, "44050"));
            // The 44050 images must hold each of the four parts for each of the three regions,
            // keyed as id, part and region joined, which makes twelve keys.
            foreach (string part in new[] { "Mouse", "SideView", "MouseShadow", "SideViewShadow" })
                Assert.All(new[] { "China", "Japan", "Other" }, region => Assert.Contains(mouseImages.ImageRefs, image => image.Key == "44050" + part + region));
            // After the first image, Keyboard.png, the 4032 list must be exactly the two logo keys
            // in this order.
            Assert.Equal(new[] { "4032KeyboardLogoJapan", "4032KeyboardLogoOther" }, images.ImageRefs.Skip(1).Select(image => image.Key));

            // The second gesture has id 0x101, and its second task uses clip 3.
            var video = ModelFactory<FenleRix.Models.Device.VideoInfo.VideoInfo>.CreateModel("4032_Win10_Video", Path.Combine(data, "4032"));
            Assert.Equal(0x101, video.Gestures[1].Id);
            Assert.Equal(3, video.Gestures[1].Tasks[1].Clip);
            // The first marker's start and end, turned into seconds at the video's frame rate,
            // must be 1.0 and 3.0 to six decimals.
            Assert.Equal(1.0, VideoHelper.MarkerToDoubleSeconds(video.Markers[0].Start, video.Version.Framerate, MarkerAdjustmentType.Begin), 6);
            Assert.Equal(3.0, VideoHelper.MarkerToDoubleSeconds(video.Markers[0].End, video.Version.Framerate, MarkerAdjustmentType.End), 6);
            // The hex parser accepts a 0x prefix and gives -1 for null.
            Assert.Equal(0x1b04, Extensions.TryParseHexStringToInt32("0x1B04"));
            Assert.Equal(-1, Extensions.TryParseHexStringToInt32(null));
        }

        [Fact]
        public void PluginTasksComeFromTheScannedPluginsThroughTheCoreCatalogue()
        {
            // A temporary plugin root holds the Word guid with a 2b030 folder containing
            // defaults.json and tools.json, and a "tools-only" plugin whose 2b030 folder is empty.
            string plugins = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string deviceFolder = Path.Combine(plugins, PluginHelper.WORD_PLUGIN_GUID, "2b030");
            Directory.CreateDirectory(deviceFolder);
            // Control ids in the defaults are hex strings such as "0x53".
            File.WriteAllText(Path.Combine(deviceFolder, "defaults.json"), "{\"control_ids\":[{\"id\":\"0x53\",\"default_task\":\"fontsize\"}],\"thumbwheel\":{\"rotate\":{\"default_task\":\"zoom\"}}}");
            PluginToolsManifest.ToJsonFile(new PluginToolsManifest { PluginTasks = new List<PluginTask> { new PluginTask { Name = "fontsize" } } }, Path.Combine(deviceFolder, "tools.json"));
            Directory.CreateDirectory(Path.Combine(plugins, "tools-only", "2b030"));

            var scanner = new PluginManifestScanner(plugins);
            // A plugin counts as supported only for a device folder with its files: 0x2b028 has no
            // folder, the empty tools-only folder does not count, and a null guid gives false.
            Assert.True(scanner.IsPluginSupportedApplicationForDevice(0x2b030, PluginHelper.WORD_PLUGIN_GUID));
            Assert.False(scanner.IsPluginSupportedApplicationForDevice(0x2b028, PluginHelper.WORD_PLUGIN_GUID));
            Assert.False(scanner.IsPluginSupportedApplicationForDevice(0x2b030, "tools-only"));
            Assert.False(scanner.IsPluginSupportedApplicationForDevice(0x2b030, null));
            // An unknown guid gives null instead of throwing.
            Assert.Null(scanner.GetPluginDeviceByGuid(0x2b030, "unknown"));
            PluginDevice pluginDevice = scanner.GetPluginDeviceByGuid(0x2b030, PluginHelper.WORD_PLUGIN_GUID);
            Assert.Equal("zoom", pluginDevice.Defaults.Thumbwheel.Rotate.DefaultTask);
            // The id string "0x53" converts back to the number 0x53.
            Assert.Equal(0x53u, NumberHelper.ConvertHexStringToUint(pluginDevice.Defaults.ControlIds[0].IdAsString));

            List<Task> coreTasks = CoreModel.Load().Defaults.Tasks;
            // The core catalogue task is looked up for the plugin's task. The converted task then
            // has id "plugin_task" and keeps the plugin task's name in PluginTaskName.
            Task core = scanner.GetTaskFromCoreDefaults(coreTasks, pluginDevice.Tools.PluginTasks[0]);
            Task assigned = Task.ConvertFromPluginTask(core, pluginDevice.Tools.PluginTasks[0]);
            Assert.Equal("plugin_task", assigned.TaskId);
            Assert.Equal("fontsize", assigned.PluginTaskName);
            // A null plugin task gives a null core task.
            Assert.Null(scanner.GetTaskFromCoreDefaults(coreTasks, null));
            // A scanner over a root that does not exist finds no plugin device and gives null.
            Assert.Null(new PluginManifestScanner(Path.Combine(plugins, "missing")).GetPluginDeviceByGuid(0x2b030, PluginHelper.WORD_PLUGIN_GUID));
        }
    }
}
