/*
 * Holds a lightweight copy of one message: header fields, folder and state flags, attachment names
 * only, and an offset and length locating its stored text. Only code in this assembly can create
 * one, through the internal constructor. Id and InTrash are fixed at construction, while the other
 * fields can be changed through their setters.
 */
using System;
using System.Collections.Specialized;

namespace Velvotra.ClientMail
{
	/// <summary>
	/// Облегчённое сообщение в котором не содержится файлов.
	/// </summary>
	public class ShortMessage
	{
		/// <summary>
		/// Starts empty in the constructor and holds attachment names, not their content.
		/// </summary>
		private StringCollection attaches;
		private int id;
		private string subject;
		private string to;
		private string from;
		private DateTime date;
		private string folderId;
		private string body;
		private bool inTrash;
		private bool hasSignature;
		private bool isNotRead;
		long offset;
		long length;

        /// <summary>
        /// Parameter order differs from field order: to comes before from, and isNotRead before
        /// hasSignature; the values share types, so swapped arguments still compile.
        /// </summary>
        internal ShortMessage
            (
            int id,
            string to,
            string from,
            string subject,
            DateTime date,
            string body,
            string folderId,
            bool inTrash,
            bool isNotRead,
            bool hasSignature,
            long offset, 
            long length
            )
		{
			this.id = id;
			this.subject = subject;
			this.to = to;
			this.from = from;
			this.date = date;
			this.body = body;
			this.folderId = folderId;
			this.inTrash = inTrash;
			this.hasSignature = hasSignature;
			this.isNotRead = isNotRead;
			this.offset = offset;
			this.length = length;
			attaches = new StringCollection();
		}

		public int Id { get { return this.id; } }
		public string Subject { get { return subject; } set { subject = value; } }
		public string To { get { return to; } set { to = value; } }
		public string From { get { return from; } set { from = value; } }
		public DateTime Date { get { return date; } set { date = value; } }
		public string Body { get { return body; } set { body = value; } }
		/// <summary>
		/// Exposes the folderId field under the name Folder.
		/// </summary>
		public string Folder { get { return folderId; } set { folderId = value; } }
		public long Offset 
		{ 
			get { return offset; } 
			set { offset = value; }
		}
		public long Length
		{ 
			get { return length; } 
			set { length = value; }
		}
		public bool InTrash { get { return inTrash; }}
		public bool HasSignature 
		{ 
			get { return hasSignature; }
			set { hasSignature = value; } 
		}
		public bool IsNotRead 
		{
			get { return isNotRead; } 
			set { isNotRead = value; } 
		}
		/// <summary>
		/// The setter replaces the whole collection rather than adding to it.
		/// </summary>
		public StringCollection Attachments {  get { return attaches; } set {attaches = value;} }
	}
}
