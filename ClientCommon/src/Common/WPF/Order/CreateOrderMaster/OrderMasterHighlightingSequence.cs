using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster
{
    /// <summary>
    /// Последовательность подсветки полей мастера заявок: поле-источник и зависящее от него поле
    /// (параметр OrderMasterHighlightingSequence)
    /// </summary>
    public class OrderMasterHighlightingSequence
    {
        public List<OrderMasterHighlightingSequenceElement> HighlightingSequence { get; }

        public OrderMasterHighlightingSequence(Dictionary<string, string> sequence)
        {
            HighlightingSequence = sequence
                .Select(x => new OrderMasterHighlightingSequenceElement(x.Key, x.Value))
                .ToList();
        }
    }
}
