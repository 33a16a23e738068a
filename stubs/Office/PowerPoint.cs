// Stand-in of PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): an in-memory
// application with one window on a presentation whose slides hold text boxes, tables, pictures
// and charts. Only the members the PowerPoint add-in calls; each change made through a setter is
// printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// An in-memory PowerPoint object model in which Application.Open builds a presentation with
    /// one window, and that window's Selection and View belong to it. Slides hold Shapes. Selecting
    /// a slide, a shape or its text goes through Selection.Select, which records the choice and
    /// raises the application's WindowSelectionChange event. Many setters pass the new value to
    /// StandIn.Record.
    /// </summary>
    public enum PpSelectionType
    {
        ppSelectionNone = 0,
        ppSelectionSlides = 1,
        ppSelectionShapes = 2,
        ppSelectionText = 3
    }

    public enum PpParagraphAlignment
    {
        ppAlignLeft = 1,
        ppAlignCenter = 2,
        ppAlignRight = 3,
        ppAlignJustify = 4
    }

    public enum PpSlideLayout
    {
        ppLayoutTitle = 1,
        ppLayoutChartAndText = 6,
        ppLayoutChart = 8,
        ppLayoutClipartAndText = 10,
        ppLayoutTitleOnly = 11,
        ppLayoutBlank = 12,
        ppLayoutLargeObject = 15,
        ppLayoutObject = 16,
        ppLayoutMediaClipAndText = 18,
        ppLayoutFourObjects = 24,
        ppLayoutClipArtAndVerticalText = 26,
        ppLayoutTwoObjects = 29,
        ppLayoutSectionHeader = 33,
        ppLayoutComparison = 34,
        ppLayoutContentWithCaption = 35,
        ppLayoutPictureWithCaption = 36
    }

    public delegate void EApplication_WindowSelectionChangeEventHandler(Selection Sel);

    public class Application
    {
        public string Version { get; set; } = "16.0";
        public Presentation ActivePresentation { get; private set; }
        public DocumentWindow ActiveWindow => ActivePresentation?.Windows[1];

        public event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;

        public Presentation Open(string name)
        {
            ActivePresentation = new Presentation(this, name);
            return ActivePresentation;
        }

        internal void SelectionChanged()
        {
            WindowSelectionChange?.Invoke(ActiveWindow.Selection);
        }
    }

    public class Presentation
    {
        internal Presentation(Application application, string name)
        {
            Application = application;
            Name = name;
            Slides = new Slides(this);
            Windows = new DocumentWindows(new DocumentWindow(this));
        }

        public Application Application { get; }
        public string Name { get; }
        public Slides Slides { get; }
        public DocumentWindows Windows { get; }
        public SlideShowSettings SlideShowSettings { get; } = new SlideShowSettings();
        public string Theme { get; private set; }
        public bool Saved { get; private set; }

        public void ApplyTheme(string themeName)
        {
            if (!File.Exists(themeName))
                throw new FileNotFoundException("No theme file", themeName);
            Theme = themeName;
            StandIn.Record("Presentation.Theme", themeName);
        }

        public void Save()
        {
            // Only marks the presentation saved and records it; no file is written, unlike
            // PowerPoint's Save, which writes the presentation to disk.
            Saved = true;
            StandIn.Record("Presentation.Saved", Name);
        }
    }

    public class SlideShowSettings
    {
        public void Run()
        {
            // Returns nothing and shows nothing in this stub, while PowerPoint's Run starts the
            // show and returns its SlideShowWindow.
            StandIn.Record("SlideShow", "running");
        }
    }

    public class CustomLayout
    {
    }

    public class DocumentWindows
    {
        readonly DocumentWindow _window;

        internal DocumentWindows(DocumentWindow window)
        {
            _window = window;
        }

        public DocumentWindow this[int index] => index == 1 ? _window : throw new ArgumentOutOfRangeException(nameof(index));
    }

    public class DocumentWindow
    {
        internal DocumentWindow(Presentation presentation)
        {
            Selection = new Selection(presentation);
            View = new View(presentation);
        }

        public Selection Selection { get; }
        public View View { get; }
    }

    public class View
    {
        readonly Presentation _presentation;
        int _zoom = 100;

        internal View(Presentation presentation)
        {
            _presentation = presentation;
        }

        /// <summary>
        /// The slide shown: the slide of the selection, else the first.
        /// </summary>
        public Slide Slide => _presentation.Windows[1].Selection.Slide ?? _presentation.Slides[1];

        public int Zoom
        {
            get => _zoom;
            set { _zoom = value; StandIn.Record("View.Zoom", value); }
        }
    }

    public class Slides : IEnumerable<Slide>
    {
        readonly Presentation _presentation;
        readonly List<Slide> _slides = new List<Slide>();

        internal Slides(Presentation presentation)
        {
            _presentation = presentation;
        }

        public int Count => _slides.Count;
        /// <summary>
        /// The index is cast to int, so a slide name throws InvalidCastException here, whereas
        /// PowerPoint's Slides also accepts a slide's name.
        /// </summary>
        public Slide this[object Index] => _slides[(int)Index - 1];

        public Slide AddSlide(int Index, CustomLayout pCustomLayout)
        {
            var slide = new Slide(_presentation, this, pCustomLayout);
            _slides.Insert(Index - 1, slide);
            return slide;
        }

        /// <summary>
        /// Type.Missing stands for all slides.
        /// </summary>
        public SlideRange Range(object Index)
        {
            return new SlideRange(Index == Type.Missing ? _slides.ToList() : new List<Slide> { this[Index] });
        }

        internal int IndexOf(Slide slide) => _slides.IndexOf(slide) + 1;

        public IEnumerator<Slide> GetEnumerator() => _slides.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SlideRange
    {
        readonly List<Slide> _slides;

        internal SlideRange(List<Slide> slides)
        {
            _slides = slides;
        }

        public void ApplyThemeColorScheme(string SchemePath)
        {
            if (!File.Exists(SchemePath))
                throw new FileNotFoundException("No colour scheme file", SchemePath);
            _slides.ForEach(slide => slide.ColorScheme = SchemePath);
        }

        public void Select()
        {
            _slides[0].Select();
        }
    }

    public class Slide
    {
        readonly Presentation _presentation;
        readonly Slides _slides;
        PpSlideLayout _layout = PpSlideLayout.ppLayoutTitle;
        string _colorScheme;

        internal Slide(Presentation presentation, Slides slides, CustomLayout customLayout)
        {
            _presentation = presentation;
            _slides = slides;
            CustomLayout = customLayout;
            Shapes = new Shapes(presentation, this);
        }

        public Shapes Shapes { get; }
        public CustomLayout CustomLayout { get; }
        public int SlideIndex => _slides.IndexOf(this);

        public PpSlideLayout Layout
        {
            get => _layout;
            set { _layout = value; StandIn.Record($"Slide {SlideIndex}.Layout", value); }
        }

        public MsoBackgroundStyleIndex BackgroundStyle
        {
            // Write-only here; in PowerPoint BackgroundStyle can also be read.
            set => StandIn.Record($"Slide {SlideIndex}.BackgroundStyle", value);
        }

        public string ColorScheme
        {
            get => _colorScheme;
            internal set { _colorScheme = value; StandIn.Record($"Slide {SlideIndex}.ColorScheme", value); }
        }

        public SlideRange Duplicate()
        {
            // The copy goes right after this slide and takes its layout but none of its shapes,
            // unlike PowerPoint's Duplicate, which copies the slide's content.
            Slide copy = _slides.AddSlide(SlideIndex + 1, CustomLayout);
            copy.Layout = Layout;
            return new SlideRange(new List<Slide> { copy });
        }

        public void Select()
        {
            _presentation.Windows[1].Selection.Select(PpSelectionType.ppSelectionSlides, this, null);
        }
    }

    public class Shapes : IEnumerable<Shape>
    {
        readonly Presentation _presentation;
        readonly Slide _slide;
        readonly List<Shape> _shapes = new List<Shape>();

        internal Shapes(Presentation presentation, Slide slide)
        {
            _presentation = presentation;
            _slide = slide;
        }

        /// <summary>
        /// AddTextbox takes the text instead of PowerPoint's orientation and position arguments,
        /// and AddPicture and AddChart likewise take no position or size.
        /// </summary>
        public Shape AddTextbox(string text) => Add(new Shape(_presentation, _slide, "Text box") { TextFrame = new TextFrame(text) });
        public Shape AddPicture(string FileName) => Add(new Shape(_presentation, _slide, "Picture " + Path.GetFileName(FileName)));
        public Shape AddChart() => Add(new Shape(_presentation, _slide, "Chart") { HasChart = MsoTriState.msoTrue });

        public Shape AddTable(int NumRows, int NumColumns, float Left, float Top, float Width, float Height)
        {
            // NumRows, NumColumns, Left and Top are ignored, so the table has no cells and no
            // position, unlike PowerPoint, which builds the grid at that place.
            return Add(new Shape(_presentation, _slide, "Table") { Table = new Table(), Width = Width, Height = Height });
        }

        Shape Add(Shape shape)
        {
            _shapes.Add(shape);
            shape.Name = $"{shape.Name} {_shapes.Count}";
            return shape;
        }

        /// <summary>
        /// Moves a shape in the stacking order (first is at the back).
        /// </summary>
        internal void ZOrder(Shape shape, MsoZOrderCmd command)
        {
            int from = _shapes.IndexOf(shape);
            int to = command == MsoZOrderCmd.msoBringToFront ? _shapes.Count - 1
                : command == MsoZOrderCmd.msoSendToBack ? 0
                : command == MsoZOrderCmd.msoBringForward ? Math.Min(from + 1, _shapes.Count - 1)
                : Math.Max(from - 1, 0);
            _shapes.RemoveAt(from);
            _shapes.Insert(to, shape);
            StandIn.Record(shape.Name + ".ZOrderPosition", to + 1);
        }

        internal int PositionOf(Shape shape) => _shapes.IndexOf(shape) + 1;

        public IEnumerator<Shape> GetEnumerator() => _shapes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Shape
    {
        readonly Presentation _presentation;
        float _rotation;
        float _width = 100;
        float _height = 100;

        internal Shape(Presentation presentation, Slide slide, string name)
        {
            _presentation = presentation;
            Slide = slide;
            Name = name;
        }

        internal Slide Slide { get; }
        public string Name { get; set; }
        public TextFrame TextFrame { get; internal set; }
        public Table Table { get; internal set; }
        public MsoTriState HasChart { get; internal set; } = MsoTriState.msoFalse;
        public MsoTriState HasTextFrame => TextFrame != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        public MsoTriState HasTable => Table != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        public int ZOrderPosition => Slide.Shapes.PositionOf(this);

        public float Rotation
        {
            get => _rotation;
            set { _rotation = value; StandIn.Record(Name + ".Rotation", value); }
        }

        public float Width
        {
            get => _width;
            set { _width = value; StandIn.Record(Name + ".Width", value); }
        }

        public float Height
        {
            get => _height;
            set { _height = value; StandIn.Record(Name + ".Height", value); }
        }

        public void Select()
        {
            _presentation.Windows[1].Selection.Select(PpSelectionType.ppSelectionShapes, Slide, this);
        }

        /// <summary>
        /// Puts the cursor into the shape's text.
        /// </summary>
        public void SelectText()
        {
            _presentation.Windows[1].Selection.Select(PpSelectionType.ppSelectionText, Slide, this);
        }
    }

    public class TextFrame
    {
        internal TextFrame(string text)
        {
            TextRange = new TextRange(text);
        }

        public TextRange TextRange { get; }
        public MsoTriState HasText => TextRange.Text != "" ? MsoTriState.msoTrue : MsoTriState.msoFalse;
    }

    public class TextRange
    {
        internal TextRange(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public Font Font { get; } = new Font();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        public int IndentLevel
        {
            set => StandIn.Record("TextRange.IndentLevel", value);
        }

        /// <summary>
        /// The body is empty, so nothing becomes selected and WindowSelectionChange is not raised,
        /// unlike PowerPoint, which selects the text.
        /// </summary>
        public void Select()
        {
        }
    }

    public class Font
    {
        string _name = "Calibri";
        float _size = 18;
        MsoTriState _bold = MsoTriState.msoFalse;

        public string Name
        {
            get => _name;
            set { _name = value; StandIn.Record("Font.Name", value); }
        }

        public float Size
        {
            get => _size;
            set { _size = value; StandIn.Record("Font.Size", value); }
        }

        public MsoTriState Bold
        {
            get => _bold;
            set { _bold = value; StandIn.Record("Font.Bold", value); }
        }
    }

    public class ParagraphFormat
    {
        PpParagraphAlignment _alignment = PpParagraphAlignment.ppAlignLeft;

        public PpParagraphAlignment Alignment
        {
            get => _alignment;
            set { _alignment = value; StandIn.Record("ParagraphFormat.Alignment", value); }
        }
    }

    public class TableStyle
    {
        internal TableStyle(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public class Table
    {
        string _styleId = "{5C22544A-7EE6-4342-B048-85BDC9FD1C3A}";

        public TableStyle Style => new TableStyle(_styleId);

        public void ApplyStyle(string StyleID, bool SaveFormatting)
        {
            _styleId = StyleID;
            StandIn.Record("Table.Style", StyleID);
        }
    }

    /// <summary>
    /// The selected shapes; the members act on each of them and read the first.
    /// </summary>
    public class ShapeRange
    {
        readonly List<Shape> _shapes;

        internal ShapeRange(List<Shape> shapes)
        {
            _shapes = shapes;
        }

        public int Count => _shapes.Count;
        public Table Table => _shapes[0].Table;
        public MsoTriState HasTable => _shapes.Count == 1 ? _shapes[0].HasTable : MsoTriState.msoFalse;
        public MsoTriState HasChart => _shapes.Count == 1 ? _shapes[0].HasChart : MsoTriState.msoFalse;

        public float Rotation
        {
            get => _shapes[0].Rotation;
            set => _shapes.ForEach(s => s.Rotation = value);
        }

        public void ScaleWidth(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom fScale)
        {
            // RelativeToOriginalSize and fScale are ignored and each width is just multiplied by
            // Factor, whereas PowerPoint can scale from a picture's original size and keep the
            // middle or bottom-right fixed.
            _shapes.ForEach(s => s.Width *= Factor);
        }

        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom fScale)
        {
            _shapes.ForEach(s => s.Height *= Factor);
        }

        public void ZOrder(MsoZOrderCmd ZOrderCmd)
        {
            _shapes.ForEach(s => s.Slide.Shapes.ZOrder(s, ZOrderCmd));
        }
    }

    /// <summary>
    /// The window's selection: nothing, a slide, a shape or the text of a shape.
    /// </summary>
    public class Selection
    {
        readonly Presentation _presentation;
        Shape _shape;

        internal Selection(Presentation presentation)
        {
            _presentation = presentation;
        }

        public PpSelectionType Type { get; private set; }
        internal Slide Slide { get; private set; }
        public ShapeRange ShapeRange => new ShapeRange(_shape == null ? new List<Shape>() : new List<Shape> { _shape });
        public TextRange TextRange => _shape?.TextFrame?.TextRange ?? throw new InvalidOperationException("Nothing appropriate is currently selected.");

        public void Unselect()
        {
            Select(PpSelectionType.ppSelectionNone, Slide, null);
        }

        internal void Select(PpSelectionType type, Slide slide, Shape shape)
        {
            Type = type;
            Slide = slide;
            _shape = shape;
            StandIn.Record("Selection", shape?.Name ?? type.ToString());
            _presentation.Application.SelectionChanged();
        }
    }
}
