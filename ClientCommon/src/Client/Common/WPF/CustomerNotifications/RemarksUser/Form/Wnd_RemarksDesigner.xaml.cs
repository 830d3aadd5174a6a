using DevExpress.Xpf.Core;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.Form
{
    /// <summary>
    /// Окно для работы с управлением данными для замечаний по уведомлениям заказчиков
    /// </summary>
    public partial class Wnd_RemarksDesigner : DXWindow
    {
        public Wnd_RemarksDesigner()
        {
            InitializeComponent();
        }
    }
}
