namespace Velvotra.Common.WPF.Order.CreateOrderMaster
{
    /// <summary>
    /// Элемент последовательности подсветки: поле-источник, зависящее поле и их состояние
    /// </summary>
    public class OrderMasterHighlightingSequenceElement
    {
        public string SourcePropertyName { get; }

        public string DerivedPropertyName { get; }

        /// <summary>
        /// Значение поля-источника изменялось
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// Поле-источник под указателем мыши
        /// </summary>
        public bool IsFocused { get; set; }

        public OrderMasterHighlightingSequenceElement(string sourcePropertyName, string derivedPropertyName)
        {
            SourcePropertyName = sourcePropertyName;
            DerivedPropertyName = derivedPropertyName;
        }
    }
}
