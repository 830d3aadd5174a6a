/*
 * Dialog hook that edits a commission member's contract service and returns a bool outcome.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    public interface IContractServiceDialog
    {
        bool EditContractService(ComissionMemberVM ComissionMemberVM);
    }
}
