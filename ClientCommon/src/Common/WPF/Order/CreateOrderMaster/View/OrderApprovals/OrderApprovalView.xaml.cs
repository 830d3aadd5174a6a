/*
 * Code-behind for a WPF user control that adds nothing beyond what its XAML declares.
 */
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.View.OrderApprovals
{
    /// <summary>
    /// Interaction logic for OrderApprovalView.xaml
    /// </summary>
    public partial class OrderApprovalView : UserControl
    {
        public OrderApprovalView()
        {
            // Any constructor code touching named elements must come after this call.
            InitializeComponent();
        }
    }
}
