/*
 * Loads one 2020 tender plan from the server at construction and binds it as DataContext. The send
 * button is enabled only when the window is editable and sending is allowed; the change button
 * only when it is editable. The documents button builds an attached-documents entity for the plan
 * and opens the designer, passing the window's read-only flag along. Sending shows any message the
 * server returns. The change button closes the dialog with true when the server reports success.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.AttachedDocuments.Factory;
using Velvotra.Common.WPF.AttachedDocuments.Partition;
using Velvotra.Common.WPF.AttachedDocuments.ViewModel;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// План-график 2020 (GetTenderPlan2020Data): план и его позиции только для просмотра; документы плана
    /// (ContractSingleton.TenderPlan), изменяемые, если не только просмотр; отправка на ЕИС (SentTenderPlanToOOS) при
    /// allowSendToOos и внесение изменений (ChangeTenderPlan2020), если не только просмотр.
    /// </summary>
    public partial class Wnd_TenderPlan2020Edit : DXWindow
    {
        private readonly TenderPlan2020Data _data;
        private readonly bool _isReadOnly;

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public Wnd_TenderPlan2020Edit(int tenderPlanId, bool isReadOnly, bool allowSendToOos)
        {
            InitializeComponent();
            _data = ServerProxyCommon.Instance.GetTenderPlan2020Data(tenderPlanId);
            _isReadOnly = isReadOnly;
            DataContext = _data;
            btnSend.IsEnabled = !isReadOnly && allowSendToOos;
            btnChange.IsEnabled = !isReadOnly;
        }

        private void btnDocuments_Click(object sender, RoutedEventArgs e)
        {
            var contract = ContractSingleton.TenderPlan;
            // The part size and both attempt limits are parsed with int.Parse from parameters,
            // which throws if a value is missing or not a number. Both limits come from the same
            // parameter.
            var documents = new AttachedDocumentsEntity(null)
            {
                OwnerRow_Id = _data.TenderPlan.Id,
                BelongsTo = "TenderPlan",
                PartSize = int.Parse(Parameters.Instance.GetValue("FilePartLength")),
                MaxAttemptsSend = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts")),
                MaxAttemptsReceive = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"))
            };
            // The control is built for the same entity and contract before the designer is shown.
            AttachedDocumentsFactoryEntity.MakeControl(documents, contract);
            // The full set of access flags is always passed; the read-only flag goes in as a
            // separate argument.
            AttachedDocumentsFactoryWnd.ShowDesigner(documents, contract,
                AccessToMethod.ViewThisWindow | AccessToMethod.ReviewFile | AccessToMethod.Append | AccessToMethod.Modify | AccessToMethod.Delete,
                _isReadOnly, this);
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            var result = ServerProxyCommon.Instance.SentTenderPlanToOOS(_data.TenderPlan.Id);
            // A message is shown only when the text is non-empty. Information replies get the
            // information icon, and every other type gets the error icon.
            if (!string.IsNullOrEmpty(result?.Text))
                DXMessageBox.Show(this, result.Text, "Отправка плана-графика на ЕИС", MessageBoxButton.OK,
                    result.Type == MessageType.Information ? MessageBoxImage.Information : MessageBoxImage.Error);
        }

        private void btnChange_Click(object sender, RoutedEventArgs e)
        {
            // A false result leaves the window open.
            if (ServerProxyCommon.Instance.ChangeTenderPlan2020(_data.TenderPlan.Id))
                DialogResult = true;
        }
    }
}
