using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Word = Microsoft.Office.Interop.Word;
using Office = Microsoft.Office.Core;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using GarlanixOffice;
using STimer = System.Timers.Timer;
using Newtonsoft.Json;
using Microsoft.Win32;

namespace TalviNix
{
    public partial class ThisAddIn
    {

        /// <summary>
        /// Picks the table style families for Word's interface language and copies them row by row
        /// into colorList, one family per row and one variant per column. With the English lists
        /// from BuildTableStyleLists that is 15 rows of 7 names, so colorList[1,3] becomes "Grid
        /// Table 1 Light - Accent 3". It must run after BuildTableStyleLists. Cells are only
        /// overwritten, never cleared: a list with fewer groups leaves the remaining rows as they
        /// were, and an empty list leaves colorList unchanged.
        /// </summary>
        public static void setColor()
        {
            int row = 0;
            int col = 0;
            // Application.Language is the language of Word's interface, not of the document text.
            // The grid must hold names as Word shows them in that language, because the lookup
            // compares them against the style's NameLocal.
            var wordLanguage = Globals.ThisAddIn.Application.Language;
            Debug.Print("wordLanguage = " + wordLanguage);

            switch (wordLanguage)
            {
                case Office.MsoLanguageID.msoLanguageIDEnglishUS:
                   
                    allColorList = allColor;
                    break;
                case Office.MsoLanguageID.msoLanguageIDFrench:

                    allColorList = allColorFr;
                    break;
                case Office.MsoLanguageID.msoLanguageIDGerman:
                    allColorList = allColorGerman;
                    break;
                // Only the modern-sort Spanish ID is matched; other Spanish variants fall through
                // to the English lists in default.
                case Office.MsoLanguageID.msoLanguageIDSpanishModernSort:
                    allColorList = allColorSpanish;
                    break;
                case Office.MsoLanguageID.msoLanguageIDItalian:
                    allColorList = allColorItalian;
                    break;
                // Both Norwegian written forms share one list.
                case Office.MsoLanguageID.msoLanguageIDNorwegianNynorsk:
                case Office.MsoLanguageID.msoLanguageIDNorwegianBokmol:
                    allColorList = allColorNorwegian;
                    break;
                case Office.MsoLanguageID.msoLanguageIDSwedish:
                    allColorList = allColorSwedish;
                    break;
                case Office.MsoLanguageID.msoLanguageIDBrazilianPortuguese:
                    allColorList = allColorPortugesebrazil;
                    break;
                case Office.MsoLanguageID.msoLanguageIDKorean:
                    allColorList = allColorKorean;
                    break;
                case Office.MsoLanguageID.msoLanguageIDPolish:
                    allColorList = allColorPolish;
                    break;
                case Office.MsoLanguageID.msoLanguageIDRussian:
                    allColorList = allColorRussian;
                    break;
                case Office.MsoLanguageID.msoLanguageIDGreek:
                    allColorList = allColorGreek;
                    break;
                case Office.MsoLanguageID.msoLanguageIDFinnish:
                    allColorList = allColorFinnish;
                    break;
                case Office.MsoLanguageID.msoLanguageIDPortuguese:
                    allColorList = allColorPortuguese;
                    break;
                case Office.MsoLanguageID.msoLanguageIDDanish:
                    allColorList = allColorDanish;
                    break;
                case Office.MsoLanguageID.msoLanguageIDDutch:
                    allColorList = allColorDutch;
                    break;
                case Office.MsoLanguageID.msoLanguageIDJapanese:
                    allColorList = allColorJapanese;
                    break;
                case Office.MsoLanguageID.msoLanguageIDSimplifiedChinese:
                    allColorList = allColorSimplifiedChinese;
                    break;
                case Office.MsoLanguageID.msoLanguageIDTraditionalChinese:
                    allColorList = allColorTraditionalChinese;
                    break;
                // Any language without its own case uses the English names.
                default:
                    allColorList = allColor;
                    break;
            }

            // row and col are the write position, and col restarts for each family. A family with
            // more entries than the grid has columns, or more families than it has rows, throws
            // IndexOutOfRangeException here, and nothing in this method catches it.
            foreach (var colgroup in allColorList)
            {
                col = 0;
                foreach (var thisCol in colgroup)
                {
                    colorList[row, col] = thisCol;
                    col++;
                }
                row++;
            }
        }

        /// <summary>
        /// Makes the same choice and copy as setColor, but for the older table style names, and
        /// fills colorList2010. Unlike setColor, a failure is caught and discarded, so
        /// colorList2010 may be left partly filled; cells not reached keep their previous values.
        /// </summary>
        public static void setColor2010()
        {
            try
            {  // just in case something not right or old version of Word
                int row = 0;
                int col = 0;
                var wordLanguage = Globals.ThisAddIn.Application.Language;
                Debug.Print("wordLanguage = " + wordLanguage);

                switch (wordLanguage)
                {
                    case Office.MsoLanguageID.msoLanguageIDEnglishUS:

                        allColorList = allColor2010;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDFrench:

                        allColorList = allColor2010French;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDGerman:
                        allColorList = allColor2010German;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDSpanishModernSort:
                        allColorList = allColor2010Spanish;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDItalian:
                        allColorList = allColor2010Italian;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDNorwegianNynorsk:
                    case Office.MsoLanguageID.msoLanguageIDNorwegianBokmol:
                        allColorList = allColor2010Norwegian;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDSwedish:
                        allColorList = allColor2010Swedish;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDBrazilianPortuguese:
                        allColorList = allColor2010PortugeseBrazil;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDKorean:
                        allColorList = allColor2010Korean;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDPolish:
                        allColorList = allColor2010Polish;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDRussian:
                        allColorList = allColor2010Russian;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDGreek:
                        allColorList = allColor2010Greek;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDFinnish:
                        allColorList = allColor2010Finnish;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDPortuguese:
                        allColorList = allColor2010Portugese;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDDanish:
                        allColorList = allColor2010Danish;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDDutch:
                        allColorList = allColor2010Dutch;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDJapanese:
                        allColorList = allColor2010Japanese;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDSimplifiedChinese:
                        allColorList = allColor2010SimplifiedChinese;
                        break;
                    case Office.MsoLanguageID.msoLanguageIDTraditionalChinese:
                        allColorList = allColor2010TraditionalChinese;
                        break;
                    default:
                        allColorList = allColor2010;
                        break;
                }

                // Copies into colorList2010, which getCurrent2010 scans as 15 rows by 7 columns.
                foreach (var colgroup in allColorList)
                {
                    col = 0;
                    foreach (var thisCol in colgroup)
                    {
                        colorList2010[row, col] = thisCol;
                        col++;
                    }
                    row++;
                }
            }
            catch (Exception ex)
            {
                string excep = ex.Message;
            }
        }


        #region Utilities

        /// <summary>
        /// Finds where a style name sits in colorList by a row-major scan with a case-insensitive
        /// comparison; the first match wins. The inner break ends the column loop and the !found
        /// test ends the row loop. An unknown name yields (14, 0), the base style of the last
        /// family, so a following step still lands on a grid cell: from (14, 0) a row step of +1
        /// gives row 0, and a column step of +1 gives column 1.
        /// </summary>
        public static Tuple<int, int> getCurrent(string col)
        {
            int row = 0;
            int column = 0;
            bool found = false;
            // The bounds 15 and 7 are fixed here rather than read from the array. They match the
            // 15 families of 7 names built by BuildTableStyleLists.
            for (int iRow = 0; ((iRow < 15) && !found); iRow++)
            {
                for (int iCol = 0; iCol < 7; iCol++)
                {
                    if (String.Equals(col, colorList[iRow, iCol], StringComparison.OrdinalIgnoreCase))
                    {
                        row = iRow;
                        column = iCol;
                        found = true;
                        break;
                    }
                }
            }
            if (!found)
            {
                row = 14; column = 0;
            }

            Tuple<int, int> rowcol = Tuple.Create(row, column);
            return rowcol;
        }

        /// <summary>
        /// Runs the same search over colorList2010. Each cell is tested for null before the
        /// comparison, so a null name cannot match an unfilled cell and falls back to (14, 0)
        /// instead.
        /// </summary>
        public static Tuple<int, int> getCurrent2010(string col)
        {
            int row = 0;
            int column = 0;
            bool found = false;
            for (int iRow = 0; ((iRow < 15) && !found); iRow++)
            {
                for (int iCol = 0; iCol < 7; iCol++)
                {
                    if ((colorList2010[iRow, iCol] != null) && String.Equals(col, colorList2010[iRow, iCol], StringComparison.OrdinalIgnoreCase))
                    {
                        row = iRow;
                        column = iCol;
                        found = true;
                        break;
                    }
                }
            }
            if (!found)
            {
                row = 14; column = 0;
            }

            Tuple<int, int> rowcol = Tuple.Create(row, column);
            return rowcol;
        }

        /// <summary>
        /// Maps lastParentTableLayout to its family list and steps the selected table through that
        /// list with UpdateChildTable. A name not in the switch, including null, resets
        /// lastParentTableLayout to "Grid Table 1 Light" and uses that family. If
        /// lastChildTableLayout is not in the chosen list, UpdateChildTable applies its first-use
        /// rule instead of stepping.
        /// </summary>
        public static void UpdateChildTableLayoutCommented(String currentToolOption, int ratchetDelta)
        {
            var ixtarelChildTableLayoutList = new List<String>();
            switch (lastParentTableLayout)
            {
                case "Grid Table 1 Light":
                    ixtarelChildTableLayoutList = ixtarelTableGridTable1LightList;
                    break;
                case "Grid Table 2":
                    ixtarelChildTableLayoutList = ixtarelTableGridTable2List;
                    break;
                case "Grid Table 3":
                    ixtarelChildTableLayoutList = ixtarelTableGridTable3List;
                    break;
                case "Grid Table 4":
                    ixtarelChildTableLayoutList = ixtarelTableGridTable4List;
                    break;
                case "Grid Table 5 Dark":
                    ixtarelChildTableLayoutList = ixtarelTableGridTable5DarkList;
                    break;
                case "Grid Table 6 Colorful":
                    ixtarelChildTableLayoutList = ixtarelTableGridTable6ColorfulList;
                    break;
                case "Grid Table 7 Colorful":
                    ixtarelChildTableLayoutList = ixtarelTableGridTable7ColorfulList;
                    break;
                case "List Table 1 Light":
                    ixtarelChildTableLayoutList = ixtarelTableListTable1LightList;
                    break;
                case "List Table 2":
                    ixtarelChildTableLayoutList = ixtarelTableListTable2List;
                    break;
                case "List Table 3":
                    ixtarelChildTableLayoutList = ixtarelTableListTable3List;
                    break;
                case "List Table 4":
                    ixtarelChildTableLayoutList = ixtarelTableListTable4List;
                    break;
                case "List Table 5 Dark":
                    ixtarelChildTableLayoutList = ixtarelTableListTable5DarkList;
                    break;
                case "List Table 6 Colorful":
                    ixtarelChildTableLayoutList = ixtarelTableListTable6ColorfulList;
                    break;
                case "List Table 7 Colorful":
                    ixtarelChildTableLayoutList = ixtarelTableListTable7ColorfulList;
                    break;
                default:
                    lastParentTableLayout = "Grid Table 1 Light";
                    ixtarelChildTableLayoutList = ixtarelTableGridTable1LightList;
                    break;
            }
            UpdateChildTable(ixtarelChildTableLayoutList, currentToolOption, ratchetDelta);
        }

        /// <summary>
        /// Steps the selected table's style to the next family (row of colorList), keeping its
        /// colour variant, wrapping over the 15 families.
        /// </summary>
        public static void UpdateGroupedTableLayout(String currentToolOption, int ratchetDelta)
        {
            // Math.Sign reduces the delta to one step, so a delta of 5 moves one family, not five.
            StepTableStyle(colorList, getCurrent, Math.Sign(ratchetDelta), 0, currentToolOption);
        }

        /// <summary>
        /// Steps the selected table's style to the next colour variant (column of colorList) of
        /// its family, wrapping over the 7 variants.
        /// </summary>
        public static void UpdateChildTableLayout(String currentToolOption, int ratchetDelta)
        {
            StepTableStyle(colorList, getCurrent, 0, Math.Sign(ratchetDelta), currentToolOption);
        }

        public static void UpdateGroupedTableLayout2010(String currentToolOption, int ratchetDelta)
        {
            // Makes the same family step on the 2010 grid and finds the current style with
            // getCurrent2010.
            StepTableStyle(colorList2010, getCurrent2010, Math.Sign(ratchetDelta), 0, currentToolOption);
        }

        public static void UpdateChildTableLayout2010(String currentToolOption, int ratchetDelta)
        {
            // Makes the same variant step on the 2010 grid.
            StepTableStyle(colorList2010, getCurrent2010, 0, Math.Sign(ratchetDelta), currentToolOption);
        }

        /// <summary>
        /// Finds the selected table's style in the grid, moves by the given rows and columns with
        /// wrap-around and applies the style there. The manager is told "0", or "null" when the
        /// selection holds no table.
        /// </summary>
        private static void StepTableStyle(string[,] grid, Func<string, Tuple<int, int>> findStyle, int rowStep, int columnStep, String currentToolOption)
        {
            try
            {
                // Word collections are 1-based. With no table in the selection this index throws,
                // and the catch reports "null".
                Word.Table table = Globals.ThisAddIn.Application.Selection.Tables[1];
                // NameLocal is the style name in Word's interface language, which is why the grids
                // are filled per language.
                Tuple<int, int> current = findStyle(((Word.Style)table.Style).NameLocal);
                // Reading the bounds from the array lets the same code serve both grids.
                int rows = grid.GetLength(0);
                int columns = grid.GetLength(1);
                // Adding the bound before the modulo keeps the index non-negative on a backward
                // step: row 0 with rowStep -1 gives (0 - 1 + 15) % 15 = 14.
                table.Style = grid[(current.Item1 + rowStep + rows) % rows, (current.Item2 + columnStep + columns) % columns];
                MyWebSocket.ReportToolOptionDataValueChange("table", currentToolOption, "0");
            }
            catch (Exception ex)
            {
                Trace.TraceError("ThisAddIn.StepTableStyle - Exception {0}", ex);
                MyWebSocket.ReportToolOptionDataValueChange("table", currentToolOption, "null");
            }
        }

        /// <summary>
        /// Steps the selected table through the given style list, wrapping at both ends, and keeps
        /// the applied name in lastChildTableLayout.
        /// </summary>
        public static void UpdateChildTable(List<string> currentChildTableLayoutList, string currentToolOption, int ratchetDelta)
        {
            try
            {
                // This throws when the selection has no table, because Tables is 1-based. The
                // catch then reports "null" and lastChildTableLayout is left unchanged.
                Word.Table table = Globals.ThisAddIn.Application.Selection.Tables[1];
                // For an empty list last is -1. The first-use index then fails at the list lookup
                // below, and the call ends in the catch.
                int last = currentChildTableLayoutList.Count - 1;
                int index = currentChildTableLayoutList.IndexOf(lastChildTableLayout);
                if (index < 0)
                {
                    // Nothing remembered: the first use applies entry 0, later ones the last entry
                    // when turning back and entry 1 otherwise.
                    index = (start_flag && style_flag) ? 0 : (ratchetDelta < 0 ? last : 1);
                    start_flag = false;
                }
                else
                {
                    // Math.Sign means any delta moves one entry, and a delta of 0 applies the
                    // current style again. With 7 entries, index 6 plus 1 wraps to 0, and index 0
                    // minus 1 wraps to 6.
                    index += Math.Sign(ratchetDelta);
                    index = index < 0 ? last : (index > last ? 0 : index);
                }
                table.Style = currentChildTableLayoutList[index];
                // The name is stored only after Style was assigned, so a failed assignment leaves
                // the remembered position where it was.
                lastChildTableLayout = currentChildTableLayoutList[index];
                MyWebSocket.ReportToolOptionDataValueChange("table", currentToolOption, "0");
            }
            catch (Exception ex)
            {
                Trace.TraceError("ThisAddIn.UpdateChildTable - Exception {0}", ex);
                MyWebSocket.ReportToolOptionDataValueChange("table", currentToolOption, "null");
            }
        }

        #endregion

        #region Websocket

        /// <summary>
        /// Startup calls this last, after every list has been built.
        /// </summary>
        public void startWebSocketClient()
        {
            MyWebSocket.init();
        }
        #endregion Websocket

        #region Event build lists       
        /// <summary>
        /// Appends the six wrap types in this order. There is no Clear, so a second call adds them
        /// again.
        /// </summary>
        public void BuildWrapImageTextList()
        {
            //https://msdn.microsoft.com/en-us/library/microsoft.office.interop.word.wdwraptype.aspx
            wrapImageTextList.Add(Microsoft.Office.Interop.Word.WdWrapType.wdWrapSquare);
            wrapImageTextList.Add(Microsoft.Office.Interop.Word.WdWrapType.wdWrapTight);
            wrapImageTextList.Add(Microsoft.Office.Interop.Word.WdWrapType.wdWrapThrough);
            wrapImageTextList.Add(Microsoft.Office.Interop.Word.WdWrapType.wdWrapTopBottom);
            wrapImageTextList.Add(Microsoft.Office.Interop.Word.WdWrapType.wdWrapBehind);
            wrapImageTextList.Add(Microsoft.Office.Interop.Word.WdWrapType.wdWrapNone);

        }

        /// <summary>
        /// Reads ColorPath from the Theme Colors subkey under HKEY_CURRENT_USER, with the Office
        /// version string, as Word reports it, inserted into the key path. Unlike ThemePath this
        /// getter has no catch and no fallback, so any failure to read the key reaches the caller.
        /// </summary>
        private static String ThemeColorPath
        {
            get
            {
                var version = Globals.ThisAddIn.Application.Version;
                String keyName = @"Software\Microsoft\Office\" + version + @"\PowerPoint\Security\Trusted Locations\Location3";
                var key = keyName + @"\Theme Colors";
                using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(key))
                {
                    return (string)registryKey.GetValue("ColorPath");
                }
            }
        }

        /// <summary>
        /// Maps the major version parsed at startup to the theme folder under the Office install.
        /// Versions 14 and 15 have their own folder names, and every other value, including 16,
        /// uses the folder under root. applicationVersion is set in ThisAddIn_Startup, so this
        /// gives the right folder only after that has run.
        /// </summary>
        private static string GetDefaultThemePathLocation()
        {
            switch (applicationVersion)
            {
                case 14:
                    return "Document Themes 14";

                case 15:
                    return "Document Themes 15";

                default:
                    return "root\\Document Themes 16";
            }
        }

        /// <summary>
        ///Note : This method always returns a Default Path
        /// </summary>
        private static string GetDefaultThemePath()
        {
            // For version 16 the result is the expanded Program Files folder followed by
            // \Microsoft Office\root\Document Themes 16\, ending in a separator. %ProgramFiles%
            // expands according to the bitness of the running process, so a 32-bit Office on
            // 64-bit Windows sees the x86 folder.
            String path = Environment.ExpandEnvironmentVariables("%ProgramFiles%");
            path += "\\Microsoft Office\\" + GetDefaultThemePathLocation() + "\\";
            return path;
        }




        /// <summary>
        /// Returns the Path value of the same trusted-location key when it names an existing
        /// folder, and otherwise the default Office theme folder. A missing key, a missing value or
        /// any registry error lands in the catch, is logged, and also falls back to the default, so
        /// registry problems do not make this getter throw. Directory.Exists returns false for
        /// null, which covers a key with no Path value.
        /// </summary>
        private static String ThemePath
        {
            get
            {
                try
                {
                    var version = Globals.ThisAddIn.Application.Version;
                    String keyName = @"Software\Microsoft\Office\" + version + @"\PowerPoint\Security\Trusted Locations\Location3";
                    using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(keyName))
                    {
                        String userPath = (String)registryKey.GetValue("Path");
                        if (Directory.Exists(userPath))
                        {
                            return userPath;
                        }
                        return GetDefaultThemePath();
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceInformation("Error while reading ThemePath" + ex.Message);
                }
                return GetDefaultThemePath();

            }
        }

        /// <summary>
        /// Entry 0, Arial, is what UpdateThemeFont applies on its first call, and the order of the
        /// list is the stepping order.
        /// </summary>
        public void BuildIxtarelFontList()
        {
            ixtarelFontList.Add("Arial");
            ixtarelFontList.Add("Calibri");
            ixtarelFontList.Add("Corbel");
            ixtarelFontList.Add("Cambria");
            ixtarelFontList.Add("Candara");
            ixtarelFontList.Add("Century Gothic");
            ixtarelFontList.Add("Office");
            ixtarelFontList.Add("Franklin Gothic");
            ixtarelFontList.Add("Georgia");
            ixtarelFontList.Add("Garamond");
        }

        /// <summary>
        /// Adds four alignments in stepping order, appended without clearing the list first.
        /// </summary>
        public void BuildParagraphAlignmentList()
        {
            paragraphAlignmentList.Add(Word.WdParagraphAlignment.wdAlignParagraphLeft);
            paragraphAlignmentList.Add(Word.WdParagraphAlignment.wdAlignParagraphCenter);
            paragraphAlignmentList.Add(Word.WdParagraphAlignment.wdAlignParagraphRight);
            paragraphAlignmentList.Add(Word.WdParagraphAlignment.wdAlignParagraphJustify);
        }

        /// <summary>
        /// Adds 22 style identifiers with Normal first; as in the other Build methods, nothing is
        /// cleared beforehand.
        /// </summary>
        public void BuildParagraphStyleList()
        {
            // most if not all of these are built-in styles, which are language independent
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleNormal);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleHeading1);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleHeading2);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleHeading3);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleHeading4);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleHeading5);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleHeading6);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleHeading7);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleHeading8);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleHeading9);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleTitle);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleSubtitle);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleSubtleEmphasis);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleEmphasis);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleIntenseEmphasis);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleStrong);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleQuote);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleIntenseQuote);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleSubtleReference);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleIntenseReference);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleBookTitle);
            paragraphStyleList.Add(Word.WdBuiltinStyle.wdStyleListParagraph);
        }

        /// <summary>
        /// Fills the English table style lists with Word's built-in names, one family per list
        /// (base style, then its six accents), and composes allColor / allColor2010 from them in
        /// declaration order. The other languages' lists stay empty.
        /// </summary>
        public void BuildTableStyleLists()
        {
            // Row 0 of the newer grid is a family without accents, so its seven names are listed
            // in full rather than generated.
            ixtarelTableGridList.AddRange(new[] { "Table Grid", "Table Grid Light", "Plain Table 1", "Plain Table 2", "Plain Table 3", "Plain Table 4", "Plain Table 5" });
            allColor.Add(ixtarelTableGridList);
            // Each family passed here becomes one list of 7 names, and the argument order sets the
            // grid row. Grid Table 1 Light becomes row 1 and List Table 7 Colorful row 14, which
            // is the fallback row of getCurrent.
            AddTableFamilies(allColor, " - Accent ",
                Tuple.Create("Grid Table 1 Light", ixtarelTableGridTable1LightList), Tuple.Create("Grid Table 2", ixtarelTableGridTable2List),
                Tuple.Create("Grid Table 3", ixtarelTableGridTable3List), Tuple.Create("Grid Table 4", ixtarelTableGridTable4List),
                Tuple.Create("Grid Table 5 Dark", ixtarelTableGridTable5DarkList), Tuple.Create("Grid Table 6 Colorful", ixtarelTableGridTable6ColorfulList),
                Tuple.Create("Grid Table 7 Colorful", ixtarelTableGridTable7ColorfulList), Tuple.Create("List Table 1 Light", ixtarelTableListTable1LightList),
                Tuple.Create("List Table 2", ixtarelTableListTable2List), Tuple.Create("List Table 3", ixtarelTableListTable3List),
                Tuple.Create("List Table 4", ixtarelTableListTable4List), Tuple.Create("List Table 5 Dark", ixtarelTableListTable5DarkList),
                Tuple.Create("List Table 6 Colorful", ixtarelTableListTable6ColorfulList), Tuple.Create("List Table 7 Colorful", ixtarelTableListTable7ColorfulList));

            // Row 0 of the 2010 grid is again seven literal names.
            ixtarelTableStyleTableGrid2010.AddRange(new[] { "Table Grid", "Table Grid 1", "Table Grid 2", "Table Grid 3", "Table Grid 4", "Table Grid 5", "Table Grid 6" });
            allColor2010.Add(ixtarelTableStyleTableGrid2010);
            // The 2010 names use " Accent " without the dash, giving for example "Light Shading
            // Accent 1". The 14 families fill rows 1 to 14.
            AddTableFamilies(allColor2010, " Accent ",
                Tuple.Create("Light Shading", ixtarelTableStyleLightShading2010), Tuple.Create("Light List", ixtarelTableStyleLightList2010),
                Tuple.Create("Light Grid", ixtarelTableStyleLightGrid2010), Tuple.Create("Medium Shading 1", ixtarelTableStyleMediumShading12010),
                Tuple.Create("Medium Shading 2", ixtarelTableStyleMediumShading22010), Tuple.Create("Medium List 1", ixtarelTableStyleMediumList12010),
                Tuple.Create("Medium List 2", ixtarelTableStyleMediumList22010), Tuple.Create("Medium Grid 1", ixtarelTableStyleMediumGrid12010),
                Tuple.Create("Medium Grid 2", ixtarelTableStyleMediumGrid22010), Tuple.Create("Medium Grid 3", ixtarelTableStyleMediumGrid32010),
                Tuple.Create("Dark List", ixtarelTableStyleDarkList2010), Tuple.Create("Colorful Shading", ixtarelTableStyleColorfulShading2010),
                Tuple.Create("Colorful List", ixtarelTableStyleColorfulList2010), Tuple.Create("Colorful Grid", ixtarelTableStyleColorfulGrid2010));
        }

        /// <summary>
        /// For every family, appends the base name and then that name with accent suffixes 1 to 6
        /// to the family's own list, then adds that list object to allColorLists. With accent " -
        /// Accent " and "Grid Table 4", the list gets "Grid Table 4", then "Grid Table 4 - Accent
        /// 1" through "Grid Table 4 - Accent 6". The family list is added by reference, so
        /// allColor's row and the named list are the same object. Entries are appended, so a list
        /// that already holds names grows past 7.
        /// </summary>
        private static void AddTableFamilies(List<List<string>> allColorLists, string accent, params Tuple<string, List<string>>[] families)
        {
            foreach (var family in families)
            {
                family.Item2.Add(family.Item1);
                for (int i = 1; i <= 6; i++)
                {
                    family.Item2.Add(family.Item1 + accent + i);
                }
                allColorLists.Add(family.Item2);
            }
        }

        /// <summary>
        /// Replaces ixtarelThemeList with the full paths of the .thmx files directly inside
        /// ThemePath. Directory.GetFiles does not sort its result, so the stepping order of
        /// UpdateTheme is whatever the file system returns. A missing folder throws
        /// DirectoryNotFoundException, which ThisAddIn_Startup catches.
        /// </summary>
        public void BuildThemeList()
        {
            String[] themeFiles = Directory.GetFiles(ThemePath, "*.thmx", SearchOption.TopDirectoryOnly);
            ixtarelThemeList.Clear();
            for (int i = 0; i < themeFiles.Length; i++)
            {
                ixtarelThemeList.Add(themeFiles[i]);
            }
        }
        /// <summary>
        /// Does the same for the .xml colour scheme files in the Theme Colors subfolder of
        /// ThemePath and fills ixtarelThemeColorList for UpdateThemeColor.
        /// </summary>
        public void BuildColorList()
        {

            String[] colorfiles = Directory.GetFiles(ThemePath + "\\Theme Colors", "*.xml", SearchOption.TopDirectoryOnly);
            ixtarelThemeColorList.Clear();
            for (int i = 0; i < colorfiles.Length; i++)
            {
                ixtarelThemeColorList.Add(colorfiles[i]);
            }
        }
        #endregion
        #region command updates from widget

        /// <summary>
        /// Applies the next or previous .thmx theme to the active document. The first call, with
        /// lastTheme empty, applies entry 0 and sends no report. Later calls find lastTheme in the
        /// list and step one entry with wrap-around: with 5 themes and lastTheme at index 4, a
        /// positive delta gives 5, which wraps to 0. Any failure, such as an empty list or no open
        /// document, is caught and discarded.
        /// </summary>
        public static void UpdateTheme(String currentToolOption, int ratchet_delta)
        {
            Word.Application thisApp = Globals.ThisAddIn.Application;

            try
            {
                if (lastTheme == "")
                {
                    thisApp.ActiveDocument.ApplyDocumentTheme(ixtarelThemeList[0]);
                    lastTheme = ixtarelThemeList[0];
                }
                else
                {
                    // Document thmx file names
                    int index = -1;     // starting index
                    int size = ixtarelThemeList.Count;
                    // A delta of 0 leaves index at -1, so nothing is applied. If lastTheme is not
                    // in the list, for example after the list was rebuilt, the loop finds nothing
                    // and the call changes nothing.
                    for (int i = 0; i < ixtarelThemeList.Count; i++)
                    {
                        if (ixtarelThemeList[i] == lastTheme || lastTheme == "")
                        {
                            if (ratchet_delta > 0)
                            {
                                index = i + 1;
                                if (!(index < size)) { index = 0; }
                            }
                            else if (ratchet_delta < 0)
                            {
                                index = i - 1;
                                if (index < 0) { index = size - 1; }
                            }
                            if ((index >= 0) && (index < size))
                            {
                                // lastTheme is updated only after the theme is applied and the
                                // report is sent, so an exception before that keeps the old
                                // position.
                                thisApp.ActiveDocument.ApplyDocumentTheme(ixtarelThemeList[index]);
                                var thisPayload = new List<ToolOption>();
                                var thisOption = new ToolOption() { name = currentToolOption, value = "0" };
                                thisPayload.Add(thisOption);
                                MyWebSocket.toolOptionDataValueChange("nothing", thisPayload);
                                lastTheme = ixtarelThemeList[index];
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string excep = ex.Message;
            }
        }

        /// <summary>
        /// Loads the next or previous colour scheme file into the active document's theme, with the
        /// same lookup and wrap-around as UpdateTheme. The report always uses the option name
        /// "colour", whatever currentToolOption holds, and it is also sent on the first call. There
        /// is no try block here, so an empty list, a missing document or a file that fails to load
        /// throws to the caller.
        /// </summary>
        public static void UpdateThemeColor(String currentToolOption, int ratchet_delta)
        {
            Word.Application thisApp = Globals.ThisAddIn.Application;
            var thisPayload = new List<ToolOption>();
            var thisOption = new ToolOption();
            if (lastThemeColor == "")
            {
                thisApp.ActiveDocument.DocumentTheme.ThemeColorScheme.Load(ixtarelThemeColorList[0]);
                lastThemeColor = ixtarelThemeColorList[0];
                thisPayload = new List<ToolOption>();
                thisOption = new ToolOption() { name = "colour", value = "0" };
                thisPayload.Add(thisOption);
                MyWebSocket.toolOptionDataValueChange("nothing", thisPayload);
            }
            else
            {
                // Document thmx file names
                int index = -1;     // starting index
                int size = ixtarelThemeColorList.Count;
                for (int i = 0; i < ixtarelThemeColorList.Count; i++)
                {
                    if (ixtarelThemeColorList[i] == lastThemeColor)
                    {
                        if (ratchet_delta > 0)
                        {
                            index = i + 1;
                            if (!(index < size)) { index = 0; }
                        }
                        else if (ratchet_delta < 0)
                        {
                            index = i - 1;
                            if (index < 0) { index = size - 1; }
                        }
                        if ((index >= 0) && (index < size))
                        {
                            thisApp.ActiveDocument.DocumentTheme.ThemeColorScheme.Load(ixtarelThemeColorList[index]);
                            lastThemeColor = ixtarelThemeColorList[index];
                            thisPayload = new List<ToolOption>();
                            thisOption = new ToolOption() { name = "colour", value = "0" };
                            thisPayload.Add(thisOption);
                            MyWebSocket.toolOptionDataValueChange("nothing", thisPayload);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Steps the font of the whole document through ixtarelFontList with wrap-around. The first
        /// call applies "Arial", entry 0. The catch swallows any failure.
        /// </summary>
        public static void UpdateThemeFont(String currentToolOption, int ratchet_delta)
        {
            Word.Application thisApp = Globals.ThisAddIn.Application;

            try
            {
                if (lastThemeFont == "")
                {
                    // Range() with no arguments covers the document's main text, so this sets
                    // direct font formatting on all of that text rather than changing the theme
                    // fonts.
                    thisApp.ActiveDocument.Range().Font.Name = ixtarelFontList[0];
                    lastThemeFont = ixtarelFontList[0];
                }
                else
                {
                    // Document thmx file names
                    int index = -1;     // starting index
                    int size = ixtarelFontList.Count;

                    // Uses the same lookup and wrap-around as UpdateTheme: with 10 fonts, stepping
                    // back from Arial at index 0 gives 9, Garamond. A delta of 0 leaves index at
                    // -1 and applies nothing.
                    for (int i = 0; i < ixtarelFontList.Count; i++)
                    {
                        if (ixtarelFontList[i] == lastThemeFont || lastThemeFont == "")
                        {
                            if (ratchet_delta > 0)
                            {
                                index = i + 1;
                                if (!(index < size)) { index = 0; }
                            }
                            else if (ratchet_delta < 0)
                            {
                                index = i - 1;
                                if (index < 0) { index = size - 1; }
                            }
                            if ((index >= 0) && (index <= size))
                            {
                                thisApp.ActiveDocument.Range().Font.Name = ixtarelFontList[index];
                                lastThemeFont = ixtarelFontList[index];
                                var thisPayload = new List<ToolOption>();
                                var thisOption = new ToolOption() { name = currentToolOption, value = "0" };
                                thisPayload.Add(thisOption);
                                MyWebSocket.toolOptionDataValueChange("nothing", thisPayload);
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string excep = ex.Message;
            }

        }

        /// <summary>
        /// Moves through ixtarelFontSizeList from lastThemeFontSizeIndex and applies the size to
        /// the whole main text. Unlike the other lists it clamps instead of wrapping: at index 15
        /// (72pt) a positive delta stays at 15 and applies 72 again, and at index 0 (8pt) a
        /// negative delta stays at 0. A delta of 0 does nothing and sends no report.
        /// </summary>
        public static void UpdateThemeFontSize(String currentToolOption, int ratchet_delta)
        {
            Word.Application thisApp = Globals.ThisAddIn.Application;

            try
            {
                if (ratchet_delta != 0)
                {
                    // starting index
                    int index = lastThemeFontSizeIndex;
                    int size = ixtarelFontSizeList.Count;

                    if (ratchet_delta > 0)
                    {
                        // Only the sign of the delta is used, so from index 3 (11pt) any positive
                        // delta gives index 4, which is 12pt.
                        index++;
                        if (!(index < size))
                            index = (size - 1);
                    }
                    else if (ratchet_delta < 0)
                    {
                        index--;
                        if (index < 0)
                            index = 0;
                    }

                    // This test also covers an empty list: with size 0 the clamp sets index to -1
                    // or leaves it at 0, and neither passes, so nothing is applied.
                    if ((0 <= index) && (index < size))
                    {
                        thisApp.ActiveDocument.Range().Font.Size = ixtarelFontSizeList[index];
                        lastThemeFontSizeIndex = index;
                        var thisPayload = new List<ToolOption>();
                        var thisOption = new ToolOption() { name = currentToolOption, value = "0" };
                        thisPayload.Add(thisOption);
                        MyWebSocket.toolOptionDataValueChange("nothing", thisPayload);
                    }
                }
            }
            catch (Exception ex)
            {
                string excep = ex.Message;
            }
        }

        /// <summary>
        /// Saves the active document. With no document open, or if the save fails, the exception is
        /// caught and discarded.
        /// </summary>
        public static void saveDocument()
        {
            try
            {
                Word.Application thisApp = Globals.ThisAddIn.Application;
                Word.Document thisDoc = thisApp.ActiveDocument;
                thisDoc.Save();
            }
            catch (Exception ex)
            {
                string excep = ex.Message;
            }
        }

        /// <summary>
        /// Pastes the clipboard at the active window's selection as unformatted text, dropping the
        /// source formatting. Failures are caught and discarded.
        /// </summary>
        public static void pasteKeepTextOnly()
        {
            try
            {
                Word.Application thisApp = Globals.ThisAddIn.Application;
                Word.Document thisDoc = thisApp.ActiveDocument;
                thisDoc.ActiveWindow.Selection.PasteAndFormat(Word.WdRecoveryType.wdFormatPlainText);
            }
            catch (Exception ex)
            {
                string excep = ex.Message;
            }
        }

        /// <summary>
        /// Grows or shrinks the selection's font size by delta points, clamped to the range 1 to
        /// 1638. The size is first truncated to an int, so 10.5pt with a delta of 1 becomes 11pt.
        /// Word reports a selection with mixed sizes as wdUndefined (9999999), which is above the
        /// cap, so such a selection is set to 15pt, the starting value of newFont, instead of being
        /// shifted. A delta of 0 changes nothing.
        /// </summary>
        public static void changeFontSizeInSelectionByDelta(int delta)
        {
            try
            {
                if (delta != 0)
                {
                    Word.Range thisRange = Globals.ThisAddIn.Application.Selection.Range;
                    int curFont = (int)thisRange.Font.Size;
                    int newFont = 15;
                    if (curFont > 1638)   // max font size = 1638pt (or 73728 pixels)
                    {
                        curFont = 15;
                    }
                    else
                    {
                        newFont = curFont + delta;
                        // For example, 11pt with a delta of -20 gives -9, which is raised to 1.
                        if (newFont < 1) newFont = 1;
                        if (newFont > 1638) newFont = 1638;
                    }
                    thisRange.Font.Size = newFont;
                }
            }
            catch (Exception ex)
            {
                string excep = ex.Message;
            }
        }

        /// <summary>
        /// Unlike the list steppers, this uses the whole delta, as percentage points: 100% with a
        /// delta of 5 gives 105%. The result is clamped to the range 10 to 500, so 498% plus 5
        /// gives 500%. A report is sent only when a delta was applied and currentToolOption is not
        /// empty, and failures are caught and discarded.
        /// </summary>
        public static void UpdateZoom(String currentToolOption, int ratchet_delta)
        {
            try
            {
                Word.Application thisApp = Globals.ThisAddIn.Application;
                Word.Window thisWin = thisApp.ActiveWindow;
                int currentZoomPercentage = thisWin.View.Zoom.Percentage;
                if (ratchet_delta != 0)
                {
                    int newZoom = currentZoomPercentage + ratchet_delta;
                    if (newZoom < 10) newZoom = 10;
                    if (newZoom > 500) newZoom = 500;
                    thisWin.View.Zoom.Percentage = newZoom;
                    if (currentToolOption.Length > 0)
                    {
                        var thisPayload = new List<ToolOption>();
                        var thisOption = new ToolOption() { name = currentToolOption, value = "0" };
                        thisPayload.Add(thisOption);
                        MyWebSocket.toolOptionDataValueChange("nothing", thisPayload);
                    }
                }
            }
            catch (Exception ex)
            {
                string excep = ex.Message;
            }
        }

        /// <summary>
        /// Moves one percentage point per call; currentToolOption decides in UpdateZoom whether a
        /// report is sent.
        /// </summary>
        public static void UpdateZoomIn(String currentToolOption)
        {
            UpdateZoom(currentToolOption, 1);
        }

        public static void UpdateZoomOut(String currentToolOption)
        {
            UpdateZoom(currentToolOption, -1);
        }

        #endregion
        #region Event handlers

        /// <summary>
        /// The order of steps matters. applicationVersion must be set before the theme folder is
        /// resolved, the table style lists must be built before setColor and setColor2010 copy
        /// them, and all lists exist before the socket client starts. The theme scan is the only
        /// guarded step: a missing theme folder leaves the theme lists as they were and startup
        /// continues, and a failure in BuildThemeList also skips BuildColorList.
        /// </summary>
        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            appVersion = Application.Version;
            // Version is a string such as "16.0". Parsing it with the invariant culture keeps the
            // dot a decimal point in any locale, and the cast truncates the result to 16.
            applicationVersion = (int)double.Parse(appVersion, System.Globalization.CultureInfo.InvariantCulture);
            BuildWrapImageTextList();
            BuildIxtarelFontList();
            BuildParagraphAlignmentList();
            BuildParagraphStyleList();
            // Sixteen sizes in ascending order. UpdateThemeFontSize indexes this list from 0 (8pt)
            // up to 15 (72pt).
            ixtarelFontSizeList.AddRange(new float[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 });
            BuildTableStyleLists();
            setColor();
            setColor2010();
            Application.DocumentOpen += Application_DocumentOpenEvent;
            Application.WindowSelectionChange += Application_WindowSelectionChangeEvent;
            try
            {
                BuildThemeList();
                BuildColorList();
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("ThisAddIn_Startup - no Office themes: " + ex.Message);
            }
            startWebSocketClient();
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Tells the manager the tool of the new selection (table, image, text or nothing) when it
        /// differs from the last one sent.
        /// </summary>
        private void Application_WindowSelectionChangeEvent(Word.Selection Sel)
        {
            // The checks run in priority order. A selection that contains a table counts as
            // "table" even if it also holds shapes; otherwise shapes give "image", and an ordinary
            // text selection gives "text". Anything else, such as a bare insertion point, which is
            // wdSelectionIP rather than wdSelectionNormal, gives "nothing".
            string context = Sel.Tables.Count > 0 ? "table"
                : Sel.ShapeRange.Count > 0 ? "image"
                : Sel.Type == Word.WdSelectionType.wdSelectionNormal ? "text" : "nothing";
            // Sending only on a change means repeated selections in the same context produce no
            // messages.
            if (lastcontext != context)
            {
                MyWebSocket.toolChange(context);
                lastcontext = context;
            }
        }


        private void ThisDocument_SelectionChange(object sender, Microsoft.Office.Tools.Word.SelectionEventArgs e)
        {
            String cur_row = "doc text changed";
        }
        /// <summary>
        /// Reports "nothing" on each document open; lastcontext is not updated here.
        /// </summary>
        private void Application_DocumentOpenEvent(Microsoft.Office.Interop.Word.Document Doc)
        {
            String cur_row = "document opened";
            MyWebSocket.toolChange("nothing");
        }

        /// <summary>
        /// Adds angle degrees to the current rotation of the selected shapes rather than setting an
        /// absolute angle. ActiveWindow is read before the try, so having no window throws to the
        /// caller, while a failure in the rotation itself is caught and discarded.
        /// </summary>
        public static void RotateSelectedShape(float angle)
        {
            Word.Application thisApp = Globals.ThisAddIn.Application;
            Word.Window thisWin = thisApp.ActiveWindow;
            try
            {
                Word.ShapeRange thisShape = thisWin.Selection.ShapeRange;
                thisShape.IncrementRotation(angle);
            }
            catch (Exception ex)
            {
                string excep = ex.Message;
            }


        }

        #endregion
    }
}
