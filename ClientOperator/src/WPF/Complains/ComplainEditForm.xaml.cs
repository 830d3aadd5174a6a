// Written from its callers: UC_Complains creates a complaint (new ComplainEditForm()),
// edits one, views one read-only (id, false) and opens a copy; reports Changed after a save. The lot is picked in
// LotSelectionForm; the card loads and saves by GetComplain / SaveComplain (TransportClient, ServerProxyCommon.Complains).
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Common.WPF.Candidate;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.Complains
{
    /// <summary>
    /// Карточка жалобы: создание, правка, просмотр.
    /// </summary>
    public partial class ComplainEditForm : DXWindow
    {
        private int _loadedStatus;

        public Complain Data { get; private set; }

        /// <summary> Жалоба сохранена (реестр надо обновить) </summary>
        public bool Changed { get; private set; }

        public ComplainEditForm()
            : this(new Complain(), true)
        {
        }

        public ComplainEditForm(int complainId, bool allowEdit)
            : this(ServerProxyCommon.Instance.GetComplain(complainId), allowEdit)
        {
        }

        private ComplainEditForm(Complain data, bool allowEdit)
        {
            Data = data;
            _loadedStatus = data.Status;
            InitializeComponent();
            var dictionaries = ServerProxyCommon.Instance.GetComplainDictionaries();
            cbViewStage.ItemsSource = dictionaries?.ComplainViewStage;
            cbDescission.ItemsSource = dictionaries?.ComplainDescission;
            gFields.IsEnabled = btnSave.IsEnabled = allowEdit;
            Title = data.ComplainId == null ? "Новая жалоба" : "Жалоба " + data.ComplainNumber;
        }

        private void BtnSelectCandidate_OnClick(object sender, RoutedEventArgs e)
        {
            var candidateSelect = new Wnd_CandidatesDir { Owner = this };
            if (candidateSelect.ShowDialog() != true || candidateSelect.SelectedCandidate == null)
            {
                return;
            }
            // Как при выборе участника контракта (ContractForm): пустые адрес, ИНН, КПП и телефон — пустые строки.
            var row = candidateSelect.SelectedCandidate;
            Data.Candidate = new Candidate((int)row["Candidate_Id"], row["Candidate_Name"] as string ?? string.Empty, row["AddressLegal"] as string ?? string.Empty,
                row["INN"] as string ?? string.Empty, row["KPP"] as string ?? string.Empty, row["Telephon"] as string ?? string.Empty);
            tbCandidate.Text = Data.Candidate.Name;
        }

        private void BtnSelectLot_OnClick(object sender, RoutedEventArgs e)
        {
            var lotSelection = new LotSelectionForm { Owner = this };
            if (lotSelection.ShowDialog() != true || lotSelection.SelectedLotId < 0)
            {
                return;
            }
            Data.LotId = lotSelection.SelectedLotId;
            Data.LotData = lotSelection.ResultLotInfo;
            tbLotData.Text = Data.LotData;
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            if (Data.Candidate == null || Data.LotId == null)
            {
                DXMessageBox.Show(this, "Не выбран заявитель или лот", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Строки жалобы передаются без признака null: незаполненные отправляются пустыми.
            Data.LotData = Data.LotData ?? string.Empty;
            Data.ComplainText = Data.ComplainText ?? string.Empty;
            Data.ComplainComment = Data.ComplainComment ?? string.Empty;
            Data.Offender = Data.Offender ?? string.Empty;
            if (Data.Status != _loadedStatus)
            {
                Data.ChangeState();
            }
            var id = ServerProxyCommon.Instance.SaveComplain(Data);
            if (id <= 0)
            {
                DXMessageBox.Show(this, "Не удалось сохранить жалобу", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Data.ComplainId = id;
            _loadedStatus = Data.Status;
            Changed = true;
            DialogResult = true;
        }
    }
}
