/*
 * Shows contract projects from the shared Manager singleton, filtered by the controls at the top,
 * and acts on the grid's current row. Reload reads the filters, has Manager load the matching
 * projects, rebinds the grid and refreshes the status combo. It runs when the control loads and
 * when the refresh button is clicked. SetFindOrCreateMode stores a competition id on Manager and
 * presets the code filter without reloading, so the next Reload offers to create a project if no
 * project matches. Entering a row enables or disables sending according to that row's
 * SendingAllowed flag.
 */
using System;
using System.Windows.Forms;
using Velvotra.Messages.ContractProjects;
using System.ComponentModel;
using Velvotra.Common.Properties;
// ReSharper disable LocalizableElement

namespace Velvotra.Common.ContractProjects
{
    public partial class ContractProjectsList : UserControl
    {
        /// <summary>
        /// Set to true only after the first Reload in the Load handler finishes, and exposed
        /// through IsLoaded.
        /// </summary>
        private bool _isLoaded;
        public ContractProjectsList()
        {
            InitializeComponent();
            // With auto-generation off, the grid shows only the designer's five columns, each
            // bound through its DataPropertyName.
            contractsDataGridView.AutoGenerateColumns = false;
        }       

        public void Reload()
        {
            var manager = Manager.Instance;
            // The pending competition id is read and cleared before loading, so a find-or-create
            // request is handled once; the Reload that follows a successful creation sees null and
            // does not reopen the dialog.
            var competitionId = manager.CompetitionId;
            manager.CompetitionId = null;

            Filters filters = ReadFilters();

            manager.Load(filters);            
            contractsDataGridView.DataSource = new BindingList<ContractProject>(Manager.Instance.Descriptions);
            RefreshStatusFilter();

            // The creation dialog opens only when SetFindOrCreateMode left an id and the filtered
            // load returned no projects, for example a preset competition code with no matching
            // project.
            if (competitionId.HasValue && manager.Descriptions.Count == 0)
            {
                InitiateCreationDialog(competitionId.Value);
            }
        }

        private void RefreshStatusFilter()
        {
            // The current selection is saved before the combo is rebound so it can be put back; no
            // selection gives null, which is restored as -1.
            var selectedValue = (int?) statusFilterComboBox.SelectedValue;

            statusFilterComboBox.DataSource = Manager.Instance.Statuses;
            statusFilterComboBox.ValueMember = "Id";
            statusFilterComboBox.DisplayMember = "Name";
            // -1 is the "no status" value; ClearFilters sets it, and ReadFilters also sends it
            // when nothing is selected.
            statusFilterComboBox.SelectedValue = selectedValue ?? -1;
        }

        private void RefreshDataGrid()
        {
            ((BindingList<ContractProject>) contractsDataGridView.DataSource).ResetBindings();
        }

        private void InitiateCreationDialog(int competitionId)
        {
            using (var dialog = new CreationDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // On success Reload rebinds the grid; a CreationException is shown as its
                        // error list joined into one message box.
                        Manager.Instance.CreateContractProject(competitionId);
                        Reload();
                    }
                    catch (ContractProjects.Manager.CreationException ex)
                    {
                        DisplayErrors("Ошибка создания проекта контракта", ex.CreationErrors);
                    }
                }
            }
        }

        private void ContractProjectsList_Load(object sender, EventArgs e)
        {
            Reload();
            _isLoaded = true;
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            Reload();
        }

        private void editContractButton_Click(object sender, EventArgs e)
        {
            if(contractsDataGridView.CurrentRow == null) return;

            using (var editForm = new ContractProjectForm((ContractProject)contractsDataGridView.CurrentRow.DataBoundItem))
            {
                editForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Nothing is loaded here; the id and code take effect on the next Reload.
        /// </summary>
        public void SetFindOrCreateMode(int competitionId, string competitionCode)
        {
            var manager = Manager.Instance;
            manager.CompetitionId = competitionId;
            ClearFilters();           
            competitionCodeFilterTextBox.Text = competitionCode;
        }

        public bool IsLoaded { get { return _isLoaded; } }

        private void ClearFilters()
        {
            competitionCodeFilterTextBox.Text = "";           
            oosCompetitionCodeFilterTextBox.Text = "";           
            contractSubjectFilterTextBox.Text = "";
            statusFilterComboBox.SelectedValue = -1;
        }

        private Filters ReadFilters()
        {
            return new Filters
            {
                CompetitionCode = competitionCodeFilterTextBox.Text,
                OosCompetitionCode = oosCompetitionCodeFilterTextBox.Text,                
                StatusId = statusFilterComboBox.SelectedValue != null ? (int)statusFilterComboBox.SelectedValue : -1
            };
        }

        

        private void sendToETPButton_Click(object sender, EventArgs e)
        {
            if (contractsDataGridView.CurrentRow == null) return;
            // The confirmation box defaults to No (Button2), so pressing Enter cancels.
            if (!ConfirmContractSending()) return;

            var contractProject = ((ContractProject)contractsDataGridView.CurrentRow.DataBoundItem);

            try
            {
                contractProject.SendToEtp();
                // ResetBindings redraws every bound row, so state changed by sending becomes
                // visible without reloading from Manager.
                RefreshDataGrid();
            }
            catch (ContractProject.SendToEtpException ex)
            {
                DisplayErrors("Ошибка отправки проекта контракта", new[] {ex.Message});
            }
        }

        private bool ConfirmContractSending()
        {
            return (MessageBox.Show(this, "Вы подтверждаете отправку проекта контракта на ЭТП?", "Отправка проекта контракта",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes);
        }

        private void DisplayErrors(string caption, string[] messages)
        {
            MessageBox.Show(this, string.Join(Environment.NewLine, messages), caption, MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        private void contractsDataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            var contractProject = (ContractProject)contractsDataGridView.Rows[e.RowIndex].DataBoundItem;
            // RowEnter fires as a row becomes current, so the send button always follows the row
            // being entered.
            sendToETPButton.Enabled = contractProject.SendingAllowed;
        }

        private void jumpToCompetitionButton_Click(object sender, EventArgs e)
        {
            if (contractsDataGridView.CurrentRow == null) return;

            var contractProject = (ContractProject)contractsDataGridView.CurrentRow.DataBoundItem;

            // When no callback is assigned, the button does nothing.
            if (ShowCompetitionCallback != null)
            {
                ShowCompetitionCallback(contractProject.CompetitionId);
            }
        }

        /// <summary>
        /// Callback для перехода к торгам
        /// </summary>
        public delegate void JumpToCompetitionCallback(int competitionId);

        public JumpToCompetitionCallback ShowCompetitionCallback;
        
    }
}
