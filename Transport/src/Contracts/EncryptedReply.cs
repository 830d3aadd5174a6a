/*
 * Carries a reply from the transport service, either as data contract members or as a binary form
 * written by ToBytes and read back by FromBytes. The binary form holds only Content, Signature and
 * ErrorMessage, so the three session ids are lost on a ToBytes/FromBytes round trip. MakeError
 * builds a reply that carries only a message.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using Velvotra.Common;

namespace Velvotra.Transport.Contracts
{
    [DataContract]
    public class EncryptedReply
    {
        public EncryptedReply()
        {
            ErrorMessage = null;
        }

        [DataMember(IsRequired = true)]
        public string ClientSessionId { get; set; }

        [DataMember(IsRequired = true)]
        public string TransportSessionId { get; set; }

        [DataMember(IsRequired = true)]
        public string ArbiterSessionId { get; set; }

        [DataMember]
        public byte[] Content { get; set; }

        [DataMember]
        public byte[] Signature { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Rejects null so that an error reply always has a message; the session ids are left
        /// unset.
        /// </summary>
        public static EncryptedReply MakeError(string message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));

            return new EncryptedReply
            {
                Content = null, Signature = null, ErrorMessage = message
            };
        }

        public static EncryptedReply FromBytes(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream))
            {
                var reply = new EncryptedReply();
                var length = reader.ReadInt32();
                // Any length of zero or less reads as null, so an empty Content array written by
                // ToBytes comes back as null rather than empty.
                reply.Content = length > 0 ? reader.ReadBytes(length) : null;
                length = reader.ReadInt32();
                reply.Signature = length > 0 ? reader.ReadBytes(length) : null;
                reply.ErrorMessage = reader.ReadNullableString();

                return reply;
            }
        }

        public byte[] ToBytes()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // A null array is written as length 0. For example, a 3-byte Content is written as
                // the Int32 value 3 followed by the three bytes.
                if (Content != null)
                {
                    writer.Write(Content.Length);
                    writer.Write(Content);
                }
                else
                {
                    writer.Write(0);
                }

                if (Signature != null)
                {
                    writer.Write(Signature.Length);
                    writer.Write(Signature);
                }
                else
                {
                    writer.Write(0);
                }
                // Must stay last and use the nullable writer, because FromBytes reads it last with
                // ReadNullableString.
                writer.WriteNullable(ErrorMessage);

                return stream.ToArray();
            }
        }
    }
}
