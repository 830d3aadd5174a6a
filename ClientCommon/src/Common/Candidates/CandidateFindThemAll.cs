/*
 * Shows every candidate that the server returns for one INN, together with the web journal of
 * whichever candidate is selected. The constructor loads the candidates and all their journals,
 * builds the controls, then fills the upper list. Selecting a row looks up the matching journal by
 * the Id stored in that row's Tag and fills the lower list. Clicking a column header in either
 * list re-sorts its backing list in memory and redraws it, with one direction flag per column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.ForAuxiliaryMethods;

namespace Velvotra.Common.Candidates {
    public class CandidateFindThemAll : Form {
        /// <summary>
        /// Display order of the upper list; column sorts replace it with a reordered copy, and
        /// FillCandidatesList draws rows in exactly this order.
        /// </summary>
        private List<CandidatesShort> _candidates;
        /// <summary>
        /// Kept in fetch order and not re-sorted with _candidates; journals are matched to rows by
        /// RootId rather than by position, so sorting the upper list cannot pair a row with the
        /// wrong journal.
        /// </summary>
        private List<WebJournalHistory> _histories;
        /// <summary>
        /// The selected candidate's journal units in their current display order; null until the
        /// first selection.
        /// </summary>
        private List<WebJournalHistory.HistoryUnit> currentHistory;
        private IContainer components;
        private ListView candidatesListView;
        private ColumnHeader _candidateName;
        private ColumnHeader _candidateFullName;
        private ListView historyListView;
        private ColumnHeader _columnTs;
        private ColumnHeader _columnUser;
        private ColumnHeader _columnStatus;
        private ColumnHeader _candidateCreationTime;
        private ColumnHeader _candidateVisible;
        private Button button_Close;
        private SplitContainer splitContainer1;

        //Нумерация колонок: 0 - Name, 1 - FullName, 2 - CreationTime, 3 - Visible
        private bool candSortAsc0 = true;
        /// <summary>
        /// As with candSortAsc0, true means the next click on that column sorts ascending.
        /// </summary>
        private bool candSortAsc1 = true;
        private bool candSortAsc2 = true;
        private bool candSortAsc3 = true;

        //Нумерация колонок: 0 - Date, 1 - User, 2 - Action
        private bool historySortAsc0 = true;
        private bool historySortAsc1 = true;
        private bool historySortAsc2 = true;



        /// <summary>
        /// Every candidate's journal is fetched here, one server request per candidate, before the
        /// form is built. Selecting a row later only reads from _histories and never calls the
        /// server.
        /// </summary>
        public CandidateFindThemAll(string inn) {
            _candidates = new List<CandidatesShort>();
            // The returned array is copied into a list so the column sorts can replace it with
            // reordered copies.
            CandidatesShort[] candidates =
                ServerProxyCommon.Instance.GetCandidatesForIntegralINNHistory(inn);
            for (int i = 0; i < candidates.Length; i++) {
                _candidates.Add(candidates[i]);
            }
            _histories = new List<WebJournalHistory>();
            foreach (var item in _candidates) {
                // Together with the candidate request, opening the form makes N+1 server calls:
                // for example, 4 candidates mean 5 calls before anything is shown.
                _histories.Add(ServerProxyCommon.Instance.GetWebDocJournalRootData("Candidate", item.Id));
            }
            InitializeComponent();
            // This must follow InitializeComponent, which sets Text to its own default caption and
            // would overwrite this one.
            this.Text = "Кандидаты с ИНН: " + inn;
            FillCandidatesList();
        }

        private void FillCandidatesList() {
            candidatesListView.Items.Clear();
            foreach (var item in _candidates) {
                // Cells are added in header order (name, full name, creation date, visible), which
                // must match the column indices used by candidatesListView_ColumnClick.
                ListViewItem viewItem = new ListViewItem(item.ShortName.ToString());
                viewItem.SubItems.Add(item.FullName.ToString());
                // DateTime.MinValue stands for "no creation date" and is shown as a dash. Because
                // it is the smallest date, an ascending sort on column 2 puts these rows first.
                if (item.CreationTime == DateTime.MinValue) {
                    viewItem.SubItems.Add("-");
                } else {
                    // The text uses DateTime.ToString with the current culture, but sorting column
                    // 2 uses the DateTime itself, so the order is chronological whatever the
                    // display format.
                    viewItem.SubItems.Add(item.CreationTime.ToString());
                }
                if (item.Visible) {
                    viewItem.SubItems.Add("Да");
                } else {
                    viewItem.SubItems.Add("Нет");
                }

                viewItem.Tag = item.Id;
                candidatesListView.Items.Add(viewItem);
            }
        }


        /// <summary>
        /// Does nothing until a candidate has been selected; until then currentHistory is null.
        /// Each column keeps its own direction flag, so the first click on a column sorts ascending
        /// and the next one descending, whatever was clicked in between. The flags are not reset
        /// when another candidate is selected, so the next click continues the toggle.
        /// </summary>
        private void HistoryArrange(int column) {
            if (currentHistory == null) {
                return;
            }
            // Example: with historySortAsc0 true, a first click on column 0 sorts oldest first and
            // sets the flag false, and a second click sorts newest first and sets it true again.
            // OrderBy is stable, so units with equal keys keep their previous relative order.
            // There is no default case, so any other index leaves the list untouched.
            switch (column) {
                case 0:
                    if (historySortAsc0) {
                        currentHistory = currentHistory.OrderBy(x => x.ActionDateTime).ToList();
                        FillHistoryList();
                        historySortAsc0 = false;
                        break;
                    }
                    currentHistory = currentHistory.OrderByDescending(x => x.ActionDateTime).ToList();
                    FillHistoryList();
                    historySortAsc0 = true;
                    break;
                case 1:
                    if (historySortAsc1) {
                        // UserName and ActionName are compared with the default string comparer,
                        // which is culture-sensitive.
                        currentHistory = currentHistory.OrderBy(x => x.UserName).ToList();
                        FillHistoryList();
                        historySortAsc1 = false;
                        break;
                    }
                    currentHistory = currentHistory.OrderByDescending(x => x.UserName).ToList();
                    FillHistoryList();
                    historySortAsc1 = true;
                    break;
                case 2:
                    if (historySortAsc2) {
                        currentHistory = currentHistory.OrderBy(x => x.ActionName).ToList();
                        FillHistoryList();
                        historySortAsc2 = false;
                        break;
                    }
                    currentHistory = currentHistory.OrderByDescending(x => x.ActionName).ToList();
                    FillHistoryList();
                    historySortAsc2 = true;
                    break;
            }
        }


        private void FillHistoryList(int id) {
            // First throws InvalidOperationException if no loaded journal has this RootId. Each
            // selection rebuilds currentHistory in journal order, which drops any earlier sort.
            currentHistory = _histories.First(x => x.RootId == id).History.ToList();
            FillHistoryList();
        }

        private void FillHistoryList() {
            historyListView.Items.Clear();
            // Only reached once currentHistory is set, either by FillHistoryList(int) or by
            // HistoryArrange, which returns early while it is null.
            foreach (var item in currentHistory) {
                ListViewItem viewItem = new ListViewItem(item.ActionDateTime.ToString());

                viewItem.SubItems.Add(item.UserName);
                viewItem.SubItems.Add(item.ActionName);
                // A null Description adds no fourth cell; historyListView defines only three
                // column headers.
                if (item.Description != null) {
                    viewItem.SubItems.Add(item.Description);
                }
                viewItem.Tag = item;
                historyListView.Items.Add(viewItem);
            }
        }

        private void candidatesListView_SelectedIndexChanged(object sender, EventArgs e) {
            // The event also fires when the selection is cleared, with zero selected items. The
            // history list then keeps the previous candidate's rows.
            if (candidatesListView.SelectedItems.Count != 0) {
                // The cast requires Tag to stay an int candidate Id, as set in FillCandidatesList.
                FillHistoryList((int)candidatesListView.SelectedItems[0].Tag);
            }
        }

        private void button_Close_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// The list is re-sorted at the source and then redrawn. The direction flag flips only
        /// after the redraw, so the first click on a column always sorts ascending.
        /// </summary>
        private void candidatesListView_ColumnClick(object sender, ColumnClickEventArgs e) {
            // FillCandidatesList builds new ListViewItems, none of them selected, so after any
            // sort no candidate row is selected while the lower list still shows the previously
            // chosen candidate's journal.
            switch (e.Column) {
                case 0:
                    if (candSortAsc0) {
                        _candidates = _candidates.OrderBy(x => x.ShortName).ToList();
                        FillCandidatesList();
                        candSortAsc0 = false;
                        break;
                    }
                    _candidates = _candidates.OrderByDescending(x => x.ShortName).ToList();
                    FillCandidatesList();
                    candSortAsc0 = true;
                    break;
                case 1:
                    if (candSortAsc1) {
                        _candidates = _candidates.OrderBy(x => x.FullName).ToList();
                        FillCandidatesList();
                        candSortAsc1 = false;
                        break;
                    }
                    _candidates = _candidates.OrderByDescending(x => x.FullName).ToList();
                    FillCandidatesList();
                    candSortAsc1 = true;
                    break;
                case 2:
                    if (candSortAsc2) {
                        _candidates = _candidates.OrderBy(x => x.CreationTime).ToList();
                        FillCandidatesList();
                        candSortAsc2 = false;
                        break;                      
                    }
                    _candidates = _candidates.OrderByDescending(x => x.CreationTime).ToList();
                    FillCandidatesList();
                    candSortAsc2 = true;
                    break;
                case 3:
                    if (candSortAsc3) {
                        // false orders before true, so ascending lists "Нет" rows before "Да"
                        // rows.
                        _candidates = _candidates.OrderBy(x => x.Visible).ToList();
                        FillCandidatesList();
                        candSortAsc3 = false;
                        break;
                    }
                    _candidates = _candidates.OrderByDescending(x => x.Visible).ToList();
                    FillCandidatesList();
                    candSortAsc3 = true;
                    break;
                // Any other column index falls back to the name sort and shares candSortAsc0 with
                // column 0.
                default:
                    if (candSortAsc0) {
                        _candidates = _candidates.OrderBy(x => x.ShortName).ToList();
                        FillCandidatesList();
                        candSortAsc0 = false;
                        break;
                    }
                    _candidates = _candidates.OrderByDescending(x => x.ShortName).ToList();
                    FillCandidatesList();
                    candSortAsc0 = true;
                    break;
            }
        }

        private void historyListView_ColumnClick(object sender, ColumnClickEventArgs e) {
            // historyListView has three columns, so e.Column is 0 to 2 here.
            HistoryArrange(e.Column);
        }

        protected override void Dispose(bool disposing) {
            // components is disposed only when disposing is true, that is, from an explicit
            // Dispose call rather than finalization; base.Dispose then disposes the form's child
            // controls.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Places the two ListViews in a horizontally split container, candidates on top and
        /// journal below, and wires the click and selection handlers, so no event method runs
        /// before the constructor calls this. MultiSelect is false on the candidate list, so
        /// SelectedItems[0] is the only selection. HideSelection is false, so the chosen row stays
        /// highlighted when focus moves. Layout is suspended during setup and resumed once at the
        /// end.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CandidateFindThemAll));
            candidatesListView = new ListView();
            _candidateName = new ColumnHeader();
            _candidateFullName = new ColumnHeader();
            _candidateCreationTime = new ColumnHeader();
            _candidateVisible = new ColumnHeader();
            historyListView = new ListView();
            _columnTs = new ColumnHeader();
            _columnUser = new ColumnHeader();
            _columnStatus = new ColumnHeader();
            button_Close = new Button();
            splitContainer1 = new SplitContainer();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // candidatesListView
            // 
            candidatesListView.Columns.AddRange(new ColumnHeader[] { _candidateName, _candidateFullName, _candidateCreationTime, _candidateVisible });
            candidatesListView.Dock = DockStyle.Fill;
            candidatesListView.FullRowSelect = true;
            candidatesListView.HideSelection = false;
            candidatesListView.Location = new Point(0, 0);
            candidatesListView.MultiSelect = false;
            candidatesListView.Name = "candidatesListView";
            candidatesListView.Size = new Size(559, 146);
            candidatesListView.TabIndex = 0;
            candidatesListView.UseCompatibleStateImageBehavior = false;
            candidatesListView.View = View.Details;
            candidatesListView.ColumnClick += new ColumnClickEventHandler(candidatesListView_ColumnClick);
            candidatesListView.SelectedIndexChanged += new EventHandler(candidatesListView_SelectedIndexChanged);
            // 
            // _candidateName
            // 
            _candidateName.Text = "Наименование";
            _candidateName.Width = 140;
            // 
            // _candidateFullName
            // 
            _candidateFullName.Text = "Полное наименование";
            _candidateFullName.Width = 208;
            // 
            // _candidateCreationTime
            // 
            _candidateCreationTime.Text = "Дата создания";
            _candidateCreationTime.Width = 115;
            //
            // _candidateVisible
            //
            _candidateVisible.Text = "Видимый";
            _candidateVisible.Width = 83;
            // 
            // historyListView
            // 
            historyListView.Columns.AddRange(new ColumnHeader[] { _columnTs, _columnUser, _columnStatus });
            historyListView.Dock = DockStyle.Fill;
            historyListView.FullRowSelect = true;
            historyListView.Location = new Point(0, 0);
            historyListView.Name = "historyListView";
            historyListView.Size = new Size(559, 162);
            historyListView.TabIndex = 2;
            historyListView.UseCompatibleStateImageBehavior = false;
            historyListView.View = View.Details;
            historyListView.ColumnClick += new ColumnClickEventHandler(historyListView_ColumnClick);
            // 
            // _columnTs
            // 
            _columnTs.Text = "Дата";
            _columnTs.Width = 114;
            // 
            // _columnUser
            // 
            _columnUser.Text = "Пользователь";
            _columnUser.Width = 158;
            // 
            // _columnStatus
            // 
            _columnStatus.Text = "Действие";
            _columnStatus.Width = 126;
            // 
            // button_Close
            // 
            button_Close.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button_Close.Location = new Point(480, 318);
            button_Close.Name = "button_Close";
            button_Close.Size = new Size(79, 31);
            button_Close.TabIndex = 3;
            button_Close.Text = "Закрыть";
            button_Close.UseVisualStyleBackColor = true;
            button_Close.Click += new EventHandler(button_Close_Click);
            // 
            // splitContainer1
            // 
            splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            splitContainer1.Location = new Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(candidatesListView);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(historyListView);
            splitContainer1.Size = new Size(559, 312);
            splitContainer1.SplitterDistance = 146;
            splitContainer1.TabIndex = 4;
            // 
            // CandidateFindThemAll
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(562, 357);
            Controls.Add(splitContainer1);
            Controls.Add(button_Close);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "CandidateFindThemAll";
            Text = "Кандидаты с выбранным ИНН";
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
