/*
 * Describes files attached to an appendix and a container that serializes them with a list of
 * document types. Each document tracks an edit state that moves between Added, Changed, Unchanged
 * and Deleted through its constructor and three small methods. The stream constructor and Write
 * share one positional layout: fixed ints and strings, then presence-flagged optional values (temp
 * path, temp GUID, hash bytes, type id), then the state as an int. OrderClausesDocumentData writes
 * its document list and then its type list, each as a count followed by the items' own bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common;
using Velvotra.Serialization;
using System.Runtime.Serialization;
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Файлы приложения
    /// </summary> 
    [DataContract()]
    public class OrderClausesDocument : ISerializable
    {

        /// <summary>
        /// ИД
        /// </summary>
        [DataMember(Name = "DocumentId")]
        public int DocumentId { get; set; }

        /// <summary>
        /// ИД извещения
        /// </summary>
        [DataMember(Name = "OrderClauseId")]
        public int OrderClauseId
        {
            get; set;
        }

        /// <summary>
        /// Наименование документа
        /// </summary>
        [DataMember(Name = "DocName")]
        public string DocName { get; set; }

        /// <summary>
        /// Имя файла
        /// </summary>
        [DataMember(Name = "FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Имя файла
        /// </summary>
        [DataMember(Name = "ServerFileName")]
        public string ServerFileName { get; set; }

        /// <summary>
        /// Статус
        /// </summary>
        [DataMember(Name = "Status")]
        public string Status { get; set; }

        /// <summary>
        /// Статус
        /// </summary>
        [DataMember(Name = "StatusText")]
        public string StatusText { get; set; }

        /// <summary>
        /// Использовать предыдущую версию
        /// </summary>
        [DataMember(Name = "UsePreviousVersion")]
        public bool UsePreviousVersion { get; set; }

        /// <summary>
        /// Путь к временному файлу
        /// </summary>
        [DataMember(Name = "TempFilePath")]
        public string TempFilePath { get; set; }

        /// <summary>
        /// Путь к временному файлу
        /// </summary>
        [DataMember(Name = "TempFileGuid")]
        public Guid? TempFileGuid { get; set; }

        [DataMember(Name = "HashBytes")]
        public byte[] HashBytes { get; set; }

        [DataMember(Name = "TypeId")]
        public int? TypeId { get; set; }

        [DataMember(Name = "TypeText")]
        public string TypeText { get; set; }

        /// <summary>
        /// The setter is private, so outside code changes the state only through Delete,
        /// SetUnchanged or SetChanged; the constructors also assign it directly.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        /// <summary>
        /// Only marks the document as deleted; nothing is removed from any list or from disk here.
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public OrderClausesDocument()
        {
        }

        /// <summary>
        /// A new upload: the temp path starts as the given file name, the status becomes NEW with
        /// its display text, and the state is Added. DocumentId stays 0.
        /// </summary>
        public OrderClausesDocument(int id, string docName, string fileName)
        {
            OrderClauseId = id;
            DocName = docName;
            FileName = fileName;
            TempFilePath = fileName;
            Status = "NEW";
            StatusText = "Новый";
            State = UnitState.Added;
        }

        /// <summary>
        /// Reads fields in the order Write produced them; the reader is left undisposed so the
        /// shared stream stays open for the next item.
        /// </summary>
        public OrderClausesDocument(Stream stream)
        {
            BinaryReader breader = new BinaryReader(stream);
            DocumentId = breader.ReadInt32();
            OrderClauseId = breader.ReadInt32();
            DocName = breader.ReadString();
            FileName = breader.ReadString();
            ServerFileName = breader.ReadString();
            Status = breader.ReadString();
            StatusText = breader.ReadString();
            UsePreviousVersion = breader.ReadBoolean();
            // TempFilePath is present only when its flag is set; otherwise the property stays
            // null.
            if (breader.ReadBoolean())
            {
                TempFilePath = breader.ReadString();
            }
            if (breader.ReadBoolean())
            {
                // The GUID is stored as text and parsed back with the Guid string constructor,
                // which accepts the default format Write produced.
                TempFileGuid = new Guid(breader.ReadString());
            }
            if (breader.ReadBoolean())
            {
                // The hash is length-prefixed because BinaryWriter writes a byte array with no
                // length of its own. A length of 0 gives back an empty array, not null.
                int length = breader.ReadInt32();
                HashBytes = breader.ReadBytes(length);
            }
            if (breader.ReadBoolean())
            {
                TypeId = breader.ReadInt32();
            }
            TypeText = breader.ReadString();
            // The enum comes back from its int value; an int outside the defined members still
            // casts without error.
            State = (UnitState)breader.ReadInt32();
        }


        public void Write(Stream stream)
        {
            BinaryWriter bwriter = new BinaryWriter(stream);
            bwriter.Write(DocumentId);
            bwriter.Write(OrderClauseId);
            bwriter.Write(DocName ?? string.Empty);
            bwriter.Write(FileName ?? string.Empty);
            bwriter.Write(ServerFileName ?? string.Empty);
            bwriter.Write(Status ?? string.Empty);
            bwriter.Write(StatusText ?? string.Empty);
            bwriter.Write(UsePreviousVersion);
            // A null, empty or whitespace-only path is written as the flag false with no string,
            // so such a value comes back as null after a round trip.
            bwriter.Write(!string.IsNullOrWhiteSpace(TempFilePath));

            if (!string.IsNullOrWhiteSpace(TempFilePath))
            {
                bwriter.Write(TempFilePath);
            }


            bwriter.Write(TempFileGuid != null);
            if (TempFileGuid != null)
            {
                // ToString with no format gives the hyphenated form, which the reader's Guid
                // constructor parses back.
                bwriter.Write(TempFileGuid.Value.ToString());
            }

            bwriter.Write(HashBytes != null);

            if (HashBytes != null)
            {
                // Length first, then the raw bytes, matching ReadInt32 followed by ReadBytes in
                // the reader.
                bwriter.Write(HashBytes.Length);
                bwriter.Write(HashBytes);
            }

            bwriter.Write(TypeId != null);
            if (TypeId != null)
            {
                bwriter.Write((int)TypeId);
            }

            bwriter.Write(TypeText ?? string.Empty);
            // Written as an int so the reader can cast it back to UnitState.
            bwriter.Write((int)State);
        }
    }

    /// <summary>
    /// Список документов
    /// </summary>
    [DataContract()]
    public class OrderClausesDocumentData : ISerializable
    {
        /// <summary>
        /// Список видов документов.
        /// </summary>
        [DataMember(Name = "OrderClausesDocuments")]
        public List<OrderClausesDocument> OrderClausesDocuments { get; set; } = new List<OrderClausesDocument>();

        /// <summary>
        /// Типы документов
        /// </summary>
        [DataMember(Name = "DocumentTypes")]
        public List<MyItems> DocumentTypes { get; set; } = new List<MyItems>();


        public OrderClausesDocumentData()
        {
        }


        /// <summary>
        /// Reads the document count and the documents, then the type count and the types, all from
        /// one stream; both lists are already empty from their initializers.
        /// </summary>
        public OrderClausesDocumentData(Stream stream)
        {
            BinaryReader breader = new BinaryReader(stream);
            int count = breader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                OrderClausesDocuments.Add(new OrderClausesDocument(stream));
            }

            count = breader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                DocumentTypes.Add(new MyItems(stream));
            }
        }


        /// <summary>
        /// Same order as the stream constructor: documents first, then document types, each block
        /// led by its count.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter bwriter = new BinaryWriter(stream);
            bwriter.Write(OrderClausesDocuments.Count);
            foreach (OrderClausesDocument ocd in OrderClausesDocuments)
            {
                ocd.Write(stream);
            }

            bwriter.Write(DocumentTypes.Count);

            foreach (MyItems pm in DocumentTypes)
            {
                pm.Write(stream);
            }
        }
    }
}
