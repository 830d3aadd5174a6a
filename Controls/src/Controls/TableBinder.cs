/*
 * Maps table names to ListView instances, and on each LoadTable call rebuilds the named list from
 * scratch: the columns come from the Column descriptors, the row cells from reading the same-named
 * public properties by reflection. BeginUpdate and EndUpdate wrap the rebuild so the list redraws
 * once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Velvotra.Data;

namespace Velvotra.Controls
{
	/// <summary>
	/// Заполняет связанные по имени списки (ListView) строками из перечня объектов:
	/// колонка — свойство объекта, Tag строки — сам объект.
	/// </summary>
	public class TableBinder : Component, ISupportInitialize
	{
		private readonly Dictionary<string, ListView> _tables = new Dictionary<string, ListView>();

		/// <summary>Связывает список с именем таблицы</summary>
		public void SetBindTable(ListView listView, string tableName)
		{
			// Binding a name a second time replaces the earlier list; loading a name never bound
			// throws KeyNotFoundException.
			_tables[tableName] = listView;
		}

		public void LoadTable<T>(IEnumerable<T> rows, string tableName, params Column[] columns)
		{
			ListView listView = _tables[tableName];
			listView.BeginUpdate();
			try
			{
				listView.Items.Clear();
				listView.Columns.Clear();
				foreach (Column column in columns)
					listView.Columns.Add(column.Name, column.Caption ?? column.Name);
				// A null row source leaves the new columns with no rows; the return still passes
				// through finally, so EndUpdate runs.
				if (rows == null)
					return;
				foreach (T row in rows)
				{
					var item = new ListViewItem { Tag = row };
					for (int i = 0; i < columns.Length; i++)
					{
						string text = CellText(row, columns[i]);
						if (i == 0)
							item.Text = text;
						else
							item.SubItems.Add(text);
					}
					listView.Items.Add(item);
				}
			}
			finally
			{
				listView.EndUpdate();
			}
		}

		private static string CellText(object row, Column column)
		{
			var property = row.GetType().GetProperty(column.Name);
			object value = property == null ? null : property.GetValue(row, null);
			// A missing property, a null value and an empty string all show the column's
			// NullPresentation.
			if (value == null || (value is string && ((string)value).Length == 0))
				return column.NullPresentation;
			// The format is applied only to IFormattable values, using the current culture because
			// the provider is null; for example, a decimal 5 with format "N2" becomes "5.00" in an
			// invariant-style culture.
			if (!string.IsNullOrEmpty(column.Format) && value is IFormattable)
				return ((IFormattable)value).ToString(column.Format, null);
			return Convert.ToString(value);
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}
}
