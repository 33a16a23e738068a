// Stand-in of the device manager, the maker's background service that drives the devices (not part
// of the project). It plays the manager's side for the parts that talk to it: a WebSocket server on
// ws://localhost:10134 for the Office add-ins, and the manager's named pipe for the overlay and the
// device pages. It prints what it receives and sends the dial, button and thumbwheel events typed on
// its standard input, and the JSON lines typed for the device pages to the UI's pipe.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace DeviceManager
{
    /// <summary>
    /// One add-in connection: registers, announces its tool, receives the events.
    /// </summary>
    class AddInSession : WebSocketBehavior
    {
        static int _lastSessionId;
        public static readonly ConcurrentDictionary<string, AddInSession> Registered = new ConcurrentDictionary<string, AddInSession>();

        public string SessionId { get; private set; }
        public string Tool { get; private set; } = "";

        protected override void OnMessage(MessageEventArgs e)
        {
            Console.WriteLine("[ws] " + e.Data);
            JObject message = JObject.Parse(e.Data);
            switch ((string)message["message_type"])
            {
                case "register":
                    SessionId = Interlocked.Increment(ref _lastSessionId).ToString();
                    Registered[SessionId] = this;
                    Send(JsonConvert.SerializeObject(new { message_type = "register_ack", session_id = SessionId }));
                    Console.WriteLine($"[ws] registered {message["plugin_guid"]} as session {SessionId}");
                    break;
                case "tool_change":
                    Tool = (string)message["tool_id"];
                    break;
            }
        }

        protected override void OnClose(CloseEventArgs e)
        {
            if (SessionId != null)
                Registered.TryRemove(SessionId, out _);
        }

        public void SendEvent(string messageType, object fields)
        {
            JObject message = JObject.FromObject(fields);
            message.AddFirst(new JProperty("session_id", SessionId));
            message.AddFirst(new JProperty("message_type", messageType));
            string text = message.ToString(Formatting.None);
            Send(text);
            Console.WriteLine($"[ws] sent to session {SessionId}: {text}");
        }
    }

    static class Program
    {
        const string Usage = "commands: turn <option> <delta> <ratchet_delta> [tool] | touch | release | click <task_id> [down|up|repeat] | wheel <task_id> <delta> [start|continue|stop] | deactivate | ui <json line> | quit";

        static void Main()
        {
            var server = new WebSocketServer("ws://localhost:10134");
            server.AddWebSocketService<AddInSession>("/");
            server.Start();
            Console.WriteLine("device manager stand-in: WebSocket on ws://localhost:10134");

            string pipeName = "FenleRix{43934ff4-74ad-4df3-aabf-d1a70657cdbc-" + Process.GetCurrentProcess().SessionId + "}";
            new Thread(() => ServePipe(pipeName)) { IsBackground = true }.Start();
            Console.WriteLine("device manager stand-in: pipe " + pipeName);
            Console.WriteLine(Usage);

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    if (line.StartsWith("ui "))
                        SendToUI(line.Substring(3).Trim());
                    else
                        Command(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine(Usage);
                }
            }
            if (line == null)
                Thread.Sleep(Timeout.Infinite);
            server.Stop();
        }

        static void Command(string[] words)
        {
            if (words.Length == 0)
                return;
            if (!new[] { "turn", "touch", "release", "click", "wheel", "deactivate" }.Contains(words[0]))
                throw new FormatException();
            foreach (AddInSession session in AddInSession.Registered.Values)
            {
                switch (words[0])
                {
                    case "turn":
                        session.SendEvent("crown_turn_event", new
                        {
                            delta = int.Parse(words[2]),
                            ratchet_delta = int.Parse(words[3]),
                            task_options = new { current_tool = words.Length > 4 ? words[4] : session.Tool, current_tool_option = words[1] }
                        });
                        break;
                    case "touch":
                    case "release":
                        session.SendEvent("crown_touch_event", new { touch_state = words[0] == "touch" ? 1 : 0 });
                        break;
                    case "click":
                        session.SendEvent("controlid_click_event", new { task_id = words[1], state = words.Length > 2 ? words[2] : "down" });
                        break;
                    case "wheel":
                        session.SendEvent("thumbwheel_turn_event", new { task_id = words[1], delta = int.Parse(words[2]), state = words.Length > 3 ? words[3] : "start" });
                        break;
                    case "deactivate":
                        session.SendEvent("deactivate_plugin", new { });
                        break;
                }
            }
            if (AddInSession.Registered.IsEmpty)
                Console.WriteLine("no add-in registered");
        }

        /// <summary>
        /// Writes one message (a reply or an event) to the UI's own pipe, where the main window
        /// listens.
        /// </summary>
        static void SendToUI(string message)
        {
            using (var pipe = new NamedPipeClientStream(".", "FenleRixUI{43934ff4-74ad-4df3-aabf-d1a70657cdbc-" + Process.GetCurrentProcess().SessionId + "}", PipeDirection.Out))
            {
                try
                {
                    pipe.Connect(2000);
                }
                catch (TimeoutException)
                {
                    Console.WriteLine("[ui] no UI listening");
                    return;
                }
                using (var writer = new StreamWriter(pipe))
                    writer.WriteLine(message);
            }
            Console.WriteLine("[ui] sent " + message);
        }

        /// <summary>
        /// Accepts client after client on the manager's pipe and prints each line each one sends.
        /// </summary>
        static void ServePipe(string pipeName)
        {
            while (true)
            {
                var pipe = new NamedPipeServerStream(pipeName, PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances);
                pipe.WaitForConnection();
                new Thread(() =>
                {
                    using (var reader = new StreamReader(pipe))
                    {
                        string received;
                        while ((received = reader.ReadLine()) != null)
                            Console.WriteLine("[pipe] " + received);
                    }
                }) { IsBackground = true }.Start();
            }
        }
    }
}
