/*
 * These are three OLAP messages: an MDX command with its timeout, a cube, and a saved report of a
 * cube. Each has a data-contract form and a binary form, in which the Stream constructor reads
 * fields in exactly the order Write puts them. Strings go through WriteNullable and
 * ReadNullableString, which put a presence flag before the text, so null values survive. Ints are
 * plain four-byte values. OlapReport carries its cube's Id in OlapCubeId.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Запрос MDX к OLAP-серверу, который клиент передает серверу приложения на выполнение.
    /// </summary>
    [DataContract]
    public class ServerOlapCommand : ISerializable
    {
        [DataMember(Name = "CommandText")]
        public string CommandText { get; set; }

        [DataMember(Name = "CommandTimeout")]
        public int CommandTimeout { get; set; }

        /// <summary>
        /// No parameterless constructor is declared, so a command is built either from text and
        /// timeout or from a stream.
        /// </summary>
        public ServerOlapCommand(string commandText, int commandTimeout)
        {
            CommandText = commandText;
            CommandTimeout = commandTimeout;
        }

        public ServerOlapCommand(Stream stream)
        {
            var reader = new BinaryReader(stream);
            CommandText = reader.ReadNullableString();
            // The timeout has no presence flag, so unlike CommandText it is always present in the
            // stream.
            CommandTimeout = reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.WriteNullable(CommandText);
            writer.Write(CommandTimeout);
        }
    }

    /// <summary>
    /// OLAP-куб, доступный для сводных отчетов.
    /// </summary>
    [DataContract]
    public class OlapCube : ISerializable
    {
        [DataMember(Name = "CubeId")]
        public int CubeId { get; set; }

        [DataMember(Name = "CubeName")]
        public string CubeName { get; set; }

        public OlapCube()
        {
        }

        public OlapCube(Stream stream)
        {
            var reader = new BinaryReader(stream);
            CubeId = reader.ReadInt32();
            CubeName = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(CubeId);
            writer.WriteNullable(CubeName);
        }
    }

    /// <summary>
    /// Сохраненный сводный отчет куба: разметка таблицы и состояние свернутых групп (в Base64).
    /// Отчет без имени - пустой пункт списка "без отчета".
    /// </summary>
    [DataContract]
    public class OlapReport : ISerializable
    {
        [DataMember(Name = "ReportId")]
        public int ReportId { get; set; }

        [DataMember(Name = "OlapCubeId")]
        public int OlapCubeId { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Layout and collapsed state are carried as opaque strings; this type never decodes them.
        /// </summary>
        [DataMember(Name = "LayoutData")]
        public string LayoutData { get; set; }

        [DataMember(Name = "CollapsedStateData")]
        public string CollapsedStateData { get; set; }

        public OlapReport()
        {
        }

        public OlapReport(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // The field order must match Write: ReportId, OlapCubeId, Name, LayoutData,
            // CollapsedStateData. Changing it on one side alone shifts every later read.
            ReportId = reader.ReadInt32();
            OlapCubeId = reader.ReadInt32();
            Name = reader.ReadNullableString();
            LayoutData = reader.ReadNullableString();
            CollapsedStateData = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(ReportId);
            writer.Write(OlapCubeId);
            writer.WriteNullable(Name);
            writer.WriteNullable(LayoutData);
            writer.WriteNullable(CollapsedStateData);
        }
    }
}
