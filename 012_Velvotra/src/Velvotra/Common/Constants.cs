using System;

namespace Velvotra.Common
{
    /// <summary>
    /// Константы (только то, что нужно этой части; класс Velvotra.RegionDLL.Constants из 018 — другой)
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Минимальная дата в БД (означает "пустую" дату)
        /// </summary>
        public static readonly DateTime MinDBTimeStamp = new DateTime(1900, 1, 1);

        /// <summary>
        /// Вид закупки
        /// </summary>
        public enum CompetitionType
        {
            OpenCompetitionBy504FZ,
            LimitedOpenCompetitionBy504FZ,
            TwoStageOpenCompetitionBy504FZ,
            OffersQueryBy504FZ
        }

        /// <summary>
        /// Статус плана
        /// </summary>
        public enum Plan_Status
        {
        }
    }
}
