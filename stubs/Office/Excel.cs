// Stand-in of Excel's object model (Microsoft.Office.Interop.Excel): an in-memory application
// with one workbook whose sheets hold cells, tables and charts. Only the members the Excel add-in
// calls; each change made through a setter is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlChartType
    {
        xlArea = 1, xlAreaStacked = 76, xlAreaStacked100 = 77, xl3DArea = -4098, xl3DAreaStacked = 78, xl3DAreaStacked100 = 79,
        xlBarClustered = 57, xlBarStacked = 58, xlBarStacked100 = 59, xl3DBarClustered = 60, xl3DBarStacked = 61, xl3DBarStacked100 = 62,
        xlColumnClustered = 51, xlColumnStacked = 52, xlColumnStacked100 = 53, xl3DColumnClustered = 54, xl3DColumnStacked = 55, xl3DColumnStacked100 = 56, xl3DColumn = -4100,
        xlLine = 4, xlLineStacked = 63, xlLineStacked100 = 64, xlLineMarkers = 65, xlLineMarkersStacked = 66, xlLineMarkersStacked100 = 67, xl3DLine = -4101,
        xlPie = 5, xlPieExploded = 69, xl3DPie = -4102, xlPieOfPie = 68, xlBarOfPie = 71, xlDoughnut = -4120,
        xlRadar = -4151, xlRadarMarkers = 81, xlRadarFilled = 82,
        xlStockHLC = 88, xlStockOHLC = 89, xlStockVHLC = 90, xlStockVOHLC = 91,
        xlSurface = 83, xlSurfaceWireframe = 84, xlSurfaceTopView = 85, xlSurfaceTopViewWireframe = 86,
        xlXYScatter = -4169, xlXYScatterSmooth = 72, xlXYScatterSmoothNoMarkers = 73, xlXYScatterLines = 74, xlXYScatterLinesNoMarkers = 75
    }

    public enum XlPasteType
    {
        xlPasteValues = -4163,
        xlPasteFormats = -4122
    }

    public enum XlListObjectSourceType
    {
        xlSrcRange = 1
    }

    public enum XlYesNoGuess
    {
        xlGuess = 0,
        xlYes = 1,
        xlNo = 2
    }

    public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);

    public delegate void AppEvents_SheetActivateEventHandler(object Sh);

    public delegate void ChartEvents_ActivateEventHandler();

    public class Application
    {
        /// <summary>
        /// Here Version is a fixed "16.0" that can be set. In Excel it is read-only and reports the
        /// running version.
        /// </summary>
        public string Version { get; set; } = "16.0";
        public Workbook ActiveWorkbook { get; private set; }
        public Window ActiveWindow { get; } = new Window();
        public Worksheet ActiveSheet => ActiveWorkbook?.ActiveSheet;
        public Chart ActiveChart => ActiveWorkbook?.ActiveChart;
        /// <summary>
        /// The selected Range, or the selected Chart.
        /// </summary>
        public object Selection { get; internal set; }
        /// <summary>
        /// Here the active cell is always the top-left cell of the selected range. Excel keeps an
        /// active cell that can be anywhere in the selection.
        /// </summary>
        public Range ActiveCell => (Selection as Range)?.Cell(1, 1);
        /// <summary>
        /// The range last copied.
        /// </summary>
        public Range CutCopyRange { get; internal set; }

        public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
        public event AppEvents_SheetActivateEventHandler SheetActivate;

        /// <summary>
        /// Excel has no Application.Open; workbooks come from Workbooks.Open on a file. This builds
        /// an empty in-memory workbook with the named sheets and replaces the active one.
        /// </summary>
        public Workbook Open(string name, params string[] sheetNames)
        {
            ActiveWorkbook = new Workbook(this, name, sheetNames);
            return ActiveWorkbook;
        }

        internal void SelectionChanged(Range target)
        {
            Selection = target;
            ActiveWorkbook.ActiveChart = null;
            StandIn.Record("Selection", target);
            SheetSelectionChange?.Invoke(target.Worksheet, target);
        }

        internal void SheetActivated(Worksheet sheet)
        {
            SheetActivate?.Invoke(sheet);
        }
    }

    public class Window
    {
        int _zoom = 100;
        int _scrollColumn = 1;

        public int Zoom
        {
            get => _zoom;
            // This stub stores any value without a range check. Excel rejects zoom values outside
            // 10 to 400.
            set { _zoom = value; StandIn.Record("Window.Zoom", value); }
        }

        public int ScrollColumn
        {
            get => _scrollColumn;
            set { _scrollColumn = value; StandIn.Record("Window.ScrollColumn", value); }
        }
    }

    public class Workbook
    {
        internal Workbook(Application application, string name, string[] sheetNames)
        {
            Application = application;
            Name = name;
            Worksheets = new Sheets(sheetNames.Select((sheetName, i) => new Worksheet(this, sheetName, i + 1)));
            ActiveSheet = Worksheets[1];
        }

        public Application Application { get; }
        public string Name { get; }
        public Sheets Worksheets { get; }
        public Worksheet ActiveSheet { get; internal set; }
        public Chart ActiveChart { get; internal set; }
        public bool Saved { get; private set; }

        public void Save()
        {
            // No file is written; the only effect is that Saved becomes true. Excel also lets
            // callers set Saved.
            Saved = true;
            StandIn.Record("Workbook.Saved", Name);
        }
    }

    public class Sheets : IEnumerable<Worksheet>
    {
        readonly List<Worksheet> _sheets;

        internal Sheets(IEnumerable<Worksheet> sheets)
        {
            _sheets = sheets.ToList();
        }

        public int Count => _sheets.Count;
        public Worksheet this[object Index] => Index is string name ? _sheets.Single(s => s.Name == name) : _sheets[(int)Index - 1];

        public IEnumerator<Worksheet> GetEnumerator() => _sheets.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class Cell
    {
        public object Value;
        public float FontSize = 11;
    }

    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, Cell> Cells = new Dictionary<Tuple<int, int>, Cell>();
        readonly List<ChartObject> _chartObjects = new List<ChartObject>();

        internal Worksheet(Workbook workbook, string name, int index)
        {
            Workbook = workbook;
            Name = name;
            Index = index;
            ListObjects = new ListObjects(this);
            Shapes = new Shapes(this, _chartObjects);
        }

        internal Workbook Workbook { get; }
        public string Name { get; }
        public int Index { get; }
        public ListObjects ListObjects { get; }
        public Shapes Shapes { get; }

        public ChartObjects ChartObjects() => new ChartObjects(_chartObjects);

        public void Activate()
        {
            Workbook.ActiveSheet = this;
            StandIn.Record("ActiveSheet", Name);
            Workbook.Application.SheetActivated(this);
        }

        /// <summary>
        /// The cells of rows row..row+rows-1 and columns column..column+columns-1.
        /// </summary>
        public Range Range(int row, int column, int rows = 1, int columns = 1) => new Range(this, row, column, rows, columns);

        internal Cell CellAt(int row, int column)
        {
            var key = Tuple.Create(row, column);
            if (!Cells.TryGetValue(key, out Cell cell))
                Cells[key] = cell = new Cell();
            return cell;
        }

        /// <summary>
        /// Moves the cells from the row (or column) on by the count.
        /// </summary>
        internal void Shift(int row, int rowCount, int column, int columnCount)
        {
            var moved = Cells.ToDictionary(c => c.Key.Item1 >= row && c.Key.Item2 >= column
                ? Tuple.Create(c.Key.Item1 + rowCount, c.Key.Item2 + columnCount) : c.Key, c => c.Value);
            Cells.Clear();
            foreach (var cell in moved)
                Cells[cell.Key] = cell.Value;
        }
    }

    public class Range
    {
        readonly int _row, _column, _rows, _columns;
        readonly string _entire;

        internal Range(Worksheet sheet, int row, int column, int rows, int columns, string entire = null)
        {
            Worksheet = sheet;
            _row = row;
            _column = column;
            _rows = rows;
            _columns = columns;
            _entire = entire;
        }

        public Worksheet Worksheet { get; }
        public int Row => _row;
        public int Column => _column;
        public int Count => _rows * _columns;
        public Range EntireRow => new Range(Worksheet, _row, 1, _rows, 16384, "row");
        public Range EntireColumn => new Range(Worksheet, 1, _column, 1048576, _columns, "column");
        public Font Font => new Font(this);
        public ListObject ListObject => Worksheet.ListObjects.FirstOrDefault(table => table.Range.Contains(_row, _column));

        public object Value
        {
            // For a multi-cell range this returns only the top-left value. Excel returns a
            // two-dimensional array instead.
            get => Worksheet.CellAt(_row, _column).Value;
            set { ForEachCell((cell, r, c) => cell.Value = value); StandIn.Record(this + ".Value", value); }
        }

        public Range Cell(int row, int column) => new Range(Worksheet, _row + row - 1, _column + column - 1, 1, 1);

        internal bool Contains(int row, int column) => row >= _row && row < _row + _rows && column >= _column && column < _column + _columns;

        internal void ForEachCell(Action<Cell, int, int> action)
        {
            for (int r = 0; r < _rows; r++)
                for (int c = 0; c < _columns; c++)
                    action(Worksheet.CellAt(_row + r, _column + c), r, c);
        }

        public void Select()
        {
            Worksheet.Workbook.Application.SelectionChanged(this);
        }

        public void Copy()
        {
            // This only remembers the range and puts nothing on the clipboard, unlike Excel.
            // CutCopyRange itself exists only in this stub.
            Worksheet.Workbook.Application.CutCopyRange = this;
        }

        /// <summary>
        /// Inserts blank rows (or columns) where this entire row (or column) is.
        /// </summary>
        public void Insert()
        {
            // Any range that is not an EntireRow inserts whole columns here. Excel would shift the
            // cells of a partial range down or right instead.
            if (_entire == "row")
                Worksheet.Shift(_row, _rows, 1, 0);
            else
                Worksheet.Shift(1, 0, _column, _columns);
            StandIn.Record("Insert", this);
        }

        /// <summary>
        /// Pastes the values or the formats of the copied range here.
        /// </summary>
        public void PasteSpecial(XlPasteType Paste)
        {
            Range source = Worksheet.Workbook.Application.CutCopyRange;
            // Values, or only the font size, are taken from the remembered copy range. Excel's
            // xlPasteFormats carries all formatting.
            source.ForEachCell((from, r, c) =>
            {
                Cell to = Worksheet.CellAt(_row + r, _column + c);
                if (Paste == XlPasteType.xlPasteValues)
                    to.Value = from.Value;
                else
                    to.FontSize = from.FontSize;
            });
            StandIn.Record(this + ".PasteSpecial", Paste);
        }

        public override string ToString()
        {
            string Name(int row, int column)
            {
                string letters = "";
                for (; column > 0; column = (column - 1) / 26)
                    letters = (char)('A' + (column - 1) % 26) + letters;
                return letters + row;
            }
            return $"{Worksheet.Name}!{Name(_row, _column)}" + (Count > 1 ? ":" + Name(_row + _rows - 1, _column + _columns - 1) : "");
        }
    }

    public class Font
    {
        readonly Range _range;

        internal Font(Range range)
        {
            _range = range;
        }

        public float Size
        {
            // This gives the top-left cell's size even when the cells differ. Excel reports null
            // for a range with mixed sizes.
            get => _range.Worksheet.CellAt(_range.Row, _range.Column).FontSize;
            set { _range.ForEachCell((cell, r, c) => cell.FontSize = value); StandIn.Record(_range + ".Font.Size", value); }
        }
    }

    public class TableStyle
    {
        internal TableStyle(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class ListObject
    {
        string _name;
        TableStyle _tableStyle = new TableStyle("TableStyleMedium2");

        internal ListObject(Range range)
        {
            Range = range;
        }

        public Range Range { get; }

        public string Name
        {
            get => _name;
            set { _name = value; StandIn.Record($"Table {Range}.Name", value); }
        }

        /// <summary>
        /// Reads as the TableStyle; set with a TableStyle or a style name.
        /// </summary>
        public dynamic TableStyle
        {
            get => _tableStyle;
            set { object style = value; _tableStyle = style as TableStyle ?? new TableStyle((string)style); StandIn.Record($"Table {_name}.TableStyle", _tableStyle.Name); }
        }
    }

    public class ListObjects : IEnumerable<ListObject>
    {
        readonly Worksheet _sheet;
        readonly List<ListObject> _tables = new List<ListObject>();

        internal ListObjects(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public ListObject this[object Index] => Index is string name ? _tables.Single(t => t.Name == name) : _tables[(int)Index - 1];

        public ListObject Add(XlListObjectSourceType SourceType, object Source, object LinkSource, XlYesNoGuess XlListObjectHasHeaders)
        {
            // SourceType, LinkSource and the headers flag are ignored; the table simply covers the
            // given range.
            var table = new ListObject((Range)Source) { Name = "Table" + (_tables.Count + 1) };
            _tables.Add(table);
            return table;
        }

        public IEnumerator<ListObject> GetEnumerator() => _tables.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Chart
    {
        readonly Worksheet _sheet;
        readonly string _name;
        XlChartType _chartType;
        int _chartColor = 10;
        int _chartStyle = 201;

        internal Chart(Worksheet sheet, string name, XlChartType chartType)
        {
            _sheet = sheet;
            _name = name;
            _chartType = chartType;
        }

        public event ChartEvents_ActivateEventHandler Activate;
        public event ChartEvents_ActivateEventHandler Deactivate;

        public Range SourceData { get; private set; }
        public int Layout { get; private set; }

        public XlChartType ChartType
        {
            get => _chartType;
            set { _chartType = value; StandIn.Record(_name + ".ChartType", value); }
        }

        public int ChartColor
        {
            get => _chartColor;
            set { _chartColor = value; StandIn.Record(_name + ".ChartColor", value); }
        }

        public int ChartStyle
        {
            get => _chartStyle;
            set { _chartStyle = value; StandIn.Record(_name + ".ChartStyle", value); }
        }

        /// <summary>
        /// The ChartType argument is ignored here. Excel applies it together with the layout.
        /// </summary>
        public void ApplyLayout(int Layout, object ChartType)
        {
            this.Layout = Layout;
            StandIn.Record(_name + ".Layout", Layout);
        }

        public void SetSourceData(Range Source)
        {
            SourceData = Source;
            StandIn.Record(_name + ".SourceData", Source);
        }

        /// <summary>
        /// Makes this the active chart.
        /// </summary>
        public void Select()
        {
            Chart active = _sheet.Workbook.ActiveChart;
            if (active != this)
                active?.Deactivate?.Invoke();
            _sheet.Workbook.ActiveChart = this;
            _sheet.Workbook.Application.Selection = this;
            StandIn.Record("Selection", _name);
            Activate?.Invoke();
        }
    }

    public class ChartObject
    {
        internal ChartObject(Chart chart)
        {
            Chart = chart;
        }

        public Chart Chart { get; }
    }

    public class ChartObjects : IEnumerable<ChartObject>
    {
        readonly List<ChartObject> _charts;

        internal ChartObjects(List<ChartObject> charts)
        {
            _charts = charts;
        }

        public int Count => _charts.Count;
        /// <summary>
        /// Only a 1-based number works here. Excel also accepts a chart object's name.
        /// </summary>
        public ChartObject Item(object Index) => _charts[(int)Index - 1];

        public IEnumerator<ChartObject> GetEnumerator() => _charts.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Shape
    {
        internal Shape(Chart chart)
        {
            Chart = chart;
        }

        public Chart Chart { get; }
    }

    public class Shapes
    {
        readonly Worksheet _sheet;
        readonly List<ChartObject> _chartObjects;

        internal Shapes(Worksheet sheet, List<ChartObject> chartObjects)
        {
            _sheet = sheet;
            _chartObjects = chartObjects;
        }

        /// <summary>
        /// A new chart, which becomes the active one.
        /// </summary>
        public Shape AddChart(XlChartType Type)
        {
            var chart = new Chart(_sheet, $"Chart {_chartObjects.Count + 1}", Type);
            _chartObjects.Add(new ChartObject(chart));
            StandIn.Record($"{_sheet.Name}.AddChart", Type);
            chart.Select();
            return new Shape(chart);
        }
    }
}
