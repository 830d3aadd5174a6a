/*
 * Edits one contract held in memory as a ContractFullPackage fetched from the server by id. The
 * constructor loads the package and binds the lookup lists, Load copies the Contract fields into
 * the header controls and binds the seven grids, and saving copies the controls back, validates
 * and sends ContractData to the server. Child rows are never sent one by one: add, edit and delete
 * change the shared ContractData lists and each row's UnitState. Each Refresh method then rebinds
 * its grid to a fresh filtered copy that hides Deleted rows. Every qualifier of TypeId 5 or 2 is
 * kept with a twin of TypeId 15 or 12 that has the same Code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Common.WPF.Candidate;
using Velvotra.Common.WPF.Contracts;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Client;
using Velvotra.Controls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using DevExpress.Xpf.Core;

namespace Velvotra.Common.Contracts
{
    public partial class ContractForm : Form        
    {
        /// <summary>
        /// Holds the whole edited contract: Info carries the lookup lists and Data carries the
        /// contract and its child lists. The empty package created here is replaced in the
        /// constructor by the server result, so every property below reads from that result.
        /// </summary>
        ContractFullPackage _dataWithInfo = new ContractFullPackage();       

        /// <summary>
        /// Lookup part of the package: trade types, budget types, countries, measure units and
        /// qualifiers used to fill combo boxes and dialogs. The constructor checks it for null
        /// before binding anything from it.
        /// </summary>
        public ContractInfo ContractInfo
        {
            get { return _dataWithInfo.Info; }
        }

        /// <summary>
        /// Editable part of the package. The handlers change its child lists in place, and
        /// SaveContract passes the whole object to SaveContractData.
        /// </summary>
        public ContractData ContractData
        {
            get { return _dataWithInfo.Data; }
        }

        /// <summary>
        /// The contract header inside ContractData. The controls on contractPanel are filled from
        /// this object and written back into it by CollectData.
        /// </summary>
        public Contract Contract
        {
            get { return _dataWithInfo.Data.Contract; }
        }

        /// <summary>
        /// Read once by ContractForm_Load to lock the form, and passed on to the TextForm comment
        /// dialogs.
        /// </summary>
        bool _readOnly;
        public bool ReadOnly
        {
            get { return _readOnly; }
            // Changing the value after Load does not re-enable or disable controls, because
            // SetReadOnly runs only from Load.
            set { _readOnly = value; }
        }

        /// <summary>
        /// Builds the controls, then fetches the package for contractId. It passes the selected
        /// authorized agency's Id when an agency is selected, or null otherwise.
        /// </summary>
        public ContractForm(int contractId)
        {            
            InitializeComponent();
            _dataWithInfo = ServerProxyCommon.Instance.GetContractDataWithInfo(contractId, GlobalOperatorInfo.SelectedAuthorizedAgency != null ? GlobalOperatorInfo.SelectedAuthorizedAgency.Id : (int?)null);

            // The grids keep only the columns declared in InitializeComponent. Without this
            // setting, binding to the entity lists would add a column for every public property.
            dgvContractsPos.AutoGenerateColumns = false;
            dgvCandidate.AutoGenerateColumns = false;
            dgvContractsQualifiers0.AutoGenerateColumns = false;
            dgvContractsQualifiers1.AutoGenerateColumns = false;
            dgvExecution.AutoGenerateColumns = false;
            dgvContractsClose.AutoGenerateColumns = false;
            dgvExecutionQualifiers.AutoGenerateColumns = false;

            // When the server returns no Info, the lookup lists and the report menu are not set
            // up, but Load still runs FillContractData.
            if (ContractInfo == null)
                return;

            // The data sources must be set here, before Load assigns SelectedValue from the
            // contract. Otherwise the selection would find no item to match.
            FillTradeTypes(ContractInfo.TradeTypes);
            FillTypeBudget(ContractInfo.TypeBudget);
            FillOriginalCountries(ContractInfo.OriginCountries);

            // The report menu is created for the "contracts" section here. It is filled each time
            // the Reports menu drops down; see miReports_Popup.
            _reportMenu = new ReportMenu(new string[] { "contracts" });
            _reportMenu.LoadReportMenu(miReports);
            
        }

        private ReportMenu _reportMenu;

        /// <summary>
        /// Fills the controls from Contract, then locks the form if ReadOnly was set, then relabels
        /// the classifier columns.
        /// </summary>
        private void ContractForm_Load(object sender, EventArgs e)
        {
            FillContractData();
            if (_readOnly)
                SetReadOnly();

            // Only the first position's CatalogType is checked. When it is 1, the two classifier
            // columns get OKPD headers instead of the OKDP ones set in InitializeComponent. With
            // no positions the headers stay unchanged.
            if (_dataWithInfo.Data.ContractPos.Count > 0 && _dataWithInfo.Data.ContractPos[0].CatalogType == 1)
            {
                OKDPNamePosColumn.HeaderText = "Наименование по ОКПД";
                NodeIdColumn.HeaderText = "Код по ОКПД";
            }
        }

        /// <summary>
        /// Binds the origin-country combo column so that each position's OriginCountry id is shown
        /// as CountryName. With null input the column gets no list.
        /// </summary>
        private void FillOriginalCountries(List<Countries> originCountries)
        {
            if (originCountries != null)
            {
                OriginCountryColumn.DataSource = originCountries;
                OriginCountryColumn.ValueMember = "CountryId";
                OriginCountryColumn.DisplayMember = "CountryName";
            }
        }

        /// <summary>
        /// The combo's DisplayMember "Name" and ValueMember "Id" are set in InitializeComponent. A
        /// null list leaves the combo empty.
        /// </summary>
        private void FillTradeTypes(List<TradeType> tradeTypes)
        {
            if (tradeTypes == null)
                return;
            competitionTypeComboBox.DataSource = tradeTypes;
        }

        /// <summary>
        /// Splits the budget types by their Type field into two lists, one per combo box. It
        /// appends to each list one extra TypeBudget built from 0, an empty string, that list's
        /// type and true.
        /// </summary>
        private void FillTypeBudget(List<TypeBudget> typeBudget)
        {
            if (typeBudget == null)
                return;

            // Type 1 feeds cbTypeBudget0 and type 2 feeds cbTypeBudget1.
            const int type0 = 1;
            const int type1 = 2;

            var ds0 = typeBudget.Where(t => t.Type == type0).ToList();
            var ds1 = typeBudget.Where(t => t.Type == type1).ToList();

            // The extra entries are added after filtering, so each one appears last in its combo.
            ds0.Add(new TypeBudget(0, string.Empty, type0, true));
            ds1.Add(new TypeBudget(0, string.Empty, type1, true));

            cbTypeBudget0.DataSource = ds0;
            cbTypeBudget1.DataSource = ds1;
        }

        /// <summary>
        /// Copies the header fields into the controls, then rebinds every grid. The Refresh calls
        /// also update the total labels and decide whether the termination financing tab is shown.
        /// </summary>
        private void FillContractData()
        {
            tbContractName.Text = Contract.ContractsName;
            tbReestrNumber.Text = Contract.ReestrNumber;
            tbContractNumer.Text = Contract.ContractNumer;
            tbNumIzv.Text = Contract.NumIzv;
            contractDatePicker.Value = Contract.ContractDate;
            itogDatePicker.Value = Contract.DateItog;
            // The price is shown as currency with two decimals when it is set.
            // tbContractsSum_Enter switches it to plain N2 for editing.
            tbContractsSum.Text = Contract.ContractsSum != null ? Contract.ContractsSum.Value.ToString("C2") : string.Empty;
            tbResursFinans.Text = Contract.ResursFinans;
            tbDocuments.Text = Contract.Documents;

            // Setting SelectedValue raises SelectedIndexChanged, which adds or removes the
            // matching qualifier tab.
            cbTypeBudget0.SelectedValue = Contract.TypeBudget0Id;
            cbTypeBudget1.SelectedValue = Contract.TypeBudget1Id;                            
            
            // A contract without a registry date shows the current date. CollectData then stores
            // that date unless the user changes it.
            reestrDatePicker.Value = Contract.ReestrDate ?? DateTime.Now;
            endDatePicker.Value = Contract.DateEnd;
            
            CustomerLinkLabel.Text = Contract.CustomerName;
            competitionTypeComboBox.SelectedValue = Contract.CompetitionType;     
            sendingDatePicker.Value = Contract.SendingDate;
            signedDatePicker.Value = Contract.SignedDate;
            // When no actual sending date was stored, the planned SendingDate is shown instead.
            // CollectData then saves it as ActualSendingDate.
            actualSendingDatePicker.Value = Contract.ActualSendingDate ?? Contract.SendingDate;
            candidateEndDatePicker.Value = Contract.CandidateEndDate;

            // StatusText is for display only; CollectData writes no status back.
            labelStatus.Text = string.Format("Статус контракта: {0}", Contract.StatusText);

            // The order counts: RefreshContractsClose runs before RefreshExecutionQualifiers and
            // decides whether the tab holding that grid is present.
            RefreshContractPos();
            RefreshCandidates();
            RefreshBudgetContractQualifiers();
            RefreshContractQualifiers();
            RefreshContractsExecution();
            RefreshContractsClose();
            RefreshExecutionQualifiers();
        }

        /// <summary>
        /// Disables the header panel and every grid toolbar and makes the grids read-only.
        /// dgvExecutionQualifiers has no toolbar, so only its ReadOnly is set. The menu strip stays
        /// enabled, so reports and the remarks list remain reachable.
        /// </summary>
        private void SetReadOnly()
        {
            contractPanel.Enabled = false;
            contractPosToolStrip.Enabled = false;
            dgvContractsPos.ReadOnly = true;
            candidateToolStrip.Enabled = false;
            dgvCandidate.ReadOnly = true;
            contractsBudgetQualifiersToolStrip.Enabled = false;
            dgvContractsQualifiers0.ReadOnly = true;
            contractsQualifiersToolStrip.Enabled = false;
            dgvContractsQualifiers1.ReadOnly = true;
            executionToolStrip.Enabled = false;
            dgvExecution.ReadOnly = true;
            contractsCloseToolStrip.Enabled = false;
            dgvContractsClose.ReadOnly = true;
            dgvExecutionQualifiers.ReadOnly = true;
        }

        /// <summary>
        /// Rebinds the grid to a new BindingList over a filtered copy. Cell edits reach the shared
        /// entity objects. Adding to or removing from the BindingList would not reach ContractData,
        /// so the handlers change ContractData and then call a Refresh.
        /// </summary>
        void RefreshContractPos()
        {
            BindingList<ContractPos> bindingList = new BindingList<ContractPos>(ContractData.ContractPos.Where(q => q.State != UnitState.Deleted).ToList());
            dgvContractsPos.DataSource = bindingList;
        }

        /// <summary>
        /// Same pattern as RefreshContractPos, applied to the supplier list.
        /// </summary>
        void RefreshCandidates()
        {
            BindingList<Candidate> bindingList = new BindingList<Candidate>(ContractData.Candidates.Where(q => q.State != UnitState.Deleted).ToList());
            dgvCandidate.DataSource = bindingList;
        }

        /// <summary>
        /// Shows only TypeId 5 qualifiers and totals their Summ. For example, sums of 1000.50 and
        /// 250 show "Итого: " followed by 1250.50 in the current culture's currency format.
        /// </summary>
        void RefreshBudgetContractQualifiers()
        {
            BindingList<ContractQualifier> bindingList = new BindingList<ContractQualifier>(ContractData.ContractQualifiers.Where(q => q.State != UnitState.Deleted && q.TypeId == 5).ToList());
            dgvContractsQualifiers0.DataSource = bindingList;

            qualifierSummBudgetTotalLabel.Text = "Итого: " + bindingList.Sum(q => q.Summ).ToString("C2");
        }

        /// <summary>
        /// Same as the budget list, but for TypeId 2 rows; it feeds the second qualifier tab and
        /// its total.
        /// </summary>
        void RefreshContractQualifiers()
        {
            BindingList<ContractQualifier> bindingList = new BindingList<ContractQualifier>(ContractData.ContractQualifiers.Where(q => q.State != UnitState.Deleted && q.TypeId == 2).ToList());
            dgvContractsQualifiers1.DataSource = bindingList;

            qualifierSummTotalLabel.Text = "Итого: " + bindingList.Sum(q => q.Summ).ToString("C2");
        }

        void RefreshContractsExecution()
        {
            // The footer labels depend on the execution list, so they are recomputed after every
            // rebind.
            BindingList<ContractsExecution> bindingList = new BindingList<ContractsExecution>(ContractData.ContractsExecution.Where(q => q.State != UnitState.Deleted).ToList());
            dgvExecution.DataSource = bindingList;
            UpdateExecutionLabels();
        }

        void RefreshContractsClose()
        {
            BindingList<ContractsClose> bindingList = new BindingList<ContractsClose>(ContractData.ContractsClose.Where(q => q.State != UnitState.Deleted).ToList());
            dgvContractsClose.DataSource = bindingList;
            // The termination rows change which labels the execution footer shows, so the footer
            // is refreshed from here as well.
            UpdateExecutionLabels();

            // The termination financing tab is present only while at least one non-deleted close
            // row exists. Add puts the tab at the end, so it reappears as the last tab.
            if (ContractData.ContractsClose.Count(c => c.State != UnitState.Deleted) > 0)
            {
                if (!tabContractInfo.TabPages.Contains(tabExecutionQualifiers))
                    tabContractInfo.TabPages.Add(tabExecutionQualifiers);
            }
            else
            {
                tabContractInfo.TabPages.Remove(tabExecutionQualifiers);
            }
        }

        void RefreshExecutionQualifiers()
        {
            // Types 15 and 12 are the twins created alongside the type 5 and type 2 qualifiers. In
            // this grid only their Summ column can be edited.
            BindingList<ContractQualifier> bindingList = new BindingList<ContractQualifier>(ContractData.ContractQualifiers.Where(q => q.State != UnitState.Deleted && (q.TypeId == 15 || q.TypeId == 12)).ToList());
            dgvExecutionQualifiers.DataSource = bindingList;
        }

        private void selectCustomerButton_Click(object sender, EventArgs e)
        {
            try
            {
                int authorizedAgencyId;
                // -1 is passed when no authorized agency is selected.
                authorizedAgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency == null ? -1 : GlobalOperatorInfo.SelectedAuthorizedAgency.Id;

                // Adding customers in the directory is allowed only when the operator does not
                // have the AssociateWithCustomer permission, as the negation reads.
                Wnd_CustomerDir wndSelectCustomer = new Wnd_CustomerDir()
                {
                    Title = "Выбор заказчика:",
                    AllowSelect = true,
                    AllowEdit = false,
                    AllowAdd = !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"],
                    WithSubDepartments = false,
                    AuthorizedAgencyId = authorizedAgencyId,
                    Mode = CustomerDirWindowMode.SimpleView,
                    SelectedItemsIDs = string.Empty
                };

                // The contract changes only when the dialog returns true and a customer was
                // selected. Closing the window any other way leaves it as it was.
                if (wndSelectCustomer.ShowDialog() == true && wndSelectCustomer.SelectedCustomer != null)
                {
                    CustomerLinkLabel.Text = wndSelectCustomer.SelectedItemsText;
                    // SelectedItemsIDs is converted to one integer. Any exception here or inside
                    // the window ends in the generic warning below.
                    Contract.CustomerId = Convert.ToInt32(wndSelectCustomer.SelectedItemsIDs);
                    Contract.CustomerName = wndSelectCustomer.SelectedItemsText;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Ошибка при выборе заказчика", "Внимание", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }            
        }

        private void CustomerLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {            
            // The customer card opens only when a customer is set. It is read-only for operators
            // without the Customer Edit permission.
            if (Contract.CustomerId.HasValue)
            {
                using (var custForm = new NewCustomerDetailForm(Contract.CustomerId.Value))
                {
                    custForm.ReadOnly = !PermissionSet.LocalPermissions["Customer", "Edit"];
                    custForm.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Shows the stored value, not the typed text. Whatever KeyUp last accepted is shown as
        /// currency, and text that never parsed is discarded.
        /// </summary>
        private void tbContractsSum_Leave(object sender, EventArgs e)
        {
            tbContractsSum.Text = Contract.ContractsSum.HasValue ? Contract.ContractsSum.Value.ToString("C2") : string.Empty;                          
        }

        private void tbContractsSum_Enter(object sender, EventArgs e)
        {
            // Switches to N2 without the currency symbol so that KeyUp can parse the text, and
            // selects it so the user can type over it.
            tbContractsSum.Text = Contract.ContractsSum.HasValue ? Contract.ContractsSum.Value.ToString("N2") : string.Empty;            
            tbContractsSum.SelectAll();
        }

        /// <summary>
        /// Parses the text after every key release and stores it through MathUtils.Round with 2
        /// once it is a non-negative number, so the balance labels follow the typing. For example,
        /// "1500,45" parses as 1500.45 in a culture that uses a decimal comma. Text that does not
        /// parse keeps the last stored value.
        /// </summary>
        private void tbContractsSum_KeyUp(object sender, KeyEventArgs e)
        {
            decimal summ;
            if (decimal.TryParse(tbContractsSum.Text.Trim(), out summ) && summ >= 0)
            {
                Contract.ContractsSum = MathUtils.Round(summ, 2);
                UpdateExecutionLabels();
            }
        }

        private void tbContractsSum_KeyPress(object sender, KeyPressEventArgs e)
        {
            char keyChar = e.KeyChar;

            // Blocks every typed character except digits, '.', ',' and control keys such as
            // Backspace. Pasted text does not pass through this handler, and KeyUp ignores any
            // text that fails to parse.
            if (!char.IsDigit(keyChar) && keyChar != '.' && keyChar != ',' && !char.IsControl(keyChar))
                e.Handled = true;
        }

        private void tsButtonCandidateAdd_Click(object sender, EventArgs e)
        {
            // The UseDevExCandidateWindows parameter chooses between two supplier directories.
            // Both paths build the same Candidate, turning a null address, INN, KPP or phone into
            // an empty string.
            if (Parameters.Instance["UseDevExCandidateWindows"])
            {
                var wndCandidateSelect = new Wnd_CandidatesDir();

                if (wndCandidateSelect.ShowDialog() == true && wndCandidateSelect.SelectedCandidate != null)
                {
                    // The WPF window returns a row indexed by column name. Candidate_Id must hold
                    // a boxed int, or the cast throws.
                    var newCandidate = new Candidate(
                        (int)wndCandidateSelect.SelectedCandidate["Candidate_Id"],
                        wndCandidateSelect.SelectedCandidate["Candidate_Name"] as string,
                        wndCandidateSelect.SelectedCandidate["AddressLegal"] as string ?? string.Empty,
                        wndCandidateSelect.SelectedCandidate["INN"] as string ?? string.Empty,
                        wndCandidateSelect.SelectedCandidate["KPP"] as string ?? string.Empty,
                        wndCandidateSelect.SelectedCandidate["Telephon"] as string ?? string.Empty);

                    // Nothing checks for duplicates: picking the same supplier twice adds two
                    // rows, and CheckDataBeforeSaving then reports more than one supplier as an
                    // error.
                    ContractData.Candidates.Add(newCandidate);
                    RefreshCandidates();
                }
            }
            else
            {
                // SelectMode makes the WinForms directory return a chosen supplier through
                // SelectedCandidate.
                var candidatesDirForm = new CandidatesDirForm { Text = "Выберите участника", SelectMode = true };
                candidatesDirForm.ShowDialog(this);

                if (candidatesDirForm.DialogResult == DialogResult.OK && candidatesDirForm.SelectedCandidate != null)
                {
                    var newCandidate = new Candidate(
                        candidatesDirForm.SelectedCandidate.Candidate_Id,
                        candidatesDirForm.SelectedCandidate.Candidate_Name,
                        candidatesDirForm.SelectedCandidate.AddressLegal ?? string.Empty,
                        candidatesDirForm.SelectedCandidate.INN ?? string.Empty,
                        candidatesDirForm.SelectedCandidate.KPP ?? string.Empty,
                        candidatesDirForm.SelectedCandidate.Telephon ?? string.Empty);

                    ContractData.Candidates.Add(newCandidate);
                    RefreshCandidates();
                }
            }
        }

        /// <summary>
        /// Opens the supplier's directory card by Id. It is read-only without the Candidate Edit
        /// permission. Nothing in ContractData changes, so the grid is not rebound.
        /// </summary>
        private void tsButtonCandidateEdit_Click(object sender, EventArgs e)
        {
            var row = dgvCandidate.CurrentRow;

            if (row == null)
                return;

            var candidateId = ((Candidate)row.DataBoundItem).Id;
            using (var candidateDetail = new CandidateDetailForm(candidateId))
            {
                candidateDetail.ReadOnly = !PermissionSet.LocalPermissions["Candidate", "Edit"];
                candidateDetail.ShowDialog(this);
            }
        }

        private void tsButtonCandidateDelete_Click(object sender, EventArgs e)
        {
            var row = dgvCandidate.CurrentRow;

            if (row == null)
                return;

            var candidate = (Candidate)row.DataBoundItem;

            // A row added in this session (State New) is removed from the list outright. A stored
            // row stays in the list, is marked with Delete, is hidden by the Refresh and goes to
            // the server with ContractData.
            if (candidate.State == UnitState.New)
                ContractData.Candidates.Remove(candidate);
            else
                candidate.Delete();

            RefreshCandidates();
        }

        private void addContractPosButton_Click(object sender, EventArgs e)
        {
            // The new position is tied to the contract's Id. The dialog gets its measure units and
            // countries from ContractInfo.
            ContractPos newContractPos = new ContractPos(Contract.Id.Value);

            using (ContractPosForm dlg = new ContractPosForm())
            {
                dlg.Position = newContractPos;
                dlg.MeasureUnits = ContractInfo.MeasureUnits;
                dlg.OriginalCountries = ContractInfo.OriginCountries;
                dlg.ShowDialog(this);

                // Only OK appends dlg.Position. Cancel leaves the list untouched.
                if (dlg.DialogResult == DialogResult.OK)
                {
                    newContractPos = dlg.Position;
                    ContractData.ContractPos.Add(newContractPos);
                    RefreshContractPos();
                }
            }
        }

        private void editContractPosButton_Click(object sender, EventArgs e)
        {
            var row = dgvContractsPos.CurrentRow;

            if (row == null)
                return;

            ContractPos editContractPos = (ContractPos)row.DataBoundItem;

            using (ContractPosForm dlg = new ContractPosForm())
            {
                dlg.Position = editContractPos;
                dlg.MeasureUnits = ContractInfo.MeasureUnits;
                dlg.OriginalCountries = ContractInfo.OriginCountries;
                dlg.ShowDialog(this);

                if (dlg.DialogResult == DialogResult.OK)
                {
                    // The bound object is removed and dlg.Position is added at the end, so an
                    // edited row moves to the bottom of the grid. A stored row is flagged changed,
                    // while a New row stays New.
                    ContractData.ContractPos.Remove(editContractPos);

                    editContractPos = dlg.Position;

                    if (editContractPos.State != UnitState.New)
                        editContractPos.SetChanged();

                    ContractData.ContractPos.Add(editContractPos);
                    RefreshContractPos();
                }
            }
        }

        private void deleteContractPosButton_Click(object sender, EventArgs e)
        {
            var row = dgvContractsPos.CurrentRow;

            if (row == null)
                return;

            ContractPos delContractPos = (ContractPos)row.DataBoundItem;

            // Same New-versus-stored rule as for suppliers: a New row is dropped, a stored row is
            // marked deleted.
            if (delContractPos.State == UnitState.New)
                ContractData.ContractPos.Remove(delContractPos);
            else
                delContractPos.Delete();

            RefreshContractPos();
        }

        private void addBudgetKBKButton_Click(object sender, EventArgs e)
        {
            // Creates a TypeId 5 qualifier with an empty code, which EditContractsKBK fills from
            // ContractInfo.Qualifiers.
            ContractQualifier newContractQualifier = new ContractQualifier(Contract.Id.Value, 5, string.Empty);
            using (EditContractsKBK dlg = new EditContractsKBK(ContractInfo.Qualifiers, newContractQualifier))
            {
                dlg.ShowDialog(this);

                if (dlg.DialogResult == DialogResult.OK)
                {
                    newContractQualifier = dlg.Qualifier;
                    ContractData.ContractQualifiers.Add(newContractQualifier);
                    RefreshBudgetContractQualifiers();

                    // On OK, a TypeId 15 twin with the same Code is added for the termination
                    // financing grid. Later lookups match twins only by Code and TypeId, so two
                    // budget rows with the same Code find the same twin.
                    ContractData.ContractQualifiers.Add(
                        new ContractQualifier(Contract.Id.Value, 15, newContractQualifier.Code));
                    RefreshExecutionQualifiers();
                }
            }
        }

        private void editBudgetKBKButton_Click(object sender, EventArgs e)
        {
            var row = dgvContractsQualifiers0.CurrentRow;

            if (row == null)
                return;

            ContractQualifier qualifier = (ContractQualifier)row.DataBoundItem;
            // The twin is looked up before the dialog opens, while the old Code is still set, so
            // it can be given the new Code afterwards. State is not filtered, so a twin already
            // marked Deleted can also match.
            var executionQualifier = ContractData.ContractQualifiers.FirstOrDefault(
                        q => q.Code == qualifier.Code && q.TypeId == 15);

            using (EditContractsKBK dlg = new EditContractsKBK(ContractInfo.Qualifiers, qualifier))
            {
                dlg.ShowDialog(this);

                if (dlg.DialogResult == DialogResult.OK)
                {
                    // Remove followed by Add moves the qualifier to the end of ContractQualifiers.
                    // Whatever object the dialog returns is the one stored.
                    ContractData.ContractQualifiers.Remove(qualifier);
                    qualifier = dlg.Qualifier;

                    if (qualifier.State != UnitState.New)
                        qualifier.SetChanged();
                    ContractData.ContractQualifiers.Add(qualifier);
                    RefreshBudgetContractQualifiers();

                    if (executionQualifier != null)
                    {
                        // Renaming the twin keeps the pair matched by Code on later edits and
                        // deletes.
                        executionQualifier.Code = qualifier.Code;

                        if (executionQualifier.State != UnitState.New)
                            executionQualifier.SetChanged();

                        RefreshExecutionQualifiers();
                    }
                }
            }
        }

        private void deleteBudgetKBKButton_Click(object sender, EventArgs e)
        {
            var row = dgvContractsQualifiers0.CurrentRow;

            if (row == null)
                return;

            ContractQualifier qualifier = (ContractQualifier)row.DataBoundItem;
            // The twin is found before the qualifier is removed, while its Code is still in hand.
            var executionQualifier = ContractData.ContractQualifiers.FirstOrDefault(
                        q => q.Code == qualifier.Code && q.TypeId == 15);

            if (qualifier.State == UnitState.New)
                ContractData.ContractQualifiers.Remove(qualifier);
            else
                qualifier.Delete();

            RefreshBudgetContractQualifiers();

            // The twin gets the same New-versus-stored treatment, so the two lists stay paired.
            if (executionQualifier != null)
            {
                if (executionQualifier.State == UnitState.New)
                    ContractData.ContractQualifiers.Remove(executionQualifier);
                else
                    executionQualifier.Delete();

                RefreshExecutionQualifiers();
            }
        }

        private void addKBKButton_Click(object sender, EventArgs e)
        {
            // Unlike the other add handlers, this one checks Contract.Id first; without an Id
            // nothing happens.
            if (Contract.Id.HasValue)
            {
                ContractQualifier newContractQualifier = new ContractQualifier(Contract.Id.Value, 2, string.Empty);
                using (EditContractsKBK dlg = new EditContractsKBK(ContractInfo.Qualifiers, newContractQualifier))
                {
                    dlg.ShowDialog(this);

                    if (dlg.DialogResult == DialogResult.OK)
                    {
                        newContractQualifier = dlg.Qualifier;
                        ContractData.ContractQualifiers.Add(newContractQualifier);
                        RefreshContractQualifiers();

                        // On OK, a TypeId 12 twin with the same Code is added, mirroring the type
                        // 15 twin of budget rows.
                        ContractData.ContractQualifiers.Add(
                            new ContractQualifier(Contract.Id.Value, 12, newContractQualifier.Code));
                        RefreshExecutionQualifiers();
                    }
                }
            }
        }

        private void editKBKButton_Click(object sender, EventArgs e)
        {
            var row = dgvContractsQualifiers1.CurrentRow;

            if (row == null)
                return;

            ContractQualifier qualifier = (ContractQualifier)row.DataBoundItem;
            // Mirror of editBudgetKBKButton_Click for TypeId 2 rows and their TypeId 12 twins.
            var executionQualifier = ContractData.ContractQualifiers.FirstOrDefault(
                        q => q.Code == qualifier.Code && q.TypeId == 12);

            using (EditContractsKBK dlg = new EditContractsKBK(ContractInfo.Qualifiers, qualifier))
            {
                dlg.ShowDialog(this);

                if (dlg.DialogResult == DialogResult.OK)
                {
                    ContractData.ContractQualifiers.Remove(qualifier);
                    qualifier = dlg.Qualifier;

                    if (qualifier.State != UnitState.New)
                        qualifier.SetChanged();
                    ContractData.ContractQualifiers.Add(qualifier);
                    RefreshContractQualifiers();

                    if (executionQualifier != null)
                    {
                        executionQualifier.Code = qualifier.Code;

                        if (executionQualifier.State != UnitState.New)
                            executionQualifier.SetChanged();

                        RefreshExecutionQualifiers();
                    }
                }
            }
        }

        private void deleteKBKButton_Click(object sender, EventArgs e)
        {
            var row = dgvContractsQualifiers1.CurrentRow;

            if (row == null)
                return;

            ContractQualifier qualifier = (ContractQualifier)row.DataBoundItem;
            // Mirror of deleteBudgetKBKButton_Click for TypeId 2 rows and their TypeId 12 twins.
            var executionQualifier = ContractData.ContractQualifiers.FirstOrDefault(
                        q => q.Code == qualifier.Code && q.TypeId == 12);

            if (qualifier.State == UnitState.New)
                ContractData.ContractQualifiers.Remove(qualifier);
            else
                qualifier.Delete();

            RefreshContractQualifiers();

            if (executionQualifier != null)
            {
                if (executionQualifier.State == UnitState.New)
                    ContractData.ContractQualifiers.Remove(executionQualifier);
                else
                    executionQualifier.Delete();

                RefreshExecutionQualifiers();
            }
        }

        private void dgvContractsPos_CellDoubleClick(object sender, DataGridViewCellEventArgs  e)
        {
            // Only the Comment column opens the text editor. The grid itself is read-only, so
            // comments are changed only this way. The dialog is read-only when the form is.
            if (e.ColumnIndex != CommentColumn.Index)
                return;

            if (dgvContractsPos.CurrentRow == null)
                return;

            ContractPos contractPos = (ContractPos)dgvContractsPos.CurrentRow.DataBoundItem;
            TextForm tf = new TextForm();
            tf.TextValue = contractPos.Comment.Trim();
            tf.ReadOnly = _readOnly;
            tf.FormCaption = contractPos.NamePos.Trim();
            if (tf.ShowDialog(this) == DialogResult.OK)
            {
                // The new text goes straight into the bound entity. A stored row is flagged
                // changed so the edit reaches the server.
                contractPos.Comment = tf.TextValue.Trim();

                if (contractPos.State != UnitState.New)
                    contractPos.SetChanged();


                //Переход в другой объект для перерисовки
                bSave.Focus();
                // Once focus has left and returned, the grid redraws the cell from the updated
                // Comment.
                dgvContractsPos.EndEdit();
                dgvContractsPos.Focus();
            }
        }
        
       

        private void dgvContractsQualifiers0_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Same editor for the Rezume column of the budget qualifier grid, with the qualifier
            // Code as the caption.
            if (e.ColumnIndex != QualifierRezumeColumn.Index)
                return;

            var row = dgvContractsQualifiers0.CurrentRow;

            if (row == null)
                return;

            ContractQualifier qualifier = (ContractQualifier)row.DataBoundItem;
            TextForm tf = new TextForm();
            tf.TextValue = qualifier.Rezume.Trim();
            tf.ReadOnly = _readOnly;
            tf.FormCaption = qualifier.Code.Trim();
            if (tf.ShowDialog(this) == DialogResult.OK)
            {
                // A stored qualifier is flagged changed so the new note is saved.
                qualifier.Rezume = tf.TextValue.Trim();

                if (qualifier.State != UnitState.New)
                    qualifier.SetChanged();


                //Переход в другой объект для перерисовки
                bSave.Focus();
                dgvContractsQualifiers0.EndEdit();
                dgvContractsQualifiers0.Focus();
            }
        }

        /// <summary>
        /// Returns a three-way result: true when any error was found, null when only warnings were
        /// found, false when nothing was found. SaveContract refuses to save on true and asks the
        /// user on null. Every marker is cleared first, so only problems from this run stay
        /// visible.
        /// </summary>
        private bool? CheckDataBeforeSaving()
        {
            int errorsCount = 0;
            int warningCount = 0;
            errorProvider.Clear();

            candidateErrorLabel.Visible = false;
            contractPosErrorLabel.Visible = false;

            // An empty name, price, contract number, registry number or budget type is a warning.
            // A missing customer, missing dates or positions, a supplier count other than one, and
            // bad grid rows are errors.
            if (tbContractName.Text == string.Empty)
            {
                errorProvider.SetError(tbContractName, "Не заполнен предмет контракта");
                warningCount++;
            }

            if (Contract.CustomerId == null)
            {
                errorProvider.SetError(CustomerLinkLabel, "Не выбран заказчик");
                errorsCount++;
            }

            // A price of zero counts as missing, so 0.00 gives the same warning as an empty box.
            if (Contract.ContractsSum == null || Contract.ContractsSum <= 0)
            {
                errorProvider.SetError(tbContractsSum, "Не задана цена контракта");
                warningCount++;
            }

            if (tbContractNumer.Text == string.Empty)
            {
                errorProvider.SetError(tbContractNumer, "Не задан номер контракта");
                warningCount++;
            }

            if (tbReestrNumber.Text == string.Empty)
            {
                errorProvider.SetError(tbReestrNumber, "Не задан номер реестровой записи");
                warningCount++;
            }

            if (contractDatePicker.Value == null)
            {
                errorProvider.SetError(contractDatePicker, "Не задана дата заключения контракта");
                errorsCount++;
            }

            if (reestrDatePicker.Value == null)
            {
                errorProvider.SetError(reestrDatePicker, "Не задана дата внесения в реестр");
                errorsCount++;
            }

            if (endDatePicker.Value == null)
            {
                errorProvider.SetError(endDatePicker, "Не задан срок исполнения контракта");
                errorsCount++;
            }

            // Warns only when the selected values of both budget combos print as empty text.
            if (cbTypeBudget0.SelectedValue.ToString() == string.Empty && cbTypeBudget1.SelectedValue.ToString() == string.Empty)
            {
                errorProvider.SetError(cbTypeBudget0, "Не задан тип финансирования");
                warningCount++;
            }

            // Each list check selects its own tab, so the tab left open belongs to the last check
            // that failed.
            if (ContractData.ContractPos.Count(q => q.State != UnitState.Deleted) == 0)
            {
                tabContractInfo.SelectTab(tabContractsPos);
                contractPosErrorLabel.Text = "У контракта нет позиций!";
                contractPosErrorLabel.Visible = true;
                errorsCount++;
            }

            if (ContractData.Candidates.Count(c => c.State != UnitState.Deleted) == 0)
            {
                tabContractInfo.SelectTab(tabCandidate);
                candidateErrorLabel.Text = "Не выбран поставщик!";
                candidateErrorLabel.Visible = true;
                errorsCount++;
            }

            // Exactly one non-deleted supplier is required. Zero and more than one are both
            // errors, each with its own message.
            if (ContractData.Candidates.Count(c => c.State != UnitState.Deleted) > 1)
            {
                tabContractInfo.SelectTab(tabCandidate);
                candidateErrorLabel.Text = "Выбрано более одного поставщика!";
                candidateErrorLabel.Visible = true;
                errorsCount++;
            }

            // Grid rows are the bound non-deleted entities, so deleted rows are not checked. A
            // negative Summ is an error; zero passes.
            foreach (DataGridViewRow row in dgvContractsClose.Rows)
            {
                row.ErrorText = string.Empty;
                if (((ContractsClose)row.DataBoundItem).Summ < 0)
                {
                    dgvContractsClose.ShowCellErrors = true;
                    tabContractInfo.SelectTab(tabClose);
                    row.ErrorText = "Неверное значение суммы";
                    errorsCount++;
                }
            }

            foreach (DataGridViewRow row in dgvExecutionQualifiers.Rows)
            {
                row.ErrorText = string.Empty;
                if (((ContractQualifier)row.DataBoundItem).Summ < 0)
                {
                    dgvExecutionQualifiers.ShowRowErrors = true;
                    tabContractInfo.SelectTab(tabExecutionQualifiers);
                    row.ErrorText = "Неверное значение суммы";
                    errorsCount++;
                }
            }

            // Each execution row needs document details or grounds, a Summ of at least zero, and
            // an execution date. A later failed check in the same row replaces the ErrorText of an
            // earlier one, but each failure still adds to the count.
            foreach (DataGridViewRow row in dgvExecution.Rows)
            {
                row.ErrorText = string.Empty;
                var execution = (ContractsExecution)row.DataBoundItem;

                if (string.IsNullOrEmpty(execution.DocumentDetails) &&
                    string.IsNullOrEmpty(execution.Ground))
                {
                    dgvExecution.ShowRowErrors = true;
                    tabContractInfo.SelectTab(tabExecution);
                    row.ErrorText = "Не заполнены реквизиты документа и/или документы, подтверждающие исполнение контракта";
                    errorsCount++;
                }

                if (execution.Summ < 0)
                {
                    dgvExecution.ShowCellErrors = true;
                    tabContractInfo.SelectTab(tabExecution);
                    row.ErrorText = "Неверное значение суммы";
                    errorsCount++;
                }

                if (execution.DateExecution == null)
                {
                    dgvExecutionQualifiers.ShowRowErrors = true;
                    tabContractInfo.SelectTab(tabExecution);
                    row.ErrorText = "Не заполнена дата исполнения";
                    errorsCount++;
                }
            }

            // Errors outrank warnings. For example, a missing customer plus two empty text boxes
            // returns true.
            if (errorsCount > 0)
                return true;

            if (warningCount > 0)
                return null;

            return false;
        }

        /// <summary>
        /// Checks date order: the contract date must not be before the results date, and neither
        /// end date may be before the contract date. A check is skipped when either of its dates is
        /// empty. errorProvider is cleared first.
        /// </summary>
        private bool CheckDatesBeforeSaving()
        {
            bool error = false;

            errorProvider.Clear();

            if (itogDatePicker.Value != null && contractDatePicker.Value != null &&
                contractDatePicker.Value < itogDatePicker.Value)
            {
                errorProvider.SetError(contractDatePicker, "Неверно задана дата заключения контракта");
                error = true;
            }

            if (contractDatePicker.Value != null && endDatePicker.Value != null &&
                endDatePicker.Value < contractDatePicker.Value)
            {
                errorProvider.SetError(endDatePicker, "Неверно задан срок исполнения контракта");
                error = true;
            }

            if (candidateEndDatePicker.Value != null && contractDatePicker.Value != null &&
                candidateEndDatePicker.Value < contractDatePicker.Value)
            {
                errorProvider.SetError(candidateEndDatePicker, "Неверно задан срок исполнения контракта");
                error = true;
            }

            return error;
        }

        /// <summary>
        /// Asks the server whether this contract duplicates another. An empty message means no
        /// duplicate; otherwise the message is shown with a fixed suffix and true is returned.
        /// </summary>
        private bool CheckContractForDuplication()
        {
            bool error = false;
            string errorMessage = ServerProxyCommon.Instance.CheckContractForDuplication(Contract);
            if (errorMessage != string.Empty)
            {
                error = true;
                MessageBox.Show(this, errorMessage + "Cохранение невозможно.", "Сохранение контракта", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return error;
        }

        /// <summary>
        /// Copies the controls back into Contract and derives the summary fields from the child
        /// lists. It must run before SaveContractData, because most header edits live only in the
        /// controls. A New contract stays New; any other is flagged changed.
        /// </summary>
        private void CollectData()
        {
            if (Contract.State != UnitState.New)
                Contract.SetChanged();

            try
            {
                // First throws when no supplier is left, and the empty catch then keeps the
                // previous supplier fields. Both queries take the first non-deleted supplier in
                // list order.
                Contract.CandidateId = ContractData.Candidates.Where(c => c.State != UnitState.Deleted).Select(c => c.Id).First();
                Contract.CandidateName = ContractData.Candidates.Where(c => c.State != UnitState.Deleted).Select(c => c.Name).First();
            }
            catch
            {
            }

            Contract.ContractsName = tbContractName.Text;
            Contract.ReestrNumber = tbReestrNumber.Text;
            Contract.ContractNumer = tbContractNumer.Text;
            Contract.CompetitionType = (int)competitionTypeComboBox.SelectedValue;
            Contract.CompetitionTypeText = competitionTypeComboBox.Text;
            Contract.NumIzv = tbNumIzv.Text;
            Contract.ContractDate = contractDatePicker.Value;
            Contract.DateItog = itogDatePicker.Value;
            Contract.ResursFinans = tbResursFinans.Text;
            Contract.Documents = tbDocuments.Text;
            // TypeBudget0Id is stored as a nullable int and TypeBudget1Id as text. A null
            // SelectedValue gives null and an empty string respectively.
            Contract.TypeBudget0Id = cbTypeBudget0.SelectedValue == null ? (int?)null : Convert.ToInt32(cbTypeBudget0.SelectedValue);
            Contract.TypeBudget1Id = cbTypeBudget1.SelectedValue == null ? string.Empty : cbTypeBudget1.SelectedValue.ToString();
            Contract.ReestrDate = reestrDatePicker.Value;
            Contract.DateEnd = endDatePicker.Value;
            Contract.ActualSendingDate = actualSendingDatePicker.Value;
            Contract.CandidateEndDate = candidateEndDatePicker.Value;
            
            // ExecutionSumm is the Summ total over non-deleted execution rows; for example, 300
            // and 200 give 500, and an empty list gives 0.
            var executions = ContractData.ContractsExecution.Where(q => q.State != UnitState.Deleted);
            Contract.ExecutionSumm =  executions != null ? executions.Sum(q => q.Summ) : 0;

            // QualifierCode joins the codes of non-deleted type 2 and type 5 qualifiers with a
            // comma and a space; for example, codes A and B give "A, B". The twins of type 12 and
            // 15 are left out.
            Contract.QualifierCode = String.Join(", ", ContractData.ContractQualifiers
                .Where(q => q.State != UnitState.Deleted && (q.TypeId == 2 || q.TypeId == 5)).Select(q => q.Code).ToArray());

            // TerminationSumm is null when no non-deleted close row exists. Otherwise it is the
            // total of those rows' Summ, not of their TerminationSumm.
            Contract.TerminationSumm = ContractData.ContractsClose.Count(q => q.State != UnitState.Deleted) <= 0 ?
                    (decimal?)null :
                    ContractData.ContractsClose.Where(q => q.State != UnitState.Deleted).Sum(q => q.Summ);

            // LastExecutionDate is set only when payments equal the price exactly. For example,
            // price 500 with payments 300 and 200 gives the latest DateExecution, while 499 paid
            // gives null. A null price never equals the total, so it also gives null.
            Contract.LastExecutionDate =
                Contract.ExecutionSumm == Contract.ContractsSum ?
                ContractData.ContractsExecution.Where(q => q.State != UnitState.Deleted).Max(q => q.DateExecution) :
                (DateTime?)null;

            // The budget tab is hidden when the first budget combo's value prints as empty text.
            // In that case every type 5 qualifier and its type 15 twin is dropped or marked
            // deleted before saving.
            if (!tabContractInfo.TabPages.Contains(tabContractsQualifiers0))
            {
                // ToList copies the matches first, because the loop removes items from
                // ContractQualifiers while it runs.
                var budgetExecutionQualifiers = ContractData.ContractQualifiers.Where(
                    q => q.TypeId == 5).ToList();

                foreach (var qualifier in budgetExecutionQualifiers)
                {
                    if (qualifier.State == UnitState.New)
                        ContractData.ContractQualifiers.Remove(qualifier);
                    else
                        qualifier.Delete();

                    var executionQualifier = ContractData.ContractQualifiers.FirstOrDefault(
                        q => q.TypeId == 15 && q.Code == qualifier.Code);

                    if (executionQualifier != null)
                    {
                        if (executionQualifier.State == UnitState.New)
                            ContractData.ContractQualifiers.Remove(executionQualifier);
                        else
                            executionQualifier.Delete();
                    }
                }
            }

            // Mirror of the block above for the second budget combo, type 2 qualifiers and their
            // type 12 twins.
            if (!tabContractInfo.TabPages.Contains(tabContractsQualifiers1))
            {
                var executionQualifiers = ContractData.ContractQualifiers.Where(
                    q => q.TypeId == 2).ToList();

                foreach (var qualifier in executionQualifiers)
                {
                    if (qualifier.State == UnitState.New)
                        ContractData.ContractQualifiers.Remove(qualifier);
                    else
                        qualifier.Delete();

                    var executionQualifier = ContractData.ContractQualifiers.FirstOrDefault(
                        q => q.TypeId == 12 && q.Code == qualifier.Code);

                    if (executionQualifier != null)
                    {
                        if (executionQualifier.State == UnitState.New)
                            ContractData.ContractQualifiers.Remove(executionQualifier);
                        else
                            executionQualifier.Delete();
                    }
                }
            }
        }
       
        private void baseContractButton_Click(object sender, EventArgs e)
        {
            // Shows the contract's BaseContract text in a read-only multiline box inside a modal
            // popup. Select(0, 0) puts the caret at the start with nothing selected.
            TextBox tb = new TextBox();

            tb.Text = Contract.BaseContract;
            tb.ReadOnly = true;
            tb.Multiline = true;
            tb.Size = new Size(500, 400);
            tb.Select(0, 0);

            using (var popupForm = new PopupForm("Основание заключения контракта", tb))
            {
                popupForm.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                popupForm.StartPosition = FormStartPosition.CenterParent;
                popupForm.bOkText = "Закрыть";
                popupForm.ShowDialog(this);
            }
        }

        #region Сохранение контракта

        private void bSave_Click(object sender, EventArgs e)
        {
            // On success DialogResult becomes OK, which closes a form shown with ShowDialog. On
            // failure the form stays open.
            if (SaveContract())
                this.DialogResult = DialogResult.OK;
        }


        private bool SaveContract()
        {
            // The order counts: validation reads the controls and ContractData, CollectData then
            // writes Contract, the duplicate check sends that updated Contract, and only then is
            // ContractData saved.
            var validationResult = CheckDataBeforeSaving();
            // The cast runs only after null has been excluded.
            if (validationResult != null && (bool)validationResult)
            {
                MessageBox.Show(this, "Неверно заполнены данные, сохранение невозможно.", "Сохранение контракта", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // When there are only warnings, the user decides; Cancel stops the save before
            // anything is collected.
            if (validationResult == null &&
                MessageBox.Show(this, "Контракт содержит ошибки. Сохранить?", "Сохранение контракта", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                return false;

            CollectData();

            // Contracts whose CompetitionType is 7 skip the server duplicate check.
            if (Contract.CompetitionType != 7)
            {
                if (CheckContractForDuplication())
                    return false;
            }

            // Counts as saved when the server call returns any non-null result.
            return ServerProxyCommon.Instance.SaveContractData(ContractData) != null;
        }

        #endregion

        private void addExecutionButton_Click(object sender, EventArgs e)
        {
            // Adds an empty execution row straight into the editable grid. Its fields are filled
            // by typing in the cells and are checked only at save.
            ContractsExecution execution = new ContractsExecution(Contract.Id.Value);
            ContractData.ContractsExecution.Add(execution);
            RefreshContractsExecution();
        }

        private void deleteExecutionButton_Click(object sender, EventArgs e)
        {
            var row = dgvExecution.CurrentRow;

            if (row == null)
                return;

            ContractsExecution execution = (ContractsExecution)row.DataBoundItem;

            if (execution.State == UnitState.New)
                ContractData.ContractsExecution.Remove(execution);
            else
                execution.Delete();

            RefreshContractsExecution();
        }

        private void dgvExecution_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // ColumnIndex -1 is the row header and is ignored.
            if (e.ColumnIndex == -1)
                return;

            var row = dgvExecution.CurrentRow;

            if (row == null)
                return;

            // The edited row is read from CurrentRow. A stored row is flagged changed so the cell
            // edit reaches the server.
            ContractsExecution execution = (ContractsExecution)row.DataBoundItem;

            if (execution.State != UnitState.New)
                execution.SetChanged();

            UpdateExecutionLabels();
        }

        /// <summary>
        /// Recomputes the execution footer. The total always sums Summ over non-deleted executions.
        /// While any non-deleted close row exists, the termination labels appear and both balances
        /// stay at zero. Otherwise each balance is the price minus the paid sums; for example,
        /// price 1000 with payments 300 and 200 gives 500.
        /// </summary>
        void UpdateExecutionLabels()
        {
            totalExecutionSummLabel.Text = ContractData.ContractsExecution
                .Where(q => q.State != UnitState.Deleted).Sum(q => q.Summ).ToString("C2");

            decimal balance = 0;
            decimal balanceOOS = 0;

            if (ContractData.ContractsClose.Count(q => q.State != UnitState.Deleted) > 0)
            {
                closeDateTextLabel.Visible = closeDateLabel.Visible =
                terminationSummTextLabel.Visible = terminationSummLabel.Visible = true;

                // Takes the latest DateClose among non-deleted close rows. "d" prints the current
                // culture's short date.
                DateTime? closeDate = ContractData.ContractsClose.Where(q => q.State != UnitState.Deleted).Max(q => q.DateClose);
                closeDateLabel.Text = closeDate.HasValue ? closeDate.Value.ToString("d") : string.Empty;
                terminationSummLabel.Text = ContractData.ContractsClose.Where(q => q.State != UnitState.Deleted).Sum(q => q.TerminationSumm).ToString("C2");
            }
            else
            {
                decimal contractSumm = Contract.ContractsSum.HasValue ? Contract.ContractsSum.Value : 0;

                balance =
                    contractSumm - ContractData.ContractsExecution
                    .Where(q => q.State != UnitState.Deleted).Sum(q => q.Summ);

                // The published-payments balance counts a missing SummOOS as 0.
                balanceOOS =
                    contractSumm - ContractData.ContractsExecution
                    .Where(q => q.State != UnitState.Deleted).Sum(q => q.SummOOS ?? 0);                
            }

            balanceExecutionLabel.Text = balance.ToString("C2");
            oosExecutionLabel.Text = balanceOOS.ToString("C2");
        }

        private void addCloseButton_Click(object sender, EventArgs e)
        {
            // Adding the first close row also brings back the termination financing tab through
            // RefreshContractsClose.
            ContractsClose close = new ContractsClose(Contract.Id.Value);
            ContractData.ContractsClose.Add(close);
            RefreshContractsClose();
        }

        private void deleteCloseButton_Click(object sender, EventArgs e)
        {
            var row = dgvContractsClose.CurrentRow;

            if (row == null)
                return;

            ContractsClose close = (ContractsClose)row.DataBoundItem;

            // Deleting the last non-deleted close row removes the termination financing tab
            // through RefreshContractsClose.
            if (close.State == UnitState.New)
                ContractData.ContractsClose.Remove(close);
            else
                close.Delete();

            RefreshContractsClose();
        }

        private void dgvContractsClose_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Same change tracking as dgvExecution_CellValueChanged, for close rows, followed by a
            // footer update.
            if (e.ColumnIndex == -1)
                return;

            var row = dgvContractsClose.CurrentRow;

            if (row == null)
                return;

            ContractsClose close = (ContractsClose)row.DataBoundItem;

            if (close.State != UnitState.New)
                close.SetChanged();

            UpdateExecutionLabels();
        }

        private void dgvExecutionQualifiers_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only the Summ column can be edited in this grid, so changes in other columns are
            // ignored.
            if (e.ColumnIndex != ExecutionQualifierSummColumn.Index)
                return;

            var row = dgvExecutionQualifiers.CurrentRow;

            if (row == null)
                return;

            ContractQualifier qualifier = (ContractQualifier)row.DataBoundItem;

            if (qualifier.State != UnitState.New)
                qualifier.SetChanged();
        }

        private void cbTypeBudget0_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null SelectedValue changes nothing.
            if (cbTypeBudget0.SelectedValue == null)
                return;

            // Hides the budget qualifier tab when the value prints as empty text and shows it
            // otherwise. Add puts the tab at the end, so the tab order can differ from
            // InitializeComponent.
            if (cbTypeBudget0.SelectedValue.ToString() == string.Empty && tabContractInfo.TabPages.Contains(tabContractsQualifiers0))
                tabContractInfo.TabPages.Remove(tabContractsQualifiers0);
            else
                if (!tabContractInfo.TabPages.Contains(tabContractsQualifiers0))
                    tabContractInfo.TabPages.Add(tabContractsQualifiers0);
        }

        private void cbTypeBudget1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirror of cbTypeBudget0_SelectedIndexChanged for the second combo and
            // tabContractsQualifiers1.
            if (cbTypeBudget1.SelectedValue == null)
                return;

            if (cbTypeBudget1.SelectedValue.ToString() == string.Empty && tabContractInfo.TabPages.Contains(tabContractsQualifiers1))
                tabContractInfo.TabPages.Remove(tabContractsQualifiers1);
            else
                if (!tabContractInfo.TabPages.Contains(tabContractsQualifiers1))
                    tabContractInfo.TabPages.Add(tabContractsQualifiers1);
        }

        private void dgvContractsClose_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // A sum typed in an invalid format shows a message, and CancelEdit restores the
            // previous value. Errors in other columns get no message here.
            if (e.ColumnIndex == closeSummColumn.Index)
            {
                MessageBox.Show(this, "Неверное значение суммы!", "Ошибка ввода данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dgvContractsClose.CancelEdit();
            }
        }

        private void dgvExecutionQualifiers_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Same handling for the Summ column of the termination financing grid.
            if (e.ColumnIndex == ExecutionQualifierSummColumn.Index)
            {
                MessageBox.Show(this, "Неверное значение суммы!", "Ошибка ввода данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dgvExecutionQualifiers.CancelEdit();
            }
        }

        private void dgvExecution_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Same handling for the paid-sum column of the execution grid.
            if (e.ColumnIndex == ExecutionSummColumn.Index)
            {
                MessageBox.Show(this, "Неверное значение суммы!", "Ошибка ввода данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dgvExecution.CancelEdit();
            }
        }

        private void viewRemarksButton_Click(object sender, EventArgs e)
        {
            // Works only with the UseContractsRegisterWPF permission and for a contract with a
            // non-negative Id. Yes saves first and stops if saving fails, No opens the remarks
            // list with the stored data, and Cancel does nothing.
            if (PermissionSet.LocalPermissions["Contracts", "UseContractsRegisterWPF"])
            {
                if (Contract.Id != null && Contract.Id >= 0)
                {
                    System.Windows.MessageBoxResult msgResult = DXMessageBox.Show("В контракт были внесены изменения. Список ошибок обновится только после сохранения внесённых именений. \r\nСохранить внесённые изменения?",
                        "Сведения о контракте", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No);

                    if (msgResult == System.Windows.MessageBoxResult.Yes)
                    {
                        // CollectData runs here and again inside SaveContract, so the same values
                        // are written twice.
                        CollectData();

                        if (!SaveContract())
                            return;
                    }

                    if (msgResult == System.Windows.MessageBoxResult.Cancel)
                        return;

                    // The remarks window gets the contract's current Status, which this form never
                    // changes.
                    new Wnd_ContractsError((int)Contract.Id) { ContractStatus = Contract.Status }.ShowDialog();
                }
            }
        }

        private void menuItem_viewRemarks_Click(object sender, EventArgs e)
        {
            // Menu version of viewRemarksButton_Click, with the same permission check, prompt and
            // order of steps.
            if (PermissionSet.LocalPermissions["Contracts", "UseContractsRegisterWPF"])
            {
                if (Contract.Id != null && Contract.Id >= 0)
                {
                    System.Windows.MessageBoxResult msgResult = DXMessageBox.Show("В контракт были внесены изменения. Список ошибок обновится только после сохранения внесённых именений. \r\nСохранить внесённые изменения?",
                        "Сведения о контракте", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No);

                    if (msgResult == System.Windows.MessageBoxResult.Yes)
                    {
                        CollectData();
                        if (!SaveContract())
                            return;
                    }

                    if (msgResult == System.Windows.MessageBoxResult.Cancel)
                        return;

                    new Wnd_ContractsError((int)Contract.Id) { ContractStatus = Contract.Status }.ShowDialog();
                }
            }
        }

        private void miReports_Popup(object sender, EventArgs e)
        {
            // Rebuilds the report list each time the menu opens, passing
            // GetContractReportParameter so that reports can ask for their parameters by name.
            _reportMenu.PopulateReportMenu("contracts", GetContractReportParameter, 1);
        }

        /// <summary>
        /// Answers report parameter requests by lowercased name. Only contract_id is known, and it
        /// gives null when the contract has no Id; any other name also gives null.
        /// </summary>
        private object GetContractReportParameter(string name)
        {
            switch (name.ToLower())
            {
                case "contract_id":
                    if (_dataWithInfo.Data.Contract.Id != null)
                        return _dataWithInfo.Data.Contract.Id;
                    break;
            }

            return null;
        }

    }
}
