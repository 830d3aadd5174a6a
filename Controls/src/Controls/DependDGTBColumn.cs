using System;
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Текстовая колонка DataGrid, значение которой выбирают из справочника (DependDataSource):
	/// в ячейке показывается DisplayColumnName, а значение ValueColumnName записывается
	/// в колонку строки ValueColumnTarget и, если задано ParentTableChange, в таблицу-источник.
	/// </summary>
	public class DependDGTBColumn : DataGridTextBoxColumn
	{
		private DataTable _parentTable;
		private string _parentKey;
		private string _parentColumn;

		/// <summary>Записывать ли выбранное значение в зависимые колонки</summary>
		public bool DependFlag { get; set; }

		/// <summary>Справочник значений (DataTable или DataView)</summary>
		public object DependDataSource { get; set; }

		public string DisplayColumnName { get; set; }

		public string ValueColumnName { get; set; }

		/// <summary>Колонка строки, получающая значение</summary>
		public string ValueColumnTarget { get; set; }

		/// <summary>Колонка строки с ключом записи таблицы-источника</summary>
		public string PrimaryKey { get; set; }

		/// <summary>Колонка справочника, по которой он сужается для этой колонки</summary>
		public string FilterColumnName { get; set; }

		public object FilterValue { get; set; }

		/// <summary>
		/// Связывает колонку с таблицей-источником: при выборе значение пишется и в её колонку column
		/// строки, найденной по key = значению PrimaryKey текущей строки.
		/// </summary>
		public void ParentTableChange(DataTable table, string key, string column)
		{
			_parentTable = table;
			_parentKey = key;
			_parentColumn = column;
		}

		/// <summary>
		/// Применяет выбор к строке: текст — в колонку MappingName, значение — в зависимые колонки.
		/// </summary>
		public void Activate(DataRow row, string text, object value)
		{
			if (row == null)
				return;
			row[MappingName] = text;
			if (!DependFlag)
				return;
			object dbValue = value ?? DBNull.Value;
			if (!string.IsNullOrEmpty(ValueColumnTarget) && row.Table.Columns.Contains(ValueColumnTarget))
				row[ValueColumnTarget] = dbValue;
			if (_parentTable != null && !string.IsNullOrEmpty(PrimaryKey))
			{
				foreach (DataRow parent in _parentTable.Rows)
				{
					if (parent.RowState != DataRowState.Deleted && Equals(parent[_parentKey], row[PrimaryKey]))
						parent[_parentColumn] = dbValue;
				}
			}
		}
	}
}
