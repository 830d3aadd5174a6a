using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Tools.ViewModels
{
    /// <summary>
    /// Интерфейс доступа данных необходимых для обработки позиций
    /// </summary>
    public interface IPositionHolder
	{
        /// <summary>
        /// Идентификатор типа конкурса
        /// </summary>
	    int? CompetitionType { get; }

		/// <summary>
		/// Есть ли наличие числовых значений среди показателей (есть хотя бы один не сумповый с числовым значением);
		/// </summary>
		bool HasNumericAmount { get; }

        /// <summary>
        /// Закупки по совместным закупкам
        /// </summary>
        bool ForJointTrades { get; }

        /// <summary>
        /// Текущий год
        /// </summary>
        int CurrentYear { get; }

        /// <summary>
        /// Только для чтения
        /// </summary>
        bool IsReadOnly { get; }
        
        /// <summary>
        /// Получить ViewModel для открытия карточки из позиции
        /// </summary>
        PositionVM GetNewVmPosition(Position position);
    }
}
