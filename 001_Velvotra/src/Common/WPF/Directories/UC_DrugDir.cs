// Written from its callers (declared nowhere in the first commit): the register of medicines, shown in a window of the main menu.
using System.Windows.Controls;
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Реестр лекарственных средств: первая страница списка с сервера.
    /// </summary>
    public class UC_DrugDir : UserControl
    {
        public enum FormMode
        {
            Edit
        }

        private readonly DataGrid _grid = new DataGrid { AutoGenerateColumns = true, IsReadOnly = true };

        public UC_DrugDir(FormMode mode)
        {
            Mode = mode;
            Content = _grid;
            Loaded += (s, e) =>
            {
                var data = ServerProxyCommon.Instance.GetDrugList(new FilterDictionary(), 1, 1000);
                _grid.ItemsSource = data.Tables.Count > 0 ? data.Tables[0].DefaultView : null;
            };
        }

        public FormMode Mode { get; private set; }
    }
}
