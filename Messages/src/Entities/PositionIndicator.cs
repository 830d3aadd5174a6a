/*
 * Holds one indicator row of a position, with a name, a measure and three parameter texts, each
 * set through SetState. Write and Read share a binary layout. GetCopy makes either a new or a
 * same-state clone, CommitChanges pulls edited values back, and a negative Id marks an unsaved
 * row.
 */
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities
{
	public class PositionIndicator : BaseDataClass
	{
		private int _id;
		private int _positionId;
		private string _name;
		private string _measure;
		private string _notBeChanged;
		private string _exactParameters;
		private string _noExactParameters;

		public int Id
		{
			get => _id;

			set
			{
				SetState(_id, value);
				_id = value;
			}
		}

		public int PositionId
		{
			get => _positionId;

			set
			{
				SetState(_positionId, value);
				_positionId = value;
			}
		}

		public string Name
		{
			get => _name;

			set
			{
				SetState(_name, value);
				_name = value;
			}
		}

		public string Measure
		{
			get => _measure;

			set
			{
				SetState(_measure, value);
				_measure = value;
			}
		}

		public string NotBeChanged
		{
			get => _notBeChanged;

			set
			{
				SetState(_notBeChanged, value);
				_notBeChanged = value;
			}
		}

		public string ExactParameters
		{
			get => _exactParameters;

			set
			{
				SetState(_exactParameters, value);
				_exactParameters = value;
			}
		}

		public string NoExactParameters
		{
			get => _noExactParameters;

			set
			{
				SetState(_noExactParameters, value);
				_noExactParameters = value;
			}
		}

		public bool IsDeleted => RowState == DataRowState.Deleted;
		/// <summary>
		/// A copy made by GetCopy with asNew gets Id -1, so it counts as new even if its row state
		/// later changes.
		/// </summary>
		public bool IsNew => RowState == DataRowState.Added || Id < 0;

		public PositionIndicator(Stream stream)
		{
			Read(stream);
		}

		public PositionIndicator()
		{
		}

		/// <summary>
		/// Measure is written before Name and Read takes them in the same order, so the two methods
		/// must change together.
		/// </summary>
		public override void Write(Stream stream)
		{
			_writer = new BinaryWriter(stream);
			_writer.Write((int)_rowState);
			_writer.Write(Id);
			_writer.Write(PositionId);
			_writer.Write(Measure ?? string.Empty);
			_writer.Write(Name ?? string.Empty);
			_writer.Write(NotBeChanged ?? string.Empty);
			_writer.Write(ExactParameters ?? string.Empty);
			_writer.Write(NoExactParameters ?? string.Empty);
		}

		public sealed override void Read(Stream stream)
		{
			_reader = new BinaryReader(stream);
			var rs = (DataRowState)_reader.ReadInt32();
			Id = _reader.ReadInt32();
			PositionId = _reader.ReadInt32();
			Measure = _reader.ReadString();
			Name = _reader.ReadString();
			NotBeChanged = _reader.ReadString();
			ExactParameters = _reader.ReadString();
			NoExactParameters = _reader.ReadString();
			// The serialized state is stored last and directly in the field, replacing whatever
			// the setters above changed.
			_rowState = rs;
		}

		/// <summary>
		/// By default the copy is new, with Id -1 and state Added; with asNew false it keeps the Id
		/// and row state.
		/// </summary>
		public PositionIndicator GetCopy(bool asNew = true)
		{
			return new PositionIndicator
			{
				Id = asNew ? -1 : Id,
				PositionId = PositionId,
				Name = Name, 
				Measure = Measure, 
				NotBeChanged = NotBeChanged, 
				ExactParameters = ExactParameters, 
				NoExactParameters = NoExactParameters, 
				RowState = asNew ? DataRowState.Added : RowState
			};
		}

		/// <summary>
		/// Copies every value except Id from the edited copy through the tracked setters; a null
		/// argument does nothing.
		/// </summary>
		public void CommitChanges(PositionIndicator editingIndicator)
		{
			if (editingIndicator == null) return;
			PositionId = editingIndicator.PositionId;
			Name = editingIndicator.Name;
			Measure = editingIndicator.Measure;
			NotBeChanged = editingIndicator.NotBeChanged;
			ExactParameters = editingIndicator.ExactParameters;
			NoExactParameters = editingIndicator.NoExactParameters;
		}

		public void Modified()
		{
			// Overwrites the current state whatever it is: Id 0 or -1 gives Added, while Id 12
			// gives Modified.
			_rowState = Id <= 0 ? DataRowState.Added : DataRowState.Modified;
		}
	}
}
