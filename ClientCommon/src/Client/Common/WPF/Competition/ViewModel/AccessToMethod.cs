// Набор направлений доступа
namespace Velvotra.Client.Common.WPF.Competition.ViewModel {
    // Набор направлений доступа
    public enum AccessToMethod {
        /// <summary>
        /// По умолчанию
        /// </summary>
        Default = 0x1,
        /// <summary>
        /// Автоматический расчет
        /// </summary>
        AutoCacl = 0x2,
        /// <summary>
        /// Открытие отчёта предварительного просмотра
        /// </summary>
        Report = 0x4,
        /// <summary>
        /// Доступ для выложения сведений во всеобщий доступ
        /// </summary>
        PublicWWW = 0x8,
        /// <summary>
        /// Игнорировать обязательную проверку
        /// </summary>
        AvoidVerify = 0x10,
        /// <summary>
        /// Дата публикации извещения и дата проведения процедуры
        /// </summary>
        EditCalendar = 0x20,
        /// <summary>
        /// Календарь торгов в целом (виды GetSomeCompetitionTypes): с автоматическим расчетом дат
        /// </summary>
        CalendarCompetition = AutoCacl,
        /// <summary>
        /// Календарь по лотам
        /// </summary>
        CalendarLot = Default,
        /// <summary>
        /// Имена, под которыми реестр закупок ЗМО задает те же права (реестр торгов задает их числами 8, 4, 32, 2)
        /// </summary>
        SetVisibleWWW = PublicWWW,
        GetCalendarReport = Report,
        EditCalendarWithoutRestrictions = EditCalendar,
        AllowReplacingExecutorContacts = AutoCacl,
        /// <summary>
        /// Всё
        /// </summary>
        Fully = -1
    }
}
