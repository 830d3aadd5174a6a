using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan223
{
	/// <summary>
	/// Описывает структуру плана закупок 223
	/// </summary>
	public class PurchasePlan223Data : BaseDataClass
	{
		private PurchasePlan223Data _originalCopy;

		private PurchasePlan223Data _editingCopy; 

		/// <summary>
		/// Идентификатор
		/// </summary>
		public Int32 Id { get; set; }

		/// <summary>
		/// Идентификатор заказчика
		/// </summary>
		public Int32? CustomerId { get; set; }

		/// <summary>
		/// Полное наименование заказчика
		/// </summary>
		public string CustomerName { get; set; }

		/// <summary>
		/// Начало планируемого года
		/// </summary>
		public DateTime? StartYear { get; set; }

		/// <summary>
		/// Окончание планируемого года
		/// </summary>
		public DateTime? EndYear { get; set; }

		/// <summary>
		/// Статус
		/// </summary>
		public string Status { get; set; }

		/// <summary>
		/// Описание статуса
		/// </summary>
		public string StatusText { get; set; }


		/// <summary>
		/// Дата публикации
		/// </summary>
		public DateTime? PublicDate { get; set; }

		/// <summary>
		/// Идентификатор справочника типов ЭТП
		/// </summary>
		public Int32? TradePlatformId { get; set; }

		/// <summary>
		/// Регистрационный номер
		/// </summary>
		public string RegistrationNumber { get; set; }

		/// <summary>
		/// Адрес сайта ЕТП
		/// </summary>
		public string EtpUrl { get; set; }

		/// <summary>
		/// Тип плана
		/// </summary>
		public Int32? PurchasePlanType { get; set; }

		/// <summary>
		/// Дата утверждения
		/// </summary>
		public DateTime? ApproveDate { get; set; }

		/// <summary>
		/// Реестровый номер
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Описание типа плана закупок 223
		/// </summary>
		public string PurchasePlanTypeText { get; set; }

		/// <summary>
		/// Описание типа площадки
		/// </summary>
		public string TradePlatformText { get; set; }

		/// <summary>
		/// Признак наличия адреса сайта ЕТП
		/// </summary>
		public bool HasUrl => !string.IsNullOrWhiteSpace(EtpUrl);

		/// <summary>
		/// Адрес ЕГНСИ МК РК, в котором размещены идентификаторы объектов закупки, указанных в плане закупки
		/// </summary>
		public string UrlOS { get; set; }

		public bool HasUrlOS => !string.IsNullOrWhiteSpace(UrlOS);

		/// <summary>
		/// Сумма строк менее 15 миллионов
		/// </summary>
		public bool SummSizeCh15 { get; set; }

		/// <summary>
		/// Год размещения
		/// </summary>
		public int? ReportingYear { get; set; }

		/// <summary>
		/// Версия плана закупок 223
		/// </summary>
		public int? Version { get; set; }

		/// <summary>
		/// Reads the whole record from the stream at once; the stream must hold exactly the layout
		/// that Write produces.
		/// </summary>
		public PurchasePlan223Data(Stream stream)
		{
			Read(stream);
		}

		public PurchasePlan223Data() { }

		#region Для работы через бинарный поток

		/// <summary>
		/// Запись в поток
		/// </summary>
		/// <param name="stream"></param>
		public override void Write(Stream stream)
		{
			// The base part goes first and Read consumes it first, so the order of every field
			// after it must match Read line for line.
			base.Write(stream);
			_writer.Write(Id);
			// Each nullable value is written as a presence flag followed by the value only when
			// the flag is true; Read relies on this flag to know whether to read the value.
			_writer.Write(CustomerId != null);
			if (CustomerId != null)
			{
				_writer.Write(CustomerId.Value);
			}
			// Null strings are written as empty strings, so after a round trip null comes back as
			// an empty string.
			_writer.Write(CustomerName ?? string.Empty);
			_writer.Write(Status ?? string.Empty);
            _writer.Write(StatusText ?? string.Empty);
			_writer.Write(RegistrationNumber ?? string.Empty);
			_writer.Write(PublicDate != null);
			if (PublicDate != null)
			{
				_writer.Write(PublicDate.Value);
			}
			_writer.Write(StartYear != null);
			if (StartYear != null)
			{
				_writer.Write(StartYear.Value);
			}
			_writer.Write(EndYear != null);
			if (EndYear != null)
			{
				_writer.Write(EndYear.Value);
			}
			_writer.Write(TradePlatformId != null);
			if (TradePlatformId != null)
			{
				_writer.Write(TradePlatformId.Value);
			}
			_writer.Write(EtpUrl ?? string.Empty);
			_writer.Write(PurchasePlanType != null);
			if (PurchasePlanType != null)
			{
				_writer.Write(PurchasePlanType.Value);
			}
			_writer.Write(ApproveDate != null);
			if (ApproveDate != null)
			{
				_writer.Write(ApproveDate.Value);
			}
			_writer.Write(Name ?? string.Empty);
			_writer.Write(PurchasePlanTypeText ?? string.Empty);
			_writer.Write(TradePlatformText ?? string.Empty);
			_writer.Write(UrlOS ?? string.Empty);
			_writer.Write(SummSizeCh15);

			// ReportingYear and Version come last; any new field should be added after them in
			// both Write and Read so that the two stay aligned.
			_writer.Write(ReportingYear != null);
			if (ReportingYear != null)
			{
				_writer.Write(ReportingYear.Value);
			}

			_writer.Write(Version != null);
			if (Version != null)
			{
				_writer.Write(Version.Value);
			}
		}

		/// <summary>
		/// Чтение из потока
		/// </summary>
		/// <param name="stream"></param>
		public override void Read(Stream stream)
		{
			base.Read(stream);
			// A missing nullable keeps its current value rather than being reset to null, which
			// matters only when Read is called on an object that already holds data.
			Id = _reader.ReadInt32();
			if (_reader.ReadBoolean())
			{
				CustomerId = _reader.ReadInt32();
			}
			CustomerName = _reader.ReadString();
			Status = _reader.ReadString();
            StatusText = _reader.ReadString();
			RegistrationNumber = _reader.ReadString();
			if (_reader.ReadBoolean())
			{
				PublicDate = _reader.ReadDateTime();
			}
			if (_reader.ReadBoolean())
			{
				StartYear = _reader.ReadDateTime();
			}
			if (_reader.ReadBoolean())
			{
				EndYear = _reader.ReadDateTime();
			}
			if (_reader.ReadBoolean())
			{
				TradePlatformId = _reader.ReadInt32();
			}
			EtpUrl = _reader.ReadString();
			if (_reader.ReadBoolean())
			{
				PurchasePlanType = _reader.ReadInt32();
			}
			if (_reader.ReadBoolean())
			{
				ApproveDate = _reader.ReadDateTime();
			}
			Name = _reader.ReadString();
			PurchasePlanTypeText = _reader.ReadString();
			TradePlatformText = _reader.ReadString();
			UrlOS = _reader.ReadString();
			SummSizeCh15 = _reader.ReadBoolean();

			if (_reader.ReadBoolean())
			{
				ReportingYear = _reader.ReadInt32();
			}

			if (_reader.ReadBoolean())
			{
				Version = _reader.ReadInt32();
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

		private PurchasePlan223Data GetCopy()
		{
			// This copy does not include the editing or original copy fields, so a copy never
			// carries copies of its own.
			return new PurchasePlan223Data
			{
				Id = Id,
				CustomerId = CustomerId,
				CustomerName = CustomerName,
				Status = Status,
                StatusText = StatusText,
				RegistrationNumber = RegistrationNumber,
				PublicDate = PublicDate,
				StartYear = StartYear,
				EndYear = EndYear,
				RowState = RowState,
				TradePlatformId = TradePlatformId,
				EtpUrl = EtpUrl,
				PurchasePlanType = PurchasePlanType,
				ApproveDate = ApproveDate,
				Name = Name,
				PurchasePlanTypeText = PurchasePlanTypeText,
				TradePlatformText = TradePlatformText,
				UrlOS = UrlOS,
				SummSizeCh15 = SummSizeCh15,
				ReportingYear = ReportingYear,
				Version = Version
			};
		}

		/// <summary>
		/// Перезапись стандартного состояния актуальным состоянием
		/// </summary>
		public override void ApplyChanges()
		{
			base.ApplyChanges();
			CreateOriginalCopy();
		}

		public void SetRowStatus(PurchasePlan223Data standard = null)
		{
			// With no argument the original copy is the reference, so CreateOriginalCopy or
			// ApplyChanges must have run first, or the comparison below throws on null.
			standard = standard ?? _originalCopy;
			// An id of zero or below marks a record not yet saved; it is always Added, whatever
			// its fields hold.
			if (Id <= 0)
			{
				RowState = DataRowState.Added;
				return;
			}
			// A deleted record stays Deleted even if its fields differ from the reference.
			if (RowState == DataRowState.Deleted)
			{
				return;
			}
			// Only these fields decide Modified; a change to strings such as CustomerName, Status,
			// EtpUrl or UrlOS alone leaves the state as it was. Name may be null here.
			if (Id != standard.Id || CustomerId != standard.CustomerId || StartYear != standard.StartYear || EndYear != standard.EndYear ||
				TradePlatformId != standard.TradePlatformId || PurchasePlanType != standard.PurchasePlanType ||
				ApproveDate != standard.ApproveDate || !string.Equals(Name, standard.Name) || SummSizeCh15 != standard.SummSizeCh15 || ReportingYear != standard.ReportingYear)
			{
				// The state is only ever raised to Modified here; a record that matches the
				// reference again keeps its earlier state.
				RowState = DataRowState.Modified;
			}
		}

		public bool CheckChanges()
		{
			SetRowStatus();
			return IsChanged;
		}



		#endregion

		public void ChangeId(Int32 newId)
		{
			Id = newId;
		}
	}
}
