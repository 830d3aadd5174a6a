/*
 * Links a price-source record, through ParentId, to a method type and an optional method base id.
 * It tracks its lifecycle in its own State property: Added on creation, Unchanged after Added, and
 * Modified after a Revert of a stored record. Serialization carries the base RowState instead.
 * Editing follows a copy-and-commit pattern: CreateEditingCopy duplicates the values and State,
 * and CommitChanges pushes the values back.
 */
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class SubstantiationDiffMethodCrossLink : BaseDataClass
    {
        #region Identification
        [SuppressMessage("Style", "IDE0032:Use auto property", Justification = "<Ожидание>")]
        private int _parentId;
        /// <summary>
        /// ID родительской записи - PositionSourcePair
        /// </summary>
        public int ParentId { get => _parentId; set { this.SetState(_parentId, value); _parentId = value; } }
        #endregion Identification

        #region Method diff parameters
        /// <summary>
        /// MethodType has no SetState call, so changing it alone is not reported.
        /// </summary>
        public SubstantiationMethodType MethodType { get; set; }
        [SuppressMessage("Style", "IDE0032:Use auto property", Justification = "<Ожидание>")]
        private int? _diffMethodBaseId;
        /// <summary>
        /// Tracked like ParentId: the old and new value go to SetState before the field is set.
        /// </summary>
        public int? DiffMethodBaseId { get => _diffMethodBaseId; set { this.SetState(_diffMethodBaseId, value); _diffMethodBaseId = value; } }
        #endregion Method diff parameters

        public SubstantiationDiffMethodCrossLink()
        {
            State = DataRowState.Added;
        }

        public DataRowState State { get; private set; }
        public bool IsDeleted => State == DataRowState.Deleted;
        public bool IsNew => State == DataRowState.Added;

        /// <summary>
        /// Обязательно нужно вызывать этот метод после попадания новой записи в базу данных
        /// </summary>
        public void Added()
        {
            // After this call IsNew is false, so a later Revert yields Modified rather than Added.
            State = DataRowState.Unchanged;
        }

        public SubstantiationDiffMethodCrossLink CreateEditingCopy()
        {
            SubstantiationDiffMethodCrossLink copy = new SubstantiationDiffMethodCrossLink();
            this.CopyData(this, copy);
            copy.State = State;
            return copy;
        }

        public void CommitChanges(SubstantiationDiffMethodCrossLink link)
        {
            MethodType = link.MethodType;
            DiffMethodBaseId = link.DiffMethodBaseId;
            ParentId = link.ParentId;
        }

        public void Revert()
        {
            // A record still in Added stays Added; any other state, including Unchanged or
            // Deleted, becomes Modified.
            State = IsNew ? DataRowState.Added : DataRowState.Modified;
        }

        #region ISerializable
        /// <summary>
        /// This constructor does not chain to the parameterless one, so State keeps its default
        /// value rather than Added; only RowState is restored from the stream.
        /// </summary>
        public SubstantiationDiffMethodCrossLink(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new(stream);
            Write(_writer);
        }

        [SuppressMessage("Style", "IDE0022:Use expression body for method", Justification = "<Ожидание>")]
        public sealed override void Read(Stream stream)
        {
            _reader = new(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            // The base RowState is written, not State, and Read restores it the same way,
            // assigning it after the setters have run.
            writer.Write((int)RowState);

            writer.Write((int)MethodType);
            writer.Write(ParentId);
            writer.Write(DiffMethodBaseId.HasValue);
            if (DiffMethodBaseId.HasValue)
                writer.Write(DiffMethodBaseId.Value);
        }

        public override void Read(BinaryReader reader)
        {
            DataRowState rowState = (DataRowState)reader.ReadInt32();
            MethodType = (SubstantiationMethodType)reader.ReadInt32();
            ParentId = reader.ReadInt32();
            if (reader.ReadBoolean())
                DiffMethodBaseId = reader.ReadInt32();
            RowState = rowState;
        }
        #endregion ISerializable
    }
}
