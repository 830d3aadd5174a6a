/*
 * Marks ListGWS members that a behavior state or control does not support.
 */
namespace Velvotra.Common.WPF.ListGWS.DataModel
{
    internal class ListGWSControlNotImplementedException : System.NotImplementedException
    {
        public ListGWSControlNotImplementedException() : base()
        {
        }
    }
}
