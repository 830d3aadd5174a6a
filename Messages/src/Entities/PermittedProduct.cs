/*
 * Holds one planned purchase row of medical products: catalog references, flags, dosage and
 * packaging data, and prices. It converts that row to and from a binary stream through Read and
 * Write, which run after the base class handles its own part. Read must consume fields in exactly
 * the order Write emits them. Nullable decimals and the planned date are stored as a presence
 * boolean, followed by the value only when the boolean is true.
 */
using System;
using System.ComponentModel;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    using Common = Velvotra.Common;
	/// <summary>
	/// Планируемая закупка общего листа закупаемых медизделий по itemGuid
	/// </summary>
	public class PermittedProduct : BaseDataClass, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public PermittedProduct() : base() 
		{
        }

		/// <summary>
		/// The stream must be positioned at a record produced by Write, because Read consumes the
		/// fields in sequence from the current position.
		/// </summary>
		public PermittedProduct(System.IO.Stream stream) : base()
		{
			this.Read(stream);
		}

		/// <summary>
		/// Stays -1 on the parameterless constructor until it is assigned or read from a stream.
		/// </summary>
		public int PermittedProductId { get; set; } = -1;
		public string AthCode { get; set; }
		/// <summary>
		/// Ид записи каталога мнн
		/// </summary>
		public int? CatalogMNNId { get; set; }
		/// <summary>
		/// Ид записи каталога ОКПД2
		/// </summary>
		public int? OkpdId { get; set; }
		/// <summary>
		/// Ид записи каталога ТРУ
		/// </summary>
		public int? TruId { get; set; }
		public string TradeName { get; set; }

		private bool? _isJnvlp = null;
		public bool? IsJNVLP
		{
			get { return _isJnvlp; }
			// Any assignment stores a definite value: null and false both become false, and only
			// true stays true. So the field is null only before its first assignment.
			set { _isJnvlp = value == true; }
		}

		private bool? _isSmp = null;
		public bool? IsSMP
		{
			get { return _isSmp; }
			set { _isSmp = value == true; }
		}

		public DateTime? PlannedDate { get; set; }

		public string MedicalForm { get; set; }

		/// <summary>
		/// Это общий лист. Последняя цена к моменту подготовки общего листа.
		/// </summary>
		public decimal? PlannedPrice { get; set; }

		/// <summary>
		/// Число строк в запросе к CatalogueItems. Установка значения возможна только на сервере
		/// </summary>
		public int TotalRows { get; set; }

		/// <summary>
		/// Reports the first catalog id that is set, checked in the order MNN, OKPD, TRU. For
		/// example, with CatalogMNNId null, OkpdId 5 and TruId 7, it returns "okpd". With all three
		/// null, it returns null.
		/// </summary>
		public string UsedCatalog
		{
			get
			{
				if (CatalogMNNId != null) return "mnn";
				else if (OkpdId != null) return "okpd" ;
				else if (TruId != null) return "tru" ;
				else return null;
			}
		}

		private bool? _isLs = null;
		public bool? IsLs
		{
			get { return _isLs; }
			// Same rule as IsJNVLP: assigning null stores false.
			set { _isLs = value == true; }
		}

		public int? MedicalProductCategoryId { get; set; }

		public string IMNGroup { get; set; }


		// данные по дозировке, комментарий к ним - см. IV.4.2.а)
		public string DosageGRLSValue { get; set; }
		public int? DosageOkeiId { get; set; }
		// Данные по упаковкам комментарий к ним - см. IV.4.2.а)
		public string PrimaryPackagingName { get; set; } // Н-р Упаковка.первичная. Наименование типа упаковки 
		public decimal? Packaging1Quantity { get; set; } // Н-р Упаковка.первичная. Количество товара в единице упаковки
		// Данные по упаковкам комментарий к ним - см. IV.4.2.а)
		public string ConsumerPackagingName { get; set; }// Н-р Упаковка.потребительская. Наименование типа упаковки
		public int? DosageUserOkeiId { get; set; }      // ОКЕИ вводим пользователь
		public int? BaseOkeiId { get; set; }            // готовим в конце
		public decimal? Packaging2Quantity { get; set; }
		public decimal? PriceNmck { get; set; }

		/// <summary>
		/// The order of reads here defines the wire format and must match Write line for line.
		/// Reordering or adding a field on one side only shifts every later field.
		/// </summary>
		public override void Read(System.IO.Stream stream)
		{
			base.Read(stream);
			this.PermittedProductId = _reader.ReadInt32();
			this.AthCode = Common.IOUtils.ReadNullableString(_reader);
			this.CatalogMNNId = Common.IOUtils.ReadNullableInt32(_reader);
			this.OkpdId = Common.IOUtils.ReadNullableInt32(_reader);
			this.TruId = Common.IOUtils.ReadNullableInt32(_reader);
			this.TradeName = Common.IOUtils.ReadNullableString(_reader);
			// Goes through the property setter, so a null read from the stream ends up as false,
			// not null.
			this.IsJNVLP = Common.IOUtils.ReadNullableBoolean(_reader);
			this.IsSMP = Common.IOUtils.ReadNullableBoolean(_reader);
			// The boolean marks whether a date follows. When it is false, nothing more is read,
			// and PlannedDate keeps whatever value it already had rather than being reset to null.
			if (_reader.ReadBoolean())
			{
				this.PlannedDate = Common.IOUtils.ReadDateTime(_reader);
			}
			this.MedicalForm = Common.IOUtils.ReadNullableString(_reader);
			if (_reader.ReadBoolean())
			{
				this.PlannedPrice = _reader.ReadDecimal();
			}
			this.MedicalProductCategoryId = Common.IOUtils.ReadNullableInt32(_reader);
			this.IMNGroup = Common.IOUtils.ReadNullableString(_reader);
			this.IsLs = Common.IOUtils.ReadNullableBoolean(_reader);
			// These fields follow the stream order, not the declaration order. For example,
			// DosageOkeiId comes after ConsumerPackagingName here.
			DosageGRLSValue = IOUtils.ReadNullableString(_reader);
			PrimaryPackagingName = IOUtils.ReadNullableString(_reader);
			if (_reader.ReadBoolean())
			{
				Packaging1Quantity = _reader.ReadDecimal();
			}
			ConsumerPackagingName = IOUtils.ReadNullableString(_reader);
			DosageOkeiId = IOUtils.ReadNullableInt32(_reader);
			if (_reader.ReadBoolean())
			{
				Packaging2Quantity = _reader.ReadDecimal();
            }
			DosageUserOkeiId = IOUtils.ReadNullableInt32(_reader);
			BaseOkeiId = IOUtils.ReadNullableInt32(_reader);
			if (_reader.ReadBoolean())
			{
				PriceNmck = _reader.ReadDecimal();
			}
		}
		/// <summary>
		/// Every field written here must be read back at the same position in Read.
		/// </summary>
		public override void Write(System.IO.Stream stream)
		{
			base.Write(stream);
			_writer.Write(this.PermittedProductId);
			Common.IOUtils.WriteNullable(_writer, this.AthCode);
			Common.IOUtils.WriteNullable(_writer, this.CatalogMNNId);
			Common.IOUtils.WriteNullable(_writer, this.OkpdId);
			Common.IOUtils.WriteNullable(_writer, this.TruId);
			Common.IOUtils.WriteNullable(_writer, this.TradeName);
			Common.IOUtils.WriteNullable(_writer, this.IsJNVLP);
			Common.IOUtils.WriteNullable(_writer, this.IsSMP);
			// The presence flag is written before the value so that Read knows whether to consume
			// a decimal or date. Without it, a missing value would shift all later fields.
			_writer.Write(PlannedDate != null);
			if (this.PlannedDate != null)
			{
				Common.IOUtils.Write(_writer, this.PlannedDate.Value);
			}
			Common.IOUtils.WriteNullable(_writer, this.MedicalForm);
			_writer.Write(PlannedPrice != null);
			if (this.PlannedPrice != null)
			{
				_writer.Write(this.PlannedPrice.Value);
			}
			Common.IOUtils.WriteNullable(_writer, this.MedicalProductCategoryId);
			Common.IOUtils.WriteNullable(_writer, this.IMNGroup);
			Common.IOUtils.WriteNullable(_writer, this.IsLs);
			IOUtils.WriteNullable(_writer, DosageGRLSValue);
			IOUtils.WriteNullable(_writer, PrimaryPackagingName);
			_writer.Write(Packaging1Quantity != null);
			if (Packaging1Quantity != null)
			{
				_writer.Write(Packaging1Quantity.Value);
			}
			IOUtils.WriteNullable(_writer, ConsumerPackagingName);
			IOUtils.WriteNullable(_writer, DosageOkeiId);
			_writer.Write(Packaging2Quantity != null);
			if (Packaging2Quantity != null)
			{
				_writer.Write(Packaging2Quantity.Value);
			}
			IOUtils.WriteNullable(_writer, DosageUserOkeiId);
			IOUtils.WriteNullable(_writer, BaseOkeiId);
			// The last field of the record. Anything added after it must also be appended at the
			// end of Read.
			_writer.Write(PriceNmck != null);
			if (PriceNmck != null)
			{
				_writer.Write(PriceNmck.Value);
			}
		}
	}
}
