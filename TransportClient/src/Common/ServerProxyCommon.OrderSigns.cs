/*
 * Fetches an order's signatures; CallMethod packs the single int into its params array.
 */
using Velvotra.Messages.Entities.Bases;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        public SignDataClass[] GetOrderSignsList(int orderId)
        {
            return (SignDataClass[])CallMethod("GetOrderSignsList", orderId);
        }
    }
}
