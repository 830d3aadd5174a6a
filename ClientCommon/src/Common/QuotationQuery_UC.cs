// Written from its callers: the quotation query offers register ("Реестр котировочных заявок" tab of
// the main window). Of the tab's arguments the icon is for the application cards opened from the register, then editing and a refresh button.
// No first-commit operation gives the register's rows, so they come from GetQuotationQueryOffersRegister; a row is edited in the first
// commit's card of one application (QuotationQueryOffer_Form), which saves it through SetQuotationQueryOffers.
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    public class QuotationQuery_UC : UserControl
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill };

        public QuotationQuery_UC(Icon icon, bool allowEdit, bool showRefresh)
        {
            // Строки правятся в карточке заявки (двойной щелчок при allowEdit), не в таблице
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            if (allowEdit)
                _grid.CellDoubleClick += (s, e) =>
                {
                    if (e.RowIndex < 0)
                        return;
                    var cover = (int)((DataRowView)_grid.Rows[e.RowIndex].DataBoundItem)["Cover_Id"];
                    using (var card = new QuotationQueryOffer_Form(cover) { Icon = icon })
                        card.ShowDialog(this);
                    RefreshData();
                };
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
