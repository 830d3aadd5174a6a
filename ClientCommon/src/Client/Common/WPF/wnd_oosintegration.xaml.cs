/*
 * A single reusable window lists integration interface records for a competition or plan schedule,
 * lets the user open their XML files and polls the server for files still being prepared.
 * ShowWindow creates or reuses the instance and sets its ids. The first content render runs
 * mwindow_Loaded, which starts a 5-second timer and loads the grid. Clicking a file cell either
 * downloads the file on a background action or, when the file is not ready, puts the row into
 * awaitIds. Timer_Tick then polls those rows and updates their cells.
 */
using Velvotra.Common;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Customer;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для Wnd_OosIntegration.xaml
    /// </summary>
    public partial class Wnd_OosIntegration : DXWindow
    {
        /// <summary>
        /// Set on the first call, so the timer and list setup in mwindow_Loaded run only once per
        /// window instance even if this override is called again.
        /// </summary>
        private bool _OnContentRendered_ignore;
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            if (_OnContentRendered_ignore == true) return;
            _OnContentRendered_ignore = true;
            mwindow_Loaded(this, null);
        }
        /// <summary>
        /// Write-only. The owner object is handed to GlobalOperatorInfo.Owner, so callers can pass
        /// an owner of any type.
        /// </summary>
        public object OwnerAny
        {
            set
            {
                GlobalOperatorInfo.Owner(this, value);
            }
        }

        /// <summary>
        /// The window that ShowWindow reuses. The Closed and Closing handlers set it back to null,
        /// so the next ShowWindow call builds a new window.
        /// </summary>
        private static Wnd_OosIntegration instance = null;


        /// <summary>
        /// A call on an already open window overwrites its ids. The timer is null until the first
        /// render has run mwindow_Loaded, so RefreshList runs here only for a window that has
        /// already loaded; a new window gets its list from mwindow_Loaded instead.
        /// </summary>
        public static void ShowWindow(object owner, string headerAdditionalText, int cust_id, int? comp_id, int? tenderPlan_id, int? planposRoot_id, int? plan_pos_id)
        {
            if (instance == null)
            {
                instance = new Wnd_OosIntegration() { OwnerAny = owner };
            }
            instance.Comp_id = comp_id;
            instance.TenderPlan_id = tenderPlan_id;
            instance.PlanPosRoot_id = planposRoot_id;
            instance.PlanPos_id = plan_pos_id;
            instance.CustomerId = cust_id;
            instance.HeaderAdditionalText = headerAdditionalText;
            if (instance.timer != null) instance.RefreshList();
            instance.Show();
            instance.WindowState = WindowState.Normal;
            instance.Title = instance.Title + " " + headerAdditionalText;

        }

        /// <summary>
        /// The context of the current call. Comp_id and TenderPlan_id select the server query, and
        /// the two plan position ids are copied onto every loaded row.
        /// </summary>
        string HeaderAdditionalText;
        int? Comp_id;
        int? TenderPlan_id;
        int? PlanPosRoot_id;
        int? PlanPos_id;

        /// <summary>
        /// Rows whose file is still being prepared. Item1 is the row id, Item2 is the cell's Grid
        /// that holds the ProgressBar and the TextBlock, and Item3 is the report flag passed back
        /// to the server when polling.
        /// </summary>
        List<Tuple<int, Grid, bool>> awaitIds= new List<Tuple<int,Grid,bool>>();
        Wnd_OosIntegration()
        {
            InitializeComponent();
            // Stopping the timer on close keeps Timer_Tick from polling for a window that is no
            // longer shown.
            this.Closed += new EventHandler((oo, ee) => { instance = null; timer.Enabled = false;});
            this.Closing += new System.ComponentModel.CancelEventHandler((oo, ee) => { instance = null; timer.Enabled = false; });
        }

        public int CustomerId { get; private set; }
        /// <summary>
        /// True whenever a tender plan id was given; HistoryButton_Click then reads the root plan
        /// position history.
        /// </summary>
        public bool IsPG
        {
            get
            {
                return TenderPlan_id.HasValue;
            }
        }

        System.Windows.Forms.Timer timer;

        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Lets this WPF window receive keyboard input when it is shown modeless from a Windows
            // Forms message loop.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            GlobalOperatorInfo.SetStartPosAndSize(this);
            // A Windows Forms timer raises Tick on the UI thread, so Timer_Tick can change grid
            // cells directly.
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 5000;
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Enabled = true;
            RefreshList();
        }

        /// <summary>
        /// Stops polling and forgets pending rows before it rebinds the grid. It does not turn the
        /// timer back on; polling resumes only after AddToAwait is called again.
        /// </summary>
        void RefreshList()
        {
            timer.Enabled = false;
            awaitIds.Clear();
            OosIntegrationInterface[] items = ServerProxyCommon.Instance.GetOosIntegrationInterface(Comp_id, TenderPlan_id);
            items.ToList().ForEach(x => x.CurrentPlan_PosRoot_Id = PlanPosRoot_id);
            items.ToList().ForEach(x => x.CurrentPlan_PosPos_Id = PlanPos_id);
            items.ToList().ForEach(x =>
            {
                // A status missing from the catalog is shown as its number. For example, a status
                // of 7 with no catalog entry gives "7".
                x.StatusRus = Catalogs.OosIntegrationInterfaceStatus.FirstOrDefault(y => y.Status == x.Status)?.Name ?? x.Status.ToString();
            });
            items.ToList().ForEach(x =>
            {
                x.StatusCommonRus = Catalogs.OosIntegrationInterfaceStatus.FirstOrDefault(y => y.Status == x.Status)?.CommonName ?? x.Status.ToString();
            });
            grid.ItemsSource = items;
        }

        private void RefreshButton_Click(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            RefreshList();
        }

        private void TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            EditGridCellData data = fe.DataContext as EditGridCellData;
            // The check ignores case, so a column named "SendXmlReport" or "sendxml" both count as
            // send columns.
            bool isSendXMLColumn = data.Column.Name?.ToLower().StartsWith("SendXml".ToLower())??false;

            string file=data.Value?.ToString();
            if (string.IsNullOrWhiteSpace(file))
            {
                if (isSendXMLColumn)
                {
                    // An empty send cell asks the server for the file with the await flag false. A
                    // null reply means the file is not ready yet, so the row is queued for
                    // polling. An empty reply ends the click.
                    int id = (data.RowData.Row as OosIntegrationInterface).Id;
                    bool isReport = data.Column.Name.ToLower().StartsWith("SendXmlReport".ToLower());
                    file = ServerProxyCommon.Instance.SetOosIntegrationInterface_SendXmlReportAwait(id, false, isReport);
                    if (file == null)
                    {
                        AddToAwait(fe, id, isReport);
                    }
                }
                if (string.IsNullOrWhiteSpace(file)) return;
            }

            //нужно выгрузить file
            string result = GlobalOperatorInfo.ThrowNewAsyncAction(this, "загрузка файла", new Action(DownloadDocument_Thread), new object[] { file }) as string;
            if (!string.IsNullOrEmpty(result))
            {
                // The returned local path is passed to Process.Start, which opens it.
                System.Diagnostics.Process.Start(result);
            }
        }

        /// <summary>
        /// Must run through ThrowNewAsyncAction, because it reads its task id and input from
        /// GlobalOperatorInfo. It uses the server file name as the local path too and creates its
        /// folder if needed. Part contents are fetched by index 0 to Parts.Count-1; the elements of
        /// info.Parts are only counted. Failures are reported through ReturnedException, and a
        /// successful download puts fileName into ReturnedValue.
        /// </summary>
        private void DownloadDocument_Thread()
        {
            int curTaskId = GlobalOperatorInfo.ReturnedValue_curId;
            string fileName = (string)GlobalOperatorInfo.InputedValues[0];

            DownloadFileInfo info = null;
            try
            {
                info = ServerProxyCommon.Instance.GetOosFilesFileInfo(fileName);
            }
            catch (Exception ex)
            {
                GlobalOperatorInfo.ReturnedException.Add("Не удалось выгрузить начало файла\r\n" + ex.Message);
                return;
            }
            if (info != null)
            {
                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(fileName)))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
                }
                int pid = 0;
                System.IO.FileStream fs = null;
                try
                {
                    fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
                    GlobalOperatorInfo.MaxForProgress = info.Parts.Count;
                }
                catch (Exception ex)
                {
                    GlobalOperatorInfo.ReturnedException.Add("Не удалось отрыть файл, возможно, его не существует или он занят другим процессом(уже открыт)\r\n" + ex.Message);
                    return;
                }
                try
                {

                    foreach (var part in info.Parts)
                    {
                        // The progress counter moves before each part is fetched. With 3 parts it
                        // goes to 1, 2 and 3 against MaxForProgress 3.
                        GlobalOperatorInfo.CurForProgress++;
                        byte[] data = ServerProxyCommon.Instance.GetOosFilesFilePart(fileName, pid);
                        pid++;
                        // A null part deletes the partial file, so no truncated file is left on
                        // disk under that name.
                        if (data == null)
                        {
                            fs.Close();
                            System.IO.File.Delete(fileName);
                            GlobalOperatorInfo.ReturnedException.Add("Ошибка при приёме файла");
                            return;
                        }
                        fs.Write(data, 0, data.Length);
                    }
                }
                catch (Exception ex)
                {
                    fs.Close();
                    GlobalOperatorInfo.ReturnedException.Add("При выгрузке файла возникла ошибка\r\n" + ex.Message);
                    return;
                }
                fs.Close();
                //нормальная выгрузка
                GlobalOperatorInfo.ReturnedValue[curTaskId] = fileName;
            }
            else
            {
                GlobalOperatorInfo.ReturnedException.Add("Ошибка при получении информации с сервера о файле");
                GlobalOperatorInfo.ReturnedValue[curTaskId] = string.Empty;
            }
            GlobalOperatorInfo.MaxForProgress = null;
        }

        /// <summary>
        /// The clicked TextBlock's parent Grid must contain a ProgressBar. A row id already queued
        /// is not added again, but its progress bar is still shown and the timer is turned on.
        /// </summary>
        void AddToAwait(FrameworkElement fe,int id,bool isreportOrPath)
        {
            Grid grid = fe.Parent as Grid;
            if (!awaitIds.Any(x => x.Item1 == id))
            {
                awaitIds.Add(new Tuple<int, Grid, bool>(id, grid, isreportOrPath));
            }
            grid.Children.OfType<ProgressBar>().First().Visibility = Visibility.Visible;
            timer.Enabled = true;
        }

        private void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            EditGridCellData data = (sender as FrameworkElement).DataContext as EditGridCellData;
            TextBlock tb = sender as TextBlock;
            // Cells that have a value get the "открыть" label; empty cells keep the text set in
            // the markup.
            if (!string.IsNullOrWhiteSpace(data?.Value?.ToString()))
            {
                tb.Text = "открыть";
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The timer is paused while the server is polled, so a slow reply does not let ticks
            // pile up.
            timer.Enabled = false;
            for (int i=0;i<awaitIds.Count;i++)
            {
                Tuple<int,Grid,bool> tup= awaitIds[i];
                string result = ServerProxyCommon.Instance.SetOosIntegrationInterface_SendXmlReportAwait(tup.Item1,true,tup.Item3);
                // A non-null reply means the server has finished. "reject" greys the cell out as
                // "отклонено"; any other reply shows "открыть" so a click can download it.
                if (result != null)
                {
                    Grid grid = tup.Item2;
                    grid.Children.OfType<ProgressBar>().First().Visibility = Visibility.Collapsed;
                    if (result == "reject")
                    {
                        grid.Children.OfType<TextBlock>().First().Text = "отклонено";
                        grid.Children.OfType<TextBlock>().First().Foreground = Brushes.Silver;
                    }
                    else
                    {
                        grid.Children.OfType<TextBlock>().First().Text = "открыть";
                    }
                    awaitIds.RemoveAt(i);
                    // After RemoveAt the next entry moves into slot i, so the index steps back to
                    // avoid skipping it.
                    i--;
                }
            }
            // The timer is turned back on even when awaitIds is empty; the list stays empty until
            // the next AddToAwait.
            timer.Enabled = true;
        }

        private void AuthorizationButton_Click(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Allowed for the operator's own customer, or for another customer when the local
            // permission set grants editing of other customers' authorization data.
            if (CustomerId == GlobalClientInfo.CustomerId ||
                Velvotra.Security.PermissionSet.LocalPermissions["Customer", "EditOtherWnd_AuthorizationInformation"])
            {
                new Wnd_AuthorizationInformation(CustomerId) { OwnerAny = this }.ShowDialog();
            }
            else DXMessageBox.Show(this, "нет прав");
        }

        private void HistoryButton_Click(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (Comp_id.HasValue)
            {
                WebJournalHistory history = ServerProxyCommon.Instance.GetWebDocJournalRootData("Competition", Comp_id.Value);
                if (history != null)
                {
                    new Wnd_History(history) { Title = "История торгов " + HeaderAdditionalText, ShowData = true, OwnerAny = this }.Show();
                }
            }
            // This check is independent of the competition branch, so when both ids are set, both
            // history windows open.
            if (IsPG)
            {
                WebJournalHistory history = ServerProxyCommon.Instance.GetWebDocJournalRootData("Plan_Pos", PlanPosRoot_id.Value);
                if (history != null)
                {
                    new Wnd_History(history) { Title = "История строки плана-графика " + HeaderAdditionalText, ShowData = true, OwnerAny = this }.Show();
                }
            }
        }
    }
}
