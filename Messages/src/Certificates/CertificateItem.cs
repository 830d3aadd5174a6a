/*
 * Defines a certificate directory entry and its search filter. Each can be used as a data contract
 * or through a hand-written binary format, in which the stream constructor reads fields in the
 * order Write writes them. The entry carries a byte array and a list of users. After their count,
 * each user is serialized by User itself directly onto the same stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Certificates
{
    /// <summary>
    /// Сертификат из справочника сертификатов с пользователями, которым он выдан.
    /// </summary>
    [DataContract]
    public class CertificateItem : ISerializable
    {
        /// <summary>
        /// Explicit DataMember names keep the contract names fixed even if a property is renamed.
        /// </summary>
        [DataMember(Name = "SerialNumber")]
        public string SerialNumber { get; set; }

        [DataMember(Name = "ValidFrom")]
        public DateTime? ValidFrom { get; set; }

        [DataMember(Name = "ValidTo")]
        public DateTime? ValidTo { get; set; }

        [DataMember(Name = "SubjectCN")]
        public string SubjectCN { get; set; }

        [DataMember(Name = "SubjectT")]
        public string SubjectT { get; set; }

        [DataMember(Name = "IssuerCN")]
        public string IssuerCN { get; set; }

        /// <summary>
        /// Written as a presence flag, an Int32 length and the raw bytes. A null array writes only
        /// the false flag.
        /// </summary>
        [DataMember(Name = "FyleBytes")]
        public byte[] FyleBytes { get; set; }

        /// <summary>
        /// Starts as an empty list so the stream constructor can add to it and Write can read
        /// Count; a count of zero leaves it empty.
        /// </summary>
        [DataMember(Name = "Users")]
        public List<User> Users { get; set; } = new List<User>();

        public CertificateItem()
        {
        }

        /// <summary>
        /// Порядок полей тот же, что пишет Write; у строк, дат и файла - флаг наличия.
        /// </summary>
        public CertificateItem(Stream stream)
        {
            var reader = new BinaryReader(stream);
            SerialNumber = reader.ReadNullableString();
            ValidFrom = reader.ReadNullableDateTime();
            ValidTo = reader.ReadNullableDateTime();
            SubjectCN = reader.ReadNullableString();
            SubjectT = reader.ReadNullableString();
            IssuerCN = reader.ReadNullableString();
            // The flag decides whether a length and bytes follow. BinaryReader.ReadBytes returns
            // fewer bytes than asked if the stream ends early.
            if (reader.ReadBoolean())
                FyleBytes = reader.ReadBytes(reader.ReadInt32());
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                Users.Add(new User(stream));
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.WriteNullable(SerialNumber);
            writer.WriteNullable(ValidFrom);
            writer.WriteNullable(ValidTo);
            writer.WriteNullable(SubjectCN);
            writer.WriteNullable(SubjectT);
            writer.WriteNullable(IssuerCN);
            writer.Write(FyleBytes != null);
            if (FyleBytes != null)
            {
                writer.Write(FyleBytes.Length);
                writer.Write(FyleBytes);
            }
            writer.Write(Users.Count);
            // Users are written to the raw stream in list order, matching the read loop above.
            foreach (User user in Users)
                user.Write(stream);
        }
    }

    /// <summary>
    /// Фильтр справочника сертификатов; пустое (null) поле не ограничивает выборку.
    /// Даты задают интервалы: ValidFrom1..ValidFrom2 и ValidTo1..ValidTo2.
    /// </summary>
    [DataContract]
    public class CertificateItemFilter : ISerializable
    {
        [DataMember(Name = "SerialNumber")]
        public string SerialNumber { get; set; }

        [DataMember(Name = "ValidFrom1")]
        public DateTime? ValidFrom1 { get; set; }

        [DataMember(Name = "ValidFrom2")]
        public DateTime? ValidFrom2 { get; set; }

        [DataMember(Name = "ValidTo1")]
        public DateTime? ValidTo1 { get; set; }

        [DataMember(Name = "ValidTo2")]
        public DateTime? ValidTo2 { get; set; }

        [DataMember(Name = "Subject")]
        public string Subject { get; set; }

        [DataMember(Name = "User")]
        public string User { get; set; }

        public CertificateItemFilter()
        {
        }

        /// <summary>
        /// Uses the same field order as Write below, and each of the seven fields has its own
        /// presence flag.
        /// </summary>
        public CertificateItemFilter(Stream stream)
        {
            var reader = new BinaryReader(stream);
            SerialNumber = reader.ReadNullableString();
            ValidFrom1 = reader.ReadNullableDateTime();
            ValidFrom2 = reader.ReadNullableDateTime();
            ValidTo1 = reader.ReadNullableDateTime();
            ValidTo2 = reader.ReadNullableDateTime();
            Subject = reader.ReadNullableString();
            User = reader.ReadNullableString();
        }

        /// <summary>
        /// A new filter field must take the same position here and in the stream constructor, since
        /// the format has no field tags.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.WriteNullable(SerialNumber);
            writer.WriteNullable(ValidFrom1);
            writer.WriteNullable(ValidFrom2);
            writer.WriteNullable(ValidTo1);
            writer.WriteNullable(ValidTo2);
            writer.WriteNullable(Subject);
            writer.WriteNullable(User);
        }
    }
}
