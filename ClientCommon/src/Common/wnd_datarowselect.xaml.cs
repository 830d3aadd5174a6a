/*
 * Shows the rows of a DataTable in a grid so the user can pick one. The caller assigns GridColumns
 * and ItemsSourceCollections before the window loads. On load the grid's columns are replaced with
 * GridColumns, and listeners are told to re-read the table. After OK, SelectedRow gives the chosen
 * DataRow.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

namespace Velvotra.Common
{
    public partial class Wnd_DataRowSelect : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }


        public DataTable ItemsSourceCollections { get; set; }
        public List<GridColumn> GridColumns { get; set; }


        // выбранная строка в грид
        public DataRow SelectedRow
        {
            get
            {
                // With no selected row this shows a modal message and returns null, so callers
                // must handle null.
                var row = mgrid.SelectedItem as DataRowView;
                if (row == null)
                {
                    DXMessageBox.Show("Не выбрана строка!", "Выбор строки",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return null;
                }
                return row.Row;
            }
        }


        public Wnd_DataRowSelect()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            mgrid.Columns.Clear();
            // Throws if GridColumns was not assigned before loading.
            foreach (GridColumn column in GridColumns)
            {
                mgrid.Columns.Add(column);
            }
            // The auto-property raises no notification when set, so listeners are told here, after
            // the columns are in place.
            OnPropertyChanged("ItemsSourceCollections");
        }
    }
}
