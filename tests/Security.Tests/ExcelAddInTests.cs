/*
 * Drives the MelleRen Excel add-in end to end. One Excel application and workbook are built on
 * first use of Manager, the add-in is loaded into them, and OfficeManager plays the device
 * manager's side for the add-in's plugin guid. Each test selects cells, tables or charts, sends
 * turns, clicks and wheel moves for named tools through Manager, and then checks either the
 * tool_update and tool_change replies or Excel's state. Excel changes are awaited with
 * OfficeManager.Eventually instead of read at once. The static workbook, sheets, ranges and table
 * are shared by all tests, so what one test leaves on a sheet is still there for the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelleRen;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace Security.Tests
{
    /// <summary>
    /// The Office collection runs these tests one at a time, which the shared application and the
    /// unlocked lazy setup below depend on.
    /// </summary>
    [Collection("Office")]
    public class ExcelAddInTests
    {
        /// <summary>
        /// The guid the add-in must report in its register message, checked in the first test.
        /// </summary>
        const string ExcelPluginGuid = "4caa44eb-cdf0-4ecd-b823-38b28187e59a";
        /// <summary>
        /// Created once for the class; every test works in this one application.
        /// </summary>
        static readonly Excel.Application App = new Excel.Application();
        static Excel.Workbook Book;
        static Excel.Worksheet Sheet1, Sheet3;
        static Excel.Range Data;
        static Excel.ListObject Table;
        static OfficeManager _manager;

        /// <summary>
        /// Excel with a workbook of three sheets, data and a table on the first, and the add-in
        /// loaded into it as the host loads it.
        /// </summary>
        static OfficeManager Manager
        {
            get
            {
                // A null _manager means setup has not run. The steps run in order: the harness
                // starts, a three-sheet workbook opens, the data block is filled with 1 and a
                // table is added beside it, and the selection moves to a plain cell. Only then is
                // the add-in loaded, so it starts with the workbook already in place.
                if (_manager == null)
                {
                    OfficeManager.Start();
                    Book = App.Open("Book1", "Sheet1", "Sheet2", "Sheet3");
                    Sheet1 = Book.Worksheets[1];
                    Sheet3 = Book.Worksheets[3];
                    Data = Sheet1.Range(1, 1, 5, 3);
                    Data.Value = 1;
                    Table = Sheet1.ListObjects.Add(Excel.XlListObjectSourceType.xlSrcRange, Sheet1.Range(1, 5, 4, 2), null, Excel.XlYesNoGuess.xlYes);
                    // Row 10 lies below both the five-row data block and the table, so the add-in
                    // first sees a single cell.
                    Sheet1.Range(10, 1).Select();
                    // Program.Load hosts the add-in DLL against App, and OfficeManager.For then
                    // gives the harness end tied to that guid.
                    Program.Load("MelleRen.dll", App);
                    _manager = OfficeManager.For(ExcelPluginGuid);
                }
                return _manager;
            }
        }

        static void OnSheet(Excel.Worksheet sheet)
        {
            // Activating only when needed avoids raising a sheet switch when the sheet is already
            // active.
            if (App.ActiveSheet != sheet)
                sheet.Activate();
        }

        [Fact]
        public void RegistersThenTellsTheToolOfEachSelection()
        {
            // Reading Manager here triggers setup, so the register message is the first thing
            // checked.
            Assert.Equal(ExcelPluginGuid, (string)Manager.Register["plugin_guid"]);
            OnSheet(Sheet1);
            Excel.Chart chart = Sheet1.Shapes.AddChart(Excel.XlChartType.xlBarStacked).Chart;
            // The chart was added after the add-in loaded, so the hooks are reset to include it
            // before it is selected.
            ThisAddIn.ResetHooksToAllCharts();
            // This result is not checked; the call only puts the selection on a single cell before
            // the asserted steps.
            Manager.ToolAfter(Sheet1.Range(20, 1).Select);
            // A multi-cell block reports dataCell, a cell inside the table reports table, the
            // stacked bar chart reports its family barChart, and a single cell reports cell.
            Assert.Equal("dataCell", Manager.ToolAfter(Sheet1.Range(20, 1, 2, 2).Select));
            Assert.Equal("table", Manager.ToolAfter(Sheet1.Range(2, 5).Select));
            Assert.Equal("barChart", Manager.ToolAfter(chart.Select));
            Assert.Equal("cell", Manager.ToolAfter(Sheet1.Range(20, 1).Select));
        }

        [Fact]
        public void CellDialScrollsZoomsInsertsPastesAndSaves()
        {
            Manager.Clear();
            OnSheet(Sheet3);
            Excel.Window window = App.ActiveWindow;
            window.ScrollColumn = 1;
            window.Zoom = 100;
            // Only the end state of these three turns is checked: the scroll column goes from 1 to
            // 5.
            Manager.Turn("cell", "horizontalScroll", 3, 0);
            Manager.Turn("cell", "zoom", 0, 0);
            Manager.Turn("", "horizontalScroll", 0, 0);
            OfficeManager.Eventually(() => window.ScrollColumn == 5);
            // A zoom turn of 500 ends at 400, so the add-in keeps zoom within Excel's upper limit.
            Manager.Turn("cell", "zoom", 500, 1);
            OfficeManager.Eventually(() => window.Zoom == 400);

            Sheet3.Range(10, 2).Value = "x";
            Sheet3.Range(10, 2).Select();
            // test01 with direction 1 moves "x" from row 10 to row 11, and with direction -1 moves
            // it from column 2 to column 3, so the two directions insert a row and a column.
            Manager.Turn("cell", "test01", 0, 1);
            OfficeManager.Eventually(() => "x".Equals(Sheet3.Range(11, 2).Value));
            Manager.Turn("cell", "test01", 0, -1);
            OfficeManager.Eventually(() => "x".Equals(Sheet3.Range(11, 3).Value));

            Excel.Range source = Sheet3.Range(1, 1);
            source.Value = "v";
            source.Font.Size = 20;
            // The clipboard holds A1 with "v" at size 20. test02 with direction 1 brings the value
            // while the size stays 11, and with -1 brings the format, making the size 20.
            source.Copy();
            Excel.Range target = Sheet3.Range(1, 4);
            target.Select();
            Manager.Turn("cell", "test02", 0, 1);
            OfficeManager.Eventually(() => "v".Equals(target.Value));
            Assert.Equal(11, target.Font.Size);
            Manager.Turn("cell", "test02", 0, -1);
            OfficeManager.Eventually(() => target.Font.Size == 20);

            Manager.Turn("cell", "test03", 0, -1);
            // A test03 turn with -1 must end with the workbook marked as saved.
            OfficeManager.Eventually(() => Book.Saved);
        }

        [Fact]
        public void DataCellsBecomeATableWhoseStyleAndColourStep()
        {
            Manager.Clear();
            OnSheet(Sheet1);
            // Four rows by two columns starting at column 8, clear of both the data block and the
            // class's table.
            Excel.Range data = Sheet1.Range(1, 8, 4, 2);
            data.Select();
            // createTable answers with a tool_update carrying value 0 and then a tool_change to
            // table, and the new table gets TableStyleLight1.
            Manager.Turn("dataCell", "createTable", 0, 1);
            Assert.Equal("dataCell/createTable=0", Manager.NextUpdate());
            Assert.Equal("table", (string)Manager.Next("tool_change")["tool_id"]);
            Excel.ListObject table = data.ListObject;
            Assert.Equal("TableStyleLight1", table.TableStyle.Name);

            // A tableStyle step moves Light1 to Light8, and a tableColor step then moves Light8 to
            // Light9.
            Manager.Turn("table", "tableStyle", 0, 1);
            Assert.Equal("table/tableStyle=0", Manager.NextUpdate());
            Assert.Equal("TableStyleLight8", table.TableStyle.Name);
            Manager.Turn("table", "tableColor", 0, 1);
            Assert.Equal("table/tableColor=0", Manager.NextUpdate());
            Assert.Equal("TableStyleLight9", table.TableStyle.Name);

            // The class's table starts at Dark10. Colour steps take it to Dark11 and then back to
            // Dark8 instead of on to Dark12, so the colour wraps within that run of style numbers.
            Table.TableStyle = "TableStyleDark10";
            Sheet1.Range(2, 5).Select();
            Manager.Turn("table", "tableColor", 0, 2);
            Assert.Equal("table/tableColor=0", Manager.NextUpdate());
            Assert.Equal("TableStyleDark11", Table.TableStyle.Name);
            Manager.Turn("table", "tableColor", 0, 1);
            Manager.NextUpdate();
            Assert.Equal("TableStyleDark8", Table.TableStyle.Name);
        }

        [Fact]
        public void DataCellsMakeAChartWhoseTypeSteps()
        {
            OnSheet(Sheet1);
            // Data is the 5-by-3 block of 1s from setup, which must read as dataCell.
            Assert.Equal("dataCell", Manager.ToolAfter(Data.Select));
            // The first createChart adds a pie chart over Data and switches the tool to pieChart;
            // Assert.Same requires the chart's source to be that very range.
            Manager.Turn("dataCell", "createChart", 0, 1);
            Assert.Equal("pieChart", (string)Manager.Next("tool_change")["tool_id"]);
            Excel.Chart chart = App.ActiveChart;
            Assert.Equal(Excel.XlChartType.xlPie, chart.ChartType);
            Assert.Same(Data, chart.SourceData);

            // While the new chart is still current, createChart changes its type to clustered
            // column instead of adding a chart, and the createChart2 click steps it on to
            // clustered bar.
            Manager.Turn("dataCell", "createChart", 0, 1);
            Assert.Equal("dataCell/createChart=0", Manager.NextUpdate());
            Assert.Equal(Excel.XlChartType.xlColumnClustered, chart.ChartType);
            Manager.Click("createChart2");
            OfficeManager.Eventually(() => chart.ChartType == Excel.XlChartType.xlBarClustered);

            // New data after a chart was selected makes a new chart.
            Manager.ToolAfter(chart.Select);
            // Once the chart has been selected and then Data again, createChart adds a second pie
            // chart and leaves the first one as clustered bar.
            Assert.Equal("dataCell", Manager.ToolAfter(Data.Select));
            Manager.Turn("dataCell", "createChart", 0, 1);
            Assert.Equal("pieChart", (string)Manager.Next("tool_change")["tool_id"]);
            Assert.NotSame(chart, App.ActiveChart);
            Assert.Equal(Excel.XlChartType.xlBarClustered, chart.ChartType);
        }

        [Fact]
        public void EachChartFamilyStepsStyleColourTypeAndLayoutAfterRehooking()
        {
            Manager.Clear();
            OnSheet(Sheet1);
            // Keys are tool ids and values are the add-in's own type lists. Each chart starts at
            // its list's first type, and the family's type option must move it to the second.
            var families = new Dictionary<string, List<Excel.XlChartType>>
            {
                ["pieChart"] = ThisAddIn.ixtarelPieChartList, ["columnChart"] = ThisAddIn.ixtarelColumnChartList,
                ["barChart"] = ThisAddIn.ixtarelBarChartList, ["areaChart"] = ThisAddIn.ixtarelAreaChartList,
                ["stockChartSave"] = ThisAddIn.ixtarelStockChartList, ["surfaceChart"] = ThisAddIn.ixtarelSurfaceChartList,
                ["radarChart"] = ThisAddIn.ixtarelRadarChartList, ["xyscatterChart"] = ThisAddIn.ixtarelXYScatterList,
                ["lineChart"] = ThisAddIn.ixtarelLineChartList
            };
            var charts = families.ToDictionary(f => f.Key, f => Sheet1.Shapes.AddChart(f.Value[0]).Chart);
            // Moving to a cell takes the selection off the new charts before the sheet round trip.
            Sheet1.Range(30, 1).Select();
            // The charts are hooked by the release that follows a sheet switch.
            Manager.Turn("cell", "sheetNavigation", 0, 1);
            // One forward step from Sheet1 must reach index 2, and one back step returns to Sheet1
            // with the add-in's reset flag raised.
            OfficeManager.Eventually(() => App.ActiveSheet.Index == 2);
            Manager.Turn("cell", "sheetNavigation", 0, -1);
            OfficeManager.Eventually(() => App.ActiveSheet == Sheet1 && ThisAddIn.resetChartEventsFromSheetActivate);
            Manager.Event("{\"message_type\":\"crown_touch_event\",\"touch_state\":0}");
            // The flag dropping back to false is the sign that the charts were re-hooked.
            OfficeManager.Eventually(() => !ThisAddIn.resetChartEventsFromSheetActivate);

            foreach (var family in families)
            {
                Excel.Chart chart = charts[family.Key];
                // Each chart must report its own family key as the tool.
                Assert.Equal(family.Key, Manager.ToolAfter(chart.Select));
                Manager.Turn(family.Key, "chartStyle", 0, 1);
                Assert.Equal(family.Key + "/chartStyle=0", Manager.NextUpdate());
                // For every family, one chartStyle step gives style 202 and one reverse colour
                // step gives colour 26.
                Assert.Equal(202, chart.ChartStyle);
                Manager.Turn(family.Key, "changeColor", 0, -1);
                Assert.Equal(family.Key + "/changeColor=0", Manager.NextUpdate());
                Assert.Equal(26, chart.ChartColor);
                Manager.Turn(family.Key, family.Key, 0, 1);
                Assert.Equal(family.Key + "/" + family.Key + "=0", Manager.NextUpdate());
                Assert.Equal(family.Value[1], chart.ChartType);
                // The layout is read just before the turn. For example, a last layout of 3 expects
                // 4, and a last layout of 10 expects 1, since 10 % 10 + 1 is 1.
                int layout = ThisAddIn.lastChartLayout;
                Manager.Turn(family.Key, "quickLayout", 0, 1);
                Assert.Equal(family.Key + "/quickLayout=0", Manager.NextUpdate());
                Assert.Equal(layout % 10 + 1, chart.Layout);
            }

            // The loop ends with the line chart selected; a pieChart turn then brings no
            // tool_update within 500 ms. After moving to a cell, the same turn replies with value
            // null.
            Manager.Turn("pieChart", "chartStyle", 0, 1);
            Assert.Null(Manager.Next("tool_update", 500));
            Sheet1.Range(30, 1).Select();
            Manager.Turn("pieChart", "chartStyle", 0, 1);
            Assert.Equal("pieChart/chartStyle=null", Manager.NextUpdate());
        }

        [Fact]
        public void ButtonsAndThumbwheelRunTheirTasksWithinBounds()
        {
            Manager.Clear();
            OnSheet(Sheet3);
            // From Sheet3, previous reaches index 2. A wheel of 5 then stops at Sheet3, the last
            // of three sheets, instead of wrapping, and next on the last sheet is not checked.
            Manager.Click("sheetNavigationPrevious");
            OfficeManager.Eventually(() => App.ActiveSheet.Index == 2);
            Manager.Wheel("sheetNavigation", 5);
            OfficeManager.Eventually(() => App.ActiveSheet == Sheet3);
            Manager.Click("sheetNavigationNext");

            Excel.Window window = App.ActiveWindow;
            window.Zoom = 100;
            // A wheel of 250 takes zoom from 100 to 120, zoomOut steps it down by 10, and from 15
            // zoomOut stops at 10, Excel's lower limit, rather than 5.
            Manager.Wheel("zoom2", 250);
            OfficeManager.Eventually(() => window.Zoom == 120);
            Manager.Click("zoomOut");
            OfficeManager.Eventually(() => window.Zoom == 110);
            window.Zoom = 15;
            Manager.Click("zoomOut");
            OfficeManager.Eventually(() => window.Zoom == 10);

            Excel.Range cell = Sheet3.Range(40, 2);
            cell.Font.Size = 11;
            cell.Value = "y";
            cell.Select();
            // A wheel of -250 takes the size from 11 to 9, and textSizeUp adds 1.
            Manager.Wheel("textSizeUpDown", -250);
            OfficeManager.Eventually(() => cell.Font.Size == 9);
            Manager.Click("textSizeUp");
            OfficeManager.Eventually(() => cell.Font.Size == 10);
            cell.Font.Size = 1;
            Manager.Click("textSizeDown");
            // Nothing changes at size 1, so there is no state to wait for, and the test sleeps a
            // fixed 300 ms before checking that the size stayed 1.
            System.Threading.Thread.Sleep(300);
            Assert.Equal(1, cell.Font.Size);

            // insertRow with row 40 selected moves "y" to row 41, and insertColumn then moves it
            // from column 2 to column 3.
            Manager.Click("insertRow");
            OfficeManager.Eventually(() => "y".Equals(Sheet3.Range(41, 2).Value));
            Sheet3.Range(41, 2).Select();
            Manager.Click("insertColumn");
            OfficeManager.Eventually(() => "y".Equals(Sheet3.Range(41, 3).Value));

            // The copied cell holds "y" at size 1 from the steps above, so the value-only paste
            // must bring "y" and the format-only paste must bring size 1.
            Sheet3.Range(41, 3).Copy();
            Excel.Range target = Sheet3.Range(50, 1);
            target.Select();
            Manager.Click("pasteValuesOnly");
            OfficeManager.Eventually(() => "y".Equals(target.Value));
            Manager.Click("pasteFormatOnly");
            OfficeManager.Eventually(() => target.Font.Size == 1);
        }
    }
}
