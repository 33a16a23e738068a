/*
 * Plays the device manager's end of a named pipe so tests can read, one line at a time, what a
 * client writes to it. Start launches a background thread that accepts a connection and queues
 * each line it reads. Next takes lines from that queue in arrival order.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace Security.Tests
{
    /// <summary>
    /// The device manager's side of its pipe, opened by the tests: collects each line a client
    /// writes.
    /// </summary>
    static class ManagerPipe
    {
        static readonly BlockingCollection<string> Lines = new BlockingCollection<string>();
        static Thread _server;

        public static void Start()
        {
            // Later calls return at once, so several tests can call Start and still share one
            // server.
            if (_server != null)
                return;
            // The current session id is appended to the fixed name, so the pipe is found only
            // under the name built for this session.
            string name = "FenleRix{43934ff4-74ad-4df3-aabf-d1a70657cdbc-" + Process.GetCurrentProcess().SessionId + "}";
            _server = new Thread(() =>
            {
                using (var pipe = new NamedPipeServerStream(name, PipeDirection.In))
                {
                    // Only one connection is accepted. When that client closes, ReadLine returns
                    // null and the thread ends.
                    pipe.WaitForConnection();
                    using (var reader = new StreamReader(pipe))
                        for (string line; (line = reader.ReadLine()) != null;)
                            Lines.Add(line);
                }
            }) { IsBackground = true };
            _server.Start();
        }

        public static string Next()
        {
            // Waits up to 10 seconds for a line, then fails the test with a TimeoutException.
            if (!Lines.TryTake(out string line, TimeSpan.FromSeconds(10)))
                throw new TimeoutException("nothing arrived on the manager's pipe");
            return line;
        }
    }
}
