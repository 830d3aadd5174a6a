using System.Windows;
using System.Windows.Input;

namespace Velvotra.Client.Common.WPF.Competition.Forms
{
    /// <summary>
    /// Окно выбора элементов справочника для правила календаря (контекст - VmSearcherPageEntity)
    /// </summary>
    public partial class Wnd_CalendarRuleSearcher
    {
        public Wnd_CalendarRuleSearcher()
        {
            InitializeComponent();
        }

        private void UcSearcher_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Тип элементов страницы известен только модели, поэтому команда берётся по имени
            var command = DataContext?.GetType().GetProperty("SearcherLoadedCommand")?.GetValue(DataContext) as ICommand;
            command?.Execute(ucSearcher);
        }
    }
}
