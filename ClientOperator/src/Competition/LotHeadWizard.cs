// Written from its caller UC_OrderInLot (declared nowhere): the summary of a lot's requirements (GetLotHeadByLot), read only.
using System.Windows.Forms;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
    /// <summary>Сводка требований лота: таблица GetLotHeadByLot(lotId) без правки.</summary>
    public class LotHeadWizard : Form
    {
        public LotHeadWizard(int lotId)
        {
            Text = "Требования лота";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(700, 450);
            DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
            Button close = new Button { Text = "Закрыть", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.Add(grid);
            Controls.Add(close);
            CancelButton = close;
            System.Data.DataSet data = ServerProxyCommon.Instance.GetLotHeadByLot(lotId);
            if (data != null && data.Tables.Count > 0)
                grid.DataSource = data.Tables[0];
        }
    }
}
