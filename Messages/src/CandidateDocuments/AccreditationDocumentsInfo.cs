/*
 * Carries one accreditation document row between client and server in a fixed binary order. The
 * stream constructor reads exactly what Write writes.
 */
using System;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.CandidateDocuments
{
    /// <summary>
    /// Документ по аккредитации кандидата (DocId = 0 — новый, его файл передан как временный под TempFileGuid).
    /// В потоке: DocId, CandidateId, DocumentName, DateAdd, Actual, DateSetUnactual, TempFileGuid.
    /// FilePath — только у клиента (локальный файл), в поток не пишется.
    /// </summary>
    public class AccreditationDocumentsInfo : Velvotra.Serialization.ISerializable
    {
        public int DocId { get; set; }

        public int CandidateId { get; set; }

        public string DocumentName { get; set; }

        public DateTime DateAdd { get; set; }

        public bool Actual { get; set; }

        public DateTime? DateSetUnactual { get; set; }

        public Guid? TempFileGuid { get; set; }

        public string FilePath { get; set; }

        public AccreditationDocumentsInfo()
        {
        }

        public AccreditationDocumentsInfo(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            DocId = reader.ReadInt32();
            CandidateId = reader.ReadInt32();
            // The nullable readers must pair with WriteNullable on the other side. Changing the
            // order or type of one field in only one of the two methods shifts every field after
            // it.
            DocumentName = reader.ReadNullableString();
            DateAdd = reader.ReadDateTime();
            Actual = reader.ReadBoolean();
            DateSetUnactual = reader.ReadNullableDateTime();
            // A presence flag comes before the Guid. When it is false nothing follows and
            // TempFileGuid stays null. The 16 bytes come from Guid.ToByteArray, and the
            // Guid(byte[]) constructor turns them back into the same value.
            if (reader.ReadBoolean())
                TempFileGuid = new Guid(reader.ReadBytes(16));
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(DocId);
            writer.Write(CandidateId);
            writer.WriteNullable(DocumentName);
            writer.Write(DateAdd);
            writer.Write(Actual);
            writer.WriteNullable(DateSetUnactual);
            writer.Write(TempFileGuid.HasValue);
            if (TempFileGuid.HasValue)
                writer.Write(TempFileGuid.Value.ToByteArray());
        }
    }
}
