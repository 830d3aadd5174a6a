// Written from its caller: the properties of one offer position, shown in a popup (OfferPositionsForm).
using System.Data;
using System.Windows.Forms;
using Velvotra.DataSets;

namespace Velvotra.Common
{
    /// <summary>
    /// Свойства позиции предложения: название поля и значение, только для просмотра
    /// </summary>
    public class UC_OfferPosProp : UserControl
    {
        public UC_OfferPosProp(OfferDS.Offer_PosRow row)
        {
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            list.Columns.Add("Свойство", 200);
            list.Columns.Add("Значение", 250);
            foreach (DataColumn column in row.Table.Columns)
            {
                list.Items.Add(new ListViewItem(new[] { column.Caption, row[column].ToString() }));
            }
            Controls.Add(list);
            Size = new System.Drawing.Size(470, 300);
        }
    }
}
