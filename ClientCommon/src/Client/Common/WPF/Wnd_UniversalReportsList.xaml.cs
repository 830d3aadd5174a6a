/*
 * Shows the server's report definitions as a folder tree and opens the parameter form for a chosen
 * report. LoadMainData fetches the list and drops hidden entries, then RebuildFolderSystem turns
 * each report's slash-separated Path into folder rows linked through FolderSystemId and
 * FolderSystemParentId. Titles get their path prefix afterwards. Double-clicking a folder expands
 * it; double-clicking a report or using the open button calls StartReport.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.PivotGrid;
using Velvotra.Client.Common;
using Velvotra.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для Wnd_UniversalReportsList.xaml
    /// </summary>
    public partial class Wnd_UniversalReportsList : DXWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        bool _OnContentRendered_ignore = false;
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // Same run-once guard: the first call sets the flag inside the test and falls through;
            // later renders return.
            if (_OnContentRendered_ignore || !(_OnContentRendered_ignore = true)) return;
            mwindow_Loaded(this, null);
        }

        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            LoadMainData();
        }

        public System.Collections.ObjectModel.ObservableCollection<Report> Reports { get; set; }

        public Wnd_UniversalReportsList()
        {
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            InitializeComponent();
        }

        private void LoadMainData()
        {
            Report[] _reports = null;
            GlobalOperatorInfo.ThrowNewAsyncAction(this, "загрузка отчётов сервера", new Action(() =>
            {
                _reports = ServerProxyCommon.Instance.GetReportsList().ToArray();
            }));
            
            this.Reports = new System.Collections.ObjectModel.ObservableCollection<Report>(_reports.Where(x=>!x.Hidden));
            RebuildFolderSystem();
            // Runs after the folder rebuild, so folder rows are renamed too. Example: Path
            // "/Sales/", Title "Monthly", Name "m1" gives "/Sales/ Monthly", plus " [m1]" when the
            // user id is root_operator; the Sales folder row becomes "/ Sales".
            Reports.ToList().ForEach(x => x.Title = x.Path + " " + x.Title + (!x.IsFolder && GlobalOperatorInfo.UserInfo.UserId == "root_operator" ? " [" + x.Name + "]" : ""));

            OnPropertyChanged("Reports");

        }

        /// <summary>
        /// Source of FolderSystemId values; it is never reset, so ids keep growing across
        /// refreshes.
        /// </summary>
        int RebuildFolderSystem_Counter = 0;
        void RebuildFolderSystem()
        {
            // Folder rows from an earlier build are discarded, leaving only real reports, so every
            // rebuild starts from scratch.
            Reports = new System.Collections.ObjectModel.ObservableCollection<Report>(Reports.Where(x => !x.IsFolder));
            foreach (var r in Reports.ToArray())
            {
                // Example: Path "/A/B/" gives parts A and B; folder A is created with Path "/" and
                // no parent, then folder B with Path "/A/" and A's id as parent.
                var partNames = r.Path.Split("/".ToArray(), StringSplitOptions.RemoveEmptyEntries);

                string prevPartNameSummary = "/";
                foreach (var pp in partNames)
                {
                    // Matching is case-insensitive on both the name and the path prefix above it,
                    // so one name under different parents yields separate folders.
                    if (Reports.FirstOrDefault(x => {
                        return x.Name?.ToLower() == pp?.ToLower() && x.Path?.ToLower() == prevPartNameSummary?.ToLower() && x.IsFolder; 
                    }) == null)
                    {
                        Reports.Add(new Report
                        {
                            IsFolder = true,
                            Name = pp,
                            Title = pp,
                            Path = prevPartNameSummary,
                            FolderSystemId = RebuildFolderSystem_Counter++,
                            FolderSystemParentId = GetFolderSystemParentId(prevPartNameSummary.Split("/".ToArray(), StringSplitOptions.RemoveEmptyEntries))
                    });
                    }
                    prevPartNameSummary += pp + "/";

                }

                r.FolderSystemId = RebuildFolderSystem_Counter++;
                // The parent comes from the full part list, so for "/A/B/" it is B's id, and a
                // report with an empty path gets null and sits at the root.
                r.FolderSystemParentId = GetFolderSystemParentId(partNames);

            }
            OnPropertyChanged("Reports");
        }

     
        /// <summary>
        /// Walks the parts from the root, at each step taking the folder with that name whose
        /// parent is the id found so far; returns the last id, or null for an empty array or when a
        /// lookup finds nothing.
        /// </summary>
        int? GetFolderSystemParentId(string[] pathParts)
        {
            int? curParentId = null;
            foreach (var pp in pathParts)
            {
                var folders = Reports.Where(x => x.IsFolder).ToArray();
                {
                    curParentId = folders.FirstOrDefault(x => x.Name?.ToLower() == pp?.ToLower() && x.FolderSystemParentId == curParentId)?.FolderSystemId;
                }

            }
            return curParentId;
        }

        private void mwindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void btnOpenRenderReportParametrWindow_Click(object sender, RoutedEventArgs e)
        {
            StartReport(mgridReports.SelectedItem as Report);
        }

        private void StartReport(Report report)
        {
            if (report == null || report.IsFolder) return;
            try
            {
                // The definition is looked up in ClientReport.List by Name; any failure there or
                // in the form is shown as a message instead of propagating.
                var form = new UniversalReportForm(ClientReport.List[report.Name]);
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(this, ex.Message);
            }
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2) return;
            var row = (sender as FrameworkElement)?.DataContext as Report;
            // Folder rows expand the node of the first selected row; any exception from that is
            // ignored.
            if (row.IsFolder)
            {
                try
                {
                    ((TreeListView)mgridReports.View).ExpandNode(mgridReports.GetSelectedRowHandles().First());

                }
                catch (Exception)
                {

                }
                return;
            }


            StartReport(row);
        }
    }

}
