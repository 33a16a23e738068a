/*
 * Connects PowerPoint to a local WebSocket manager, receives JSON controller events (crown turns,
 * thumbwheel turns and button clicks) and applies them to the active presentation. wrapperUpdateUI
 * runs on the socket's message thread, filters the events and adds them to a shared queue. A 70 ms
 * timer drains that queue, merging runs of similar events so each tick applies one summed change
 * through updateUIWithDeserializedData. A 30 s timer rebuilds the connection when the socket is no
 * longer alive. Outgoing tool_change and tool_update messages carry the session id taken from the
 * manager's register_ack reply. init starts both timers and then makes the first connection.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using WebSocketSharp;
using GarlanixOffice;

namespace IxvoLio
{
    class MyWebSocket
    {
        public static string host1 = "wss://echo.websocket.org";
        /// <summary>
        /// Address of the manager; connectWithManager opens a new socket to it on the first
        /// connection and on every reconnect.
        /// </summary>
        public static string host = "ws://localhost:10134";
        /// <summary>
        /// The one shared socket. connectWithManager replaces it, and the watchdog sets it to null
        /// before reconnecting. A send made while it is null throws, and the sending method's own
        /// catch handles that.
        /// </summary>
        static WebSocket client;
        /// <summary>
        /// Queue of pending controller events. wrapperUpdateUI adds to it and timer_Elapsed drains
        /// it. Both lock on this list object, so the field must keep pointing at the same list.
        /// </summary>
        public static List<IxtarelCrownRootObject> crownObjectList = new List<IxtarelCrownRootObject>();

       [System.Runtime.InteropServices.DllImport("kernel32.dll")]
       public extern static bool ProcessIdToSessionId(UInt32 dwProcessID, Int32 pSessionID);


       /// <summary>
       /// Win32 call that returns the session id attached to the physical console.
       /// connectWithManager compares it with this process's session before registering.
       /// </summary>
       [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
       public extern static int WTSGetActiveConsoleSessionId();
        /// <summary>
        /// Sends a tool_update message with exactly one option and its new value, for example tool
        /// "text", option "textSize", value "21". Serialization and send errors, including a null
        /// socket, are traced and not rethrown.
        /// </summary>
        public static void ReportToolOptionDataValueChange(string tool, string toolOption, string value)
        {
            

            ToolUpdateRootObject toolUpdateObj = new ToolUpdateRootObject
            {
                tool_id = tool,
                message_type = "tool_update",
                session_id = ThisAddIn.sessionId,
                show_overlay = "true",
                tool_options = new List<ToolOption>
                {
                    new ToolOption
                    {
                        name = toolOption,
                        value = value
                    }
                }
            };


            try
            {
                var jsonConvert = JsonConvert.SerializeObject(toolUpdateObj);
                client.Send(jsonConvert);
                Trace.TraceInformation("MyWebSocket.ReportToolOptionDataValueChange - Tool:{0}, Tool option:{1}, Value:{2} ", tool, toolOption, value);
            }
            catch (Exception e)
            {
                Trace.TraceError("MyWebSocket.ReportToolOptionDataValueChange - Exception {0}", e);
            }


        }
        /// <summary>
        /// Tells the manager which tool context is now active; after registration this is
        /// "nothing". Failures are only traced.
        /// </summary>
        public static void toolChange(string contextName)
        {
            try
            {
                ToolChangeObject toolChangeObject = new ToolChangeObject();
                toolChangeObject.message_type = "tool_change";
                toolChangeObject.session_id = ThisAddIn.sessionId;
                toolChangeObject.tool_id = contextName;


                var jsonConvert = JsonConvert.SerializeObject(toolChangeObject);
                client.Send(jsonConvert);
            }
            catch (Exception e)
            {
                Trace.TraceError("MyWebSocket.toolChange - Exception {0}", e);
            }
        }

        public static void closePowerPoint()
        {
            Trace.TraceInformation("MyWebSocket.closePowerPoint");
        }
        /// <summary>
        /// connectWithManager routes the socket's error and open events to this method and to
        /// openUI; both only write to the trace log.
        /// </summary>
        public static void displayError(String msg)
        {
            Trace.TraceInformation("MyWebSocket.displayError - message: {0}",msg);
        }


        public static void openUI(String msg)
        {
            Trace.TraceInformation("MyWebSocket.openUI - message: {0}", msg);
        }


        /// <summary>
        /// Applies one event, possibly merged from several, to PowerPoint. Clicks and thumbwheel
        /// turns go to processTasks. Crown turns are routed by current_tool, then
        /// current_tool_option, to text, image, chart, table or presentation-wide handlers.
        /// Exceptions from the Office calls, such as a selection without text, are traced and the
        /// event is dropped.
        /// </summary>
        public static void updateUIWithDeserializedData(IxtarelCrownRootObject crownRootObject)
        {
            // if plugin is in deactivated state just return
            if (crownRootObject.message_type == "deactivate_plugin") return;

            PowerPointFeatures pptFeatures = new PowerPointFeatures();

            
            
            try
            {
                // ControlId click-buttons ... e..g S1, FN, ES, etc.
                if (crownRootObject.message_type == "controlid_click_event")
                {
                    String task = crownRootObject.task_id;
                    // A click always counts as one step, because timer_Elapsed has already
                    // overwritten its delta with zero.
                    int delta = 1;
                    processTasks(task, delta);
                }
                // Thumbwheel turns...
                if (crownRootObject.message_type == "thumbwheel_turn_event")
                {
                    String task = crownRootObject.task_id;
                    int delta = crownRootObject.delta;
                    processTasks(task, delta);
                }
                if (crownRootObject.message_type == "crown_turn_event")
                {
                    

                    if (crownRootObject.task_options.current_tool == "text")
                    {
                        if (crownRootObject.task_options.current_tool_option == "textSize")
                        {
                            // The cast expects the active selection to hold text. Otherwise the
                            // Office call throws and the outer catch traces it.
                            Microsoft.Office.Interop.PowerPoint.TextRange oTr = (Microsoft.Office.Interop.PowerPoint.TextRange)Globals.ThisAddIn.Application.ActiveWindow.Selection.TextRange;

                            oTr.Select();
                            var oldSize = oTr.Font.Size;
                            var newSize = oldSize + crownRootObject.delta;
                            try
                            {
                                // Size moves by the summed crown delta, not by ratchets: 18 pt
                                // with a merged delta of 3 becomes 21 pt, and 21 is reported. If
                                // PowerPoint rejects the size, the inner catch swallows the error
                                // and nothing is reported.
                                oTr.Font.Size = oTr.Font.Size + crownRootObject.delta;
                                ReportToolOptionDataValueChange("text", "textSize", oTr.Font.Size.ToString());
                            }
                            catch (Exception ex)
                            {
                                String errorText = ex.Message;
                            }
                        }
                        else if (crownRootObject.task_options.current_tool_option == "alignment")
                        {
                            // This return leaves the whole method. Merged ratchets can cancel out,
                            // for example +1 and -1 give 0, and then no alignment change is made.
                            if (crownRootObject.ratchet_delta == 0) return;

                            pptFeatures.UpdateParagraphAlignment(crownRootObject.ratchet_delta);

                        }
                        else if (crownRootObject.task_options.current_tool_option == "fontWeight")
                        {

                            Microsoft.Office.Interop.PowerPoint.TextRange oTr = (Microsoft.Office.Interop.PowerPoint.TextRange)Globals.ThisAddIn.Application.ActiveWindow.Selection.TextRange;

                            oTr.Select();
                            // A forward ratchet sets bold, a backward one clears it.
                            if (crownRootObject.ratchet_delta == 0) return;
                            oTr.Font.Bold = crownRootObject.ratchet_delta > 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                            ReportToolOptionDataValueChange("text", "fontWeight", "0");

                        }

                    }
                    else if (crownRootObject.task_options.current_tool == "image")
                    {
                        switch (crownRootObject.task_options.current_tool_option)
                        {
                            case "rotate":
                                
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    // The ratchet sum is converted to float and passed as the
                                    // angle.
                                    pptFeatures.RotateSelectedShape(crownRootObject.ratchet_delta);
                                }
                                break;
                            case "size":
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    // The ratchet sum is passed unchanged as the scale factor.
                                    pptFeatures.ScaleSelectedShape(crownRootObject.ratchet_delta);
                                }
                                break;
                        }

                    }
                    else if (crownRootObject.task_options.current_tool == "chart")
                    {
                        if (crownRootObject.task_options.current_tool_option == "size")
                        {
                            if (crownRootObject.ratchet_delta == 0) return;
                          
                            
                            // Charts use the same shape scaling as images.
                            pptFeatures.ScaleSelectedShape(crownRootObject.ratchet_delta);
                            
                        }

                    }
                    else if (crownRootObject.task_options.current_tool == "table")
                    {
                        
                        // Table changes need a nonzero ratchet sum. tableStyle goes to the
                        // grouped-table method and tableColor to the child-table method, and each
                        // also receives the option name. Other options are ignored.
                        if (crownRootObject.ratchet_delta != 0)
                        {
                            switch (crownRootObject.task_options.current_tool_option)
                            {
                                case "tableStyle":
                                    pptFeatures.UpdateGroupedTableLayout(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                    break;
                                case "tableColor":
                                    pptFeatures.UpdateChildTableLayout(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                    break;
                            }
                        }

                    }
                    else if (crownRootObject.task_options.current_tool == "nothing")
                    {
                        

                        // With the "nothing" tool, the option picks a presentation-wide setting
                        // (theme, colour, layout or font), stepped by the ratchet sum through
                        // ThisAddIn. Unknown options do nothing.
                        switch (crownRootObject.task_options.current_tool_option)
                        {
                            case "theme":
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    ThisAddIn.UpdateTheme(crownRootObject.ratchet_delta);
                                }
                                break;
                            case "colour":
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    ThisAddIn.UpdateThemeColor(crownRootObject.ratchet_delta);
                                }
                                break;
                            case "layout":
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    ThisAddIn.UpdateLayout(crownRootObject.ratchet_delta);
                                }
                                break;
                            case "font":
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    ThisAddIn.UpdateThemeFont(crownRootObject.ratchet_delta);
                                }
                                break;
                        }

                    }
                }
            }

            catch (Exception e)
            {
                Trace.TraceError("MyWebSocket.updateUIWithDeserializedData - Exception {0}", e);
            }
        }
        /// <summary>
        /// Runs a named task for clicks and thumbwheel turns. For zoom and zOrder, the sign of
        /// delta sets the direction; the other tasks ignore delta. Exceptions are swallowed without
        /// tracing, and unknown task names do nothing.
        /// </summary>
        public static void processTasks(string task, int delta)
        {
            try
            {
                var steps = delta;
                switch (task)
                {
                    case "zoom":
                        if (delta != 0)
                        {
                            // Converts the thumbwheel delta into zoom steps in units of 30,
                            // rounded away from zero. Because delta / pressed divides by a double,
                            // 45 gives ceil(1.5) = 2, -45 gives floor(-1.5) = -2, and 10 gives 1.
                            // Any nonzero delta therefore yields at least one step.
                            int magInterval = 30;
                            double pressed = magInterval;
                            if (delta < 0) steps = (int)Math.Floor((double)(delta / pressed));
                            if (0 < delta) steps = (int)Math.Ceiling((double)(delta / pressed));
                            if (steps != 0)

                            {
                                ThisAddIn.UpdateZoom(steps);
                            }

                        }
                        break;

                    case "zOrder":
                        // A click (delta 1) brings the shape forward, a negative thumbwheel delta
                        // sends it backward, and zero does nothing.
                        if (delta < 0)
                        {
                            ThisAddIn.SendBackward();
                        }
                        else if (0 < delta)
                        {
                            ThisAddIn.BringForward();
                        }
                        break;
                    case "bringToFront":
                        ThisAddIn.BringToFront();
                        break;
                    case "sendToBack":
                        ThisAddIn.SendToBack();
                        break;
                    case "bringForward":
                        ThisAddIn.BringForward();
                        break;
                    case "sendBackward":
                        ThisAddIn.SendBackward();
                        break;
                    // Zoom in and out buttons
                    case "zoomIn":
                        ThisAddIn.UpdateZoom(1);
                        break;
                    case "zoomOut":
                        ThisAddIn.UpdateZoom(-1);
                        break;
                    case "save":
                        ThisAddIn.saveDocument();
                        break;
                }

            }
            catch (Exception e)
            {
                string exp = e.Message;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on thread-pool threads, so both handlers run off the
        /// Office UI thread and ticks can overlap. The timers are not kept in fields, so calling
        /// this again adds a second pair working on the same queue.
        /// </summary>
        public static void SetupUIRefreshTimer()
        {
            // Create a timer with a 70ms interval
            System.Timers.Timer aTimer = new System.Timers.Timer(70); 
            // Hook up the Elapsed event for the timer. 
            aTimer.Enabled = true;
            aTimer.Elapsed += timer_Elapsed;

            aTimer.Start();

            System.Timers.Timer aTimer3 = new System.Timers.Timer(30000);
            // Hook up the Elapsed event for the timer. 
            aTimer3.Enabled = true;
            aTimer3.Elapsed += timer_Elapsed3;

            aTimer3.Start();
        }
        /// <summary>
        /// Watchdog run every 30 s. If the socket is no longer alive, it is dropped and a new
        /// connection is made.
        /// </summary>
        public static void timer_Elapsed3(Object sender, ElapsedEventArgs e)
        {
            if (client.IsAlive == false)
            {
                client = null;
                // Set before reconnecting because register_ack can arrive on the socket thread as
                // soon as the connection opens. The flag makes that acknowledgement send
                // tool_change "nothing".
                ThisAddIn.sendContextChange = true;
                connectWithManager();
            }
            else
            {
                String temp = "connection is alive";
            }
        }
        /// <summary>
        /// Takes the first queued event and merges the events that follow it if they are of the
        /// same kind: crown turns sharing a tool option, or thumbwheel turns sharing a task. The
        /// first event object carries the sums and is applied once. Ticks may overlap and the
        /// socket thread adds to the queue, so a tick holds the queue's lock until it is applied.
        /// </summary>
        public static void timer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            lock (crownObjectList)
            try
            {
                int deltaSum = 0;
                int ratchetDeltaSum = 0;
                if (crownObjectList == null || crownObjectList.Count == 0)
                {
                    return;
                }

                // The head event object is reused to carry the merged sums. It stays referenced
                // here after it is removed from the list.
                IxtarelCrownRootObject crownRootObject = crownObjectList[0];
                int aggregateCount = 0;
                switch (crownObjectList[0].message_type)
                {
                    case "crown_turn_event":
                        String toolOption = crownObjectList[0].task_options.current_tool_option;

                        // Index i stays 0: each matching event is removed and the next one shifts
                        // into slot 0. The loop stops at the first non-crown event, or breaks at a
                        // crown event with a different tool option, which stays queued. For
                        // example, queued textSize +1, textSize +2, alignment +1 apply textSize
                        // with delta 3 on this tick and alignment on the next.
                        for (int i = 0; i < crownObjectList.Count && crownObjectList[i].message_type == "crown_turn_event"; )
                        {
                            if (crownObjectList[0].message_type == "crown_turn_event")
                            {

                                if (toolOption == crownObjectList[i].task_options.current_tool_option)
                                {
                                    deltaSum += crownObjectList[i].delta;
                                    ratchetDeltaSum += crownObjectList[i].ratchet_delta;
                                }
                                else
                                {
                                    break;
                                }
                                aggregateCount++;
                                crownObjectList.RemoveAt(i);
                            }
                        }
                        break;
                    case "controlid_click_event":
                        // Clicks are never merged, so one click is applied per tick. The zero sums
                        // overwrite its delta, and updateUIWithDeserializedData does not use delta
                        // for clicks.
                        crownObjectList.RemoveAt(0);
                        break;
                    case "thumbwheel_turn_event":
                        // Thumbwheel runs merge while task_id matches. Only delta is summed, so
                        // the merged object's ratchet_delta becomes 0.
                        String task_id = crownObjectList[0].task_id;
                        for (int i = 0; i < crownObjectList.Count && crownObjectList[i].message_type == "thumbwheel_turn_event"; )
                        {
                            if (crownObjectList[0].message_type == "thumbwheel_turn_event")
                            {

                                if (task_id == crownObjectList[i].task_id)
                                {
                                    deltaSum += crownObjectList[i].delta;
                                }
                                else
                                {
                                    break;
                                }
                                aggregateCount++;
                                crownObjectList.RemoveAt(i);
                            }
                        }
                        break;
                    default:
                        // Any other type at the head empties the whole queue. The head object is
                        // still passed on below, with zero sums.
                        crownObjectList.Clear();
                        break;
                }

                
                // The totals replace the head's own values. They already include those values,
                // because each loop starts at index 0.
                crownRootObject.delta = deltaSum;
                crownRootObject.ratchet_delta = ratchetDeltaSum;

                updateUIWithDeserializedData(crownRootObject);
                
                return;

            }
            catch (Exception ex)
            {
                String checkErr = ex.Message;
                
                Trace.TraceError("MyWebSocket.timer_Elapsed - Exception {0}", ex);

                Trace.TraceError("Exception caught when processing", ex);
            }
        }


        /// <summary>
        /// Handles each incoming text message on the socket thread. Events are queued only in these
        /// cases: crown turns with a non-empty tool option, clicks in state down or repeat, and
        /// thumbwheel turns in state start or continue. A click in state up, for instance, is
        /// dropped. Of the other message types, only register_ack is acted on. Deserialization
        /// errors are not caught here.
        /// </summary>
        public static void wrapperUpdateUI(String msg)
        {

            IxtarelCrownRootObject crownRootObject = JsonConvert.DeserializeObject<IxtarelCrownRootObject>(msg);
            if ((crownRootObject.message_type == "crown_turn_event" && crownRootObject.task_options.current_tool_option != "") ||
                    (crownRootObject.message_type == "controlid_click_event" && (crownRootObject.state == "down" || crownRootObject.state == "repeat")) ||
                (crownRootObject.message_type == "thumbwheel_turn_event" && (crownRootObject.state == "start" || crownRootObject.state == "continue")))
            {
                lock (crownObjectList)
                {
                    crownObjectList.Add(crownRootObject);
                }
                return;
            }
            else
            {
                if (crownRootObject.message_type == "register_ack") {
                    // This session id tags every later tool_update and tool_change message.
                    ThisAddIn.sessionId = crownRootObject.session_id;

                    ThisAddIn.lastcontext = "";
                    Microsoft.Office.Interop.PowerPoint.Application slideApp = Globals.ThisAddIn.Application;

                     // The flag is consumed here, so only the first acknowledgement after it was
                     // set sends the message. Both version branches send the same tool_change
                     // "nothing".
                     if (ThisAddIn.sendContextChange == true)
                     {
                            ThisAddIn.sendContextChange = false;
                            if (ThisAddIn.applicationVersion == 14)
                            {

                             toolChange("nothing");

                        }
                         else
                         {
                            toolChange("nothing");
                        }

                     }
                }

            }
        }

       

        /// <summary>
        /// Creates a new socket to host, wires its open, error and message events, connects, and
        /// then builds a register message with this process's id. Exceptions are swallowed, and a
        /// socket that ends up not alive is replaced on a later watchdog tick.
        /// </summary>
        public static void connectWithManager()
        {
            try
            {
                client = new WebSocket(host);
                client.OnOpen += (ss, ee) =>
                    openUI(string.Format("Connected to {0} successfully", host));

                client.OnError += (ss, ee) =>

                        displayError("Error: " + ee.Message);
                

                client.OnMessage += (ss, ee) =>
                    wrapperUpdateUI(ee.Data);
                // Connect in WebSocketSharp blocks until the handshake finishes, so the register
                // message below is sent after the connection attempt ends.
                client.Connect();
                System.Diagnostics.Process thisProc = System.Diagnostics.Process.GetCurrentProcess();

                IxtarelRegisterRootObject ixtarelRegisterRootObject = new IxtarelRegisterRootObject();
                ixtarelRegisterRootObject.message_type = "register";

                // A fixed plugin identifier, sent with every registration.
                ixtarelRegisterRootObject.plugin_guid = "abc9594a-1092-4a3a-8a1d-d05e602a10b8";
                ixtarelRegisterRootObject.PID = Convert.ToInt32(thisProc.Id);
                var jsonConvert = JsonConvert.SerializeObject(ixtarelRegisterRootObject);
                ixtarelRegisterRootObject.PID = Convert.ToInt32(thisProc.Id);

                int sessionIDActiveConsole = WTSGetActiveConsoleSessionId();

                int sessionIDCurrentProcess = System.Diagnostics.Process.GetCurrentProcess().SessionId;
                // Registration is sent only when this process runs in the active console session.
                // In any other session the socket stays open, but no register_ack arrives and no
                // session id is set.
                if (sessionIDCurrentProcess == sessionIDActiveConsole)
                {
                    client.Send(jsonConvert);
                }
                else
                {
                    Trace.TraceInformation("Inactive user session. Skipping connect");
                }
                


            }
            catch (Exception ex)
            {
                String temp = ex.Message;
            }
        }
        /// <summary>
        /// Starts the refresh timers first, so queued events are drained once messages begin to
        /// arrive, and then connects. Any exception is swallowed.
        /// </summary>
        public static void init()
        {
            try
            {
                // Starts a timer to refresh the UI
                SetupUIRefreshTimer(); 


                connectWithManager();
            }
            catch (Exception ex)
            {
                String exStr = ex.Message;

            }
        }
    }
}
