/*
 * Holds the guarantee settings of one lot together with the guarantee data of each customer, and
 * tracks changes across both. IsChanged and ApplyChanges reach into every customer entry.
 * SetRowStatuses turns changed rows that are still Unchanged into Modified. Read and Write follow
 * the base part with the lot fields in a fixed order, including a nullable sum and a nullable
 * string. They end with a count and the customer entries, one after another, in the same stream.
 */
using System.Data;
using System.IO;
using System.Collections.Generic;
using Velvotra.Common;
using System.Linq;

namespace Velvotra.Messages.Entities.Provision
{
    public class LotGuaranteesDataClass : BaseDataClass
    {
        /// <summary>
        /// CompId is neither read nor written by Read and Write, so it does not survive a round
        /// trip through a stream.
        /// </summary>
        public int CompId { get; set; }
        public int LotId { get; set; }
        public int LotNumber { get; set; }
        public decimal? LotSumm { get; set; }
        public bool ForJointTrades { get; set; }
        public bool HasNumericAmount { get; set; }
        public bool CoopOrder { get; set; }
        public bool IsTreasureSupport { get; set; }
        public string TreasurySupportType { get; set; }
        public decimal PrepaymentPercent { get; set; }
        public int GuaranteeTypeId { get; set; }
        /// <summary>
        /// Hides the base IsChanged rather than overriding it, so the customer check applies only
        /// when the object is used through this type; the setter does nothing.
        /// </summary>
        public new bool IsChanged
        {
            get
            {
                // True if the lot itself or any customer entry has changed.
                return base.IsChanged || CustomersGuaranteeCollection.Any(customersGuaranteeData => customersGuaranteeData.IsChanged);
            }
            private set
            {
                
            }
        }
        public IList<CustomerGuaranteeDataClass> CustomersGuaranteeCollection { get; } = new List<CustomerGuaranteeDataClass>();
        public LotGuaranteesDataClass()
        {
            
        }

        
        public LotGuaranteesDataClass(Stream stream) : base(stream)
        {
        }

        /// <summary>
        /// Accepts changes on the lot first, then on each customer entry.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            foreach (CustomerGuaranteeDataClass item in CustomersGuaranteeCollection)
            {
                item.ApplyChanges();
            }
        }
        
        public void SetRowStatuses ()
        {
            foreach (CustomerGuaranteeDataClass item in CustomersGuaranteeCollection)
            {
                // Only rows still Unchanged are switched, so Added or Deleted rows keep their
                // state.
                if (item.RowState == DataRowState.Unchanged && item.IsChanged)
                {
                    item.RowState = DataRowState.Modified;
                }
            }
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            LotId = _reader.ReadInt32();
            LotNumber = _reader.ReadInt32();
            // A boolean flag comes before the sum: true means a decimal follows, false means null
            // and no decimal.
            LotSumm = _reader.ReadBoolean() ? _reader.ReadDecimal() : (decimal?)null;
            ForJointTrades = _reader.ReadBoolean();
            IsTreasureSupport = _reader.ReadBoolean();
            PrepaymentPercent = _reader.ReadDecimal();
            HasNumericAmount = _reader.ReadBoolean();
            CoopOrder = _reader.ReadBoolean();
            GuaranteeTypeId = _reader.ReadInt32();
            TreasurySupportType = IOUtils.ReadNullableString(_reader);
            // Entries are added to the existing collection; each reads its own fields from the
            // same stream and gets this lot as its parent.
            int count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                CustomersGuaranteeCollection.Add(new CustomerGuaranteeDataClass(stream)
                {
                    ParentObject = this
                });
            }
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(LotId);
            _writer.Write(LotNumber);
            _writer.Write(LotSumm.HasValue);
            if (LotSumm.HasValue)
            {
                _writer.Write(LotSumm.Value);
            }
            _writer.Write(ForJointTrades);
            _writer.Write(IsTreasureSupport);
            _writer.Write(PrepaymentPercent);
            _writer.Write(HasNumericAmount);
            _writer.Write(CoopOrder);
            _writer.Write(GuaranteeTypeId);
            IOUtils.WriteNullable(_writer, TreasurySupportType);
            // The count goes before the entries so Read knows how many to read; for three
            // customers it writes 3 and then three records.
            _writer.Write(CustomersGuaranteeCollection?.Count ?? 0);
            foreach (var customersGuaranteeData in CustomersGuaranteeCollection)
            {
                customersGuaranteeData.Write(stream);
            }
        }
    }
}
