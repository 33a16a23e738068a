/*
 * Connects Excel to a local WebSocket manager and applies the crown, thumbwheel and click events
 * it sends to the workbook. connectWithManager opens the socket, sends each incoming message to
 * wrapperUpdateUI, and sends a register message; the register_ack reply sets the session id that
 * later tool_update and tool_change messages carry. wrapperUpdateUI queues turn and press events
 * in crownObjectList, and release events clear ThisAddIn.processing. A 70 ms timer merges queued
 * events and hands one to updateUIWithDeserializedData, which picks a scroll, zoom, sheet, table
 * or chart action by tool and option. Those actions step through ordered lists on ThisAddIn, keep
 * their position in ThisAddIn's last-drawn state and report each result back over the socket,
 * while two slower timers watch the active chart and reconnect a dead socket.
 */
using GarlanixOffice;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using WebSocketSharp;
using WebSocketSharp.Server;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json;
using Excel = Microsoft.Office.Interop.Excel;
using System.Timers;
using MelleRen;

namespace MelleRen
{
    /// <summary>
    /// All members are static, so the socket, the event queue and the timers are shared by every
    /// caller in the process. The class has two threads of input: the socket's message thread,
    /// which runs wrapperUpdateUI, and the thread-pool threads of the three timers, which do the
    /// Excel work.
    /// </summary>
    class MyWebSocket
    {
        /// <summary>
        /// Endpoint of the manager. connectWithManager reads it on each attempt, including the
        /// reconnects started by timer_Elapsed3.
        /// </summary>
        public static string host = "ws://localhost:10134";
        /// <summary>
        /// The one socket every Send in this class goes through. connectWithManager replaces it,
        /// and timer_Elapsed3 sets it to null just before doing so. ReportSheetNavigation,
        /// ReportCreateChart and toolChange catch a failed Send, while
        /// ReportToolOptionDataValueChange lets it reach its caller.
        /// </summary>
        static WebSocket client;
        /// <summary>
        /// Queue of pending input events. wrapperUpdateUI adds to its tail on the socket thread and
        /// timer_Elapsed removes from its head on a timer thread. Both sides lock on this list
        /// object, so it must not be reassigned.
        /// </summary>
        public static List<IxtarelCrownRootObject> crownObjectList = new List<IxtarelCrownRootObject>();
        public static System.Windows.Forms.Timer uirefresh_timer;
        public const int uirefresh_timer_interval = 2;
        private const int VK_NUMLOCK = 0x90;
        private const byte KEYEVENTF_KEYUP = 0x2;

        public static DateTime dt1 = DateTime.Now;
        public static DateTime dt2 = DateTime.Now;

        [DllImport("kernel32.dll")]
        public static extern bool ProcessIdToSessionId(uint dwProcessID, int pSessionID);

        /// <summary>
        /// connectWithManager compares this console session id with the current process's session
        /// id before it sends the register message.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern int WTSGetActiveConsoleSessionId();

        [DllImport("coredll.dll")]
        public static extern void keybd_event(int vk, byte bScan, int dwFlags, int dwExtraInfo);
        
        [DllImport("coredll.dll")]
        public static extern short GetKeyState(int nVirtKey); 

        #region fake_test-methods
        /// <summary>
        /// connectWithManager wires the socket's OnClose event to this method. Its body only stores
        /// a local, so a close has no effect here, and timer_Elapsed3 notices the dead socket on
        /// its next 30-second check.
        /// </summary>
        public static void closeExcel()
        {
            string temp = "one";
        }
        public static void displayError(string msg)
        {
            string temp = msg;
        }
        public static void openUI(string msg)
        {
            string temp = msg;
        }

        #endregion

        /// <summary>
        /// Sends a tool_update for the "cell" tool with the caller's option list and with
        /// sendKeyValue in play_task. show_overlay is the string "true", not a boolean. Any
        /// failure, including a null socket before the first connection, is caught and dropped, so
        /// the caller gets no sign that nothing was sent.
        /// </summary>
        public static void ReportSheetNavigation(List<ToolOption> toolOptionList, string sendKeyValue)
        {
            try
            {
                ToolUpdateRootObject obj = new ToolUpdateRootObject();

                obj.tool_id = "cell";
                obj.message_type = "tool_update";
                obj.session_id = ThisAddIn.sessionId;
                obj.show_overlay = "true";
                obj.tool_options = toolOptionList;
                obj.play_task = sendKeyValue;

                string jsonText = JsonConvert.SerializeObject(obj);
                client.Send(jsonText);
            }
            catch (Exception ex) { string temp = ex.Message; }
        }

        /// <summary>
        /// Builds the same message as ReportSheetNavigation except that tool_id is "dataCell". That
        /// is the tool under which updateUIWithDeserializedData handles createChart and
        /// createTable.
        /// </summary>
        public static void ReportCreateChart(List<ToolOption> toolOptionList, string sendKeyValue)
        {
            try
            {
                ToolUpdateRootObject obj = new ToolUpdateRootObject();

                obj.tool_id = "dataCell";
                obj.message_type = "tool_update";
                obj.session_id = ThisAddIn.sessionId;
                obj.show_overlay = "true";
                obj.tool_options = toolOptionList;
                obj.play_task = sendKeyValue;

                string jsonText = JsonConvert.SerializeObject(obj);
                client.Send(jsonText);
            }
            catch (Exception ex) { string temp = ex.Message; }
        }

        /// <summary>
        /// Tells the manager that one option of one tool changed, as a tool_update with a single
        /// name/value option. In this class the value is "0" after a change was applied and "null"
        /// when nothing was done, for example when no chart is active. There is no try block:
        /// callers in this class reach it inside one, either directly or through timer_Elapsed, and
        /// a failed Send is logged or dropped there.
        /// </summary>
        public static void ReportToolOptionDataValueChange(string tool, string toolOption, string value)
        {
            ToolUpdateRootObject obj = new ToolUpdateRootObject
            {
                tool_id = tool,
                message_type = "tool_update",
                session_id = ThisAddIn.sessionId,
                show_overlay = "true",
                tool_options = new List<ToolOption>
                    {
                        new ToolOption { name = toolOption, value = value}
                    }
            };

            string jsonText = JsonConvert.SerializeObject(obj);
            // The trace runs only after Send returns, so a failed send leaves no trace line from
            // this method.
            client.Send(jsonText);
            Trace.TraceInformation("MyWebSocket.ReportToolOptionDataValueChange - " + "Tool:{0}, Tool option:{1}, Value:{2} ", tool, toolOption, value);
        }

        /// <summary>
        /// Sends a tool_change naming the context the manager should switch to, but never twice in
        /// a row for the same context. A call matching ThisAddIn.lastcontext is skipped. Example:
        /// toolChange("table") twice sends one message, and a later toolChange("cell") sends again.
        /// wrapperUpdateUI clears lastcontext on each register_ack, so the first change after
        /// registering is always sent.
        /// </summary>
        public static void toolChange(string contextName)
        {
            try
            {
                 if (ThisAddIn.lastcontext == contextName)
                 {
                     Trace.TraceInformation("MyWebSocket.toolChange - skipping tool change, same tool is already set {0}", contextName);
                     return;
                 }

                ToolChangeObject item1 = new ToolChangeObject();
                item1.message_type = "tool_change";
                item1.session_id = ThisAddIn.sessionId;
                item1.tool_id = contextName;
                string jsonText = JsonConvert.SerializeObject(item1);
                client.Send(jsonText);

                // lastcontext is written only after Send returns. If Send throws, the catch keeps
                // the old value, so the next call with the same context tries again.
                ThisAddIn.lastcontext = contextName;

                Trace.TraceInformation("MyWebSocket.toolChange({0})", contextName);
            }
            catch (Exception ex)
            {
                string temp = ex.Message;
                Trace.TraceError("MyWebSocket.toolChange - Exception {0}", temp);
            }
        }

        /// <summary>
        /// Applies the color at index to the remembered chart. An index outside the list throws
        /// ArgumentOutOfRangeException to the caller, which DrawChartColor catches. With no
        /// remembered chart, the color is read but not applied.
        /// </summary>
        public static void UpdateChartControlColor(List<int> list_chart_color, int index)
        {
            int color = list_chart_color[index];
            if (ThisAddIn.lastDrawnChart != null)
            {
                ThisAddIn.lastDrawnChart.ChartColor = color;
            }
        }

        /// <param name="ratchetDelta">
        /// Zero if crown wasn't ratcheted.
        /// More than zero if ratchete in +ve direction
        /// Less than zero if ratchete in -ve direction
        /// </param>
        public static void DrawChartColor(string currentTool, int ratchetDelta)
        {
            // Steps the chart color one place through ixtarelTopLevelChartColorList. Only the sign
            // of ratchetDelta counts: +3 moves one place like +1, and zero applies the current
            // color again. The position comes from searching the list for the chart's current
            // ChartColor, so a color that is not in the list restarts at entry 0.
            List<int> color_list = ThisAddIn.ixtarelTopLevelChartColorList;
            try
            {
                // The active chart, if there is one, becomes lastDrawnChart; otherwise the chart
                // remembered from an earlier call is used. With neither, reading ChartColor below
                // throws and the catch logs it.
                Microsoft.Office.Interop.Excel.Chart chart = Globals.ThisAddIn.Application.ActiveChart;
                if (chart != null)
                {
                    ThisAddIn.lastDrawnChart = chart;
                }
                // Example with four colors: lastIdx is 3. A forward step from index 3 gives 4,
                // which wraps to 0, and a backward step from 0 gives -1, which wraps to 3. An
                // empty list gives lastIdx -1, the fallback to index 0 throws, and the catch logs
                // it.
                int lastIdx = color_list.Count - 1;
                
                int objIndex = color_list.IndexOf(ThisAddIn.lastDrawnChart.ChartColor);
                if (objIndex != -1)
                {
                    Trace.TraceInformation("MyWebSocket.DrawChartColor - Found current color {0}", color_list[objIndex]);
                    if (ratchetDelta > 0)
                    {
                      objIndex += 1;
                    }
                    else if (ratchetDelta < 0)
                    {
                       objIndex -= 1;
                    }
                    if (objIndex < 0)
                    {
                        objIndex = lastIdx;
                    }
                    else if (objIndex > lastIdx)
                    {
                        objIndex = 0;
                    }
                    UpdateChartControlColor(color_list, objIndex);
                }
                else
                {
                    Trace.TraceWarning("MyWebSocket.DrawChartColor - Could not find the current color");
                    UpdateChartControlColor(color_list, 0);
                }
                // The change is reported under the fixed option name "changeColor", whatever tool
                // option led here.
                ReportToolOptionDataValueChange(currentTool, "changeColor" , "0");
            }
            catch (Exception ex)
            {
                string temp = ex.Message;
                Trace.TraceError("MyWebSocket.DrawChartColor - Exception {0}", ex);
            }
        }

        /// <summary>
        /// Steps ChartStyle through a style list using the same search, one-place step and wrap as
        /// DrawChartColor. Version 14 reads its own list from ThisAddIn and other versions share a
        /// second list, so the two lists can differ in length and order. A chart whose current
        /// style is not in the chosen list is set to that list's first style.
        /// </summary>
        public static void DrawChartStyle(string currentTool, int ratchetDelta)
        {
            List<int> style_list = null;
            if(ThisAddIn.applicationVersion == 14)  // Excel 2010
            {
                style_list = ThisAddIn.ixtarelTopLevelChartStyleListExcel2010;
            }
            else
            {
                style_list = ThisAddIn.ixtarelTopLevelChartStyleList;
            }

            try
            {
                Microsoft.Office.Interop.Excel.Chart chart = Globals.ThisAddIn.Application.ActiveChart;
                if (chart != null)
                {
                    ThisAddIn.lastDrawnChart = chart;
                }
                int lastIdx = style_list.Count - 1;
                // IndexOf returns the first match, so if a style appears twice in the list, the
                // step always starts from its first position.
                int objIndex = style_list.IndexOf(ThisAddIn.lastDrawnChart.ChartStyle);
                if (objIndex != -1)
                {
                    Trace.TraceInformation("MyWebSocket.DrawChartStyle - Found current style {0}", style_list[objIndex]);
                    if (ratchetDelta > 0)
                    {
                        objIndex += 1;
                    }
                    else if (ratchetDelta < 0)
                    {
                        objIndex -= 1;
                    }
                    if (objIndex < 0)
                    {
                        objIndex = lastIdx;
                    }
                    else if (objIndex > lastIdx)
                    {
                        objIndex = 0;
                    }
                    // The new style is written straight to the chart; unlike chart types, styles
                    // keep no separate last-value field and are read from the chart on every call.
                    ThisAddIn.lastDrawnChart.ChartStyle = style_list[objIndex];
                }
                else
                {
                    Trace.TraceWarning("MyWebSocket.DrawChartStyle - Could not find the current style");
                    ThisAddIn.lastDrawnChart.ChartStyle = style_list[0];
                }
                // Reported as "chartStyle" whatever option led to this call.
                ReportToolOptionDataValueChange(currentTool, "chartStyle" , "0");
            }
            catch (Exception ex)
            {
                string temp = ex.Message;
                Trace.TraceError("MyWebSocket.DrawChartStyle - Exception {0}", ex);
            }
        }

        /// <summary>
        /// Changes table styles for the current selection. The first call turns the selection into
        /// a new table. Later calls move the table named by ThisAddIn.lastTableName one step
        /// through the (x, y) grid of style names in ThisAddIn.colorList, and getCurrent turns the
        /// table's current style name into its (x, y) position. After the first-table path or a
        /// plain step, it reports the option with value "0" and switches the manager to the "table"
        /// tool.
        /// </summary>
        public static void UpdateGroupedTableLayout(string currentTool, string currentToolOption, int ratchetDelta)
        {
            // The cast gives null when the selection is not a range, for example a chart. The
            // ListObject access below then throws and the catch ends the call.
            Excel.Range range = Globals.ThisAddIn.Application.Selection as Excel.Range;
            
            Trace.TraceInformation("*****UpdateGroupedTableLayout****");

            string styleName;
            int xVal, yVal;
            try
            {
                // No parent layout recorded means this tool has not made a table yet. The
                // selection becomes a new table with a fresh GUID name and the first entry of
                // ixtarelTopLevelTableStyleList. That name is kept in lastTableName, and every later
                // style change targets the name, not the selection.
                if (ThisAddIn.lastDataCellParentTableLayout == "" || ThisAddIn.lastDataCellParentTableLayout == null)
                {
                    ThisAddIn.lastTableName = Guid.NewGuid().ToString();
                    ThisAddIn.FormatAsTable(range, ThisAddIn.lastTableName, ThisAddIn.ixtarelTopLevelTableStyleList[0]);
                    // The parent layout is recorded as the style name the new table reports, not
                    // the list entry passed to FormatAsTable.
                    styleName = range.ListObject.TableStyle.Name;
                    ThisAddIn.lastDataCellParentTableLayout = styleName;
                    // lastDataCell keeps the range that became the table, and the child layout is
                    // reset so no earlier color choice carries over to the new table.
                    ThisAddIn.lastDataCell = range;
                    ThisAddIn.lastDataCellChildTableLayout = null;
                }
                else
                {
                    // The current style is read from the table under the selection, but changes go
                    // to the table named lastTableName. Both are the same table only while the
                    // selection stays inside it.
                    styleName = range.ListObject.TableStyle.Name;
                    Tuple<int, int> xyVals = ThisAddIn.getCurrent(styleName);
                    xVal = xyVals.Item1;
                    yVal = xyVals.Item2;

                    Trace.TraceInformation("x,y = " + xVal + " " + yVal);

                    // Forward direction. Each pair tested below is the end of a run in the style
                    // order; a match jumps to the start of the next run and returns at once.
                    // Example: forward from (9,0) jumps to (0,1), and forward from (0,1) matches
                    // no pair, so the generic step after these tests gives (1,1).
                    if (ratchetDelta > 0)
                    {
                        // Every early return in both directions skips the end of the method:
                        // lastDataCellParentTableLayout keeps its old value, and neither the
                        // tool_update report nor toolChange("table") is sent for that step.
                        if (xVal == 2 && yVal == 1)
                        {
                            xVal = 4;
                            yVal = 0;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 9 && yVal == 0)
                        {
                            xVal = 0;
                            yVal = 1;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }
                        else if (xVal == 2 && yVal == 2)
                        {
                            xVal = 4;
                            yVal = 1;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 8 && yVal == 1)
                        {
                            xVal = 0;
                            yVal = 2;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 2 && yVal == 3)
                        {
                            xVal = 4;
                            yVal = 2;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 8 && yVal == 2)
                        {
                            xVal = 9;
                            yVal = 1;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 9 && yVal == 1)
                        {
                            xVal = 0;
                            yVal = 3;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 2 && yVal == 4)
                        {
                            xVal = 4;
                            yVal = 3;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 8 && yVal == 3)
                        {
                            xVal = 0;
                            yVal = 4;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 2 && yVal == 5)
                        {
                            xVal = 4;
                            yVal = 4;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 8 && yVal == 4)
                        {
                            xVal = 9;
                            yVal = 2;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 9 && yVal == 2)
                        {
                            xVal = 0;
                            yVal = 5;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 2 && yVal == 6)
                        {
                            xVal = 4;
                            yVal = 5;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 8 && yVal == 5)
                        {
                            xVal = 0;
                            yVal = 6;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 3 && yVal == 0)
                        {
                            xVal = 4;
                            yVal = 6;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 8 && yVal == 6)
                        {
                            xVal = 9;
                            yVal = 3;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 9 && yVal == 3)
                        {
                            // (9,3) is the last forward jump listed; it leads to (1,0), which runs
                            // on through the generic step.
                            xVal = 1;
                            yVal = 0;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }
                    }
                    else
                    {
                        // Any ratchetDelta that is not positive takes this backward branch, zero
                        // included. Each pair here undoes one forward jump above. Example:
                        // backward from (0,1) returns to (9,0), the pair that forward movement
                        // left from, and backward from (4,0) returns to (2,1).
                        if (xVal == 0 && yVal == 1)
                        {
                            xVal = 9;
                            yVal = 0;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 4 && yVal == 0)
                        {
                            xVal = 2;
                            yVal = 1;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }
                        else if (xVal == 4 && yVal == 1)
                        {
                            xVal = 2;
                            yVal = 2;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }
                        else if (xVal == 0 && yVal == 2)
                        {
                            xVal = 8;
                            yVal = 1;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 0 && yVal == 3)
                        {
                            xVal = 9;
                            yVal = 1;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 9 && yVal == 1)
                        {
                            xVal = 8;
                            yVal = 2;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }
                        else if (xVal == 4 && yVal == 2)
                        {
                            xVal = 2;
                            yVal = 3;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 0 && yVal == 4)
                        {
                            xVal = 8;
                            yVal = 3;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }
                        else if (xVal == 4 && yVal == 3)
                        {
                            xVal = 2;
                            yVal = 4;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 0 && yVal == 5)
                        {
                            xVal = 9;
                            yVal = 2;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 9 && yVal == 2)
                        {
                            xVal = 8;
                            yVal = 4;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }
                        else if (xVal == 4 && yVal == 4)
                        {
                            xVal = 2;
                            yVal = 5;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 0 && yVal == 6)
                        {
                            xVal = 8;
                            yVal = 5;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }
                        else if (xVal == 4 && yVal == 5)
                        {
                            xVal = 2;
                            yVal = 6;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }
                        else if (xVal == 1 && yVal == 0)
                        {
                            // Backward from (1,0) gives (9,3), the reverse of the last forward
                            // jump.
                            xVal = 9;
                            yVal = 3;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }

                        else if (xVal == 9 && yVal == 3)
                        {
                            xVal = 8;
                            yVal = 6;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }
                        else if (xVal == 4 && yVal == 6)
                        {
                            xVal = 3;
                            yVal = 0;
                            string next = ThisAddIn.colorList[xVal, yVal];
                            ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                            return;
                        }        
                    }

                    // Generic step: x moves by one, y stays the same, and there is no wrap.
                    // Example: forward from (5,0) gives (6,0) and backward gives (4,0). An x
                    // outside colorList's first dimension makes the lookup below throw, and the
                    // catch ends the call with the table unchanged.
                    if (ratchetDelta > 0)
                    {
                       xVal += 1;
                    }
                    else
                    {
                       xVal -= 1;
                    }

                    Debug.Print("x , y " + xVal + " " + yVal);
                    string next2 = ThisAddIn.colorList[xVal, yVal];
                    Debug.Print("next =  " + next2);

                    ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next2);
                    // Only this generic path records the new parent layout and clears the child
                    // layout; the jump paths above leave both as they were.
                    ThisAddIn.lastDataCellParentTableLayout = next2;
                    ThisAddIn.lastDataCellChildTableLayout = null;

                }
                // Reached after the first-table path or a generic step. toolChange sends only if
                // "table" is not already the last context sent.
                ReportToolOptionDataValueChange(currentTool, currentToolOption, "0");
                toolChange("table");
            }
            catch (Exception ex)
            {
                // Any exception, such as a non-range selection, ends the call with no report and
                // no tool change.
                string exceptionMessage = ex.Message;
            }
        }

        /// <summary>
        /// Maps a color name to the built-in table style whose children list contains it, comparing
        /// without regard to case. The nine lists are tried in the order below and the first hit
        /// wins. Example: a name in both the Light1 and Medium1 lists returns "TableStyleLight1". A
        /// name in none of the lists returns an empty string.
        /// </summary>
        public static string GetTableStyleFromColor(string tableColor)
        {
            string tableStyle = "";
            if (ThisAddIn.ixtarelTableStyleLight1Children.Exists(x => string.Equals(x, tableColor, StringComparison.OrdinalIgnoreCase)))
            {
                tableStyle = "TableStyleLight1";
            }
            else if (ThisAddIn.ixtarelTableStyleLight8Children.Exists(x => string.Equals(x, tableColor, StringComparison.OrdinalIgnoreCase)))
            {
                tableStyle = "TableStyleLight8";
            }
            else if (ThisAddIn.ixtarelTableStyleLight15Children.Exists(x => string.Equals(x, tableColor, StringComparison.OrdinalIgnoreCase)))
            {
                tableStyle = "TableStyleLight15";
            }
            else if (ThisAddIn.ixtarelTableStyleMedium1Children.Exists(x => string.Equals(x, tableColor, StringComparison.OrdinalIgnoreCase)))
            {
                tableStyle = "TableStyleMedium1";
            }
            else if (ThisAddIn.ixtarelTableStyleMedium8Children.Exists(x => string.Equals(x, tableColor, StringComparison.OrdinalIgnoreCase)))
            {
                tableStyle = "TableStyleMedium8";
            }
            else if (ThisAddIn.ixtarelTableStyleMedium15Children.Exists(x => string.Equals(x, tableColor, StringComparison.OrdinalIgnoreCase)))
            {
                tableStyle = "TableStyleMedium15";
            }
            else if (ThisAddIn.ixtarelTableStyleMedium22Children.Exists(x => string.Equals(x, tableColor, StringComparison.OrdinalIgnoreCase)))
            {
                tableStyle = "TableStyleMedium22";
            }
            else if (ThisAddIn.ixtarelTableStyleDark1Children.Exists(x => string.Equals(x, tableColor, StringComparison.OrdinalIgnoreCase)))
            {
                tableStyle = "TableStyleDark1";
            }
            else if (ThisAddIn.ixtarelTableStyleDark8Children.Exists(x => string.Equals(x, tableColor, StringComparison.OrdinalIgnoreCase)))
            {
                tableStyle = "TableStyleDark8";
            }
            return tableStyle;
        }

        /// <summary>
        /// Moves the selected table through the colors of its own style family. For rows x from 0
        /// to 2, a family is row x of colorList at y 1 to 6 plus entry (x+1, 0), a ring of seven;
        /// the pairs below link that extra entry to both ends of the row. Changes go to the table
        /// named lastTableName, and a plain step reports the option under the "table" tool.
        /// </summary>
        public static void UpdateChildTable(string currentToolOption, int ratchetDelta)
        {
            Trace.TraceInformation("***********UpdateChildTable***********");
            try
            {
                Trace.TraceInformation("deb**");

                int xVal, yVal;
                Excel.Range range = Globals.ThisAddIn.Application.Selection as Excel.Range;
                // The selection must be inside a table: with no ListObject, this line throws and
                // the catch logs the exception.
                string styleName = range.ListObject.TableStyle.Name;
                Tuple<int, int> xyVals = ThisAddIn.getCurrent(styleName);
                xVal = xyVals.Item1;
                yVal = xyVals.Item2;
                Trace.TraceInformation("x,y = " + xVal + " " + yVal);
                if (ratchetDelta > 0)
                {
                    // Forward ring links: (0,6) goes to (1,0) and (1,0) goes to (0,1), and rows 1
                    // and 2 do the same through (2,0) and (3,0). Each link returns at once,
                    // without the report at the end of the method.
                    if (xVal == 0 && yVal == 6)
                    {
                        xVal = 1;
                        yVal = 0;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }

                    else if (xVal == 1 && yVal == 0)
                    {
                        xVal = 0;
                        yVal = 1;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }
                    else if (xVal == 1 && yVal == 6)
                    {
                        xVal = 2;
                        yVal = 0;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }

                    else if (xVal == 2 && yVal == 0)
                    {
                        xVal = 1;
                        yVal = 1;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }
                    else if (xVal == 2 && yVal == 6)
                    {
                        xVal = 3;
                        yVal = 0;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }

                    else if (xVal == 3 && yVal == 0)
                    {
                        xVal = 2;
                        yVal = 1;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }
                }
                else
                {
                    // Backward links reverse the forward ones. A ratchetDelta of zero also lands
                    // here and so moves backward.
                    if (xVal == 0 && yVal == 1)
                    {
                        xVal = 1;
                        yVal = 0;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }

                    else if (xVal == 1 && yVal == 0)
                    {
                        xVal = 0;
                        yVal = 6;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }

                    else if (xVal == 1 && yVal == 1)
                    {
                        xVal = 2;
                        yVal = 0;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }

                    else if (xVal == 2 && yVal == 0)
                    {
                        xVal = 1;
                        yVal = 6;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }

                    else if (xVal == 2 && yVal == 1)
                    {
                        xVal = 3;
                        yVal = 0;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }

                    else if (xVal == 3 && yVal == 0)
                    {
                        xVal = 2;
                        yVal = 6;
                        string next = ThisAddIn.colorList[xVal, yVal];
                        ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next);
                        return;
                    }
                }
                // Generic step along y, followed by a wrap that depends on how long the row is.
                if (ratchetDelta > 0)
                {
                    yVal++;
                }
                else
                {
                    yVal--;
                }

                // Row 0 uses y from 1 to 6. Example backward from y 1 if it reached here: y
                // becomes 0, 0 % 7 is 0, and adding 6 gives 6. A forward overflow first takes the
                // remainder mod 7 and then passes through the same below-1 check.
                if (xVal == 0)
                {
                    if (yVal > 6)
                        yVal %= 7;
                    if (yVal < 1)
                    {
                        Debug.Print("yval = " + yVal);
                        yVal = yVal % 7;
                        yVal += 6;
                    }
                }

                else if (xVal == 9)
                {
                    if (yVal > 3)
                        yVal %= 4;
                    if (yVal < 0)
                    {
                        Debug.Print("yval = " + yVal);
                        yVal = yVal % 4;
                        yVal += 4;
                    }
                }
                else
                {
                    if (yVal > 6)
                        yVal %= 7;
                    if (yVal < 0)
                    {
                        Debug.Print("yval = " + yVal);
                        yVal = yVal % 7;
                        yVal += 7;
                    }
                }

                Debug.Print("x , y " + xVal + " " + yVal);

                string next2 = ThisAddIn.colorList[xVal, yVal];
                Debug.Print("next =  " + next2);

                // This path does not change lastDataCellParentTableLayout or the child layout, so
                // the color is recorded only in the table itself.
                ThisAddIn.ChangeTableStyle(ThisAddIn.lastTableName, next2);
                ReportToolOptionDataValueChange("table", currentToolOption, "0");
            }
            catch (Exception ex)
            {
                Trace.TraceError("exception: " + ex);
            }
        }

        /// <summary>
        /// Moves the chart through ixtarelTopLevelChartList, with cachedCustomChartType as an extra
        /// stop between the last and the first entry. Example with five listed types: forward from
        /// index 4 gives 5, which maps to -1 and selects the custom type. The next forward step
        /// from the custom type picks index 0.
        /// </summary>
        public static void CreateParentLevelChart(int ratchetDelta, string currentTool, string currentToolOption)
        {
            // The default stays in effect when the custom-type branch runs with a ratchetDelta of
            // zero, so the chart becomes a clustered column.
            Excel.XlChartType xlChartType = Excel.XlChartType.xlColumnClustered; // Default chart type
            bool found = false;
            try
            {
                int lastIdx = ThisAddIn.ixtarelTopLevelChartList.Count - 1;              

                //Push the last pie type, since at the beginning default = pie

                if (ThisAddIn.lastDrawnChartType == Excel.XlChartType.xlPieExploded)
                {
                    // This branch ignores ratchetDelta and sends no report. It turns the exploded
                    // pie into a plain pie and adds a new chart of that type, rather than changing
                    // the type of lastDrawnChart.
                    ThisAddIn.lastDrawnChartType = Excel.XlChartType.xlPie;
                    ThisAddIn.lastDrawnParentChartType = Excel.XlChartType.xlPie;
                    xlChartType = ThisAddIn.lastDrawnChartType;
                    ThisAddIn.AddChart(xlChartType);
                }

                // Special case for custom chart type. No need to search the type. This has the highest priority after xlPieExploded.
                else if (ThisAddIn.cachedCustomChartType == ThisAddIn.lastDrawnChartType)
                {
                    // From the custom stop, forward goes to the first listed type and backward to
                    // the last, the two ends the custom type sits between. No report is sent on
                    // this path.
                    if (ratchetDelta > 0)
                    {
                        xlChartType = ThisAddIn.ixtarelTopLevelChartList[0];
                    }
                    else if (ratchetDelta < 0)
                    {
                        xlChartType = ThisAddIn.ixtarelTopLevelChartList[lastIdx];
                    }

                    // With no remembered chart, the type is still recorded, so the next call steps
                    // from it.
                    if (ThisAddIn.lastDrawnChart != null)
                    {
                        ThisAddIn.lastDrawnChart.ChartType = xlChartType;
                    }
                    ThisAddIn.lastDrawnChartType = xlChartType;
                    ThisAddIn.lastDrawnParentChartType = xlChartType;
                }
                else
                {
                    //find the last type in list
                    for (int index = lastIdx; index >= 0; index--)
                    {
                        // The search runs from the end, so if a type appears more than once, the
                        // last occurrence is the one stepped from. If lastDrawnChartType matches
                        // none of the branches, the chart, the state and the manager are all left
                        // unchanged.
                        if (ThisAddIn.ixtarelTopLevelChartList[index] == ThisAddIn.lastDrawnChartType)
                        {
                            if (ratchetDelta > 0)
                            {
                                index += 1;
                            }
                            else if (ratchetDelta < 0)
                            {
                                index -= 1;
                            }
                            // Both overflow directions map to -1, the custom stop. Example with
                            // five listed types: backward from index 0 gives -1 and selects
                            // cachedCustomChartType.
                            if (index < 0)
                            {
                                index = -1;
                            }
                            else if (index > lastIdx)
                            {
                                index = -1;
                            }
                            if (index == -1)
                            {
                                xlChartType = ThisAddIn.cachedCustomChartType;
                            }
                            else
                            {
                                xlChartType = ThisAddIn.ixtarelTopLevelChartList[index];
                            }
                            if (ThisAddIn.lastDrawnChart != null)
                            {
                                ThisAddIn.lastDrawnChart.ChartType = xlChartType;
                            }
                            ThisAddIn.lastDrawnChartType = xlChartType;
                            ThisAddIn.lastDrawnParentChartType = xlChartType;
                            // processTasks passes an empty tool for createChart2, and that skips
                            // this report.
                            if (currentTool != "")
                            {
                                ReportToolOptionDataValueChange(currentTool, currentToolOption, "0");
                            }
                            // The loop index was changed above, so leaving here keeps the loop
                            // from going on from the new position.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string temp = ex.Message;
                Trace.TraceError("MyWebSocket.CreateParentLevelChart - Exception {0}", ex);
            }
        }

        /// <summary>
        /// The position comes from ThisAddIn.lastChartLayout, the value this method last applied,
        /// and is not read from the chart. A value not in ixtarelTopLevelChartLayoutList restarts at
        /// the first entry.
        /// </summary>
        public static void UpdateQuickLayout(string currentTool, int ratchetDelta)
        {
            List<ToolOption> toolOptionList = new List<ToolOption>();
            ToolOption layoutOption = new ToolOption();
            int newChartLayout = 0;
            try
            {
                // As in DrawChartColor, the active chart replaces lastDrawnChart only when there
                // is one. With neither, ApplyLayout below throws and the catch logs it.
                Microsoft.Office.Interop.Excel.Chart chart = Globals.ThisAddIn.Application.ActiveChart;
                if (chart != null)
                {
                    ThisAddIn.lastDrawnChart = chart;
                }

                int lastIdx = ThisAddIn.ixtarelTopLevelChartLayoutList.Count - 1;
                int objIndex = ThisAddIn.ixtarelTopLevelChartLayoutList.IndexOf(ThisAddIn.lastChartLayout);
                if (objIndex != -1)
                {
                    Trace.TraceInformation("MyWebSocket.UpdateQuickLayout - Found current layout {0}", ThisAddIn.ixtarelTopLevelChartLayoutList[objIndex]);
                    if (ratchetDelta > 0)
                    {
                        // Only the sign of ratchetDelta is used. Zero applies the stored layout
                        // again.
                        objIndex += 1;
                    }
                    else if (ratchetDelta < 0)
                    {
                        objIndex -= 1;
                    }
                    if (objIndex < 0)
                    {
                        objIndex = lastIdx;
                    }
                    else if (objIndex > lastIdx)
                    {
                        objIndex = 0;
                    }

                    // Example with layouts [1, 2, 3] and lastChartLayout 3: the forward step gives
                    // index 3, which wraps to 0, so layout 1 is applied and stored.
                    newChartLayout = ThisAddIn.ixtarelTopLevelChartLayoutList[objIndex];

                    // Missing.Value leaves ApplyLayout's optional chart-type argument unset, so
                    // only the layout changes.
                    ThisAddIn.lastDrawnChart.ApplyLayout(newChartLayout, Missing.Value);

                    ThisAddIn.lastChartLayout = newChartLayout;
                }
                else
                {
                    Trace.TraceWarning("MyWebSocket.UpdateQuickLayout - Could not find the current layout");
                    newChartLayout = ThisAddIn.ixtarelTopLevelChartLayoutList[0];
                    ThisAddIn.lastDrawnChart.ApplyLayout(newChartLayout, Missing.Value);
                    ThisAddIn.lastChartLayout = newChartLayout;
                }
                // Reported as "quickLayout" whatever option led here.
                ReportToolOptionDataValueChange(currentTool, "quickLayout" , "0");
            }
            catch (Exception ex)
            {
                string temp = ex.Message;
                Trace.TraceError("MyWebSocket.UpdateQuickLayout - Exception {0}", ex);
            }
        }

        /// <summary>
        /// Runs on the socket's message thread for each incoming message. It either queues the
        /// message for timer_Elapsed, handles a registration at once, or treats it as a release.
        /// There is no try block, so a failure here, such as a crown_turn_event with no
        /// task_options, reaches the socket's OnMessage handler.
        /// </summary>
        public static void wrapperUpdateUI(string msg)
        {
            IxtarelCrownRootObject data = JsonConvert.DeserializeObject<IxtarelCrownRootObject>(msg);
            // && binds tighter than ||, so three kinds of message are queued: crown turns with a
            // non-empty option, click presses in state "down" or "repeat", and thumbwheel turns in
            // state "start" or "continue". A crown turn with an empty option falls to the else
            // branch and is dropped there.
            if (data.message_type == "crown_turn_event" && data.task_options.current_tool_option != ""
                || (data.message_type == "controlid_click_event") && ((data.state == "down") || data.state == "repeat")
                || (data.message_type == "thumbwheel_turn_event" && ((data.state == "start") || data.state == "continue")))
            {
                // The lock is needed because timer_Elapsed removes items from this list under the
                // same lock on another thread.
                lock (crownObjectList)
                {
                    crownObjectList.Add(data);
                }
            }
            else
            {
                if (data.message_type == "register_ack")
                {
                    // Clearing lastcontext makes the toolChange below send even if it names the
                    // same context that was sent before the reconnect.
                    ThisAddIn.sessionId = data.session_id;
                    ThisAddIn.lastcontext = "";
                    // timer_Elapsed3 sets sendContextChange before reconnecting, so after a
                    // reconnect the manager is switched to "cell". A registration without the flag
                    // sends "unsupported".
                    if (ThisAddIn.sendContextChange == true)
                    {
                        ThisAddIn.sendContextChange = false;
                        toolChange("cell");
                    }
                    else
                    {
                        toolChange("unsupported");
                    }
                }
                else
                {
                    // Release events: a crown touch lifted (touch_state 0), a click "up" and a
                    // thumbwheel "stop". They end an interaction and are not queued.
                    if (data.message_type == "crown_touch_event" && (data.touch_state == 0)
                        || (data.message_type == "controlid_click_event") && (data.state == "up")
                        || (data.message_type == "thumbwheel_turn_event" && (data.state == "stop")))
                    {
                        // The flag is copied and cleared before ResetHooksToAllCharts runs. A
                        // sheet navigation that sets it again during the reset is therefore kept
                        // for the next release.
                        bool temp_resetChartEventsFromSheetActivate = false;
                        Trace.TraceInformation("crown_touch_event() bresetChartEventsFromSheetActivate: " + ThisAddIn.resetChartEventsFromSheetActivate);
                        if (ThisAddIn.resetChartEventsFromSheetActivate == true)
                        {
                            temp_resetChartEventsFromSheetActivate = true;
                        }
                        ThisAddIn.resetChartEventsFromSheetActivate = false;
                        if (temp_resetChartEventsFromSheetActivate == true)
                        {
                            ThisAddIn.ResetHooksToAllCharts();
                        }
                        // A release clears processing whatever its state, including while a tick
                        // is still applying an event.
                        ThisAddIn.processing = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starts three System.Timers.Timer instances with AutoReset left at true, so each one
        /// fires repeatedly on thread-pool threads. Every 70 ms timer_Elapsed drains the event
        /// queue, every 2 s timer_Elapsed2 checks the active chart, and every 30 s timer_Elapsed3
        /// checks the socket. The timers are held only in locals and nothing here stops them.
        /// </summary>
        public static void SetupUIRefreshTimer()
        {
            System.Timers.Timer myTimer = new System.Timers.Timer();
            myTimer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            myTimer.Interval = 70;
            myTimer.Enabled = true;
            myTimer.Start();

            System.Timers.Timer myTimer2 = new System.Timers.Timer();
            myTimer2.Elapsed += new ElapsedEventHandler(timer_Elapsed2);
            myTimer2.Interval = 2000;
            myTimer2.Enabled = true;
            myTimer2.Start();

            System.Timers.Timer myTimer3 = new System.Timers.Timer();
            myTimer3.Elapsed += new ElapsedEventHandler(timer_Elapsed3);
            myTimer3.Interval = 30000;
            myTimer3.Enabled = true;
            myTimer3.Start();
        }

        /// <summary>
        /// Every 30 s, replaces a socket that is no longer alive. Setting sendContextChange makes
        /// the register_ack handler in wrapperUpdateUI send a "cell" tool change after the new
        /// registration.
        /// </summary>
        public static void timer_Elapsed3(System.Object sender, System.Timers.ElapsedEventArgs e)
        {
            if (client.IsAlive == false)
            {
                // The old socket is dropped, not closed, before connectWithManager creates and
                // registers a new one.
                client = null;
                ThisAddIn.sendContextChange = true;
                connectWithManager();
            }
            else
            {
                string temp = "connection is alive";
            }
        }

        /// <summary>
        /// Every 2 s, notices a chart that became active or changed type by means other than the
        /// crown, and calls ThisAddIn.Event_ChartActivateOnExisting. It does nothing while
        /// crownCreatedChart is set. With no active workbook, the property access throws and the
        /// exception is dropped.
        /// </summary>
        public static void timer_Elapsed2(System.Object sender, System.Timers.ElapsedEventArgs e)
        {
            if (ThisAddIn.crownCreatedChart == true)
            {
                return;
            }
            try
            {
                if (Globals.ThisAddIn.Application.ActiveWorkbook.ActiveChart != null)
                {
                    string lastContext = ThisAddIn.lastcontext;
                    string currentContext = ThisAddIn.currentContext;
                    Excel.Chart chart = Globals.ThisAddIn.Application.ActiveWorkbook.ActiveChart;
                    // Skipped while the last context sent was "unsupportedChart". The outer test
                    // has already found an active chart, so the inner test fires when no chart is
                    // remembered or when the active chart's type differs from the one recorded on
                    // an earlier firing. The type is recorded first so the next tick does not fire
                    // again for the same type.
                    if (ThisAddIn.lastcontext != "unsupportedChart")
                    {
                        if ((chart != null && ThisAddIn.lastDrawnChart == null) || chart.ChartType != ThisAddIn.currentUnsupportedChartType)
                        {
                            ThisAddIn.currentUnsupportedChartType = chart.ChartType;
                            ThisAddIn.Event_ChartActivateOnExisting();
                        }
                    }

                    Trace.Write("ActiveChart");
                }
            }
            catch (Exception ex)
            {
                string temp = ex.Message;
            }
        }

        /// <summary>
        /// Every 70 ms, takes the event at the head of crownObjectList, merges the following events
        /// that have the same target into it, and passes the result to
        /// updateUIWithDeserializedData. A fast run of turns therefore becomes one call with summed
        /// deltas rather than one call per queued event.
        /// </summary>
        public static void timer_Elapsed(System.Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Code to execute on elapsed
            if (ThisAddIn.processing == true) return;
            
            // System.Timers.Timer raises Elapsed on thread-pool threads, and a tick can start
            // while the previous one is still running. ThisAddIn.processing is the flag checked on
            // entry. It is set only after the queue is known to be non-empty. The flag is not
            // atomic and a release event clears it, so a tick also holds the queue's lock, which
            // the socket thread takes to add, until its event is applied.
            int sumDelta = 0;
            int sumRatchetDelta = 0;
            lock (crownObjectList)
            try
            {
                if(crownObjectList == null || crownObjectList.Count == 0)
                {
                    return;
                }
                ThisAddIn.processing = true;
                Trace.TraceError("processing started");

                // The head object is kept and reused as the merged event. Its own deltas are among
                // those summed and are then overwritten with the totals.
                IxtarelCrownRootObject firstCrownObject = crownObjectList[0];
                int sameEvents = 0;
                switch (crownObjectList[0].message_type) 
                {
                    case "crown_turn_event":
                        // Consecutive crown turns with the same current_tool_option are merged
                        // from the head. Example: three zoom turns with ratchet deltas +1, +1, +1
                        // followed by a sheetNavigation turn give one zoom event with
                        // ratchet_delta 3, and the sheetNavigation turn stays queued for the next
                        // tick.
                        string task_option = crownObjectList[0].task_options.current_tool_option;
                        for (int i = 0; i < crownObjectList.Count; )
                        {
                            // Removing at i without advancing i walks the list from the front. The
                            // type test reads element 0, so once a different message type reaches
                            // the head, the loop steps over the remaining items without removing
                            // them.
                            if (crownObjectList[0].message_type == "crown_turn_event" && (task_option == crownObjectList[i].task_options.current_tool_option))
                            {
                                sumDelta += crownObjectList[i].delta;
                                sumRatchetDelta += crownObjectList[i].ratchet_delta;
                                ++sameEvents;
                                crownObjectList.RemoveAt(i);
                            }
                            else if (crownObjectList[0].message_type == "crown_turn_event")
                            {
                                break;
                            }
                            else
                            {
                                ++i;
                            }
                        }
                        break;
                    case "thumbwheel_turn_event":
                        // Thumbwheel turns are merged by task_id in the same way. ratchet_delta is
                        // not summed, so it stays 0 in the merged event.
                        string task_id = crownObjectList[0].task_id;
                        for (int i = 0; i < crownObjectList.Count; )
                        {
                            if (crownObjectList[0].message_type == "thumbwheel_turn_event" && (task_id == crownObjectList[i].task_id))
                            {
                                sumDelta += crownObjectList[i].delta;
                                ++sameEvents;
                                crownObjectList.RemoveAt(i);
                            }
                            else if (crownObjectList[0].message_type == "thumbwheel_turn_event")
                            {
                                break;
                            }
                            else
                            {
                                ++i;
                            }
                        }
                        break;
                    case "controlid_click_event":
                        // Clicks are handled one per tick, with the summed deltas left at 0;
                        // updateUIWithDeserializedData uses a delta of 1 for clicks anyway.
                        crownObjectList.RemoveAt(0);
                        break;
                    default:
                        // Any other type at the head empties the whole queue, and the head event
                        // is still dispatched.
                        crownObjectList.Clear();
                        break;
                }
                
                firstCrownObject.delta = sumDelta;
                firstCrownObject.ratchet_delta = sumRatchetDelta;
                // Dispatch happens while the queue lock is held, so wrapperUpdateUI waits to add
                // new events until the Excel work finishes.
                updateUIWithDeserializedData(firstCrownObject);
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                Trace.TraceError("MyWebSocket.timer_Elapsed - Exception {0}", ex);
                Trace.TraceError("Exception caught when processing", ex);
            }
            // These two lines are outside the lock and also run after an exception. An empty queue
            // returns earlier and skips them.
            Trace.TraceError("processing done");
            ThisAddIn.processing = false;
        }

        /// <summary>
        /// Sets the chart type at index on the remembered chart and records it in
        /// lastDrawnChartType even when no chart is remembered, so DrawChildChart's next search
        /// starts from it. An index outside the list is caught and nothing changes.
        /// </summary>
        public static void UpdateChartControl(List<Excel.XlChartType> list_chart_type, int index)
        {
            try
            {
                Excel.XlChartType chartType = list_chart_type[index];

                
                if (ThisAddIn.lastDrawnChart != null)
                {
                    ThisAddIn.lastDrawnChart.ChartType = chartType;
                }
                ThisAddIn.lastDrawnChartType = chartType;
            }
            catch (Exception ex)
            {
                string temp = ex.Message;
            }
        }

        /// <summary>
        /// Applies one merged event to Excel. Clicks and thumbwheel turns go to processTasks by
        /// task_id, and crown turns are routed by current_tool and then current_tool_option. The
        /// chart and table step methods use only the sign of ratchet_delta; scrolling, zoom and
        /// sheet navigation receive the values themselves.
        /// </summary>
        public static void updateUIWithDeserializedData(IxtarelCrownRootObject crownRootObject)
        {
            // type is set only by the chart cases, and their actions run only while it is false.
            bool type = false;
            Excel.XlChartType xlChartType = Excel.XlChartType.xlColumnClustered; // Default chart type
            List<ToolOption> toolOptionList = new List<ToolOption>();
            ToolOption layoutOption = new ToolOption();
            // deactivate_plugin and register_ack end processing here. register_ack only records
            // the session id, without the tool change that wrapperUpdateUI sends.
            if (crownRootObject.message_type == "deactivate_plugin")
            {
                return;
            }
            if (crownRootObject.message_type == "register_ack")
            {
                ThisAddIn.sessionId = crownRootObject.session_id;
                return;
            }
            if (crownRootObject.message_type == "crown_touch_event")
            {
                if (crownRootObject.touch_state == 0)
                {
                    ThisAddIn.resetChartEventsFromSheetActivate = false;
                }
            }
            if (crownRootObject.message_type == "controlid_click_event")
            {
                string task = crownRootObject.task_id;
                // A click carries no delta, so each press or repeat counts as one step.
                int delta = 1;
                processTasks(task, delta);
            }

            if (crownRootObject.message_type == "thumbwheel_turn_event")
            {
                string task = crownRootObject.task_id;
                // For thumbwheels, delta is the sum timer_Elapsed built from all the merged turns.
                int delta = crownRootObject.delta;
                processTasks(task, delta);
            }

            if (crownRootObject.message_type == "crown_turn_event")
            {
                // On version 14 the color option is refused before any tool routing: the manager
                // receives "null" and nothing changes.
                switch (ThisAddIn.applicationVersion)
                {
                    case 14:  // Excel 2010
                        {
                            if (crownRootObject.task_options.current_tool_option == "changeColor")
                            {
                                ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                return;
                            }
                        }
                        break;
                }

                // An empty tool falls back to horizontal scrolling by one, whatever delta arrived.
                if (crownRootObject.task_options.current_tool == "")
                {
                    crownRootObject.task_options.current_tool = "cell";
                    crownRootObject.task_options.current_tool_option = "horizontalScroll";
                    crownRootObject.delta = 1;
                }
                switch (crownRootObject.task_options.current_tool)
                {
                    case "cell":
                        if (crownRootObject.task_options.current_tool == "")
                        {
                            crownRootObject.task_options.current_tool_option = "horizontalScroll";
                            crownRootObject.delta = 1;
                        }
                        switch (crownRootObject.task_options.current_tool_option)
                        {
                            case "horizontalScroll":
                                // Scrolling receives both the fine delta and the ratchet count.
                                ThisAddIn.setHorizontalExcel(crownRootObject.delta, crownRootObject.ratchet_delta);
                                break;
                            case "zoom":
                                // Zoom from the crown passes true here, and zoom from processTasks
                                // passes false.
                                ThisAddIn.changeZoomExcelByDelta(crownRootObject.delta, true);
                                break;
                            case "sheetNavigation":
                                Trace.TraceInformation("sheetNavigation()  resetChartEventsFromSheetActivate setting to true: " + ThisAddIn.resetChartEventsFromSheetActivate + "crownRootObject.ratchet_delta =" + crownRootObject.ratchet_delta);
                                // Navigation happens only on a ratchet. The flag set first is read
                                // by wrapperUpdateUI on the next release event, which then calls
                                // ResetHooksToAllCharts once.
                                if (crownRootObject.ratchet_delta != 0) 
                                {
                                    ThisAddIn.resetChartEventsFromSheetActivate = true;
                                    ThisAddIn.setTabExcel(crownRootObject.ratchet_delta);
                                }
                                break;
                            case "test01":
                                // Options test01 to test03 use the ratchet sign to choose an
                                // action, and a zero ratchet does nothing. test03 acts only on a
                                // negative ratchet.
                                if (crownRootObject.ratchet_delta > 0)
                                {
                                    ThisAddIn.insertRowAtActiveCell();
                                }
                                if (crownRootObject.ratchet_delta < 0)
                                {
                                    ThisAddIn.insertColumnAtActiveCell();
                                }
                                break;
                            case "test02":
                                if (crownRootObject.ratchet_delta > 0)
                                {
                                    ThisAddIn.pasteSpecialValueOnly();
                                }
                                if (crownRootObject.ratchet_delta < 0)
                                {
                                    ThisAddIn.pasteSpecialFormatOnly();
                                }
                                break;
                            case "test03":
                                if (crownRootObject.ratchet_delta < 0)
                                {
                                    ThisAddIn.saveWorkbook();
                                }
                                break;
                        }
                        break;

                    case "dataCell":
                        {
                            // dataCell and table tools act only on a ratchet; a fine turn with
                            // ratchet_delta 0 does nothing.
                            if (crownRootObject.ratchet_delta != 0)
                            {
                                switch (crownRootObject.task_options.current_tool_option)
                                {
                                    case "createChart":
                                        {
                                            CreateParentLevelChart(crownRootObject.ratchet_delta, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option);
                                            break;
                                        }
                                    case "createTable":
                                        {
                                            // Creating or restyling a table ends with
                                            // toolChange("table"), which moves the manager off the
                                            // dataCell tool.
                                            UpdateGroupedTableLayout(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                            break;
                                        }
                                }
                            }
                        }
                        break;

                    case "table":
                        {
                            if (crownRootObject.ratchet_delta != 0)
                            {
                                if (crownRootObject.task_options.current_tool_option == "")
                                {
                                    crownRootObject.delta = 1;
                                }
                                switch (crownRootObject.task_options.current_tool_option)
                                {
                                    case "createChart":
                                        {
                                            CreateParentLevelChart(crownRootObject.ratchet_delta, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option);
                                            break;
                                        }
                                    case "tableStyle":
                                        {
                                            UpdateGroupedTableLayout(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                            break;
                                        }
                                    case "tableColor":
                                        {
                                            // Color steps stay inside the current style's family,
                                            // while tableStyle steps cross from one family to the
                                            // next.
                                            UpdateChildTable(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                            break;
                                        }
                                }
                            }
                        }
                        break;

                    case "pieChart":
                        // Chart tools follow one pattern. A ratchet asks
                        // IsCorrectChartContextSelected about the named chart type, and the
                        // actions below run only when that call returns false; a zero ratchet sets
                        // type to true and skips them. Each chart tool repeats this with its own
                        // chart type and child list.
                        if (crownRootObject.ratchet_delta != 0)
                        {
                            type = ThisAddIn.IsCorrectChartContextSelected(Excel.XlChartType.xlPie);
                        }
                        else
                            type = true;

                        if (!type)
                        {
                            // With no active chart, the manager is told "null" and the event ends.
                            if (Globals.ThisAddIn.Application.ActiveChart == null)
                            {
                                ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                return;
                            }
                            switch (crownRootObject.task_options.current_tool_option)
                            {
                                case "chartStyle":
                                    {
                                        DrawChartStyle(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "changeColor":
                                    {
                                        DrawChartColor(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "pieChart":
                                    {
                                        // The tool's child list is passed in; DrawChildChart finds
                                        // lastDrawnChartType in it and steps to the neighbouring
                                        // type.
                                        DrawChildChart(ThisAddIn.ixtarelPieChartList, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "quickLayout":
                                    {
                                        UpdateQuickLayout(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                            }

                        }

                        break;

                    case "columnChart":
                        if (crownRootObject.ratchet_delta != 0)
                        {
                            // The column tool checks against xlColumnStacked and steps through
                            // ixtarelColumnChartList.
                            type = ThisAddIn.IsCorrectChartContextSelected(Excel.XlChartType.xlColumnStacked);
                        }
                        else
                            type = true;

                        if (!type)
                        {
                            if (Globals.ThisAddIn.Application.ActiveChart == null)
                            {
                                ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                return;
                            }
                            switch (crownRootObject.task_options.current_tool_option)
                            {
                                case "chartStyle":
                                    {
                                        DrawChartStyle(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "changeColor":
                                    {
                                        DrawChartColor(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "columnChart":
                                    {
                                        DrawChildChart(ThisAddIn.ixtarelColumnChartList, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "quickLayout":
                                    {
                                        UpdateQuickLayout(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                            }

                        }

                        break;
                    case "barChart":
                        if (crownRootObject.ratchet_delta != 0)
                        {
                            // The bar tool checks against xlBarStacked and steps through
                            // ixtarelBarChartList.
                            type = ThisAddIn.IsCorrectChartContextSelected(Excel.XlChartType.xlBarStacked);
                        }
                        else
                            type = true;

                        if (!type)
                        {
                            if (Globals.ThisAddIn.Application.ActiveChart == null)
                            {
                                ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                return;
                            }

                            switch (crownRootObject.task_options.current_tool_option)
                            {
                                case "chartStyle":
                                    {
                                        DrawChartStyle(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "changeColor":
                                    {
                                        DrawChartColor(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "barChart":
                                    {
                                        DrawChildChart(ThisAddIn.ixtarelBarChartList, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "quickLayout":
                                    {
                                        UpdateQuickLayout(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                            }

                        }

                        break;
                    case "areaChart":
                        if (crownRootObject.ratchet_delta != 0)
                        {
                            // The area tool checks against xlArea and steps through
                            // ixtarelAreaChartList.
                            type = ThisAddIn.IsCorrectChartContextSelected(Excel.XlChartType.xlArea);
                        }
                        else
                            type = true;

                        if (!type)
                        {
                            if (Globals.ThisAddIn.Application.ActiveChart == null)
                            {
                                ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                return;
                            }
                            switch (crownRootObject.task_options.current_tool_option)
                            {
                                case "chartStyle":
                                    {
                                        DrawChartStyle(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "changeColor":
                                    {
                                        DrawChartColor(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "areaChart":
                                    {
                                        DrawChildChart(ThisAddIn.ixtarelAreaChartList, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "quickLayout":
                                    {
                                        UpdateQuickLayout(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                            }

                        }

                        break;
                    case "stockChartSave":
                        if (crownRootObject.ratchet_delta != 0)
                        {
                            // The stock tool checks against xlStockHLC and steps through
                            // ixtarelStockChartList.
                            type = ThisAddIn.IsCorrectChartContextSelected(Excel.XlChartType.xlStockHLC);
                        }
                        else
                            type = true;

                        if (!type)
                        {
                            if (Globals.ThisAddIn.Application.ActiveChart == null)
                            {
                                ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                return;
                            }
                            switch (crownRootObject.task_options.current_tool_option)
                            {
                                case "chartStyle":
                                    {
                                        DrawChartStyle(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "changeColor":
                                    {
                                        DrawChartColor(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "stockChartSave":
                                    {
                                        DrawChildChart(ThisAddIn.ixtarelStockChartList, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "quickLayout":
                                    {
                                        UpdateQuickLayout(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                            }

                        }

                        break;
                    case "surfaceChart":
                        if (crownRootObject.ratchet_delta != 0)
                        {
                            // The surface tool checks against xlSurface and steps through
                            // ixtarelSurfaceChartList.
                            type = ThisAddIn.IsCorrectChartContextSelected(Excel.XlChartType.xlSurface);
                        }
                        else
                            type = true;

                        if (!type)
                        {
                            if (Globals.ThisAddIn.Application.ActiveChart == null)
                            {
                                ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                return;
                            }
                            switch (crownRootObject.task_options.current_tool_option)
                            {
                                case "chartStyle":
                                    {
                                        DrawChartStyle(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "changeColor":
                                    {
                                        DrawChartColor(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "surfaceChart":
                                    {
                                        DrawChildChart(ThisAddIn.ixtarelSurfaceChartList, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "quickLayout":
                                    {
                                        UpdateQuickLayout(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                            }

                        }

                        break;

                    case "radarChart":
                        if (crownRootObject.ratchet_delta != 0)
                        {
                            // The radar tool checks against xlRadar and steps through
                            // ixtarelRadarChartList.
                            type = ThisAddIn.IsCorrectChartContextSelected(Excel.XlChartType.xlRadar);
                        }
                        else
                            type = true;

                        if (!type)
                        {
                            if (Globals.ThisAddIn.Application.ActiveChart == null)
                            {
                                ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                return;
                            }
                            switch (crownRootObject.task_options.current_tool_option)
                            {
                                case "chartStyle":
                                    {
                                        DrawChartStyle(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "changeColor":
                                    {
                                        DrawChartColor(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "radarChart":
                                    {
                                        DrawChildChart(ThisAddIn.ixtarelRadarChartList, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "quickLayout":
                                    {
                                        UpdateQuickLayout(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                            }

                        }

                        break;
                    case "xyscatterChart":
                        if (crownRootObject.ratchet_delta != 0)
                        {
                            // The scatter tool checks against xlXYScatter and steps through
                            // ixtarelXYScatterList.
                            type = ThisAddIn.IsCorrectChartContextSelected(Excel.XlChartType.xlXYScatter);
                        }
                        else
                            type = true;

                        if (!type)
                        {
                            if (Globals.ThisAddIn.Application.ActiveChart == null)
                            {
                                ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                return;
                            }
                            switch (crownRootObject.task_options.current_tool_option)
                            {
                                case "chartStyle":
                                    {
                                        DrawChartStyle(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "changeColor":
                                    {
                                        DrawChartColor(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "xyscatterChart":
                                    {
                                        DrawChildChart(ThisAddIn.ixtarelXYScatterList, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "quickLayout":
                                    {
                                        UpdateQuickLayout(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                            }

                        }

                        break;
                    case "lineChart":
                        if (crownRootObject.ratchet_delta != 0)
                        {
                            // The line tool checks against xlLine and steps through
                            // ixtarelLineChartList.
                            type = ThisAddIn.IsCorrectChartContextSelected(Excel.XlChartType.xlLine);
                        }
                        else
                            type = true;

                        if (!type)
                        {
                            if (Globals.ThisAddIn.Application.ActiveChart == null)
                            {
                                ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                return;
                            }
                            switch (crownRootObject.task_options.current_tool_option)
                            {
                                case "chartStyle":
                                    {
                                        DrawChartStyle(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "changeColor":
                                    {
                                        DrawChartColor(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "lineChart":
                                    {
                                        DrawChildChart(ThisAddIn.ixtarelLineChartList, crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                        break;
                                    }
                                case "quickLayout":
                                    {
                                        UpdateQuickLayout(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                        break;
                                    }
                            }

                        }

                        break;

                    case "unsupportedChart":
                        {
                            // No context check and no child list here: style, color and layout can
                            // be stepped on any active chart. Without an active chart, the manager
                            // gets "null".
                            if (crownRootObject.ratchet_delta != 0)
                            {
                                if (Globals.ThisAddIn.Application.ActiveChart != null)
                                {
                                    switch (crownRootObject.task_options.current_tool_option)
                                    {
                                        case "chartStyle":
                                            {
                                                DrawChartStyle(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                                break;
                                            }
                                        case "changeColor":
                                            {
                                                DrawChartColor(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                                break;
                                            }
                                        case "quickLayout":
                                            {
                                                UpdateQuickLayout(crownRootObject.task_options.current_tool, crownRootObject.ratchet_delta);
                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    ReportToolOptionDataValueChange(crownRootObject.task_options.current_tool, crownRootObject.task_options.current_tool_option, "null");
                                    return;
                                }
                            }
                        }

                        break;

                }
            }
        }

        /// <summary>
        /// Runs one task named by a click or a thumbwheel event. Clicks arrive with delta 1, so the
        /// scaled tasks make exactly one step per click; thumbwheel sums are scaled down first.
        /// Unknown task names do nothing, and any exception is dropped.
        /// </summary>
        public static void processTasks(string task, int delta)
        {
            try
            {
                int deltaCalc = delta;
                switch (task)
                {
                    case "createChart2":
                        // A forward ratchet with an empty tool, so CreateParentLevelChart steps
                        // the chart type but sends no report.
                        CreateParentLevelChart(1, "", "");
                        break;

                    case "insertColumn":
                        ThisAddIn.insertColumnAtActiveCell();
                        break;

                    case "insertRow":
                        ThisAddIn.insertRowAtActiveCell();
                        break;

                    case "pasteFormatOnly":
                        ThisAddIn.pasteSpecialFormatOnly();
                        break;

                    case "pasteValuesOnly":
                        ThisAddIn.pasteSpecialValueOnly();
                        break;
                    case "save":
                        ThisAddIn.saveWorkbook();
                        break;

                    case "sheetNavigation":
                        // The raw delta is passed on unscaled, unlike zoom2 and textSizeUpDown
                        // below.
                        if (delta != 0)
                        {
                            ThisAddIn.setTabExcel(delta);
                        }
                        break;

                    case "sheetNavigationNext":
                        ThisAddIn.setTabExcel(1);
                        break;

                    case "sheetNavigationPrevious":
                        ThisAddIn.setTabExcel(-1);
                        break;

                    case "zoom2":
                        if (delta != 0)
                        {
                            // The delta is divided by 200 and rounded away from zero, so any
                            // nonzero delta gives at least one step. Examples: 450 gives
                            // Ceiling(2.25) = 3, -50 gives Floor(-0.25) = -1, and 1 gives 1. The
                            // division is in double because noClicks is a double.
                            double noClicks = 200;
                            if (delta < 0) deltaCalc = (int)Math.Floor(delta / noClicks);
                            if (0 < delta) deltaCalc = (int)Math.Ceiling(delta / noClicks);
                            if (deltaCalc != 0)
                            {
                                ThisAddIn.changeZoomExcelByDelta(deltaCalc, false);
                            }
                        }
                        break;

                    case "zoomIn":
                        ThisAddIn.changeZoomExcelByDelta(1, false);
                        break;

                    case "zoomOut":
                        ThisAddIn.changeZoomExcelByDelta(-1, false);
                        break;

                    case "textSizeUpDown":
                        if (delta != 0)
                        {
                            // Same scaling as zoom2, applied to the font size of the selection.
                            double noClicks = 200;
                            if (delta < 0) deltaCalc = (int)Math.Floor(delta / noClicks);
                            if (0 < delta) deltaCalc = (int)Math.Ceiling(delta / noClicks);
                            if (deltaCalc != 0)
                            {
                                ThisAddIn.changeFontSizeInSelectionByDelta(deltaCalc);
                            }
                        }
                        break;

                    case "textSizeUp":
                        ThisAddIn.changeFontSizeInSelectionByDelta(1);
                        break;

                    case "textSizeDown":
                        ThisAddIn.changeFontSizeInSelectionByDelta(-1);
                        break;
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
        }


        /// <summary>
        /// Steps lastDrawnChartType one place through the given child list with wrap, applies it
        /// through UpdateChartControl and reports "0". The search runs from the end, and a type not
        /// in the list leaves everything unchanged with no report. Example with three types,
        /// current at index 0, stepping backward: -1 wraps to 2.
        /// </summary>
        public static void DrawChildChart(List<Excel.XlChartType> childChartList, string currentTool, string currentToolOption, int ratchetDelta)
        {
            try
            {
                int lastIdx = childChartList.Count - 1;
                for (int index = lastIdx; index >= 0; index--)
                {
                    if (childChartList[index] == ThisAddIn.lastDrawnChartType)
                    {
                        Trace.TraceInformation("lastDrawn = " + childChartList[index]);
                        if (ratchetDelta > 0)
                        {
                            index += 1;
                        }
                        else if (ratchetDelta < 0)
                        {
                            index -= 1;
                        }
                        if (index < 0)
                        {
                            index = lastIdx;
                        }
                        else if (index > lastIdx)
                        {
                            index = 0;
                        }

                        UpdateChartControl(childChartList, index);

                        ReportToolOptionDataValueChange(currentTool, currentToolOption, "0");
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                string temp = ex.Message;
            }
        }

        /// <summary>
        /// Creates a new socket, attaches its handlers, connects, and sends a register message
        /// carrying this process id and a fixed plugin identifier. The register message is sent
        /// only when this process runs in the active console session. Otherwise the socket is left
        /// unregistered, so no register_ack and no session id follow.
        /// </summary>
        public static void connectWithManager()
        {
            try
            {
                client = new WebSocket(host);
                // The handlers are attached before Connect so that events raised while connecting
                // reach them.
                client.OnOpen += (ss, ee) =>
                {
                     openUI(String.Format("Connected to {0} successfully", host));
                };
                client.OnError += (ss, ee) =>
                {
                    displayError("Error: " + ee.Message);
                };
                // Every incoming message goes to wrapperUpdateUI on the socket's thread.
                client.OnMessage += (ss, ee) =>
                {
                    wrapperUpdateUI(ee.Data);
                };
                client.OnClose += (ss, ee) =>
                {
                    MyWebSocket.closeExcel();
                };
                client.Connect();

                Process p = System.Diagnostics.Process.GetCurrentProcess();
                IxtarelRegisterRootObject registerObj = new IxtarelRegisterRootObject();
                registerObj.message_type = "register";
                registerObj.plugin_guid = "4caa44eb-cdf0-4ecd-b823-38b28187e59a";
                registerObj.PID = Convert.ToInt32(p.Id);
                string jsonText = JsonConvert.SerializeObject(registerObj);
                registerObj.PID = Convert.ToInt32(p.Id);
                // Compared with the process's own session id, so an instance outside the active
                // console session does not register.
                int iActive = WTSGetActiveConsoleSessionId();
                int pSessionId = System.Diagnostics.Process.GetCurrentProcess().SessionId;
                if (pSessionId == iActive)
                {
                    client.Send(jsonText);
                }
                else
                {
                    Trace.TraceInformation("Inactive user session. Skipping connect");
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
        }




        /// <summary>
        /// Starts the timers before the first connection attempt. If that attempt leaves the socket
        /// not alive, timer_Elapsed3 retries within 30 s. Exceptions from either step are dropped.
        /// </summary>
        public static void init()
        {
            try
            {
                SetupUIRefreshTimer();
                connectWithManager();
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }

        }


    }
}
