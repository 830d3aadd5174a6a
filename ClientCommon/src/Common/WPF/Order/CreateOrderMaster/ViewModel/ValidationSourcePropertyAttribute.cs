/*
 * Marks a property with the name of another property whose check covers it. The name is only
 * stored and is read back through PropertyName.
 */
using System;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Свойство проверяется методом CheckOrder.Check{PropertyName} другого свойства.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ValidationSourcePropertyAttribute : Attribute
    {
        public ValidationSourcePropertyAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
