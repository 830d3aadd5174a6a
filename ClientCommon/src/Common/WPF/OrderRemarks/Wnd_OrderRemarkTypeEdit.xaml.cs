/*
 * Edits an order remark type in a window whose view model drives it: Apply closes with
 * DialogResult true, and CloseWindow closes without setting a result.
 */
using System.Windows;
using Velvotra.Common.WPF.OrderRemarks.ViewModels;

namespace Velvotra.Common.WPF.OrderRemarks
{
    public partial class Wnd_OrderRemarkTypeEdit : Window
    {
        public Wnd_OrderRemarkTypeEdit(OrderRemarksTypeVM orderRemarksTypeVM)
        {
            orderRemarksTypeVM.ApplyAction = Apply;
            orderRemarksTypeVM.CloseAction = CloseWindow;            
            // The DataContext is assigned before InitializeComponent, so XAML bindings find the
            // view model as soon as they are created.
            DataContext = orderRemarksTypeVM;            
            InitializeComponent();
        }
        
        private void Apply()
        {            
            DialogResult = true;
            Close();
        }

        private void CloseWindow()
        {
            Close();            
        }

    }
}
