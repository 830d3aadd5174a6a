using System;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Колонка DataGridView, ячейки которой редактируются выбором даты (DateTimePicker).
	/// </summary>
	public class DataGridViewDateTimePickerColumn : DataGridViewColumn
	{
		public DataGridViewDateTimePickerColumn() : base(new DataGridViewDateTimePickerCell())
		{
		}

		/// <summary>Вид показа даты в редакторе.</summary>
		public DateTimePickerFormat Format { get; set; } = DateTimePickerFormat.Short;

		/// <summary>Шаблон даты при Format == Custom; он же формат текста ячеек.</summary>
		public string CustomFormat
		{
			get { return _customFormat; }
			set
			{
				_customFormat = value;
				DefaultCellStyle.Format = value;
			}
		}
		private string _customFormat;

		public override DataGridViewCell CellTemplate
		{
			get { return base.CellTemplate; }
			set
			{
				if (value != null && !(value is DataGridViewDateTimePickerCell))
				{
					throw new InvalidCastException("Ячейка должна быть DataGridViewDateTimePickerCell");
				}
				base.CellTemplate = value;
			}
		}

		public override object Clone()
		{
			var column = (DataGridViewDateTimePickerColumn)base.Clone();
			column.Format = Format;
			column._customFormat = _customFormat;
			return column;
		}
	}
}
