/*
 * Receives the device manager's messages over an inbound named pipe, caches the latest per-device
 * state, and turns each message into a typed event. Start runs a thread that serves one client at
 * a time: it waits for a connection, reads lines until the client closes its end, then disposes
 * the pipe and makes a new one. Handle parses each line and reads the shared fields. For state
 * messages it writes the dictionary before raising the event, so a handler that reads the
 * dictionary sees the new value. Every event is raised on that reader thread, in the order the
 * lines arrive, so subscribers that touch the UI must marshal the call themselves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using FenleRix.IPC.Types;
using FenleRix.Util;
using LanbeTro;
using Newtonsoft.Json.Linq;

namespace FenleRix.IPC
{
    /// <summary>
    /// The device manager's replies and events to the UI: JSON lines on the UI's own pipe, each
    /// with the "id" of its request or event and the "device_id" it is about. Keeps the host data
    /// of each device and raises one event per message.
    /// </summary>
    public class MgrToUI
    {
        /// <summary>
        /// The session id keeps UI instances in different Windows sessions on separate pipes, and
        /// the manager has to build exactly this name to connect.
        /// </summary>
        public static readonly string PipeName = "FenleRixUI{43934ff4-74ad-4df3-aabf-d1a70657cdbc-" + Process.GetCurrentProcess().SessionId + "}";

        /// <summary>
        /// Each reply replaces the whole entry for its device id; the dictionaries are concurrent
        /// because the pipe thread writes them while the UI thread reads them through MainWindow's
        /// forwarding properties.
        /// </summary>
        public IDictionary<uint, HostInfo1815> HostInfo1815Dict { get; } = new ConcurrentDictionary<uint, HostInfo1815>();
        public IDictionary<uint, HostSwitchInfo> HostSwitchDict { get; } = new ConcurrentDictionary<uint, HostSwitchInfo>();
        public IDictionary<uint, HostInfo4531> HostInfo4531Dict { get; } = new ConcurrentDictionary<uint, HostInfo4531>();

        /// <summary>
        /// Handlers run inside Handle's try block on the pipe thread, so an exception in a handler
        /// is caught and traced like a bad message, and the next line is still read.
        /// </summary>
        public event EventHandler<DeviceArrivedEventArgs> DeviceArrived;
        public event EventHandler<DeviceDepartedEventArgs> DeviceDeparted;
        public event EventHandler<DeviceHostEventArgs> DeviceHostInfoUpdate;
        public event EventHandler<DeviceHostEventArgs> DeviceConnectionFlowUpdate;
        public event EventHandler<FirmwareVersionChangedEventArgs> FirmwareChanged;
        public event EventHandler<PluginInstalationStateEventArgs> PluginOnboarding;
        public event EventHandler<PluginInstalationStateEventArgs> PluginInstallationState;
        /// <summary>
        /// The screen arrangement panel is to be shown ("show"), hidden ("hide") or faded in
        /// ("fadein").
        /// </summary>
        public event EventHandler<string> ScreenArrangement;
        public event EventHandler<ConnectivityStatusChangedEventArgs> ConnectivityChanged;
        public event EventHandler<BatteryStatusChangedEventArgs> BatteryChanged;
        public event EventHandler<DpiShiftUpdatedEventArgs> DpiShiftUpdated;
        public event EventHandler<SoftwareUpdateResultsEventArgs> SoftwareUpdates;
        public event EventHandler<EnumerateDeviceBeginEventArgs> EnumerateDeviceBegin;
        public event EventHandler<EnumerateDeviceEndEventArgs> EnumerateDeviceEnd;
        public event EventHandler<ButtonSwapStateEventArgs> ButtonSwapState;
        /// <summary>
        /// A reply about a device's state: a device that shares the Fn key, the Fn key state, the
        /// backlight state.
        /// </summary>
        public event EventHandler<DeviceStateEventArgs> DeviceStateReply;

        /// <summary>
        /// Whether each device is connected, its battery level and its DPI shift, as last
        /// reported.
        /// </summary>
        public IDictionary<uint, bool> ConnectivityDict { get; } = new ConcurrentDictionary<uint, bool>();
        /// <summary>
        /// A device absent from this dictionary has never reported a level, and MainWindow uses
        /// that to hide the battery icon.
        /// </summary>
        public IDictionary<uint, int> BatteryDict { get; } = new ConcurrentDictionary<uint, int>();
        public IDictionary<uint, FenleRix.Models.DpiShiftTracking> DpiShiftDict { get; } = new ConcurrentDictionary<uint, FenleRix.Models.DpiShiftTracking>();

        /// <summary>
        /// Serves the pipe on a background thread, one manager connection after another.
        /// </summary>
        public void Start()
        {
            // IsBackground lets the process exit while this thread is blocked waiting for a
            // connection or a line.
            new Thread(() =>
            {
                while (true)
                {
                    // One server instance exists at a time, so a new manager connection can only
                    // be accepted after the previous client has disconnected and the loop has come
                    // round.
                    using (var pipe = new NamedPipeServerStream(PipeName, PipeDirection.In))
                    {
                        // Blocks the thread until a client connects.
                        pipe.WaitForConnection();
                        // ReadLine returns null once the client closes the pipe, which ends the
                        // inner loop and disposes the pipe.
                        using (var reader = new StreamReader(pipe))
                            for (string line; (line = reader.ReadLine()) != null;)
                                Handle(line);
                    }
                }
            }) { IsBackground = true, Name = "MgrToUI" }.Start();
        }

        /// <summary>
        /// Takes one message; a line that is not a message of the protocol is traced and dropped.
        /// </summary>
        public void Handle(string line)
        {
            try
            {
                // Text that is not valid JSON, or not a JSON object, throws here and ends in the
                // catch block.
                JObject message = JObject.Parse(line);
                // A missing or null device_id becomes 0 instead of throwing, so device-less events
                // such as ENUMERATE_BEGIN need no id.
                uint deviceId = (uint?)message["device_id"] ?? 0;
                // Built for every message but used only by the host-info and connection-flow
                // cases; a missing unit_id gives 0 and a missing active flag gives false.
                var hostEvent = new DeviceHostEventArgs(deviceId, (uint?)message["unit_id"] ?? 0, (bool?)message["active"] ?? false);
                // A missing id throws. A number the enum does not name does not throw: 1050, for
                // example, reaches the default case, and so do request-only ids such as
                // LDEVICEMGR_FEATURE_SETTINGS_CHANGE.
                var id = (DeviceUIMessages)(uint)message["id"];
                switch (id)
                {
                    case DeviceUIMessages.LDEVICEMGR_GET_1815_HOST_INFO:
                        // A missing "data" field throws before the dictionary is written, so the
                        // old entry stays and no event is raised.
                        HostInfo1815Dict[deviceId] = message["data"].ToObject<HostInfo1815>();
                        DeviceHostInfoUpdate?.Invoke(this, hostEvent);
                        break;
                    case DeviceUIMessages.LDEVICEMGR_GET_HOST_SWITCH_INFO:
                        HostSwitchDict[deviceId] = message["data"].ToObject<HostSwitchInfo>();
                        DeviceHostInfoUpdate?.Invoke(this, hostEvent);
                        break;
                    case DeviceUIMessages.LDEVICEMGR_GET_4531_HOST_INFO:
                        HostInfo4531Dict[deviceId] = message["data"].ToObject<HostInfo4531>();
                        DeviceHostInfoUpdate?.Invoke(this, hostEvent);
                        break;
                    // These three replies share one event, and the receiver tells them apart by
                    // the id passed in the args; a missing feature_id or value gives 0.
                    case DeviceUIMessages.LDEVICEMGR_GET_FN_KEY_SUPPORTED_DEVICES:
                    case DeviceUIMessages.LDEVICEMGR_GET_FN_KEY_STATE:
                    case DeviceUIMessages.LDEVICEMGR_GET_BACKLIGHT_STATE:
                        DeviceStateReply?.Invoke(this, new DeviceStateEventArgs(id, deviceId, (ushort?)message["feature_id"] ?? 0, (int?)message["value"] ?? 0));
                        break;
                    case DeviceUIMessages.LDEVICEMGR_DEVICE_FIRMWARE_VERSION_QUERY:
                        // The version is null when the field is missing.
                        FirmwareChanged?.Invoke(this, new FirmwareVersionChangedEventArgs(deviceId, (string)message["version"]));
                        break;
                    case DeviceUIMessages.DEVICEUI_DEVICE_ARRIVED:
                        DeviceArrived?.Invoke(this, new DeviceArrivedEventArgs(deviceId));
                        break;
                    case DeviceUIMessages.DEVICEUI_DEVICE_DEPARTED:
                        DeviceDeparted?.Invoke(this, new DeviceDepartedEventArgs(deviceId));
                        break;
                    case DeviceUIMessages.DEVICEUI_CONNECTION_FLOW_UPDATE:
                        DeviceConnectionFlowUpdate?.Invoke(this, hostEvent);
                        break;
                    case DeviceUIMessages.DEVICEUI_PLUGIN_ONBOARDING:
                        PluginOnboarding?.Invoke(this, PluginState(message));
                        break;
                    case DeviceUIMessages.DEVICEUI_PLUGIN_INSTALLATION_STATE:
                        PluginInstallationState?.Invoke(this, PluginState(message));
                        break;
                    case DeviceUIMessages.DEVICEUI_SCREEN_ARRANGEMENT:
                        // The action string is passed on unchecked; MainWindow treats anything
                        // other than "show" or "hide", including null, as a fade-in.
                        ScreenArrangement?.Invoke(this, (string)message["action"]);
                        break;
                    case DeviceUIMessages.DEVICEUI_CONNECTIVITY_CHANGED:
                        // Unlike the other fields, "connected", "level", "feature_id" and "value"
                        // below are cast without a default, so a message missing them throws, and
                        // the dictionary and event are skipped.
                        ConnectivityDict[deviceId] = (bool)message["connected"];
                        ConnectivityChanged?.Invoke(this, new ConnectivityStatusChangedEventArgs(deviceId));
                        break;
                    case DeviceUIMessages.DEVICEUI_BATTERY_CHANGED:
                        BatteryDict[deviceId] = (int)message["level"];
                        BatteryChanged?.Invoke(this, new BatteryStatusChangedEventArgs(deviceId));
                        break;
                    case DeviceUIMessages.DEVICEUI_DPI_SHIFT_UPDATED:
                        DpiShiftDict[deviceId] = new FenleRix.Models.DpiShiftTracking { FeatureId = (int)message["feature_id"], Value = (int)message["value"] };
                        DpiShiftUpdated?.Invoke(this, new DpiShiftUpdatedEventArgs(deviceId));
                        break;
                    case DeviceUIMessages.DEVICEUI_SOFTWARE_UPDATE_RESULT:
                        // sw_id and result must be present; sw_id_parameter defaults to 0 and
                        // automatic to false.
                        SoftwareUpdates?.Invoke(this, new SoftwareUpdateResultsEventArgs(message["sw_id"].ToObject<FenleRix.IPC.Message.SoftwareUpdateId>(),
                            (uint?)message["sw_id_parameter"] ?? 0, message["result"].ToObject<FenleRix.IPC.Message.SoftwareUpdateResult>(), (bool?)message["automatic"] ?? false));
                        break;
                    case DeviceUIMessages.DEVICEUI_ENUMERATE_BEGIN:
                        EnumerateDeviceBegin?.Invoke(this, new EnumerateDeviceBeginEventArgs());
                        break;
                    case DeviceUIMessages.DEVICEUI_ENUMERATE_END:
                        EnumerateDeviceEnd?.Invoke(this, new EnumerateDeviceEndEventArgs());
                        break;
                    case DeviceUIMessages.DEVICEUI_BUTTON_SWAP_STATE:
                        ButtonSwapState?.Invoke(this, new ButtonSwapStateEventArgs(message["state"].ToObject<FenleRix.IPC.Message.GlobalButtonSwapState>()));
                        break;
                    default:
                        GarlanixTracer.TraceWarning("[DEVICEUI] [INPIPE] Unknown message: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                // The exception is traced and the line dropped, and the reader loop goes on with
                // the next line.
                GarlanixTracer.TraceError($"[DEVICEUI] [INPIPE] Could not read message {line}: {e.Message}");
            }
        }

        /// <summary>
        /// Used by both plugin events; "state" must be present, while a missing plugin_guid gives
        /// null.
        /// </summary>
        static PluginInstalationStateEventArgs PluginState(JObject message)
        {
            return new PluginInstalationStateEventArgs(message["state"].ToObject<PluginOnboardingInstallerStates>(), (string)message["plugin_guid"]);
        }
    }
}
