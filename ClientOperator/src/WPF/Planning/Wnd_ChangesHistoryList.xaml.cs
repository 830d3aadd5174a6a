/*
 * Shows every change of one plan line, identified by its root id, in a grid and lets the user
 * delete or restore the last change on the server. Both buttons ask for confirmation, send the
 * root id to the server and pass the returned string to ApplyResult. ApplyResult either reloads
 * the grid and raises IsChanged, or shows the text as an error. The root id is fixed at
 * construction, so the window always reloads the same line's history.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// История изменений строки плана-графика (все версии по Root_Id)
    /// </summary>
    public partial class Wnd_ChangesHistoryList : DXWindow
    {
        private readonly int _rootId;

        /// <summary>
        /// This property can only be set: the assignment passes the window and the given value to
        /// GlobalOperatorInfo.Owner.
        /// </summary>
        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        /// <summary>
        /// Последнее изменение удалено или восстановлено: реестр надо перечитать
        /// </summary>
        public bool IsChanged { get; private set; }

        public Wnd_ChangesHistoryList(int rootId)
        {
            // The root id is stored before LoadChanges runs, because LoadChanges reads it to fetch
            // the history.
            _rootId = rootId;
            InitializeComponent();
            LoadChanges();
        }

        private void LoadChanges()
        {
            gcChanges.ItemsSource = ServerProxyCommon.Instance.GetPlanChanges(_rootId);
        }

        private void btnDeleteLastChange_Click(object sender, RoutedEventArgs e)
        {
            if (DXMessageBox.Show(this, "Удалить последнее изменение строки плана-графика?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                ApplyResult(ServerProxyCommon.Instance.DeleteLastPlanChange(_rootId));
        }

        private void btnRestoreLastChange_Click(object sender, RoutedEventArgs e)
        {
            if (DXMessageBox.Show(this, "Восстановить последнее изменение строки плана-графика?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                ApplyResult(ServerProxyCommon.Instance.RestoreLastPlanChange(_rootId));
        }

        /// <summary>
        /// Пустой ответ сервера - успех, иначе это текст ошибки
        /// </summary>
        private void ApplyResult(string message)
        {
            // IsChanged is never reset, so one success is enough for the caller to reread the
            // registry, even if a later action in this window fails.
            if (string.IsNullOrEmpty(message))
            {
                IsChanged = true;
                LoadChanges();
            }
            else
            {
                DXMessageBox.Show(this, message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
