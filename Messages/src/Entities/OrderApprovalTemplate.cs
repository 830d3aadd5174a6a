/*
 * Holds a named approval template for one customer with its list of positions, and treats the
 * template and its positions as one unit: IsChanged looks into the positions, ApplyChanges passes
 * down to them, and Write and Read put the positions after the template's own fields. Name and
 * CustId go through SetState; Id, CustomerName and Positions are plain properties.
 */
using System.Data;
using System.IO;
using Velvotra.Serialization;
using System.Linq;
using System.Collections.Generic;
namespace Velvotra.Messages.Entities
{
    public class OrderApprovalTemplate: BaseDataClass
    {
        private string _name;
        private int _custId;


        public bool IsNew
        {
            get
            {
                // A negative Id marks the template as new regardless of row state; both
                // constructors without a stream set Id to -1.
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

        public int Id { get; set; }



        public string Name
        {
            get { return _name; }
            set
            {
                this.SetState(value, _name);
                _name = value;
            }
        }


        public int CustId
        {
            get { return _custId; }
            set
            {
                this.SetState(value, _custId);
                _custId = value;
            }
        }

        public string CustomerName { get; set; }

        public override bool IsChanged
        {
            get
            {
                // A stored, unchanged template counts as changed only if a position does; for
                // example Id 5 with one position of Id -1 gives true, and an empty list gives
                // false. Any other row state, or a negative Id, always counts as a change.
                if (this.RowState == DataRowState.Unchanged && Id >= 0)
                    return Positions.Any(p => p.IsChanged);

                return true;
            }
        }


        public List<OrderApprovalTemplatePosition> Positions { get; set; } = new List<OrderApprovalTemplatePosition>();


        #region Constructors

        public OrderApprovalTemplate(Stream stream)
        {
            Read(stream);
        }

        public OrderApprovalTemplate()
        {
            RowState = DataRowState.Added;
            Id = -1;
            CustId = -1;
            Name = "";
            CustomerName = "";
            Positions = Positions ?? new List<OrderApprovalTemplatePosition>();
        }

        public OrderApprovalTemplate(int custId, string custName,
            List<OrderApprovalTemplatePosition> positions)
        {
            RowState = DataRowState.Added;
            Id = -1;
            CustId = custId;
            Name = "";
            CustomerName = custName;
            // A given list is kept by reference, not copied, so later changes to it show in the
            // template; null becomes an empty list.
            Positions = positions ?? new List<OrderApprovalTemplatePosition>();
        }
        #endregion Constructors



        #region methods

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            _writer.Write(CustId);
            _writer.Write(CustomerName ?? string.Empty);
            _writer.Write(Name ?? string.Empty);
            // Positions follow the header fields and are read back by GetCollectionFromStream in
            // Read, so both must stay at the same place in the layout.
            this.SetCollectionToStream(Positions, stream);
        }

        public override sealed void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);

            var state = (DataRowState)_reader.ReadInt32();

            Id = _reader.ReadInt32();

            CustId = _reader.ReadInt32();

            CustomerName = _reader.ReadString();

            Name = _reader.ReadString();

            Positions = this.GetCollectionFromStream<
                OrderApprovalTemplatePosition>(stream);

            // Set last so that the state read from the stream, not whatever the SetState calls
            // above left, is the one that remains.
            RowState = state;
        }

        public override void ApplyChanges()
        {
            // The template itself is handled first, then each position, so one call covers both
            // levels.
            base.ApplyChanges();

            foreach (var position in Positions)
                position.ApplyChanges();
        }
        #endregion methods
    }
}
