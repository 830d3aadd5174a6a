// Written from its callers: the WPF card of a contract, opened from the
// contracts register with the contract id and the edit/save flags.
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Messages.Entities.Contracts.WPF;

namespace Velvotra.Client.Operator.WPF.Contracts
{
    /// <summary>
    /// Карточка контракта: данные с сервера (GetContractData), сохранение изменений (SaveContractData).
    /// </summary>
    public partial class Wnd_ContractEdit : DXWindow
    {
        private readonly ContractDataClass _data;

        public Wnd_ContractEdit(int? contractId)
        {
            InitializeComponent();
            _data = ServerProxyCommon.Instance.GetContractData(contractId.Value);
            // снимок данных, с которым CheckChanges сравнивает правки
            _data.CreateContractDataClone();
            Title = "Контракт " + _data.ContractNumber;
            DataContext = _data;
        }

        /// <summary>
        /// Без права правки поля только для чтения.
        /// </summary>
        public bool AllowEdit
        {
            set
            {
                foreach (var edit in new DevExpress.Xpf.Editors.BaseEdit[] { teNumber, deDate, teName, teSum, deStart, deEnd })
                    edit.IsReadOnly = !value;
            }
        }

        public bool AllowSave
        {
            set { btnSave.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Сохраняются только изменённые данные; окно закрывается с true после успешного сохранения.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!_data.CheckChanges())
            {
                DialogResult = false;
                return;
            }
            if (ServerProxyCommon.Instance.SaveContractData(_data))
                DialogResult = true;
            else
                DXMessageBox.Show(this, "Не удалось сохранить контракт.", "Сохранение контракта", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
