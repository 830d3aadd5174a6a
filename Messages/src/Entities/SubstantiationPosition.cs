/*
 * Links a source position to a substantiation method and tracks its row state. Setters pass the
 * old and new value to SetState, and an editing copy made by CreateEditingCopy is written back
 * with CommitChanges. The binary form is RowState, a flagged optional SubstantiationMetodId, then
 * SourcePositionId, read back in that order.
 */
using Velvotra.Serialization;
using System;
using System.Data;

using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
	public class SubstantiationPosition : BaseDataClass, ISerializableListItem
	{
        /// <summary>
        /// New instances start as Added; the stream constructor takes RowState from the data
        /// instead.
        /// </summary>
        public SubstantiationPosition()
        {
            RowState = DataRowState.Added;
        }

        private Int32? _substantiationMetodId;
		public Int32? SubstantiationMetodId
		{
			get
			{
				return _substantiationMetodId;
			}
			set
			{
				SetState(_substantiationMetodId, value);
				_substantiationMetodId = value;
			}
		}

		private Int32 _sourcePositionId;

        /// <summary>
		/// идентификатор позиции в SourcePosition
		/// </summary>
		public Int32 SourcePositionId
        {
			get
			{
				return _sourcePositionId;
			}
			set
			{
				SetState(_sourcePositionId, value);
				_sourcePositionId = value;
			}
		}

		public Boolean IsDeleted { get => RowState == DataRowState.Deleted; }
        public Boolean IsAdded { get => RowState == DataRowState.Added; }

        public SubstantiationPosition CreateEditingCopy()
		{
			SubstantiationPosition posN = new SubstantiationPosition();

			// RowState is assigned after CopyData because the constructor makes the copy Added.
			this.CopyData(this, posN);
            posN.RowState = this.RowState;

            return posN;
		}

		/// <summary>
		/// Only the two ids are copied back; RowState keeps its current value.
		/// </summary>
		public void CommitChanges(SubstantiationPosition pos)
        {
			this.SubstantiationMetodId = pos.SubstantiationMetodId;
			this.SourcePositionId = pos.SourcePositionId;
		}

        #region BinarySerialization

        public SubstantiationPosition(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new SubstantiationPosition(stream);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((Int32)RowState);
            writer.Write(SubstantiationMetodId.HasValue);
            if (SubstantiationMetodId.HasValue)
                writer.Write(SubstantiationMetodId.Value);
            writer.Write(SourcePositionId);
        }

        public override void Read(BinaryReader reader)
        {
            // RowState is read first but assigned last, so the stored value replaces whatever the
            // setters leave. A false flag leaves SubstantiationMetodId null.
            DataRowState rs = (DataRowState)reader.ReadInt32();
			if (reader.ReadBoolean())
				SubstantiationMetodId = reader.ReadInt32();
			SourcePositionId = reader.ReadInt32();
			RowState = rs;
        }
        #endregion
    }
}
