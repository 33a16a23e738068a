// Example: plays the Office host for an add-in. It builds a stand-in Word with a document (or
// PowerPoint with a presentation: argument "powerpoint"),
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
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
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
        string host = args.Length > 0 ? args[0] : "word";
        var select = new Dictionary<string, Action>();
        IEntryPoint addIn;
        if (host == "powerpoint")
        {
            var powerPoint = new PowerPoint.Application();
            ProvideThemes(powerPoint.Version);
            PowerPoint.Slide slide = powerPoint.Open("Presentation1").Slides.AddSlide(1, new PowerPoint.CustomLayout());
            PowerPoint.Shape textBox = slide.Shapes.AddTextbox("Turn the dial to change this text.");
            select["text"] = textBox.SelectText;
            select["table"] = slide.Shapes.AddTable(3, 3, 10, 10, 300, 100).Select;
            select["picture"] = slide.Shapes.AddPicture("picture.png").Select;
            select["chart"] = slide.Shapes.AddChart().Select;
            select["slide"] = slide.Select;
            select["nothing"] = powerPoint.ActiveWindow.Selection.Unselect;
            addIn = Load("IxvoLio.dll", powerPoint);
        }
        else
        {
            var word = new Word.Application();
            ProvideThemes(word.Version);
            Word.Document document = word.Open("Document1");
            select["text"] = document.AddParagraph("Turn the dial to change this text.").Select;
            select["table"] = document.Tables.Add(document.AddParagraph(""), 3, 3).Select;
            select["picture"] = document.Shapes.AddPicture("picture.png").Select;
            select["nothing"] = word.Selection.Collapse;
            addIn = Load("TalviNix.dll", word);
        }

        string usage = $"commands: select {string.Join("|", select.Keys)} | quit";
        Console.WriteLine(usage);
        for (string line; (line = Console.ReadLine()) != null && line != "quit";)
        {
            string[] words = line.Split(' ');
            if (words.Length == 2 && words[0] == "select" && select.ContainsKey(words[1]))
                select[words[1]]();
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
        Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFile));
        Type startup = assembly.GetTypes().Single(t => t.IsDefined(typeof(StartupObjectAttribute)));
        var addIn = (IEntryPoint)Activator.CreateInstance(startup, new Factory(), new HostItems(application));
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
        string themes = Path.Combine(Path.GetTempPath(), "OfficeHost", "Document Themes");
        Directory.CreateDirectory(Path.Combine(themes, "Theme Colors"));
        Directory.CreateDirectory(Path.Combine(themes, "Theme Fonts"));
        foreach (string theme in new[] { "Facet", "Ion", "Office Theme" })
            File.WriteAllText(Path.Combine(themes, theme + ".thmx"), "");
        foreach (string colours in new[] { "Blue", "Green", "Red" })
            File.WriteAllText(Path.Combine(themes, "Theme Colors", colours + ".xml"), "<colors/>");
        foreach (string fonts in new[] { "Arial", "Calibri", "Georgia" })
            File.WriteAllText(Path.Combine(themes, "Theme Fonts", fonts + ".xml"), "<fonts/>");
        Registry.SetValue($@"HKEY_CURRENT_USER\Software\Microsoft\Office\{version}\PowerPoint\Security\Trusted Locations\Location3", "Path", themes + Path.DirectorySeparatorChar);
    }
}
