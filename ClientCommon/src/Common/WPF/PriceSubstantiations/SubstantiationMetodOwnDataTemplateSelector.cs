using Velvotra.Common.WPF.PriceSubstantiations.ViewModel;
using Velvotra.Messages.Entities;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.PriceSubstantiations
{
    /// <summary>
    /// Picks a row template by method type. Each type falls back to Simple when its own template is
    /// not set.
    /// </summary>
    class SubstantiationMetodOwnDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>Шаблон для метода обоснования по тарифам</summary>
        public DataTemplate Tariff
        {
            get;
            set;
        }

        /// <summary>Шаблон для метода обоснования сопоставимого рыночного цена</summary>
        public DataTemplate ComparableMarketPrice
        {
            get;
            set;
        }

        /// <summary>Шаблон для метода обоснования по иным методам</summary>
        public DataTemplate Simple
        {
            get;
            set;
        }
        
        /// <summary>Шаблон для метода обоснования по нормативу затрат</summary>
        public DataTemplate Normative
        {
            get;
            set;
        }

        /// <summary>Шаблон для метода обоснования по финансовым услугам</summary>
        public DataTemplate FinancialServices
        {
            get;
            set;
        }

        /// <summary>Шаблон для метода обоснования, когда для позиции обоснования аукцион не включён в ГПЗ</summary>
        public DataTemplate DrugPurchase
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Returns null when there is no FrameworkElement container, so WPF applies its default
            // template.
            if (!(container is FrameworkElement))
            {
                return null;
            }
            // Items that are not SubstantiationMethodRowVM are treated as Undetermined and get the Simple
            // template.
            var methodType = (item as SubstantiationMethodRowVM)?.MethodType ?? SubstantiationMethodType.Undetermined;
            switch (methodType)
            {
                case SubstantiationMethodType.Tariff:
                    return Tariff ?? Simple;
                case SubstantiationMethodType.ComparableMarketPrice:
                    return ComparableMarketPrice ?? Simple;
                case SubstantiationMethodType.Normative:
                    return Normative ?? Simple;
                case SubstantiationMethodType.FinancialServices:
                    return FinancialServices ?? Simple;
                case SubstantiationMethodType.DrugPurchase:
                    return DrugPurchase ?? Simple;
                default:
                    return Simple;
            }
        }
    }
}
