/*
 * Connects a Word add-in to a local device manager over a WebSocket, turns the manager's crown,
 * thumbwheel and button events into edits of the active document, and reports the resulting values
 * back. connectWithManager opens the socket and sends a register message. The manager's
 * register_ack supplies the session id that every later tool_change and tool_update message
 * carries. Incoming events are filtered in wrapperUpdateUI and queued in crownObjectList. A 70 ms
 * timer merges runs of like events and passes one to updateUIWithDeserializedData, which routes it
 * by tool and tool option to the edit methods here or in ThisAddIn. A 30 s timer rebuilds the
 * connection when the socket is no longer alive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using WebSocketSharp;
using System.Windows.Forms;
using GarlanixOffice;
using Newtonsoft.Json;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Font = Microsoft.Office.Interop.Word.Font;
using WdBuiltinStyle = Microsoft.Office.Interop.Word.WdBuiltinStyle;
using WdLanguageID = Microsoft.Office.Interop.Word.WdLanguageID;
using WdLineStyle = Microsoft.Office.Interop.Word.WdLineStyle;
using View = Microsoft.Office.Interop.Word.View;

namespace TalviNix
    {
    partial class MyWebSocket
        {
        public static string host1 = "wss://echo.websocket.org";

        /// <summary>
        /// Address that connectWithManager opens each time it builds a new socket, including
        /// reconnects from the keep-alive timer.
        /// </summary>
        public static string host
            =
            "ws://localhost:10134";

        /// <summary>
        /// Shared by the socket callbacks, both timers and every send method. connectWithManager
        /// replaces it, and the keep-alive check may set it to null just before that. Sends that
        /// run while it is null throw, and callers catch the exception.
        /// </summary>
        private static WebSocket client;

        /// <summary>
        /// Queue of pending device events. The socket thread appends to it in wrapperUpdateUI and
        /// the 70 ms timer drains it from the head. Both lock on this list object itself, so the
        /// field must keep pointing at the same instance.
        /// </summary>
        public static List<IxtarelCrownRootObject> crownObjectList = new List<IxtarelCrownRootObject>();

        #region FromWindows - session

        [DllImport("kernel32.dll")]
        public static extern bool ProcessIdToSessionId(uint dwProcessID, int pSessionID);

        /// <summary>
        /// Gives the session id of the physical console. connectWithManager compares it with this
        /// process's session to decide whether to send the register message.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern int WTSGetActiveConsoleSessionId();

        #endregion

        /// <summary>
        /// Tells the manager which tool is now active by sending a tool_change message with the
        /// stored session id. It is called with "nothing" after each register_ack.
        /// </summary>
        public static void toolChange(string contextName)
         {

            try
            {
                ToolChangeObject toolChangeObject = new ToolChangeObject();

                toolChangeObject.message_type = "tool_change";
                // ThisAddIn.sessionId is set only by a register_ack in wrapperUpdateUI, so a
                // message sent before that carries whatever value the field had before.
                toolChangeObject.session_id = ThisAddIn.sessionId;
                toolChangeObject.tool_id = contextName;

                var json = JsonConvert.SerializeObject(toolChangeObject);
                client.Send(json);
            }
            catch (System.Exception e)
            {
                // Any failure, such as a null client or a closed socket, is dropped, so a tool
                // change can be lost silently.
                var ab = e.Message;
            }
        }

        public static void ScaleSelectedShapeold(int factor)
        {
            // The percentage factor is turned into a multiplier on the current size. For example,
            // 10 gives 0.1 and then 1.1, which is 10% larger.
            float scaleFactor = factor / 100f;
            scaleFactor++;
            Microsoft.Office.Interop.Word.Application vstoapp1 = Globals.ThisAddIn.Application;
            Microsoft.Office.Interop.Word.Window wd1 = vstoapp1.ActiveWindow;
            try
            {

                Microsoft.Office.Interop.Word.ShapeRange shapeRange = wd1.Selection.ShapeRange;
                Microsoft.Office.Core.MsoTriState relative = Microsoft.Office.Core.MsoTriState.msoFalse;
                Microsoft.Office.Core.MsoScaleFrom scale = Microsoft.Office.Core.MsoScaleFrom.msoScaleFromMiddle;
                shapeRange.ScaleWidth(scaleFactor, relative, scale);
                shapeRange.ScaleHeight(scaleFactor, relative, scale);

                List<ToolOption> toolOptionList = new List<ToolOption>();

                ToolOption toolOption = new ToolOption();
                toolOption.name = "size";
                toolOption.value = "0";
                toolOptionList.Add(toolOption);
                toolOptionDataValueChange("image", toolOptionList);
            }
            catch (System.Exception)
            {
            }
        }

        public static void closeWord()
        {
        }

        public static void displayError(string msg)
        {
            var a = msg;
        }

        public static void openUI(string msg)
        {
            var a = msg;
        }

        /// <summary>
        /// Sends a tool_update message with exactly one option name and value, with the overlay
        /// flag set. It has no try block, so a send failure reaches the caller. Each caller here
        /// wraps the call in its own catch.
        /// </summary>
        public static void ReportToolOptionDataValueChange(string tool, string toolOption, string value)
        {
            ToolUpdateRootObject ce1 = new ToolUpdateRootObject
            {
                tool_id = tool,
                message_type = "tool_update",
                session_id = ThisAddIn.sessionId,
                show_overlay = "true",
                tool_options = new List<ToolOption> {
                    new ToolOption {
                        name = toolOption,
                        value = value}
                }
            };

            var json = JsonConvert.SerializeObject(ce1);
            client.Send(json);

            // The trace line is written only after Send returns, so a failed send leaves no trace
            // entry.
            System.Diagnostics.Trace.TraceInformation("MyWebSocket.ReportToolOptionDataValueChange - Tool:{0}, Tool option:{1}, Value:{2} ", tool, toolOption, value);
        }

        public static void WrapImageText(float angle)
        {
            Microsoft.Office.Interop.Word.Application activeWindow = Globals.ThisAddIn.Application;
            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
            Microsoft.Office.Interop.Word.Window wd = activeWindow.ActiveWindow;
            int y = 10;
            float scaleFactor = y / 100f;
            scaleFactor++;

            Microsoft.Office.Interop.Word.Selection currentSelection = Globals.ThisAddIn.Application.Selection;
  
            Microsoft.Office.Interop.Word.Selection tempSelection = wd.Selection;

            try
            {
            }
            catch (System.Exception ee)
            {
                var a = ee.Message;
            }
        }

        /// <summary>
        /// Turns the selected shapes by 5 degrees per ratchet step and reports the rounded
        /// rotation.
        /// </summary>
        public static void RotateSelectedShape(int ratchetDelta, string currentToolOption)
        {
            try
            {
                Microsoft.Office.Interop.Word.ShapeRange shapeRange = Globals.ThisAddIn.Application.Selection.ShapeRange;
                // IncrementRotation adds to the current angle. A ratchet of -3 turns the shapes 15
                // degrees anticlockwise.
                shapeRange.IncrementRotation(5 * ratchetDelta);
                // The value reported is the selection's Rotation after the turn, rounded to a
                // whole degree and sent as a string.
                ReportToolOptionDataValueChange("image", currentToolOption, Convert.ToString(Math.Round(shapeRange.Rotation)));
            }
            catch (System.Exception e)
            {
                var a = e.Message;
            }
        }

        /// <summary>
        /// Scales the selected shapes from their middle by 1 + ratchet/50 of their current size,
        /// so a step of 5 makes them 10% larger.
        /// </summary>
        public static void ScaleSelectedShape(int ratchetDelta, string currentToolOption)
        {
            // Integer division is avoided by dividing by 50f. A ratchet of -5 gives 0.9, which
            // shrinks the shapes by 10%.
            float scaleFactor = 1 + ratchetDelta / 50f;
            try
            {
                Microsoft.Office.Interop.Word.ShapeRange shapeRange = Globals.ThisAddIn.Application.Selection.ShapeRange;
                shapeRange.ScaleWidth(scaleFactor, MsoTriState.msoFalse, MsoScaleFrom.msoScaleFromMiddle);
                shapeRange.ScaleHeight(scaleFactor, MsoTriState.msoFalse, MsoScaleFrom.msoScaleFromMiddle);
                // Unlike rotation, no size value is sent back. The option is reported with the
                // value "0".
                ReportToolOptionDataValueChange("image", currentToolOption, "0");
            }
            catch (System.Exception e)
            {
                var a = e.Message;
            }
        }

        /// <summary>
        /// Moves the selected picture's text wrapping one step through the list, wrapping at both
        /// ends; a wrapping not in the list (inline) starts at the first entry.
        /// </summary>
        public static void wrapImageTextFromList(List<WdWrapType> wrapTypes, string currentToolOption, int ratchetDelta)
        {
            // This method has no try block. A missing shape selection, or an empty wrapTypes list,
            // which makes the indexing below throw, raises an exception for the caller to catch.
            WrapFormat wrapFormat = Globals.ThisAddIn.Application.Selection.ShapeRange.WrapFormat;
            int index = wrapTypes.IndexOf(wrapFormat.Type);
            // Only the sign of the ratchet matters, so each call moves exactly one step. With
            // three entries, the current at index 2 and a ratchet of +5, the result is (2 + 1 + 3)
            // % 3 = 0. The added Count keeps the value non-negative for a backward step from 0.
            index = index < 0 ? 0 : (index + Math.Sign(ratchetDelta) + wrapTypes.Count) % wrapTypes.Count;
            wrapFormat.Type = wrapTypes[index];
            // The chosen wrapping is also stored on ThisAddIn.lastwrapImageText for code outside
            // this class.
            ThisAddIn.lastwrapImageText = wrapTypes[index];
            ReportToolOptionDataValueChange("image", currentToolOption, "0");
        }

        /// <summary>
        /// Moves the selection's paragraph style one step through ThisAddIn.paragraphStyleList,
        /// wrapping at both ends; a style not in the list starts at the first entry. Styles are
        /// matched by the document's local names, so this works in any UI language.
        /// </summary>
        public static void CycleParaStyles(string currentToolOption, int ratchetDelta)
        {
            try
            {
                Microsoft.Office.Interop.Word.Range range = Globals.ThisAddIn.Application.Selection.Range;
                Styles styles = Globals.ThisAddIn.Application.ActiveDocument.Styles;
                // The local names are reread from the active document on every call, so the cache
                // follows whichever document is active. GetLocalizedName depends on this refresh,
                // because it throws for styles missing from the cache.
                foreach (WdBuiltinStyle builtinStyle in ThisAddIn.paragraphStyleList)
                {
                    _localStyleNames[builtinStyle] = styles[builtinStyle].NameLocal;
                }
                string current = ((Microsoft.Office.Interop.Word.Style)range.Style).NameLocal;
                int count = ThisAddIn.paragraphStyleList.Count;
                // Matches the selection's style by its local name against each listed built-in
                // style. A selection whose style is outside the list gives -1.
                int index = ThisAddIn.paragraphStyleList.FindIndex(style => GetLocalizedName(style) == current);
                // Wraps in both directions. With four styles, the current at index 0 and a ratchet
                // of -2, the result is (0 - 1 + 4) % 4 = 3. An empty list gives index 0, which
                // throws on the next line, and the catch below absorbs it.
                index = index < 0 ? 0 : (index + Math.Sign(ratchetDelta) + count) % count;
                // The built-in style enum is assigned directly, and Word resolves it to the
                // document's own style of that kind.
                range.Style = ThisAddIn.paragraphStyleList[index];
                ThisAddIn.lastParaStyle = ThisAddIn.paragraphStyleList[index];
                ReportToolOptionDataValueChange("text", currentToolOption, "0");
            }
            catch (System.Exception e)
            {
                var a = e.Message;
            }
        }

        /// <summary>
        /// Sends a tool_update message carrying the caller's whole option list, with the same
        /// header fields as ReportToolOptionDataValueChange. Send failures reach the caller.
        /// </summary>
        public static void toolOptionDataValueChange(string toolid, List<ToolOption> toolOptionList)
        {
            ToolUpdateRootObject tool_update = new ToolUpdateRootObject();
            tool_update.tool_id = toolid;
            tool_update.message_type = "tool_update";
            tool_update.session_id = ThisAddIn.sessionId;
            tool_update.show_overlay = "true";

            tool_update.tool_options = toolOptionList;

            var json = JsonConvert.SerializeObject(tool_update);
            client.Send(json);
        }

        /// <summary>
        /// Steps the paragraph alignment of the selection one entry through
        /// ThisAddIn.paragraphAlignmentList and wraps at both ends. When the current alignment is
        /// not in the list, for example a mix, the first entry is applied instead.
        /// </summary>
        public static void CycleAlignments(string currentToolOption, int ratchetDelta)
        {
            List<ToolOption> toolOptionsList = new List<ToolOption>();
            ToolOption toolOption = new ToolOption();
            try
            {
                int numberOfItems = ThisAddIn.paragraphAlignmentList.Count;
                Microsoft.Office.Interop.Word.Range myRange = Globals.ThisAddIn.Application.Selection.Range;
                Microsoft.Office.Interop.Word.Paragraphs myParagraphs = Globals.ThisAddIn.Application.Selection.Paragraphs;
                Microsoft.Office.Interop.Word.WdParagraphAlignment currentStyle = myRange.ParagraphFormat.Alignment;

                int index = -1;
                bool changed = false;
                // Scans for the first list entry equal to the current alignment and stops at that
                // match.
                for (int x = 0; x < numberOfItems; x++)
                {
                    if (ThisAddIn.paragraphAlignmentList[x] == currentStyle)
                    {
                        // Only the sign of the ratchet is used. With three entries and the current
                        // one last, any positive ratchet gives index 3, which wraps to 0.
                        if (ratchetDelta > 0)
                        {
                            index = x + 1;
                            if (index >= numberOfItems)
                            {
                                index = 0;
                            }
                        }
                        else if (ratchetDelta < 0)
                        {
                            index = x - 1;
                            if (index < 0)
                            {
                                index = numberOfItems - 1;
                            }
                        }

                        // A ratchet of 0 leaves index at -1, so nothing is applied here and the
                        // fallback below sets the first entry. The shown caller only passes
                        // nonzero ratchets.
                        if (index >= 0 && index < numberOfItems)
                        {
                            myRange.ParagraphFormat.Alignment = ThisAddIn.paragraphAlignmentList[index];
                            changed = true;
                            System.Diagnostics.Trace.TraceInformation("Index :" + index);
                            System.Diagnostics.Trace.TraceInformation("Ratchet Delta :" + ratchetDelta);
                        }

                        toolOptionsList = new List<ToolOption>();
                        toolOption = new ToolOption();
                        toolOption.name = currentToolOption;
                        toolOption.value = "0";
                        toolOptionsList.Add(toolOption);
                        // The report is sent only when the current alignment was found in the
                        // list. The fallback path below changes the document without reporting.
                        toolOptionDataValueChange("text", toolOptionsList);
                        break;
                    }
                }

                // This path is reached when no entry matched, or when a match was found with a
                // ratchet of 0.
                if (!changed)
                {
                    myRange.ParagraphFormat.Alignment = ThisAddIn.paragraphAlignmentList[0];
                    currentStyle = ThisAddIn.paragraphAlignmentList[0];
                }

            }
            catch (System.Exception e)
            {
                var a = e.Message;
            }
        }


         /// <summary>
         /// Routes one merged event by its message type. Clicks and thumbwheel turns become named
         /// tasks. A crown turn is dispatched by its current tool and tool option to the matching
         /// text, theme, table or image edit. A deactivate_plugin message does nothing, and types
         /// not listed here are ignored.
         /// </summary>
         public static void updateUIWithDeserializedData(IxtarelCrownRootObject crownRootObject)
        {
            if (crownRootObject.message_type == "deactivate_plugin")
            {
            }
            else
            {
                try
                {
                    if (crownRootObject.message_type == "controlid_click_event")
                    {
                        string task = crownRootObject.task_id;
                        // A click carries no useful delta after merging, because the timer writes
                        // 0 into it. It is therefore treated as one step up.
                        int delta = 1;
                        processTasks(task, delta);
                    }

                    if (crownRootObject.message_type == "thumbwheel_turn_event")
                    {
                        string task = crownRootObject.task_id;
                        // This delta is the sum that the timer built from consecutive thumbwheel
                        // events for the same task.
                        int delta = crownRootObject.delta;
                        processTasks(task, delta);
                    }

                    if (crownRootObject.message_type == "crown_turn_event")
                    {
                        // A turn with no active tool is rewritten in place to the "nothing" tool
                        // with the theme option, so it drives the theme cycle below.
                        if (crownRootObject.task_options.current_tool == "")
                        {
                            crownRootObject.task_options.current_tool = "nothing";
                            crownRootObject.task_options.current_tool_option = "theme";
                        }
                        // ----------------------------------------------//

                        if (crownRootObject.task_options.current_tool == "text")
                        {

                            if (crownRootObject.task_options.current_tool_option == "fontSize")
                            {
                                Microsoft.Office.Interop.Word.Range rng = Globals.ThisAddIn.Application.Selection.Range;

                                try
                                {
                                    // Sizes that read below 1635 are stepped. Anything at or above
                                    // that is set to 15, and no report is sent in that case.
                                    if (rng.Font.Size < 1635)
                                    {
                                        // Font size follows the raw delta, while every other crown
                                        // option below uses ratchet_delta. Three merged events
                                        // with deltas 2, 1 and 3 add 6 points.
                                        rng.Font.Size += crownRootObject.delta;
                                        ReportToolOptionDataValueChange("text", "fontSize", rng.Font.Size.ToString());
                                    }
                                    else
                                    {
                                        rng.Font.Size = 15;
                                    }

                                }
                                catch (System.Exception e)
                                {
                                    var a1 = e.Message;
                                }
                            }

                            if (crownRootObject.task_options.current_tool_option == "paragraphStyle")
                            {
                                // Each cycling option skips turns whose merged ratchet is 0, so
                                // small raw movements that did not complete a ratchet step change
                                // nothing.
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    CycleParaStyles(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                }
                            }

                            if (crownRootObject.task_options.current_tool_option == "alignment")
                            {
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    CycleAlignments(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                }
                            }
                        }
                        // ----------------------------------------------//

                        if (crownRootObject.task_options.current_tool == "nothing")
                        {
                            // Theme, theme colour and theme font are each cycled by ThisAddIn
                            // using the merged ratchet. Only one of these matches, because the
                            // option names differ.
                            if (crownRootObject.task_options.current_tool_option == "theme")
                            {
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    ThisAddIn.UpdateTheme(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                }
                            }

                            if (crownRootObject.task_options.current_tool_option == "colour")
                            {
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    ThisAddIn.UpdateThemeColor(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                }
                            }

                            if (crownRootObject.task_options.current_tool_option == "font")
                            {
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    ThisAddIn.UpdateThemeFont(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                }
                            }
                        }
                        else if (crownRootObject.task_options.current_tool == "table")
                        {
                            if (crownRootObject.ratchet_delta != 0)
                            {
                                // Version numbers up to 14 use the separate 2010 table methods,
                                // and later versions use the general ones. Unknown table options
                                // do nothing.
                                if (ThisAddIn.applicationVersion > 14)
                                {
                                    switch (crownRootObject.task_options.current_tool_option)
                                    {
                                        case "tableStyle":
                                            ThisAddIn.UpdateGroupedTableLayout(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                            break;
                                        case "tableColor":
                                            ThisAddIn.UpdateChildTableLayout(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (crownRootObject.task_options.current_tool_option)
                                    {
                                        case "tableStyle":
                                            ThisAddIn.UpdateGroupedTableLayout2010(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                            break;
                                        case "tableColor":
                                            ThisAddIn.UpdateChildTableLayout2010(crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                        //----------------------------------------------//

                        if (crownRootObject.task_options.current_tool == "image")
                        {
                            // The image options are exclusive. Rotate turns the selection, size
                            // scales it, and wrapText steps its wrapping through
                            // ThisAddIn.wrapImageTextList.
                            if (crownRootObject.task_options.current_tool_option == "rotate")
                            {
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    RotateSelectedShape(crownRootObject.ratchet_delta, crownRootObject.task_options.current_tool_option);
                                }
                            }
                            else
                                 if (crownRootObject.task_options.current_tool_option == "size")
                                 {
                                     if (crownRootObject.ratchet_delta != 0)
                                     {
                                         ScaleSelectedShape(crownRootObject.ratchet_delta, crownRootObject.task_options.current_tool_option);
                                     }
                                 }
                            else if (crownRootObject.task_options.current_tool_option == "wrapText")
                            {
                                if (crownRootObject.ratchet_delta != 0)
                                {
                                    Microsoft.Office.Interop.Word.Application activeWindow = Globals.ThisAddIn.Application;
                                    Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
                                    Microsoft.Office.Interop.Word.Window wd = activeWindow.ActiveWindow;
                                    int y = 10;
                                    float scaleFactor = y / 100f;
                                    scaleFactor++;

                                    Microsoft.Office.Interop.Word.Selection currentSelection = Globals.ThisAddIn.Application.Selection;
                                    Microsoft.Office.Interop.Word.Selection tempSelection = wd.Selection;

                                    try
                                    {
                                        // wrapImageTextFromList throws on a failure, so it gets
                                        // its own catch here. A bad wrap step therefore does not
                                        // reach the outer handler.
                                        MyWebSocket.wrapImageTextFromList(ThisAddIn.wrapImageTextList, crownRootObject.task_options.current_tool_option, crownRootObject.ratchet_delta);
                                    }
                                    catch (System.Exception ee)
                                    {
                                        var a1 = ee.Message;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    var a1 = e.Message;
                }
            }
        }

        /// <summary>
        /// Runs a named task from a click or thumbwheel. Clicks arrive with delta 1, and thumbwheel
        /// turns arrive with their merged delta. Unknown task names do nothing, and any exception
        /// from ThisAddIn is swallowed.
        /// </summary>
        public static void processTasks(string task, int delta)
        {
            try
            {
                int deltaI = delta;

                // The fixed-direction tasks ignore delta entirely. Only textSize and zoom2 scale
                // with it.
                switch (task)
                {
                    case "pasteKeepTextOnly":

                        ThisAddIn.pasteKeepTextOnly();
                        break;
                    case "textSize":
                        if (delta != 0)
                        {
                            ThisAddIn.changeFontSizeInSelectionByDelta(delta);
                        }
                        break;
                    case "textSizeUp":
                        // textSizeUp and textSizeDown always step by one, however many clicks or
                        // how large a delta caused them.
                        ThisAddIn.changeFontSizeInSelectionByDelta(1);
                        break;
                    case "textSizeDown":
                        ThisAddIn.changeFontSizeInSelectionByDelta(-1);
                        break;
                    case "zoom2":
                        if (delta != 0)
                        {
                            double divisor = 30;
                            if (delta < 0)
                            {
                                // The delta is divided by 30 and rounded away from zero, so any
                                // nonzero delta gives at least one zoom step. For example, 45
                                // gives Ceiling(1.5) = 2, and -10 gives Floor(-0.33) = -1.
                                deltaI = (int)Math.Floor(delta / divisor);
                            }
                            if (0 < delta)
                            {
                                deltaI = (int)Math.Ceiling(delta / divisor);
                            }

                            if (deltaI != 0)
                            {
                                // The scaled step is passed to ThisAddIn with an empty option
                                // name.
                                ThisAddIn.UpdateZoom("", deltaI);
                            }
                        }
                        break;
                    case "zoomIn":
                        ThisAddIn.UpdateZoom("", 1);
                        break;
                    case "zoomOut":
                        ThisAddIn.UpdateZoom("", -1);
                        break;
                    case "save":
                        ThisAddIn.saveDocument();
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception e)
            {
                var a = e.Message;
            }
        }

        /// <summary>
        /// Starts the two background timers. The 70 ms timer drains the event queue and the 30 s
        /// timer checks the connection. Both fire on thread-pool threads, not the Word UI thread.
        /// </summary>
        public static void SetupUIRefreshTimer()

        {
            int timerTicks = 70; //milliseconds
            // The interval sets the batching window. Events arriving faster than once per 70 ms
            // are merged into one document edit per tick.
            System.Timers.Timer timer = new System.Timers.Timer(timerTicks);
            timer.Enabled = true;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
            timer.Start();

            // The keep-alive check runs every 30 seconds, so a dropped connection can take up to
            // that long to be rebuilt.
            System.Timers.Timer timer3 = new System.Timers.Timer(30000);
            timer3.Enabled = true;
            timer3.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed3);
            timer3.Start();

        }

        /// <summary>
        /// Rebuilds the connection when the socket reports it is not alive. It sets
        /// sendContextChange so that the next register_ack clears the flag, then reconnects on this
        /// timer thread.
        /// </summary>
        public static void timer_Elapsed3(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!client.IsAlive)
            {
                // The old socket object is dropped without being closed. connectWithManager then
                // assigns a new instance.
                client = null;
                ThisAddIn.sendContextChange = true;
                connectWithManager();
            }
            else
            {
                var a = "connection is alive";
            }

        }

            /// <summary>
            /// Runs on a timer thread every 70 ms and drains at most one batch from the head of the
            /// queue. Consecutive turn events for the same tool option (or thumbwheel events for
            /// the same task) are merged into one call by summing their deltas, so a fast spin
            /// causes one document edit per tick. Ticks may overlap and the socket thread adds
            /// to the queue, so a tick holds the queue's lock until its batch is applied.
            /// </summary>
            public static void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The lock is on the list object itself, matching the lock in wrapperUpdateUI. The
            // early return below still releases it.
            lock (crownObjectList)
            try
            {
                int localDelta = 0;
                int localRatchetDelta = 0;
                int numberOfObjectsProcessed = 0;


                // An empty queue makes the tick return without calling into Word.
                if (crownObjectList == null || crownObjectList.Count == 0)
                {
                    return;
                }


                // The head is kept before the removals below take it out of the list, because the
                // merged totals are written into this object and it is the one dispatched.
                IxtarelCrownRootObject localCrownRootObject = crownObjectList[0]; //saving for later





                switch (crownObjectList[0].message_type)
                {
                    case "crown_turn_event":

                        var currentToolOption = crownObjectList[0].task_options.current_tool_option;
                        // The index stays at 0 and each match removes the head, so the loop walks
                        // the queue from the front. It stops at the first event of another type,
                        // at a turn for a different tool option, or at the end of the list.
                        for (int i = 0; i < crownObjectList.Count && crownObjectList[i].message_type == "crown_turn_event"; )
                        {
                            if (crownObjectList[0].message_type == "crown_turn_event")
                            {
                                if (currentToolOption == crownObjectList[i].task_options.current_tool_option)
                                {
                                    localDelta = localDelta + crownObjectList[i].delta;
                                    localRatchetDelta = localRatchetDelta + crownObjectList[i].ratchet_delta;
                                }
                                else
                                {
                                    break;
                                }
                                numberOfObjectsProcessed++;
                                // Each merged event is removed from the queue. An event that ends
                                // the run stays at the head for the next tick.
                                crownObjectList.RemoveAt(i);
                            }
                        }


                        break;
                    case "controlid_click_event":

                        // Clicks are never merged. One click is taken per tick, and its deltas are
                        // overwritten with 0 below.
                        crownObjectList.RemoveAt(0);
                        break;
                    case "thumbwheel_turn_event":
                        var task = crownObjectList[0].task_id;
                        // Thumbwheel runs are merged by task id in the same way as crown turns.
                        // Only delta is summed, so ratchet_delta is set to 0 for them.
                        for (int i = 0; i < crownObjectList.Count && crownObjectList[i].message_type == "thumbwheel_turn_event"; )
                        {
                            if (crownObjectList[0].message_type == "thumbwheel_turn_event")
                            {
                                if (task == crownObjectList[i].task_id)
                                {
                                    localDelta = localDelta + crownObjectList[i].delta;
                                }
                                else
                                {
                                    break;
                                }
                                numberOfObjectsProcessed++;
                                crownObjectList.RemoveAt(i);
                            }
                        }


                        break;
                    default:
                        // An unexpected type at the head discards the whole queue. The head is
                        // still dispatched with zero deltas.
                        crownObjectList.Clear();
                        break;
                }

                // For example, crown turns for the same option with deltas 2, 1 and 3 and ratchets
                // 0, 0 and 1 become a single event with delta 6 and ratchet 1.
                localCrownRootObject.delta = localDelta;
                localCrownRootObject.ratchet_delta = localRatchetDelta;

                // The dispatch runs while the lock is still held, so the socket thread waits to
                // enqueue until the Word edit finishes.
                updateUIWithDeserializedData(localCrownRootObject);
            }
            catch (System.Exception ex)
            {
                string res = ex.Message;
                System.Diagnostics.Trace.TraceError("MyWebSocket.timer_Elapsed - Exception {0}", ex);
                System.Diagnostics.Trace.TraceError("Exception caught when processing", ex);

            }
        }

        /// <summary>
        /// Handles every socket message on the socket's thread. It parses the JSON, queues the
        /// device events worth acting on, and handles register_ack directly. All other messages,
        /// including clicks in other states, are dropped.
        /// </summary>
        public static void wrapperUpdateUI(String msg)
        {
            // Malformed JSON throws here. This method has no catch, so the exception goes back
            // into the socket library's message handler.
            IxtarelCrownRootObject crownRootObject = JsonConvert.DeserializeObject<IxtarelCrownRootObject>(msg);

            // Crown turns need a non-empty tool option, clicks must be in the down or repeat
            // state, and thumbwheel turns must be in the start or continue state. Held buttons
            // therefore produce repeated clicks, and wheel stop messages are ignored.
            if /* 1 - crown manager interaction */

              (
                     ((crownRootObject.message_type == "crown_turn_event") && (crownRootObject.task_options.current_tool_option != "")) ||
                     ((crownRootObject.message_type == "controlid_click_event") && ((crownRootObject.state == "down") || (crownRootObject.state == "repeat")))||  //state == down or repeat
                     ((crownRootObject.message_type == "thumbwheel_turn_event") && ((crownRootObject.state == "start") || (crownRootObject.state == "continue")))  //state == start or continue
                     )
            {
                // Only the append is done under the lock. Parsing stays outside it, so a slow
                // parse does not block the timer.
                lock (crownObjectList)
                {
                    crownObjectList.Add(crownRootObject);
                }
            }
            else  /* 2 OTHER messages*/
                if (crownRootObject.message_type == "register_ack")
            {
                // The session id from the acknowledgement is stored for every later outgoing
                // message, and the last context is reset.
                ThisAddIn.sessionId = crownRootObject.session_id;
                ThisAddIn.lastcontext = "";
                // Both branches announce the tool "nothing". The flag set by a keep-alive
                // reconnect is only cleared here.
                if (ThisAddIn.sendContextChange == true)
                {
                    ThisAddIn.sendContextChange = false;
                    MyWebSocket.toolChange("nothing");
                }
                else
                {
                    MyWebSocket.toolChange("nothing");
                }
            }

        }

        /// <summary>
        /// Builds a new socket to host, wires its callbacks, connects, and then sends a register
        /// message. The message is sent only when this process runs in the active console session.
        /// Any failure, including a refused connection, is swallowed, and the keep-alive timer
        /// retries later.
        /// </summary>
        public static void connectWithManager()
        {
            try

            {
                // The callbacks must be attached before Connect so that the open event and early
                // messages are not missed. OnMessage feeds wrapperUpdateUI.
                client = new WebSocket(host);
                client.OnOpen += (ss, ee) =>
                  openUI(String.Format("Connected to {0} successfully", host));

                client.OnError += (ss, ee) =>
                  displayError("Error: " + ee.Message);

                client.OnMessage += (ss, ee) =>
                  wrapperUpdateUI(ee.Data);

                client.OnClose += (ss, ee) =>
                  closeWord();

                // Connect blocks until the handshake ends, so the register message is sent only
                // after the socket is open or has failed.
                client.Connect();

                // The register message identifies the add-in by a fixed plugin GUID and by this
                // Word process's id.
                System.Diagnostics.Process myProcess = System.Diagnostics.Process.GetCurrentProcess();
                IxtarelRegisterRootObject reg = new IxtarelRegisterRootObject();
                reg.message_type = "register";
                reg.plugin_guid = "ca7c0911-fbf7-4e87-9c23-25987358303b";
                 reg.PID = System.Convert.ToInt32(myProcess.Id);

                var ce = JsonConvert.SerializeObject(reg);

                reg.PID = System.Convert.ToInt32(myProcess.Id);

                // The session check uses both the current process's session id and the console
                // session id.
                int sessionIDActiveConsole = WTSGetActiveConsoleSessionId();
                int sessionIDCurrentProcess = System.Diagnostics.Process.GetCurrentProcess().SessionId;

                // In a background or disconnected user session, no register message is sent.
                // Without it no register_ack arrives and no session id is set.
                if (sessionIDCurrentProcess == sessionIDActiveConsole)
                {
                    client.Send(ce);

                }
                else
                {

                    System.Diagnostics.Trace.TraceInformation("Inactive user session. Skipping connect");
                }

            }
            catch (System.Exception e)
            {
                var a = e.Message;
            }
        }

        /// <summary>
        /// Entry point. It starts the timers before connecting. Until events arrive, a 70 ms tick
        /// finds the queue empty and returns.
        /// </summary>
        public static void init()
        {
            try
            {
                // A failure in either step is swallowed. A failed connect is retried by the 30 s
                // timer, as long as the timers started.
                SetupUIRefreshTimer();
                connectWithManager();
            }
            catch (Exception e)
            {
                var xe = e.Message;

            }
        }

        /// <summary>
        /// Cache from built-in style to its name in the active document's language. It is refilled
        /// by CycleParaStyles on each call.
        /// </summary>
        private static readonly IDictionary<WdBuiltinStyle, string> _localStyleNames =
    new Dictionary<WdBuiltinStyle, String>();

        /// <summary>
        /// The default in-code names of Word styles
        /// </summary>
        private static readonly IDictionary<Microsoft.Office.Interop.Word.Style, String> _defaultStyleNames =
            new Dictionary<Microsoft.Office.Interop.Word.Style, String>();

        /// <summary>
        /// Throws KeyNotFoundException for a style that CycleParaStyles has not yet cached.
        /// </summary>
        public static String GetLocalizedName(WdBuiltinStyle wd)
        {
            return _localStyleNames[wd];
        }

        private static String GetLocalizedName(Microsoft.Office.Interop.Word.Style wd)
        {
            return _defaultStyleNames[wd];
        }

        /// <summary>
        /// Tests whether the cached local name of the built-in style contains the given style's
        /// local name as a substring, not whether the two names are equal.
        /// </summary>
        internal bool CheckLocalizedStyleName(Microsoft.Office.Interop.Word.Style style, WdBuiltinStyle wd)
        {
            var name = style.NameLocal;
            return GetLocalizedName(wd).Contains(name);
        }
    }
}
