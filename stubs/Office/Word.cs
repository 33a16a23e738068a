// Stand-in of Word's object model (Microsoft.Office.Interop.Word): an in-memory application with
// one document window, whose document holds text, tables and pictures. Only the members the Word
// add-in calls; each change made through a setter is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// An in-memory Word object model in which Application.Open builds a document with one window
    /// and raises DocumentOpen. Paragraphs, tables and pictures are added through the document.
    /// Selection.Select stores what was picked, records it and raises WindowSelectionChange. Font
    /// changes on the whole-document range are passed down to each paragraph's and table's font.
    /// </summary>
    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,
        wdAlignParagraphCenter = 1,
        wdAlignParagraphRight = 2,
        wdAlignParagraphJustify = 3
    }

    public enum WdWrapType
    {
        wdWrapSquare = 0,
        wdWrapTight = 1,
        wdWrapThrough = 2,
        wdWrapNone = 3,
        wdWrapTopBottom = 4,
        wdWrapBehind = 5,
        wdWrapInline = 7
    }

    public enum WdRecoveryType
    {
        wdFormatPlainText = 22
    }

    public enum WdSelectionType
    {
        wdNoSelection = 0,
        wdSelectionIP = 1,
        wdSelectionNormal = 2,
        wdSelectionShape = 8
    }

    public enum WdBuiltinStyle
    {
        wdStyleNormal = -1,
        wdStyleHeading1 = -2,
        wdStyleHeading2 = -3,
        wdStyleHeading3 = -4,
        wdStyleHeading4 = -5,
        wdStyleHeading5 = -6,
        wdStyleHeading6 = -7,
        wdStyleHeading7 = -8,
        wdStyleHeading8 = -9,
        wdStyleHeading9 = -10,
        wdStyleTitle = -63,
        wdStyleSubtitle = -75,
        wdStyleStrong = -88,
        wdStyleEmphasis = -89,
        wdStyleListParagraph = -180,
        wdStyleQuote = -181,
        wdStyleIntenseQuote = -182,
        wdStyleSubtleEmphasis = -261,
        wdStyleIntenseEmphasis = -262,
        wdStyleSubtleReference = -263,
        wdStyleIntenseReference = -264,
        wdStyleBookTitle = -265
    }

    public enum WdLanguageID
    {
        wdEnglishUS = 1033
    }

    public enum WdLineStyle
    {
        wdLineStyleNone = 0
    }

    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);

    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);

    public class Application
    {
        public MsoLanguageID Language { get; set; } = MsoLanguageID.msoLanguageIDEnglishUS;
        public string Version { get; set; } = "16.0";
        /// <summary>
        /// What the clipboard holds, as text.
        /// </summary>
        public string Clipboard { get; set; } = "";
        public Document ActiveDocument { get; private set; }
        public Window ActiveWindow => ActiveDocument?.ActiveWindow;
        public Selection Selection => ActiveWindow?.Selection;

        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;

        public Document Open(string name)
        {
            ActiveDocument = new Document(this, name);
            DocumentOpen?.Invoke(ActiveDocument);
            return ActiveDocument;
        }

        internal void SelectionChanged()
        {
            WindowSelectionChange?.Invoke(Selection);
        }
    }

    public class Document
    {
        readonly List<Range> _paragraphs = new List<Range>();

        internal Document(Application application, string name)
        {
            Application = application;
            Name = name;
            Shapes.Document = this;
            ActiveWindow = new Window(this);
        }

        public Application Application { get; }
        public string Name { get; }
        public Window ActiveWindow { get; }
        public Tables Tables { get; } = new Tables();
        public Shapes Shapes { get; } = new Shapes();
        public Styles Styles { get; } = new Styles();
        public OfficeTheme DocumentTheme { get; } = new OfficeTheme();
        public string Theme { get; private set; }
        public bool Saved { get; private set; }

        public Range AddParagraph(string text)
        {
            var paragraph = new Range(this, $"Paragraph {_paragraphs.Count + 1}", text);
            _paragraphs.Add(paragraph);
            return paragraph;
        }

        /// <summary>
        /// The whole document: its font is the font of every paragraph and table.
        /// </summary>
        public Range Range(object Start = null, object End = null)
        {
            // Start and End are ignored and the range's Text is empty, whereas Word returns the
            // span between those positions with its text.
            var parts = _paragraphs.Concat(Tables.Select(t => t.Range)).Select(r => r.Font).ToArray();
            return new Range(this, "Document", "", new Font("Document", parts));
        }

        public void ApplyDocumentTheme(string FileName)
        {
            if (!File.Exists(FileName))
                throw new FileNotFoundException("No theme file", FileName);
            Theme = FileName;
            StandIn.Record("Document.Theme", FileName);
        }

        public void Save()
        {
            // No file is written, unlike Word's Save.
            Saved = true;
            StandIn.Record("Document.Saved", Name);
        }
    }

    public class Range
    {
        readonly Document _document;
        readonly string _what;
        string _text;
        string _styleName = "Normal";

        internal Range(Document document, string what, string text, Font font = null)
        {
            _document = document;
            _what = what;
            _text = text;
            Font = font ?? new Font(what);
            ParagraphFormat = new ParagraphFormat(what);
        }

        internal Document Document => _document;
        public Font Font { get; }
        public ParagraphFormat ParagraphFormat { get; }

        public string Text
        {
            get => _text;
            set { _text = value; StandIn.Record(_what + ".Text", value); }
        }

        /// <summary>
        /// Reads as the Style; set with a Style, a WdBuiltinStyle or a style name.
        /// </summary>
        public object Style
        {
            get => _document.Styles[_styleName];
            set { _styleName = (value as Style ?? _document.Styles[value]).NameLocal; StandIn.Record(_what + ".Style", _styleName); }
        }

        public void Select()
        {
            _document.ActiveWindow.Selection.Select(this);
        }
    }

    public class Font
    {
        readonly string _what;
        readonly Font[] _parts;
        string _name = "Calibri";
        float _size = 11;

        internal Font(string what, params Font[] parts)
        {
            _what = what;
            _parts = parts;
        }

        public string Name
        {
            get => _name;
            set { _name = value; foreach (Font part in _parts) part.Name = value; StandIn.Record(_what + ".Font.Name", value); }
        }

        public float Size
        {
            get => _size;
            set { _size = value; foreach (Font part in _parts) part.Size = value; StandIn.Record(_what + ".Font.Size", value); }
        }
    }

    public class ParagraphFormat
    {
        readonly string _what;
        WdParagraphAlignment _alignment;

        internal ParagraphFormat(string what)
        {
            _what = what;
        }

        public WdParagraphAlignment Alignment
        {
            get => _alignment;
            set { _alignment = value; StandIn.Record(_what + ".Alignment", value); }
        }
    }

    public class Paragraphs
    {
    }

    public class Style
    {
        internal Style(string nameLocal)
        {
            NameLocal = nameLocal;
        }

        public string NameLocal { get; }
    }

    /// <summary>
    /// A built-in style's name is its id's words ("wdStyleHeading1" is "Heading 1").
    /// </summary>
    public class Styles
    {
        public Style this[object Index]
        {
            get
            {
                // Any name gives a new style here, while Word throws for a style that does not
                // exist; built-in names come out in English, not localized.
                if (Index is WdBuiltinStyle builtin)
                    return new Style(Regex.Replace(builtin.ToString().Substring("wdStyle".Length), "(?<=.)([A-Z]|(?<![0-9])[0-9])", " $1"));
                return new Style((string)Index);
            }
        }
    }

    public class Table
    {
        readonly string _what;
        string _styleName = "Table Grid";

        internal Table(Document document, string what)
        {
            _what = what;
            Range = new Range(document, what, "");
            Document = document;
        }

        internal Document Document { get; }
        public Range Range { get; }

        public object Style
        {
            get => new Style(_styleName);
            set { _styleName = value as string ?? ((Style)value).NameLocal; StandIn.Record(_what + ".Style", _styleName); }
        }

        public void Select()
        {
            Document.ActiveWindow.Selection.Select(this);
        }
    }

    public class Tables : List<Table>
    {
        public new Table this[int Index] => base[Index - 1];

        public Table Add(Range Range, int NumRows, int NumColumns)
        {
            // NumRows, NumColumns and the range's place are ignored, so the table is appended with
            // no cells, unlike Word, which inserts the grid at Range.
            var table = new Table(Range.Document, $"Table {Count + 1}");
            Add(table);
            return table;
        }
    }

    public class Shape
    {
        readonly Document _document;
        readonly string _what;
        float _rotation;
        float _width = 100;
        float _height = 100;

        internal Shape(Document document, string what)
        {
            _document = document;
            _what = what;
            WrapFormat = new WrapFormat(what);
        }

        public WrapFormat WrapFormat { get; }

        public float Rotation
        {
            get => _rotation;
            set { _rotation = value; StandIn.Record(_what + ".Rotation", value); }
        }

        public float Width
        {
            get => _width;
            set { _width = value; StandIn.Record(_what + ".Width", value); }
        }

        public float Height
        {
            get => _height;
            set { _height = value; StandIn.Record(_what + ".Height", value); }
        }

        public void Select()
        {
            _document.ActiveWindow.Selection.Select(this);
        }
    }

    public class Shapes : List<Shape>
    {
        public Shape AddPicture(string FileName)
        {
            var picture = new Shape(Document, $"Picture {Count + 1} ({Path.GetFileName(FileName)})");
            Add(picture);
            return picture;
        }

        internal Document Document { get; set; }
    }

    public class WrapFormat
    {
        readonly string _what;
        WdWrapType _type = WdWrapType.wdWrapSquare;

        internal WrapFormat(string what)
        {
            _what = what;
        }

        public WdWrapType Type
        {
            get => _type;
            set { _type = value; StandIn.Record(_what + ".WrapFormat.Type", value); }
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
        public WrapFormat WrapFormat => _shapes[0].WrapFormat;

        public float Rotation
        {
            get => _shapes[0].Rotation;
            set => _shapes.ForEach(s => s.Rotation = value);
        }

        public void IncrementRotation(float Increment)
        {
            _shapes.ForEach(s => s.Rotation += Increment);
        }

        public void ScaleWidth(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom fScale)
        {
            _shapes.ForEach(s => s.Width *= Factor);
        }

        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom fScale)
        {
            _shapes.ForEach(s => s.Height *= Factor);
        }
    }

    public class Window
    {
        internal Window(Document document)
        {
            Selection = new Selection(document);
        }

        public Selection Selection { get; }
        public View View { get; } = new View();
    }

    public class View
    {
        public Zoom Zoom { get; } = new Zoom();
    }

    public class Zoom
    {
        int _percentage = 100;

        public int Percentage
        {
            get => _percentage;
            set { _percentage = value; StandIn.Record("Zoom.Percentage", value); }
        }
    }

    /// <summary>
    /// The document window's selection: a paragraph, a table, a picture or the insertion point.
    /// </summary>
    public class Selection
    {
        readonly Document _document;
        object _selected;

        internal Selection(Document document)
        {
            _document = document;
        }

        public WdSelectionType Type => _selected is Shape ? WdSelectionType.wdSelectionShape : _selected == null ? WdSelectionType.wdSelectionIP : WdSelectionType.wdSelectionNormal;
        /// <summary>
        /// With nothing selected this gives the whole-document range, whereas Word gives the empty
        /// range at the insertion point.
        /// </summary>
        public Range Range => _selected as Range ?? (_selected as Table)?.Range ?? _document.Range();
        public Paragraphs Paragraphs { get; } = new Paragraphs();
        public ShapeRange ShapeRange => new ShapeRange(_selected is Shape shape ? new List<Shape> { shape } : new List<Shape>());

        public Tables Tables
        {
            get
            {
                var tables = new Tables();
                if (_selected is Table table)
                    tables.Add(table);
                return tables;
            }
        }

        public void PasteAndFormat(WdRecoveryType Type)
        {
            // Type is ignored, and the text of Application.Clipboard, a member Word does not have,
            // is appended to the range's text, while Word's paste replaces the selection.
            Range.Text += _document.Application.Clipboard;
        }

        /// <summary>
        /// Leaves only the insertion point selected.
        /// </summary>
        public void Collapse()
        {
            // This clears the selection, so Range then reads as the whole document, unlike Word,
            // which leaves an empty range at the selection's start.
            Select(null);
        }

        internal void Select(object selected)
        {
            _selected = selected;
            StandIn.Record("Selection", selected == null ? "insertion point" : selected.GetType().Name);
            _document.Application.SelectionChanged();
        }
    }
}
