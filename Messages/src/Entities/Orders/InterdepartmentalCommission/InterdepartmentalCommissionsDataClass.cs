/*
 * Groups all commissions of one order and commission type, and numbers new ones after the highest
 * existing number. AddCommission builds a commission with this object's order and type and appends
 * it. GetInterdepartmentalCommissionData finds a commission by its number. ApplyChanges runs the
 * base step and then keeps a copy of the current data in _originalCopy. Read and Write handle the
 * order id and type after the base part, then the list through the base collection helpers.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Velvotra.Messages.Entities.Orders.InterdepartmentalCommission
{
    public class InterdepartmentalCommissionsDataClass : BaseDataClass
    {
        #region Свойства
        public int OrderId { get; set; }
        public int CommissionTypeId { get; set; }
        public IList<InterdepartmentalCommissionDataClass> InterdepartmentalCommissionsList { get; set; }
        /// <summary>
        /// Pairs each commission number with its row state; the result is null when the list is
        /// null.
        /// </summary>
        public IEnumerable<KeyValuePair<int, DataRowState>> CommissionShortInfo => InterdepartmentalCommissionsList?.Select(item => new KeyValuePair<int, DataRowState>(item.CommissionNumber, item.RowState));
        public int LastCommissionNumber
        {
            get
            {
                // Gives the highest commission number, or 0 for an empty or null list; with
                // numbers 1, 3 and 2 it returns 3.
                return CommissionShortInfo?.Select(item => item.Key).DefaultIfEmpty(0).Max() ?? 0;
            }
        }

        /// <summary>
        /// Only forwards to the base value, so changes inside the commission list are not counted
        /// here.
        /// </summary>
        public override bool IsChanged => base.IsChanged;

        #endregion

        #region Внутренние поля
        /// <summary>
        /// Filled by ApplyChanges with a copy of the data at that moment.
        /// </summary>
        private InterdepartmentalCommissionsDataClass _originalCopy;
        #endregion
        #region Конструкторы
        public InterdepartmentalCommissionsDataClass(int orderId, int commissionTypeId)
        {
            OrderId = orderId;
            CommissionTypeId = commissionTypeId;
            InterdepartmentalCommissionsList = new List<InterdepartmentalCommissionDataClass>();
        }
        public InterdepartmentalCommissionsDataClass(Stream stream)
            : base(stream)
        {

        }
        public InterdepartmentalCommissionDataClass AddCommission(int commissionNumber = 0)
        {
            // A commissionNumber of 0 means take the next number: with commissions 1 and 2 in the
            // list the new one gets 3. Any other value is used as given, even if a commission with
            // that number exists.
            var currentDataRow = new InterdepartmentalCommissionDataClass
            {
                OrderId = OrderId,
                CommissionTypeId = CommissionTypeId,
                CommissionNumber = commissionNumber == 0 ? LastCommissionNumber + 1 : commissionNumber,
                IsActual = true
            };
            InterdepartmentalCommissionsList.Add(currentDataRow);
            // Returns the row just added, since Add puts it at the end of the list.
            return InterdepartmentalCommissionsList.LastOrDefault();
        }


        public InterdepartmentalCommissionDataClass GetInterdepartmentalCommissionData(int commissionNumber)
        {
            // Returns the first match, or null when no commission has this number; with duplicate
            // numbers only the first is found.
            return InterdepartmentalCommissionsList.FirstOrDefault(item => item.CommissionNumber == commissionNumber);
        }


        #endregion
        #region Переопределяемые методы

        public override void ApplyChanges()
        {
            base.ApplyChanges();

            // The copy is created with the same order and type, then CopyData fills it from this
            // object.
            _originalCopy = new InterdepartmentalCommissionsDataClass(OrderId, CommissionTypeId);
            this.CopyData(this, _originalCopy);
        }
        public override void Read(Stream stream)
        {
            base.Read(stream);

            OrderId = _reader.ReadInt32();
            CommissionTypeId = _reader.ReadInt32();
            InterdepartmentalCommissionsList = GetCollectionFromStream<InterdepartmentalCommissionDataClass>(stream);
        }
        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(OrderId);
            _writer.Write(CommissionTypeId);
            SetCollectionToStream(InterdepartmentalCommissionsList, stream);
        }

        #endregion
    }
}
