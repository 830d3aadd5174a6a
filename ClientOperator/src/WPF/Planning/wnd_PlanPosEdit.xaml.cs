/*
 * Shows one 2020 plan line through PlanPosEditVM, built from the line data and the dictionaries
 * fetched for it. The id constructor fetches the line, asking for a new one when the id is zero or
 * negative, and passes it to the data constructor. Saving sends the view model's data. On success
 * the line is fetched again by the returned id and bound afresh, UpdateAfterClose is raised, and
 * the dialog closes with true.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Client.Operator.WPF.Planning.ViewModel;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Окно строки плана-графика 2020: загружает строку (GetPlanPos2020Data/GetPlanPos2020Dictionaries) или принимает созданную,
    /// сохраняет через SavePlanPosData.
    /// </summary>
    public partial class wnd_PlanPosEdit : DXWindow
    {
        private readonly bool _isReadOnly;

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        /// <summary> Строка сохранялась на сервере: список плана надо обновить </summary>
        public bool UpdateAfterClose { get; private set; }

        public wnd_PlanPosEdit(int planPosId, bool isReadOnly)
            : this(ServerProxyCommon.Instance.GetPlanPos2020Data(planPosId > 0 ? planPosId : (int?)null), isReadOnly)
        {
        }

        public wnd_PlanPosEdit(PlanPos2020Data data, bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
            InitializeComponent();
            SetData(data);
        }

        private void SetData(PlanPos2020Data data)
        {
            // A new line passes a null id. The dictionaries also depend on the selected agency,
            // whose id is null when there is none, and on the line's recipient.
            var dictionaries = ServerProxyCommon.Instance.GetPlanPos2020Dictionaries(data.IsNew ? (int?)null : data.PlanPos.Id,
                GlobalOperatorInfo.SelectedAuthorizedAgency?.Id, data.PlanPos.RecipientId);
            DataContext = new PlanPosEditVM(data, dictionaries, _isReadOnly);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            var data = ((PlanPosEditVM)DataContext).Data;
            int? id;
            // A failed save shows the exception message and returns, so the window stays open and
            // the data is kept.
            try
            {
                id = ServerProxyCommon.Instance.SavePlanPosData(data);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(this, "Не удалось сохранить строку плана-графика." + Environment.NewLine + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // A null id leaves the window open with no message, and UpdateAfterClose stays false.
            if (id == null)
                return;
            UpdateAfterClose = true;
            // The saved line is reloaded by its new id and bound before the window closes.
            SetData(ServerProxyCommon.Instance.GetPlanPos2020Data(id));
            DialogResult = true;
        }
    }
}
