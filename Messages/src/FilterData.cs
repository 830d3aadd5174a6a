/*
 * Holds one column's filter value in the shape its FilterControlType needs: a date range, an
 * integer or decimal range, free text, or comma-joined lists of selected combo values (a main list
 * plus an "Ex" list). Setters raise PropertyChanged so bound editors stay in step, and
 * UpdateProperties re-raises the group of notifications that belongs to the current control type.
 * IncludeNullValues is derived from the selected combo values when there are any, and
 * AddNullAvailableCondition uses it to widen a caller's SQL condition with an IS NULL branch. The
 * stream constructor and Write share one fixed binary field order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;


namespace Velvotra.Messages
{
    [DataContract]
    public class FilterData : Velvotra.Serialization.ISerializable, INotifyPropertyChanged
    {
        [DataMember]
        public FilterControlType FilterControlType { get; set; }

        /// <summary>
        /// Sentinel entries that IncludeNullValues looks for inside ComboBoxValues or
        /// ComboBoxValuesEx to decide whether nulls were selected.
        /// </summary>
        [DataMember]
        public static int NullValueMemberInt = -1;

        [DataMember]
        public static string NullValueMemberString = "NULL";

        [DataMember]
        public static string NullDisplayMember = "*Не указано";

        /// <summary>
        /// Derived from the two date fields: true as soon as either bound is set, whatever
        /// FilterControlType says. The setter ignores its value.
        /// </summary>
        [DataMember]
        public bool IsDateTimeField
        {
            get { return _dateBeg.HasValue || _dateEnd.HasValue; }
            private set { }
        }

        [DataMember] public DateTime? DateBeg
        {
            get { return _dateBeg; }
            set
            {
                _dateBeg = value;
                OnPropertyChanged(nameof(DateBeg));
            }
        }
        [DataMember] private DateTime? _dateBeg;

        [DataMember] public DateTime? DateEnd
        {
            get { return _dateEnd; }
            set
            {
                _dateEnd = value;
                OnPropertyChanged(nameof(DateEnd));
            }
        }
        [DataMember] private DateTime? _dateEnd;

        [DataMember] public int DecimalPeriodBeg
        {
            get { return _decimalPeriodBeg; }
            set
            {
                _decimalPeriodBeg = value;
                OnPropertyChanged(nameof(DecimalPeriodBeg));
            }
        }
        [DataMember] private int _decimalPeriodBeg;

        [DataMember] public int DecimalPeriodEnd
        {
            get { return _decimalPeriodEnd; }
            set
            {
                _decimalPeriodEnd = value;
                OnPropertyChanged(nameof(DecimalPeriodEnd));
            }
        }
        [DataMember] private int _decimalPeriodEnd;


        [DataMember] public string TextValue
        {
            get { return _textValue; }
            set
            {
                // Apostrophes are stripped on every assignment, so "ab'c" is stored as "abc". Null
                // stays null.
                _textValue = value?.Replace("'", "");
                OnPropertyChanged(nameof(TextValue));
            }
        }
        [DataMember] private string _textValue;

        [DataMember] public string TextValueEx
        {
            get { return _textValueEx; }
            set
            {
                _textValueEx = value?.Replace("'", "");
                OnPropertyChanged(nameof(TextValueEx));
            }
        }
        [DataMember] private string _textValueEx;

        [DataMember] public string FieldName
        {
            get { return _fieldName; }
            set
            {
                _fieldName = value;
                OnPropertyChanged(nameof(FieldName));
            }
        }
        [DataMember] private string _fieldName;

        [DataMember] public Type ComboBoxValueMemberType
        {
            get { return _comboBoxValueMemberType; }
            set
            {
                _comboBoxValueMemberType = value;
                OnPropertyChanged(nameof(ComboBoxValueMemberType));
            }
        }
        private Type _comboBoxValueMemberType;

        [DataMember] public Type ComboBoxExValueMemberType { get; set; }

        [DataMember]
        public List<object> ComboBoxEditValue
        {
            get
            {
                // ComboBoxValues is the single backing store, and this list is rebuilt from it on
                // every read. With an Int32 value member type, "1,2,NULL" becomes [1, 2, "NULL"]:
                // pieces that fail to parse stay as strings. Without that type, every piece is a
                // string. A null backing string yields null, not an empty list.
                if (ComboBoxValueMemberType?.Name == "Int32")
                    return _comboBoxValues?.Split(',').Select(item =>
                    {
                        if (int.TryParse(item, out var itemValue))
                            return (object)itemValue;

                        return item;

                    }).ToList();

                return _comboBoxValues?.Split(',').Select(item => (object)item).ToList();
            }
            set
            {
                // A null list is joined as an empty list, so it stores "" rather than null.
                // Nothing is raised when the joined text equals the current value.
                if (_comboBoxValues != string.Join(",", value ?? new List<object>()))
                {
                    _comboBoxValues = string.Join(",", value ?? new List<object>());
                    OnPropertyChanged(nameof(ComboBoxValues));
                }
            }
        }

        [DataMember]
        public List<object> ComboBoxEditValueEx
        {
            get
            {
                // Always splits into strings. No Int32 parsing is done here, unlike the main list.
                return _comboBoxValuesEx?.Split(',').ToList<object>();
            }
            set
            {
                if (_comboBoxValuesEx != string.Join(",", value ?? new List<object>()))
                {
                    _comboBoxValuesEx = string.Join(",", value ?? new List<object>());
                    OnPropertyChanged(nameof(ComboBoxValuesEx));
                }
            }
        }

        [DataMember] public string ComboBoxValues
        {
            get { return _comboBoxValues; }
            set
            {
                // Both names are raised because ComboBoxEditValue is computed from this same
                // string.
                if (_comboBoxValues != value)
                {
                    _comboBoxValues = value;
                    OnPropertyChanged(nameof(ComboBoxValues));
                    OnPropertyChanged(nameof(ComboBoxEditValue));
                }
            }
        }
        [DataMember] private string _comboBoxValues;

        [DataMember] public string ComboBoxValuesEx
        {
            get { return _comboBoxValuesEx; }
            set
            {
                if (_comboBoxValuesEx != value)
                {
                    _comboBoxValuesEx = value;
                    OnPropertyChanged(nameof(ComboBoxValuesEx));
                    OnPropertyChanged(nameof(ComboBoxEditValueEx));
                }
            }
        }
        [DataMember] private string _comboBoxValuesEx;

        [DataMember] public decimal DoublePeriodBeg
        {
            get { return _doublePeriodBeg; }
            set
            {
                _doublePeriodBeg = value;
                OnPropertyChanged(nameof(DoublePeriodBeg));
                OnPropertyChanged(nameof(DoublePeriodBegView));
            }
        }
        [DataMember] private decimal _doublePeriodBeg;

        [DataMember] public decimal DoublePeriodEnd
        {
            get { return _doublePeriodEnd; }
            set
            {
                _doublePeriodEnd = value;
                OnPropertyChanged(nameof(DoublePeriodEnd));
                OnPropertyChanged(nameof(DoublePeriodEndView));
            }
        }
        [DataMember] private decimal _doublePeriodEnd;

        [DataMember] public string DoublePeriodBegView
        {
            // Zero displays as an empty box, so a cleared bound shows nothing instead of "0".
            get { return _doublePeriodBeg != 0 ? _doublePeriodBeg.ToString() : ""; }
            set
            {
                // Parsed with the current culture and NumberStyles.Any. Text that fails to parse,
                // including an empty string, stores 0, which the getter then shows as blank again.
                _doublePeriodBeg = decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out var val) ? val : 0;
                OnPropertyChanged(nameof(DoublePeriodBeg));
                OnPropertyChanged(nameof(DoublePeriodBegView));
            }
        }

        [DataMember] public string DoublePeriodEndView
        {
            get { return _doublePeriodEnd != 0 ? _doublePeriodEnd.ToString() : ""; }
            set
            {
                _doublePeriodEnd = decimal.TryParse(value, NumberStyles.Any,CultureInfo.CurrentCulture, out var val) ? val : 0;
                OnPropertyChanged(nameof(DoublePeriodEnd));
                OnPropertyChanged(nameof(DoublePeriodEndView));
            }
        }

        [DataMember]
        public bool Strict
        {
            get { return _strict; }
            set
            {
                _strict = value;
                OnPropertyChanged(nameof(Strict));
            }
        }
        [DataMember]
        private bool _strict;
        

        [DataMember]
        public bool IncludeNullValues
        {
            get
            {
                // For ButtonEditType only the stored flag counts. For the other types, selected
                // combo values win over the flag. For example, ComboBoxValues "5,NULL" or "3,-1"
                // gives true, and "5,7" gives false even if the flag was set. The Ex list is
                // checked only when the main list is blank. The match is a substring test on the
                // joined text.
                if (FilterControlType == FilterControlType.ButtonEditType)
                    return _includeNullValues;

                if (!string.IsNullOrWhiteSpace(ComboBoxValues))
                    return ComboBoxValues.Contains(NullValueMemberString) || ComboBoxValues.Contains(NullValueMemberInt.ToString());

                if (!string.IsNullOrWhiteSpace(ComboBoxValuesEx))
                    return ComboBoxValuesEx.Contains(NullValueMemberString) || ComboBoxValuesEx.Contains(NullValueMemberInt.ToString());

                return _includeNullValues;
            }
            set
            {
                _includeNullValues = value;
                OnPropertyChanged(nameof(IncludeNullValues));
            }
        }
        [DataMember] private bool _includeNullValues;

        /// <summary>
        /// Флаг, определяющий, что значение в данном фильтре выбрано.
        /// </summary>
        [DataMember] public bool IsChecked { get; set; }

        /// <summary>
        /// Текст для вывода в плашку фильтра
        /// </summary>
        [DataMember]
        public string GetFilterTextValue
        {
            get
            {
                // The first matching shape wins: dates, then a positive integer upper bound, then
                // a positive decimal lower bound, then plain text. The " -" is part of DateBeg's
                // format, so the dash disappears when DateBeg is null.
                if (IsDateTimeField)
                    return $"{DateBeg:dd.MM.yy -} {DateEnd:dd.MM.yy}";

                // int.MaxValue as the upper bound stands for an open end and is shown as "Max".
                // For example, 10 and int.MaxValue give "10 - Max".
                if (DecimalPeriodEnd > 0)
                    return $"{DecimalPeriodBeg} - {(DecimalPeriodEnd == int.MaxValue ? "Max" : DecimalPeriodEnd.ToString())}";

                // An upper bound of 0 reads as open-ended ("Max"). Otherwise it is printed in
                // currency format while the lower bound is printed plain.
                if (DoublePeriodBeg > 0)
                    return $"{DoublePeriodBeg} - {(DoublePeriodEnd == 0 ? "Max" : DoublePeriodEnd.ToString("C"))}";

                return TextValue;
            }
            private set { }

        }

        /// <summary>
        /// Only a non-empty column name sets anything. It then becomes a date-period filter from
        /// one month ago to now unless dates are given. Otherwise every field keeps its default and
        /// FilterControlType stays at its enum default.
        /// </summary>
        public FilterData(string defaultFilterColumnName = null, DateTime? dateBeg = null, DateTime? dateEnd = null)
        {
            if (!string.IsNullOrEmpty(defaultFilterColumnName))
            {
                DateBeg = dateBeg ?? DateTime.Now.AddMonths(-1);
                DateEnd = dateEnd ?? DateTime.Now;
                FieldName = defaultFilterColumnName;
                IncludeNullValues = false;
                FilterControlType = FilterControlType.DatePeriodType; 
            }
        }

        /// <summary>
        /// Expects at least two elements: element 0 is the selected value and element 1 is its
        /// display text. The filter becomes a single-selection combo filter.
        /// </summary>
        public FilterData(string defaultFilterColumnName, object[] comboBoxValue)
        {
            if ((comboBoxValue != null) && !string.IsNullOrEmpty(defaultFilterColumnName))
            {
                FieldName = defaultFilterColumnName;
                ComboBoxValues = comboBoxValue[0].ToString();
                FilterControlType = FilterControlType.ComboBoxType;
                // This assigns the same text that ComboBoxValues already holds, so the setter sees
                // no change and raises nothing.
                ComboBoxEditValue = new List<object> { comboBoxValue[0].ToString() };
                TextValue = comboBoxValue[1].ToString();
                // The value member type is set last, so later reads of ComboBoxEditValue parse
                // ints when element 0 was an int.
                ComboBoxValueMemberType = comboBoxValue[0].GetType();
            }
        }

        /// <summary>
        /// Re-raises PropertyChanged for the properties the current control type's editor binds to,
        /// so the editor re-reads values that changed without notification, as after Clear. Any
        /// type not listed, such as StringArrayType, raises nothing.
        /// </summary>
        public void UpdateProperties()
        {
            switch (FilterControlType)
            {
                case FilterControlType.TextEditType:
                case FilterControlType.ButtonEditType:
                case FilterControlType.KBKType:
                case FilterControlType.SpinEditType:
                case FilterControlType.NumericEditType:
                {
                    OnPropertyChanged(nameof(TextValue));
                    OnPropertyChanged(nameof(IncludeNullValues));
                    break;
                }
                case FilterControlType.DatePeriodType:
                {
                    OnPropertyChanged(nameof(DateBeg));
                    OnPropertyChanged(nameof(DateEnd));
                    OnPropertyChanged(nameof(IncludeNullValues));
                    break;
                }
                case FilterControlType.ComboBoxType:
                case FilterControlType.ImageListType:
                case FilterControlType.ComboBoxTypeOnlyOne:
                {
                    OnPropertyChanged(nameof(ComboBoxValues));
                    OnPropertyChanged(nameof(TextValue));
                    break;
                }
                case FilterControlType.DecimalPeriodType:
                {
                    OnPropertyChanged(nameof(DecimalPeriodBeg));
                    OnPropertyChanged(nameof(DecimalPeriodEnd));
                    OnPropertyChanged(nameof(IncludeNullValues));
                    break;
                }
                case FilterControlType.CheckBoxType:
                {
                    OnPropertyChanged(nameof(IsChecked));
                    break;
                }
                case FilterControlType.DocumentStatusChangeType:
                {
                    OnPropertyChanged(nameof(ComboBoxValues));
                    OnPropertyChanged(nameof(ComboBoxValuesEx));
                    OnPropertyChanged(nameof(TextValue));
                    OnPropertyChanged(nameof(TextValueEx));
                    OnPropertyChanged(nameof(DateBeg));
                    OnPropertyChanged(nameof(DateEnd));
                    break;
                }

                case FilterControlType.DoublePeriodType:
                {
                    OnPropertyChanged(nameof(DoublePeriodBeg));
                    OnPropertyChanged(nameof(DoublePeriodEnd));
                    OnPropertyChanged(nameof(IncludeNullValues));
                    break;
                }

                case FilterControlType.CatalogType:
                {
                    OnPropertyChanged(nameof(ComboBoxValues));
                    OnPropertyChanged(nameof(TextValue));
                    OnPropertyChanged(nameof(IsChecked));
                    break;
                }
            }
        }

        public void SetFilterControlTypeValue(object value)
        {
            FilterControlType = GetFilterControlTypeValue(value);
        }

        /// <summary>
        /// Maps a type name, or any object whose ToString gives one, back to the enum. Null or an
        /// unknown name falls back to ButtonEditType instead of throwing.
        /// </summary>
        public FilterControlType GetFilterControlTypeValue(object value)
        {
            switch (value?.ToString())
            {
                case nameof(FilterControlType.NumericEditType):
                    return FilterControlType.NumericEditType;

                case nameof(FilterControlType.TextEditType):
                    return FilterControlType.TextEditType;

                case nameof(FilterControlType.ButtonEditType):
                    return FilterControlType.ButtonEditType;

                case nameof(FilterControlType.DatePeriodType):
                    return FilterControlType.DatePeriodType;

                case nameof(FilterControlType.StringArrayType):
                    return FilterControlType.StringArrayType;

                case nameof(FilterControlType.ComboBoxType):
                    return FilterControlType.ComboBoxType;

                case nameof(FilterControlType.ComboBoxTypeOnlyOne):
                    return FilterControlType.ComboBoxTypeOnlyOne;

                case nameof(FilterControlType.DecimalPeriodType):
                    return FilterControlType.DecimalPeriodType;

                case nameof(FilterControlType.DoublePeriodType):
                    return FilterControlType.DoublePeriodType;

                case nameof(FilterControlType.CheckBoxType):
                    return FilterControlType.CheckBoxType;

                case nameof(FilterControlType.KBKType):
                    return FilterControlType.KBKType;

                case nameof(FilterControlType.CatalogType):
                    return FilterControlType.CatalogType;

                case nameof(FilterControlType.DocumentStatusChangeType):
                    return FilterControlType.DocumentStatusChangeType;

                case nameof(FilterControlType.ImageListType):
                    return FilterControlType.ImageListType;
            }
            return FilterControlType.ButtonEditType;
        }

        /// <summary>
        /// Resets the value fields only. FieldName, FilterControlType, Strict, IsChecked and the
        /// value member types are kept.
        /// </summary>
        public void Clear()
        {
            DateBeg = DateEnd = null;
            DecimalPeriodBeg = DecimalPeriodEnd = 0;
            DoublePeriodBeg = DoublePeriodEnd = 0;
            TextValue = TextValueEx = ComboBoxValues = ComboBoxValuesEx = null;

            // With both combo lists now null, IncludeNullValues reads this stored flag again, so
            // resetting it makes the getter return false for every type.
            IncludeNullValues = false;
            UpdateProperties();
        }

        /// <summary>
        /// Returns the condition unchanged unless IncludeNullValues is true. Otherwise it ORs in a
        /// null branch and wraps the whole thing. For example, condition "A = 1", column "X", no
        /// combo values and TextEditType give " (A = 1 OR  ( X IS NULL  OR X LIKE '') ) ". A blank
        /// condition yields just the wrapped null branch.
        /// </summary>
        public string AddNullAvailableCondition(string condition, string columnName)
        {
            if (!IncludeNullValues)
                return condition;

            if (!string.IsNullOrWhiteSpace(condition))
                condition += " OR ";
            condition += " (";

            if (!string.IsNullOrWhiteSpace(ComboBoxValues))
            {
                // Apostrophes in the joined list are doubled so the list can sit inside a SQL
                // string literal. The IS NULL test only holds where the database function returns
                // 1 for that list.
                condition +=
                    $" dbo.FilterAllowNull('{ComboBoxValues.Replace("'", "''")}') = 1 AND {columnName} IS NULL "; //если только null передается в фильтр
            }
            else if (!string.IsNullOrWhiteSpace(ComboBoxValuesEx))
            {
                condition +=
                    $" dbo.FilterAllowNull('{ComboBoxValuesEx.Replace("'", "''")}') = 1 AND {columnName} IS NULL "; //если только null передается в фильтр
            }
            else
            {
                // With no combo selection the null test is unconditional. Text filters also treat
                // an empty string as "no value".
                condition += $" {columnName} IS NULL ";

                if (FilterControlType == FilterControlType.TextEditType)
                    condition += $" OR {columnName} LIKE ''";
            }
            condition += ") ";

            return " (" + $"{condition}" + ") ";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Empty text stands for a missing date, mirroring Write. Otherwise the text is parsed with
        /// the current culture, the same culture Write used to format it.
        /// </summary>
        private DateTime? PrepareDatetimeValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;

            return Convert.ToDateTime(value);
        }

        #region Implementation of ISerializable

        /// <summary>
        /// Reads fields in exactly the order Write emits them. Any change to one side must be made
        /// on the other, or every later field is misread. Strings that were null when written come
        /// back as empty strings.
        /// </summary>
        public FilterData(Stream stream)
        {
            var reader = new BinaryReader(stream);
            FieldName = reader.ReadString();
            DateBeg = PrepareDatetimeValue(reader.ReadString());
            DateEnd = PrepareDatetimeValue(reader.ReadString());
            DecimalPeriodBeg = reader.ReadInt32();
            DecimalPeriodEnd = reader.ReadInt32();
            TextValue = reader.ReadString();
            TextValueEx = reader.ReadString();
            ComboBoxValues = reader.ReadString();
            ComboBoxValuesEx = reader.ReadString();
            // The result depends on the values already read. For combo-based types the getter
            // derives the answer from ComboBoxValues, whatever this stored flag says.
            IncludeNullValues = reader.ReadBoolean();
            IsChecked = reader.ReadBoolean();
            DoublePeriodBeg = reader.ReadDecimal();
            DoublePeriodEnd = reader.ReadDecimal();
            Strict = reader.ReadBoolean();
            // The control type is stored as its integer value, so renumbering the enum changes how
            // existing data is read.
            FilterControlType = (FilterControlType)reader.ReadInt32();
        }

        /// <summary>
        /// Nulls are written as empty strings because BinaryWriter cannot write a null string.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(FieldName ?? string.Empty);
            // Dates travel as current-culture text, so reading them back relies on the reader's
            // culture accepting the same format.
            writer.Write((DateBeg?.ToString()) ?? string.Empty);
            writer.Write((DateEnd?.ToString()) ?? string.Empty);
            writer.Write(DecimalPeriodBeg);
            writer.Write(DecimalPeriodEnd);
            writer.Write(TextValue ?? string.Empty);
            writer.Write(TextValueEx ?? string.Empty);
            writer.Write(ComboBoxValues ?? string.Empty);
            writer.Write(ComboBoxValuesEx ?? string.Empty);
            writer.Write(IncludeNullValues);
            writer.Write(IsChecked);
            writer.Write(DoublePeriodBeg);
            writer.Write(DoublePeriodEnd);
            writer.Write(Strict);
            writer.Write((int)FilterControlType);
        }

        #endregion

    }
}
