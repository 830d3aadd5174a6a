// Written from its callers: the directory of properties ("Свойства" of the main menu); in select mode
// (catalog editor, request properties) the rows selected on OK are handed back in SelectedProperties.
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velvotra.DataSets;

namespace Velvotra.Common
{
    public class PropertyEditorForm : Form
    {
        private readonly CatalogDS _ds = new CatalogDS();
        private readonly DataGridView _grid = new DataGridView { Height = 300 };
        private readonly bool _selectMode;

        public PropertyEditorForm()
            : this(false, null)
        {
        }

        public PropertyEditorForm(bool selectMode)
            : this(selectMode, null)
        {
        }

        /// <param name="propertyGroup">группа свойств (null - все свойства)</param>
        public PropertyEditorForm(bool selectMode, string propertyGroup)
        {
            _selectMode = selectMode;
            Text = selectMode ? "Выбор свойств" : "Справочник свойств";
            _ds.Properties.Merge(ServerProxyCommon.Instance.GetProperties(propertyGroup));
            _ds.Properties.AcceptChanges();
            _grid.DataSource = _ds.Properties;
            _grid.ReadOnly = selectMode;
            EditFormLayout.Build(this, Apply, "Свойства", _grid);
            Height = 420;
        }

        public DataRow[] SelectedProperties
        {
            get { return _grid.SelectedRows.Cast<DataGridViewRow>().Select(r => ((DataRowView)r.DataBoundItem).Row).ToArray(); }
        }

        private void Apply()
        {
            var changes = _ds.Properties.GetChanges();
            if (!_selectMode && changes != null)
                ServerProxyCommon.Instance.SaveProperties(changes);
        }
    }
}
