using DevExpress.Xpf.Core;
using System.Windows;

namespace Velvotra.Common.WPF.ReceivingOnTypeDocuments.Form
{
    /// <summary>
    /// Представляет окно для получения документов по выбранному типу
    /// </summary>
    public partial class Wnd_ReceivingOnTypeDocuments : DXWindow
    {
        /// <summary>
        /// Создает экземпляр окна
        /// </summary>
        public Wnd_ReceivingOnTypeDocuments()
        {
            // The view contains no logic; all behaviour comes from the view model set by the
            // factory.
            InitializeComponent();
        }
    }
}
