/*
 * Shows a window for building a commission for one check list. It loads a DataSet from the server
 * on a background worker, lets the user move candidate members into the commission's work-group
 * table or remove them, and saves only the changed rows. The candidate list comes from either the
 * general member table or the members of a chosen template, minus the people already in the
 * commission. All grids read from the shared CommissionInfoDS, and its computed properties raise
 * no events of their own. So every reload, merge, add or remove must be followed by explicit
 * property-change notifications to rebind the views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Commission;

namespace Velvotra.Common.WPF
{
    public partial class Wnd_CheckListCommissionManager : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The computed list properties below never raise this themselves, so each method that
        /// changes the data set calls it with their exact names.
        /// </summary>
        protected void OnPropertyChanged(String name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Holds every table the window uses and is replaced whole after load and save. The setter
        /// does not notify, so callers raise "CommissionInfoDS" themselves.
        /// </summary>
        public DataSet CommissionInfoDS { get; set; }
        /// <summary>
        /// Builds the candidate list. The source table is the template's members when a template id
        /// is set, otherwise the general member table. Any id already in the work group is
        /// excluded. Example: work-group ids 3, 7 and -1 give the filter "ComissionMembers_Id not
        /// in (3,7)". When every candidate is excluded, the result is null rather than an empty
        /// table.
        /// </summary>
        public object MemberesList
        {
            get
            {
                if (CommissionInfoDS != null)
                {
                    String selectedTableKeyField = (_competitiveComissionTemplateId == null) ? "ComissionMembers" : "CompetitiveComissionSampleMembers";
                    if (CommissionInfoDS.Tables.Contains(selectedTableKeyField) && CommissionInfoDS.Tables.Contains("CompetitionWorkGroup"))
                    {
                        // Deleted rows are skipped because reading their fields throws. Rows with
                        // id -1 are skipped because they are not linked to a real member.
                        String[] csv = CommissionMemberesList.AsEnumerable().Cast<DataRow>().Where(row => row.RowState != DataRowState.Deleted && !row.IsNull("ComissionMembers_Id") && row["ComissionMembers_Id"].ToString() != "-1").Select(row => row["ComissionMembers_Id"].ToString()).ToArray();
                        if (csv.Length != 0)
                        {
                            DataRow[] rows = CommissionInfoDS.Tables[selectedTableKeyField].Select(String.Format("ComissionMembers_Id not in ({0})", String.Join(",", csv)));
                            if (rows.Length != 0)
                            {
                                // CopyToDataTable creates a detached table, so edits made through
                                // this list do not reach the data set.
                                return rows.CopyToDataTable();
                            }
                            return null;
                        }
                        // When the commission is empty, the live source table is returned without
                        // filtering.
                        return CommissionInfoDS.Tables[selectedTableKeyField];
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// The live work-group table: the grid binds to it, and the add and remove methods change
        /// its rows directly.
        /// </summary>
        public DataTable CommissionMemberesList
        {
            get
            {
                if (CommissionInfoDS != null && CommissionInfoDS.Tables.Contains("CompetitionWorkGroup"))
                {
                    return CommissionInfoDS.Tables["CompetitionWorkGroup"];
                }
                return null;
            }
        }

        /// <summary>
        /// Set true before each background job and back to false in that job's completion handler.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty = DependencyProperty.Register("IsDataLoading", typeof(Boolean), typeof(Wnd_CheckListCommissionManager), new PropertyMetadata(false));
        public Boolean IsDataLoading
        {
            get { return (Boolean)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }
        public object CommissionTemplateList
        {
            get
            {
                if (CommissionInfoDS != null && CommissionInfoDS.Tables.Contains("CompetitiveComissionSample"))
                {
                    return CommissionInfoDS.Tables["CompetitiveComissionSample"];
                }
                return null;
            }
        }
        private object _competitiveComissionTemplateId;
        /// <summary>
        /// The setter compares with object reference equality, so a newly boxed equal number still
        /// counts as a change and reloads the template members.
        /// </summary>
        public object CompetitiveComissionTemplateId
        {
            get { return _competitiveComissionTemplateId; }
            set
            {
                if (_competitiveComissionTemplateId != value)
                {
                    _competitiveComissionTemplateId = value;
                    OnPropertyChanged("CompetitiveComissionTemplateId");
                    LoadCommissiontemplateMembers();
                }
            }
        }

        public static readonly DependencyProperty TemplateBandVisibleProperty = DependencyProperty.Register("TemplateBandVisible", typeof(Boolean), typeof(Wnd_CheckListCommissionManager), new PropertyMetadata(false));
        public Boolean TemplateBandVisible
        {
            get { return (Boolean)GetValue(TemplateBandVisibleProperty); }
            set { SetValue(TemplateBandVisibleProperty, value); }
        }

        private object _competitiveComissionSampleId;
        /// <summary>
        /// Only stored and announced here; the clear button sets it to -1.
        /// </summary>
        public object CompetitiveComissionSampleId
        {
            get { return _competitiveComissionSampleId; }
            set
            {
                if (_competitiveComissionSampleId != value)
                {
                    _competitiveComissionSampleId = value;
                    OnPropertyChanged("CompetitiveComissionSampleId");
                }
            }
        }

        private readonly Int32 _authorizedAgency;
        private readonly Int32 _checkListId;
        private readonly MyBackgroundWorker _myBackgroundWorker;
        /// <summary>
        /// Loading starts before InitializeComponent. Its completion handler touches only
        /// properties and notifications, not named controls.
        /// </summary>
        public Wnd_CheckListCommissionManager(int checkListId, int selectedAuthorizedAgencyId)
        {
            _checkListId = checkListId;
            _authorizedAgency = selectedAuthorizedAgencyId;
            _myBackgroundWorker = new MyBackgroundWorker();
            LoadData();
            InitializeComponent();
        }

        /// <summary>
        /// Convert.ToInt32 turns a null id into 0, so clearing the template requests members for id
        /// 0.
        /// </summary>
        private void LoadCommissiontemplateMembers()
        {
            IsDataLoading = true;
            _myBackgroundWorker.UseBackgroundWorker((o, args) =>
            {
                args.Result = ServerProxyCommon.Instance.GetComissionSampleMembersWPF(Convert.ToInt32(_competitiveComissionTemplateId));
            },
            (o, args) =>
            {
                if (CommissionInfoDS != null && CommissionInfoDS.Tables.Contains("CompetitiveComissionSampleMembers"))
                {
                    // Earlier template rows are cleared before the merge so two templates' members
                    // never mix. This happens even when the new load returns nothing.
                    CommissionInfoDS.Tables["CompetitiveComissionSampleMembers"].Rows.Clear();
                }
                
                var loadedCompetitiveMembersDS = args.Result as DataSet;
                if (loadedCompetitiveMembersDS != null)
                {
                    // Merge adds the loaded rows into the existing table of the same name, or adds
                    // that table if it is missing.
                    CommissionInfoDS?.Merge(loadedCompetitiveMembersDS);
                }

                OnPropertyChanged("MemberesList");
                IsDataLoading = false;
            }
            );
            
        }
        /// <summary>
        /// Replaces the whole data set with the server's copy, which throws away unsaved edits.
        /// </summary>
        private void LoadData()
        {
            IsDataLoading = true;
            _myBackgroundWorker.UseBackgroundWorker((o, args) => 
                                                    {
                                                        args.Result = ServerProxyCommon.Instance.LoadCheckListComissionInfo(_checkListId, _authorizedAgency);
                                                    },
                                                    (o, args) => 
                                                    {
                                                        var listOfCommissionsDS = args.Result as DataSet;
                                                        if (listOfCommissionsDS != null)
                                                        {
                                                            CommissionInfoDS = listOfCommissionsDS;
                                                            // Resetting a non-null template id triggers
                                                            // LoadCommissiontemplateMembers through the property
                                                            // setter.
                                                            CompetitiveComissionTemplateId = null;
                                                            TemplateBandVisible = false;
                                                        }
                                                        // Notifications are raised even when the load
                                                        // returned nothing, so bindings refresh against the
                                                        // previous data set.
                                                        OnPropertyChanged("CommissionInfoDS");
                                                        OnPropertyChanged("MemberesList");
                                                        OnPropertyChanged("CommissionMemberesList");
                                                        OnPropertyChanged("CommissionTemplateList");
                                                        IsDataLoading = false;
                                                    });
        }

        private void biRefresh_OnItemClick(object sender, ItemClickEventArgs e)
        {
            LoadData();
        }
        private void dgMembers_OnRowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            MoveMemberToCommission();
        }
        private void btnAddMember_OnClick(object sender, RoutedEventArgs e)
        {
            MoveMemberToCommission();
        }
        private void btnRemoveMember_OnClick(object sender, RoutedEventArgs e)
        {
            RemoveMemberFromCommission();
        }

        /// <summary>
        /// Each selected candidate becomes an Added row in the work group. Defaults are filled
        /// first, then the member's id and data overwrite them. The name is built as "LastName
        /// FirstName Patronymic". Raising MemberesList afterwards drops the moved people from the
        /// candidate list.
        /// </summary>
        private void MoveMemberToCommission()
        {
            var selectedItems = dgMembers.SelectedItems as IList<Object>;
            if (selectedItems != null)
            {
                foreach (DataRowView item in selectedItems)
                {
                    // CommissionMemberesList is read on each use, so the work-group table must
                    // exist here.
                    DataRow newRow = CommissionMemberesList.NewRow();
                    FillNewCommissionMember(newRow);
                    newRow["ComissionMembers_Id"] = item["ComissionMembers_Id"];
                    newRow["Name"] = String.Format("{0} {1} {2}", item["LastName"], item["FirstName"], item["Patronymic"]);
                    newRow["Post"] = item["Post"];
                    newRow["WorkOffice"] = item["WorkOffice"];
                    newRow["Telephone"] = item["Telephone"];
                    newRow["E-mail"] = item["E-mail"];
                    CommissionMemberesList.Rows.Add(newRow);
                }
            }
            OnPropertyChanged("MemberesList");
            OnPropertyChanged("CommissionMemberesList");
        }

        /// <summary>
        /// Sets placeholder defaults for a new work-group row. PostGroup_Id falls back to -1 when
        /// the fixed post name is not found in CompetitiveCommissionPost.
        /// </summary>
        private void FillNewCommissionMember(DataRow row)
        {
            row["Name"] = "( Ф.И.О. )";
            row["ComissionMembers_Id"] = -1;
            row["CheckList_Id"] = _checkListId;
            row["PostGroup_Id"] = -1;
            DataRow[] rows = CommissionInfoDS.Tables["CompetitiveCommissionPost"].Select(String.Format("PostName = 'Член комиссии'"));
            if (rows.Length != 0)
            {
                row["PostGroup_Id"] = rows[0]["PostId"];
            }
            else
            {
                row["PostGroup_Id"] = -1;
            }
        }
        /// <summary>
        /// Rows added since the last load have no server record, so they are removed outright.
        /// Older rows are only marked Deleted, which lets GetChanges carry the deletion at save
        /// time.
        /// </summary>
        private void RemoveMemberFromCommission()
        {
            var selectedItems = dgCommissionMembers.SelectedItems as IList<Object>;
            if (selectedItems != null)
            {
                while (selectedItems.Count > 0)
                {
                    var item = selectedItems[0] as DataRowView;
                    if (item != null)
                    {
                        if (item.Row.RowState == DataRowState.Added)
                        {
                            CommissionMemberesList.Rows.Remove(item.Row);
                            RemoveMemberFromCommission(); //к сожалению, удаление всех не запускает каждый раз этот метод, поэтому пришлось соорудить рекурсию
                        }
                        else
                        {
                            item.Row.Delete();
                        }
                    }
                }
            }
            OnPropertyChanged("MemberesList");
            OnPropertyChanged("CommissionMemberesList");
        }

        /// <summary>
        /// Only rows with id -1, which are not linked to a member, can be edited. A null id leaves
        /// the current AllowEditing setting as it is.
        /// </summary>
        private void dgCommissionMembers_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.NewItem as DataRowView;
            if (item != null && !item.Row.IsNull("ComissionMembers_Id"))
            {
                dgCommissionMembersView.AllowEditing = item.Row["ComissionMembers_Id"].ToString() == "-1";
            }
        }

        /// <summary>
        /// The items source is assigned once, when the editor loads. Later reloads do not reach the
        /// editor through this handler.
        /// </summary>
        private void luCommissionTemlateList_OnLoaded(object sender, RoutedEventArgs e)
        {
            var lue = sender as LookUpEdit;
            if (lue != null)
            {
                lue.ItemsSource = CommissionTemplateList;
            }
        }
        /// <summary>
        /// Any change of the template selection shows the template band.
        /// </summary>
        private void bbcCommissionTemplates_OnEditValueChanged(object sender, RoutedEventArgs e)
        {
            TemplateBandVisible = true;
        }

        /// <summary>
        /// Clearing the id through its setter also reloads members for id 0. IsDataLoading is reset
        /// here even though that reload sets it again.
        /// </summary>
        private void btnClearTemplateId_OnClick(object sender, RoutedEventArgs e)
        {
            CompetitiveComissionTemplateId = null;
            TemplateBandVisible = false;
            IsDataLoading = false;
        }

        /// <summary>
        /// Backs the unbound post column. On get, a stored PostGroup_Id is used directly. A null or
        /// -1 value maps the Post_Group text to a PostId by name instead, and e.Value stays unset
        /// when no post matches. On set, the value is written to PostGroup_Id, and Secretary and
        /// Vote are derived from it.
        /// </summary>
        private void dgCommissionMembers_OnCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                var groupId = e.GetListSourceFieldValue("PostGroup_Id") ?? "-1";
                if (groupId.ToString() == "-1")
                {
                    object discription = e.GetListSourceFieldValue("Post_Group");
                    // Quotes are doubled for the filter expression. Example: O'Neil becomes
                    // 'O''Neil'.
                    DataRow[] rows = CommissionInfoDS.Tables["CompetitiveCommissionPost"].Select(String.Format("PostName = '{0}'", discription?.ToString().Replace("'", "''")));
                    if (rows.Length != 0)
                    {
                        e.Value = rows[0]["PostId"];
                    }
                }
                else
                {
                    e.Value = e.GetListSourceFieldValue("PostGroup_Id");
                }

            }
            else if (e.IsSetData)
            {
                dgCommissionMembers.SetCellValue(e.ListSourceRowIndex, "PostGroup_Id", e.Value);
                // Secretary is true exactly when the value's text is "6", and Vote is always the
                // opposite.
                dgCommissionMembers.SetCellValue(e.ListSourceRowIndex, "Secretary", e.Value.ToString().Equals("6"));
                dgCommissionMembers.SetCellValue(e.ListSourceRowIndex, "Vote", !e.Value.ToString().Equals("6"));
            }
        }
        private void btnClearComissionSampleId_OnClick(object sender, RoutedEventArgs e)
        {
            CompetitiveComissionSampleId = -1;
        }

        private void bbiCommissionTemplateManager_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens modally with the operator's agency id, or -1 when none is selected. The
            // template list is not reloaded after the dialog closes.
            var wnd = new Wnd_ComissionTemplates(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -1);
            wnd.ShowDialog();
        }

        private void bbiSaveChanges_OnItemClick(object sender, ItemClickEventArgs e)
        {
            IsDataLoading = true;
            // Commits the cell being edited so its value is in the data set before GetChanges
            // runs.
            dgCommissionMembersView.CommitEditing();
            _myBackgroundWorker.UseBackgroundWorker((o, args) =>
            {
                // Only changed rows are sent. With no changes, Result stays null and the
                // completion handler keeps the current data set.
                var changes = (args.Argument as DataSet)?.GetChanges();
                if (changes != null)
                {
                    args.Result = ServerProxyCommon.Instance.SaveCheckListComissionInfo(changes, _checkListId, _authorizedAgency);
                }
            },
            (o, args) =>
            {
                var savedDS = args.Result as DataSet;
                if (savedDS != null)
                {
                    // The saved copy returned by the server replaces the local set, which also
                    // clears the pending row states.
                    CommissionInfoDS = savedDS;
                    CompetitiveComissionTemplateId = null;
                    TemplateBandVisible = false;
                }
                OnPropertyChanged("CommissionInfoDS");
                OnPropertyChanged("MemberesList");
                OnPropertyChanged("CommissionMemberesList");
                OnPropertyChanged("CommissionTemplateList");
                IsDataLoading = false;
            }, CommissionInfoDS);
        }
    }
}
