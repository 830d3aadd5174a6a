// Written from its callers: the kinds of initial price substantiation (main menu).
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Справочник обоснований НМЦ: виды источников обоснования, загружаются при открытии.
    /// </summary>
    public class CatalogSubstantiationForm : Form
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        public CatalogSubstantiationForm()
        {
            Text = "Обоснования НМЦ";
            Width = 700;
            Height = 500;
            Controls.Add(_grid);
            Load += (s, e) => _grid.DataSource = ServerProxyCommon.Instance.GetAllSubstantiationsTypes();
        }
    }
}
