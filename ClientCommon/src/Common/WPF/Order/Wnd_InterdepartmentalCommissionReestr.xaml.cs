/*
 * Lists the orders under interdepartmental commission review. The register is loaded from the
 * server on the UI thread when the window loads and again on each Refresh click.
 */
using System.Windows;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Реестр заявок, рассматриваемых межведомственной комиссией, с членами комиссии выбранной заявки.
    /// </summary>
    public partial class Wnd_InterdepartmentalCommissionReestr
    {
        public Wnd_InterdepartmentalCommissionReestr()
        {
            InitializeComponent();
        }

        private void RefreshData()
        {
            // Replaces the whole item source on each call, so the grid shows the server's current
            // list.
            dgOrders.ItemsSource = ServerProxyCommon.Instance.GetInterdepartmentalCommissionReestr();
        }

        private void wndReestr_OnLoaded(object sender, RoutedEventArgs e)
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
