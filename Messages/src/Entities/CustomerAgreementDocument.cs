/*
 * Holds a document attached to a customer agreement and converts it to and from a compact binary
 * form. The stream constructor reads the fields in the same order Write writes them. Each optional
 * field is preceded by a boolean that says whether its value follows.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class CustomerAgreementDocument : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "DocumentId")]
        public int DocumentId { get; set; }
        [DataMember(Name = "CustomerAgreementId")]
        public int CustomerAgreementId { get; set; }
        [DataMember(Name = "DocName")]
        public string DocName { get; set; }
        [DataMember(Name = "ServerFileName")]
        public string ServerFileName { get; set; }
        [DataMember(Name = "TempFilePath")]
        public string TempFilePath { get; set; }
        [DataMember(Name = "TempFileGuid")]
        public Guid? TempFileGuid { get; set; }
        [DataMember(Name = "IsTermination")]
        public bool IsTermination { get; set; }
       
        public CustomerAgreementDocument()
        {
        }

        public CustomerAgreementDocument(Stream stream)
        {
            // Must mirror Write: two ints, two strings and the termination flag, then the optional
            // path and Guid, each behind its presence flag.
            var reader = new BinaryReader(stream);
            DocumentId = reader.ReadInt32();
            CustomerAgreementId = reader.ReadInt32();
            DocName = reader.ReadString();
            ServerFileName = reader.ReadString();
            IsTermination = reader.ReadBoolean();
            if (reader.ReadBoolean())
            {
                TempFilePath = reader.ReadString();
            }
            if (reader.ReadBoolean())
            {
                TempFileGuid = new Guid(reader.ReadString());
            }
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(DocumentId);
            writer.Write(CustomerAgreementId);
            // Null strings are written as empty strings, because BinaryWriter cannot write null.
            // They read back as empty strings, not null.
            writer.Write(DocName ?? string.Empty);
            writer.Write(ServerFileName ?? string.Empty);
            writer.Write(IsTermination);
            // A whitespace-only path counts as absent, so it reads back as null.
            writer.Write(!string.IsNullOrWhiteSpace(TempFilePath));
            if (!string.IsNullOrWhiteSpace(TempFilePath))
            {
                writer.Write(TempFilePath);
            }
            writer.Write(TempFileGuid.HasValue);
            if (TempFileGuid.HasValue)
            {
                // The Guid travels as its string form and is parsed back by the Guid(string)
                // constructor.
                writer.Write(TempFileGuid.Value.ToString());
            }
        }
    }
}
