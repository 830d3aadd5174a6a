/*
 * Hosts the remark editor; when the control is unloaded it runs the window model's closing
 * command, passing the control itself as the parameter.
 */
using System.Windows;
using System.Windows.Controls;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.ViewModel;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.Control
{
    /// <summary>
    /// Замечание по уведомлению заказчика (DataContext - VmRemarksDesignerEdit окна)
    /// </summary>
    public partial class Uc_RemarksDesignerEdit : UserControl
    {
        public Uc_RemarksDesignerEdit()
        {
            InitializeComponent();
            // If DataContext is not a VmRemarksDesignerEdit, nothing runs on unload.
            Unloaded += (s, e) => (DataContext as VmRemarksDesignerEdit)?.CommandClosing.Execute(this);
        }
    }
}
