/*
 * Holds the static state that the dial's jobs in MyWebSocket step through, reports the active tool
 * to MyWebSocket.toolChange whenever the selection, sheet or chart changes, and carries out the
 * cell, table, chart and window edits as static helpers. Excel hands the instance to Globals in
 * the constructor and Initialize, and every static helper reaches Excel through Globals.ThisAddIn,
 * so none of them may run before Initialize. At Startup the version is read and colorList is
 * filled. Then the selection, sheet and chart events are hooked, and only after that is
 * MyWebSocket.init called. Chart steps share lastDrawnChart and lastDrawnChartType with the
 * selection handler, which resets both for each new multi-cell selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Tools;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Excel = Microsoft.Office.Interop.Excel;

namespace MelleRen
{
    /// <summary>
    /// The Excel add-in: keeps the state the dial's jobs in MyWebSocket step through, tells the
    /// manager the tool of each selection and does the cell, table and chart edits.
    /// </summary>
    [StartupObject(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : AddInBase
    {
        /// <summary>
        /// Set in Initialize from the host item; every helper below goes through
        /// Globals.ThisAddIn.Application to reach it.
        /// </summary>
        internal Excel.Application Application;
        internal CustomTaskPaneCollection CustomTaskPanes;

        /// <summary>
        /// Starts empty, and nothing in this class assigns it.
        /// </summary>
        public static string sessionId = "";
        public static string lastcontext = "";
        public static string currentContext = "";
        /// <summary>
        /// True after a reconnect: the next register_ack announces the cell tool.
        /// </summary>
        public static bool sendContextChange = true;
        public static bool processing = false;
        public static bool resetChartEventsFromSheetActivate = false;
        /// <summary>
        /// True only while AddChart runs; its finally block clears it even when making the chart
        /// throws.
        /// </summary>
        public static bool crownCreatedChart = false;
        /// <summary>
        /// Stays 0 until Startup parses the major version, so "16.0" becomes 16.
        /// </summary>
        public static int applicationVersion = 0;

        /// <summary>
        /// Set by Event_ChartActivateOnExisting and cleared by any new multi-cell selection.
        /// </summary>
        public static Excel.Chart lastDrawnChart;
        /// <summary>
        /// Starts at the "no chart made yet" mark: the first createChart then adds a pie chart.
        /// </summary>
        public static Excel.XlChartType lastDrawnChartType = Excel.XlChartType.xlPieExploded;
        public static Excel.XlChartType lastDrawnParentChartType;
        public static Excel.XlChartType cachedCustomChartType;
        public static Excel.XlChartType currentUnsupportedChartType;
        public static int lastChartLayout = 0;

        /// <summary>
        /// Enumerable.Range(start, count) gives consecutive values: the colours are 10 to 26, the
        /// styles 201 to 214, the 2010 styles 1 to 48 and the layouts 1 to 10.
        /// </summary>
        public static List<int> ixtarelTopLevelChartColorList = Enumerable.Range(10, 17).ToList();
        public static List<int> ixtarelTopLevelChartStyleList = Enumerable.Range(201, 14).ToList();
        public static List<int> ixtarelTopLevelChartStyleListExcel2010 = Enumerable.Range(1, 48).ToList();
        public static List<int> ixtarelTopLevelChartLayoutList = Enumerable.Range(1, 10).ToList();

        /// <summary>
        /// Each family list holds the types its chart tool covers. A type listed in two families
        /// would make IsCorrectChartContextSelected throw, because it uses Single.
        /// </summary>
        public static List<Excel.XlChartType> ixtarelPieChartList = new List<Excel.XlChartType> { Excel.XlChartType.xlPie, Excel.XlChartType.xl3DPie, Excel.XlChartType.xlPieOfPie, Excel.XlChartType.xlBarOfPie, Excel.XlChartType.xlDoughnut };
        public static List<Excel.XlChartType> ixtarelColumnChartList = new List<Excel.XlChartType> { Excel.XlChartType.xlColumnClustered, Excel.XlChartType.xlColumnStacked, Excel.XlChartType.xlColumnStacked100, Excel.XlChartType.xl3DColumnClustered, Excel.XlChartType.xl3DColumnStacked, Excel.XlChartType.xl3DColumnStacked100, Excel.XlChartType.xl3DColumn };
        public static List<Excel.XlChartType> ixtarelBarChartList = new List<Excel.XlChartType> { Excel.XlChartType.xlBarClustered, Excel.XlChartType.xlBarStacked, Excel.XlChartType.xlBarStacked100, Excel.XlChartType.xl3DBarClustered, Excel.XlChartType.xl3DBarStacked, Excel.XlChartType.xl3DBarStacked100 };
        public static List<Excel.XlChartType> ixtarelAreaChartList = new List<Excel.XlChartType> { Excel.XlChartType.xlArea, Excel.XlChartType.xlAreaStacked, Excel.XlChartType.xlAreaStacked100, Excel.XlChartType.xl3DArea, Excel.XlChartType.xl3DAreaStacked, Excel.XlChartType.xl3DAreaStacked100 };
        public static List<Excel.XlChartType> ixtarelStockChartList = new List<Excel.XlChartType> { Excel.XlChartType.xlStockHLC, Excel.XlChartType.xlStockOHLC, Excel.XlChartType.xlStockVHLC, Excel.XlChartType.xlStockVOHLC };
        public static List<Excel.XlChartType> ixtarelSurfaceChartList = new List<Excel.XlChartType> { Excel.XlChartType.xlSurface, Excel.XlChartType.xlSurfaceWireframe, Excel.XlChartType.xlSurfaceTopView, Excel.XlChartType.xlSurfaceTopViewWireframe };
        public static List<Excel.XlChartType> ixtarelRadarChartList = new List<Excel.XlChartType> { Excel.XlChartType.xlRadar, Excel.XlChartType.xlRadarMarkers, Excel.XlChartType.xlRadarFilled };
        public static List<Excel.XlChartType> ixtarelXYScatterList = new List<Excel.XlChartType> { Excel.XlChartType.xlXYScatter, Excel.XlChartType.xlXYScatterSmooth, Excel.XlChartType.xlXYScatterSmoothNoMarkers, Excel.XlChartType.xlXYScatterLines, Excel.XlChartType.xlXYScatterLinesNoMarkers };
        public static List<Excel.XlChartType> ixtarelLineChartList = new List<Excel.XlChartType> { Excel.XlChartType.xlLine, Excel.XlChartType.xlLineStacked, Excel.XlChartType.xlLineStacked100, Excel.XlChartType.xlLineMarkers, Excel.XlChartType.xlLineMarkersStacked, Excel.XlChartType.xlLineMarkersStacked100, Excel.XlChartType.xl3DLine };
        /// <summary>
        /// The chart types a new chart steps through, one of each family.
        /// </summary>
        public static List<Excel.XlChartType> ixtarelTopLevelChartList = new List<Excel.XlChartType> { Excel.XlChartType.xlPie, Excel.XlChartType.xlColumnClustered, Excel.XlChartType.xlBarClustered, Excel.XlChartType.xlLine, Excel.XlChartType.xlArea, Excel.XlChartType.xlXYScatter, Excel.XlChartType.xlRadar, Excel.XlChartType.xlSurface };
        /// <summary>
        /// The tool of each chart family, by the family's types.
        /// </summary>
        static readonly Dictionary<string, List<Excel.XlChartType>> chartTools = new Dictionary<string, List<Excel.XlChartType>>
        {
            ["pieChart"] = ixtarelPieChartList, ["columnChart"] = ixtarelColumnChartList, ["barChart"] = ixtarelBarChartList,
            ["areaChart"] = ixtarelAreaChartList, ["stockChartSave"] = ixtarelStockChartList, ["surfaceChart"] = ixtarelSurfaceChartList,
            ["radarChart"] = ixtarelRadarChartList, ["xyscatterChart"] = ixtarelXYScatterList, ["lineChart"] = ixtarelLineChartList
        };

        public static string lastTableName = "";
        public static string lastDataCellParentTableLayout = "";
        public static string lastDataCellChildTableLayout = "";
        public static Excel.Range lastDataCell;
        /// <summary>
        /// Excel's table styles by flat index x * 7 + y: Light1-21 from 1, Medium1-28 from 28,
        /// Dark1-11 from 56.
        /// </summary>
        public static string[,] colorList = new string[10, 7];
        /// <summary>
        /// One parent style per group of seven, and each parent has a child list below that starts
        /// at that parent.
        /// </summary>
        public static List<string> ixtarelTopLevelTableStyleList = new List<string> { "TableStyleLight1", "TableStyleLight8", "TableStyleLight15", "TableStyleMedium1", "TableStyleMedium8", "TableStyleMedium15", "TableStyleMedium22", "TableStyleDark1", "TableStyleDark8" };
        public static List<string> ixtarelTableStyleLight1Children = TableStyles("Light", 1, 7);
        public static List<string> ixtarelTableStyleLight8Children = TableStyles("Light", 8, 7);
        public static List<string> ixtarelTableStyleLight15Children = TableStyles("Light", 15, 7);
        public static List<string> ixtarelTableStyleMedium1Children = TableStyles("Medium", 1, 7);
        public static List<string> ixtarelTableStyleMedium8Children = TableStyles("Medium", 8, 7);
        public static List<string> ixtarelTableStyleMedium15Children = TableStyles("Medium", 15, 7);
        public static List<string> ixtarelTableStyleMedium22Children = TableStyles("Medium", 22, 7);
        public static List<string> ixtarelTableStyleDark1Children = TableStyles("Dark", 1, 7);
        /// <summary>
        /// Only four children here, Dark8 to Dark11, because the Dark family stops at 11.
        /// </summary>
        public static List<string> ixtarelTableStyleDark8Children = TableStyles("Dark", 8, 4);

        static List<string> TableStyles(string family, int first, int count)
        {
            // For example, ("Medium", 22, 7) gives TableStyleMedium22 through TableStyleMedium28.
            return Enumerable.Range(first, count).Select(n => "TableStyle" + family + n).ToList();
        }

        public ThisAddIn(Factory factory, IServiceProvider serviceProvider) :
            base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            // This must run before Initialize, which reads Globals.Factory to create the task pane
            // collection.
            Globals.Factory = factory;
        }

        #region VSTO generated code

        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<Excel.Application>(typeof(Excel.Application), "Application");
            // After this line the static helpers can reach the add-in.
            Globals.ThisAddIn = this;
            this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        protected override void FinishInitialization()
        {
            // The Startup and Shutdown handlers have to be attached before OnStartup raises
            // Startup, or ThisAddIn_Startup would never run.
            this.InternalStartup();
            this.OnStartup();
        }

        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        protected override void OnShutdown()
        {
            ((IDisposable)(this.CustomTaskPanes)).Dispose();
            base.OnShutdown();
        }

        #endregion

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            // Application.Version is a string such as "16.0". Parsing it with the invariant
            // culture keeps the dot as the decimal separator in every locale, and the cast then
            // drops the fraction.
            applicationVersion = (int)double.Parse(Application.Version, System.Globalization.CultureInfo.InvariantCulture);
            // Each tuple gives a family, its first flat index and its count; flat index f lands at
            // [f / 7, f % 7].
            foreach (var styles in new[] { Tuple.Create("Light", 1, 21), Tuple.Create("Medium", 28, 28), Tuple.Create("Dark", 56, 11) })
            {
                for (int n = 0; n < styles.Item3; n++)
                {
                    // Tracing one case: Medium with n = 0 is flat 28, so [4, 0] holds
                    // TableStyleMedium1, and Dark with n = 10 is flat 66, so [9, 3] holds
                    // TableStyleDark11. Slots [0, 0] and flats 22 to 27 stay null.
                    colorList[(styles.Item2 + n) / 7, (styles.Item2 + n) % 7] = "TableStyle" + styles.Item1 + (n + 1);
                }
            }
            Application.SheetSelectionChange += Application_SheetSelectionChange;
            Application.SheetActivate += Application_SheetActivate;
            // This hooks only the charts already on the sheet that is active at startup.
            ResetHooksToAllCharts();
            // Called last, so the event hooks are in place before the manager connection starts.
            MyWebSocket.init();
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// A selection in a table is the table tool, several cells the data tool, one cell the
        /// cell tool. The table steps then act on that table, or make one from the data.
        /// </summary>
        private void Application_SheetSelectionChange(object sheet, Excel.Range target)
        {
            // A non-null ListObject means the selection lies in a table, and the table steps then
            // use lastTableName.
            Excel.ListObject table = target.ListObject;
            if (table != null)
            {
                lastTableName = table.Name;
                // The current style name lets the table steps find their place in the style lists.
                lastDataCellParentTableLayout = table.TableStyle.Name;
                MyWebSocket.toolChange("table");
            }
            else
            {
                // Cleared so that the table steps know the selection has no parent table.
                lastDataCellParentTableLayout = "";
                // Count is the number of cells, so any range larger than one cell counts as data.
                if (target.Count > 1)
                {
                    // New data: the next createChart adds a new chart, as at start.
                    lastDrawnChartType = Excel.XlChartType.xlPieExploded;
                    lastDrawnChart = null;
                }
                MyWebSocket.toolChange(target.Count > 1 ? "dataCell" : "cell");
            }
        }

        private void Application_SheetActivate(object sheet)
        {
            // Switching sheets always reports the cell tool, whatever is selected on the new
            // sheet.
            MyWebSocket.toolChange("cell");
        }

        /// <summary>
        /// (x, y) of the style in colorList, ignoring case; (0, 1), the first light style, when it
        /// is not there.
        /// </summary>
        public static Tuple<int, int> getCurrent(string styleName)
        {
            // The search goes row by row and the first match wins. A null name matches the first
            // unfilled slot, which is (0, 0).
            for (int x = 0; x < colorList.GetLength(0); x++)
                for (int y = 0; y < colorList.GetLength(1); y++)
                    if (string.Equals(styleName, colorList[x, y], StringComparison.OrdinalIgnoreCase))
                        return Tuple.Create(x, y);
            return Tuple.Create(0, 1);
        }

        public static void FormatAsTable(Excel.Range range, string tableName, string style)
        {
            // With xlYes the first row of the range becomes the header row; Missing.Value leaves
            // the link source at its default.
            Excel.ListObject table = range.Worksheet.ListObjects.Add(Excel.XlListObjectSourceType.xlSrcRange, range, Missing.Value, Excel.XlYesNoGuess.xlYes);
            // The table already exists by this point, so if setting the name or the style fails,
            // the table keeps Excel's defaults.
            table.Name = tableName;
            table.TableStyle = style;
        }

        public static void ChangeTableStyle(string tableName, string style)
        {
            // The table is looked up by name on the active sheet only.
            Globals.ThisAddIn.Application.ActiveSheet.ListObjects[tableName].TableStyle = style;
        }

        /// <summary>
        /// Makes a chart of the type from the selection; it becomes the chart the dial steps.
        /// </summary>
        public static void AddChart(Excel.XlChartType type)
        {
            crownCreatedChart = true;
            try
            {
                // The source is read before the chart is added.
                Excel.Range source = Globals.ThisAddIn.Application.Selection as Excel.Range;
                Excel.Chart chart = Globals.ThisAddIn.Application.ActiveSheet.Shapes.AddChart(type).Chart;
                chart.SetSourceData(source);
                // Hooking Activate means that reselecting this chart later reports its tool again.
                chart.Activate += Event_ChartActivateOnExisting;
                // Called directly so that the new chart is taken and its tool reported at once,
                // without waiting for an Activate event; it reads Application.ActiveChart.
                Event_ChartActivateOnExisting();
            }
            finally
            {
                crownCreatedChart = false;
            }
        }

        /// <summary>
        /// False when the active chart is of the probe's family (or no chart is active): the
        /// chart job may go ahead.
        /// </summary>
        public static bool IsCorrectChartContextSelected(Excel.XlChartType probe)
        {
            Excel.Chart chart = Globals.ThisAddIn.Application.ActiveChart;
            // For example, probe xlColumnClustered with an active xl3DColumn chart gives false. A
            // probe that is in no family, such as xlPieExploded, makes Single throw.
            return chart != null && !chartTools.Values.Single(family => family.Contains(probe)).Contains(chart.ChartType);
        }

        /// <summary>
        /// Takes the active chart as the one the dial steps and tells the manager its family's
        /// tool, or "unsupportedChart".
        /// </summary>
        public static void Event_ChartActivateOnExisting()
        {
            Excel.Chart chart = Globals.ThisAddIn.Application.ActiveChart;
            if (chart == null)
                return;
            // The chart and its type become the base for the next dial step.
            lastDrawnChart = chart;
            lastDrawnChartType = chart.ChartType;
            // A type outside the top-level list, such as xlColumnStacked, is kept as the custom
            // type.
            if (!ixtarelTopLevelChartList.Contains(chart.ChartType))
                cachedCustomChartType = chart.ChartType;
            // A type in no family yields the default pair, whose Key is null; xlPieExploded, for
            // example, reports "unsupportedChart".
            string tool = chartTools.FirstOrDefault(family => family.Value.Contains(chart.ChartType)).Key;
            MyWebSocket.toolChange(tool ?? "unsupportedChart");
        }

        /// <summary>
        /// Hooks the activation of each chart on the active sheet, once.
        /// </summary>
        public static void ResetHooksToAllCharts()
        {
            foreach (Excel.ChartObject chartObject in Globals.ThisAddIn.Application.ActiveSheet.ChartObjects())
            {
                // Removing the handler first means repeated calls leave exactly one handler per
                // chart.
                chartObject.Chart.Activate -= Event_ChartActivateOnExisting;
                chartObject.Chart.Activate += Event_ChartActivateOnExisting;
            }
        }

        public static void setHorizontalExcel(int delta, int ratchetDelta)
        {
            Excel.Window window = Globals.ThisAddIn.Application.ActiveWindow;
            // Scrolling never goes left of column 1; for example, column 3 with a delta of -5
            // gives 1.
            window.ScrollColumn = Math.Max(1, window.ScrollColumn + delta);
        }

        /// <summary>
        /// The dial changes the zoom by its delta in percent, buttons and the thumbwheel by steps
        /// of 10%; Excel zooms from 10% to 400%.
        /// </summary>
        public static void changeZoomExcelByDelta(int delta, bool fromCrown)
        {
            Excel.Window window = Globals.ThisAddIn.Application.ActiveWindow;
            // For example, 100% with a thumbwheel delta of 2 gives 120%, while a dial delta of 350
            // from 100% is clamped to 400%.
            window.Zoom = Math.Min(400, Math.Max(10, window.Zoom + (fromCrown ? delta : 10 * delta)));
        }

        public static void setTabExcel(int delta)
        {
            Excel.Workbook workbook = Globals.ThisAddIn.Application.ActiveWorkbook;
            // The index is clamped to the first and last sheet; with 3 sheets, sheet 2 and a delta
            // of 5, sheet 3 is activated.
            int index = Math.Min(workbook.Worksheets.Count, Math.Max(1, workbook.ActiveSheet.Index + delta));
            workbook.Worksheets[index].Activate();
        }

        public static void insertRowAtActiveCell()
        {
            // The new row is inserted above the active cell's row, which shifts down.
            Globals.ThisAddIn.Application.ActiveCell.EntireRow.Insert();
        }

        public static void insertColumnAtActiveCell()
        {
            // The new column is inserted left of the active cell's column, which shifts right.
            Globals.ThisAddIn.Application.ActiveCell.EntireColumn.Insert();
        }

        /// <summary>
        /// The values come from whatever was last copied to the clipboard.
        /// </summary>
        public static void pasteSpecialValueOnly()
        {
            (Globals.ThisAddIn.Application.Selection as Excel.Range).PasteSpecial(Excel.XlPasteType.xlPasteValues);
        }

        /// <summary>
        /// Only the formats of the copied cells are pasted; values stay as they are.
        /// </summary>
        public static void pasteSpecialFormatOnly()
        {
            (Globals.ThisAddIn.Application.Selection as Excel.Range).PasteSpecial(Excel.XlPasteType.xlPasteFormats);
        }

        public static void saveWorkbook()
        {
            // The active workbook is saved in place.
            Globals.ThisAddIn.Application.ActiveWorkbook.Save();
        }

        /// <summary>
        /// Excel's font sizes go from 1 to 409 points.
        /// </summary>
        public static void changeFontSizeInSelectionByDelta(int delta)
        {
            Excel.Range range = Globals.ThisAddIn.Application.Selection as Excel.Range;
            // For example, 11 pt with a delta of 3 gives 14 pt, and 408 pt with a delta of 5 is
            // clamped to 409 pt.
            range.Font.Size = Math.Min(409, Math.Max(1, range.Font.Size + delta));
        }
    }
}
