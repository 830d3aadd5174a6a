/*
 * Passes a value only when it is an ICollection holding at least the configured number of
 * elements.
 */
using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace Velvotra.Common.WPF.ListGWS.ViewModel
{
    /// <summary>
    /// Проверка минимального количества элементов в коллекции
    /// </summary>
    public class MinimumElementsAttribute : ValidationAttribute
    {
        private readonly int _minElements;

        public MinimumElementsAttribute(int minElements)
        {
            _minElements = minElements;
        }

        public override bool IsValid(object value)
        {
            // A null value or a non-ICollection sequence fails; with a minimum of 2, one element
            // fails and two pass.
            return value is ICollection list && list.Count >= _minElements;
        }
    }
}
