// Stands in for Microsoft Word's interop (Microsoft.Office.Interop.Word, a host program): only the types and members the project calls. Plain members, no COM.
namespace Microsoft.Office.Interop.Word
{
    public interface _Application
    {
        Documents Documents { get; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface _Document
    {
        Bookmarks Bookmarks { get; }
        bool Saved { get; set; }
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface ApplicationEvents2_Event { }

    public class Application : _Application
    {
        public Documents Documents { get; set; }
        public Selection Selection { get; set; }
        /// <summary>
        /// Quit does nothing in this stub, unlike Word, which closes the application.
        /// </summary>
        public void Quit() { }
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class ApplicationClass : Application { }

    public class Document : _Document
    {
        public Range Content { get; set; }
        public Bookmarks Bookmarks { get; set; }
        public bool Saved { get; set; }
        public Tables Tables { get; set; }
        public Sections Sections { get; set; }
        public Paragraphs Paragraphs { get; set; }
        public TablesOfContents TablesOfContents { get; set; }
        /// <summary>
        /// Returns null in this stub, where Word returns the Range between the two positions.
        /// </summary>
        public Range Range(ref object Start, ref object End) { return null; }
        public void Activate() { }
        /// <summary>
        /// Save, Close and SaveAs write and close nothing in this stub, unlike Word, which saves or
        /// closes the document.
        /// </summary>
        public void Save() { }
        public void Close() { }
        void _Document.Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
            ref object LineEnding, ref object AddBiDiMarks) { }
    }

    public class DocumentClass : Document { }

    public class Documents
    {
        public int Count { get; set; }
        /// <summary>
        /// Opens nothing and returns null, unlike Word, which loads the file and returns its
        /// Document.
        /// </summary>
        public Document Open(object FileName) { return null; }
        public Document Open2000(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible) { return null; }
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class Section
    {
        public Range Range { get; set; }
    }

    public class Sections
    {
        public int Count { get; set; }
        /// <summary>
        /// Every index gives null in this stub, where Word returns the section at that one-based
        /// index.
        /// </summary>
        public Section this[int Index] { get { return null; } }
    }

    public class Range
    {
        public int Start { get; set; }
        public int End { get; set; }
        public string Text { get; set; }
        public int Bold { get; set; }
        public Font Font { get; set; }
        public Borders Borders { get; set; }
        public Bookmarks Bookmarks { get; set; }
        public Paragraphs Paragraphs { get; set; }
        public ParagraphFormat ParagraphFormat { get; set; }
        /// <summary>
        /// MoveStart, MoveEnd and Delete change nothing and return 0 in this stub, where Word
        /// returns the number of units moved or deleted.
        /// </summary>
        public int MoveStart(ref object Unit, ref object Count) { return 0; }
        public int MoveEnd(ref object Unit, ref object Count) { return 0; }
        public int Delete(ref object Unit, ref object Count) { return 0; }
        public void InsertParagraphAfter() { }
        public void InsertBreak(ref object Type) { }
    }

    public class Paragraphs
    {
        public int Count { get; set; }
        public Paragraph this[int Index] { get { return null; } }
        public Paragraph Add(ref object Range) { return null; }
    }

    public class Paragraph
    {
        public Range Range { get; set; }
    }

    public class ParagraphFormat
    {
        public float SpaceAfter { get; set; }
        public WdParagraphAlignment Alignment { get; set; }
    }

    public class Borders
    {
        public int Enable { get; set; }
        public Border this[WdBorderType Index] { get { return null; } }
    }

    public class Border
    {
        public bool Visible { get; set; }
    }

    public class Bookmark
    {
        public string Name { get; set; }
        public Range Range { get; set; }
        public void Delete() { }
    }

    public class Bookmarks : System.Collections.IEnumerable
    {
        public WdBookmarkSortBy DefaultSorting { get; set; }
        /// <summary>
        /// Always false here, and the enumerator yields no bookmarks, whatever names Word would
        /// find in the document.
        /// </summary>
        public bool Exists(string Name) { return false; }
        public System.Collections.IEnumerator GetEnumerator() { return new Bookmark[0].GetEnumerator(); }
    }

    public class Font
    {
        public int Bold { get; set; }
        public int Italic { get; set; }
        public float Size { get; set; }
        public WdUnderline Underline { get; set; }
    }

    public class Selection
    {
        public int Start { get; set; }
        public int End { get; set; }
        public string Text { get; set; }
        public Range Range { get; set; }
        public Font Font { get; set; }
        public Find Find { get; set; }
        public FootnoteOptions FootnoteOptions { get; set; }
        public Footnotes Footnotes { get; set; }
        public int Delete() { return 0; }
    }

    public class Find
    {
        public string Text { get; set; }
        public bool Forward { get; set; }
        public WdFindWrap Wrap { get; set; }
        /// <summary>
        /// Always false in this stub, so no search ever matches, unlike Word, which returns true
        /// when the text is found.
        /// </summary>
        public bool Execute() { return false; }
    }

    public class FootnoteOptions
    {
        public WdFootnoteLocation Location { get; set; }
        public WdNumberingRule NumberingRule { get; set; }
        public int StartingNumber { get; set; }
        public WdNoteNumberStyle NumberStyle { get; set; }
    }

    public class Footnotes
    {
        public Footnote Add(Range Range, object Reference, object Text) { return null; }
    }

    public class Footnote
    {
        public Range Range { get; set; }
    }

    public class TablesOfContents
    {
        public int Count { get; set; }
        public TableOfContents this[int Index] { get { return null; } }
    }

    public class TableOfContents
    {
        public void UpdatePageNumbers() { }
    }

    public class Table
    {
        public Range Range { get; set; }
        public Borders Borders { get; set; }
        public Columns Columns { get; set; }
        public Rows Rows { get; set; }
        public Cell Cell(int Row, int Column) { return null; }
    }

    public class Tables
    {
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior) { return null; }
    }

    public class Cell
    {
        public Range Range { get; set; }
        public Borders Borders { get; set; }
        public void Merge(Cell MergeTo) { }
    }

    public class Row
    {
        public int Index { get; set; }
    }

    public class Rows
    {
        public Row Last { get; set; }
    }

    public class Column
    {
        public void SetWidth(float ColumnWidth, WdRulerStyle RulerStyle) { }
    }

    public class Columns
    {
        public Column First { get; set; }
        public Column this[int Index] { get { return null; } }
    }
}
