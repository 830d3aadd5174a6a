/*
 * Code-behind that passes grid and load events to the view model: on load it runs the view model's
 * load command, and a row double-click hands the current task to its go-to-source command. A
 * filter change makes the grid view re-layout. Both commands are skipped when DataContext is not a
 * UserTaskRegistryVM.
 */
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Common.WPF.UserTasks.ViewModels;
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
            // The view model is assigned before the XAML loads, so bindings already find it when
            // they are created.
            this.DataContext = dataContext;

            InitializeComponent();
        }

        void GridControl_FilterChanged(object sender, RoutedEventArgs e)
        {
            view.UpdateLayout();
        }

        private void UserTaskRegistryView_Loaded(object sender, RoutedEventArgs e)
        {
            // задачи и цвета сроков загружаются при показе реестра
            (DataContext as UserTaskRegistryVM)?.OnLoadedCommand.Execute(null);
        }

        private void view_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // двойной щелчок открывает объект, к которому относится задача
            var userTask = gcUserTasks.CurrentItem as UserTaskVM;
            // The task comes from the grid's current item, not from the event args. Nothing runs
            // when no row is current or the item is not a UserTaskVM.
            if (userTask != null)
                (DataContext as UserTaskRegistryVM)?.GoToSourceCommand.Execute(userTask);
        }
    }
}
