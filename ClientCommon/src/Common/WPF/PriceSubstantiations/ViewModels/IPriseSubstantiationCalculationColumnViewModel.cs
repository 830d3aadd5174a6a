using Velvotra.Common.WPF.PriceSubstantiations.ViewHelpers;

namespace Velvotra.Common.WPF.PriceSubstantiations.ViewModels
{
    /// <summary>
    /// Which prices a column shows.
    /// </summary>
    public enum PriseSubstantiationCalculationColumnValueType
    {
        Default,
        InternalPrices,
        FinalPrices
    }

    /// <summary>
    /// Интерфейс поля расчета - столбца с полем
    /// </summary>
    public interface IPriseSubstantiationCalculationColumnViewModel
    {
        /// <summary>
        /// Имя бинда
        /// </summary>
        string FieldName { get; }

        /// <summary>
        /// Приоритет отображения
        /// </summary>
        int Videx { get; set; }


        /// <summary>
        /// Настройки поля
        /// </summary>
        SettingsType Settings { get; set; }

        /// <summary>
        /// Доступно ли редактирование
        /// </summary>
        bool AllowEdit { get; set; }

        /// <summary>
        /// Признак на то, что метод обоснования является основным
        /// </summary>
        bool IsMainMethod { get; set; }

        /// <summary>
        /// Which kind of prices this column shows.
        /// </summary>
        PriseSubstantiationCalculationColumnValueType ColumnType { get; }

        /// <summary>
        /// Бязательное ли отображать поля, или скрыть их значения
        /// </summary>
        bool HideValue { get; set; }
    }
}
