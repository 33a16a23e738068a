// Example: plays the Office host for an add-in. It builds a stand-in Word with a document,
// provides the Office themes folders the add-in reads, loads the add-in as the VSTO runtime does
// and lets the user change the selection. Start the device-manager stand-in first.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Tools;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.Win32;
using Word = Microsoft.Office.Interop.Word;

public static class Program
{
    class HostItems : IServiceProvider
    {
        readonly object _application;

        public HostItems(object application)
        {
            _application = application;
        }

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(_application) ? _application : null;
    }

    static void Main(string[] args)
    {
        var word = new Word.Application();
        ProvideThemes(word.Version);
        Word.Document document = word.Open("Document1");
        Word.Range text = document.AddParagraph("Turn the dial to change this text.");
        Word.Table table = document.Tables.Add(document.AddParagraph(""), 3, 3);
        Word.Shape picture = document.Shapes.AddPicture("picture.png");

        IEntryPoint addIn = Load("TalviNix.dll", word);
        Console.WriteLine("commands: select text|table|picture|nothing | quit");
        for (string line; (line = Console.ReadLine()) != null && line != "quit";)
        {
            switch (line)
            {
                case "select text": text.Select(); break;
                case "select table": table.Select(); break;
                case "select picture": picture.Select(); break;
                case "select nothing": word.Selection.Collapse(); break;
                default: Console.WriteLine("commands: select text|table|picture|nothing | quit"); break;
            }
        }
        addIn.OnShutdown();
    }

    /// <summary>
    /// Creates the add-in's startup class with the factory and the host's service provider, then
    /// makes the runtime's calls.
    /// </summary>
    public static IEntryPoint Load(string assemblyFile, object application)
    {
        Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFile));
        Type startup = assembly.GetTypes().Single(t => t.IsDefined(typeof(StartupObjectAttribute)));
        var addIn = (IEntryPoint)Activator.CreateInstance(startup, new Factory(), new HostItems(application));
        addIn.Initialize();
        addIn.InitializeDataBindings();
        addIn.FinishInitialization();
        return addIn;
    }

    /// <summary>
    /// A themes folder with three themes and three colour schemes, registered as the trusted
    /// location the add-ins read it from.
    /// </summary>
    public static void ProvideThemes(string version)
    {
        string themes = Path.Combine(Path.GetTempPath(), "OfficeHost", "Document Themes");
        Directory.CreateDirectory(Path.Combine(themes, "Theme Colors"));
        foreach (string theme in new[] { "Facet", "Ion", "Office Theme" })
            File.WriteAllText(Path.Combine(themes, theme + ".thmx"), "");
        foreach (string colours in new[] { "Blue", "Green", "Red" })
            File.WriteAllText(Path.Combine(themes, "Theme Colors", colours + ".xml"), "<colors/>");
        Registry.SetValue($@"HKEY_CURRENT_USER\Software\Microsoft\Office\{version}\PowerPoint\Security\Trusted Locations\Location3", "Path", themes);
    }
}
