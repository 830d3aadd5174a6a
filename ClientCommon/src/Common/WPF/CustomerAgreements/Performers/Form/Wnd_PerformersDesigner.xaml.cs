/*
 * Code-behind for a DevExpress window whose only logic is building its markup-defined content at
 * construction.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Grid;
using System.Windows;

namespace Velvotra.Common.WPF.CustomerAgreements.Performers.Form
{
    /// <summary>
    /// Логика взаимодействия для Wnd_PerformersDesigner.xaml
    /// </summary>
    public partial class Wnd_PerformersDesigner : DevExpress.Xpf.Core.DXWindow
    {
        public Wnd_PerformersDesigner()
        {
            // Loads the window's XAML, so named elements exist only after this call.
            InitializeComponent();
        }

    }
}
