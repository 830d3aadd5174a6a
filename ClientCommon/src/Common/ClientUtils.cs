/*
 * Provides static helpers for the Windows Forms client. They show error and warning dialogs, copy
 * DataRows, upload files to the server in parts, and write received document bytes to disk and
 * open them. They also cut appended signature blocks off signed documents, save and restore
 * TreeView state, merge server DataSets into client ones, and build control properties and grid
 * columns from settings. The class has no fields: configuration comes from Parameters.Instance,
 * server calls go through ServerProxyCommon.Instance, and InvokeBlockFileSending reports through
 * GlobalOperatorInfo. Uploads first call SendDocumentFirstPart to get an attachment Guid, then
 * send the remaining parts in order with SendDocumentPart, and call CleanTempFileData when a later
 * part cannot be sent. The Hashtable from SaveTreeView is the input of RestoreTreeView, so both
 * must build node keys the same way.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Drawing;

using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Velvotra.Controls;
using Velvotra.Messages.Entities.Bases;

namespace Velvotra.Common
{
	public class ClientUtils
	{
		/// <summary>
		/// Shortcut for the two-argument overload with no DataSet, so no row errors are printed.
		/// </summary>
		public static void HandleError(Exception ex)
		{
			HandleError(ex, null);
		}

		/// <summary>
		/// Logs the full exception text, stack trace included, to Trace under the category
		/// [HandleError&gt;. When a DataSet is given, its row errors are printed through Utils. The
		/// user then sees only the messages, because stack trace display is turned off.
		/// </summary>
		public static void HandleError(Exception ex,DataSet ds)
		{
			Trace.WriteLine(ex.ToString(), "[HandleError]");
			if (ds != null)
				Utils.PrintDataSetErrors(ds);

			ExceptionMessage(ex, "Ошибка", false);
		}

		/// <summary>
		/// Builds the dialog text from the exception message, the stack trace only when view_st is
		/// true, and the message of the first inner exception; deeper inner exceptions are not
		/// shown.
		/// </summary>
		public static void ExceptionMessage(Exception excp, string caption, bool view_st)
		{
			string message = string.Empty;
			if (excp.Message != null) message += excp.Message;
			if (view_st && excp.StackTrace != null) message += "\n\nStackTrace " + excp.StackTrace;
			if (excp.InnerException != null) message += "\n\nInnerMessage: " + excp.InnerException.Message;
			MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void WarningMessage(string msg, string caption)
		{
			MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}


        /// <summary>
        /// Creates the new row from the target's schema and copies values by column name. Source
        /// columns that the target lacks are dropped, and target columns absent from the source
        /// keep their defaults. Example: source Id, Name, Note and target Id, Name, Date give a row
        /// with Id and Name copied and Date at its default. The row is added to the target before
        /// it is returned, so constraint violations surface from Rows.Add.
        /// </summary>
        public static DataRow CopyRowFromTableToTable(DataRow source, DataTable target)
        {
            DataRow row = target.NewRow();

            foreach (DataColumn dc in source.Table.Columns)
            {
                if (target.Columns.Contains(dc.ColumnName))
                    row[dc.ColumnName] = source[dc];
            }
            target.Rows.Add(row);

            return row;
        }

        /// <summary>
        /// Uploads a file from disk in parts of FilePartLength bytes, trying each part up to
        /// FilePartSendingAttempts times. Returns the attachment Guid, or null when the first part
        /// or any later part could not be sent. The first part opens the upload and tells the
        /// server the total part count; later parts are appended by Guid in file order. The
        /// progress bar's maximum is the part count, and it advances to the number of each part
        /// sent.
        /// </summary>
        public static Guid? InvokeFileSending(string filepath, string belongsTo, FileDownloadStateBar progressBar)
        {
            string filename = Path.GetFileName(filepath);
            FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read);

            int partLength = int.Parse(Parameters.Instance.GetValue("FilePartLength"));
            // Ceiling division with at least one part, so an empty file still sends one empty
            // first part. Example: 2500 bytes with a part length of 1000 gives (2500 + 999) / 1000
            // = 3 parts.
            int partsCount = Math.Max(1, ((int)fs.Length + partLength - 1) / partLength);
           
            byte[] partBytes = new byte[partLength];
            
            // A single-part file is sent in a buffer of its exact length, so no trailing zero
            // bytes reach the server.
            if (partsCount == 1)
                partBytes = new byte[fs.Length];

            progressBar.MaximumValue(partsCount);

            //Запись первого блока файла и получение идентификатора вложения.
            fs.Read(partBytes, 0, partBytes.Length);


            int i = 0;
            int sendingAttempts = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"));
            Guid? guid = null;

            // If FilePartSendingAttempts is zero or negative, no call is made and the upload is
            // reported as failed.
            while (guid == null && i < sendingAttempts)
            {
                // The server receives the file name with .tmp appended, together with the part
                // count computed above.
                guid = ServerProxyCommon.Instance.SendDocumentFirstPart(belongsTo, filename + ".tmp", partBytes, partsCount);
                i++;
            }

            if (guid == null)
            {
                progressBar.DownloadName("Ошибка. Не удалось сохранить документ.");
                return null;
            }

            // Status text and the first progress step are set only after the first part has been
            // accepted.
            progressBar.DownloadName("Cохранение документа...");
            progressBar.Percent(1);

            //Запись последующих блоков файла.

            for (int partNumber = 2; (partLength * (partNumber - 1)) < fs.Length; partNumber++)
            {
                // Part n starts at byte partLength * (n - 1), so the loop runs while that offset
                // lies inside the file. For the 2500-byte example it sends parts 2 and 3 and stops
                // at 4, because 3000 is not less than 2500. A fresh buffer per part leaves the
                // previous part's array untouched.
                partBytes = new byte[partLength];


                var readedReaded = fs.Read(partBytes, 0, partLength);

                // Normally only the last part is short; it is cut to the bytes actually read, e.g.
                // 500 in the 2500-byte example, so no zero padding is sent.
                if (readedReaded < partLength)
                {
                    byte[] newBytes = new byte[readedReaded];
                    Array.Copy(partBytes, newBytes, readedReaded);
                    partBytes = newBytes;
                }
                
                // i starts at 1 because the call below is the first attempt, giving
                // FilePartSendingAttempts calls in total per part.
                i = 1;
                var succes = ServerProxyCommon.Instance.SendDocumentPart(guid.Value, partBytes);

                while (!succes && i < sendingAttempts)
                {
                    i++;
                    succes = ServerProxyCommon.Instance.SendDocumentPart(guid.Value, partBytes);
                }

                // After a part fails every attempt, the stream is closed and the server is asked
                // to drop the partly uploaded data under this Guid before null is returned.
                if (!succes)
                {
                    fs.Close();
                    ServerProxyCommon.Instance.CleanTempFileData(guid.Value);
                    return null;
                }
                progressBar.Percent(partNumber);

            }

            fs.Close();
            progressBar.DownloadName("Документ успешно выгружен.");
            return guid;
        }

		/// <summary>
		/// Writes report bytes to a temporary .mhtml file and opens it.
		/// </summary>
		public static string ViewReport(byte[] result)
		{
			return ViewReport(result, ".mhtml");
		}

        /// <summary>
        /// Writes report bytes to a temporary file with the given extension and opens it.
        /// </summary>
        public static string ViewReport(byte[] result,string extension)
        {
			return ViewReport(result, extension, false);
        }

		/// <summary>
		/// With customName, the file goes in the temporary folder under that name, and a counter in
		/// parentheses is added until the name is free: if report.pdf exists, report(1).pdf is
		/// tried, then report(2).pdf. In this branch the extension is appended as given. Without
		/// customName, a name from Path.GetTempFileName gets a dot and then the extension.
		/// </summary>
		public static string ViewReportGenerateteName(string extension, string customName = null)
		{
			string result = "";
			if (customName != null)
			{
				result = Path.GetTempPath() + customName + extension;

				int counter = 0;
				while (File.Exists(result))
				{
					counter++;
					result = $"{Path.GetTempPath()}{customName}({counter}){extension}";
				}
			}
			else
			{
				result = Path.GetTempFileName() + "." + extension;
			}


			return result;
		}

		/// <summary>
		/// Rejects null arguments, writes result to a generated temporary file and returns its
		/// path. The file is opened with its associated program unless dontOpen is true. Returns
		/// null when the data is an error text, or when any step throws; in that case the exception
		/// message is shown.
		/// </summary>
		public static string ViewReport(byte[] result,string extension, bool dontOpen, string customName = null)
        {
            if (extension == null)
                throw new ArgumentNullException("extension");

            if (result == null)
                throw new ArgumentNullException("result");

            try
            {
                // When the first three bytes match this fixed pattern, the payload is treated as
                // an error text rather than a report. It is decoded with code page 1251 and shown
                // in a message box, and no file is written.
                if ((result[0] == 69) && (result[1] == 114) && (result[2] == 114))
                {
                    MessageBox.Show(Encoding.GetEncoding(1251).GetString(result), "Ошибка", MessageBoxButtons.OK);
                    return null;
                }

                string tempFileName = ViewReportGenerateteName(extension, customName);
                // The using block closes the file before Process.Start, so the viewer does not
                // find it still open for writing.
                using (FileStream f = File.Create(tempFileName, result.Length))
                {
                    f.Write(result, 0, result.Length);
                }
				if (!dontOpen)
					Process.Start(tempFileName);
				return tempFileName;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Ошибка", MessageBoxButtons.OK);
            }
			return null;
        }

		/// <summary>
        /// Функция просмотра документа.
        /// </summary>
        /// <param name="ds">Документ для просмотра</param>
        public static void ViewDocument(DataSet ds)
        {
            //Проверка на наличие строк и документов.
            if (ds != null && ds.Tables["Documents"] != null && ds.Tables["Documents"].Rows.Count > 0)
            {
                String file = "";
                Boolean fileIsCorrect = true;
                // Each row of the Documents table is handled on its own. Its DocumentFileName is
                // stripped to the bare file name, so the file is written to the current directory
                // unless the user picks another path.
                foreach (DataRow row in ds.Tables["Documents"].Rows)
                {
                    //Определяем имя файла.
                    file = Path.GetFileName(row["DocumentFileName"].ToString());
                    fileIsCorrect = true;

                    // An existing file is overwritten only when the user answers Yes. On No, a
                    // save dialog offers another path, and cancelling it skips this row, because
                    // fileIsCorrect stays false.
                    if (File.Exists(file))
                    {
                        fileIsCorrect = false;
                        if (MessageBox.Show("Файл " + file + " уже существует.\r\n" +
                            "Перезаписать файл ?",
                            "Просмотр файла", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                            DialogResult.No)
                        {
                            SaveFileDialog saveFileDialog = new SaveFileDialog();
                            saveFileDialog.FileName = file;
                            saveFileDialog.OverwritePrompt = true;
                            saveFileDialog.RestoreDirectory = true;
                            saveFileDialog.InitialDirectory = Environment.CurrentDirectory;

                            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                            {
                                file = saveFileDialog.FileName;
                                fileIsCorrect = true;                                
                            }
                        }
                        else
                        {
                            fileIsCorrect = true;
                        }
                    }

                    if (fileIsCorrect)
                    {
                        //Запись файла и его просмотр.
                        FileStream fs = new FileStream(file, FileMode.Create);
                        // DocumentBody must hold a byte array; the cast throws for any other
                        // value, including DBNull.
                        Byte[] doc = (Byte[])row["DocumentBody"];

                        fs.Write(doc, 0, doc.Length);
                        fs.Flush();
                        fs.Close();

                        // The written file is started through Process so the system opens it with
                        // its associated program. OnProcExit is attached to the Exited event and
                        // deletes the file by the path stored in StartInfo.
                        Process proc = new Process();
                        proc.StartInfo.FileName = file;
                        proc.Exited += new EventHandler(OnProcExit);
                        proc.Start();
                    }
                }
            }
            else
            {
                MessageBox.Show("Документ отсутствует !");
            }
        }

        /// <summary>
        /// Функция просмотра документа по имени файла и его содержимому.
        /// </summary>
        /// <param name="fname">имя файла документа</param>
        /// <param name="doc">тело документа</param>
        public static void ViewDocument(string fname,byte[] doc)
        {
            //Проверка на наличие строк и документов.
            if (doc != null && doc.Length != 0)
            {
                // Same flow as the DataSet overload for a single document: only the file name part
                // of fname is kept. An existing file is overwritten only after the user agrees or
                // is replaced by a path from a save dialog, and cancelling the dialog writes
                // nothing. A null or empty doc only shows the missing-document message.
                String file = "";
                Boolean fileIsCorrect = true;
               
                    //Определяем имя файла.
                    file = Path.GetFileName(fname);
                    fileIsCorrect = true;

                    if (File.Exists(file))
                    {
                        fileIsCorrect = false;
                        if (MessageBox.Show("Файл " + file + " уже существует.\r\n" +
                            "Перезаписать файл ?",
                            "Просмотр файла", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                            DialogResult.No)
                        {
                            SaveFileDialog saveFileDialog = new SaveFileDialog();
                            saveFileDialog.FileName = file;
                            saveFileDialog.OverwritePrompt = true;
                            saveFileDialog.RestoreDirectory = true;
                            saveFileDialog.InitialDirectory = Environment.CurrentDirectory;

                            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                            {
                                file = saveFileDialog.FileName;
                                fileIsCorrect = true;
                            }
                        }
                        else
                        {
                            fileIsCorrect = true;
                        }
                    }

                    if (fileIsCorrect)
                    {
                        FileStream fs = new FileStream(file, FileMode.Create);

                        fs.Write(doc, 0, doc.Length);
                        fs.Flush();
                        fs.Close();

                        Process proc = new Process();
                        proc.StartInfo.FileName = file;
                        proc.Exited += new EventHandler(OnProcExit);
                        proc.Start();
                    }
            }
            else
            {
                MessageBox.Show("Документ отсутствует !");
            }
        }

        /// <summary>
        /// Удаляет временный файл после закрытия окна просмотра документов.
        /// </summary>
        /// <param name="sender">Процесс просмотра.</param>
        /// <param name="e">Параметры события.</param>
        private static void OnProcExit(object sender, EventArgs e)
        {
            // The path comes from the sender's StartInfo, so it is the same file the process was
            // started with, including a path chosen in the save dialog.
            File.Delete((sender as Process).StartInfo.FileName);
        }

        /// <summary>
        /// Функция открытия подписанного файла.
        /// </summary>
        /// <param name="OrderDocId">ИД документа.</param>
        /// <param name="OrderDocName">Имя документа.</param>
        public static void OpenSignedOrderDocumen(int OrderDocId, string OrderDocName)
        {

            // The temporary name keeps the document's own extension, so Process.Start at the end
            // opens it with the matching program.
            string fileNamePath = Path.GetTempFileName() + Path.GetExtension(OrderDocName);

            byte[] value = ServerProxyCommon.Instance.GetOrderDocumentFile(OrderDocId, false);

            if (value == null) return;

            char[] signatureStart = "StartSignature".ToCharArray();

            // The server reports how many signatures are attached; the scan below looks for that
            // many StartSignature markers, moving backwards from the end of the data.
            int signatureCount = ServerProxyCommon.Instance.OrderDocumentActualSigns(OrderDocId);
            int signatureCounter = 0;

            long originalByteLength = value.Length - 1;
            int signatureStartLength = signatureStart.Length;
            // Upper bound on the size of one signature, used to stop the backward scan once it has
            // gone further than the markers found so far could explain.
            int signatureMaxLength = Convert.ToInt32(Parameters.Instance.GetValue("SignatureMaxLength"));

            // The scan continues while three conditions hold. The cursor must be above zero. The
            // bytes scanned so far, minus the marker bytes already found, must stay within
            // SignatureMaxLength for each found signature plus one. Fewer markers than expected
            // must have been found.
            while (originalByteLength > 0 &&
                (value.Length - 1) - originalByteLength - signatureStartLength * signatureCounter <= signatureMaxLength * (signatureCounter + 1) &&
                signatureCounter < signatureCount)
            {
                // A marker can only end on the last character of StartSignature; any other byte
                // just moves the cursor back by one.
                if (value[originalByteLength] != Convert.ToByte(signatureStart[signatureStartLength - 1]))
                {
                    originalByteLength--;
                }
                else
                {
                    // On a possible marker end, the cursor steps back once and the preceding bytes
                    // are compared with the marker's characters from the end. j counts matched
                    // characters and starts at 2, since the last one already matched.
                    originalByteLength--;
                    long tempCursor = originalByteLength;
                    int j = 2;

                    while (originalByteLength > 0 && j <= signatureStartLength && value[tempCursor] == Convert.ToByte(signatureStart[signatureStartLength - j]))
                    {
                        j++;
                        tempCursor--;
                    }

                    // All 14 characters matched, so one marker is counted. The cursor now points
                    // at the marker's second-to-last byte. The rest of the marker is passed by
                    // later single steps or, after the last expected marker, by the adjustment
                    // below.
                    if (j > signatureStartLength) signatureCounter++;
                }
            }

            // If the scan reached the start of the data or went past the size bound, the expected
            // signatures were not found. The user is warned, and the whole data is written
            // unchanged.
            if (originalByteLength == 0 ||
                (value.Length - 2) - originalByteLength - signatureStartLength * signatureCounter > signatureMaxLength * (signatureCounter + 1))
            {
                System.Windows.Forms.MessageBox.Show("Присутствуют данные о наличии подписи, однако подпись не обнаружена.");
                originalByteLength = value.Length - 1;
            }

            // Moves the cursor from the marker's second-to-last byte to the byte just before the
            // marker. Example: a marker ending at index 600 leaves the cursor at 599, and
            // subtracting 13 gives 586. Then 587 bytes (indexes 0 to 586) are written, stopping
            // right before the marker's first byte at 587.
            if (originalByteLength != value.Length - 1)
                originalByteLength -= (signatureStartLength - 1);

            using (FileStream fs = new FileStream(fileNamePath, FileMode.Create))
            {
                fs.Write(value, 0, (int)originalByteLength + 1);
                fs.Close();
            }

            Process.Start(fileNamePath);
        }

		/// <summary>
		/// Collects the selection and expansion state of the tree into a Hashtable keyed by node
		/// identifier; pass the result to RestoreTreeView after the tree has been rebuilt.
		/// </summary>
		public static Hashtable SaveTreeView(TreeView tv)
		{
			Hashtable ht = new Hashtable();
			foreach (TreeNode n in tv.Nodes)
				SaveTreeNode(n, ht);
			return ht;
		}

		/// <summary>
		/// Stores bit 0x01 for a selected node and 0x02 for an expanded one. Nodes with neither bit
		/// are not stored, and children are visited only under expanded nodes, so collapsed
		/// subtrees are not recorded.
		/// </summary>
		private static void SaveTreeNode(TreeNode n, Hashtable ht)
		{
			int state = 0;
			if (n.IsSelected) state |= 0x01;
			if (n.IsExpanded) state |= 0x02;
			if (state == 0) return;
			// Nodes are keyed by their text or, when the Tag is a DataRow, by the row's runtime
			// type name and its first column value, e.g. System.Data.DataRow=42. A Tag that is not
			// a DataRow makes the cast throw, and the text key is kept.
			string id = "Text=" + n.Text;
			if (n.Tag != null)
			{
				try
				{
					DataRow row = (DataRow)n.Tag;
					id = n.Tag.GetType().ToString() + "=" + row[0].ToString();
				}
				catch { }
			}
			// Nodes sharing a key get their bits combined with OR, so a selected node and an
			// expanded node with the same key are stored as 3 and restore as both.
			ht[id] = ht.ContainsKey(id) ? ((int)ht[id] | state) : state;
			if ((state & 0x02) == 0) return;
			foreach (TreeNode cn in n.Nodes)
				SaveTreeNode(cn, ht);
		}

		/// <summary>
		/// Applies the stored states to the current nodes; an empty table returns at once.
		/// </summary>
		public static void RestoreTreeView(TreeView tv, Hashtable ht)
		{
			if (ht.Count == 0) return;
			foreach (TreeNode n in tv.Nodes)
				RestoreTreeNode(n, ht);
		}

		/// <summary>
		/// The key built here must match SaveTreeNode's for a state to be found. A node without a
		/// stored key is left as it is, and its children are not visited.
		/// </summary>
		private static void RestoreTreeNode(TreeNode n, Hashtable ht)
		{
			string id = "Text=" + n.Text;
			if (n.Tag != null)
			{
				DataRow row = (DataRow)n.Tag;
				id = n.Tag.GetType().ToString() + "=" + row[0].ToString();
			}
			if (ht[id] == null) return;
			int state = (int)ht[id];
			// Selection is set through the TreeView's SelectedNode. Expansion is followed by
			// recursion, so nested expanded or selected nodes are restored as well.
			if ((state & 0x01) > 0) n.TreeView.SelectedNode = n;
			if ((state & 0x02) > 0)
			{
				n.Expand();
				foreach (TreeNode cn in n.Nodes)
					RestoreTreeNode(cn, ht);
			}
		}

		/// <summary>
		/// Brings a client DataSet in line with the data the server returned after a save. Does
		/// nothing when either argument is null or when the client has no pending changes.
		/// </summary>
		public static void UpdateDataSet(DataSet ClientDS, DataSet ServerDS)
		{
			if (ClientDS == null || ServerDS == null) return;
		
			DataSet ds = ClientDS.GetChanges();

			if (ds != null)
			{

				// Rows marked Deleted are accepted, which removes them from their tables; walking
				// the indexes downward keeps the loop valid as rows drop out. RejectChanges then
				// undoes the remaining added and modified rows. The server data is then merged in
				// and accepted as the new unchanged state, and computed expressions are refreshed.
				foreach (DataTable dt in ClientDS.Tables)
					for (int i = dt.Rows.Count - 1; i >= 0; i--)
						if (dt.Rows[i].RowState == DataRowState.Deleted)
							dt.Rows[i].AcceptChanges();
				
				ClientDS.RejectChanges(); // Удаленные строки - восстанавливаются !

				if (ds != null)
				{
					ClientDS.Merge(ServerDS);
				}

				ClientDS.AcceptChanges();

				Utils.UpdateExpressions(ClientDS);
			}
		}

		/// <summary>
		/// Stores a standalone copy of dt in the control's Tag and returns a DataView over it; dt
		/// must belong to a DataSet. The whole DataSet is copied first, so expressions that reach
		/// other tables can still be evaluated before they are removed. The result holds plain
		/// values, and the original DataSet is not changed.
		/// </summary>
		public static DataView CopyTableInControlTag(Control cntrl, DataTable dt)
		{
			DataSet ds = dt.DataSet.Copy();
			Utils.UpdateExpressions(ds); // Вычисляем все Expr.
			Utils.ClearExpressions(ds); // Удаляем все Expr.
			DataTable tab = ds.Tables[dt.TableName].Copy();
			cntrl.Tag = tab;
			return new DataView((DataTable)cntrl.Tag);
		}

		/// <summary>
		/// True only when the combo box is data-bound, has a ValueMember and has a current item
		/// with a value.
		/// </summary>
		public static bool ComboBoxDataValid(ComboBox cb)
		{
			if (cb.DataSource != null && cb.ValueMember != null 
				&& cb.SelectedValue != null && cb.SelectedIndex >= 0)
				return true;
			else 
				return false;
		}

		/// <summary>
		/// Applies stored property values to every descendant of contr, depth first, with children
		/// before their parent. A settings row whose ParametrName equals a control's Name
		/// identifies that control. Each row whose Parent is that row's Setting_Id names a property
		/// in ParametrName and gives its text value in ParametrValue. Controls without a matching
		/// row are skipped; when several rows match, only the first is used.
		/// </summary>
		public static void SetSettings(Control contr, DataTable settings)
		{
			foreach (Control ctr in contr.Controls)
			{
				SetSettings(ctr, settings);
			
				// find this control:
				DataRow[] rows = settings.Select("ParametrName = '" + ctr.Name + "'");
				if (rows.Length == 0) continue;

				Type tp = ctr.GetType();
				// set his widget's parameters:
				foreach (DataRow wr in settings.Select("[Parent] = " + rows[0]["Setting_Id"]))
				{
					// The property is found by reflection on the control's runtime type, and the
					// text is converted by the property type. An int is parsed, a Point reads
					// "x,y" such as "10,20", a ContentAlignment matches an enum name exactly, and
					// a Color goes through ColorConverter. Any other type gets the raw column
					// value.
					PropertyInfo pi = tp.GetProperty(wr["ParametrName"].ToString());
					Type wtp = pi.PropertyType;
					if (wtp == typeof (int))
					{
						int val = int.Parse(wr["ParametrValue"].ToString());
						pi.SetValue(ctr, val, null);
					}
					else if (wtp == typeof (Point))
					{
						string[] vals = wr["ParametrValue"].ToString().Split(',');
						Point val = new Point(int.Parse(vals[0]), int.Parse(vals[1]));
						pi.SetValue(ctr, val, null);
					}
					else if (wtp == typeof (ContentAlignment))
					{
						string strAlign = wr["ParametrValue"].ToString();
						foreach (ContentAlignment calign in Enum.GetValues(typeof(ContentAlignment)))
						{
							if (strAlign == calign.ToString())
								pi.SetValue(ctr, calign, null);
						}
					}
					else if (wtp == typeof (bool))
					{
						// Any text other than exactly "False" gives true, so "false" in lower case
						// or an empty value sets the property to true.
						bool val = wr["ParametrValue"].ToString() != (bool.FalseString);
						pi.SetValue(ctr, val, null);
					}
					else if (wtp == typeof (System.Drawing.Color))
					{
						ColorConverter cc = new ColorConverter();
						object val = cc.ConvertFromString(wr["ParametrValue"].ToString());
						pi.SetValue(ctr, val, null);
					}
					else 
						pi.SetValue(ctr, wr["ParametrValue"], null);
				}
			}
		}

        /// <summary>
        /// Функция передачи файла целиком.
        /// </summary>
        /// <param name="fileNamePath">Полный путь к файлу.</param>
        /// <param name="fileBody">Тело файла</param>
        /// <param name="belongsTo">Тэг.</param>
        /// <returns>Id файла-вложения или NULL в случае неудачи.</returns>
        public static Guid? InvokeBlockFileSending(string fileNamePath, byte[] fileBody, string belongsTo)
        {
            // Works like InvokeFileSending but reads from the fileBody array and reports through
            // GlobalOperatorInfo. A failed later part adds an error text to ReturnedException,
            // clears the server's partial data and returns null. A failed first part returns null
            // without a message. Any exception, including a null fileBody rejected by
            // MemoryStream, is recorded in ReturnedException and gives null.
            string filename = Path.GetFileName(fileNamePath);

            Guid? guid = null;

            try
            {
                using (MemoryStream ms = new MemoryStream(fileBody))
                {
                    int partLength = int.Parse(Parameters.Instance.GetValue("FilePartLength"));
                    // Same ceiling division as in InvokeFileSending: 2500 bytes in parts of 1000
                    // give 3 parts, and an empty body still gives one.
                    int partsCount = Math.Max(1, ((int)ms.Length + partLength - 1) / partLength);

                    byte[] partBytes = new byte[partLength];

                    if (partsCount == 1)
                        partBytes = new byte[ms.Length];

                    //Запись первого блока файла и получение идентификатора вложения.
                    ms.Read(partBytes, 0, partBytes.Length);


                    int i = 0;
                    int sendingAttempts = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"));

                    while (guid == null && i < sendingAttempts)
                    {
                        guid = ServerProxyCommon.Instance.SendDocumentFirstPart(belongsTo, filename + ".tmp", partBytes, partsCount);
                        i++;
                    }

                    if (guid == null)
                    {
                        return null;
                    }

                    // MaxForProgress gets the part count only after the first part has been
                    // accepted.
                    GlobalOperatorInfo.MaxForProgress = partsCount;

                    //Запись последующих блоков файла.

                    for (int partNumber = 2; (partLength * (partNumber - 1)) < ms.Length; partNumber++)
                    {
                        // Progress is set before the part is sent, while InvokeFileSending
                        // advances it after a successful send.
                        GlobalOperatorInfo.CurForProgress = partNumber;
                        partBytes = new byte[partLength];

                        var readedReaded = ms.Read(partBytes, 0, partLength);

                        // The final short read is trimmed to its real length, so the server gets
                        // no padding.
                        if (readedReaded < partLength)
                        {
                            byte[] newBytes = new byte[readedReaded];
                            Array.Copy(partBytes, newBytes, readedReaded);
                            partBytes = newBytes;
                        }

                        // The call just below counts as the first attempt, so each part gets
                        // FilePartSendingAttempts calls at most.
                        i = 1;
                        var succes = ServerProxyCommon.Instance.SendDocumentPart(guid.Value, partBytes);

                        while (!succes && i < sendingAttempts)
                        {
                            i++;
                            succes = ServerProxyCommon.Instance.SendDocumentPart(guid.Value, partBytes);
                        }

                        if (!succes)
                        {
                            GlobalOperatorInfo.ReturnedException.Add("При пересылке файла возникли проблемы");

                            ms.Close();
                            ServerProxyCommon.Instance.CleanTempFileData(guid.Value);
                            return null;
                        }

                    }
                }

                return guid;
            }
            catch (Exception ex)
            {
                GlobalOperatorInfo.ReturnedException.Add("Не удалось отрыть файл, возможно, его не существует или он занят другим процессом(уже открыт)\r\n" + ex.Message);
                return null;
            }
           
        }

        /// <summary>
        /// Проверяет, открыт ли файл.
        /// </summary>
        /// <param name="pathFile">Путь к файлу.</param>
        /// <returns>TRUE-если файл занят, FALSE-если не занят.</returns>
        public static bool IsOpenFile(string pathFile)
        {
            // Blank paths count as not open.
            if (String.IsNullOrWhiteSpace(pathFile))
                return false;

            try
            {
                FileInfo tempFileInfo = new FileInfo(pathFile);
                // Opening for read and write with FileShare.None fails while another handle holds
                // the file, so success means the file is free; the empty using block releases the
                // handle at once. UnauthorizedAccessException is not an IOException and is not
                // caught here.
                using (tempFileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            catch (IOException)
            {
                //Бросается исключение не найден файл или горит ошибка связанная с тем, что файл уже используется.
                //Возможно вылетит ошибка, если файл открыт только для чтения.
                //Если вылетит ошибка, то ответ будет некорректным.
                
                //Файл занят.
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Метод предназначен для загрузки из настроек
        /// и конвертации структуры DataGrid в типы наследуемые от DataGridColumnStyle.
        /// </summary>
        public static bool SetTableStyleFromSettings(DataGridTableStyle Style, DataTable setting, string filter)
        {
            // Builds DataGrid column styles from the settings table and appends them to Style;
            // returns false when no row has ParametrName equal to filter. The filter row's
            // children are column rows. Each column row's children hold its Type, HeaderText,
            // MappingText and Width, optional NullText and Format, and a ColumnNumber that sets
            // the order.
            DataRow[] dr = null;

            if (setting.Select("ParametrName = '" + filter + "'").Length != 0)
                dr = setting.Select("ParametrName = '" + filter + "'");

            if (dr == null) return false;

            DataGridTableStyle tempDataGridTableStyle = new DataGridTableStyle();
            DataTable tempDataTable = new DataTable();
            tempDataTable.Columns.Add("Parent", typeof (int));
            tempDataTable.Columns.Add("value", typeof (int));

            StringBuilder sb = new StringBuilder();

            // Collects the Setting_Id of every column row into a comma list for the IN filter
            // below.
            foreach (DataRow sr in setting.Select(String.Format("[Parent] = {0}", dr[0]["Setting_Id"])))
            {
                if (sb.Length != 0)
                    sb.Append(",");
                sb.Append(sr["Setting_Id"].ToString());
            }

            ArrayList AL = new ArrayList();
            // The ColumnNumber rows are copied into an int column and sorted there, because the
            // Select sorts ParametrValue as text, where "10" comes before "2". AL ends up with the
            // column row ids in numeric order, so ColumnNumber values 1, 2, 10 keep that order.
            foreach (DataRow sr in setting.Select(String.Format("[ParametrName] = 'ColumnNumber' AND [Parent] IN ({0})", sb.ToString()), "ParametrValue"))
            {
                tempDataTable.Rows.Add(new object[] { (int)sr["Parent"], int.Parse(sr["ParametrValue"] as string) });
            }
            foreach (DataRow dataRow in tempDataTable.Select("", "value"))
                AL.Add(dataRow["Parent"]);

            for (int i = 0; i < AL.Count; i++)
            {
                DataRow[] drcol = setting.Select("[Setting_Id] = " + AL[i]);
                if (drcol.Length != 0)
                {
                    DataRow col = drcol[0];

                    DataRow[] drcolType = setting.Select("[Parent] = " + col["Setting_Id"] + " AND [ParametrName] = 'Type'");

                    if (drcolType.Length != 0)
                    {
                        // Only the types string and boolean produce a column; any other Type
                        // value, or a column without a Type row, is skipped. HeaderText,
                        // MappingText and Width rows are required for both kinds, since their
                        // first match is read directly.
                        if (drcolType[0]["ParametrValue"].ToString().Equals("string"))
                        {
                            // Text columns are always read-only, and a missing NullText or Format
                            // falls back to an empty string.
                            DataGridTextBoxColorColumn dgtbAlmax = new DataGridTextBoxColorColumn();

                            DataRow[] drcolNullText = setting.Select("[Parent] = " + col["Setting_Id"] + " AND [ParametrName] = 'NullText'");
                            if (drcolNullText.Length != 0)
                                dgtbAlmax.NullText = drcolNullText[0]["ParametrValue"].ToString();
                            else
                                dgtbAlmax.NullText = String.Empty;

                            DataRow[] drcolFormat = setting.Select("[Parent] = " + col["Setting_Id"] + " AND [ParametrName] = 'Format'");
                            if (drcolFormat.Length != 0)
                                dgtbAlmax.Format = drcolFormat[0]["ParametrValue"].ToString();
                            else
                                dgtbAlmax.Format = "";

                            dgtbAlmax.FormatInfo = null;

                            DataRow[] drcolHeaderText = setting.Select("[Parent] = " + col["Setting_Id"] + " AND [ParametrName] = 'HeaderText'");
                            dgtbAlmax.HeaderText = drcolHeaderText[0]["ParametrValue"].ToString();

                            DataRow[] drcolMappingText = setting.Select("[Parent] = " + col["Setting_Id"] + " AND [ParametrName] = 'MappingText'");
                            dgtbAlmax.MappingName = drcolMappingText[0]["ParametrValue"].ToString();

                            dgtbAlmax.ReadOnly = true;

                            DataRow[] drcolWidth = setting.Select("[Parent] = " + col["Setting_Id"] + " AND [ParametrName] = 'Width'");
                            dgtbAlmax.Width = int.Parse(drcolWidth[0]["ParametrValue"].ToString());

                            tempDataGridTableStyle.GridColumnStyles.AddRange(new[] { dgtbAlmax });
                        }
                        else if (drcolType[0]["ParametrValue"].ToString().Equals("boolean"))
                        {
                            // Bool columns take header, mapping and width the same way as text
                            // columns; no NullText or Format is read for them.
                            DataGridBoolColumn dgboolcol = new DataGridBoolColumn();

                            dgboolcol.FalseValue = false;

                            DataRow[] drcolHeaderText = setting.Select("[Parent] = " + col["Setting_Id"] + " AND [ParametrName] = 'HeaderText'");
                            dgboolcol.HeaderText = drcolHeaderText[0]["ParametrValue"].ToString();

                            DataRow[] drcolMappingText = setting.Select("[Parent] = " + col["Setting_Id"] + " AND [ParametrName] = 'MappingText'");
                            dgboolcol.MappingName = drcolMappingText[0]["ParametrValue"].ToString();

                            dgboolcol.TrueValue = true;

                            DataRow[] drcolWidth = setting.Select("[Parent] = " + col["Setting_Id"] + " AND [ParametrName] = 'Width'");
                            dgboolcol.Width = int.Parse(drcolWidth[0]["ParametrValue"].ToString());

                            tempDataGridTableStyle.GridColumnStyles.AddRange(new[] { dgboolcol });
                        }
                    }
                }
            }

            // The styles are added to Style in the order built, after any columns it already
            // holds.
            for (int i = 0; i < tempDataGridTableStyle.GridColumnStyles.Count; i++)
            {
                    Style.GridColumnStyles.AddRange(new[] { tempDataGridTableStyle.GridColumnStyles[i] });
            }

            return true;
        }

        /// <summary>
        /// Создает колонки DataGridViewColumn учитывая настойки
        /// </summary>
        /// <param name="filter">Имя структуры обращения в БД</param>
        /// <returns>Коллекция созданных колонок DataGridViewColumn</returns>
        public static List<DataGridViewColumn> CreateViewColumnsFromSettings(string filter)
        {
            // Builds DataGridView columns from the setting tree for filter, or returns null, not
            // an empty list, when that tree is missing. Each child of the tree describes one
            // column through its own child settings. Type, MappingText, ColumnNumber, HeaderText
            // and Width must be present, because their values are read without a null check.
            List<DataGridViewColumn> res = new List<DataGridViewColumn>();
            DataGridViewColumn dc;

            Setting ustruct = Settings.GetSettingStructure(filter);
            if (ustruct == null) return null;

            foreach (Setting s in ustruct.Childs)
            {
                {
                    // Type boolean gives a check box column; any other Type gives a text column,
                    // which alone reads Format and Align. Align matches right or center in any
                    // letter case, and other values keep the default alignment.
                    if (s.Childs.Find(x => x.Name == "Type").Value == "boolean")
                        dc = new DataGridViewCheckBoxColumn();
                    else
                    {
                        dc = new DataGridViewTextBoxColumn();

                        Setting format = s.Childs.Find(x => x.Name == "Format");
                        if (format != null)
                            dc.DefaultCellStyle.Format = format.Value;

                        Setting align = s.Childs.Find(x => x.Name == "Align");
                        if (align != null)
                        {
                            switch (align.Value.ToLower())
                            {
                                case "right": dc.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight; break;
                                case "center": dc.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter; break;
                            }
                            
                        }
                    }
                    dc.Name = s.Name;
                    dc.DataPropertyName = s.Childs.Find(x => x.Name == "MappingText").Value;
                    // ColumnNumber becomes the display position and must parse as an int, as must
                    // Width.
                    dc.DisplayIndex = int.Parse(s.Childs.Find(x => x.Name == "ColumnNumber").Value);
                    dc.HeaderText = s.Childs.Find(x => x.Name == "HeaderText").Value;
                    dc.Width = int.Parse(s.Childs.Find(x => x.Name == "Width").Value);

                    if (s.Childs.Exists(x => x.Name == "NullValue"))
                        dc.DefaultCellStyle.NullValue = s.Childs.Find(x => x.Name == "NullValue").Value;
                    
                    // Only "false" in any letter case makes the column editable; every other
                    // ReadOnly value makes it read-only, and without a ReadOnly setting the column
                    // keeps its default.
                    Setting readOnly = s.Childs.Find(x => x.Name == "ReadOnly");
                    if (readOnly != null)
                        if (readOnly.Value.ToLower().Equals("false"))
                            dc.ReadOnly = false;
                        else
                            dc.ReadOnly = true;

                    // SortMode is case-sensitive: "Auto" allows automatic sorting and "None"
                    // disables it. Any other value, or a missing setting, leaves sorting to code.
                    Setting sortMode = s.Childs.Find(x => x.Name == "SortMode");
                    if (sortMode != null)
                        switch (sortMode.Value)
                        {
                            case "Auto": dc.SortMode = DataGridViewColumnSortMode.Automatic; break;
                            case "None": dc.SortMode = DataGridViewColumnSortMode.NotSortable; break;
                            default: dc.SortMode = DataGridViewColumnSortMode.Programmatic; break;
                        }
                    else
                        dc.SortMode = DataGridViewColumnSortMode.Programmatic;

                    res.Add(dc);
                }
            }

            return res;
        }

        /// <summary>
        /// Метод изменения статуса заявок. 
        /// </summary>
        /// <param name="ordersId">Идентификаторы заявок.</param>
        /// <param name="newStatus">Новый статус заявок.</param>
        /// <param name="comment">Обоснование(комментарий) к заявкам.</param>
        /// <param name="textSigns">Подписи-заметки(обоснование для текстовых подписей). NULL - подписи не используются.</param>
        /// <param name="ignoreChecks">Игнорировать проверки на возможность переходы в статус?</param>
        /// <returns>NULL или пустая строка в случае успеха. Иначе текст ошибки.</returns>
        public static string ChangeOrderStatus(int[] ordersId, string newStatus, string[] comment, SignDataClass[] textSigns = null, bool ignoreChecks = false)
        {
            // Processes the orders in array order. When comment and textSigns are given, they are
            // read by the same index, so they need at least as many elements as ordersId. The
            // first error text ends the loop, and orders already moved earlier in the loop are not
            // undone here. An empty ordersId returns an empty string.
            string res = string.Empty;

            for (int i = 0; i < ordersId.Length; i++)
            {
                // Unless checks are ignored, the server validates the transition first, and a
                // non-empty answer stops before the status is changed.
                if (!ignoreChecks)
                {
                    res = ServerProxyCommon.Instance.BeforeOrderChangeStatus(ordersId[i], newStatus,
                                                                             comment != null ? comment[i] : null,
                                                                             textSigns != null ? textSigns[i] : null);

                    //Если возникли внутренние ошибки валидации стандартные для перехода в определенный статус.
                    if (!string.IsNullOrEmpty(res))
                        return res;
                }

                //Сама постановка заявки в новый статус.
                res = ServerProxyCommon.Instance.ChangeOrderStatus(ordersId[i], newStatus, comment != null ? comment[i] : null, textSigns != null ? textSigns[i] : null);
                
                //Выход с ошибкой, если она возникла.
                if (!string.IsNullOrEmpty(res))
                    return res;
            }

            // After the loop, res holds the last server answer, which is null or empty on success.
            return res;
        }  


        /// <summary>
        /// Метод выполняет попытку перевести заявки в статус [Принята]. 
        /// </summary>
        /// <param name="ordersId">Идентификаторы заявок.</param>
        /// <returns>NULL или пустая строка в случае успеха. Иначе текст ошибки.</returns>
        public static string AcceptOrders(int[] ordersId)
        {
            // Runs the status change with server-side checks, no comments and no signatures.
            return ChangeOrderStatus(ordersId, "ACCEPTED", null);
        }

		/// <summary>
		/// Создание конкурса с заявки
		/// </summary>
		/// <param name="ordersId">Заявки</param>
		/// <param name="forJoint">Признак - протокол решения о совместном проведении</param>
		/// <returns>NULL в случае успеха. Иначе текст ошибки.</returns>
		public static string MakeGeneralCompetitionFromOrder(int[] ordersId, bool forJoint = false)
		{
			// The block path is used when OrderPositionBlockSize is configured,
			// UseMonitoringFormationOrderAndComp is on, and the orders hold at least that many
			// positions. For example, with a block size of 500, orders with 620 positions go to
			// CreateCompetitionFromOrderByBlock. Its result is not checked, and null is returned.
			// Otherwise the competition is created directly.
			int itemsCount = ServerProxyCommon.Instance.CountOrderPos(ordersId);
			int orderPositionBlockSize = Parameters.Instance.Contains("OrderPositionBlockSize") && Parameters.Instance["UseMonitoringFormationOrderAndComp"] ?
				Convert.ToInt32(Parameters.Instance.GetValue("OrderPositionBlockSize")) : 0;

			if (orderPositionBlockSize > 0 && itemsCount >= orderPositionBlockSize)
			{
				ServerProxyCommon.Instance.CreateCompetitionFromOrderByBlock(ordersId, forJoint);
			}
			else
			{
				// On success the server answers with the new competition id as text; anything that
				// does not parse as an int is returned as the error text.
				string result = ServerProxyCommon.Instance.MakeCompetitionFromOrder(ordersId, forJoint);

				if(!int.TryParse(result, out int conkurs_id))
				{
					return result;
				}
				else
				{
					// Each follow-up step returns null on success. The first non-null answer is
					// returned, later steps are skipped, and steps already done are not undone
					// here.
					foreach (var item in ordersId)
					{
						result = ServerProxyCommon.Instance.CreateCompFromOrder(item, conkurs_id, forJoint);
						if (result != null) return result;
					}

					result = ServerProxyCommon.Instance.RefreshCompetitionPreferenceByLots(conkurs_id);
					if (result != null) return result;

					// PublicCompetitionCode runs only when the SetCompetitionReestrNumberOnCreate
					// parameter is on.
					if (Parameters.Instance["SetCompetitionReestrNumberOnCreate"])
					{
						result = ServerProxyCommon.Instance.PublicCompetitionCode(conkurs_id);
						if (result != null) return result;
					}

					result = ServerProxyCommon.Instance.SetCompetitionCategory(conkurs_id);
					if (result != null) return result;

					// Notify runs last, only after every earlier step returned null, and its
					// answer is not checked.
					ServerProxyCommon.Instance.Notify(4, conkurs_id);
				}
			}

			return null;
		}
	}
}
