/*
 * Code-behind for a WPF user control whose layout and bindings all live in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.View
{
    /// <summary>
    /// Interaction logic for UniformLotCriteriaMasterItemView.xaml
    /// </summary>
    public partial class UniformLotCriteriaMasterItemView : UserControl
    {
        public UniformLotCriteriaMasterItemView()
        {
            // Loads the XAML content; named elements are usable only after this call.
            InitializeComponent();
        }
    }
}
