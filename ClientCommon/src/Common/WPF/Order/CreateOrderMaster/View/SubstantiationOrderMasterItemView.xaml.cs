/*
 * Code-behind for a WPF user control whose content is defined entirely by its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.View
{
    /// <summary>
    /// Interaction logic for SubstantiationOrderMasterItemView.xaml
    /// </summary>
    public partial class SubstantiationOrderMasterItemView : UserControl
    {
        public SubstantiationOrderMasterItemView()
        {
            // Creates the XAML elements, so named controls exist only after this returns.
            InitializeComponent();
        }
    };
}
