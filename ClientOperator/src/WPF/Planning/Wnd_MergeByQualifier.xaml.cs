/*
 * Takes a list of line ids typed as text and asks the server whether they can be merged into the
 * root line. The merge runs only if the check passes or the user chooses to continue. PlanPosId
 * receives the server's result, and the dialog result is true only when that result is not null.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Объединение строк плана-графика по КБК в строку planRootId: проверка CheckPlanPosesBeforeMerge, объединение MergePlanPosesByQualifier.
    /// PlanPosId — строка после объединения (null, если объединения не было).
    /// </summary>
    public partial class Wnd_MergeByQualifier : DXWindow
    {
        private readonly int _planRootId;

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public int? PlanPosId { get; private set; }

        public Wnd_MergeByQualifier(int planRootId)
        {
            _planRootId = planRootId;
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The ids text is trimmed once, so the check and the merge receive exactly the same
            // input.
            var ids = tbIds.Text.Trim();
            if (!GeneralMethods.ShowCheckResultsAndAsk(this, ServerProxyCommon.Instance.CheckPlanPosesBeforeMerge(_planRootId, ids),
                    "Объединение строк невозможно.", "Некоторые данные внесены некорректно, продолжить?"))
                return;
            PlanPosId = ServerProxyCommon.Instance.MergePlanPosesByQualifier(_planRootId, tbName.Text.Trim(), ids);
            // Assigning DialogResult closes the dialog, so a null id closes it with false instead
            // of keeping it open.
            DialogResult = PlanPosId != null;
        }
    }
}
