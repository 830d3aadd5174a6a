using DevExpress.Xpf.Core;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.ViewModel;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.Form
{
    /// <summary>
    /// Окно для работы с управлением данными для замечания по уведомлению заказчика
    /// </summary>
    public partial class Wnd_RemarksDesignerEdit : DXWindow
    {
        public Wnd_RemarksDesignerEdit()
        {
            // Uses the generated XAML markup; the factory gives it a VmRemarksDesignerEdit as
            // DataContext.
            InitializeComponent();
        }
    }
}
