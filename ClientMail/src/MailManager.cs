/*
 * Coordinates the client side of mail for one user: it builds the root folder, loads the address
 * book from the server proxy and reads the maximum message size. Polling walks every account
 * mailbox, drops headers whose message IDs are already stored, downloads the rest into Inbox and
 * then asks the server to delete only the messages that were stored. Sending saves a dated copy to
 * Sent only after the server accepts it. Attachment helpers move attachment bytes between
 * messages, temp files and the clipboard, and failures are passed to subscribers of ShowError.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Velvotra.Common;
using Velvotra.MailCore;

namespace Velvotra.ClientMail
{
	public class MailManager
	{
		/// <summary>
		/// Header key read from each stored message to build the list of IDs deleted from the
		/// server.
		/// </summary>
		private static readonly string MESSAGEID_HEADER = "Message-ID";
		private MailAddressBook _addressBook;
		/// <summary>
		/// Default is 3 * 1024 * 1024 bytes; the constructor replaces it only when the parameter
		/// parses to a positive value.
		/// </summary>
		long _messageMaxSize = 3145728; //3Mb
		private IMailFolder _rootFolder;
		private IMailFolder _currentFolder;
		public MailManager(string userId)
		{
			_rootFolder = new FbMailFolder(userId);
			_addressBook = ServerProxyCommon.Instance.GetMailAddressBook();
			// Construction fails outright when the address book cannot be loaded, so every manager
			// instance has a non-null address book.
			if (_addressBook == null) throw new ApplicationException("Ошибка загрузки почтовой системы.");
			if (Parameters.Instance.Contains("MailMessageMaxSize"))
			{
				int v = Velvotra.Common.Utils.ParseStringOfSize(Parameters.Instance.GetValue("MailMessageMaxSize"));
				if (v <= 0)
					Trace.WriteLine("Invalid max message size, use default size", "[Mail]");
				else
					_messageMaxSize = v;
			}
		}

		public IMailFolder RootFolder { get { return _rootFolder; } }
		public IMailFolder SelectedFolder 
		{
			get { return _currentFolder; } 
			set { _currentFolder = value; }
		}
		public bool HasSelectedFolder { get { return _currentFolder != null; } }

		public long MaxSize { get { return _messageMaxSize; } }
		public MailAddressBook AddressBook { get { return _addressBook; } }

		/// <summary>
		/// Raised only through ShowErrorMessage; with no subscriber, errors are not reported
		/// anywhere.
		/// </summary>
		public event Velvotra.Common.TransportErrorEventHandler ShowError;

		/// <summary>
		/// Опрашивает почтовые ящики для получения новых сообщений
		/// </summary>
		public void GetMessagesFromServer()
		{
			foreach(MailUser account in _addressBook.Accounts)
			{
				StringCollection messages = new StringCollection();
				Pop3ListItem[] listItems = ServerProxyCommon.Instance.GetMailHeaders(account.Mailbox);
				// A null header list ends the whole poll, so later accounts are skipped, while an
				// empty list only moves on to the next account.
				if (listItems == null)
					return;
				if (listItems.Length == 0)
					continue;
				// Headers already stored locally are filtered out, so their IDs never reach the
				// delete call below and those messages stay on the server.
				listItems = CheckMessagesExists(listItems);
				if (listItems.Length > 0)
				{
					string[] ids = new string[listItems.Length];
					for (int i = 0; i < listItems.Length; i++)
						ids[i] = listItems[i].MessageId;
					string[] strMails = ServerProxyCommon.Instance.GetMailMessages(account.Mailbox, ids);
					// A null download also ends the poll before this account's delete call, so
					// nothing is removed from the server.
					if (strMails == null)
						return;
					if (strMails.Length > 0)
						for (int i = 0; i < strMails.Length; i++)
						{
							try
							{
								MailMessage mess = new MailMessage(strMails[i]);
								_rootFolder.MessageToFolder(mess, _rootFolder.GetFolder(MailSystemFolders.Inbox), true);
								// Reached only if parsing and storing did not throw, so a failed
								// message is not deleted and is offered again on the next poll.
								messages.Add(((Header)mess.Headers[MESSAGEID_HEADER]).Value);
							}
							catch (Exception ex)
							{
								StringBuilder sb = new StringBuilder();
								sb.Append(ex.ToString());
								sb.Append("\r\n\r\n");
								// Error details carry the exception plus at most the first 8000
								// characters of the raw message text.
								sb.Append(strMails[i].Substring(0, Math.Min(8000,  strMails[i].Length)));
								ShowErrorMessage("Ошибка получения почты.", "При получении почты возникла ошибка. Обратитесь, пожалуйста, в службу технической поддержки программы.", sb.ToString());
							}
						}
				}
				string[] ms = new string[messages.Count];
				messages.CopyTo(ms, 0);
				// Runs even when no message was stored, passing an empty array.
				ServerProxyCommon.Instance.DeleteMailMessages(account.Mailbox, ms);
			}
		}

		public bool SendMessageToServer(string mailbox, string[] recievers, MailMessage message)
		{
		    // The time is taken before sending, but the Date header is set only after success, so
		    // the text sent to the server does not carry it.
		    DateTime time = DateTime.Now;
			bool result = ServerProxyCommon.Instance.SendMailMessage(mailbox, recievers, message.ToString()) != null;
			if(result)
			{
				// сохраним сообщение в базе только в случае успешного завершения отправки	
				message.Date = new Header(time.ToUniversalTime().ToString("R"));
				_rootFolder.MessageToFolder(message, _rootFolder.GetFolder(MailSystemFolders.Sent), false);
			}
			return result;
		}

		/// <summary>
		/// Загружает вложение из хранилища во временную директорию ОС пользователя и открывает его приложением
		/// установленным по умолчанию для данных файлов
		/// </summary>
		/// <param name="message"></param>
		/// <param name="attachName"></param>
		public void OpenAttach(MailMessage message, string attachName)
		{
			Attachment attachment = message.GetAttachment(attachName);
			if (attachment != null)
			{
				string attachFileName = Path.GetFileName(attachment.Name);
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(attachFileName);
				string extension = Path.GetExtension(attachFileName);
				// On a name clash a counter is added before the extension, for example report.pdf,
				// then report_1.pdf, then report_2.pdf.
				string tempFileName = string.Format(@"{0}\{1}", Path.GetTempPath(), attachFileName);
				int count = 1;
				while (File.Exists(tempFileName))
					tempFileName = string.Format(@"{0}\{1}_{2}{3}", Path.GetTempPath(), fileNameWithoutExtension, count++, extension);

				using(FileStream fs = new FileStream(tempFileName, FileMode.OpenOrCreate))
				{
					byte[] buffer = attachment.Content;
					fs.Write(buffer, 0, buffer.Length);
					fs.Close();
				}
				ProcessStartInfo pStart = new ProcessStartInfo(tempFileName);
				pStart.UseShellExecute = true;
				// Opens the written file with the shell's default handler for its extension.
				Process.Start(pStart);
			}
		}

		/// <summary>
		/// Returns false when no attachment has that name; FileMode.Create overwrites an existing
		/// target file.
		/// </summary>
		private bool SaveAttach(MailMessage message, string attachName, string filePath)
		{
			Attachment attachment = message.GetAttachment(attachName);
			if (attachment == null)
				return false;
			using(FileStream fs = new FileStream(filePath, FileMode.Create))
			{
				byte[] buffer = attachment.Content;
				fs.Write(buffer, 0, buffer.Length);
				fs.Close();
			}
			return true;
		}

		/// <summary>
		/// Сохраняет вложения в указанные файлы.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="attachNames"></param>
		/// <param name="fileNames"></param>
		public void SaveAttachs(MailMessage message, string[] attachNames, string[] fileNames)
		{
			// fileNames is read in parallel by index and must be at least as long as attachNames;
			// names that are not found are skipped silently.
			for (int i = 0; i < attachNames.Length; i++)
				SaveAttach(message, attachNames[i], fileNames[i]);
		}

		/// <summary>
		/// Копирует вложения в обменник
		/// </summary>
		/// <param name="message"></param>
		/// <param name="attachNames"></param>
		public void CopyAttachsToClipboard(MailMessage message, string[] attachNames)
		{
			// A fresh GUID directory keeps attachments with the same names from different calls
			// apart.
			string tempDir = string.Format(@"{0}\{1}", Path.GetTempPath(), Guid.NewGuid().ToString());
			while (Directory.Exists(tempDir))
				tempDir = string.Format(@"{0}\{1}", Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(tempDir);
			string[] fileNames = new string[attachNames.Length];
			for (int i = 0; i < attachNames.Length; i++)
			{
				fileNames[i] = string.Format(@"{0}\{1}", tempDir, Path.GetFileName(attachNames[i]));
				SaveAttach(message, attachNames[i], fileNames[i]);
			}
			DataObject data = new DataObject(DataFormats.FileDrop, fileNames);
			// Passing true keeps the file list on the clipboard after the application exits.
			Clipboard.SetDataObject(data, true);
		}

		/// <summary>
		/// Проверяет обменник на наличие файлов для добавления
		/// </summary>
		public bool ClipboardHasFiles 
		{
			get 
			{
				IDataObject iData = Clipboard.GetDataObject(); 
				object data = iData.GetData(DataFormats.FileDrop); 
				return data != null && data is Array;
			}
		}

		/// <summary>
		/// Сохраняет файлы из обменника в указанное сообщение
		/// </summary>
		/// <param name="message"></param>
		public void PasteAttachsFromClipboard(MailMessage message)
		{
			IDataObject iData = Clipboard.GetDataObject(); 
			object data = iData.GetData(DataFormats.FileDrop); 
			if (data != null && data is Array)
			{ 
				// Each listed path that still exists becomes an attachment named after its file
				// name only.
				string[] files = (string[])data; 
				foreach (string file in files)
					if (File.Exists(file))
					{
						string attachName = Path.GetFileName(file);
						byte[] buffer;
						using(FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
						{
							buffer = new byte[fs.Length];
							int read = 0;
							// Read may return fewer bytes than asked, so this loops until the
							// buffer is full or the stream ends.
							while (read < buffer.Length)
							{
								int n = fs.Read(buffer, read, buffer.Length - read);
								if (n <= 0)
									break;
								read += n;
							}
							fs.Close();
						}
						Attachment attachment = new Attachment(attachName, buffer); 
						message.Attachments.Add(attachment);
					}
			}
		}
		/// <summary>
		/// Создает ответ на указанное сообщение. Заполняет поля тем и адресатов.
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public MailMessage CreateReply(MailMessage message)
		{
			MailMessage reply = new MailMessage();
			// Sender and recipient are swapped from the original message.
			reply.From = message.To;
			reply.To = message.From;

			int pos = -1;
			int replyCount = -1;
			string subject = message.Subject.Value;
			// The match is case-sensitive: "Re: Hi" is not recognised and becomes "RE: Re: Hi".
			if (subject.Length > 2 && subject.StartsWith("RE"))
				if (message.Subject.Value[2] == ':')
				{
					pos = 2;
					replyCount = 0;
				}
				else
					if (message.Subject.Value[2] == '[')
				{
					// For "RE[3]: Hi", ']' is at 4, s is "3", and the result is "RE[4]: Hi"; a
					// non-numeric count leaves replyCount at -1.
					pos = subject.IndexOf(']', 3);
					if (pos >= 0)
					{
						string s = subject.Substring(3, pos - 3);
						if (Velvotra.Common.Utils.StringIsInt32(s))
							replyCount = int.Parse(s);
					}

				}
			// For "RE: Hi", pos is 2 and replyCount is 0, giving "RE[1]: Hi"; an unprefixed "Hi"
			// gives "RE: Hi", and a bare "RE:" is too short and gives "RE: RE:".
			if (replyCount < 0 || subject.Length <= pos + 2)
				subject = string.Format("RE: {0}", subject);
			else
				subject = string.Format("RE[{0}]: {1}", replyCount + 1, subject.Substring(pos + 2));
			reply.Subject = new Header(subject);
			// The reply body starts empty, so the original text is not quoted.
			reply.Body = string.Empty;
			return reply;
		}

		public void ViewMessageReport(MailMessage message)
		{
			Report report = new Report(0, "Report_Email");
			report.Description = string.Empty;
			report.Parameters.Add(new ReportParameter("Message",  string.Empty, "string"));
			using(MemoryStream ms = new MemoryStream())
			{
				XmlTextWriter xw = new XmlTextWriter(ms, Encoding.UTF8);
				message.ToXML().WriteTo(xw);
				xw.Flush();
				// The message is serialized as XML into UTF-8 bytes and decoded back into the
				// report's single string parameter.
				report.Parameters["Message"].Value = Encoding.UTF8.GetString(ms.ToArray());
				ms.Close();
			}
			byte[] data = ServerProxyCommon.Instance.GetReport(report, "MHTML");
			if (data == null)
				return;
			try
			{
				// A reply starting with "Err" is treated as error text and decoded with code page
				// 1251; a reply shorter than three bytes throws and is reported by the catch
				// below.
				if (data[0] == 'E' && data[1] == 'r' && data[2] == 'r')
				{
					ShowErrorMessage("Ошибка", "Ошибка получения отчета", Encoding.GetEncoding(1251).GetString(data));
					return;
				}
				// GetTempFileName creates its own empty file; appending ".mht" names a separate
				// file so the shell opens it by that extension.
				string fileName = System.IO.Path.GetTempFileName() + ".mht";
				using(FileStream fs = File.Create(fileName, data.Length))
				{
					fs.Write(data, 0, data.Length);
				}
				Process.Start(fileName);

			}
			catch (System.Exception ex)
			{
				ShowErrorMessage("Ошибка получения отчета", ex.Message, null);
			}
		}

		/// <summary>
		/// Keeps only headers whose message ID the root folder does not already hold, checking one
		/// ID at a time.
		/// </summary>
		private Pop3ListItem[] CheckMessagesExists(Pop3ListItem[] headers)
		{
			ArrayList al = new ArrayList();
			for (int i = 0; i < headers.Length; i++)
				if(!_rootFolder.CheckMessageExists(headers[i].MessageId))
					al.Add(headers[i]);
			return (Pop3ListItem[])al.ToArray(typeof(Pop3ListItem));
		}

		private void ShowErrorMessage(string caption, string message, string details)
		{
			if (ShowError != null)
			{
				TransportErrorEventArgs e = new TransportErrorEventArgs(caption, message,  details);
				ShowError(e);
			}
		}
	}
}
