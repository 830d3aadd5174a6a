using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Заседания комиссии по документу чек-листа; изменения уходят на сервер по "Сохранить"
    /// </summary>
    public partial class Wnd_CheckListComissionSession : DXWindow
    {
        private readonly int _docId;
        private CheckListDocumentComissionSessionData _data;

        public Wnd_CheckListComissionSession(int docId)
        {
            _docId = docId;
            InitializeComponent();
        }

        private void RefreshGrid()
        {
            mgrid.ItemsSource = _data.Sessions.Where(s => s.State != UnitState.Deleted).ToList();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _data = ServerProxyCommon.Instance.GetCheckListDocComissionSessions(_docId);
            RefreshGrid();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var wnd = new Wnd_CheckListComissionSessionEdit { Owner = this, SavedSession = new CheckListDocumentComissionSession(_docId, _data.WorkGroup) };
            if (wnd.ShowDialog() == true)
            {
                _data.Sessions.Add(wnd.SavedSession);
                RefreshGrid();
            }
        }

        private void EditSession()
        {
            var session = mgrid.CurrentItem as CheckListDocumentComissionSession;
            if (session == null) return;
            // правится копия; в строку переносится только по OK
            var wnd = new Wnd_CheckListComissionSessionEdit { Owner = this, SavedSession = session.Clone(_data.WorkGroup) };
            if (wnd.ShowDialog() == true)
            {
                session.AcceptChanges(wnd.SavedSession);
                RefreshGrid();
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            EditSession();
        }

        private void mgrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            EditSession();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var session = mgrid.CurrentItem as CheckListDocumentComissionSession;
            if (session == null || DXMessageBox.Show("Удалить заседание?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            // несохранённое заседание просто убирается из списка
            if (session.State == UnitState.Added)
                _data.Sessions.RemoveAll(s => ReferenceEquals(s, session));
            else
                session.Delete();
            RefreshGrid();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            ServerProxyCommon.Instance.SaveCheckListDocComissionSessions(_data.Sessions.ToArray());
            DialogResult = true;
        }
    }
}
