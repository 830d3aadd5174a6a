using System;
using System.Collections.Generic;
using System.IO;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages.Orders
{
    /// <summary>
    /// (* The new OrderRemark record type *)
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class OrderRemarksType : BaseDataClass, IEquatable<OrderRemarksType>, ICloneable, ISerializableListItem, ISerializable
    {
        #region Variables
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [System.Runtime.Serialization.DataMember(Name = "Id")]
        public int? Id { get; set; }

        private string _text;
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        [System.Runtime.Serialization.DataMember(Name = "Text")]
        public string Text
        {
            get { return _text; }
            set
            {
                this.SetState(value, _text);
                _text = value;
            }
        }

        private bool _actual;
        /// <summary>
        /// Gets or sets the actual.
        /// Actual tells if this is a selectable row for external codes.
        /// </summary>
        /// <value>
        /// The actual.
        /// </value>
        [System.Runtime.Serialization.DataMember(Name = "Actual")]
        public bool Actual
        {
            get { return _actual; }
            set
            {
                this.SetState(value, _actual);

                _actual = value;
            }
        }

        private string _orderRemarksStandardText;
        /// <summary>
        /// Gets or sets the order remarks standard text.
        /// </summary>
        /// <value>
        /// The order remarks standard text.
        /// </value>
        public string OrderRemarksStandardText
        {
            get
            {
                return _orderRemarksStandardText;
            }
            set
            {
                this.SetState(value, _orderRemarksStandardText);
                _orderRemarksStandardText = value;
            }
        }

        private List<int> _orderPromptIds;
        /// <summary>
        /// Gets or sets the order prompt ids.
        /// </summary>
        /// <value>
        /// The order prompt ids.
        /// </value>
        public List<int> OrderPromptIds
        {
            get
            {
                return _orderPromptIds;
            }
            set
            {
                this.SetState(value, _orderPromptIds);
                _orderPromptIds = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is new.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is new; otherwise, <c>false</c>.
        /// </value>
        public bool IsNew
        {
            // An Added row state or a missing or negative Id both count as new. For example, Id =
            // -3 is new, Id = null is new (read as -1), and Id = 5 is new only while RowState is
            // Added.
            get { return (RowState == System.Data.DataRowState.Added) || (Id ?? -1) < 0; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is deleted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is deleted; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeleted
        {
            get { return (RowState == System.Data.DataRowState.Deleted); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderRemarksType" /> class.
        /// </summary>
        public OrderRemarksType()
        {
            // The setters run first, and RowState is set to Added last, so whatever the setters
            // record is replaced by Added.
            Text = string.Empty;
            OrderRemarksStandardText = string.Empty;
            OrderPromptIds = new List<int>();
            Actual = true;
            RowState = System.Data.DataRowState.Added;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderRemarksType" /> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="text">The text.</param>
        /// <param name="actual">if set to <c>true</c> [actual].</param>
        public OrderRemarksType(int? id, string text, bool actual)
        {
            // RowState is not assigned here, so it stays at whatever BaseDataClass starts it at.
            // Standard text is left null.
            Id = id;
            Text = text;
            Actual = actual;
            OrderPromptIds = new List<int>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderRemarksType" /> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public OrderRemarksType(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderRemarksType" /> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public OrderRemarksType(BinaryReader reader)
        {
            // This expects a shorter layout than Write produces: an id flag with an optional
            // Int32, then the text and Actual. There is no leading row state, standard text or
            // prompt id list.
            Id = reader.ReadBoolean() ? reader.ReadInt32() : new int?();
            Text = reader.ReadString();
            Actual = reader.ReadBoolean();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Writes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public override void Write(Stream stream)
        {
            // Layout: Int32 row state, bool id flag, Int32 id only when the flag is true, text,
            // Actual, standard text, an Int32 count, then that many Int32 prompt ids. Read must
            // consume the fields in exactly this order.
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(Id.HasValue);
            if (Id.HasValue)
            {
                _writer.Write((int)Id);
            }
            // Null strings are written as empty, so they read back as empty strings rather than
            // null.
            _writer.Write(Text ?? string.Empty);
            _writer.Write(Actual);
            _writer.Write(OrderRemarksStandardText ?? string.Empty);
            // OrderPromptIds must not be null here.
            _writer.Write(OrderPromptIds.Count);
            foreach (var i in OrderPromptIds)
                _writer.Write(i);
        }

        /// <summary>
        /// Reads the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The row state is held in a local and applied only at the end, so the property
            // setters below cannot leave their own state behind.
            var rowState = (System.Data.DataRowState)_reader.ReadInt32();
            // When the flag is false, Id is left as it was. On a fresh instance that is null.
            if (_reader.ReadBoolean())
            {
                Id = _reader.ReadInt32();
            }
            Text = _reader.ReadString();
            Actual = _reader.ReadBoolean();
            OrderRemarksStandardText = _reader.ReadString();
            var count = _reader.ReadInt32();
            // Ids are appended to any list already present. When called from the stream
            // constructor the list is null, so a new one is made.
            OrderPromptIds = OrderPromptIds ?? new List<int>();
            for (int i = 0; i < count; i++)
                OrderPromptIds.Add(_reader.ReadInt32());
            // The stored row state is applied last and overrides whatever the setters recorded.
            RowState = rowState;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(OrderRemarksType other)
        {
            // Equality covers only Id, Text and Actual. Standard text and prompt ids are ignored,
            // and GetHashCode follows the same fields.
            return (other != null &&
                other.Id == Id &&
                other.Text == Text &&
                other.Actual == Actual);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // A null Id contributes -1 and a null Text hashes like an empty string, so null and
            // empty text give the same hash.
            return (Id.HasValue ? Id.GetHashCode() : -1) ^
                (Text != null ? Text.GetHashCode() : "".GetHashCode()) ^
                Actual.GetHashCode();
        }

        /// <summary>
        /// Gets a copy of this instance.
        /// </summary>
        /// <returns></returns>
        public OrderRemarksType GetCopy()
        {
            return (OrderRemarksType)Clone();
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // This is a shallow copy, so the clone shares the same OrderPromptIds list instance
            // with this object.
            return MemberwiseClone();
        }

        /// <summary>
        /// Commits the changes.
        /// </summary>
        /// <param name="edit">The edit.</param>
        public virtual void CommitChanges(OrderRemarksType edit)
        {
            // Each assignment goes through the setter, so the state is updated field by field. The
            // prompt id list is taken by reference, so both objects share it afterwards.
            Id = edit.Id;
            Text = edit.Text;
            OrderRemarksStandardText = edit.OrderRemarksStandardText;
            Actual = edit.Actual;
            OrderPromptIds = edit.OrderPromptIds;
        }

        #endregion

        #region ISerializableListItem Members
        /// <summary>
        /// Deserializes
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns></returns>
        public ISerializableListItem OutRead(Stream stream)
        {
            // This builds a new instance from the stream and leaves this one untouched.
            return new OrderRemarksType(stream);
        }
        #endregion
    }
}
