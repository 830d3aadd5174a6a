/*
 * Holds one lot's id, number, name and two boolean flags, and stores them in a fixed binary order:
 * row state, LotId, LotNumber, LotName, N1289, N126. Read and Write must keep that order in step.
 */
using System.IO;

namespace Velvotra.Messages.Covers2022
{
	/// <summary>
	/// Информация о лоте
	/// </summary>
	public class CompetitionLotInfo : Entities.BaseDataClass
	{
		/// <summary>
		/// Идентификатор лота закупки
		/// </summary>
		public int LotId { get; set; }

		/// <summary>
		/// Номер лота
		/// </summary>
		public int LotNumber { get; set; }

		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public string LotName { get; set; } = string.Empty;

		/// <summary>
		/// Применение в заказе ПП 1289
		/// </summary>
		public bool N1289 { get; set; }

		/// <summary>
		/// Применение в лоте ПП 126
		/// </summary>
		public bool N126 { get; set; }

		public CompetitionLotInfo(BinaryReader reader)
		{
			Read(reader);
		}

		public CompetitionLotInfo()
		{}

		public sealed override void Read(BinaryReader reader)
		{
			// The row state is read first, but it is applied last and straight into _rowState, so
			// none of the property assignments before it can change it.
			var rowState = (System.Data.DataRowState) reader.ReadInt32();
			LotId = reader.ReadInt32();
			LotNumber = reader.ReadInt32();
			LotName = reader.ReadString();
			N1289 = reader.ReadBoolean();
			N126 = reader.ReadBoolean();
			this._rowState = rowState;
		}

		public override void Read(Stream stream)
		{
			// Each stream-based call wraps the stream in a fresh reader or writer, which is then
			// kept in the base field.
			_reader = new BinaryReader(stream);
			Read(_reader);
		}

		public override void Write(Stream stream)
		{
			_writer = new BinaryWriter(stream);
			Write(_writer);
		}

		public override void Write(BinaryWriter writer)
		{
			writer.Write((int) _rowState);
			writer.Write(LotId);
			writer.Write(LotNumber);
			writer.Write(LotName);
			writer.Write(N1289);
			writer.Write(N126);
		}
	}
}
