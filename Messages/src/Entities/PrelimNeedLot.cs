using System;
using System.ComponentModel;

namespace Velvotra.Messages.Entities
{
    using Common = Velvotra.Common;
	// Цель: идентификация потребности для заключения предварительного договора по ЛС и ИМН свободно 
	//       в имеющихся справочниках без учета классификаторов

	public class PrelimNeedLot : BaseDataClass, INotifyPropertyChanged
	{
		public PrelimNeedLot() : base() { }
		public PrelimNeedLot(System.IO.Stream stream) : base()
		{
			this.Read(stream);
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		// уникальный идентификатор для предконтрактной потребности
		public int Id { get; set; }

		// Номер потребности (в составъ идентификатора не входит) динамически меняется
		// пока лот не разбит на позиции.
		public int Number { get; set; }

		/// <summary>
		/// Наименование потребности 
		/// </summary>
		public string Name { get; set; }

		public bool IsLs { get; set; }

		/// <summary>
		/// Время создания
		/// </summary>
		public DateTime? TS { get; set; }

		/// <summary>
		/// Планируемая дата закупки лота
		/// </summary>
		public DateTime? PlannedDate { get; set; }

		/// <summary>
		/// Reads in the same order Write uses, after the base class fields. The two methods must
		/// change together.
		/// </summary>
		public override void Read(System.IO.Stream stream)
		{
			base.Read(stream);
			this.Id = _reader.ReadInt32();
			this.Number = _reader.ReadInt32();
			this.Name = Common.IOUtils.ReadNullableString(_reader);
			// IsLs is a plain bool here, unlike the nullable IsLs of PermittedProduct, so one
			// value is always written and read.
			this.IsLs = _reader.ReadBoolean();
			// TS and PlannedDate go through the IOUtils nullable date helpers on both sides. Those
			// helpers decide how absence is encoded, so the read and write calls must stay paired.
			this.TS = Common.IOUtils.ReadNullableDateTime(_reader);
			this.PlannedDate = Common.IOUtils.ReadNullableDateTime(_reader);
		}
		public override void Write(System.IO.Stream stream)
		{
			base.Write(stream);
			_writer.Write(this.Id);
			_writer.Write(this.Number);
			Common.IOUtils.WriteNullable(_writer, this.Name);
			_writer.Write(this.IsLs);
			Common.IOUtils.WriteNullable(_writer, this.TS);
			Common.IOUtils.WriteNullable(_writer, this.PlannedDate);
		}
	}
}
