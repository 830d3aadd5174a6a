/*
 * Represents one budget classification line of a plan position for a year. It holds a sum, an
 * unfunded sum, an optional economy, a budget type, an extra code and a six-part code kept in
 * separate string properties. The combined code getters concatenate those parts. Their setters
 * pass the string to Utils.SplitQualifier together with Year, so Year must be set before a code is
 * assigned. State marks the line's edit status. Write and the stream constructor carry the same
 * fields in the same order, and GetCopy produces a duplicate without an Id.
 */
using System;
using System.Runtime.Serialization;
using System.IO;

using Velvotra.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Plan.Plan2014
{
    [DataContract]
    public class PlanQualifier : ISerializable, IQualifier
    {
        #region Поля
        [DataMember(Name = "_id")]
        private int _id = -1;
        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "_planPosId")]
        private int _planPosId = -1;
        [DataMember(Name = "PlanPosId")]
        public int PlanPosId
        {
            get { return _planPosId; }
            set { _planPosId = value; }
        }

        /// <summary>
        /// Defaults to the current calendar year at construction; the stream constructor and
        /// GetCopy overwrite it.
        /// </summary>
        [DataMember(Name = "_year")]
        private int _year = DateTime.Now.Year;
        [DataMember(Name = "Year")]
        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }

        [DataMember(Name = "_summ")]
        private decimal _summ = 0;
        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get { return _summ; }
            set { _summ = value; }
        }

        
        [DataMember(Name = "CustomerCode")]
        public string CustomerCode { get; set; }

        [DataMember(Name = "FunctionalClassification")]
        public string FunctionalClassification { get; set; }

        [DataMember(Name = "TargetArticle")]
        public string TargetArticle { get; set; }

        [DataMember(Name = "CostsType")]
        public string CostsType { get; set; }

        [DataMember(Name = "Kosgu")]
        public string Kosgu { get; set; }

        [DataMember(Name = "AdditionalClassification")]
        public string AdditionalClassification { get; set; }

        /// <summary>
        /// The getter joins only the first four parts, leaving out Kosgu and
        /// AdditionalClassification. Null parts concatenate as empty, so CustomerCode "01",
        /// FunctionalClassification "02", TargetArticle null and CostsType "03" give "010203".
        /// </summary>
        [DataMember(Name = "GeneralCode")]
        public string GeneralCode
        {
            get { return CustomerCode + FunctionalClassification + TargetArticle + CostsType; }
            set { Velvotra.Common.Utils.SplitQualifier(value, Year, this); }
        }

        /// <summary>
        /// The full code is the concatenation of all six parts. Setting it splits the value by
        /// Year, so assignment order matters. In GetCopy, _year is assigned before Code, so the
        /// split sees the copied year.
        /// </summary>
        [DataMember(Name = "Code")]
        public string Code
        {
            get 
            {
                return CustomerCode + FunctionalClassification + TargetArticle + CostsType + Kosgu  + AdditionalClassification;
            }
            set 
            {
                Velvotra.Common.Utils.SplitQualifier(value, Year, this);
            }
        }

        /// <summary>
        /// Id типа бюджета
        /// </summary>
        [DataMember(Name = "_typeBudget")]
        private int? _typeBudget = 0;
        /// <summary>
        /// The field starts at 0 rather than null. The stream constructor keeps that 0 when the
        /// stored flag says there is no value, so a null TypeBudget that is written out reads back
        /// as 0.
        /// </summary>
        [DataMember(Name = "TypeBudget")]
        public int? TypeBudget
        {
            get { return _typeBudget; }
            set { _typeBudget = value; }
        }

        /// <summary>
        /// Наименование типа бюджета
        /// </summary>
        [DataMember(Name = "_typeBudgetText")]
        private string _typeBudgetText = string.Empty;
        [DataMember(Name = "TypeBudgetText")]
        public string TypeBudgetText
        {
            get { return _typeBudgetText; }
            set { _typeBudgetText = value; }
        }

        [DataMember(Name = "_noUsingSum")]
        private bool _noUsingSum = false;
        [DataMember(Name = "NoUsingSum")]
        public bool NoUsingSum
        {
            get { return _noUsingSum; }
            set { _noUsingSum = value; }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }


        [DataMember(Name = "_codeDop")]
        private string _codeDop = string.Empty;
        [DataMember(Name = "CodeDop")]
        public string CodeDop
        {
            get { return _codeDop; }
            set { _codeDop = value; }
        }

        [DataMember(Name = "_unFundingSumm")]
        private decimal _unFundingSumm = 0;
        [DataMember(Name = "UnFundingSumm")]
        public decimal UnFundingSumm
        {
            get { return _unFundingSumm; }
            set { _unFundingSumm = value; }
        }

        [DataMember(Name = "_economy")]
        private decimal? _economy = null;
        [DataMember(Name = "Economy")]
        public decimal? Economy
        {
            get { return _economy; }
            set { _economy = value; }
        }

        /// <summary>
        /// NationalProjectId, NotFromPurchase and NationalProject have no DataMember attribute, so
        /// data-contract serialization skips them; only the binary stream and GetCopy carry them.
        /// </summary>
        private int? _nationalProjectId;
        public int? NationalProjectId
        {
            get { return _nationalProjectId; }
            set { _nationalProjectId = value; }
        }

        public bool NotFromPurchase { get; set; }

        public bool IsDeleted
        {
            get { return State == UnitState.Deleted; }
        }

        public string NationalProject { get; set; }
        #endregion

        #region Методы

        /// <summary>
        /// Only flags the line; IsDeleted reports this state.
        /// </summary>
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
        #endregion

        public PlanQualifier() { }

        /// <summary>
        /// Creates an Added line with Id -1, the given position and sum, and a zero unfunded sum;
        /// Year takes the current year and the code parts stay null.
        /// </summary>
        public PlanQualifier(int planPosId, decimal sum)
        {
            _planPosId = planPosId;
            _summ = sum;
            _unFundingSumm = 0;
            State = UnitState.Added;
        }

        public PlanQualifier(Stream stream)
        {
            // These defaults mirror the field initializers. The reads below replace id, position
            // and year, but budget type and economy keep their defaults when their presence flag
            // is false.
            _id = -1;
            _planPosId = -1;
            var dt = DateTime.Now;
            _year = dt.Year;
            _typeBudget = 0;
            _typeBudgetText = string.Empty;
            _codeDop = string.Empty;

            var reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            _planPosId = reader.ReadInt32();
            _year = reader.ReadInt32();
            _summ = reader.ReadDecimal();
            // A nullable value is stored as a boolean presence flag, followed by the value only
            // when the flag is true; economy and the national project use the same pattern.
            if (reader.ReadBoolean())
            {
                _typeBudget = reader.ReadInt32();
            }
            _typeBudgetText = reader.ReadString();
            _noUsingSum = reader.ReadBoolean();
            _codeDop = reader.ReadString();
            _unFundingSumm = reader.ReadDecimal();

            if (reader.ReadBoolean())
            {
                _economy = reader.ReadDecimal();
            }

            CustomerCode = reader.ReadString();
            FunctionalClassification = reader.ReadString();
            TargetArticle = reader.ReadString();
            CostsType = reader.ReadString();
            Kosgu = reader.ReadString();
            AdditionalClassification = reader.ReadString();
            NotFromPurchase = reader.ReadBoolean();

            // The national project name is stored only together with its id, so Write drops a name
            // that has no id.
            if (reader.ReadBoolean())
            {
                _nationalProjectId = reader.ReadInt32();
                NationalProject = reader.ReadString();
            }
            // State comes last, as an Int32 cast back to UnitState.
            State = (UnitState) reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_planPosId);
            writer.Write(_year);
            writer.Write(_summ);
            writer.Write(_typeBudget.HasValue);
            if (_typeBudget.HasValue)
            {
                writer.Write(_typeBudget.Value);
            }
            // Null strings are written as empty strings, so after a round trip they read back as
            // empty rather than null.
            writer.Write(_typeBudgetText ?? string.Empty);
            writer.Write(_noUsingSum);
            writer.Write(_codeDop ?? string.Empty);
            writer.Write(_unFundingSumm);
            writer.Write(_economy.HasValue);
            if (_economy.HasValue)
            {
                writer.Write(_economy.Value);
            }

            writer.Write(CustomerCode ?? string.Empty);
            writer.Write(FunctionalClassification ?? string.Empty);
            writer.Write(TargetArticle ?? string.Empty);
            writer.Write(CostsType ?? string.Empty);
            writer.Write(Kosgu ?? string.Empty);
            writer.Write(AdditionalClassification ?? string.Empty);
            writer.Write(NotFromPurchase);
            writer.Write(_nationalProjectId.HasValue);
            if (_nationalProjectId.HasValue)
            {
                writer.Write(_nationalProjectId.Value);
                writer.Write(NationalProject ?? string.Empty);
            }
            writer.Write((int)State);
        }

        /// <summary>
        /// Undefined keeps the source's State and any other value replaces it: GetCopy() on a
        /// Changed line gives Changed, and GetCopy(UnitState.Added) gives Added. The copy's Id is
        /// -1. Its six code parts are not copied one by one but come from assigning the joined Code
        /// to the new instance.
        /// </summary>
        public PlanQualifier GetCopy(UnitState state = UnitState.Undefined)
        {
            return new PlanQualifier()
                       {
                           _year = Year,
                           Code = Code,
                           _codeDop = CodeDop,
                           _noUsingSum = NoUsingSum,
                           _planPosId = PlanPosId,
                           _summ = Summ,
                           _typeBudget = TypeBudget,
                           _typeBudgetText =  TypeBudgetText,
                           _unFundingSumm = _unFundingSumm,
                           _economy = _economy,
                           State = state == UnitState.Undefined ? State : state,
                           _id = -1,
                           NotFromPurchase = NotFromPurchase,
                           _nationalProjectId = _nationalProjectId,
                           NationalProject = NationalProject
                       };
        }


    }
}
