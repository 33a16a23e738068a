// Example: plays the Office host for an add-in. It builds a stand-in Word with a document (or
// PowerPoint with a presentation: argument "powerpoint"; or Excel with a workbook: "excel"),
// provides the Office themes folders the add-in reads, loads the add-in as the VSTO runtime does
// and lets the user change the selection. Start the device-manager stand-in first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Tools;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

public static class Program
{
    /// <summary>
    /// The add-in receives this as its service provider and asks it for the host application by
    /// type.
    /// </summary>
    class HostItems : IServiceProvider
    {
        readonly object _application;

        public HostItems(object application)
        {
            _application = application;
        }

        /// <summary>
        /// It returns the application only when the requested type fits the object, so a Word
        /// application asked for an Excel type gives null.
        /// </summary>
        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(_application) ? _application : null;
    }

    static void Main(string[] args)
    {
        // No argument, or any value other than "powerpoint" or "excel", selects the Word branch.
        string host = args.Length > 0 ? args[0] : "word";
        // Each key is a console line and each value is bound to an object created in the branch,
        // so a command always acts on that same shape, range or chart.
        var commands = new Dictionary<string, Action>();
        IEntryPoint addIn;
        if (host == "powerpoint")
        {
            var powerPoint = new PowerPoint.Application();
            // Themes are provided for PowerPoint and Word only; the Excel branch skips them.
            ProvideThemes(powerPoint.Version);
            PowerPoint.Slide slide = powerPoint.Open("Presentation1").Slides.AddSlide(1, new PowerPoint.CustomLayout());
            PowerPoint.Shape textBox = slide.Shapes.AddTextbox("Turn the dial to change this text.");
            commands["select text"] = textBox.SelectText;
            commands["select table"] = slide.Shapes.AddTable(3, 3, 10, 10, 300, 100).Select;
            commands["select picture"] = slide.Shapes.AddPicture("picture.png").Select;
            commands["select chart"] = slide.Shapes.AddChart().Select;
            commands["select slide"] = slide.Select;
            commands["select nothing"] = powerPoint.ActiveWindow.Selection.Unselect;
            addIn = Load("IxvoLio.dll", powerPoint);
        }
        else if (host == "excel")
        {
            var excel = new Excel.Application();
            Excel.Workbook workbook = excel.Open("Book1", "Sheet1", "Sheet2", "Sheet3");
            Excel.Worksheet sheet = workbook.Worksheets[1];
            Excel.Range data = sheet.Range(1, 1, 5, 3);
            string[] header = { "Month", "North", "South" };
            // Row 1 gets the header and every other cell gets row*10+column; for example, row 3,
            // column 2 holds 32.
            for (int row = 1; row <= 5; row++)
                for (int column = 1; column <= 3; column++)
                    sheet.Range(row, column).Value = row == 1 ? header[column - 1] : (object)(row * 10 + column);
            sheet.Range(1, 5, 4, 2).Value = 1;
            sheet.ListObjects.Add(Excel.XlListObjectSourceType.xlSrcRange, sheet.Range(1, 5, 4, 2), null, Excel.XlYesNoGuess.xlYes);
            Excel.Chart chart = sheet.Shapes.AddChart(Excel.XlChartType.xlColumnClustered).Chart;
            chart.SetSourceData(data);
            Excel.Chart chart2 = workbook.Worksheets[2].Shapes.AddChart(Excel.XlChartType.xlLine).Chart;
            // A cell is selected before the add-in loads, so it starts with a selection.
            sheet.Range(2, 1).Select();
            commands["select cell"] = sheet.Range(2, 2).Select;
            commands["select data"] = data.Select;
            commands["select table"] = sheet.Range(2, 5).Select;
            commands["select chart"] = chart.Select;
            commands["select chart2"] = chart2.Select;
            commands["copy"] = () => ((Excel.Range)excel.Selection).Copy();
            addIn = Load("MelleRen.dll", excel);
        }
        else
        {
            var word = new Word.Application();
            ProvideThemes(word.Version);
            Word.Document document = word.Open("Document1");
            commands["select text"] = document.AddParagraph("Turn the dial to change this text.").Select;
            commands["select table"] = document.Tables.Add(document.AddParagraph(""), 3, 3).Select;
            commands["select picture"] = document.Shapes.AddPicture("picture.png").Select;
            commands["select nothing"] = word.Selection.Collapse;
            // Copy puts the selected range's text into the application's Clipboard property.
            commands["copy"] = () => word.Clipboard = word.Selection.Range.Text;
            addIn = Load("TalviNix.dll", word);
        }

        string usage = $"commands: {string.Join(" | ", commands.Keys)} | quit";
        Console.WriteLine(usage);
        // The loop ends on "quit" or at end of input, when ReadLine returns null, and both lead to
        // OnShutdown.
        for (string line; (line = Console.ReadLine()) != null && line != "quit";)
        {
            if (commands.ContainsKey(line))
                commands[line]();
            else
                Console.WriteLine(usage);
        }
        addIn.OnShutdown();
    }

    /// <summary>
    /// Creates the add-in's startup class with the factory and the host's service provider, then
    /// makes the runtime's calls.
    /// </summary>
    public static IEntryPoint Load(string assemblyFile, object application)
    {
        // The file is resolved against the application's base directory, not the current working
        // directory.
        Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFile));
        // Single throws unless exactly one type in the assembly carries StartupObjectAttribute.
        Type startup = assembly.GetTypes().Single(t => t.IsDefined(typeof(StartupObjectAttribute)));
        // CreateInstance picks the constructor that takes a Factory and a service provider in that
        // order.
        var addIn = (IEntryPoint)Activator.CreateInstance(startup, new Factory(), new HostItems(application));
        // The three calls run in the runtime's order, and the add-in is handed back only after
        // FinishInitialization.
        addIn.Initialize();
        addIn.InitializeDataBindings();
        addIn.FinishInitialization();
        return addIn;
    }

    /// <summary>
    /// A themes folder with three themes, three colour schemes and three font schemes,
    /// registered as the trusted location the add-ins read it from.
    /// </summary>
    public static void ProvideThemes(string version)
    {
        // The path is fixed, so each run overwrites the same files.
        string themes = Path.Combine(Path.GetTempPath(), "OfficeHost", "Document Themes");
        Directory.CreateDirectory(Path.Combine(themes, "Theme Colors"));
        Directory.CreateDirectory(Path.Combine(themes, "Theme Fonts"));
        // The theme files are written empty, and the scheme files get only a root element.
        foreach (string theme in new[] { "Facet", "Ion", "Office Theme" })
            File.WriteAllText(Path.Combine(themes, theme + ".thmx"), "");
        foreach (string colours in new[] { "Blue", "Green", "Red" })
            File.WriteAllText(Path.Combine(themes, "Theme Colors", colours + ".xml"), "<colors/>");
        foreach (string fonts in new[] { "Arial", "Calibri", "Georgia" })
            File.WriteAllText(Path.Combine(themes, "Theme Fonts", fonts + ".xml"), "<fonts/>");
        // The key uses the host's own version string but always the PowerPoint branch, even when
        // called for Word; SetValue creates missing keys, and the path ends with a separator.
        Registry.SetValue($@"HKEY_CURRENT_USER\Software\Microsoft\Office\{version}\PowerPoint\Security\Trusted Locations\Location3", "Path", themes + Path.DirectorySeparatorChar);
    }
}
