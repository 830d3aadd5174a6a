/*
 * Binary-serializes a record of PlanPosId, PlanRootId and ReestrNumber tagged with a row state.
 * The stream constructor reads through Read, and Write emits the row state and then the three
 * fields in that same order. OutRead lets list deserialization build each item from a stream.
 */
using System;
using System.Data;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class PlanPos2020ServiceData : BaseDataClass, ISerializableListItem
    {
        public int PlanPosId { get; set; }

        public int PlanRootId { get; set; }

        public string ReestrNumber { get; set; }

        public PlanPos2020ServiceData(Stream stream)
        {
            Read(stream);
        }

        public PlanPos2020ServiceData()
        {
            // A fresh instance counts as an added row with an empty ReestrNumber.
            RowState = DataRowState.Added;
            ReestrNumber = String.Empty;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(PlanPosId);
            _writer.Write(PlanRootId);
            // BinaryWriter.Write(string) throws on null, so null is written as an empty string and
            // reads back as empty.
            _writer.Write(ReestrNumber ?? string.Empty);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            var rowState = (DataRowState)_reader.ReadInt32();
            PlanPosId = _reader.ReadInt32();
            PlanRootId = _reader.ReadInt32();
            ReestrNumber = _reader.ReadString();

            // The row state is read first but is assigned only after the fields.
            RowState = rowState;
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new PlanPos2020ServiceData(stream);
        }
    }
}
