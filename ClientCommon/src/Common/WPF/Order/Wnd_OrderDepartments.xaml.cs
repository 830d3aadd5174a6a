using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Выбор отделов заявки: правит признак IsUse строк переданного представления; Отмена возвращает прежние значения.
    /// </summary>
    public partial class Wnd_OrderDepartments
    {
        private readonly Dictionary<DataRow, object> _originalIsUse;

        public Wnd_OrderDepartments(DataView departments)
        {
            _originalIsUse = departments.Cast<DataRowView>().ToDictionary(r => r.Row, r => r.Row["IsUse"]);

            InitializeComponent();
            dgDepartments.ItemsSource = departments;
        }

        private void btnOk_OnClick(object sender, RoutedEventArgs e)
        {
            dgDepartments.CommitEdit();
            DialogResult = true;
        }

        private void btnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            dgDepartments.CancelEdit();
            foreach (var pair in _originalIsUse)
            {
                if (!Equals(pair.Key["IsUse"], pair.Value))
                    pair.Key["IsUse"] = pair.Value;
            }
            DialogResult = false;
        }
    }
}
