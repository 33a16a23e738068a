/*
 * Drives a live PowerPoint with the IxvoLio add-in loaded and checks, through OfficeManager, both
 * the messages the add-in sends back and the changes it makes to the presentation. All tests share
 * one application, one slide and four shapes, built on first use of Manager. Most tests therefore
 * clear the queue and set the state they read before turning the dial, clicking a button or moving
 * the thumbwheel. Changes the add-in reports with a tool_update are read with NextUpdate; those it
 * applies without one are polled with OfficeManager.Eventually. The Office collection keeps these
 * tests from running in parallel over the shared application.
 */
using System;
using System.Collections.Generic;
using GarlanixOffice;
using IxvoLio;
using Microsoft.Office.Core;
using Newtonsoft.Json;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Security.Tests
{
    [Collection("Office")]
    public class PowerPointAddInTests
    {
        const string PowerPointPluginGuid = "abc9594a-1092-4a3a-8a1d-d05e602a10b8";
        static readonly PowerPoint.Application App = new PowerPoint.Application();
        static PowerPoint.Presentation Presentation;
        static PowerPoint.Slide Slide;
        static PowerPoint.Shape TextBox, Table, Picture, Chart;
        static OfficeManager _manager;

        /// <summary>
        /// PowerPoint with a slide holding a text box, a table, a picture and a chart, and the
        /// add-in loaded into it as the host loads it.
        /// </summary>
        static OfficeManager Manager
        {
            get
            {
                // Built once, on first access. The server starts before the add-in loads so its
                // register can connect. The themes are provided and the shapes added before
                // Program.Load, and For then waits for the add-in's register.
                if (_manager == null)
                {
                    OfficeManager.Start();
                    Program.ProvideThemes(App.Version);
                    Presentation = App.Open("Presentation1");
                    Slide = Presentation.Slides.AddSlide(1, new PowerPoint.CustomLayout());
                    TextBox = Slide.Shapes.AddTextbox("Text");
                    Table = Slide.Shapes.AddTable(2, 2, 0, 0, 100, 100);
                    Picture = Slide.Shapes.AddPicture("picture.png");
                    Chart = Slide.Shapes.AddChart();
                    Program.Load("IxvoLio.dll", App);
                    _manager = OfficeManager.For(PowerPointPluginGuid);
                }
                return _manager;
            }
        }

        [Fact]
        public void RegistersThenTellsTheToolOfEachSelection()
        {
            Assert.Equal(PowerPointPluginGuid, (string)Manager.Register["plugin_guid"]);
            // The result is not checked; this call only puts the selection on the chart before the
            // checked sequence starts.
            Manager.ToolAfter(Chart.Select);
            Assert.Equal("text", Manager.ToolAfter(TextBox.SelectText));
            Assert.Equal("table", Manager.ToolAfter(Table.Select));
            Assert.Equal("image", Manager.ToolAfter(Picture.Select));
            Assert.Equal("chart", Manager.ToolAfter(Chart.Select));
            // With nothing selected, the add-in is expected to announce the tool nothing.
            Assert.Equal("nothing", Manager.ToolAfter(App.ActiveWindow.Selection.Unselect));
        }

        [Fact]
        public void TextDialSetsSizeAlignmentAndWeight()
        {
            Manager.Clear();
            TextBox.SelectText();
            PowerPoint.TextRange text = TextBox.TextFrame.TextRange;
            text.Font.Size = 18;
            // A size of 18 plus a delta of 4 gives the reported size 22.
            Manager.Turn("text", "textSize", 4, 1);
            Assert.Equal("text/textSize=22", Manager.NextUpdate());

            text.ParagraphFormat.Alignment = PowerPoint.PpParagraphAlignment.ppAlignJustify;
            // One ratchet step from justified lands on left. The test expects two tool_updates for
            // this turn, both with value 0.
            Manager.Turn("text", "alignment", 0, 1);
            Assert.Equal("text/alignment=0", Manager.NextUpdate());
            Assert.Equal("text/alignment=0", Manager.NextUpdate());
            Assert.Equal(PowerPoint.PpParagraphAlignment.ppAlignLeft, text.ParagraphFormat.Alignment);

            text.Font.Bold = MsoTriState.msoFalse;
            // Ratchet +1 turns bold on and -1 turns it off, each reported with value 0.
            Manager.Turn("text", "fontWeight", 0, 1);
            Assert.Equal("text/fontWeight=0", Manager.NextUpdate());
            Assert.Equal(MsoTriState.msoTrue, text.Font.Bold);
            Manager.Turn("text", "fontWeight", 0, -1);
            Assert.Equal("text/fontWeight=0", Manager.NextUpdate());
            Assert.Equal(MsoTriState.msoFalse, text.Font.Bold);
        }

        [Fact]
        public void PictureAndChartDialRotateAndSize()
        {
            Manager.Clear();
            Picture.Select();
            Picture.Rotation = 0;
            // Two steps back from 0 report -10, which is 5 degrees per step.
            Manager.Turn("image", "rotate", 0, -2);
            Assert.Equal("image/rotate=-10", Manager.NextUpdate());
            Picture.Width = 100;
            // Five steps up take the width from 100 to 110; below, five steps down take the chart
            // height from 100 to 90. The chart's size update is reported under tool_id image.
            Manager.Turn("image", "size", 0, 5);
            Assert.Equal("image/size=0", Manager.NextUpdate());
            Assert.Equal(110, Picture.Width, 3);

            Chart.Select();
            Chart.Height = 100;
            Manager.Turn("chart", "size", 0, -5);
            Assert.Equal("image/size=0", Manager.NextUpdate());
            Assert.Equal(90, Chart.Height, 3);
        }

        [Fact]
        public void TableDialStepsFamilyAndColourVariant()
        {
            Manager.Clear();
            // The first index of colorList picks the style family and the second picks its colour
            // variant.
            string[,] styles = PowerPointFeatures.colorList;
            Table.Select();
            Table.Table.ApplyStyle(styles[1, 2], true);
            // tableStyle moves the family from 1 to 2 and keeps variant 2.
            Manager.Turn("table", "tableStyle", 0, 1);
            Assert.Equal("table/tableStyle=0", Manager.NextUpdate());
            Assert.Equal(styles[2, 2], Table.Table.Style.Id);

            Table.Table.ApplyStyle(styles[10, 3], true);
            // tableColor keeps family 10 and wraps the variant from 3 back to 0.
            Manager.Turn("table", "tableColor", 0, 1);
            Assert.Equal("table/tableColor=0", Manager.NextUpdate());
            Assert.Equal(styles[10, 0], Table.Table.Style.Id);

            Picture.Select();
            Manager.Turn("table", "tableColor", 0, 1);
            // With the picture selected instead of the table, the tableColor turn is still
            // answered, with the value null.
            Assert.Equal("table/tableColor=null", Manager.NextUpdate());
        }

        [Fact]
        public void NothingDialStepsThemeColourLayoutAndFont()
        {
            Manager.Clear();
            App.ActiveWindow.Selection.Unselect();
            // Theme, colour scheme and custom font each step back from their list's first entry to
            // its last.
            StepsBack(ThisAddIn.ixtarelThemeList, "theme", () => Presentation.Theme);
            StepsBack(ThisAddIn.ixtarelThemeColorList, "colour", () => Slide.ColorScheme);
            StepsBack(ThisAddIn.ixtarelCustomThemeFontList, "font", () => ThisAddIn.lastCustomThemeFont);
            Assert.Equal(ThisAddIn.lastCustomThemeFont, TextBox.TextFrame.TextRange.Font.Name);

            Slide.Layout = PowerPoint.PpSlideLayout.ppLayoutTitle;
            // One step back from the title layout gives the media clip and text layout.
            Manager.Turn("nothing", "layout", 0, -1);
            Assert.Equal("nothing/layout=0", Manager.NextUpdate());
            Assert.Equal(PowerPoint.PpSlideLayout.ppLayoutMediaClipAndText, Slide.Layout);
            // No step keeps the layout, and the list gains no repeat of it.
            int layouts = ThisAddIn.ixtarelLayoutList.Count;
            ThisAddIn.UpdateLayout(0);
            Assert.Equal("nothing/layout=0", Manager.NextUpdate());
            Assert.Equal(PowerPoint.PpSlideLayout.ppLayoutMediaClipAndText, Slide.Layout);
            Assert.Equal(layouts, ThisAddIn.ixtarelLayoutList.Count);
        }

        static void StepsBack(List<string> list, string option, Func<string> current)
        {
            // With at least three entries, the last entry differs from the second, which a forward
            // step would give. A turn applied in the wrong direction then fails the check.
            Assert.True(list.Count >= 3);
            // The first turn takes the list's first entry.
            Manager.Turn("nothing", option, 0, 1);
            // The first turn's result is polled rather than read from an update. Clear then drops
            // whatever that turn queued, so NextUpdate sees only the reply to the backward turn.
            OfficeManager.Eventually(() => current() == list[0]);
            Manager.Clear();
            Manager.Turn("nothing", option, 0, -1);
            Assert.Equal("nothing/" + option + "=0", Manager.NextUpdate());
            // Stepping back from index 0 wraps to the last index.
            Assert.Equal(list[list.Count - 1], current());
        }

        [Fact]
        public void ButtonsAndThumbwheelZoomMoveAndSave()
        {
            Manager.Clear();
            Picture.Select();
            Manager.Click("bringToFront");
            // With four shapes on the slide, positions run from 1 at the back to 4 at the front.
            // The four clicks move the picture to 4, 3, 1 and then 2.
            OfficeManager.Eventually(() => Picture.ZOrderPosition == 4);
            Manager.Click("sendBackward");
            OfficeManager.Eventually(() => Picture.ZOrderPosition == 3);
            Manager.Click("sendToBack");
            OfficeManager.Eventually(() => Picture.ZOrderPosition == 1);
            Manager.Click("bringForward");
            OfficeManager.Eventually(() => Picture.ZOrderPosition == 2);

            PowerPoint.View view = App.ActiveWindow.View;
            view.Zoom = 100;
            // A wheel delta of 45 from zoom 100 ends at 102 and is answered with test05; the
            // z-order is left alone.
            Manager.Wheel("zoom", 45);
            Assert.Equal("nothing/test05=0", Manager.NextUpdate());
            Assert.Equal(102, view.Zoom);
            Assert.Equal(2, Picture.ZOrderPosition);
            view.Zoom = 400;
            Manager.Click("zoomIn");
            Manager.Click("zoomOut");
            // Starting from 400, a zoom in followed by a zoom out ends one below the start.
            OfficeManager.Eventually(() => view.Zoom == 399);
            view.Zoom = 10;
            Manager.Click("zoomOut");
            // Zooming out from 10 changes nothing, so there is nothing to poll for. The test waits
            // a fixed 300 ms and checks the zoom is still 10.
            System.Threading.Thread.Sleep(300);
            Assert.Equal(10, view.Zoom);

            Manager.Click("save");
            // Saved turns true once the add-in has saved the presentation.
            OfficeManager.Eventually(() => Presentation.Saved);
        }

        [Fact]
        public void QueuedTurnsOfOneOptionAreMergedUpToAnotherEvent()
        {
            Manager.Clear();
            TextBox.SelectText();
            TextBox.TextFrame.TextRange.Font.Size = 20;
            // Binds the generic deserializer as a function so each queued event can be parsed from
            // its JSON text.
            Func<string, IxtarelCrownRootObject> parse = JsonConvert.DeserializeObject<IxtarelCrownRootObject>;
            var turn = "{\"message_type\":\"crown_turn_event\",\"delta\":1,\"ratchet_delta\":0,\"task_options\":{\"current_tool\":\"text\",\"current_tool_option\":\"textSize\"}}";
            // Writes straight into the add-in's event list, bypassing the socket, so all four
            // events are queued together: two textSize turns, a zoomIn click and a third turn.
            MyWebSocket.crownObjectList.AddRange(new[] { parse(turn), parse(turn), parse("{\"message_type\":\"controlid_click_event\",\"task_id\":\"zoomIn\"}"), parse(turn) });
            // The two adjacent turns of delta 1 merge into one update that takes 20 to 22. The
            // click ends the merge and is answered with test05, and the last turn, coming after
            // it, gives 23 on its own.
            Assert.Equal("text/textSize=22", Manager.NextUpdate());
            Assert.Equal("nothing/test05=0", Manager.NextUpdate());
            Assert.Equal("text/textSize=23", Manager.NextUpdate());
        }
    }
}
