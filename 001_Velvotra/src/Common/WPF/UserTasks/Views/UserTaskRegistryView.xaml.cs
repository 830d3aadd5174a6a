using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools.InternalControls;
using System.Windows;
namespace Velvotra.Common.WPF.UserTasks.Views
{
    /// <summary>
    /// Interaction logic for UserTaskRegistryView.xaml
    /// </summary>
    public partial class UserTaskRegistryView : CustomUserControl
    {
        public UserTaskRegistryView()
        {
            InitializeComponent();
        }

        public UserTaskRegistryView(object dataContext)
        {
            // DataContext is assigned before InitializeComponent, so bindings created while the
            // XAML loads already see the passed-in context.
            this.DataContext = dataContext;

            InitializeComponent();
        }

        void GridControl_FilterChanged(object sender, RoutedEventArgs e)
        {
            // view is the TableView named in the XAML.
            view.UpdateLayout();
        }
    }
}
