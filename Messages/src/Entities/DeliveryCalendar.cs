/*
 * Holds a delivery schedule as stages, each with positions, and tracks edits through the row state
 * inherited from BaseDataClass. Editing happens on a copy from CreateEditingCopy, which
 * CommitChanges merges back by marking, reviving, adding or dropping stages. Objects created in
 * memory get temporary negative Ids counting down from -1, and the stage sort relies on this to
 * put new stages after stored ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Velvotra.Messages.Entities
{
	public class DeliveryCalendar : BaseDataClass
	{
		private bool _isPeriodic;
		public bool IsPeriodic
		{
			get
			{
				return this._isPeriodic;
			}
			set
			{
				this.SetState<bool>(value, this._isPeriodic);
				this._isPeriodic = value;
			}
		}

		private string _periodicity;
		public string Periodicity
		{
			get
			{
				return this._periodicity;
			}
			set
			{
				this.SetState<string>(value, this._periodicity);
				this._periodicity = value;
			}
		}
		public int Id { get; set; }
		public int EntityId { get; set; }
		public int CustId { get; set; }
		public List<DeliveryStage> Stages { get; set; }

		/// <summary>
		/// Flattens the positions of every stage, so Id lookups and new-Id calculations span the
		/// whole calendar rather than one stage.
		/// </summary>
		private IEnumerable<DeliveryStagePosition> Positions
		{
			get
			{
				return Stages.SelectMany(x => x.StagePositions);
			}
		}

		public DeliveryCalendar()
		{
			Stages = new List<DeliveryStage>();
		}

		public DeliveryCalendar(Stream stream)
		{
			Read(stream);
		}
		/// <summary>
		/// An unchanged calendar still counts as changed when any stage reports a change.
		/// </summary>
		public override bool IsChanged
		{
			get
			{
				if (RowState == DataRowState.Unchanged)
				{
					return Stages.Any(p => p.IsChanged);
				}
				return true;
			}
		}

		public override void Read(Stream stream)
		{
			_reader = new BinaryReader(stream);
			Id = _reader.ReadInt32();
			EntityId = _reader.ReadInt32();
			CustId = _reader.ReadInt32();
			IsPeriodic = _reader.ReadBoolean();
			Periodicity = _reader.ReadString();
			// Row state is kept in a local and assigned last, so the stored value is what remains
			// after the setters above have gone through SetState.
			var rowState = (DataRowState)_reader.ReadInt32();
			Stages = this.GetCollectionFromStream<DeliveryStage>(stream);
			RowState = rowState;
		}

		public override void Write(Stream stream)
		{
			_writer = new BinaryWriter(stream);
			_writer.Write(Id);
			_writer.Write(EntityId);
			_writer.Write(CustId);
			_writer.Write(IsPeriodic);
			_writer.Write(Periodicity ?? string.Empty);
			_writer.Write((int)_rowState);
			this.SetCollectionToStream(Stages, stream);
		}

		public override void ApplyChanges()
		{
			base.ApplyChanges();
			foreach (var stage in Stages)
			{
				stage.ApplyChanges();
			}
		}

		public void CommitChanges(DeliveryCalendar editing)
		{
			Id = editing.Id;
			EntityId = editing.EntityId;
			CustId = editing.CustId;
			IsPeriodic = editing.IsPeriodic;
			Periodicity = editing.Periodicity;

			CommitStages(editing.Stages);
		}

		/// <summary>
		/// An existing stage that matches a non-deleted editing stage by Id is revived if deleted,
		/// and its positions are merged against the positions of both calendars. Unmatched existing
		/// stages are marked deleted. Editing stages not yet present are added as copies, and
		/// stages that are both new and deleted are removed outright.
		/// </summary>
		private void CommitStages(List<DeliveryStage> editiongStages)
		{
			foreach (var prevPos in Stages)
			{
				var pos = editiongStages.FirstOrDefault(p => p.Id == prevPos.Id && !p.IsDeleted);
				if (pos != null)
				{
					if (prevPos.IsDeleted)
						prevPos.SetChanged();

					prevPos.CommitChanges(pos, Positions.Concat(editiongStages.SelectMany(s => s.StagePositions)));
				}
				else
					prevPos.Delete();
			}

			var newStages =
				editiongStages.Where(p => Stages.All(e => e.Id != p.Id) && !p.IsDeleted)
					.ToList();

			AddStages(newStages);

			Stages.RemoveAll(p => p.IsNew && p.IsDeleted);
		}

		private void AddStages(List<DeliveryStage> newStages)
		{
			// The next temporary Id is one below the lowest Id, capped at -1. Ids {5, -2} give -3,
			// then -4; Ids {5, 7} or an empty list give -1.
			var id = Stages.Any() ? Math.Min(-1, Stages.Min(p => p.Id) - 1) : -1;

			foreach (var stage in newStages)
			{
				var copy = stage.GetCopy(true);
				copy.Id = id--;
				Stages.Add(copy);
			}
		}

		/// <summary>
		/// Positions still new are dropped from the list, while stored positions derived from posId
		/// are only marked deleted.
		/// </summary>
		public void DeletePositionByCreatedFrom(int posId)
		{
			foreach (var stage in Stages)
			{
				stage.StagePositions.RemoveAll(p => p.CreatedFrom == posId && p.IsNew);

				stage.StagePositions.ForEach(x =>
					{
						if (x.CreatedFrom == posId)
						{
							x.Delete();
						}
					});
			}
		}

		public void DeleteStagePosition(DeliveryStagePosition position)
		{
			// Added positions are removed from every stage by Id; any other position is only
			// marked deleted.
			if (position.RowState == System.Data.DataRowState.Added)
			{
				foreach (var stage in Stages)
				{
					stage.StagePositions.RemoveAll(p => p.Id == position.Id);
				}
			}
			else
				position.Delete();
		}


		/// <summary>
		/// The returned stage is not added to Stages. Its Id follows the AddStages rule, and its
		/// Number is one above the highest among non-deleted stages, or 1 if none.
		/// </summary>
		public DeliveryStage GetNewDeliveryStage(int orderId)
		{
			return new DeliveryStage
			{
				Id = Stages.Any() ? Math.Min(-1, Stages.Min(p => p.Id) - 1) : -1,
				Number = Stages.Any(x => !x.IsDeleted) ? Stages.Where(x => !x.IsDeleted).Max(x => x.Number) + 1 : 1,
				EntityId = orderId,
				DeliveryId = Id
			};
		}

		public DeliveryStagePosition GetNewDeliveryStagePosition(int stageId)
		{
			return new DeliveryStagePosition
			{
				Id = Positions.Any() ? Math.Min(-1, Positions.Min(p => p.Id) - 1) : -1,
				DeliveryStageId = stageId
			};
		}

		public DeliveryCalendar GetCopy()
		{
			return new DeliveryCalendar
			{
				Id = Id,
				EntityId = EntityId,
				CustId = CustId,
				IsPeriodic = IsPeriodic,
				Periodicity = Periodicity,
				Stages = new List<DeliveryStage>(Stages.Select(x => x.GetCopy(false)))
			};
		}

		public DeliveryCalendar CreateEditingCopy()
		{
			var result = new DeliveryCalendar();
			CopyData(this, result);
			result.Stages.RemoveAll(p => p.IsDeleted);
			result.RowState = RowState;
			return result;
		}

		public void DeleteStage(DeliveryStage stage)
		{
			// An added stage vanishes along with every position pointing at it, while a stored
			// stage is only marked deleted. Numbering is redone either way.
			if (stage.RowState == System.Data.DataRowState.Added)
			{
				Stages.ForEach(x => x.StagePositions.RemoveAll(r => r.DeliveryStageId == stage.Id));
				Stages.RemoveAll(p => p.Id == stage.Id);
			}
			else
				stage.Delete();
			SortStages();
		}

		/// <summary>
		/// After sorting, non-deleted stages are renumbered 1, 2, 3…, and deleted ones keep their
		/// old Number.
		/// </summary>
		private void SortStages()
		{
			Stages.Sort(CompareStages);
			var n = 0;
			foreach (var position in Stages.Where(p => p.RowState != DataRowState.Deleted))
			{
				position.Number = ++n;
			}
		}

		static int CompareStages(DeliveryStage x, DeliveryStage y)
		{
			return CompareId(x.Id, y.Id);
		}

		/// <summary>
		/// Positive Ids sort ascending, then negative Ids from -1 downward. For example, {3, -2, 1,
		/// -1} sorts to 1, 3, -1, -2.
		/// </summary>
		static int CompareId(int a, int b)
		{
			if (a == b)
				return 0;

			if (a > 0 && b > 0)
				return a.CompareTo(b);

			if (a < 0 && b < 0)
				return -a.CompareTo(b);

			if (a > 0)
				return -1;

			return 1;
		}

		public void ChangeSourcePositionId(int newId, int oldId)
		{
			// делаем проход по всем этапам и если этап создан из переданной позиции, трансформируем его в переданную позицию
			foreach (var position in Positions)
			{
				if (position.CreatedFrom == oldId)
					position.CreatedFrom = newId;
			}
		}

		public void UpdateDeliveryStagePositionsByTemplatePos(Position pos)
		{
			Positions.Where(x => x.CreatedFrom == pos.Id).ToList()
				.ForEach(x =>
				{
					x.Name = pos.Name;
					x.EnumOkeuName = pos.EnumOkeuName;
				});
		}

		/// <summary>
		/// Each live position takes the Number of the live position, in any stage, whose Id equals
		/// its CreatedFrom. Without such a source, its Number stays.
		/// </summary>
		public void SortStagePositions()
		{
			foreach (var s in Stages.Where(x => !x.IsDeleted))
			{
				foreach (var p in s.StagePositions.Where(x => !x.IsDeleted))
				{
					var number = Positions.FirstOrDefault(x => x.Id == p.CreatedFrom && !x.IsDeleted)?.Number;
					if (number != null)
						p.Number = (int)number;
				}
			}
		}
	}
}
