using System.Windows;
using System.Windows.Controls;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Messages.Votings;
using Velvotra.Security;

namespace Velvotra.Common.WPF.RejectReasons
{
    /// <summary>
    /// Окно списка причин отклонений в протоколах рассмотрения заявок
    /// </summary>
    public partial class Wnd_RejectReasonsDir : DXWindow
    {
        /// <summary>
        /// Доступно ли добавление
        /// </summary>
        public bool AllowAdd
        {
            // This is read on every access, so the button visibility and the check in OpenEditForm
            // use the current local permission.
            get { return PermissionSet.LocalPermissions["RejectReasons", "Add"]; }
        }

        /// <summary>
        /// Доступно ли редактирование
        /// </summary>
        public bool AllowEdit
        {
            get { return PermissionSet.LocalPermissions["RejectReasons", "Edit"]; }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public Wnd_RejectReasonsDir()
        {
            InitializeComponent();
        }

        #region Data

        /// <summary>
        /// Провайдер данных
        /// </summary>
        private RejectReasonsDataProvider _dataProvider = new RejectReasonsDataProvider();

        #endregion

        #region Handlers

        /// <summary>
        /// Обработчик загрузки окна
        /// </summary>
        /// <param name="sender">Параметр</param>
        /// <param name="e">Параметр</param>
        private void WndRejectReasonsDir_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Установка видимости кнопок
            btAddData.Visibility = AllowAdd ? Visibility.Visible : Visibility.Collapsed;
            // Hiding the buttons does not stop a double-click on a row, which also calls
            // OpenEditForm; that checks the permission for its mode.
            btEditData.Visibility = AllowEdit ? Visibility.Visible : Visibility.Collapsed;

            // Если провайдер данных существует, то обновление данных кэша и установка контекста данных.
            if (_dataProvider != null)
            {
                // The additional data is loaded before DataContext is set, so the grid bindings
                // see a ready provider.
                _dataProvider.RejectReasonsAdditionalDataSet = ServerProxyCommon.Instance.GetRejectReasonsAdditionalData();
                DataContext = _dataProvider;
            }
        }

        /// <summary>
        /// Обработчик клика кнопки обновления данных
        /// </summary>
        /// <param name="sender">Параметр</param>
        /// <param name="e">Параметр</param>
        private void btRefreshData_Click(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Обработчик клика кнопки включения строки отбора
        /// </summary>
        /// <param name="sender">Параметр</param>
        /// <param name="e">Параметр</param>
        private void btSimpleSearch_Click(object sender, RoutedEventArgs e)
        {
            // Each click toggles the auto filter row, and the search panel filter is set to
            // Contains.
            gridRejectReasonsView.SearchPanelFindFilter = FilterCondition.Contains;
            gridRejectReasonsView.ShowAutoFilterRow = !gridRejectReasonsView.ShowAutoFilterRow;
        }

        /// <summary>
        /// Обработчик клика кнопки расширенного поиска
        /// </summary>
        /// <param name="sender">Параметр</param>
        /// <param name="e">Параметр</param>
        private void btExtendedSearch_Click(object sender, RoutedEventArgs e)
        {
            gridRejectReasonsView.ShowSearchPanel(true);
        }

        /// <summary>
        /// Обработчик клика кнопки добавления данных
        /// </summary>
        /// <param name="sender">Параметр</param>
        /// <param name="e">Параметр</param>
        private void btAddData_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the selection makes OpenEditForm open in Add mode with a new RejectReason.
            _dataProvider.SelectedReason = null;
            OpenEditForm();
        }

        /// <summary>
        /// Обработчик клика кнопки редактирования данных
        /// </summary>
        /// <param name="sender"> Параметр</param>
        /// <param name="e">Параметр</param>
        private void btEditData_Click( object sender, RoutedEventArgs e )
        {
            OpenEditForm();
        }

        #endregion

        /// <summary>
        /// Обновить данные в гриде
        /// </summary>
        private void RefreshData()
        {
            _dataProvider.Refresh();
        }

        /// <summary>
        /// Открытие формы редактирования
        /// </summary>
        private void OpenEditForm()
        {
            // Add mode needs the add permission, edit mode needs the edit permission.
            if (_dataProvider.SelectedReason == null ? AllowAdd : AllowEdit)
            {
                Wnd_RejectReason.RejectReasonWindowMode mode = Wnd_RejectReason.RejectReasonWindowMode.Edit;
                object selected = null;
                if ( _dataProvider.SelectedReason == null )
                {
                    selected = new RejectReason();
                    mode = Wnd_RejectReason.RejectReasonWindowMode.Add;
                }
                else
                {
                    // The form edits a copy, so cancelling the dialog leaves the grid row
                    // unchanged.
                    selected = ClassCopyHelper.Copy( _dataProvider.SelectedReason );
                }

                Wnd_RejectReason window = new Wnd_RejectReason( (RejectReason)selected, _dataProvider, mode )
                {
                    Owner = this
                };
                var dialogResult = window.ShowDialog();
                // ShowDialog returns a nullable bool; only an explicit true saves window.Source to
                // the server and reloads the grid.
                if (dialogResult != null && dialogResult.Value)
                {
                    ServerProxyCommon.Instance.UpdateRejectReason( window.Source );
                    RefreshData();
                }
            }
        }

        private void gridRejectReasonsView_RowDoubleClick( object sender, RowDoubleClickEventArgs e )
        {
            OpenEditForm();
        }
    }
}
