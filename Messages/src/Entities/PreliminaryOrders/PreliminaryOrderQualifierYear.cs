/*
 * One year's sum for a qualifier code and budget type, with edits tracked through the DataRowState
 * that RowState carries. The setters for TypeBudgetId, Year, Sum and QualifierCode pass the new
 * and old value to SetState before storing. Read and Write use a binary layout that starts with
 * the row state. Edits are meant to be made on a CreateEditingCopy result and then pushed back
 * with CommitChanges. GetCopy can also produce a copy marked Added under a new id.
 */
using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.PreliminaryOrders
{
    public class PreliminaryOrderQualifierYear : BaseDataClass
    {
        public int Id { get; set; }

        public int? TypeBudgetId
        {
            get => _typeBudgetId;
            set
            {
                SetState(value, _typeBudgetId);
                _typeBudgetId = value;
            }
        }

        /// <summary>
        /// Unlike the other data properties, this one bypasses SetState.
        /// </summary>
        public string TypeBudgetText { get; set; }

        public int Year
        {
            get => _year;
            set
            {
                SetState(value, _year);
                _year = value;
            }
        }

        public decimal Sum
        {
            get => _sum;
            set
            {
                SetState(value, _sum);
                _sum = value;
            }
        }

        public string QualifierCode
        {
            get => _qualifierCode;
            set
            {
                SetState(value, _qualifierCode);
                _qualifierCode = value;
            }
        }

        public bool IsDeleted => RowState == DataRowState.Deleted;
        /// <summary>
        /// A negative Id also counts as new. For example, Id = -1 with RowState Unchanged gives
        /// IsNew true.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id < 0;

        private int? _typeBudgetId;
        private int _year;
        private decimal _sum;
        private string _qualifierCode;

        /// <summary>
        /// Both defaults go through the setters, so SetState is called for them. Year becomes the
        /// current local year.
        /// </summary>
        public PreliminaryOrderQualifierYear()
        {
            TypeBudgetId = 0;
            Year = DateTime.Now.Year;
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The state is read first but applied only at the end, after the property setters (and
            // their SetState calls) have run.
            var state = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();

            // The Stream constructor does not chain to the parameterless one. So when the flag is
            // false, TypeBudgetId stays null rather than 0.
            if (_reader.ReadBoolean())
                TypeBudgetId = _reader.ReadInt32();

            TypeBudgetText = _reader.ReadString();
            Sum = _reader.ReadDecimal();
            Year = _reader.ReadInt32();
            QualifierCode = _reader.ReadString();
            RowState = state;
        }

        public PreliminaryOrderQualifierYear(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            // Write uses the _rowState field directly, while Read restores through RowState. The
            // field order matches Read: state, Id, flag, optional TypeBudgetId, text, Sum, Year,
            // code.
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            _writer.Write(TypeBudgetId.HasValue);

            if (TypeBudgetId.HasValue)
                _writer.Write(TypeBudgetId.Value);

            _writer.Write(TypeBudgetText ?? string.Empty);
            _writer.Write(Sum);
            _writer.Write(Year);
            _writer.Write(QualifierCode ?? string.Empty);
        }        

        public PreliminaryOrderQualifierYear CreateEditingCopy()
        {
            var retVal = new PreliminaryOrderQualifierYear();
            // The copy carries the original RowState, so editing it does not start from a fresh
            // state.
            this.CopyData(this, retVal);
            retVal.RowState = RowState;
            return retVal;
        }

        /// <summary>
        /// Values are assigned through the setters, so the tracked ones pass through SetState.
        /// RowState is not taken from the editing copy.
        /// </summary>
        public void CommitChanges(PreliminaryOrderQualifierYear editing)
        {
            Id = editing.Id;
            QualifierCode = editing.QualifierCode;
            TypeBudgetId = editing.TypeBudgetId;
            TypeBudgetText = editing.TypeBudgetText;
            Sum = editing.Sum;
            Year = editing.Year;
        }

        public PreliminaryOrderQualifierYear GetCopy(int? nawQualifierId = null)
        {
            var retVal = new PreliminaryOrderQualifierYear();
            this.CopyData(this, retVal);

            // With an id, the copy is marked Added and given that id. For example, GetCopy(-5)
            // yields an Added copy with Id -5, which IsNew reports as new.
            if (nawQualifierId.HasValue)
            {
                retVal.New();
                retVal.Id = nawQualifierId.Value;
            }

            return retVal;
        }

        void New()
        {
            RowState = DataRowState.Added;
        }
    }
}
