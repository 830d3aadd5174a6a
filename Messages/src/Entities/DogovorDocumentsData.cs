/*
 * Bundles a contract's documents with the lists of document statuses and document types, and
 * writes or reads them as one binary block. The block has three sections, each an item count
 * followed by that many items, with every item handled by its own Write method and Stream
 * constructor on the same stream. DogovorDocumentsType describes one allowed document type with a
 * code, display text and visibility flag, filled either from a database row or from the stream.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Velvotra.Common;
using Velvotra.Serialization;
using Velvotra.Messages.MeasureUnits;
using Velvotra.Messages.Entities.Plan.Plan2014;

namespace Velvotra.Messages.Entities
{
    // Контейнер для списка документов
    [DataContract]
    public class DogovorDocumentData : ISerializable
    {
        [DataMember(Name = "_dogovorDocuments")]
        private List<DogovorDocument> _dogovorDocuments = new List<DogovorDocument>();
        [DataMember(Name = "_documentStatuses")]
        private List<DogovorStatus> _documentStatuses = new List<DogovorStatus>();
        [DataMember(Name = "_documentTypes")]
        private List<DogovorDocumentsType> _documentTypes = new List<DogovorDocumentsType>();


        [DataMember(Name = "DogovorDocuments")]
        public List<DogovorDocument> DogovorDocuments
        {
            get { return _dogovorDocuments; }
            set { _dogovorDocuments = value; }
        }

        [DataMember(Name = "DocumentStatuses")]
        public List<DogovorStatus> DocumentStatuses
        {
            get { return _documentStatuses; }
            set { _documentStatuses = value; }
        }

        [DataMember(Name = "DogovorDocumentsTypes")]
        public List<DogovorDocumentsType> DogovorDocumentsTypes
        {
            get { return _documentTypes; }
            set { _documentTypes = value; }
        }

        public DogovorDocumentData()
        {

        }

        /// <summary>
        /// Reads documents, then statuses, then types, each section starting with its count, the
        /// same order Write uses; a count of 0 yields an empty list. Each item builds its own
        /// BinaryReader over the same stream, and this reader is left undisposed so the stream
        /// stays open for them.
        /// </summary>
        public DogovorDocumentData(Stream stream)
        {
            BinaryReader sr = new BinaryReader(stream);
            int count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                DogovorDocument doc = new DogovorDocument(stream);
                _dogovorDocuments.Add(doc);
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                DogovorStatus status = new DogovorStatus(stream);
                _documentStatuses.Add(status);
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                DogovorDocumentsType dt = new DogovorDocumentsType(stream);
                _documentTypes.Add(dt);
            }
        }

        /// <summary>
        /// A section with no items still writes its count of 0, so the reader always finds three
        /// counts in a fixed order.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter sw = new BinaryWriter(stream);
            sw.Write(_dogovorDocuments.Count);
            foreach(DogovorDocument doc in _dogovorDocuments)
            {
                doc.Write(stream);
            }

            sw.Write(_documentStatuses.Count);
            foreach (DogovorStatus status in _documentStatuses)
            {
                status.Write(stream);
            }

            sw.Write(_documentTypes.Count);
            foreach (DogovorDocumentsType dt in _documentTypes)
            {
                dt.Write(stream);
            }
        }

    }

    // Описывает допустимые типы документов для контракта/договора
    //    Поля: «Код», «Наименование», «Видимость»
    [DataContract]
    public class DogovorDocumentsType : ISerializable
    {
        /// <summary>
        /// Setters are private: values come only from the two constructors and data-contract
        /// deserialization; DogovorDocument copies Type and Text from here.
        /// </summary>
        [DataMember(Name = "Type")]
        public int Type
        {
            get;
            private set;
        }

        [DataMember(Name = "Text")]
        public string Text
        {
            get;
            private set;
        }

        [DataMember(Name = "Visible")]
        public bool Visible
        {
            get;
            private set;
        }

        /// <summary>
        /// Looks up the Type, Text and Visible columns by name, so their position in the query
        /// doesn't matter; the typed getters throw on a database NULL, so all three columns must
        /// hold values.
        /// </summary>
        public DogovorDocumentsType(DbDataReader reader)
        {
            Type = reader.GetInt32(reader.GetOrdinal("Type"));
            Text = reader.GetString(reader.GetOrdinal("Text"));
            Visible = reader.GetBoolean(reader.GetOrdinal("Visible"));
        }

        /// <summary>
        /// Reads an int code, a length-prefixed string and a boolean, the same sequence Write
        /// produces.
        /// </summary>
        public DogovorDocumentsType(Stream stream)
        {
            BinaryReader sr = new BinaryReader(stream);
            Type = sr.ReadInt32();
            Text = sr.ReadString();
            Visible = sr.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter sw = new BinaryWriter(stream);
            sw.Write(Type);
            sw.Write(Text);
            sw.Write(Visible);
        }
    }

}
