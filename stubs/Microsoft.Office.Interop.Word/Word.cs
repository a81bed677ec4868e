// Stand-in for Microsoft.Office.Interop.Word, the interop assembly of Word's object model.
// Word is a host program that can't run here: these are the plain interfaces and enums the project calls,
// which only a running Word hands out (through COM); nothing here implements them.
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public interface Application
    {
        bool Visible { get; set; }
        string Version { get; }
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Selection Selection { get; }
        Dialogs Dialogs { get; }
        CommandBars CommandBars { get; }
        Document CompareDocuments(Document OriginalDocument, Document RevisedDocument, WdCompareDestination Destination,
            WdGranularity Granularity, bool CompareFormatting, bool CompareCaseChanges, bool CompareWhitespace,
            bool CompareTables, bool CompareHeaders, bool CompareFootnotes, bool CompareTextboxes, bool CompareFields,
            bool CompareComments, bool CompareMoves, string RevisedAuthor, bool IgnoreAllComparisonWarnings);
    }

    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);

    public interface ApplicationEvents4_Event
    {
        event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
    }

    public interface Documents : System.Collections.IEnumerable
    {
        int Count { get; }
        Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform);
    }

    public interface Document
    {
        Application Application { get; }
        string Name { get; }
        string FullName { get; }
        string Path { get; }
        bool Saved { get; set; }
        WdProtectionType ProtectionType { get; }
        Bookmarks Bookmarks { get; }
        Variables Variables { get; }
        Fields Fields { get; }
        Tables Tables { get; }
        InlineShapes InlineShapes { get; }
        Shapes Shapes { get; }
        TablesOfContents TablesOfContents { get; }
        TablesOfFigures TablesOfFigures { get; }
        object CustomDocumentProperties { get; }
        Range Content { get; }
        void Save();
        void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended,
            ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData,
            ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks);
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
        void Protect(WdProtectionType Type, ref object NoReset, ref object Password, ref object UseIRM, ref object EnforceStyleLock);
        void Unprotect(ref object Password);
        void Compare(string Name, ref object AuthorName, ref object CompareTarget, ref object DetectFormatChanges,
            ref object IgnoreAllComparisonWarnings);
    }

    public interface Selection
    {
        Range Range { get; }
        string Text { get; set; }
        int Start { get; set; }
        int End { get; set; }
    }

    public interface Range
    {
        string Text { get; set; }
        int Start { get; set; }
        int End { get; set; }
        Font Font { get; }
        ParagraphFormat ParagraphFormat { get; }
        Tables Tables { get; }
        InlineShapes InlineShapes { get; }
        Bookmarks Bookmarks { get; }
        Borders Borders { get; }
        void Select();
        void SetRange(int Start, int End);
        void Delete();
    }

    public interface Font
    {
        int Bold { get; set; }
        int Italic { get; set; }
        WdColor Color { get; set; }
        float Size { get; set; }
        string Name { get; set; }
    }

    public interface ParagraphFormat
    {
        float SpaceAfter { get; set; }
        int SpaceAfterAuto { get; set; }
        float LineSpacing { get; set; }
    }

    public interface Bookmarks : System.Collections.IEnumerable
    {
        int Count { get; }
        Bookmark this[object Index] { get; }
        bool Exists(string Name);
        Bookmark Add(string Name, ref object Range);
    }

    public interface Bookmark
    {
        string Name { get; }
        int Start { get; set; }
        int End { get; set; }
        Range Range { get; }
        void Select();
        void Delete();
    }

    public interface Variables : System.Collections.IEnumerable
    {
        int Count { get; }
        Variable this[object Index] { get; }
        Variable Add(string Name, ref object Value);
    }

    public interface Variable
    {
        string Name { get; }
        string Value { get; set; }
        void Delete();
    }

    public interface Field
    {
        bool Update();
    }

    public interface Fields : System.Collections.IEnumerable
    {
        int Count { get; }
        Field this[int Index] { get; }
    }

    public interface TableOfContents
    {
        void Update();
    }

    public interface TablesOfContents : System.Collections.IEnumerable
    {
        int Count { get; }
        TableOfContents this[int Index] { get; }
    }

    public interface TableOfFigures
    {
        void Update();
    }

    public interface TablesOfFigures : System.Collections.IEnumerable
    {
        int Count { get; }
        TableOfFigures this[int Index] { get; }
    }

    public interface Tables : System.Collections.IEnumerable
    {
        int Count { get; }
        Table this[int Index] { get; }
        Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior);
    }

    public interface Table
    {
        Range Range { get; }
        Rows Rows { get; }
        Borders Borders { get; }
        Cell Cell(int Row, int Column);
        void Delete();
    }

    public interface Rows : System.Collections.IEnumerable
    {
        int Count { get; }
        Row this[int Index] { get; }
    }

    public interface Row
    {
        Range Range { get; }
        Cells Cells { get; }
        Borders Borders { get; }
        Shading Shading { get; }
    }

    public interface Cells : System.Collections.IEnumerable
    {
        int Count { get; }
        Cell this[int Index] { get; }
    }

    public interface Cell
    {
        Range Range { get; }
        Borders Borders { get; }
        Shading Shading { get; }
    }

    public interface Shading
    {
        WdColor BackgroundPatternColor { get; set; }
    }

    public interface Borders : System.Collections.IEnumerable
    {
        int Count { get; }
        Border this[WdBorderType Index] { get; }
    }

    public interface Border
    {
        WdColor Color { get; set; }
        WdLineStyle LineStyle { get; set; }
        WdLineWidth LineWidth { get; set; }
    }

    public interface InlineShapes : System.Collections.IEnumerable
    {
        int Count { get; }
        InlineShape this[int Index] { get; }
        InlineShape AddPicture(string FileName, object LinkToFile, object SaveWithDocument, object Range);
    }

    public interface InlineShape
    {
        Range Range { get; }
        string AlternativeText { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        void Delete();
        void Select();
    }

    public interface Shapes : System.Collections.IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
    }

    public interface Shape
    {
        string Name { get; set; }
        string AlternativeText { get; set; }
        Range Anchor { get; }
        float Width { get; set; }
        float Height { get; set; }
        void Delete();
        void Select(ref object Replace);
        void Select();
    }

    public interface Dialogs
    {
        Dialog this[WdWordDialog Index] { get; }
    }

    public interface Dialog
    {
        int Show(ref object TimeOut);
        int Display(ref object TimeOut);
        void Execute();
    }

    public enum WdProtectionType
    {
        wdNoProtection = -1,
        /// <summary>
        /// Word numbers this member 3, after wdAllowOnlyRevisions 0, wdAllowOnlyComments 1 and
        /// wdAllowOnlyFormFields 2. In this stub it follows -1 and so is 0: the name matches Word,
        /// but the number does not.
        /// </summary>
        wdAllowOnlyReading
    }

    public enum WdWordDialog
    {
        /// <summary>
        /// Word numbers wdDialogFileSaveAs 84; in this stub it is 0.
        /// </summary>
        wdDialogFileSaveAs
    }

    public enum WdCompareTarget
    {
        /// <summary>
        /// Word numbers wdCompareTargetCurrent 1, since wdCompareTargetSelected is 0; in this stub
        /// it is 0.
        /// </summary>
        wdCompareTargetCurrent
    }

    public enum WdCompareDestination
    {
        /// <summary>
        /// Word numbers wdCompareDestinationNew 2, after wdCompareDestinationOriginal 0 and
        /// wdCompareDestinationRevised 1; in this stub it is 0.
        /// </summary>
        wdCompareDestinationNew
    }

    public enum WdGranularity
    {
        /// <summary>
        /// Word numbers wdGranularityWordLevel 1, since wdGranularityCharLevel is 0; in this stub
        /// it is 0.
        /// </summary>
        wdGranularityWordLevel
    }

    public enum WdBorderType
    {
        /// <summary>
        /// Word numbers these four -1, -2, -3 and -4, in this order; in this stub they run from 0
        /// to 3.
        /// </summary>
        wdBorderTop,
        wdBorderLeft,
        wdBorderBottom,
        wdBorderRight
    }

    public enum WdLineStyle
    {
        wdLineStyleNone,
        wdLineStyleSingle,
        wdLineStyleDot,
        wdLineStyleDashSmallGap,
        wdLineStyleDashLargeGap,
        wdLineStyleDashDot,
        wdLineStyleDashDotDot,
        wdLineStyleDouble,
        wdLineStyleTriple,
        wdLineStyleThinThickSmallGap,
        wdLineStyleThickThinSmallGap,
        wdLineStyleThinThickThinSmallGap,
        wdLineStyleThinThickMedGap,
        wdLineStyleThickThinMedGap,
        wdLineStyleThinThickThinMedGap,
        wdLineStyleThinThickLargeGap,
        wdLineStyleThickThinLargeGap,
        wdLineStyleThinThickThinLargeGap,
        wdLineStyleSingleWavy,
        wdLineStyleDoubleWavy,
        wdLineStyleDashDotStroked,
        wdLineStyleEmboss3D,
        wdLineStyleEngrave3D,
        wdLineStyleOutset,
        wdLineStyleInset
    }

    public enum WdLineWidth
    {
        /// <summary>
        /// Word numbers these widths in eighths of a point (2, 4, 6, 8, 12, 18, 24, 36 and 48); in
        /// this stub they run from 0 to 8.
        /// </summary>
        wdLineWidth025pt,
        wdLineWidth050pt,
        wdLineWidth075pt,
        wdLineWidth100pt,
        wdLineWidth150pt,
        wdLineWidth225pt,
        wdLineWidth300pt,
        wdLineWidth450pt,
        wdLineWidth600pt
    }

    /// <summary>A colour as Word packs it (red + green * 256 + blue * 65536); the project casts it from that number.</summary>
    public enum WdColor
    {
        wdColorBlue = 16711680
    }
}
