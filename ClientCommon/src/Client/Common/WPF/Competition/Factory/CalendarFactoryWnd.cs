using Velvotra.Client.Common.WPF.Competition.DataModel;
using Velvotra.Client.Common.WPF.Competition.DataSource;
using Velvotra.Client.Common.WPF.Competition.Forms;
using Velvotra.Client.Common.WPF.Competition.ViewModel;
using Velvotra.Common.WPF.Tools.Factory;
using Velvotra.Common.WPF.Tools.Searcher.ViewModel;
using System;
using System.Windows;

namespace Velvotra.Client.Common.WPF.Competition.Factory
{
    /// <summary>
    /// Фабрика окон календаря торгов
    /// </summary>
    public static class CalendarFactoryWnd
    {
        private static WindowFactory factory = new WindowFactory();

        /// <summary>
        /// Открывает окно правил календаря торгов (все правила со справочниками)
        /// </summary>
        /// <param name="isReadOnly">Только для чтения</param>
        /// <param name="owner">Владелец окна</param>
        public static void ShowCalendarRuleDesigner(bool isReadOnly = false, Window owner = null)
        {
            var control = new CalendarRuleAll(new CalendarRuleEntity());
            control.RefreshAsync();
            factory.OpenWnd<Wnd_CalendarRuleDesigner>(control, "Правила календаря", owner);
        }

        /// <summary>
        /// Открывает окно календаря торгов
        /// </summary>
        /// <param name="competitionId">Идентификатор торгов</param>
        /// <param name="accesses">Доступы пользователя для методов</param>
        /// <param name="isReadOnly">Только для чтения</param>
        /// <param name="owner">Владелец окна</param>
        public static void ShowCalendarCompetition(int competitionId, AccessToMethod accesses,
            bool isReadOnly = false, Window owner = null)
        {
            // Даты публикации извещения и проведения процедуры правятся только с доступом EditCalendar
            var control = new CalendarCompetition(new CalendarPropertyEntity(), competitionId,
                (accesses & AccessToMethod.EditCalendar) == AccessToMethod.EditCalendar);
            control.RefreshAsync();
            factory.OpenWnd<Wnd_CalendarDesigner>(control, "Календарь торгов", owner);
        }

        /// <summary>
        /// Открывает окно выбора элементов справочника для правила (статусы, типы торгов, даты)
        /// </summary>
        /// <param name="source">Все элементы справочника</param>
        /// <param name="selected">Выбранные элементы, сюда пишется выбор при подтверждении</param>
        /// <param name="predicate">Совпадение искомого текста с элементом</param>
        /// <param name="title">Заголовок</param>
        /// <param name="nullText">Подсказка строки поиска</param>
        /// <param name="isReadOnly">Только для чтения</param>
        /// <param name="owner">Владелец окна</param>
        public static void ShowCalendarRuleSearcher<TSource>(CalendarRuleCrossEntity<TSource> source, CalendarRuleCrossEntity<TSource> selected,
            Func<string, TSource, bool> predicate, string title, string nullText, bool isReadOnly, Window owner = null)
        {
            var searcher = new VmSearcherPageEntity<TSource>(source, selected, predicate, isReadOnly) { NullText = nullText };
            factory.OpenWnd<Wnd_CalendarRuleSearcher>(searcher, title, owner);
        }
    }
}
