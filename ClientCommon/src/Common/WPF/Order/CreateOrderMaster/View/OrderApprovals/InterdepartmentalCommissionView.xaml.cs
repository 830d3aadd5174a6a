/*
 * Code-behind for a WPF user control; all of its layout and behaviour come from its XAML markup.
 */
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.View.OrderApprovals
{
    /// <summary>
    /// Interaction logic for InterdepartmentalCommissionView.xaml
    /// </summary>
    public partial class InterdepartmentalCommissionView : UserControl
    {
        public InterdepartmentalCommissionView()
        {
            // Builds the visual tree declared in the XAML.
            InitializeComponent();
        }
    }
}
