// Written from its caller UC_ContractsDirectory: the list of the versions
// (changes) of a contract with one register number, as GetContractsChanges gives them.
using System;
using System.Windows.Forms;

namespace Velvotra.Common.Contracts
{
    /// <summary>
    /// История изменений контракта по реестровому номеру (только просмотр).
    /// </summary>
    public class ContractsChangesHistoryForm : Form
    {
        /// <summary>
        /// Each row pairs a property name of the items returned by GetContractsChanges with its
        /// column header. Columns are added in this order, and because AutoGenerateColumns is off,
        /// only these seven show.
        /// </summary>
        private static readonly string[,] Columns =
        {
            { "ReestrDate", "Дата внесения в реестр" },
            { "ContractNumer", "Номер контракта" },
            { "ContractDate", "Дата контракта" },
            { "ContractsName", "Предмет контракта" },
            { "ContractsSum", "Сумма" },
            { "StatusText", "Статус" },
            { "SendingDate", "Дата отправки" },
        };

        private readonly DataGridView dgvChanges = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AutoGenerateColumns = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect
        };

        /// <summary>
        /// Register number of the contract. Set it before showing the form, because Load uses it
        /// both in the caption and as the query argument.
        /// </summary>
        public string ReestrNumber { get; set; }

        public ContractsChangesHistoryForm()
        {
            Width = 900;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;
            // GetLength(0) counts the rows of the two-column table, so adding a row to Columns
            // adds a grid column.
            for (int i = 0; i < Columns.GetLength(0); i++)
                dgvChanges.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = Columns[i, 0], HeaderText = Columns[i, 1], AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells });
            Controls.Add(dgvChanges);
            Load += ContractsChangesHistoryForm_Load;
        }

        private void ContractsChangesHistoryForm_Load(object sender, EventArgs e)
        {
            Text = "История изменений контракта " + ReestrNumber;
            // The server is queried on each load of the form. The grid is read-only and nothing is
            // sent back.
            dgvChanges.DataSource = ServerProxyCommon.Instance.GetContractsChanges(ReestrNumber);
        }
    }
}
