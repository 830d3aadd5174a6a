/*
 * Carries a contract performance message in two forms: data contract serialization by the member
 * names, and a compact binary record. Root.Write writes its two numbers, then the document count,
 * then passes the same BinaryWriter to each Document, so all fields go into one stream in
 * sequence. Root(Stream) reads them back in exactly that order. Any change to the order or types
 * of fields on one side must be copied to the other, or every field after the change is misread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Сообщение об исполнении договоров, загружаемое из XML-файла учетной системы:
    /// номер сообщения, номер последнего подтвержденного и документы исполнения.
    /// </summary>
    public class ExportPerformanceContracts
    {
        [DataContract]
        public class Root : ISerializable
        {
            [DataMember(Name = "MessageNumber")]
            public int MessageNumber { get; set; }

            [DataMember(Name = "LastConfirmMessageNumber")]
            public int? LastConfirmMessageNumber { get; set; }

            [DataMember(Name = "Documents")]
            public List<Document> Documents { get; set; } = new List<Document>();

            public Root()
            {
            }

            public Root(Stream stream)
            {
                // The reader is not disposed, so the caller keeps ownership of the stream and it
                // stays open after the last document is read.
                var reader = new BinaryReader(stream);
                MessageNumber = reader.ReadInt32();
                LastConfirmMessageNumber = reader.ReadNullableInt();
                // The count prefix drives the loop. A count of 0 leaves Documents as the empty
                // list from the property initializer, which has already run before this body.
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    Documents.Add(new Document(reader));
            }

            public void Write(Stream stream)
            {
                var writer = new BinaryWriter(stream);
                writer.Write(MessageNumber);
                writer.WriteNullable(LastConfirmMessageNumber);
                // Documents must not be null here. Its Count is written before the items so the
                // reading constructor knows how many Document records follow.
                writer.Write(Documents.Count);
                foreach (Document document in Documents)
                    document.Write(writer);
            }
        }

        /// <summary>
        /// Документ исполнения договора; незаполненное в файле поле остается null.
        /// </summary>
        [DataContract]
        public class Document
        {
            [DataMember(Name = "ContractGUID")]
            public string ContractGUID { get; set; }

            [DataMember(Name = "DocumentGUID")]
            public string DocumentGUID { get; set; }

            [DataMember(Name = "DocumentSumm")]
            public decimal? DocumentSumm { get; set; }

            [DataMember(Name = "DocumentDate")]
            public DateTime? DocumentDate { get; set; }

            [DataMember(Name = "DocumentNumber")]
            public string DocumentNumber { get; set; }

            public Document()
            {
            }

            public Document(BinaryReader reader)
            {
                // Strings and nullable values go through the Nullable helpers, so a field left
                // unfilled stays null after a binary round trip instead of turning into a default.
                ContractGUID = reader.ReadNullableString();
                DocumentGUID = reader.ReadNullableString();
                DocumentSumm = reader.ReadNullableDecimal();
                DocumentDate = reader.ReadNullableDateTime();
                DocumentNumber = reader.ReadNullableString();
            }

            public void Write(BinaryWriter writer)
            {
                writer.WriteNullable(ContractGUID);
                writer.WriteNullable(DocumentGUID);
                writer.WriteNullable(DocumentSumm);
                writer.WriteNullable(DocumentDate);
                writer.WriteNullable(DocumentNumber);
            }
        }
    }
}
