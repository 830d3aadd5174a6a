/*
 * Holds an approval record for an order: which customer and user approve it, in which sequence,
 * for which department and by what expected date, plus the decision and a comment. Seven
 * properties hand the new and the old value to SetState before storing; the rest, including Id,
 * OrderId, the display names and the flags, are plain properties. Write and Read define one binary
 * layout that must stay in step field by field. CreateEditingCopy and CommitChanges let a copy be
 * edited and its values carried back onto the original.
 */
using System;
using System.Data;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class OrderApproval: BaseDataClass
    {
        private int _custId;
        private bool? _isApproved;
        private string _comment;
        private string _userId;
        private int _sort;
        private int? _departmentId;
        private DateTime? _expectedApprovalDate;


        /// <summary>
        /// Идентификатор согласования
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Идентификатор заказа
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// Идентификатор контрагента(согласовывающего)
        /// </summary>

        public int CustomerId
        {
            get { return _custId; }
            set
            {
                // SetState receives the new value and the still-unchanged old one, so it must run
                // before the field is overwritten; the other tracked setters follow the same
                // pattern.
                this.SetState(value, _custId);
                _custId = value;
            }
        }


        /// <summary>
        /// Наименование контрагента(Согласовывающего) - не обязательное зананчение (для удобства работы)
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// Одобрен ли заказ - null - не принято решение, true - да, false - нет
        /// </summary>

        public bool? IsApproved
        {
            get { return _isApproved; }
            set
            {
                this.SetState(value, _isApproved);
                _isApproved = value;
            }
        }

        /// <summary>
        /// Коментарии согласовывающего по заказу
        /// </summary>

        public string Comment
        {
            get { return _comment; }
            set
            {
                this.SetState(value, _comment);
                _comment = value;
            }
        }

        /// <summary>
        /// Идентификатор согласовывающего (он же логин)
        /// </summary>

        public string UserId
        {
            get { return _userId; }
            set
            {
                this.SetState(value, _userId);
                _userId = value;
            }
        }


        /// <summary>
        /// Ф.И.О владельца учётной записи - не обязательное зананчение (для удобства работы)
        /// </summary>
        public string UserName { get; set; }


        /// <summary>
        /// Порядок выполнения согласования
        /// </summary>
        public int Sort
        {
            get { return _sort; }
            set
            {
                this.SetState(value, _sort);
                _sort = value;
            }
        }

        /// <summary>
        /// Идентификатор подразделения
        /// </summary>
        public int? DepartmentId
        {
            get { return _departmentId; }
            set
            {
                this.SetState(value, _departmentId);
                _departmentId = value;
            }
        }

        /// <summary>
        /// Краткое наименование подразделения
        /// </summary>
        public string DepartmentName { get; set; }

        /// <summary>
        /// Ожидаемая дата согласования - используется для почтовый уведомлений
        /// </summary>
        public DateTime? ExpectedApprovalDate
        {
            get { return _expectedApprovalDate; }
            set
            {
                this.SetState(value, _expectedApprovalDate);
                _expectedApprovalDate = value;
            }
        }

        /// <summary>
        ///признак актуального согласующего или не актуального ( не актуальный, если от него нет необходимости в согласовании изза других изменений в заказе)
        /// </summary>
        public bool Actual { get; set; }

        public bool FromOrderHead { get; set; }
        public int? NationalProjectId { get; set; }
        public int? InvestProgrammId { get; set; }

        public bool IsNew
        {
            get
            {
                // A negative Id makes the record new whatever its row state; the parameterless
                // constructor leaves Id at 0, so there only the Added state makes it new.
                return this.RowState == DataRowState.Added || Id < 0;
            }
        }

        public bool IsDeleted
        {
            get
            {
                return this.RowState == DataRowState.Deleted;
            }
        }


        #region Constructors

        /// <summary>
        /// The row state is set to Added before the tracked setters run, and strings start empty
        /// rather than null.
        /// </summary>
        public OrderApproval()
        {
            RowState = DataRowState.Added;
            Comment = string.Empty;
            DepartmentName = string.Empty;
            UserId = string.Empty;
            UserName = string.Empty;
            Actual = true;
        }

        /// <summary>
        /// The parameterless constructor does not run here, so no empty strings or Actual = true
        /// are set before Read assigns from the stream.
        /// </summary>
        public OrderApproval(Stream stream)
        {
            Read(stream);
        }

        #endregion Constructors



        #region methods


        public override void Write(Stream stream)
        {
            // Layout: row state, Id, OrderId, CustomerId, three strings, Sort and Actual, then
            // InvestProgrammId, FromOrderHead, NationalProjectId, DepartmentId, DepartmentName and
            // ExpectedApprovalDate; Read consumes the same sequence, so a new field must go into
            // both at the same place.
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            _writer.Write(OrderId);
            _writer.Write(CustomerId);
            _writer.Write(CustomerName ?? string.Empty);
            _writer.Write(UserId ?? string.Empty);
            _writer.Write(UserName ?? string.Empty);
            _writer.Write(Sort);

            _writer.Write(Actual);
            // Each nullable value is written as a presence flag followed by the value only when
            // present; for example a null InvestProgrammId takes a single false byte, while 42
            // takes true followed by four bytes.
            _writer.Write(InvestProgrammId != null);
            if (InvestProgrammId != null)
            {
                _writer.Write((int)InvestProgrammId);
            }
            _writer.Write(FromOrderHead);
            _writer.Write(NationalProjectId != null);
            if (NationalProjectId != null)
            {
                _writer.Write((int)NationalProjectId);
            }
            _writer.Write(DepartmentId != null);
            if (DepartmentId != null)
            {
                _writer.Write((int)DepartmentId);
            }
            _writer.Write(DepartmentName ?? string.Empty);
            _writer.Write(ExpectedApprovalDate != null);
            if (ExpectedApprovalDate != null)
            {
                // Only the ticks are stored, so the DateTimeKind is lost and the value read back
                // is Unspecified.
                _writer.Write(((DateTime)ExpectedApprovalDate).Ticks);
            }
        }

        public override sealed void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);

            // The state is held in a local and applied only at the end, so whatever SetState does
            // with the row state while the setters below run, the state read from the stream is
            // the one left.
            var state = (DataRowState)_reader.ReadInt32();

            Id = _reader.ReadInt32();

            OrderId = _reader.ReadInt32();

            CustomerId = _reader.ReadInt32();

            CustomerName = _reader.ReadString();

            UserId = _reader.ReadString();

            UserName = _reader.ReadString();

            Sort = _reader.ReadInt32();

            Actual = _reader.ReadBoolean();
            // When a flag is false the property is not assigned, so on a fresh instance it stays
            // null and on a reused instance it keeps its earlier value.
            if (_reader.ReadBoolean())
            {
                InvestProgrammId = _reader.ReadInt32();
            }

            FromOrderHead = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
            {
                NationalProjectId = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
                DepartmentId = _reader.ReadInt32();

            DepartmentName = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                ExpectedApprovalDate = new DateTime(_reader.ReadInt64());
            }

            RowState = state;
        }

        /// <summary>
        /// Создаёт копию себя
        /// </summary>
        public OrderApproval CopyData()
        {
            // The copy starts from the parameterless constructor with row state Added before the
            // base CopyData runs; nothing here sets the state afterwards.
            var copy = new OrderApproval();
            this.CopyData(this, copy);
            return copy;
        }

        /// <summary>
        /// сохраняет изменения, перенося их из аргумента editing
        /// </summary>
        /// <param name="editing"></param>
        public void CommitChanges(OrderApproval editing)
        {
            // Values go through the setters, so each tracked property compares the edited value
            // with the current one; the edited copy's row state is not carried over.
            Id = editing.Id;
            OrderId = editing.OrderId;
            CustomerId = editing.CustomerId;
            CustomerName = editing.CustomerName;
            UserId = editing.UserId;
            UserName = editing.UserName;
            Sort = editing.Sort;
            Actual = editing.Actual;
            InvestProgrammId = editing.InvestProgrammId;
            FromOrderHead = editing.FromOrderHead;
            NationalProjectId = editing.NationalProjectId;
            DepartmentId = editing.DepartmentId;
            DepartmentName = editing.DepartmentName;
            ExpectedApprovalDate = editing.ExpectedApprovalDate;
        }

        /// <summary>
        /// Создаёт копию себя для последующего редактирования
        /// </summary>
        public OrderApproval CreateEditingCopy()
        {
            var copy = new OrderApproval();
            this.CopyData(this, copy);
            // Unlike CopyData(), the editing copy takes the source's row state instead of keeping
            // the Added state its constructor gave it.
            copy.RowState = RowState;

            return copy;
        }
        #endregion methods
    }    
}
