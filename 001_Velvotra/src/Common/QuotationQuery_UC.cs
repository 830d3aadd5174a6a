// Written from its callers (declared nowhere in the first commit): the quotation query offers register ("Реестр котировочных заявок" tab of
// the main window). Of the tab's arguments the icon is for windows opened from the register (none here), then editing and a refresh button.
// The first commit's ServerProxyCommon holds no operation that saves rows of this register, so the grid stays read-only whatever allowEdit says.
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    public class QuotationQuery_UC : UserControl
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill };

        public QuotationQuery_UC(Icon icon, bool allowEdit, bool showRefresh)
        {
            // Правки строк реестра сохранить нечем: таблица только для просмотра
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            Controls.Add(_grid);
            if (showRefresh)
            {
                var refresh = new Button { Text = "Обновить", Dock = DockStyle.Top };
                refresh.Click += (s, e) => RefreshData();
                Controls.Add(refresh);
            }
            Load += (s, e) => RefreshData();
        }

        public void RefreshData()
        {
            _grid.DataSource = ServerProxyCommon.Instance.GetQuotationQueryOffersRegister();
        }
    }
}
