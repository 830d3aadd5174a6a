using Velvotra.Messages.Entities;
using System;

namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    /// <summary>
    /// Данные для метода расчета для позиции 
    /// </summary>
    public interface ISubstantiationCalculationModel
    {
        /// <summary>
        /// Имя метода обоснования
        /// </summary>
        string CalculationMethodName { get; set; }
        
        /// <summary>
        /// Доступно ли редактирование
        /// </summary>
        bool AllowEdit { get; set; }

        /// <summary>
        /// Признак на то, что метод обоснования доступен редактированию
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Признак на то, что новое значение цены необходимо использовать в качестве предельной цены позиции
        /// </summary>
        bool AllowSetMainMethod { get; }

        /// <summary>
        /// Признак на то, что цена позиции доступна на редактирование
        /// </summary>
        bool AllowEditOwnPrice { get; }
        
        /// <summary>
        /// Признак на то, что новое значение цены необходимо использовать в качестве предельной цены позиции
        /// </summary>
        bool AllowEditMainMethod { get; }

        /// <summary>
        /// Устанавливает признак на то, что метод обоснования цены доступен для редактирования и не проставленный
        /// метод будет скрыт
        /// </summary>
        /// <param name="isEnabled">Значение</param>
        void SetIsEnabled(bool isEnabled);

        /// <summary>
        /// Округление итоговой цены
        /// </summary>
        int FinalPriceRounding { get; set; }

        /// <summary>
        /// Объем закупки (Сумма)
        /// </summary>
        decimal? TotalSum { get; }

        /// <summary>
        /// Признак возможности сохранять обоснования методом обоснования цен
        /// </summary>
        bool AllowSave { get; }

        /// <summary>
        /// Признак на то, что указан объем
        /// </summary>
        bool HasNumericAmount { get; }

        /// <summary>
        /// Raised when the position's own price changes as a result of this calculation.
        /// </summary>
        event EventHandler<SubstantiationCalculationModelEventArgs> PositionOwnPriceUpdated;

        /// <summary>
        /// Writes the edited calculation into the method and into the price justification.
        /// </summary>
        void CommitChanges(SubstantiationMethod method, PriceSubstantiation priceSubstantiation);

        /// <summary>
        /// Computes the price for one row; null when it cannot be computed.
        /// </summary>
        decimal? CalculatePrice(ISubstantiationRowModel row);
    }
}
