// Stands in for the DevExpress suite (DevExpress.XtraRichEdit word processing), not the real library: only the members the project uses.
// The stand-in reads and writes no document files: a loaded document is empty (no bookmarks).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat { Rtf, OpenXml, Doc }

    public class RichEditDocumentServer : IDisposable
    {
        private readonly Document document = new Document();
        public Document Document { get { return document; } }
        public void LoadDocument(string fileName) { }
        public void LoadDocument(string fileName, DocumentFormat documentFormat) { }
        public void SaveDocument(string fileName, DocumentFormat documentFormat) { }
        public void ExportToPdf(Stream stream) { }
        public void Dispose() { }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    public enum TableBorderLineStyle { None, Single }
    public enum UnderlineType { None }
    public enum WidthType { FiftiethsOfPercent }

    public delegate void TableCellProcessorDelegate(TableCell cell, int rowIndex, int cellIndex);

    public class DocumentPosition
    {
    }

    public class DocumentRange
    {
        public DocumentRange(DocumentPosition start) { Start = start; }
        public DocumentPosition Start { get; private set; }
    }

    public class Bookmark
    {
        public Bookmark(string name, DocumentRange range) { Name = name; Range = range; }
        public string Name { get; private set; }
        public DocumentRange Range { get; private set; }
    }

    public class CharacterProperties
    {
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
        public UnderlineType? Underline { get; set; }
    }

    public class TableBorder
    {
        public TableBorderLineStyle LineStyle { get; set; }
        public float LineThickness { get; set; }
    }

    public class TableBorders
    {
        private readonly TableBorder left = new TableBorder(), right = new TableBorder(), top = new TableBorder(), bottom = new TableBorder();
        private readonly TableBorder insideHorizontalBorder = new TableBorder(), insideVerticalBorder = new TableBorder();
        public TableBorder Left { get { return left; } }
        public TableBorder Right { get { return right; } }
        public TableBorder Top { get { return top; } }
        public TableBorder Bottom { get { return bottom; } }
        public TableBorder InsideHorizontalBorder { get { return insideHorizontalBorder; } }
        public TableBorder InsideVerticalBorder { get { return insideVerticalBorder; } }
    }

    public class TableCell
    {
        public TableCell(DocumentRange range) { Range = range; }
        public DocumentRange Range { get; private set; }
        public WidthType PreferredWidthType { get; set; }
        public float PreferredWidth { get; set; }
    }

    /// <summary>A table of rowCount x columnCount cells, all at the position it was inserted at.</summary>
    public class Table
    {
        private readonly TableCell[,] cells;
        private readonly TableBorders borders = new TableBorders();

        public Table(DocumentPosition pos, int rowCount, int columnCount)
        {
            cells = new TableCell[rowCount, columnCount];
            for (int r = 0; r < rowCount; r++)
                for (int c = 0; c < columnCount; c++)
                    cells[r, c] = new TableCell(new DocumentRange(pos));
        }

        public TableBorders Borders { get { return borders; } }
        public TableCell Cell(int row, int column) { return cells[row, column]; }

        public void ForEachCell(TableCellProcessorDelegate cellProcessor)
        {
            for (int r = 0; r < cells.GetLength(0); r++)
                for (int c = 0; c < cells.GetLength(1); c++)
                    cellProcessor(cells[r, c], r, c);
        }
    }

    public class Document
    {
        private readonly List<Bookmark> bookmarks = new List<Bookmark>();
        public IList<Bookmark> Bookmarks { get { return bookmarks; } }
        public DocumentRange Range { get { return new DocumentRange(new DocumentPosition()); } }

        /// <summary>
        /// No text is inserted; the returned range only holds the given position, unlike the real
        /// document, which inserts the text and returns its range.
        /// </summary>
        public DocumentRange InsertText(DocumentPosition pos, string text) { return new DocumentRange(pos); }
        public Table InsertTable(DocumentPosition pos, int rowCount, int columnCount) { return new Table(pos, rowCount, columnCount); }
        /// <summary>
        /// The image is ignored and nothing is added to the document.
        /// </summary>
        public void InsertImage(DocumentPosition pos, Image image) { }
        public void RemoveBookmark(Bookmark bookmark) { bookmarks.Remove(bookmark); }
        /// <summary>
        /// Each call gives a fresh properties object, and EndUpdateCharacters applies nothing, so
        /// bold, italic and underline settings are lost, unlike the real document, which formats
        /// the range.
        /// </summary>
        public CharacterProperties BeginUpdateCharacters(DocumentRange range) { return new CharacterProperties(); }
        public void EndUpdateCharacters(CharacterProperties properties) { }
        /// <summary>
        /// The content is not appended; the document stays empty.
        /// </summary>
        public void AppendDocumentContent(DocumentRange range) { }
    }
}
