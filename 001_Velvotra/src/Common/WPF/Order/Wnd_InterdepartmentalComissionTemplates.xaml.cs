using System.Windows;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Просмотр шаблонов состава комиссии данного типа (межведомственная комиссия / рабочая группа) и их членов.
    /// </summary>
    public partial class Wnd_InterdepartmentalComissionTemplates
    {
        private readonly int _commissionTypeId;

        public Wnd_InterdepartmentalComissionTemplates(int commissionTypeId)
        {
            _commissionTypeId = commissionTypeId;
            InitializeComponent();
        }

        private void RefreshData()
        {
            dgTemplates.ItemsSource = ServerProxyCommon.Instance.GetInterdepartmentalComissionTemplates(_commissionTypeId, null);
        }

        private void wndTemplates_OnLoaded(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }

        private void btnRefresh_OnClick(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
