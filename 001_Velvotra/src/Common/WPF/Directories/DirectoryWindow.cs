// Written for the directory windows that the main window's menus open and the first commit declares nowhere:
// one window that shows a directory's rows, fetched by the server call that each directory names.
using System;
using System.Collections;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Окно справочника: строки справочника в таблице (колонки по полям строк).
    /// В режиме выбора двойной щелчок по строке закрывает окно с DialogResult = true, строка - SelectedItem.
    /// </summary>
    public class DirectoryWindow : Window
    {
        // справочники с постраничной выборкой показывают первую страницу такого размера
        protected const int PageRows = 1000;

        protected Func<object> Fetch;

        protected readonly DataGrid dgMain = new DataGrid { AutoGenerateColumns = true, IsReadOnly = true };

        public DirectoryWindow(string title, bool selectMode, Func<object> fetch)
        {
            Title = title;
            Width = 800;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = dgMain;
            Fetch = fetch;
            SelectMode = selectMode;
            if (selectMode)
                dgMain.MouseDoubleClick += dgMain_MouseDoubleClick;
            Loaded += (s, e) => RefreshData();
        }

        public bool SelectMode { get; private set; }

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public object SelectedItem
        {
            get { return dgMain.SelectedItem; }
        }

        public void RefreshData()
        {
            var data = Fetch();
            var set = data as DataSet;
            if (set != null)
                data = set.Tables.Count > 0 ? set.Tables[0] : null;
            var table = data as DataTable;
            dgMain.ItemsSource = table != null ? table.DefaultView : data as IEnumerable;
        }

        private void dgMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgMain.SelectedItem != null)
                DialogResult = true;
        }
    }
}
