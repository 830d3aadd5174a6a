/*
 * The window is built around a given CreateOrderMasterVM. Closing is forwarded to the view model's
 * ClosingCommand with the CancelEventArgs, so the command can stop the close by setting e.Cancel.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster
{
    /// <summary>
    /// Interaction logic for Wnd_CreateOrderMasterEdit.xaml
    /// </summary>
    public partial class Wnd_CreateOrderMasterEdit
    {
        public Wnd_CreateOrderMasterEdit(CreateOrderMasterVM vM)
        {
            // The view model gets its owner window and data context before InitializeComponent, so
            // bindings resolve against it as the XAML loads.
            vM.OwnerWindow = this;
            DataContext = vM;

            InitializeComponent();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ((CreateOrderMasterVM)DataContext).ClosingCommand.Execute(e);
        }
    }
}
