/*
 * Wraps a SOAP client for a remote document service and keeps the state that its calls share.
 * Authorize must run first: it stores the session token that SendXML, GetPrincipal, UploadDoc and
 * GetPurchase pass on. Each of these calls stores its WebServiceResponse in wsr, which the
 * Responce and ResponceXML properties expose. A status of 0 counts as success, and any other
 * status shows the parsed error text in a message box and returns false. Separately, AddMessage
 * collects form-data parts, each with its own header prefix.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Velvotra.Common;
using Velvotra.Common.Integration.Exception;
using System.Net;
using System.Xml.Linq;
using System.Xml;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Velvotra.Client.Operator.RTSWebService;
using Velvotra.Client.Operator;

namespace Velvotra.Integration
{
	/// <summary>
	/// Application/HTTP
	/// </summary>
	public class HTTPMessage
	{
		#region Models
		/// <summary>
		/// Each part is a single byte array: the Content-Type and Content-Disposition header lines,
		/// a blank line, then the raw body bytes.
		/// </summary>
		private class HTTPMessageBody
		{
			private byte[] _data;

			private HTTPMessageBody() { }

			public HTTPMessageBody(string contentType, string fieldName, byte[] body)
			{
				StringBuilder header = new StringBuilder();

				header.AppendFormat("Content-Type: {0}\r\n", contentType);
				header.AppendFormat("Content-Disposition: form-data; name={0}\r\n", fieldName);
				header.Append("\r\n");

				byte[] headerBytes = Encoding.ASCII.GetBytes(header.ToString());

				// The header is encoded as ASCII and the body is appended unchanged. For example,
				// a 3-byte body after a 60-byte header gives 63 bytes.
				_data = headerBytes.Concat(body).ToArray();
			}

			public byte[] GetData()
			{
				return _data;
			}
		}
		#endregion

		private HTTPMessageBody[] Messages = null;
		private RtsWebServiceSoapClient _client;
        private string _userName, _password, _identKey;
        private int _etpUser;
		private string _session;
        private WebServiceResponse wsr;

		public WebServiceResponse Responce { get { return wsr; } }
        /// <summary>
        /// Parses wsr.Response again on every read. It needs an earlier service call, because wsr
        /// starts as null.
        /// </summary>
        public XElement ResponceXML { get { return ResponseToXElement(wsr.Response); } }
        public int ETPUser { get { return _etpUser; } }
        
        public HTTPMessage()
		{
            _client = new RtsWebServiceSoapClient();
            _client.Open();
		}

		public HTTPMessage(string Addr, bool useProxy, WebProxy Proxy)
		{
			Messages = null;
			// This constructor also creates a random boundary string. Both constructors open the
			// SOAP client at once.
			boundary = getBoundary();
            _client = new RtsWebServiceSoapClient();
            _client.Open();
		}

		private string boundary;

		private static RemoteCertificateValidationCallback bm;

		public void setUser(string userName, string userPassword)
		{
			_userName = userName;
			_password = userPassword;
		}

		public void AddMessage(string fieldName, byte[] body)
		{
			AddMessage("Appliction/octet-stream", fieldName, body);
		}

		public void AddMessage(string contentType, string fieldName, byte[] body)
		{
			HTTPMessageBody[] newItems = new HTTPMessageBody[1];
			newItems[0] = new HTTPMessageBody(contentType, fieldName, body);

			if (Messages == null)
			{
				Messages = newItems;
			}
			else
			{
				// Messages grows by concatenating a one-element array, so parts keep the order in
				// which they were added.
				Messages = Messages.Concat<HTTPMessageBody>(newItems).ToArray();
			}
		}

        public bool Authorize()
		{

            #region MyRegion
            // The handler accepts a server certificate only when no SSL policy errors were
            // reported. It is added again on each call.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += delegate(object sender, X509Certificate certificate,
                                              X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            };
            // A proxy built from the configured address and port replaces the default web proxy
            // only when proxy use is on and the default proxy is not selected.
            if ((OperatorConfig.Instance.Common.Proxy.UseProxy) && !(OperatorConfig.Instance.Common.Proxy.UseDefault))
            {
                WebProxy proxyObject = new WebProxy(OperatorConfig.Instance.Common.Proxy.Address, OperatorConfig.Instance.Common.Proxy.Port);
                WebRequest.DefaultWebProxy = proxyObject;
            } 
            #endregion

            bool ret = false;
            wsr = _client.Authorization(_identKey, _userName, _password);
            if (wsr.Status == 0)
            {
                // The session token and the numeric buID are read from child elements of the
                // response root. A missing element or a non-numeric buID would throw here.
                _session = ResponseToXElement(wsr.Response).Element("UniqueToken").Value;
                _etpUser = Convert.ToInt32(ResponseToXElement(wsr.Response).Element("buID").Value);
            }
            ret = wsr.Status == 0;
			if (!ret)
			{
                MessageBox.Show(wsr.Description + "\r\n" + ErrorDescriptions.ParseErrorsDescription(wsr.Response));
			}
			return ret;
		}

        private XElement ResponseToXElement(string xmlString)
        {
            XElement doc = null;
            // The XML text is encoded as UTF-8 and parsed into its root element. Null or malformed
            // text throws.
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(xmlString)))
            {
                doc = XElement.Load(System.Xml.XmlReader.Create(ms));
            }
            return doc;
        }

        /// <summary>
        /// Общийметод отправки доков
        /// </summary>
        /// <param name="XmlData">Тело документа как Xml </param>
        /// <param name="sign">подпись для документа</param>
        /// <param name="type">Тип документа см. интерфейс</param>
        /// <returns></returns>
        public bool SendXML(string XmlData, string sign, string type){

            bool ret = false;
            // A non-empty signature selects the validating RegisterDocument call. A null or empty
            // signature selects the variant without sign validation, which still receives the
            // signature value.
            if (!string.IsNullOrEmpty(sign))
            {
                wsr = _client.RegisterDocument(_session, XmlData, sign, type);
            }
            else
            {
                wsr = _client.RegisterDocumentWithoutSignValidation(_session, XmlData, sign, type);
            }
            ret = wsr.Status == 0;
            if (!ret)
            {
                MessageBox.Show(ErrorDescriptions.ParseErrorsDescription(wsr.Response));
            }

            return ret;
        }

        /// <summary>
        /// Метод получения информации о лице
        /// </summary>
        /// <returns>Ответ сервера true/false</returns>
        public bool GetPrincipal()
        {
            bool ret = false;
            wsr = _client.GetPrincipal(_session);
            ret = wsr.Status == 0;
            if (!ret)
            {
                MessageBox.Show(ErrorDescriptions.ParseErrorsDescription(wsr.Response));
            }
            return ret;
        }

        public bool UploadDoc(string filename, string descr, byte[] data, string sign)
        {
            bool ret = false;
            // Same rule as SendXML: only a non-empty signature is validated, and the other variant
            // also gets an empty string as its last argument.
            if (!string.IsNullOrEmpty(sign))
            {
                wsr = _client.UploadDoc(_session, filename, descr, data, sign);
            }
            else
            {
                wsr = _client.UploadDocWithoutSignValidation(_session, filename, descr, data, sign, string.Empty);
            }

            ret = wsr.Status == 0;
            if (!ret)
            {
                MessageBox.Show(ErrorDescriptions.ParseErrorsDescription(wsr.Response));
            }

            return ret;
        }

        public bool GetPurchase(int ID)
        {
            bool ret = false;
            wsr = _client.GetPurchase(_session, ID);
            ret = wsr.Status == 0;
            if (!ret)
            {
                MessageBox.Show(ErrorDescriptions.ParseErrorsDescription(wsr.Response));
            }
            return ret;
        }

		/// <summary>
		/// Returns a fixed dash prefix followed by 14 characters picked at random from the 36
		/// digits and lowercase letters.
		/// </summary>
		string getBoundary()
		{
			string ret = "---------------------------";
			string Alfa = "0123456789abcdefghijklmnopqrstuvwxyz";
			Random rnd = new Random();
			for (int i = 0; i < 14; i++)
				ret += Alfa[rnd.Next(Alfa.Length)];

			return ret;
		}

	}
}
