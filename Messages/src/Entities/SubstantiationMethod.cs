/*
 * Holds one substantiation method with row-state tracking, plus the cross-links in
 * DiffMethodBases, which it keeps in step with itself. Setting Id rewrites the ParentId of every
 * link, IsChanged and ApplyChanges also cover the links, and CommitChanges merges links by
 * MethodType. Delete resets most values and drops the links, but Revert only restores RowState.
 * The binary layout writes RowState, then the scalar fields in a fixed order, then the link
 * collection, and Read consumes them in that order.
 */
using Velvotra.Common;
using Velvotra.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities
{
	public class SubstantiationMethod : BaseDataClass
	{
		/// <summary>
		/// AddDiffMethodBases and CommitChanges look links up by MethodType and take the first
		/// match; Read replaces the whole list with the one from the stream.
		/// </summary>
		public List<SubstantiationDiffMethodCrossLink> DiffMethodBases { get; set; } = new List<SubstantiationDiffMethodCrossLink>();

        /// <summary>
        /// New instances start as Added; the stream constructor takes RowState from the data
        /// instead.
        /// </summary>
        public SubstantiationMethod()
        {
            RowState = DataRowState.Added;
        }

        public Int32 HolderId { get; set; }

		private Int32 _id;
		public Int32 Id
		{
			get
			{
				return _id;
			}
			set
			{
                // Propagation runs over the list present at this moment. During Read, Id is set
                // before the links are read, so the links loaded afterwards keep the ParentId
                // stored with them.
                SetState(_id, value);
                
                foreach (SubstantiationDiffMethodCrossLink spcl in DiffMethodBases)
                    spcl.ParentId = value;
                
                _id = value;
			}
		}

        private SubstantiationMethodType _methodType;

        /// <summary>
        /// Тип обоснования.
        /// </summary>
        public SubstantiationMethodType MethodType
		{
			get
			{
				return _methodType;
			}
			set
			{
                SetState(_methodType, value);
                _methodType = value;
			}
		}

        /// <summary>
        /// Имя типа обоснования.
        /// </summary>
        public String MethodTypeName { get; set; }

		private Int32? _methodSudTypeId;

		/// <summary>
		/// Способ закупки. AUC = 9 или COL = 7.
		/// </summary>
		public Int32? MethodSudTypeId
		{
			get
			{
				return _methodSudTypeId;
			}
			set
			{
				SetState(_methodSudTypeId, value);
				_methodSudTypeId = value;
			}
		}

		private Int32? _foundationId;

		/// <summary>
		/// Основание.
		/// </summary>
		public Int32? FoundationId
		{
			get
			{
				return _foundationId;
			}
			set
			{
                SetState(_foundationId, value);
				_foundationId = value;
			}
		}

		private DateTime? _reportDate;

        public DateTime? ReportDate
        {
			get
			{
				return _reportDate;
			}
			set
			{
                SetState(_reportDate, value);
				_reportDate = value;
			}
        }

		private Int32 _requestNumber;

		/// <summary>
		/// Номер заявки.
		/// </summary>
		public Int32 RequestNumber
		{
			get
			{
				return _requestNumber;
			}
			set
			{
                SetState(_requestNumber, value);
				_requestNumber = value;
			}
		}

		private String _requestNumberErc;

		/// <summary>
		/// Номер заявки в ЕРС.
		/// </summary>
		public String RequestNumberErc
		{
			get
			{
				return _requestNumberErc;
			}
			set
			{
                SetState(_requestNumberErc, value);
				_requestNumberErc = value;
			}
		}

        private Decimal _creditSum;

        /// <summary>
        /// сумма для проверки кредитоспособности
        /// </summary>
        public Decimal CreditSum
        {
            get
            {
                return _creditSum;
            }
            set
            {
                SetState(_creditSum, value);
                _creditSum = value;
            }
        }

        private Decimal _interestRate;

        /// <summary>
        /// процентная ставка
        /// </summary>
        public Decimal InterestRate
        {
            get
            {
                return _interestRate;
            }
            set
            {
                SetState(_interestRate, value);
                _interestRate = value;
            }
        }

        private Boolean _withoutWholesaleCoefficient;

        /// <summary>
        /// Признак «Без применения среднеоптового коэффициента»
        /// </summary>
        public Boolean WithoutWholesaleCoefficient
        {
            get
            {
                return _withoutWholesaleCoefficient;
            }
            set
            {
                SetState(_withoutWholesaleCoefficient, value);
                _withoutWholesaleCoefficient = value;
            }
        }

        private Boolean _withoutPurchase;

        /// <summary>
        /// Признак "Закупка не проводилась"
        /// </summary>
        public Boolean WithoutPurchase
        {
            get
            {
                return _withoutPurchase;
            }
            set
            {
                SetState(_withoutPurchase, value);
                _withoutPurchase = value;
            }
        }

        /// <summary>
        /// Первоначальная (нмцк)
        /// </summary>
        public Decimal TotalSum { get; set; }

        /// <summary>
        /// Поиск
        /// </summary>
        public String PositionNames { get; set; }

        private Boolean _repeatTrade;

        /// <summary>
        /// Признак "повторный аукцион"
        /// </summary>
        public Boolean RepeatTrade
        {
            get
            {
                return _repeatTrade;
            }
            set
            {
                SetState(_repeatTrade, value);
                _repeatTrade = value;
            }
        }

        private Int32? _tradeCount;

        /// <summary>
        /// Количество торгов
        /// </summary>
        public Int32? TradeCount
        {
            get
            {
                return _tradeCount;
            }
            set
            {
                SetState(_tradeCount, value);
                _tradeCount = value;
            }
        }

        /// <summary>
        /// Тип расчёта:
        ///     true - рубли
        ///     false - проценты
        ///     
        /// (сериализуется. Не вводится пользователем. Система определяет тип расчёта при сохранении экономии)
        /// </summary>
        private Boolean _calculationType;
        public Boolean CalculationType
        {
            get => _calculationType;
            set
            {
                SetState(_calculationType, value);
                _calculationType = value;
            }
        }

        /// <summary>
        /// Версия расчёта (СМР):
        ///     0 - первый
        ///     1 - + ОКПД\Ред. проекта\вспомогательные
        ///     2 - + вид работ для "Рассчитанной стоимости"
        /// </summary>
        private Int32 _calculationVersion;
        public Int32 CalculationVersion
        {
            get => _calculationVersion;
            set
            {
                SetState(_calculationVersion, value);
                _calculationVersion = value;
            }
        }

        /// <summary>
        /// Состояние кнопки "Рассчитать стоимость" (СМР):
        ///     2 - стоимость рассчитана
        ///     1 - требуется перерасчёт
        ///     0 - не рассчитано (ещё ни разу не нажималась кнопка)    
        /// </summary>
        private Int32 _calculationState;
        public Int32 CalculationState
        {
            get => _calculationState;
            set
            {
                SetState(_calculationState, value);
                _calculationState = value;
            }
        }

        public Boolean IsAdded { get => RowState == DataRowState.Added; }
        public Boolean IsDeleted { get => RowState == DataRowState.Deleted; }
        public Boolean IsNew { get => RowState == DataRowState.Added || Id < 0; }

        /// <summary>
        /// DrugPurchase methods get 10 when SystemUUID.IsBuriatRepublic is true; every other
        /// combination gets 2.
        /// </summary>
        public int InterPriceRounding => this.MethodType != SubstantiationMethodType.DrugPurchase ? 2 : (Velvotra.Common.SystemUUID.IsBuriatRepublic ? 10 : 2);

        /// <summary>
        /// A method counts as changed when its own fields changed or any link did, so editing only
        /// a link still marks the method changed.
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                if (base.IsChanged)
                    return true;
                return DiffMethodBases.Any(p => p.IsChanged);
            }
        }

        /// <summary>
        /// Applies changes to the method first and then to each link.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            foreach (SubstantiationDiffMethodCrossLink sd in DiffMethodBases)
                sd.ApplyChanges();
        }

        /// <summary>
        /// RowState is assigned after CopyData because the constructor makes the copy Added.
        /// </summary>
        public SubstantiationMethod CreateEditingCopy()
        {
            SubstantiationMethod methodN = new SubstantiationMethod();

            this.CopyData(this, methodN);

            methodN.RowState = this.RowState;

            return methodN;
        }

        /// <summary>
        /// Scalar fields are copied first through their setters. Id goes through the Id setter, so
        /// the existing links get the new ParentId before the merge below.
        /// </summary>
        public void CommitChanges(SubstantiationMethod method)
        {
            Id = method.Id;
            HolderId = method.HolderId;
            MethodType = method.MethodType;
            MethodTypeName = method.MethodTypeName;
            MethodSudTypeId = method.MethodSudTypeId;
            FoundationId = method.FoundationId;
            CreditSum = method.CreditSum;
            InterestRate = method.InterestRate;
            ReportDate = method.ReportDate;
            RequestNumber = method.RequestNumber;
            RequestNumberErc = method.RequestNumberErc;
            WithoutWholesaleCoefficient = method.WithoutWholesaleCoefficient;
            WithoutPurchase = method.WithoutPurchase;
			TotalSum = method.TotalSum;
			PositionNames = method.PositionNames;
            RepeatTrade = method.RepeatTrade;
            TradeCount = method.TradeCount;
            CalculationType = method.CalculationType;
            CalculationVersion = method.CalculationVersion;
            CalculationState = method.CalculationState;

            // Links are paired by MethodType, and each matched source link is removed from
            // method.DiffMethodBases, so the argument's list is used up. For example, with local
            // links {A, B} and source links {B, C}: A stays as it is, B is updated from the source
            // B, and the source list is left holding {C}.
            foreach (SubstantiationDiffMethodCrossLink spcl in DiffMethodBases)
            {
                SubstantiationDiffMethodCrossLink methSrc = method.DiffMethodBases.FirstOrDefault(p => p.MethodType == spcl.MethodType);
                if (methSrc == null)
                    continue;
                spcl.CommitChanges(methSrc);
                // пометить, что этот метод уже скопирован (т.к. к нему привязано обоснование по нему)
                method.DiffMethodBases.Remove(methSrc);
            }

            // Whatever is left in the source is copied into new links and appended, so in the
            // example C is added and the result is {A, B, C}. Local links with no match in the
            // source are never removed.
            foreach (SubstantiationDiffMethodCrossLink spcl in method.DiffMethodBases)
            {
                SubstantiationDiffMethodCrossLink spclN = new SubstantiationDiffMethodCrossLink();
                spclN.CommitChanges(spcl);
                DiffMethodBases.Add(spclN);
            }
        }

        /// <summary>
        /// The links are cleared and the values reset after base.Delete. Id, HolderId, MethodType,
        /// MethodTypeName and the three Calculation fields are kept.
        /// </summary>
        public override void Delete()
        {
            base.Delete();
            
            DiffMethodBases.Clear();

            MethodSudTypeId = null;
            FoundationId = null;
            CreditSum = 0;
            InterestRate = 0;
            ReportDate = null;
            RequestNumber = 0;
            RequestNumberErc = String.Empty;
            WithoutWholesaleCoefficient = false;
            WithoutPurchase = false;
            TotalSum = 0;
            PositionNames = String.Empty;
            RepeatTrade = false;
            TradeCount = null;
        }
        /// <summary>
        /// Only RowState is changed back: to Added for a negative Id, otherwise to Unchanged. The
        /// links and values cleared by Delete are not restored.
        /// </summary>
        public void Revert()
        {
            if (RowState == DataRowState.Deleted)
                RowState = Id < 0 ? DataRowState.Added : DataRowState.Unchanged;
        }

        #region BinarySerialization
        public SubstantiationMethod(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        /// <summary>
        /// Null strings are written as empty strings. ReportDate is written by IOUtils.Write and
        /// read back by IOUtils.ReadDateTime, so these two calls must stay paired.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write((Int32)RowState);

            writer.Write(Id);
            writer.Write(HolderId);
            writer.Write((Int32)MethodType);
            writer.Write(MethodTypeName ?? String.Empty);
            writer.Write(MethodSudTypeId.HasValue);
            if (MethodSudTypeId.HasValue)
                writer.Write(MethodSudTypeId.Value);
            writer.Write(FoundationId.HasValue);
            if (FoundationId.HasValue)
                writer.Write(FoundationId.Value);
            writer.Write(CreditSum);
            writer.Write(InterestRate);
            writer.Write(ReportDate.HasValue);
            if (ReportDate.HasValue)
                IOUtils.Write(writer, ReportDate.Value);
            writer.Write(RequestNumber);
            writer.Write(RequestNumberErc ?? String.Empty);
            writer.Write(WithoutWholesaleCoefficient);
			writer.Write(WithoutPurchase);
			writer.Write(TotalSum);
            writer.Write(PositionNames ?? String.Empty);
            writer.Write(RepeatTrade);
            writer.Write(TradeCount.HasValue);
            if (TradeCount.HasValue)
                writer.Write(TradeCount.Value);
            writer.Write(CalculationType);
            writer.Write(CalculationVersion);
            writer.Write(CalculationState);

            // The links go last, after CalculationState, and Read takes them at the same point.
            SetCollectionToStream(DiffMethodBases, writer);
        }

        public override void Read(BinaryReader reader)
        {
            // RowState is read first but assigned last, so the stored state replaces whatever
            // state the setters leave while the fields are filled.
            DataRowState rs = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();
            HolderId = reader.ReadInt32();
            MethodType = (SubstantiationMethodType)reader.ReadInt32();
            MethodTypeName = reader.ReadString();
            if (reader.ReadBoolean())
                MethodSudTypeId = reader.ReadInt32();
            if (reader.ReadBoolean())
                FoundationId = reader.ReadInt32();
            CreditSum = reader.ReadDecimal();
            InterestRate = reader.ReadDecimal();
            if (reader.ReadBoolean())
                ReportDate = IOUtils.ReadDateTime(reader);
            RequestNumber = reader.ReadInt32();
            RequestNumberErc = reader.ReadString();
            WithoutWholesaleCoefficient = reader.ReadBoolean();
            WithoutPurchase = reader.ReadBoolean();
            TotalSum = reader.ReadDecimal();
            PositionNames = reader.ReadString();
            RepeatTrade = reader.ReadBoolean();
            if (reader.ReadBoolean())
                TradeCount = reader.ReadInt32();

            CalculationType = reader.ReadBoolean();
            CalculationVersion = reader.ReadInt32();
            CalculationState = reader.ReadInt32();
            
            // Replaces the list rather than adding to it, so links present before Read are
            // discarded.
            DiffMethodBases = GetCollectionFromStream<SubstantiationDiffMethodCrossLink>(reader);

            RowState = rs;
        }
        #endregion

        /// <summary>
        /// Adds a link for the method type or updates the existing one. A link of that type only
        /// gets the new DiffMethodBaseId; otherwise a new link with ParentId set to the current Id
        /// is added. Calling it twice for the same type, first with 5 and then with null, leaves a
        /// single link whose base id is null.
        /// </summary>
        public void AddDiffMethodBases(SubstantiationMethodType diffMethodType, Int32? diffMethodBaseId)
        {
            SubstantiationDiffMethodCrossLink lnk = DiffMethodBases.FirstOrDefault(p => p.MethodType == diffMethodType);
            if (lnk == null)
            {
                lnk = new SubstantiationDiffMethodCrossLink()
                {
                    MethodType = diffMethodType,
                    ParentId = Id,
                    DiffMethodBaseId = diffMethodBaseId
                };
                DiffMethodBases.Add(lnk);
            }
            else
            {
                lnk.DiffMethodBaseId = diffMethodBaseId;
            }
        }

        /// <summary>
        /// Returns the enum name of MethodType.
        /// </summary>
        public override String ToString()
        {
            return MethodType.ToString();
        }
    }
}
