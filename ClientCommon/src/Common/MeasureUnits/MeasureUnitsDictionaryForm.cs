// Written from its callers: the directory of measure units (main menu).
using System;
using System.Windows.Forms;

namespace Velvotra.Common.MeasureUnits
{
    /// <summary>
    /// Справочник единиц измерения. LoadData загружает справочник с сервера; false - загрузить не удалось.
    /// </summary>
    public class MeasureUnitsDictionaryForm : Form
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        public MeasureUnitsDictionaryForm()
        {
            Text = "Справочник ед. измерения";
            Width = 700;
            Height = 500;
            Controls.Add(_grid);
        }

        public bool LoadData()
        {
            try
            {
                var data = ServerProxyCommon.Instance.GetMeasureUnits();
                _grid.DataSource = data.Tables.Count > 0 ? data.Tables[0] : null;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
