/*
 * Holds one plan position's customer details and its list of qualifier codes, and moves them to
 * and from a binary stream. Write and Read mirror each other field for field: base data first,
 * then scalars, then nullable values each behind a presence flag, and the code collection last.
 * Totals are computed from codes whose row state is not Deleted. The change-tracking methods call
 * the same method on every code, and SetRowStatus also marks this object Modified when any code
 * has changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Velvotra.Common;
using System.ComponentModel;
using System.Data;

namespace Velvotra.Messages.Entities.Plan
{
    public class PlanQualifiersData : BaseDataClass, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public int RootId { get; set; }
        public int PlanPosId { get; set; }
        public int CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string PlanCode { get; set; }
        public string CodeGrbs { get; set; }
        public string CustomerArea { get; set; }
        public decimal Sum { get; set; }

        public int? CurrentYear { get; set; }
        public DateTime? TradeDate { get; set; }
        public DateTime? PublicDate { get; set; }

        public string Status { get; set; }
        public string StatusText { get; set; }
		public int? CompSubType { get; set; }

		/// <summary>
		/// Header sum minus the KOSGU sums of live codes; for example, Sum 1000 with codes of 400,
		/// 500 and a deleted 300 gives 1000 - 900 = 100.
		/// </summary>
		public decimal Discrepancy
		{
			get { return Sum - QualifierCodes.Where(p => p.RowState != DataRowState.Deleted).Sum(p => p.KosguSum); }
		}

		public decimal DogovorSum
		{
			get { return QualifierCodes.Where(p => p.RowState != DataRowState.Deleted).Sum(p => p.DogovorSum); }
		}

        public bool ByEconomy { get; set; }

        public List<PlanQualifierCode> QualifierCodes { get; set; }

        /// <summary>
        /// QualifierCodes is not preset here; Read assigns it from the stream.
        /// </summary>
        public PlanQualifiersData(Stream stream)
        {
            Read(stream);
        }

        public PlanQualifiersData()
        {
            QualifierCodes = new List<PlanQualifierCode>();
        }

        
        /// <summary>
        /// Any change to the order or types here must be matched in Read, or every later field is
        /// read from the wrong bytes.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(RootId);
            _writer.Write(PlanPosId);
            _writer.Write(CustomerId);
            // Null strings are written as empty, so after a round trip they come back as empty
            // strings, not null.
            _writer.Write(CustomerName ?? string.Empty);
            _writer.Write(PlanCode ?? string.Empty);
            _writer.Write(Sum);
            _writer.Write(CodeGrbs ?? string.Empty);
            _writer.Write(CustomerArea ?? string.Empty);
            // A boolean flag comes before each nullable value so Read knows whether a value
            // follows; a missing value writes only the flag.
            _writer.Write(CurrentYear.HasValue);
            if (CurrentYear.HasValue)
                _writer.Write(CurrentYear.Value);
            _writer.Write(TradeDate.HasValue);
            if (TradeDate.HasValue)
                IOUtils.Write(_writer, TradeDate.Value);
            _writer.Write(PublicDate.HasValue);
            if (PublicDate.HasValue)
                IOUtils.Write(_writer, PublicDate.Value);
            _writer.Write(Status ?? string.Empty);
            _writer.Write(StatusText ?? string.Empty);
			_writer.Write(CompSubType.HasValue);
	        if (CompSubType.HasValue)
				_writer.Write(CompSubType.Value);
            _writer.Write(ByEconomy);
			// The code collection goes last, after ByEconomy, matching the end of Read.
			this.SetCollectionToStream(QualifierCodes, stream);
        }
        public sealed override void Read(Stream stream)
        {
            base.Read(stream);
            RootId = _reader.ReadInt32();
            PlanPosId = _reader.ReadInt32();
            CustomerId = _reader.ReadInt32();
            CustomerName = _reader.ReadString();
            PlanCode = _reader.ReadString();
            Sum = _reader.ReadDecimal();
            CodeGrbs = _reader.ReadString();
            CustomerArea = _reader.ReadString();
            // Each value is read only when its flag is true; otherwise the property keeps its
            // current value.
            if (_reader.ReadBoolean())
                CurrentYear = _reader.ReadInt32();
            if (_reader.ReadBoolean())
                TradeDate = IOUtils.ReadDateTime(_reader);
            if (_reader.ReadBoolean())
                PublicDate = IOUtils.ReadDateTime(_reader);
            Status = _reader.ReadString();
            StatusText = _reader.ReadString();
            if (_reader.ReadBoolean())
				CompSubType = _reader.ReadInt32();
            ByEconomy = _reader.ReadBoolean();
            QualifierCodes = this.GetCollectionFromStream<PlanQualifierCode>(stream);
        }

        public override void ApplyChanges()
        {
            base.ApplyChanges();
            foreach (var pqc in QualifierCodes)
                pqc.ApplyChanges();
        }

        /// <summary>
        /// Each code gets its status set with null, and this object's row state is raised to
        /// Modified only if some code reports IsChanged; it is never lowered here.
        /// </summary>
        public void SetRowStatus(PlanQualifiersData standard = null)
        {
            foreach (var pqc in QualifierCodes)
                pqc.SetRowStatus(null);
            if (QualifierCodes?.Any(p => p.IsChanged) == true)
                RowState = DataRowState.Modified;
        }

        public bool CheckChanges()
        {
            // Statuses are refreshed first so that edits made only inside the codes show up in
            // IsChanged.
            SetRowStatus();
            return IsChanged;
        }

        public void SetCross()
        {
            foreach (var pqc in QualifierCodes)
                pqc.SetCross();
        }

        public void OnQualifierCodesChanged()
        {
            // Notifies listeners that the whole list changed, then each code raises its own KOSGU
            // notification.
            OnPropertyChanged("QualifierCodes");
            foreach (var pqc in QualifierCodes)
                pqc.OnKosgusChanged();
        }
    }
}
