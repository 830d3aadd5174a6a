/*
 * Toolbar commands for a list of calendar rules, a CalendarRuleAll held in the window's
 * DataContext, where the current rule is the selected row of the gcRules grid. Add, edit and copy
 * open the rule in a modal Wnd_CalendarRuleDesignerEdit through ShowRuleEdit and change the list
 * only when that window is confirmed; delete asks first. Each confirmed change is committed at
 * once through CommitRules, which empties the list after a successful save.
 */
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using Velvotra.Client.Common.WPF.Competition.DataModel;
using Velvotra.Client.Common.WPF.Competition.DataSource;
using Velvotra.Client.Common.WPF.Competition.ViewModel;
using Velvotra.Common.WPF.Tools.DataSource;

namespace Velvotra.Client.Common.WPF.Competition.Forms
{
    public partial class Wnd_CalendarRuleDesigner 
    {        
        #region Конструктор

        public Wnd_CalendarRuleDesigner()
        {
            InitializeComponent();
        }

        #endregion

        #region Команды меню

        /// <summary>
        /// Правила календаря (контекст окна из CalendarFactoryWnd)
        /// </summary>
        private CalendarRuleAll Rules => DataContext as CalendarRuleAll;

        /// <summary>
        /// Null when no row is selected or the current grid item is not a CalendarRuleEntity; the
        /// edit, delete and copy commands then return without doing anything.
        /// </summary>
        private CalendarRuleEntity CurrentRule => Uc_CompetitionCalendarRuleDesigner.gcRules.CurrentItem as CalendarRuleEntity;

        private void bbiAppend_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The new rule gets Rules.Entity as its parent but joins that list only after the edit
            // window is confirmed, so a cancelled add leaves the list unchanged.
            var rule = new CalendarRuleEntity(Rules.Entity);
            // статусы и даты нового правила - пустые строки, как у загруженного без них
            rule.Source.TriggerStatuses = string.Empty;
            rule.Source.CompetitionDates = string.Empty;
            rule.Import(rule.Source);
            if (ShowRuleEdit(rule, "Новое правило"))
            {
                Rules.Entity.Add(rule);
                CommitRules();
            }
        }

        private void bbiProperty_ItemClick(object sender, ItemClickEventArgs e)
        {
            var rule = CurrentRule;
            if (rule == null)
                return;
            // правится копия; в правило она переносится только по подтверждению
            var copy = (CalendarRuleEntity)rule.Clone();
            if (ShowRuleEdit(copy, "Свойства правила"))
            {
                rule.Load(copy);
                CommitRules();
            }
        }

        private void bbiRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            var rule = CurrentRule;
            if (rule == null || DXMessageBox.Show(this, "Удалить выбранное правило?", "Удаление правила", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            rule.Deleted();
            CommitRules();
        }

        private void bbiCopy_ItemClick(object sender, ItemClickEventArgs e)
        {
            var rule = CurrentRule;
            if (rule == null)
                return;
            // копия становится новым правилом: без идентификатора, со статусами, видами и датами исходного
            var copy = (CalendarRuleEntity)rule.Clone();
            copy.CalendarRule_Id = 0;
            copy.Import(copy.Source);
            copy.Statuses.CommitDef();
            copy.CompTypes.CommitDef();
            copy.CompDates.CommitDef();
            if (ShowRuleEdit(copy, "Копия правила"))
            {
                Rules.Entity.Add(copy);
                CommitRules();
            }
        }

        private void bbiRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The list is emptied before the reload starts, so unsaved additions and pending
            // deletions in it are dropped.
            Rules.Entity.Clear();
            Rules.RefreshAsync();
        }

        /// <summary>
        /// Окно свойств правила; true - изменения подтверждены
        /// </summary>
        private bool ShowRuleEdit(CalendarRuleEntity rule, string title)
        {
            var window = new Wnd_CalendarRuleDesignerEdit
            {
                DataContext = new VmCalendarRuleCustom(rule, false),
                Title = title,
                Owner = this,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // ShowDialog returns bool?, so comparing with true treats a window closed without a
            // result (null) the same as Cancel (false).
            return window.ShowDialog() == true;
        }

        /// <summary>
        /// Сохраняет изменённые правила. После сохранения CalendarRuleAll сам перечитывает правила с сервера,
        /// поэтому прежний список (с удалёнными и новыми без идентификаторов) очищается.
        /// </summary>
        private void CommitRules()
        {
            // The variable is set to null first so the lambda can refer to itself and unsubscribe
            // on its first call; each commit therefore gets a one-shot handler, and repeated
            // commits do not pile up handlers.
            AsyncCompletedEventHandler completed = null;
            completed = (s, e) =>
            {
                Rules.CommitAsyncCompleted -= completed;
                // On a failed save the list is kept, so the user's changes stay on screen.
                if (e.IsSuccessful)
                    Rules.Entity.Clear();
            };
            Rules.CommitAsyncCompleted += completed;
            Rules.CommitAsync();
        }

        #endregion

    }
}
