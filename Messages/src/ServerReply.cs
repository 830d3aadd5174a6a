/*
 * Carries a server's answer, either a success value or a header with an error text, stamped with
 * the server time in UTC. The stream constructor and Write mirror each other field by field:
 * header, value, error text, then time ticks, so changing one means changing the other the same
 * way.
 */
using System;
using System.IO;
using Velvotra.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages
{
    public class ServerReply : ISerializable
    {
        public ServerReply(object value, DateTime serverTime)
        {
            // This constructor fixes the header to OK and leaves the error text null.
            this.Header = ReplyHeader.OK;
            this.Value = value;
            this.ErrorMessage = null;
            this.ServerUtcTime = serverTime.ToUniversalTime();
        }

        public ServerReply(ReplyHeader header, string errorMessage, DateTime serverTime)
        {
            this.Header = header;
            this.Value = null;
            this.ErrorMessage = errorMessage;
            this.ServerUtcTime = serverTime.ToUniversalTime();
        }

        public ServerReply(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            this.Header = (ReplyHeader)reader.ReadInt32();
            this.Value = Serializer.Deserialize(stream);
            this.ErrorMessage = IOUtils.ReadNullableString(reader);
            // Write stores ticks of a UTC time, so marking the kind as Utc here restores the same
            // instant.
            this.ServerUtcTime = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write((int)this.Header);
            Serializer.Serialize(this.Value, stream);
            IOUtils.WriteNullable(writer, this.ErrorMessage);
            writer.Write(this.ServerUtcTime.Ticks);
        }

        public ReplyHeader Header { get; private set; }

        public object Value { get; private set; }

        public string ErrorMessage { get; private set; }

        public DateTime ServerUtcTime { get; private set; }
    }
}
