// Written from its callers: UC_Limits creates a limit (new Wnd_LimitEdit()),
// edits one and makes changes to an accepted one (new Wnd_LimitEdit(limitId) with OpenType); loads by GetLimitById and
// saves by SaveLimit / SaveLimitChanges / SaveAcceptedLimitChanges (TransportClient).
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;

namespace Velvotra.Client.Operator.WPF.Limits
{
    /// <summary>
    /// Лимит: создание, редактирование, внесение изменений (с причиной изменений).
    /// </summary>
    public partial class Wnd_LimitEdit : DXWindow
    {
        /// <summary>
        /// A dependency property, so XAML bindings follow its changes. Its default is false.
        /// </summary>
        public static readonly DependencyProperty AllowEditProperty =
            DependencyProperty.Register("AllowEdit", typeof(bool), typeof(Wnd_LimitEdit), new PropertyMetadata(false));

        private readonly int? _limitId;
        /// <summary>
        /// Plain storage for OpenType. Its setter also drives the reason controls, so it must be
        /// set only after InitializeComponent has created them.
        /// </summary>
        private UC_Limits.OpenLimitEditType _openType;

        public bool AllowEdit
        {
            get { return (bool)GetValue(AllowEditProperty); }
            set { SetValue(AllowEditProperty, value); }
        }

        public UC_Limits.OpenLimitEditType OpenType
        {
            get { return _openType; }
            set
            {
                // Any value other than ForMakeChanges collapses both reason controls.
                _openType = value;
                // Причина изменений вводится только при внесении изменений в принятый лимит.
                var visibility = value == UC_Limits.OpenLimitEditType.ForMakeChanges ? Visibility.Visible : Visibility.Collapsed;
                lblReason.Visibility = visibility;
                tbReason.Visibility = visibility;
            }
        }

        /// <summary>
        /// Creation mode: _limitId stays null, so saving goes to SaveLimit, and the customer is
        /// prefilled from the logged-in client.
        /// </summary>
        public Wnd_LimitEdit()
        {
            InitializeComponent();
            tbCustomerId.Text = GlobalClientInfo.CustomerId.ToString();
        }

        public Wnd_LimitEdit(int limitId)
        {
            InitializeComponent();
            _limitId = limitId;
            // If no row comes back, the fields stay empty but _limitId is already set, so saving
            // still takes one of the change branches.
            var table = ServerProxyCommon.Instance.GetLimitById(limitId);
            if (table == null || table.Rows.Count == 0)
            {
                return;
            }
            // Only the first row is read.
            var row = table.Rows[0];
            tbGRBSName.Text = Value(row, "GRBSName");
            tbCustomerId.Text = Value(row, "Cust_Id");
            tbYear.Text = Value(row, "Year");
            tbQualifierCode.Text = Value(row, "QualifierCode");
            tbSum.Text = Value(row, "Sum");
            tbBudgetType.Text = Value(row, "BudgetType");
            tbBudgetCode.Text = Value(row, "BudgetCode");
            tbPlanningStart.Text = Value(row, "PlanningStartDate");
            tbPlanningEnd.Text = Value(row, "PlanningEndDate");
        }

        /// <summary>
        /// A missing column gives an empty string, and so does a DBNull value, because
        /// Convert.ToString turns DBNull into an empty string.
        /// </summary>
        private static string Value(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? Convert.ToString(row[column]) : string.Empty;
        }

        /// <summary>
        /// Blank or non-integer text gives null, for example "2024" gives 2024 while "20.5" or ""
        /// gives null.
        /// </summary>
        private static int? ToInt(string text)
        {
            int value;
            return int.TryParse(text, out value) ? value : (int?)null;
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            int? year = ToInt(tbYear.Text);
            int? customerId = ToInt(tbCustomerId.Text);
            decimal sum;
            // The comma is turned into a dot before an invariant parse, so "1234,56" becomes
            // 1234.56. Text with both separators, such as "1,234.56", becomes "1.234.56" and is
            // rejected.
            if (year == null || customerId == null || string.IsNullOrWhiteSpace(tbQualifierCode.Text)
                || !decimal.TryParse(tbSum.Text.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out sum))
            {
                DXMessageBox.Show(this, "Заполните заказчика, год, КБК и сумму лимита", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The branch depends on two things: whether a limit id was given, and whether OpenType
            // is ForMakeChanges. Without an id the limit is created, with ForMakeChanges the
            // accepted changes are saved with a reason, and otherwise the plain changes are saved.
            if (_limitId == null)
            {
                ServerProxyCommon.Instance.SaveLimit(tbGRBSName.Text, year.Value, tbQualifierCode.Text, sum, ToInt(tbBudgetType.Text), customerId.Value,
                    ToInt(tbPlanningStart.Text), ToInt(tbPlanningEnd.Text), tbBudgetCode.Text);
            }
            else if (OpenType == UC_Limits.OpenLimitEditType.ForMakeChanges)
            {
                // The reason is required only in this branch, after the common checks have passed.
                if (string.IsNullOrWhiteSpace(tbReason.Text))
                {
                    DXMessageBox.Show(this, "Укажите причину изменений", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                ServerProxyCommon.Instance.SaveAcceptedLimitChanges(_limitId.Value, tbGRBSName.Text, year.Value, tbQualifierCode.Text, sum, ToInt(tbBudgetType.Text),
                    tbReason.Text, customerId.Value, ToInt(tbPlanningStart.Text), ToInt(tbPlanningEnd.Text), tbBudgetCode.Text);
            }
            else
            {
                ServerProxyCommon.Instance.SaveLimitChanges(_limitId.Value, tbGRBSName.Text, year.Value, tbQualifierCode.Text, sum, ToInt(tbBudgetType.Text),
                    customerId.Value, ToInt(tbPlanningStart.Text), ToInt(tbPlanningEnd.Text), tbBudgetCode.Text);
            }
            // Setting DialogResult throws unless the window was opened with ShowDialog, so callers
            // must open it modally.
            DialogResult = true;
            Close();
        }
    }
}
