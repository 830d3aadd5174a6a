/*
 * Internal hook that reports mouse-over by element name and holds the highlighting sequence.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster
{
    internal interface IHighlighter
    {
        void MouseOverChanged(string name);

        OrderMasterHighlightingSequence HighlightingSequence { get; set; }
    }
}
