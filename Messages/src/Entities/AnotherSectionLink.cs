/*
 * Holds a link record (Name, ReestrNumber, Closed, LinkId, EntityType) with a row state and
 * serializes it to a binary stream. Write puts the state first and then the fields, and Read takes
 * them back in the same order. New instances start Added, while the stream constructor restores
 * whatever state was stored.
 */
using System.Data;
using System.IO;
using static Velvotra.Common.Constants;

namespace Velvotra.Messages.Entities
{
    public class AnotherSectionLink : BaseDataClass
    {
        private int _linkId;

        public bool IsDeleted => RowState == DataRowState.Deleted;

        public bool IsNew => RowState == DataRowState.Added;

        public EntityType EntityType { get; set; }

        public string Name { get; set; }

        public string ReestrNumber { get; set; }

        public bool Closed { get; set; }

        public int LinkId
        {
            get { return _linkId; }
            set
            {
                SetState(value, _linkId);
                _linkId = value;
            }
        }

        public AnotherSectionLink()
        {
            RowState = DataRowState.Added;
        }

        /// <summary>
        /// Sealed so that the stream constructor, which calls it, always runs this implementation.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            var state = (DataRowState)_reader.ReadInt32();
            Name = _reader.ReadString();
            ReestrNumber = _reader.ReadString();
            Closed = _reader.ReadBoolean();
            LinkId = _reader.ReadInt32();
            EntityType = (EntityType) _reader.ReadInt32();
            // Assigned last so that the stored state is what remains after the LinkId setter's
            // SetState call above.
            RowState = state;
        }

        public AnotherSectionLink(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int) _rowState);
            _writer.Write(Name ?? string.Empty);
            _writer.Write(ReestrNumber ?? string.Empty);
            _writer.Write(Closed);
            _writer.Write(LinkId);
            _writer.Write((int) EntityType);
        }

        /// <summary>
        /// Copies Name, ReestrNumber, Closed and LinkId from the edited copy. EntityType and the
        /// row state are not taken, though the LinkId setter still calls SetState.
        /// </summary>
        public void CommitChanges(AnotherSectionLink editing)
        {
            Name = editing.Name;
            ReestrNumber = editing.ReestrNumber;
            Closed = editing.Closed;
            LinkId = editing.LinkId;
        }

        public void New()
        {
            RowState = DataRowState.Added;
        }
    }
}
