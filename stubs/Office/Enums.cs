// Stands in for Microsoft Word's interop (Microsoft.Office.Interop.Word, a host program): only the enum members the project uses.
namespace Microsoft.Office.Interop.Word
{
    public enum WdBookmarkSortBy { wdSortByName }
    public enum WdBorderType { wdBorderBottom, wdBorderLeft, wdBorderRight, wdBorderTop }
    public enum WdBreakType { wdSectionBreakNextPage }
    public enum WdFindWrap { wdFindContinue }
    public enum WdFootnoteLocation { wdBottomOfPage }
    public enum WdNoteNumberStyle { wdNoteNumberStyleArabic }
    public enum WdNumberingRule { wdRestartContinuous }
    public enum WdOpenFormat { wdOpenFormatAuto, wdOpenFormatDocument, wdOpenFormatRTF }
    public enum WdParagraphAlignment { wdAlignParagraphLeft, wdAlignParagraphCenter, wdAlignParagraphRight, wdAlignParagraphJustify }
    public enum WdRulerStyle { wdAdjustFirstColumn }
    /// <summary>
    /// Values here count up from zero, but Word's interop gives wdFormatRTF the value 6, so cast
    /// numbers differ.
    /// </summary>
    public enum WdSaveFormat { wdFormatDocument, wdFormatRTF }
    public enum WdSaveOptions { wdDoNotSaveChanges }
    public enum WdUnderline { wdUnderlineNone }
    public enum WdUnits { wdCharacter }
}
