/*
 * Represents one lot of an order: its number, name and sum plus lists of placing plans, order
 * positions and placing attributes, with a state that tracks whether the lot is added, changed or
 * deleted. A lot is built empty, from a data reader row, or from a binary stream. Write emits the
 * layout the stream constructor reads, and child objects are written and read in place within the
 * same stream. AddParameters and FillParameters bind the four scalar fields to an OleDb command in
 * the order of the placeholders in ParametersDeclaration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Orders
{
    [DataContract]
    public class OrderLot : Velvotra.Serialization.ISerializable
    {
        #region Constructors

        public OrderLot()
        {
            _state = UnitState.Added;
        }
        #endregion Конструкторы

        #region Fields
        [DataMember(Name = "_state")]
        private UnitState _state;
        [DataMember(Name = "_id")]
        private Int32? _id;
        [DataMember(Name = "_number")]
        private Int32 _number;
        [DataMember(Name = "_name")]
        private String _name;
        [DataMember(Name = "_sum")]
        private Decimal _sum;
        /// <summary>
        /// The four ? placeholders are bound by position, so their order (ID, Number, Name, Sum)
        /// must match the order in which AddParameters adds the parameters.
        /// </summary>
        [DataMember(Name = "ParametersDeclaration")]
        public String ParametersDeclaration = @"
            DECLARE @ID int; SET @ID = ?;
            DECLARE @Number int; SET @Number = ?;
            DECLARE @Name varchar(8000); SET @Name = ?;
            DECLARE @Sum decimal(20, 2); SET @Sum = ?;";
        [DataMember(Name = "_plan")]
        private List<PlacingPlan> _plan = new List<PlacingPlan>();
        [DataMember(Name = "_positions")]
        private List<OrderPosition> _positions = new List<OrderPosition>();
        [DataMember(Name = "_attributes")]
        private List<PlacingAttribute> _attributes = new List<PlacingAttribute>();
        #endregion Переменные

        #region Properties

        [DataMember(Name = "State")]
        public UnitState State
        {
            get { return _state; }
            private set { }
        }
        [DataMember(Name = "ID")]
        public Int32? ID
        {
            get { return _id; }
            // Unlike the other setters, assigning the id does not mark the lot as changed.
            set
            {
                _id = value;
            }
        }

        [DataMember(Name = "Number")]
        public Int32 Number
        {
            get { return _number; }
            set
            {
                _number = value;
                ChangeState();
            }
        }

        [DataMember(Name = "Name")]
        public String Name
        {
            get { return _name; }
            set
            {
                _name = value;
                ChangeState();
            }
        }
        [DataMember(Name = "PositionsSum")]
        public Decimal PositionsSum
        {
            // Sums only positions not marked deleted. For example, positions of 100 and 50, with
            // the 50 one deleted, give 100.
            get { return _positions.Where(pos => pos.State != UnitState.Deleted).Sum(pos => pos.Sum); }
            private set { }
        }

        [DataMember(Name = "Sum")]
        public Decimal Sum
        {
            get { return _sum; }
            set
            {
                _sum = value;
                ChangeState();
            }
        }

        /// <summary>
        /// Имеет ли хоть одна позиция лота, не помеченная удаленной, признак UsedInCompetitions
        /// </summary>
        [DataMember(Name = "HasUsedInCompetitionsPositions")]
        public Boolean HasUsedInCompetitionsPositions
        {
            get { return _positions.Where(pos => pos.State != UnitState.Deleted).Any(pos => pos.UsedInCompetitions); }
            private set { }
        }

        public void Delete()
        {
            // Marks every position deleted before marking the lot. The positions stay in the list,
            // so Write still writes them.
            DeleteAllPositions();
            _state = UnitState.Deleted;
        }

        [DataMember(Name = "Plan")]
        public List<PlacingPlan> Plan
        {
            get { return (_plan); }
            private set { }
        }
        [DataMember(Name = "Positions")]
        public List<OrderPosition> Positions
        {
            get { return (_positions); }
            private set { }
        }
        [DataMember(Name = "Attributes")]
        public List<PlacingAttribute> Attributes
        {
            get { return (_attributes); }
            private set { }
        }

        [DataMember(Name = "HasChanges")]
        public Boolean HasChanges
        {
            get
            {
                // Any state other than Unchanged counts as a change, so Added and Deleted lots
                // report true. Otherwise the lot asks each position; plans and attributes are not
                // consulted.
                if (_state != UnitState.Unchanged)
                    return true;
                if (_positions.Any(pos => pos.HasChanges))
                    return true;
                return false;
            }
            private set { }
        }

        private void DeleteAllPositions()
        {
            foreach (OrderPosition position in _positions)
            {
                position.Delete();
            }
        }
        #endregion Свойства

        #region Serialization Members
        /// <summary>
        /// Reads the layout written by Write: a flag byte whose bit 0x01 says an id follows and
        /// whose bit 0x02 says a name follows, then the number, the optional name, the sum, three
        /// count-prefixed child lists and, last, the state. A missing id or name stays null.
        /// </summary>
        public OrderLot(
            Stream stream)
        {
            Byte[] bf = new Byte[1];
            BinaryReader reader = new BinaryReader(stream);
            bf[0] = reader.ReadByte();

            if ((bf[0] & 0x01) != 0)
                _id = reader.ReadInt32();
            _number = reader.ReadInt32();
            if ((bf[0] & 0x02) != 0)
                _name = reader.ReadString();
            _sum = reader.ReadDecimal();

            // Each child reads itself from the same stream, so its reader must consume exactly
            // what its own Write produced.
            for (Int32 i = reader.ReadInt32(); i > 0; i--)
            {
                _plan.Add(new PlacingPlan(
                    stream));
            }

            for (Int32 i = reader.ReadInt32(); i > 0; i--)
            {
                _positions.Add(new OrderPosition(
                    stream));
            }

            for (Int32 i = reader.ReadInt32(); i > 0; i--)
            {
                _attributes.Add(new PlacingAttribute(
                    stream));
            }

            _state = (UnitState)reader.ReadInt32();
        }
        /// <summary>
        /// Reads columns by position, so the query must return ID, Number, Name and Sum as its
        /// first four columns. A null column leaves its field at the default (null id or name, 0
        /// number or sum), and the state is not set here.
        /// </summary>
        public OrderLot(
            DbDataReader reader)
        {
            if (!reader.IsDBNull(0))
                _id = reader.GetInt32(0);
            if (!reader.IsDBNull(1))
                _number = reader.GetInt32(1);
            if (!reader.IsDBNull(2))
                _name = reader.GetString(2);
            if (!reader.IsDBNull(3))
                _sum = reader.GetDecimal(3);
        }

        public void Write(Stream stream)
        {
            Byte[] bf = new Byte[1];

            // For example, id 7 with a null name gives a flag byte of 0x01, and with both present
            // it is 0x03.
            if (_id != null)
                bf[0] |= 0x01;
            if (_name != null)
                bf[0] |= 0x02;

            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(bf[0]);

            if (_id != null)
                writer.Write((Int32)_id);
            writer.Write(_number);
            if (_name != null)
                writer.Write(_name);

            writer.Write(_sum);

            writer.Write((Int32)_plan.Count);
            for (Int32 i = 0; i < _plan.Count; i++)
            {
                _plan[i].Write(stream);
            }

            writer.Write((Int32)_positions.Count);
            for (Int32 i = 0; i < _positions.Count; i++)
            {
                _positions[i].Write(stream);
            }

            writer.Write((Int32)_attributes.Count);
            for (Int32 i = 0; i < _attributes.Count; i++)
            {
                _attributes[i].Write(stream);
            }

            writer.Write((Int32)_state);
        }

        public void AddParameters(
            OleDbCommand command)
        {
            command.Parameters.Add(new OleDbParameter("@ID", OleDbType.Integer));
            command.Parameters.Add(new OleDbParameter("@Number", OleDbType.Integer));
            command.Parameters.Add(new OleDbParameter("@Name", OleDbType.VarChar, 8000));
            command.Parameters.Add(new OleDbParameter("@Sum", OleDbType.Decimal));
        }

        /// <summary>
        /// Looks the parameters up by name, so AddParameters must already have been called on the
        /// same command. A null id or name is sent as DBNull.
        /// </summary>
        public void FillParameters(
            OleDbCommand command)
        {
            if (_id == null)
                command.Parameters["@ID"].Value = DBNull.Value;
            else
                command.Parameters["@ID"].Value = (Int32)_id;
            command.Parameters["@Number"].Value = _number;
            if (_name == null)
                command.Parameters["@Name"].Value = DBNull.Value;
            else
                command.Parameters["@Name"].Value = _name;
            command.Parameters["@Sum"].Value = _sum;
        }
        #endregion Методы

        #region Internal Members
        /// <summary>
        /// Only an Unchanged lot becomes Changed. Added and Deleted states are kept, so editing a
        /// new lot leaves it Added.
        /// </summary>
        private void ChangeState()
        {
            if (_state == UnitState.Unchanged)
                _state = UnitState.Changed;
        }
        #endregion Секция internal
    }
}
