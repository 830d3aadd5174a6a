/*
 * Register grid for quotation requests and other trade types. RefreshData pulls filtered
 * QuotationQuery rows and their attached documents from ServerProxyCommon into _quotationQueryList
 * and _documentsList, and RefreshQueryList binds a sorted copy, without Deleted items, to
 * dgvQuotationQuery. Grid edits only mark entities through their State; nothing reaches the server
 * until SaveChanges validates the rows, uploads newly attached files and sends both lists back in
 * one call. Competition records loaded by RefreshCompetitionInfo fill the combo of registry codes
 * and the read-only columns that depend on the chosen code. Checkbox marks live in checkState,
 * keyed by entity Id and kept apart from the entities, and they drive the send-to-performer
 * action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Client.Operator.WPF.Quotationquery;
using Velvotra.Common;
using Velvotra.Common.WPF.Candidate;
using Velvotra.Common.WPF.Customer;
using Velvotra.Controls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Client.Operator
{
    public partial class QuotationQueryRegister : UserControl
    {
        /// <summary>
        /// Every row loaded or added in this session, including ones marked for deletion; the grid
        /// shows a filtered copy, so removing an item here changes what is saved, not just what is
        /// displayed.
        /// </summary>
        private List<QuotationQuery> _quotationQueryList = new List<QuotationQuery>();
        /// <summary>
        /// Competition records for the current agency, used to fill the registry-code combo and the
        /// columns derived from a chosen code.
        /// </summary>
        private List<QuotationQueryCompetitionInfo> _competitionInfo = new List<QuotationQueryCompetitionInfo>();

        /// <summary>
        /// Participant filter passed to the server by RefreshData; it is 0 when no participant is
        /// chosen in tbCandidate.
        /// </summary>
        private int _candidateId;
        /// <summary>
        /// Re-entrancy guard shared by cbSelectAll_CheckedChanged and the CheckColumn branch of
        /// CellValueChanged, so that setting one from the other does not bounce back.
        /// </summary>
        private bool _ignoreCheckAll;
        /// <summary>
        /// Source of temporary ids for rows added locally; each new row takes the current value and
        /// the counter moves down, giving -1, -2, -3 in turn.
        /// </summary>
        private int _registerId = -1;
        /// <summary>
        /// Counter handed to the documents dialog and read back after each OK, so the values it
        /// hands out keep going across openings.
        /// </summary>
        private int _documentId = -1;
        /// <summary>
        /// Numeric part of the last cover registration number, kept as a string; used only in the
        /// 'kemerovo' region mode, where bAddRow increments it.
        /// </summary>
        private string _lastRegNumber = "0";
        private List<QuotationQueryDocument> _documentsList = new List<QuotationQueryDocument>();
        /// <summary>
        /// Plain list of codes copied from _competitionInfo in the server's order; RowPrePaint
        /// copies it into each row's combo cell, so it must be filled before rows are painted.
        /// </summary>
        private List<string> _compCodes;
        /// <summary>
        /// Current sort order, Ascending by default; while _sortedColumn is null, RefreshQueryList
        /// sorts by Id in this direction.
        /// </summary>
        private ListSortDirection _direction;
        /// <summary>
        /// Column whose DataPropertyName names the QuotationQuery property to sort by through
        /// reflection.
        /// </summary>
        private DataGridViewColumn _sortedColumn;
        /// <summary>
        /// Checkbox state per entity Id, kept outside the bound objects because CheckColumn has no
        /// data property; entries are not removed here, so a mark survives re-binding as long as
        /// the Id stays the same.
        /// </summary>
        private readonly Dictionary<int, bool> checkState = new Dictionary<int, bool>();

        public MainForm MainForm { get; set; }

        /// <summary>
        /// Запрос котировок.
        /// </summary>
        public QuotationQueryRegister()
        {
            InitializeComponent();

            // Columns come only from the designer; auto generation would add a column for every
            // public property of the bound QuotationQuery list.
            dgvQuotationQuery.AutoGenerateColumns = false;
            // The Custom format is needed for CustomFormat to take effect; the cover date column
            // then shows hours and minutes as well as the day.
            OfferDateColumn.Format = DateTimePickerFormat.Custom;
            OfferDateColumn.CustomFormat = "dd.MM.yyyy HH:mm";

            // Buttons for actions the user lacks permission for are hidden rather than disabled;
            // tsmiChangeCandidate_Click still checks its permission again.
            bSentToPerformer.Visible = PermissionSet.LocalPermissions["QuotationQueryRegister", "SentToPerformer"];
            orderHistoryButton.Visible = PermissionSet.LocalPermissions["QuotationQueryRegister", "ViewHistory"];
            tsmiChangeCandidate.Visible = PermissionSet.LocalPermissions["QuotationQueryRegister", "ChangeCandidate"];

            // Setting the start picker before the end picker runs the shared ValueChanged handler
            // in that order: the end picker's MinDate becomes a month ago, then the start picker's
            // MaxDate becomes today, giving a default range of one month ending today.
            startBiddingEndDatePicker.Value = DateTime.Today.AddMonths(-1);
            endBiddingEndDatePicker.Value = DateTime.Today;

            startOfferConsideringDatePicker.Value = DateTime.Today.AddMonths(-1);
            endOfferConsideringDatePicker.Value = DateTime.Today;

            // Turns on the bidding end date filter; its CheckedChanged handler enables the two
            // pickers, while the offer considering date pickers stay disabled.
            biddingEndDateCheckBox.Checked = true;

            ((UC_CheckedListBox)compTypeCCB.lv).Items.Add(new ListViewItem("Запрос котировок", 1) { Checked = true });
            ((UC_CheckedListBox)compTypeCCB.lv).Items.Add(new ListViewItem("Конкурс", 2) { Checked = true });
            ((UC_CheckedListBox)compTypeCCB.lv).Items.Add(new ListViewItem("Запрос предложений", 3) { Checked = true });
            // All three trade types start checked, which RefreshData sends as "0". For a partial
            // selection it sends each item's position plus one, not the number passed to
            // ListViewItem, so reordering these items changes the filter codes.
            compTypeCCB.CheckBoxForAllCheck = compTypeCheckAll;
        }

        private void QuotationQueryRegister_Load(object sender, EventArgs e)
        {
            // Virtual mode is switched on before the first binding, so the grid asks
            // CellValueNeeded and CellValuePushed for cell values; this is how CheckColumn reads
            // and writes checkState.
            dgvQuotationQuery.VirtualMode = true;
            // Order matters: TypeColumn needs its data source before bound values are shown, and
            // RefreshCompetitionInfo must fill _compCodes before RefreshData binds rows that
            // RowPrePaint will paint.
            FillQuotationQueryTypes();
            RefreshCompetitionInfo();
            RefreshData();
        }

        private void FillQuotationQueryTypes()
        {
            // Submission types for TypeColumn: value 0 is paper and 1 is electronic;
            // CellValueChanged relies on these two values to pick the -Б or -Э suffix of the
            // registration number.
            var src = new List<TradeType>();
            src.Add(new TradeType(0, "Бумажный"));
            src.Add(new TradeType(1, "Электронный"));

            TypeColumn.DataSource = src;
            TypeColumn.ValueMember = "Id";
            TypeColumn.DisplayMember = "Name";
        }


        private void RefreshCompetitionInfo()
        {
            // With no agency selected, -1 is sent as the agency id.
            int? authorizedId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -1;
            var result = ServerProxyCommon.Instance.GetCompCodesForQuotationQueryRegister(authorizedId);

            // On a null result the previous competition list and codes are kept.
            if (result == null)
            {
                return;
            }

            _competitionInfo.Clear();
            _competitionInfo.AddRange(result);
            _compCodes = _competitionInfo.Select(x => x.CompCode).ToList();
        }

        private void bSelectCandidate_Click(object sender, EventArgs e)
        {
            // Two participant dialogs exist, chosen by the UseDevExCandidateWindows parameter; the
            // first returns a DataRow that is read by column name, the second a typed object.
            if (Parameters.Instance["UseDevExCandidateWindows"])
            {
                var dialogForm = new Wnd_CandidatesDir();
                var result = dialogForm.ShowDialog();
                if (result == true && dialogForm.SelectedCandidate != null)
                {
                    tbCandidate.Text = ((DataRow)dialogForm.SelectedCandidate)["FullName"] as string;
                    // Only the id serves as the filter; the name put into tbCandidate is for
                    // display and is never read back.
                    _candidateId = (int)((DataRow)dialogForm.SelectedCandidate)["Candidate_Id"];
                }
            }
            else
            {
                CandidatesDirForm dialogForm = new CandidatesDirForm { Text = "Выберите участника", SelectMode = true };
                dialogForm.ShowDialog(this);
                if (dialogForm.DialogResult == DialogResult.OK && dialogForm.SelectedCandidate != null)
                {
                    tbCandidate.Text = dialogForm.SelectedCandidate.FullName;
                    _candidateId = dialogForm.SelectedCandidate.Candidate_Id;
                }
            }
        }

        private void bClearCandidate_Click(object sender, EventArgs e)
        {
            tbCandidate.Text = string.Empty;
            // Resetting to 0 clears the participant filter for the next RefreshData.
            _candidateId = 0;
        }

        private void bRefresh_Click(object sender, EventArgs e)
        {
            // With unsaved changes the user may save first; if that save fails validation or
            // upload, the refresh is abandoned so the edits are not lost. Answering No refreshes
            // and discards them.
            if (IsChanged() && MessageBox.Show(this, "В данные были внесены изменения. Хотите сохранить изменения?", "Обновление таблицы", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (!SaveChanges())
                {
                    return;
                }
            }
            RefreshData();
        }

        /// <summary>
        /// Определяет, изменены данные или нет.
        /// </summary>
        /// <returns>{true}, если данные были изменены.</returns>
        private bool IsChanged()
        {
            // Added, Modified and Deleted entities all count; a row that was added and then
            // removed with bDeleteRow is no longer in the list, so it does not count.
            bool result = false;

            foreach (QuotationQuery item in _quotationQueryList)
            {
                if (item.State != UnitState.Unchanged)
                {
                    result = true;
                    break;
                }
            }

            foreach (QuotationQueryDocument item in _documentsList)
            {
                if (item.State != UnitState.Unchanged)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        private void bSave_Click(object sender, EventArgs e)
        {
            // The save is skipped when nothing changed, so no validation messages appear for an
            // untouched register.
            if (IsChanged())
            {
                SaveChanges();
            }
        }

        private void RefreshData()
        {
            // Filter values are read from the controls at call time; disabled date pickers still
            // pass their values, and the two enable flags are sent alongside them.
            var compCode = tbCompCode.Text;
            var regNumber = tbCoverRegNumber.Text;
            var startBiddingEndDate = startBiddingEndDatePicker.Value;
            var endBiddingEndDate = endBiddingEndDatePicker.Value;
            var startofferConsideringDate = startOfferConsideringDatePicker.Value;
            var endofferConsideringDate = endOfferConsideringDatePicker.Value;
            bool enableBiddingEndDate = biddingEndDateCheckBox.Checked;
            bool enableOfferConsideringDate = OfferConsideringDateCheckBox.Checked;
            var compType = String.Empty;

            // All three trade types checked is sent as "0". Otherwise the checked items' positions
            // plus one are joined with spaces: the first and third checked give "1 3", and none
            // checked gives an empty string.
            if (((UC_CheckedListBox)compTypeCCB.lv).CheckedItems.Count == 3) //(таких позиций всего 3 в реестре заявок)
                compType = "0";
            else
            {
                foreach (KeyValuePair<string, string> j in ((UC_CheckedListBox)compTypeCCB.lv).CheckedItems.Cast<ListViewItem>().ToDictionary(x => (x.Index + 1).ToString(), x => x.Text))
                {
                    compType += (compType == String.Empty ? String.Empty : " ") + j.Key;
                }
            }

            // Unlike RefreshCompetitionInfo, there is no -1 substitute here; with no agency
            // selected the id sent is null.
            var authorizedId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id;

            QuotationQueryData data = ServerProxyCommon.Instance.GetQuotationQueryRegisterData(startBiddingEndDate, endBiddingEndDate, startofferConsideringDate, endofferConsideringDate,
                enableBiddingEndDate, enableOfferConsideringDate, _candidateId, regNumber, compCode, compType, authorizedId);

            // On a null reply the grid and both lists keep their current contents.
            if (data == null)
                return;

            // In the 'kemerovo' region mode, the last cover number used with the prefix ДКС- and
            // the /YY suffix is fetched, so locally added rows continue from it; Substring(2, 2)
            // keeps the last two digits of the four-digit year.
            if (Parameters.Instance.Contains("RegionFeaturesName") && Parameters.Instance.GetValue("RegionFeaturesName").ToLower() == "kemerovo")
            {
                _lastRegNumber = ServerProxyCommon.Instance.GetLastCoverRegNumber("ДКС-", "/" + DateTime.Today.Year.ToString().Substring(2, 2));
            }

            // Both lists are replaced wholesale, so any unsaved local edits are dropped at this
            // point.
            _documentsList.Clear();
            _documentsList.AddRange(data.Documents);

            _quotationQueryList.Clear();
            _quotationQueryList.AddRange(data.QuotationQuery);

            // Without this permission, rows whose cover date is before today are removed from the
            // local list and never shown.
            if (!PermissionSet.LocalPermissions["QuotationQueryRegister", "ViewQuotationQueryAfterTomorrow"])
            {
                DeleteQuotationQueryRows();
            }
            RefreshQueryList();

        }

        private void RefreshQueryList()
        {
            // Deleted entities stay in _quotationQueryList for saving but are left out of the
            // bound copy. A new list is bound each time, so grid rows are recreated and
            // CheckColumn state comes back from checkState.
            List<QuotationQuery> list = new List<QuotationQuery>(_quotationQueryList.Where(q => q.State != UnitState.Deleted));

            if (_sortedColumn != null && !string.IsNullOrEmpty(_sortedColumn.DataPropertyName))
            {
                // Sorting uses the raw property value read through reflection, so the order
                // follows the property's type, not the formatted cell text.
                var property = typeof(QuotationQuery).GetProperty(_sortedColumn.DataPropertyName);
                dgvQuotationQuery.DataSource = _direction == ListSortDirection.Ascending
                       ? list.OrderBy(x => property.GetValue(x, null)).ToList()
                       : list.OrderByDescending(x => property.GetValue(x, null)).ToList();
            }
            else
            {
                dgvQuotationQuery.DataSource = _direction == ListSortDirection.Ascending
                       ? list.OrderBy(x => x.Id).ToList()
                       : list.OrderByDescending(x => x.Id).ToList();
            }
        }

        private void DeleteQuotationQueryRows()
        {
            // Compares dates only: a cover received earlier today is kept, while one from
            // yesterday is removed. CoverDate is read through Value, so every row is expected to
            // carry a cover date.
            _quotationQueryList.RemoveAll(q => q.CoverDate.Value.Date < DateTime.Now.Date);
        }

        #region Проверка на существование данного номера
        /// <summary>
        /// Проверка на существование данного номера.
        /// </summary>
        /// <returns>{true}, если в списке нашлись дубликаты.</returns>
        private bool CheckRegNumberForDuplicate()
        {
            bool result = false;
            List<string> duplicateRegNumbers = new List<string>();

            // Only added or modified rows are checked.
            List<QuotationQuery> queryList = _quotationQueryList.Where(q => q.State == UnitState.Added || q.State == UnitState.Modified).ToList();

            foreach (QuotationQuery query in queryList)
            {
                // Local pass: a number used by another added or modified row is recorded once per
                // row that uses it, so two new rows with the same number add it twice. The Id test
                // excludes the row itself.
                int count = queryList.Count(q => q.RegNumber == query.RegNumber && q.Id != query.Id);

                if (count > 0)
                {
                    duplicateRegNumbers.Add(query.RegNumber);
                }
            }

            // Rows that reuse the number of a row marked Deleted in this session are left out of
            // the server check, because the row holding that number is marked Deleted in the same
            // data being saved.
            foreach (QuotationQuery query in _quotationQueryList.Where(q => q.State == UnitState.Added || q.State == UnitState.Modified))
            {
                int count = _quotationQueryList.Count(q => q.State == UnitState.Deleted && q.RegNumber == query.RegNumber && q.Id != query.Id);

                if (count > 0)
                {
                    queryList.Remove(query);
                }
            }

            // The server check returns the numbers it reports as already taken; they are merged
            // with the local duplicates.
            if (queryList.Count > 0)
            {
                duplicateRegNumbers.AddRange(ServerProxyCommon.Instance.CheckRegNumberForDuplicate(queryList.ToArray()));
            }

            if (duplicateRegNumbers.Count > 0)
            {
                dgvQuotationQuery.ShowCellErrors = true;
                result = true;

                // Error text goes only on rows that are not Unchanged, so a stored row gets no
                // error even when its number is the one repeated.
                foreach (DataGridViewRow row in dgvQuotationQuery.Rows)
                {
                    QuotationQuery query = (QuotationQuery)row.DataBoundItem;

                    if (duplicateRegNumbers.Contains(query.RegNumber) && query.State != UnitState.Unchanged)
                    {
                        row.Cells["CoverRegNumberColumn"].ErrorText = "Такой номер заявки уже существует";
                    }
                }
            }

            return result;
        }

        private bool CheckCandidateExists()
        {
            bool result = false;

            List<QuotationQuery> queryList = _quotationQueryList.Where(q => q.State == UnitState.Added || q.State == UnitState.Modified).ToList();

            if (queryList.Count > 0)
            {
                foreach (QuotationQuery query in queryList)
                {
                    // True when any added or modified row has an INN whose length is neither 10
                    // nor 12 characters.
                    if (query.INN.Length != 10 && query.INN.Length != 12 )
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        #endregion        

        private bool SaveChanges()
        {
            // Validation runs in this order and stops at the first failure: required cells on
            // every grid row, then cover dates before today unless the user may enter past dates,
            // then registration number duplicates. Each check also leaves error text on the
            // offending cells.
            if (CheckData(dgvQuotationQuery.Rows.Cast<DataGridViewRow>().ToList()))
            {
                MessageBox.Show(this, "Данные не были сохранены! Заполните поля таблицы.", "Сохранение данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!PermissionSet.LocalPermissions["QuotationQueryRegister", "AddQuotationQueryPastDate"] && CheckCoverDate())
            {
                MessageBox.Show(this, "Данные не были сохранены! Не верно заполнена дата подачи заявки для изменной строки.", "Сохранение данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (CheckRegNumberForDuplicate())
            {
                MessageBox.Show(this, "Данные не были сохранены! Заявки с таким реестровым номером уже существуют.", "Сохранение данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            Cursor.Current = Cursors.WaitCursor;

            // Only documents still in the Added state have local files to upload; each one gets
            // its server file name before the data is sent.
            var addedModifiedDocuments = _documentsList.Where(d => d.State == UnitState.Added).ToList();

            foreach (QuotationQueryDocument item in addedModifiedDocuments)
            {
                string fileName = TryUploadFile(item);
                // An empty name means TryUploadFile has already shown the reason. The save stops
                // here, and documents uploaded earlier in this loop keep the server name they were
                // given.
                if (fileName == string.Empty)
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                item.ServerFileName = fileName;
            }

            // The full lists go to the server, including Unchanged and Deleted entities, and the
            // reply is taken as the new state.
            QuotationQueryData data = new QuotationQueryData();
            data.QuotationQuery = _quotationQueryList;
            data.Documents = _documentsList;
            QuotationQueryData result = ServerProxyCommon.Instance.SaveQuotationQueryRegisterData(data);

            if (result == null)
            {
                Cursor.Current = Cursors.Default;
                return false;
            }

            if (Parameters.Instance.Contains("RegionFeaturesName") && Parameters.Instance.GetValue("RegionFeaturesName").ToLower() == "kemerovo")
            {
                _lastRegNumber = ServerProxyCommon.Instance.GetLastCoverRegNumber("ДКС-", "/" + DateTime.Today.Year.ToString().Substring(2, 2));
            }

            _documentsList.Clear();
            _documentsList.AddRange(result.Documents);

            _quotationQueryList.Clear();
            _quotationQueryList.AddRange(result.QuotationQuery);

            if (!PermissionSet.LocalPermissions["QuotationQueryRegister", "ViewQuotationQueryAfterTomorrow"])
            {
                DeleteQuotationQueryRows();
            }
            // RefreshData then queries again with the current filters and replaces both lists once
            // more, so the grid shows what the filters select rather than only the save reply.
            RefreshData();

            Cursor.Current = Cursors.Default;

            return true;
        }

        private void bAddRow_Click(object sender, EventArgs e)
        {
            // The new entity receives the current time and the next temporary id from _registerId.
            QuotationQuery item = new QuotationQuery(DateTime.Now, _registerId--);

            if (Parameters.Instance.Contains("RegionFeaturesName") && Parameters.Instance.GetValue("RegionFeaturesName").ToLower() == "kemerovo")
            {
                // In the 'kemerovo' region mode the number continues the counter: _lastRegNumber
                // "41" becomes "42" and the row gets ДКС-42/YY-Б, where YY is the last two digits
                // of the year and -Б is the suffix CellValueChanged uses for type 0.
                // Convert.ToInt32 needs the counter to hold digits only.
                _lastRegNumber = (Convert.ToInt32(_lastRegNumber) + 1).ToString();
                item.RegNumber = "ДКС-" + _lastRegNumber + "/" + DateTime.Today.Year.ToString().Substring(2, 2) + "-Б";
            }

            _quotationQueryList.Add(item);
            // The sort is reset to Id ascending before rebinding.
            _sortedColumn = null;
            _direction = ListSortDirection.Ascending;
            RefreshQueryList();
        }

        private void bDeleteRow_Click(object sender, EventArgs e)
        {
            DataGridViewRow r = dgvQuotationQuery.CurrentRow;
            if (r == null)
            {
                return;
            }

            QuotationQuery query = (QuotationQuery)r.DataBoundItem;
            // A row added in this session was never stored, so it is simply dropped; any other row
            // stays in the list and is marked through Delete, so the next save sends it.
            if (query.State == UnitState.Added)
            {
                _quotationQueryList.Remove(query);
            }
            else
            {
                query.Delete();
            }

            // The row's documents are removed from the local list outright, whatever their state.
            _documentsList.RemoveAll(d => d.RegisterId == query.Id);

            RefreshQueryList();
        }

        private void dgvQuotationQuery_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Changes in the row header and in columns filled by code (derived competition data,
            // candidate name, file count, sent flag) are ignored, so painting a row or picking a
            // code does not mark the entity as modified.
            if (e.ColumnIndex == -1 || e.ColumnIndex == CandidateNameColumn.Index || e.ColumnIndex == BiddingEndDate.Index || e.ColumnIndex == OfferConsideringDate.Index || e.ColumnIndex ==  ReestrNumberOS.Index || e.ColumnIndex == CompName.Index
                || e.ColumnIndex == Sum.Index || e.ColumnIndex == UserName.Index || e.ColumnIndex == Customers.Index || e.ColumnIndex == FileNumberColumn.Index || e.ColumnIndex == SentToPerformerColumn.Index)
            {
                return;
            }

            // The entity is taken from the current row, not from e.RowIndex.
            DataGridViewRow r = dgvQuotationQuery.CurrentRow;
            if (r == null)
            {
                return;
            }

            QuotationQuery qq = (QuotationQuery)r.DataBoundItem;

            // Check marks are UI state only: they update cbSelectAll and checkState but never the
            // entity's State.
            if (e.ColumnIndex == dgvQuotationQuery.Columns["CheckColumn"].Index)
            {
                if (r.Cells["CheckColumn"].Value != null && !_ignoreCheckAll)
                { 
                    _ignoreCheckAll = true;
                    // cbSelectAll follows the rows and is checked only when every row is checked;
                    // _ignoreCheckAll stops its CheckedChanged handler from rewriting all rows in
                    // return.
                    cbSelectAll.Checked = dgvQuotationQuery.Rows.Cast<DataGridViewRow>().All(x => (bool)x.Cells[CheckColumn.Index].FormattedValue);
                    checkState[qq.Id] = (bool)dgvQuotationQuery.Rows[e.RowIndex].Cells["CheckColumn"].FormattedValue;
                    _ignoreCheckAll = false;
                }
                return;
            }

            if (e.ColumnIndex == TypeColumn.Index)
            {
                // A suffix is recognised by a dash in the second-to-last position, so ДКС-42/YY-Б
                // is cut to ДКС-42/YY. Type 0 then appends -Б and type 1 appends -Э; any other
                // type leaves the number cut, with no suffix.
                if (qq.RegNumber != null && qq.RegNumber.Length >= 2 && qq.RegNumber.Substring(qq.RegNumber.Length - 2, 1).Equals("-"))
                {
                    qq.RegNumber = qq.RegNumber.Substring(0, qq.RegNumber.Length - 2);
                }

                if (qq.Type == 0)
                {
                    // Setting the cell raises this handler again for CoverRegNumberColumn, and
                    // that call reaches the SetChanged step below.
                    r.Cells["CoverRegNumberColumn"].Value = qq.RegNumber + "-Б";
                }
                if (qq.Type == 1)
                {
                    r.Cells["CoverRegNumberColumn"].Value = qq.RegNumber + "-Э";
                }
            }

            // Added entities already count as changed, so only stored ones are switched to
            // changed.
            if (qq.State != UnitState.Added)
            {
                qq.SetChanged();
            }
        }

        private void bSentToPerformer_Click(object sender, EventArgs e)
        {
            // Preconditions, in order: at least one checked row, no unsaved changes anywhere in
            // the register, required cells filled in the checked rows, and every checked row
            // linked to a known participant.
            List<QuotationQuery> selectedRows = GetSelectedRows();

            if (selectedRows == null)
            {
                MessageBox.Show(this, "Не выбраны строки!", "Передача данных исполнителю", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (IsChanged())
            {
                MessageBox.Show(this, "Сохраните данные перед передачей исполнителю!", "Передача данных исполнителю", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            List<DataGridViewRow> checkedRows = GetCheckedRows();

            if (CheckData(checkedRows))
            {
                MessageBox.Show(this, "Данные не внесены!", "Передача данных исполнителю", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (CheckCandidateINN())
            {
                MessageBox.Show(this, "Не найдены участники!", "Передача данных исполнителю", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The data sent holds the checked entities and, for each one, all of its documents
            // from the local list.
            QuotationQueryData qqData = new QuotationQueryData();
            qqData.QuotationQuery = selectedRows;

            foreach (QuotationQuery query in selectedRows)
            {
                qqData.Documents.AddRange(_documentsList.Where(d => d.RegisterId == query.Id));

                query.SentToPerformer = true;
            }

            ServerProxyCommon.Instance.SentQuotationQueryDataToPerformer(qqData);
            MessageBox.Show(this, "Данные успешно переданы!", "Передача данных исполнителю", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private List<QuotationQuery> GetSelectedRows()
        {
            List<DataGridViewRow> rows = GetCheckedRows();

            // Returns null, not an empty list, when nothing is checked; callers test for null.
            if (rows.Count == 0)
            {
                return null;
            }

            List<QuotationQuery> selectedRows = new List<QuotationQuery>();

            foreach (DataGridViewRow row in rows)
            {
                selectedRows.Add((QuotationQuery)row.DataBoundItem);
            }

            return selectedRows;
        }

        private List<DataGridViewRow> GetCheckedRows()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();

            foreach (DataGridViewRow row in dgvQuotationQuery.Rows)
            {
                // A cell whose Value is null counts as unchecked; otherwise the formatted value, a
                // bool for a checkbox cell, decides.
                if (row.Cells["CheckColumn"].Value != null && (bool)row.Cells["CheckColumn"].FormattedValue)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        private bool CheckCoverDate()
        {
            bool result = false;

            dgvQuotationQuery.ShowCellErrors = true;

            foreach (DataGridViewRow row in dgvQuotationQuery.Rows)
            {
                QuotationQuery item = (QuotationQuery)row.DataBoundItem;

                if (item.State == UnitState.Added || item.State == UnitState.Modified)
                {
                    // Compares whole days, so a cover dated today passes and one dated yesterday
                    // fails. Unchanged rows are not checked, so old rows do not block a save.
                    if (item.CoverDate.Value.Date < DateTime.Today.Date)
                    {
                        row.Cells["OfferDateColumn"].ErrorText = "Нельзя менять заявки прошлым числом";
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks only the rows passed in (all grid rows on save, the checked rows on sending) and
        /// returns true when any cell failed.
        /// </summary>
        private bool CheckData(IList<DataGridViewRow> selectedRows)
        {
            bool result = false;

            dgvQuotationQuery.ShowCellErrors = true;

            foreach (DataGridViewRow row in selectedRows)
            {
                if (row.Cells["CompCodeColumn"].Value == null || row.Cells["CompCodeColumn"].Value.ToString() == string.Empty)
                {
                    row.Cells["CompCodeColumn"].ErrorText = "Выберите реестровый номер торгов";
                    result = true;
                }
                if (row.Cells["CoverRegNumberColumn"].Value == null || row.Cells["CoverRegNumberColumn"].Value.ToString() == string.Empty)
                {
                    row.Cells["CoverRegNumberColumn"].ErrorText = "Введите реестровый номер заявки";
                    result = true;
                }


                // A null page count is an error and so is a negative one, while 0 is allowed; the
                // cast expects the bound value to be an int.
                if (row.Cells["NumberOfPagesColumn"].Value == null || (int)row.Cells["NumberOfPagesColumn"].Value < 0)
                {
                    row.Cells["NumberOfPagesColumn"].ErrorText = "Неверное значение количества листов";
                    result = true;
                }
            }
            return result;
        }

        private bool CheckCandidateINN()
        {
            bool result = false;

            foreach (DataGridViewRow item in GetCheckedRows())
            {
                QuotationQuery qq = (QuotationQuery)item.DataBoundItem;

                // A checked row fails only when it has CandidateId -1 and the organization name
                // placeholder "(не найден)"; a row with -1 and a typed name passes.
                if (qq.CandidateId == -1 && qq.OrganizationName.Equals("(не найден)"))
                {
                    result = true;
                    dgvQuotationQuery.ShowCellErrors = true;
                    item.Cells["CandidateINNColumn"].ErrorText = "Участник с таким ИНН не найден";
                    item.Cells["OrganizationName"].ErrorText = "Не задано название организации участника";
                }
            }

            return result;
        }

        private void dgvQuotationQuery_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Only the registry code column gets the custom editor; other columns keep their
            // default editing controls.
            if (dgvQuotationQuery.CurrentCell.OwningColumn != CompCodeColumn)
            {
                return;
            }

            DataGridViewComboBoxEditingControl c = e.Control as DataGridViewComboBoxEditingControl;

            if (c == null)
            {
                return;
            }

            // DropDown style makes the combo editable, so typed text can filter the list through
            // TextChanged; built-in autocomplete is off so it does not clash with that filtering.
            c.DropDownStyle = ComboBoxStyle.DropDown;
            c.AutoCompleteMode = AutoCompleteMode.None;
            c.AutoCompleteSource = AutoCompleteSource.None;

            c.Items.Clear();
            // Items are copied from the cell, which RowPrePaint filled with all codes plus the
            // row's own code.
            c.Items.AddRange(((DataGridViewComboBoxCell)dgvQuotationQuery.CurrentCell).Items.Cast<string>().ToArray());

            // The grid reuses one editing control, so each handler is removed before being added
            // to keep it attached only once.
            c.TextChanged -= new EventHandler(editingComboBox_TextChanged);
            c.TextChanged += new EventHandler(editingComboBox_TextChanged);

            c.SelectedIndexChanged -= new EventHandler(editingComboBox_SelectedIndexChanged);
            c.SelectedIndexChanged += new EventHandler(editingComboBox_SelectedIndexChanged);

            c.KeyUp -= new KeyEventHandler(editingComboBox_KeyUp);
            c.KeyUp += new KeyEventHandler(editingComboBox_KeyUp);
        }

        private void editingComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter sends F4, the combo box key that toggles its drop-down list.
                SendKeys.Send("{F4}");
            }
        }

        private void editingComboBox_TextChanged(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl c = sender as DataGridViewComboBoxEditingControl;

            if (c == null)
            {
                return;
            }

            // Skipped when an item is selected or the control is not focused, so choosing an item
            // or setting the text from code does not refilter the list.
            if (c.SelectedIndex != -1)
            {
                return;
            }

            if (dgvQuotationQuery.CurrentCell == null)
            {
                return;
            }

            if (!c.Focused)
            {
                return;
            }

            string template = c.Text;

            c.Items.Clear();
            var list = ((DataGridViewComboBoxCell)dgvQuotationQuery.CurrentCell).Items.Cast<string>().ToArray();

            if (string.IsNullOrEmpty(template))
            {
                c.Items.AddRange(list);
            }
            else
            {
                // Case-insensitive substring match: typing "12" keeps every code that contains 12
                // anywhere.
                c.Items.AddRange(list.Where(s => s.ToUpper().Contains(template.ToUpper())).ToArray());
            }

            // The caret is put back after the typed text and the list is opened to show the
            // matches.
            c.SelectionStart = template.Length;
            c.DroppedDown = true;
        }

        private void editingComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl c = sender as DataGridViewComboBoxEditingControl;

            if (c == null)
            {
                return;
            }

            var r = dgvQuotationQuery.CurrentRow;

            if (r == null)
            {
                return;
            }

            QuotationQuery qq = (QuotationQuery)r.DataBoundItem;

            // The chosen code is read from the editor's formatted value, because the cell value is
            // not committed yet.
            var compCode = c.EditingControlFormattedValue.ToString();

            // Each derived cell takes the first competition record with that code, or the entity's
            // own value when no record matches; CellValueChanged ignores writes to these columns.
            r.Cells["BiddingEndDate"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.BiddingEndDate).DefaultIfEmpty(qq.BiddingEndDate).First();
            r.Cells["OfferConsideringDate"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.OfferConsideringDate).DefaultIfEmpty(qq.OfferConsideringDate).First();
            r.Cells["ReestrNumberOS"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.ReestrNumberOS).DefaultIfEmpty(qq.ReestrNumberOS).First();
            r.Cells["CompName"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.CompName).DefaultIfEmpty(qq.CompName).First();
            r.Cells["Sum"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.Sum).DefaultIfEmpty(qq.Sum).First();
            r.Cells["UserName"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.UserName).DefaultIfEmpty(qq.UserName).First();
            r.Cells["Customers"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.Customers).DefaultIfEmpty(qq.Customers).First();

            // From now on, dropping down or focusing the editor resets its background to white;
            // the same remove-then-add pattern keeps one subscription each.
            c.DropDown -= new EventHandler(editingComboBox_DropDown);
            c.DropDown += new EventHandler(editingComboBox_DropDown);

            c.GotFocus -= new EventHandler(editingComboBox_DropDown);
            c.GotFocus += new EventHandler(editingComboBox_DropDown);
        }

        private void editingComboBox_DropDown(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl c = sender as DataGridViewComboBoxEditingControl;

            if (c == null)
            {
                return;
            }

            c.BackColor = Color.White;
        }

        private void cbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored when the change came from the CheckColumn branch of CellValueChanged.
            if (_ignoreCheckAll)
            {
                return;
            }

            _ignoreCheckAll = true;
            foreach (DataGridViewRow row in dgvQuotationQuery.Rows)
            {
                // Writing each cell fires CellValueChanged, whose check branch is skipped while
                // the flag is set, so checkState is updated here directly.
                row.Cells["CheckColumn"].Value = cbSelectAll.Checked;
                int id = ((QuotationQuery)row.DataBoundItem).Id;
                if (!checkState.ContainsKey(id))
                    checkState.Add(id, cbSelectAll.Checked);
                else
                    checkState[id] = cbSelectAll.Checked;
            }
            _ignoreCheckAll = false;
        }

        private void dgvQuotationQuery_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Only the offer price and page count columns report a bad value, and the edit is
            // cancelled so the old value returns; other columns get no message from this handler.
            if (e.ColumnIndex == OfferPriceColumn.Index)
            {
                MessageBox.Show(this, "Неверное значение суммы предложения!", "Ошибка ввода данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dgvQuotationQuery.CancelEdit();
            }
            if (e.ColumnIndex == NumberOfPagesColumn.Index)
            {
                MessageBox.Show(this, "Неверное значение для количества листов!", "Ошибка ввода данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dgvQuotationQuery.CancelEdit();
            }


        }

        private void dgvQuotationQuery_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (dgvQuotationQuery.CurrentCell == null || dgvQuotationQuery.CurrentCell.OwningColumn != CompCodeColumn)
            {
                return;
            }

            // A single click on a registry code cell starts editing at once, which shows the
            // filtering combo set up in EditingControlShowing.
            dgvQuotationQuery.BeginEdit(true);
        }

        private void dgvQuotationQuery_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }

            // Only the two link columns react: the candidate name and the file count.
            if (e.ColumnIndex != CandidateNameColumn.Index && e.ColumnIndex != FileNumberColumn.Index)
            {
                return;
            }

            var r = dgvQuotationQuery.CurrentRow;

            if (r == null)
            {
                return;
            }

            if (e.ColumnIndex == CandidateNameColumn.Index)
            {
                QuotationQuery qq = (QuotationQuery)r.DataBoundItem;

                // A positive CandidateId opens the participant card, read-only without the
                // Candidate Edit permission.
                if (qq.CandidateId > 0)
                {
                    using (CandidateDetailForm f = new CandidateDetailForm(qq.CandidateId))
                    {
                        f.ReadOnly = !PermissionSet.LocalPermissions["Candidate", "Edit"];
                        f.ShowDialog(this);
                    }
                }

                // -1 marks a participant that was not found; with the Add permission, a new one is
                // created on the server by name and its card is shown.
                if (qq.CandidateId == -1)
                {
                    if (!PermissionSet.LocalPermissions["Candidate", "Add"])
                    {
                        MessageBox.Show(this, "Недостаточно прав!", "Новый соискатель", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        using (NewOrgForm newCandidateForm = new NewOrgForm(this.FindForm(), "Новый соискатель"))
                        {
                            if (newCandidateForm.ShowDialog(this) == DialogResult.OK)
                            {
                                // candidateId stays 0 if the server reply has no Candidate row,
                                // and that 0 is then stored on the entity.
                                int candidateId = 0;
                                DataSet newCandidate = ServerProxyCommon.Instance.NewCandidate(newCandidateForm.OrgName);

                                if (newCandidate.Tables.Contains("Candidate") && newCandidate.Tables["Candidate"].Rows.Count > 0)
                                {
                                    candidateId = (int)newCandidate.Tables["Candidate"].Rows[0]["Candidate_Id"];
                                }

                                if (candidateId > 0)
                                {
                                    using (CandidateDetailForm f = new CandidateDetailForm(candidateId))
                                    {
                                        f.ReadOnly = !PermissionSet.LocalPermissions["Candidate", "Edit"];
                                        f.ShowDialog(this);
                                    }
                                }

                                qq.CandidateName = newCandidateForm.OrgName;
                                qq.CandidateId = candidateId;

                                // The name taken from the submission is replaced only when it is
                                // the placeholder or empty.
                                if (qq.OrganizationName == "(не найден)" || qq.OrganizationName == string.Empty)
                                {
                                    qq.OrganizationName = newCandidateForm.OrgName;
                                }

                                if (qq.State != UnitState.Added)
                                {
                                    qq.SetChanged();
                                }
                            }
                        }
                    }
                }
            }

            if (e.ColumnIndex == FileNumberColumn.Index)
            {
                // The file count link reuses the documents button handler, which ignores its
                // arguments and works on the current row.
                bDocuments_Click(null, null);
            }
        }

        private void dgvQuotationQuery_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != OtherInformationColumn.Index)
            {
                return;
            }

            // The text is trimmed on the way in and on the way out; Cancel leaves the entity
            // untouched.
            QuotationQuery qq = (QuotationQuery)dgvQuotationQuery.CurrentRow.DataBoundItem;

            TextForm textForm = new TextForm();
            textForm.TextValue = qq.OtherInformation.Trim();
            textForm.FormCaption = "Прочая информация";

            if (textForm.ShowDialog(this) == DialogResult.OK)
            {
                qq.OtherInformation = textForm.TextValue.Trim();
                // Moving focus to bRefresh and ending the edit closes any open editor on the cell
                // before the grid gets focus back.
                bRefresh.Focus();
                dgvQuotationQuery.EndEdit();
                dgvQuotationQuery.Focus();
            }
        }

        private void bDocuments_Click(object sender, EventArgs e)
        {
            DataGridViewRow r = dgvQuotationQuery.CurrentRow;

            if (r == null)
            {
                return;
            }

            QuotationQuery query = (QuotationQuery)r.DataBoundItem;

            using (QuotationQueryDocumentsList list = new QuotationQueryDocumentsList())
            {
                // The dialog gets the row's id, the shared _documentId counter and a list holding
                // only this row's documents.
                list.RegisterId = query.Id;
                list.DocumentId = _documentId;
                list.SetDocuments(_documentsList.Where(d => d.RegisterId == query.Id).ToList());

                // On OK the row's documents are replaced by the dialog's result and the counter is
                // taken back; on Cancel nothing changes.
                if (list.ShowDialog() == DialogResult.OK)
                {
                    _documentsList.RemoveAll(d => d.RegisterId == query.Id);
                    _documentsList.AddRange(list.GetDocuments());
                    _documentId = list.DocumentId;

                    // The count excludes Deleted documents, the same rule RowPrePaint uses.
                    r.Cells["FileNumberColumn"].Value = _documentsList.Where(x => x.RegisterId == query.Id && x.State != UnitState.Deleted).Count();
                }
            }
        }

        /// <summary>
        /// Returns the server file name, or an empty string after showing an error; SaveChanges
        /// treats the empty string as failure.
        /// </summary>
        private string TryUploadFile(QuotationQueryDocument document)
        {
            byte[] buffer;
            try
            {
                // The whole file is read into memory before the upload.
                buffer = File.ReadAllBytes(document.FileName);
            }
            catch (ArgumentException)
            {
                DisplayError("Путь к файлу имеет неверный формат.", "Ошибка доступа к файлу");
                return string.Empty;
            }
            catch (NotSupportedException)
            {
                DisplayError("Данный тип файлов не поддерживается операционной системой.", "Ошибка доступа к файлу");
                return string.Empty;
            }
            catch (System.Security.SecurityException)
            {
                DisplayError("Файл не может быть открыт. Недостаточно прав.", "Ошибка доступа к файлу");
                return string.Empty;
            }
            catch (FileNotFoundException)
            {
                DisplayError("Файл не найден.", "Ошибка доступа к файлу");
                return string.Empty;
            }
            catch (DirectoryNotFoundException)
            {
                DisplayError("Путь не существует.", "Ошибка доступа к файлу");
                return string.Empty;
            }
            catch (PathTooLongException)
            {
                DisplayError("Слишком длинное имя файла.", "Ошибка доступа к файлу");
                return string.Empty;
            }
            catch (IOException)
            {
                // Catches any I/O failure not handled above; the more specific IOException
                // subclasses must stay before this catch, because the compiler rejects a subclass
                // catch placed after it.
                DisplayError("Файл не может быть открыт. Возможно он не существует или исползуется другим приложением.", "Ошибка доступа к файлу");
                return string.Empty;
            }

            // The file extension and the row id go with the bytes; a null or empty reply is
            // treated as a failed upload.
            string serverFileName = ServerProxyCommon.Instance.UploadQuotationQueryDocument(buffer, Path.GetExtension(document.FileName), document.RegisterId);

            if (string.IsNullOrEmpty(serverFileName))
            {
                DisplayError("При отправке файла возник сбой.", "Ошибка отправки файла");
                return string.Empty;
            }

            return serverFileName;
        }

        private void DisplayError(string text, string caption)
        {
            MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void dgvQuotationQuery_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // The work runs only when the header does not yet show the 1-based row number (row
            // index 4 shows "5"), which happens on the first paint after binding or when rows
            // move, not on every repaint.
            if (dgvQuotationQuery.Rows[e.RowIndex].HeaderCell.Value == null || !dgvQuotationQuery.Rows[e.RowIndex].HeaderCell.Value.Equals((e.RowIndex + 1).ToString()))
            {
                dgvQuotationQuery.Rows[e.RowIndex].HeaderCell.Value = (e.RowIndex + 1).ToString();

                DataGridViewRow row = dgvQuotationQuery.Rows[e.RowIndex];

                QuotationQuery quotationQuery = (QuotationQuery)row.DataBoundItem;

                DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)row.Cells[CompCodeColumn.Index];

                // The combo gets all known codes, plus the row's own code when it is missing from
                // them, so a stored code still has a matching item.
                cell.Items.Clear();
                cell.Items.AddRange(_compCodes.ToArray());
                if (quotationQuery.CompCode != null && quotationQuery.CompCode != String.Empty && !_compCodes.Contains(quotationQuery.CompCode))
                {
                    cell.Items.Add(quotationQuery.CompCode);
                }

                // Derived cells are filled from the code the cell currently displays, with the
                // entity's own values as the fallback; CellValueChanged ignores these columns, so
                // this does not mark the row changed.
                string compCode = cell.FormattedValue.ToString();

                row.Cells["BiddingEndDate"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.BiddingEndDate).DefaultIfEmpty(quotationQuery.BiddingEndDate).First();
                row.Cells["OfferConsideringDate"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.OfferConsideringDate).DefaultIfEmpty(quotationQuery.OfferConsideringDate).First();
                row.Cells["ReestrNumberOS"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.ReestrNumberOS).DefaultIfEmpty(quotationQuery.ReestrNumberOS).First();
                row.Cells["CompName"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.CompName).DefaultIfEmpty(quotationQuery.CompName).First();
                row.Cells["Sum"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.Sum).DefaultIfEmpty(quotationQuery.Sum).First();
                row.Cells["UserName"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.UserName).DefaultIfEmpty(quotationQuery.UserName).First();
                row.Cells["Customers"].Value = _competitionInfo.Where(x => x.CompCode == compCode).Select(x => x.Customers).DefaultIfEmpty(quotationQuery.Customers).First();
                row.Cells["FileNumberColumn"].Value = _documentsList.Where(x => x.RegisterId == quotationQuery.Id && x.State != UnitState.Deleted).Count();
            }
        }

        private void dgvQuotationQuery_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridViewColumn column = dgvQuotationQuery.Columns[e.ColumnIndex];

            // In the 'kemerovo' mode, sorting by cover registration number sorts by the hidden
            // Number column instead.
            if (column != null && column == CoverRegNumberColumn && Parameters.Instance.Contains("RegionFeaturesName") && Parameters.Instance.GetValue("RegionFeaturesName").ToLower() == "kemerovo")
            {
                column = NumberColumn;
            }

            // Clicking the same column again while it is ascending turns it descending; any other
            // click sorts ascending, so three clicks on one header give ascending, descending,
            // ascending.
            if (_sortedColumn != null)
            {
                if (_sortedColumn == column && _direction == ListSortDirection.Ascending)
                {
                    _direction = ListSortDirection.Descending;
                }
                else
                {
                    _direction = ListSortDirection.Ascending;
                }
            }
            else
            {
                _direction = ListSortDirection.Ascending;
            }

            if (column != null)
            {
                _sortedColumn = column;
                RefreshQueryList();
            }
        }

        private void OfferConsideringDateCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Disabled pickers keep their values, and RefreshData still sends them together with
            // the flag.
            startOfferConsideringDatePicker.Enabled = endOfferConsideringDatePicker.Enabled = OfferConsideringDateCheckBox.Checked;
        }

        private void biddingEndDateCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            startBiddingEndDatePicker.Enabled = endBiddingEndDatePicker.Enabled = biddingEndDateCheckBox.Checked;
        }

        private void orderHistoryButton_Click(object sender, EventArgs e)
        {
            DataGridViewRow r = dgvQuotationQuery.CurrentRow;

            if (r == null)
            {
                return;
            }

            QuotationQuery query = (QuotationQuery)r.DataBoundItem;

            int id = query.Id;

            // Rows added in this session have no stored history, so nothing opens for them; a null
            // reply is also skipped.
            if (query.State != UnitState.Added)
            {
                WebJournalHistory history = ServerProxyCommon.Instance.GetWebDocJournalRootData("QuotationQueryRegister", id);
                if (history != null)
                {
                    Wnd_History wnd_history = new Wnd_History(history) { Title = "История котировочной заявки", ShowData = true };
                    wnd_history.ShowDialog();
                }
            }
        }

        private void dgvQuotationQuery_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex == -1)
                return;
            // Nothing is supplied while no non-Deleted entity exists.
            if (_quotationQueryList.Count(q => q.State != UnitState.Deleted) == 0)
            {
                return;
            }


            if (e.RowIndex > _quotationQueryList.Count(q => q.State != UnitState.Deleted))
            {
                return;
            }

            DataGridViewColumn column = dgvQuotationQuery.Columns[e.ColumnIndex];
            QuotationQuery qq = (QuotationQuery)dgvQuotationQuery.Rows[e.RowIndex].DataBoundItem;
            if(!string.IsNullOrEmpty(column.DataPropertyName)) { 
            var getPropertyValue = typeof(QuotationQuery).GetProperty(column.DataPropertyName);
                // For a bound property, the value is read by reflection from the list entity with
                // the same Id as the row's bound item.
                object value = _quotationQueryList.Where(q => q.Id == qq.Id).Select(x => getPropertyValue.GetValue(x, null)).First();
                e.Value = value;
            }
            // CheckColumn has no data property; its value comes from checkState, and ids never
            // marked give false.
            if (column.Name == nameof(CheckColumn))
            {
                var id = qq.Id;
                if (checkState.ContainsKey(id))
                {
                    e.Value = checkState[id];
                }
                else
                {
                    e.Value = false;
                }
            }

         }

        private void dgvQuotationQuery_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex == -1)
                return;

            QuotationQuery qq = (QuotationQuery)dgvQuotationQuery.Rows[e.RowIndex].DataBoundItem;
            // The pushed value is compared with the string "True", the column's TrueValue; any
            // other value stores false.
            if (e.ColumnIndex == CheckColumn.Index)
            {
                var id = qq.Id;
                if (!checkState.ContainsKey(id))
                    checkState.Add(id, e.Value.Equals("True"));
                else
                    checkState[id] = e.Value.Equals("True");
            }
        }

        /// <summary>
        /// Смена соискателя из контекстного меню.
        /// </summary>
        private void tsmiChangeCandidate_Click(object sender, EventArgs e)
        {
            if (dgvQuotationQuery.CurrentRow == null)
            {
                return;
            }
            // Permission is checked again here, although the menu item is already hidden without
            // it.
            if (!PermissionSet.LocalPermissions["QuotationQueryRegister", "ChangeCandidate"])
            {
                DisplayError("Недостаточно прав!", "Ошибка смены участника");
                return;
            }

            QuotationQuery qq = (QuotationQuery)dgvQuotationQuery.CurrentRow.DataBoundItem;
            if (Parameters.Instance["UseDevExCandidateWindows"])
            {
                var dialogForm = new Wnd_CandidatesDir();
                var result = dialogForm.ShowDialog();
                if (result == true && dialogForm.SelectedCandidate != null)
                {
                    // The chosen participant replaces the id, name and INN; the submission's
                    // organization name is filled only when it is empty.
                    qq.CandidateId = (int)((DataRow)dialogForm.SelectedCandidate)["Candidate_Id"];
                    qq.CandidateName = ((DataRow)dialogForm.SelectedCandidate)["Candidate_Name"] as string;
                    qq.INN = ((DataRow)dialogForm.SelectedCandidate)["INN"] as string;
                    if (qq.OrganizationName == string.Empty)
                    {
                        qq.OrganizationName = ((DataRow)dialogForm.SelectedCandidate)["Candidate_Name"] as string;
                    }

                    if (qq.State != UnitState.Added)
                    {
                        qq.SetChanged();
                    }
                }
            }
            else
            {
                CandidatesDirForm dialogForm = new CandidatesDirForm { Text = "Выберите участника", SelectMode = true };
                dialogForm.ShowDialog(this);
                if (dialogForm.DialogResult == DialogResult.OK && dialogForm.SelectedCandidate != null)
                {
                    qq.CandidateId = dialogForm.SelectedCandidate.Candidate_Id;
                    qq.CandidateName = dialogForm.SelectedCandidate.Candidate_Name;
                    qq.INN = dialogForm.SelectedCandidate.INN;
                    if (qq.OrganizationName == string.Empty)
                    {
                        qq.OrganizationName = dialogForm.SelectedCandidate.Candidate_Name;
                    }

                    if (qq.State != UnitState.Added)
                    {
                        qq.SetChanged();
                    }
                }
            }
        }

        private void startBiddingEndDatePicker_ValueChanged(object sender, EventArgs e)
        {
            // Shared by all four pickers: moving a start date raises the MinDate of its end
            // picker, and moving an end date lowers the MaxDate of its start picker, so neither
            // range can be inverted; after the start moves forward a week, the end cannot be set
            // before that week.
            if (sender as DateTimePicker == startBiddingEndDatePicker || sender as DateTimePicker == endBiddingEndDatePicker)
            {
                if (sender as DateTimePicker == startBiddingEndDatePicker)
                {
                    endBiddingEndDatePicker.MinDate = startBiddingEndDatePicker.Value;
                }
                else
                {
                    startBiddingEndDatePicker.MaxDate = endBiddingEndDatePicker.Value;
                }
            }

            if (sender as DateTimePicker == startOfferConsideringDatePicker || sender as DateTimePicker == endOfferConsideringDatePicker)
            {
                if (sender as DateTimePicker == startOfferConsideringDatePicker)
                {
                    endOfferConsideringDatePicker.MinDate = startOfferConsideringDatePicker.Value;
                }
                else
                {
                    startOfferConsideringDatePicker.MaxDate = endOfferConsideringDatePicker.Value;
                }
            }
        }

        /// <summary>
        /// Окно вскрытия конверта.
        /// </summary>
        private void buttonOpenCover_Click(object sender, EventArgs e)
        {
            var r = dgvQuotationQuery.CurrentRow;

            if (r == null)
            {
                return;
            }

            QuotationQuery query = (QuotationQuery)r.DataBoundItem;
            // A null or MinValue CoverOpenDate means the cover has not been opened yet; an already
            // opened cover is refused.
            if (query.CoverOpenDate != null && query.CoverOpenDate != DateTime.MinValue)
            {
                MessageBox.Show("Конверт уже был вскрыт!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            OpenCoverForm openCoverForm = new OpenCoverForm(query);
            openCoverForm.ShowDialog();
            // RefreshData after the dialog replaces both lists without the save prompt that
            // bRefresh_Click shows, so unsaved grid edits are dropped.
            RefreshData();
        }

        /// <summary>
        /// Окно редактирования конверта.
        /// </summary>
        private void buttonEditCover_Click(object sender, EventArgs e)
        {
            var r = dgvQuotationQuery.CurrentRow;

            if (r == null)
            {
                return;
            }

            QuotationQuery query = (QuotationQuery)r.DataBoundItem;
            // Editing needs a cover that is opened and not yet public.
            if ((query.CoverOpenDate == null || query.CoverOpenDate == DateTime.MinValue))
            {
                MessageBox.Show("Перед редактированием конверта его нужно вскрыть!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (query.PublicCover)
            {
                MessageBox.Show("Конверт уже был вскрыт! Дальнейшее редактирование невозможно!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            OpenCoverForm openCoverForm = new OpenCoverForm(query);
            openCoverForm.ShowDialog();
            RefreshData();
        }
        private void button1_Click(object sender, EventArgs e)
        {
            var r = dgvQuotationQuery.CurrentRow;

            if (r == null)
            {
                return;
            }

            QuotationQuery query = (QuotationQuery)r.DataBoundItem;
            // Publishing follows the same rules as editing, an opened cover that is not yet
            // public, and the user must confirm before the server call.
            if ((query.CoverOpenDate == null || query.CoverOpenDate == DateTime.MinValue))
            {
                MessageBox.Show("Перед опубликованием конверта его нужно вскрыть!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (query.PublicCover)
            {
                MessageBox.Show("Конверт уже был опубликован!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (DialogResult.Yes == MessageBox.Show("Вы действительно хотите опубликовать конверт?", "Ошибка", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                ServerProxyCommon.Instance.PublicCover(query);
                RefreshData();
            }
        }
    }
}
