/*
 * Declares a COM-visible set of PowerPoint editing operations: scaling, rotating, paragraph
 * alignment and two table layout changes, each driven by a step count or angle. It also declares
 * an enum naming three table styles.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.CSharp.RuntimeBinder;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace IxvoLio
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IPowerPointFeatures
    {
        void ScaleSelectedShape(int factor);
        void UpdateParagraphAlignment(int ratchet_delta);
        void RotateSelectedShape(float angle);

        void UpdateChildTableLayout(string currentToolOption, int ratchetDelta);
        void UpdateGroupedTableLayout(string currentToolOption, int ratchetDelta);

    }

    public enum IxtarelExcelTableStyles
    {
        TableStyleLight1,
        TableStyleMedium2,
        TableStyleMedium3
    }


}
