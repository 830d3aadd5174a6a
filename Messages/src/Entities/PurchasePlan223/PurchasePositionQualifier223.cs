using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan223
{
	/// <summary>
	/// Код финансирования строки плана закупок по 223
	/// </summary>
	public class PurchasePositionQualifier223 : BaseDataClass, IQualifier
	{

		private PurchasePositionQualifier223 _originalCopy;

		private PurchasePositionQualifier223 _editingCopy;

		#region Свойства
		/// <summary>
		/// Идентификатор
		/// </summary>
		public Int32 Id { get; set; }

		/// <summary>
		/// Идентификатор родительской записи
		/// </summary>
		public Int32 ParentId { get; set; }

		/// <summary>
		/// Код Финансирования
		/// </summary>
		public String Code
		{
			// The code is the six parts joined with no separator; a null part adds nothing to it.
			get { return CustomerCode+ FunctionalClassification + TargetArticle + CostsType + Kosgu + AdditionalClassification; }
			// The setter splits the value using the current Year, so Year should be set before
			// Code.
			set { Velvotra.Common.Utils.SplitQualifier(value,Year,this);}
		}

		/// <summary>
		/// 1 поз Код организации
		/// </summary>
		public String CustomerCode { get; set; }

		/// <summary>
		/// 2 поз Функциональная классификация
		/// </summary>
		public String FunctionalClassification { get; set; }

		/// <summary>
		/// 3 поз Целевая статья
		/// </summary>
		public String TargetArticle { get; set; }

		/// <summary>
		/// 4 поз Вид расходов
		/// </summary>
		public String CostsType { get; set; }

		/// <summary>
		/// 5 поз Код КОСГУ
		/// </summary>
		public String Kosgu { get; set; }

		/// <summary>
		/// 6 поз Дополнительная классификация
		/// </summary>
		public String AdditionalClassification { get; set; }


		/// <summary>
		/// Год
		/// </summary>
		public Int32? Year { get; set; }

		/// <summary>
		/// Сумма выполнения в текущем году
		/// </summary>
		public Decimal Sum { get; set; }

		/// <summary>
		/// Идентификатор типа закупки
		/// </summary>
		public Int32? BudgetTypeId { get; set; }

		/// <summary>
		/// Описание типа закупки
		/// </summary>
		public String BudgetTypeText { get; set; }

		/// <summary>
		/// Сумма на следующий год
		/// </summary>
		public Decimal? LimitSum { get; set; }

		/// <summary>
		/// Сумма в последующие года
		/// </summary>
		public Decimal? LimitBalance { get; set; }


		/// <summary>
		/// Created lazily; the private setter does nothing, so the copy can be replaced only
		/// through CreateEditingCopy.
		/// </summary>
		public PurchasePositionQualifier223 EditingCopy
		{
			get
			{
				if (_editingCopy == null)
				{
					CreateEditingCopy();
				}
				return _editingCopy;
			}
			private set { }
		}

		#endregion


		public PurchasePositionQualifier223(Stream stream)
		{
			Read(stream);
		}



		public PurchasePositionQualifier223()
		{
			// BudgetTypeId starts at 0, not null, so a new qualifier writes a present flag for it.
			BudgetTypeId = 0;
		}

		#region Для работы через бинарный поток

		/// <summary>
		/// Запись в поток
		/// </summary>
		/// <param name="stream"></param>
		public override void Write(Stream stream)
		{
			base.Write(stream);
			_writer.Write(Id);
			_writer.Write(ParentId);
			_writer.Write(CustomerCode ?? string.Empty);
			_writer.Write(FunctionalClassification ?? string.Empty);
			_writer.Write(TargetArticle ?? string.Empty);
			_writer.Write(CostsType ?? string.Empty);
			_writer.Write(Kosgu ?? string.Empty);
			_writer.Write(AdditionalClassification ?? string.Empty);
			_writer.Write(BudgetTypeId != null);
			if (BudgetTypeId != null)
			{
				_writer.Write(BudgetTypeId.Value);
			}
			_writer.Write(BudgetTypeText ?? string.Empty);

			_writer.Write(Year != null);
			if (Year != null)
			{
				_writer.Write(Year.Value);
			}
			// Sum is not nullable, so it is written with no flag; Read expects it right after the
			// Year block.
			_writer.Write(Sum);
			_writer.Write(LimitSum != null);
			if (LimitSum != null)
			{
				_writer.Write(LimitSum.Value);
			}
			_writer.Write(LimitBalance != null);

			if (LimitBalance != null)
			{
				_writer.Write(LimitBalance.Value);
			}
		}

		/// <summary>
		/// Чтение из потока
		/// </summary>
		/// <param name="stream"></param>
		public override sealed void Read(Stream stream)
		{
			base.Read(stream);
			Id = _reader.ReadInt32();
			ParentId = _reader.ReadInt32();
			CustomerCode = _reader.ReadString();
			FunctionalClassification = _reader.ReadString();
			TargetArticle = _reader.ReadString();
			CostsType = _reader.ReadString();
			Kosgu = _reader.ReadString();
			AdditionalClassification = _reader.ReadString();

			if (_reader.ReadBoolean())
			{
				BudgetTypeId = _reader.ReadInt32();
			}
			BudgetTypeText = _reader.ReadString();


			if (_reader.ReadBoolean())
			{
				Year = _reader.ReadInt32();
			}
			Sum = _reader.ReadDecimal();
			if (_reader.ReadBoolean())
			{
				LimitSum = _reader.ReadDecimal();
			}

			if (_reader.ReadBoolean())
			{
				LimitBalance = _reader.ReadDecimal();
			}

		}

		#endregion

		#region Равенство

		/// <summary>
		/// Создание копии стандартного состояния
		/// </summary>
		public void CreateOriginalCopy()
		{
			_originalCopy = GetCopy();
		}

		/// <summary>
		/// Создает копию для редактирования и помещает в нее актуальные данные
		/// </summary>
		public void CreateEditingCopy()
		{
			_editingCopy = GetCopy();
		}

		/// <summary>
		/// Получение копии текущего объекта
		/// </summary>
		/// <returns></returns>
		public PurchasePositionQualifier223 GetCopy(int? getQualifierId = null)
		{
			// When an id is given, the clone gets that id but keeps the source state and is not
			// marked Added.
			var clone = new PurchasePositionQualifier223
			{
				Id = getQualifierId ?? Id,
				ParentId = ParentId,
				BudgetTypeId = BudgetTypeId,
				BudgetTypeText = BudgetTypeText,
				LimitSum = LimitSum,
				LimitBalance = LimitBalance,
				CustomerCode = CustomerCode,
				FunctionalClassification = FunctionalClassification,
				TargetArticle = TargetArticle,
				CostsType = CostsType,
				Kosgu = Kosgu,
				AdditionalClassification = AdditionalClassification,
				Sum = Sum,
				Year = Year,
				RowState = RowState
			};
			return clone;
		}

		/// <summary>
		/// Перезапись содержимого данного подузла данными с копии подузла для редактирования
		/// </summary>
		public void CommitChanges()
		{
			// LimitSum and LimitBalance are taken from the editing copy as well.
			Id = _editingCopy.Id;
			ParentId = _editingCopy.ParentId;
			BudgetTypeId = _editingCopy.BudgetTypeId;
			BudgetTypeText = _editingCopy.BudgetTypeText;
			CustomerCode = _editingCopy.CustomerCode;
			FunctionalClassification = _editingCopy.FunctionalClassification;
			TargetArticle = _editingCopy.TargetArticle;
			CostsType = _editingCopy.CostsType;
			Kosgu = _editingCopy.Kosgu;
			AdditionalClassification = _editingCopy.AdditionalClassification;
			Sum = _editingCopy.Sum;
			Year = _editingCopy.Year;
			LimitSum = _editingCopy.LimitSum;
			LimitBalance = _editingCopy.LimitBalance;
			SetRowStatus();
		}


		/// <summary>
		/// Перезапись стандартного состояния актуальным состоянием
		/// </summary>
		public override void ApplyChanges()
		{
			base.ApplyChanges();
			CreateOriginalCopy();
		}


		public void SetRowStatus(PurchasePositionQualifier223 standard = null)
		{
			standard = standard ?? _originalCopy;
			if (Id <= 0)
			{
				RowState = DataRowState.Added;
				return;
			}
			if (RowState == DataRowState.Deleted)
			{
				return;
			}
			// Code is compared as the joined string, so moving characters between parts without
			// changing the whole string does not count as a change. LimitSum, LimitBalance and
			// BudgetTypeText are compared as well.
			if (Id != standard.Id || ParentId != standard.ParentId || !Equals(BudgetTypeId, standard.BudgetTypeId) ||
				!string.Equals(Code, standard.Code)  || Sum != standard.Sum ||
				Year != standard.Year || LimitSum != standard.LimitSum ||
				LimitBalance != standard.LimitBalance || !string.Equals(BudgetTypeText, standard.BudgetTypeText))
			{
				RowState = DataRowState.Modified;
			}
		}

		/// <summary>
		/// Проверка на то изменился ли Код Вида Затрат
		/// </summary>		 
		public bool HasCodeChanged()
		{
			// With no original copy this compares against null, so any non-null CostsType counts
			// as changed.
			return !string.Equals(CostsType, _originalCopy?.CostsType);
		}


		#endregion
	}
}
