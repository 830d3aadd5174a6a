/*
 * Polls the server in the background for operator notifications and shows each finding as a popup,
 * plus an on-demand report of mistakes in trades over a chosen range of years. Each Initialize
 * method checks a permission, a timeout parameter in minutes and the presence of the tab that the
 * popup's button opens. It then starts a background thread whose loop queries ServerProxyCommon
 * under the shared _guard lock, builds a text and hands it to OpenPopupWindow, which posts to the
 * UI thread. The document and order checks carry a server timestamp from one pass to the next, so
 * each query asks only for rows newer than the last one seen.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PopupWindows;
using Velvotra.Common;
using Velvotra.Common.ExplanationRequests;
using Velvotra.Common.WPF;
using Velvotra.Config;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;

#endregion

namespace Velvotra.Client.Operator
{
    public partial class MainForm : Form
    {
        #region Приватные методы

        /// <summary>
        /// The popup class defaults to the message type's name, but the colour is always looked up
        /// by the type name. A caller passing its own class, such as "GRUM_12", still gets the
        /// colour configured for its type.
        /// </summary>
        private void OpenPopupWindow(string message, Velvotra.Common.Constants.PopupMessageTypes messageType, System.Action callback, string @class = "")
        {
            string strType = messageType.ToString();
            if (string.IsNullOrWhiteSpace(@class))
            {
                @class = strType;
            }
            // BeginInvoke posts the work to the UI thread and returns without waiting, so the
            // polling threads can call this method directly while they hold _guard.
            this.BeginInvoke(new System.Action(() =>
            {
                PopupWindowManager.Instance.AddPopup(message, @class, ClientConfig.Instance.Popup[strType].Color, callback);
            }));
        }

        /// <summary>
        /// Shows the WPF mistakes window and falls back to the WinForms list when XAML loading
        /// fails. The window that ends up shown is stored in _getcompetitionmistakes.
        /// </summary>
        public void ShowMessageListFormForCompMistakes(DataTable ds)
        {
            // Only an earlier WPF window is closed here. An earlier WinForms fallback list stays
            // open next to the new one.
            if (_getcompetitionmistakes != null && _getcompetitionmistakes is Wnd_CompetitionMistakes)
            {
                ((Wnd_CompetitionMistakes)_getcompetitionmistakes).Close();
            }

            Wnd_CompetitionMistakes wndcm = null;
            MessagesListForm mlf = null;
            try
            {
                wndcm = new Wnd_CompetitionMistakes(ds);
                wndcm.CompetitionDoubleClicked += new EventHandler(remindersForm_CompetitionDoubleClicked);
                wndcm.Show();
                _getcompetitionmistakes = wndcm;
            }
            catch (System.Windows.Markup.XamlParseException xmlex)
            {
                // Tells the user that the installed .NET version does not match the one the new
                // form needs and that the old form will open instead, then builds the older list
                // in competition mode from the same table.
                MessageBox.Show("Ваша версия dotNet не совпадает с требуемой для формы ошибок, будет запущена старая форма ошибок в торгах\r\n\r\nКод ошибки: " + xmlex.Message);
                mlf = new MessagesListForm { MoveToCompMode = true, Text = "Сервис -> Найти ошибки в торгах" };
                mlf.FillMessagesForMoveToCompMode(ds);
                mlf.CompetitionDoubleClicked += new EventHandler(remindersForm_CompetitionDoubleClicked);
                mlf.Show();
                _getcompetitionmistakes = mlf;
            }

            // Both are non-null only when the WPF window was constructed but failed later, for
            // example in Show. The half-built window is closed quietly so that only the fallback
            // list remains.
            if (wndcm != null && mlf != null)
            {
                try
                {
                    wndcm.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds a small modal dialog in code that asks for a range of years and whether to
        /// include all users. It then loads the mistakes for that range and shows them, or reports
        /// that none were found.
        /// </summary>
        private void getCompetitionMistakesMenuItem_Click(object o, EventArgs e)
        {
            PopupForm pf = new PopupForm
            {
                Text = "Выберите диапазон",
                ControlBox = false,
                Size = new Size(337, 129)
            };

            Label l = new Label { Text = "Выберите года, которые хотите просмотреть:", Location = new Point(12, 29), Size = new Size(260, 13) };
            pf.Controls.Add(l);

            // Both spinners allow the current year plus or minus seven and start at the current
            // year. The user may enter the range in either order.
            NumericUpDown nudFrom = new NumericUpDown { Maximum = DateTime.Now.Year + 7, Minimum = DateTime.Now.Year - 7, Value = DateTime.Now.Year, Location = new Point(182, 45), Size = new Size(65, 20) };
            pf.Controls.Add(nudFrom);
            NumericUpDown nudTo = new NumericUpDown { Maximum = DateTime.Now.Year + 7, Minimum = DateTime.Now.Year - 7, Value = DateTime.Now.Year, Location = new Point(253, 45), Size = new Size(65, 20) };
            pf.Controls.Add(nudTo);

            Button cancel = new Button { Text = "Отмена", Location = new Point(15, 71), Size = new Size(55, 23) };
            cancel.Click += delegate { pf.DialogResult = System.Windows.Forms.DialogResult.Cancel; };
            pf.Controls.Add(cancel);

            Button bOK = new Button { Text = "Просмотреть ошибки за весь " + DateTime.Now.Year + " год.", Location = new Point(76, 71), Size = new Size(242, 23) };
            bOK.Click += delegate { pf.DialogResult = System.Windows.Forms.DialogResult.OK; };
            pf.Controls.Add(bOK);

            CheckBox chAll = new CheckBox { Text = @"Просмотреть всех возможных пользователей", Location = new Point(12, 9), Size = new Size(280, 13) };
            pf.Controls.Add(chAll);
            // The "all users" box can be ticked only with the Competition/EnableSeeAllMistakes
            // permission. Otherwise chAll.Checked stays false and only the operator's own mistakes
            // are requested.
            chAll.Enabled = PermissionSet.LocalPermissions["Competition", "EnableSeeAllMistakes"];
            // Keeps the OK button's caption in step with the spinners. Equal values read as one
            // whole year, and unequal values are shown smaller first.
            Action<object, EventArgs> startEnd = new Action<object, EventArgs>(delegate
            {
                if (nudFrom.Value == nudTo.Value) bOK.Text = "Просмотреть ошибки за весь " + (nudTo.Value).ToString() + " год.";
                if (nudFrom.Value > nudTo.Value) bOK.Text = "Просмотреть ошибки с " + (nudTo.Value).ToString() + " по " + (nudFrom.Value).ToString() + " год.";
                if (nudFrom.Value < nudTo.Value) bOK.Text = "Просмотреть ошибки с " + (nudFrom.Value).ToString() + " по " + (nudTo.Value).ToString() + " год.";
            });
            nudFrom.ValueChanged += new EventHandler(startEnd);
            nudTo.ValueChanged += new EventHandler(startEnd);

            if (pf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The smaller spinner value becomes the start year. For example, From = current
                // year + 1 and To = current year - 2 gives start = current - 2 and end = current +
                // 1. The defaults are only kept if no branch matches, which cannot happen with
                // three exhaustive comparisons.
                int startYear = DateTime.Now.Year, endYear = DateTime.Now.Year;

                if (nudFrom.Value == nudTo.Value) startYear = endYear = (int)(nudTo.Value);
                if (nudFrom.Value > nudTo.Value) { startYear = (int)(nudTo.Value); endYear = (int)(nudFrom.Value); }
                if (nudFrom.Value < nudTo.Value) { startYear = (int)(nudFrom.Value); endYear = (int)(nudTo.Value); }

                // -1 is sent when no authorized agency is selected.
                int aaId = -1;
                if (Velvotra.Common.GlobalOperatorInfo.SelectedAuthorizedAgency != null) aaId = Velvotra.Common.GlobalOperatorInfo.SelectedAuthorizedAgency.Id;
                // The range runs from 1 January of the start year to 23:59:59 on 31 December of
                // the end year, so the whole last day is included.
                DataTable ds = ServerProxyCommon.Instance.GetCompetitionMistakes(new DateTime(startYear, 1, 1), new DateTime(endYear, 12, 31, 23, 59, 59), chAll.Checked, aaId);
                if (ds.Rows.Count > 0)
                {
                    ShowMessageListFormForCompMistakes(ds);
                }
                else
                    MessageBox.Show("Ошибок в торгах с " + (new DateTime(startYear, 1, 1)).ToString() + " по " + (new DateTime(endYear, 12, 31, 23, 59, 59)).ToString() + " не обнаружено.");
            }

        }

        /// <summary>
        /// Инициализация отображения новых сообщений в почте
        /// </summary>
        private void InitializeNewMail()
        {
            // The timeout is in minutes. A missing, non-numeric, zero or negative value starts no
            // mail thread.
            if (Parameters.Instance.Contains("TimeoutCheckingNewMail"))
            {
                int timeoutCheckingNewMail = 0;
                if (Parameters.Instance.Contains("TimeoutCheckingNewMail"))
                {
                    if (!int.TryParse(Parameters.Instance.GetValue("TimeoutCheckingNewMail"), out timeoutCheckingNewMail)) timeoutCheckingNewMail = 0;

                    if (timeoutCheckingNewMail > 0)
                    {
                        _timeoutNewMail = new TimeSpan(0, timeoutCheckingNewMail, 0);

                        // This is a background thread, so it does not keep the process alive when
                        // the main form closes.
                        _notificationThreadNewMail = new Thread(CheckNewMail)
                        {
                            IsBackground = true,
                        };
                        _notificationThreadNewMail.Start();
                    }
                }
            }
        }
        /// <summary>
        /// Проверка новых сообщений
        /// </summary>
        private void CheckNewMail()
        {
            // A thread testing its own IsAlive always sees true, so in practice this loop runs
            // until the process ends.
            while (_notificationThreadNewMail.IsAlive)
            {
                lock (_guard)
                {
                    // A failed server call gives 0 through TryCheck, which shows nothing and is
                    // retried after the next sleep.
                    int messageCount = TryCheck(() => ServerProxyCommon.Instance.GetCountOfNewMail());
                    if (messageCount > 0)
                        this.Invoke(new Action(() => ShowNewMail(messageCount)));
                }

                Thread.Sleep(_timeoutNewMail);
            }
        }
        /// <summary>
        /// Показать сообщение о новых сообщениях в почте
        /// </summary>
        private void ShowNewMail(int messageCount)
        {
            OpenPopupWindow(string.Format("Непрочитанных сообщений: {0}\n Для просмотра новых сообщений перейдите в раздел \"Почта\".", messageCount), Velvotra.Common.Constants.PopupMessageTypes.Mail, null);
        }

        /// <summary>
        /// Инициализация проверки новых ошибок в торгах
        /// </summary>
        private void InitializeGetCompetitionMistakes()
        {
            int aaId = -1;
            if (Velvotra.Common.GlobalOperatorInfo.SelectedAuthorizedAgency != null) aaId = Velvotra.Common.GlobalOperatorInfo.SelectedAuthorizedAgency.Id;
            // This range ends at the start of 31 December, unlike the menu item, which includes
            // that whole day.
            DataTable ds = ServerProxyCommon.Instance.GetCompetitionMistakes(new DateTime(DateTime.Now.Year, 1, 1), new DateTime(DateTime.Now.Year, 12, 31), false, aaId);
            if (ds != null && ds.Rows.Count > 0)
            {
                // The table fetched now is captured by the callback, so pressing the popup button
                // shows these rows without asking the server again.
                OpenPopupWindow("Обнаружены торги, в которых допущены ошибки\r\nВы также можете вызвать это окно из\r\n\t(Сервис -> Найти ошибки в торгах)", Velvotra.Common.Constants.PopupMessageTypes.CompetitionMistakes, () => ShowMessageListFormForCompMistakes(ds));
            }


        }

        /// <summary>
        /// Runs one server check of a polling loop; a failed check gives null (0 for a count)
        /// and is retried on the next pass.
        /// </summary>
        private static T TryCheck<T>(Func<T> check)
        {
            try
            {
                return check();
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Инициализация проверки сообщений пользователю
        /// </summary>
        private void InitializeRuntimeUserMessage()
        {
            // Defaults to 10 minutes. If the parameter exists but does not parse, the default of
            // 10 minutes is kept.
            int timeoutCheckingRuntimeUserMessage = 10;
            if (Parameters.Instance.Contains("TimeoutCheckingRuntimeUserMessage"))
            {
                if (!int.TryParse(Parameters.Instance.GetValue("TimeoutCheckingRuntimeUserMessage"), out timeoutCheckingRuntimeUserMessage)) timeoutCheckingRuntimeUserMessage = 10;
            }

            // The value is read as whole minutes. For example, a parameter of 3 makes the loop
            // sleep three minutes between checks.
            _timeoutCheckingRuntimeUserMessage = new TimeSpan(0, timeoutCheckingRuntimeUserMessage, 0);

            _runtimeusermessageThread = new Thread(GetRuntimeUserMessages);
            _runtimeusermessageThread.IsBackground = true;
            // The form is passed as the thread argument and arrives as the form parameter of
            // GetRuntimeUserMessages.
            _runtimeusermessageThread.Start(this);
        }

        /// <summary>
        /// Инициализация проверки новых документов
        /// </summary>
        private void InitializeNewDocumentsNotifications()
        {
            // Document checks need the WordDoc/UseDocumentsDirectoryWPF permission, the timeout
            // parameter and the WPF documents tab. The tab must exist because the popup button
            // opens it.
            if (PermissionSet.LocalPermissions["WordDoc", "UseDocumentsDirectoryWPF"])
            {
                if (Parameters.Instance.Contains("TimeoutCheckingNewDocuments"))
                {
                    if (!mainTabControl.Controls.ContainsKey(_COMPETITION_DOCUMENT_DIR_WPF_TAB_NAME))
                        return;

                    // The list is rebuilt from scratch, so calling this again does not pile up
                    // statuses from an earlier call.
                    _docStatuses.Clear();

                    // Only the document statuses the operator holds a CheckForDocument permission
                    // for are watched. With none, no thread is started.
                    _docStatuses.AddRange(_allDocStatus.Keys.Where(str => PermissionSet.LocalPermissions["CheckForDocument", str]));

                    if (_docStatuses.Count > 0)
                    {
                        int timeoutCheckingNewDocuments = 0;
                        if (Parameters.Instance.Contains("TimeoutCheckingNewDocuments"))
                            if (!int.TryParse(Parameters.Instance.GetValue("TimeoutCheckingNewDocuments"), out timeoutCheckingNewDocuments)) timeoutCheckingNewDocuments = 0;

                        if (timeoutCheckingNewDocuments > 0)
                        {
                            _timeoutDoc = new TimeSpan(0, timeoutCheckingNewDocuments, 0);

                            _notificationThreadDoc = new Thread(CheckNewDocument)
                            {
                                IsBackground = true
                            };
                            // The thread receives an array copy of the status list, so later
                            // changes to _docStatuses do not reach the running loop.
                            _notificationThreadDoc.Start(_docStatuses.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Инициализация проверки процедурных документов реестра процедур
        /// </summary>
        private void InitializeCompetitionDocumentsNotifications()
        {
            if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
            {
                if (Parameters.Instance.Contains("TimeoutCheckingCompetitionDocuments"))
                {
                    // The same parse rule as for mail applies: a non-numeric or non-positive value
                    // disables the competition document check.
                    int timeoutCheckingCompetitionDocuments = 0;
                    if (Parameters.Instance.Contains("TimeoutCheckingCompetitionDocuments"))
                        if (!int.TryParse(Parameters.Instance.GetValue("TimeoutCheckingCompetitionDocuments"), out timeoutCheckingCompetitionDocuments)) timeoutCheckingCompetitionDocuments = 0;

                    if (timeoutCheckingCompetitionDocuments > 0)
                    {
                        _timeoutCompDoc = new TimeSpan(0, timeoutCheckingCompetitionDocuments, 0);

                        _notificationThreadCompetitionDoc = new Thread(CheckCompetitionDocument)
                        {
                            IsBackground = true
                        };
                        _notificationThreadCompetitionDoc.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Инициализация проверки ожидающих доработки заявок
        /// </summary>
        private void InitializeRemindersForOrders()
        {
            // The reminder loop opens the WPF order list, so it is started only when that tab
            // exists and the Order/RemindersForOrders permission is granted.
            if (PermissionSet.LocalPermissions["Order", "RemindersForOrders"])
            {
                if (!mainTabControl.Controls.ContainsKey(_ORDER_LIST_TAB_NAME_WPF))
                    return;
                _remindersForOrdersThread = new Thread(RemindersForOrders)
                {
                    IsBackground = true
                };
                // Start is called without an argument, so the orderStatuses parameter of
                // RemindersForOrders is null.
                _remindersForOrdersThread.Start();
            }
        }

        /// <summary>
        /// Инициализация проверки отклоненных торгов
        /// </summary>
        private void InitializeReturnedTradesNotifications()
        {
            // и предупреждение, и уведомление открывают реестр торгов: без его вкладки проверка не нужна
            if (!mainTabControl.TabPages.ContainsKey(_COMPETITION_LIST_TAB_NAME_WPF))
                return;
            new Thread(CheckReturnedTrades) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Проверка отклоненных торгов: при запуске - окно предупреждения, затем - всплывающее уведомление
        /// </summary>
        private void CheckReturnedTrades()
        {
            // atStart decides the form of the alert. The first successful pass with trades uses
            // the warning window, and later passes use a popup.
            bool atStart = true;
            while (true)
            {
                long[] countTrades;
                try
                {
                    // Only the server call is under the lock. The warning window below is modal
                    // and waits for the user, so it runs outside the lock.
                    lock (_guard)
                    {
                        countTrades = ServerProxyCommon.Instance.CheckForReturnedTrades();
                    }
                }
                catch (Exception)
                {
                    // A failed check is retried on the next pass.
                    Thread.Sleep(_timeout);
                    // continue skips the reset of atStart, so a failed first call still leads to
                    // the warning window on the next successful pass.
                    continue;
                }
                // окно ждет пользователя вне блокировки, другие проверки идут дальше
                if (countTrades[0] > 0)
                {
                    if (atStart)
                        Invoke(new DetectedTrades(MainForm_DetectedReturnTrades), new object[] { countTrades });
                    else
                        ShowReturnedTradesNotification(countTrades[0]);
                }
                // This is cleared after the first successful pass even when it found no trades.
                // For example, with 0 trades at startup and 2 later, the user gets a popup and
                // never the window.
                atStart = false;
                Thread.Sleep(_timeout);
            }
        }

        /// <summary>
        /// Инициализация проверки новых заявок в статусах
        /// </summary>
        private void InitializeNewOrdersNotifications()
        {
            if (PermissionSet.LocalPermissions["Order", "RemindersOnNewOrders"])
            {
                // int.Parse throws a FormatException for a non-numeric value, so this parameter
                // must hold an integer when it is present.
                if (Parameters.Instance.Contains("TimeoutCheckingNewOrders") && int.Parse(Parameters.Instance.GetValue("TimeoutCheckingNewOrders")) > 0)
                {
                    if (!mainTabControl.Controls.ContainsKey(_ORDER_LIST_TAB_NAME_WPF))
                        return;
                    // The allowed statuses are keyed by status code, with the display name as the
                    // value. CheckNewOrders relies on both parts.
                    if (GlobalOperatorInfo.AllowedOrderStatuses.Count > 0)
                    {
                        int timeoutCheckingNewOrders = int.Parse(Parameters.Instance.GetValue("TimeoutCheckingNewOrders"));
                        _timeoutNewOrders = new TimeSpan(0, timeoutCheckingNewOrders, 0);

                        _notificationThreadNewOrders = new Thread(CheckNewOrders)
                        {
                            IsBackground = true
                        };
                        _notificationThreadNewOrders.Start(GlobalOperatorInfo.AllowedOrderStatuses.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Инициализация проверки новых жалоб
        /// </summary>
        private void InitializeComplainsNotifications()
        {
            if (PermissionSet.LocalPermissions["Complains", "RemindersOnNewComplains"])
            {
                // As with orders, a present but non-numeric TimeoutCheckingNewComplains makes
                // int.Parse throw.
                if (Parameters.Instance.Contains("TimeoutCheckingNewComplains") && int.Parse(Parameters.Instance.GetValue("TimeoutCheckingNewComplains")) > 0)
                {
                    if (!mainTabControl.Controls.ContainsKey(_COMPLAINS_LIST_TAB_NAME_WPF))
                        return;
                    int timeoutCheckingNewComplains = int.Parse(Parameters.Instance.GetValue("TimeoutCheckingNewComplains"));
                    _timeoutNewComplains = new TimeSpan(0, timeoutCheckingNewComplains, 0);

                    _notificationThreadNewComplains = new Thread(CheckNewComplains)
                    {
                        IsBackground = true
                    };
                    _notificationThreadNewComplains.Start();
                }
            }
        }

        /// <summary>
        /// Инициализация проверки сроков рассмотрения заявок
        /// </summary>
        private void InitializeOrdersConsiderationNotifications()
        {
            if (PermissionSet.LocalPermissions["Order", "OrdersConsiderationNotifications"])
            {
                // The consideration check starts only with the
                // Order/OrdersConsiderationNotifications permission, a positive timeout and the
                // WPF order list tab, because its popup opens that tab.
                if (Parameters.Instance.Contains("TimeoutCheckingOrdersConsideration") && int.Parse(Parameters.Instance.GetValue("TimeoutCheckingOrdersConsideration")) > 0)
                {
                    if (!mainTabControl.Controls.ContainsKey(_ORDER_LIST_TAB_NAME_WPF))
                        return;
                    int timeout = int.Parse(Parameters.Instance.GetValue("TimeoutCheckingOrdersConsideration"));
                    _timeoutOrdersConsideration = new TimeSpan(0, timeout, 0);

                    Thread thread = new Thread(CheckOrdersConsideration)
                    {
                        IsBackground = true
                    };
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Every pass asks the server for orders whose consideration period is ending. It lists one
        /// line per order with its end date, then hands the text to the UI thread.
        /// </summary>
        private void CheckOrdersConsideration()
        {
            while (true)
            {
                lock (_guard)
                {
                    DataTable ds = TryCheck(() => ServerProxyCommon.Instance.CheckOrdersConsideration());
                    if (ds != null && ds.Rows.Count > 0)
                    {
                        string message = string.Empty;
                        foreach (DataRow row in ds.Rows)
                        {
                            // EndDate is formatted as day.month.year, so a row with ReestrNumber
                            // 15 gives a line like "dd.MM.yyyy заканчивается срок рассмотрения
                            // заявки № 15."
                            message += string.Format("{0} заканчивается срок рассмотрения заявки № {1}.\n", Convert.ToDateTime(row["EndDate"]).ToString("dd.MM.yyyy"), row["ReestrNumber"]);
                        }
                        message += "Для просмотра реестра заявок щелкните по кнопке Просмотр.";

                        this.Invoke(new Action(() => ShowOrdersConsideration(message)));
                    }
                }

                Thread.Sleep(_timeoutOrdersConsideration);
            }
        }

        private void ShowOrdersConsideration(string message)
        {
            OpenPopupWindow(message, Velvotra.Common.Constants.PopupMessageTypes.OrdersConsiderationNotifications, () => GetOrdersConsideration());
        }

        /// <summary>
        /// Runs when the popup button is pressed. It asks the server again rather than reusing the
        /// poll's table, so the filter reflects the orders due at the moment of the click.
        /// </summary>
        private void GetOrdersConsideration()
        {
            ucOrders.ClearFilter();

            DataTable ds = ServerProxyCommon.Instance.CheckOrdersConsideration();
            string reestrNumber = string.Empty;
            // The comma is added only once reestrNumber already holds text. Rows 101 and 102 give
            // "101,102", and a null first value leaves no leading comma.
            foreach (DataRow row in ds.Select())
            {
                if (!string.IsNullOrWhiteSpace(reestrNumber))
                    reestrNumber += ",";
                reestrNumber += row["ReestrNumber"]?.ToString();
            }

            // The filter is stored under the key "Order_Status_Text" but filters the ReestrNumber
            // field as a list of integers. The auto-filter row is refreshed before the data reload
            // so the grid shows the applied filter.
            ucOrders.FilterDictionary["Order_Status_Text"] = new FilterData()
            {
                FieldName = "ReestrNumber",
                TextValue = reestrNumber,
                FilterControlType = FilterControlType.ListBoxInt
            };
            ucOrders.RefreshAutoFilterRowValues();

            mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);

            ucOrders.RefreshData();
        }

        /// <summary>
        /// Инициализация проверки запросов на разъяснение
        /// </summary>
        private void InitializeExplanationRequestsNotifications()
        {
            // Explanation-request polling is tied to the competition list tab. The watcher gets
            // the callback and a timeout, and nothing here keeps a reference to it.
            if (mainTabControl.TabPages.ContainsKey(_COMPETITION_LIST_TAB_NAME_WPF))
            {
                new ExplanationRequestsWatcher(OnNewExplanationRequests, GetExplanationRequestsTimeout());
            }
        }

        /// <summary>
        /// A missing or non-numeric ExplanationRequestsTimeOut parameter falls back to
        /// _DEFAULT_EXPLANATION_REQUESTS_TIMEOUT.
        /// </summary>
        private static int GetExplanationRequestsTimeout()
        {
            int timeout;
            if (!int.TryParse(Parameters.Instance.GetValue("ExplanationRequestsTimeOut"), out timeout))
            {
                timeout = _DEFAULT_EXPLANATION_REQUESTS_TIMEOUT;
            }
            return timeout;
        }

        /// <summary>
        /// Проверка новых документов зашедших в статусы согласования
        /// </summary>
        private void CheckNewDocument(object docStatus)
        {
            while (true)
            {
                lock (_guard)
                {
                    byte[] _bytes = new byte[8];
                    // The query starts from the timestamp stored at the end of the previous pass.
                    // A pass that returns no rows leaves _lastNewDocDate2 unchanged, so the next
                    // pass asks from the same point.
                    _lastNewDocDate = _lastNewDocDate2;
                    string[] _docStatus = (string[])docStatus;
                    System.Text.StringBuilder _sb = new System.Text.StringBuilder();
                    // Status codes are joined with commas, for example {"3","5"} gives "3,5". The
                    // string is rebuilt on every pass from the same array.
                    for (int i = 0; i < _docStatus.Length; i++)
                    {
                        _sb.Append(_docStatus[i]);
                        if (i + 1 != _docStatus.Length)
                            _sb.Append(",");
                    }
                    _docStatusesString = _sb.ToString();

                    DataTable ds = TryCheck(() => ServerProxyCommon.Instance.CheckForNewDoc(_lastNewDocDate, _docStatusesString));
                    if (ds != null && ds.Rows.Count > 0)
                    {
                        // MaxTS is read from the first row only. Each row carries a status id and
                        // a DocCount, and the id is looked up in _allDocStatus for the display
                        // name.
                        _bytes = (byte[])ds.Rows[0]["MaxTS"];
                        bool _isExists = false;

                        _sb = new System.Text.StringBuilder("");

                        foreach (DataRow r in ds.Rows)
                        {
                            if (Convert.ToInt64(r["DocCount"]) > 0)
                            {
                                _isExists = true;
                                _sb.AppendFormat("В статусе \"{0}\" - {1}.\n", _allDocStatus[Convert.ToString(r["WordDocStatus_Id"])], r["DocCount"]);
                            }
                        }

                        _sb.Append("Для просмотра реестра новых документов щелкните по этому сообщению.");
                        // Builds a long from the eight MaxTS bytes, most significant first. For
                        // example, {0,0,0,0,0,0,1,2} gives 1×256 + 2 = 258.
                        _lastNewDocDate2 = (((long)_bytes[0]) << 56) + (((long)_bytes[1]) << 48) + (((long)_bytes[2]) << 40) + (((long)_bytes[3]) << 32) + (((long)_bytes[4]) << 24) + (((long)_bytes[5]) << 16) + ((long)_bytes[6] << 8) + (long)_bytes[7];

                        // The timestamp advances even when every count is zero, but a popup is
                        // shown only if at least one status has documents.
                        if (_isExists)
                        {
                            this.Invoke(new Action(() => ShowNewDocuments(_sb.ToString())));
                        }
                    }
                }

                Thread.Sleep(_timeoutDoc);
            }
        }

        /// <summary>
        /// Проверка истечения срока согласования процедурных документов
        /// </summary>
        private void CheckCompetitionDocument()
        {
            while (true)
            {
                lock (_guard)
                {
                    // The returned set has a "WordDoc" table with counts per status and a
                    // "Comp_Id" table listing the procedures. Nothing is built unless WordDoc has
                    // rows.
                    DataSet ds = TryCheck(() => ServerProxyCommon.Instance.CheckForCompetitionDoc());
                    if (ds != null && ds.Tables.Contains("WordDoc") && ds.Tables["WordDoc"].Rows.Count > 0)
                    {
                        bool _isExists = false;

                        StringBuilder sb = new StringBuilder("В процедурах: ");
                        // Procedure codes are joined with ", ", and the IndexOf test leaves no
                        // separator after the last one. A null CompCode adds an empty entry.
                        foreach (DataRow compRow in ds.Tables["Comp_Id"].Rows)
                        {
                            sb.Append(compRow.IsNull("CompCode") ? "" : compRow["CompCode"].ToString());
                            if (ds.Tables["Comp_Id"].Rows.IndexOf(compRow) != ds.Tables["Comp_Id"].Rows.Count - 1) sb.Append(", ");
                        }
                        sb.Append("\r\n");

                        foreach (DataRow r in ds.Tables["WordDoc"].Rows)
                        {
                            if (Convert.ToInt64(r["DocCount"]) > 0)
                            {
                                _isExists = true;
                                sb.AppendFormat("В статусе \"{0}\" - {1}.\n", (string)r["StatusName"], r["DocCount"]);
                            }
                        }

                        // The procedure ids are captured by the popup callback, so pressing the
                        // button opens the procedure list for exactly these procedures.
                        List<int> comp_Id = new List<int>();
                        foreach (DataRow rCId in ds.Tables["Comp_Id"].Rows)
                        {
                            comp_Id.Add(Convert.ToInt32(rCId["Comp_Id"]));
                        }

                        sb.Append("Для просмотра реестра процедур щелкните по этому сообщению.");
                        if (_isExists)
                            this.Invoke(new Action(() => ShowCompetitionDocuments(sb.ToString(), comp_Id)));
                    }
                }

                Thread.Sleep(_timeoutCompDoc);
            }
        }

        /// <summary>
        /// Показать уведомления
        /// </summary>
        private void RemindersForOrders(object orderStatuses)
        {
            // If popups of this type are switched off in the client config, the thread ends at
            // once and never polls.
            if (!ClientConfig.Instance.Popup.GetShowProperty(Velvotra.Common.Constants.PopupMessageTypes.RemindersForOrders.ToString()))
                return;

            while (true)
            {
                lock (_guard)
                {
                    int wId = -1;
                    // -1 is passed when no authorized agency is selected. The agency is re-read on
                    // every pass, so a change of agency is picked up on the next check.
                    if (Velvotra.Common.GlobalOperatorInfo.SelectedAuthorizedAgency != null) wId = Velvotra.Common.GlobalOperatorInfo.SelectedAuthorizedAgency.Id;
                    DataTable dt = TryCheck(() => ServerProxyCommon.Instance.GetRemindersForOrders(wId));

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // This is called straight from the worker thread, which works because
                        // OpenPopupWindow posts to the UI thread itself. The table is captured for
                        // the button.
                        OpenPopupWindow("В доработке находятся " + dt.Rows.Count.ToString() + " заявки.", Velvotra.Common.Constants.PopupMessageTypes.RemindersForOrders, () => ShowRemindersForOrders(dt));
                    }
                }

                Thread.Sleep(_timeoutRemindersForOrders);
            }
        }

        /// <summary>
        /// Works like CheckNewDocument but for orders, with status codes taken from the
        /// KeyValuePair array passed at start. It also collects the codes and names of the statuses
        /// with new orders so the popup button can filter the order list by them.
        /// </summary>
        private void CheckNewOrders(object orderStatuses)
        {
            string _orderStatusesValuesString;
            string _orderStatusesNamesString;

            while (true)
            {
                lock (_guard)
                {
                    byte[] _bytes = new byte[8];
                    _lastNewOrdersDate = _lastNewOrdersDate2;
                    var _orderStatuses = (KeyValuePair<string, string>[])orderStatuses;
                    System.Text.StringBuilder _sb = new System.Text.StringBuilder();
                    // Status codes are joined with "|" here, unlike the commas used for documents.
                    // For example, keys "2" and "7" give "2|7".
                    for (int i = 0; i < _orderStatuses.Length; i++)
                    {
                        _sb.Append(_orderStatuses[i].Key);
                        if (i + 1 != _orderStatuses.Length)
                            _sb.Append("|");
                    }
                    _orderStatusesString = _sb.ToString();

                    DataTable ds = TryCheck(() => ServerProxyCommon.Instance.CheckForNewOrders(_lastNewOrdersDate, _orderStatusesString));
                    if (ds != null && ds.Rows.Count > 0)
                    {
                        _bytes = (byte[])ds.Rows[0]["MaxTS"];
                        bool _isExists = false;
                        // Both strings are rebuilt on every pass that returns rows, and entries
                        // are added with a leading separator. Statuses 2 and 7 give ",2,7" and
                        // names ";name2;name7".
                        _orderStatusesNamesString = string.Empty;
                        _orderStatusesValuesString = string.Empty;

                        _sb = new System.Text.StringBuilder("");

                        foreach (DataRow r in ds.Rows)
                        {
                            // This is an unboxing cast, so the OrdersCount column must hold Int32
                            // values.
                            if ((int)r["OrdersCount"] > 0)
                            {
                                _isExists = true;
                                _sb.AppendFormat("В статусе \"{0}\" - {1}.\n", GlobalOperatorInfo.AllowedOrderStatuses[Convert.ToString(r["Order_Status"])], r["OrdersCount"]);
                                _orderStatusesNamesString += ";" + GlobalOperatorInfo.AllowedOrderStatuses[Convert.ToString(r["Order_Status"])];
                                _orderStatusesValuesString += "," + r["Order_Status"];
                            }
                        }
                        _sb.Append("Для просмотра реестра новых заявок щелкните по этому сообщению.");
                        // Same big-endian assembly as in CheckNewDocument; the next pass starts
                        // its query from this value.
                        _lastNewOrdersDate2 = (((long)_bytes[0]) << 56) + (((long)_bytes[1]) << 48) + (((long)_bytes[2]) << 40) + (((long)_bytes[3]) << 32) + (((long)_bytes[4]) << 24) + (((long)_bytes[5]) << 16) + ((long)_bytes[6] << 8) + (long)_bytes[7];
                        if (_isExists)
                        {
                            this.Invoke(new Action(() => ShowNewOrders(_sb.ToString(), _orderStatusesValuesString, _orderStatusesNamesString)));
                        }
                    }
                }

                Thread.Sleep(_timeoutNewOrders);
            }
        }

        /// <summary>
        /// Проверка наличия новых жалоб
        /// </summary>
        private void CheckNewComplains()
        {
            while (true)
            {
                lock (_guard)
                {
                    // The agency id is null when no agency is selected, rather than the -1 used by
                    // the other checks.
                    DataTable ds = TryCheck(() => ServerProxyCommon.Instance.CheckForNewComplains(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id));
                    if (ds != null && ds.Rows.Count > 0)
                    {
                        StringBuilder _sb = new StringBuilder("");
                        foreach (DataRow r in ds.Rows)
                        {
                            _sb.AppendFormat("Поступила жалоба по закупке {0}, №АИС {1}", r.IsNull("ReestrNumberOS") ? string.Empty : r["ReestrNumberOS"], r.IsNull("CompCode") ? string.Empty : r["CompCode"]);
                        }
                        _sb.Append("Для просмотра реестра жалоб щелкните по этому сообщению.");

                        this.Invoke(new Action(() => ShowNewComplains(_sb.ToString())));
                    }
                }

                Thread.Sleep(_timeoutNewComplains);
            }
        }

        /// <summary>
        /// Слушатель уведомлений
        /// </summary>
        private void GetRuntimeUserMessages(object form)
        {
            // As with the order reminders, a disabled RuntimeUserMessage popup type ends the
            // thread before its first pass.
            if (!ClientConfig.Instance.Popup.GetShowProperty(Velvotra.Common.Constants.PopupMessageTypes.RuntimeUserMessage.ToString()))
                return;

            // -1 means no message has been seen yet. The first check waits ten seconds after
            // start.
            int lastMessageId = -1;
            Thread.Sleep(new TimeSpan(0, 0, 10));
            while (true)
            {
                lock (_guard)
                {
                    try
                    {
                        // All three requests travel in one server call. The answers must be read
                        // back in the order the requests were added: messages, then requests to
                        // the user, then requests from the user.
                        ClientMultiRequestFactory crf = new ClientMultiRequestFactory();
                        crf.AddRequest("GetRuntimeUserMessages", new object[] { lastMessageId, false });
                        crf.AddRequest("GetHaveRuntimeRequestToUserMessages", new object[] { false });
                        crf.AddRequest("GetHaveRuntimeRequestToUserMessages", new object[] { true });
                        crf.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(crf.Request);
                        string[] _newMessages = crf.GetRequestNextValue<string[]>();
                        List<bool> _newToMessages = crf.GetRequestNextValue<List<bool>>();
                        List<bool> _newFromMessages = crf.GetRequestNextValue<List<bool>>();


                        // Element 0 is the id of the latest message, and the rest are pairs of
                        // heading and text. For example, {"12","A","a","B","b"} opens two popups
                        // of class "GRUM_12". The same id on a later pass shows nothing again.
                        if (_newMessages != null && int.Parse(_newMessages[0]) != lastMessageId)
                        {
                            lastMessageId = int.Parse(_newMessages[0]);
                            for (int i = 1; i < _newMessages.Length; i += 2)
                            {
                                OpenPopupWindow(_newMessages[i] + "\r\n" + _newMessages[i + 1], Velvotra.Common.Constants.PopupMessageTypes.RuntimeUserMessage, null, "GRUM_" + lastMessageId);
                            }
                        }

                        // Monitor locks are reentrant, so taking _guard again on the same thread
                        // does not block.
                        lock (_guard)
                        {
                            // The first flag controls whether the "requests to user" menu item is
                            // visible. The second flag, together with the first, decides whether
                            // it shows the info icon.
                            RequestsToUserToolStripMenuItem.Visible = _newToMessages[0];
                            if (_newToMessages[0] && _newToMessages[1])
                            {
                                try
                                {
                                    // The icon is set through BeginInvoke from a short extra
                                    // thread, and only when the item has no image yet, so an
                                    // existing icon is not reassigned on every pass.
                                    if (RequestsToUserToolStripMenuItem.Image == null)
                                        new Thread(delegate (object s)
                                        {
                                            this.BeginInvoke(new MethodInvoker(delegate
                                            {
                                                RequestsToUserToolStripMenuItem.Image = Velvotra.Client.Operator.Properties.Resources.infomation_16x16;
                                            }));
                                        }).Start();
                                }
                                catch { }
                            }
                            else
                            {
                                RequestsToUserToolStripMenuItem.Image = null;
                            }


                            SendedRequestsToUserToolStripMenuItem.Visible = _newFromMessages[0];
                        }
                    }
                    catch { }
                }
                Thread.Sleep(_timeoutCheckingRuntimeUserMessage);
            }
        }

        private void ShowNewOrders(string message, string statuses, string statusesNames)
        {
            // The status codes and names gathered by CheckNewOrders are captured so that the
            // Просмотр button opens the order list for just those statuses.
            OpenPopupWindow(string.Format("Имеются новые заявки! {0}\n Для просмотра реестра новых заявок щелкните по кнопке Просмотр.", message), Velvotra.Common.Constants.PopupMessageTypes.NewOrders, () => GetNewOrders(statuses, statusesNames));
        }

        private void ShowNewComplains(string message)
        {
            OpenPopupWindow(string.Format("Имеются новые жалобы! {0}\n Для просмотра реестра жалоб щелкните по кнопке Просмотр.", message), Velvotra.Common.Constants.PopupMessageTypes.NewComplains, () => GetNewComplains());
        }

        private void ShowNewDocuments(string message)
        {
            // The fixed class "NewDocuments_InStatuses" replaces the default class name, while the
            // colour still comes from the NewDocuments type.
            OpenPopupWindow(string.Format("Имеются новые документы! {0}\n Для просмотра реестра новых документов щелкните по кнопке Просмотр.", message), Velvotra.Common.Constants.PopupMessageTypes.NewDocuments, () => GetNewDocList(), "NewDocuments_InStatuses");
        }

        private void ShowCompetitionDocuments(string message, List<int> compCodes)
        {
            OpenPopupWindow(string.Format("Имеются новые документы! {0}\n Для просмотра реестра процедур щелкните по кнопке Просмотр.", message), Velvotra.Common.Constants.PopupMessageTypes.NewDocuments, () => GetCompDocsCompetitionsList(compCodes));
        }

        private void ShowReturnedTradesNotification(long count)
        {
            // Used for trades found after the first pass of CheckReturnedTrades. Its button opens
            // the trade list through GetReturnTrades.
            OpenPopupWindow(
                string.Format("Имеется отклоненных торгов: {0}\n Для просмотра реестра торгов щелкните по кнопке Просмотр.", count),
                Velvotra.Common.Constants.PopupMessageTypes.ReturnedTrades, () => GetReturnTrades());
        }

        #endregion
    }
}
