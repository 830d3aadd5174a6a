/*
 * A user control that lists certificates in a paged DataGrid (dgCrt) and lets the user filter,
 * sort and open them. A PageSelector loads each page through a delegate. The delegate calls
 * ServerProxyCommon.GetCertificates with the page size, the current page, the OrderBy string and
 * the filter, all read at call time. Sorting a column is turned into a server ORDER BY string, not
 * an in-memory sort. After each reload, the first row that loads restores the sort arrow from
 * OrderBy. Routed commands apply, clear and reset the filters held in CertificateFilter, and open
 * the selected certificate in Wnd_CertificateView. The parameterless constructor runs Init, which
 * builds the pager and the delegate before InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvotra.Common.WPF.Certificates.InternalClasses;
using Velvotra.Messages.Certificates;

namespace Velvotra.Common.WPF.Certificates
{
	/// <summary>
	/// Interaction logic for UC_Certificates.xaml
	/// </summary>
	public partial class UC_Certificates : UserControl, INotifyPropertyChanged
	{
        #region SelectedCertificate

        /// <summary>
        /// The ShowCerteficate command is enabled only while this is non-null.
        /// </summary>
        public CertificateItemVM SelectedCertificate { get; set; }

        #endregion

        #region Pages

        /// <summary>
        /// Модель пейджинга
        /// </summary>
        public PageSelector<CertificateItemVM> Pages { get; set; }

        #endregion

        #region Filter

        /// <summary>
        /// The four static commands get their enable state and actions from the CanExecute and
        /// Executed handlers below.
        /// </summary>
        public static RoutedUICommand ApplyFiltersCommand = new RoutedUICommand("Обновить фильтры", "ApplyFilters", typeof(UC_Certificates));
        public static RoutedUICommand ClearFiltersCommand = new RoutedUICommand("Очистить фильтры", "ClearFilters", typeof(UC_Certificates));
        public static RoutedUICommand ResetFiltersCommand = new RoutedUICommand("Сбросить фильтры", "ResetFilters", typeof(UC_Certificates));
        public static RoutedUICommand ShowCerteficateCommand = new RoutedUICommand("Посмотреть сертификат", "ShowCerteficate", typeof(UC_Certificates));

        /// <summary>
        /// класс для фильтрации
        /// </summary>
        public CertificateItemFilterVM CertificateFilter { get; set; }

        #region AllowChangeFilters

        /// <summary>
        /// The second constructor copies this from the filter object.
        /// </summary>
        private bool _allowChangeFilters = true; // Изменение фильтров - разрешено

        /// <summary>
        /// Признак разрешения изменения фильтров
        /// </summary>
        public bool AllowChangeFilters
        {
            get { return _allowChangeFilters; }
            set
            {
                _allowChangeFilters = value;
                OnPropertyChanged("AllowChangeFilters");
            }
        }

        #endregion

        #region ShortVersionOfCertificate

        /// <summary>
        /// The page fetch reads the short-version flag from CertificateFilter, not from this field.
        /// </summary>
        private bool _shortVersionOfCertificate = false; // без файла в byte

        /// <summary>
        /// Признак краткого вывода сертификата: без байт массива
        /// </summary>
        public bool ShortVersionOfCertificate
        {
            get { return _shortVersionOfCertificate; }
            set
            {
                _shortVersionOfCertificate = value;
                OnPropertyChanged("ShortVersionOfCertificate");
            }
        }

        #endregion

        #endregion

        #region ForSelectMode
        /// <summary>
        /// In select mode, elements bound to this collapse.
        /// </summary>
        public Visibility ForSelectModeVisibility { get { return ForSelectMode ? Visibility.Collapsed : Visibility.Visible; } }

        public bool ForSelectMode
        {
            // WPF sets dependency properties through SetValue, bypassing this wrapper, so the
            // setter's notice and column update run only when code assigns the property directly.
            get { return (bool)this.GetValue(ForSelectModeProperty); }
            set
            {
                this.SetValue(ForSelectModeProperty, value);
                OnPropertyChanged("ForSelectModeVisibility");
                // ColumnConected is hidden in select mode and shown otherwise.
                ColumnConected.Visibility = ForSelectModeVisibility;
            }
        }

        /// <summary>
        /// No metadata is given, so the default is false.
        /// </summary>
        public static readonly DependencyProperty ForSelectModeProperty = DependencyProperty.Register("ForSelectMode", typeof(bool), typeof(UC_Certificates));

        #endregion

        public string OrderBy
        {
            get { return _orderBy; }
            set
            {
                // Assigning the same string again does nothing; only a real change rebuilds the
                // fetch delegate.
                if (_orderBy != value)
                {
                    _orderBy = value;
                    ChangeElementsDelegate();
                }
            }
        }
        string _orderBy;

        /// <summary>
        /// Set in ChangeElementsDelegate to whether any filter was non-empty at that moment; it
        /// drives ResetFilters_CanExecute.
        /// </summary>
        protected bool _filtersCanReset; // флаг состояния кнопки сброса фильтров

        /// <summary>
        /// Set when Pages reports new CurrentItems, and cleared by the first row loaded afterwards,
        /// so sort arrows are restored once per reload.
        /// </summary>
        protected bool _updateFlag;

        #region filter members

        public bool FiltersAreEmpty
        {
            get
            {
                // Only these seven fields count: null is empty, but an empty string is not.
                // AllowChangeFilters and ShortVersionOfCertificate are ignored.
                return (CertificateFilter.SerialNumber == null)
                    && (CertificateFilter.Subject == null)
                    && (CertificateFilter.User == null)
                    && (CertificateFilter.ValidFrom1 == null)
                    && (CertificateFilter.ValidFrom2 == null)
                    && (CertificateFilter.ValidTo1 == null)
                    && (CertificateFilter.ValidTo2 == null)
                    ;
            }
        }
        #endregion

        // конструктор по умолчанию
        public UC_Certificates()
        {
            CertificateFilter = new CertificateItemFilterVM(); // пустой класс для фильтрации
            Init();
        }

        // конструктор с возможностью задать значения сразу
        public UC_Certificates(CertificateItemFilterVM filter)
        {
            // The flags are written to the backing fields directly, so no PropertyChanged is
            // raised for them.
            CertificateFilter = filter;
            _allowChangeFilters = filter.AllowChangeFilters;
            _shortVersionOfCertificate = filter.ShortVersionOfCertificate;
        }

        #region методы

        public void Init()
        {
            Pages = new PageSelector<CertificateItemVM>()
            {
                ItemsPerPage = 100
            };
            
            // The delegate exists before the change handler is attached and before
            // InitializeComponent, so the pager has a data source when the XAML binds to it.
            ChangeElementsDelegate();
            Pages.PropertyChanged += Pages_PropertyChanged;

            // The XAML binds against the control itself, reaching Pages, CertificateFilter and the
            // flags.
            DataContext = this; // выставляем контекст
            
            InitializeComponent();
        }

        /// <summary>
        /// Функция получения данных для таблички
        /// </summary>
        public void ChangeElementsDelegate()
        {
            Pages.PageElementsDelegate = () =>
            {
                // The closure reads CurrentPage, OrderBy and CertificateFilter each time it runs,
                // so a later page change uses the current sort and filter without rebuilding the
                // delegate.
                var result = ServerProxyCommon.Instance.GetCertificates(Pages.ItemsPerPage, Pages.CurrentPage, OrderBy, CertificateFilter.Source, CertificateFilter.ShortVersionOfCertificate);
                Pages.ItemsCount = result.Capacity;
                // Each server item is wrapped in a CertificateItemVM for the grid.
                return result.Select(c => new CertificateItemVM(c));
            };

            // For example, after applying a Subject filter this becomes true and enables Reset.
            _filtersCanReset = !FiltersAreEmpty;
        }

        private void Pages_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes from the pager are ignored.
            if (e.PropertyName == "CurrentItems")
            {
                _updateFlag = true;
            }
        }
        #endregion

        #region PropertyChanged & OnPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            int index = e.Row.GetIndex();
            // Headers number rows across pages: row index 4 on page 3 with 100 per page gives 4 +
            // 200 + 1 = 205.
            e.Row.Header = index + (Pages.CurrentPage - 1) * Pages.ItemsPerPage + 1;

            if (_updateFlag)
            {
                _updateFlag = false;
                SortArrowRecovering();
            }
        }

        #region ORDER BY & SORT

        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            string fldName = e.Column.SortMemberPath;
            // The direction toggles: Ascending becomes Descending, and Descending or none becomes
            // Ascending, so the first click on an unsorted column sorts ascending.
            var sortDirection = e.Column.SortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;

            // Ascending adds no suffix and relies on the server's default order.
            string sortStr = sortDirection == ListSortDirection.Descending ? " DESC" : "";

            if (!string.IsNullOrWhiteSpace(fldName))
            {
                // A column whose sort path is not listed keeps the previous OrderBy, though its
                // arrow is still set below.
                switch (fldName)
                {
                    case "SerialNumber":
                        OrderBy = "SerialNumber" + sortStr;
                        break;

                    case "ValidFrom":
                        OrderBy = "ValidFrom" + sortStr;
                        break;

                    case "ValidTo":
                        OrderBy = "ValidTo" + sortStr;
                        break;

                    case "Subject":
                        // Subject sorts by two server fields in the same direction, e.g.
                        // "SubjectCN DESC,SubjectT DESC".
                        OrderBy = "SubjectCN" + sortStr + ",SubjectT" + sortStr;
                        break;
                }

                e.Column.SortDirection = sortDirection;
            }

            // Marking the event handled stops the DataGrid's own in-memory sort, so ordering comes
            // only from the server query.
            e.Handled = true;
        }

        /// <summary>
        /// Восстановление стрелок сортировки 
        /// </summary>
        private void SortArrowRecovering()
        {
            // A null OrderBy gives a null sequence; otherwise the string is split on commas and
            // each part is trimmed.
            IEnumerable<string> sortFlds = OrderBy?.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim());

            if (sortFlds != null && sortFlds.Count() > 0)
            {
                var sortFldNames = sortFlds.GetEnumerator();
                // Only the first sort field sets the arrow: "SubjectCN DESC,SubjectT DESC" yields
                // "SubjectCN DESC".
                sortFldNames.MoveNext();

                string fldName = sortFldNames.Current;
                // The direction comes from the " DESC" suffix; anything else is treated as
                // ascending.
                ListSortDirection dir = fldName.Contains(" DESC") ? ListSortDirection.Descending : ListSortDirection.Ascending;

                // Removing the suffixes leaves the bare server field name to match against the
                // columns.
                fldName = fldName.Replace(" DESC", "").Replace(" ASC", "").Trim();

                switch (fldName)
                {
                    case "SerialNumber":
                        {
                            var col = dgCrt.Columns.FirstOrDefault(c => c.SortMemberPath == fldName);
                            if (col != null)
                            {
                                col.SortDirection = dir;
                            }
                        }
                        break;

                    case "ValidFrom":
                        {
                            var col = dgCrt.Columns.FirstOrDefault(c => c.SortMemberPath == fldName);
                            if (col != null)
                            {
                                col.SortDirection = dir;
                            }
                        }
                        break;

                    case "ValidTo":
                        {
                            var col = dgCrt.Columns.FirstOrDefault(c => c.SortMemberPath == fldName);
                            if (col != null)
                            {
                                col.SortDirection = dir;
                            }
                        }
                        break;

                    case "SubjectCN":
                    case "SubjectT":
                        {
                            // Both server subject fields map back to the single column whose sort
                            // path is Subject.
                            var col = dgCrt.Columns.FirstOrDefault(c => c.SortMemberPath == "Subject");
                            if (col != null)
                            {
                                col.SortDirection = dir;
                            }
                        }
                        break;
                }
            }
        }

        #endregion ORDER BY & SORT

        #region FILTERS

        #region Reset

        private void ResetFilters()
        {
            // Unlike the Clear command, reset also rebuilds the fetch delegate, so the grid
            // reloads with the default filter.
            ClearFilters();
            RedrawFilters();
            ChangeElementsDelegate();
        }

        /// <summary>
        /// Метод отображения установленных фильтров в грид
        /// </summary>
        public void RedrawFilters()
        {
            // Pushes each filter value into its editor and enables the editors only when
            // CertificateFilter allows changes.
            filterDpValidFrom1.SelectedDate = CertificateFilter.ValidFrom1;
            filterDpValidFrom1.IsEnabled = CertificateFilter.AllowChangeFilters;

            filterDpValidFrom2.SelectedDate = CertificateFilter.ValidFrom2;
            filterDpValidFrom2.IsEnabled = CertificateFilter.AllowChangeFilters;

            filterDpValidTo1.SelectedDate = CertificateFilter.ValidTo1;
            filterDpValidTo1.IsEnabled = CertificateFilter.AllowChangeFilters;

            filterDpValidTo2.SelectedDate = CertificateFilter.ValidTo2;
            filterDpValidTo2.IsEnabled = CertificateFilter.AllowChangeFilters;

            filterTbSerialNumber.Text = CertificateFilter.SerialNumber;
            filterTbSerialNumber.IsEnabled = CertificateFilter.AllowChangeFilters;

            filterTbSubject.Text = CertificateFilter.Subject;
            filterTbSubject.IsEnabled = CertificateFilter.AllowChangeFilters;

            filterTbUser.Text = CertificateFilter.User;
            filterTbUser.IsEnabled = CertificateFilter.AllowChangeFilters;
        }

        /// <summary>
        /// Метод очистки фильтров
        /// </summary>
        private void ClearFilters()
        {
            CertificateFilter.BackToDefaultFilters(); // сбрасывает фильтры на значения по умолчанию
        }
        #endregion

        #region applyFilters

        private void ApplyFilters_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Применение фильтров
        /// </summary>
        private void ApplyFilters_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The editors are redrawn, then the delegate is rebuilt so the next fetch uses the
            // current filter and reset availability is recomputed.
            RedrawFilters();
            ChangeElementsDelegate();
        }
        #endregion

        #region clearFilters

        /// <summary>
        /// Выдающее данные состояние кнопки Очистить фильтры
        /// </summary>
        private void ClearFilters_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Clear is enabled only while at least one filter field is non-null.
            e.CanExecute = !FiltersAreEmpty;
        }

        /// <summary>
        /// Очистить фильтры
        /// </summary>
        private void ClearFilters_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Clearing only resets the filter and its editors; the grid is not reloaded until the
            // filters are applied.
            ClearFilters();
            RedrawFilters();
        }

        #endregion

        #region resetFilters

        private void ResetFilters_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reflects the filter state at the last delegate rebuild, not edits made since.
            e.CanExecute = _filtersCanReset;
        }

        /// <summary>
        /// Сброс фильтров
        /// </summary>
        private void ResetFilters_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ResetFilters();
            // Overrides the value that ResetFilters just computed, so Reset stays disabled until
            // filters are applied again.
            _filtersCanReset = false;
        }
        #endregion resetFilters

        #endregion  FILTERYS

        #region ShowCerteficate

        #region Command

        /// <summary>
        /// Данные состояния для команды Показать сертификат
        /// </summary>
        private void ShowCerteficate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedCertificate != null;
        }

        /// <summary>
        /// Реализация команды Показать сертификат
        /// </summary>
        private void ShowCerteficate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A null selection or certificate opens the view with an empty certificate, and the
            // window is modeless.
            var wnd = new Wnd_CertificateView(SelectedCertificate?.Certificate);
            wnd.Show();
        }
        #endregion Command

        #endregion ShowCerteficate
    }
}
