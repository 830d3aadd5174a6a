/*
 * Hosts the mail client's main view as a WPF user control. At start-up it loads XML settings, then
 * connects and logs the given user in through a CommonData object, and afterwards drives two tabs:
 * an address book of nested contact groups and a tree of message folders. CommonData does the data
 * work and reports back through four events, whose handlers flip the many *Enabled properties;
 * those setters store a flag and usually enable the matching toolbar button or context-menu item.
 * Toolbar clicks, context-menu clicks and tree drag-and-drop all funnel into shared private
 * methods that check CommonData.IsBusy and often open a picker or editing dialog before calling
 * CommonData. A DispatcherTimer polls for new mail while logged in, OnCountNewMesssage recounts
 * new messages and labels the incoming folders, and on closing the user is logged out and the
 * settings are written back to the same XML file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;
using DevExpress.Xpf.Ribbon;
using Velvotra.Mail.CommonData;
using Velvotra.Mail.Controls;
using Velvotra.Mail.DatabaseAdapters;
using Velvotra.Mail.Settings;
using Velvotra.Mail.Windows;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Controls.UserControl
    {
        #region Свойства, поля, конструкторы и финализаторы

        /// <summary>
        /// Computed once in the constructor; the same path is read at start-up and overwritten in
        /// MainWindow_Closing, so changes made in the settings dialog reach the next run only
        /// through this file.
        /// </summary>
        private string _fileWithSettings;

        // Доступность операций
        private bool _logInEnabled;
        /// <summary>
        /// LogInEnabled only stores its value, while the LogOutEnabled setter also cascades into
        /// the message, folder and contact operation flags; the authorisation handler keeps the two
        /// as opposites and the connection handler clears both on disconnect.
        /// </summary>
        private bool _logOutEnabled;

        /// <summary>
        /// Plain stored flags with no UI side effects, kept as opposites by the connection handler:
        /// connected gives Connect false and Disconnect true, disconnected the reverse, which is
        /// also the start state set in the constructor.
        /// </summary>
        private bool _connectEnabled;
        private bool _disconnectEnabled;

        /// <summary>
        /// Backs EditSettingsEnabled, whose setter also enables SettingsButton; it is switched
        /// together with the other logged-in operations inside the LogOutEnabled setter's
        /// dispatcher callback.
        /// </summary>
        private bool _editSettingsEnabled;

        // Настройки
        private Settings.Settings _settings;
        // Объект, в котором храняться данные
        private CommonData.CommonData _commonData;

        // Объект блокировки для признака закрытия окна
        private readonly object _closeMailLock = new object();
        // Признак закрытия окна
        private bool _closeMail;
        // Таймер ожидания перед закрытием окна
        private DispatcherTimer _closeMailTimer = new DispatcherTimer();


        /// <summary>
        /// Количество новых письмо (будет соответствовать количеству черных конвертов во входящих)
        /// </summary>
        private int _newMessageCount;

        /// <summary>
        /// Таймер для проверки новых входящих писем
        /// </summary>
        DispatcherTimer _timerForGettingMail;

        /// <summary>
        /// Takes the login of the mail user and a parameter dictionary that is stored on CommonData
        /// and read by key ("MinimalTimeoutCheckingNewMail", "CanAttachDocumentsInMail"). Settings
        /// and both timers are prepared before the user check, so they exist even when user_id is
        /// empty; in that case _commonData stays null and the view remains in its logged-out state.
        /// </summary>
        public MainWindow(string user_id, Dictionary<string, object> param)
        {
            // Must run first: the named elements used by the setters below, by the trees and by
            // ShowMessage's StatusMessageTextBlock are created here.
            InitializeComponent();

            // ShowMessage queues the text through the dispatcher, so this status appears once the
            // dispatcher runs, and any start-up message queued after it replaces it in the same
            // order.
            ShowMessage("Готов", false);

            ContactsControlGroup.IsVisible = false;

            MenuItemAddContact.Visibility = Visibility.Collapsed; // <--"Добавить контакт" будет всегда невидим (вместо этого будет показываться "Добавить контакт в этой группе")
            MenuItemRemoveContacts.Visibility = Visibility.Collapsed; // <--"Удалить контакты" будет всегда невидим (вместо этого будет показываться "Удалить контакты из этой группы")
            MenuItemMoveContact.Visibility = Visibility.Collapsed; // <--"Переместить контакты" будет всегда невидим (вместо этого будет показываться "Переместить контакты в другую группу")
            MenuItemEditContact.Visibility = Visibility.Collapsed; // <--"Редактировать контакт" будет всегда невидим (вместо этого будет показываться "Редактировать контакт в этой группе")

            // The four menus must be built before they are attached to the trees just below; the
            // contact-list and message-list menus are instead handed to every UC_Contacts and
            // UC_Messages created when a group or folder is selected.
            InitializeContextMenuForContacts();
            InitializeContextMenuForContactsGroups();
            InitializeContextMenuForMessages();
            InitializeContextMenuForMessagesFolders();

            // Group and folder menus hang on the whole tree, so right-clicking empty tree space
            // opens the same menu as right-clicking an item; the right-click handlers decide
            // whether "add" then targets the root or the clicked item.
            treeViewContacts.ContextMenu = contextMenuContactsGroups;
            treeViewMessages.ContextMenu = contextMenuMessagesFolders;

            #region Инициализация настроек и таймера

            _fileWithSettings = GetPathToFileWithSettings();

            // Start state before any server event: nobody logged in and only Connect available.
            // Setting LogOutEnabled to false also queues its cascade, which disables most message,
            // folder and contact operations until the login event arrives.
            LogInEnabled = false;
            LogOutEnabled = false;

            ConnectEnabled = true;
            DisconnectEnabled = false;

            // A missing file and an unreadable file both fall back to new Settings.Settings() with
            // only a status-bar note (isError is false), so a damaged settings file does not stop
            // start-up; the defaults may then be written to this path on close.
            if (File.Exists(_fileWithSettings))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Settings.Settings));

                    // The stream is opened read-only and closed right after deserialising; an
                    // exception from Deserialize goes straight to the catch, which replaces
                    // _settings with defaults.
                    FileStream fsr = new FileStream(_fileWithSettings, FileMode.Open, FileAccess.Read);
                    _settings = (Settings.Settings)serializer.Deserialize(fsr);
                    fsr.Close();
                }
                catch (Exception message)
                {
                    _settings = new Settings.Settings();
                    ShowMessage(String.Format("Ошибка при попытке чтения настроек из файла \"{0}\": \"{1}\". " +
                        "Приложение будет запущено с настройками по умолчанию.", _fileWithSettings, message.Message), false);
                }
            }
            else
            {
                _settings = new Settings.Settings();
                ShowMessage(String.Format("Отсутствует файл настроек почты \"{0}\": \"{1}\". " +
                    "Приложение будет запущено с настройками по умолчанию.", _fileWithSettings, ""), false);
            }

            //
            // * * *  Таймер для проверки новых входящих писем  * * *
            //
            _timerForGettingMail = new DispatcherTimer();
            // The Tick handler is attached once here; UpdateTimerForGettingMail later only changes
            // the interval and the running state, never the handler.
            _timerForGettingMail.Tick += _timerForGettingMail_Tick;
            // Если параметры не содержат период обновления данных таймером, то будет установлен период 1 час
            long MinimalGettingNewMailPeriod = param.ContainsKey("MinimalTimeoutCheckingNewMail") ? Convert.ToInt64(param["MinimalTimeoutCheckingNewMail"]) * TimeSpan.TicksPerMinute
                                                                                                   : TimeSpan.TicksPerHour;
            // Raises a too-short stored period to the module minimum, both in ticks. Example:
            // parameter "MinimalTimeoutCheckingNewMail" = 5 gives 5 × 600,000,000 = 3,000,000,000
            // ticks; a stored 1,200,000,000 (2 minutes) becomes 3,000,000,000 (5 minutes), while a
            // stored 2 hours stays. Without the parameter the floor is TicksPerHour,
            // 36,000,000,000. The clamped value is kept in _settings and therefore saved on close.
            // A non-numeric parameter makes Convert.ToInt64 throw out of the constructor, since
            // this runs outside the try.
            _settings.Data.GettingNewMailPeriod = Math.Max(_settings.Data.GettingNewMailPeriod, MinimalGettingNewMailPeriod);
            // With a positive period the timer starts at once; ticks before login do nothing
            // because _timerForGettingMail_Tick checks LoggedIn, and the authorisation handler
            // later starts or stops it.
            UpdateTimerForGettingMail(_settings.Data.GettingNewMailPeriod);

            #endregion

            #region Таймер закрытия окна
            // new TimeSpan(500) is 500 ticks of 100 ns, that is 50 microseconds; the timer is only
            // started by the CloseMail setter and stops itself on a tick once CloseMail is false
            // again.
            _closeMailTimer.Tick += _closeMailTimer_Tick;
            _closeMailTimer.Interval = new System.TimeSpan(500);
            #endregion

            // An empty login ends setup after an error dialog: _commonData stays null and no
            // connection is made, while the closing handler and the polling tick both check for
            // null and do nothing.
            if (String.IsNullOrEmpty(user_id))
            {
                ShowMessage("Отсутсвует необходимый параметр, определяющий пользователя почтового клиента", true);
                return;
            }

            try
            {
                // ShowMessage is handed to CommonData as its message callback, so texts from the
                // data layer reach the same status bar and error dialog as this control's own. The
                // four handlers are subscribed before ConnectToServer and LogIn, so state changes
                // raised during those calls already reach them.
                _commonData = new CommonData.CommonData(new VelvotraDBAdapter(), new CommonData.CommonData.ShowMessageDelegate(ShowMessage));
                _commonData.ConnectionStateUpdatedEvent += _commonData_ConnectionStateUpdatedEvent;
                _commonData.AuthorisaionStateUpdatedEvent += _commonData_AuthorisaionStateUpdatedEvent;
                _commonData.DataUpdatedEvent += _commonData_DataUpdatedEvent;
                _commonData.NewCountDataUpdatedEvent += _commonData_NewCountDataUpdatedEvent;
                // A fresh, empty AddressBook is set before login; the authorisation handler then
                // binds treeViewContacts to its ContactsGroups.
                _commonData.AddressBook = new AddressBook();

                // The same dictionary is read later by MinimalGettingNewMailPeriod and
                // CanAttachDocumentsInMail, which therefore need _commonData to exist.
                _commonData.Parametrs = param;

                // Connect must come before LogIn; an exception from either is shown as an error
                // dialog and leaves the flags as the event handlers last set them.
                ConnectToServer();
                LogIn(user_id);
            }
            catch (Exception err)
            {
                ShowMessage(err.Message, true);
            }
        }

        /// <summary>
        /// Событие при закрытии окна
        /// </summary>
        public void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Closing is refused while CommonData reports IsBusy, so a running operation is not
            // cut off; with _commonData null (no user given) the window closes without saving
            // settings.
            if (_commonData != null)
            {
                if (_commonData.IsBusy)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    try
                    {
                        while (_commonData.IsBusy)
                        {
                            Thread.Sleep(1000);
                        }

                        // Shutdown order: stop polling so no new Update starts, log out if a user
                        // is logged in, sleep in 1-second steps until CommonData reports LoggedIn
                        // false, and only then serialise _settings. An exception stops the
                        // remaining steps, so the settings may stay unsaved, and is shown as an
                        // error dialog; the close itself is not cancelled.
                        _timerForGettingMail.Stop();

                        if (LogOutEnabled)
                        {
                            LogOut();
                        }
                        while (_commonData.LoggedIn)
                        {
                            Thread.Sleep(1000);
                        }

                        // XmlSerializer writes the whole Settings object, including the
                        // GettingNewMailPeriod clamped in the constructor or in the settings
                        // dialog; this StreamWriter constructor replaces any existing file
                        // content.
                        XmlSerializer s = new XmlSerializer(typeof(Settings.Settings));
                        TextWriter w = new StreamWriter(_fileWithSettings);
                        s.Serialize(w, _settings);
                        w.Close();
                    }
                    catch (Exception exc)
                    {
                        ShowMessage(exc.Message, true);
                    }
                }
            }
        }


        /// <summary>
        /// Обработка события об изменении "Состояния соединения с сервером"
        /// </summary>
        private void _commonData_ConnectionStateUpdatedEvent(bool connected)
        {
            // Connected: login becomes possible and Connect is swapped for Disconnect, while
            // LogOut waits for the authorisation event. Disconnected: all four return to the
            // constructor's start state, and LogOutEnabled = false cascades into disabling most
            // operations.
            if (connected)
            {
                LogInEnabled = true;
                LogOutEnabled = false;

                ConnectEnabled = false;
                DisconnectEnabled = true;
            }
            else
            {
                LogInEnabled = false;
                LogOutEnabled = false;

                ConnectEnabled = true;
                DisconnectEnabled = false;
            }
        }

        /// <summary>
        /// Обработчик события "изменения состояния аутентификации"
        /// </summary>
        /// <param name="loggedIn"> true - пользователь загружен, false - пользователь не загружен</param>
        private void _commonData_AuthorisaionStateUpdatedEvent(bool loggedIn)
        {
            // On login the trees are bound inside a dispatcher callback, so they are filled after
            // this handler returns; the flag changes and the timer start below run immediately.
            if (loggedIn)
            {
                Dispatcher.BeginInvoke(new ThreadStart(delegate
                {
                    // (для Контактов)
                    treeViewContacts.ItemsSource = _commonData.AddressBook.ContactsGroups;
                    // The first group or folder is selected only when the tree has no selection
                    // yet, so a repeated login keeps the user's current choice; an empty
                    // collection leaves the tree without a selection.
                    if ((_commonData.AddressBook.ContactsGroups.Count > 0) && (treeViewContacts.SelectedItem == null))
                        _commonData.AddressBook.ContactsGroups[0].IsSelected = true;

                    // (для Писем)
                    treeViewMessages.ItemsSource = _commonData.MessagesFolders;
                    OnCountNewMesssage(_commonData, new EventArgs());   // <-- будет заполнено свойство NewMessageCount, а именно - количество НОВЫХ (черных) писем в папке "Входящие"
                    if ((_commonData.MessagesFolders.Count > 0) && (treeViewMessages.SelectedItem == null))
                        _commonData.MessagesFolders[0].IsSelected = true;
                }));


                // LogOutEnabled = true enables the message and folder operations through its
                // setter; contact operations are not enabled here but by
                // treeViewContacts_SelectedItemChanged once a group is selected.
                LogInEnabled = false;
                LogOutEnabled = true;

                #region Запускаем таймер
                // Новые письма ищем только после успешного входа в почтовое приложение
                _timerForGettingMail.Start();
                #endregion
            }
            else
            {
                LogInEnabled = true;
                LogOutEnabled = false;

                #region Останавливаем таймер
                // After logout polling stops; even if it ran, the tick handler would skip Update
                // because LoggedIn is false.
                _timerForGettingMail.Stop();
                #endregion
            }
        }

        /// <summary>
        /// Обработчик события "данные получены"
        /// </summary>
        private void _commonData_DataUpdatedEvent()
        {
            // Если находимся во входящих, нужно обновить цветовое выделение писем
            if ((treeViewMessages.SelectedItem != null) && ((MessagesFolder)treeViewMessages.SelectedItem).ID == _commonData.IncomingMessagesFolder.ID)
            {
                // Runs only while the incoming folder is shown. IsSelected is switched to the
                // outgoing folder and then back to the incoming one, which makes the incoming
                // folder a fresh selection; setting it on the already selected folder alone would
                // not change the selection.
                _commonData.OutgoingMessagesFolder.IsSelected = true;
                _commonData.IncomingMessagesFolder.IsSelected = true;
            }
        }

        /// <summary>
        /// Обработчик события "Заполнились данные, необходимые для вычисления количества писем в папке 'Входящие'"
        /// </summary>
        private void _commonData_NewCountDataUpdatedEvent()
        {
            // Passes this control as sender, while the login path passes _commonData; subscribers
            // to CountNewMesssage see whichever object triggered the recount.
            OnCountNewMesssage(this, new EventArgs());  // <-- будет заполнено свойство NewMessageCount, а именно - количество НОВЫХ (черных) писем в папке "Входящие"
        }



        /// <summary>
        /// Признак закрытия почтового приложения
        /// </summary>
        public Boolean CloseMail
        {
            get 
            {
                // The lock makes each read and write of _closeMail, together with the timer start
                // in the setter, atomic with respect to other callers of this property.
                lock (_closeMailLock)
                {
                    return _closeMail;
                }
            }
            set 
            {
                lock (_closeMailLock)
                {
                    _closeMail = value;
                    // Setting true starts _closeMailTimer only if it is not running yet, so
                    // repeated true assignments do not restart it; setting false does not stop it
                    // here, the next tick does.
                    if (value && !_closeMailTimer.IsEnabled)
                    {
                        _closeMailTimer.Start();
                    }
                }
            }
        }

        

        /// <summary>
        /// Событие тика таймера закрытия окна
        /// </summary>
        void _closeMailTimer_Tick(object sender, EventArgs e)
        {
            // The timer keeps running while CloseMail is true and stops on the first tick after
            // the flag is cleared; the tick does nothing else.
            if (!CloseMail)
            {
                _closeMailTimer.Stop();
            }
        }

        /// <summary>
        /// Количество новых писем (будет соответствовать количеству черных конвертов во входящих)
        /// </summary>
        public int NewMessageCount { set { _newMessageCount = value; } get { return _newMessageCount; } }

        /// <summary>
        /// Адресная книга (необходимая модели для обеспечения функциональности отправки и пересылки сообщений)
        /// </summary>
        public AddressBook AddressBook { set { _commonData.AddressBook = value; } get { return _commonData.AddressBook; } }

        /// <summary>
        /// Папка входящих сообщений
        /// </summary>
        public MessagesFolder IncomingMessages { set { _commonData.IncomingMessagesFolder = value; } get { return _commonData.IncomingMessagesFolder; } }

        /// <summary>
        /// Папка исходящих сообщений
        /// </summary>
        public MessagesFolder OutgoingMessages { set { _commonData.OutgoingMessagesFolder = value; } get { return _commonData.OutgoingMessagesFolder; } }

        /// <summary>
        /// Папка черновиков
        /// </summary>
        public MessagesFolder DraftMessages { set { _commonData.DraftMessagesFolder = value; } get { return _commonData.DraftMessagesFolder; } }

        /// <summary>
        /// Папка удаленной почты
        /// </summary>
        public MessagesFolder DeletedMessages { set { _commonData.DeletedMessagesFolder = value; } get { return _commonData.DeletedMessagesFolder; } }


        /// <summary>
        /// Доступность операции входа
        /// </summary>
        public Boolean LogInEnabled
        {
            get { return _logInEnabled; }
            set
            {
                _logInEnabled = value;
            }
        }




        /// <summary>
        /// Доступность операции выхода
        /// </summary>
        public Boolean LogOutEnabled
        {
            get { return _logOutEnabled; }
            set
            {
                _logOutEnabled = value;

                // The flags are applied on the dispatcher queue, so they take effect after this
                // setter returns and in the order calls were made; the callback captures value, so
                // each queued call applies its own state. Sending, adding a subfolder and removing
                // a folder are forced off either way; treeViewMessages_SelectedItemChanged turns
                // them on according to the selected folder.
                Dispatcher.BeginInvoke(new ThreadStart(delegate
                {
                    // Письма:
                    MoveMessagesEnabled = value;
                    RemoveMessagesEnabled = value;
                    AddMessageEnabled = value;
                    SendMessagesEnabled = false;
                    ForwardMessageEnabled = value;
                    AnswerMessageEnabled = value;
                    OpenMessageHistoryEnabled = value;
                    GetMailEnabled = value;
                    EditSettingsEnabled = value;

                    // Папки писем:
                    AddMessagesFolderEnabled = value;
                    AddMessagesFolderToCurrentSubfolderEnabled = false;
                    RemoveMessagesFolderEnabled = false;
                }));
                // Contact operations are only switched off here; after a login they are left to
                // treeViewContacts_SelectedItemChanged and uc_c_ContactsSelected, which enable
                // them according to the selected group. Inside this block value is false, so every
                // assignment disables.
                if (!value)
                {
                    // Контакты:
                    Dispatcher.BeginInvoke(new ThreadStart(delegate
                    {
                        AddContactEnabled = value;
                        RemoveContactsEnabled = value;
                        MoveContactsEnabled = value;
                        AddContactsGroupEnabled = false;
                        RemoveContactsGroupEnabled = value;
                        RenameContactsGroupEnabled = value;
                        MoveContactsGroupEnabled = value;
                    }));
                }
            }
        }


        /// <summary>
        /// Доступность операции соединения
        /// </summary>
        public Boolean ConnectEnabled
        {
            get { return _connectEnabled; }
            set
            {
                _connectEnabled = value;
            }
        }





        /// <summary>
        /// Доступность операции разрыва соединения
        /// </summary>
        public Boolean DisconnectEnabled
        {
            get { return _disconnectEnabled; }
            set
            {
                _disconnectEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операции редактирования настроек
        /// </summary>
        public Boolean EditSettingsEnabled
        {
            get { return _editSettingsEnabled; }
            set
            {
                _editSettingsEnabled = value;
                // SettingsButton is touched directly, so this setter has to run on the UI thread;
                // the LogOutEnabled setter calls it from inside its dispatcher callback.
                SettingsButton.IsEnabled = value;
            }
        }

        /// <summary>
        /// Выводит минимально возможный период проверки входящих писем
        /// </summary>
        public Int64 MinimalGettingNewMailPeriod
        {
            get
            {
                // Recomputed from the parameters on every read, with the same formula as the
                // constructor's local of the same name; the result is in ticks (5 minutes gives
                // 3,000,000,000, the default hour 36,000,000,000). It needs _commonData, so it
                // throws when the constructor stopped before creating it.
                return _commonData.Parametrs.ContainsKey("MinimalTimeoutCheckingNewMail") ? Convert.ToInt64(_commonData.Parametrs["MinimalTimeoutCheckingNewMail"]) * TimeSpan.TicksPerMinute
                                                                                          : TimeSpan.TicksPerHour;
            }
        }

        /// <summary>
        /// Параметр модуля: минимальный период проверки входящих писем, в минутах
        /// </summary>
        public Int64 MinimalTimeoutCheckingNewMail
        {
            // Converts the tick value back to whole minutes: 3,000,000,000 / 600,000,000 = 5;
            // without the parameter 36,000,000,000 / 600,000,000 = 60.
            get { return MinimalGettingNewMailPeriod / TimeSpan.TicksPerMinute; }
        }

        /// <summary>
        /// Параметр модуля: разрешено ли прикреплять документы к письмам
        /// </summary>
        public Boolean CanAttachDocumentsInMail
        {
            // False when the key is absent; otherwise the value goes through Convert.ToBoolean, so
            // a bool or a string such as "True" works and a string that does not parse as a
            // boolean throws.
            get { return _commonData.Parametrs.ContainsKey("CanAttachDocumentsInMail") && Convert.ToBoolean(_commonData.Parametrs["CanAttachDocumentsInMail"]); }
        }


        /// <summary>
        /// Обработчик таймера проверки новых писем
        /// </summary>
        private void _timerForGettingMail_Tick(object sender, EventArgs e)
        {
            // Polling fetches only while CommonData exists and reports LoggedIn; ticks before
            // login or after logout return without work.
            if ((_commonData != null) && _commonData.LoggedIn)
            {
                _commonData.Update();
            }

        }

        /// <summary>
        /// Обновление периода проверки новых писем
        /// </summary>
        public void UpdateTimerForGettingMail(Int64 updatingPeriod)
        {
            // Stopping before starting resets the countdown, so each call begins a full new period
            // from now. A period of zero or less leaves the timer stopped; the TimeSpan
            // constructor used below takes ticks, matching the tick-based setting.
            if (_timerForGettingMail.IsEnabled)
            {
                _timerForGettingMail.Stop();
            }
            if (updatingPeriod > 0)
            {
                _timerForGettingMail.Interval = new System.TimeSpan(updatingPeriod);
                _timerForGettingMail.Start();
            }
        }


        #endregion

        #region  ==       Общие методы       ==

        /// <summary>
        /// Вывод сообщения в строку состояния (и пользователю, если это ошибка)
        /// </summary>
        private void ShowMessage(string text, bool isError)
        {
            // Errors go to the user through CommonFunctions.ShowMessageToUser before the status
            // text is queued; every message, error or not, also ends up in the status bar.
            // BeginInvoke posts the assignment to this control's dispatcher, which is what lets
            // CommonData call this method through its callback from another thread.
            if (isError)
            {
                CommonFunctions.ShowMessageToUser(text);
            }

            Dispatcher.BeginInvoke(new ThreadStart(delegate
            {
                StatusMessageTextBlock.Text = text;
            }));
        }

        /// <summary>
        /// Вход пользователя
        /// </summary>
        private void LogIn(string login)
        {
            // Returns nothing; the flags change only when CommonData raises the authorisation
            // event handled by _commonData_AuthorisaionStateUpdatedEvent.
            _commonData.LogIn(login);
        }

        /// <summary>
        /// Выход пользователя
        /// </summary>
        private void LogOut()
        {
            _commonData.LogOut();
        }

        /// <summary>
        /// Соединение с сервером
        /// </summary>
        private void ConnectToServer()
        {
            _commonData.Connect();
        }

        /// <summary>
        /// Разрыв соединения с сервером
        /// </summary>
        private void DisconnectServer()
        {
            // Logs out first when a user is logged in, so the session is closed before the server
            // connection is dropped.
            if (LogOutEnabled)
            {
                LogOut();
            }
            _commonData.Disconnect();
        }

        /// <summary>
        /// Путь к файлу настроек почты
        /// </summary>
        private string GetPathToFileWithSettings()
        {
            // The file name is fixed, so every instance reads and writes the same
            // "SettingsMail.xml" in the application directory.
            return Path.Combine(CommonFunctions.GetPathToApplicationDirectory(), "SettingsMail.xml");
        }

        #endregion

        #region  ======  Вкладка "Контакты":  ======

        #region  ==       Свойства, поля, конструкторы и финализаторы Вкладки "Контакты"       ==

        /// <summary>
        /// Группа контактов, выбранная в окне со списком групп
        /// </summary>
        private ContactsGroup SelectedContactsGroup
        {
            // Cast of the tree's SelectedItem; it is null when nothing is selected, and many
            // callers dereference it (for example IsSystem), so they expect a group to be
            // selected.
            get { return (ContactsGroup)treeViewContacts.SelectedItem; }
        }


        // Возможность выполнения операций Панели Инструментов и Контекстного меню для вкладки "Контакты"
        private Boolean _addContactEnabled = false;
        /// <summary>
        /// Backing flags written only through the matching private properties, whose setters also
        /// enable or disable the toolbar button and, for most of them, the context-menu item; all
        /// start false until a group is selected.
        /// </summary>
        private Boolean _removeContactsEnabled = false;
        private Boolean _moveContactsEnabled = false;
        private Boolean _editContactEnabled = false;
        private Boolean _addContactsGroupEnabled = false;
        private Boolean _removeContactsGroupEnabled = false;
        private Boolean _moveContactsGroupEnabled = false;
        private Boolean _renameContactsGroupEnabled = false;

        /// <summary>
        /// Элемент управления со списком контактов
        /// </summary>
        private Controls.UC_Contacts uc_c;

        /// <summary>
        /// Контакты, выбранные в списке
        /// </summary>
        private ObservableCollection<Contact> SelectedContacts;


        /// <summary>
        /// Предыдущий элемент TreeViewItem, "над которым был фокус" при Drop-е
        /// </summary>
         private TreeViewItem prevTreeViewItem_contacts = null;

         /// <summary>
         /// Время, когда мы «наводили мышь» на предыдущий TreeViewItem при Drag-е
         /// </summary>
         private Int32 timestampMouseOverPreviousTreeViewItem_contacts = 0;

        // Контекстные меню списка контактов и дерева групп контактов
        private ContextMenu contextMenuContacts;
        /// <summary>
        /// Built in InitializeContextMenuForContactsGroups and attached to treeViewContacts in the
        /// constructor, whereas contextMenuContacts is handed to every UC_Contacts created on
        /// selection.
        /// </summary>
        private ContextMenu contextMenuContactsGroups;

        /// <summary>
        /// Признак добавления новой группы контактов в корень (из контекстного меню)
        /// </summary>
        private bool _contextMenuAddNewContactsGroupToRoot;

        // Пункты контекстных меню контактов
        private MenuItem MenuItemAddContact = new MenuItem() { Name = "MenuItemAddContact", Header = "Добавить контакт" };
        /// <summary>
        /// Created by field initialisers, which run before the constructor body, so these items
        /// exist when the constructor hides four of them and InitializeContextMenuForContacts wires
        /// their Click handlers.
        /// </summary>
        private MenuItem MenuItemRemoveContacts = new MenuItem() { Name = "MenuItemRemoveContacts", Header = "Удалить контакты" };
        private MenuItem MenuItemMoveContact = new MenuItem() { Name = "MenuItemMoveContact", Header = "Переместить контакт" };
        private MenuItem MenuItemEditContact = new MenuItem() { Name = "MenuItemEditContact", Header = "Редактировать контакт" };
        private MenuItem MenuItemShowContact = new MenuItem() { Name = "MenuItemShowContact", Header = "Просмотреть контакт" };
        private MenuItem MenuItemAddContactsGroup = new MenuItem() { Name = "MenuItemAddContactsGroup", Header = "Добавить группу контактов" };
        private MenuItem MenuItemRemoveContactsGroup = new MenuItem() { Name = "MenuItemRemoveContactsGroup", Header = "Удалить группу контактов" };
        private MenuItem MenuItemMoveContactsGroup = new MenuItem() { Name = "MenuItemMoveContactsGroup", Header = "Переместить группу контактов" };
        private MenuItem MenuItemEditContactsGroup = new MenuItem() { Name = "MenuItemEditContactsGroup", Header = "Редактировать группу контактов" };

        #endregion

        #region  ==       Инициализирующие методы Вкладки "Контакты"       ==

        /// <summary>
        /// Инициализация контекстного меню для списка Контактов
        /// </summary>
        private void InitializeContextMenuForContacts()
        {
            // MenuItemEditContact and MenuItemShowContact share one handler, so viewing and
            // editing both open the same editor on the first selected contact.
            MenuItemAddContact.Click +=new RoutedEventHandler(ContactsMenuItemAddContact_Click);
            MenuItemRemoveContacts.Click +=new RoutedEventHandler(ContactsMenuItemRemoveContacts_Click);
            MenuItemMoveContact.Click +=new RoutedEventHandler(ContactsMenuItemMoveContacts_Click);
            MenuItemEditContact.Click += new RoutedEventHandler(ContactsMenuItemEditContact_Click);
            MenuItemShowContact.Click += new RoutedEventHandler(ContactsMenuItemEditContact_Click);

            contextMenuContacts = new ContextMenu();
            contextMenuContacts.Items.Add(MenuItemAddContact);
            contextMenuContacts.Items.Add(MenuItemRemoveContacts);
            contextMenuContacts.Items.Add(MenuItemMoveContact);
            contextMenuContacts.Items.Add(MenuItemEditContact);
            contextMenuContacts.Items.Add(MenuItemShowContact);
        }

        /// <summary>
        /// Инициализация контекстного меню для дерева групп Контактов
        /// </summary>
        private void InitializeContextMenuForContactsGroups()
        {
            // Each group menu item calls the same private method as its toolbar button, except
            // "add", whose target depends on the root flag set by the right-click handlers.
            MenuItemAddContactsGroup.Click +=new RoutedEventHandler(ContactsMenuItemAddContactsGroup_Click);
            MenuItemRemoveContactsGroup.Click +=new RoutedEventHandler(ContactsMenuItemRemoveContactsGroup_Click);
            MenuItemMoveContactsGroup.Click +=new RoutedEventHandler(ContactsMenuItemMoveContactsGroup_Click);
            MenuItemEditContactsGroup.Click +=new RoutedEventHandler(ContactsMenuItemEditContactsGroup_Click);

            contextMenuContactsGroups = new ContextMenu();
            contextMenuContactsGroups.Items.Add(MenuItemAddContactsGroup);
            contextMenuContactsGroups.Items.Add(MenuItemRemoveContactsGroup);
            contextMenuContactsGroups.Items.Add(MenuItemMoveContactsGroup);
            contextMenuContactsGroups.Items.Add(MenuItemEditContactsGroup);
        }

        #endregion

        #region  ==       Обработчики событий Вкладки "Контакты"       ==

        /// <summary>
        /// Обработчик изменения выделения в списке групп контактов
        /// </summary>
        private void treeViewContacts_SelectedItemChanged(Object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            // Starts false so that, with no group selected, adding contacts and the group-editing
            // operations end up disabled.
            Boolean groupEditable = false;


            // The old list control is removed even when the new selection is null, which leaves an
            // empty viewer.
            ContactsViewer.Children.Clear();


            if (e.NewValue != null)
            {
                ContactsGroup group = (ContactsGroup)e.NewValue;

                // A new UC_Contacts is built for every selection; only the three column widths are
                // copied from the previous instance, so the user's column sizing survives
                // switching groups.
                if (uc_c == null)
                {
                    uc_c = new UC_Contacts(group, contextMenuContacts);
                }
                else
                {
                    UC_Contacts temp = new UC_Contacts(group, contextMenuContacts);
                    temp.ColumnName.Width = uc_c.ColumnName.Width;
                    temp.ColumnOrganization.Width = uc_c.ColumnOrganization.Width;
                    temp.ColumnRole.Width = uc_c.ColumnRole.Width;
                    uc_c = temp;
                }

                // Handlers are attached to the new instance only, after the width copy and before
                // it is shown.
                uc_c.ContactToEditEvent += new UC_Contacts.ContactToEditHandler(uc_c_ContactToEditEvent);
                uc_c.ContactsSelected += new UC_Contacts.ContactsSelectedHandler(uc_c_ContactsSelected);

                ContactsViewer.Children.Add(uc_c);


                // Если выделена не системная группа, то разрешаем действия по РЕДАКТИРОВАНИЮ группы контактов
                groupEditable = !group.IsSystem;
            }


            // Операции с контактами становятся доступны только после выделения контактов
            RemoveContactsEnabled = false;
            // Contact operations need a selection inside the list, so they are reset on every
            // group change and re-enabled by uc_c_ContactsSelected; group operations follow
            // groupEditable, and creating a new group stays allowed whatever is selected.
            MoveContactsEnabled = false; 
            EditContactEnabled = false;
            
            AddContactEnabled = groupEditable;

            MoveContactsGroupEnabled = groupEditable;
            RemoveContactsGroupEnabled = groupEditable;
            RenameContactsGroupEnabled = groupEditable;

            AddContactsGroupEnabled = true;
        }


        /// <summary>
        /// Обработчик события уведомления о выделении элементов в таблице контактов
        /// </summary>
        void uc_c_ContactsSelected(Object sender, ContactsSelectedEventArgs e)
        {
            // Keeps the list's selection for the toolbar and menu commands. All three contact
            // operations depend only on whether the selected group is a system group, not on how
            // many contacts were selected.
            SelectedContacts = e.SelectedContacts;

            RemoveContactsEnabled = !SelectedContactsGroup.IsSystem;
            MoveContactsEnabled = !SelectedContactsGroup.IsSystem;
            EditContactEnabled = !SelectedContactsGroup.IsSystem;
        }

        /// <summary>
        /// Обработчик события уведомления об активировании контакта для его просмотра/редактирования
        /// </summary>
        void uc_c_ContactToEditEvent(Object sender, ContactToEditEventArgs e)
        {
            // Passes the contact and the group reported by the list control to EditContact, which
            // ignores the request while CommonData is busy.
            EditContact(e.ContactToEdit, e.ContactGroup);
        }

        /// <summary>
        /// Обработчик «Добавить контакт в группу контактов» (п.м.п.)
        /// </summary>
        private void AddContactButton_Click(Object sender, RoutedEventArgs e)
        {
            // The toolbar handlers below and the context-menu handlers after them call the same
            // private methods, so both entry points go through the same IsBusy and system-group
            // checks.
            AddContact(SelectedContactsGroup);
        }

        /// <summary>
        /// Обработчик «Удалить контакты из группы контактов» (п.м.п.)
        /// </summary>
        private void RemoveContactsButton_Click(Object sender, RoutedEventArgs e)
        {
            // SelectedContacts stays null until the list reports a selection; it is passed on as
            // is.
            RemoveContacts(SelectedContacts, SelectedContactsGroup);
        }

        /// <summary>
        /// Обработчик «Переместить контакты в другую группу контактов» (п.м.п.)
        /// </summary>
        private void MoveContactsButton_Click(Object sender, RoutedEventArgs e)
        {
            MoveContacts(SelectedContacts, SelectedContactsGroup);
        }

        /// <summary>
        /// Обработчик «Создать новую группу контактов» (п.м.п.)
        /// </summary>
        private void AddContactsGroupButton_Click(Object sender, RoutedEventArgs e)
        {
            AddContactsGroup();
        }

        /// <summary>
        /// Обработчик «Удалить группу контактов» (п.м.п.)
        /// </summary>
        private void RemoveContactsGroupButton_Click(Object sender, RoutedEventArgs e)
        {
            RemoveContactsGroup(SelectedContactsGroup);
        }

        /// <summary>
        /// Обработчик «Переместить группу контактов в другую группу контактов» (п.м.п.)
        /// </summary>
        private void MoveContactsGroupButton_Click(Object sender, RoutedEventArgs e)
        {
            MoveContactsGroup(SelectedContactsGroup);
        }

        /// <summary>
        /// Обработчик «Переименовать группу контактов» (п.м.п.)
        /// </summary>
        private void EditContactsGroupButton_Click(Object sender, RoutedEventArgs e)
        {
            EditContactsGroup(SelectedContactsGroup);
        }


        /// <summary>
        /// Обработчик «Добавить контакт в группу контактов» (п.м.КМ)
        /// </summary>
        private void ContactsMenuItemAddContact_Click(Object sender, RoutedEventArgs e)
        {
            AddContact(SelectedContactsGroup);
        }

        /// <summary>
        /// Обработчик «Удалить контакты из группы контактов» (п.м.КМ)
        /// </summary>
        private void ContactsMenuItemRemoveContacts_Click(Object sender, RoutedEventArgs e)
        {
            RemoveContacts(SelectedContacts, SelectedContactsGroup);
        }

        /// <summary>
        /// Обработчик «Переместить контакты в другую группу контактов» (п.м.КМ)
        /// </summary>
        private void ContactsMenuItemMoveContacts_Click(Object sender, RoutedEventArgs e)
        {
            MoveContacts(SelectedContacts, SelectedContactsGroup);
        }

        /// <summary>
        /// Обработчик «Редактировать контакт в группе контактов» (п.м.КМ)
        /// </summary>
        private void ContactsMenuItemEditContact_Click(Object sender, RoutedEventArgs e)
        {
            // Only the first selected contact is opened; a null or empty selection does nothing.
            if ((SelectedContacts != null) && (SelectedContacts.Count > 0))
            {
                EditContact(SelectedContacts[0], SelectedContactsGroup);
            }
        }

        /// <summary>
        /// Обработчик «Добавить группу контактов» (п.м.КМ)
        /// </summary>
        private void ContactsMenuItemAddContactsGroup_Click(Object sender, RoutedEventArgs e)
        {
            // The flag comes from the two right-click handlers: true means the menu was opened on
            // empty tree space or on a system group, so the new group is created at the root (null
            // parent); false makes it a child of the right-clicked group.
            if (_contextMenuAddNewContactsGroupToRoot)
            {
                AddContactsGroup((ContactsGroup)null);
            }
            else
            {
                AddContactsGroup(SelectedContactsGroup);
            }
        }

        /// <summary>
        /// Обработчик «Удалить группу контактов» (п.м.КМ)
        /// </summary>
        private void ContactsMenuItemRemoveContactsGroup_Click(Object sender, RoutedEventArgs e)
        {
            RemoveContactsGroup(SelectedContactsGroup);
        }

        /// <summary>
        /// Обработчик «Переместить группу контактов» (п.м.КМ)
        /// </summary>
        private void ContactsMenuItemMoveContactsGroup_Click(Object sender, RoutedEventArgs e)
        {
            MoveContactsGroup(SelectedContactsGroup);
        }

        /// <summary>
        /// Обработчик «Редактировать группу контактов» (п.м.КМ)
        /// </summary>
        private void ContactsMenuItemEditContactsGroup_Click(Object sender, RoutedEventArgs e)
        {
            EditContactsGroup(SelectedContactsGroup);
        }


        /// <summary>
        /// Обработчик нажатия правой кнопки мыши в дереве групп контактов
        /// </summary>
        void treeViewContacts_MouseRightButtonDown(Object sender, MouseButtonEventArgs e)
        {
            // Right-click on the tree background: adding a group from the menu is disabled and, if
            // triggered anyway, would target the root.
            MenuItemAddContactsGroup.IsEnabled = false;
            _contextMenuAddNewContactsGroupToRoot = true;
        }
        /// <summary>
        /// Обработчик нажатия правой кнопки мыши на группе контактов
        /// </summary>       
        private void TreeViewContactsItem_MouseRightButtonDown(Object sender, MouseEventArgs e)
        {
            // Starts from the same defaults as the tree-level handler; they are overridden below
            // only for a non-system group.
            MenuItemAddContactsGroup.IsEnabled = false;
            _contextMenuAddNewContactsGroupToRoot = true;

            // чтобы у treeview не подсвечивался SelectedItem при вызове контекстного меню на элементе,
            // который не выделен (т.е. для ситуации, в которой у treeview focus не находится)
            TreeViewItem item = sender as TreeViewItem;
            if (item != null)
            {
                // Focusing the item makes it the tree's selection, so SelectedContactsGroup below
                // refers to the clicked group; Handled stops the event from bubbling further up
                // the tree.
                item.Focus();
                e.Handled = true;

                // On a system group the add item stays disabled and the root flag stays true;
                // otherwise adding creates a child of this group, enabled according to
                // AddContactsGroupEnabled.
                if (SelectedContactsGroup.IsSystem)
                {
                    MenuItemAddContactsGroup.IsEnabled = false;
                    return;
                }

                _contextMenuAddNewContactsGroupToRoot = false;
                MenuItemAddContactsGroup.IsEnabled = AddContactsGroupEnabled;
            }
        }

        #region  ==       Обработчики событий методов Drag&Drop в списке групп контактов (дерево групп treeViewContacts)        ==

        /// <summary>
        /// Обработчик окончания перетаскивания
        /// </summary>
        private void treeViewContacts_Drop(Object sender, DragEventArgs e)
        {
            // Перемещаем ГРУППЫ КОНТАКТОВ в другую группу контактов или в корень
            if ((e.Data.GetDataPresent(typeof(ObservableCollection<ContactsGroup>))) && (!e.Data.GetDataPresent(typeof(ObservableCollection<Contact>))) &&
                (MoveContactsGroupEnabled))
            {
                // The drag payload built in treeViewContacts_MouseMove holds the dragged group at
                // index 0 and, for a nested group, its former parent at index 1; only index 0 is
                // used here.
                ObservableCollection<ContactsGroup> mes = (ObservableCollection<ContactsGroup>)e.Data.GetData(typeof(ObservableCollection<ContactsGroup>));
                ContactsGroup groupToMove = mes[0];
                TreeViewItem item = CommonFunctions.FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    ContactsGroup parentContactsGroup = (ContactsGroup)item.DataContext;
                    // The target must not be a system group, must not be found by
                    // groupToMove.IsExistGroupWithId (the tree lookup MoveContacts also uses), and
                    // CommonData must be idle. A copy of the dragged group carrying the new
                    // ParentID is sent to UpdateContactsGroup; the dragged object itself is not
                    // modified here. Example: dragging group 7 onto group 12 sends a copy of 7
                    // with ParentID 12.
                    if ((!parentContactsGroup.IsSystem) && (!groupToMove.IsExistGroupWithId(parentContactsGroup.ID)) && (!_commonData.IsBusy))
                    {
                        ContactsGroup newParentContactsGroup = new ContactsGroup(groupToMove);
                        newParentContactsGroup.ParentID = parentContactsGroup.ID;
                        _commonData.UpdateContactsGroup(newParentContactsGroup);
                    }
                    // The italic highlight set in DragOver is cleared whether or not the move was
                    // accepted.
                    item.FontStyle = FontStyles.Normal;
                    return;
                }
                else
                {
                    // Dropping outside any tree item moves the group to the root, marked by
                    // ParentID -1. When busy, control falls through to the contact branch, whose
                    // type test fails because a group payload has no contact collection, so
                    // nothing happens.
                    if (!_commonData.IsBusy)
                    {
                        ContactsGroup newContactsGroup = new ContactsGroup(groupToMove);
                        newContactsGroup.ParentID = -1;     // <-- будем добавлять в корень
                        _commonData.UpdateContactsGroup(newContactsGroup);

                        return;
                    }
                }
            }

            // Перемещаем КОНТАКТЫ в другую группу контактов
            if ((e.Data.GetDataPresent(typeof(ObservableCollection<Contact>))) &&
                    (e.Data.GetDataPresent(typeof(ContactsGroup))) && (MoveContactsEnabled))
            {
                // A contact drop needs both a contact collection and the source group in the
                // payload, as provided by the list control's drag; the target group is found from
                // the element under the cursor, and system groups are refused as targets.
                TreeViewItem item = CommonFunctions.FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    ContactsGroup ContactsGroupTarget = (ContactsGroup)item.DataContext;
                    if (!ContactsGroupTarget.IsSystem)
                    {
                        ContactsGroup contactsGroupSource = (ContactsGroup)e.Data.GetData(typeof(ContactsGroup));
                        ObservableCollection<Contact> contactsToMove = (ObservableCollection<Contact>)e.Data.GetData(typeof(ObservableCollection<Contact>));

                        if (!_commonData.IsBusy)
                        {
                            _commonData.MoveContacts(contactsToMove, contactsGroupSource, ContactsGroupTarget);
                        }
                    }
                    item.FontStyle = FontStyles.Normal;
                    return;
                }
                else return;
            }
            
        }


        /// <summary>
        /// Обработчик выхода за границы элемента при перетаскивании
        /// </summary>
        private void treeViewContacts_DragLeave(object sender, DragEventArgs e)
        {
            // Only restores the font of the last highlighted item; prevTreeViewItem_contacts is
            // kept so a later DragOver can compare against it.
            if (prevTreeViewItem_contacts != null)
            {
                prevTreeViewItem_contacts.FontStyle = FontStyles.Normal;
            }

        }

        /// <summary>
        /// Обработчик входа в сферу выбора элемента при перетаскивании
        /// </summary>
        private void treeViewContacts_DragEnter(object sender, DragEventArgs e)
        {
            // Records the entered item and the time of entry, which DragOver uses as the start of
            // the hover delay for auto-expanding.
            TreeViewItem item = CommonFunctions.FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
            if (item != null)
            {
                prevTreeViewItem_contacts = item;
                timestampMouseOverPreviousTreeViewItem_contacts = Environment.TickCount;
            }
        }

        /// <summary>
        /// Обработчик ожидания выбора места вставки при перетаскивании
        /// </summary>
        private void treeViewContacts_DragOver(object sender, DragEventArgs e)
        {
            // Defaults to None so the drop is refused unless the payload matches; && binds tighter
            // than ||, so the test reads (group drag and group moving allowed) or (contact drag
            // and contact moving allowed).
            e.Effects = DragDropEffects.None;


            if ((e.Data.GetDataPresent(typeof(ObservableCollection<ContactsGroup>))) && (!e.Data.GetDataPresent(typeof(ObservableCollection<Contact>))) &&
                (MoveContactsGroupEnabled) ||
                //
                (e.Data.GetDataPresent(typeof(ObservableCollection<Contact>))) &&
                (e.Data.GetDataPresent(typeof(ContactsGroup))) && (MoveContactsEnabled))
            {
                e.Effects = DragDropEffects.Move;

                TreeViewItem item = CommonFunctions.FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    if (prevTreeViewItem_contacts != null)
                    {
                        // Если находимся в том же элементе, то разворачиваем его, если "навелись" на 1,0 с
                        if (item == prevTreeViewItem_contacts)
                        {
                            // Staying over the same collapsed item with subgroups for more than
                            // 1000 ms expands it. Example: entry recorded at TickCount 50,000 and
                            // DragOver at 51,200 gives 1,200 > 1000, so the item opens; at 50,800
                            // it keeps waiting.
                            if ((!item.IsExpanded) && (((ContactsGroup)item.DataContext).SubGroups.Count > 0) &&
                                   (Environment.TickCount - timestampMouseOverPreviousTreeViewItem_contacts) > 1000)
                            {
                                item.IsExpanded = true;
                            }
                        }
                        else
                        {
                            // Сбросить подсвеченность предыдущего элемента
                            timestampMouseOverPreviousTreeViewItem_contacts = Environment.TickCount;
                            // Moving onto another item restarts the hover clock and removes the
                            // italic from the previous item before the new one is highlighted.
                            prevTreeViewItem_contacts.FontStyle = FontStyles.Normal;
                        }
                    }

                    // Подсветить текущий
                    item.FontStyle = FontStyles.Italic;
                    prevTreeViewItem_contacts = item;
                }
            }
        }

        /// <summary>
        /// Обработчик начала перетаскивания группы контактов
        /// </summary>
        private void treeViewContacts_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts on mouse movement with the left button held over a tree item;
            // DoDragDrop does not return until the drag ends.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                TreeViewItem item = CommonFunctions.FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    ContactsGroup parentGroup = null;
                    // ItemsControlFromItemContainer returns the owning TreeViewItem for a nested
                    // group and the TreeView itself for a top-level one, so only nested groups get
                    // a parent entry in the payload.
                    ItemsControl parentControl = ItemsControl.ItemsControlFromItemContainer(item);
                    if ((parentControl != null) && (parentControl is TreeViewItem))
                    {
                        parentGroup = (ContactsGroup)((TreeViewItem)parentControl).DataContext;
                    }

                    ObservableCollection<ContactsGroup> groupsToDrag = new ObservableCollection<ContactsGroup>();
                    groupsToDrag.Add((ContactsGroup)item.DataContext);
                    if (parentGroup != null)
                    {
                        groupsToDrag.Add(parentGroup);
                    }

                    // An ObservableCollection<ContactsGroup> without a contact collection is
                    // exactly what Drop and DragOver recognise as a group move.
                    DragDrop.DoDragDrop((TreeView)sender, groupsToDrag, DragDropEffects.Move);
                }
            }
        }

        #endregion  ==   Обработчики событий методов Drag&Drop в списке групп контактов (дерево групп treeViewContacts)   ==

        #endregion  ==   Обработчики событий Вкладки "Контакты"   ==

        #region  ==       Общие методы Вкладки "Контакты"       ==

        /// <summary>
        /// Вставить в группу контактов новый контакт (называется из коМэндного или контекстного меню)
        /// </summary>
        private void AddContact(ContactsGroup contactsGroupToAddTo)
        {
            // Ignored while busy; the target group is passed straight to CommonData.NewContact,
            // and the toolbar and menu only offer this for a non-system group through
            // AddContactEnabled.
            if (!_commonData.IsBusy)
            {
                _commonData.NewContact(contactsGroupToAddTo);
                
            }
        }

        /// <summary>
        /// Удалить контакты из группы контактов (называется из коМэндного или контекстного меню)
        /// </summary>
        private void RemoveContacts(IEnumerable<Contact> contactsToRemove,
                                    ContactsGroup contactsGroupParent
                                   )
        {
            // Removal goes to CommonData without a confirmation dialog here, unlike group removal.
            if (!_commonData.IsBusy)
            {
                _commonData.RemoveContacts(contactsToRemove, contactsGroupParent);
            }
        }

        /// <summary>
        /// Переместить Контакты из одной Группы контактов в другую Группу контактов (действия м.меню или Дрег & Дроп)
        /// </summary>
        private void MoveContacts(IEnumerable<Contact> contactsToMove,
                                  ContactsGroup contactsGroupParent
                                 )
        {
            // Moves out of a system group and empty selections are refused; the cast expects the
            // ObservableCollection<Contact> that SelectedContacts holds.
            if ((!_commonData.IsBusy) && (!contactsGroupParent.IsSystem))
            {
                if ((contactsToMove != null) && (((ObservableCollection<Contact>)contactsToMove).Count > 0))
                {
                    // Не дадим найти в качестве дочернего разделу "Системные группы контактов"
                    ObservableCollection<ContactsGroup> DestinationGroupsWithoutSystemGroups = new ObservableCollection<ContactsGroup>();
                    // The picker gets copies of the non-system top-level groups, so choosing in
                    // the dialog does not change the live address book.
                    foreach (ContactsGroup cg in _commonData.AddressBook.ContactsGroups)
                    {
                        if (!cg.IsSystem)
                            DestinationGroupsWithoutSystemGroups.Add(new ContactsGroup(cg));
                    }

                    // With no non-system group at all, no picker opens and nothing moves.
                    if (DestinationGroupsWithoutSystemGroups.Count > 0)
                    {
                        SelectContactsGroupWindow w = new SelectContactsGroupWindow(DestinationGroupsWithoutSystemGroups, contactsGroupParent,
                                                                                    false, string.Empty, string.Empty);

                        if (w.ShowDialog() == true)
                        {
                            ContactsGroup contactsGroupSelected = null;
                            // The chosen ID from the copies is mapped back to the live group by
                            // searching each top-level tree; GetGroupOnId returns the live
                            // instance that CommonData.MoveContacts receives.
                            foreach (ContactsGroup cg in _commonData.AddressBook.ContactsGroups)
                            {
                                if (cg.IsExistGroupWithId(w.SelectedContactsGroup.ID))
                                    contactsGroupSelected = cg.GetGroupOnId(w.SelectedContactsGroup.ID);
                            }

                            if (contactsGroupSelected != null)
                            {
                                _commonData.MoveContacts(contactsToMove, contactsGroupParent, contactsGroupSelected);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Редактирование Контакта
        /// </summary>
        private void EditContact(Contact contactToEdit,
                                 ContactsGroup contactsGroupParent
                                )
        {
            if (!_commonData.IsBusy)
            {
                _commonData.EditContact(contactsGroupParent, contactToEdit);

            }
        }



        /// <summary>
        /// Добавить новую группу контактов (называется из коМэндного или контекстного меню)
        /// </summary>
        private void AddContactsGroup()
        {
            // Two dialogs in sequence: choose a parent, or the root through the "Добавить в
            // корень" option, then enter the new group's properties; cancelling either one stops
            // without changes.
            if (!_commonData.IsBusy)
            {
                // Не дадим найти в качестве дочернего разделу "Системные группы контактов"
                ObservableCollection<ContactsGroup> DestinationGroupsWithoutSystemGroups = new ObservableCollection<ContactsGroup>();
                foreach (ContactsGroup cg in _commonData.AddressBook.ContactsGroups)
                {
                    if (!cg.IsSystem)
                        DestinationGroupsWithoutSystemGroups.Add(new ContactsGroup(cg));
                }

                SelectContactsGroupWindow w2 = new SelectContactsGroupWindow(DestinationGroupsWithoutSystemGroups, SelectedContactsGroup, true, "Добавить в корень", "Выбор родительской папки");
                if (w2.ShowDialog() == true)
                {
                    ContactsGroupEditingWindow cg = new ContactsGroupEditingWindow(new ContactsGroup());
                    if (cg.ShowDialog() == true)
                    {
                        // The root choice (AllowSelectNothing together with RootSelected) becomes
                        // a null parent; otherwise the group chosen in the picker is passed.
                        _commonData.AddNewContactsGroup(cg.ContactsGroup, (w2.AllowSelectNothing && w2.RootSelected) ? null
                                                                                                                    : w2.SelectedContactsGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Добавить новую группу контактов (называется из КОНТЕКСТНОГО меню)
        /// </summary>
        private void AddContactsGroup(ContactsGroup contactsGroupParent)
        {
            // Skips the parent picker: the parent comes from the right-click handlers, null
            // meaning the root.
            if (!_commonData.IsBusy)
            {
                ContactsGroupEditingWindow cg = new ContactsGroupEditingWindow(new ContactsGroup());
                if (cg.ShowDialog() == true)
                {
                    _commonData.AddNewContactsGroup(cg.ContactsGroup, contactsGroupParent);
                }
            }

        }

        /// <summary>
        /// Удалить группу контактов со всеми вложенными элементами (называется из коМэндного и контекстного меню)
        /// </summary>
        private void RemoveContactsGroup(ContactsGroup contactsGroup)
        {
            if (!_commonData.IsBusy)
            {
                // Removal is confirmed first; any result other than true, including null from a
                // dialog closed without an answer, cancels.
                Boolean? confresult = CommonFunctions.ConfirmUsingWindow(String.Empty,  //caption
                                                                         "Удалить группу контактов '" + contactsGroup.Name + "' и все вложенные элементы и папки?");
                if (confresult == true)
                {
                    ContactsGroup parentGroup = null;
                    // ParentID -1 marks a root group, whose parent stays null; otherwise the live
                    // parent is looked up, and a missing one raises an exception that propagates
                    // out of the click handler.
                    if (contactsGroup.ParentID != -1)
                    {
                        parentGroup = CommonFunctions.GetGroupOnID(contactsGroup.ParentID, AddressBook.ContactsGroups);

                        if (parentGroup == null)
                        {
                            throw new Exception("Ошибка при удалении группы контактов: родительской группы не существует");
                        }
                    }

                    _commonData.RemoveContactsGroup(contactsGroup, parentGroup);
                }
            }
        }

        /// <summary>
        /// Редактирование группы контактов (называется из коМэндного и контекстного меню)
        /// </summary>
        private void EditContactsGroup(ContactsGroup contactsGroup)
        {
            if (!_commonData.IsBusy)
            {
                // The dialog receives the live group; UpdateContactsGroup is called only when the
                // dialog returns true.
                ContactsGroupEditingWindow cg = new ContactsGroupEditingWindow(contactsGroup);
                if (cg.ShowDialog() == true)
                {
                    _commonData.UpdateContactsGroup(cg.ContactsGroup);
                }
            }
        }

        /// <summary>
        /// Переместить группу контактов в другую родительскую группу (называется из коМэндного и контекстного меню)
        /// </summary>
        private void MoveContactsGroup(ContactsGroup contactsGroup)
        {
            if (!_commonData.IsBusy)
            {
                ObservableCollection<ContactsGroup> DestinationGroupsWithoutSystemGroups = new ObservableCollection<ContactsGroup>();

                // Не дадим найти в качестве дочернего разделу "Системные группы контактов"
                foreach (ContactsGroup cg in _commonData.AddressBook.ContactsGroups)
                {
                    if (!cg.IsSystem)
                        DestinationGroupsWithoutSystemGroups.Add(new ContactsGroup(cg));
                }

                // Исключаем перемещаемую группу из списка групп назначения
                if (contactsGroup.ParentID != -1)
                {
                    // The moving group is taken out of the candidate list so it cannot be chosen
                    // as its own parent; for a nested group it is removed from its parent's
                    // SubGroups, for a root group from the top level. The lookup and removal work
                    // on the candidate list built above.
                    ContactsGroup parent = CommonFunctions.GetGroupOnID(contactsGroup.ParentID, DestinationGroupsWithoutSystemGroups);
                    parent.SubGroups.Remove(CommonFunctions.GetGroupOnID(contactsGroup.ID, parent.SubGroups));
                }
                else
                {
                    DestinationGroupsWithoutSystemGroups.Remove(CommonFunctions.GetGroupOnID(contactsGroup.ID, DestinationGroupsWithoutSystemGroups));
                }


                SelectContactsGroupWindow w = new SelectContactsGroupWindow(DestinationGroupsWithoutSystemGroups, contactsGroup,
                                                                            true, "Переместить в корень", "Выбор родителя группы");

                if (w.ShowDialog() == true)
                {
                    ContactsGroup dur = new ContactsGroup(contactsGroup);
                    // When the picker returns no group, ParentID becomes -1, the root marker; as
                    // with drag-and-drop, a copy carrying the new ParentID is what gets sent.
                    dur.ParentID = (w.SelectedContactsGroup != null) ? w.SelectedContactsGroup.ID : -1;
                    _commonData.UpdateContactsGroup(dur);
                }
            }
        }



        #endregion

        #region  ==       Свойства доступности операций Панели Инструментов и Контекстного меню Вкладки "Контакты"       ==

        /// <summary>
        /// Доступность операций с контактом для кнопки панели инструментов
        /// </summary>
        private Boolean AddContactEnabled
        {
            get { return _addContactEnabled; }
            set
            {
                _addContactEnabled = value;
                // Most contact setters update the toolbar button and the matching context-menu
                // item together, keeping both entry points in step.
                AddContactButton.IsEnabled = value;
                MenuItemAddContact.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с контактом для кнопки панели инструментов
        /// </summary>
        private Boolean RemoveContactsEnabled
        {
            get { return _removeContactsEnabled; }
            set
            {
                _removeContactsEnabled = value;
                RemoveContactsButton.IsEnabled = value;
                MenuItemRemoveContacts.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с контактом для кнопки панели инструментов
        /// </summary>
        private Boolean MoveContactsEnabled
        {
            get { return _moveContactsEnabled; }
            set
            {
                _moveContactsEnabled = value;
                MoveContactsButton.IsEnabled = value;
                MenuItemMoveContact.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с контактом для пункта контекстного меню
        /// </summary>
        private Boolean EditContactEnabled
        {
            get { return _editContactEnabled; }
            set
            {
                _editContactEnabled = value;
                // Editing has no toolbar button; only the context-menu item follows this flag.
                MenuItemEditContact.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с группой контактов для главного меню
        /// </summary>
        private Boolean AddContactsGroupEnabled
        {
            get { return _addContactsGroupEnabled; }
            set
            {
                // The stored flag is what TreeViewContactsItem_MouseRightButtonDown copies into
                // MenuItemAddContactsGroup when a non-system group is right-clicked.
                _addContactsGroupEnabled = value;
                AddContactsGroupButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Доступность операций с группой контактов для кнопки панели инструментов
        /// </summary>
        private Boolean RemoveContactsGroupEnabled
        {
            get { return _removeContactsGroupEnabled; }
            set
            {
                _removeContactsGroupEnabled = value;
                RemoveContactsGroupButton.IsEnabled = value;
                MenuItemRemoveContactsGroup.IsEnabled = value;
            }
        }
        /// <summary>
        /// Доступность операций с группой контактов для кнопки панели инструментов
        /// </summary>
        private Boolean MoveContactsGroupEnabled
        {
            get { return _moveContactsGroupEnabled; }
            set
            {
                _moveContactsGroupEnabled = value;
                MoveContactsGroupButton.IsEnabled = value;
                MenuItemMoveContactsGroup.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с группой контактов для кнопки панели инструментов
        /// </summary>
        private Boolean RenameContactsGroupEnabled
        {
            get { return _renameContactsGroupEnabled; }
            set
            {
                _renameContactsGroupEnabled = value;
                EditContactsGroupButton.IsEnabled = value;
                MenuItemEditContactsGroup.IsEnabled = value;
            }
        }

        #endregion

        #endregion

        #region  ======  Вкладка "Письма":  ======

        #region  ==       Свойства, поля, конструкторы и финализаторы Вкладки "Письма"       ==

        /// <summary>
        /// Папка, выбранная в окне со списком папок
        /// </summary>
        private MessagesFolder SelectedMessagesFolder
        {
            // Null when nothing is selected; SelectedItemChanged allows for that, but several
            // commands dereference it directly and expect a folder to be selected.
            get { return ((MessagesFolder)treeViewMessages.SelectedItem); }
        }


        // Возможность выполнения операций Панели Инструментов и Контекстного меню для вкладки "Письма"
        private Boolean _addMessageEnabled = false;
        /// <summary>
        /// Backing flags for the messages tab, written only through the public properties whose
        /// setters also update the buttons and menu items; all start false until login and folder
        /// selection set them.
        /// </summary>
        private Boolean _sendMessagesEnabled = false;
        private Boolean _removeMessagesEnabled = false;
        private Boolean _moveMessagesEnabled = false;
        private Boolean _editMessageEnabled = false;
        private Boolean _addMessagesFolderEnabled = false;
        private Boolean _addMessagesFolderToCurrentSubfolderEnabled = false;
        private Boolean _removeMessagesFolderEnabled = false;
        private Boolean _moveMessagesFolderEnabled = false;
        private Boolean _editMessagesFolderEnabled = false;
        private Boolean _answerMessageEnabled = false;
        private Boolean _forwardMessageEnabled = false;
        private Boolean _getMailEnabled = false;
        private Boolean _openMessageHistoryEnabled = false;

        /// <summary>
        /// Элемент управления со списком писем
        /// </summary>
        private Controls.UC_Messages uc_m;

        /// <summary>
        /// Письма, выбранные в списке
        /// </summary>
        private ObservableCollection<Message> SelectedMessages;

        // Контекстные меню списка писем и дерева папок писем
        private ContextMenu contextMenuMessages;
        private ContextMenu contextMenuMessagesFolders;

        /// <summary>
        /// Признак добавления новой папки писем в корень (из контекстного меню)
        /// </summary>
        private bool _contextMenuAddNewMessagesFolderToRoot;

        // Пункты контекстных меню писем
        private MenuItem MenuItemMoveMessages = new MenuItem() { Name = "MenuItemMoveMessages", Header = "Переместить" };
        /// <summary>
        /// Created by field initialisers before the constructor body runs, so
        /// InitializeContextMenuForMessages and InitializeContextMenuForMessagesFolders can wire
        /// their Click handlers.
        /// </summary>
        private MenuItem MenuItemRemoveMessages = new MenuItem() { Name = "MenuItemRemoveMessages", Header = "Удалить" };
        private MenuItem MenuItemAddMessagesFolder = new MenuItem() { Name = "MenuItemAddMessagesFolder", Header = "Добавить папку" };
        private MenuItem MenuItemRemoveMessagesFolder = new MenuItem() { Name = "MenuItemRemoveMessagesFolder", Header = "Удалить папку" };
        private MenuItem MenuItemMoveMessagesFolder = new MenuItem() { Name = "MenuItemMoveMessagesFolder", Header = "Переместить папку" };
        private MenuItem MenuItemEditMessagesFolder = new MenuItem() { Name = "MenuItemEditMessagesFolder", Header = "Редактировать папку" };

        #endregion

        #region  ==       Инициализирующие методы Вкладки "Письма"       ==

        /// <summary>
        /// Инициализация контекстного меню для списка Писем
        /// </summary>
        private void InitializeContextMenuForMessages()
        {
            // The message list menu offers only move and remove; it is handed to every UC_Messages
            // built on folder selection.
            MenuItemMoveMessages.Click +=new RoutedEventHandler(MenuItemMoveMessages_Click);
            MenuItemRemoveMessages.Click +=new RoutedEventHandler(MenuItemRemoveMessages_Click);

            contextMenuMessages = new ContextMenu();
            contextMenuMessages.Items.Add(MenuItemMoveMessages);
            contextMenuMessages.Items.Add(MenuItemRemoveMessages);
        }

        /// <summary>
        /// Инициализация контекстного меню для дерева папок Писем
        /// </summary>
        private void InitializeContextMenuForMessagesFolders()
        {
            MenuItemAddMessagesFolder.Click +=new RoutedEventHandler(MenuItemAddMessagesFolder_Click);
            MenuItemRemoveMessagesFolder.Click +=new RoutedEventHandler(MenuItemRemoveMessagesFolder_Click);
            MenuItemMoveMessagesFolder.Click +=new RoutedEventHandler(MenuItemMoveMessagesFolder_Click);
            MenuItemEditMessagesFolder.Click +=new RoutedEventHandler(MenuItemEditMessagesFolder_Click);

            contextMenuMessagesFolders = new ContextMenu();
            contextMenuMessagesFolders.Items.Add(MenuItemAddMessagesFolder);
            contextMenuMessagesFolders.Items.Add(MenuItemRemoveMessagesFolder);
            contextMenuMessagesFolders.Items.Add(MenuItemMoveMessagesFolder);
            contextMenuMessagesFolders.Items.Add(MenuItemEditMessagesFolder);

        }

        #endregion

        #region  ==       Обработчики событий Вкладки "Письма"       ==

        /// <summary>
        /// Обработчик изменения выделения в списке папок писем
        /// </summary>
        private void treeViewMessages_SelectedItemChanged(System.Object sender, System.Windows.RoutedPropertyChangedEventArgs<System.Object> e)
        {
            // Same rebuild pattern as the contacts tab: the old list is removed first, even when
            // the new selection is null.
            MessagesViewer.Children.Clear();


            if (e.NewValue != null)
            {
                MessagesFolder folder = (MessagesFolder)e.NewValue;
                if (uc_m == null)
                {
                    uc_m = new Velvotra.Mail.Controls.UC_Messages(folder.ID, folder.Messages, contextMenuMessages);
                }
                else
                {
                    // A new list control per selection, carrying over all six column widths from
                    // the previous one so column sizing survives switching folders.
                    Controls.UC_Messages temp = new Velvotra.Mail.Controls.UC_Messages(folder.ID, folder.Messages, contextMenuMessages);
                    temp.ColumnImportant.Width = uc_m.ColumnImportant.Width;
                    temp.ColumnAttachment.Width = uc_m.ColumnAttachment.Width;
                    temp.ColumnFrom.Width = uc_m.ColumnFrom.Width;
                    temp.ColumnTo.Width = uc_m.ColumnTo.Width;
                    temp.ColumnTitle.Width = uc_m.ColumnTitle.Width;
                    temp.ColumnDate.Width = uc_m.ColumnDate.Width;

                    uc_m = temp;
                }

                // Three handlers are attached to every new instance: activation opens EditMessage,
                // a selection change updates SelectedMessages, and importance changes go to
                // CommonData.
                uc_m.MessageToEditEvent += new Controls.UC_Messages.MessageToEditHandler(uc_m_MessageToEditEvent);
                uc_m.MessagesSelectedEvent += new Velvotra.Mail.Controls.UC_Messages.MessagesSelectedHandler(uc_m_MessagesSelectedEvent);
                uc_m.MessageImportanceChangedEvent += new Controls.UC_Messages.MessageImportanceChangedHandler(uc_m_MessageImportanceChangedEvent);

                MessagesViewer.Children.Add(uc_m);
                // Selecting index 0 raises the list's selection event for the first message, so
                // SelectedMessages is refreshed for the new folder when it has messages.
                uc_m.SelectMessage(0);  // <-- В любом случае делаем выделенным первое сообщение, если оно существует
            }


            // Доступные операции
            AnswerMessageEnabled = true;
            ForwardMessageEnabled = true;
            OpenMessageHistoryEnabled = true;

            // The five IDs from the database adapter (incoming, outgoing, drafts, deleted,
            // incoming-system) mark system folders: with one of them, or nothing, selected, only
            // the toolbar's add-folder remains, and remove, move and edit are off. Any other
            // folder also allows a subfolder from the context menu and the three folder
            // operations.
            if ((SelectedMessagesFolder == null) ||
                (SelectedMessagesFolder.ID == _commonData.DatabaseAdapter.GetIncomingFolderID) ||
                (SelectedMessagesFolder.ID == _commonData.DatabaseAdapter.GetOutgoingFolderID) ||
                (SelectedMessagesFolder.ID == _commonData.DatabaseAdapter.GetDraftFolderID) ||
                (SelectedMessagesFolder.ID == _commonData.DatabaseAdapter.GetDeletedFolderID) ||
                (SelectedMessagesFolder.ID == _commonData.DatabaseAdapter.GetIncomingSystemFolderID))
            {
                AddMessagesFolderToCurrentSubfolderEnabled = false;
                AddMessagesFolderEnabled = true;
                RemoveMessagesFolderEnabled = false;
                MoveMessagesFolderEnabled = false;
                EditMessagesFolderEnabled = false;
            }
            else
            {
                AddMessagesFolderEnabled = true;
                AddMessagesFolderToCurrentSubfolderEnabled = true;
                RemoveMessagesFolderEnabled = true;
                MoveMessagesFolderEnabled = true;
                EditMessagesFolderEnabled = true;
            }

            if (SelectedMessagesFolder != null)
            {
                // Sending is allowed from drafts and user folders but not from incoming, outgoing,
                // deleted or incoming-system; with no folder selected it stays enabled.
                if ((SelectedMessagesFolder.ID == _commonData.DatabaseAdapter.GetIncomingFolderID) ||
                    (SelectedMessagesFolder.ID == _commonData.DatabaseAdapter.GetOutgoingFolderID) ||
                    (SelectedMessagesFolder.ID == _commonData.DatabaseAdapter.GetDeletedFolderID) ||
                    (SelectedMessagesFolder.ID == _commonData.DatabaseAdapter.GetIncomingSystemFolderID))
                {
                    SendMessagesEnabled = false;
                }
                else
                {
                    SendMessagesEnabled = true;
                }
            }
            else { SendMessagesEnabled = true; }
        }

        /// <summary>
        /// Обработчик события уведомления об изменении важности письма (системный тег "важность письма")
        /// </summary>
        void uc_m_MessageImportanceChangedEvent(object sender, MessageImportanceChangedEventArgs e)
        {
            // CommonData takes a list, so the single changed message is wrapped in a one-element
            // list.
            _commonData.MessagesImportanceChanged(new List<Message>() { e.Message });
        }

        /// <summary>
        /// Обработчик события уведомления о выделении элементов в таблице писем
        /// </summary>
        void uc_m_MessagesSelectedEvent(Object sender, MessagesSelectedEventArgs e)
        {
            // Only stores the collection; the message commands read it later, check Count, and
            // forward, answer and history use its first element.
            SelectedMessages = e.SelectedMessages;
        }

        /// <summary>
        /// Обработчик события уведомления об активировании письма для его просмотра/редактирования
        /// </summary>
        void uc_m_MessageToEditEvent(Object sender, MessageToEditEventArgs e)
        {
            EditMessage(e.MessagesFolderID, e.MessageToEdit);
        }



        /// <summary>
        /// Обработчик «Удалить письма» (п.м.п.)
        /// </summary>
        private void RemoveMessageButton_Click(Object sender, RoutedEventArgs e)
        {
            RemoveMessages();
        }

        /// <summary>
        /// Обработчик «Создать новое письмо» (п.м.п.)
        /// </summary>
        private void AddMessageButton_Click(Object sender, RoutedEventArgs e)
        {
            AddMessage();
        }

        /// <summary>
        /// Обработчик «Переместить письмо в другую папку» (п.м.п.)
        /// </summary>
        private void MoveMessagesToAnotherFolderButton_Click(Object sender, RoutedEventArgs e)
        {
            MoveMessages();
        }


        /// <summary>
        /// Обработчик «Отправить письмо» (п.м.п.)
        /// </summary>
        private void SendMessagesButton_Click(Object sender, RoutedEventArgs e)
        {
            SendMessages();
        }

        /// <summary>
        /// Обработчик «Переслать письмо»  (п.м.п.)
        /// </summary>
        private void ForwardMessageSplitButton_Click(Object sender, RoutedEventArgs e)
        {
            ForwardMessage(false);
        }
        /// <summary>
        /// Обработчик «Переслать подписанное письмо» (п.м.п.)
        /// </summary>
        private void ForwardMessageWithSignaturesGalleryItem_PreviewKeyDown(Object sender,
                                                                            System.Windows.Input.KeyEventArgs e)
        {
            // Return or Space on the gallery item forwards with editable signatures;
            // ForwardMessage(true) refuses messages that carry no signatures.
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                ForwardMessage(true);
            }
        }

        private void ForwardMessageWithSignaturesGalleryItem_PreviewMouseLeftButtonDown(Object sender,
                                                                                        MouseButtonEventArgs e)
        {
            // Mouse counterpart of the keyboard handler above: a left press on the gallery item
            // forwards with editable signatures at once.
            ForwardMessage(true);
        }

        /// <summary>
        /// Обработчик «Ответить на письмо» (п.м.п.)
        /// </summary>
        private void AnswerMessageButton_Click(Object sender, RoutedEventArgs e)
        {
            AnswerMessage();
        }


        /// <summary>
        /// Обработчик «Создать новую папку писем» (п.м.п.)
        /// </summary>
        private void AddMessagesFolderButton_Click(Object sender, RoutedEventArgs e)
        {
            AddMessagesFolder();
        }

        /// <summary>
        /// Обработчик «Удалить папку писем» (п.м.п.)
        /// </summary>
        private void RemoveMessagesFolderButton_Click(Object sender, RoutedEventArgs e)
        {
            RemoveMessagesFolder(SelectedMessagesFolder);
        }


        /// <summary>
        /// Обработчик «Получить почту» (п.м.п.)
        /// </summary>
        private void GetMailButton_Click(Object sender, RoutedEventArgs e)
        {
            // A manual fetch also restarts the polling timer, so the next automatic check comes
            // one full period after this click rather than on the old schedule.
            _commonData.Update();
            UpdateTimerForGettingMail(_settings.Data.GettingNewMailPeriod);
        }


        /// <summary>
        /// Обработчик открытия окна истории перемещений письма
        /// </summary>
        private void OpenMessageHistoryButton_Click(Object sender, RoutedEventArgs e)
        {
            // SelectedMessages is filled by the list's selection event; only the first selected
            // message's history is shown.
            if (SelectedMessages.Count > 0)
            {
                // Письмо, для которого необходимо отобразить историю 
                Message message = SelectedMessages[0];

                ShowMessageHistory(message);
            }
        }


         /// <summary>
        /// Обработчик «Переместить письмо в другую папку» (п.м.КМ)
        /// </summary>
        private void MenuItemMoveMessages_Click(Object sender, RoutedEventArgs e)
        {
            MoveMessages();
        }

        /// <summary>
        /// Обработчик «Удалить письма» (п.м.КМ)
        /// </summary>
        private void MenuItemRemoveMessages_Click(Object sender, RoutedEventArgs e)
        {
            RemoveMessages();
        }


        /// <summary>
        /// Обработчик «Добавить папку писем» (п.м.КМ)
        /// </summary>
        private void MenuItemAddMessagesFolder_Click(Object sender, RoutedEventArgs e)
        {
            // The root flag is set by the two right-click handlers: true (the default, and for
            // system folders) creates a top-level folder, false a child of the right-clicked
            // folder.
            if (_contextMenuAddNewMessagesFolderToRoot)
            {
                AddMessagesFolder(null);
            }
            else
            {
                AddMessagesFolder(SelectedMessagesFolder);
            }
        }

        /// <summary>
        /// Обработчик «Удалить папку писем» (п.м.КМ)
        /// </summary>
        private void MenuItemRemoveMessagesFolder_Click(Object sender, RoutedEventArgs e)
        {
            RemoveMessagesFolder(SelectedMessagesFolder);
        }

        /// <summary>
        /// Обработчик «Переместить папку писем» (п.м.КМ)
        /// </summary>
        private void MenuItemMoveMessagesFolder_Click(Object sender, RoutedEventArgs e)
        {
            MoveMessagesFolder(SelectedMessagesFolder);
        }

        /// <summary>
        /// Обработчик «Редактировать папку писем» (п.м.КМ)
        /// </summary>
        private void MenuItemEditMessagesFolder_Click(Object sender, RoutedEventArgs e)
        {
            EditMessagesFolder(SelectedMessagesFolder);
        }

        #region  ==       Обработчики событий методов Drag&Drop в дереве папок писем (дерево папок treeViewMessages)        ==

        /// <summary>
        /// Обработчик окончания перетаскивания
        /// </summary>
        private void treeViewMessages_Drop(Object sender, DragEventArgs e)
        {
            // Перемещаем ПАПКИ ПИСЕМ в другую папку или в корень *
            if ((e.Data.GetDataPresent(typeof(ObservableCollection<MessagesFolder>))) && (!e.Data.GetDataPresent(typeof(ObservableCollection<Message>))) &&
                (MoveMessagesFolderEnabled))
            {
                // Same payload layout as the contacts tree: the dragged folder at index 0 and, for
                // a nested folder, its former parent at index 1.
                ObservableCollection<MessagesFolder> mes = (ObservableCollection<MessagesFolder>)e.Data.GetData(typeof(ObservableCollection<MessagesFolder>));
                MessagesFolder folderToMove = mes[0];
                TreeViewItem item = CommonFunctions.FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    MessagesFolder parentMessageFolder = (MessagesFolder)item.DataContext;
                    // The incoming, outgoing, drafts and deleted folders cannot receive a dragged
                    // folder, nor can any folder for which folderToMove.IsExistFolderWithId
                    // returns true; CommonData must also be idle.
                    if ((parentMessageFolder.ID != _commonData.IncomingMessagesFolder.ID) && (parentMessageFolder.ID != _commonData.OutgoingMessagesFolder.ID) && (parentMessageFolder.ID != _commonData.DraftMessagesFolder.ID) && (parentMessageFolder.ID != _commonData.DeletedMessagesFolder.ID)
                        && (!folderToMove.IsExistFolderWithId(parentMessageFolder.ID)) && (!_commonData.IsBusy))
                    {
                        MessagesFolder newParentMessageFolder = new MessagesFolder(folderToMove);
                        newParentMessageFolder.ParentID = parentMessageFolder.ID;

                        // UpdateMessagesFolders takes a list, so the move is a one-element list
                        // holding a copy with the new ParentID. Example: dragging folder 40 onto
                        // folder 15 sends a copy of 40 with ParentID 15.
                        _commonData.UpdateMessagesFolders(new List<MessagesFolder>() { newParentMessageFolder });
                    
                    
                    }
                    item.FontStyle = FontStyles.Normal;
                    return;
                }
                else
                {
                    // Dropped outside any item, the folder goes to the root (ParentID -1). When
                    // busy, control falls through to the message branch, which needs a message
                    // collection and so does nothing.
                    if (!_commonData.IsBusy)
                    {
                        MessagesFolder newMessageFolder = new MessagesFolder(folderToMove);
                        newMessageFolder.ParentID = -1;     // <-- будем добавлять в корень
                        _commonData.UpdateMessagesFolders(new List<MessagesFolder>() { newMessageFolder });
                        
                        
                        return;
                    }
                }
            }

            // Перемещаем ПИСЬМА в другую ПАПКУ ПИСЕМ
            if ((e.Data.GetDataPresent(typeof(ObservableCollection<Message>))) &&
                    (e.Data.GetDataPresent(typeof(Int64))) && (MoveMessagesEnabled))
            {
                // A message drop needs the messages and the source folder ID as an Int64 in the
                // payload; outgoing and drafts refuse dropped messages, while other folders,
                // deleted included, accept them.
                TreeViewItem item = CommonFunctions.FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    MessagesFolder messageFolderTarget = (MessagesFolder)item.DataContext;
                    if ((messageFolderTarget.ID != _commonData.OutgoingMessagesFolder.ID) && (messageFolderTarget.ID != _commonData.DraftMessagesFolder.ID))
                    {
                        Int64 messageFolderSourceID = (Int64)e.Data.GetData(typeof(Int64));
                        ObservableCollection<Message> messagesToMove = (ObservableCollection<Message>)e.Data.GetData(typeof(ObservableCollection<Message>));

                        if (!_commonData.IsBusy)
                        {
                            _commonData.MoveMessages(messageFolderSourceID, messageFolderTarget.ID, messagesToMove);
                        }
                    }
                    item.FontStyle = FontStyles.Normal;
                    return;
                }
                else return;
            }
            
        }


        /// <summary>
        /// Обработчик выхода за границы элемента при перетаскивании
        /// </summary>
        private void treeViewMessages_DragLeave(object sender, DragEventArgs e)
        {
            // Only restores the font of the last highlighted folder item; the reference is kept
            // for the next DragOver comparison.
            if (prevTreeViewItem_messages != null)
            {
                prevTreeViewItem_messages.FontStyle = FontStyles.Normal;
            }

        }

        /// <summary>
        /// Обработчик входа в сферу выбора элемента при перетаскивании
        /// </summary>
        private void treeViewMessages_DragEnter(object sender, DragEventArgs e)
        {
            // Records the entered folder item and the time of entry as the start of the
            // auto-expand delay.
            TreeViewItem item = CommonFunctions.FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
            if (item != null)
            {
                prevTreeViewItem_messages = item;
                timestampMouseOverPreviousTreeViewItem_messages = Environment.TickCount;
            }
        }

        /// <summary>
        /// Обработчик ожидания выбора места вставки при перетаскивании
        /// </summary>
        private void treeViewMessages_DragOver(object sender, DragEventArgs e)
        {
            // Defaults to None; as in the contacts tree, && binds tighter than ||, so the test is
            // (folder drag and folder moving allowed) or (message drag and message moving
            // allowed).
            e.Effects = DragDropEffects.None;


            if ((e.Data.GetDataPresent(typeof(ObservableCollection<MessagesFolder>))) && (!e.Data.GetDataPresent(typeof(ObservableCollection<Message>))) &&
                (MoveMessagesFolderEnabled) ||
                //
                (e.Data.GetDataPresent(typeof(ObservableCollection<Message>))) &&
                (e.Data.GetDataPresent(typeof(Int64))) && (MoveMessagesEnabled))            
            {
                e.Effects = DragDropEffects.Move;

                TreeViewItem item = CommonFunctions.FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    if (prevTreeViewItem_messages != null)
                    {
                        // Если находимся в том же элементе, то разворачиваем его, если "навелись" на 1,0 с
                        if (item == prevTreeViewItem_messages)
                        {
                            // A collapsed folder with subfolders opens after more than 1000 ms of
                            // hovering over the same item; moving elsewhere restarts the clock.
                            if ((!item.IsExpanded) && (((MessagesFolder)item.DataContext).SubFolders.Count > 0) &&
                                   (Environment.TickCount - timestampMouseOverPreviousTreeViewItem_messages) > 1000)
                            {
                                item.IsExpanded = true;
                            }
                        }
                        else
                        {
                            // Сбросить подсвеченность предыдущего элемента
                            timestampMouseOverPreviousTreeViewItem_messages = Environment.TickCount;
                            prevTreeViewItem_messages.FontStyle = FontStyles.Normal;
                        }
                    }

                    // Подсветить текущий
                    item.FontStyle = FontStyles.Italic;
                    prevTreeViewItem_messages = item;
                }
            }
        }

        /// <summary>
        /// Обработчик начала перетаскивания папки писем
        /// </summary>
        private void treeViewMessages_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                TreeViewItem item = CommonFunctions.FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    MessagesFolder parentFolder = null;
                    // Returns the owning TreeViewItem for a nested folder and the TreeView for a
                    // top-level one, so only nested folders carry a parent entry in the payload.
                    ItemsControl parentControl = ItemsControl.ItemsControlFromItemContainer(item);
                    if ((parentControl != null) && (parentControl is TreeViewItem))
                    {
                        parentFolder = (MessagesFolder)((TreeViewItem)parentControl).DataContext;
                    }

                    ObservableCollection<MessagesFolder> foldersToDrag = new ObservableCollection<MessagesFolder>();
                    foldersToDrag.Add((MessagesFolder)item.DataContext);
                    if (parentFolder != null)
                    {
                        foldersToDrag.Add(parentFolder);
                    }

                    // An ObservableCollection<MessagesFolder> without a message collection is what
                    // the folder tree's Drop and DragOver treat as a folder move.
                    DragDrop.DoDragDrop((TreeView)sender, foldersToDrag, DragDropEffects.Move);
                }
            }
        }
        #endregion  ==   Обработчики событий методов Drag&Drop в дереве папок писем (дерево treeViewMessages)   ==


        /// <summary>
        /// Обработчик нажатия правой кнопки мыши в дереве папок писем
        /// </summary>
        void treeViewMessages_MouseRightButtonDown(Object sender, MouseButtonEventArgs e)
        {
            // _logOutEnabled is true only while logged in, so outside a session the three menu
            // items are disabled. Inside one, they are enabled only when the selected folder is a
            // user folder, and the root flag is set so an add from here creates a top-level
            // folder. This path expects a folder to be selected, as SelectedMessagesFolder is
            // dereferenced directly.
            if (_logOutEnabled)
            {
                if ((SelectedMessagesFolder.ID != _commonData.DatabaseAdapter.GetIncomingFolderID) &&
                    (SelectedMessagesFolder.ID != _commonData.DatabaseAdapter.GetOutgoingFolderID) &&
                    (SelectedMessagesFolder.ID != _commonData.DatabaseAdapter.GetDraftFolderID) &&
                    (SelectedMessagesFolder.ID != _commonData.DatabaseAdapter.GetDeletedFolderID) &&
                    (SelectedMessagesFolder.ID != _commonData.DatabaseAdapter.GetIncomingSystemFolderID))
                {
                    MenuItemAddMessagesFolder.IsEnabled = true;
                    MenuItemMoveMessagesFolder.IsEnabled = true;
                    MenuItemEditMessagesFolder.IsEnabled = true;
                }
                else
                {
                    MenuItemAddMessagesFolder.IsEnabled = false;
                    MenuItemMoveMessagesFolder.IsEnabled = false;
                    MenuItemEditMessagesFolder.IsEnabled = false;
                }

                _contextMenuAddNewMessagesFolderToRoot = true;
            }
            else
            {
                MenuItemAddMessagesFolder.IsEnabled = false;
                MenuItemMoveMessagesFolder.IsEnabled = false;
                MenuItemEditMessagesFolder.IsEnabled = false;
            }
        }
        /// <summary>
        /// Обработчик нажатия правой кнопки мыши на папке писем
        /// </summary>       
        private void TreeViewMessagesItem_MouseRightButtonDown(Object sender, MouseEventArgs e)
        {
            // Item right-click: after focus makes the clicked item the selection, the target of
            // "add" switches from the root to this folder only for non-system folders.
            _contextMenuAddNewMessagesFolderToRoot = true;  // <-- будем добавлять в корень

            // чтобы у treeview не подсвечивался SelectedItem при вызове контекстного меню на элементе,
            // который не выделен (т.е. для ситуации, в которой у treeview focus не находится)
            TreeViewItem item = sender as TreeViewItem;
            if (item != null)
            {
                item.Focus();
                // Handled stops the event from bubbling on to the tree, whose own right-click
                // handler would otherwise also run for this click.
                e.Handled = true;

                #region Для несистемных папок новая папка добавляется в выбранную
                if ((SelectedMessagesFolder.ID != _commonData.DatabaseAdapter.GetIncomingFolderID) &&
                    (SelectedMessagesFolder.ID != _commonData.DatabaseAdapter.GetOutgoingFolderID) &&
                    (SelectedMessagesFolder.ID != _commonData.DatabaseAdapter.GetDraftFolderID) &&
                    (SelectedMessagesFolder.ID != _commonData.DatabaseAdapter.GetDeletedFolderID) &&
                    (SelectedMessagesFolder.ID != _commonData.DatabaseAdapter.GetIncomingSystemFolderID))
                {
                    _contextMenuAddNewMessagesFolderToRoot = false;
                }
                #endregion
            }
        }


        #endregion  ==   Обработчики событий Вкладки "Письма"   ==

        

        #region  ==       Поля Drag&Drop в дереве папок писем       ==

        /// <summary>
        /// Предыдущий элемент TreeViewItem, "над которым был фокус" при Drop-е
        /// </summary>
        private TreeViewItem prevTreeViewItem_messages = null;

        /// <summary>
        /// Время, когда мы «наводили мышь» на предыдущий TreeViewItem при Drag-е
        /// </summary>
        private Int32 timestampMouseOverPreviousTreeViewItem_messages = 0;

        #endregion

        #region  ==       Общие методы Вкладки "Письма"       ==

        /// <summary>
        /// Добавить новое письмо
        /// </summary>
        private void AddMessage()
        {
            if (!_commonData.IsBusy)
            {
                // Ignored while busy; CommonData opens the new message, here with a null argument.
                _commonData.NewMessage(null);
            }
        }

        /// <summary>
        /// Переместить письма в другую папку
        /// </summary>
        private void MoveMessages()
        {
            // The destination list comes from GetMessagesFolders(false) minus drafts and outgoing,
            // copied for the picker; the first remaining folder is preselected, so that list must
            // not be empty.
            if ((!_commonData.IsBusy) && (SelectedMessages.Count > 0))
            {
                List<MessagesFolder> MessagesFoldersList = new List<MessagesFolder>(_commonData.GetMessagesFolders(false));

                ObservableCollection<MessagesFolder> MessagesFolders = new ObservableCollection<MessagesFolder>();
                for (int i = 0; i < MessagesFoldersList.Count; i++)
                {
                    if ((MessagesFoldersList[i].ID != _commonData.DraftMessagesFolder.ID) && (MessagesFoldersList[i].ID != _commonData.OutgoingMessagesFolder.ID))
                        MessagesFolders.Add(new MessagesFolder(MessagesFoldersList[i]));
                }

                SelectMessagesFolderWindow w = new SelectMessagesFolderWindow(MessagesFolders, MessagesFolders[0], false,
                    String.Empty, "Перемещение сообщения: выбор папки назначения");
                if (w.ShowDialog() == true)
                {
                    // A snapshot list of the selection is passed, so later changes to
                    // SelectedMessages by the list control do not alter what is being moved.
                    _commonData.MoveMessages(SelectedMessagesFolder.ID, w.SelectedMessagesFolder.ID, new List<Message>(SelectedMessages));
                }
            }
        }

        /// <summary>
        /// Отправить письмо (возможно несколько писем)
        /// </summary>
        private void SendMessages()
        {
            if ((!_commonData.IsBusy) && (SelectedMessages.Count > 0))
            {
                List<Message> messages = new List<Message>(SelectedMessages);
                Boolean isReady = true;
                Int32 i = 0;
                String message = "";

                // Validation stops at the first message that is not ready: its reason is shown and
                // nothing is sent. Example: three selected and the second fails, so i stays 1,
                // isReady becomes false and none of the three go out.
                while (i < messages.Count)
                {
                    if (CommonFunctions.IsMessageReadyToBeSend(messages[i], out message))
                    {
                        ++i;
                    }
                    else
                    {
                        isReady = false;
                        CommonFunctions.ShowMessageToUser(message);
                        break;
                    }
                }


                if (isReady)
                {
                    // Only when all pass is every message stamped with the current date and time
                    // and the batch sent from the selected folder.
                    foreach (Message mes in messages) mes.Date = CommonFunctions.GetCurrentDateAndTime();
                    _commonData.SendMessages(messages, SelectedMessagesFolder.ID);
                }
            }
        }

        /// <summary>
        /// Переслать письмо (возможно только одно письмо)
        /// </summary>
        private void ForwardMessage(Boolean allowEditSignatures)
        {
            if ((!_commonData.IsBusy) && (SelectedMessages.Count > 0))
            {
                // The first selected message is replaced in SelectedMessages by a fresh copy from
                // the database, so signatures and permissions are checked on current data; only
                // that one message is forwarded.
                SelectedMessages[0] = _commonData.DatabaseAdapter.GetMessage(SelectedMessages[0].ID);

                // Forwarding with editable signatures is refused for a message without signatures,
                // with a status-bar note rather than an error dialog; otherwise CanBeForwarded
                // decides for the current user login.
                if (allowEditSignatures && (SelectedMessages[0].Signatures.Count == 0))
                {
                    ShowMessage("Операция \"Переслать подписанное сообщение\" недопустима (отсутствуют подписи): тема сообщения '" + SelectedMessages[0].Title +
                                "', пользователь '" + _commonData.DatabaseAdapter.UserLogin + "'", false);
                }
                else
                {
                    if (SelectedMessages[0].CanBeForwarded(_commonData.DatabaseAdapter.UserLogin))
                    {
                        _commonData.ForwardMessage(SelectedMessages[0], allowEditSignatures);
                    }
                    else
                    {
                        ShowMessage("Пересылка сообщения недопустима: тема сообщения '" + SelectedMessages[0].Title +
                                    "', пользователь '" + _commonData.DatabaseAdapter.UserLogin + "'", false);
                    }
                }
            }
        }

        /// <summary>
        /// Ответить на письмо (возможно только одно письмо)
        /// </summary>
        private void AnswerMessage()
        {
            if ((!_commonData.IsBusy) && (SelectedMessages.Count > 0))
            {
                // As with forwarding, the first selected message is reloaded from the database and
                // checked with CanBeAnswered for the current login; a refusal is only a status-bar
                // note.
                SelectedMessages[0] = _commonData.DatabaseAdapter.GetMessage(SelectedMessages[0].ID);

                if (SelectedMessages[0].CanBeAnswered(_commonData.DatabaseAdapter.UserLogin))
                {
                    _commonData.AnswerMessage(SelectedMessages[0]);
                }
                else
                {
                    ShowMessage("Ответить на сообщение невозможно: тема сообщения '" + SelectedMessages[0].Title +
                                "', пользователь '" + _commonData.DatabaseAdapter.UserLogin + "'", false);
                }
            }
        }
        

        /// <summary>
        /// Удалить письма
        /// </summary>
        private void RemoveMessages()
        {
            if ((!_commonData.IsBusy) && (SelectedMessages.Count > 0))
            {
                List<Message> MessagesToRemove = new List<Message>(SelectedMessages);

                // In the deleted folder, messages whose AllowDeletion is false are dropped from
                // the list. Example: [A allowed, B not, C allowed] keeps A (i = 1), removes B
                // without advancing so C moves to index 1, keeps C (i = 2); A and C are removed.
                if (SelectedMessagesFolder.ID == _commonData.DeletedMessagesFolder.ID)
                {// Из папки "Удаленные" удаляем только письма, которые разрешено удалять
                    Int32 i = 0;
                    while (i < MessagesToRemove.Count)
                    {
                        if (!MessagesToRemove[i].AllowDeletion)
                            MessagesToRemove.RemoveAt(i);
                        else
                            ++i;
                    }
                }


                // If filtering leaves nothing, CommonData is not called at all.
                if (MessagesToRemove.Count > 0)
                {
                    _commonData.RemoveMessages(MessagesToRemove, SelectedMessagesFolder.ID);
                }
            }            
        }
 
        /// <summary>
        /// Просмотр/редактирование письма
        /// </summary>
        private void EditMessage(Int64 messageFolderID,
                                Message messageToEdit
                               )
        {
            if (!_commonData.IsBusy)
            {
                _commonData.EditMessage(messageFolderID, messageToEdit);
            }
            else
            {
                // While busy the message is not opened; the user only gets a status-bar hint.
                ShowMessage("Идёт работа. Пожалуйста, подождите.", false);
            }
        }


        /// <summary>
        /// Создание новой папки сообщений: выбор родительской папки (или корня), затем ввод свойств новой папки
        /// </summary>
        private void AddMessagesFolder()
        {
            if (!_commonData.IsBusy)
            {
                // Only top-level folders are examined; the system ones are left out and the rest
                // copied, so the picker never offers a system folder as parent and does not touch
                // the live tree.
                ObservableCollection<MessagesFolder> MessagesFoldersWithoutSystemFolders = new ObservableCollection<MessagesFolder>();

                foreach (MessagesFolder folder in _commonData.MessagesFolders)
                {
                    if ((folder.ID != _commonData.DatabaseAdapter.GetIncomingFolderID) &&
                        (folder.ID != _commonData.DatabaseAdapter.GetOutgoingFolderID) &&
                        (folder.ID != _commonData.DatabaseAdapter.GetDraftFolderID) &&
                        (folder.ID != _commonData.DatabaseAdapter.GetDeletedFolderID) &&
                        (folder.ID != _commonData.DatabaseAdapter.GetIncomingSystemFolderID))
                    {
                        MessagesFoldersWithoutSystemFolders.Add(new MessagesFolder(folder));
                    }
                }

                SelectMessagesFolderWindow w2 = new SelectMessagesFolderWindow(MessagesFoldersWithoutSystemFolders, SelectedMessagesFolder, true,
                    "Добавить в корень", "Новая папка: выбор родительской папки");
                if (w2.ShowDialog() == true)
                {
                    MessagesFolderPropertiesWindow cim = new MessagesFolderPropertiesWindow(new MessagesFolder());
                    if (cim.ShowDialog() == true)
                    {
                        // The root choice (AllowSelectNothing together with RootSelected) becomes
                        // a null parent; otherwise the folder chosen in the picker becomes the
                        // parent.
                        _commonData.AddNewMessagesFolders(new List<MessagesFolder>() { cim.MessagesFolder }, 
                                                        (w2.AllowSelectNothing && w2.RootSelected) ? null 
                                                                                                   : w2.SelectedMessagesFolder
                                                        );


                    }
                }
            }
        }

        /// <summary>
        /// Создание новой папки сообщений в заданной родительской папке (null - в корне)
        /// </summary>
        private void AddMessagesFolder(MessagesFolder messagesFolderParent)
        {
            if (!_commonData.IsBusy)
            {
                // Skips the parent picker: the parent comes from the right-click handlers, null
                // meaning the root.
                MessagesFolderPropertiesWindow cim = new MessagesFolderPropertiesWindow(new MessagesFolder());
                if (cim.ShowDialog() == true)
                {
                    _commonData.AddNewMessagesFolders(new List<MessagesFolder>() { cim.MessagesFolder }, messagesFolderParent);
                }
            }
        }

        /// <summary>
        /// Удалить папку писем со всем содержимым
        /// </summary>
        private void RemoveMessagesFolder(MessagesFolder messagesFolder)
        {
            if (!_commonData.IsBusy)
            {
                // Removal is sent as a one-element list without a confirmation dialog here.
                _commonData.RemoveMessagesFolders(new List<MessagesFolder>() { messagesFolder });
            }
        }

        /// <summary>
        /// Редактирование папки писем
        /// </summary>
        private void EditMessagesFolder(MessagesFolder messagesFolder)
        {
            if (!_commonData.IsBusy)
            {
                // The dialog receives the live folder; the update is sent only when the dialog
                // returns true.
                MessagesFolderPropertiesWindow cim =
                    new MessagesFolderPropertiesWindow(messagesFolder);

                if (cim.ShowDialog() == true)
                {
                    _commonData.UpdateMessagesFolders(new List<MessagesFolder>() { cim.MessagesFolder });
                }
            }
        }

        /// <summary>
        /// Переместить папку писем в другую родительскую папку
        /// </summary>
        private void MoveMessagesFolder(MessagesFolder messagesFolder)
        {
            if (!_commonData.IsBusy)
            {
                ObservableCollection<MessagesFolder> MessagesFoldersCollectionWithoutSystemFolders = new ObservableCollection<MessagesFolder>();

                // Не дадим найти в качестве дочернего разделам с системными папками
                foreach (MessagesFolder folder in _commonData.MessagesFolders)
                {
                    if ((folder.ID != _commonData.DatabaseAdapter.GetIncomingFolderID) &&
                        (folder.ID != _commonData.DatabaseAdapter.GetOutgoingFolderID) &&
                        (folder.ID != _commonData.DatabaseAdapter.GetDraftFolderID) &&
                        (folder.ID != _commonData.DatabaseAdapter.GetDeletedFolderID) &&
                        (folder.ID != _commonData.DatabaseAdapter.GetIncomingSystemFolderID))
                    {

                        MessagesFoldersCollectionWithoutSystemFolders.Add(new MessagesFolder(folder));
                    }
                }

                // Исключаем перемещаемую папку из списка папок назначения
                if (messagesFolder.ParentID != -1)
                {
                    // The moving folder is taken out of the candidate list so it cannot be chosen
                    // as its own parent: from its parent's SubFolders for a nested folder, from
                    // the top level for a root folder.
                    MessagesFolder parent = CommonFunctions.GetMessagesFolderOnID(messagesFolder.ParentID,
                        MessagesFoldersCollectionWithoutSystemFolders);
                    parent.SubFolders.Remove(CommonFunctions.GetMessagesFolderOnID(messagesFolder.ID, parent.SubFolders));
                }
                else
                {
                    MessagesFoldersCollectionWithoutSystemFolders.Remove(
                        CommonFunctions.GetMessagesFolderOnID(messagesFolder.ID, MessagesFoldersCollectionWithoutSystemFolders)
                        );
                }


                SelectMessagesFolderWindow w = new SelectMessagesFolderWindow(MessagesFoldersCollectionWithoutSystemFolders,
                    messagesFolder, true, "Переместить в корень", "Перемещение папки: выбор родительской папки");
                if (w.ShowDialog() == true)
                {
                    MessagesFolder dur = new MessagesFolder(messagesFolder);
                    // When the picker returns no folder, ParentID becomes -1, the root marker; a
                    // copy carrying the new ParentID is what gets sent.
                    dur.ParentID = (w.SelectedMessagesFolder != null) ? w.SelectedMessagesFolder.ID : -1;

                    _commonData.UpdateMessagesFolders(new List<MessagesFolder>() { dur });
                }
            }
        }


        /// <summary>
        /// Показать историю письма
        /// </summary>
        /// <param name="message">Письмо, для котоого необходимо отобразить историю</param>
        private void ShowMessageHistory(Message message)
        {
            if (!_commonData.IsBusy)
            {
                // Ignored while busy; CommonData shows the history of the given message.
                _commonData.OpenMessageHistory(message);
            }
        }


        #endregion

        #region  ==       Свойства доступности операций Панели Инструментов и Контекстного меню Вкладки "Письма"       ==

        /// <summary>
        /// Доступность операций с письмом для кнопки панели инструментов
        /// </summary>
        public Boolean AddMessageEnabled
        {
            get { return _addMessageEnabled; }
            set
            {
                _addMessageEnabled = value;
                AddMessageButton.IsEnabled = value;
                MenuItemAddContact.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с письмом для кнопки панели инструментов
        /// </summary>
        public Boolean SendMessagesEnabled
        {
            get { return _sendMessagesEnabled; }
            set
            {
                _sendMessagesEnabled = value;
                // Sending has no context-menu item; only SendMessagesButton follows this flag.
                SendMessagesButton.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с письмом для кнопки панели инструментов
        /// </summary>
        public Boolean RemoveMessagesEnabled
        {
            get { return _removeMessagesEnabled; }
            set
            {
                _removeMessagesEnabled = value;
                // Removal is offered both on the toolbar and in the message list's context menu,
                // so both are switched together.
                RemoveMessageButton.IsEnabled = value;
                MenuItemRemoveMessages.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с письмом для кнопки панели инструментов
        /// </summary>
        public Boolean MoveMessagesEnabled
        {
            get { return _moveMessagesEnabled; }
            set
            {
                _moveMessagesEnabled = value;
                MoveMessagesToAnotherFolderButton.IsEnabled = value;
                MenuItemMoveMessages.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с письмом для кнопки панели инструментов
        /// </summary>
        public Boolean AnswerMessageEnabled
        {
            get { return _answerMessageEnabled; }
            set
            {
                _answerMessageEnabled = value;
                // Answering has only a toolbar button; the flag is set true on every folder
                // selection and follows the login state through LogOutEnabled.
                AnswerMessageButton.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с письмом для кнопки панели инструментов
        /// </summary>
        public Boolean ForwardMessageEnabled
        {
            get { return _forwardMessageEnabled; }
            set
            {
                _forwardMessageEnabled = value;
                ForwardMessageSplitButton.IsEnabled = value;
            }
        }


        /// <summary>
        /// Доступность операций с письмом для кнопки панели инструментов
        /// </summary>
        public Boolean EditMessageEnabled
        {
            get { return _editMessageEnabled; }
            set
            {
                _editMessageEnabled = value;
                MenuItemEditMessagesFolder.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с письмом для кнопки панели инструментов
        /// </summary>
        public Boolean GetMailEnabled
        {
            get { return _getMailEnabled; }
            set
            {
                _getMailEnabled = value;
                // Controls the manual fetch button only; automatic polling is governed by the
                // timer and the login state, not by this flag.
                GetMailButton.IsEnabled = value;
            }
        }
 
        /// <summary>
        /// Доступность операции просмотра истории письма
        /// </summary>
        public Boolean OpenMessageHistoryEnabled
        {
            get { return _openMessageHistoryEnabled; }
            set
            {
                _openMessageHistoryEnabled = value;
                OpenMessageHistoryButton.IsEnabled = value;
            }
        }





        /// <summary>
        /// Доступность операций с папками с письмами (в главном меню)
        /// </summary>
        public Boolean AddMessagesFolderEnabled
        {
            get { return _addMessagesFolderEnabled; }
            set
            {
                _addMessagesFolderEnabled = value;
                AddMessagesFolderButton.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с папками с письмами (в контекстном меню)
        /// </summary>
        public Boolean AddMessagesFolderToCurrentSubfolderEnabled
        {
            get { return _addMessagesFolderToCurrentSubfolderEnabled; }
            set
            {
                _addMessagesFolderToCurrentSubfolderEnabled = value;
                // Drives the context-menu "Добавить папку" item, whereas AddMessagesFolderEnabled
                // drives only the toolbar button.
                MenuItemAddMessagesFolder.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с папками с письмами (в главном/контекстном меню)
        /// </summary>
        public Boolean RemoveMessagesFolderEnabled
        {
            get { return _removeMessagesFolderEnabled; }
            set
            {
                _removeMessagesFolderEnabled = value;
                RemoveMessagesFolderButton.IsEnabled = value;
                MenuItemRemoveMessagesFolder.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с папками с письмами (в контекстном меню)
        /// </summary>
        public Boolean MoveMessagesFolderEnabled
        {
            get { return _moveMessagesFolderEnabled; }
            set
            {
                _moveMessagesFolderEnabled = value;
                // Moving a folder has no toolbar button here; only the context-menu item follows
                // the flag.
                MenuItemMoveMessagesFolder.IsEnabled = value;
            }
        }

        /// <summary>
        /// Доступность операций с папками с письмами (в контекстном меню)
        /// </summary>
        public Boolean EditMessagesFolderEnabled
        {
            get { return _editMessagesFolderEnabled; }
            set
            {
                _editMessagesFolderEnabled = value;
                MenuItemEditMessagesFolder.IsEnabled = value;
            }
        }

        #endregion

        #endregion
        
        #region  ==       Обработчики событий Верхнего Тулбара       ==

        /// <summary>
        /// Обработчик пункта закрытия в меню приложения
        /// </summary>
        private void RibAppMenuItem_Close_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Обработчик нажатия кнопки настроек
        /// </summary>
        private void SettingsButton_Click(Object sender, RoutedEventArgs e)
        {
            // The dialog gets the current settings and the minimum period in ticks; on
            // confirmation the returned period is clamped to that minimum again and the timer
            // restarted with it, so a full new period starts now.
            SettingsWindow sw = new SettingsWindow(_settings, MinimalGettingNewMailPeriod);
            if (sw.ShowDialog() == true)
            {
                _settings.Data.GettingNewMailPeriod = Math.Max(sw.GettingNewMailPeriod, MinimalGettingNewMailPeriod);
                UpdateTimerForGettingMail(_settings.Data.GettingNewMailPeriod);
            }
        }

        /// <summary>
        /// Обработчик смены страницы ленты: переключает соответствующую вкладку
        /// </summary>
        private void RibbonControl_OnSelectedPageChanged(object sender, RibbonPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // Maps ribbon pages to tabs by the page's Name; any other page leaves the current
                // tab unchanged.
                if (((RibbonPage)e.NewValue).Name == "RibbonTabContacts")
                {
                    TabItemAddressBook.IsSelected = true;
                }
                else if (((RibbonPage)e.NewValue).Name == "RibbonTabHome")
                {
                    TabItemLetters.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Событие изменения количества новых писем
        /// </summary>
        public event EventHandler CountNewMesssage;

        /// <summary>
        /// Будем генерировать событие при изменение коллекций входящих писем или системных писем в папке "Входящие".
        /// В обработчике события будем заполнять свойство NewMessageCount, а именно - количество новых (черных) писем в папке "Входящие".
        /// </summary>
        protected virtual void OnCountNewMesssage(object sender, EventArgs e)
        {
            // Обнуляем количество новых писем
            NewMessageCount = 0;
            // Per-folder counts are kept separately from NewMessageCount because each folder's
            // label shows only its own count.
            int countIncomingMessageFolder = 0;
            int countIncomingSystemMessageFolder = 0;

            // Определяем количество новых входящих писем
            foreach (Message mes in _commonData.IncomingMessagesFolder.Messages)
            {
                if (mes.State == MessageState.New)
                {
                    // ++ on the property reads and then writes NewMessageCount, so the total is
                    // the sum over both folders. Example: 3 new incoming and 2 new system messages
                    // give NewMessageCount 5, with folder counts 3 and 2.
                    ++NewMessageCount;
                    ++countIncomingMessageFolder;
                }
            }
            // Определяем количество новых системных писем во входящих
            foreach (Message messes in _commonData.IncomingSystemMessagesFolder.Messages)
            {
                if (messes.State == MessageState.New)
                {
                    ++NewMessageCount;
                    ++countIncomingSystemMessageFolder;
                }
            }

            // Изменяем отображаемое имя папки входящих
            ObservableCollection<MessagesFolder> treeViewMessagesFolders = treeViewMessages.ItemsSource as ObservableCollection<MessagesFolder>;
            // Only top-level tree items are renamed; before the tree is bound ItemsSource is not a
            // folder collection and the renaming is skipped.
            if (treeViewMessagesFolders != null)
            {
                foreach (MessagesFolder folder in treeViewMessagesFolders)
                {
                    if (folder.ID == _commonData.IncomingMessagesFolder.ID)
                    {
                        // The original name is cached the first time the folder is seen, before a
                        // count is appended, and every later label is built from it, so counts do
                        // not pile up: "Входящие" with 3 new becomes "Входящие (3)", with 2 new
                        // then "Входящие (2)" rather than "Входящие (3) (2)", and with 0 new plain
                        // "Входящие" again.
                        if (!folderIdsOriginalNames.ContainsKey(_commonData.IncomingMessagesFolder.ID))
                        {
                            folderIdsOriginalNames.Add(_commonData.IncomingMessagesFolder.ID, _commonData.IncomingMessagesFolder.Name);
                        }

                        folder.Name = countIncomingMessageFolder > 0 ? string.Format(folderIdsOriginalNames[folder.ID] + " ({0})", countIncomingMessageFolder.ToString()) 
                                                                     : folderIdsOriginalNames[folder.ID];
                    }
                    if (folder.ID == _commonData.IncomingSystemMessagesFolder.ID)
                    {
                        if (!folderIdsOriginalNames.ContainsKey(_commonData.IncomingSystemMessagesFolder.ID))
                        {
                            folderIdsOriginalNames.Add(_commonData.IncomingSystemMessagesFolder.ID, _commonData.IncomingSystemMessagesFolder.Name);
                        }

                        folder.Name = countIncomingSystemMessageFolder > 0 ? string.Format(folderIdsOriginalNames[folder.ID] + " ({0})", countIncomingSystemMessageFolder.ToString()) 
                                                                           : folderIdsOriginalNames[folder.ID];
                    }
                }
            }
            
            
            // The delegate is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null delegate to invoke.
            EventHandler handler = CountNewMesssage;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Исходные имена папок (без счетчика новых писем) по их идентификаторам
        /// </summary>
        private Dictionary<Int64, String> folderIdsOriginalNames = new Dictionary<Int64, String>();
        #endregion
    }
}
