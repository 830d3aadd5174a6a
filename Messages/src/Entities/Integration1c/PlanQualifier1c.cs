/*
 * Holds one qualifier of a plan position: its year, allocated sum, budget type, flags and six
 * classification code parts, plus a State marking it added, changed, deleted or unchanged. It can
 * be built empty, from a plan position and sum, from a Limit whose sum caps the allocation, or
 * from a binary stream. Write emits fields in exactly the order the stream constructor reads them,
 * so the two must change together. Code joins the six parts when read and hands a full code to
 * Utils.SplitQualifier when set, together with Year, so Year must be set before Code. GetCopy
 * builds a duplicate through that same path.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Integration1с
{
    /// <summary>Квалификатор для позиции плана в интеграции с 1С</summary>
    [DataContract]
    public class PlanQualifier1c : Velvotra.Serialization.ISerializable, IQualifier
    {
        #region Fields

        /// <summary>
        /// -1 is the value an object built without a stream keeps here; GetCopy sets it again on
        /// every copy.
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id = -1;
        [DataMember(Name = "_planPosId")]
        private int _planPosId = -1;
        /// <summary>
        /// Year defaults to the current year from the local clock at construction, so objects made
        /// on either side of New Year get different defaults.
        /// </summary>
        [DataMember(Name = "_year")]
        private int _year = DateTime.Now.Year;
        [DataMember(Name = "_summ")]
        private decimal _summ = 0;
        [DataMember(Name = "_typeBudgetText")]
        private string _typeBudgetText = string.Empty;
        [DataMember(Name = "_typeBudget")]
        private int _typeBudget = 0;
        [DataMember(Name = "_noUsingSum")]
        private bool _noUsingSum = false;
        [DataMember(Name = "_codeDop")]
        private string _codeDop = string.Empty;
        [DataMember(Name = "_unFundingSumm")]
        private decimal _unFundingSumm = 0;
        /// <summary>
        /// Economy is the only nullable field. Its binary form carries a presence flag, so null
        /// round-trips as null.
        /// </summary>
        [DataMember(Name = "_economy")]
        private decimal? _economy = null;

        #endregion

        #region Properties

        /// <summary>Идентификатор квалификатора</summary>
        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>Идентификатор позиции плана</summary>
        [DataMember(Name = "PlanPosId")]
        public int PlanPosId
        {
            get { return _planPosId; }
            set { _planPosId = value; }
        }

        /// <summary>Выделенный год</summary>
        [DataMember(Name = "Year")]
        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }

        /// <summary>Выделенная сумма</summary>
        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get { return _summ; }
            set { _summ = value; }
        }
        /// <summary>Код заказчика</summary>
        [DataMember(Name = "CustomerCode")]
        public string CustomerCode { get; set; }

        /// <summary>Функциональная классификация расходов</summary>
        [DataMember(Name = "FunctionalClassification")]
        public string FunctionalClassification { get; set; }

        /// <summary>Целевая статья</summary>
        [DataMember(Name = "TargetArticle")]
        public string TargetArticle { get; set; }

        /// <summary>Группа (подгруппа) видов расхода</summary>
        [DataMember(Name = "CostsType")]
        public string CostsType { get; set; }

        /// <summary>Перечень и коды видов операций (КОСГУ)</summary>
        [DataMember(Name = "Kosgu")]
        public string Kosgu { get; set; }

        /// <summary>Дополнительная классификация (направления расходования целевых средств)</summary>
        [DataMember(Name = "AdditionalClassification")]
        public string AdditionalClassification { get; set; }

        /// <summary>Полный код квалификатора</summary>
        [DataMember(Name = "Code")]
        public string Code
        {
            get
            {
                // String concatenation treats null parts as empty, so a qualifier with no parts
                // yields an empty Code rather than null; for example, the parts "01", null and
                // "02" give "0102".
                return CustomerCode + FunctionalClassification + TargetArticle + CostsType + Kosgu + AdditionalClassification;
            }
            set
            {
                // The split is given the current Year, so assign Year before Code. The Limit
                // constructor and GetCopy both follow that order.
                Velvotra.Common.Utils.SplitQualifier(value, Year, this);
            }
        }

        /// <summary>Код типа бюджета, по которому выделяются ассигнования</summary>
        [DataMember(Name = "TypeBudget")]
        public int TypeBudget
        {
            get { return _typeBudget; }
            set { _typeBudget = value; }
        }

        /// <summary>Название типа бюджета по которому выделяются ассигнования</summary>
        [DataMember(Name = "TypeBudgetText")]
        public string TypeBudgetText
        {
            get { return _typeBudgetText; }
            set { _typeBudgetText = value; }
        }

        [DataMember(Name = "NoUsingSum")]
        public bool NoUsingSum
        {
            get { return _noUsingSum; }
            set { _noUsingSum = value; }
        }

        [DataMember(Name = "CodeDop")]
        public string CodeDop
        {
            get { return _codeDop; }
            set { _codeDop = value; }
        }

        /// <summary>Сумма не финансируемых ласс из ('ОбщегоРаспределенного')</summary>
        [DataMember(Name = "UnFundingSumm")]
        public decimal UnFundingSumm
        {
            get { return _unFundingSumm; }
            set { _unFundingSumm = value; }
        }

        /// <summary>Экономия лимитов на закупки, выделенная по итогам конкурса</summary>
        [DataMember(Name = "Economy")]
        public decimal? Economy
        {
            get { return _economy; }
            set { _economy = value; }
        }
        /// <summary>Признак редактируемости/удаления квалификатора</summary>
        [DataMember(Name = "State")]
        public UnitState State { get; set; }
        #endregion Properties

        #region IStateEditable Members
        /// <summary>Пометить квалификатор как удаляемый</summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        /// <summary>Пометить квалификатор как изменённый</summary>
        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        /// <summary>Пометить квалификатор как неизменный</summary>
        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }
        #endregion IStateEditable Members

        #region Serialization

        #region Constructors
        /// <summary>Квалификатор для позиции плана в интеграции с 1С</summary>
        public PlanQualifier1c()
        {
        }

        /// <summary>Квалификатор для позиции плана в интеграции с 1С</summary>
        /// <param name="planPosId">Идентификатор позиции плана</param>
        /// <param name="sum">Выделенная сумма</param>
        public PlanQualifier1c(int planPosId, decimal sum)
        {
            // The sum is stored as given, with no cap, unlike the Limit constructor.
            _planPosId = planPosId;
            _summ = sum;
            _unFundingSumm = 0;
            // New qualifiers built from arguments start as Added; the empty constructor leaves
            // State at its default value.
            State = UnitState.Added;
        }

        /// <summary>Квалификатор для позиции плана в интеграции с 1С</summary>
        /// <param name="limit">Лимит бюджетных ассигнований, из которого была произведена выборка суммы для квалификатора</param>
        /// <param name="planPosId">Идентификатор позиции плана</param>
        /// <param name="sum">Выделенная сумма</param>
        public PlanQualifier1c(Limit limit, int planPosId, decimal sum)
        {
            _planPosId = planPosId;
            // The sum is capped by the limit: asking for 150 against a limit of 100 stores 100,
            // while asking for 80 stores 80.
            _summ = sum > limit.Sum ? limit.Sum : sum;
            // Year is set before Code so that SplitQualifier sees the limit's year, not the
            // current one.
            _year = limit.Year;
            Code = limit.QualifierCode;
            _typeBudget = limit.TypeBudget;
            _typeBudgetText = limit.TypeBudgetText;
            _unFundingSumm = 0;
            State = UnitState.Added;
        }

        /// <summary>Квалификатор для позиции плана в интеграции с 1С</summary>
        /// <param name="stream">Поток данных для инициализации</param>
        public PlanQualifier1c(Stream stream)
        {
            // The fields are reset to their defaults before reading. Every one except _economy is
            // then overwritten from the stream.
            _id = -1;
            _planPosId = -1;
            DateTime now = DateTime.Now;
            _year = now.Year;
            _typeBudgetText = string.Empty;
            _codeDop = string.Empty;

            BinaryReader reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            _planPosId = reader.ReadInt32();
            _year = reader.ReadInt32();
            _summ = reader.ReadDecimal();
            _typeBudget = reader.ReadInt32();
            _typeBudgetText = reader.ReadString();
            _noUsingSum = reader.ReadBoolean();
            _codeDop = reader.ReadString();
            _unFundingSumm = reader.ReadDecimal();
            // Economy is read only when its flag is true; otherwise it keeps the null from its
            // initializer.
            if (reader.ReadBoolean())
            {
                _economy = reader.ReadDecimal();
            }
            // The six code parts are read straight into their properties rather than through Code,
            // so SplitQualifier does not run and the order relative to Year does not matter here.
            CustomerCode = reader.ReadString();
            FunctionalClassification = reader.ReadString();
            TargetArticle = reader.ReadString();
            CostsType = reader.ReadString();
            Kosgu = reader.ReadString();
            AdditionalClassification = reader.ReadString();

            // State travels as the int value of the enum, matching the cast in Write.
            State = (UnitState) reader.ReadInt32();
        }
        #endregion Constructors

        /// <summary>Записать состояние объекта в поток</summary>
        /// <param name="stream">Поток для записи</param>
        public void Write(Stream stream)
        {
            // The layout must stay in step with the stream constructor field by field: ints,
            // decimals, BinaryWriter length-prefixed strings, a flag before Economy, then the six
            // code parts and State.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_planPosId);
            writer.Write(_year);
            writer.Write(_summ);
            writer.Write(_typeBudget);
            // Null strings are written as empty, so they come back from the stream as empty
            // strings, never null.
            writer.Write(_typeBudgetText ?? "");
            writer.Write(_noUsingSum);
            writer.Write(_codeDop ?? "");
            writer.Write(_unFundingSumm);
            writer.Write(_economy.HasValue);
            if (_economy.HasValue)
            {
                writer.Write(_economy.Value);
            }
            writer.Write(CustomerCode ?? "");
            writer.Write(FunctionalClassification ?? "");
            writer.Write(TargetArticle ?? "");
            writer.Write(CostsType ?? "");
            writer.Write(Kosgu ?? "");
            writer.Write(AdditionalClassification ?? "");

            writer.Write((int) State);
        }
        #endregion Serialization

        /// <summary>
        /// Returns a copy with _id reset to -1 that keeps the source's State unless a state other
        /// than Undefined is passed; for example, GetCopy(UnitState.Added) gives an Added copy of a
        /// Deleted source. The six code parts come from splitting the source's joined Code, not
        /// from copying each property.
        /// </summary>
        public PlanQualifier1c GetCopy(UnitState state = UnitState.Undefined)
        {
            // The initializer assigns _year before Code, so the split runs with the source's Year.
            return new PlanQualifier1c()
            {
                _year = this.Year,
                Code = this.Code,
                _codeDop = this.CodeDop,
                _noUsingSum = this.NoUsingSum,
                _planPosId = this.PlanPosId,
                _summ = this.Summ,
                _typeBudget = this.TypeBudget,
                _typeBudgetText = this.TypeBudgetText,
                _unFundingSumm = this._unFundingSumm,
                _economy = this._economy,
                State = state == UnitState.Undefined ? this.State : state,
                _id = -1
            };
        }
    }
}
