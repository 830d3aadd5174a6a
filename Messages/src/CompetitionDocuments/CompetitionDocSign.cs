/*
 * Moves one signature row of a document between client and server. The stream constructor reads
 * exactly the fields Write emits, in the same order.
 */
using System;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.CompetitionDocuments
{
    /// <summary>
    /// Подпись документа по торгам (строка списка подписей документа).
    /// В потоке: CompetitionDocSignId, DateSigned (ticks), SignedByUserName, данные сертификата (флаг, длина, байты),
    /// CustName, Valid, Actual, DateUnSigned (ticks; DateTime.MinValue — подпись не снималась), UnSignedByUserName.
    /// Строки пишутся с флагом наличия.
    /// </summary>
    public class CompetitionDocSign : Velvotra.Serialization.ISerializable
    {
        public int CompetitionDocSignId { get; set; }

        /// <summary>
        /// Sent as raw Ticks, so DateTimeKind is not kept: new DateTime(ticks) comes back as
        /// Unspecified.
        /// </summary>
        public DateTime DateSigned { get; set; }

        public string SignedByUserName { get; set; }

        public byte[] CertificateData { get; set; }

        public string CustName { get; set; }

        public bool Valid { get; set; }

        public bool Actual { get; set; }

        public DateTime DateUnSigned { get; set; }

        public string UnSignedByUserName { get; set; }

        public CompetitionDocSign()
        {
        }

        public CompetitionDocSign(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            CompetitionDocSignId = reader.ReadInt32();
            DateSigned = new DateTime(reader.ReadInt64());
            SignedByUserName = reader.ReadNullableString();
            // If the flag is false no length or bytes follow and CertificateData stays null. An
            // empty array writes true and a length of 0.
            if (reader.ReadBoolean())
                CertificateData = reader.ReadBytes(reader.ReadInt32());
            CustName = reader.ReadNullableString();
            Valid = reader.ReadBoolean();
            Actual = reader.ReadBoolean();
            // A DateTime that was never set is MinValue, which is 0 ticks and reads back as
            // MinValue.
            DateUnSigned = new DateTime(reader.ReadInt64());
            UnSignedByUserName = reader.ReadNullableString();
        }

        /// <summary>
        /// Any change to the field order here must be matched in the stream constructor, since the
        /// format has no field tags or version.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(CompetitionDocSignId);
            writer.Write(DateSigned.Ticks);
            writer.WriteNullable(SignedByUserName);
            writer.Write(CertificateData != null);
            if (CertificateData != null)
            {
                writer.Write(CertificateData.Length);
                writer.Write(CertificateData);
            }
            writer.WriteNullable(CustName);
            writer.Write(Valid);
            writer.Write(Actual);
            writer.Write(DateUnSigned.Ticks);
            writer.WriteNullable(UnSignedByUserName);
        }
    }
}
