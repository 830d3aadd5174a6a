/*
 * A dialog for one often-used remark whose buttons act through the view model. Apply makes
 * ShowDialog return true, and close makes it return false.
 */
using System.Windows;
using Velvotra.Common.WPF.OftenUsedOrderRemarks.ViewModels;

namespace Velvotra.Common.WPF.OftenUsedOrderRemarks
{
    /// <summary>
    /// Окно редактирования часто используемого замечания; «Применить» возвращает true
    /// </summary>
    public partial class Wnd_OftenUsedOrderRemarkEdit : Window
    {
        public Wnd_OftenUsedOrderRemarkEdit(OftenUsedOrderRemarkVM oftenUsedOrderRemarkVM)
        {
            // The view model commits the edited copy to the original before calling this, and
            // restores the original before calling Close.
            oftenUsedOrderRemarkVM.ApplyAction = Apply;
            oftenUsedOrderRemarkVM.CloseAction = Close;
            DataContext = oftenUsedOrderRemarkVM;
            InitializeComponent();
        }

        private void Apply()
        {
            DialogResult = true;
            Close();
        }
    }
}
