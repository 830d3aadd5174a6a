using System;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Реестр договоров (WinForms): список договоров с сервера, отбор по строке плана-графика.
    /// </summary>
    public class UC_Dogovor : UserControl
    {
        private readonly ToolStrip toolStrip = new ToolStrip();
        private readonly ToolStripButton btnRefresh = new ToolStripButton("Обновить");
        private readonly ToolStripButton btnPlan = new ToolStripButton("Перейти к плану-графику");
        private readonly DataGridView dgvDogovors = new DataGridView();

        public UC_Dogovor()
        {
            dgvDogovors.Dock = DockStyle.Fill;
            dgvDogovors.ReadOnly = true;
            dgvDogovors.AllowUserToAddRows = false;
            dgvDogovors.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvDogovors.MultiSelect = false;
            btnRefresh.Click += (s, e) => RefreshData();
            btnPlan.Click += (s, e) => DogovorPlanSelect?.Invoke(this, EventArgs.Empty);
            toolStrip.Items.AddRange(new ToolStripItem[] { btnRefresh, btnPlan });
            Controls.Add(dgvDogovors);
            Controls.Add(toolStrip);
        }

        public MainForm MainForm { get; set; }

        /// <summary>
        /// Строка плана-графика, по которой отбираются договоры; список перечитывается при открытии вкладки.
        /// </summary>
        public int? PlanPosId { get; set; }

        /// <summary>
        /// Переход к строкам плана-графика текущего договора.
        /// </summary>
        public event EventHandler DogovorPlanSelect;

        /// <summary>
        /// Договор в текущей строке списка; null, если строк нет.
        /// </summary>
        public Dogovor GetCurrentDogovor()
        {
            return dgvDogovors.CurrentRow?.DataBoundItem as Dogovor;
        }

        public void MainFormTabChanged(object sender, TabChangedEvetArgs e)
        {
            if (e.Recipient == this)
                RefreshData();
        }

        private void RefreshData()
        {
            var filters = new DogovorListFilters
            {
                Statuses = string.Empty,
                PlanPosId = PlanPosId,
                AgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id
            };
            new MyBackgroundWorker().UseBackgroundWorker(
                (o, args) => args.Result = ServerProxyCommon.Instance.GetDogovorListData(filters),
                (o, args) =>
                {
                    if (args.Error != null)
                    {
                        MessageBox.Show(args.Error.Message, "Реестр договоров", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    dgvDogovors.DataSource = (args.Result as DogovorListData)?.Dogovors;
                });
        }
    }
}
