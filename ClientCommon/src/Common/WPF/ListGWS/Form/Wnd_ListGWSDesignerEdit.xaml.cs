using System.Windows;
using System.Windows.Controls;
using Velvotra.Security;
using Velvotra.Common.WPF.ListGWS.ViewModel;
using Velvotra.Common.WPF.Tools;

namespace Velvotra.Common.WPF.ListGWS.Form
{
    /// <summary>
    /// Окно редактирования списка ОКПД.
    /// </summary>
    public partial class Wnd_ListGWSDesignerEdit : DevExpress.Xpf.Core.DXWindow
    {
        /// <summary>
        /// Конструктор окна редактирования.
        /// </summary>
        public Wnd_ListGWSDesignerEdit()
        {
            // Loads the XAML; the view model is attached by the window factory.
            InitializeComponent();
        }
    }
}
