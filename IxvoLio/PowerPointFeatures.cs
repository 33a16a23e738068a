/*
 * Cycles the table style of the selected PowerPoint table through a fixed grid of built-in style
 * IDs, and also rotates, scales or realigns the current selection, reporting each change through
 * MyWebSocket. setColor copies the style ID lists into the static 11 by 7 array colorList, and
 * this must run before getCurrent can find anything. getCurrent turns the table's current style ID
 * into a (row, column) pair. UpdateGroupedTableLayout steps that pair across rows and
 * UpdateChildTableLayout steps it across columns; both wrap at the ends, apply the resulting style
 * and set a preset slide background. Failures in the two table methods are reported with the value
 * "null", while the shape and alignment methods catch exceptions in their try blocks without
 * reporting them.
 */
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using System.Diagnostics;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IxvoLio
{
    /// <summary>
    /// Exposed to COM only through IPowerPointFeatures, because ClassInterfaceType.None generates
    /// no class interface. Deriving from StandardOleMarshalObject makes cross-apartment calls go
    /// through the standard OLE marshaler instead of the free-threaded one.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]

    public class PowerPointFeatures : StandardOleMarshalObject, IPowerPointFeatures
    {


        
        //table style

        public static List<string> ixtarelTableStyleList = new List<string>(){
            "{9D7B26C5-4107-4FEC-AEDC-1716B250A1EF}",
            "{7E9639D4-E3E2-4D34-9284-5A2195B3D0D7}",
            "{616DA210-FB5B-4158-B5E0-FEB733F419BA}",
            "{793D81CF-94F2-401A-BA57-92F5A7B2D0C5}",
            "{073A0DAA-6AF3-43AB-8588-CEC1D06C72B9}",
            "{8EC20E35-A176-4012-BC5E-935CFFF8708E}",
            "{D7AC3CCA-C797-4891-BE02-D94E43425B78}",
            "{E8034E78-7F5D-4C2E-B375-FC64B27BC917}",
            "{5202B0CA-FC54-4496-8BCA-5EF66A818D29}",
            "{2D5ABB26-0587-4C30-8999-92F81FD0307C}",
            "{5940675A-B579-460E-94D1-54222C63F5DA}"
        };

        /// <summary>
        /// Each group list below begins with one of the eleven IDs in ixtarelTableStyleList above,
        /// which holds those first IDs in a different order. The row numbers used by the methods
        /// come from the order of allColor, not from that list.
        /// </summary>
        public static List<string> ixtarelTableThemedStyle1List = new List<string>(){
            "{2D5ABB26-0587-4C30-8999-92F81FD0307C}",
            "{3C2FFA5D-87B4-456A-9821-1D502468CF0F}",
            "{284E427A-3D55-4303-BF80-6455036E1DE7}",
            "{69C7853C-536D-4A76-A0AE-DD22124D55A5}",
            "{775DCB02-9BB8-47FD-8907-85C794F793BA}",
            "{35758FB7-9AC5-4552-8A53-C91805E547FA}",
            "{08FB837D-C827-4EFA-A057-4D05807E0F7C}"
        };
        
        public static List<string> ixtarelTableThemedStyle2List = new List<string>(){
            "{5940675A-B579-460E-94D1-54222C63F5DA}",
            "{D113A9D2-9D6B-4929-AA2D-F23B5EE8CBE7}",
            "{18603FDC-E32A-4AB5-989C-0864C3EAD2B8}",
            "{306799F8-075E-4A3A-A7F6-7FBC6576F1A4}",
            "{E269D01E-BC32-4049-B463-5C60D7B0CCD2}",
            "{327F97BB-C833-4FB7-BDE5-3F7075034690}",
            "{638B1855-1B75-4FBE-930C-398BA8C253C6}"
        };

        public static List<string> ixtarelTableLightStyle1List = new List<string>(){
            "{9D7B26C5-4107-4FEC-AEDC-1716B250A1EF}",
            "{3B4B98B0-60AC-42C2-AFA5-B58CD77FA1E5}",
            "{0E3FDE45-AF77-4B5C-9715-49D594BDF05E}",
            "{C083E6E3-FA7D-4D7B-A595-EF9225AFEA82}",
            "{D27102A9-8310-4765-A935-A1911B00CA55}",
            "{5FD0F851-EC5A-4D38-B0AD-8093EC10F338}",
            "{68D230F3-CF80-4859-8CE7-A43EE81993B5}"
        };

        public static List<string> ixtarelTableLightStyle2List = new List<string>(){
            "{7E9639D4-E3E2-4D34-9284-5A2195B3D0D7}",
            "{69012ECD-51FC-41F1-AA8D-1B2483CD663E}",
            "{72833802-FEF1-4C79-8D5D-14CF1EAF98D9}",
            "{F2DE63D5-997A-4646-A377-4702673A728D}",
            "{17292A2E-F333-43FB-9621-5CBBE7FDCDCB}",
            "{5A111915-BE36-4E01-A7E5-04B1672EAD32}",
            "{912C8C85-51F0-491E-9774-3900AFEF0FD7}"
        };

        public static List<string> ixtarelTableLightStyle3List = new List<string>(){
            "{616DA210-FB5B-4158-B5E0-FEB733F419BA}",
            "{BC89EF96-8CEA-46FF-86C4-4CE0E7609802}",
            "{5DA37D80-6434-44D0-A028-1B22A696006F}",
            "{8799B23B-EC83-4686-B30A-512413B5E67A}",
            "{ED083AE6-46FA-4A59-8FB0-9F97EB10719F}",
            "{BDBED569-4797-4DF1-A0F4-6AAB3CD982D8}",
            "{E8B1032C-EA38-4F05-BA0D-38AFFFC7BED3}"
        };

        public static List<string> ixtarelTableMediumStyle1List = new List<string>(){
            "{793D81CF-94F2-401A-BA57-92F5A7B2D0C5}",
            "{B301B821-A1FF-4177-AEE7-76D212191A09}",
            "{9DCAF9ED-07DC-4A11-8D7F-57B35C25682E}",
            "{1FECB4D8-DB02-4DC6-A0A2-4F2EBAE1DC90}",
            "{1E171933-4619-4E11-9A3F-F7608DF75F80}",
            "{FABFCF23-3B69-468F-B69F-88F6DE6A72F2}",
            "{10A1B5D5-9B99-4C35-A422-299274C87663}"
        };

        public static List<string> ixtarelTableMediumStyle2List = new List<string>(){
            "{073A0DAA-6AF3-43AB-8588-CEC1D06C72B9}",
            "{5C22544A-7EE6-4342-B048-85BDC9FD1C3A}",
            "{21E4AEA4-8DFA-4A89-87EB-49C32662AFE0}",
            "{F5AB1C69-6EDB-4FF4-983F-18BD219EF322}",
            "{00A15C55-8517-42AA-B614-E9B94910E393}",
            "{7DF18680-E054-41AD-8BC1-D1AEF772440D}",
            "{93296810-A885-4BE3-A3E7-6D5BEEA58F35}"
        };

        public static List<string> ixtarelTableMediumStyle3List = new List<string>(){
            "{8EC20E35-A176-4012-BC5E-935CFFF8708E}",
            "{6E25E649-3F16-4E02-A733-19D2CDBF48F0}",
            "{85BE263C-DBD7-4A20-BB59-AAB30ACAA65A}",
            "{EB344D84-9AFB-497E-A393-DC336BA19D2E}",
            "{EB9631B5-78F2-41C9-869B-9F39066F8104}",
            "{74C1A8A3-306A-4EB7-A6B1-4F7E0EB9C5D6}",
            "{2A488322-F2BA-4B5B-9748-0D474271808F}"
        };

        public static List<string> ixtarelTableMediumStyle4List = new List<string>(){
            "{D7AC3CCA-C797-4891-BE02-D94E43425B78}",
            "{69CF1AB2-1976-4502-BF36-3FF5EA218861}",
            "{8A107856-5554-42FB-B03E-39F5DBC370BA}",
            "{0505E3EF-67EA-436B-97B2-0124C06EBD24}",
            "{C4B1156A-380E-4F78-BDF5-A606A8083BF9}",
            "{22838BEF-8BB2-4498-84A7-C5851F593DF1}",
            "{16D9F66E-5EB9-4882-86FB-DCBF35E3C3E4}"
        };

        public static List<string> ixtarelTableDarkStyle1List = new List<string>(){
            "{E8034E78-7F5D-4C2E-B375-FC64B27BC917}",
            "{125E5076-3810-47DD-B79F-674D7AD40C01}",
            "{37CE84F3-28C3-443E-9E96-99CF82512B78}",
            "{D03447BB-5D67-496B-8E87-E561075AD55C}",
            "{E929F9F4-4A8F-4326-A1B4-22849713DDAB}",
            "{8FD4443E-F989-4FC4-A0C8-D5A2AF1F390B}",
            "{AF606853-7671-496A-8E4F-DF71F8EC918B}"
        };

        /// <summary>
        /// This group has only four IDs, so row 10 of colorList has values only in columns 0 to 3,
        /// and columns 4 to 6 stay null.
        /// </summary>
        public static List<string> ixtarelTableDarkStyle2List = new List<string>(){
            "{5202B0CA-FC54-4496-8BCA-5EF66A818D29}",
            "{0660B408-B3CF-4A94-85FC-2B1E0A45F4A2}",
            "{91EBBBCC-DAD2-459C-BE2E-F6DE35CF9A28}",
            "{46F890A9-2807-4EBB-B81D-B2AA78EC7F39}"
        };


        /// <summary>
        /// The position in this list becomes the row index in colorList: ThemedStyle1 is row 0,
        /// DarkStyle1 is row 9 and DarkStyle2 is row 10. The special cases in
        /// UpdateGroupedTableLayout depend on this order.
        /// </summary>
        public static List<List<string>> allColor = new List<List<string>>(){
            ixtarelTableThemedStyle1List,
            ixtarelTableThemedStyle2List,
            ixtarelTableLightStyle1List,
            ixtarelTableLightStyle2List,
            ixtarelTableLightStyle3List,
            ixtarelTableMediumStyle1List,
            ixtarelTableMediumStyle2List,
            ixtarelTableMediumStyle3List,
            ixtarelTableMediumStyle4List,
            ixtarelTableDarkStyle1List,
            ixtarelTableDarkStyle2List
        };

        /// <summary>
        /// Static, so all instances share it. Every cell stays null until setColor runs. The sizes
        /// match 11 group lists of at most 7 IDs each.
        /// </summary>
        public static string[,] colorList = new string[11, 7];
        /// <summary>
        /// Copies allColor row by row into colorList. A group with more than 7 IDs, or more than 11
        /// groups, would throw IndexOutOfRangeException. Calling it again rewrites the same values.
        /// </summary>
        public static void setColor(){
            int i = 0;
            int j = 0;
            foreach (var currentList in allColor)
            {
                j = 0;
                foreach (var myStyleId in currentList)
                {
                    colorList[i,j] = myStyleId;
                    j++;
                }
                i++;
            }
        }
        /// <summary>
        /// Prints all 77 cells, including the null cells of row 10. Debug.Print produces output
        /// only in builds where DEBUG is defined.
        /// </summary>
        public static void getColor(){

            for(int i=0; i<11; i++){
                for(int j=0; j<7; j++){
                    Debug.Print(colorList[i,j]);
                }
            }
            
        }

        /// <summary>
        /// Scans colorList row by row and returns the first cell whose ID matches col. When nothing
        /// matches, or setColor has not run, it returns (0, 0), which looks the same as a real
        /// match in row 0, column 0. Callers then simply start cycling from that cell.
        /// </summary>
        public static Tuple<int, int> getCurrent(string col){
            int i = 0;
            int j = 0;
            bool found = false;
            for(int ii=0; ii<11; ii++){
                for(int jj=0; jj<7; jj++){
                    Debug.Print("col = " + col);
                    Debug.Print("colorList[ii, jj] = " + colorList[ii, jj]);
                    // The comparison is ordinal and ignores case, so an ID that differs only in
                    // letter case still matches.
                    if(String.Equals(col, colorList[ii, jj], StringComparison.OrdinalIgnoreCase) == true){
                        Debug.Print("current = " + ii + " " + jj);
                        i = ii;
                        j = jj;
                        found = true;
                        break;
                    }
                }
                // The inner break leaves only the column loop, so this second break is what ends
                // the row loop after a match.
                if (found == true){
                    break;
                }
            }
            Tuple<int, int> exportResult = new Tuple<int, int>(i,j);
            return exportResult;
        }

        /// <summary>
        /// Does no bounds checking. It returns null for row 10, columns 4 to 6, and throws outside
        /// 0..10 by 0..6.
        /// </summary>
        public static string getColorString(int x, int y){
            return colorList[x,y];
        }

        public static void getNext(){
        }

        //group shape and table
        public void UpdateGroupedTableLayout(string currentToolOption, int ratchetDelta)
        {
            // Moves the selected table's style to the same column in the next or previous row of
            // colorList. Columns 2, 4 and 6 of row 9 and row 0 are linked through columns 1, 2 and
            // 3 of the shorter row 10, and odd columns skip row 10 entirely.
            var thisApplication = Globals.ThisAddIn.Application;
           
            DocumentWindow docW = thisApplication.ActiveWindow;

            try
            {
                // Reading Table below throws when the selection does not hold a table. That
                // exception goes to the catch, which reports "null".
                ShapeRange shpRange = docW.Selection.ShapeRange;
                int i = 0;
                int j = 0;
                // A style that is not in colorList resolves to (0, 0), so stepping then starts
                // from row 0, column 0.
                String currentColor = shpRange.Table.Style.Id;
                Tuple<int, int> indicator = getCurrent(currentColor);
                i = indicator.Item1;
                j = indicator.Item2;
                // A ratchetDelta of zero takes the else branch and is treated as a backward step.
                if(ratchetDelta > 0){

                    // Forward links: (9,2) goes to (10,1) and then to (0,2); (9,4) goes to (10,2)
                    // and then to (0,4); (9,6) goes to (10,3) and then to (0,6). In each case the
                    // column index of row 10 is half the column index of rows 9 and 0.
                    if(i == 9 && j == 2){
                        i = 10;
                        j = 1;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        // Each special case returns straight away, before the report to
                        // MyWebSocket at the end of the try block.
                        return;
                    }
                    if(i == 10 && j == 1){
                        i = 0;
                        j = 2;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                    if(i == 9 && j == 4){
                        i = 10;
                        j = 2;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                    if(i == 10 && j == 2){
                        i = 0;
                        j = 4;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                    if(i == 9 && j == 6){
                        i = 10;
                        j = 3;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                    if(i == 10 && j == 3){
                        i = 0;
                        j = 6;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                }else{
                    // These are the same links in reverse. For example, (0,2) steps back to
                    // (10,1), and (10,1) steps back to (9,2).
                    if(i == 10 && j == 1){
                        i = 9;
                        j = 2;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                    if(i == 0 && j == 2){
                        i = 10;
                        j = 1;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                    if(i == 10 && j == 2){
                        i = 9;
                        j = 4;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                    if(i == 0 && j == 4){
                        i = 10;
                        j = 2;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                    if(i == 10 && j == 3){
                        i = 9;
                        j = 6;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                    if(i == 0 && j == 6){
                        i = 10;
                        j = 3;
                        String newStyle2 = colorList[i,j];
                        shpRange.Table.ApplyStyle(newStyle2, true);
                        Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;
                        return;
                    }
                }

                // Outside the special cases, only the row changes and the column is kept.
                if(ratchetDelta > 0 ){
                    i ++;
                }else{
                    i --;
                }

                // Odd columns do not exist in row 10 for column 5, and columns 1 and 3 of row 10
                // are handled by the special cases above. So odd columns wrap over rows 0 to 9
                // only. For example, from row 9 going forward, i becomes 10, and 10 % 10 gives 0.
                if(j==1 || j==3 || j==5){
                    if(i > 9){
                        i %= 10;
                    }
                    if(i < 0){
                        // Going backward from row 0 gives i = -1, and (-1 % 10) + 10 = 9, the last
                        // row for odd columns.
                        i = (i=i%10)+10;
                    }
                }else{
                    // Even columns wrap over all 11 rows. Going forward, 11 becomes 0; going
                    // backward, -1 becomes (-1 % 11) + 11 = 10. Row 10 is reached here only for
                    // column 0, because columns 2, 4 and 6 take the special cases when stepping
                    // from row 9.
                    if(i > 10){
                        i %= 11;
                    }
                    if(i < 0){
                        i = (i=i%11)+11;
                    }
                }

                // The second argument is the interop's SaveFormatting flag, passed as true.
                String newStyle = colorList[i,j];
                shpRange.Table.ApplyStyle(newStyle, true);
                // Every style change also sets the active slide's background to
                // msoBackgroundStylePreset2.
                Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;

                // A successful step is reported as the value "0".
                MyWebSocket.ReportToolOptionDataValueChange("table", currentToolOption, "0");
            }
            catch (Exception Ex)
            {
                // Any failure in the try block, such as a selection without a table, is reported
                // as the value "null" and traced.
                MyWebSocket.ReportToolOptionDataValueChange("table", currentToolOption, "null");
                Trace.TraceError("MyWebSocket.UpdateGroupedTableLayout - Exception {0}", Ex);
            }
        }


        /// <summary>
        /// Moves the selected table's style to the next or previous column within its current row
        /// of colorList, wrapping inside that row. A zero ratchetDelta counts as a backward step.
        /// </summary>
        public void UpdateChildTableLayout(string currentToolOption, int ratchetDelta)
        {
            var thisApplication = Globals.ThisAddIn.Application;
            DocumentWindow docW = thisApplication.ActiveWindow;
            // The selection is read before the try, so an exception raised here is not handled by
            // the catch below and reaches the caller.
            ShapeRange shpRange = docW.Selection.ShapeRange;

            try
            {

                int i = 0;
                int j = 0;
                String currentColor = shpRange.Table.Style.Id;
                 Tuple<int, int> indicator = getCurrent(currentColor);
                i = indicator.Item1;
                j = indicator.Item2;


                if(ratchetDelta > 0 ){
                    j ++;
                }else{
                    j --;
                }

                // Row 10 holds only four IDs, so it wraps over columns 0 to 3. For example, 3 goes
                // forward to 4 % 4 = 0, and 0 goes back to (-1 % 4) + 4 = 3.
                if(i==10){
                    if(j > 3){
                        j %= 4;
                    }
                    if(j < 0){
                        j = (j=j%4)+4;
                    }
                }else{
                    // All other rows wrap over 7 columns. For example, 6 goes forward to 7 % 7 =
                    // 0, and 0 goes back to (-1 % 7) + 7 = 6.
                    if(j > 6){
                        j %= 7;
                    }
                    if(j < 0){
                        j = (j=j%7)+7;
                    }
                }

                String newStyle = colorList[i,j];
                shpRange.Table.ApplyStyle(newStyle, true);
                Globals.ThisAddIn.Application.ActiveWindow.View.Slide.BackgroundStyle = Microsoft.Office.Core.MsoBackgroundStyleIndex.msoBackgroundStylePreset2;

                MyWebSocket.ReportToolOptionDataValueChange("table", currentToolOption, "0");
            }
            catch (Exception Ex)
            {
                MyWebSocket.ReportToolOptionDataValueChange("table", currentToolOption, "null");
                Trace.TraceError("MyWebSocket.UpdateChildTableLayout - Exception {0}", Ex);
            }
        }




        /// <summary>
        /// Turns the selection by five degrees per unit of angle and reports the new rotation,
        /// rounded to a whole number. For example, an angle of -2 subtracts 10 degrees.
        /// </summary>
        public void RotateSelectedShape(float angle)
        {
            var thisApplication = Globals.ThisAddIn.Application;
            DocumentWindow docW = thisApplication.ActiveWindow;
            try
            {
                ShapeRange shpRange = docW.Selection.ShapeRange;
                shpRange.Rotation += 5 * angle;
                // Reads Rotation back after the change, so the value reported is the one the
                // selection now holds.
                MyWebSocket.ReportToolOptionDataValueChange("image", "rotate", Convert.ToString(Math.Round(shpRange.Rotation)));
            }
            catch (Exception Ex)
            {
                // The exception is caught and nothing is reported to MyWebSocket.
                string message = Ex.Message;
            }
        }

        /// <summary>
        /// Scales the selection by 1 + factor / 50 on both axes and reports the value "0". For
        /// example, a factor of 5 gives 1.1, a factor of -5 gives 0.9, and a factor of -50 gives 0.
        /// </summary>
        public void ScaleSelectedShape(int factor)
        {
            float factorF = factor / 50f;
            factorF++;
            var thisApplication = Globals.ThisAddIn.Application;
            DocumentWindow docW = thisApplication.ActiveWindow;


            try
            {
                ShapeRange shpRange = docW.Selection.ShapeRange;
                // The aspect ratio is not locked, but width and height receive the same factor, so
                // the proportions are kept anyway.
                Office.MsoTriState lockAspectRatio = Office.MsoTriState.msoFalse;
                // Scaling from the middle keeps the center of the selection in place, instead of
                // the top-left corner.
                Office.MsoScaleFrom relMiddleCenter = Office.MsoScaleFrom.msoScaleFromMiddle;
                shpRange.ScaleWidth(factorF, lockAspectRatio, relMiddleCenter);
                shpRange.ScaleHeight(factorF, lockAspectRatio, relMiddleCenter);
                MyWebSocket.ReportToolOptionDataValueChange("image", "size", "0");
            }
            catch (Exception)
                {   
            }
        }

        /// <summary>
        /// Steps the paragraph alignment of the selected text to the next or previous entry in
        /// ThisAddIn.paragraphAlignmentList, wrapping at both ends. It falls back to the first
        /// entry whenever no step can be made.
        /// </summary>
        public void UpdateParagraphAlignment(int ratchet_delta)
        {
            var thisApplication = Globals.ThisAddIn.Application;
            // The report is sent before any change, and again after the try block completes.
            MyWebSocket.ReportToolOptionDataValueChange("text", "alignment", "0");

            // The text range and its alignment are read before the try, so an exception here, for
            // example when the selection has no text, reaches the caller.
            TextRange textRange = Globals.ThisAddIn.Application.ActiveWindow.Selection.TextRange;
            PpParagraphAlignment curAlignment = textRange.ParagraphFormat.Alignment;
            textRange.Select();

            try
            {
                int newIndex     = -1;
                Boolean turckHit = false;
                int listLimit   = ThisAddIn.paragraphAlignmentList.Count;

                // Finds the list position of the current alignment. For example, with 3 entries, a
                // forward step from index 2 gives 3, which is at or past listLimit and wraps to 0.
                for (int index = 0; index < ThisAddIn.paragraphAlignmentList.Count; ++index)
                {
                    if (ThisAddIn.paragraphAlignmentList[index] == curAlignment)
                    {
                        if (ratchet_delta > 0)
                        {
                            newIndex = index + 1;
                            if (newIndex >= listLimit)
                            {
                                newIndex = 0;
                            }
                        }
                        else if (ratchet_delta < 0)
                        {
                            newIndex = index - 1;
                            if (newIndex < 0)
                            {
                                newIndex = listLimit - 1;
                            }
                        }

                        // With a ratchet_delta of zero, newIndex stays -1, so this check fails and
                        // the fallback below applies.
                        if ((newIndex >= 0) && (newIndex < listLimit))
                        {
                            textRange.ParagraphFormat.Alignment = ThisAddIn.paragraphAlignmentList[newIndex];
                            curAlignment = ThisAddIn.paragraphAlignmentList[newIndex];
                            turckHit = true;
                        }

                        break;
                    }
                }

                // Reached when the current alignment is not in the list or the delta was zero. If
                // the list is empty, indexing entry 0 throws, and that exception is caught below.
                if (turckHit == false)
                {
                    textRange.ParagraphFormat.Alignment = ThisAddIn.paragraphAlignmentList[0];
                    curAlignment = ThisAddIn.paragraphAlignmentList[0];
                }
                MyWebSocket.ReportToolOptionDataValueChange("text", "alignment", "0");
            }
            catch (Exception Ex)
            {
                // The exception is caught and only its message is kept, so nothing further is
                // reported.
                string message = Ex.Message;
            }
        }
        

    }
}
