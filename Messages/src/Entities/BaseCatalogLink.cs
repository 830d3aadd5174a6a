/*
 * Carries a bare catalog id with a UnitState change marker and writes both to a binary stream,
 * state first. The id constructor marks the item Added, and Delete, SetChanged, SetUnchanged and
 * ApplyChanges move the state. OutRead lets a generic list reader build items from a stream.
 */
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class BaseCatalogLink : ISerializableListItem
    {
        public int Id { get; set; }
        private UnitState State { get; set; }
        public bool IsNew => State == UnitState.Added;
        public bool IsDeleted => State == UnitState.Deleted;
        public bool IsChanged => State != UnitState.Unchanged;

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public BaseCatalogLink()
        {
        }

        public BaseCatalogLink(int id)
        {
            Id = id;
            State = UnitState.Added;
        }

        public BaseCatalogLink(Stream stream)
        {
            Read(stream);
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new BaseCatalogLink(stream);
        }
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write((int) State);
            writer.Write(Id);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // The state is read before Id and assigned after it, matching Write's order of state
            // then Id.
            var state = (UnitState) reader.ReadInt32();
            Id = reader.ReadInt32();
            State = state;
        }

        /// <summary>
        /// Has the same effect as SetUnchanged: the item counts as saved.
        /// </summary>
        public void ApplyChanges()
        {
            State = UnitState.Unchanged;
        }
    }
}
