/*
 * Window whose view model gets the window's own Close as its close action, so the model can shut
 * the window; the model's load command runs only once the window has loaded.
 */
using System.Windows;

namespace Velvotra.Common.WPF.UserTaskTypes
{
    /// <summary>
    /// Справочник типов задач пользователей (общие и настроенные заказчиком)
    /// </summary>
    public partial class Wnd_UserTaskTypeCatalog : Window
    {
        public Wnd_UserTaskTypeCatalog()
        {
            DataContext = new UserTaskTypeCatalogVM { CloseAction = Close };
            InitializeComponent();
        }

        /// <summary>
        /// The cast assumes DataContext is still the view model set in the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((UserTaskTypeCatalogVM)DataContext).OnLoadedCommand.Execute(null);
        }
    }
}
