/*
 * A WPF window searches and lists candidates from the server by four filters: search text, an
 * only-actual flag, a set of checked occupations and a record-source id. Each search passes its
 * arguments to GlobalOperatorInfo.ThrowNewAsyncAction together with a worker method; the worker
 * reads them back by position from GlobalOperatorInfo.InputedValues and stores the server's
 * DataSet in ReturnedValue under the current id. After a search, the filter values are copied into
 * "origin" fields, and NeedRefresh compares the current values against them. The window also
 * creates candidates through a dialog built in code, opens a detail window, prints a registry
 * report and, in dialog mode, returns the chosen row through SelectedCandidate.
 */
using DevExpress.Mvvm.Native;
using Velvotra.Client.Common;
using Velvotra.Common;
using Velvotra.Messages.Candidates;
using Velvotra.Client.Common.WPF;
using Velvotra.Client.Common.WPF.Candidates;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace Velvotra.Client.Common.WPF.Candidates
{
    public partial class Wnd_CandidatesDirWindow : DevExpress.Xpf.Core.DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Filled in the constructor with record-source rows plus a placeholder row, before
        /// InitializeComponent runs; cbIntegrated_SelectionChanged reads its
        /// CandidateRecordSource_Id column.
        /// </summary>
        public DataTable CandidateRecordSourceTable { get; set; }

        /// <summary>
        /// Only assigns SearchText, which cuts it to 512 characters; no search is run. A null
        /// argument fails in the setter's Length check.
        /// </summary>
        public void SetForceFilter(String filterText)
        {
            SearchText = filterText;           
        }

        private bool _IsDialog = true;
        /// <summary>
        /// The setter reaches btn_Select, so it can only be used after InitializeComponent has
        /// created that control.
        /// </summary>
        public bool IsDialog
        {
            get { return _IsDialog; }
            set { _IsDialog = value; btn_Select.Visibility = _IsDialog ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; }
        }
        /// <summary>
        /// Both read SelectedCandidate, which stays null until the select button accepts a row.
        /// SelectedValue expects Candidate_Id to hold an int.
        /// </summary>
        public string SelectedText { get { return SelectedCandidate["FullName"] as string; } }
        public int SelectedValue { get { return (int)SelectedCandidate["Candidate_Id"]; } }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Most callers pass no name. The resulting null property name makes WPF re-read every
        /// binding, including computed ones such as gc_main_Visibility and NeedRefresh.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        /// <summary>
        /// Write-only. The owner assignment is delegated to GlobalOperatorInfo.Owner, which takes
        /// an owner of any type.
        /// </summary>
        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        /// <summary>
        /// The record-source table is loaded and given its placeholder row before
        /// InitializeComponent, so it is complete by the time the XAML is built.
        /// </summary>
        public Wnd_CandidatesDirWindow()
        {
            CandidateRecordSourceTable = ServerProxyCommon.Instance.CandidateRecordSource();
            InsertNullAvailableCheckBoxListItem(CandidateRecordSourceTable, "CandidateRecordSource_Id", "SourceName");
            InitializeComponent();
        }

        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Lets this WPF window receive keyboard input when it is shown modeless from a Windows
            // Forms host.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
        }

        /// <summary>
        /// Accepts a DataTable or a DataView and ignores anything else. The view is sorted by the
        /// display column so that Find can look up the placeholder text; the row is added only when
        /// it is missing, so repeated calls add no duplicate. The new row's key is the string
        /// "NULL" for a string column, otherwise -1. For example, an int CandidateRecordSource_Id
        /// column gets the row (-1, placeholder). The sort stays on the table's DefaultView
        /// afterwards.
        /// </summary>
        public static void InsertNullAvailableCheckBoxListItem(object source, string valueColumnName, string displayColumnName)
        {
            if (source == null) return;
            if (source is DataTable)
                source = (source as DataTable).DefaultView;

            if (source is DataView
                && !String.IsNullOrWhiteSpace(valueColumnName)
                && !String.IsNullOrWhiteSpace(displayColumnName))
            {
                var t = (source as DataView);
                t.Sort = displayColumnName;
                if (t.Find("*Не указано") == -1)
                {
                    var nr = t.Table.NewRow();
                    if (t.Table.Columns[valueColumnName].DataType == typeof(String))
                        nr[valueColumnName] = "NULL";
                    else
                        nr[valueColumnName] = -1;

                    nr[displayColumnName] = "*Не указано";
                    t.Table.Rows.InsertAt(nr, 0);
                }
            }
        }

        
        
        /// <summary>
        /// The origin fields are reset directly while SearchText and OnlyActualRecords keep their
        /// values, so NeedRefresh can report true afterwards. All occupations are unchecked. The
        /// worker reads argument slot 2 with "as int[]", so the occlist array passed here arrives
        /// there as null.
        /// </summary>
        public DataSet ServerProxyCommon_Instance_GetCandidatesLikeCriteriaShowAll()
        {
            _SearchTextOrigin = "";
            _OnlyActualRecordsOrigin = true;
            occlist?.ForEach(x => x.isChecked = false);
            OnPropertyChanged();
            GlobalOperatorInfo.ThrowNewAsyncAction_CanInterrupt = true;

            return GlobalOperatorInfo.ThrowNewAsyncAction(this, "получение данных", _ServerProxyCommon_Instance_GetCandidatesLikeCriteria_Thread,
                                              _SearchTextOrigin, _OnlyActualRecordsOrigin, occlist, lastcbIntegratedInde) as DataSet;
        }

        /// <summary>
        /// Record-source id last picked in cbIntegrated. It is 0 until a selection is made, and -1
        /// when the placeholder row is picked. It is sent to the server as integr.
        /// </summary>
        public int lastcbIntegratedInde = 0;
        /// <summary>
        /// Rebuilds occlist from the static occupation list, checking the entries whose Id is in
        /// occarray; for example, ids 1, 3, 5, 7 with occarray {3, 7} check 3 and 7. The listbox is
        /// then rebound and the values committed as origin before the request runs. The argument
        /// order must match the indexes the worker reads. occarray must not be null, because
        /// Contains is called on it.
        /// </summary>
        public DataSet ServerProxyCommon_Instance_GetCandidatesLikeCriteria(string searchText, bool onlyactuals, int[] occarray, int integr)
        {
            SearchText = searchText;
            OnlyActualRecords = onlyactuals;
            if (OccupationStaticList != null) occlist = OccupationStaticList.List.Select(x => new CandidateWindowPairOccupationCheck()
            {
                isChecked = occarray.Contains(x.Id),
                occupation = x
            }).ToArray();
            if (occlist != null) listBox_CompetitionGroup.ItemsSource = occlist;

            CommitPropertys();
            GlobalOperatorInfo.ThrowNewAsyncAction_CanInterrupt = true;
            return GlobalOperatorInfo.ThrowNewAsyncAction(this, "получение данных", _ServerProxyCommon_Instance_GetCandidatesLikeCriteria_Thread,
                                                          searchText, onlyactuals, occarray, integr) as DataSet;
        }

        /// <summary>
        /// Runs as the action given to ThrowNewAsyncAction. It reads the request slot id first,
        /// then the inputs by position; a non-int fourth input becomes 0. A server exception is
        /// stored as text in ReturnedException and is not rethrown.
        /// </summary>
        private void _ServerProxyCommon_Instance_GetCandidatesLikeCriteria_Thread()
        {
            var curId = GlobalOperatorInfo.ReturnedValue_curId;
            var searchText = GlobalOperatorInfo.InputedValues[0] as string;
            var onlyactuals = (bool)GlobalOperatorInfo.InputedValues[1];
            var occarray = GlobalOperatorInfo.InputedValues[2] as int[];
            var integr = (GlobalOperatorInfo.InputedValues[3] is int g ? g : 0);

            try
            {
                GlobalOperatorInfo.ReturnedValue[curId] = ServerProxyCommon.Instance.GetCandidatesLikeCriteriaWPF(searchText, occarray, onlyactuals, integr);
            }
            catch (Exception ex)
            {
                GlobalOperatorInfo.ReturnedException.Add(ex.ToString());
            }
        }

        /// <summary>
        /// Expects ItemsSource to be a DataTable, which is what RefreshList and btn_ShowAll_Click
        /// assign. The text is shown when there is no grid, no source, or no rows.
        /// </summary>
        public Visibility textBlock_NotFound_Visibility { get
            {
                if (gc_main == null || gc_main.ItemsSource == null || (gc_main.ItemsSource as DataTable).Rows.Count == 0)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            } }

        /// <summary>
        /// Always the opposite of textBlock_NotFound_Visibility, so exactly one of the two elements
        /// is visible.
        /// </summary>
        public Visibility gc_main_Visibility
        {
            get
            {
                if (textBlock_NotFound_Visibility != Visibility.Visible)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Checks in order: a changed flag, or a change of blankness between the text and its
        /// origin; then a different trimmed text, so "abc " against "abc" counts as equal; then
        /// occlist present on only one side; then the checked occupation ids. The id comparison
        /// depends on order, and both arrays come from the same static list order.
        /// </summary>
        public bool NeedRefresh
        {
            get
            {
                if (_OnlyActualRecords != _OnlyActualRecordsOrigin || String.IsNullOrWhiteSpace(_SearchText) != String.IsNullOrWhiteSpace(_SearchTextOrigin)) return true;
                if (_SearchText != null && _SearchTextOrigin != null && _SearchText.Trim() != _SearchTextOrigin.Trim()) return true;
                if ((occlist == null && occlistOrigin != null) || (occlist != null && occlistOrigin == null)) return true;
                if (occlist != null && occlistOrigin != null)
                    return !occlist.Where(x => x.isChecked)
                             .Select(x => x.occupation.Id)
                             .SequenceEqual(occlistOrigin.Where(x => x.isChecked).Select(x => x.occupation.Id));
                return false;
            }
        }

        
        /// <summary>
        /// Copies the current filters into the origin fields. The occupation pairs are copied into
        /// new objects, so ticking boxes in occlist afterwards does not change occlistOrigin; the
        /// occupation objects themselves are shared.
        /// </summary>
        public void CommitPropertys()
        {
            _OnlyActualRecordsOrigin = _OnlyActualRecords;
            _SearchTextOrigin = _SearchText;
            if (this.occlist != null) occlistOrigin = occlist.Select(x => new CandidateWindowPairOccupationCheck()
            {
                isChecked = x.isChecked,
                occupation = x.occupation
            }).ToArray();
            OnPropertyChanged();
        }
        /// <summary>
        /// Origin and current both start as true, so this flag alone does not make NeedRefresh true
        /// on a fresh window.
        /// </summary>
        bool _OnlyActualRecordsOrigin = true;
        bool _OnlyActualRecords = true;
        public bool OnlyActualRecords
        {
            get { return _OnlyActualRecords; }
            set
            {
                if (_OnlyActualRecords == value)
                    return;
                _OnlyActualRecords = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A new dictionary with keys 1 to 3 is built on every read.
        /// </summary>
        public Dictionary<int, string> cbIntegratedDictionary
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "Все" },
                    { 2, "Да" },
                    { 3, "Нет" }
                };
            }
        }

        private string _SearchTextOrigin;
        private string _SearchText;
        /// <summary>
        /// Values of 512 characters or more are cut to their first 512; a 600-character string
        /// keeps 512. Setting the same value again raises no notification.
        /// </summary>
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                if (value.Length >= 512)
                    value = value.Remove(512);
                if (_SearchText == value)
                    return;

                _SearchText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// occlist holds the live checkbox state and occlistOrigin the committed copy. Both stay
        /// null until the popup is opened or ServerProxyCommon_Instance_GetCandidatesLikeCriteria
        /// runs.
        /// </summary>
        CandidateWindowPairOccupationCheck[] occlistOrigin;
        public CandidateWindowPairOccupationCheck[] occlist;
        /// <summary>
        /// Fetched again through GlobalOperatorInfo on every access, with a null argument.
        /// </summary>
        public OccupationsList OccupationStaticList => GlobalOperatorInfo.ServerProxyCommon_Instance_GetOccupationsList(null);

        /// <summary>
        /// Caption for the occupation filter button. With no list it prompts the user to load one.
        /// Otherwise it reflects the count: 0 checked means no filter, 1 shows that occupation's
        /// name, and 3 gives "3 эл. в фильтре".
        /// </summary>
        public string Competition_Group_Content
        {
            get
            {
                if (occlist == null)
                    return "Загрузить список видов деятельности";
                else
                {
                    int c = occlist.Count(x => x.isChecked);
                    if (c == 0)
                        return "фильтр не задан";
                    else if (c == 1)
                        return $"фильтр по " + occlist.First(x => x.isChecked).occupation.Name;
                    else
                        return $"{c} эл. в фильтре";
                }
            }
        }



        /// <summary>
        /// Each flag reads PermissionSet.LocalPermissions, indexed by entity and action, every time
        /// it is read.
        /// </summary>
        public bool btn_AddEnabled { get { return PermissionSet.LocalPermissions["Candidate", "Add"]; } }
        public bool cb_ActualEnabled { get { return PermissionSet.LocalPermissions["Candidate", "SetVisible"]; } }
        public bool btn_ShowAllEnabled { get { return PermissionSet.LocalPermissions["Candidate", "ViewAllCandidates"]; } }
        public bool integrationView { get { return PermissionSet.LocalPermissions["Candidate", "ViewIntegration"]; } }

        /// <summary>
        /// Clears the text only; the list is not reloaded.
        /// </summary>
        private void btn_SearchClear_Click(object sender, RoutedEventArgs e)
        {
            SearchText = "";
        }


        /// <summary>
        /// An empty array, rather than null, is sent when the occupation list was never loaded.
        /// Setting ItemsSource to null first makes the grid rebind even if a table is assigned
        /// again. When no DataSet comes back, the grid stays empty and the not-found text appears
        /// after the notification.
        /// </summary>
        private void RefreshList()
        {
            int[] occarray = new int[0];
            if (occlist != null)
                occarray = occlist.Where(x => x.isChecked).Select(x => x.occupation.Id).ToArray();
            var ds = ServerProxyCommon_Instance_GetCandidatesLikeCriteria(SearchText, OnlyActualRecords, occarray, lastcbIntegratedInde);
            gc_main.ItemsSource = null;
            if (ds != null)
                gc_main.ItemsSource = ds.Tables[0];
            OnPropertyChanged();
        }

        private void btn_Search_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Same grid update as RefreshList, but the data comes from the reset-filters request.
        /// </summary>
        private void btn_ShowAll_Click(object sender, RoutedEventArgs e)
        {
            var ds = ServerProxyCommon_Instance_GetCandidatesLikeCriteriaShowAll();
            gc_main.ItemsSource = null;
            if(ds != null)
                gc_main.ItemsSource = ds.Tables[0];
            OnPropertyChanged();
        }

        /// <summary>
        /// On first use, or when either list is null, both lists are rebuilt from the static
        /// occupations with nothing checked, and the listbox is bound to occlist. Each click then
        /// toggles the popup open or closed.
        /// </summary>
        private void btn_SearchByCompetitionGroup_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OnPropertyChanged("Competition_Group_Content");
            if (occlistOrigin == null || occlist == null)
            {
                occlistOrigin = OccupationStaticList.List.Select(x => new CandidateWindowPairOccupationCheck()
                {
                    occupation = x
                }).ToArray();
                occlist = OccupationStaticList.List.Select(x => new CandidateWindowPairOccupationCheck()
                {
                    occupation = x
                }).ToArray();
                listBox_CompetitionGroup.ItemsSource = occlist;
            }

            OnPropertyChanged("Competition_Group_Content");
            popup_CompetitionGroup.IsOpen = !popup_CompetitionGroup.IsOpen;
        }

        /// <summary>
        /// Enter in the search box runs the same search as the button; the handler ignores its
        /// arguments, so nulls are passed.
        /// </summary>
        private void TextEdit_PreviewKeyDown_1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                btn_Search_Click(null, null);
            }
        }

        /// <summary>
        /// Unchecks every occupation without searching again; NeedRefresh then shows whether a
        /// reload is due.
        /// </summary>
        private void btn_RemoveChecksCompetitionGroup_Click(object sender, RoutedEventArgs e)
        {
            occlist?.ForEach(x => x.isChecked = false);
            OnPropertyChanged("Competition_Group_Content");
        }

        /// <summary>
        /// Only refreshes the caption. The checked state itself is changed by the checkbox binding
        /// on the pair object.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            OnPropertyChanged("Competition_Group_Content");
        }
        string _Filter_CompetitionGroup_FilterConditionString;
        /// <summary>
        /// The text is trimmed and lowercased once per change. Clearing Filter before assigning it
        /// again makes the collection view re-run the filter with the new text.
        /// </summary>
        private void TextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            _Filter_CompetitionGroup_FilterConditionString = ((TextBox)sender).Text.Trim().ToLower();
            listBox_CompetitionGroup.Items.Filter = null;
            listBox_CompetitionGroup.Items.Filter = _Filter_CompetitionGroup;
        }

        /// <summary>
        /// Items that are not occupation pairs, and every item when the filter is blank, pass.
        /// Otherwise the match is a case-insensitive substring test on occupationfilterText.
        /// </summary>
        private bool _Filter_CompetitionGroup(object o)
        {
            if (!(o is CandidateWindowPairOccupationCheck p))
                return true;

            if (string.IsNullOrWhiteSpace(_Filter_CompetitionGroup_FilterConditionString))
                return true;

            if (p.occupationfilterText.ToLower().Contains(_Filter_CompetitionGroup_FilterConditionString))
                return true;

            return false;
        }

        /// <summary>
        /// Set only when the create dialog is accepted with at least 3 characters; otherwise it
        /// keeps its previous value.
        /// </summary>
        string CreateNewOrgWindow_Result;
        /// <summary>
        /// Builds a modal dialog with no resize and no icon, 400 wide, with height sized to its
        /// content and centred on this window. It holds one text field plus Create and Cancel
        /// buttons aligned left and right. Create does nothing for text shorter than 3 characters,
        /// so the dialog stays open. The caller is responsible for showing it.
        /// </summary>
        private DevExpress.Xpf.Core.DXWindow CreateNewOrgWindow()
        {
            var wnd = new DevExpress.Xpf.Core.DXWindow();
            wnd.ResizeMode = ResizeMode.NoResize;
            wnd.ShowIcon = false;
            wnd.Width = 400;
            wnd.SizeToContent = SizeToContent.Height;
            wnd.Owner = this;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var mainStackPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical
            };


            var tb = new DevExpress.Xpf.Editors.TextEdit()
            {
                NullText = "Введите название новой организации",
                Margin = new Thickness(5, 15, 5, 15)
            };

            mainStackPanel.Children.Add(tb);

            var buttonGrid = new Grid()
            {
                Margin = new Thickness(5)
            };

            var addBtn = new Button()
            {
                Tag = "accept_16x16",
                Content = "Создать",
                HorizontalAlignment = HorizontalAlignment.Left
            };

            addBtn.Click += (o, e) =>
            {
                if (tb.Text.Length < 3)
                    return;
                CreateNewOrgWindow_Result = tb.Text;
                wnd.DialogResult = true;
                wnd.Close();
            };

            buttonGrid.Children.Add(addBtn);

            var cancelBtn = new Button()
            {
                Tag = "clear",
                Content = "Отмена",
                HorizontalAlignment = HorizontalAlignment.Right
            };

            cancelBtn.Click += (o, e) =>
            {
                wnd.DialogResult = false;
                wnd.Close();
            };

            buttonGrid.Children.Add(cancelBtn);
            mainStackPanel.Children.Add(buttonGrid);
            wnd.Content = mainStackPanel;
            return wnd;
        }

        /// <summary>
        /// Requires both the Add and the Edit permissions. Creation runs through
        /// ThrowNewAsyncAction with an inline action that stores the server's DataSet under the
        /// current request id. A null result shows an error. If the result has no Candidate rows,
        /// curId stays 0, so no window opens and no message appears. RefreshData re-reads the
        /// grid's current source and runs no new server search.
        /// </summary>
        private void btn_AddCustomer_Click(object sender, RoutedEventArgs e)
        {
            if (!PermissionSet.LocalPermissions["Candidate", "Add"] ||
                !PermissionSet.LocalPermissions["Candidate", "Edit"])
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(this, "Недостаточно прав!");
                return;
            }

            var creationwindow = CreateNewOrgWindow();
            if (creationwindow.ShowDialog() ?? false)
            {
                if (!String.IsNullOrWhiteSpace(CreateNewOrgWindow_Result))
                {
                    int curId = 0;
                    DataSet dsnewcand = GlobalOperatorInfo.ThrowNewAsyncAction(this, "Создание", () => {
                        GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.NewCandidate(CreateNewOrgWindow_Result);
                    }) as DataSet;

                    if (dsnewcand == null)
                    {
                        DevExpress.Xpf.Core.DXMessageBox.Show(this, $"Не удалось создать или произошла ошибка\r\n{CreateNewOrgWindow_Result}");
                        return;
                    }
                    else if (dsnewcand.Tables.Contains("Candidate") && dsnewcand.Tables["Candidate"].Rows.Count > 0)
                    {
                        curId = (int)dsnewcand.Tables["Candidate"].Rows[0]["Candidate_Id"];
                        gc_main.RefreshData();
                    }
                    if (curId > 0)
                    {
                        var wind = new Wnd_CandidatesDetailWindow(curId);
                        wind.Owner = this;
                        wind.IsReadOnly = !PermissionSet.LocalPermissions["Candidate", "Edit"];
                        wind.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// The grid's selected item must be a DataRowView. Its Candidate_Id opens the detail window
        /// modally, read-only without the Edit permission. The list is not reloaded afterwards.
        /// </summary>
        private void btn_EditCustomer_Click(object sender, RoutedEventArgs e)
        {
            if (gc_main.SelectedItem == null)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не выбран соискатель.");
                return;
            }

            var selectedcand = (gc_main.SelectedItem as DataRowView)?.Row;

            if (selectedcand == null)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не выбран соискатель.");
                return;
            }

            var wind = new Wnd_CandidatesDetailWindow((int)selectedcand["Candidate_Id"]);
            wind.Owner = this;
            wind.IsReadOnly = !PermissionSet.LocalPermissions["Candidate", "Edit"];
            wind.ShowDialog();
        }

        /// <summary>
        /// Looks up the report mapped to "CandidateReestr" and renders it as EXCEL, then opens the
        /// body as an .xls file. A render error shows nothing; only a missing report shows a
        /// message.
        /// </summary>
        private void btn_Print_Click(object sender, RoutedEventArgs e)
        {
            var report = ClientReport.List.GetReportByMappingCatalog("CandidateReestr");

            if (report != null)
            {
                var cr = new ClientReport(report);
                var result = cr.Render("EXCEL");


                if (result.Error == ReportRenderResult.RenderError.None)
                {
                    ClientUtils.ViewReport(result.ReportBody, ".xls");
                }
            }
            else
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не удалось сформировать отчет");
            }
        }

        private void btn_ClosePopup_Click(object sender, RoutedEventArgs e)
        {
            popup_CompetitionGroup.IsOpen = false;
        }

        /// <summary>
        /// Closes the occupation popup whenever this window loses activation.
        /// </summary>
        private void mwindow_Deactivated(object sender, EventArgs e)
        {
            popup_CompetitionGroup.IsOpen = false;
        }

        /// <summary>
        /// Assigned only by the select button, just before the dialog result is set.
        /// </summary>
        public DataRow SelectedCandidate { get; private set; }

        /// <summary>
        /// Setting DialogResult closes the window and returns true from ShowDialog; WPF allows it
        /// only when the window was opened with ShowDialog.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            
            if (gc_main.SelectedItem == null)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не выбран соискатель.");
                return;
            }

            var dr = (gc_main.SelectedItem as DataRowView)?.Row;

            if (dr == null)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не выбран соискатель.");
                return;
            }

            SelectedCandidate = dr;
            DialogResult = true;
        }

        /// <summary>
        /// The combo box items are expected to be rows of CandidateRecordSourceTable. Only the
        /// first added item is read. The value is not part of the committed snapshot, so
        /// NeedRefresh ignores it, and no search is started here.
        /// </summary>
        private void cbIntegrated_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.AddedItems[0] is DataRowView drv)
            {
                lastcbIntegratedInde = (int)drv["CandidateRecordSource_Id"];
            }
        }
    }
}
