/*
 * Fills a template document with purchase data. Each bookmark in the loaded file is matched by
 * name against rows of the Comp_Head_FatedWords table, and the matching row decides what goes in
 * at that bookmark's start: a grid built from another DataTable, the first column of such a table
 * joined into text, an image, or the row's own fldData text. Bookmark name prefixes steer
 * formatting: г_ is dropped before matching and turns on table borders, while ф_ clears bold,
 * italic and underline on inserted text. After all insertions, every bookmark is removed and the
 * file is overwritten in its original format.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Text;

using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;

using Word = Microsoft.Office.Interop.Word;

namespace Velvotra.RegionDLL
{
	/// <summary>
	/// Документ закупки
	/// </summary>
	public class CompDoc
	{
		/// <summary>
		/// Сформировать документы закупки на основании данных
		/// </summary>
		/// <param name="path">путь к файлу документа с закладками</param>
		/// <param name="data">данные закупки для включения в дкоумент</param>
		public void CreateCompetitionDocumentData(string path, DataSet data, string guid)
		{
			// The descriptor table must exist in data; when it is absent the indexer yields null
			// and AsEnumerable throws before the file is opened.
			var FatedWfilds = data.Tables["Comp_Head_FatedWords"].AsEnumerable().ToList();

			using(RichEditDocumentServer wordProcessor = new RichEditDocumentServer())
			{
				DevExpress.XtraRichEdit.DocumentFormat format = DevExpress.XtraRichEdit.DocumentFormat.OpenXml;
				// Extensions compare case-sensitively, so only exactly .rtf or .doc change the
				// format; any other extension, including .RTF, is loaded and later saved as
				// OpenXml.
				if(Path.GetExtension(path) == ".rtf")
					format = DevExpress.XtraRichEdit.DocumentFormat.Rtf;
				else if(Path.GetExtension(path) == ".doc")
					format = DevExpress.XtraRichEdit.DocumentFormat.Doc;

				wordProcessor.LoadDocument(path, format);
				Document doc = wordProcessor.Document;

				// A template without bookmarks is left untouched: returning here skips the save,
				// so the file on disk is not rewritten.
				if(doc.Bookmarks.Count == 0)
					return;

				foreach(DevExpress.XtraRichEdit.API.Native.Bookmark bookmark in doc.Bookmarks)
				{
					string bkmName = bookmark.Name;
					// Only the г_ prefix is stripped for matching; a ф_ bookmark is looked up with
					// its prefix, so its ViewName must include ф_.
					if(bookmark.Name.StartsWith("г_", StringComparison.Ordinal))
						bkmName = bookmark.Name.Remove(0, 2);

					// Matching ignores case on both sides, and when several rows share a ViewName
					// the first wins. A bookmark with no row gets nothing inserted but is still
					// removed at the end.
					var fieldDescr = FatedWfilds.FirstOrDefault(x => x["ViewName"].ToString().ToLower().Equals(bkmName.ToLower()));
					if(fieldDescr != null)
					{
						if(fieldDescr["FieldType"].ToString().ToLower().Equals("table"))
						{
							// The table named by the descriptor's Name must exist and have rows;
							// otherwise this bookmark stays empty.
							if(data.Tables.Contains(fieldDescr["Name"].ToString()) && data.Tables[fieldDescr["Name"].ToString()].Rows.Count != 0)
							{
								DataTable tempdata = data.Tables[fieldDescr["Name"].ToString()];
								// One extra row holds the column headers. For 3 data rows and 4
								// columns the grid is 4 by 4, with headers in row 0 and data in
								// rows 1 to 3, which is why body cells use IndexOf(row) + 1.
								int roows = tempdata.Rows.Count + 1;
								int columns = tempdata.Columns.Count;

								Table newTable = doc.InsertTable(bookmark.Range.Start, roows, columns);

								//Заголовки
								foreach(DataColumn column in tempdata.Columns)
									doc.InsertText(newTable.Cell(0, tempdata.Columns.IndexOf(column.ColumnName)).Range.Start, column.ColumnName);

								//Тело
								foreach(DataRow row in tempdata.Rows)
									foreach(DataColumn columnData in tempdata.Columns)
										doc.InsertText(newTable.Cell(tempdata.Rows.IndexOf(row) + 1, tempdata.Columns.IndexOf(columnData.ColumnName)).Range.Start, !row.IsNull(columnData.ColumnName) ? row[columnData.ColumnName].ToString() : string.Empty);

								//Границы
								if(bookmark.Name.StartsWith("г_", StringComparison.Ordinal))
								{
									// г_ bookmarks get single lines of thickness 1 on every inner
									// and outer edge; all other bookmarks get no borders at all.
									newTable.Borders.InsideHorizontalBorder.LineStyle = TableBorderLineStyle.Single;
									newTable.Borders.InsideVerticalBorder.LineStyle = TableBorderLineStyle.Single;
									newTable.Borders.Left.LineStyle = TableBorderLineStyle.Single;
									newTable.Borders.Right.LineStyle = TableBorderLineStyle.Single;
									newTable.Borders.Bottom.LineStyle = TableBorderLineStyle.Single;
									newTable.Borders.Top.LineStyle = TableBorderLineStyle.Single;

									newTable.Borders.InsideHorizontalBorder.LineThickness = 1;
									newTable.Borders.InsideVerticalBorder.LineThickness = 1;
									newTable.Borders.Left.LineThickness = 1;
									newTable.Borders.Right.LineThickness = 1;
									newTable.Borders.Bottom.LineThickness = 1;
									newTable.Borders.Top.LineThickness = 1;
								}
								else
								{
									newTable.Borders.InsideHorizontalBorder.LineStyle = TableBorderLineStyle.None;
									newTable.Borders.InsideVerticalBorder.LineStyle = TableBorderLineStyle.None;
									newTable.Borders.Left.LineStyle = TableBorderLineStyle.None;
									newTable.Borders.Right.LineStyle = TableBorderLineStyle.None;
									newTable.Borders.Bottom.LineStyle = TableBorderLineStyle.None;
									newTable.Borders.Top.LineStyle = TableBorderLineStyle.None;
								}

								//Ширина
								if(bkmName== "ПРЕД_ТЗЭА" && String.Equals(guid, "BE64BBA5-0158-8C77-1ACD4350151F1605"))
									newTable.ForEachCell(SetKemerovoTZCellWidth);
							}
						}
						else if(fieldDescr["FieldType"].ToString().ToLower().Equals("tabletotext"))
						{
							if(data.Tables.Contains(fieldDescr["Name"].ToString()) && data.Tables[fieldDescr["Name"].ToString()].Rows.Count != 0)
							{
								DataTable tempdata = data.Tables[fieldDescr["Name"].ToString()];
								StringBuilder textTable = new StringBuilder();
								// Only the first column of each row is used, appended with no
								// separator, so rows "a" and "b" yield "ab".
								foreach(DataRow row in tempdata.Rows)
									textTable.Append(row[0]);

								if(textTable != null)
								{
									bool bold = true;
									if(bookmark.Name.StartsWith("ф_", StringComparison.Ordinal))
										bold = false;
									DocumentRange range = doc.InsertText(bookmark.Range.Start, textTable.ToString());
									if(!bold)
									{
										// For ф_ bookmarks, bold, italic and underline are cleared
										// on just the inserted range; the changes are made between
										// BeginUpdateCharacters and EndUpdateCharacters so they
										// apply together.
										CharacterProperties props = doc.BeginUpdateCharacters(range);
										props.Bold = false;
										props.Italic = false;
										props.Underline = UnderlineType.None;
										doc.EndUpdateCharacters(props);
									}
								}
							}
						}
						else if(fieldDescr["FieldType"].ToString().ToLower().Equals("image"))
						{
							// An image goes in only when fldData is non-null and equals the string
							// "1" and the Image column holds a value; that value must be a Stream,
							// because it is cast directly.
							if(!fieldDescr.IsNull("fldData") && object.Equals(fieldDescr["fldData"], "1") && !fieldDescr.IsNull("Image"))
							{
								// Any exception from reading the stream or inserting the image is
								// caught. This bookmark is then left without content while the
								// remaining bookmarks are still filled.
								try
								{
									Image image = Image.FromStream((Stream)fieldDescr["Image"]);
									doc.InsertImage(bookmark.Range.Start, image);
								}
								catch
								{
								}
							}
						}
						else
						{
							// Every other FieldType inserts fldData as text, or an empty string
							// when it is null; a fldData that is not a string makes the cast
							// throw.
							bool bold = true;
							if(bookmark.Name.StartsWith("ф_", StringComparison.Ordinal))
							{
								bold = false;
							}
							DocumentRange range = doc.InsertText(bookmark.Range.Start, !fieldDescr.IsNull("fldData") ? (string)fieldDescr["fldData"] : "");
							if(!bold)
							{
								CharacterProperties props = doc.BeginUpdateCharacters(range);
								props.Bold = false;
								props.Italic = false;
								props.Underline = UnderlineType.None;
								doc.EndUpdateCharacters(props);
							}
						}
					}
				}

				// Bookmarks are removed only after the foreach ends, since removing them inside it
				// would change the collection being enumerated. Deleting index 0 repeatedly
				// empties the collection whatever its size.
				while(doc.Bookmarks.Count > 0)
				{
					doc.RemoveBookmark(doc.Bookmarks[0]);
				}

				// The template at path is overwritten with the filled result, in the same format
				// it was loaded with.
				wordProcessor.SaveDocument(path, format);
			}

		}


		/// <summary>
		/// Устанавливает ширину ячеек для разметки кемеровской ТЗЭА
		/// </summary>
		/// <param name="cell">Ячейка</param>
		/// <param name="row">Номер строки</param>
		/// <param name="column">Номер столбца</param>
		private void SetKemerovoTZCellWidth(TableCell cell, int row, int column)
		{
			// Preferred widths use the FiftiethsOfPercent unit. Columns 0 to 4 get 5, 50, 10, 10
			// and 20; any further column matches no case and keeps its previous width value under
			// the new unit. ForEachCell calls this only for the ПРЕД_ТЗЭА bookmark when guid
			// equals the value of Constants.SystemUUID.Kemerovo.
			cell.PreferredWidthType = WidthType.FiftiethsOfPercent;
			switch(column)
			{
				case 0:
					cell.PreferredWidth = 5;
					break;
				case 1:
					cell.PreferredWidth = 50;
					break;
				case 2:
					cell.PreferredWidth = 10;
					break;
				case 3:
					cell.PreferredWidth = 10;
					break;
				case 4:
					cell.PreferredWidth = 20;
					break;
			}
		}
	}
}
