// Part of CustomUserControl (written from the main window's calls): what a register does when the main window's tab changes, and the query-monitoring save.
using System.Windows;
using System.Windows.Forms;
using DevExpress.Xpf.Docking;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    public partial class CustomUserControl
    {
        /// <summary>
        /// Вкладка главного окна сменилась. Для вкладки этого реестра меню "Вид" главного окна
        /// получает пункты панелей реестра (фильтры, инспектор) и выбора колонок.
        /// </summary>
        public void MainFormTabChanged(object sender, TabChangedEvetArgs e)
        {
            if (e.UC_Recipient != this || e.MenuItemView == null)
                return;

            e.MenuItemView.DropDownItems.Clear();
            AddPanelViewItem(e.MenuItemView, "Панель фильтров", FiltersPanel);
            AddPanelViewItem(e.MenuItemView, "Инспектор", ControlInspectorPanel);
            if (dgMain != null)
                e.MenuItemView.DropDownItems.Add("Выбор колонок", null, (s, a) => dgMain.View.ShowColumnChooser());
            e.MenuItemView.Visible = true;
        }

        private static void AddPanelViewItem(ToolStripMenuItem menu, string text, LayoutPanel panel)
        {
            if (panel == null)
                return;
            var item = new ToolStripMenuItem(text) { CheckOnClick = true, Checked = panel.Visibility == Visibility.Visible };
            item.CheckedChanged += (s, a) => panel.Visibility = item.Checked ? Visibility.Visible : Visibility.Collapsed;
            menu.DropDownItems.Add(item);
        }

        /// <summary>
        /// Данные мониторинга запросов клиента - на сервер (таймер главного окна и выход из программы).
        /// </summary>
        public void SaveQueriesMonitoringData()
        {
            ServerProxyCommon.Instance.SaveQueriesMonitoringData(new QueriesMonitoringDataClass());
        }
    }
}
