/*
 * Describes a downloadable file whose parts are themselves DownloadFileInfo objects, so the binary
 * form nests. Each object is written as its ID, its file name and its part count, followed by each
 * part written in full with its own parts.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Common
{
    /// <summary>
    /// Описание файла, который клиент получает с сервера по частям: Parts - по одному элементу на часть,
    /// часть запрашивается отдельным вызовом по номеру 0..Parts.Count-1.
    /// </summary>
    [DataContract]
    public class DownloadFileInfo : ISerializable
    {
        [DataMember(Name = "ID")]
        public int ID { get; set; }

        [DataMember(Name = "FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Initialized here so that Write can read Parts.Count on an object built with the
        /// parameterless constructor.
        /// </summary>
        [DataMember(Name = "Parts")]
        public List<DownloadFileInfo> Parts { get; set; } = new List<DownloadFileInfo>();

        public DownloadFileInfo()
        {
        }

        public DownloadFileInfo(Stream stream)
        {
            var reader = new BinaryReader(stream);
            ID = reader.ReadInt32();
            FileName = reader.ReadNullableString();
            // The count comes before the parts, so a count of zero leaves Parts empty and reading
            // continues with whatever follows in the stream.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                Parts.Add(new DownloadFileInfo(stream));
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(ID);
            writer.WriteNullable(FileName);
            writer.Write(Parts.Count);
            foreach (DownloadFileInfo part in Parts)
                part.Write(stream);
        }
    }
}
