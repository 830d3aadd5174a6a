/*
 * Parses a MIME e-mail text into headers, a decoded body, attachments, certificates and
 * signatures, and turns those same tables back into MIME text or an XML summary. The parsing
 * constructor cuts the header block at the first blank line and tokenises it with Scanner into one
 * Header per name. It then reads the rest as a single part, a top-level multipart/signed, or a
 * multipart whose parts may each be signed. ToString rebuilds text from the shared tables and
 * overwrites Content-Type while doing so. ToXML adds signature checks from MailCryptoProvider,
 * whose outcomes come back as MailSignValidateDecision objects.
 */
namespace Velvotra.MailCore {
using System;
using System.Xml;
using System.Text;
using System.Collections;
using Velvotra.Common;
using Velvotra.Crypto;

public class MailMessage {

	/// <summary>
	/// Maps header name to Header. Keys compare case-sensitively, so lookups such as "Content-Type"
	/// must match the spelling in the source text exactly.
	/// </summary>
	private Hashtable _headers = new Hashtable();
	/// <summary>
	/// Every parsed part after the body goes here unless its content type marks it as a
	/// certificate.
	/// </summary>
	private ArrayList _attachments = new ArrayList();
	/// <summary>
	/// When parsed, keys are the 20-character prefix of each signature record and values are the
	/// Base64-decoded bytes.
	/// </summary>
	private Hashtable _signatures = new Hashtable(); //signer -> signature bytes
	/// <summary>
	/// Certificate attachments, keyed by attachment name when parsed or by serial through
	/// SetCertificate.
	/// </summary>
	private Hashtable _certificates = new Hashtable();

	/// <summary>
	/// Decoded body text; stays empty when the constructor is called with headersOnly true.
	/// </summary>
	private string _body = string.Empty;
  
	public MailMessage() { }

	/// <summary>
	/// Parses both the headers and the body.
	/// </summary>
	public MailMessage(string text) : this(text,false){ }

	/// <summary>
	/// Parsing message from string
	/// </summary>
	/// <param name="text">
	/// Messasge source
	/// </param>
	public MailMessage(string text, bool headersOnly) {
		/** Parse message */
		Scanner scaner = new Scanner();
		int last, next;
		// The first CRLF CRLF ends the header block. Every later boundary search starts from this
		// index, so a boundary string inside a header value is never taken as a delimiter.
		last = text.IndexOf("\r\n\r\n");
		if (last<0) { 
			/** Message header does not exist */
			throw new ArgumentException("text doesn't have a header","text");
		}
		// The scanner sees only the header block, including the blank line that ends it.
		scaner.SetSource(text.Substring(0,last+4),0);

		/** Parse message header */
		Hashtable heads = new Hashtable();
		// lastKey and lastValue hold the header being read; it is stored only when a different
		// name arrives or the loop ends.
		StringBuilder lastValue = null;
		string lastKey = null;

		// Reads tokens until the scanner returns a non-positive code or EOHDR.
		for(Scanner.Token token = (Scanner.Token)scaner.yylex(); 
				(int)token>0 && token!=Scanner.Token.EOHDR; token = (Scanner.Token)scaner.yylex()) {
			switch (token) {
				case Scanner.Token.IDENTIFIER :
					// Any trailing colon is trimmed, so "Subject:" gives the key "Subject".
					string key = scaner.yytext.TrimEnd(':');
					/** Appendice multiline value */
					if (lastKey!=null && lastKey!=key) {
						/** Save header */
						heads.Add(lastKey, lastValue.ToString());
						lastValue = null;
					}
					// The same name appearing again right after itself keeps appending to its
					// value. A name that reappears after a different one makes heads.Add throw
					// ArgumentException as a duplicate key.
					lastKey = key;
					break;

				case  Scanner.Token.STRING_VALUE :
					// Folded continuation lines arrive as separate values. Each is trimmed of CR,
					// LF, spaces and tabs and joined with one space, so "a" then "b" gives "a b".
					string value = scaner.yytext.Trim("\r\n \t".ToCharArray());
					if (lastValue==null) lastValue = new StringBuilder(value);
					else lastValue.AppendFormat(" {0}",value);
					break;
			}
		}
		/** Save last header */
		heads.Add(lastKey, lastValue.ToString());
		
		/** Parse header by path */
		foreach	(string head in heads.Keys) {
			// Splits on every ';'. Element 0 is the value and the rest are name=value options, so
			// 'multipart/mixed; boundary="xyz"' gives the value multipart/mixed and the option
			// boundary=xyz, with spaces and quotes trimmed.
			string[] elements = ((string)heads[head]).Split(';');
			/** Decode email and header encoded values */
			if (head=="To" || head=="From" || head=="CC") 
				elements[0] = Utils.DecodeEmail(elements[0]);
			else if (head=="Subject")
				elements[0] = Utils.DecodeHeader(elements[0]);

			/** Parse head options */
			Header newHeader = new Header(elements[0]);
			for(int i=1; i<elements.Length; i++) {
				int index = elements[i].IndexOf('=');
				// An element with no '=', or starting with it, is dropped unless the header is
				// Received. There it is kept untrimmed as the Date option.
				if (index>0) 
					newHeader.Options.Add(elements[i].Substring(0,index).Trim(),
																elements[i].Substring(index+1).Trim(' ','"'));
				else if (head=="Received")
					newHeader.Options.Add("Date",elements[i]);
			}
			_headers.Add(head,newHeader);
		}
		// A message without a Content-Type header is read as a single part.
		if (headersOnly) return;
		
		/** Determine multipart message and multipart singning message */
		if (ContentType!=null && ContentType.Value=="multipart/signed") {
			// Top-level multipart/signed: the first part is the signed body and the second holds
			// the signature records. Each delimiter is "--" followed by the boundary option.
			string boundary = string.Format("--{0}",ContentType.Options["boundary"]);
			last = text.IndexOf(boundary,last);
			if (last<0) throw new ApplicationException("invalid boundary");
			// next skips the delimiter and the CRLF after it; a 12-character delimiter found at
			// 200 gives next = 214.
			next = last+boundary.Length+2;
			last = indexOf(text,boundary,last+boundary.Length+2);
			// A part ends two characters before the next delimiter, which drops the CRLF preceding
			// it. A shorter gap is treated as a malformed boundary.
			if (last<next+2) throw new ApplicationException("invalid boundary");
			string part = text.Substring(next,last-next-2);
			MimeBlock block = new MimeBlock(part,0,part.Length);
			next = last+boundary.Length+2;
			// The message Content-Type is replaced by the signed part's own header, so after
			// parsing ContentType no longer reports multipart/signed.
			_headers["Content-Type"] = block.ContentType;
			// The body is decoded by the part's Content-Transfer-Encoding: base64 or UTF-7 are
			// decoded, and anything else is kept as is.
			if (block.ContentTransferEncoding!=null && block.ContentTransferEncoding.Value=="base64")
			  _body = Utils.DecodeBody(block.Body);
			else if (block.ContentTransferEncoding!=null && 
					block.ContentTransferEncoding.Value=="unicode-1-1-utf-7")
				_body = Utils.DecodeUTF7(block.Body);
        else
          _body = block.Body;

			/** Parse signatures */
			last = indexOf(text,boundary,last+boundary.Length+2);
			if (last<next+2) throw new ApplicationException("invalid boundary");
			part = text.Substring(next,last-next-2);
			block = new MimeBlock(part,0,part.Length);
			next = last+boundary.Length+2;
			// The signature part is a run of fixed 110-character records: a 20-character signer
			// key, 88 Base64 characters, then the CRLF that ToString writes after each. A
			// 220-character body yields records at 0 and 110. A 200-character body fails on the
			// second record because 20+110+88 = 218 exceeds 200.
			int len = block.Body.Length;
			int count = 0;
			while(len>0) {
				if (20+count*110+88>block.Body.Length) throw new ApplicationException("invalid signature");
				string m = block.Body.Substring(20+count*110,88);
				byte[] signature = System.Convert.FromBase64String(m);
				// Adding the same 20-character key twice throws.
				_signatures.Add(block.Body.Substring(count*110,20),signature);
				count++;
				len-=110;
			}
			return;
		}
    
    
		// Other multipart types: each delimiter ends one part. Part 0 is the body, and every later
		// part becomes an attachment or, if its content type is application/x-x509-user-cert, a
		// certificate.
		if (ContentType!=null && ContentType.Value.StartsWith("multipart/")) {
			/** Parse multipart message */
			string boundary = string.Format("--{0}",ContentType.Options["boundary"]);
			last = text.IndexOf(boundary,last);
			if (last<0) throw new ApplicationException("invalid boundary");
			next = last+boundary.Length+2;
			int counter =0;
			// The closing "--boundary--" also matches the delimiter, so it ends the last part. The
			// next search starts past it and returns -1, which ends the loop.
			while((last = indexOf(text,boundary,last+boundary.Length+2))!=-1) {
				Attachment attach = null;
				if (last<next+2) throw new ApplicationException("invalid boundary");
				string part = text.Substring(next,last-next-2);
				MimeBlock block = new MimeBlock(part,0,part.Length);
				// A part that is itself multipart/signed is split the same way with its own
				// boundary: inner part one is the content and inner part two holds the signature
				// records.
				if (block.ContentType.Value=="multipart/signed") {
					/** Parse signature attachment */
					string boundarys = string.Format("--{0}",block.ContentType.Options["boundary"]);
					int ils = 0; //index into string
					int lls = block.Body.IndexOf(boundarys,ils); //last index into string
					if (lls<0) throw new ApplicationException("invalid boundary");
					int nss = lls+boundarys.Length+2; //next staring index into string
					lls = indexOf(block.Body,boundarys,lls+boundarys.Length+2);
					if (lls<nss+2) throw new ApplicationException("invalid boundary");
					string parts = block.Body.Substring(nss,lls-nss-2);
					MimeBlock bl = new MimeBlock(parts,0,parts.Length);
					nss = lls+boundarys.Length+2;

					/** Parse signed part */
					if (counter==0) {
						// For the body part, the message Content-Type becomes this
						// multipart/signed header and the body is decoded from the inner content
						// part.
						_headers["Content-Type"] = block.ContentType;
            if (bl.ContentTransferEncoding!=null) {
						  if (bl.ContentTransferEncoding.Value=="base64") 
						    _body = Utils.DecodeBody(bl.Body);
						  else if (bl.ContentTransferEncoding.Value=="unicode-1-1-utf-7")
						    _body = Utils.DecodeUTF7(bl.Body);
				      else
				         _body = bl.Body;
			      } else
              _body = bl.Body;
					} else {
						bool encoded = (bl.ContentTransferEncoding!=null && 
						  bl.ContentTransferEncoding.Value=="base64");
						// The attachment is named by the decoded filename option of
						// Content-Disposition, or attachment.bin when that header is absent.
						// encoded marks base64 content, and every inner header is copied onto it.
						attach = new Attachment(bl.ContentDisposition==null?
                        "attachment.bin":Utils.DecodeLine((string)bl.ContentDisposition.Options["filename"]), 
                        bl.Body, encoded);
						foreach	(string name in bl.Headers.Keys) attach.Headers.Add(name,bl.Headers[name]);
            attach.ContentType = bl.ContentType.Value;
					}

          /** Parse signatures image */
					lls = indexOf(block.Body,boundarys,lls+boundarys.Length+2);
					if (lls<nss+2) throw new ApplicationException("invalid boundary");
					parts = block.Body.Substring(nss,lls-nss-2);
					bl = new MimeBlock(parts,0,parts.Length);
					nss = lls+boundarys.Length+2;
					// Uses the same 110-character record layout as top-level signatures. Records
					// go to the message for part 0 and to the attachment otherwise.
					int len = bl.Body.Length;
					int cnt = 0;
					while(len>0) {
						if (20+cnt*110+88>bl.Body.Length) throw new ApplicationException("invalid signature");
						string m = bl.Body.Substring(20+cnt*110,88);
						byte[] signature = System.Convert.FromBase64String(m);
						if (counter==0){
							_signatures.Add(bl.Body.Substring(cnt*110,20),signature);
						} else {
							attach.Signatures.Add(bl.Body.Substring(cnt*110,20),signature);						
						}
						cnt++;
						len-=110;
					}
				} else {
					// Unsigned body part: Content-Transfer-Encoding is checked first. Without it,
					// a text/ type whose charset is UTF-7 is still decoded.
					if (counter==0) {
						/** Decode message body */
						if (block.ContentTransferEncoding!=null) {
							if (block.ContentTransferEncoding.Value=="base64")
								_body = Utils.DecodeBody(block.Body);
							else if (block.ContentTransferEncoding.Value=="unicode-1-1-utf-7")
								_body = Utils.DecodeUTF7(block.Body);
				      else
				        _body = block.Body;
			      } else if(block.ContentType.Value.StartsWith("text/") && block.ContentType.Options.Contains("charset")) {
              if ((string)block.ContentType.Options["charset"]=="unicode-1-1-utf-7")
                _body = Utils.DecodeUTF7(block.Body);
              else
                _body = block.Body;
            } else
              _body = block.Body;
					} else {
						// Built the same way as a signed attachment, from the part itself.
						bool encoded = (block.ContentTransferEncoding!=null && 
						  block.ContentTransferEncoding.Value=="base64");
						attach = new Attachment(block.ContentDisposition==null?
                        "attachment.bin":Utils.DecodeLine((string)block.ContentDisposition.Options["filename"]), 
                        block.Body, encoded);
						foreach	(string name in block.Headers.Keys) attach.Headers.Add(name,block.Headers[name]);
            attach.ContentType = block.ContentType.Value;
					}
				}
				next = last+boundary.Length+2;
				// The body is already stored. Later parts are filed by content type, and
				// certificates are keyed by attachment name, so a repeated name throws.
				if (counter>0)	{
				  if (attach.ContentType=="application/x-x509-user-cert")
					  Certificates.Add(attach.Name,attach);
				  else
					  Attachments.Add(attach);
				}
				counter++;
			}
			return;
		}

		// Single-part message: the body starts four characters after the blank line and is decoded
		// by the top-level Content-Transfer-Encoding. last is 0 only when the text begins with the
		// blank line.
		if (last>0) {
			if (_headers.ContainsKey("Content-Transfer-Encoding") &&
			    ((Header)_headers["Content-Transfer-Encoding"]).Value=="base64") {
				_body = Utils.DecodeBody(text.Substring(last+4));
				return;
			}
			if (_headers.ContainsKey("Content-Transfer-Encoding") &&
			    ((Header)_headers["Content-Transfer-Encoding"]).Value=="unicode-1-1-utf-7") {
				_body = Utils.DecodeUTF7(text.Substring(last+4));
				return;
			}
			_body = text.Substring(last+4);
		}
	}
  
	/// <summary>
	/// String.IndexOf throws when startIndex exceeds the length; here that case returns -1, so the
	/// boundary loops simply stop.
	/// </summary>
	private static int indexOf(string text, string value, int startIndex) {
		return startIndex<=text.Length ? text.IndexOf(value,startIndex) : -1;
	}

	/// <summary>
	/// Gets the attachment by name.
	/// </summary>
	/// <param name="name">
	/// Name of attachment.
	/// </param>
	/// <returns></returns>
	public Attachment GetAttachment(string name) {
		// Searches Attachments only, not certificates, and returns the first exact name match or
		// null.
		foreach	(Attachment attachment in _attachments) 
			if (attachment.Name==name) return attachment;
		return null;
	}
  
	/// <summary>
	/// Properties
	/// </summary>
	public IDictionary Headers {
		// Returns the live table, so changes made through it show up in ToString and ToXML.
		get { return _headers; }
	}
  
	public ArrayList Attachments {
		get { return _attachments; }
	}
  
	public Hashtable Certificates {
		get { return _certificates; }
	}
  
	public Hashtable Signatures {
		get { return _signatures; }
	}

	public long Size {
		get {
			// Body characters plus attachment, certificate and signature lengths, then plus a
			// third of that total by integer division: 300 becomes 400, the 4-to-3 growth of
			// Base64.
			long res = 0;
			res +=_body.Length;
			foreach (Attachment attachment in _attachments) res+=attachment.Content.Length;
			foreach (Attachment attachment in _certificates.Values) res+=attachment.Content.Length;
			foreach (byte[] sig in _signatures.Values) res+=sig.Length;
			res+=res/3;
			return res;
		}
	}
  
	/************************************** Cerificate Section ************************************/
	public byte[] GetSignature(string name) {
		// Null for an unknown name, as the Hashtable indexer returns.
		return (byte[])_signatures[name];
	}
	
	public void SetSignature(string name, byte[] signature) {
	  // Replaces or adds, so a repeated name never throws as Hashtable.Add would.
	  if (_signatures.ContainsKey(name))
	    _signatures[name] = signature;
	  else
		  _signatures.Add(name,signature);
	}
	
	public bool IsSigned {
	  get { 
		  // Counts message-level signatures only; signed attachments alone leave this false.
		  return _signatures.Count>0;
	  }
	}

  public Attachment SetCertificate(string serial, byte[] bytes) {
    // Wraps the bytes as an attachment with the certificate content type, so ToString writes it as
    // its own part. An existing entry for the serial is replaced.
    Attachment attach = new Attachment(serial,bytes,"application/x-x509-user-cert");
    if (_certificates.ContainsKey(serial))
      _certificates[serial] = attach;
    else
      _certificates.Add(serial,attach);
    return attach;
  }

  public Attachment GetCertificate(string name) {
    // Null when no certificate has that key.
    return (Attachment)_certificates[name];
  }
	
	/************************************ Helpers properties ***************************************/
	public string Body {
		get { return _body; }
		set { _body = value; }
	}
  
	/// <summary>
	/// Return message in the coded format
	/// </summary>
	/// <returns>
	/// Message in ASCII or Unicode-7 Transfer Encoding
	/// </returns>
	public override string ToString() {
		// ToString changes this object: it sets Content-Type, and in the plain case also
		// Content-Transfer-Encoding, before writing the headers. A new boundary is generated on
		// each call, so two calls give different text.
		StringBuilder message= new StringBuilder();
    string boundary = null;

    // Plain text/plain base64 when there are no attachments, certificates or signatures;
    // multipart/signed when only signatures exist; multipart/mixed otherwise.
    if (_attachments.Count==0 && _certificates.Count==0) {
      if (_signatures.Count==0) {
			  ContentType = new Header("text/plain");
			  ContentType.Options.Add("charset","UTF-8");
			  if (_headers.Contains("Content-Transfer-Encoding"))
			    _headers["Content-Transfer-Encoding"] = new Header("base64");
			  else
			    _headers.Add("Content-Transfer-Encoding",new Header("base64"));
			} else {
			  ContentType = new Header("multipart/signed");
			  boundary = Utils.GenerateBoundary();
			  ContentType.Options.Add("boundary",boundary);
			  ContentType.Options.Add("micalg","gostr1134");
			}
			// Headers are written in Hashtable order, which is unspecified. To, From, CC and
			// Subject are re-encoded; the rest use the Header's string form.
			foreach	(string head in _headers.Keys) 
				if (head=="To" || head=="From" || head=="CC") 
				  message.AppendFormat("{0}: {1}\r\n", head, Utils.EncodeEmail(_headers[head].ToString()));
        else if (head=="Subject")
				   message.AppendFormat("{0}: {1}\r\n", head, Utils.EncodeLine(_headers[head].ToString()));
        else
				   message.AppendFormat("{0}: {1}\r\n", head, _headers[head]);
      message.Append("\r\n");
      if (_signatures.Count!=0) {
        message.Append("This is a multipart MIME message\r\n");
        message.AppendFormat("--{0}\r\n",boundary);
			  message.Append("Content-Type: text/plain\r\n");
			  message.Append("Content-Transfer-Encoding: base64\r\n");
        message.Append("\r\n");
      }
      // The body always goes through Utils.Encode, matching the base64 encoding declared for it.
      message.Append(Utils.Encode(_body));
      if (_signatures.Count!=0) {
        message.AppendFormat("\r\n--{0}\r\n",boundary);
			  message.Append("Content-Type: application/signature\r\n\r\n");
		    // Each record is the key, the Base64 signature and CRLF. The parser reads records back
		    // at a fixed 110 characters, so keys must be 20 characters and signatures must encode
		    // to 88.
		    foreach(string sig in _signatures.Keys) {
		      message.AppendFormat("{0}{1}\r\n",sig, System.Convert.ToBase64String((byte [])_signatures[sig]));
		    }
		    message.AppendFormat("--{0}--",boundary);
		  }
		  return message.ToString();
		}
		
		/** MultiPart message */
		boundary = Utils.GenerateBoundary();
		ContentType = new Header("multipart/mixed");
    ContentType.Options.Add("boundary",boundary);
		foreach	(string head in _headers.Keys) 
		  if (head=="To" || head=="From" || head=="CC") 
				message.AppendFormat("{0}: {1}\r\n", head, Utils.EncodeEmail(_headers[head].ToString()));
      else if (head=="Subject")
				message.AppendFormat("{0}: {1}\r\n", head, Utils.EncodeLine(_headers[head].ToString()));
      else
  			message.AppendFormat("{0}: {1}\r\n", head, _headers[head]);
    message.Append("\r\n");

	  /************ Body Start *******************/
    message.AppendFormat("--{0}\r\n",boundary);
    if (_signatures.Count>0) {
      /** Signe body */
      string sboundary = Utils.GenerateBoundary();
      message.AppendFormat("Content-Type: multipart/signed; boundary=\"{0}\"\r\n\r\n",sboundary);
      message.AppendFormat("--{0}\r\n",sboundary);
      message.Append("Content-Type: text/plain\r\n");
		  message.Append("Content-Transfer-Encoding: base64\r\n");
      message.Append("\r\n");
	    message.Append(Utils.Encode(_body));
	    message.AppendFormat("\r\n--{0}\r\n",sboundary);
	    message.Append("Content-Type: application/signature\r\n\r\n");
	    foreach(string sig in _signatures.Keys) {
	       string base64sig = System.Convert.ToBase64String((byte [])_signatures[sig]);
	       message.AppendFormat("{0}{1}\r\n",sig, base64sig);
	    }
	    message.AppendFormat("--{0}--",sboundary);
    } else {
      /** Non signed body */
      message.Append("Content-Type: text/plain; charset=UTF-8\r\n");
      message.Append("Content-Transfer-Encoding: base64\r\n");
      message.Append("\r\n");
      message.Append(Utils.Encode(_body));
    }
	  
	  /************* Body End ********************/

	  /** Set cerificates */
	  foreach(Attachment attach in _certificates.Values) {
		  // Headers copied from the attachment come before the fixed certificate headers; the
		  // filename is the plain Name without encoding.
		  message.AppendFormat("\r\n--{0}\r\n",boundary);
			foreach	(string name in attach.Headers.Keys) {
		  	Header header = (Header)attach.Headers[name];
		    message.AppendFormat("{0}: {1}\r\n", name, header.Value);
		  }
		  message.Append("Content-Type: application/x-x509-user-cert\r\n");
		  message.Append("Content-Transfer-Encoding: base64\r\n");
		  message.AppendFormat("Content-Disposition: attachment; filename=\"{0}\"\r\n\r\n",attach.Name);
		  message.Append(attach);
    }
    
    
    /** Set attachments */
    foreach (Attachment attach in _attachments) {
		  message.AppendFormat("\r\n--{0}\r\n",boundary);
			foreach	(string name in attach.Headers.Keys) {
		  	Header header = (Header)attach.Headers[name];
		    message.AppendFormat("{0}: {1}\r\n", name, header.Value);
		  }
		  // An unsigned attachment becomes one octet-stream part. A signed one becomes a nested
		  // multipart/signed holding the content and then the signature records.
		  if (attach.Signatures.Count==0) {
		    message.Append("Content-Type: application/octet-stream\r\n");
		    message.Append("Content-Transfer-Encoding: base64\r\n");
		    message.AppendFormat("Content-Disposition: attachment; filename=\"{0}\"\r\n\r\n",
                Utils.EncodeLine(attach.Name));
		    message.Append(attach);
	    } else {
	      string asboundary = Utils.GenerateBoundary();
		    message.AppendFormat("Content-Type: multipart/signed; boundary=\"{0}\"\r\n\r\n",asboundary);
        message.AppendFormat("--{0}\r\n",asboundary);
		    message.Append("Content-Type: application/octet-stream\r\n");
		    message.Append("Content-Transfer-Encoding: base64\r\n");
		    message.AppendFormat("Content-Disposition: attachment; filename=\"{0}\"\r\n\r\n",Utils.EncodeLine(attach.Name));
		    message.Append(attach);
	      message.AppendFormat("\r\n--{0}\r\n",asboundary);
			  message.Append("Content-Type: application/signature\r\n\r\n");
		    foreach(string sig in attach.Signatures.Keys) {
		       string base64sig = System.Convert.ToBase64String((byte [])attach.Signatures[sig]);
		       message.AppendFormat("{0}{1}\r\n",sig, base64sig);
		    }
		    message.AppendFormat("\r\n--{0}--",asboundary);
	    }
  	}
		// The closing delimiter is what the parser's loop uses to end the last part.
		message.AppendFormat("\r\n--{0}--",boundary);
		return message.ToString();
	}	
	
	/// <summary>
	/// Convert message to the XML representation
	/// </summary>
	/// <returns>
	/// XML Document
	/// </returns>
	public XmlDocument ToXML() {
	  // The root MailMessage element gets a length attribute from Size, then Body, Headers,
	  // Attachments and Signs children in that order.
	  XmlDocument document = new XmlDocument();
	  XmlNode mailMessageElm = document.CreateElement("MailMessage");
	  document.AppendChild(mailMessageElm);
	  
	  /** Setting messasge length */
	  XmlAttribute  attLengthElm = document.CreateAttribute("length");
	  attLengthElm.Value = Size.ToString();
	  mailMessageElm.Attributes.Append(attLengthElm);

    /** Append message body */
	  XmlNode bodyElm = document.CreateNode(XmlNodeType.Element,"Body",String.Empty);
	  bodyElm.InnerText = Body;
	  mailMessageElm.AppendChild(bodyElm);
	  
	  /** Write Headers */
	  mailMessageElm.AppendChild(writeHeaders(document));
	  
	  /** Write Attachments */
	  mailMessageElm.AppendChild(writeAttachments(document));
	  
	  /** Write Sign Validate Decision */
	  mailMessageElm.AppendChild(writeSignDecisions(document));
	  
	  return document;
	}
	
	private XmlNode writeHeaders(XmlDocument document) {
	  XmlNode heads = document.CreateElement("Headers");
	  foreach (string key in _headers.Keys) {
	    Header head = ((Header)_headers[key]);
	    XmlNode headElm = document.CreateNode(XmlNodeType.Element,"Header",String.Empty);
	    // The name is matched case-insensitively here; the value is reparsed and written in the
	    // sortable "s" pattern yyyy-MM-ddTHH:mm:ss.
	    if (key.ToLower() == "date"){
	      headElm.InnerText = Utils.ParseDateTime(head.Value).ToString("s");
	    } else {
	      headElm.InnerText = head.Value;
	    }
	    XmlAttribute nameAtt = document.CreateAttribute("name");
	    nameAtt.Value = key;
	    headElm.Attributes.Append(nameAtt);
	    heads.AppendChild(headElm);
	  }
	  return heads;
	}
	
	private XmlNode writeAttachments(XmlDocument document) {
	  XmlNode attachs = document.CreateElement("Attachments");
	  // Lists attachments only, leaving certificates out. Each Attach element holds the name as
	  // text and the content length as an attribute.
	  foreach (Attachment attach in _attachments) {
	    XmlNode attachElm = document.CreateNode(XmlNodeType.Element,"Attach",String.Empty);
	    attachElm.InnerText = attach.Name;
	    XmlAttribute lenAtt = document.CreateAttribute("length");
	    lenAtt.Value = attach.Content.Length.ToString();
	    attachElm.Attributes.Append(lenAtt);
	    attachs.AppendChild(attachElm);
	  }
	  return attachs;
	}

	public XmlNode writeSignDecisions(XmlDocument document) {
	  XmlNode signs = document.CreateElement("Signs"); 
	  // Signature checking runs again on every call, and one Sign element is added for each
	  // returned decision.
	  MailSignValidateDecision[] decisions = MailCryptoProvider.CheckSigns(this);
	  foreach (MailSignValidateDecision decision in decisions) {
	    XmlNode signElm = document.CreateNode(XmlNodeType.Element,"Sign",String.Empty);
	    // The object cast compares references and bypasses any == overload on Certificate. A
	    // decision without a certificate still yields an empty Sign element.
	    if ((object)decision.Certificate != null) {
	      XmlAttribute serialAtt = document.CreateAttribute("serial");
	      serialAtt.Value = decision.Certificate.SerialNumber;
	      signElm.Attributes.Append(serialAtt);
	      XmlAttribute validateAtt = document.CreateAttribute("validate");
	      validateAtt.Value = decision.Validated.ToString();
	      signElm.Attributes.Append(validateAtt);
	      XmlAttribute msgAtt = document.CreateAttribute("message");
	      msgAtt.Value = decision.Message;
	      signElm.Attributes.Append(msgAtt);
	      // The certificate subject is split into named fields, each written as a field child with
	      // a name attribute.
	      System.Collections.Specialized.StringDictionary fields = CryptoProProvider.SplitX509Fields(decision.Certificate.Subject);
	      foreach (string key in fields.Keys) {
	        XmlNode fieldNode = document.CreateNode(XmlNodeType.Element,"field",String.Empty);
	        fieldNode.InnerText = fields[key];
	        XmlAttribute nameAtt = document.CreateAttribute("name");
	        nameAtt.Value = key;
	        fieldNode.Attributes.Append(nameAtt);
	        signElm.AppendChild(fieldNode);
	      }
	    }
		  signs.AppendChild(signElm);
	  }
	  return signs;
	}
	
	public Header To {
	  get {
	    // Each header property returns null when the header is absent; setters add or replace
	    // through the indexer.
	    return (_headers.ContainsKey("To"))?(Header)_headers["To"]:null;
	  }
	  set {
	    _headers["To"] = value;
	  }
	  
	}
	
	public Header ContentType {
		get {
	    return (_headers.ContainsKey("Content-Type"))?(Header)_headers["Content-Type"]:null;
	  }
	  set {
	    _headers["Content-Type"] = value;
	  }
	}

	public Header Date {
		get {
	    return (_headers.ContainsKey("Date"))?(Header)_headers["Date"]:null;
	  }
	  set {
	    _headers["Date"] = value;
	  }
	}
	
	public Header Subject {
		get {
	    return (_headers.ContainsKey("Subject"))?(Header)_headers["Subject"]:null;
	  }
	  set {
	    _headers["Subject"] = value;
	  }
	}

	public Header Priority {
		get {
	    return (_headers.ContainsKey("Priority"))?(Header)_headers["Priority"]:null;
	  }
	  set {
	    _headers["Priority"] = value;
	  }
	}

	public Header Importance {
		get {
	    return (_headers.ContainsKey("Importance"))?(Header)_headers["Importance"]:null;
	  }
	  set {
	    _headers["Importance"] = value;
	  }
	}

	public Header From {
	  get {
	    return (_headers.ContainsKey("From"))?(Header)_headers["From"]:null;
	  }
	  set {
	    _headers["From"] = value;
	  }
	}
}
/// <summary>
/// Holds one signature check result, fixed at construction; ToXML reads its certificate, validity
/// flag and message.
/// </summary>
public class MailSignValidateDecision {
  private bool _validated = true;
  private DateTime _signDate;
  private Certificate _cert;
  private string _vMessage;

  public MailSignValidateDecision(bool validated, Certificate cert, DateTime signDate, string vMessage) {
    _validated = validated;
    _cert = cert;
    _signDate = signDate;
    _vMessage = vMessage;
  }
  
  public bool Validated {
    get { return _validated; }
  }

  public Certificate Certificate {
    get { return _cert; }
  }
  
  public DateTime SignDate {
    get { return _signDate; }
  }
  
  public string Message {
    get { return _vMessage; }
  }
}
}
