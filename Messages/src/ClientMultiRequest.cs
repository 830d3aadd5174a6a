using Velvotra.Serialization;
using System;
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages
{
    /// <summary>
    /// Несколько запросов к серверу за одно обращение: имена методов с аргументами, в ответ -
    /// результаты в том же порядке (Results[i] - ответ на Methods[i]).
    /// </summary>
    public class ClientMultiRequest : ISerializable
    {
        public ClientMultiRequest()
        { }

        public ClientMultiRequest(Stream stream)
            : this()
        {
            Read(stream);
        }

        public List<string> Methods { get; } = new List<string>();
        public List<object[]> Arguments { get; } = new List<object[]>();
        public List<object> Results { get; } = new List<object>();

        /// <summary>
        /// Число запросов, затем имя и аргументы каждого; затем число результатов и сами результаты.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Methods.Count);
            for (int i = 0; i < Methods.Count; i++)
            {
                writer.Write(Methods[i]);
                Serializer.Serialize(Arguments[i], writer);
            }
            writer.Write(Results.Count);
            foreach (object result in Results)
                Serializer.Serialize(result, writer);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Methods.Add(reader.ReadString());
                Arguments.Add((object[])Serializer.Deserialize(reader));
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                Results.Add(Serializer.Deserialize(reader));
        }
    }
}
