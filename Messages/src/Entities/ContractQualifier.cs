/*
 * Describes one qualifier row attached to a contract, tracks its own edit status through State,
 * and copies itself to and from a binary stream. Ids start at -1, the text fields start empty, and
 * year, month, payment year and payment month start at the local clock's current values. The
 * three-argument constructor marks a new row Added and fills the type label from the type id.
 * After that, Delete, SetChanged and SetUnchanged move State, and the stream constructor restores
 * whatever State was written.
 */
using System;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractQualifier : ISerializable
    {
        [DataMember]
        int _id = -1;

        [DataMember]
        int _contractsId = -1;

        /// <summary>
        /// The year and month come from DateTime.Now when the object is created, so objects built
        /// on either side of a month boundary get different defaults.
        /// </summary>
        [DataMember]
        int _year = System.DateTime.Now.Year;

        [DataMember]
        int _month = System.DateTime.Now.Month;

        [DataMember]
        decimal _summ = 0;

        [DataMember]
        string _code = string.Empty;

        [DataMember]
        int _typeId = 0;

        [DataMember]
        string _typeText = string.Empty;
        
        [DataMember]
        string _rezume = string.Empty;

        [DataMember]
        int _paymentYear = System.DateTime.Now.Year;

        [DataMember]
        int _paymentMonth = System.DateTime.Now.Month;
                
        [DataMember(Name = "Id")]
        public int Id { get { return _id; } set { _id = value; } }

        [DataMember(Name = "ContractsId")]
        public int ContractsId
        {
            get { return _contractsId; }
            set { _contractsId = value; }
        }

        [DataMember(Name = "Year")]
        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }

        [DataMember(Name = "Month")]
        public int Month
        {
            get { return _month; }
            set { _month = value; }
        }

        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get { return _summ; }
            set { _summ = value; }
        }

        [DataMember(Name = "Code")]
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        [DataMember(Name = "TypeId")]
        public int TypeId
        {
            get { return _typeId; }
            set { _typeId = value; }
        }

        [DataMember(Name = "TypeText")]
        public string TypeText
        {
            get { return _typeText; }
            set { _typeText = value; }
        }

        [DataMember(Name = "Rezume")]
        public string Rezume
        {
            get { return _rezume; }
            set { _rezume = value; }
        }

        [DataMember(Name = "PaymentYear")]
        public int PaymentYear
        {
            get { return _paymentYear; }
            set { _paymentYear = value; }
        }

        [DataMember(Name = "PaymentMonth")]
        public int PaymentMonth
        {
            get { return _paymentMonth; }
            set { _paymentMonth = value; }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public ContractQualifier() { }

        public ContractQualifier(int contractsId, int typeId, string code)
        {
            _contractsId = contractsId;
            _typeId = typeId;

            // Ids 5 and 15 give the first label and ids 2 and 12 give the second. For any other
            // id, such as 7, _typeText stays empty. Both checks always run, but no id can match
            // both.
            if (typeId == 5 || typeId == 15)
            {
                _typeText = "бюджетные средства";
            }
                
            if (typeId == 2 || typeId == 12)
            {
                _typeText = "внебюджетные средства";
            }
                
            _code = code;

            // Of the three constructors, only this one sets State to Added.
            State = UnitState.Added;
        }

        public ContractQualifier(Stream stream)
        {
            this._id = -1;
            this._contractsId = -1;
            this._year = System.DateTime.Now.Year;
            this._month = System.DateTime.Now.Month;
            this._code = string.Empty;
            this._typeText = string.Empty;
            this._rezume = string.Empty;
            this._paymentYear = System.DateTime.Now.Year;
            this._paymentMonth = System.DateTime.Now.Month;


            // Fields must be read in exactly the order Write emits them. A new field has to go at
            // the same position in both methods, or every later value is misread.
            BinaryReader reader = new BinaryReader(stream);

            _id = reader.ReadInt32();
            _contractsId = reader.ReadInt32();
            _year = reader.ReadInt32();
            _month = reader.ReadInt32();
            _summ = reader.ReadDecimal();
            _code = reader.ReadString();
            _typeId = reader.ReadInt32();
            _typeText = reader.ReadString();
            _rezume = reader.ReadString();
            _paymentYear = reader.ReadInt32();
            _paymentMonth = reader.ReadInt32();

            // State travels as its integer value, and the cast accepts any integer without
            // checking that a matching UnitState member exists.
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_id);
            writer.Write(_contractsId);
            writer.Write(_year);
            writer.Write(_month);
            writer.Write(_summ);
            writer.Write(_code);
            writer.Write(_typeId);
            writer.Write(_typeText);
            writer.Write(_rezume);
            writer.Write(_paymentYear);
            writer.Write(_paymentMonth);

            writer.Write((int)State);
        }
    }
}
