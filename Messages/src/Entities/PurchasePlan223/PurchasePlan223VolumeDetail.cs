using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan223
{
	/// <summary>
	/// Детализация по году обьема плана закупок 223
	/// </summary>
	public class PurchasePlan223VolumeDetail : BaseDataClass
	{
		private PurchasePlan223VolumeDetail _originalCopy;

		private PurchasePlan223VolumeDetail _editingCopy;

		/// <summary>
		/// Идентификатор
		/// </summary>
		public Int32 Id { get; set; }

		/// <summary>
		/// Идентификатор обьема
		/// </summary>
		public Int32 VolumeId { get; set; }

		/// <summary>
		/// Год
		/// </summary>
		public Int32? Year { get; set; }

		/// <summary>
		/// Сумма в выделенной валюте
		/// </summary>
		public Decimal? Summ { get; set; }

		/// <summary>
		/// Сумма в рублях
		/// </summary>
		public Decimal? SummRub { get; set; }

		/// <summary>
		/// Копия подузла с целью его редактирования без сохранения
		/// </summary>
		public PurchasePlan223VolumeDetail EditingCopy
		{
			get
			{
				if (_editingCopy == null)
				{
					CreateEditingCopy();
				}
				return _editingCopy;
			}
		}

		public PurchasePlan223VolumeDetail(Stream stream)
		{
			Read(stream);
		}

		public PurchasePlan223VolumeDetail ()
		{
			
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
			// VolumeId is written without a flag because it is never null; the order must match
			// Read.
			_writer.Write(VolumeId);
			_writer.Write(Year !=null);
			if (Year != null)
			{
				_writer.Write(Year.Value);
			}
			_writer.Write(Summ != null);
			if (Summ != null)
			{
				_writer.Write(Summ.Value);
			}
			_writer.Write(SummRub != null);
			if (SummRub != null)
			{
				_writer.Write(SummRub.Value);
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
			VolumeId = _reader.ReadInt32();
			if (_reader.ReadBoolean())
			{
				Year = _reader.ReadInt32();
			}
			if (_reader.ReadBoolean())
			{
				Summ = _reader.ReadDecimal();
			}
			if (_reader.ReadBoolean())
			{
				SummRub = _reader.ReadDecimal();
			}
		}

		#endregion

		#region Равенство

		/// <summary>
		/// Создание копии стандартного состояния
		/// </summary>
		public void CreateOriginalCopy()
		{
			_originalCopy = GetCopyInternal();	
		}

		/// <summary>
		/// Создает копию для редактирования и помещает в нее актуальные данные
		/// </summary>
		public void CreateEditingCopy()
		{
			_editingCopy = GetCopyInternal();
		}

		
		/// <summary>
		/// Получение копии текущего объекта
		/// </summary>
		/// <returns></returns>
		private PurchasePlan223VolumeDetail GetCopyInternal()
		{
			// The copy carries over the same original copy, so SetRowStatus on the copy still has
			// a reference to compare against.
			return new PurchasePlan223VolumeDetail
			{
				_originalCopy = _originalCopy,
				Id = Id,
				VolumeId = VolumeId,
				Year = Year,
				Summ = Summ,
				SummRub = SummRub,
				RowState = RowState
			};
		}

		/// <summary>
		/// Получение копии текущего объекта в статусе добавленного, с заданным идентификатором
		/// </summary>
		/// <returns></returns>
		public PurchasePlan223VolumeDetail GetCopy(int? id = null)
		{
			var clone = GetCopyInternal();
			// A copy made through this method is always Added; when no id is given it keeps the
			// source id.
			clone.RowState = DataRowState.Added;
			clone.Id = id ?? clone.Id;
			return clone;
		}

		/// <summary>
		/// Перезапись содержимого данного подузла данными с копии подузла для редактирования
		/// </summary>
		public void CommitChanges()
		{
			Id = _editingCopy.Id;
			VolumeId = _editingCopy.VolumeId;
			Year = _editingCopy.Year;
			Summ = _editingCopy.Summ;
			SummRub = _editingCopy.SummRub;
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

		/// <summary>
		/// Установка статуса
		/// </summary>
		/// <param name="standard"></param>
		public void SetRowStatus(PurchasePlan223VolumeDetail standard = null)
		{
			standard = standard ?? _originalCopy;
			// An id of zero or below means the detail is new, which agrees with the negative
			// temporary ids handed out by the volume.
			if (Id <= 0)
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

		private bool Compare(PurchasePlan223VolumeDetail standard)
		{
			// Only Year and the two sums count as a change; Id and VolumeId are left out, so a new
			// VolumeId alone does not make the detail Modified.
			return !(Year == standard.Year && Summ == standard.Summ && SummRub == standard.SummRub);
		}

		/// <summary>
		/// Признак активности строки для редактирования
		/// </summary>
		public bool IsEditing => _editingCopy == null || Compare(_editingCopy);
		#endregion
	}
}
