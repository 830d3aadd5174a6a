/*
 * Lists the occupations returned by the server as checkable items and ticks those whose Id appears
 * in a data table. UpdateData can re-tick the list at any time without raising ListModified. A
 * user's click raises ListModified after the new tick state is applied. Data returns the Id of
 * each ticked occupation.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages.Candidates;

namespace Velvotra.Common
{
    /// <summary>
    /// Виды деятельности соискателя: все виды (GetOccupationsList) с отметкой выбранных; выбранные -
    /// Id из первой таблицы data (столбец Occupation_Id, иначе первый). Каждое изменение отметки
    /// сообщается событием ListModified; Data - Id отмеченных видов.
    /// </summary>
    public class OccupationForm : Form
    {
        private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "Name" };
        /// <summary>
        /// Set while UpdateData ticks items, so the ItemCheck handler ignores those changes made by
        /// code.
        /// </summary>
        private bool _updating;

        public OccupationForm(DataSet data)
        {
            Text = "Виды деятельности";
            Width = 500;
            Height = 500;
            StartPosition = FormStartPosition.CenterParent;
            OccupationsList occupations = ServerProxyCommon.Instance.GetOccupationsList();
            if (occupations != null && occupations.List != null)
                _list.Items.AddRange(occupations.List);
            // The initial ticks are applied before the ItemCheck handler is attached, so they
            // raise no ListModified.
            UpdateData(data);
            // ItemCheck приходит до смены отметки: событие отложено до ее применения.
            _list.ItemCheck += (s, e) =>
            {
                if (!_updating)
                    BeginInvoke(new Action(() => ListModified?.Invoke(this, EventArgs.Empty)));
            };
            Controls.Add(_list);
        }

        public event EventHandler ListModified;

        public bool ReadOnly
        {
            get { return !_list.Enabled; }
            set { _list.Enabled = !value; }
        }

        public int[] Data
        {
            get { return _list.CheckedItems.Cast<Occupation>().Select(x => x.Id).ToArray(); }
        }

        public void UpdateData(DataSet data)
        {
            DataTable table = data.Tables[0];
            DataColumn idColumn = table.Columns.Contains("Occupation_Id") ? table.Columns["Occupation_Id"] : table.Columns[0];
            // Rows with a DBNull Id are skipped. For Ids 3, null and 7, selected is [3, 7], so
            // only items with Id 3 or 7 end up ticked and every other item is unticked.
            var selected = table.Rows.Cast<DataRow>().Where(r => r[idColumn] != DBNull.Value).Select(r => Convert.ToInt32(r[idColumn])).ToList();
            _updating = true;
            for (int i = 0; i < _list.Items.Count; i++)
                _list.SetItemChecked(i, selected.Contains(((Occupation)_list.Items[i]).Id));
            _updating = false;
        }
    }
}
