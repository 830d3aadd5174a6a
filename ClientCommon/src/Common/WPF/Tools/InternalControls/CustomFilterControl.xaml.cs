/*
 * A WPF filter editor that shows one of several editor templates, chosen by FilterControlType, and
 * writes what the user enters into a shared FilterData object. It does not apply the filter
 * itself; it reports changes to its host through events, above all ValueUpdated. Combo selections
 * become comma-separated key strings, range editors pull an end value back up to its begin, and on
 * Loaded a "null" entry is added to both item lists so users can filter for empty values. Raising
 * PropertyChanged with "FilterDataItem" after a change tells listeners to re-read the whole
 * object. IsCleared reports whether the FilterData still holds the default for the active control
 * type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Velvotra.Messages;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    public partial class CustomFilterControl : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain auto-property with no change notification, so bindings see a new value only when
        /// it is set through Lock or Unlock.
        /// </summary>
        public bool ShowText { get; set; } = true;
        public event MouseButtonEventHandler ClearFilterButtonClick;

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the check and the call
        /// cannot lead to a null call. When e is null, a left-button args object with timestamp 0
        /// is built, so handlers never receive null here.
        /// </summary>
        public virtual void RiseClearFilterButtonClick(object sender, MouseButtonEventArgs e)
        {
            var handler = ClearFilterButtonClick;
            if (handler != null) handler(sender, e ?? new MouseButtonEventArgs(InputManager.Current.PrimaryMouseDevice, 0, MouseButton.Left));
        }

        public event MouseButtonEventHandler ValueUpdated;

        /// <summary>
        /// Every caller inside this class passes null for e, so handlers must not depend on the
        /// event args.
        /// </summary>
        public virtual void RiseValueUpdated(object sender, MouseButtonEventArgs e)
        {
            var handler = ValueUpdated;
            if (handler != null) handler(sender, e);
        }

        public event MouseButtonEventHandler CloseFilterButtonClick;

        /// <summary>
        /// Raised only from Remove_MouseDown, and only when IsStatic is false.
        /// </summary>
        public virtual void RiseCloseFilterButtonClick(object sender, MouseButtonEventArgs e)
        {
            var handler = CloseFilterButtonClick;
            if (handler != null) handler(sender, e);
        }

      

        public event RoutedEventHandler DefaultButtonClick;

        public virtual void RiseDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            var handler = DefaultButtonClick;
            if (handler != null) handler(sender, e);
        }


        public event KeyEventHandler ReturnKeyPress;

        public virtual void RiseReturnKeyPress(object sender, KeyEventArgs e)
        {
            var handler = ReturnKeyPress;
            if (handler != null) handler(sender, e);
        }


        public event KeyEventHandler SelectedIndexChanged;

        public virtual void RiseSelectedIndexChanged(object sender, KeyEventArgs e)
        {
            var handler = SelectedIndexChanged;
            if (handler != null) handler(sender, e);
        }



        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with this control as sender.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }   

        #region Dependency Properties

        /// <summary>
        /// The main list for the combo editors. A DataView or DataTable here also supplies the
        /// column type read by SetComboBoxValueMemberType.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource",
                typeof(object),
                typeof(CustomFilterControl),
                new PropertyMetadata());

        /// <summary>
        /// The second list, whose selections go into ComboBoxValuesEx and TextValueEx instead of
        /// the main fields.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceExProperty =
            DependencyProperty.Register(
                "ItemsSourceEx",
                typeof(object),
                typeof(CustomFilterControl),
                new PropertyMetadata());

        /// <summary>
        /// Defaults to Visible.
        /// </summary>
        public static readonly DependencyProperty ManageImagesVisibleProperty =
            DependencyProperty.Register("ManageImagesVisible", typeof(Visibility), typeof(CustomFilterControl), new PropertyMetadata(Visibility.Visible));

        #endregion

        private FilterData _filterDataItem;


        /// <summary>
        /// The getter tolerates a null FilterDataItem, but the setter writes through the field
        /// directly, so it needs a non-null FilterDataItem.
        /// </summary>
        public string FilterFieldName
        {
            get { return FilterDataItem?.FieldName; }
            set { _filterDataItem.FieldName = value; }
        }

        public string Title { get; set; }

        /// <summary>
        /// Plain auto-properties that raise no change notification.
        /// </summary>
        public string ChechBoxTextValue { get; set; }
        public bool ChechBoxisChecked { get; set; }

        /// <summary>
        /// The setter looks up a DataTemplate whose resource key is the enum name; for example,
        /// ComboBox maps to the key "ComboBox". A key that is missing leaves the template null. It
        /// uses contentControl, so it can run only after InitializeComponent.
        /// </summary>
        public FilterControlType FilterControlType
        {
            get { return FilterDataItem.FilterControlType; }
            set
            {
                contentControl.ContentTemplate = Resources[value.ToString()] as DataTemplate;
                FilterDataItem.FilterControlType = value;
            }
        }    

        /// <summary>
        /// When true, the remove button raises no CloseFilterButtonClick.
        /// </summary>
        public bool IsStatic { get; set; }

        private string _displayMember;

        public string DisplayMember
        {
            get { return _displayMember; }
            set
            {
                _displayMember = value;
                OnPropertyChanged("DisplayMember");
            }
        }

        private string _valueMember;

        public string ValueMember
        {
            get { return _valueMember; }
            set
            {
                _valueMember = value;
                OnPropertyChanged("ValueMember");
            }
        }

        /// <summary>
        /// Reading this property has a side effect: it fills FilterDataItem.ComboBoxValueMemberType
        /// the first time a type can be found.
        /// </summary>
        public object ItemsSource
        {
            get
            {
                SetComboBoxValueMemberType(FilterDataItem);

                return GetValue(ItemsSourceProperty);
            }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private string _displayMemberEx;

        public string DisplayMemberEx
        {
            get { return _displayMemberEx; }
            set
            {
                _displayMemberEx = value;
                OnPropertyChanged("DisplayMemberEx");
            }
        }

        public string ValueMemberEx { get; set; }

        public object ItemsSourceEx
        {
            get { return GetValue(ItemsSourceExProperty); }
            set { SetValue(ItemsSourceExProperty, value); }
        }

        /// <summary>
        /// A change is announced only when the new value differs and is not null; setting null is
        /// silent.
        /// </summary>
        public FilterData FilterDataItem
        {
            get { return _filterDataItem; }
            set
            {
                if (_filterDataItem != value)
                {
                    _filterDataItem = value;
                    if (_filterDataItem != null)
                    {
                        OnPropertyChanged("FilterDataItem");
                    }
                }
            }
        }

        /// <summary>
        /// true - если выбрано значения по умолчанию
        /// false - если выбрано значения НЕ по умолчанию
        /// </summary>
        public bool IsCleared
        {
            get
            {
                return CheckFilterOnNullValue();
            }
        }

        public Visibility ManageImagesVisible
        {
            get => (Visibility)GetValue(ManageImagesVisibleProperty);
            set => SetValue(ManageImagesVisibleProperty, value);
        }

        /// <summary>
        /// FilterDataItem is created before InitializeComponent, so any handler that runs while the
        /// XAML loads finds a non-null item.
        /// </summary>
        public CustomFilterControl()
        {
            Title = "...";
            FilterDataItem = new FilterData();
            InitializeComponent();
        }

        /// <summary>
        /// Shortens the title until it fits. The text is set and the layout is updated so its width
        /// can be measured. If the width is under MaxWidth minus 30 and Content is a GroupBox, the
        /// box is widened to MaxWidth. Otherwise trailing dots are stripped, three more characters
        /// are cut and "..." is added. Writing DataContext raises this handler again, so each pass
        /// shortens the text by three characters: "Account name" becomes "Account n...", then
        /// "Accoun...". Remove needs at least three characters left after trimming.
        /// </summary>
        private void TextBlock_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                textBlock.Text = textBlock.DataContext.ToString();
                textBlock.UpdateLayout();
                if (textBlock.GetVisualSize().Width < (this.MaxWidth - 30) && Content is GroupBox)
                {
                    (Content as GroupBox).Width = this.MaxWidth;
                }
                else
                {
                    textBlock.Text = textBlock.DataContext.ToString().TrimEnd('.');
                    textBlock.DataContext = textBlock.Text.Remove(textBlock.Text.Length - 3) + "...";
                }
            }
        }

        /// <summary>
        /// The value member type is fixed before the selection string is built. ValueUpdated is
        /// raised last, so handlers see both ComboBoxValues and TextValue already updated.
        /// </summary>
        private void ComboBoxEdit_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            var editBase = sender as ComboBoxEdit;

            SetComboBoxValueMemberType(FilterDataItem);
            FilterDataItem.ComboBoxValues = GetSelectedComboBoxItems(editBase);
            FilterDataItem.TextValue = editBase?.Text;

            RiseValueUpdated(this, null);
        }

        /// <summary>
        /// Same sequence as the main combo, but it writes the Ex fields.
        /// </summary>
        private void ComboBoxEditEx_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            var editBase = sender as ComboBoxEdit;

            SetComboBoxValueMemberType(FilterDataItem);
            FilterDataItem.ComboBoxValuesEx = GetSelectedComboBoxItems(editBase);
            FilterDataItem.TextValueEx = editBase?.Text;

            RiseValueUpdated(this, null);
        }

        /// <summary>
        /// Получение разделенного строкой массива выделенных полей ComboBoxEdit
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private string GetSelectedComboBoxItems(ComboBoxEdit sender)
        {
            string value = String.Empty;
            List<object> selectedItems = (sender?.EditValue as List<object>) ?? new List<object>();

            if (selectedItems?.Count > 0)
            {
                if (sender.ItemsSource is DataView)
                {
                    value = selectedItems.Aggregate(value,
                  (current, item) => current + ((item ?? FilterData.NullValueMemberString) + ","));
                }
                else if (sender.ItemsSource is Dictionary<string, string>)
                {
                    value += selectedItems.Cast<KeyValuePair<string, string>>().Aggregate(value,
                        (current, item) => current + (item.Key + ","));
                }

                value = value.Trim(',');
            }

            return value;
        }

        /// <summary>
        /// Runs only while the type is still null, so the first type found is kept. It reads the
        /// dependency property directly rather than the ItemsSource getter, because that getter
        /// calls this method and would recurse. A source that is neither a DataView nor a
        /// DataTable, or a ValueMember that names no column, leaves the type null.
        /// </summary>
        private void SetComboBoxValueMemberType(FilterData filterDataItem)
        {
            if (filterDataItem.ComboBoxValueMemberType == null)
            {
                var source = GetValue(ItemsSourceProperty);

                DataTable dataTable = (source as DataView)?.Table ?? source as DataTable;

                filterDataItem.ComboBoxValueMemberType = dataTable?.Columns[ValueMember]?.DataType;
            }
        }

        /// <summary>
        /// Resets the FilterData values and then notifies, so bound editors show the reset state.
        /// </summary>
        public void Clear()
        {
            FilterDataItem.Clear();
            OnPropertyChanged("FilterDataItem");
        }

        /// <summary>
        /// Does not reset anything itself; the ClearFilterButtonClick handlers do that, and the
        /// notification afterwards refreshes the bindings.
        /// </summary>
        private void Clear_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RiseClearFilterButtonClick(this, e);

            OnPropertyChanged("FilterDataItem");
        }

        private void Remove_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsStatic)
            {
                RiseCloseFilterButtonClick(this, e);
            }
        }

        /// <summary>
        /// Works on the values already stored in FilterDataItem, not on e.NewValue. With nullable
        /// dates, the comparison is false when either date is null, so no clamping happens then. No
        /// ValueUpdated is raised here.
        /// </summary>
        private void DateEnd_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                if (_filterDataItem.DateEnd < _filterDataItem.DateBeg)
                {
                    _filterDataItem.DateEnd = _filterDataItem.DateBeg;
                    DXMessageBox.Show("Дата окончания должна быть больше даты начала временного промежутка", "Внимание",
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }

        /// <summary>
        /// An end of 0 counts as "no end" and is never clamped. For example, begin 10 and end 4 set
        /// end to 10, raise ValueUpdated, refresh the bindings, and then show the message. Begin 10
        /// and end 0 are left as they are.
        /// </summary>
        private void DecimalPeriodEnd_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (FilterDataItem.DecimalPeriodEnd != 0 && FilterDataItem.DecimalPeriodEnd < FilterDataItem.DecimalPeriodBeg)
            {
                FilterDataItem.DecimalPeriodEnd = FilterDataItem.DecimalPeriodBeg;
                RiseValueUpdated(this, null);
                OnPropertyChanged("FilterDataItem");
                DXMessageBox.Show("Дата окончания должна быть больше даты начала числового промежутка", "Внимание", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Same rule as the decimal range: a zero end is left alone, and any other end below the
        /// begin is raised to the begin.
        /// </summary>
        private void DoubleEnd_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (FilterDataItem.DoublePeriodEnd < FilterDataItem.DoublePeriodBeg && FilterDataItem.DoublePeriodEnd != 0.00M)
            {
                FilterDataItem.DoublePeriodEnd = FilterDataItem.DoublePeriodBeg;
                RiseValueUpdated(this, null);
                OnPropertyChanged("FilterDataItem");
                DXMessageBox.Show("Дата окончания должна быть больше даты начала числового промежутка", "Внимание", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void ButtonEdit_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            RiseDefaultButtonClick(this, e);
        }

        private void ChangeValue_ButtonClick(object sender, RoutedEventArgs e)
        {
            RiseValueUpdated(this, null);
        }

        private void BaseEdit_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            RiseValueUpdated(this, null);
        }

        /// <summary>
        /// Only for the KBK control type: the current text is loaded into a KBKDataStruct,
        /// SplitCode is called on it, and the struct is stored in the popup's Tag so the closing
        /// handler can read the edited value.
        /// </summary>
        private void BeKBK_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            var popup = sender as PopupBaseEdit;

            if (popup != null && FilterDataItem != null && FilterDataItem.FilterControlType == FilterControlType.KBKControl)
            {
                KBKDataStruct kbkValue = new KBKDataStruct
                {
                    KBKTextValue = FilterDataItem.TextValue
                };

                kbkValue.SplitCode();
                popup.Tag = kbkValue;
            }
        }

        /// <summary>
        /// The close mode is not checked, so every close of a popup whose Tag holds a KBKDataStruct
        /// writes the struct's text back to both the editor and the filter, and raises
        /// ValueUpdated.
        /// </summary>
        private void BeKBK_OnPopupClosing(object sender, ClosePopupEventArgs e)
        {
            var popup = sender as PopupBaseEdit;
            if (popup?.Tag is KBKDataStruct)
            {
                FilterDataItem.TextValue = popup.Text = ((KBKDataStruct)popup.Tag).KBKTextValue;
                RiseValueUpdated(this, null);
            }
        }

        private void IncludeNullValue_OnClick(object sender, RoutedEventArgs e)
        {
            RiseValueUpdated(this, null);
        }

        /// <summary>
        /// Each branch returns true when the filter is in its default state. Text-like types need
        /// empty text and IncludeNullValues off. ComboBox ignores IncludeNullValues. ChechBox
        /// counts as cleared when IsChecked is true. ComboBoxMulty needs both selection strings
        /// empty and both dates null. ButtonCheckBox and any type not listed always count as
        /// cleared.
        /// </summary>
        private bool CheckFilterOnNullValue()
        {
            switch (FilterDataItem.FilterControlType)
            {
                case FilterControlType.InputText:
                case FilterControlType.InputTextWithButton:
                case FilterControlType.KBKControl:
                case FilterControlType.ButInpUd:
                case FilterControlType.TextWithSpinEdit:
                case FilterControlType.BoolBtn:
                case FilterControlType.MultiLineTextControl:
                case FilterControlType.StrictControl:
                    return string.IsNullOrEmpty(FilterDataItem.TextValue) && !FilterDataItem.IncludeNullValues;
                case FilterControlType.DateTime:
                    return FilterDataItem.DateBeg == null && FilterDataItem.DateEnd == null && !FilterDataItem.IncludeNullValues;
                case FilterControlType.ComboBox:
                    return string.IsNullOrEmpty(FilterDataItem.ComboBoxValues);
                case FilterControlType.DecimalPeriod:
                    return FilterDataItem.DecimalPeriodBeg == 0 && FilterDataItem.DecimalPeriodEnd == 0 && !FilterDataItem.IncludeNullValues;
                case FilterControlType.DoublePeriod:
                    return FilterDataItem.DoublePeriodBeg == 0.00M && FilterDataItem.DoublePeriodEnd == 0.00M && !FilterDataItem.IncludeNullValues;
                case FilterControlType.ChechBox:
                    return FilterDataItem.IsChecked;
                case FilterControlType.ButtonCheckBox:
                    return true;
                case FilterControlType.ComboBoxMulty:
                    return string.IsNullOrEmpty(FilterDataItem.ComboBoxValues) && string.IsNullOrEmpty(FilterDataItem.ComboBoxValuesEx) && FilterDataItem.DateBeg == null && FilterDataItem.DateEnd == null;
                default:
                    return true;
            }
        }
        
        /// <summary>
        /// Toggles Strict in place and notifies, so the icon and any bound editors re-read the
        /// item.
        /// </summary>
        private void biStrickIcon_OnClick(object sender, RoutedEventArgs e)
        {
            _filterDataItem.Strict = !_filterDataItem.Strict;
            OnPropertyChanged("FilterDataItem");
        }

        /// <summary>
        /// A DataTable is replaced by its DefaultView, so both source types go through the same
        /// path. Sorting by the display column lets Find search display values. A null row is added
        /// only when none exists and the value column allows DBNull. Its value is the string or the
        /// int null constant, chosen by the column's type, and it is inserted at row 0 of the
        /// underlying table. Clearing Sort afterwards restores table order, which puts the new row
        /// first. A Dictionary gets the null key once; other source types are left unchanged.
        /// </summary>
        public static void InsertNullAvailableCheckBoxListItem(object source, string valueColumnName, string displayColumnName)
        {
            if (source != null)
            {
                if (source is DataTable)
                {
                    source = (source as DataTable).DefaultView;
                }

                DataView dataView = source as DataView;
                if (dataView != null && !string.IsNullOrWhiteSpace(valueColumnName) && !string.IsNullOrWhiteSpace(displayColumnName))
                {
                    dataView.Sort = displayColumnName;

                    if (dataView.Find(FilterData.NullDisplayMember) == -1 && dataView.Table.Columns[valueColumnName].AllowDBNull)
                    {
                        DataRow dataRow = dataView.Table.NewRow();

                        if (dataView.Table.Columns[valueColumnName].DataType == typeof(String))
                            dataRow[valueColumnName] = FilterData.NullValueMemberString;
                        else
                        {
                            dataRow[valueColumnName] = FilterData.NullValueMemberInt;
                        }
                        dataRow[displayColumnName] = FilterData.NullDisplayMember;

                        dataView.Table.Rows.InsertAt(dataRow, 0);
                    }

                    dataView.Sort = string.Empty;
                }
                else
                {
                    Dictionary<string, string> dictionary = source as Dictionary<string, string>;
                    if (dictionary != null && !dictionary.ContainsKey(FilterData.NullValueMemberString))
                    {
                        dictionary.Add(FilterData.NullValueMemberString, FilterData.NullDisplayMember);
                    }
                }
            }
        }

        /// <summary>
        /// Runs for both lists and then notifies, so bound combos pick up the added null item.
        /// Reading ItemsSource here also fills the value member type. The duplicate checks in
        /// InsertNullAvailableCheckBoxListItem keep a repeated Loaded from adding a second null
        /// entry.
        /// </summary>
        private void ucCustomFilterControl_Loaded(object sender, RoutedEventArgs e)
        {
            InsertNullAvailableCheckBoxListItem(ItemsSource, ValueMember, DisplayMember);
            OnPropertyChanged("ItemsSource");

            InsertNullAvailableCheckBoxListItem(ItemsSourceEx, ValueMemberEx, DisplayMemberEx);
            OnPropertyChanged("ItemsSourceEx");
        }   

        /// <summary>
        /// Lock and Unlock exist because setting ShowText directly raises no notification; these
        /// methods set it and notify, so bindings update.
        /// </summary>
        public void Lock()
        {
            ShowText = false;
            OnPropertyChanged("ShowText");
        }
        public void Unlock()
        {
            ShowText = true;
            OnPropertyChanged("ShowText");
        }
    }
}
