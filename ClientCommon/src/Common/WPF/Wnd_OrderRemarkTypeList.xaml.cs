/*
 * Window over OrderRemarkTypeListVM, created in the constructor. Loading waits until the Loaded
 * handler runs the model's WindowLoadedCommand.
 */
using System.Windows;
using Velvotra.Common.WPF.OrderRemarks.ViewModels;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Справочник типов замечаний по заявке
    /// </summary>
    public partial class Wnd_OrderRemarkTypeList : Window
    {
        public Wnd_OrderRemarkTypeList()
        {
            DataContext = new OrderRemarkTypeListVM();
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((OrderRemarkTypeListVM)DataContext).WindowLoadedCommand.Execute(null);
        }
    }
}
