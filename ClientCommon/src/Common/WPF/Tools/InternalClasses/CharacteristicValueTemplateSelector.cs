using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages.Entities;
using System;
using System.Windows;
using System.Windows.Controls;
using static Velvotra.Common.Constants;

namespace Velvotra.Common.WPF.Tools.InternalClasses
{
    /// <summary>
    /// Picks a template for a characteristic value from its type and whether it has a concrete
    /// value.
    /// </summary>
    public class CharacteristicValueTemplateSelector : DataTemplateSelector
    {
        // Шаблон отображения для ХАРАКТЕРИСТИКИ в разрезе значений
        public DataTemplate QualityCharacteristic { get; set; }

        // Шаблон отображения для ХАРАКТЕРИСТИКИ-ЗНАЧЕНИЯ в разрезе конкретных значений
        public DataTemplate QuantityCharacteristic { get; set; }

        // Шаблон отображения для ЗНАЧЕНИЯ
        public DataTemplate QuantityConcreteValue { get; set; }

        // Шаблон отображения для ЗНАЧЕНИЯ-ДИАПАЗОН
        public DataTemplate QuantityValueRange { get; set; }

        // Шаблон по умолчанию
        public DataTemplate Default { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Значения, заведенные непосредственно для спецификации ТРУ
            var valueItem = item as TruCharacteristicValue;

            // Значения, получаемые из справочника при управлении связью
            var valueItemView = item as TruCharacteristicValueView;

            // Both item kinds expose the same Type and HasConcreteValue; any other item gets None
            // and so the default template.
            TruCharacteristicType type = valueItem?.Type ?? valueItemView?.Type ?? TruCharacteristicType.None;
            bool hasConcreteValue = valueItem?.HasConcreteValue ?? valueItemView?.HasConcreteValue ?? false;

            // определить, какой нужно использовать шаблон
            switch (type)
            {
                case TruCharacteristicType.Qualitative:
                    return QualityCharacteristic;

                case TruCharacteristicType.Quantitative:
                    // The concrete-value or range template is chosen first; QuantityCharacteristic
                    // applies only when that template is null.
                    return (hasConcreteValue ? QuantityConcreteValue : QuantityValueRange) ?? QuantityCharacteristic;

                default:
                    return Default;
            }
        }
    }
}
