/*
 * Holds a standard remark text for an organization and, optionally, its remark type. It serializes
 * itself in binary through a stream, a shared BinaryReader or a shared BinaryWriter.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Orders
{
    [DataContract]
    public class OrderRemarksStandard: Velvotra.Serialization.ISerializable
    {
        #region Properties

        [DataMember(Name = "Id")]
        public int Id { get; private set; }
        [DataMember(Name = "RemarkType")]
        public OrderRemarksType RemarkType { get; set; }
        [DataMember(Name = "OrganizationId")]
        public int OrganizationId { get; set; }
        [DataMember(Name = "StandardText")]
        public string StandardText { get; set; }

        #endregion

        #region .ctor

        public OrderRemarksStandard()
        {
        }
        public OrderRemarksStandard(int id)
        {
            Id = id;
        }
        public OrderRemarksStandard(Stream stream): this(new BinaryReader(stream))
        { }
        /// <summary>
        /// Reads the id, then a flag saying whether a remark type follows, the nested type through
        /// the same reader, then the organization id and the text. This matches the order Write
        /// produces.
        /// </summary>
        public OrderRemarksStandard(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            var notNull = reader.ReadBoolean();
            if (notNull)
                RemarkType = new OrderRemarksType(reader);

            OrganizationId = reader.ReadInt32();
            StandardText = reader.ReadString();
        }
        #endregion

        #region Serialization

        public void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            // The remark type is written only behind a true flag, so a null type reads back as
            // null.
            var notNull = RemarkType != null;
            writer.Write(notNull);
            if (notNull)
                RemarkType.Write(writer);

            writer.Write(OrganizationId);
            writer.Write(StandardText);
        }

        /// <summary>
        /// Wraps the stream in a new writer. The BinaryWriter overload lets a caller share one
        /// writer across several objects.
        /// </summary>
        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }
        #endregion
    }
}
