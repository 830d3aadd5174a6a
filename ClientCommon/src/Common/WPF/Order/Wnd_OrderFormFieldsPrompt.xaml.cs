using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Справочник подсказок к полям формы заявки: правка наименования и текста подсказки; на сервер уходят измененные строки.
    /// </summary>
    public partial class Wnd_OrderFormFieldsPrompt
    {
        private OrderFormFieldsPrompt[] _prompts;

        public Wnd_OrderFormFieldsPrompt()
        {
            InitializeComponent();
        }

        private void RefreshData()
        {
            _prompts = ServerProxyCommon.Instance.GetOrderFormFieldsPrompt() ?? new OrderFormFieldsPrompt[0];
            dgPrompts.ItemsSource = _prompts;
        }

        private void wndOrderFormFieldsPrompt_OnLoaded(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }

        private void dgPrompts_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit && e.Row.Item is OrderFormFieldsPrompt prompt)
                prompt.SetModify();
        }

        private void btnSave_OnClick(object sender, RoutedEventArgs e)
        {
            dgPrompts.CommitEdit(DataGridEditingUnit.Row, true);
            var changed = _prompts.Where(p => p.IsChanged).ToArray();
            if (changed.Length > 0)
            {
                ServerProxyCommon.Instance.SaveOrderFormFieldsPrompt(changed);
                RefreshData();
            }
        }

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
