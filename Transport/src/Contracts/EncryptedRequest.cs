/*
 * Carries a signed request to the transport service as a data contract. ToBytes and FromBytes give
 * it a binary form whose field order must match exactly between the two methods. The binary form
 * leaves out the three session ids, so the receiver has to set those separately. Unlike the reply,
 * an empty byte array round-trips as empty rather than null.
 */
using System.IO;
using System.Runtime.Serialization;

using Velvotra.Common;

namespace Velvotra.Transport.Contracts
{
    [DataContract]
    public class EncryptedRequest
    {
        public EncryptedRequest()
        {
        }

        [DataMember(IsRequired = true)]
        public string ClientSessionId { get; set; }

        [DataMember(IsRequired = true)]
        public string TransportSessionId { get; set; }

        [DataMember(IsRequired = true)]
        public string ArbiterSessionId { get; set; }

        [DataMember(IsRequired = true)]
        public string CryptoProvider { get; set; }

        [DataMember(IsRequired = true)]
        public string CertSerial { get; set; }

        [DataMember(IsRequired = true)]
        public string CertThumbprint { get; set; }

        [DataMember(IsRequired = true)]
        public byte[] Content { get; set; }

        [DataMember(IsRequired = true)]
        public byte[] DataSignature { get; set; }

        [DataMember(IsRequired = true)]
        public byte[] MessageSignature { get; set; }

        [DataMember(IsRequired = true)]
        public bool IsDuplex { get; set; }

        [DataMember(IsRequired = true)]
        public bool OnlySign { get; set; }

        [DataMember(IsRequired = true)]
        public bool AnotherSignature { get; set; }

        public static EncryptedRequest FromBytes(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream))
            {
                // Object initializer members are evaluated in the order written, so each ReadInt32
                // length is read just before its bytes. If the stream is short, ReadBytes returns
                // fewer bytes, and a read that finds no data throws EndOfStreamException.
                return new EncryptedRequest
                {
                    CryptoProvider = reader.ReadString(),
                    CertSerial = reader.ReadString(),
                    CertThumbprint = reader.ReadNullableString(),
                    Content = reader.ReadBytes(reader.ReadInt32()),
                    DataSignature = reader.ReadBytes(reader.ReadInt32()),
                    MessageSignature = reader.ReadBytes(reader.ReadInt32()),
                    IsDuplex = reader.ReadBoolean(),
                    OnlySign = reader.ReadBoolean(),
                    AnotherSignature = reader.ReadBoolean()
                };
            }
        }

        public byte[] ToBytes()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // These go through BinaryWriter's length-prefixed string form, which throws
                // ArgumentNullException on null; only CertThumbprint may be null.
                writer.Write(CryptoProvider);
                writer.Write(CertSerial);
                writer.WriteNullable(CertThumbprint);
                // Content and both signatures must be non-null here. Each is written as an Int32
                // length followed by its bytes, so a 128-byte DataSignature takes 4 + 128 bytes.
                writer.Write(Content.Length);
                writer.Write(Content);
                writer.Write(DataSignature.Length);
                writer.Write(DataSignature);
                writer.Write(MessageSignature.Length);
                writer.Write(MessageSignature);
                // The three flags go last as one byte each, matching the three ReadBoolean calls
                // in FromBytes.
                writer.Write(IsDuplex);
                writer.Write(OnlySign);
                writer.Write(AnotherSignature);

                return stream.ToArray();
            }
        }
    }
}
