/*
 * Carries one signature record: who signed and when, the certificate and signature bytes, whether
 * the signature is valid, whether it was revoked, and the owner it is tied to. The type has two
 * separate serialized forms. The DataContract attributes serve contract-based serializers. Write
 * and Read define a hand-written binary layout that must stay identical field for field. Read is
 * called from the stream constructor, so a record can be rebuilt directly from a stream produced
 * by Write.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Bases
{
    [DataContract()]
    public class SignDataClass : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// The reader and writer are replaced on every Read or Write call and wrap whatever stream
        /// was passed in.
        /// </summary>
        internal BinaryReader _reader;
        internal BinaryWriter _writer;

        [DataMember(Name = "IsActive")]
        public bool IsActive { get; set; }

        [DataMember(Name = "SignId")]
        public int SignId { get; set; }

        [DataMember(Name = "SignObjectData")]
        public byte[] SignObjectData { get; set; }

        [DataMember(Name = "SignDate")]
        public DateTime SignDate { get; set; }

        [DataMember(Name = "UserId")]
        public string UserId { get; set; }

        [DataMember(Name = "UserPost")]
        public string UserPost { get; set; }

        [DataMember(Name = "UserName")]
        public string UserName { get; set; }

        [DataMember(Name = "Valid")]
        public bool Valid { get; set; }

        [DataMember(Name = "SignData")]
        public byte[] SignData { get; set; }

        [DataMember(Name = "CertificateData")]
        public byte[] CertificateData { get; set; }

        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DataMember(Name = "DateUnsign")]
        public DateTime? DateUnsign { get; set; }

        [DataMember(Name = "OwnerName")]
        public string OwnerName { get; set; }

        [DataMember(Name = "OwnerPost")]
        public string OwnerPost { get; set; }

        /// <summary>
        /// Computed by joining OwnerName and OwnerPost with a space, so "A" and "B" give "A B". A
        /// null part concatenates as empty, so two nulls give a single space. The setter discards
        /// any value assigned.
        /// </summary>
        [DataMember(Name = "OwnerData")]
        public string OwnerData { get { return OwnerName + " " + OwnerPost; } private set { }}

        public SignDataClass(Stream stream)
        {
            Read(stream);
        }

        public SignDataClass()
            : base()
        {
        }

        public virtual void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            SignId = _reader.ReadInt32();

            // Each byte array is prefixed by its Int32 length. A null array was written with
            // length 0 and comes back as an empty array, not null.
            var length = _reader.ReadInt32();
            SignObjectData = _reader.ReadBytes(length);

            length = _reader.ReadInt32();
            SignData = _reader.ReadBytes(length);

            length = _reader.ReadInt32();
            CertificateData = _reader.ReadBytes(length);

            SignDate = IOUtils.ReadDateTime(_reader);
            UserId = _reader.ReadString();
            UserPost = _reader.ReadString();
            UserName = _reader.ReadString();
            Valid = _reader.ReadBoolean();
            Comment = _reader.ReadString();
            // A Boolean flag says whether a revocation date follows; when the flag is false,
            // DateUnsign is restored as null.
            DateUnsign = _reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(_reader) : null;
            OwnerName = _reader.ReadString();
            OwnerPost = _reader.ReadString();
            // IsActive comes last in the binary layout although it is declared first: the order in
            // Read and Write, not the declaration order, defines the format.
            IsActive = _reader.ReadBoolean();
        }

        public virtual void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write(SignId);

            _writer.Write(SignObjectData?.Length ?? 0);
            _writer.Write(SignObjectData ?? new byte[0]);

            _writer.Write(SignData?.Length ?? 0);
            _writer.Write(SignData ?? new byte[0]);

            _writer.Write(CertificateData?.Length ?? 0);
            _writer.Write(CertificateData ?? new byte[0]);

            // Null strings are written as empty strings, so they read back as empty, not null.
            IOUtils.Write(_writer, SignDate);
            _writer.Write(UserId   ?? String.Empty);
            _writer.Write(UserPost ?? String.Empty);
            _writer.Write(UserName ?? String.Empty);
            _writer.Write(Valid);
            _writer.Write(Comment ?? String.Empty);
            _writer.Write(DateUnsign.HasValue);
            if(DateUnsign.HasValue)
                IOUtils.Write(_writer, DateUnsign.Value);

            _writer.Write(OwnerName ?? string.Empty);
            _writer.Write(OwnerPost ?? string.Empty);
            _writer.Write(IsActive);
        }


    }
}
