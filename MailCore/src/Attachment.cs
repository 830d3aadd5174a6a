/*
 * Holds one attachment's bytes together with its name, a MIME content type that defaults to
 * application/octet-stream, a signature table and a header table. The signing code in this
 * document keys Signatures by certificate serial number, and ToString returns the content as
 * Base64.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Velvotra.MailCore
{
	public class Attachment
	{
		#region Public Methods
		public Attachment(string name, string buf, bool isBase64)
		{
			this.name = name;
			// Base64 text is decoded to bytes. Otherwise each character becomes one ASCII byte,
			// and characters outside ASCII become '?'.
			content = isBase64 ? Convert.FromBase64String(buf) : System.Text.Encoding.ASCII.GetBytes(buf);
		}

		public Attachment(string name, byte[] buf)
		{
			this.name = name;
			// The array is kept by reference, so later changes the caller makes to it show up in
			// Content.
			content = buf;
		}

		public Attachment(string name, byte[] buf, string contentType)
		{
			this.name = name;
			this.contentType = contentType;
			content = buf;
		}

		/// <summary>
		/// Decodes length Base64 characters starting at offset. Name stays null and the content
		/// type keeps its default.
		/// </summary>
		public Attachment(char[] base64, int offset, int length)
		{
			content = Convert.FromBase64CharArray(base64, offset, length);
		}


		public override string ToString()
		{
			return Convert.ToBase64String(content);
		}
		#endregion
		#region Fields
		private string contentType = "application/octet-stream";
		private byte[] content;
		private string name;
		private Hashtable _signatures = new Hashtable();
		private Hashtable _headers = new Hashtable();
		#endregion
		#region Properties
		public Hashtable Signatures{
			get{
				return _signatures;
			}
		}

		public IDictionary Headers{
			get{
				return _headers;
			}
		}

		public string Name{
			get{
				return name;
			}
		}

		public string ContentType{
			get{
				return contentType;
			}
			set{
				contentType = value;
			}
		}

		public byte[] Content{
			get{
				return content;
			}
		}
		#endregion

		/// <summary>
		/// Overwrites an existing entry under the same name, where Hashtable.Add would throw on a
		/// duplicate key.
		/// </summary>
		public void SetSignature(string name, byte[] signature)
		{
			if(_signatures.ContainsKey(name))
			{
				_signatures[name] = signature;
			}
			else
			{
				_signatures.Add(name,signature);
			}
		}

	}
}
