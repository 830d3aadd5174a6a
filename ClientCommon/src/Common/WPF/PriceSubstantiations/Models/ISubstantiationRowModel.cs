namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    /// <summary>
    /// One row of a price calculation.
    /// </summary>
    public interface ISubstantiationRowModel
    {
        int Id { get; }

        string Name { get; }

        /// <summary>
        /// Количество
        /// </summary>
        decimal? Quantity { get; }

        /// <summary>
        /// Собственная цена
        /// </summary>
        decimal? OwnPrice { get; set; }

        /// <summary>
        /// Признак основного метода обоснования
        /// </summary>
        bool IsMainMethod { get; set; }

        /// <summary>
        /// Доступно ли редактирование
        /// </summary>
        bool AllowEdit { get; set; }
    }
}
