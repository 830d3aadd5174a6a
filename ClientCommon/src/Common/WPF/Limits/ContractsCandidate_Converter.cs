/*
 * Splits a semicolon-separated value into a DataTable with Name and Number columns, one row per
 * piece, for one-way binding only.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Velvotra.Common.WPF.Limits
{
	public class ContractsCandidate_Converter : System.Windows.Data.IValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var returnTable = new DataTable();
			returnTable.Columns.Add("Name");
			returnTable.Columns.Add("Number");
			var list = new List<string>();
			if (value != null)
			{
				list.AddRange(value.ToString().Split(';').ToList());
			}
			foreach (var item in list)
			{
				var row = returnTable.NewRow();
				row["Name"] = item;
				// Number comes from IndexOf, so "A;B" gives rows A 0 and B 1; a null value gives
				// an empty table.
				row["Number"] = list.IndexOf(item);
				returnTable.Rows.Add(row);
			}
			return returnTable;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

	}
}
