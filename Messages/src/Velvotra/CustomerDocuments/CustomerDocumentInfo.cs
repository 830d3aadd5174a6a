/*
 * Holds one customer document record and moves it through a stream with the general Serializer,
 * one value per field. The stream constructor must call Deserialize in the same order in which
 * Write calls Serialize, because each call consumes just the next value.
 */
using System;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.CustomerDocuments
{
    /// <summary>
    /// Документ заказчика (written from its callers CustomerDocumentsForm and CustomerDocParamsForm).
    /// DocumentState: NEW, UPDATED, DELETED, SAVED. TempFilePath — локальный файл, ещё не переданный (или скачанный) на клиенте.
    /// В потоке: ID, CustID, DocType, DocumentName, FileName, DocumentState, DateCreate, Actual, TempFileGuid.
    /// </summary>
    public class CustomerDocumentInfo : ISerializable
    {
        public int ID { get; set; }
        public int? CustID { get; set; }
        public int DocType { get; set; }
        public string DocumentName { get; set; }
        public string FileName { get; set; }
        public string DocumentState { get; set; }
        public DateTime? DateCreate { get; set; }
        public bool Actual { get; set; }
        public Guid? TempFileGuid { get; set; }
        /// <summary>
        /// TempFilePath is not part of the stream, so after a round trip it is back to the empty
        /// string.
        /// </summary>
        public string TempFilePath { get; set; } = string.Empty;

        public CustomerDocumentInfo()
        {
        }

        public CustomerDocumentInfo(Stream stream)
        {
            // Unboxing casts need the stored value to be of exactly the cast type. The nullable
            // casts for CustID, DateCreate and TempFileGuid also accept null, while a null value
            // for ID, DocType or Actual would throw on unboxing.
            ID = (int)Serializer.Deserialize(stream);
            CustID = (int?)Serializer.Deserialize(stream);
            DocType = (int)Serializer.Deserialize(stream);
            DocumentName = (string)Serializer.Deserialize(stream);
            FileName = (string)Serializer.Deserialize(stream);
            DocumentState = (string)Serializer.Deserialize(stream);
            DateCreate = (DateTime?)Serializer.Deserialize(stream);
            Actual = (bool)Serializer.Deserialize(stream);
            TempFileGuid = (Guid?)Serializer.Deserialize(stream);
        }

        public void Write(Stream stream)
        {
            Serializer.Serialize(ID, stream);
            Serializer.Serialize(CustID, stream);
            Serializer.Serialize(DocType, stream);
            Serializer.Serialize(DocumentName, stream);
            Serializer.Serialize(FileName, stream);
            Serializer.Serialize(DocumentState, stream);
            Serializer.Serialize(DateCreate, stream);
            Serializer.Serialize(Actual, stream);
            Serializer.Serialize(TempFileGuid, stream);
        }
    }
}
