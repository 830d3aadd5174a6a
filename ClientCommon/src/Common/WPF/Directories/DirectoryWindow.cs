// Written for the directory windows that the main window's menus open:
// one window that shows a directory's rows, fetched by the server call that each directory names, and, where the
// directory is edited, adds, changes and deletes rows and saves them through the directory's own save call (DirectoryView).
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Окно справочника: строки справочника в таблице (колонки по полям строк).
    /// В режиме выбора двойной щелчок по строке закрывает окно с DialogResult = true, строка - SelectedItem.
    /// Справочник, который правится (EnableEditing), получает кнопки «Добавить», «Удалить», «Сохранить»;
    /// при закрытии окна с несохраненными изменениями спрашивается, сохранить ли их.
    /// </summary>
    public class DirectoryWindow : Window
    {
        // справочники с постраничной выборкой загружаются страницами такого размера
        protected const int PageRows = 1000;

        private readonly DirectoryView _view;

        protected readonly DataGrid dgMain;

        public DirectoryWindow(string title, bool selectMode, Func<object> fetch)
        {
            Title = title;
            Width = 800;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _view = new DirectoryView(fetch);
            dgMain = _view.Grid;
            Content = _view;
            SelectMode = selectMode;
            if (selectMode)
                dgMain.MouseDoubleClick += dgMain_MouseDoubleClick;
            Loaded += (s, e) => RefreshData();
        }

        protected Func<object> Fetch
        {
            get { return _view.Fetch; }
            set { _view.Fetch = value; }
        }

        public bool SelectMode { get; private set; }

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public object SelectedItem
        {
            get { return dgMain.SelectedItem; }
        }

        /// <summary>
        /// Карточка строки справочника-списка, который правится в карточке (см. DirectoryView.EditCard); задается до EnableEditing
        /// </summary>
        protected Func<object, bool> EditCard
        {
            get { return _view.EditCard; }
            set { _view.EditCard = value; }
        }

        /// <summary>
        /// Выборка справочника, который сервер отдает по страницам (page: номер первой строки страницы и число строк):
        /// все страницы подряд, так что в окне все строки справочника.
        /// </summary>
        protected static Func<object> AllPages(Func<int, int, object> page)
        {
            return () => DirectoryChanges.AllPages(page, PageRows);
        }

        /// <summary>
        /// Включает правку справочника (см. DirectoryView.EnableEditing): save отправляет изменения операцией
        /// сохранения справочника, newItem - новый объект справочника-списка.
        /// </summary>
        protected void EnableEditing(Action<DirectoryChanges> save, Func<object> newItem, bool canDelete = true)
        {
            _view.EnableEditing(save, newItem, canDelete);
        }

        public void RefreshData()
        {
            _view.RefreshData();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
                e.Cancel = !_view.ConfirmClose(Title);
        }

        private void dgMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgMain.SelectedItem != null)
                DialogResult = true;
        }
    }
}
