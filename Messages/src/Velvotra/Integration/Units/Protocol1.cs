/*
 * Bundles a purchase, its review protocol files, the first-stage requests and a commission into
 * one unit that round-trips through a binary stream and renders to XML. The Stream constructor and
 * Write handle the nested parts in one fixed order: purchase, protocol file, scanned protocol
 * file, request count and requests, commission. Each part reads or writes itself on the same
 * stream, so both methods must keep that order identical. The Purchase constructor requires only a
 * non-null purchase, so the files and commission must be assigned through properties before Write
 * or ToXElement.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Integration.Units
{
    [DataContract]
    public class Protocol1 : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Закупка
        /// </summary>
        [DataMember(Name = "_purchase")]
        private Purchase _purchase;
        /// <summary>
        /// Протокол рассмотрения заявок 
        /// </summary>
        [DataMember(Name = "_protocolFile")]
        private ExchangeFile _protocolFile;
        /// <summary>
        /// Сканированный Протокол рассмотрения заявок 
        /// </summary>
        [DataMember(Name = "_protocolFileWithScanDoc")]
        private ExchangeFile _protocolFileWithScanDoc;
        /// <summary>
        /// Комиссия
        /// </summary>
        [DataMember(Name = "_comission")]
        private Comission _comission;
        /// <summary>
        /// Список заявок первого этапа
        /// </summary>
        [DataMember(Name = "_requestsList")]
        private List<RequestFirstChapter> _requestsList = new List<RequestFirstChapter>();

        /// <summary>
        /// Конструктор
        /// </summary>
        public Protocol1(Purchase purchase)
        {
            // Only the purchase is checked here; the other parts stay null until set.
            if (purchase == null)
                throw new ArgumentNullException("purchase");
            _purchase = purchase;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public Protocol1(Stream stream)
        {
            // The reader is used only for the request count, while the nested parts read the same
            // stream directly. It is not disposed, because disposing a BinaryReader closes the
            // stream that the remaining parts still need.
            BinaryReader reader = new BinaryReader(stream);
            _purchase = new Purchase(stream);
            _protocolFile = new ExchangeFile(stream);
            _protocolFileWithScanDoc = new ExchangeFile(stream);
            // The count is the 32-bit integer that Write places before the requests. A count of 0
            // reads no requests and moves straight on to the commission.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                _requestsList.Add(new RequestFirstChapter(stream));
            }
            _comission = new Comission(stream);
        }

        /// <summary>
        /// Закупка
        /// </summary>
        [DataMember(Name = "Purchase")]
        public Purchase Purchase
        {
            get { return _purchase; }
            internal set { _purchase = value; }
        }

        /// <summary>
        /// Список заявок первого этапа
        /// </summary>
        [DataMember(Name = "Requests")]
        public IEnumerable<RequestFirstChapter> Requests
        {
            // Requests and RequestsList return the same list instance, so items added through
            // RequestsList appear in Requests, in the XML and in the binary form. Their private
            // setters discard the value, so the list itself is never replaced.
            get { return _requestsList; }
            private set { }
        }

        [DataMember(Name = "RequestsList")]
        public List<RequestFirstChapter> RequestsList
        {
            get { return _requestsList; }
            private set { }
        }

        /// <summary>
        /// Протокол рассмотрения заявок 
        /// </summary>
        [DataMember(Name = "ProtocolFile")]
        public ExchangeFile ProtocolFile
        {
            get { return _protocolFile; }
            set { _protocolFile = value; }
        }

        /// <summary>
        /// Сканированный Протокол рассмотрения заявок 
        /// </summary>
        [DataMember(Name = "ProtocolFileWithScanDoc")]
        public ExchangeFile ProtocolFileWithScanDoc
        {
            get { return _protocolFileWithScanDoc; }
            set { _protocolFileWithScanDoc = value; }
        }

        /// <summary>
        /// Комисиия
        /// </summary>
        [DataMember(Name = "Comission")]
        public Comission Comission
        {
            get { return _comission; }
            set { _comission = value; }
        }

        /// <summary>
        /// Возвращает XML-представление
        /// </summary>
        public XElement ToXElement()
        {
            XElement rVal = new XElement("purchaseprotocol1");
            // Code is null-checked because assigning null to XElement.Value throws. ShortName has
            // no such check and must be non-null.
            rVal.Add(new XElement("purchid") { Value = _purchase.PurchaseId.ToString() });
            rVal.Add(new XElement("purchcode") { Value = _purchase.Code == null ? string.Empty : _purchase.Code });
            rVal.Add(new XElement("purchversion") { Value = _purchase.Version.ToString() });
            rVal.Add(new XElement("purchname") { Value = _purchase.ShortName });
            // These five elements are emitted empty and take no value from the purchase.
            rVal.Add(new XElement("purchisrupreferenced"));
            rVal.Add(new XElement("purchpreference"));
            rVal.Add(new XElement("purchisbypreferenced"));
            rVal.Add(new XElement("req4custdate"));
            rVal.Add(new XElement("requestacceptdate"));
            XElement requestsElement = new XElement("supplierpurchaserequest14cust");
            // Requests are rendered in list order. An empty list still yields an empty
            // supplierpurchaserequest14cust element.
            foreach (RequestFirstChapter request in _requestsList)
                requestsElement.Add(request.ToXElement());
            rVal.Add(requestsElement);
            XElement protocolElement = new XElement("protocoldoc");
            // Both protocol files must be non-null at this point. The commission is not included
            // in the XML.
            protocolElement.Add(_protocolFile.ToXElement());
            rVal.Add(protocolElement);
            XElement protocolElementWithScanDoc = new XElement("protocolwithscandoc");
            protocolElementWithScanDoc.Add(_protocolFileWithScanDoc.ToXElement());
            rVal.Add(protocolElementWithScanDoc);
            return rVal;
        }

        #region ISerializable Members

        /// <summary>
        /// Записать в поток
        /// </summary>
        /// <param name="stream">Поток</param>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            _purchase.Write(stream);
            _protocolFile.Write(stream);
            _protocolFileWithScanDoc.Write(stream);
            // The count goes before the requests so the Stream constructor knows how many to read
            // back.
            writer.Write(_requestsList.Count);
            foreach (RequestFirstChapter request in _requestsList)
                request.Write(stream);
            _comission.Write(stream);
        }

        #endregion
    }
}
