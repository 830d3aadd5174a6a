/*
 * Represents one qualifier entry of a dogovor, with code, year, sum, summary text and budget type.
 * It also keeps a State that marks the entry as added, changed, deleted or unchanged for whoever
 * saves it. The value and DataRow constructors mark a new entry Added. The stream constructor and
 * Write share one binary layout that embeds the nested TypeBudget behind a presence flag and
 * stores State as an int. AcceptChanges copies another instance's values into this one and moves
 * State to Changed unless it is still Added.
 */
namespace Velvotra.Messages.Entities
{
    using Serialization;
    using System;
    using System.Data;
    using System.IO;
    using System.Runtime.Serialization;
    using ISerializable = Velvotra.Serialization.ISerializable;

    [DataContract]
    public class DogovorQualifier : ISerializable
    {
        /// <summary>
        /// Конструктор класса
        /// </summary>
        public DogovorQualifier()
        {
        }

        public DogovorQualifier(int dogovorId)
        {
            this._dogovorId = dogovorId;
            this._code = String.Empty;
            this.State = UnitState.Added;
        }

        public DogovorQualifier(int dogovorId, string code)
        {
            this._dogovorId = dogovorId;
            this._code = code;
            this.State = UnitState.Added;
        }

        public DogovorQualifier(int dogovorId, string code, int year)
        {
            this._dogovorId = dogovorId;
            this._code = code;
            this._year = year;
            this.State = UnitState.Added;
        }

        public DogovorQualifier(int dogovorId, string code, int year, decimal sum)
        {
            this._dogovorId = dogovorId;
            this._code = code;
            this._year = year;
            this._summ = sum;
            this.State = UnitState.Added;
        }

        /// <summary>
        /// Builds an entry from a row with the columns QualifierCode, Year, Summ, TypeBudget_Id and
        /// TypeBudget_Text. A null code column turns into an empty string through DBNull.ToString,
        /// while Year, Summ and TypeBudget_Id go through Convert and must hold numeric values. The
        /// entry is marked Added and its Id stays at -1.
        /// </summary>
        public DogovorQualifier(int dogovorId, DataRow row)
        {
            this._dogovorId = dogovorId;
            this._code = row["QualifierCode"].ToString();
            this._year = Convert.ToInt32(row["Year"]);
            this._summ = Convert.ToDecimal(row["Summ"]);
            this._typeBudgetId = Convert.ToInt32(row["TypeBudget_Id"]);
            this.TypeBudget = new TypeBudget(_typeBudgetId, row["TypeBudget_Text"].ToString(), 1, true);
            this.State = UnitState.Added;
        }

        /// <summary>
        /// Write and the stream constructor must list the fields in the same order. _code and
        /// _rezume go through BinaryWriter.Write(string), which throws on null, so both must be
        /// non-null when writing.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_dogovorId);
            writer.Write(_year);
            writer.Write(_summ);
            writer.Write(_code);
            writer.Write(_rezume);
            writer.Write(_typeBudgetId);
            // The flag lets the reader tell a missing TypeBudget from a present one. When it is
            // true, TypeBudget writes its own bytes straight onto the same stream, between this
            // object's fields.
            writer.Write(this.TypeBudget != null);
            if (this.TypeBudget != null)
                this.TypeBudget.Write(stream);
            writer.Write((int)this.State);
        }

        public DogovorQualifier(Stream stream)
        {
            var reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            _dogovorId = reader.ReadInt32();
            _year = reader.ReadInt32();
            _summ = reader.ReadDecimal();
            _code = reader.ReadString();
            _rezume = reader.ReadString();
            _typeBudgetId = reader.ReadInt32();
            // On false the property is set to null, replacing the new TypeBudget from its
            // initializer; on true TypeBudget reads its own bytes from the current stream
            // position.
            this.TypeBudget = reader.ReadBoolean() ? new TypeBudget(stream) : null;
            this.State = (UnitState)reader.ReadInt32();
        }
        #region Свойства

        [DataMember(Name = "_id")]
        private int _id = -1;

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "_dogovorId")]
        private int _dogovorId = -1;

        [DataMember(Name = "DogovorId")]
        public int DogovorId
        {
            get { return _dogovorId; }
            set { _dogovorId = value; }
        }

        [DataMember(Name = "_year")]
        private int _year = DateTime.Now.Year;

        [DataMember(Name = "Year")]
        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }

        [DataMember(Name = "_summ")]
        private decimal _summ;

        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get { return _summ; }
            set { _summ = value; }
        }

        [DataMember(Name = "_code")]
        private string _code = string.Empty;

        [DataMember(Name = "Code")]
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        // Тип бюджета

        [DataMember(Name = "_typeBudgetId")]
        private int _typeBudgetId;

        [DataMember(Name = "TypeBudgetId")]
        public int TypeBudgetId
        {
            get { return _typeBudgetId; }
            set { _typeBudgetId = value; }
        }

        [DataMember(Name = "TypeBudget")]
        public TypeBudget TypeBudget { get; set; } = new TypeBudget();

        [DataMember(Name = "_rezume")]
        private string _rezume = String.Empty;

        [DataMember(Name = "Rezume")]
        public string Rezume
        {
            get { return _rezume; }
            set { _rezume = value; }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        #endregion Свойства

        #region Юнит методы

        /// <summary>
        /// Only changes State; no field values are cleared.
        /// </summary>
        public void Delete()
        {
            this.State = UnitState.Deleted;
        }

        public void SetChanged()
        {
            this.State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            this.State = UnitState.Unchanged;
        }

        #endregion Юнит методы

        /// <summary>
        /// Copies every value, including Id, from the given entry. TypeBudget is copied by
        /// reference, so both entries then share one TypeBudget object. An Added entry stays Added,
        /// and any other state, Deleted or Unchanged included, becomes Changed. For example, a
        /// Deleted entry is no longer marked for deletion after this call.
        /// </summary>
        public void AcceptChanges(DogovorQualifier qualifier)
        {
            _id = qualifier.Id;
            _dogovorId = qualifier.DogovorId;
            _year = qualifier.Year;
            _summ = qualifier.Summ;
            _code = qualifier.Code;
            _rezume = qualifier.Rezume;
            _typeBudgetId = qualifier.TypeBudgetId;
            TypeBudget = qualifier.TypeBudget;
            if (State != UnitState.Added)
            {
                SetChanged();
            }
        }
    }
}
