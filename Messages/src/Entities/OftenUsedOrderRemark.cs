/*
 * Holds a reusable order remark with its name, text, type, form version, department filter and
 * template flag, along with a row state. Setters for the data fields report new and old values to
 * SetState; the Id does not. Write and Read carry every field through a binary stream in one
 * order. GetCopy makes a shallow clone, and CommitChanges copies an edited remark's fields back
 * through the setters.
 */
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Примечание заказ-наряда, часто используемое
    /// </summary>
    [DataContractAttribute]
    public class OftenUsedOrderRemark : BaseDataClass, System.ICloneable
    {
        string _remarkText;
        string _remarkName;
        int? _orderRemarksTypeId;
        bool _belongToPlan;
        string _checkNumber;
        int? _orderFormFieldsPromptId;
        /// <summary>
        /// Apart from the strings, this is the only reference-typed field here, so it is the one a
        /// clone or CommitChanges shares instead of duplicating.
        /// </summary>
        OrderDepartment _department;
        string _number;
        bool _isTemplate;

        /// <summary>
        /// Id записи
        /// </summary>
        [DataMember(Name = "OftenUsedOrderRemarkId")]
        public int OftenUsedOrderRemarkId { get; set; }

        /// <summary>
        /// Описание записи
        /// </summary>
        [DataMember(Name = "RemarkName")]
        public string RemarkName
        {
            get => _remarkName;
            set { SetState(value, _remarkName); _remarkName = value; }
        }

        /// <summary>
        /// Текст примечания
        /// </summary>
        [DataMember(Name = "RemarkText")]
        public string RemarkText
        {
            get => _remarkText;
            set { SetState(value, _remarkText); _remarkText = value; }
        }

        /// <summary>
        /// Тип примечания
        /// </summary>
        [DataMember(Name = "OrderRemarksTypeId")]
        public int? OrderRemarksTypeId
        {
            get => _orderRemarksTypeId;
            set { SetState(value, _orderRemarksTypeId); _orderRemarksTypeId = value; }
        }

        /// <summary>
        /// В план ( true - примечание пойдет в план )
        /// </summary>
        [DataMember(Name = "BelongToPlan")]
        public bool BelongToPlan
        {
            get => _belongToPlan;
            set { SetState(value, _belongToPlan); _belongToPlan = value; }
        }

        /// <summary>
        /// Номер версии формы, с которым работает это примечания
        /// </summary>
        [DataMember(Name = "OrderFormFieldsPromptId")]
        public int? OrderFormFieldsPromptId
        {
            get => _orderFormFieldsPromptId;
            set { SetState(value, _orderFormFieldsPromptId); _orderFormFieldsPromptId = value; }
        }

        /// <summary>
        /// Проверять номер ( 0-проверять у всех 1-только у указанного 2-у всех кроме указанного )
        /// </summary>
        [DataMember(Name = "CheckNumber")]
        public string CheckNumber
        {
            get => _checkNumber;
            set { SetState(value, _checkNumber); _checkNumber = value; }
        }
        /// <summary>
        /// Номер отдела
        /// </summary>
        public OrderDepartment Department
        {
            // This property has no DataMember attribute, so data contract serialization skips the
            // department, while the binary Write and Read still carry it.
            get => _department;
            set { SetState(value, _department); _department = value; }
        }

        /// <summary>
        /// Номер ( или список номеров отделов через запятую, по умолчанию -1 - для всех отделов )
        /// </summary>
        [DataMember(Name = "Number")]
        public string Number
        {
            get => _number;
            set { SetState(value, _number); _number = value; }
        }

        /// <summary>
        /// Шаблон
        /// </summary>
        [DataMember(Name = "IsTemplate")]
        public bool IsTemplate
        {
            get => _isTemplate;
            set { SetState(value, _isTemplate); _isTemplate = value; }
        }

        /// <summary>
        /// The -1 Id from the default constructor also counts as new, whatever the state.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || OftenUsedOrderRemarkId < 0;
        public bool IsDeleted => RowState == DataRowState.Deleted;

        public OftenUsedOrderRemark() : base()
        {
            // Strings start empty rather than null, and the state is set last, so the remark ends
            // in Added state whatever the setters did.
            OftenUsedOrderRemarkId = -1;
            CheckNumber = string.Empty;
            RemarkText = string.Empty;
            RemarkName = string.Empty;
            RowState = DataRowState.Added;
        }
        /// <summary>
        /// Fields come only from the stream, and the nullable ones stay null when their flag is
        /// false.
        /// </summary>
        public OftenUsedOrderRemark(Stream stream) : base() { Read(stream); }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(OftenUsedOrderRemarkId);
            _writer.Write(RemarkName ?? string.Empty);
            _writer.Write(RemarkText ?? string.Empty);
            _writer.Write(BelongToPlan);
            _writer.Write(CheckNumber ?? string.Empty);
            // Each nullable int is a bool flag, followed by the value only when the flag is true;
            // null strings are written as empty.
            _writer.Write(OrderRemarksTypeId.HasValue);
            if (OrderRemarksTypeId.HasValue) _writer.Write(OrderRemarksTypeId.Value);
            _writer.Write(OrderFormFieldsPromptId.HasValue);
            if (OrderFormFieldsPromptId.HasValue) _writer.Write(OrderFormFieldsPromptId.Value);
            _writer.Write(Department != null);
            // The department writes itself to the same stream and is read back by its constructor
            // that takes the reader, so both sides must keep it at this position.
            if (Department != null) Department.Write(stream);
            _writer.Write(Number ?? string.Empty);
            _writer.Write(IsTemplate);
        }

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The state is read first and assigned last, after all setters have run.
            var state = (DataRowState)_reader.ReadInt32();
            OftenUsedOrderRemarkId = _reader.ReadInt32();
            RemarkName = _reader.ReadString();
            RemarkText = _reader.ReadString();
            BelongToPlan = _reader.ReadBoolean();
            CheckNumber = _reader.ReadString();
            if (_reader.ReadBoolean()) OrderRemarksTypeId = _reader.ReadInt32();
            if (_reader.ReadBoolean()) OrderFormFieldsPromptId = _reader.ReadInt32();
            if (_reader.ReadBoolean()) Department = new OrderDepartment(_reader);
            Number = _reader.ReadString();
            IsTemplate = _reader.ReadBoolean();
            RowState = state;
        }
        /// <summary>
        /// Создать копию
        /// </summary>
        public OftenUsedOrderRemark GetCopy()
        {
            // Being shallow, the copy keeps the Id and row state and shares the Department object
            // with the original.
            return (OftenUsedOrderRemark)Clone();
        }

        /// <summary>
        /// Копирование
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Записать изменения
        /// </summary>
        public virtual void CommitChanges(OftenUsedOrderRemark edit)
        {
            // Every data field is copied, Id included, through the setters; the edited remark's
            // Department object is shared rather than copied, and its row state is not copied.
            OftenUsedOrderRemarkId = edit.OftenUsedOrderRemarkId;
            RemarkName = edit.RemarkName;
            RemarkText = edit.RemarkText;
            BelongToPlan = edit.BelongToPlan;
            CheckNumber = edit.CheckNumber;
            OrderRemarksTypeId = edit.OrderRemarksTypeId;
            OrderFormFieldsPromptId = edit.OrderFormFieldsPromptId;
            Department = edit.Department;
            Number = edit.Number;
            IsTemplate = edit.IsTemplate;
        }
    }
}
