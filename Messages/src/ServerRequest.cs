/*
 * Describes a call to a named server method with the caller's user id, an optional password hash
 * and a list of arguments, and turns it into bytes and back. Write emits user id, hash, method,
 * argument count and then each argument through the shared serializer, and the stream constructor
 * reads them in that same order, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Velvotra.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages
{
    public class ServerRequest : ISerializable
    {
        private ServerRequest() { }

        public ServerRequest(string userId, string passwordHash, string method)
        {
            // BinaryWriter.Write(string) rejects null, so user id and method are checked here,
            // while the hash may be null because it goes through the nullable helper.
            if (userId == null)
                throw new ArgumentNullException("userId");

            if (method == null)
                throw new ArgumentNullException("method");

            this.UserId = userId;
            this.PasswordHash = passwordHash;
            this.Method = method;
            // An empty array lets Write emit a count of zero with no special case.
            this.Arguments = new object[0];
        }

        public ServerRequest(string userId, string passwordHash, string method, object[] arguments)
        {
            if (userId == null)
                throw new ArgumentNullException("userId");

            if (method == null)
                throw new ArgumentNullException("method");

            if (arguments == null)
                throw new ArgumentNullException("arguments");

            this.UserId = userId;
            this.PasswordHash = passwordHash;
            this.Method = method;
            this.Arguments = arguments;
        }

        public ServerRequest(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            this.UserId = reader.ReadString();
            this.PasswordHash = Velvotra.Common.IOUtils.ReadNullableString(reader);
            this.Method = reader.ReadString();
            int argumentCount = reader.ReadInt32();
            // A negative count can only come from bad data; zero simply yields an empty array.
            if (argumentCount < 0)
                throw new InvalidDataException("Invalid argument count.");

            var arguments = new List<object>();
            for (int i = 0; i < argumentCount; i++)
                arguments.Add(Serializer.Deserialize(stream));

            this.Arguments = arguments.ToArray();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(this.UserId);
            Velvotra.Common.IOUtils.WriteNullable(writer, this.PasswordHash);
            writer.Write(this.Method);

            // The count comes first so the reader knows how many values follow; for two arguments
            // it writes 2 and then both serialized values.
            writer.Write(this.Arguments.Length);

            foreach (var argument in this.Arguments)
                Serializer.Serialize(argument, stream);
        }

        public string UserId { get; private set; }
        public string PasswordHash { get; private set; }

        public string Method { get; set; }

        public object[] Arguments { get; set; }

        static public readonly string AUTHORIZE_METHOD = "_Authorize";
    }
}
