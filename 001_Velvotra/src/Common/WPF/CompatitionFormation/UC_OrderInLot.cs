// Written from its callers (declared nowhere in the first commit): the "Формирование торгов" tab of the main window. It lists the orders
// that can be put into lots of new competitions; the drag-and-drop model beside it (Helper, OrderCollection, CompetitionCollection) has no
// screen in the first commit.
using System.Windows.Controls;
using Velvotra.Common.WPF.Tools.InternalControls;

namespace Velvotra.Common.WPF.CompatitionFormation
{
    public class UC_OrderInLot : CustomUserControl
    {
        private readonly DataGrid _orders = new DataGrid { AutoGenerateColumns = true, IsReadOnly = true };

        public UC_OrderInLot()
        {
            Content = _orders;
            Loaded += (s, e) => _orders.ItemsSource = ServerProxyCommon.Instance.GetOrdersForCompetitionFormation(GlobalOperatorInfo.SelectedAuthorizedAgencyId).DefaultView;
        }
    }
}
