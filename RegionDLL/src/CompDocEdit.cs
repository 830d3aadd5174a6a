/*
 * Post-processes Word files through Office automation and reads bookmark names through the
 * rich-edit server. InsertFootnote opens one Word instance and turns <SN>…</SN> spans into
 * bottom-of-page footnotes holding the inner text. It then passes the same instance and document
 * to SetBoldOrItalicFont, which replaces <i>…</i> and <b>…</b> markup with italic or bold
 * formatting, and finally refreshes table-of-contents page numbers and saves. Both tag passes rely
 * on FindEndOfTag, which moves the shared Selection onto the closing tag, so each loop must reset
 * Find.Text before its next search. ReadBookmarksFromDoc works on its own and lists bookmark
 * names.
 */
using System;
using System.IO;

using DevExpress.XtraRichEdit;

using Word = Microsoft.Office.Interop.Word;

namespace Velvotra.RegionDLL
{
	/// <summary>
	/// Редактирование документа закупки
	/// </summary>
	public static class CompDocEdit
    {
        /// <summary>
        /// Вставка сносок (используется вместе <SN> и </SN>)
        /// </summary>
        /// <param name="WordFileName">Файл Word</param>
        public static void InsertFootnote(string WordFileName)
        {
            // Both stay null until created, so the finally block can tell what exists and close
            // only that.
            Word.Application oWord = null;
            Word.Document oDoc = null;
            try
            {
                oWord = new Word.Application();
                oDoc = oWord.Documents.Open(WordFileName);
                oDoc.Activate();

                // Find wraps to the document start (wdFindContinue), so it keeps finding tags
                // until none remain; deleting each processed span is what lets the loop end.
                oWord.Selection.Find.Text = "<SN>";
                oWord.Selection.Find.Forward = true;
                oWord.Selection.Find.Wrap = Word.WdFindWrap.wdFindContinue;

                int CPos = 1;
                int EPos = 0;
                string TagText = "";

                while (oWord.Selection.Find.Execute())
                {
                    // CPos is the start of the <SN> just found. FindEndOfTag then moves the
                    // selection to the next </SN>, and because that search also wraps, a closing
                    // tag found before CPos fails the EPos > CPos test.
                    CPos = oWord.Selection.Start;
                    TagText = "";
                    EPos = FindEndOfTag(oWord, "</SN>");
                    // When a matching </SN> is not found after the tag, nothing is deleted and the
                    // search stops.
                    if (EPos > 0 && EPos > CPos)
                    {
                        oWord.Selection.Start = CPos;
                        // The selection is widened to cover the whole span; 5 is the length of
                        // </SN>.
                        oWord.Selection.End = EPos + 5;
                        TagText = oWord.Selection.Text; // Получить весь текст <SN> сноски </SN>,                                    
                        // Cutting 4 characters for <SN> and 9 for both tags keeps only the inner
                        // text: "<SN>abc</SN>" has length 12, so Substring(4, 3) gives "abc".
                        TagText = TagText.Substring(4, TagText.Length - 9); // потом обрезать его  

                        oWord.Selection.Delete(); // Удалить <SN> сноска </SN> 

                        // After Delete the selection sits where the span was, so the footnote
                        // reference lands at that spot. These options are reapplied for every
                        // footnote.
                        oWord.Selection.FootnoteOptions.Location = Word.WdFootnoteLocation.wdBottomOfPage; //Параметры сноски
                        oWord.Selection.FootnoteOptions.NumberingRule = Word.WdNumberingRule.wdRestartContinuous;
                        oWord.Selection.FootnoteOptions.StartingNumber = 1;
                        oWord.Selection.FootnoteOptions.NumberStyle = Word.WdNoteNumberStyle.wdNoteNumberStyleArabic;

                        //  Добавить текст в сноску
                        Word.Footnote newnote = oWord.Selection.Footnotes.Add(oWord.Selection.Range, "", TagText);
                        // The footnote text takes the font found at the insertion point and is
                        // justified.
                        newnote.Range.Font = oWord.Selection.Font;
                        newnote.Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphJustify;
                    }
                    else
                    {
                        break;
                    }
                    // FindEndOfTag left Find.Text set to </SN>, so the opening tag must be
                    // restored before the next Execute.
                    oWord.Selection.Find.Text = "<SN>";
                }
				// Установим полужирный и курсив в таблицах #11063
				SetBoldOrItalicFont("", oWord, oDoc);

				//Обновить все оглавления в документе
				for (int i = 1; i <= oDoc.TablesOfContents.Count; i++)
                {
                    // TablesOfContents is a 1-based COM collection, hence i runs from 1 to Count
                    // inclusive. The update runs after all text edits, so the numbers reflect the
                    // final layout.
                    oDoc.TablesOfContents[i].UpdatePageNumbers();
                }
                
                // Only this Save writes the results. The markup pass above received the open
                // instance and an empty file name, so it neither saved nor closed anything, and
                // its return value is not checked.
                oDoc.Save();                

            }
            finally
            {
                // The document is closed and Word is quit even after an error, so no Word process
                // is left running; the error itself reaches the caller. A document that failed to
                // open is not closed.
                oDoc?.Close();
                oWord?.Quit();
                oDoc = null;
                oWord = null;
            }
        }

        /// <summary>
        /// Возвращает начальный индекс тэга тэга (или -1)
        /// </summary>
        private static int FindEndOfTag(Word.Application oWord, string TagFindText = "</SN>")
        {
            // The search moves the shared Selection onto the match, so the caller gets the closing
            // tag's start and finds the selection sitting on it. The find settings made here stay
            // in force for the caller's next Execute.
            oWord.Selection.Find.Text = TagFindText;
            oWord.Selection.Find.Forward = true;
            oWord.Selection.Find.Wrap = Word.WdFindWrap.wdFindContinue;
            if(oWord.Selection.Find.Execute())
            {
                return oWord.Selection.Start;
            }
            return -1;
        }


		/// <summary>
		/// Установим полужирный и курсив в таблицах #11063
		/// </summary>
		/// <param name="WordFileName">Путь к документу</param>
		/// <param name="oWord">Экземпляр класса обработки документов</param>
		/// <param name="oDoc">Открытый документ в котором требуется установить полужирный и курсив</param>
		private static bool SetBoldOrItalicFont(string WordFileName = "", Word.Application oWord = null, Word.Document oDoc = null)
        {
            // Word and the document are created only when not supplied, and finally closes or
            // quits only what was created here; supplied objects stay open for the caller.
            bool bCreateWord = oWord == null;
            bool bCreateDoc = oDoc == null;
            bool bProcessed = true;
            try
            {
                if (bCreateWord)  oWord = new Word.Application();
                if (bCreateDoc)   oDoc = new Word.Document();

                // A non-empty file name opens that file into oDoc, and the finally block then
                // saves it.
                if (WordFileName.Length > 0)
                {
                    oDoc = oWord.Documents.Open(WordFileName);
                }

                oDoc.Activate();

                // Italic markup is processed across the whole document first, then bold, and each
                // pass starts a fresh open-tag search.
                string[] FindTexts = { "i", "b" };
                int iFTCount = 0;
                string strFindOpenTag = "";
                string strFindCloseTag = "";
                for (iFTCount = 0; iFTCount < FindTexts.Length; iFTCount++)
                {
                    strFindOpenTag = "<" + FindTexts[iFTCount] + ">";
                    strFindCloseTag = "</" + FindTexts[iFTCount] + ">";
                    oWord.Selection.Find.Text = strFindOpenTag;
                    oWord.Selection.Find.Forward = true;
                    oWord.Selection.Find.Wrap = Word.WdFindWrap.wdFindContinue;
                    int CPos = 1;
                    int EPos = 0;

                    while (oWord.Selection.Find.Execute())
                    {
                        CPos = oWord.Selection.Start;
                        EPos = FindEndOfTag(oWord, strFindCloseTag);
                        if (EPos > 0 && EPos > CPos)
                        {
                            // Formatting covers only the text between the tags: from just after
                            // the open tag to the start of the close tag.
                            oWord.Selection.Start = CPos + strFindOpenTag.Length;
                            oWord.Selection.End = EPos;
                            if (FindTexts[iFTCount] == "i")
                            {
                                oWord.Selection.Font.Italic = 9999998;
                            }
                            if (FindTexts[iFTCount] == "b")
                            {
                                oWord.Selection.Font.Bold = 9999998;
                            }
                            // The open tag is deleted first, which shifts the close tag left by
                            // the open tag's length. For "<b>x</b>" with CPos 0 and EPos 4, the
                            // close tag then spans 1 to 5, which is EPos - 3 to EPos + 4 - 3.
                            oWord.Selection.Start = CPos;
                            oWord.Selection.End = CPos + strFindOpenTag.Length;
                            oWord.Selection.Delete();
                            oWord.Selection.Start = EPos - strFindOpenTag.Length;
                            oWord.Selection.End = EPos + strFindCloseTag.Length - strFindOpenTag.Length;
                            oWord.Selection.Delete();
                        }
                        else
                        {
                            // A missing or earlier closing tag ends the pass for this tag kind, so
                            // any remaining open tags of that kind stay in the text.
                            break;
                        }
                        oWord.Selection.Find.Text = strFindOpenTag;
                    }
                    oWord.Selection.Range.Start = CPos;
                }

            }
            catch
            {
                // Any failure makes the method return false, and the save and cleanup in finally
                // still run.
                bProcessed = false;
            }
            finally
            {
                if (WordFileName.Length > 0)
                {
                    oDoc.Save();
                }
                if (bCreateDoc)
                {
                    oDoc.Close();
                    oDoc = null;
                }
                if (bCreateWord)
                {
                    oWord.Quit();
                    oWord = null;
                }
            }
            return bProcessed;
        }


        /// <summary>
        /// Чтение закладок документа
        /// </summary>
        public static string ReadBookmarksFromDoc(string WordFileName)
        {
            string Extension = Path.GetExtension(WordFileName);
            string Bookmarks = "";

            // The extension check is case-sensitive; any other extension returns an empty string
            // without loading the file.
            if (Extension != ".rtf" && Extension != ".doc" && Extension != ".docx")
            {
                return Bookmarks;
            }

            using (RichEditDocumentServer wordProcessor = new RichEditDocumentServer())
            {
                wordProcessor.LoadDocument(WordFileName);
                DevExpress.XtraRichEdit.API.Native.Document doc = wordProcessor.Document;

                if (doc.Bookmarks.Count == 0)
                {
                    return Bookmarks;
                }

                foreach (DevExpress.XtraRichEdit.API.Native.Bookmark bookmark in doc.Bookmarks)
                {
                    // Не выгружать закладки имеющие префикс _
                    if (bookmark.Name.Substring(0, 1) != "_")
                    {
                        // Each name is followed by a newline, so bookmarks A and B give "A\nB\n".
                        // An empty result means an unsupported extension, no bookmarks, or only
                        // names starting with _.
                        Bookmarks += bookmark.Name + "\n";
                    }
                }
                return Bookmarks;
            }
        }
    }
}
