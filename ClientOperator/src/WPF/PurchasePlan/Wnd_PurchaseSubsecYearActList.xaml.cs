// Written from its caller: Wnd_PurchasePositionEdit lets the user pick one of the
// customer's yearly subsection acts (SelectedItem) and takes the list back (PurchaseSubsecYearActs).
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    /// <summary>
    /// Выбор сведения подтверждения обоснования цены из сведений заказчика.
    /// </summary>
    public partial class Wnd_PurchaseSubsecYearActList : DXWindow
    {
        public List<ISubsecYearAct> PurchaseSubsecYearActs { get; private set; }

        public ISubsecYearAct SelectedItem { get; private set; }

        public Wnd_PurchaseSubsecYearActList(List<ISubsecYearAct> acts, int customerId, Constants.EntityType entityType)
        {
            PurchaseSubsecYearActs = acts;
            InitializeComponent();
        }

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            SelectedItem = gcActs.CurrentItem as ISubsecYearAct;
            if (SelectedItem == null)
            {
                return;
            }
            DialogResult = true;
            Close();
        }
    }
}
