/*
 * Runs inside PowerPoint as a VSTO add-in. On startup it fills shared static lists: slide layouts,
 * paragraph alignments, font names, and the theme, colour and font files found under a folder
 * located through the registry. It then subscribes to selection changes and starts the MyWebSocket
 * client. Each selection change is reduced to a tool name, which is sent through
 * MyWebSocket.toolChange only when it differs from the last one sent. The static Update and Cycle
 * methods move a stored position one step by the sign of a ratchet delta, apply the chosen entry
 * to the active presentation and usually report through
 * MyWebSocket.ReportToolOptionDataValueChange. Because those methods index into the static lists,
 * ThisAddIn_Startup must have filled them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.Office.Tools;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;
using GarlanixOffice;
using WebSocketSharp;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;


namespace IxvoLio
{

    [StartupObject(0)]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : AddInBase
    {
        /// <summary>
        /// Context names handed to UpdateToolChange and from there to MyWebSocket.toolChange; the
        /// selection handler picks one of these five for every selection it classifies.
        /// </summary>
        public static class toolNames
        {
            public static string nothing { get { return "nothing"; } }
            public static string text { get { return "text"; } }
            public static string image { get { return "image"; } }
            public static string table { get { return "table"; } }
            public static string chart { get { return "chart"; } }
        }


        /// <summary>
        /// Gives COM callers the PowerPointFeatures object, creating it on the first request and
        /// returning the same instance afterwards. If the constructor throws, the exception is
        /// swallowed and the field stays null, so that call returns null and the next request tries
        /// to create it again.
        /// </summary>
        protected override object RequestComAddInAutomationService()
        {
            try
            {
                if (powerPointFeatures == null)
                {
                    powerPointFeatures = new PowerPointFeatures();
                }

                return powerPointFeatures;
            }
            catch (Exception)
            {
            }
            return powerPointFeatures;
        }

        public void startWebSocketClient()
        {
            MyWebSocket.init(); 
        }


        /// <summary>
        /// Static counters shared by all instances; the methods below do not read them.
        /// </summary>
        static int tabIndex = 1;
        static int styleIndex = 1;
        static int formulaIndex = 1;

        /// <summary>
        /// Table style identifier strings in the form Table.ApplyStyle takes; they are only
        /// compared and passed on as opaque text.
        /// </summary>
        public static class ixtarelTableStyles
        {
            public static string LightStyle1Accent1 { get { return "{3B4B98B0-60AC-42C2-AFA5-B58CD77FA1E5}"; } }
            public static string LightStyle1Accent2 { get { return "{0E3FDE45-AF77-4B5C-9715-49D594BDF05E}"; } }
            public static string LightStyle1Accent3 { get { return "{C083E6E3-FA7D-4D7B-A595-EF9225AFEA82}"; } }
            public static string LightStyle1Accent4 { get { return "{D27102A9-8310-4765-A935-A1911B00CA55}"; } }
        }

        /// <summary>
        /// Find the current theme colour path location
        /// </summary>
        private static string ThemeColorPath
        {
            // Builds the per-user registry path from the running Office version string and reads
            // its "ColorPath" value. OpenSubKey returns null when the key does not exist, so in
            // that case the GetValue call throws to the caller, because nothing here catches it.
            get
            {
                String version = Globals.ThisAddIn.Application.Version;
                string path_root = @"Software\Microsoft\Office\" + version + @"\PowerPoint\Security\Trusted Locations\Location3";
                string path = path_root + @"\Theme Colors";
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path))
                {
                    return (string)key.GetValue("ColorPath");
                }
            }
        }

        /// <summary>
        /// Find the path where to save for example theme colours
        /// </summary>
        /// <returns></returns>
        private static string GetDefaultThemePathLocation()
        {
            // Chooses the Office folder that holds built-in themes from applicationVersion. Any
            // value other than 14 or 15 takes the default branch; this includes 0, which is the
            // value before ThisAddIn_Startup has parsed the version. For example, a Version string
            // of "16.0" parses to 16 and yields "root\Document Themes 16".
            switch (applicationVersion)
            {
                case 14:    // 2010
                    return @"Document Themes 14";
                case 15:    // 2013
                    return @"Document Themes 15";
                default:    // 2016 
                    return @"root\Document Themes 16";
            }
        }

        /// <summary>
        /// Windows default path to themes etc.
        /// </summary>
        /// <returns></returns>
        private static string GetDefaultThemePath()
        {
            // Expands %ProgramFiles% to the program files folder of the running process.
            string themePath = System.Environment.ExpandEnvironmentVariables("%ProgramFiles%");
            // The result ends in a backslash, so callers can append "Theme Colors" or "Theme
            // Fonts" directly. With version 15 this gives the program files folder followed by
            // "\Microsoft Office\Document Themes 15\".
            themePath = themePath + @"\Microsoft Office\" + GetDefaultThemePathLocation() + @"\";
            return themePath;
        }

        /// <summary>
        /// Find the current theme path location
        /// </summary>
        private static string ThemePath
        {
            get
            {
                // Every failure below, including a missing registry key (OpenSubKey returns null
                // and GetValue then throws), ends in the trace call and the default path. The
                // getter therefore returns a path string in every case instead of throwing.
                try
                {
                    String version = Globals.ThisAddIn.Application.Version;
                    string path_root = @"Software\Microsoft\Office\" + version + @"\PowerPoint\Security\Trusted Locations\Location3";
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path_root))
                    {
                        // The registry value is used as a prefix in BuildColorList and
                        // BuildThemeFontList. Those callers append a folder name without a
                        // separator, so the value is expected to end in a backslash, as the
                        // default path does.
                        string path = (string)key.GetValue("Path");

                        // LibraryFolderFilter registry is empty in 2013-2016 Office365 users, so fall back to the default path when the registry path does not exist
                        if (System.IO.Directory.Exists(path))
                        {
                            return path;
                        }
                        else
                            return GetDefaultThemePath();
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceInformation("Error while reading ThemePath" + e.Message);
                }
                return GetDefaultThemePath();
            }
        }
        

        /// <summary>
        /// When both flags are true, the first UpdateChildTable call with no recorded style applies
        /// entry 0 and then clears start_flag. After that, a missing recorded style makes the next
        /// step go to the last entry or to entry 1, depending on the direction.
        /// </summary>
        public static bool start_flag = true;
        public static bool style_flag = true;


        public static bool sendContextChange = true; // used to determine whether to send context changes 
        
        #region Theme styles 

        // this section contains shared static fields and functions to access the color schemes available in the theme to which contents the current presentation is set.


        public static String lastTheme = "";  //  Used for example with: Presentation.ApplyTheme(string themeFilePath);
        /// <summary>
        /// Full path of the colour scheme XML file last applied by UpdateThemeColor. An empty
        /// string means no scheme has been applied yet, and the next call then starts at entry 0.
        /// </summary>
        public static String lastThemeColor = "";  //  Used for example with: Slides.Range(Type.Missing).ApplyThemeColorScheme(xmlFilePath)
        /// <summary>
        /// Name from ixtarelCustomThemeFontList that UpdateThemeFont treats as current. An empty
        /// string makes the next call record entry 0 without changing any text.
        /// </summary>
        public static String lastCustomThemeFont = "";
        public static String lastThemeFont = "";
        /// <summary>
        /// Paths of the .thmx files found by BuildThemeList, in the order Directory.GetFiles
        /// returned them. UpdateTheme cycles through this list and compares entries with lastTheme
        /// by exact string equality.
        /// </summary>
        public static System.Collections.Generic.List<string> ixtarelThemeList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Paths of the colour scheme XML files from the "Theme Colors" subfolder; UpdateThemeColor
        /// cycles through them.
        /// </summary>
        public static System.Collections.Generic.List<string> ixtarelThemeColorList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Paths of the XML files from the "Theme Fonts" subfolder, filled by BuildThemeFontList;
        /// none of the methods below read this list.
        /// </summary>
        public static System.Collections.Generic.List<string> ixtarelThemeFontList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Ten font names added by BuildCustomThemeFontList; UpdateThemeFont cycles through them
        /// and wraps at both ends.
        /// </summary>
        public static System.Collections.Generic.List<string> ixtarelCustomThemeFontList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Twenty-four point sizes in ascending order, indexed 0 to 23. UpdateThemeFontSize clamps
        /// to these ends instead of wrapping, so a forward step at 96 pt applies 96 pt again.
        /// </summary>
        public static System.Collections.Generic.List<float> ixtarelCustomThemeFontSizeList =
            new List<float>() { 8, 9, 10, 10.5f, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36, 40, 44, 48, 54, 60, 66, 72, 80, 88, 96 };
        /// <summary>
        /// Index 11 is 28 pt in ixtarelCustomThemeFontSizeList. The first forward turn applies 32 pt
        /// and the first backward turn applies 24 pt.
        /// </summary>
        private static int lastThemeFontSizeIndex = 11;  // initial size of custom font must match the value assigned for initial slide
        #endregion
        #region Table styles

        /// <summary>
        /// Starts empty; BuildLayoutList adds 16 layouts. UpdateLayout appends any layout it finds
        /// on a slide that the list does not yet hold, so the list can grow during a session.
        /// </summary>
        public static System.Collections.Generic.List<Microsoft.Office.Interop.PowerPoint.PpSlideLayout> ixtarelLayoutList = new System.Collections.Generic.List<Microsoft.Office.Interop.PowerPoint.PpSlideLayout>();
        /// <summary>
        /// Holds the four style identifiers from ixtarelTableStyles in their declared order.
        /// </summary>
        public static System.Collections.Generic.List<string> ixtarelTableStyleList55 = new System.Collections.Generic.List<string> {
            ixtarelTableStyles.LightStyle1Accent1,
            ixtarelTableStyles.LightStyle1Accent2,
            ixtarelTableStyles.LightStyle1Accent3,
            ixtarelTableStyles.LightStyle1Accent4 };

        /// <summary>
        /// Appends without clearing, so a second call would hold each layout twice. UpdateLayout
        /// stops at the first match, so it would then step only within the first copy's positions.
        /// </summary>
        public void BuildLayoutList()
        {
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutTitle);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutObject);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutSectionHeader);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutTwoObjects);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutComparison);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutTitleOnly);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutBlank);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutContentWithCaption);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutPictureWithCaption);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutChart);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutChartAndText);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutClipartAndText);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutClipArtAndVerticalText);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutFourObjects);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutLargeObject);
            ixtarelLayoutList.Add(PpSlideLayout.ppLayoutMediaClipAndText);
        }

        /// <summary> 
        /// Build a list of themes by reading the themes folder
        /// </summary>
        private void BuildThemeList()
        {
            // Reads only the top folder. A missing folder makes GetFiles throw before Clear runs,
            // so the previous list contents survive that failure.
            string[] themeFiles = System.IO.Directory.GetFiles(ThemePath, "*.thmx", System.IO.SearchOption.TopDirectoryOnly);
            ixtarelThemeList.Clear();
            for (int i = 0; i < themeFiles.Length; ++i)
            {
                ixtarelThemeList.Add(themeFiles[i]);
            }
        }

        /// <summary> 
        ///  Build a list of theme colour files
        /// </summary>
        private void BuildColorList()
        {
            // ThemePath is joined to "Theme Colors" with no separator added, so this relies on
            // ThemePath ending in a backslash. Otherwise the search goes to a sibling folder whose
            // name is the last path segment plus "Theme Colors".
            string[] themeColorFiles = System.IO.Directory.GetFiles(ThemePath + "Theme Colors", "*.xml", System.IO.SearchOption.TopDirectoryOnly);
            ixtarelThemeColorList.Clear();
            for (int i = 0; i < themeColorFiles.Length; ++i)
            {
                ixtarelThemeColorList.Add(themeColorFiles[i]);
            }
        }

        /// <summary>
        /// Appends ten names without clearing. Calling this again would add a second copy, and
        /// UpdateThemeFont would then match the first copy when stepping.
        /// </summary>
        public void BuildCustomThemeFontList()
        {
            ixtarelCustomThemeFontList.Add(@"Calibri Light");
            ixtarelCustomThemeFontList.Add(@"Cambria");
            ixtarelCustomThemeFontList.Add(@"Calibri");
            ixtarelCustomThemeFontList.Add(@"Arial");
            ixtarelCustomThemeFontList.Add(@"Corbel");
            ixtarelCustomThemeFontList.Add(@"Candara");
            ixtarelCustomThemeFontList.Add(@"Franklin Gothic");
            ixtarelCustomThemeFontList.Add(@"Century Gothic");
            ixtarelCustomThemeFontList.Add(@"Georgia");
            ixtarelCustomThemeFontList.Add(@"Garamond");
        }

        /// <summary>
        /// Filled with four alignments by BuildParagraphAlignmentList; the methods below do not
        /// read it.
        /// </summary>
        public static System.Collections.Generic.List<Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment> paragraphAlignmentList = new System.Collections.Generic.List<Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment>();
        public void BuildParagraphAlignmentList()
        {
            paragraphAlignmentList.Add(PpParagraphAlignment.ppAlignLeft);
            paragraphAlignmentList.Add(PpParagraphAlignment.ppAlignCenter);
            paragraphAlignmentList.Add(PpParagraphAlignment.ppAlignRight);
            paragraphAlignmentList.Add(PpParagraphAlignment.ppAlignJustify);
        }


        /// <summary>
        /// Builds a list of theme font files
        /// </summary>
        private void BuildThemeFontList()
        {
            // Uses the same prefix rule as BuildColorList; because the file search runs before
            // Clear, a failed search leaves any earlier contents in place.
            string[] themeFontFiles = System.IO.Directory.GetFiles(ThemePath + "Theme Fonts", "*.xml", System.IO.SearchOption.TopDirectoryOnly);
            ixtarelThemeFontList.Clear();
            foreach (string themeFontFile in themeFontFiles)
                ixtarelThemeFontList.Add(themeFontFile);
        }



        /// <summary>
        /// Static initial values of type PpSlideLayout and PpParagraphAlignment; UpdateLayout reads
        /// the slide's own layout instead.
        /// </summary>
        static PpSlideLayout lastLayout = PpSlideLayout.ppLayoutBlank;
        static PpParagraphAlignment lastParagraphAlignment = PpParagraphAlignment.ppAlignLeft;

        public static String sessionId = "";


        #endregion
        // keeps track of the current context of during deselect and selects or else all context changes are noted twice when someone leaves a context
        public static string lastcontext = "";
        /// <summary>
        /// Sends a context change only when the name differs from the one sent last. Repeated
        /// selections that map to the same name cost no message: for example, clicking into a
        /// table's text and then selecting the table shape both give "table", so only the first is
        /// sent.
        /// </summary>
        private static void UpdateToolChange(Microsoft.Office.Interop.PowerPoint.PpSelectionType selType, string contextname)
        {
            
            if (lastcontext != contextname)
            {
                MyWebSocket.toolChange(contextname);
                // Updated only after the send call returns. If toolChange throws, lastcontext
                // keeps its old value and the same name is tried again on the next selection.
                lastcontext = contextname;
            }
        }
        /// <summary>
        /// Runs on every PowerPoint window selection change and maps the selection to one context
        /// name. The handled kinds are no selection, text (table, non-empty text or empty text),
        /// shapes (table, chart or anything else as image) and slides. Every other kind maps to
        /// "nothing".
        /// </summary>
        private void Application_WindowSelectionChangeEvent(Microsoft.Office.Interop.PowerPoint.Selection Sel)
        {
            if (Sel.Type == PpSelectionType.ppSelectionNone)
            {
                UpdateToolChange(Sel.Type, toolNames.nothing);
            }
            else if (Sel.Type == PpSelectionType.ppSelectionText)
            {
                // For a text selection without a ShapeRange, no branch runs, so lastcontext and
                // the reported tool stay as they were.
                if (Sel.ShapeRange != null)
                {
                    // A caret inside a table cell is a text selection whose shape has a table, so
                    // it reports "table" and not "text".
                    if (Sel.ShapeRange.HasTable == Microsoft.Office.Core.MsoTriState.msoTrue)
                    {
                        UpdateToolChange(Sel.Type, toolNames.table);
                        System.Diagnostics.Trace.TraceInformation("MyWebSocket.Application_WindowSelectionChangeEvent - Has table");
                    }
                    else
                    {
                        PowerPoint.TextRange tr = Sel.TextRange;
                        // A caret in an empty text box has empty text and is reported as
                        // "nothing"; one or more characters makes it "text".
                        if (tr.Text != "")
                        {
                            UpdateToolChange(Sel.Type, toolNames.text);
                        }
                        else
                        {
                            UpdateToolChange(Sel.Type, toolNames.nothing);
                        }
                    }
                }
            }
            else if (Sel.Type == PpSelectionType.ppSelectionShapes)
            {
                // Any selected shape that is neither a table nor a chart falls through to "image",
                // including plain drawn shapes.
                if (Sel.ShapeRange.HasTable == Microsoft.Office.Core.MsoTriState.msoTrue)
                {
                    UpdateToolChange(Sel.Type, toolNames.table);
                    System.Diagnostics.Trace.TraceInformation("MyWebSocket.Application_WindowSelectionChangeEvent - Has table");
                }
                else
                {
                    if (Sel.ShapeRange.HasChart == Microsoft.Office.Core.MsoTriState.msoTrue)
                    {
                        UpdateToolChange(Sel.Type, toolNames.chart);
                    }
                    else
                    {
                        UpdateToolChange(Sel.Type, toolNames.image);
                    }
                }
            }
            else if (Sel.Type == PpSelectionType.ppSelectionSlides)
            {
                UpdateToolChange(Sel.Type, toolNames.nothing);
            }
            else
            {
                UpdateToolChange(Sel.Type, toolNames.nothing);
            }
        }

        public static void modifyIxtarelText()
        {
        }

        /// <summary>
        /// Host Application object; Initialize assigns it through GetHostItem before startup code
        /// runs, and the static methods reach it via Globals.ThisAddIn.
        /// </summary>
        internal Microsoft.Office.Interop.PowerPoint.Application Application;

        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;

        private PowerPointFeatures powerPointFeatures;

        /// <summary>
        /// Major Office version set in ThisAddIn_Startup; it stays 0 until then, and
        /// GetDefaultThemePathLocation treats 0 like any other unknown version.
        /// </summary>
        public static int applicationVersion = 0;

        /// <summary>
        /// Style identifier last applied by UpdateChildTable. An empty string or null means no
        /// style has been applied yet, which sends the next call into the first-step branch.
        /// </summary>
        public static string lastChildTableLayout = "";

        public ThisAddIn(Microsoft.Office.Tools.Factory factory, IServiceProvider serviceProvider) :
            base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            // The factory must be stored here because InitializeControls later calls
            // Globals.Factory to create the task pane collection during Initialize.
            Globals.Factory = factory;
        }

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            // Parsing with the invariant culture keeps the dot as the decimal separator, and the
            // cast truncates: "15.0" becomes 15. This must run before the theme lists are built,
            // because the fallback theme path depends on applicationVersion.
            applicationVersion = (int)double.Parse(Application.Version, System.Globalization.CultureInfo.InvariantCulture);
            // These three lists are filled outside the try block, so an exception here ends
            // startup before the selection handler is attached or the socket is started.
            BuildLayoutList();
            BuildParagraphAlignmentList();
            BuildCustomThemeFontList();
            PowerPointFeatures.setColor();
            Application.WindowSelectionChange += Application_WindowSelectionChangeEvent;
            // All three file-based lists share one try block. If BuildThemeList throws, the colour
            // and font lists are not built either, and the later Update methods then index into
            // lists that may be empty.
            try
            {
                BuildThemeList();
                BuildColorList();
                BuildThemeFontList();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("ThisAddIn_Startup - no Office themes: " + ex.Message);
            }
            // The socket client starts last, so selection events can reach UpdateToolChange before
            // MyWebSocket.init has run.
            startWebSocketClient();
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Runs only when the presentation has slides. For each top-level shape on the slide shown
        /// in the active window, it opens a modal message box with the shape name, then sets every
        /// text-bearing shape to 100 pt at indent level 2. Each shape waits for its message box to
        /// be dismissed.
        /// </summary>
        public static void UpdateTextContext()
        {

            PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
            if (pptApplication.ActivePresentation.Slides.Count > 0)
            {

                // View.Slide is the slide shown in the active document window, not necessarily a
                // slide that is selected.
                PowerPoint.Slide currentSlide = (PowerPoint.Slide)pptApplication.ActiveWindow.View.Slide;

                foreach (var curSlide in currentSlide.Shapes)
                {
                    PowerPoint.Shape shpTmp = (PowerPoint.Shape)curSlide;
                    System.Windows.Forms.MessageBox.Show(shpTmp.Name);


                    if (shpTmp.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                    {
                        if (shpTmp.TextFrame.HasText == Microsoft.Office.Core.MsoTriState.msoTrue)
                        {

                            PowerPoint.TextRange tr = shpTmp.TextFrame.TextRange;
                            tr.Font.Size = 100.0f;
                            tr.IndentLevel = 2;

                        }
                    }

                }
            }
        }

        /// <summary>
        /// Adds a 3 by 3 table at 10,10 with a 50 by 50 size (PowerPoint units are points) to the
        /// slide shown in the active window. No exception handling is present here, so failures
        /// reach the caller.
        /// </summary>
        public static void CreateTable()
        {
            PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
            PowerPoint.Slide currentSlide = (PowerPoint.Slide)pptApplication.ActiveWindow.View.Slide;

            currentSlide.Shapes.AddTable(3, 3, 10.0f, 10.0f, 50.0f, 50.0f);
        }

        /// <summary>
        /// Moves the displayed slide one entry along ixtarelLayoutList and wraps at both ends. Only
        /// the sign of ratchet_delta counts. With the 16 built entries, a forward turn from
        /// ppLayoutMediaClipAndText at index 15 gives ppLayoutTitle at index 0.
        /// </summary>
        public static void UpdateLayout(int ratchet_delta)
        {
            // https://msdn.microsoft.com/en-us/library/office/ff744942.aspx
            // PpParagraphAlignment http://msdn.microsoft.com/en-us/library/office/ff745980(v=office.14).aspx
            PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;


            // This lookup sits outside the try block, so a window without a slide view throws to
            // the caller before any layout or report work happens.
            PowerPoint.Slide ppActiveSlide = (PowerPoint.Slide)pptApplication.ActiveWindow.View.Slide; // The currently displayed slide in PowerPoint is the only solution currently available


            PowerPoint.PpSlideLayout currentLayout = ppActiveSlide.Layout;

            try
            {
                // itemIndex stays -1 when ratchet_delta is 0. The range check below then skips the
                // layout change even though a match was found.
                int itemIndex = -1;
                int count = ixtarelLayoutList.Count;
                bool found = false;
                for (int i = 0; i < ixtarelLayoutList.Count; ++i)
                {
                    if (ixtarelLayoutList[i] == currentLayout)
                    {
                        found = true;
                        if (ratchet_delta > 0)
                        {
                            itemIndex = i + 1;
                            if (!(itemIndex < count))
                                itemIndex = 0;
                        }
                        else if (ratchet_delta < 0)
                        {
                            itemIndex = i - 1;
                            if (itemIndex < 0)
                                itemIndex = (count - 1);
                        }
                        if ((itemIndex >= 0) && (itemIndex < count))
                        {
                            ppActiveSlide.Layout = ixtarelLayoutList[itemIndex];
                            currentLayout = ixtarelLayoutList[itemIndex];
                        }
                        break;
                    }
                }
                // A layout that is not yet in the list is appended and the slide jumps to entry 0,
                // which is ppLayoutTitle after BuildLayoutList. The next forward turn then
                // continues from there.
                if (!found)
                {
                    ixtarelLayoutList.Add(ppActiveSlide.Layout);
                    ppActiveSlide.Layout = ixtarelLayoutList[0];
                    currentLayout = ixtarelLayoutList[0];
                }

            }
            catch (Exception e)
            {
                // Errors are swallowed, and the layout report below still runs whether or not the
                // layout changed.
                string s = e.Message;
            }

            // need to do this here because the driver can only receive a very limited nr of "redraw" requests and firing this from within each of the separate operations will hang it
            MyWebSocket.ReportToolOptionDataValueChange("nothing", "layout","0");
        }


        /// <summary>
        /// Sets the font name of the whole text range in every top-level shape with a text frame on
        /// every slide. The first failure stops the loop, so shapes already visited keep the new
        /// name while later ones do not.
        /// </summary>
        public static void UpdateCustomThemeFont(int ratchet_delta, String fontName)
        {
            try
            {
                string debugMessage = "";
                PowerPoint.Application app = Globals.ThisAddIn.Application;
                PowerPoint.Presentation pres = Globals.ThisAddIn.Application.ActivePresentation;
                String text = "";
                foreach (PowerPoint.Slide s in pres.Slides)
                {
                    foreach (PowerPoint.Shape s2 in s.Shapes)
                    {
                        if (s2.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                        {
                            PowerPoint.TextRange tr = s2.TextFrame.TextRange;
                            tr.Font.Name = fontName;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string s = "error: " + e.Message;
            }
        }

        /// <summary>
        /// Applies fontSize to the whole text range of every top-level text-frame shape on every
        /// slide. As in UpdateCustomThemeFont, one failing shape stops the remaining ones.
        /// </summary>
        public static void UpdateCustomThemeFontSize(int ratchet_delta, float fontSize)
        {
            try
            {
                string debugMessage = "";
                PowerPoint.Application app = Globals.ThisAddIn.Application;
                PowerPoint.Presentation pres = Globals.ThisAddIn.Application.ActivePresentation;
                String text = "";
                foreach (PowerPoint.Slide s in pres.Slides)
                {
                    foreach (PowerPoint.Shape s2 in s.Shapes)
                    {
                        if (s2.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                        {
                            PowerPoint.TextRange tr = s2.TextFrame.TextRange;
                            tr.Font.Size = fontSize;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string s = "error: " + e.Message;
            }
        }

        /// <summary>
        /// Applies one fixed style identifier to the table of the current selection whatever
        /// ratchet_delta is. Reading Selection.ShapeRange before the try block lets that failure
        /// reach the caller, while failures from ApplyStyle are swallowed.
        /// </summary>
        public static void CycleTableStyle(int ratchet_delta)
        {
            PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
            PowerPoint.DocumentWindow pptDocWindow = pptApplication.ActiveWindow;

            PowerPoint.ShapeRange shpRange = pptDocWindow.Selection.ShapeRange;

            try
            {
                shpRange = pptDocWindow.Selection.ShapeRange;
                shpRange.Table.ApplyStyle(@"{C083E6E3-FA7D-4D7B-A595-EF9225AFEA82}", true);
            } catch (System.Exception ex) { }
        }

        /// <summary>
        /// Steps through the given style list with wrap-around and applies the chosen style to the
        /// selected table. It reports "0" for currentToolOption on success and "null" when anything
        /// in the try block throws.
        /// </summary>
        public static void UpdateChildTable(System.Collections.Generic.List<string> currentChildTableLayoutList, string currentToolOption, int ratchetDelta)
        {
            PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
            PowerPoint.DocumentWindow pptDocWindow = pptApplication.ActiveWindow;

            List<ToolOption> currentChildToolOption = new List<ToolOption>();
            ToolOption currentChildToolOption2 = new ToolOption();
            try
            {
                PowerPoint.ShapeRange shpRange = pptDocWindow.Selection.ShapeRange;
                int maxTableStyle;


                // The first-step branch. The very first call with both flags set applies entry 0.
                // Later empty states go to the last entry on a backward turn and to entry 1
                // otherwise. A list with a single entry makes the entry 1 access throw, which ends
                // in the "null" report.
                if (lastChildTableLayout == "" || lastChildTableLayout == null)
                {
                    if (start_flag && style_flag)
                    {
                        shpRange.Table.ApplyStyle(currentChildTableLayoutList[0], true);
                        lastChildTableLayout = currentChildTableLayoutList[0];

                        start_flag = false;

                    }
                    else
                    {

                        if (ratchetDelta < 0)
                        {
                            maxTableStyle = currentChildTableLayoutList.Count-1;
                            shpRange.Table.ApplyStyle(currentChildTableLayoutList[maxTableStyle], true);
                            lastChildTableLayout = currentChildTableLayoutList[maxTableStyle];
                        }
                        else
                        {
                            shpRange.Table.ApplyStyle(currentChildTableLayoutList[1], true);
                            lastChildTableLayout = currentChildTableLayoutList[1];
                        }


                    }

                }
                else
                {
                    maxTableStyle = currentChildTableLayoutList.Count-1;
                    // The backward scan means that, with duplicate entries, the highest matching
                    // index is the one stepped from. If lastChildTableLayout is not in the list,
                    // nothing is applied, but "0" is still reported.
                    for (int i = maxTableStyle; i >= 0; i--) // reverse loop
                    {
                        if (currentChildTableLayoutList[i] == lastChildTableLayout)
                        {
                            if (ratchetDelta > 0)
                            {
                                // Changing i inside the loop is harmless because the loop always
                                // breaks after applying the style. With 4 entries and the last one
                                // current, a forward turn gives i = 4, which wraps to 0; a
                                // ratchetDelta of 0 reapplies the same style.
                                i++;
                            }
                            else if (ratchetDelta < 0)
                            {
                                i--;
                            }
                            if (i < 0)
                                i = maxTableStyle;
                            else if (i > maxTableStyle)
                                i = 0;

                            shpRange.Table.ApplyStyle(currentChildTableLayoutList[i], true);
                            lastChildTableLayout = currentChildTableLayoutList[i];
                            break;

                        }
                    }
                }
                MyWebSocket.ReportToolOptionDataValueChange("table", currentToolOption, "0");
            }
            catch (Exception e)
            {
                MyWebSocket.ReportToolOptionDataValueChange("table", currentToolOption, "null");
                string s = e.Message;
            }

        }

        /// <summary>
        /// Steps through ixtarelThemeList and applies the chosen .thmx file to the active
        /// presentation. There is no try block, so an empty list or a failing ApplyTheme throws to
        /// the caller. The very first call applies entry 0 without sending a report; later steps
        /// send one.
        /// </summary>
        public static void UpdateTheme(int ratchet_delta)
        {
            PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
            // http://msdn.microsoft.com/en-us/library/office/ff744317(v=office.12).aspx
            if (lastTheme == "")
            {
                pptApplication.ActivePresentation.ApplyTheme(ixtarelThemeList[0]);
                lastTheme = ixtarelThemeList[0];
            }
            else
            {
                // When lastTheme is not found in the list, or ratchet_delta is 0, the loop
                // finishes without applying a theme or reporting anything.
                int itemIndex = -1;
                int count = ixtarelThemeList.Count;
                for (int i = 0; i < ixtarelThemeList.Count; ++i)
                {
                    if (ixtarelThemeList[i] == lastTheme)
                    {
                        if (ratchet_delta > 0)
                        {
                            // Wrap example with 5 theme files: from index 4 a forward turn gives
                            // 5, which resets to 0; from index 0 a backward turn gives -1, which
                            // becomes 4.
                            itemIndex = i + 1;
                            if (!(itemIndex < count))
                                itemIndex = 0;
                        }
                        else if (ratchet_delta < 0)
                        {
                            itemIndex = i - 1;
                            if (itemIndex < 0)
                                itemIndex = (count - 1);
                        }
                        if ((itemIndex >= 0) && (itemIndex < count))
                        {
                            pptApplication.ActivePresentation.ApplyTheme(ixtarelThemeList[itemIndex]);
                            MyWebSocket.ReportToolOptionDataValueChange("nothing", "theme", "0");
                            lastTheme = ixtarelThemeList[itemIndex];
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same stepping scheme as UpdateTheme, but applied to the colour scheme XML file list
        /// across all slides. Here the first call also reports the colour change.
        /// </summary>
        public static void UpdateThemeColor(int ratchet_delta)
        {
            PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
            // http://msdn.microsoft.com/en-us/library/office/ff743689(v=office.12).aspx
            if (lastThemeColor == "")
            {
                // Type.Missing passed to Slides.Range selects every slide in the presentation, so
                // the scheme is applied to all of them.
                pptApplication.ActivePresentation.Slides.Range(Type.Missing).ApplyThemeColorScheme(ixtarelThemeColorList[0]);
                lastThemeColor = ixtarelThemeColorList[0];
                MyWebSocket.ReportToolOptionDataValueChange("nothing", "colour", "0");
            }
            else
            {
                int itemIndex = -1;
                int count = ixtarelThemeColorList.Count;
                for (int i = 0; i < ixtarelThemeColorList.Count; ++i)
                {
                    if (ixtarelThemeColorList[i] == lastThemeColor)
                    {
                        if (ratchet_delta > 0)
                        {
                            itemIndex = i + 1;
                            if (!(itemIndex < count))
                                itemIndex = 0;
                        }
                        else if (ratchet_delta < 0)
                        {
                            itemIndex = i - 1;
                            if (itemIndex < 0)
                                itemIndex = (count - 1);
                        }
                        if ((itemIndex >= 0) && (itemIndex < count))
                        {
                            pptApplication.ActivePresentation.Slides.Range(Type.Missing).ApplyThemeColorScheme(ixtarelThemeColorList[itemIndex]);
                            lastThemeColor = ixtarelThemeColorList[itemIndex];
                            MyWebSocket.ReportToolOptionDataValueChange("nothing", "colour", "0");
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Steps through ixtarelCustomThemeFontList and applies the chosen name through
        /// UpdateCustomThemeFont. The first call only records entry 0 and reports it; it changes no
        /// text. With 10 names, a forward turn from "Garamond" at index 9 wraps to "Calibri Light"
        /// at index 0.
        /// </summary>
        public static void UpdateThemeFont(int ratchet_delta)
        {
            PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
            // http://msdn.microsoft.com/en-us/library/office/bb255898(v=office.14).aspx
            //  Would be good to see how these are adjusted, instead we use customTheme
            // http://msdn.microsoft.com/en-us/library/office/ff834150(v=office.15).aspx
            if (lastCustomThemeFont == "")
            {
                lastCustomThemeFont = ixtarelCustomThemeFontList[0];
                MyWebSocket.ReportToolOptionDataValueChange("nothing", "font", "0");
            }
            else
            {
                int itemIndex = -1;
                int count = ixtarelCustomThemeFontList.Count;
                for (int i = 0; i < ixtarelCustomThemeFontList.Count; ++i)
                {
                    if (ixtarelCustomThemeFontList[i] == lastCustomThemeFont)
                    {
                        if (ratchet_delta > 0)
                        {
                            itemIndex = i + 1;
                            if (!(itemIndex < count))
                                itemIndex = 0;
                        }
                        else if (ratchet_delta < 0)
                        {
                            itemIndex = i - 1;
                            if (itemIndex < 0)
                                itemIndex = (count - 1);
                        }
                        if ((itemIndex >= 0) && (itemIndex < count))
                        {

                            UpdateCustomThemeFont(ratchet_delta, ixtarelCustomThemeFontList[itemIndex]);
                            lastCustomThemeFont = ixtarelCustomThemeFontList[itemIndex];
                            MyWebSocket.ReportToolOptionDataValueChange("nothing", "font", "0");
                        }
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Moves lastThemeFontSizeIndex one step and clamps it to 0..23 instead of wrapping. A
        /// ratchet_delta of 0 does nothing. At either end the same size is reapplied and reported
        /// again: from index 0 a backward turn stays at 8 pt.
        /// </summary>
        public static void UpdateThemeFontSize(int ratchet_delta)
        {
            // http://msdn.microsoft.com/en-us/library/office/bb255898(v=office.14).aspx
            //  Would be good to see how these are adjusted, instead we use customTheme
            // http://msdn.microsoft.com/en-us/library/office/ff834150(v=office.15).aspx
            try
            {
                if (ratchet_delta != 0)
                {
                    int index = lastThemeFontSizeIndex;
                    int count = ixtarelCustomThemeFontSizeList.Count;
                    if (ratchet_delta > 0)
                    {
                        index = index + 1;
                        if (!(index < count))
                            index = count-1;
                    }
                    else if (ratchet_delta < 0)
                    {
                        index = index - 1;
                        if (index < 0)
                            index = 0;
                    }
                    if ((0 <= index) && (index < count))
                    {
                        UpdateCustomThemeFontSize(ratchet_delta, ixtarelCustomThemeFontSizeList[index]);
                        // The index is stored only after every text shape has been updated. If
                        // UpdateCustomThemeFontSize swallows a failure partway through, the index
                        // still advances.
                        lastThemeFontSizeIndex = index;
                        MyWebSocket.ReportToolOptionDataValueChange("nothing", "test04", "0"); // changed march 2016
                    }
                }
            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }

        /// <summary>
        /// Adds ratchet_delta directly to the view zoom percentage and clamps the result to
        /// 10..400, so the size of the delta matters here, unlike the other steppers. For example,
        /// 100 with -5 gives 95, and 12 with -5 gives 7, which is raised to 10. A delta of 0
        /// changes nothing and sends no report.
        /// </summary>
        public static void UpdateZoom(int ratchet_delta)
        {

            // http://msdn.microsoft.com/en-us/library/office/ff746210(v=office.14).aspx
            try
            {
                PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
                PowerPoint.DocumentWindow pptDocWindow = pptApplication.ActiveWindow;


                int zoomValue = pptDocWindow.View.Zoom;

                // http://msdn.microsoft.com/en-us/library/office/ff745543(v=office.14).aspx
                if (ratchet_delta != 0)
                {
                    int k = (zoomValue + ratchet_delta);
                    if (k < 10)
                        k = 10;
                    if (400 < k)
                        k = 400;
                    pptDocWindow.View.Zoom = k;

                    MyWebSocket.ReportToolOptionDataValueChange("nothing", "test05", "0"); // changed march 2016
                }
            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }

        /// <summary>
        /// Duplicates the slide shown in the presentation's first window, which is not necessarily
        /// the active window, and selects the returned copy. Errors are swallowed, so a failure
        /// leaves no trace.
        /// </summary>
        public static void DuplicateSlide()
        {
            try
            {
                PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
                PowerPoint.Presentation pptPresentation = pptApplication.ActivePresentation;
                PowerPoint.Slide currentSlide = pptPresentation.Windows[1].View.Slide;
                PowerPoint.SlideRange slideRange = currentSlide.Duplicate();

    
                slideRange.Select();


            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }

        /// <summary>
        /// These four wrappers differ only in the MsoZOrderCmd they pass to SelectionZOrder.
        /// </summary>
        public static void BringToFront()
        {
            SelectionZOrder(MsoZOrderCmd.msoBringToFront);
        }
        public static void SendToBack()
        {
            SelectionZOrder(MsoZOrderCmd.msoSendToBack);
        }

        public static void BringForward()
        {
            SelectionZOrder(MsoZOrderCmd.msoBringForward);
        }
        public static void SendBackward()
        {
            SelectionZOrder(MsoZOrderCmd.msoSendBackward);
        }
        /// <summary>
        /// Applies the z-order command to the shapes selected in the presentation's first window.
        /// The count check skips empty ranges. Errors are swallowed, including the one raised when
        /// the selection holds no shapes.
        /// </summary>
        public static void SelectionZOrder(MsoZOrderCmd param)
        {
            try
            {
                PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
                PowerPoint.Presentation pptPresentation = pptApplication.ActivePresentation;
                PowerPoint.ShapeRange moveShape = pptPresentation.Windows[1].Selection.ShapeRange;
                if (0 != moveShape.Count)
                {
                    moveShape.ZOrder(param);

                }
            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }

        /// <summary>
        /// Runs the slide show with the presentation's SlideShowSettings, so the starting slide is
        /// whatever those settings specify. Errors are swallowed.
        /// </summary>
        public static void SlideShowStartFromCurrent()
        {
            try
            {
                PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
                pptApplication.ActivePresentation.SlideShowSettings.Run();


            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }

        /// <summary>
        /// Saves the active presentation in place and swallows any error, so the caller cannot tell
        /// whether the save worked.
        /// </summary>
        public static void saveDocument()
        {
            try
            {
                PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
                PowerPoint.Presentation pptPresentation = pptApplication.ActivePresentation;
                pptPresentation.Save();
            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }

        /// <summary>
        /// Inserts a slide right after the one shown in the first window and selects it. Its layout
        /// comes from slide 1, not from the current slide: with slide 3 shown, the new slide
        /// becomes slide 4 with slide 1's CustomLayout.
        /// </summary>
        public static void NewSlide()
        {
            try
            {
                PowerPoint.Application pptApplication = Globals.ThisAddIn.Application;
                PowerPoint.Presentation pptPresentation = pptApplication.ActivePresentation;
                PowerPoint.Slide currentSlide = pptPresentation.Windows[1].View.Slide;
                int iNewSlideIndex = currentSlide.SlideIndex + 1;

                PowerPoint.CustomLayout customLayout = pptPresentation.Slides[1].CustomLayout;
                PowerPoint.Slide newSlide = pptPresentation.Slides.AddSlide(iNewSlideIndex, customLayout);
                newSlide.Select();


            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }

        #region VSTO generated code
        //-------------------------------------------------------------------
        // VSTO generated code
        //-------------------------------------------------------------------

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            // Attaches the handlers before FinishInitialization calls OnStartup, so
            // ThisAddIn_Startup runs as part of that step.
            Startup += new System.EventHandler(ThisAddIn_Startup);
            Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }


        /// <summary>
        /// Sets Application and Globals.ThisAddIn before any other initialization, so later steps
        /// and the static methods can reach the host through Globals. InitializeControls then uses
        /// the factory stored by the constructor.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<global::Microsoft.Office.Interop.PowerPoint.Application>(typeof(global::Microsoft.Office.Interop.PowerPoint.Application), "Application");
            global::IxvoLio.Globals.ThisAddIn = this;
            global::System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }

        /// <summary>
        /// Wires the Startup and Shutdown handlers first and then calls OnStartup; reversing the
        /// order would let startup run without ThisAddIn_Startup attached.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }

        /// <summary>
        /// Brackets the data binding step with BeginInitialization and EndInitialization.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override void InitializeDataBindings()
        {
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }

        /// <summary>
        /// Does nothing when there is no data host; otherwise it fills cached data only after the
        /// host reports its cache is initialized.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeCachedData()
        {
            if ((this.DataHost == null))
            {
                return;
            }
            if (this.DataHost.IsCacheInitialized)
            {
                this.DataHost.FillCachedData(this);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitializeData()
        {
        }


        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void BindToData()
        {
        }

        /// <summary>
        /// Passes the member name to the data host so that member's value is cached; this needs a
        /// non-null DataHost.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StartCaching(string MemberName)
        {
            this.DataHost.StartCaching(this, MemberName);
        }

        /// <summary>
        /// Counterpart of StartCaching; removes the named member from the data host's caching.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StopCaching(string MemberName)
        {
            this.DataHost.StopCaching(this, MemberName);
        }

        /// <summary>
        /// Asks the data host whether the named member is currently cached.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool IsCached(string MemberName)
        {
            return this.DataHost.IsCached(this, MemberName);
        }

        /// <summary>
        /// Begins initialization on the add-in first and then on the task pane collection;
        /// EndInitialization ends them in the reverse order.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void BeginInitialization()
        {
            this.BeginInit();
            this.CustomTaskPanes.BeginInit();
        }

        /// <summary>
        /// Ends the task panes before the add-in itself, mirroring BeginInitialization.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void EndInitialization()
        {
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }

        /// <summary>
        /// Relies on Globals.Factory having been set by the constructor; the resulting collection
        /// is disposed in OnShutdown.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeControls()
        {
            this.CustomTaskPanes = global::IxvoLio.Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitializeComponents()
        {
        }

        /// <summary>
        /// Asks the data host whether the named member still has to be filled from cached data.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool NeedsFill(string MemberName)
        {
            return this.DataHost.NeedsFill(this, MemberName);
        }


        /// <summary>
        /// Disposes the task pane collection before the base shutdown runs.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void OnShutdown()
        {
            ((global::System.IDisposable)(this.CustomTaskPanes)).Dispose();
            base.OnShutdown();
        }

        #endregion
    }
}
