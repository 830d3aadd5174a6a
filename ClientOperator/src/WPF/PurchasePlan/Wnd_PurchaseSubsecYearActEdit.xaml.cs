// Written from its callers: Wnd_PurchasePositionEdit adds or edits a yearly
// subsection act of a purchase plan line (new Wnd_PurchaseSubsecYearActEdit(vm, CustomerCodes) { AllowEdit }).
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Core;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    /// <summary>
    /// Правка сведения подтверждения обоснования цены; значения переносятся в сведение только по OK.
    /// </summary>
    public partial class Wnd_PurchaseSubsecYearActEdit : DXWindow
    {
        /// <summary>
        /// The default is false. Unless the caller sets it, OK only closes the window with a false
        /// result.
        /// </summary>
        public static readonly DependencyProperty AllowEditProperty =
            DependencyProperty.Register("AllowEdit", typeof(bool), typeof(Wnd_PurchaseSubsecYearActEdit), new PropertyMetadata(false));

        /// <summary>
        /// The view model passed in is changed only in BtnOk, after validation passes; Cancel
        /// leaves it untouched.
        /// </summary>
        private readonly PurchaseSubsecYearActVM _act;

        public bool AllowEdit
        {
            get { return (bool)GetValue(AllowEditProperty); }
            set { SetValue(AllowEditProperty, value); }
        }

        public Wnd_PurchaseSubsecYearActEdit(PurchaseSubsecYearActVM act, List<string> customerCodes)
        {
            _act = act;
            InitializeComponent();
            // The codes are shown as one string: for example ["123", "45"] becomes "123, 45", and
            // an empty list gives an empty text.
            tbCustomerCodes.Text = string.Join(", ", customerCodes);
            tbType.Text = act.Type;
            tbNumber.Text = act.Number;
            dpDate.SelectedDate = act.Date;
            tbName.Text = act.Name;
            tbYear.Text = act.CurrentYear.ToString();
        }

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // In read-only mode OK copies nothing back and returns false.
            if (!AllowEdit)
            {
                DialogResult = false;
                Close();
                return;
            }
            int year;
            // Only the name and the year are required, and the year must parse as an `int`: for
            // example "20x5" is rejected. Type, number and date are not checked.
            if (string.IsNullOrWhiteSpace(tbName.Text) || !int.TryParse(tbYear.Text, out year))
            {
                DXMessageBox.Show(this, "Заполните наименование и год", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Fields are copied only after both checks pass, so a failed OK leaves the view model
            // unchanged.
            _act.Type = tbType.Text;
            _act.Number = tbNumber.Text;
            _act.Date = dpDate.SelectedDate;
            _act.Name = tbName.Text;
            _act.CurrentYear = year;
            DialogResult = true;
            Close();
        }
    }
}
