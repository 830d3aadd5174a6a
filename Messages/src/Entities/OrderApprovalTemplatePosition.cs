/*
 * Holds one line of an approval template: the customer, user login, department and place in the
 * sequence, with display names carried alongside. Template id, customer, user, department and Sort
 * go through SetState with the old value, while Id and the three display names are plain
 * properties. Write and Read share one layout, and Read restores the row state last.
 */
using System.Data;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class OrderApprovalTemplatePosition : BaseDataClass
    {
        private int _orderApprovalTemplateId;
        private int _custId;
        private string _user;
        private int _sort;
        private int? _departmentId;


        public bool IsNew
        {
            get
            {
                // A negative Id means new regardless of row state; both non-stream constructors
                // set Id to -1.
                return this.RowState == DataRowState.Added || Id < 0;
            }
        }

        public override bool IsChanged
        {
            get
            {
                // Any row state other than Unchanged, or a negative Id, counts as a change: a
                // position read with state Unchanged and Id 12 gives false, while one with Id -1
                // gives true even in state Unchanged. The template's IsChanged relies on this for
                // its stored, unchanged case.
                return this.RowState != DataRowState.Unchanged || Id < 0;
            }
        }

        public bool IsDeleted
        {
            get
            {
                return this.RowState == DataRowState.Deleted;
            }
        }



        /// <summary>
        /// Идентификатор согласования
        /// </summary>
        public int Id { get; set; }


        /// <summary>
        /// Идентификатор шаблона согласования
        /// </summary>

        public int OrderApprovalTemplateId
        {
            get { return _orderApprovalTemplateId; }
            set
            {
                this.SetState(value, _orderApprovalTemplateId);
                _orderApprovalTemplateId = value;
            }
        }

        /// <summary>
        /// Идентификатор согласовывающего (он же логин)
        /// </summary>

        public string User
        {
            get { return _user; }
            set
            {
                this.SetState(value, _user);
                _user = value;
            }
        }

        /// <summary>
        /// Идентификатор контрагента(согласовывающего)
        /// </summary>

        public int CustId
        {
            get { return _custId; }
            set
            {
                this.SetState(value, _custId);
                _custId = value;
            }
        }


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
        /// Наименование контрагента(Согласовывающего) - не обязательное зананчение (для удобства работы)
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// Ф.И.О владельца учётной записи - не обязательное зананчение (для удобства работы)
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Наименование подразделения - не обязательное зананчение (для удобства работы)
        /// </summary>
        public string DepartmentName { get; set; }


        #region Constructors
        public OrderApprovalTemplatePosition(Stream stream)
        {
            Read(stream);
        }

        public OrderApprovalTemplatePosition()
        {
            // The row state is set before the tracked setters run; -1 fills every id and Sort, and
            // DepartmentId and the display names stay null.
            RowState = DataRowState.Added;
            Id = -1;
            CustId = -1;
            OrderApprovalTemplateId = -1;
            User = "";
            Sort = -1;
        }
        public OrderApprovalTemplatePosition(
            int orderApprovalTemplateId,
            int custId,
            string user,
            int sort)
        {
            // Only the tracked values are taken; the display names and DepartmentId are left null,
            // and Write turns null names into empty strings.
            RowState = DataRowState.Added;
            Id = -1;
            OrderApprovalTemplateId = orderApprovalTemplateId;
            CustId = custId;
            User = user;
            Sort = sort;
        }
        #endregion Constructors



        #region methods

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            // Layout: row state, Id, template id, CustId, CustomerName, User, UserName, Sort, then
            // DepartmentId as a presence flag plus value and finally DepartmentName; Read must
            // consume exactly this sequence.
            _writer.Write((int)_rowState);

            _writer.Write(Id);
            _writer.Write(OrderApprovalTemplateId);
            _writer.Write(CustId);
            _writer.Write(CustomerName ?? string.Empty);
            _writer.Write(User ?? string.Empty);
            _writer.Write(UserName ?? string.Empty);
            _writer.Write(Sort);
            _writer.Write(DepartmentId != null);
            // A null DepartmentId writes one false byte and nothing else, while 7 writes true
            // followed by a four-byte int.
            if (DepartmentId != null) _writer.Write((int)DepartmentId);
            _writer.Write(DepartmentName ?? string.Empty);
        }

        public override sealed void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);

            // The state from the stream is kept aside and applied last, after the setters below
            // have called SetState, so it is the state that remains.
            var state = (DataRowState)_reader.ReadInt32();

            Id = _reader.ReadInt32();

            OrderApprovalTemplateId = _reader.ReadInt32();

            CustId = _reader.ReadInt32();

            CustomerName = _reader.ReadString();

            User = _reader.ReadString();

            UserName = _reader.ReadString();

            Sort = _reader.ReadInt32();

            // With a false flag DepartmentId is not assigned, so it keeps its current value, which
            // is null for an instance built from a stream.
            if (_reader.ReadBoolean())
                DepartmentId = _reader.ReadInt32();

            DepartmentName = _reader.ReadString();

            RowState = state;
        }

        #endregion methods
    }

}
