/*
 * Fills bookmarks in Word templates with values from DataSet tables through Office interop, then
 * saves the result. For every bookmark, both public methods look for the row of the
 * "Comp_Head_FatedWords" table whose ViewName equals the bookmark name and act on its FieldType,
 * Name and fldData columns. A "table" field becomes a Word table, or one joined text line, built
 * from the DataTable that Name points to; any other field inserts fldData as text after the
 * bookmark. CreateDocData does this for every template listed in the "CompWordDoc" table, which it
 * opens from the Documents folder beside the executable. CreateCompetitionDocumentData handles one
 * given path and also knows a "multitable" field type and the пред_тзэа layout. Each method starts
 * its own Word instance, saves over the file it opened and quits Word at the end; RndForLastSmb
 * formats quantities for the пред_лоты_сми text line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Linq;

using System.Reflection;

//Библиотеки для работы с форматом MS Office
using Microsoft.Office.Interop.Word;

namespace Velvotra.RegionDLL
{
    /// <summary>
    /// Keeps no per-instance state apart from the shared static missing value: each call creates,
    /// uses and quits its own Word application, so calls made one after another do not share any
    /// documents.
    /// </summary>
    public class CompDoc
    {
        /// <summary>
        /// Missing.Value is passed by reference for each optional COM parameter, so Word applies
        /// its own default for that argument. It is shared by both methods and is never reassigned.
        /// </summary>
        private static object missing = Missing.Value;

        /// <summary>
        /// Fills the templates listed in the "CompWordDoc" table of word_ds. Each document opened is
        /// saved before Word is closed.
        /// </summary>
        public void CreateDocData(DataSet word_ds)
        {
            // Declared outside the try so the Documents collection, the row loop and the final
            // Quit can all reach the Word instance created inside it.
            Microsoft.Office.Interop.Word.Application word = null;
            Document doc = null;
            try
            {
                //Создаем ссылки на приложение и документ Word
                word = new Microsoft.Office.Interop.Word.ApplicationClass();
                // This placeholder object is replaced by the document returned from each Open2000
                // call; only those opened documents are edited and saved.
                doc = new Microsoft.Office.Interop.Word.DocumentClass();
            }
            catch (Exception eerr)
            {
                Console.WriteLine("Can't create a word document " + eerr.ToString());
            }
            // One Documents collection serves every row: each template is opened into the same
            // Word instance and stays open until Quit closes them all at the end.
            Microsoft.Office.Interop.Word.Documents docs = word.Documents;

            //Обработка: загружаем каждый документ из DataSet'а в отдельности, выполняем в нем замены и сохраняем.
            //Цикл: для каждой строки таблицы с документами
            if (docs == null)
                Console.WriteLine("Docs is null");
            else
                Console.WriteLine("Docs exists:" + docs.Count);
            // The interop methods take their arguments by reference as object, so the path and the
            // format are kept in object variables and reassigned for each row.
            object filename = "";
            // Overwritten for every row before the document is opened, so this starting value only
            // fixes the variable's type for the ref argument.
            object odoc_format = WdOpenFormat.wdOpenFormatRTF;

            // Each row with a file is opened and filled from its path under Documents beside the
            // executable, and is saved under its own file name.
            foreach (DataRow repl_row in word_ds.Tables["CompWordDoc"].Rows)
            {
                // Only rows that pass this test are opened. The path itself comes from FileName,
                // and DocFile is not read anywhere else in this method.
                if (repl_row != null && repl_row["DocFile"] != null)
                {
                    // Builds the template path from the executable's folder: with StartupPath X
                    // and FileName t.rtf, the file that is opened and later overwritten is
                    // X\Documents\t.rtf.
                    filename = System.Windows.Forms.Application.StartupPath + @"\Documents\" + repl_row["FileName"].ToString();

                    // The extension test below is case-sensitive: only a name ending exactly in
                    // .rtf opens as RTF, while .RTF, .doc or any other ending opens in Word
                    // document format.
                    try
                    {
                        // Указываем формат нашего документа
                        if (Path.GetExtension(repl_row["FileName"].ToString()) == ".rtf")
                            odoc_format = WdOpenFormat.wdOpenFormatRTF;
                        else
                            odoc_format = WdOpenFormat.wdOpenFormatDocument;

                        // When opening fails the error is shown and the row is skipped.
                        doc = docs.Open2000(ref filename, ref missing,
                            ref missing, ref missing, ref missing,
                            ref missing, ref missing,
                            ref missing, ref missing, ref odoc_format,
                            ref missing, ref missing);
                    }
                    catch (Exception err)
                    {
                        // The Word exception text goes into a modal message box, so work on the
                        // remaining rows waits until the user closes it.
                        string errstr = "Reopening the document with contents from the database failed with the following message:\n" + err.Message;
                        System.Windows.Forms.MessageBox.Show(errstr, "Reopen Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        doc = null;
                        continue;
                    }

                    // DocData only decides whether bookmarks are filled; its text is never
                    // inserted. When DocData is null or empty, the template is still opened and
                    // then saved again in Word document format without any edits.
                    if (!repl_row.IsNull("DocData") && (string)repl_row["DocData"] != String.Empty)
                    {
                        // создаем объект документа  
                        Range aRange = doc.Content;
                        Bookmark oBookMark;

                        aRange.Bookmarks.DefaultSorting = WdBookmarkSortBy.wdSortByName;
                        //Цикл: для каждой закладки в документе
                        foreach (Bookmark singleBookmark in aRange.Bookmarks.Cast<Bookmark>().ToList())
                        {
                            // singleBookmark comes from a List copied from the COM collection
                            // before the loop, so neither deleting bookmarks at the end of each
                            // pass nor replacing ranges with tables changes the set of bookmarks
                            // visited.
                            oBookMark = (Bookmark)singleBookmark;
                            string strBookMarkValue;
                            // The name is copied before any edit, so the Exists test and the error
                            // message can still use it after the area around the bookmark has been
                            // rewritten.
                            strBookMarkValue = oBookMark.Name;
                            //Поиск этого поля в таблице с полями
                            if (word_ds.Tables["Comp_Head_FatedWords"].Select("ViewName='" + oBookMark.Name + "'").Length != 0)
                            {
                                // The same filter runs twice, once as a test and once to keep the
                                // rows. Only tbl[0] is used afterwards, so further rows with the
                                // same ViewName have no effect.
                                DataRow[] tbl = word_ds.Tables["Comp_Head_FatedWords"].Select("ViewName='" + oBookMark.Name + "'");

                                //If FieldType=table - то делаем таблицу 
                                //Если в таблице с полями в качестве имени поля указано имя существующей таблицы:
                                try
                                {
                                    // FieldType "table" means that Name holds the name of a
                                    // DataTable in word_ds, and the bookmark name in lower case
                                    // picks the layout. Any other FieldType, including an empty
                                    // one, goes to the plain text branch further down.
                                    if (tbl[0]["FieldType"].ToString() == "table")
                                    {
                                        // A missing or empty source table leaves the bookmark
                                        // untouched: continue also skips the Delete step at the
                                        // end, so the bookmark stays in the saved document.
                                        if (!word_ds.Tables.Contains(tbl[0]["Name"].ToString()))
                                            continue;
                                        if (word_ds.Tables[tbl[0]["Name"].ToString()].Rows.Count == 0)
                                            continue;

                                        // This bookmark gets one running text line instead of a
                                        // Word table: one entry per distinct lot number, holding
                                        // the lot's details and its sum.
                                        if (oBookMark.Name.ToLower() == "пред_лоты_сми")
                                        {
                                            Range lRange = oBookMark.Range;
                                            int currentattr = 1;
                                            string nstrings = "";
                                            if (oBookMark.Name.Substring(0, 2) == "ф_")
                                                currentattr = 0;

                                            // start is the bookmark's end. The one-character range
                                            // after it is read into lastsymb before anything is
                                            // inserted, so the character that followed the
                                            // bookmark is known.
                                            object start = oBookMark.Range.End;
                                            object end = oBookMark.Range.End + 1;
                                            string lastsymb = doc.Range(ref start, ref end).Text;

                                            // Moving end back to the bookmark end makes start..end
                                            // an empty range, so the line below is inserted right
                                            // after the bookmark and the bookmark's own text is
                                            // kept.
                                            end = oBookMark.Range.End;


                                            #region Создание временной таблицы с заполненной номенклатурой без повторов

                                            // Lots gets one row per distinct N value of the source
                                            // table, taking the name and the sum from the first
                                            // source row with that number. Example: source rows
                                            // with N 1, 1 and 2 give Lots rows 1 and 2; the second
                                            // row with N 1 adds nothing here, but its columns are
                                            // still listed later through the per-lot Select.
                                            DataTable table = new DataTable("Lots");
                                            table.Columns.Add("LotN");
                                            table.Columns.Add("LotName");
                                            table.Columns.Add("LotSumm");

                                            table.AcceptChanges();

                                            foreach (DataRow frw in word_ds.Tables[tbl[0]["Name"].ToString()].Rows)
                                            {
                                                // The duplicate test is a DataTable filter
                                                // expression built from the N value as text, so N
                                                // has to form a valid literal in that expression.
                                                if (table.Select("LotN=" + frw["N"]).Length == 0)
                                                {
                                                    DataRow r = table.NewRow();
                                                    r["LotN"] = frw["N"];
                                                    r["LotName"] = frw["Название лота"];
                                                    r["LotSumm"] = frw["Сумма"];
                                                    table.Rows.Add(r);
                                                }
                                            }

                                            #endregion

                                            #region Вставка номенклатурных строчек

                                            // Builds the line lot by lot: the first lot starts
                                            // with "№ " and later lots with ". № ", followed by
                                            // the number and the name, then every source row of
                                            // that lot, then the lot sum.
                                            foreach (DataRow frw in table.Rows)
                                            {
                                                if (nstrings == "")
                                                    nstrings += "№ ";
                                                else
                                                    nstrings += ". № ";
                                                nstrings += frw["LotN"].ToString() + " " + frw["LotName"].ToString();

                                                // Each source row with this N adds its columns in
                                                // table order, each after ", ", leaving out the
                                                // number, name, sum and the two id columns. Example:
                                                // lot 1 named A, with one row whose remaining
                                                // columns are a unit "kg" and Количество "2,50", and
                                                // with sum 100, becomes "№ 1 A, kg, 2.5, 100".
                                                foreach (DataRow dr in word_ds.Tables[tbl[0]["Name"].ToString()].Select("N=" + frw["LotN"].ToString()))
                                                {

                                                    foreach (DataColumn drc in word_ds.Tables[tbl[0]["Name"].ToString()].Columns)
                                                    {
                                                        // Количество goes through RndForLastSmb, so its
                                                        // value needs a comma with integer digits on both
                                                        // sides; otherwise the exception ends this bookmark
                                                        // in the catch below.
                                                        if (drc.ColumnName == "Количество")
                                                            nstrings += ", " + RndForLastSmb(dr[drc.ColumnName].ToString());
                                                        else
                                                            if (drc.ColumnName != "Сумма"
                                                            && drc.ColumnName != "N"
                                                            && drc.ColumnName != "Название лота"
                                                            && drc.ColumnName != "Lot_Id"
                                                            && drc.ColumnName != "Lot_Pos_Id"
                                            )
                                                                nstrings += ", " + dr[drc.ColumnName].ToString();
                                                    }
                                                }
                                                nstrings += ", " + frw["LotSumm"].ToString();

                                            }
                                            // Inserts the whole line at the empty range after the
                                            // bookmark; the position variables are then moved onto
                                            // the inserted text.
                                            doc.Range(ref start, ref end).Text = nstrings;
                                            // Trace with the bookmark ending at 40 and a
                                            // 25-character line: the text takes 40..65, start
                                            // becomes 65, tempstart 40 and end 66. start..end is
                                            // then the character that followed the bookmark, now
                                            // pushed behind the new text.
                                            start = (int)end + nstrings.Length;
                                            object tempstart = (int)start - nstrings.Length;
                                            end = (int)start + 1;
                                            // Unless that following character is a paragraph mark,
                                            // it is deleted, so the line runs straight into the
                                            // text that came after it.
                                            if (lastsymb != "\r")
                                            {
                                                object unit = WdUnits.wdCharacter;
                                                object count = 1;
                                                unit = WdUnits.wdCharacter;
                                                count = 1;
                                                doc.Range(ref start, ref end).Delete(ref unit, ref count);
                                            }
                                            // currentattr stays 1 in this branch because the
                                            // bookmark name does not begin with ф_. The inserted
                                            // line therefore loses any italic, bold and underline
                                            // it took from its position.
                                            if (currentattr == 1)
                                            {
                                                doc.Range(ref tempstart, ref start).Font.Italic = 0;
                                                doc.Range(ref tempstart, ref start).Font.Bold = 0;
                                                doc.Range(ref tempstart, ref start).Font.Underline = WdUnderline.wdUnderlineNone;
                                            }

                                            #endregion

                                            // continue jumps past the Exists/Delete step, so this
                                            // bookmark stays in the saved document, in front of
                                            // the inserted line.
                                            continue;
                                        }

                                        // Builds a bordered table with a header row in which the
                                        // Сумма column is moved to the last position through a
                                        // temporary column. It then merges runs of repeated values
                                        // in columns 1, 2 and the last column.
                                        if (oBookMark.Name.ToLower() == "пред_лоты_спецчасть") //коричневая вставка таблицы
                                        {
                                            #region Отслеживание и замена колонки сумма

                                            /*
                                             * Из таблицы берем только Название лота и сумму лота, преобразование - заботится приложение
                                             * */
                                            int SummN = 0;

                                            Range nRange = oBookMark.Range;
                                            // nrows adds one header row to the data rows. ncols is
                                            // counted before the temporary column is added, so it
                                            // matches the cells per row once Сумма is taken out of
                                            // its place and a copy is appended at the end.
                                            int nrows = word_ds.Tables[tbl[0]["Name"].ToString()].Rows.Count + 1;
                                            int ncols = word_ds.Tables[tbl[0]["Name"].ToString()].Columns.Count;
                                            // Tables.Add puts the table at the bookmark's range
                                            // and replaces any text that range holds.
                                            Table ntable = doc.Tables.Add(nRange, nrows, ncols, ref missing, ref missing);
                                            ntable.Range.ParagraphFormat.SpaceAfter = 6;
                                            ntable.Borders.Enable = 1;

                                            // The extra column is added to the source DataTable
                                            // itself and is removed again once the rows are
                                            // written.
                                            word_ds.Tables[tbl[0]["Name"].ToString()].Columns.Add("Сумма лота");
                                            // AcceptChanges on the whole DataSet marks the pending
                                            // changes of every table as accepted, not only those
                                            // of this table.
                                            word_ds.AcceptChanges();

                                            // Header trace for columns N, Название лота, Сумма, X
                                            // and the added Сумма лота: Сумма is skipped and sets
                                            // SummN to 2, so the header cells are N, Название
                                            // лота, X, Сумма лота. SummN is the number of columns
                                            // written before Сумма was reached.
                                            int colnamesN = 0;
                                            foreach (DataColumn nclname in word_ds.Tables[tbl[0]["Name"].ToString()].Columns)
                                            {
                                                if (nclname.ColumnName == "Сумма")
                                                {
                                                    SummN = colnamesN;
                                                    continue;
                                                }
                                                ntable.Cell(1, colnamesN + 1).Range.Text = nclname.ColumnName;
                                                colnamesN++;
                                            }

                                            int rowCount = 2;

                                            foreach (DataRow non in word_ds.Tables[tbl[0]["Name"].ToString()].Rows)
                                            {
                                                // Each row copies its sum into the temporary column,
                                                // so the last table cell, read at index ncols, gets
                                                // the lot sum.
                                                non["Сумма лота"] = non["Сумма"];
                                                for (int i = 0; i < ncols; i++)
                                                {
                                                    // Columns before SummN are read at their own index
                                                    // and later ones at i+1, which steps over Сумма; in
                                                    // the example above the cells are non[0], non[1],
                                                    // non[3] and non[4]. The name comparison here is
                                                    // case-sensitive, while the branch was chosen with
                                                    // ToLower, so a bookmark in other letter case reads
                                                    // non[i+1] for every cell.
                                                    if ((i < SummN && oBookMark.Name == "ПРЕД_Лоты") || (i < SummN && oBookMark.Name == "ПРЕД_Лоты_СпецЧасть"))
                                                        ntable.Cell(rowCount, i + 1).Range.Text = non[i].ToString();
                                                    else
                                                        ntable.Cell(rowCount, i + 1).Range.Text = non[i + 1].ToString();
                                                }
                                                rowCount++;
                                            }
                                            // Removing the temporary column restores the source
                                            // table's columns before later bookmarks or the caller
                                            // read it.
                                            word_ds.Tables[tbl[0]["Name"].ToString()].Columns.Remove("Сумма лота");
                                            // rnc is the first table row of the current run of
                                            // equal column-1 texts, and nwc counts the further
                                            // rows in that run; cell1, cell2 and cell3 keep the
                                            // run's texts from columns 1, 2 and ncols.
                                            int rnc = 2;
                                            int nwc = 0;

                                            string cell1 = ntable.Cell(rnc, 1).Range.Text;
                                            string cell2 = ntable.Cell(rnc, 2).Range.Text;
                                            string cell3 = ntable.Cell(rnc, ncols).Range.Text;
                                            // Each row is compared with the run's first row by its
                                            // column-1 text. Trace for column-1 texts A, A, B, B
                                            // in rows 2 to 5 (nrows 5): i=3 matches and nwc
                                            // becomes 1; i=4 differs, so rows 2-3 are merged and
                                            // the run restarts at row 4; i=5 matches and, being
                                            // the last row, rows 4-5 are merged.
                                            for (int i = 3; i <= nrows; i++)
                                            {
                                                string cell4 = ntable.Cell(i, 1).Range.Text;

                                                if (cell1 == cell4)
                                                {
                                                    nwc++;
                                                    if (i == nrows)
                                                    {
                                                        // A run that reaches the last row is merged here,
                                                        // because no differing row follows to close it.
                                                        ntable.Cell(rnc, 1).Merge(ntable.Cell(i, 1));
                                                        ntable.Cell(rnc, 2).Merge(ntable.Cell(i, 2));
                                                        ntable.Cell(rnc, ncols).Merge(ntable.Cell(i, ncols));

                                                        // Merge keeps the text of every merged cell, so each
                                                        // merged cell is overwritten with the run's first
                                                        // value.
                                                        ntable.Cell(rnc, 1).Range.Text = cell1;
                                                        ntable.Cell(rnc, 2).Range.Text = cell2;
                                                        ntable.Cell(rnc, ncols).Range.Text = cell3;
                                                        nwc = 0;
                                                    }
                                                }
                                                else
                                                {
                                                    if (nwc > 0)
                                                    {
                                                        // A run of two or more rows ends at row i-1. Only
                                                        // columns 1, 2 and the last are merged, so the
                                                        // middle columns keep one table row per data row.
                                                        ntable.Cell(rnc, 1).Merge(ntable.Cell(i - 1, 1));
                                                        ntable.Cell(rnc, 2).Merge(ntable.Cell(i - 1, 2));
                                                        ntable.Cell(rnc, ncols).Merge(ntable.Cell(i - 1, ncols));

                                                        ntable.Cell(rnc, 1).Range.Text = cell1;
                                                        ntable.Cell(rnc, 2).Range.Text = cell2;
                                                        ntable.Cell(rnc, ncols).Range.Text = cell3;
                                                    }
                                                    // The next run starts at row i. At the last row no
                                                    // later row exists, so a single last row that
                                                    // differs from the one before it stays unmerged.
                                                    if (i < nrows)
                                                    {
                                                        rnc = i;
                                                        cell1 = ntable.Cell(rnc, 1).Range.Text;
                                                        cell2 = ntable.Cell(rnc, 2).Range.Text;
                                                        cell3 = ntable.Cell(rnc, ncols).Range.Text;
                                                    }
                                                    nwc = 0;
                                                }
                                            }

                                            #endregion

                                        }
                                        else
                                        {
                                            // Signature table with no header and no borders: cell
                                            // 1 gets the first two data columns joined by a space,
                                            // cell 3 gets the third column, and the other cells
                                            // stay empty. The source table needs at least three
                                            // columns, or the cell access fails and the catch
                                            // reports the field.
                                            if (oBookMark.Name.ToLower() == "пред_заказчик_подпись") //коричневая вставка таблицы
                                            {
                                                Range nRange = oBookMark.Range;
                                                // No header row here, so the table has exactly as
                                                // many rows as the data.
                                                int nrows = word_ds.Tables[tbl[0]["Name"].ToString()].Rows.Count;
                                                int ncols = word_ds.Tables[tbl[0]["Name"].ToString()].Columns.Count;
                                                Table ntable = doc.Tables.Add(nRange, nrows, ncols, ref missing, ref missing);
                                                ntable.Range.ParagraphFormat.SpaceAfter = 6;
                                                int rowCount = 1;
                                                foreach (DataRow non in word_ds.Tables[tbl[0]["Name"].ToString()].Rows)
                                                {
                                                    ntable.Cell(rowCount, 1).Range.Text = non[0].ToString() + " " + non[1].ToString();
                                                    ntable.Cell(rowCount, 3).Range.Text = non[2].ToString();
                                                    rowCount++;
                                                }
                                            }
                                            else if (oBookMark.Name.ToLower() == "пред_лоты") //коричневая вставка таблицы
                                            {
                                                // Bordered table filled with all source columns
                                                // starting at row 1, with no header row.
                                                Range nRange = oBookMark.Range;
                                                int nrows = word_ds.Tables[tbl[0]["Name"].ToString()].Rows.Count + 1;
                                                int ncols = word_ds.Tables[tbl[0]["Name"].ToString()].Columns.Count;
                                                Table ntable = doc.Tables.Add(nRange, nrows, ncols, ref missing, ref missing);
                                                ntable.Range.ParagraphFormat.SpaceAfter = 6;
                                                int rowCount = 1;
                                                foreach (DataRow non in word_ds.Tables[tbl[0]["Name"].ToString()].Rows)
                                                {
                                                    for (int i = 0; i < word_ds.Tables[tbl[0]["Name"].ToString()].Columns.Count; i++)
                                                    {
                                                        ntable.Cell(rowCount, i + 1).Range.Text = non[i].ToString();
                                                        // While the second cell is written, a row from table
                                                        // row 2 onward whose first column is set and not
                                                        // empty gets its first two cells made bold. Example:
                                                        // a row with "2" in its first column at table row 3
                                                        // is bolded, a row with an empty first column is
                                                        // not, and table row 1 is never bolded, whatever it
                                                        // holds.
                                                        if (i == 1 && !non.IsNull(0) && rowCount != 1 && non[0].ToString() != String.Empty)
                                                        {
                                                            ntable.Cell(rowCount, 1).Range.Bold = 1;
                                                            ntable.Cell(rowCount, 2).Range.Bold = 1;
                                                        }
                                                    }

                                                    rowCount++;
                                                }
                                                ntable.Borders.Enable = 1;
                                            }
                                            else
                                            {
                                                // Any other table field: a header row of column
                                                // names, then one table row per data row with all
                                                // columns in order.
                                                Range nRange = oBookMark.Range;
                                                int nrows = word_ds.Tables[tbl[0]["Name"].ToString()].Rows.Count + 1;
                                                int ncols = word_ds.Tables[tbl[0]["Name"].ToString()].Columns.Count;
                                                Table ntable = doc.Tables.Add(nRange, nrows, ncols, ref missing, ref missing);
                                                ntable.Range.ParagraphFormat.SpaceAfter = 6;

                                                int colnamesN = 0;
                                                foreach (DataColumn nclname in word_ds.Tables[tbl[0]["Name"].ToString()].Columns)
                                                {
                                                    ntable.Cell(1, colnamesN + 1).Range.Text = nclname.ColumnName;
                                                    colnamesN++;
                                                }

                                                int rowCount = 2;

                                                foreach (DataRow non in word_ds.Tables[tbl[0]["Name"].ToString()].Rows)
                                                {
                                                    for (int i = 0; i < word_ds.Tables[tbl[0]["Name"].ToString()].Columns.Count; i++)
                                                    {
                                                        ntable.Cell(rowCount, i + 1).Range.Text = non[i].ToString();
                                                    }
                                                    rowCount++;
                                                }
                                                // Borders are switched off only for this generic
                                                // layout; the lot tables above switch them on.
                                                ntable.Borders.Enable = 0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //Проверяем тэг input (не сформирован) - ставим то что есть по прежнему
                                        Range nRange = oBookMark.Range;
                                        // Names beginning with ф_ keep the formatting found at the
                                        // insertion point; for all other names, italic, bold and
                                        // underline are cleared on the inserted text below. The
                                        // two-character Substring needs a name of at least two
                                        // characters, or the catch reports the field.
                                        int currentattr = 1;
                                        if (oBookMark.Name.Substring(0, 2) == "ф_")
                                            currentattr = 0;

                                        // textstart keeps the bookmark end, where the inserted
                                        // text will begin, for the formatting step; lastsymb reads
                                        // the character right after the bookmark before anything
                                        // changes.
                                        object start = oBookMark.Range.End;
                                        object textstart = start;
                                        object end = oBookMark.Range.End + 1;
                                        string lastsymb = doc.Range(ref start, ref end).Text;

                                        // With end back at the bookmark end, the range is empty,
                                        // so fldData is inserted after the bookmark and the
                                        // bookmark's own text stays in place. A DBNull fldData
                                        // turns into an empty string through ToString.
                                        end = oBookMark.Range.End;
                                        doc.Range(ref start, ref end).Text = tbl[0]["fldData"].ToString();
                                        object tempstart;
                                        // Both branches compute the same offset from the text
                                        // length. Trace: bookmark end 120 and fldData "abc" put
                                        // the text at 120..123, tempstart and end become 123, and
                                        // start becomes 124.
                                        if (tbl[0]["fldData"] is string)
                                        {
                                            tempstart = (int)start + ((string)tbl[0]["fldData"]).Length;
                                            end = (int)start + ((string)tbl[0]["fldData"]).Length;
                                        }
                                        else
                                        {
                                            tempstart = (int)start + tbl[0]["fldData"].ToString().Length;
                                            end = (int)start + tbl[0]["fldData"].ToString().Length;
                                        }
                                        // tempstart..start is now the single character that
                                        // followed the bookmark, pushed behind the inserted text.
                                        start = (int)tempstart + 1;

                                        // If that character is neither a paragraph mark nor an
                                        // end-of-cell mark, and the range returns some text, it is
                                        // overwritten with a single space.
                                        if (lastsymb != "\r" && lastsymb != "\r\a" && doc.Range(ref tempstart, ref start).Text.Length > 0)
                                        {
                                            string tempchange = doc.Range(ref tempstart, ref start).Text;
                                            try
                                            {
                                                doc.Range(ref tempstart, ref start).Text = " ";
                                            }
                                            catch (Exception ex)
                                            {
                                                // A failed overwrite is only written to the console;
                                                // the inserted text stays and processing goes on
                                                // with the formatting step.
                                                Console.WriteLine("Не удалось удалить переход строки для поля " + oBookMark.Name + " | " + ex.Message);
                                            }
                                        }
                                        if (currentattr == 1)
                                        {
                                            // end is capped at the end of the document content, so
                                            // the formatting range stays inside the document.
                                            if ((int)end > aRange.End)
                                                end = aRange.End;
                                            // The cleared range runs from the bookmark end to the
                                            // end of the inserted text, so the space written after
                                            // it keeps its own formatting.
                                            doc.Range(ref textstart, ref end).Font.Italic = 0;
                                            doc.Range(ref textstart, ref end).Font.Bold = 0;
                                            doc.Range(ref textstart, ref end).Font.Underline = WdUnderline.wdUnderlineNone;
                                        }
                                    }

                                    // Exists guards the Delete against a bookmark that is no
                                    // longer in the document; Bookmark.Delete removes only the
                                    // mark, not its text.
                                    if (aRange.Bookmarks.Exists(strBookMarkValue))
                                        oBookMark.Delete();
                                }
                                catch (Exception)
                                {
                                    // Any failure while filling this bookmark shows the bookmark's
                                    // name, and the loop moves on to the next bookmark. Edits
                                    // already made to the document stay and are saved.
                                    MessageBox.Show("Возникла ошибка при вставке данных в поле " + strBookMarkValue);
                                }
                            }
                        }
                    }

                    // Указываем новый формат
                    // The document is always saved in Word document format under the original
                    // name, even when it was opened as RTF.
                    object save_format = WdSaveFormat.wdFormatDocument;
                    // The document stays open after SaveAs until Quit closes Word.
                    doc.SaveAs(ref filename, ref save_format,
                        ref missing, ref missing, ref missing,
                        ref missing, ref missing,
                        ref missing, ref missing,
                        ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing,
                        ref missing);
                }
            }
            ApplicationEvents2_Event app = (ApplicationEvents2_Event)word;

            // Each document was already saved by SaveAs, so Word closes without a second save
            // prompt.
            object options = WdSaveOptions.wdDoNotSaveChanges;
            word.Quit(ref options, ref missing, ref missing);
        }


        /// <summary>
        /// Fills one document at path and saves it back to the same path in the format it was
        /// opened in. Unlike CreateDocData, there is no try around starting Word or opening the
        /// file, so those failures leave this method as exceptions, and bookmarks are filled
        /// without any DocData check.
        /// </summary>
        public void CreateCompetitionDocumentData(string path, DataSet data)
        {

            Microsoft.Office.Interop.Word.Application word = null;
            Document doc = null;

            //Создаем ссылки на приложение и документ Word
            word = new Microsoft.Office.Interop.Word.ApplicationClass();
            // As in CreateDocData, this object is replaced by the document that Open2000 returns.
            doc = new Microsoft.Office.Interop.Word.DocumentClass();

            Microsoft.Office.Interop.Word.Documents docs = word.Documents;
            object filename = path;

            // Указываем формат нашего документа
            object odoc_format = WdOpenFormat.wdOpenFormatRTF;
            // Case-sensitive test: only a lower-case .rtf extension opens as RTF, and every other
            // extension, .RTF included, opens as a Word document.
            if (Path.GetExtension(path) == ".rtf")
                odoc_format = WdOpenFormat.wdOpenFormatRTF;
            else
                odoc_format = WdOpenFormat.wdOpenFormatDocument;

            // Both branches overwrite the starting value, so the save format is RTF for .rtf and
            // Word document format otherwise; unlike CreateDocData, an RTF file stays RTF.
            object format = WdOpenFormat.wdOpenFormatRTF;
            if (Path.GetExtension(path) == ".rtf")
                format = WdSaveFormat.wdFormatRTF;
            else
                format = WdSaveFormat.wdFormatDocument;

            // The document returned here is the one that is edited and then saved at the end.
            doc = docs.Open2000(ref filename, ref missing,
                ref missing, ref missing, ref missing,
                ref missing, ref missing,
                ref missing, ref missing, ref odoc_format,
                ref missing, ref missing);

            // создаем объект документа  
            Range aRange = doc.Content;
            Bookmark oBookMark;

            aRange.Bookmarks.DefaultSorting = WdBookmarkSortBy.wdSortByName;
            //Цикл: для каждой закладки в документе
            foreach (Bookmark singleBookmark in aRange.Bookmarks.Cast<Bookmark>().ToList())
            {
                // The bookmark list is copied before the loop, so deletions and table insertions
                // during the loop leave the set of visited bookmarks unchanged.
                oBookMark = (Bookmark)singleBookmark;
                string strBookMarkValue;
                strBookMarkValue = oBookMark.Name;
                //Поиск этого поля в таблице с полями
                if (data.Tables["Comp_Head_FatedWords"].Select("ViewName='" + oBookMark.Name + "'").Length != 0)
                {
                    // Only the first row whose ViewName matches drives this bookmark.
                    DataRow[] tbl = data.Tables["Comp_Head_FatedWords"].Select("ViewName='" + oBookMark.Name + "'");

                    //If FieldType=table - то делаем таблицу 
                    //Если в таблице с полями в качестве имени поля указано имя существующей таблицы:
                    try
                    {
                        // Besides "table", this method also handles FieldType "multitable"; any
                        // other type inserts fldData as text.
                        if (tbl[0]["FieldType"].ToString() == "table")
                        {
                            // A missing or empty source table leaves the bookmark as it is, and
                            // the bookmark is not deleted.
                            if (!data.Tables.Contains(tbl[0]["Name"].ToString()))
                                continue;
                            if (data.Tables[tbl[0]["Name"].ToString()].Rows.Count == 0)
                                continue;

                            // The same single-line lot list as in CreateDocData, built from data.
                            if (oBookMark.Name.ToLower() == "пред_лоты_сми")
                            {
                                Range lRange = oBookMark.Range;
                                int currentattr = 1;
                                string nstrings = "";
                                if (oBookMark.Name.Substring(0, 2) == "ф_")
                                    currentattr = 0;

                                // Reads the character after the bookmark before inserting, then
                                // empties the range to an insertion point at the bookmark end.
                                object start = oBookMark.Range.End;
                                object end = oBookMark.Range.End + 1;
                                string lastsymb = doc.Range(ref start, ref end).Text;

                                end = oBookMark.Range.End;

                                #region Создание временной таблицы с заполненной номенклатурой без повторов

                                DataTable table = new DataTable("Lots");
                                table.Columns.Add("LotN");
                                table.Columns.Add("LotName");
                                table.Columns.Add("LotSumm");

                                table.AcceptChanges();

                                // Distinct lots are collected exactly as in CreateDocData: one
                                // Lots row per N, with the name and sum taken from the first
                                // source row.
                                foreach (DataRow frw in data.Tables[tbl[0]["Name"].ToString()].Rows)
                                {
                                    if (table.Select("LotN=" + frw["N"]).Length == 0)
                                    {
                                        DataRow r = table.NewRow();
                                        r["LotN"] = frw["N"];
                                        r["LotName"] = frw["Название лота"];
                                        r["LotSumm"] = frw["Сумма"];
                                        table.Rows.Add(r);
                                    }
                                }

                                #endregion

                                #region Вставка номенклатурных строчек

                                foreach (DataRow frw in table.Rows)
                                {
                                    if (nstrings == "")
                                        nstrings += "№ ";
                                    else
                                        nstrings += ". № ";
                                    nstrings += frw["LotN"].ToString() + " " + frw["LotName"].ToString();

                                    // Each row of the lot adds its columns other than the number,
                                    // name, sum and id columns, with Количество formatted by
                                    // RndForLastSmb.
                                    foreach (DataRow dr in data.Tables[tbl[0]["Name"].ToString()].Select("N=" + frw["LotN"].ToString()))
                                    {

                                        foreach (DataColumn drc in data.Tables[tbl[0]["Name"].ToString()].Columns)
                                        {
                                            if (drc.ColumnName == "Количество")
                                                nstrings += ", " + RndForLastSmb(dr[drc.ColumnName].ToString());
                                            else
                                                if (drc.ColumnName != "Сумма"
                                                && drc.ColumnName != "N"
                                                && drc.ColumnName != "Название лота"
                                                && drc.ColumnName != "Lot_Id"
                                                && drc.ColumnName != "Lot_Pos_Id"
                                )
                                                    nstrings += ", " + dr[drc.ColumnName].ToString();
                                        }
                                    }
                                    nstrings += ", " + frw["LotSumm"].ToString();

                                }
                                // Same offsets as in CreateDocData: the text starts at the old
                                // bookmark end, start lands after it, tempstart at its beginning,
                                // and end one character further.
                                doc.Range(ref start, ref end).Text = nstrings;
                                start = (int)end + nstrings.Length;
                                object tempstart = (int)start - nstrings.Length;
                                end = (int)start + 1;
                                if (lastsymb != "\r")
                                {
                                    object unit = WdUnits.wdCharacter;
                                    object count = 1;
                                    unit = WdUnits.wdCharacter;
                                    count = 1;
                                    doc.Range(ref start, ref end).Delete(ref unit, ref count);
                                }
                                if (currentattr == 1)
                                {
                                    doc.Range(ref tempstart, ref start).Font.Italic = 0;
                                    doc.Range(ref tempstart, ref start).Font.Bold = 0;
                                    doc.Range(ref tempstart, ref start).Font.Underline = WdUnderline.wdUnderlineNone;
                                }

                                #endregion

                                // The bookmark is kept, because continue skips the Delete step.
                                continue;
                            }

                            // The same table with Сумма moved to the end and merged runs as in
                            // CreateDocData.
                            if (oBookMark.Name.ToLower() == "пред_лоты_спецчасть")
                                //коричневая вставка таблицы
                            {
                                #region Отслеживание и замена колонки сумма

                                /*
                                 * Из таблицы берем только Название лота и сумму лота, преобразование - заботится приложение
                                 * */
                                int SummN = 0;

                                Range nRange = oBookMark.Range;
                                int nrows = data.Tables[tbl[0]["Name"].ToString()].Rows.Count + 1;
                                int ncols = data.Tables[tbl[0]["Name"].ToString()].Columns.Count;
                                Table ntable = doc.Tables.Add(nRange, nrows, ncols, ref missing, ref missing);
                                ntable.Range.ParagraphFormat.SpaceAfter = 6;
                                ntable.Borders.Enable = 1;

                                // The temporary column is added to the source table and, unlike in
                                // CreateDocData, is not removed afterwards, so it stays in data
                                // for later bookmarks that use this table and for the caller.
                                data.Tables[tbl[0]["Name"].ToString()].Columns.Add("Сумма лота");
                                data.AcceptChanges();

                                int colnamesN = 0;
                                foreach (DataColumn nclname in data.Tables[tbl[0]["Name"].ToString()].Columns)
                                {
                                    if (nclname.ColumnName == "Сумма")
                                    {
                                        SummN = colnamesN;
                                        continue;
                                    }
                                    ntable.Cell(1, colnamesN + 1).Range.Text = nclname.ColumnName;
                                    colnamesN++;
                                }

                                int rowCount = 2;

                                foreach (DataRow non in data.Tables[tbl[0]["Name"].ToString()].Rows)
                                {
                                    non["Сумма лота"] = non["Сумма"];
                                    for (int i = 0; i < ncols; i++)
                                    {
                                        // Cells before SummN read their own index and later ones
                                        // read i+1, which skips Сумма and ends with the copied
                                        // sum; the name check is case-sensitive.
                                        if ((i < SummN && oBookMark.Name == "ПРЕД_Лоты") ||
                                            (i < SummN && oBookMark.Name == "ПРЕД_Лоты_СпецЧасть"))
                                            ntable.Cell(rowCount, i + 1).Range.Text = non[i].ToString();
                                        else
                                            ntable.Cell(rowCount, i + 1).Range.Text = non[i + 1].ToString();
                                    }
                                    rowCount++;
                                }
                                // Runs are merged exactly as in CreateDocData: the column-1 text
                                // decides the runs, and columns 1, 2 and the last are merged.
                                int rnc = 2;
                                int nwc = 0;

                                string cell1 = ntable.Cell(rnc, 1).Range.Text;
                                string cell2 = ntable.Cell(rnc, 2).Range.Text;
                                string cell3 = ntable.Cell(rnc, ncols).Range.Text;
                                for (int i = 3; i <= nrows; i++)
                                {
                                    string cell4 = ntable.Cell(i, 1).Range.Text;

                                    if (cell1 == cell4)
                                    {
                                        nwc++;
                                        if (i == nrows)
                                        {
                                            ntable.Cell(rnc, 1).Merge(ntable.Cell(i, 1));
                                            ntable.Cell(rnc, 2).Merge(ntable.Cell(i, 2));
                                            ntable.Cell(rnc, ncols).Merge(ntable.Cell(i, ncols));

                                            ntable.Cell(rnc, 1).Range.Text = cell1;
                                            ntable.Cell(rnc, 2).Range.Text = cell2;
                                            ntable.Cell(rnc, ncols).Range.Text = cell3;
                                            nwc = 0;
                                        }
                                    }
                                    else
                                    {
                                        if (nwc > 0)
                                        {
                                            ntable.Cell(rnc, 1).Merge(ntable.Cell(i - 1, 1));
                                            ntable.Cell(rnc, 2).Merge(ntable.Cell(i - 1, 2));
                                            ntable.Cell(rnc, ncols).Merge(ntable.Cell(i - 1, ncols));

                                            ntable.Cell(rnc, 1).Range.Text = cell1;
                                            ntable.Cell(rnc, 2).Range.Text = cell2;
                                            ntable.Cell(rnc, ncols).Range.Text = cell3;
                                        }
                                        if (i < nrows)
                                        {
                                            rnc = i;
                                            cell1 = ntable.Cell(rnc, 1).Range.Text;
                                            cell2 = ntable.Cell(rnc, 2).Range.Text;
                                            cell3 = ntable.Cell(rnc, ncols).Range.Text;
                                        }
                                        nwc = 0;
                                    }
                                }

                                #endregion

                            }
                            else
                            {
                                // Same signature layout: the first two columns joined in cell 1,
                                // the third column in cell 3, no header and no borders.
                                if (oBookMark.Name.ToLower() == "пред_заказчик_подпись")
                                    //коричневая вставка таблицы
                                {
                                    Range nRange = oBookMark.Range;
                                    int nrows = data.Tables[tbl[0]["Name"].ToString()].Rows.Count;
                                    int ncols = data.Tables[tbl[0]["Name"].ToString()].Columns.Count;
                                    Table ntable = doc.Tables.Add(nRange, nrows, ncols, ref missing, ref missing);
                                    ntable.Range.ParagraphFormat.SpaceAfter = 6;
                                    int rowCount = 1;
                                    foreach (DataRow non in data.Tables[tbl[0]["Name"].ToString()].Rows)
                                    {
                                        ntable.Cell(rowCount, 1).Range.Text = non[0].ToString() + " " + non[1].ToString();
                                        ntable.Cell(rowCount, 3).Range.Text = non[2].ToString();
                                        rowCount++;
                                    }
                                }
                                else if (oBookMark.Name.ToLower() == "пред_лоты")
                                    //коричневая вставка таблицы
                                {
                                    // Same header-less bordered lot table as in CreateDocData.
                                    Range nRange = oBookMark.Range;
                                    int nrows = data.Tables[tbl[0]["Name"].ToString()].Rows.Count + 1;
                                    int ncols = data.Tables[tbl[0]["Name"].ToString()].Columns.Count;
                                    Table ntable = doc.Tables.Add(nRange, nrows, ncols, ref missing, ref missing);
                                    ntable.Range.ParagraphFormat.SpaceAfter = 6;
                                    int rowCount = 1;
                                    foreach (DataRow non in data.Tables[tbl[0]["Name"].ToString()].Rows)
                                    {
                                        for (int i = 0; i < data.Tables[tbl[0]["Name"].ToString()].Columns.Count; i++)
                                        {
                                            ntable.Cell(rowCount, i + 1).Range.Text = non[i].ToString();
                                            // Here the first column is trimmed, so a value made
                                            // only of spaces counts as empty and the row is not
                                            // bolded.
                                            if (i == 1 && (!non.IsNull(0) && rowCount != 1) && non[0].ToString().Trim() != "")
                                            {
                                                ntable.Cell(rowCount, 1).Range.Bold = 1;
                                                ntable.Cell(rowCount, 2).Range.Bold = 1;
                                            }
                                        }

                                        rowCount++;
                                    }
                                    ntable.Borders.Enable = 1;
                                }
                                else if (oBookMark.Name.ToLower() == "пред_тзэа")
                                {
                                    // Bordered table with no header row and one Word row per data
                                    // row, then fixed styling: 11-point text, set widths for
                                    // columns 1 to 4, the first three rows and the first column in
                                    // bold, and cells 2 to 4 of row 1 merged.
                                    Range fRange = oBookMark.Range;

                                    DataTable table = data.Tables[tbl[0]["Name"].ToString()];
                                    int rows = table.Rows.Count;
                                    int cols = table.Columns.Count;
                                    // The source table needs at least four columns for the widths
                                    // and the merge and at least three rows for the bold rows;
                                    // otherwise a cell or column access fails and the catch
                                    // reports the field.
                                    Table ftable = doc.Tables.Add(fRange, rows, cols, ref missing, ref missing);
                                    ftable.Range.ParagraphFormat.SpaceAfter = 6;

                                    for (int row = 0; row < table.Rows.Count; row++)
                                    {
                                        for (int col = 0; col < table.Columns.Count; col++)
                                        {
                                            // DataTable row r goes to Word row r+1, cell by cell,
                                            // with no header row.
                                            ftable.Cell(row + 1, col + 1).Range.Text = table.Rows[row][col].ToString();
                                        }
                                    }

                                    // lastRow is read before the merge, which is horizontal, so
                                    // the row count does not change.
                                    int lastRow = ftable.Rows.Last.Index;

                                    ftable.Borders.Enable = 1;
                                    ftable.Range.Font.Bold = 0;

                                    ftable.Range.Font.Size = 11;

                                    // Widths are given in points, 495 in all for the first four
                                    // columns.
                                    ftable.Columns.First.SetWidth(30, WdRulerStyle.wdAdjustFirstColumn);
                                    ftable.Columns[2].SetWidth(365, WdRulerStyle.wdAdjustFirstColumn);
                                    ftable.Columns[3].SetWidth(50, WdRulerStyle.wdAdjustFirstColumn);
                                    ftable.Columns[4].SetWidth(50, WdRulerStyle.wdAdjustFirstColumn);

                                    ftable.Cell(1, 2).Range.Bold = 1;

                                    // Rows 1 to 3 are made bold across every column.
                                    for (int c = 1; c <= cols; c++)
                                    {
                                        ftable.Cell(1, c).Range.Bold = 1;
                                        ftable.Cell(2, c).Range.Bold = 1;
                                        ftable.Cell(3, c).Range.Bold = 1;
                                    }

                                    // Column 1 is made bold in every row.
                                    for (int r = 1; r <= lastRow; r++)
                                    {
                                        ftable.Cell(r, 1).Range.Bold = 1;
                                    }

                                    // This merge comes after all the per-cell formatting, because
                                    // afterwards row 1 holds fewer cells and column indexes past 2
                                    // point at different cells.
                                    ftable.Cell(1, 2).Merge(ftable.Cell(1, 4));
                                }
                                else
                                {
                                    Range nRange = oBookMark.Range;
                                    int nrows = data.Tables[tbl[0]["Name"].ToString()].Rows.Count + 1;
                                    int ncols = data.Tables[tbl[0]["Name"].ToString()].Columns.Count;
                                    Table ntable = doc.Tables.Add(nRange, nrows, ncols, ref missing, ref missing);
                                    ntable.Range.ParagraphFormat.SpaceAfter = 6;

                                    int colnamesN = 0;
                                    foreach (DataColumn nclname in data.Tables[tbl[0]["Name"].ToString()].Columns)
                                    {
                                        ntable.Cell(1, colnamesN + 1).Range.Text = nclname.ColumnName;
                                        colnamesN++;
                                    }

                                    int rowCount = 2;

                                    foreach (DataRow non in data.Tables[tbl[0]["Name"].ToString()].Rows)
                                    {
                                        for (int i = 0; i < data.Tables[tbl[0]["Name"].ToString()].Columns.Count; i++)
                                        {
                                            ntable.Cell(rowCount, i + 1).Range.Text = non[i].ToString();
                                        }
                                        rowCount++;
                                    }
                                    ntable.Borders.Enable = 0;
                                }
                            }
                        }
                        else if (tbl[0]["FieldType"].ToString() == "multitable")
                        {
                            // multitable: every DataTable whose name begins with the Name value
                            // becomes its own bordered table in new paragraphs inserted right
                            // after the bookmark.
                            String matchstring = oBookMark.Name.ToLower();

                            // Break type placed before every table after the first, so each of
                            // them starts on a new page.
                            object pBreak8 = WdBreakType.wdSectionBreakNextPage;

                            // range spans from the document start to the bookmark end, and
                            // refParags counts its paragraphs before any insertion.
                            object start = doc.Content.Start;
                            object end = oBookMark.Range.End;
                            Range range = doc.Range(ref start, ref end);
                            int refParags = range.Paragraphs.Count;

                            string tableParentName = tbl[0]["Name"].ToString();
                            List<DataTable> words = new List<DataTable>();

                            foreach (DataTable t in data.Tables)
                            {
                                // Prefix match in the order of data.Tables: with Name "T", tables
                                // "T", "T1" and "T10" are all taken. A table name shorter than the
                                // prefix is skipped before Substring runs.
                                if ((t.TableName.Length >= tableParentName.Length) && (t.TableName.Substring(0, tableParentName.Length) == tableParentName))
                                    words.Add(t);
                            }

                            // Adds one paragraph per table after range. InsertParagraphAfter also
                            // widens range to include each new paragraph, which the paragraph
                            // indexes below depend on.
                            for (int j = 1; j < words.Count + 1; j++)
                            {
                                range.InsertParagraphAfter();
                            }

                            // Filled from the last table back to the first, so a table or break
                            // inserted at paragraph j does not move the earlier paragraphs that
                            // are still to be used. With 4 paragraphs up to the bookmark and 3
                            // tables, tables 2, 1 and 0 go into paragraphs 7, 6 and 5.
                            for (int j = words.Count - 1; j >= 0; j--)
                            {
                                DataTable table = words[j];
                                Range nRange = range.Paragraphs[refParags + j + 1].Range;

                                // Every table after the first gets a next-page section break in
                                // its paragraph before the table is added.
                                if (j != 0)
                                    nRange.InsertBreak(ref pBreak8);

                                // Tables are written without a header row, cell by cell from the
                                // DataTable, and bordered.
                                int nrows = table.Rows.Count;
                                int ncols = table.Columns.Count;
                                Table ntable = doc.Tables.Add(nRange, nrows, ncols, ref missing, ref missing);

                                for (int k = 0; k < table.Rows.Count; k++)
                                {
                                    for (int m = 0; m < table.Columns.Count; m++)
                                    {
                                        ntable.Cell(k + 1, m + 1).Range.Text = table.Rows[k][m].ToString();
                                    }
                                }
                                ntable.Borders.Enable = 1;


                                // The пред_форма3 styling addresses cells by fixed positions, so
                                // each table needs at least 5 columns and at least 11 rows, which
                                // keeps row 7 above the last four rows; otherwise a cell access
                                // fails and the catch reports the field. Bold and size changes
                                // come before the merges, because after merging, rows 1, 2, 3 and
                                // 7 hold a single cell and Cell(1, ncols) no longer exists.
                                if (matchstring == "пред_форма3")
                                {
                                    ntable.Range.Font.Bold = 0;
                                    ntable.Range.Font.Size = 11;

                                    ntable.Columns.First.SetWidth(30, WdRulerStyle.wdAdjustFirstColumn);
                                    ntable.Columns[2].SetWidth(100, WdRulerStyle.wdAdjustFirstColumn);

                                    // The last cell of row 1 is made bold and 3 points larger
                                    // before row 1 is merged into one cell.
                                    ntable.Cell(1, ncols).Range.Bold = 1;
                                    ntable.Cell(1, ncols).Range.Font.Size += 3;

                                    ntable.Cell(2, 1).Range.Bold = 1;
                                    ntable.Cell(2, 1).Range.Font.Size += 3;

                                    ntable.Cell(3, 1).Range.Font.Size += 1;

                                    ntable.Cell(4, 1).Range.Bold = 1;
                                    ntable.Cell(4, 5).Range.Bold = 1;

                                    // Row 5 is made bold in every column.
                                    for (int c = 1; c < ncols + 1; c++)
                                    {
                                        ntable.Cell(5, c).Range.Bold = 1;
                                    }

                                    ntable.Cell(7, 2).Range.Bold = 1;

                                    // All merges are horizontal, so lastRow keeps pointing at the
                                    // last row through all of them.
                                    int lastRow = ntable.Rows.Last.Index;

                                    // Row 1 is merged from its last cell back to the first; rows
                                    // 2, 3 and 7 and the last four rows each become one cell that
                                    // spans the table.
                                    ntable.Cell(1, ncols).Merge(ntable.Cell(1, 1));
                                    ntable.Cell(2, 1).Merge(ntable.Cell(2, ncols));
                                    ntable.Cell(3, 1).Merge(ntable.Cell(3, ncols));
                                    ntable.Cell(7, 1).Merge(ntable.Cell(7, ncols));
                                    ntable.Cell(lastRow, 1).Merge(ntable.Cell(lastRow, ncols));
                                    ntable.Cell(lastRow - 1, 1).Merge(ntable.Cell(lastRow - 1, ncols));
                                    ntable.Cell(lastRow - 2, 1).Merge(ntable.Cell(lastRow - 2, ncols));
                                    ntable.Cell(lastRow - 3, 1).Merge(ntable.Cell(lastRow - 3, ncols));
                                    // After row 4 columns 1 to 4 are merged, the former column 5
                                    // becomes cell (4,2), so the second merge joins it with
                                    // whatever now sits at (4,4), when that cell exists.
                                    ntable.Cell(4, 1).Merge(ntable.Cell(4, 4));
                                    if (ncols >= 7)
                                        ntable.Cell(4, 2).Merge(ntable.Cell(4, 4));

                                    // Alignment is set after the merges, so Cell(r, 1) here means
                                    // the single merged cell of each of those rows.
                                    ntable.Cell(1, 1).Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphRight;
                                    ntable.Cell(2, 1).Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                                    ntable.Cell(3, 1).Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                    ntable.Cell(7, 1).Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;

                                    //borders
                                    ntable.Cell(1, 1).Borders[WdBorderType.wdBorderLeft].Visible =
                                    ntable.Cell(1, 1).Borders[WdBorderType.wdBorderRight].Visible =
                                    ntable.Cell(1, 1).Borders[WdBorderType.wdBorderBottom].Visible =
                                    ntable.Cell(1, 1).Borders[WdBorderType.wdBorderTop].Visible = false;

                                    // As with row 1 above, row 2 hides its bottom and side borders
                                    // and row 3 hides its side borders, so these merged rows stand
                                    // apart from the bordered grid.
                                    ntable.Cell(2, 1).Borders[WdBorderType.wdBorderBottom].Visible =
                                    ntable.Cell(2, 1).Borders[WdBorderType.wdBorderLeft].Visible =
                                    ntable.Cell(2, 1).Borders[WdBorderType.wdBorderRight].Visible = false;

                                    ntable.Cell(3, 1).Borders[WdBorderType.wdBorderRight].Visible =
                                    ntable.Cell(3, 1).Borders[WdBorderType.wdBorderLeft].Visible = false;

                                    // The last four merged rows hide their sides and bottoms.
                                    ntable.Cell(lastRow - 3, 1).Borders[WdBorderType.wdBorderLeft].Visible =
                                    ntable.Cell(lastRow - 3, 1).Borders[WdBorderType.wdBorderRight].Visible =
                                    ntable.Cell(lastRow - 3, 1).Borders[WdBorderType.wdBorderBottom].Visible = false;

                                    ntable.Cell(lastRow - 2, 1).Borders[WdBorderType.wdBorderLeft].Visible =
                                    ntable.Cell(lastRow - 2, 1).Borders[WdBorderType.wdBorderRight].Visible =
                                    ntable.Cell(lastRow - 2, 1).Borders[WdBorderType.wdBorderBottom].Visible = false;

                                    ntable.Cell(lastRow - 1, 1).Borders[WdBorderType.wdBorderLeft].Visible =
                                    ntable.Cell(lastRow - 1, 1).Borders[WdBorderType.wdBorderRight].Visible =
                                    ntable.Cell(lastRow - 1, 1).Borders[WdBorderType.wdBorderBottom].Visible = false;

                                    ntable.Cell(lastRow, 1).Borders[WdBorderType.wdBorderBottom].Visible =
                                    ntable.Cell(lastRow, 1).Borders[WdBorderType.wdBorderLeft].Visible =
                                    ntable.Cell(lastRow, 1).Borders[WdBorderType.wdBorderRight].Visible = false;
                                }
                            }
                        }
                        else
                        {
                            //Проверяем тэг input (не сформирован) - ставим то что есть по прежнему
                            Range nRange = oBookMark.Range;
                            // Same text insertion as in CreateDocData: names beginning with ф_
                            // keep their formatting, and all others have italic, bold and
                            // underline cleared on the inserted text.
                            int currentattr = 1;
                            if (oBookMark.Name.Substring(0, 2) == "ф_")
                                currentattr = 0;

                            // Offsets work the same way: bookmark end 120 and fldData "abc" give
                            // the text at 120..123, tempstart and end at 123, and start at 124.
                            object start = oBookMark.Range.End;
                            object textstart = start;
                            object end = oBookMark.Range.End + 1;
                            string lastsymb = doc.Range(ref start, ref end).Text;

                            end = oBookMark.Range.End;
                            doc.Range(ref start, ref end).Text = tbl[0]["fldData"].ToString();
                            object tempstart;
                            if (tbl[0]["fldData"] is string)
                            {
                                tempstart = (int)start + ((string)tbl[0]["fldData"]).Length;
                                end = (int)start + ((string)tbl[0]["fldData"]).Length;
                            }
                            else
                            {
                                tempstart = (int)start + tbl[0]["fldData"].ToString().Length;
                                end = (int)start + tbl[0]["fldData"].ToString().Length;
                            }
                            start = (int)tempstart + 1;

                            // A following character other than a paragraph or end-of-cell mark is
                            // replaced by a space; a failure is only logged.
                            if (lastsymb != "\r" && lastsymb != "\r\a" && doc.Range(ref tempstart, ref start).Text.Length > 0)
                            {
                                string tempchange = doc.Range(ref tempstart, ref start).Text;
                                try
                                {
                                    doc.Range(ref tempstart, ref start).Text = " ";
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine("Не удалось удалить переход строки для поля " + oBookMark.Name + " | " + ex.Message);
                                }
                            }
                            if (currentattr == 1)
                            {
                                // end is capped at the content end before the formatting is
                                // cleared.
                                if ((int)end > aRange.End)
                                    end = aRange.End;
                                doc.Range(ref textstart, ref end).Font.Italic = 0;
                                doc.Range(ref textstart, ref end).Font.Bold = 0;
                                doc.Range(ref textstart, ref end).Font.Underline = WdUnderline.wdUnderlineNone;
                            }
                        }

                        // A filled bookmark is removed if it is still present; its text stays.
                        if (aRange.Bookmarks.Exists(strBookMarkValue))
                            oBookMark.Delete();
                    }
                    catch (Exception)
                    {
                        // After the field is reported, every document open in this Word instance,
                        // doc included, is closed without saving, and the bookmark loop then goes
                        // on to the next bookmark.
                        MessageBox.Show("Возникла ошибка при вставке данных в поле " + strBookMarkValue);
                        object saveOptions = WdSaveOptions.wdDoNotSaveChanges;
                        word.Documents.Close(ref saveOptions, ref missing, ref missing);
                    }
                }
            }

            ApplicationEvents2_Event app = (ApplicationEvents2_Event)word;

            // Saves back to the opened path in the format chosen from its extension, replacing the
            // original file.
            doc.SaveAs(ref filename, ref format,
                ref missing, ref missing, ref missing,
                ref missing, ref missing,
                ref missing, ref missing,
                ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing,
                ref missing);
            // Quit without saving closes Word; the document has already been written by SaveAs.
            object options = WdSaveOptions.wdDoNotSaveChanges;
            word.Quit(ref options, ref missing, ref missing);
        }

        /// <summary>
        /// Turns a quantity with a comma as decimal separator into a dot-separated string, dropping
        /// a zero integer part and trailing fractional zeros. Examples: "12,500" gives "12.5",
        /// "3,050" gives "3.05", "0,25" gives ".25", and "12,000" gives "12". Both parts have to
        /// parse as Int32: a value without a comma, or with non-digit parts, throws, and the
        /// caller's catch reports the field.
        /// </summary>
        private string RndForLastSmb(string val)
        {
            string rt = "";
            string valForeach = val;
            string[] valForeachSplit = valForeach.Split(',');
            // The integer part is kept only when it is above zero, so zero and negative integer
            // parts do not appear in the result.
            if (Int32.Parse(valForeachSplit[0]) > 0) rt = valForeachSplit[0];
            // A fraction that parses to zero, such as 00, adds neither the dot nor any digit.
            if (Int32.Parse(valForeachSplit[1]) > 0)
            {
                rt += ".";
                if (Int32.Parse(valForeachSplit[1]) > 0)
                {

                    char[] valForeachSplitChar = valForeachSplit[1].ToCharArray();
                    for (int i = 0; i < valForeachSplitChar.Length; i++)
                    {
                        // Digit i is kept only while the digits from i to the end still parse
                        // above zero, meaning a nonzero digit is at i or after it. Trace for 050:
                        // the suffix 050 is 50, so 0 is kept; 50 keeps 5; 0 drops the last 0,
                        // giving 05. A fractional part too large for Int32 throws
                        // OverflowException.
                        if (Int32.Parse(valForeachSplit[1].Substring(i, valForeachSplit[1].Length - i)) > 0)
                            rt += valForeachSplitChar[i];
                    }

                }
            }

            return rt;

        }
    }
}
