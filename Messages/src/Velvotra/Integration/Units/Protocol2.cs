/*
 * Mirrors Protocol1 but carries second-stage requests: a purchase, two protocol files, a list of
 * RequestSecondChapter and a commission. They round-trip through a binary stream in a fixed order
 * and render to XML. The Stream constructor and Write must keep the order purchase, protocol file,
 * scanned protocol file, count plus requests, commission, because each nested part reads or writes
 * itself directly on the shared stream. The XML differs from Protocol1 in its root name, in the
 * requests container being named offers, and in lacking the two date placeholders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Integration.Units
{
    [DataContract]
    public class Protocol2 : Velvotra.Serialization.ISerializable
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
        /// Список заявок второго этапа
        /// </summary>
        [DataMember(Name = "_requestsList")]
        private List<RequestSecondChapter> _requestsList = new List<RequestSecondChapter>();

        /// <summary>
        /// Конструктор
        /// </summary>
        public Protocol2(Purchase purchase)
        {
            // Only the purchase is required at construction. The protocol files and commission
            // remain null until assigned, yet Write and ToXElement dereference them.
            if (purchase == null)
                throw new ArgumentNullException("purchase");
            _purchase = purchase;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public Protocol2(Stream stream)
        {
            // The reader is used only for the request count. It is not disposed, since that would
            // close the shared stream before the requests and commission are read.
            BinaryReader reader = new BinaryReader(stream);
            _purchase = new Purchase(stream);
            _protocolFile = new ExchangeFile(stream);
            _protocolFileWithScanDoc = new ExchangeFile(stream);
            // For example, a count of 3 reads three RequestSecondChapter instances in sequence
            // before the commission.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                _requestsList.Add(new RequestSecondChapter(stream));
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
        /// Список заявок второго этапа
        /// </summary>
        [DataMember(Name = "Requests")]
        public IEnumerable<RequestSecondChapter> Requests
        {
            // Requests and RequestsList return the same list instance, and both private setters
            // discard the value, so the list is never replaced.
            get { return _requestsList; }
            private set { }
        }

        [DataMember(Name = "RequestsList")]
        public List<RequestSecondChapter> RequestsList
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
        /// Комиссия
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
            XElement rVal = new XElement("purchaseprotocol2");
            rVal.Add(new XElement("purchid") { Value = _purchase.PurchaseId.ToString() });
            // A null Code becomes an empty string because XElement.Value rejects null. ShortName
            // has no such check and must be non-null.
            rVal.Add(new XElement("purchcode") { Value = _purchase.Code == null ? string.Empty : _purchase.Code });
            rVal.Add(new XElement("purchversion") { Value = _purchase.Version.ToString() });
            rVal.Add(new XElement("purchname") { Value = _purchase.ShortName });
            // These three elements are emitted empty and take no value from the purchase.
            rVal.Add(new XElement("purchisrupreferenced"));
            rVal.Add(new XElement("purchpreference"));
            rVal.Add(new XElement("purchisbypreferenced"));
            XElement requestsElement = new XElement("offers");
            // Offers appear in list order. An empty list still yields an empty offers element.
            foreach (RequestSecondChapter request in _requestsList)
                requestsElement.Add(request.ToXElement());
            rVal.Add(requestsElement);
            XElement protocolElement = new XElement("protocoldoc");
            // Both protocol files must be non-null here. The commission is left out of the XML.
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
            // Writing the count first lets the Stream constructor know how many requests to read.
            writer.Write(_requestsList.Count);
            foreach (RequestSecondChapter request in _requestsList)
                request.Write(stream);
            _comission.Write(stream);
        }

        #endregion
    }
}
