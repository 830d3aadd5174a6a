/*
 * Parses one MIME part cut out of a larger text. Scanner tokenizes the header block up to the
 * first blank line. Header values are then grouped by name and split into a main value and
 * ';'-separated options, and the rest of the part becomes Body. The three content headers go into
 * their own fields, and all other headers go into a Hashtable keyed by name.
 */
using System;
using System.Collections;
using System.Text;

namespace Velvotra.MailCore {
/// <summary>
/// One MIME part: its headers and the body text after the blank line. Content-Type,
/// Content-Transfer-Encoding and Content-Disposition are kept apart from the other headers.
/// </summary>
public class MimeBlock {

	private Hashtable _headers = new Hashtable();
	private Header _contentType;
	private Header _contentTransferEncoding;
	private Header _contentDisposition;
	private string _body;

	public MimeBlock(string text, int offset, int length) {
		string part = text.Substring(offset, length);
		int last = part.IndexOf("\r\n\r\n");
		if (last < 0) throw new ApplicationException("invalid mime block");
		Scanner scaner = new Scanner();
		// The header text is passed through the closing "\r\n\r\n" so the scanner meets the empty
		// line and returns EOHDR, which ends the loop.
		scaner.SetSource(part.Substring(0, last + 4), 0);
		string lastKey = null;
		StringBuilder lastValue = null;
		for (Scanner.Token token = (Scanner.Token)scaner.yylex();
				(int)token > 0 && token != Scanner.Token.EOHDR; token = (Scanner.Token)scaner.yylex()) {
			if (token == Scanner.Token.IDENTIFIER) {
				// The identifier token includes its colon, so "Subject:" becomes the key
				// "Subject".
				string key = scaner.yytext.TrimEnd(':');
				// A new name flushes the value collected for the previous one; consecutive headers
				// with the same name are joined into one value.
				if (lastKey != null && lastKey != key) {
					setHeader(lastKey, lastValue.ToString());
					lastValue = null;
				}
				lastKey = key;
			} else if (token == Scanner.Token.STRING_VALUE) {
				// Folded lines arrive as further STRING_VALUE tokens, so "Subject: a\r\n b\r\n"
				// yields the value "a b".
				string value = scaner.yytext.Trim("\r\n \t".ToCharArray());
				if (lastValue == null) lastValue = new StringBuilder(value);
				else lastValue.AppendFormat(" {0}", value);
			}
		}
		if (lastKey != null) setHeader(lastKey, lastValue.ToString());
		_body = part.Substring(last + 4);
	}

	private void setHeader(string name, string text) {
		// For "text/plain; charset=\"utf-8\"" the main value is "text/plain" and
		// Options["charset"] is "utf-8". Parts with no '=' after their first character are
		// dropped.
		string[] elements = text.Split(';');
		Header header = new Header(elements[0]);
		for (int i = 1; i < elements.Length; i++) {
			int index = elements[i].IndexOf('=');
			if (index > 0)
				header.Options[elements[i].Substring(0, index).Trim()] = elements[i].Substring(index + 1).Trim(' ', '"');
		}
		// Names are compared case-sensitively, so "content-type" ends up in Headers.
		if (name == "Content-Type") _contentType = header;
		else if (name == "Content-Transfer-Encoding") _contentTransferEncoding = header;
		else if (name == "Content-Disposition") _contentDisposition = header;
		else _headers[name] = header;
	}

	public IDictionary Headers {
		get { return _headers; }
	}

	public Header ContentType {
		get { return _contentType; }
	}

	public Header ContentTransferEncoding {
		get { return _contentTransferEncoding; }
	}

	public Header ContentDisposition {
		get { return _contentDisposition; }
	}

	public string Body {
		get { return _body; }
	}
}
}
