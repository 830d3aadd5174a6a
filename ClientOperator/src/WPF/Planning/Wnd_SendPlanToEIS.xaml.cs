/*
 * Edits a SendPlanDate object in place for sending either kind of plan. The caller sets
 * ChooseCustomer and PlanPeriods after construction, and the Loaded handler applies them to the
 * controls. The customer button opens the customer directory in selection mode and writes the
 * chosen customer into the object. OK checks the dates that a server parameter names as required,
 * and closes with true only when none of them is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Данные отправки плана (плана-графика или плана закупок) на ЕИС: правит переданный SendPlanDate; ОК — DialogResult = true.
    /// </summary>
    public partial class Wnd_SendPlanToEIS : DXWindow
    {
        /// <summary>
        /// The plan type decides which parameter lists the required dates.
        /// </summary>
        public enum PlanType
        {
            TenderPlan,
            PurchasePlan
        }

        private readonly SendPlanDate _sendPlan;

        public PlanType Type { get; }
        public bool ChooseCustomer { get; set; }
        public List<PlanPeriod> PlanPeriods { get; set; }

        public Wnd_SendPlanToEIS(SendPlanDate sendPlan, PlanType type)
        {
            _sendPlan = sendPlan;
            Type = type;
            InitializeComponent();
            DataContext = sendPlan;
            Loaded += (s, e) =>
            {
                btnCustomer.IsEnabled = ChooseCustomer;
                cbPeriod.ItemsSource = PlanPeriods;
            };
        }

        private void btnCustomer_Click(object sender, RoutedEventArgs e)
        {
            var wnd = new Wnd_CustomerDir
            {
                Title = "Выбор заказчика:",
                AllowSelect = true,
                AllowEdit = false,
                AllowAdd = false,
                WithSubDepartments = false,
                SelectedItemsIDs = _sendPlan.CustomerId?.ToString() ?? string.Empty,
                Mode = CustomerDirWindowMode.Selection
            };
            if (wnd.ShowDialog() == true && wnd.SelectedCustomer != null)
            {
                // SelectedItemsIDs is converted with Convert.ToInt32, so it has to hold a single
                // numeric id; text that is not a number throws.
                _sendPlan.CustomerId = Convert.ToInt32(wnd.SelectedItemsIDs);
                _sendPlan.CustomerName = wnd.SelectedItemsText;
                // Clearing and resetting DataContext makes every binding read the object again, so
                // the new customer appears even without change notifications.
                DataContext = null;
                DataContext = _sendPlan;
            }
        }

        /// <summary> Даты, перечисленные в параметре TenderPlanRequiredDates / PurchasePlanRequiredDates, обязательны </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The keys ignore case, so a parameter entry such as "approvedate" still matches
            // ApproveDate.
            var dates = new Dictionary<string, DateTime?>(StringComparer.InvariantCultureIgnoreCase)
            {
                { nameof(SendPlanDate.ApproveDate), _sendPlan.ApproveDate },
                { nameof(SendPlanDate.ConfirmDate), _sendPlan.ConfirmDate },
                { nameof(SendPlanDate.ModificationConfirmDate), _sendPlan.ModificationConfirmDate }
            };
            // The parameter value is split on semicolons, commas and spaces, and empty entries are
            // dropped; for example, "ApproveDate; ConfirmDate" yields two names.
            var required = Parameters.Instance.GetValue(Type == PlanType.TenderPlan ? "TenderPlanRequiredDates" : "PurchasePlanRequiredDates")
                .Split(new[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Names missing from the dictionary are ignored. Only a listed, known date that is
            // null blocks sending: with "ConfirmDate" required and ConfirmDate null, the warning
            // is shown and the window stays open.
            if (required.Any(name => dates.TryGetValue(name, out var date) && date == null))
            {
                DXMessageBox.Show(this, "Заполните обязательные даты.", "Отправка плана на ЕИС", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            DialogResult = true;
        }
    }
}
