using System.Data;
using System.Windows;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Список членов комиссии данного типа (межведомственная комиссия / рабочая группа).
    /// В режиме просмотра (ViewMode) выбора нет; иначе "Выбрать" закрывает окно с результатом true для выбранной строки.
    /// </summary>
    public partial class Wnd_SelectInterdepartmentalCommissionMember
    {
        private readonly int _commissionTypeId;

        public Wnd_SelectInterdepartmentalCommissionMember(int commissionTypeId)
        {
            _commissionTypeId = commissionTypeId;
            InitializeComponent();
        }

        public bool ViewMode { get; set; }

        private void wndSelectMember_OnLoaded(object sender, RoutedEventArgs e)
        {
            btnSelect.Visibility = ViewMode ? Visibility.Collapsed : Visibility.Visible;
            DataTable members = ServerProxyCommon.Instance.GetAllInterdepartmentalMembers(_commissionTypeId);
            dgMembers.ItemsSource = members?.DefaultView;
        }

        private void btnSelect_OnClick(object sender, RoutedEventArgs e)
        {
            if (dgMembers.SelectedItem != null)
                DialogResult = true;
        }
    }
}
