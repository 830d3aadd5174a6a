using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan223
{
	/// <summary>
	/// Обьем для плана закупок 223
	/// </summary>
	public class PurchasePlan223Volume : BaseDataClass
	{
		private PurchasePlan223Volume _originalCopy;

		private PurchasePlan223Volume _editingCopy;

		/// <summary>
		/// Идентификатор
		/// </summary>
		public Int32 VolumeId { get; set; }

		/// <summary>
		/// Сумма в выделенной валюте
		/// </summary>
		public Decimal? Volume { get; set; }

		/// <summary>
		/// Сумма в рублях
		/// </summary>
		public Decimal? VolumeRub { get; set; }

		/// <summary>
		/// Валюта сделки
		/// </summary>
		public String Currency { get; set; }

		/// <summary>
		/// Курс валюты
		/// </summary>
		public Decimal? ExchangeRate { get; set; }

		/// <summary>
		/// Дата для курса валюты
		/// </summary>
		public DateTime? ExchangeRateDate { get; set; }

		/// <summary>
		/// Признак долгосрочной закупки
		/// </summary>
		public Boolean IsLongTerm { get; set; }

		/// <summary>
		/// Признак валюты, отличной от рубля
		/// </summary>
		public Boolean ISValut => Currency != null && !Currency.Equals("643");

		/// <summary>
		/// Копия объема с целью его редактирования без сохранения
		/// </summary>
		public PurchasePlan223Volume EditingCopy
		{
			get
			{
				// The editing copy is created lazily on first access and reflects the values at
				// that moment; later changes to this volume do not reach it.
				if (_editingCopy == null)
				{
					CreateEditingCopy();
				}
				return _editingCopy;
			}
		}

		/// <summary>
		/// Список обьемов по годам
		/// </summary>
		public List<PurchasePlan223VolumeDetail> Details { get; set; }

		public PurchasePlan223Volume(Stream stream)
		{
			Read(stream);
		}

		public PurchasePlan223Volume()
		{
			Details = new List<PurchasePlan223VolumeDetail>();
		}

		#region Для работы через бинарный поток

		/// <summary>
		/// Запись в поток
		/// </summary>
		/// <param name="stream"></param>
		public override void Write(Stream stream)
		{
			base.Write(stream);
			_writer.Write(VolumeId);
			_writer.Write(Volume != null);
			if (Volume != null)
			{
				_writer.Write(Volume.Value);
			}

			_writer.Write(VolumeRub != null);
			if (VolumeRub != null)
			{
				_writer.Write(VolumeRub.Value);
			}

			// A null currency is written as an empty string; after reading, ISValut is then true,
			// because the empty string is not null and not "643".
			_writer.Write(Currency ?? string.Empty);

			_writer.Write(ExchangeRate != null);
			if (ExchangeRate != null)
			{
				_writer.Write(ExchangeRate.Value);
			}

			_writer.Write(ExchangeRateDate != null);
			if (ExchangeRateDate != null)
			{
				_writer.Write(ExchangeRateDate.Value);
			}

			_writer.Write(IsLongTerm);
			
			// The yearly details are written after the volume's own fields, and Read reads them in
			// the same place.
			SetCollectionToStream(Details,stream);
		}

		/// <summary>
		/// Чтение из потока
		/// </summary>
		/// <param name="stream"></param>
		public override sealed void Read(Stream stream)
		{
			base.Read(stream);
			VolumeId = _reader.ReadInt32();
			if (_reader.ReadBoolean())
			{
				Volume = _reader.ReadDecimal();
			}

			if (_reader.ReadBoolean())
			{
				VolumeRub = _reader.ReadDecimal();
			}

			Currency = _reader.ReadString();

			if (_reader.ReadBoolean())
			{
				ExchangeRate = _reader.ReadDecimal();
			}

			if (_reader.ReadBoolean())
			{
				ExchangeRateDate = _reader.ReadDateTime();
			}

			IsLongTerm = _reader.ReadBoolean();
			
			Details = GetCollectionFromStream<PurchasePlan223VolumeDetail>(stream);
		}

		#endregion

		
		#region Равенство

		/// <summary>
		/// Создание копии стандартного состояния
		/// </summary>
		public void CreateOriginalCopy()
		{
			_originalCopy = GetCopyInternal();
			// Each detail gets its own original copy as well, since its state is worked out
			// against its own reference.
			foreach (var detail in Details)
			{
				detail.CreateOriginalCopy();
			}
			
		}

		/// <summary>
		/// Создает копию для редактирования и помещает в нее актуальные данные
		/// </summary>
		public void CreateEditingCopy()
		{
			_editingCopy = GetCopyInternal();
			foreach (var detail in Details)
			{
				detail.CreateEditingCopy();
			}
		}
		

		/// <summary>
		/// Получение копии текущего объекта
		/// </summary>
		/// <returns></returns>
		private PurchasePlan223Volume GetCopyInternal()
		{
			// Details are not copied, so the copy has a null Details list; the copy's own
			// SetRowStatus or CheckChanges would then fail on the foreach.
			return new PurchasePlan223Volume
			{
				_originalCopy = _originalCopy,
				VolumeId = VolumeId,
				Volume = Volume,
				VolumeRub = VolumeRub,
				Currency = Currency,
				ExchangeRate = ExchangeRate,
				ExchangeRateDate = ExchangeRateDate,
				IsLongTerm = IsLongTerm,
				RowState = RowState
			};
		}

		/// <summary>
		/// Получение копии текущего объекта в статусе добавленного, с заданным идентификатором
		/// </summary>
		/// <returns></returns>
		public PurchasePlan223Volume GetCopy(int? id = null)
		{
			var clone = GetCopyInternal();
			// The clone is always marked Added, whatever the source state was.
			clone.RowState = DataRowState.Added;
			clone.VolumeId = id ?? clone.VolumeId;
			return clone;
		}

		/// <summary>
		/// Перезапись содержимого данного подузла данными с копии подузла для редактирования
		/// </summary>
		public void CommitChanges()
		{
			// IsLongTerm is taken over but is not part of Compare, so a change to it alone does
			// not make the volume Modified.
			VolumeId = _editingCopy.VolumeId;
			Volume = _editingCopy.Volume;
			VolumeRub = _editingCopy.VolumeRub;
			Currency = _editingCopy.Currency;
			ExchangeRate = _editingCopy.ExchangeRate;
			ExchangeRateDate = _editingCopy.ExchangeRateDate;
			IsLongTerm = _editingCopy.IsLongTerm;
			SetRowStatus();
		}

		/// <summary>
		/// Перезапись стандартного состояния актуальным состоянием
		/// </summary>
		public override void ApplyChanges()
		{
			base.ApplyChanges();
			// Details are committed before the volume's own original copy is rebuilt, so the new
			// reference shows them as unchanged.
			foreach (var volumeDetail in Details)
			{
				volumeDetail.ApplyChanges();
			}
			CreateOriginalCopy();
		}

		/// <summary>
		/// Установка статуса
		/// </summary>
		/// <param name="standard"></param>
		public void SetRowStatus(PurchasePlan223Volume standard = null)
		{
			standard = standard ?? _originalCopy;
			// Detail states are updated first because Compare below looks at whether any detail
			// IsChanged.
			foreach (var detail in Details)
			{
				detail.SetRowStatus();
			}

			if (VolumeId <= 0)
			{
				RowState = DataRowState.Added;
				return;
			}

			if (RowState == DataRowState.Deleted)
			{
				return;
			}

			if (Compare(standard))
			{
				RowState = DataRowState.Modified;
			}
		}

		/// <summary>
		/// Проверка изменений обьема
		/// </summary>
		/// <returns></returns>
		public bool CheckChanges()
		{
			SetRowStatus();
			return IsChanged;
		}

		private bool Compare(PurchasePlan223Volume standard)
		{
			// True when any money or currency field differs, or when any detail is changed;
			// IsLongTerm is ignored.
			return !(Volume == standard.Volume && VolumeRub == standard.VolumeRub &&
					 string.Equals(Currency, standard.Currency) && ExchangeRate == standard.ExchangeRate &&
					 ExchangeRateDate == standard.ExchangeRateDate) || (Details?.Any(d => d.IsChanged) ?? false);
		}

		/// <summary>
		/// Признак активности строки для редактирования
		/// </summary>
		public bool IsEditing => _editingCopy == null || Compare(_editingCopy);

		#endregion

		#region Редактирование детализации по годам

		/// <summary>
		/// Получение минимального индекса для новой детализации
		/// </summary>
		/// <returns></returns>
		public int GetVolumeDetailId()
		{
			// New details get negative temporary ids that count downwards: with none present this
			// gives -1, and with -1 and -3 present it gives -4.
			if (Details.Count(p => p.Id < 0) <= 0)
			{
				return -1;
			}

			return Details.Min(p => p.Id) - 1;
		}

		/// <summary>
		/// Добавление обьема по году
		/// </summary>
		/// <param name="volume">Обьем сметы</param>
		public void AddVolumeDetail(PurchasePlan223VolumeDetail volume)
		{
			Details.Add(volume);
			
		}

		/// <summary>
		/// Изменение обьемом для каждого обьема по годам
		/// </summary>
		/// <param name="newId"></param>
		public void ChangeVolumeId(Int32 newId)
		{
			// Used to set the real volume id on every detail once it is known, for example after
			// saving.
			Details.ForEach(d=>d.VolumeId = newId);
		}

		/// <summary>
		/// Удаление детализации
		/// </summary>
		/// <param name="volume">Детализация для удаления</param>
		public void DeleteVolumeDetail(PurchasePlan223VolumeDetail volume)
		{
			// A detail that was never saved is simply removed from the list; a saved one stays in
			// the list and is marked for deletion.
			if (volume.RowState == DataRowState.Added)
			{
				Details.RemoveAll(p => p.Id == volume.Id);
				return;
			}

			volume.Delete();
		}

		#endregion
	}
}
