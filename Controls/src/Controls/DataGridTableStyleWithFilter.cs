/*
 * A DataGridTableStyle that keeps named filters and writes them into the RowFilter of the DataView
 * the grid is bound to, and also edits that view's Sort. Each DataViewFilter renders either a raw
 * expression or a "[column] condition value" clause whose value is quoted by type. CreateFilter
 * joins all enabled filters with AND, CreateOnlyMainFilter joins only those not of type Standart,
 * and ClearFilters drops the Standart ones. The grid's DataSource must be a DataView; a rejected
 * filter shows a message box and restores the previous RowFilter.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Data.SqlTypes;
using System.Data.OleDb;

namespace Velvotra.Controls
{
	public class DataGridTableStyleWithFilter : DataGridTableStyle
	{
		/// <summary>
		/// A name-keyed collection that keeps insertion order, so the filters are joined in the
		/// order they were added.
		/// </summary>
		private class FilterCollection:NameObjectCollectionBase
		{
			
			new public void Clear()
			{
				this.BaseClear();
			}

			public DataViewFilter this[int index] { get { return (DataViewFilter)BaseGet(index); } }
			public DataViewFilter this[string name] { get {return (DataViewFilter)BaseGet(name);}}
			public void Add(string name, DataViewFilter filter)
			{
				// A duplicate name throws, so AddFilter stops before applying anything.
				if(BaseGet(name)==null)BaseAdd(name, filter);
				else throw new Exception(string.Format("Error! Filter with name {0} already exist!",name));
			}
			public void Remove(string name)
			{
				BaseRemove(name);
			}

			public void RemoveAt(int index)
			{
				BaseRemoveAt(index);
			}

			public bool Contain(string name)
			{
				return (BaseGet(name) != null);
			}
		}
		/// <summary>
		/// Holds either a raw filter expression (_isFilter) or a column, a condition and a value
		/// that is rendered into _stringNotion.
		/// </summary>
		private class DataViewFilter
		{
			FilterType _filterType;
			Type _systemType;
			string _parameter;
			string	_condition;
			object	_value;
			bool _enable = true;
			/// <summary>
			/// The rendered value literal for a column filter, or the whole expression for a raw
			/// one.
			/// </summary>
			string _stringNotion;
			/// <summary>
			/// For string columns it picks the pattern: 1 wraps the value as-is, 2 prefixes %, 3
			/// suffixes %, and any other value wraps it in % on both sides, which act as wildcards
			/// under a LIKE condition.
			/// </summary>
			int _mode;
			bool _isNull;
			bool _isFilter;
				
			public DataViewFilter(bool enable, FilterType filterType, Type systemType, string parameter, string condition, object value, int mode)
			{
				_enable = enable;
				_filterType = filterType;
				_parameter = parameter;
				_condition = condition;
				_systemType = systemType;
				_mode = mode;
				_value = value;
				ModeProcess();
			}

			public DataViewFilter(bool enable, string filter)
			{
				_isFilter = true;
				_stringNotion = filter;
				_enable = enable;
			}


			public bool Enable
			{
				get{return _enable;}
				set{_enable = value;}
			}
			public object Value
			{
				get{if(_isFilter) return _stringNotion; return _value;}
				set
				{
					// Raw filters accept only strings; a column filter re-renders its new value
					// through ModeProcess.
					if(_isFilter)
					{
						if(value is string) _stringNotion = (string)value;
						else throw new NotSupportedException("Filter is strong, set only string values");
					}
					else _value = value;
					ModeProcess();
				}
			}
			public FilterType Type
			{
				get {return _filterType;}
				set {_filterType = value;}
			}
			
			private void ModeProcess()
			{
				if(_isFilter) return;
				_isNull = false;
				// ChangeFilterValue always passes strings, so this branch converts the text
				// according to the column type, e.g. "1 234,5" for a decimal column becomes
				// 1234.5.
				if(_value is string)
				{
					if(_systemType == typeof(int) || _systemType == typeof(decimal))
					{
						_stringNotion = RemoveNonNumericalChar((string)_value);
						return;
					}
					if(_systemType == typeof(DateTime))
					{
						// The text is wrapped in quotes with inner quotes doubled, so o'k becomes
						// 'o''k'.
						_stringNotion = "'"+((string)_value).Replace("'", "''")+"'";
						return;
					}
					if(_systemType == typeof(bool))
					{
						// "True" in any case gives 1; any other text gives 0.
						_stringNotion = (((string)_value).ToLower() == true.ToString().ToLower())?"1":"0";
						return;
					}

					if(_systemType == typeof(string))
					{
						QuoteStringValue();
						switch(_mode)
						{
							case 1:  _stringNotion = "'"+_stringNotion+"'"; return;
							case 2:  _stringNotion = "'%"+_stringNotion+"'"; return;
							case 3:  _stringNotion = "'"+_stringNotion+"%'"; return;
							default: _stringNotion = "'%"+_stringNotion+"%'"; return;
						}
					}
					// For any other column type, the previous rendering is kept.
					return;
				}
				
				if(_value is int || _value is decimal){_stringNotion = _value.ToString();return;}

				// This uses the current culture's default DateTime format.
				if(_value is DateTime){_stringNotion = "'"+((DateTime)_value).ToString()+"'";return;}

				if(_value is bool){_stringNotion = ((bool)_value)?"1":"0"; return;}
				// DBNull makes ToString emit an IS NULL clause; other value types keep the
				// previous rendering.
				_isNull = _value is DBNull;
			}
			private void QuoteStringValue()
			{
				// Quotes are doubled and % is bracketed so it matches literally, e.g. 50%'s
				// becomes 50[%]''s.
				string str = (string)_value;
				_stringNotion = string.Empty;
				for(int i = 0; i < str.Length; i++)
				{
					switch(str[i])
					{
						case '\'':  _stringNotion += "''"; continue;
						case '%':   _stringNotion += "[%]";continue;
					}
					_stringNotion += str[i];
				}
			}

			private string RemoveNonNumericalChar(string source)
			{
				string result = string.Empty;
				for(int i = 0; i < source.Length; i++)
				{
					// Digits and '.' are kept, ',' becomes '.', and every other character is
					// dropped.
					if(source[i] >= '0' && source[i] <= '9' || source[i] == '.') result += source[i];
					if(source[i] == ',') result +=".";
				}
				return result;
			}

			public override string ToString()
			{
				string res = string.Empty;
				// Renders "(expr)" for a raw filter; for column Name, condition LIKE, value ab and
				// mode 3 it gives "([Name] LIKE 'ab%')".
				if(_isFilter) return string.Format("({0})",_stringNotion);
				
				if(_isNull) res = string.Format("([{0}] IS NULL)",_parameter);
				else
				{
					res = string.Format("([{0}] {1} {2})",_parameter,_condition,_stringNotion);
				}
				return res;
			}
		}

		private FilterCollection _filters;
		private int	_count;
		/// <summary>
		/// When set, AddSort replaces the whole sort with one column instead of merging it into the
		/// existing sort.
		/// </summary>
		private bool _simpleSort;

		public DataGridTableStyleWithFilter()
		{
			_filters = new FilterCollection();
		}

		public int FilterCount
		{
			get { return _filters.Count; }
		}

		public bool UseSimpleSorting {
			get { return _simpleSort; }
			set { _simpleSort = value; }
		}

		public void AddFilter(bool enable, string name, FilterType filterType, string parameter, Type parameterType, string condition, object value, int mode)
		{
			DataViewFilter filter = new DataViewFilter(enable,filterType,parameterType, parameter, condition, value, mode);
			_filters.Add(name,filter);
			CreateFilter();
			_count++;
		}

		public void AddFilter(Type parameterType, string parameter, string condition, object value, int mode)
		{
			// A GUID-based name keeps generated filters from colliding; they are enabled and of
			// type Standart.
			AddFilter(true,"Filter_"+Guid.NewGuid().ToString(),FilterType.Standart,parameter,parameterType,condition,value, mode);
		}

		public void AddFilter(string name, bool enable, string filter)
		{
			_filters.Add(name, new DataViewFilter(enable, filter));
			CreateFilter();
			_count++;
		}

		public void AddFilter(string name, bool enable, string filter, FilterType filterType)
		{
			DataViewFilter flt = new DataViewFilter(enable,filter);
			flt.Type = filterType;
			_filters.Add(name,flt);
			CreateFilter();
			_count++;
		}

		/// <summary>
		/// The RowFilter is not rebuilt here, so the removed filter stays applied until the next
		/// CreateFilter.
		/// </summary>
		public void DeleteFilter(string name)
		{
			_filters.Remove(name);
		}

		public void DeleteFilter(int index)
		{
			_filters.RemoveAt(index);
		}

		private void ClearAll()
		{
			_filters.Clear();
		}

		public void ClearFilters()
		{
			// The index advances only when a filter is kept, because RemoveAt shifts later items
			// down.
			for(int i = 0; i < _filters.Count;)
			{
				if(_filters[i].Type != FilterType.Standart)
				{
					i++;
					continue;
				}
				_filters.RemoveAt(i);
			}
			CreateOnlyMainFilter();
		}

		public void CreateFilter()
		{
			string filter = string.Empty;
			// The current filter is saved so it can be restored if the new expression is rejected.
			string def = ((DataView)DataGrid.DataSource).RowFilter;

			try
			{
				for(int i = 0; i < _filters.Count; i++)
				{
					if(_filters[i].Enable)
					{
						// Two enabled filters give "(a) AND (b)"; with none enabled, the empty
						// string removes all filtering.
						if(filter.Length>0)filter+=" AND ";
						filter += _filters[i].ToString();
					}
				}
				((DataView)DataGrid.DataSource).RowFilter = filter;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Ошибка создания фильтра!");
				((DataView)DataGrid.DataSource).RowFilter = def;
			}
		}

		public void CreateOnlyMainFilter()
		{
			string filter = string.Empty;
			string def = ((DataView)DataGrid.DataSource).RowFilter;

			try
			{
				for(int i = 0; i < _filters.Count; i++)
				{
					if(_filters[i].Enable && _filters[i].Type!=FilterType.Standart)
					{
						if(filter.Length>0)filter+=" AND ";
						filter += _filters[i].ToString();
					}
				}
				((DataView)DataGrid.DataSource).RowFilter = filter;
			}
			catch
			{
				MessageBox.Show("Фильтр не добавлен.", "Ошибка создания фильтра!");
				((DataView)DataGrid.DataSource).RowFilter = def;
			}
		}

		public void ChangeFilterValue(string name, object NewValue)
		{
			// The new value is passed as a string, so column filters re-render through the string
			// path of ModeProcess.
			if(_filters.Contain(name)) _filters[name].Value = NewValue.ToString();
			else return;
			CreateFilter();
		}

		public void ChangeFilterValue(int index, object NewValue)
		{
			if(_filters[index] != null) _filters[index].Value = NewValue.ToString();
			else return;
			CreateFilter();
		}

		public void FilterEnable(string name, bool status)
		{
			if(_filters.Contain(name))
			{
				_filters[name].Enable = status;
				CreateFilter();
			}
		}

		public void FilterEnable(int index, bool status)
		{
			if(_filters[index] != null)
			{
				_filters[index].Enable = status;
				CreateFilter();
			}
		}

		public bool FilterExist(string name)
		{
			return _filters.Contain(name);
		}

		public void AddSort(string ColumnName, bool ASCSort)
		{
			try
			{
				string _sort = string.Empty;
				// It returns without a message for an empty name or a column the view's table does
				// not have.
				if(ColumnName == null || ColumnName == string.Empty ||
					!((DataView)DataGrid.DataSource).Table.Columns.Contains(ColumnName)) return;
				if(!_simpleSort) 
				{
					_sort = ((DataView)DataGrid.DataSource).Sort;
					int pos1, pos2;		
					// The column is found as a whole sort entry, so a name that is part of another
					// column's name does not match that column's entry.
					pos1 = FindSortEntry(_sort, ColumnName);
					if(pos1 >= 0)
					{
						// The entry runs to the next comma, and removal stops before it, so the
						// list separators stay: in "A ASC, B DESC", setting B ascending removes
						// from 7 to the end and gives "A ASC, B ASC".
						if((pos2=_sort.IndexOf(",",pos1))>=0)
						{
							_sort = _sort.Remove(pos1, pos2-pos1);
						}
						else _sort = _sort.Remove(pos1, _sort.Length-pos1);
						if(ASCSort) _sort = _sort.Insert(pos1, ColumnName + " ASC");
						else _sort = _sort.Insert(pos1, ColumnName + " DESC");
					}
					else 
					{
						// A column not yet sorted is appended after ", ".
						if(_sort != string.Empty) _sort+=", ";
						if(ASCSort)  _sort = _sort + ColumnName + " ASC";
						else _sort = _sort + ColumnName + " DESC";
					}
				}
				else
				{
					// _sort is still empty here, so the view sorts by this column alone.
					if(ASCSort)  _sort = _sort + ColumnName + " ASC";
					else _sort = _sort + ColumnName + " DESC";
				}
				((DataView)DataGrid.DataSource).Sort = _sort;
			}
			catch
			{
				MessageBox.Show("Ошибка наложения сортировки.",
					"Ошибка!",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		private static int FindSortEntry(string sort, string column)
		{
			int pos = sort.IndexOf(column);
			while(pos >= 0)
			{
				int end = pos + column.Length;
				// A match must be bounded by the string edge, a space or a comma: "Name" in
				// "FirstName ASC, Name DESC" is rejected at 5 (after 't') and accepted at 15.
				bool start = pos == 0 || sort[pos-1] == ' ' || sort[pos-1] == ',';
				bool stop = end == sort.Length || sort[end] == ' ' || sort[end] == ',';
				if(start && stop) return pos;
				// The search resumes one character past the rejected hit.
				pos = sort.IndexOf(column, pos + 1);
			}
			return -1;
		}

		public void SortingClear()
		{
			((DataView)DataGrid.DataSource).Sort = string.Empty;
		}
	}
}
