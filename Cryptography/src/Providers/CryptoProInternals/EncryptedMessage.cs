/*
 * Holds the parts of an encrypted message and turns them into a flat byte array and back. Each of
 * the four fields is written as an Int32 length followed by its bytes, in a fixed order.
 */
using System;
using System.IO;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
    internal class EncryptedMessage
    {
        /// <summary>
        /// Used only by FromBytes, which fills in the properties after creating the object.
        /// </summary>
        private EncryptedMessage() { }

        public EncryptedMessage(byte[] sessionKeyBlob, byte[] initializationVector, byte[] data, byte[] chiperoid)
        {
            this.SessionKeyBlob = sessionKeyBlob;
            this.InitializationVector = initializationVector;
            this.Data = data ?? throw new ArgumentNullException("data");
            this.Chiperiod = chiperoid;
        }
        /// <summary>
        /// Leaves Chiperiod null. It must be set through its public setter before ToBytes is
        /// called, or reading its Length throws NullReferenceException.
        /// </summary>
        public EncryptedMessage(byte[] sessionKeyBlob, byte[] initializationVector, byte[] data)
        {
            this.SessionKeyBlob = sessionKeyBlob;
            this.InitializationVector = initializationVector;
            this.Data = data ?? throw new ArgumentNullException("data");
        }

        /// <summary>
        /// Reads the fields back in the same order ToBytes writes them. ReadBytes returns fewer
        /// bytes than the prefix states when the input ends early, and ReadInt32 throws if the
        /// input ends before a length prefix.
        /// </summary>
        public static EncryptedMessage FromBytes(byte[] bytes)
        {
            using (var memStream = new MemoryStream(bytes))
            {
                using (var reader = new BinaryReader(memStream))
                {
                    EncryptedMessage message = new EncryptedMessage();

                    int len = reader.ReadInt32();
                    message.SessionKeyBlob = reader.ReadBytes(len);

                    len = reader.ReadInt32();
                    message.InitializationVector = reader.ReadBytes(len);

                    len = reader.ReadInt32();
                    message.Data = reader.ReadBytes(len);

                    len = reader.ReadInt32();
                    message.Chiperiod = reader.ReadBytes(len);

                    return message;
                }
            }
        }

        /// <summary>
        /// BinaryWriter writes each length as a 4-byte little-endian Int32. For example, a 3-byte
        /// SessionKeyBlob becomes the prefix 3 followed by its 3 bytes. A null field throws here.
        /// </summary>
        public byte[] ToBytes()
        {
            using (var memStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memStream))
                {
                    writer.Write(this.SessionKeyBlob.Length);
                    writer.Write(this.SessionKeyBlob);

                    writer.Write(this.InitializationVector.Length);
                    writer.Write(this.InitializationVector);

                    writer.Write(this.Data.Length);
                    writer.Write(this.Data);

                    writer.Write(this.Chiperiod.Length);
                    writer.Write(this.Chiperiod);

                    // Read before the using blocks dispose the writer and the stream.
                    return memStream.ToArray();
                }
            }
        }
        public byte[] SessionKeyBlob { get; private set; }
        public byte[] InitializationVector { get; private set; }
        public byte[] Data { get; private set; }

        public byte[] Chiperiod { get; set; }
    }
}
