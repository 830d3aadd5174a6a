/*
 * Loads competition reminders from the server for an optional agency, turns each one into display
 * rows by its date column and day difference, and shows them in a sortable, groupable list paired
 * with a system tray icon. The constructor wires two timers and the tray events, then calls
 * updateButton_Click. That method fetches reminders through GetAsMem and the per-column helpers,
 * fills dataGrid1, sorts by date, applies the chosen grouping and shows a summary balloon. Both
 * timers tick on worker threads and pass their work to the UI dispatcher: one marks the list as
 * stale, the other pops a random reminder from the most severe level present. Expander open or
 * closed state is kept in a dictionary keyed by group header text so it survives refreshes, and
 * double-clicking a row raises CompetitionDoubleClicked with the competition id and code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;
using Velvotra.Messages;

namespace Velvotra.Common
{
    /// <summary>
    /// Логика взаимодействия для Wnd_Reminders.xaml
    /// </summary>
    public partial class Wnd_Reminders : Window
    {
        /// <summary>
        /// True when the list view holds no rows. It counts dataGrid1.Items, the current view after
        /// ItemsSource and Filter, so it reflects the last successful refresh.
        /// </summary>
        public bool IsEmpty 
        {
            get
            { 
                return dataGrid1.Items.Count == 0;
            }
        }
        /// <summary>
        /// Passed unchanged to GetCompetitionReminders on every refresh; null is allowed by the
        /// type and forwarded as is.
        /// </summary>
        private int? authorizedAgency;
        public Wnd_Reminders(System.Drawing.Icon iconparam, int? _authorizedAgency)
        {
            // Must run first so that dataGrid1, ellipse1 and the other named elements exist before
            // the handlers below and the initial updateButton_Click touch them.
            InitializeComponent();
            authorizedAgency = _authorizedAgency;

            // The tray icon object is created in its field initializer; only its image is set
            // here, and it is made visible once all handlers are attached.
            NotificationIcon.Icon = iconparam;

            //Обновления списка напоминаний
            timkaForUpd.Elapsed += new ElapsedEventHandler((o, ee) => 
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so all window access
                // is queued onto the UI thread. This handler does not reload anything: it restores
                // and activates the window and shows ellipse1 as a stale marker, which
                // updateButton_Click hides again after a successful load.
                this.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() => 
                {
                    if (this.WindowState == System.Windows.WindowState.Minimized) this.WindowState = WindowState.Normal;
                    this.Activate();
                    ellipse1.Visibility = Visibility.Visible;
                    if (NotificationIcon != null) 
                        NotificationIcon.ShowBalloonTip(10, "Обновите", "Окно напоминаний нуждается в обновлении.", System.Windows.Forms.ToolTipIcon.Info);
                }));
            });

            //случайное возникновение напоминаний, периодически кидает баллун с напоминанием в правом нижнем углу
            timkaRandNotify.Elapsed += new ElapsedEventHandler((o, ee) =>
            {
                // Runs on the UI thread for the same reason as the refresh timer. It picks one
                // reminder by severity tier: a random violation if any exist, otherwise a random
                // warning, otherwise any other row. With an empty list it returns silently. For
                // example, with 0 violations and 3 warnings, rand.Next(3) yields 0, 1 or 2 and one
                // warning is shown, however many ordinary rows exist.
                this.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
                {
                    Mem remind = null;
                    var violations = dataGrid1.Items.Cast<Mem>().Where(x => x.Crit == CritInfrigement).ToArray();
                    if (violations.Length > 0) remind = violations[rand.Next(violations.Length)];
                    else
                    {
                        var warnings = dataGrid1.Items.Cast<Mem>().Where(x => x.Crit == CritWarning ).ToArray();
                        if (warnings.Length > 0) remind = warnings[rand.Next(warnings.Length)];
                        else
                        {
                            // Everything whose Crit matches neither constant falls in this tier,
                            // including rows whose Crit the helper methods never set.
                            var others = dataGrid1.Items.Cast<Mem>().Where(x => x.Crit != CritWarning && x.Crit != CritInfrigement).ToArray();
                            if (others.Length > 0) remind = others[rand.Next(others.Length)];
                        }
                    }

                    if (remind == null) return;
                    // The balloon body is the row's Date on the first line and its Descript on the
                    // second; Date is joined through its string conversion.
                    string full_remind = remind.Date + "\r\n" + remind.Descript;
                    if (NotificationIcon != null) NotificationIcon.ShowBalloonTip(10, "Напоминаем, что", full_remind, System.Windows.Forms.ToolTipIcon.Info);
                }));
            });

            // Clicking the balloon, or pressing any mouse button on the tray icon, brings the
            // window back the same way the timers do: a minimized window is restored before
            // Activate so it is actually shown.
            NotificationIcon.BalloonTipClicked += new EventHandler((ooooo, eeee) => 
            {
                if (this.WindowState == System.Windows.WindowState.Minimized) this.WindowState = WindowState.Normal;
                this.Activate();
            });


            NotificationIcon.MouseDown += new System.Windows.Forms.MouseEventHandler((ooooo, eeee) => 
            {
                if (this.WindowState == System.Windows.WindowState.Minimized) this.WindowState = WindowState.Normal;
                this.Activate();
            });

            // Set only after all handlers are attached, so the icon never appears without its
            // click behaviour.
            NotificationIcon.Visible = true;
            // Initial load. Besides fetching and displaying reminders, this stops the refresh
            // timer and starts the random-notification timer.
            updateButton_Click(null, null);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Criticality labels compared against Mem.Crit throughout. The random notifier, the
        /// summary balloon and grouping by Crit treat these two values as the violation and warning
        /// tiers and any other value as ordinary.
        /// </summary>
        public const string CritWarning = "Важное";
        public const string CritInfrigement = "Нарушение";
        /// <summary>
        /// Tags stored in Mem.Teg. They become group headers when grouping by Teg, so rows with the
        /// same tag from different date columns, such as protocol publication, fall into one group.
        /// </summary>
        private const string TegProtocolPublic = "Опубликуйте протокол";
        private const string TegCheckResultate = "Подтвердите итоги";
        private const string TegCoversOpen = "Вскрытие конвертов";
        private const string TegOfferConsider = "Рассмотрение заявок";
        private const string TegOfferEstimate = "Оценка заявок";
        private const string TegAuction = "Аукцион";
        /// <summary>
        /// Builds rows for reminders whose DateColumn is "CoversOpeningDate". Every helper scans
        /// the whole array and skips other columns, so each reminder is handled by at most one
        /// helper. The checks run in order and the first match wins: difference 0 with
        /// IsActualToday and a published document gives a countdown row; 1 or more and published
        /// gives a plain row; 0 or more and unpublished gives a warning; below 0 and unpublished
        /// gives a violation.
        /// </summary>
        private Mem[] _CoversOpeningDate(Reminder[] reminds)
        {
            List<Mem> list = new List<Mem>();
            foreach (var remind in reminds)
            {
                if (remind.DateColumn != "CoversOpeningDate") continue;
                if (remind.DifferenceOfDay() == 0 && remind.IsActualToday() && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Через {_getHours_} вскрытие конвертов по торгам №{CompCode}", remind)
                    {
                        Teg = TegCoversOpen,
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() >= 1 && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Вскрытие конвертов по торгам №{CompCode}", remind)
                    {
                        Teg = TegCoversOpen,
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() >= 0 && !remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Необходимо опубликовать протокол вскрытия конвертов по торгам №{CompCode}", remind)
                    {
                        Crit = CritWarning,
                        Teg = TegProtocolPublic
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() < 0 && !remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Просрочена дата вскрытия конвертов, необходимо опубликовать протокол вскрытия конвертов по торгам №{CompCode}", remind)
                    {
                        Crit = CritInfrigement,
                        Teg = TegProtocolPublic
                    });
                    continue;
                }

                // Published reminders in the past, or published today but not actual, produce no
                // row.
                if (remind.DifferenceOfDay() < 0 && remind.IsPublicateInCompDoc()) continue;
                if (remind.DifferenceOfDay() == 0 && remind.IsPublicateInCompDoc() && !remind.IsActualToday()) continue;
                // Any combination not handled above throws. The exception leaves GetAsMem and is
                // caught in updateButton_Click, which shows the message and keeps the previous
                // rows, so one unrecognised reminder cancels the whole refresh.
                throw new Exception("Не удалось распознать напоминание.");
            }
            return list.ToArray();
        }
        /// <summary>
        /// Same pattern for "OfferConsideringDate", but unpublished reminders split on
        /// Param["Type"]. Today and actual: Type "300" gets the first-parts wording and any other
        /// Type gets the start-of-consideration wording. One or more days ahead and unpublished: a
        /// Type other than "300" gets a row, while "300" is skipped. Overdue and unpublished is a
        /// violation tagged for protocol publication.
        /// </summary>
        private Mem[] _OfferConsideringDate(Reminder[] reminds)
        {
            List<Mem> list = new List<Mem>();
            foreach (var remind in reminds)
            {
                if (remind.DateColumn != "OfferConsideringDate") continue;

                if (remind.DifferenceOfDay() == 0 && remind.IsActualToday() && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Через {_getHours_} расмотрение заявок по торгам №{CompCode}", remind)
                    {
                        Teg = TegOfferConsider
                    });
                    continue;
                }

                if (remind.DifferenceOfDay() == 0 && remind.IsActualToday() && !remind.IsPublicateInCompDoc() && remind.Param["Type"] != "300")
                {
                    list.Add(new Mem("Нет опубликованных документов, через {_getHours_} начало расмотрение заявок по торгам №{CompCode}", remind)
                    {
                        Teg = TegOfferConsider 
                    });
                    continue;
                }

                if (remind.DifferenceOfDay() == 0 && remind.IsActualToday() && !remind.IsPublicateInCompDoc() && remind.Param["Type"] == "300")
                {
                    list.Add(new Mem("Нет опубликованных документов, через {_getHours_} оканчивается рамотрение первых частей заявок по торгам №{CompCode}", remind)
                    {
                        Teg = TegOfferConsider 
                    });
                    continue;
                }

                if (remind.DifferenceOfDay() >= 1 && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Начало расмотрение заявок по торгам №{CompCode}", remind)
                    {
                        Teg = TegOfferConsider,
                    });
                    continue;
                }

                if (remind.DifferenceOfDay() >= 1 && !remind.IsPublicateInCompDoc() && remind.Param["Type"] != "300")
                {
                    list.Add(new Mem("Нет опубликованных документов, начало рассмотрения заявок по торгам №{CompCode}", remind)
                    {
                        Teg = TegOfferConsider 
                    });
                    continue;
                }

                if (remind.DifferenceOfDay() >= 1 && !remind.IsPublicateInCompDoc() && remind.Param["Type"] == "300") continue;
                
                if (remind.DifferenceOfDay() < 0 && !remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Просрочена дата расмотрения заявок, опубликуйте протокол рассмотрения заявок по торгам №{CompCode}", remind)
                    {
                        Crit = CritInfrigement,
                        Teg = TegProtocolPublic
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() < 0 && remind.IsPublicateInCompDoc()) continue;
                // Today but not actual is skipped whatever the publication state, because every
                // earlier today branch required IsActualToday.
                if (remind.DifferenceOfDay() == 0 && !remind.IsActualToday()) continue;
                throw new Exception("Не удалось распознать напоминание.");
            }
            return list.ToArray();
        }
        /// <summary>
        /// For "OfferEstimatingDate" the unpublished check comes first, so any unpublished reminder
        /// with a difference of 0 or more gets the publish-estimate row before the countdown
        /// branches are tried. Published reminders: today and actual gives a countdown, 1 or more
        /// gives a plain row, and 2 or more days overdue gives a violation to confirm results.
        /// </summary>
        private Mem[] _OfferEstimatingDate(Reminder[] reminds)
        {
            List<Mem> list = new List<Mem>();
            foreach (var remind in reminds)
            {
                if (remind.DateColumn != "OfferEstimatingDate") continue;

                if (remind.DifferenceOfDay() >= 0 && !remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Нет опубликованных документов, опубликуйте оценку заявок по торгам №{CompCode}", remind)
                    {
                        Teg = TegOfferEstimate
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() == 0 && remind.IsActualToday() && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Через {_getHours_} оценка заявок по торгам №{CompCode}", remind)
                    {
                        Teg = TegOfferEstimate,
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() >= 1 && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Оценка заявок по торгам №{CompCode}", remind)
                    {
                        Teg = TegOfferEstimate,
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() == 0 && remind.IsActualToday() && remind.IsPublicateInCompDoc() && remind.Param["Type"] == "300")
                {
                    list.Add(new Mem("Через {_getHours_} оканчивается расмотрение вторых частей заявок по торгам №{CompCode}", remind)
                    {
                        Teg = TegOfferEstimate,
                    });
                    continue;
                }

                // The second if is nested in the first, so the continue runs only when both
                // conditions hold. Since 0 with unpublished was already taken above, this branch
                // covers a difference of exactly -1; for example, -1 unpublished gives a warning.
                if (remind.DifferenceOfDay() == 0 || remind.DifferenceOfDay() == -1) if (!remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Необходимо опубликовать протокол оценки и сопоставления заявок по торгам №{CompCode}", remind)
                    {
                        Crit = CritWarning,
                        Teg = TegProtocolPublic
                    });
                    continue;
                }
                // Unpublished reminders two or more days overdue become a violation, one step
                // above the -1 warning.
                if (remind.DifferenceOfDay() <= -2 && !remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Нет опубликованных документов, опубликуйте протокол оценки заявок по торгам №{CompCode}", remind)
                    {
                        Crit = CritInfrigement,
                        Teg = TegProtocolPublic
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() <= -2 && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Нарушение законодательства! Подтвердите итоги по торгам №{CompCode}", remind)
                    {
                        Crit = CritInfrigement,
                        Teg = TegCheckResultate
                    });
                    continue;
                }
                // Published reminders one day overdue, or today but not actual, are skipped;
                // published ones at -2 or less were already turned into violations.
                if (remind.DifferenceOfDay() == -1 && remind.IsPublicateInCompDoc()) continue;
                if (remind.DifferenceOfDay() == 0 && remind.IsPublicateInCompDoc() && !remind.IsActualToday()) continue;
                throw new Exception("Не удалось распознать напоминание.");
            }
            return list.ToArray();
        }
        /// <summary>
        /// For "AuctionStartDate", published reminders give a countdown today (if actual) or a
        /// plain row from 1 day ahead. Unpublished reminders give a warning from any future day
        /// through one day overdue (difference -1), and a violation from -2 on. Published reminders
        /// one or more days past, or today but not actual, are skipped.
        /// </summary>
        private Mem[] _AuctionStartDate(Reminder[] reminds)
        {
            List<Mem> list = new List<Mem>();
            foreach (var remind in reminds)
            {
                if (remind.DateColumn != "AuctionStartDate") continue;

                if (remind.DifferenceOfDay() == 0 && remind.IsActualToday() && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Через {_getHours_} аукцион по торгам №{CompCode}", remind)
                    {
                        Teg = TegAuction
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() >= 1 && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Аукцион по торгам №{CompCode}", remind)
                    {
                        Teg = TegAuction
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() >= -1 && !remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Нет опубликованных документов, необходимо опубликовать протокол аукциона по торгам №{CompCode}", remind)
                    {
                        Crit = CritWarning,
                        Teg = TegProtocolPublic
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() <= -2 && !remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Нет опубликованных документов, опубликуйте протокол аукциона по торгам №{CompCode}", remind)
                    {
                        Crit = CritInfrigement,
                        Teg = TegProtocolPublic
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() <= -1 && remind.IsPublicateInCompDoc()) continue;
                if (remind.DifferenceOfDay() == 0 && remind.IsPublicateInCompDoc() && !remind.IsActualToday()) continue;
                throw new Exception("Не удалось распознать напоминание.");
            }
            return list.ToArray();
        }
        /// <summary>
        /// "BiddingEndDate" rows appear only for published reminders: a countdown today when
        /// actual, a plain row from 1 day ahead. The tag here is a literal rather than one of the
        /// constants.
        /// </summary>
        private Mem[] _BiddingEndDate(Reminder[] reminds)
        {
            List<Mem> list = new List<Mem>();
            foreach (var remind in reminds)
            {
                if (remind.DateColumn != "BiddingEndDate") continue;

                if (remind.DifferenceOfDay() == 0 && remind.IsActualToday() && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Через {_getHours_} оканчивается прием заявок по торгам №{CompCode}", remind)
                    {
                        Teg = "Прием заявок"
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() >= 1 && remind.IsPublicateInCompDoc())
                {
                    list.Add(new Mem("Оканчивается прием заявок по торгам №{CompCode}", remind)
                    {
                        Teg = "Прием заявок"
                    });
                    continue;
                }
                // Drops every remaining reminder with a difference of 0 or less or without
                // publication, e.g. 0 published but not actual, or 3 days ahead but unpublished.
                if (remind.DifferenceOfDay() <= 0 || !remind.IsPublicateInCompDoc()) continue;
                throw new Exception("Не удалось распознать напоминание.");
            }
            return list.ToArray();
        }
        /// <summary>
        /// Certificate rows for DateColumn "ValidTo", with thresholds checked top down. A
        /// difference of 1 or less, including 0 and negatives, gives the expires-tomorrow
        /// violation; 2 to 30 a violation tagged as under a month; 31 to 60 a warning tagged as
        /// under two months; above 60 nothing. For example, 45 days gives a warning and 30 days a
        /// violation. The placeholder is SerialNumber instead of CompCode.
        /// </summary>
        private Mem[] _Certificate(Reminder[] reminds)
        {
            List<Mem> list = new List<Mem>();
            foreach (var remind in reminds)
            {
                if (remind.DateColumn != "ValidTo") continue;

                if (remind.DifferenceOfDay() <= 1)
                {
                    list.Add(new Mem("ЭЦП с серийным номером \"{SerialNumber}\" завтра будет просрочена!", remind)
                    {
                        Teg = "ЭЦП просрочена",
                        Crit = CritInfrigement,
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() < 31)
                {
                    list.Add(new Mem("ЭЦП закачивается, Серийный номер:\"{SerialNumber}\"", remind)
                    {
                        Teg = "ЭЦП менее месяца",
                        Crit = CritInfrigement,
                    });
                    continue;
                }
                if (remind.DifferenceOfDay() <= 60)
                {
                    list.Add(new Mem("ЭЦП закачивается, Серийный номер:\"{SerialNumber}\"", remind)
                    {
                        Teg = "ЭЦП менее двух месяцев",
                        Crit = CritWarning,
                    });
                    continue;
                }

                if (remind.DifferenceOfDay() > 60) continue;
                throw new Exception("Не удалось распознать напоминание.");
            }
            return list.ToArray();
        }
        /// <summary>
        /// "Finish_Date" reminders with a difference of 0 or less get a warning tagged TegAuction.
        /// Positive differences produce no row, and unlike the other helpers nothing here throws.
        /// </summary>
        private Mem[] _Finish_Date(Reminder[] reminds)
        {
            List<Mem> list = new List<Mem>();
            foreach (var remind in reminds)
            {
                if (remind.DateColumn != "Finish_Date") continue;
                if (remind.DifferenceOfDay() <= 0)
                {
                    list.Add(new Mem("По торгам №{CompCode} более 20 дней нет информации о заключенном контракте", remind)
                    {
                        Crit = CritWarning,
                        Teg = TegAuction
                    });
                    continue;
                }

                if (remind.DifferenceOfDay() >= 0 && remind.IsPublicateInCompDoc()) continue;
                if (remind.DifferenceOfDay() == 0 && remind.IsPublicateInCompDoc() && remind.IsActualToday()) continue;
            }
            return list.ToArray();
        }
        /// <summary>
        /// Null from the server yields an empty array, which shows an empty, hidden list. Helpers
        /// are concatenated in a fixed order, then updateButton_Click re-sorts the view by Date.
        /// Reminders whose DateColumn matches no helper are dropped.
        /// </summary>
        private Mem[] GetAsMem(Reminder[] reminds)
        {
            List<Mem> list = new List<Mem>();
            if (reminds == null) return list.ToArray();

            list.AddRange(_CoversOpeningDate(reminds));
            list.AddRange(_OfferConsideringDate(reminds));
            list.AddRange(_OfferEstimatingDate(reminds));
            list.AddRange(_AuctionStartDate(reminds));
            list.AddRange(_BiddingEndDate(reminds));            
            list.AddRange(_Finish_Date(reminds));
            list.AddRange(_Certificate(reminds));
            return list.ToArray();
        }
        /// <summary>
        /// New group expanders start open only while the list has fewer rows than this: 14 rows
        /// open them, 15 or more start them collapsed. States already saved in exps take
        /// precedence.
        /// </summary>
        int countForExpandDefaultIsFalse = 15;

        /// <summary>
        /// Full refresh, also run from the constructor. The refresh timer is stopped and the random
        /// timer started before the server call, so both change even if the fetch fails. On failure
        /// a message box is shown and the method returns before any view setting changes, leaving
        /// ellipse1 and the old rows as they were.
        /// </summary>
        private void updateButton_Click(object sender, RoutedEventArgs e)
        {
            timkaForUpd.Stop();//обновление списка (получение с сервера)
            timkaRandNotify.Start();//запуск случайных сообщений
            // Captured before the server call, so the last-update text shows when the request
            // began.
            DateTime dateNow = DateTime.Now;
            Reminder[] aReminders;
            try
            {
                aReminders = ServerProxyCommon.Instance.GetCompetitionReminders(authorizedAgency);
                dataGrid1.ItemsSource = GetAsMem(aReminders);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "При чтении напоминаний произошла ошибка.");
                return;
            }
            ellipse1.Visibility = Visibility.Hidden;

            //Создание колонок
            if ((dataGrid1.View as GridView).Columns.Count == 0)
            {
                (dataGrid1.View as GridView).Columns.Add(new GridViewColumn() { Header = "Описание", DisplayMemberBinding = new System.Windows.Data.Binding("Descript"), });
                (dataGrid1.View as GridView).Columns.Add(new GridViewColumn() { Header = "Название", DisplayMemberBinding = new System.Windows.Data.Binding("Name"), Width = 100 });
                (dataGrid1.View as GridView).Columns.Add(new GridViewColumn() { Header = "Дата", DisplayMemberBinding = new System.Windows.Data.Binding("Date") });
                (dataGrid1.View as GridView).Columns.Add(new GridViewColumn() { Header = "Описание даты", DisplayMemberBinding = new System.Windows.Data.Binding("DateDescript"), });
                (dataGrid1.View as GridView).Columns.Add(new GridViewColumn() { Header = "Исполнитель", DisplayMemberBinding = new System.Windows.Data.Binding("UserName") });
            }

            // Clearing first keeps a single ascending Date sort instead of adding one more sort
            // description on each refresh.
            dataGrid1.Items.SortDescriptions.Clear();
            dataGrid1.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Date", System.ComponentModel.ListSortDirection.Ascending));

            // The grouping box is shown only above minCountForGroup, i.e. with 4 or more rows.
            if (dataGrid1.Items.Count > minCountForGroup) groupBox1.Visibility = Visibility.Visible;
            else groupBox1.Visibility = Visibility.Hidden;

            // Re-runs the handler of the checked radio button so the grouping matches the new row
            // count; each handler clears the existing group descriptions first.
            if (radioButton_groupByTeg.IsChecked == true) radioButton_groupByTeg_Checked(null, null);
            if (radioButton_groupByDate.IsChecked == true) radioButton_groupByDate_Checked(null, null);
            dataGrid1.Items.Filter = new Predicate<object>(Filtrate);

            //Balloon
            NotificationIcon.ShowBalloonTip(99999, "Напоминания", 
                dataGrid1.Items.Cast<Mem>().Where(x => x.Crit == CritInfrigement).Count().ToString() + "-Нарушений\r\n" +
                dataGrid1.Items.Cast<Mem>().Where(x => x.Crit == CritWarning).Count().ToString() + "-Предупреждений\r\n" +
                dataGrid1.Items.Cast<Mem>().Where(x => x.Crit != CritInfrigement && x.Crit != CritWarning).Count().ToString() + "-Обычных сообщений\r\n",
                System.Windows.Forms.ToolTipIcon.Warning);
            // Time as HH:mm, then day, abbreviated month and year, formatted with the current
            // culture.
            textBlock1.Text = "Последнее обновление:\r\n" + dateNow.ToString("HH:mm, dd MMM yyyy");

            // Hides the list when it is empty; IsEmpty reports the same condition.
            if (dataGrid1.Items.Count > 0) dataGrid1.Visibility = Visibility.Visible;
            else dataGrid1.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Accepts every row, so the view filter keeps all items.
        /// </summary>
        private bool Filtrate(object o)
        {
            return true;
        }
        /// <summary>
        /// Группировать по дате
        /// </summary>
        private void radioButton_groupByDate_Checked(object sender, RoutedEventArgs e)
        {
            // Grouping levels depend on row count: date groups above 3 rows, then tag subgroups
            // above 7. With 5 rows only date groups appear; with 10 rows each date group is split
            // by tag; with 3 or fewer there is no grouping.
            dataGrid1.Items.GroupDescriptions.Clear();
            if (dataGrid1.Items.Count > minCountForGroup)
            {
                dataGrid1.Items.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("DateForGroupBy"));
            }
            if (dataGrid1.Items.Count > 7)
            {
                dataGrid1.Items.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Teg"));
            }
        }

        /// <summary>
        /// Группировать по критичности
        /// </summary>
        private void radioButton_groupByTeg_Checked(object sender, RoutedEventArgs e)
        {
            // Criticality groups above 3 rows, tag subgroups above 7 and date subgroups above 15.
            // For example, 20 rows give three nested levels: Crit, then Teg, then DateForGroupBy.
            dataGrid1.Items.GroupDescriptions.Clear();
            if (dataGrid1.Items.Count > minCountForGroup)
            {
                dataGrid1.Items.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Crit"));
            }
            if (dataGrid1.Items.Count > 7)
            {
                dataGrid1.Items.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Teg"));
            }
            if (dataGrid1.Items.Count > 15)
            {
                dataGrid1.Items.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("DateForGroupBy"));
            }
        }
        /// <summary>
        /// Залог выключения программных событий
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Both timers are stopped so no further ticks fire, and the tray icon is disposed so
            // it does not stay in the notification area after the window closes.
            timkaForUpd.Stop();
            timkaRandNotify.Stop();
            NotificationIcon.Dispose();
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Сохроняет состояние окна при загрузке на основании прошлого состояния
        /// </summary>
        private void exp_Loaded(object sender, RoutedEventArgs e)
        {
            // The key is the text of the first TextBlock in the expander header, which must be a
            // StackPanel; any other header shape makes a cast yield null and the access throw.
            // Keys are header text only, so groups with the same header at different levels or
            // under different parents share one saved state.
            var key = ((((sender as Expander).Header as StackPanel).Children[0] as TextBlock).Text);
            if (exps.ContainsKey(key))
            {
                (sender as Expander).IsExpanded = exps[key];
            }
            else
            {
                // New groups get the default from countForExpandDefaultIsFalse and are recorded at
                // once, so later refreshes reuse the same choice instead of recomputing it.
                var expanded = countForExpandDefaultIsFalse > dataGrid1.Items.Count;
                exps.Add(key, expanded);
                (sender as Expander).IsExpanded = expanded;
            }
        }
        /// <summary>
        /// Сохроняет состояние окна при разворачивании элемента
        /// </summary>
        private void exp_Expanded(object sender, RoutedEventArgs e)
        {
            // Saves the open state for this header, so the next refresh or regrouping, which
            // recreates the expanders, reopens it.
            if ((sender as Expander).IsExpanded)
            {
                var key = ((((sender as Expander).Header as StackPanel).Children[0] as TextBlock).Text);
                exps[key] = true;
            }
        }

        /// <summary>
        /// Сохроняет состояние окна при сворачивании элемента
        /// </summary>
        private void exp_Collapsed(object sender, RoutedEventArgs e)
        {
            // Saves the closed state under the same header-text key.
            if (!(sender as Expander).IsExpanded)
            {
                var key = ((((sender as Expander).Header as StackPanel).Children[0] as TextBlock).Text);
                exps[key] = false;
            }
        }

        /// <summary>
        /// Row-count threshold shared by the grouping box visibility and the first grouping level;
        /// only counts strictly above it qualify.
        /// </summary>
        int minCountForGroup = 3;
        /// <summary>
        /// Expander states by header text, kept for the lifetime of the window.
        /// </summary>
        Dictionary<string, bool> exps = new Dictionary<string, bool>();
        System.Windows.Forms.NotifyIcon NotificationIcon = new System.Windows.Forms.NotifyIcon();
        /// <summary>
        /// 1000 * 60 * 50 = 3,000,000 ms. The timer repeats by default, and updateButton_Click
        /// stops it.
        /// </summary>
        Timer timkaForUpd = new Timer(1000 * 60 * 50);//Обновляем напоминалки раз в 50 мин
        /// <summary>
        /// 900,000 ms between random balloons; the timer is started again on every refresh.
        /// </summary>
        Timer timkaRandNotify = new Timer(1000 * 60 * 15);//напоминалки
        /// <summary>
        /// The seed is the hour times the millisecond, e.g. 14 * 237 = 3318; during hour 0 or at a
        /// zero millisecond the seed is 0.
        /// </summary>
        Random rand = new Random(DateTime.Now.Hour * DateTime.Now.Millisecond);

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // The icon is disposed here as well as in Window_Closing.
            NotificationIcon.Dispose();
        }

        /// <summary>
        /// Raised with the sender set to a string rather than the window: the row's Comp_Id and
        /// CompCode joined by "|", e.g. "42|A-7".
        /// </summary>
        public event EventHandler CompetitionDoubleClicked;

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the click point and takes the parent of the visual hit. When that parent
            // is a row presenter or a list item, its Content is the Mem row; clicks on headers or
            // empty space match neither type and raise nothing.
            var depend = VisualTreeHelper.GetParent(VisualTreeHelper.HitTest(dataGrid1, e.GetPosition(dataGrid1)).VisualHit);
            var o = depend.GetType().ToString();
            if (depend.GetType() == typeof(GridViewRowPresenter))
            {
                var row = depend as GridViewRowPresenter;
                CompetitionDoubleClicked(((Mem)row.Content).rem.Param["Comp_Id"] + "|" + ((Mem)row.Content).rem.Param["CompCode"], new EventArgs());
            }
            if (depend.GetType() == typeof(ListViewItem))
            {
                var row = depend as ListViewItem;
                CompetitionDoubleClicked(((Mem)row.Content).rem.Param["Comp_Id"] + "|" + ((Mem)row.Content).rem.Param["CompCode"], new EventArgs());
            }
        }
    }
}
