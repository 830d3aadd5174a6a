/*
 * Drives the remarks view model from the control's lifetime. When the control is shown it runs the
 * load command and then the refresh command, and when it is unloaded it runs the closing command,
 * each time passing the control itself.
 */
using System.Windows;
using System.Windows.Controls;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.ViewModel;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.Control
{
    /// <summary>
    /// Список замечаний по уведомлению заказчика (DataContext - VmRemarksDesigner окна)
    /// </summary>
    public partial class Uc_RemarksDesigner : UserControl
    {
        public Uc_RemarksDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// При показе разрешает загрузку и загружает замечания
        /// </summary>
        private void UcRemarksDesigner_Loaded(object sender, RoutedEventArgs e)
        {
            // Any other DataContext, including null, makes showing the control do nothing.
            if (DataContext is VmRemarksDesigner vm)
            {
                vm.ClickLoad.Execute(this);
                vm.ClickRefresh.Execute(this);
            }
        }

        /// <summary>
        /// Without a VmRemarksDesigner DataContext, the null-conditional call skips the closing
        /// command.
        /// </summary>
        private void UcRemarksDesigner_Unloaded(object sender, RoutedEventArgs e)
        {
            (DataContext as VmRemarksDesigner)?.ClickClosing.Execute(this);
        }
    }
}
