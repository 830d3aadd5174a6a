using System.Data;
using System.Windows;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Исполнители заявки: строки OrderPerformers (по умолчанию таблица OrderOwners набора данных) с отбором по заявке.
    /// Правка признаков и удаление - только при праве смены исполнителя; изменения остаются в таблице.
    /// </summary>
    public partial class Wnd_OrderPerformers
    {
        private readonly DataSet _dataSet;

        public Wnd_OrderPerformers(DataSet dataSet)
        {
            _dataSet = dataSet;
            InitializeComponent();
        }

        public int OrderId { get; set; }

        public bool AccessOwnerChange { get; set; }

        public DataTable OrderPerformers { get; set; }

        private void wndOrderPerformers_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (OrderPerformers == null && _dataSet != null && _dataSet.Tables.Contains("OrderOwners"))
                OrderPerformers = _dataSet.Tables["OrderOwners"];

            if (OrderPerformers == null)
                return;

            DataView view = new DataView(OrderPerformers) { RowFilter = "Order_Id = " + OrderId, Sort = "TS" };
            dgPerformers.IsReadOnly = !AccessOwnerChange;
            btnDelete.IsEnabled = AccessOwnerChange;
            dgPerformers.ItemsSource = view;
        }

        private void btnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            if (AccessOwnerChange && dgPerformers.SelectedItem is DataRowView row)
                row.Row.Delete();
        }

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            dgPerformers.CommitEdit();
            Close();
        }
    }
}
