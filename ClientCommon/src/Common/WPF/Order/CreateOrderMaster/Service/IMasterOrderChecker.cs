/*
 * Internal hook that checks the master page and returns a bool.
 */
namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    internal interface IMasterOrderChecker
    {
        bool CheckMasterPage();
    }
}
