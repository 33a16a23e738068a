using System.Collections.Generic;
using System.Security.Principal;
using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools;
using System.Runtime.InteropServices;
using GarlanixOffice;
using WebSocketSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalviNix
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        public static int tabIndex;
        public static int styleIndex;
        public static int formulaIndex;
        public static bool sendContextChange = false;
        public static List<string> ixtarelThemeList = new List<string>();
        public static List<string> ixtarelThemeColorList = new List<string>();
        public static List<int> ixtarelColorList = new List<int>();
        public static List<WdParagraphAlignment> paragraphAlignmentList = new List<WdParagraphAlignment>();
        public static List<string> ixtarelFontList = new List<string>();
        public static List<float> ixtarelFontSizeList = new List<float>();

        public static string lastTheme = "";
        public static string lastThemeFont = "";
        public static int lastThemeFontSizeIndex = 0;
        public static string lastThemeColor = "";
        public static int lastColor = 1;
        public static string sessionId = "";
        public static string lastcontext = "";
        public static WdParagraphAlignment lastParagraphAlignment;
        public static Word.Style lastParagraphStyle;
        public static WdBuiltinStyle lastParaStyle;
        public static List<WdBuiltinStyle> paragraphStyleList = new List<WdBuiltinStyle>();
        public static Word.Selection lastSelectedObject;
        public static Word.Shape lastSelectedShape;
        public static List<WdWrapType> wrapImageTextList = new List<WdWrapType>();
        public static WdWrapType lastwrapImageText;
        public static string lastParentTableLayout = "";
        public static string lastChildTableLayout = "";

        public static float prevAngle = 0F;
        public static bool processing = false;
        public static bool start_flag = false; // first TaskPane opening flag to record shape angle at start time
        public static bool style_flag = false;

        public static string appVersion = "";
        
        [DllImport("kernel32.dll")]
        public static extern bool ProcessIdToSessionId(uint dwProcessID, out int pSessionID);

        public static int applicationVersion = 0;

        public static List<List<string>> allColorList = new List<List<string>>();

        //usual 
        public static List<string> ixtarelTableStyleList2010 = new List<string>();

        //both table style and grid attribute
        public static List<string> ixtarelTableStyleList = new List<string>();
        public static List<string> ixtarelTableGridList = new List<string>();
        public static List<string> ixtarelTableGridTable1LightList = new List<string>();
        public static List<string> ixtarelTableGridTable2List = new List<string>();
        public static List<string> ixtarelTableGridTable3List = new List<string>();
        public static List<string> ixtarelTableGridTable4List = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkList = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulList = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulList = new List<string>();

        public static List<string> ixtarelTableListTable1LightList = new List<string>();
        public static List<string> ixtarelTableListTable2List = new List<string>();
        public static List<string> ixtarelTableListTable3List = new List<string>();
        public static List<string> ixtarelTableListTable4List = new List<string>();
        public static List<string> ixtarelTableListTable5DarkList = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulList = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulList = new List<string>();

        public static List<List<string>> allColor = new List<List<string>>();

        //French
        public static List<string> ixtarelTableGridListFr= new List<string>();
        public static List<string> ixtarelTableGridTable1LightListFr = new List<string>();
        public static List<string> ixtarelTableGridTable2ListFr = new List<string>();
        public static List<string> ixtarelTableGridTable3ListFr = new List<string>();
        public static List<string> ixtarelTableGridTable4ListFr = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListFr = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListFr = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListFr = new List<string>();

        public static List<string> ixtarelTableListTable1LightListFr = new List<string>();
        public static List<string> ixtarelTableListTable2ListFr = new List<string>();
        public static List<string> ixtarelTableListTable3ListFr = new List<string>();
        public static List<string> ixtarelTableListTable4ListFr = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListFr = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListFr = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListFr = new List<string>();

        public static List<List<string>> allColorFr = new List<List<string>>();

        //German
        public static List<string> ixtarelTableGridListGerman = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListGerman = new List<string>();
        public static List<string> ixtarelTableGridTable2ListGerman = new List<string>();
        public static List<string> ixtarelTableGridTable3ListGerman = new List<string>();
        public static List<string> ixtarelTableGridTable4ListGerman = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListGerman = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListGerman = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListGerman = new List<string>();

        public static List<string> ixtarelTableListTable1LightListGerman = new List<string>();
        public static List<string> ixtarelTableListTable2ListGerman = new List<string>();
        public static List<string> ixtarelTableListTable3ListGerman = new List<string>();
        public static List<string> ixtarelTableListTable4ListGerman = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListGerman = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListGerman = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListGerman = new List<string>();

        public static List<List<string>> allColorGerman = new List<List<string>>();

        //Spanish
        public static List<string> ixtarelTableGridListSpanish = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListSpanish = new List<string>();
        public static List<string> ixtarelTableGridTable2ListSpanish = new List<string>();
        public static List<string> ixtarelTableGridTable3ListSpanish = new List<string>();
        public static List<string> ixtarelTableGridTable4ListSpanish = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListSpanish = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListSpanish = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListSpanish = new List<string>();

        public static List<string> ixtarelTableListTable1LightListSpanish = new List<string>();
        public static List<string> ixtarelTableListTable2ListSpanish = new List<string>();
        public static List<string> ixtarelTableListTable3ListSpanish = new List<string>();
        public static List<string> ixtarelTableListTable4ListSpanish = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListSpanish = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListSpanish = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListSpanish = new List<string>();

        public static List<List<string>> allColorSpanish = new List<List<string>>();

        //Italian
        public static List<string> ixtarelTableGridListItalian = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListItalian = new List<string>();
        public static List<string> ixtarelTableGridTable2ListItalian = new List<string>();
        public static List<string> ixtarelTableGridTable3ListItalian = new List<string>();
        public static List<string> ixtarelTableGridTable4ListItalian = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListItalian = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListItalian = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListItalian = new List<string>();

        public static List<string> ixtarelTableListTable1LightListItalian = new List<string>();
        public static List<string> ixtarelTableListTable2ListItalian = new List<string>();
        public static List<string> ixtarelTableListTable3ListItalian = new List<string>();
        public static List<string> ixtarelTableListTable4ListItalian = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListItalian = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListItalian = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListItalian = new List<string>();

        public static List<List<string>> allColorItalian = new List<List<string>>();

        //Norwegian 
        public static List<string> ixtarelTableGridListNorwegian = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListNorwegian = new List<string> ();
        public static List<string> ixtarelTableGridTable2ListNorwegian = new List<string>();
        public static List<string> ixtarelTableGridTable3ListNorwegian = new List<string>();
        public static List<string> ixtarelTableGridTable4ListNorwegian = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListNorwegian = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListNorwegian = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListNorwegian = new List<string>();

        public static List<string> ixtarelTableListTable1LightListNorwegian = new List<string>();
        public static List<string> ixtarelTableListTable2ListNorwegian = new List<string>();
        public static List<string> ixtarelTableListTable3ListNorwegian = new List<string>();
        public static List<string> ixtarelTableListTable4ListNorwegian = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListNorwegian = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListNorwegian = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListNorwegian = new List<string>();

        public static List<List<string>> allColorNorwegian = new List<List<string>>();

        //Swedish 
        public static List<string> ixtarelTableGridListSwedish = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListSwedish = new List<string>();
        public static List<string> ixtarelTableGridTable2ListSwedish = new List<string>();
        public static List<string> ixtarelTableGridTable3ListSwedish = new List<string>();
        public static List<string> ixtarelTableGridTable4ListSwedish = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListSwedish = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListSwedish = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListSwedish = new List<string>();

        public static List<string> ixtarelTableListTable1LightListSwedish = new List<string>();
        public static List<string> ixtarelTableListTable2ListSwedish = new List<string>();
        public static List<string> ixtarelTableListTable3ListSwedish = new List<string>();
        public static List<string> ixtarelTableListTable4ListSwedish = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListSwedish = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListSwedish = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListSwedish = new List<string>();

        public static List<List<string>> allColorSwedish = new List<List<string>>();

        //Portugese (Brazil)
        public static List<string> ixtarelTableGridListPortugesebrazil= new List<string>();
        public static List<string> ixtarelTableGridTable1LightListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableGridTable2ListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableGridTable3ListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableGridTable4ListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListPortugesebrazil = new List<string>();

        public static List<string> ixtarelTableListTable1LightListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableListTable2ListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableListTable3ListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableListTable4ListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListPortugesebrazil = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListPortugesebrazil = new List<string>();

        public static List<List<string>> allColorPortugesebrazil = new List<List<string>>();

        //Korean
        public static List<string> ixtarelTableGridListKorean = new List<string> ();
        public static List<string> ixtarelTableGridTable1LightListKorean = new List<string>();
        public static List<string> ixtarelTableGridTable2ListKorean = new List<string>();
        public static List<string> ixtarelTableGridTable3ListKorean = new List<string>();
        public static List<string> ixtarelTableGridTable4ListKorean = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListKorean = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListKorean = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListKorean = new List<string>();

        public static List<string> ixtarelTableListTable1LightListKorean = new List<string>();
        public static List<string> ixtarelTableListTable2ListKorean = new List<string>();
        public static List<string> ixtarelTableListTable3ListKorean = new List<string>();
        public static List<string> ixtarelTableListTable4ListKorean = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListKorean = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListKorean = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListKorean = new List<string>();

        public static List<List<string>> allColorKorean = new List<List<string>>();

        //Polish
        public static List<string> ixtarelTableGridListPolish = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListPolish = new List<string>();
        public static List<string> ixtarelTableGridTable2ListPolish = new List<string>();
        public static List<string> ixtarelTableGridTable3ListPolish = new List<string>();
        public static List<string> ixtarelTableGridTable4ListPolish = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListPolish = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListPolish = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListPolish = new List<string>();

        public static List<string> ixtarelTableListTable1LightListPolish = new List<string>();
        public static List<string> ixtarelTableListTable2ListPolish = new List<string>();
        public static List<string> ixtarelTableListTable3ListPolish = new List<string>();
        public static List<string> ixtarelTableListTable4ListPolish = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListPolish = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListPolish = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListPolish = new List<string>();

        public static List<List<string>> allColorPolish = new List<List<string>>();

        //Russian
        public static List<string> ixtarelTableGridListRussian = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListRussian = new List<string>();
        public static List<string> ixtarelTableGridTable2ListRussian = new List<string>();
        public static List<string> ixtarelTableGridTable3ListRussian = new List<string>();
        public static List<string> ixtarelTableGridTable4ListRussian = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListRussian = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListRussian = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListRussian = new List<string>();

        public static List<string> ixtarelTableListTable1LightListRussian = new List<string>();
        public static List<string> ixtarelTableListTable2ListRussian = new List<string>();
        public static List<string> ixtarelTableListTable3ListRussian = new List<string>();
        public static List<string> ixtarelTableListTable4ListRussian = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListRussian = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListRussian = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListRussian = new List<string>();

        public static List<List<string>> allColorRussian = new List<List<string>>();

        //Greek
        public static List<string> ixtarelTableGridListGreek = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListGreek = new List<string>();
        public static List<string> ixtarelTableGridTable2ListGreek = new List<string>();
        public static List<string> ixtarelTableGridTable3ListGreek = new List<string>();
        public static List<string> ixtarelTableGridTable4ListGreek = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListGreek = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListGreek = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListGreek = new List<string>();

        public static List<string> ixtarelTableListTable1LightListGreek = new List<string>();
        public static List<string> ixtarelTableListTable2ListGreek = new List<string>();
        public static List<string> ixtarelTableListTable3ListGreek = new List<string>();
        public static List<string> ixtarelTableListTable4ListGreek = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListGreek = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListGreek = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListGreek = new List<string>();

        public static List<List<string>> allColorGreek = new List<List<string>>();

        //Finnish
        public static List<string> ixtarelTableGridListFinnish = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListFinnish = new List<string>();
        public static List<string> ixtarelTableGridTable2ListFinnish = new List<string>();
        public static List<string> ixtarelTableGridTable3ListFinnish = new List<string>();
        public static List<string> ixtarelTableGridTable4ListFinnish = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListFinnish = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListFinnish = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListFinnish = new List<string>();

        public static List<string> ixtarelTableListTable1LightListFinnish = new List<string>();
        public static List<string> ixtarelTableListTable2ListFinnish = new List<string>();
        public static List<string> ixtarelTableListTable3ListFinnish = new List<string>();
        public static List<string> ixtarelTableListTable4ListFinnish = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListFinnish = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListFinnish = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListFinnish = new List<string>();

        public static List<List<string>> allColorFinnish = new List<List<string>>();

        //Portuguese
        public static List<string> ixtarelTableGridListPortuguese = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListPortuguese = new List<string>();
        public static List<string> ixtarelTableGridTable2ListPortuguese = new List<string>();
        public static List<string> ixtarelTableGridTable3ListPortuguese = new List<string>();
        public static List<string> ixtarelTableGridTable4ListPortuguese = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListPortuguese = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListPortuguese = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListPortuguese = new List<string>();

        public static List<string> ixtarelTableListTable1LightListPortuguese = new List<string>();
        public static List<string> ixtarelTableListTable2ListPortuguese = new List<string>();
        public static List<string> ixtarelTableListTable3ListPortuguese = new List<string>();
        public static List<string> ixtarelTableListTable4ListPortuguese = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListPortuguese = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListPortuguese = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListPortuguese = new List<string>();

        public static List<List<string>> allColorPortuguese = new List<List<string>>();


        //Danish
        public static List<string> ixtarelTableGridListDanish = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListDanish = new List<string>();
        public static List<string> ixtarelTableGridTable2ListDanish = new List<string>();
        public static List<string> ixtarelTableGridTable3ListDanish = new List<string>();
        public static List<string> ixtarelTableGridTable4ListDanish = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListDanish = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListDanish = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListDanish = new List<string>();

        public static List<string> ixtarelTableListTable1LightListDanish = new List<string>();
        public static List<string> ixtarelTableListTable2ListDanish = new List<string>();
        public static List<string> ixtarelTableListTable3ListDanish = new List<string>();
        public static List<string> ixtarelTableListTable4ListDanish = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListDanish = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListDanish = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListDanish = new List<string>();

        public static List<List<string>> allColorDanish = new List<List<string>>();

        //Netherlands
        public static List<string> ixtarelTableGridListDutch = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListDutch = new List<string>();
        public static List<string> ixtarelTableGridTable2ListDutch = new List<string>();
        public static List<string> ixtarelTableGridTable3ListDutch = new List<string>();
        public static List<string> ixtarelTableGridTable4ListDutch = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListDutch = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListDutch = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListDutch = new List<string>();

        public static List<string> ixtarelTableListTable1LightListDutch = new List<string>();
        public static List<string> ixtarelTableListTable2ListDutch = new List<string>();
        public static List<string> ixtarelTableListTable3ListDutch = new List<string>();
        public static List<string> ixtarelTableListTable4ListDutch = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListDutch = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListDutch = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListDutch = new List<string>();

        public static List<List<string>> allColorDutch = new List<List<string>>();

        //Japanese
        public static List<string> ixtarelTableGridListJapanese = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListJapanese = new List<string>();
        public static List<string> ixtarelTableGridTable2ListJapanese = new List<string>();
        public static List<string> ixtarelTableGridTable3ListJapanese = new List<string>();
        public static List<string> ixtarelTableGridTable4ListJapanese = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListJapanese = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListJapanese = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListJapanese = new List<string>();

        public static List<string> ixtarelTableListTable1LightListJapanese = new List<string>();
        public static List<string> ixtarelTableListTable2ListJapanese = new List<string>();
        public static List<string> ixtarelTableListTable3ListJapanese = new List<string>();
        public static List<string> ixtarelTableListTable4ListJapanese = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListJapanese = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListJapanese = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListJapanese = new List<string>();

        public static List<List<string>> allColorJapanese = new List<List<string>>();

        //Simplified Chinese
        public static List<string> ixtarelTableGridListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableGridTable2ListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableGridTable3ListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableGridTable4ListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListSimplifiedChinese = new List<string>();

        public static List<string> ixtarelTableListTable1LightListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableListTable2ListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableListTable3ListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableListTable4ListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListSimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListSimplifiedChinese = new List<string>();

        public static List<List<string>> allColorSimplifiedChinese = new List<List<string>>();

        //TraditionalChinese
        public static List<string> ixtarelTableGridListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableGridTable1LightListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableGridTable2ListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableGridTable3ListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableGridTable4ListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableGridTable5DarkListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableGridTable6ColorfulListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableGridTable7ColorfulListTraditionalChinese = new List<string>();

        public static List<string> ixtarelTableListTable1LightListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableListTable2ListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableListTable3ListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableListTable4ListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableListTable5DarkListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableListTable6ColorfulListTraditionalChinese = new List<string>();
        public static List<string> ixtarelTableListTable7ColorfulListTraditionalChinese = new List<string>();

        public static List<List<string>> allColorTraditionalChinese = new List<List<string>>();

        //2010
        //usual 
        public static List<string> ixtarelTableStyleTableGrid2010 = new List<string>();

        //both table style and grid attribute
        public static List<string> ixtarelTableStyleLightShading2010 = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010 = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010 = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010 = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010 = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010 = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010 = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010 = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010 = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010 = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010 = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010 = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010 = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010 = new List<string>();

        //2010
        public static List<List<string>> allColor2010 = new List<List<string>>();

        //2010 French
        public static List<string> ixtarelTableStyleTableGrid2010French = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010French = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010French = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010French = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010French = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010French = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010French = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010French = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010French = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010French = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010French = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010French = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010French = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010French = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010French = new List<string>();

        public static List<List<string>> allColor2010French = new List<List<string>>();

        //2010 Russian
        public static List<string> ixtarelTableStyleTableGrid2010Russian = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Russian = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Russian = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Russian = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Russian = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Russian = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Russian = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Russian = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Russian = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Russian = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Russian = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Russian = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Russian = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Russian = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Russian = new List<string>();

        public static List<List<string>> allColor2010Russian = new List<List<string>>();

        //2010 Polish
        public static List<string> ixtarelTableStyleTableGrid2010Polish = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Polish = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Polish = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Polish = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Polish = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Polish = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Polish = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Polish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Polish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Polish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Polish = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Polish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Polish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Polish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Polish = new List<string>();

        public static List<List<string>> allColor2010Polish = new List<List<string>>();

        //2010 Swedish
        public static List<string> ixtarelTableStyleTableGrid2010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Swedish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Swedish = new List<string>();

        public static List<List<string>> allColor2010Swedish = new List<List<string>>();

        //2010 German
        public static List<string> ixtarelTableStyleTableGrid2010German = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010German = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010German = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010German = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010German = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010German = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010German = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010German = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010German = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010German = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010German = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010German = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010German = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010German = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010German = new List<string>();

        public static List<List<string>> allColor2010German = new List<List<string>>();

        //2010 Spanish
        public static List<string> ixtarelTableStyleTableGrid2010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Spanish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Spanish = new List<string>();

        public static List<List<string>> allColor2010Spanish = new List<List<string>>();

        //2010 Danish
        public static List<string> ixtarelTableStyleTableGrid2010Danish = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Danish = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Danish = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Danish = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Danish = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Danish = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Danish = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Danish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Danish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Danish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Danish = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Danish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Danish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Danish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Danish = new List<string>();

        public static List<List<string>> allColor2010Danish = new List<List<string>>();

        //2010 Finnish
        public static List<string> ixtarelTableStyleTableGrid2010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Finnish = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Finnish = new List<string>();

        public static List<List<string>> allColor2010Finnish = new List<List<string>>();

        //2010 Greek
        public static List<string> ixtarelTableStyleTableGrid2010Greek = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Greek = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Greek = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Greek = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Greek = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Greek = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Greek = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Greek = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Greek = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Greek = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Greek = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Greek = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Greek = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Greek = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Greek = new List<string>();

        public static List<List<string>> allColor2010Greek = new List<List<string>>();

        //2010 Korean
        public static List<string> ixtarelTableStyleTableGrid2010Korean = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Korean = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Korean = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Korean = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Korean = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Korean = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Korean = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Korean = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Korean = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Korean = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Korean = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Korean = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Korean = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Korean = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Korean = new List<string>();

        public static List<List<string>> allColor2010Korean = new List<List<string>>();

        //2010 Italian
        public static List<string> ixtarelTableStyleTableGrid2010Italian = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Italian = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Italian = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Italian = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Italian = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Italian = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Italian = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Italian = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Italian = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Italian = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Italian = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Italian = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Italian = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Italian = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Italian = new List<string>();

        public static List<List<string>> allColor2010Italian = new List<List<string>>();

        //2010 Netherlands
        public static List<string> ixtarelTableStyleTableGrid2010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Dutch = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Dutch = new List<string>();

        public static List<List<string>> allColor2010Dutch = new List<List<string>>();

        //2010 Simplified Chinese
        public static List<string> ixtarelTableStyleTableGrid2010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010SimplifiedChinese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010SimplifiedChinese = new List<string>();

        public static List<List<string>> allColor2010SimplifiedChinese = new List<List<string>>();


        //2010 Traditional Chinese
        public static List<string> ixtarelTableStyleTableGrid2010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010TraditionalChinese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010TraditionalChinese = new List<string>();

        public static List<List<string>> allColor2010TraditionalChinese = new List<List<string>>();

        //2010 Japanese
        public static List<string> ixtarelTableStyleTableGrid2010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Japanese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Japanese = new List<string>();

        public static List<List<string>> allColor2010Japanese = new List<List<string>>();

        //2010 Portugese
        public static List<string> ixtarelTableStyleTableGrid2010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Portugese = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Portugese = new List<string>();

        public static List<List<string>> allColor2010Portugese = new List<List<string>>();

        //2010 PortugeseBrazil
        public static List<string> ixtarelTableStyleTableGrid2010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010PortugeseBrazil = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010PortugeseBrazil = new List<string>();

        public static List<List<string>> allColor2010PortugeseBrazil = new List<List<string>>();

        //2010 Norwegian
        public static List<string> ixtarelTableStyleTableGrid2010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleLightShading2010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleLightList2010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleLightGrid2010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading12010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleMediumShading22010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleMediumList12010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleMediumList22010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid12010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid22010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleMediumGrid32010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleDarkList2010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleColorfulShading2010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleColorfulList2010Norwegian = new List<string>();
        public static List<string> ixtarelTableStyleColorfulGrid2010Norwegian = new List<string>();

        public static List<List<string>> allColor2010Norwegian = new List<List<string>>();

        // VSTO boilerplate

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
        internal Microsoft.Office.Interop.Word.Application Application;

        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;

        internal Microsoft.Office.Tools.SmartTagCollection VstoSmartTags;

        /// <summary>
        /// Table style names by family (row) and colour variant (column), filled by setColor and
        /// setColor2010.
        /// </summary>
        public static string[,] colorList = new string[15, 7];

        public static string[,] colorList2010 = new string[15, 7];

    }
}
