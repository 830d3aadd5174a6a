using System.ComponentModel;

namespace Velvotra.Common.WPF.PriceSubstantiations.ViewModels
{
    public interface ISubstantiationCalculationViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Имя метода обоснования
        /// </summary>
        string CalculationMethodName { get; }

        /// <summary>
        /// Признак на то, что метод обоснования цены доступен для редактирования и не проставленный
        /// метод будет скрыт
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Использовать цену для обоснования начальной цены контракта
        /// </summary>
        bool ApplySubstantiationPrice { get; set; }
    }
}
