/*
 * Shows a paging bar: first, previous, next and last buttons, an optional row of page-number
 * buttons around the current page, a "current of total" text and a rows-per-page choice. Every
 * button goes through ChangePage, which clamps the target, lets SelectedPageIndexBeforeChanged
 * cancel and then raises SelectedPageIndexChanged. PageCount and SetCurrentPageNumber change the
 * state without events. UpdateText redraws the text and number buttons after each change; the
 * owner reacts to the events and reloads its data.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    /// <summary>
    /// Переключатель страниц реестра: первая/предыдущая/следующая/последняя страница и число строк на странице
    /// </summary>
    public class UC_PageCounter : UserControl
    {
        /// <summary>
        /// Choices for rows per page; the starting value 30 is one of them, so the combo box shows
        /// it selected.
        /// </summary>
        private static readonly int[] CountsOnPage = { 30, 50, 100, 200, 500 };
        private readonly TextBlock _pageText = new TextBlock { Margin = new Thickness(6, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center };
        private readonly StackPanel _pageButtons = new StackPanel { Orientation = Orientation.Horizontal };
        /// <summary>
        /// Zero by default, so no number buttons are drawn until PageCountByRows is set.
        /// </summary>
        private int _pageCountByRows;
        private readonly ComboBox _countOnPage = new ComboBox { Width = 60, Margin = new Thickness(6, 0, 0, 0), ItemsSource = CountsOnPage };
        private int _currentPageNumber = 1;
        private int _pageCount = 1;
        private int _countOnPageValue = 30;

        public UC_PageCounter()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(NewButton("<<", () => ChangePage(1)));
            panel.Children.Add(NewButton("<", () => ChangePage(_currentPageNumber - 1)));
            panel.Children.Add(_pageButtons);
            panel.Children.Add(_pageText);
            panel.Children.Add(NewButton(">", () => ChangePage(_currentPageNumber + 1)));
            panel.Children.Add(NewButton(">>", () => ChangePage(_pageCount)));
            panel.Children.Add(new TextBlock { Text = "Строк на странице:", Margin = new Thickness(12, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center });
            panel.Children.Add(_countOnPage);
            // The selection is set before the handler is attached, so the initial value raises no
            // CountOnPageChanged.
            _countOnPage.SelectedItem = _countOnPageValue;
            _countOnPage.SelectionChanged += (s, e) =>
            {
                // Skips a cleared selection and the echo of the CountOnPage setter, which stores
                // the new value before selecting it; only a choice made in the combo box raises
                // CountOnPageChanged.
                if (_countOnPage.SelectedItem == null || (int)_countOnPage.SelectedItem == _countOnPageValue) return;
                _countOnPageValue = (int)_countOnPage.SelectedItem;
                CountOnPageChanged?.Invoke(this, EventArgs.Empty);
            };
            Content = panel;
            UpdateText();
        }

        /// <summary>
        /// Перед сменой страницы; Cancel оставляет текущую
        /// </summary>
        public event CancelEventHandler SelectedPageIndexBeforeChanged;

        /// <summary>
        /// Выбрана другая страница
        /// </summary>
        public event EventHandler SelectedPageIndexChanged;

        /// <summary>
        /// Изменено число строк на странице
        /// </summary>
        public event EventHandler CountOnPageChanged;

        /// <summary>
        /// Номер текущей страницы, с 1
        /// </summary>
        public int CurrentPageNumber => _currentPageNumber;

        /// <summary>
        /// Число страниц (не меньше 1); текущая страница не выходит за него
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                // Zero or a negative count becomes 1, and the current page is pulled into range:
                // setting 3 pages while on page 7 leaves page 3, with no event.
                _pageCount = Math.Max(1, value);
                if (_currentPageNumber > _pageCount) _currentPageNumber = _pageCount;
                UpdateText();
            }
        }

        /// <summary>
        /// Число строк на странице
        /// </summary>
        public int CountOnPage
        {
            get { return _countOnPageValue; }
            set
            {
                _countOnPageValue = value;
                _countOnPage.SelectedItem = value;
            }
        }

        /// <summary>
        /// Сколько номеров страниц (кнопками рядом с текущей) выводить в ряд; 0 - без номеров
        /// </summary>
        public int PageCountByRows
        {
            get { return _pageCountByRows; }
            set
            {
                _pageCountByRows = Math.Max(0, value);
                UpdateText();
            }
        }

        /// <summary>
        /// Ставит страницу без события выбора
        /// </summary>
        public void SetCurrentPageNumber(int pageNumber)
        {
            _currentPageNumber = Math.Min(Math.Max(1, pageNumber), _pageCount);
            UpdateText();
        }

        private void ChangePage(int pageNumber)
        {
            // Clamping turns "<" on page 1 and ">" on the last page into the current page, which
            // then returns with no event.
            pageNumber = Math.Min(Math.Max(1, pageNumber), _pageCount);
            if (pageNumber == _currentPageNumber) return;
            var before = new CancelEventArgs();
            SelectedPageIndexBeforeChanged?.Invoke(this, before);
            // A handler that sets Cancel keeps the page; state and text change only when no
            // handler cancels.
            if (before.Cancel) return;
            _currentPageNumber = pageNumber;
            UpdateText();
            SelectedPageIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateText()
        {
            _pageText.Text = string.Format("{0} из {1}", _currentPageNumber, _pageCount);
            _pageButtons.Children.Clear();
            if (_pageCountByRows <= 0)
                return;
            // Centers PageCountByRows numbers on the current page, shifted left near the end and
            // starting at 1 near the start. With 10 pages and 5 numbers: page 5 gives 3..7, page 9
            // gives min(7, 6) = 6, so 6..10, page 1 gives 1..5; with only 3 pages, 1..3 are drawn.
            var first = Math.Max(1, Math.Min(_currentPageNumber - _pageCountByRows / 2, _pageCount - _pageCountByRows + 1));
            for (var pageNumber = first; pageNumber <= Math.Min(_pageCount, first + _pageCountByRows - 1); pageNumber++)
            {
                // A for loop has one variable shared by all iterations, so each click lambda needs
                // its own copy to open its own page.
                var number = pageNumber;
                var button = NewButton(number.ToString(), () => ChangePage(number));
                // The current page's number stays in the row but cannot be clicked.
                button.IsEnabled = number != _currentPageNumber;
                _pageButtons.Children.Add(button);
            }
        }

        private static Button NewButton(string text, Action click)
        {
            var button = new Button { Content = text, MinWidth = 24, Margin = new Thickness(1) };
            button.Click += (s, e) => click();
            return button;
        }
    }
}
