/*
 * Stores mail messages as appended records in one file per mail folder, under a per-user directory
 * resolved from the current working directory. Each write appends the message bytes plus a fixed
 * separator and returns an offset and length through ref parameters. Callers keep that pair and
 * later pass it back, with the same folder, to GetMessage or CopyMessage. The folder-to-file path
 * rule is repeated in every method and must stay identical in all of them.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Velvotra.Common;
using Velvotra.MailCore;

namespace Velvotra.ClientMail
{
	public class MailFolderStorage
	{
		string _directoryPath;
		/// <summary>
		/// Appended after every record but not counted in the returned length, so the next record
		/// starts at offset + length + 5.
		/// </summary>
		private byte[] _separator = new byte[] { 0x0D, 0x0A, 0x00, 0x0D, 0x0A };
		public MailFolderStorage(string userId)
		{
			// Resolved once against the current directory at construction, so a later change of
			// working directory does not move the store.
			_directoryPath = Path.GetFullPath(string.Format(@".\mail\{0}", userId));
			if (!Directory.Exists(_directoryPath))
				Directory.CreateDirectory(_directoryPath);
		}

		public void WriteMessage(MailMessage message, IMailFolder folder, ref long offset, ref long length)
		{
			// GetFullPath can contain nested folder names, so the parent directories of
			// "<path>.mail" are created before opening.
			string filePath = string.Format(@"{0}\{1}", _directoryPath, string.Format("{0}.mail", folder.GetFullPath()));
			string directoryPath = Path.GetDirectoryName(filePath);
			if (!Directory.Exists(directoryPath))
				Directory.CreateDirectory(directoryPath);
			// Text is encoded with Encoding.Default, and GetMessage decodes with the same
			// encoding; both must change together or stored text will not round-trip.
			byte[] body = Encoding.Default.GetBytes(message.ToString());
			using(FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
			{
				fs.Seek(0, SeekOrigin.End);
				// Appending means offset equals the old file size; for a 1000-byte file and a
				// 200-byte body, offset is 1000, length is 200, and the file grows to 1205.
				offset = fs.Position;
				fs.Write(body, 0, body.Length);
				length = fs.Position - offset;
				fs.Write(_separator, 0, _separator.Length);
				fs.Close();
			}
		}

		/// <summary>
		/// Writes the bytes unchanged with no re-encoding; CopyMessage uses this overload so copied
		/// records keep their exact bytes.
		/// </summary>
		public void WriteMessage(byte[] message, IMailFolder folder, ref long offset, ref long length)
		{
			string filePath = string.Format(@"{0}\{1}", _directoryPath, string.Format("{0}.mail", folder.GetFullPath()));
			string directoryPath = Path.GetDirectoryName(filePath);
			if (!Directory.Exists(directoryPath))
				Directory.CreateDirectory(directoryPath);
			using(FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
			{
				fs.Seek(0, SeekOrigin.End);
				offset = fs.Position;
				fs.Write(message, 0, message.Length);
				length = fs.Position - offset;
				fs.Write(_separator, 0, _separator.Length);
				fs.Close();
			}
		}

		/// <summary>
		/// Reads exactly the given byte range with no separator scanning, so offset and length must
		/// be ones returned for this same folder's file.
		/// </summary>
		public MailMessage GetMessage(long offset, long length, IMailFolder folder)
		{
			string filePath = string.Format(@"{0}\{1}", _directoryPath, string.Format("{0}.mail", folder.GetFullPath()));
			if (!File.Exists(filePath))
				throw new Exception("mail storage file does not exists");
			using(FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None))
			{
				fs.Seek(offset, SeekOrigin.Begin);
				byte[] message = new byte[length];
				fs.Read(message, 0, (int)length);
				return new MailMessage(Encoding.Default.GetString(message));
			}
		}

		/// <summary>
		/// The source record is left in place; the copy is appended to the target folder's file,
		/// and the ref parameters receive its new position there.
		/// </summary>
		public void CopyMessage(IMailFolder sourceFolder, long sourceOffset, long sourceLength, IMailFolder folder, ref long offset, ref long length)
		{
			string sourceFilePath = string.Format(@"{0}\{1}", _directoryPath, string.Format("{0}.mail", sourceFolder.GetFullPath()));
			if (!File.Exists(sourceFilePath))
				throw new Exception("mail storage file does not exists");
			byte[] buffer = new byte[sourceLength];
			using(FileStream fs = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				fs.Seek(sourceOffset, SeekOrigin.Begin);
				fs.Read(buffer, 0, (int)sourceLength);
				fs.Close();
			}
			WriteMessage(buffer, folder, ref offset, ref length);
		}
	}
}
