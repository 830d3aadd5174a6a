/*
 * Writes the given document bytes to a temporary file, opens it in Word through COM interop and
 * appends a bordered stamp paragraph after the last section's text. It then saves the result in
 * Word document format at the same path, quits Word and returns that path. Each call starts its
 * own Word instance, and the two fields are replaced on every call.
 */
using System;
using System.IO;
using Microsoft.Office.Interop.Word;
using _Application = Microsoft.Office.Interop.Word._Application;
using _Document = Microsoft.Office.Interop.Word._Document;

namespace Velvotra.RegionDLL
{
    public class MailDoc
    {
        public MailDoc()
        {
        }

        Application Word_App;
        Document Word_doc;
        static object missing = System.Reflection.Missing.Value;

        /// <summary>
        /// Ставит в конце документа штамп и сохраняет новый документ во временную папку
        /// </summary>
        /// <param name="Stamp">Текст штампа</param>
        /// <param name="Document">Байтовое представление документа</param>
        /// <param name="DocumentName">Имя документа</param>
        /// <returns>Полное имя файла</returns>
        public string StampOnAttachment(string Stamp, byte[] Document, string DocumentName)
        {
            Word_App = new ApplicationClass();
            Word_doc = new DocumentClass();

            Documents w_App = Word_App.Documents;
            // GetTempFileName creates an empty file. The document's extension is appended to its
            // path, so the data goes to a second file, and the empty one is deleted at the end.
            // With no extension the two paths match, and that file is overwritten and kept.
            var tempFile = Path.GetTempFileName();
            var file = tempFile + Path.GetExtension(DocumentName);
            object ofile = file;
            object format = Microsoft.Office.Interop.Word.WdOpenFormat.wdOpenFormatRTF;
            // The comparison is case-sensitive, so only a lowercase ".rtf" is opened as RTF.
            if (!Path.GetExtension(DocumentName).Equals(".rtf"))
                format = Microsoft.Office.Interop.Word.WdOpenFormat.wdOpenFormatDocument;
            FileStream fileStream = new FileStream(ofile.ToString(), FileMode.Create);
            fileStream.Write(Document, 0, Document.Length);
            fileStream.Close();
            Word_doc = w_App.Open2000(ref ofile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref format, ref missing, ref missing);
            
            Section last_Sec = Word_doc.Sections[Word_doc.Sections.Count];
            // One character before the section's end puts the range ahead of its final paragraph
            // mark.
            object end = last_Sec.Range.End - 1;
            Range r = Word_doc.Range(ref end, ref end);
            object offset = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
            object count = 1;
            object offset2 = Stamp.Length + 1;

            r.MoveStart(ref offset, ref count);
            r.MoveEnd(ref offset, ref offset2);
            object defaultStyle = r;
            Word_doc.Paragraphs.Add(ref defaultStyle);

            r.Text = "\r\n\r\n" + Stamp;
            // The bordered range starts two characters into the inserted text, so it skips the
            // first of the two leading line breaks.
            end = r.Start + 2;
            object end2 = r.End;
            Range r2 = Word_doc.Range(ref end, ref end2);

            r2.Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderBottom].Visible = true;
            r2.Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderLeft].Visible = true;
            r2.Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderRight].Visible = true;
            r2.Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderTop].Visible = true;
            format = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatDocument;
            Word_doc.SaveAs(ref ofile, ref format, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            
            object doNotSaveChanges = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
            // Quitting without saving discards nothing here, because SaveAs has already written
            // the file.
            Word_App.Quit(ref doNotSaveChanges, ref missing, ref missing);
            if (file != tempFile)
                File.Delete(tempFile);

            return ofile.ToString();

        }
    }
}
