/*
 * Lists report requests fetched from the server, newest first, and lets the user open, inspect or
 * delete them. Loading runs once when content is first rendered and again on Refresh, replacing
 * the Reports collection and raising PropertyChanged so bindings pick up the new instance. The
 * delete buttons call the server first and then remove the matching rows from Reports.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.PivotGrid;
using Velvotra.Client.Common;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для Wnd_ReportRequests.xaml
    /// </summary>
    public partial class Wnd_ReportRequests : DXWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Write-only; the owner assignment is passed to GlobalOperatorInfo.Owner, which accepts
        /// any object.
        /// </summary>
        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        bool _OnContentRendered_ignore = false;
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // The flag is tested and set in one condition: on the first call it is false, the
            // assignment makes it true and the negation makes the test false, so loading runs once
            // per window and later renders return early.
            if (_OnContentRendered_ignore || !(_OnContentRendered_ignore = true)) return;
            mwindow_Loaded(this, null);
        }

        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            LoadMainData();
        }

        public System.Collections.ObjectModel.ObservableCollection<ReportRequestMessage> Reports { get; set; }

        public Wnd_ReportRequests()
        {
            // Lets this WPF window receive keyboard input when shown modelessly from a Windows
            // Forms application.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            InitializeComponent();
        }

        private void LoadMainData()
        {
            ReportRequestMessage[] _serverReply = null;
            // _serverReply is read right after this call returns, so the sort below works on
            // whatever the lambda assigned by then.
            GlobalOperatorInfo.ThrowNewAsyncAction(this, "загрузка историй вызовов отчётов", new Action(() =>
            {
                _serverReply = ServerProxyCommon.Instance.FetchReportRequests();
            }));

            this.Reports = new System.Collections.ObjectModel.ObservableCollection<ReportRequestMessage>
            (
                _serverReply
                .OrderByDescending(x => x.CreationDate)
                .ToArray()
            );
            // A new collection instance was assigned, so bindings must be told to switch to it.
            OnPropertyChanged("Reports");

        }

        private void mwindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2) return;
            var row = (sender as FrameworkElement)?.DataContext as ReportRequestMessage; if (row == null) return;

            var r = row as ReportRequestMessage;

            // Ready reports are downloaded, failed ones show their Error text, and any other
            // status is treated as still running.
            if (r.IsREADY)
            {
                ReportDownloader.StartNewDownload(r, false, null, false, true);
            }
            else if (r.IsFAILED)
            {
                DXMessageBox.Show(this, "При выполнении отчета произошла ошибка.\r\n" + r.Error, "Формирование отчета");
            }
            else
            {
               DXMessageBox.Show(this, "Отчет еще формируется. Он будет доступен через некоторое время.", "Формирование отчета");
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (mgridReports.SelectedItems.Count == 0)
                return;

            // The selection is copied to an array first because removing rows from Reports can
            // change the grid's SelectedItems during the loop.
            foreach (ReportRequestMessage row in mgridReports.SelectedItems.Cast<ReportRequestMessage>().ToArray())
            {
                var r = DXMessageBox.Show(this, "Удалить? \r\n" + row.CreationDate.ToString("g") + "\r\n" + row.Description + "\r\n" + row.ParametrsAsUserString, "Удаление отчета", MessageBoxButton.YesNoCancel, MessageBoxImage.Hand);
                // Cancel stops the whole batch; No skips only this row and keeps asking about the
                // rest.
                if (r == MessageBoxResult.Cancel) return;
                if (r == MessageBoxResult.No) continue;

                // The server delete runs before the local removal, so if it throws, the row stays
                // in the list.
                ServerProxyCommon.Instance.DeleteReportRequest(row.Id);

                Reports.Remove(row);

            }
        }

        private void btnDeleteAll_Click(object sender, RoutedEventArgs e)
        {

            if (DXMessageBox.Show(this, "Очистить спиок сформированных отчётов?", "Удаление отчета", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.No) return;

            GlobalOperatorInfo.ThrowNewAsyncAction(this, "очищение отчётов", new Action(() =>
            {
                ServerProxyCommon.Instance.DeleteReportRequestAll();
            }));

            // The local list is emptied without refetching from the server.
            Reports.Clear();

        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadMainData();
        }


    }

}
