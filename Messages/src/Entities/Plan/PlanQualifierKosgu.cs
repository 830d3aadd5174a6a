/*
 * Holds sums for one Kosgu code under a PlanQualifierCode parent, tracks edits to Sum through the
 * RowState of BaseDataClass, and writes its decimals after the base class data.
 */
using System.Data;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan
{
	public class PlanQualifierKosgu : BaseDataClass
	{
		public PlanQualifierCode Parent { get; set; }

		public string Kosgu { get; set; }

		private decimal _sum;

		public decimal Sum
		{
			get { return _sum; }
			set
			{
				// Only an Unchanged row becomes Modified; rows in any other state keep their
				// state.
				if (_sum != value)
					SetModified();
				_sum = value;
			}
		}

		public decimal SavedSum { get; set; }

		public decimal DogovorSum { get; set; }

		public decimal OtherPlanSum { get; set; }

        /// <summary>
        /// PlanSum is derived: for example, OtherPlanSum 100 plus Sum 25 gives 125. The setter
        /// discards the value, and PlanSum is not written to the stream.
        /// </summary>
        public decimal PlanSum
        {
            get { return OtherPlanSum + Sum; }
            private set { }
        }

		public decimal UnFundingSumm { get; set; }

		public decimal Economy { get; set; }


		public PlanQualifierKosgu(Stream stream)
		{
			Read(stream);
		}

		public PlanQualifierKosgu()
		{
		}

		#region -- ISerializable --

		public override void Write(Stream stream)
		{
			base.Write(stream);
			_writer.Write(Kosgu ?? string.Empty);
			_writer.Write(_sum);
			_writer.Write(SavedSum);
			_writer.Write(DogovorSum);
			_writer.Write(OtherPlanSum);
			_writer.Write(UnFundingSumm);
			_writer.Write(Economy);
		}

		/// <summary>
		/// Must read Kosgu and the six decimals in exactly the order Write emits them after the
		/// base part.
		/// </summary>
		public sealed override void Read(Stream stream)
		{
			base.Read(stream);
			Kosgu = _reader.ReadString();
			_sum = _reader.ReadDecimal();
			SavedSum = _reader.ReadDecimal();
			DogovorSum = _reader.ReadDecimal();
			OtherPlanSum = _reader.ReadDecimal();
			UnFundingSumm = _reader.ReadDecimal();
			Economy = _reader.ReadDecimal();
		}

		#endregion

		private void SetModified()
		{
			if (RowState == DataRowState.Unchanged)
				RowState = DataRowState.Modified;
		}
		
		public PlanQualifierKosgu GetCopy()
		{
			// Initializers run in order: Sum may call SetModified on the new copy, but the
			// RowState assignment comes last and gives the copy the source's RowState.
			return new PlanQualifierKosgu
			{
				Kosgu = Kosgu,
				Sum = Sum,
				OtherPlanSum = OtherPlanSum,
                DogovorSum = DogovorSum,
				PlanSum = PlanSum,
				Parent = Parent,
				SavedSum = SavedSum,
				UnFundingSumm = UnFundingSumm,
				Economy = Economy,
				RowState = RowState
			};
		}
	}
}
