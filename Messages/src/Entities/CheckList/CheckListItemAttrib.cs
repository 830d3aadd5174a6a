/*
 * Describes an attribute from which checklist items are created: field name, display name, type,
 * read-only flags for planned and real values, visibility and sort order. Write and Read share one
 * fixed binary layout, in which ParentId is preceded by a presence flag. OutRead lets list code
 * create a new attribute directly from a stream.
 */
using System;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.CheckList
{
    public class CheckListItemAttrib : ISerializableListItem, ISerializable
    {
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public bool PlannedValueReadOnly { get; set; }
        public bool RealValueReadOnly { get; set; }
        public bool Display { get; set; }
        public int Sort { get; set; }

        public CheckListItemAttrib()
        {
            Id = 0;
        }

        public CheckListItemAttrib(Stream stream)
        {
            Read(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            // The Int32 follows only when the flag is true, and Read mirrors this.
            writer.Write(ParentId.HasValue);

            if (ParentId.HasValue)
                writer.Write(ParentId.Value);

            writer.Write(FieldName ?? string.Empty);
            writer.Write(Name ?? string.Empty);
            writer.Write(Type);
            writer.Write(PlannedValueReadOnly);
            writer.Write(RealValueReadOnly);
            writer.Write(Display);
            writer.Write(Sort);
        }

        /// <summary>
        /// When the flag is false, reading into an existing instance leaves ParentId as it was.
        /// </summary>
        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            if (reader.ReadBoolean())
                ParentId = reader.ReadInt32();

            FieldName = reader.ReadString();
            Name = reader.ReadString();
            Type = reader.ReadInt32();
            PlannedValueReadOnly = reader.ReadBoolean();
            RealValueReadOnly = reader.ReadBoolean();
            Display = reader.ReadBoolean();
            Sort = reader.ReadInt32();
        }

        /// <summary>
        /// Builds a new instance from the stream rather than filling this one, so the caller must
        /// use the returned object.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new CheckListItemAttrib(stream);
        }
    }
}
