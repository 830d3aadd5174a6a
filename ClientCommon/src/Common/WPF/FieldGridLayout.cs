// Added helper for the small WPF cards written from their callers (position, preliminary order, check list):
// the WPF counterpart of EditFormLayout's label-and-field rows.
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Сетка в две колонки: подпись и поле, по строке на поле
    /// </summary>
    public static class FieldGridLayout
    {
        public static Grid Create(object dataContext)
        {
            var grid = new Grid { Margin = new Thickness(6), DataContext = dataContext };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            return grid;
        }

        /// <summary>
        /// Строка «подпись — поле» в конце сетки
        /// </summary>
        public static void AddRow(Grid grid, string caption, UIElement field)
        {
            int row = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var label = new Label { Content = caption };
            Grid.SetRow(label, row);
            grid.Children.Add(label);
            Grid.SetRow(field, row);
            Grid.SetColumn(field, 1);
            grid.Children.Add(field);
        }
    }
}
