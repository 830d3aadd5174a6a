/*
 * A row of the ListGWS list with its positions, carried both as a DataContract and as a binary
 * stream. The Stream overloads wrap the stream in a new reader or writer and hand it to the
 * BinaryReader and BinaryWriter overloads, which hold the real field order. Parent and position
 * data therefore share one reader or writer. Positions has no DataMember attribute, so only the
 * binary form carries it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages
{
    /// <summary>
    /// Строка перечня ТРУ (ListGWS) с позициями. В потоке: поля базы, Id, RootId, CustomerId,
    /// PlacerId, UrlOos, Version, Status, Modification, CreateDateTime, PublicationDate,
    /// затем число позиций и позиции.
    /// </summary>
    [DataContract]
    public class ListGWSTable : BaseDataClass
    {
        public static string TableName { get { return "ListGWS"; } }

        [DataMember(Name = "Id")]
        public int Id { get; set; }

        /// <summary>
        /// Строка, от которой создана эта редакция.
        /// </summary>
        [DataMember(Name = "RootId")]
        public int? RootId { get; set; }

        [DataMember(Name = "CustomerId")]
        public int CustomerId { get; set; }

        [DataMember(Name = "PlacerId")]
        public int PlacerId { get; set; }

        [DataMember(Name = "UrlOos")]
        public string UrlOos { get; set; }

        [DataMember(Name = "Version")]
        public int? Version { get; set; }

        [DataMember(Name = "Status")]
        public string Status { get; set; }

        [DataMember(Name = "Modification")]
        public string Modification { get; set; }

        [DataMember(Name = "CreateDateTime")]
        public DateTime CreateDateTime { get; set; }

        [DataMember(Name = "PublicationDate")]
        public DateTime? PublicationDate { get; set; }

        public List<ListGWSPositionsTable> Positions { get; set; } = new List<ListGWSPositionsTable>();

        public override void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Id);
            writer.WriteNullable(RootId);
            writer.Write(CustomerId);
            writer.Write(PlacerId);
            writer.WriteNullable(UrlOos);
            writer.WriteNullable(Version);
            writer.WriteNullable(Status);
            writer.WriteNullable(Modification);
            writer.Write(CreateDateTime);
            writer.WriteNullable(PublicationDate);
            // The position count goes before the positions so Read knows how many to take. An
            // empty list writes 0 and nothing after it.
            writer.Write(Positions.Count);
            foreach (var position in Positions)
                position.Write(writer);
        }

        public override void Read(Stream stream)
        {
            Read(new BinaryReader(stream));
        }

        /// <summary>
        /// Must mirror the BinaryWriter overload field by field; one mismatch shifts every later
        /// value, including the positions.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            Id = reader.ReadInt32();
            RootId = reader.ReadNullableInt32();
            CustomerId = reader.ReadInt32();
            PlacerId = reader.ReadInt32();
            UrlOos = reader.ReadNullableString();
            Version = reader.ReadNullableInt32();
            Status = reader.ReadNullableString();
            Modification = reader.ReadNullableString();
            CreateDateTime = reader.ReadDateTime();
            PublicationDate = reader.ReadNullableDateTime();
            int count = reader.ReadInt32();
            // Read replaces the Positions list instead of adding to it, so reading into a used
            // object drops the earlier positions. The count sizes the new list up front; for
            // example, 5 reserves room for five positions.
            Positions = new List<ListGWSPositionsTable>(count);
            for (int i = 0; i < count; i++)
            {
                // Each position reads from the same reader, starting right where the previous one
                // ended.
                var position = new ListGWSPositionsTable();
                position.Read(reader);
                Positions.Add(position);
            }
        }
    }
}
