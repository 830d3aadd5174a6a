/*
 * Loads one plan line's qualifier data from the server at construction and binds it as
 * DataContext. OK closes with false when CheckChanges reports nothing to save. Otherwise it runs
 * the server check, lets the user stop or continue, and then saves. The dialog closes with true
 * only when the save returns non-null, and stays open otherwise.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities.Plan;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// КОСГУ строки плана-графика: загрузка GetPlanQualifiersData, проверка CheckPlanQualifiers, сохранение ChangePlanQualifiers.
    /// </summary>
    public partial class Wnd_PlanPosKosguEdit : DXWindow
    {
        private readonly PlanQualifiersData _data;

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public Wnd_PlanPosKosguEdit(int planPosId)
        {
            InitializeComponent();
            _data = ServerProxyCommon.Instance.GetPlanQualifiersData(planPosId);
            DataContext = _data;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // When there are no changes, the window closes without calling the server.
            if (!_data.CheckChanges())
            {
                DialogResult = false;
                return;
            }
            if (!GeneralMethods.ShowCheckResultsAndAsk(this, ServerProxyCommon.Instance.CheckPlanQualifiers(_data),
                    "КОСГУ заполнены с ошибками, данные не сохранены.", "Некоторые данные внесены некорректно, продолжить?"))
                return;
            if (ServerProxyCommon.Instance.ChangePlanQualifiers(_data) != null)
                DialogResult = true;
        }
    }
}
