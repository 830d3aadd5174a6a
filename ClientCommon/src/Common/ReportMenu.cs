using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Меню отчетов для разделов клиента: отчеты раздела - отчеты списка пользователя с
    /// MappingCatalog, равным имени раздела ("orders", "competitions", ...). Пункты разделов
    /// загружаются в меню один раз и скрыты; при открытии меню показываются пункты текущего раздела.
    /// </summary>
    public class ReportMenu
    {
        private readonly string[] _relations;
        private readonly Dictionary<string, List<ToolStripMenuItem>> _items = new Dictionary<string, List<ToolStripMenuItem>>();
        private Func<string, object> _getParameter;
        private ToolStripMenuItem _menu;

        public ReportMenu(string[] relations)
        {
            _relations = relations;
        }

        /// <summary>
        /// Пункты меню отчетов раздела relation для торгов вида compType: папки пути отчета (Path, части через "/")
        /// идут раньше своих отчетов. Вид торгов отчет не несет (в Report его нет), поэтому отбор - по разделу.
        /// </summary>
        public static ReportMenuItem[] GetByCompTypeAndRelation(int compType, string relation)
        {
            var items = new List<ReportMenuItem>();
            var folders = new Dictionary<string, ReportMenuItem>();
            foreach (Report report in ClientReport.List.Where(r => r.MappingCatalog == relation && !r.Hidden))
            {
                ReportMenuItem parent = null;
                string path = string.Empty;
                foreach (string part in (report.Path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    path += "/" + part;
                    ReportMenuItem folder;
                    if (!folders.TryGetValue(path, out folder))
                    {
                        folder = new ReportMenuItem { Id = -(folders.Count + 1), Parent = parent, MenuItem = new ToolStripMenuItem(part) };
                        folders.Add(path, folder);
                        items.Add(folder);
                    }
                    parent = folder;
                }
                items.Add(new ReportMenuItem { Id = report.Id, Name = report.Name, Parent = parent, Report = report, MenuItem = new ToolStripMenuItem(report.Title ?? report.Name) });
            }
            return items.ToArray();
        }

        /// <summary>Пункт отчета с именем name (любого раздела) или null.</summary>
        public static ReportMenuItem getByReportName(string name)
        {
            Report report = ClientReport.List[name];
            return report == null ? null : new ReportMenuItem { Id = report.Id, Name = report.Name, Report = report, MenuItem = new ToolStripMenuItem(report.Title ?? report.Name) };
        }

        public void LoadReportMenu(ToolStripMenuItem menu)
        {
            _menu = menu;
            foreach (string relation in _relations)
                LoadRelation(relation);
        }

        private List<ToolStripMenuItem> LoadRelation(string relation)
        {
            var items = new List<ToolStripMenuItem>();
            foreach (Report report in ClientReport.List.Where(r => r.MappingCatalog == relation && !r.Hidden))
            {
                var item = new ToolStripMenuItem(report.Title ?? report.Name) { Tag = report, Visible = false };
                item.Click += ReportItem_Click;
                _menu.DropDownItems.Add(item);
                items.Add(item);
            }
            _items[relation] = items;
            return items;
        }

        /// <summary>
        /// Показывает пункты раздела relation; без выбранных строк (selectedCount 0) они недоступны.
        /// Раздел, не названный при создании меню, загружается при первом обращении.
        /// Значения параметров отчета берутся у getParameter по имени параметра.
        /// </summary>
        public void PopulateReportMenu(string relation, Func<string, object> getParameter, int selectedCount)
        {
            _getParameter = getParameter;
            List<ToolStripMenuItem> items;
            if (!_items.TryGetValue(relation, out items))
                items = LoadRelation(relation);
            foreach (ToolStripMenuItem item in items)
            {
                item.Visible = true;
                item.Enabled = selectedCount > 0;
            }
        }

        public void HideReportMenu()
        {
            foreach (ToolStripMenuItem item in _items.Values.SelectMany(x => x))
                item.Visible = false;
        }

        private void ReportItem_Click(object sender, EventArgs e)
        {
            // Копия отчета: значения параметров не остаются в общем списке отчетов.
            var report = new Report((Report)((ToolStripMenuItem)sender).Tag);
            foreach (ReportParameter parameter in report.Parameters)
            {
                object value = _getParameter == null ? null : _getParameter(parameter.Name);
                if (value != null)
                    parameter.Value = value;
            }
            using (var form = new UniversalReportForm(report))
            {
                form.ShowDialog();
            }
        }
    }
}
