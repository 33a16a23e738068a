/*
 * Drives a live Word instance with the add-in loaded and checks how it answers dial messages. It
 * checks which tool is reported for each selection, how turns of each option change text, table,
 * picture, theme and view, how buttons and the wheel stay within bounds, and how queued turns
 * merge. Every test reads Manager first, which builds the shared document once and fills Text,
 * Table and Picture; those fields are null until then. Tests act through Turn, Click and Wheel,
 * then read the reported update with NextUpdate or poll Word with Eventually.
 */
using System;
using System.Collections.Generic;
using GarlanixOffice;
using Newtonsoft.Json;
using TalviNix;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace Security.Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, which matters here because they all
    /// share one Word instance and its selection.
    /// </summary>
    [Collection("Office")]
    public class WordAddInTests
    {
        const string WordPluginGuid = "ca7c0911-fbf7-4e87-9c23-25987358303b";
        static readonly Word.Application App = new Word.Application();
        static Word.Range Text;
        static Word.Table Table;
        static Word.Shape Picture;
        static OfficeManager _manager;

        /// <summary>
        /// Word with a document of text, a table and a picture, and the add-in loaded into it as
        /// the host loads it.
        /// </summary>
        static OfficeManager Manager
        {
            get
            {
                // Built once and kept for every later test, so each test sets the state it checks
                // before acting on it.
                if (_manager == null)
                {
                    OfficeManager.Start();
                    Program.ProvideThemes(App.Version);
                    Word.Document document = App.Open("Document1");
                    Text = document.AddParagraph("Text");
                    Table = document.Tables.Add(document.AddParagraph(""), 2, 2);
                    Picture = document.Shapes.AddPicture("picture.png");
                    Program.Load("TalviNix.dll", App);
                    _manager = OfficeManager.For(WordPluginGuid);
                }
                return _manager;
            }
        }

        [Fact]
        public void RegistersThenTellsTheToolOfEachSelection()
        {
            Assert.Equal(WordPluginGuid, (string)Manager.Register["plugin_guid"]);
            // Moves the selection onto the picture first so that the next selection is a change of
            // tool; this result is not checked.
            Manager.ToolAfter(Picture.Select);
            Assert.Equal("table", Manager.ToolAfter(Table.Select));
            Assert.Equal("image", Manager.ToolAfter(Picture.Select));
            Assert.Equal("text", Manager.ToolAfter(Text.Select));
            Assert.Equal("nothing", Manager.ToolAfter(App.Selection.Collapse));
            // A second collapse leaves the selection as it was, and no tool is expected to be
            // reported.
            Assert.Null(Manager.ToolAfter(App.Selection.Collapse));
        }

        [Fact]
        public void TextDialSetsSizeStyleAndAlignment()
        {
            Manager.Clear();
            Text.Select();
            Text.Font.Size = 12;
            // Three units on size 12 give 15, and the update carries the new size, unlike the
            // style and alignment updates below, which carry 0.
            Manager.Turn("text", "fontSize", 3, 1);
            Assert.Equal("text/fontSize=15", Manager.NextUpdate());
            Assert.Equal(15, Text.Font.Size);

            Text.Style = Word.WdBuiltinStyle.wdStyleNormal;
            Manager.Turn("text", "paragraphStyle", 0, 1);
            Assert.Equal("text/paragraphStyle=0", Manager.NextUpdate());
            Assert.Equal("Heading 1", ((Word.Style)Text.Style).NameLocal);
            // Two steps back from Heading 1 pass Normal and are expected to land on List
            // Paragraph.
            Manager.Turn("text", "paragraphStyle", 0, -1);
            Manager.NextUpdate();
            Manager.Turn("text", "paragraphStyle", 0, -1);
            Manager.NextUpdate();
            Assert.Equal("List Paragraph", ((Word.Style)Text.Style).NameLocal);

            Text.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphJustify;
            // One step forward from justified wraps round to left alignment.
            Manager.Turn("text", "alignment", 0, 1);
            Assert.Equal("text/alignment=0", Manager.NextUpdate());
            Assert.Equal(Word.WdParagraphAlignment.wdAlignParagraphLeft, Text.ParagraphFormat.Alignment);

            Text.Font.Size = 1700;
            Manager.Turn("text", "fontSize", 1, 0);
            OfficeManager.Eventually(() => Text.Font.Size == 15);
        }

        [Fact]
        public void NothingDialStepsThemeColourAndFontWithWrap()
        {
            Manager.Clear();
            App.Selection.Collapse();
            Word.Document document = App.ActiveDocument;
            StepsThrough(ThisAddIn.ixtarelThemeList, "theme", () => document.Theme);
            StepsThrough(ThisAddIn.ixtarelThemeColorList, "colour", () => document.DocumentTheme.ThemeColorScheme.FileName);
            StepsThrough(ThisAddIn.ixtarelFontList, "font", () => Text.Font.Name);
        }

        static void StepsThrough(List<string> list, string option, Func<string> current)
        {
            // With at least three entries, a step back from the first entry differs from a step
            // forward, so the direction of the wrap is tested.
            Assert.True(list.Count >= 3);
            // The first turn applies the list's first entry.
            Manager.Turn("nothing", option, 0, 1);
            OfficeManager.Eventually(() => current() == list[0]);
            // Drops the first turn's update so that the NextUpdate below reads the backward turn's
            // update.
            Manager.Clear();
            string before = current();
            Manager.Turn("nothing", option, 0, -1);
            Assert.Equal("nothing/" + option + "=0", Manager.NextUpdate());
            // Expects the previous entry with wrap-round: before is list[0], so with five entries
            // (0 + 5 - 1) % 5 = 4 picks the last one.
            Assert.Equal(list[(list.IndexOf(before) + list.Count - 1) % list.Count], current());
        }

        [Fact]
        public void TableDialStepsFamilyAndColourVariant()
        {
            Manager.Clear();
            Table.Select();
            Table.Style = "Grid Table 4 - Accent 2";
            // A family step keeps the colour variant, so Grid Table 4 becomes Grid Table 5 Dark,
            // still Accent 2.
            Manager.Turn("table", "tableStyle", 0, 1);
            Assert.Equal("table/tableStyle=0", Manager.NextUpdate());
            Assert.Equal("Grid Table 5 Dark - Accent 2", ((Word.Style)Table.Style).NameLocal);
            Manager.Turn("table", "tableColor", 0, -3);
            Assert.Equal("table/tableColor=0", Manager.NextUpdate());
            Assert.Equal("Grid Table 5 Dark - Accent 1", ((Word.Style)Table.Style).NameLocal);

            Table.Style = "List Table 7 Colorful";
            // Stepping on from List Table 7 Colorful is expected to wrap to Table Grid.
            Manager.Turn("table", "tableStyle", 0, 1);
            Manager.NextUpdate();
            Assert.Equal("Table Grid", ((Word.Style)Table.Style).NameLocal);

            Text.Select();
            // With the selection outside the table, the tableColor update carries null.
            Manager.Turn("table", "tableColor", 0, 1);
            Assert.Equal("table/tableColor=null", Manager.NextUpdate());
        }

        [Fact]
        public void PictureDialRotatesSizesAndWraps()
        {
            Manager.Clear();
            Picture.Select();
            Picture.Rotation = 0;
            Manager.Turn("image", "rotate", 0, 2);
            Assert.Equal("image/rotate=10", Manager.NextUpdate());

            Picture.Width = 100;
            // Five steps on a width of 100 are expected to give 110, compared to three decimal
            // places.
            Manager.Turn("image", "size", 0, 5);
            Assert.Equal("image/size=0", Manager.NextUpdate());
            Assert.Equal(110, Picture.Width, 3);

            Picture.WrapFormat.Type = Word.WdWrapType.wdWrapSquare;
            Manager.Turn("image", "wrapText", 0, -1);
            Assert.Equal("image/wrapText=0", Manager.NextUpdate());
            Assert.Equal(Word.WdWrapType.wdWrapNone, Picture.WrapFormat.Type);
        }

        [Fact]
        public void ButtonsAndThumbwheelRunTheirTasksWithinBounds()
        {
            Manager.Clear();
            Text.Select();
            Text.Text = "Text";
            App.Clipboard = " pasted";
            Manager.Click("pasteKeepTextOnly");
            OfficeManager.Eventually(() => Text.Text == "Text pasted");

            Text.Font.Size = 1;
            // A down press at size 1, then an up press and its repeat, are expected to settle at
            // 2.
            Manager.Click("textSizeDown");
            Manager.Click("textSizeUp", "up");
            Manager.Click("textSizeUp", "repeat");
            OfficeManager.Eventually(() => Text.Font.Size == 2);
            Text.Font.Size = 1635;
            // Ten wheel units from 1635 are expected to stop at 1638 rather than reach 1645.
            Manager.Wheel("textSize", 10);
            OfficeManager.Eventually(() => Text.Font.Size == 1638);

            Word.Zoom zoom = App.ActiveWindow.View.Zoom;
            zoom.Percentage = 100;
            Manager.Wheel("zoom2", 45);
            // The wheel move and its stop event together are expected to take the zoom from 100 to
            // 102.
            Manager.Wheel("zoom2", 45, "stop");
            OfficeManager.Eventually(() => zoom.Percentage == 102);
            zoom.Percentage = 499;
            Manager.Click("zoomIn");
            Manager.Click("zoomIn");
            OfficeManager.Eventually(() => zoom.Percentage == 500);
            zoom.Percentage = 10;
            Manager.Click("zoomOut");
            // The expected zoom equals the starting one, so polling would pass at once; the fixed
            // wait gives the click time to act before the check.
            System.Threading.Thread.Sleep(300);
            Assert.Equal(10, zoom.Percentage);

            Manager.Click("save");
            OfficeManager.Eventually(() => App.ActiveDocument.Saved);
        }

        [Fact]
        public void QueuedTurnsOfOneOptionAreMergedUpToAnotherEvent()
        {
            Manager.Clear();
            Text.Select();
            Text.Font.Size = 20;
            Func<string, IxtarelCrownRootObject> parse = JsonConvert.DeserializeObject<IxtarelCrownRootObject>;
            var turn = "{\"message_type\":\"crown_turn_event\",\"delta\":1,\"ratchet_delta\":0,\"task_options\":{\"current_tool\":\"text\",\"current_tool_option\":\"fontSize\"}}";
            // Puts the parsed messages straight into the add-in's queue instead of sending them
            // through Turn or Click.
            MyWebSocket.crownObjectList.AddRange(new[] { parse(turn), parse(turn), parse("{\"message_type\":\"controlid_click_event\",\"task_id\":\"textSizeUp\"}"), parse(turn) });
            // The two leading turns are expected to merge into one update, 20 + 1 + 1 = 22; the
            // click ends that merge, so a second update of 24 follows.
            Assert.Equal("text/fontSize=22", Manager.NextUpdate());
            Assert.Equal("text/fontSize=24", Manager.NextUpdate());
        }
    }
}
