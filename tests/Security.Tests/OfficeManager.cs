/*
 * Hosts a WebSocket endpoint on localhost port 10134 that add-ins connect to. It answers each
 * register message with an acknowledgement carrying the connection's session id and queues every
 * other message per connection. websocket-sharp creates one OfficeManager per connection, so
 * instance fields belong to one add-in while the static map links plugin GUIDs to those instances.
 * Tests call Start, find an add-in's instance with For once it registers, send events with Turn,
 * Click, Wheel or Event, and read replies with Next, NextUpdate or ToolAfter.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The device manager's WebSocket, opened by the tests on localhost:10134: acknowledges each
    /// add-in's register and keeps what each add-in sends.
    /// </summary>
    class OfficeManager : WebSocketBehavior
    {
        /// <summary>
        /// Filled from the server's connection threads and read by For on the test thread. A later
        /// register for the same GUID replaces the earlier instance.
        /// </summary>
        static readonly ConcurrentDictionary<string, OfficeManager> Registered = new ConcurrentDictionary<string, OfficeManager>();
        static WebSocketServer _server;

        public readonly BlockingCollection<JObject> Received = new BlockingCollection<JObject>();
        public JObject Register;

        public static void Start()
        {
            if (_server != null)
                return;
            _server = new WebSocketServer("ws://localhost:10134");
            _server.AddWebSocketService<OfficeManager>("/");
            _server.Start();
        }

        public static OfficeManager For(string pluginGuid)
        {
            // Polls every 100 ms for up to about 10 seconds. If the GUID never registers, the
            // indexer throws KeyNotFoundException.
            for (int i = 0; i < 100 && !Registered.ContainsKey(pluginGuid); i++)
                Thread.Sleep(100);
            return Registered[pluginGuid];
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            JObject message = JObject.Parse(e.Data);
            if ((string)message["message_type"] == "register")
            {
                Register = message;
                Registered[(string)message["plugin_guid"]] = this;
                // ID is this connection's session id, which the event methods below also send.
                Send("{\"message_type\":\"register_ack\",\"session_id\":\"" + ID + "\"}");
            }
            else
            {
                Received.Add(message);
            }
        }

        public void Event(string json)
        {
            Send(json);
        }

        public void Turn(string tool, string option, int delta, int ratchetDelta)
        {
            // Doubled braces are literal JSON braces. Turn("text", "textSize", 4, 1) sends delta 4
            // and ratchet_delta 1 with current_tool text and current_tool_option textSize.
            Send($"{{\"message_type\":\"crown_turn_event\",\"session_id\":\"{ID}\",\"delta\":{delta},\"ratchet_delta\":{ratchetDelta},\"task_options\":{{\"current_tool\":\"{tool}\",\"current_tool_option\":\"{option}\"}}}}");
        }

        public void Click(string task, string state = "down")
        {
            Send($"{{\"message_type\":\"controlid_click_event\",\"session_id\":\"{ID}\",\"task_id\":\"{task}\",\"state\":\"{state}\"}}");
        }

        public void Wheel(string task, int delta, string state = "start")
        {
            Send($"{{\"message_type\":\"thumbwheel_turn_event\",\"session_id\":\"{ID}\",\"task_id\":\"{task}\",\"delta\":{delta},\"state\":\"{state}\"}}");
        }

        /// <summary>
        /// The next message of the type, dropping others before it; null when none comes.
        /// </summary>
        public JObject Next(string messageType, int milliseconds = 3000)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            // Each wait uses the time left before the deadline, floored at 0, because TryTake
            // treats -1 as waiting forever and rejects other negative values. Messages of other
            // types are taken and thrown away.
            while (Received.TryTake(out JObject message, Math.Max(0, (int)(until - DateTime.Now).TotalMilliseconds)))
                if ((string)message["message_type"] == messageType)
                    return message;
            return null;
        }

        /// <summary>
        /// The option name and value of the next tool_update, as "tool/option=value".
        /// </summary>
        public string NextUpdate()
        {
            JObject update = Next("tool_update");
            Assert.NotNull(update);
            // Only the first entry of tool_options is read. For tool_id text, name textSize and
            // value 22, the result is text/textSize=22.
            return $"{update["tool_id"]}/{update["tool_options"][0]["name"]}={update["tool_options"][0]["value"]}";
        }

        /// <summary>
        /// The tool the add-in announces after the selection; null when it announces none.
        /// </summary>
        public string ToolAfter(Action select)
        {
            // Clearing first means a tool_change queued before the selection cannot be taken as
            // its answer.
            Clear();
            select();
            return (string)Next("tool_change", 2500)?["tool_id"];
        }

        public void Clear()
        {
            // TryTake without a timeout returns false at once on an empty queue, which ends the
            // loop.
            while (Received.TryTake(out _))
            {
            }
        }

        public static void Eventually(Func<bool> condition)
        {
            // Checks the condition every 100 ms for about 5 seconds, then asserts it once more. A
            // late success still passes, and a failure is reported by xUnit.
            for (int i = 0; i < 50 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }
    }
}
