/*
 * Edits one commission member in a modal manager window. The member's OrderComissionInfo is copied
 * into a fresh row of its member table, and the window edits that row. On confirmation the same
 * source object is refilled from the edited row, and the method returns whether the user
 * confirmed.
 */
using Velvotra.Common.WPF.Commission;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;
using System.Data;
using System.Windows;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    public class ContractServiceDialog : IContractServiceDialog
    {
        public bool EditContractService(ComissionMemberVM ComissionMemberVM)
        {
            var member = ComissionMemberVM.Source;
            var memberManager = new Wnd_ComissionCustomerMembersManager(false, -1) { Owner = ApplicationExstension.CurrentWindow };
            memberManager.ComissionMember = GetComissionMemberDataRow(member);
            memberManager.ShowDialog();
            // DialogResult is null when the window closes without setting it, and
            // GetValueOrDefault treats that as cancel, which leaves the source unchanged.
            if (memberManager.DialogResult.GetValueOrDefault())
            {
                member.FillFromDataRow(memberManager.ComissionMember);
                 ComissionMemberVM = new ComissionMemberVM(member);
                
                return true;
            }
            return false;
        }

        private DataRow GetComissionMemberDataRow(OrderComissionInfo comissionInfo)
        {
            // NewRow gives a row with the table's columns without adding it to the table.
            var row = comissionInfo.GetComisssionMemberDataTable().NewRow();
            comissionInfo.FillDataRowFromOrderComissionInfo(row);
            return row;
        }
    }
}
