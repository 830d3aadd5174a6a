/*
 * Holds the mail client's in-memory state (folder tree, address book, pending importance changes)
 * and runs user operations as a FIFO queue of Task objects, one at a time. Operations such as
 * connecting, logging in, contact and folder changes and message edits build a task with a worker
 * and call addTaskToQueue. executeNextTask starts the head task only when the current worker is
 * idle, and the task's completion event reports its result through ShowMessageEvent and starts the
 * next task. The *LocalStorage methods, UpdateData and the state-update methods change the shared
 * collections or notify subscribers directly, without the queue. GetMessage and the special-folder
 * lookups read the database adapter directly.
 */
using Velvotra.Mail.CommonData.Tasks;
using Velvotra.Mail.DatabaseAdapters;
using Velvotra.Messages.Entities.MailObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Velvotra.Mail.CommonData
{
    public class CommonData
    {
        /// <summary>
        /// Importance changes not yet written, keyed by message ID. MessagesImportanceChanged
        /// toggles entries and PerformNonImportantTasks sends them as one batch. An entry is
        /// dropped when its message is deleted from the Deleted folder or when an edited draft is
        /// saved.
        /// </summary>
        public Dictionary<long, Message> MessagesWithChangedImportance = new Dictionary<long, Message>();

        #region Делегаты
        public delegate void AuthorisaionStateUpdatedDelegate(bool loggedIn);
        public delegate void ConnectionStateUpdatedDelegate(bool connected);
        public delegate void DataUpdatedDelegate();
        public delegate void NewCountDataUpdatedDelegate();
        public delegate void ShowMessageDelegate(string text, bool IsError);
        
        #endregion

        #region События
        public event ConnectionStateUpdatedDelegate ConnectionStateUpdatedEvent;
        public event AuthorisaionStateUpdatedDelegate AuthorisaionStateUpdatedEvent;
        public event DataUpdatedDelegate DataUpdatedEvent;
        public event NewCountDataUpdatedDelegate NewCountDataUpdatedEvent;
        /// <summary>
        /// Plain delegate field set by the constructor; it reports when a task starts and when it
        /// completes, and the flag marks errors.
        /// </summary>
        public ShowMessageDelegate ShowMessageEvent;
        #endregion

        /// <summary>
        /// Tasks waiting to run, in the order they were added; only executeNextTask removes them.
        /// </summary>
        private Queue<Task> _tasksQueue;
        /// <summary>
        /// Worker of the most recently started task, replaced at each start. IsBusy reads it, so
        /// the queue advances only once that worker is idle. It starts as a fresh idle worker, so
        /// the first queued task runs at once.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        private ObservableCollection<MessagesFolder> _messagesFolders;
        private AddressBook _addressBook;
        private IDatabaseAdapter _databaseAdapter;

        /// <summary>
        /// setDefaultValues creates the empty folder collection and address book. The worker and
        /// the queue are created here and must exist before any method that queues a task is
        /// called.
        /// </summary>
        public CommonData(IDatabaseAdapter databaseAdapter, ShowMessageDelegate showMessage)
        {
            _databaseAdapter = databaseAdapter;
            ShowMessageEvent = showMessage;
            setDefaultValues();
            _backgroundWorker = new BackgroundWorker();
            _tasksQueue = new Queue<Task>();
        }

        public Dictionary<string, object> Parametrs { get; set; }

        public void Connect()
        {
            addTaskToQueue(new TaskConnect(this, new BackgroundWorker()));
        }

        public void Disconnect()
        {
            addTaskToQueue(new TaskDisconnect(this, new BackgroundWorker()));
        }

        public void LogIn(string name)
        {
            addTaskToQueue(new TaskLogin(this, new BackgroundWorker(), name));
        }

        public void LogOut()
        { 
            addTaskToQueue(new TaskLogout(this, new BackgroundWorker()));
        }

        /// <summary>
        /// Both incoming folder IDs go into the task, so when either folder lookup returns null
        /// nothing is queued.
        /// </summary>
        public void Update()
        {
            if (IncomingMessagesFolder != null && IncomingSystemMessagesFolder != null)
            {
                addTaskToQueue(new TaskUpdateData(this, new BackgroundWorker(), IncomingMessagesFolder.ID, IncomingSystemMessagesFolder.ID));
            }
        }

        public void NewContact(ContactsGroup contactsGroup)
        {
            addTaskToQueue(new TaskNewContact(this, new BackgroundWorker(), contactsGroup));
        }

        public void EditContact(ContactsGroup contactsGroupParent, Contact contactToEdit)
        {
            addTaskToQueue(new TaskEditContact(this, new BackgroundWorker(), contactsGroupParent, contactToEdit));
        }

        public void RemoveContacts(IEnumerable<Contact> contactsToRemove, ContactsGroup contactsGroupParent)
        {
            addTaskToQueue(new TaskRemoveContacts(this, new BackgroundWorker(), contactsToRemove, contactsGroupParent));
        }

        public void MoveContacts(IEnumerable<Contact> contactsToMove, ContactsGroup currentContactsGroup, ContactsGroup destinationContactsGroup)
        {
            addTaskToQueue(new TaskMoveContacts(this, new BackgroundWorker(), contactsToMove, currentContactsGroup, destinationContactsGroup));
        }

        public void AddNewContactsGroup(ContactsGroup contactsGroupToAdd, ContactsGroup contactsGroupParent)
        {
            addTaskToQueue(new TaskNewContactsGroup(this, new BackgroundWorker(), contactsGroupToAdd, contactsGroupParent));
        }

        /// <summary>
        /// The parent is looked up by ID in the local address book, so the new group lands in the
        /// locally held instance even when the passed parent is a different object with the same
        /// ID. A null parent adds a top-level group, and a parent not found locally throws.
        /// </summary>
        public void AddContactsGroupToLocalStorage(ContactsGroup contactsGroupToAdd, ContactsGroup contactsGroupParent)
        {
            if (contactsGroupParent != null)
            {
                ContactsGroup parentFromLocalStorage = CommonFunctions.GetGroupOnID(contactsGroupParent.ID, AddressBook.ContactsGroups);
                if (parentFromLocalStorage != null)
                {
                    parentFromLocalStorage.SubGroups.Add(contactsGroupToAdd);
                }
                else
                {
                    throw new Exception("Ошибка при добавлении группы контактов: отсутствует родительская группа");
                }
            }
            else
            {
                AddressBook.ContactsGroups.Add(contactsGroupToAdd);
            }
        }

        public void RemoveContactsGroup(ContactsGroup contactsGroupToRemove, ContactsGroup contactsGroupParent)
        {
            addTaskToQueue(new TaskRemoveContactsGroup(this, new BackgroundWorker(), contactsGroupToRemove, contactsGroupParent));
        }

        /// <summary>
        /// Unlike the add method, this removes from the passed parent object itself, with no lookup
        /// by ID; a null parent removes from the top level.
        /// </summary>
        public void RemoveContactsGroupFromLocalStorage(ContactsGroup contactsGroupToRemove, ContactsGroup contactsGroupParent)
        {
            if (contactsGroupParent != null)
            {
                contactsGroupParent.SubGroups.Remove(contactsGroupToRemove);
            }
            else
            {
                AddressBook.ContactsGroups.Remove(contactsGroupToRemove);
            }
        }

        public void UpdateContactsGroup(ContactsGroup contactsGroupToUpdate)
        {
            addTaskToQueue(new TaskUpdateContactsGroup(this, new BackgroundWorker(), contactsGroupToUpdate));
        }

        /// <summary>
        /// With onlyCustomFolders false, returns each folder in MessagesFolders; with true, leaves
        /// out the five special folders by comparing IDs. The result is a new list, so callers can
        /// change it without touching MessagesFolders.
        /// </summary>
        public IEnumerable<MessagesFolder> GetMessagesFolders(bool onlyCustomFolders)
        {
            List<MessagesFolder> messagesFoldersList = new List<MessagesFolder>();
            foreach (var mf in MessagesFolders)
                if (!onlyCustomFolders || (mf.ID != IncomingMessagesFolder.ID &&
                                          mf.ID != OutgoingMessagesFolder.ID &&
                                          mf.ID != DraftMessagesFolder.ID &&
                                          mf.ID != DeletedMessagesFolder.ID &&
                                          mf.ID != IncomingSystemMessagesFolder.ID))
                    messagesFoldersList.Add(mf);

            return messagesFoldersList;
        }

        public void RemoveMessages(IEnumerable<Message> messages, long messagesFolderID)
        {
            addTaskToQueue(new TaskRemoveMessages(this, new BackgroundWorker(), messages, messagesFolderID));
        }

        public void NewMessage(Message message)
        {
            addTaskToQueue(new TaskNewMessageShowDialog(this, new BackgroundWorker(), message));
        }

        public void EditMessage(long messagesFolderID, Message message)
        {
            addTaskToQueue(new TaskEditMessageShowDialog(this, new BackgroundWorker(), messagesFolderID, message));
        }

        /// <summary>
        /// The folder ID chooses between saving a new message and saving an edited draft. The draft
        /// path also passes the original message and its copy, and shouldBeSent is passed on so the
        /// save task can queue sending.
        /// </summary>
        public void MessageEditedEvent(Message messageEdited,
                                       Message messageOriginal,
                                       Message messageOriginalCopy,
                                       bool shouldBeSent,
                                       long messagesFolderID)
        {
            if (messagesFolderID == -1) // новое сообщение
            {
                addTaskToQueue(new TaskNewMessageSaveData(this, new BackgroundWorker(), messageEdited, shouldBeSent));
            }
            else // редактирование черновика
            {
                addTaskToQueue(new TaskEditMessageSaveData(this, new BackgroundWorker(), messagesFolderID, messageEdited, messageOriginal, messageOriginalCopy, shouldBeSent));
            }
        }

        /// <summary>
        /// Sets State on each given message object in memory only; no task is queued and nothing is
        /// written to the store here.
        /// </summary>
        public void ChangeSelectedMessagesStates(long MessagesFolderID, IEnumerable<Message> messages, MessageState state)
        {
            foreach (var msg in messages)
            {
                msg.State = state;
            }
        }

        /// <summary>
        /// checkConnectionAndLogin either returns true or throws, so when there is no connection or
        /// login the exception reaches the caller and no task is queued.
        /// </summary>
        public void MoveMessages(long MessagesFolderFromID, long MessagesFolderToID, IEnumerable<Message> messages)
        {
            if (checkConnectionAndLogin())
            {
                addTaskToQueue(new TaskMoveMessages(this, new BackgroundWorker(), MessagesFolderFromID, MessagesFolderToID, messages));
            }
        }

        public void SendMessages(IEnumerable<Message> msgs, long folderFromID)
        {
            addTaskToQueue(new TaskSendMessages(this, new BackgroundWorker(), msgs, folderFromID));
        }

        public void AnswerMessage(Message msgToAnswerOn)
        {
            Message msgAnswer = new Message(msgToAnswerOn);
            // The reply gets ID -1 instead of the copied ID; the original's ID is kept in ParentID
            // below.
            msgAnswer.ID = -1;
            // Each line of the original text gets a "--" prefix. For Text "Hi\r\nBye" the inner
            // expression gives "\r\n--Hi\r\n--Bye", so the header line is followed by an empty
            // line and then the quoted lines. The header reads the sender fields, so this line and
            // the recipient lines must run before those fields are blanked below.
            msgAnswer.Text = $"{ msgAnswer.Date.ToString("dd.MM.yyyy HH:mm:ss") }, { msgAnswer.FromName } ({ msgAnswer.FromRole }) из { msgAnswer.FromOrganization } пишет:\r\n" + ("\r\n" + msgAnswer.Text).Replace("\r\n", "\r\n--");
            msgAnswer.Title = $"Re: {msgAnswer.Title}";
            // The original sender becomes the only recipient of the reply.
            msgAnswer.ToIDs = new List<string> { msgAnswer.FromID };
            msgAnswer.ToNamesList = new List<string> { msgAnswer.FromName };
            msgAnswer.FromRole = "";
            msgAnswer.FromOrganization = "";
            msgAnswer.FromName = "";
            msgAnswer.FromID = "";
            msgAnswer.ParentID = msgToAnswerOn.ID;
            msgAnswer.TypeOfChild = TypeOfMessage.Answer;

            NewMessage(msgAnswer);
        }

        /// <summary>
        /// withSignatures true keeps title and text as they are and only sets the type; false adds
        /// a quoted heading and a "Fwd: " prefix. Both paths clear recipients, sender fields and
        /// SubMessages, and link the original through ParentID.
        /// </summary>
        public void ForwardMessage(Message msgToForward, bool withSignatures)
        {
            Message msgForward = new Message(msgToForward);
            msgForward.ID = -1;

            if (withSignatures)
            {
                msgForward.TypeOfChild = TypeOfMessage.ForwardSubscribed;
            }
            else
            {
                // The heading is built from the copy's sender and recipient fields, which are
                // cleared below, so it must come first. It starts with three line breaks, and two
                // more separate it from the original text.
                string headingText = "\r\n" +
                                     "\r\n" +
                                     "\r\n" +
                                     "---- Исходное сообщение ----\r\n" +
                                     $"Тема: {msgForward.Title}\r\n" +
                                     $"Дата: {msgForward.Date.ToString("dd.MM.yyyy HH:mm:ss")}\r\n" +
                                     $"От: {msgForward.FromName}, {msgForward.FromOrganization}, {msgForward.FromRole}\r\n" +
                                     $"Кому: {msgForward.ToNames}\r\n";
                msgForward.Text = headingText + "\r\n\r\n" + msgForward.Text;
                msgForward.Title = $"Fwd: {msgForward.Title}";
                msgForward.TypeOfChild = TypeOfMessage.Forward;
            }

            msgForward.ToIDs.Clear();
            msgForward.ToNamesList.Clear();
            msgForward.ToNames = "";
            msgForward.FromRole = "";
            msgForward.FromOrganization = "";
            msgForward.FromName = "";
            msgForward.FromID = "";
            msgForward.ParentID = msgToForward.ID;
            msgForward.SubMessages.Clear();

            NewMessage(msgForward);
        }

        public void LoadHeaders(long messagesFolderID)
        {
            addTaskToQueue(new TaskLoadHeaders(this, new BackgroundWorker(), messagesFolderID));
        }

        /// <summary>
        /// Reads directly from the adapter on the calling thread, bypassing the task queue.
        /// </summary>
        public Message GetMessage(long messageID)
        {
            return _databaseAdapter.GetMessage(messageID);
        }

        /// <summary>
        /// Subscribes to the folder's deletion event before adding it, as UpdateData does, so
        /// deletions from this folder reach Messages_MessageDeleted.
        /// </summary>
        public void AddMessagesFolder(MessagesFolder mf)
        {
            mf.MessageDeletedEvent += new MessagesFolder.MessageDeletedHandler(Messages_MessageDeleted);
            MessagesFolders.Add(mf);
        }

        public void AddNewMessagesFolders(IEnumerable<MessagesFolder> messagesFoldersToAdd, MessagesFolder messagesFolderParent)
        {
            addTaskToQueue(new TaskNewFolders(this, _backgroundWorker, messagesFoldersToAdd, messagesFolderParent));
        }

        public void RemoveMessagesFolders(IEnumerable<MessagesFolder> messagesFolders)
        {
            addTaskToQueue(new TaskRemoveFolders(this, _backgroundWorker, messagesFolders));
        }

        public void OpenMessageHistory(Message message)
        {
            addTaskToQueue(new TaskShowMessageHistory(this, _backgroundWorker, message));
        }

        public void UpdateMessagesFolders(IEnumerable<MessagesFolder> messagesFolders)
        {
            addTaskToQueue(new TaskUpdateMessagesFolders(this, _backgroundWorker, messagesFolders));
        }

        /// <summary>
        /// Follows the same rules as AddContactsGroupToLocalStorage: the parent is looked up by ID
        /// among _messagesFolders, a parent not found throws, and a null parent adds each folder at
        /// the top level.
        /// </summary>
        public void AddMessagesFoldersToLocalStorage(IEnumerable<MessagesFolder> messagesFoldersToAdd, MessagesFolder messagesFolderParent)
        {
            if (messagesFolderParent != null)
            {
                MessagesFolder parentFromLocalStorage = CommonFunctions.GetMessagesFolderOnID(messagesFolderParent.ID, _messagesFolders);
                if (parentFromLocalStorage != null)
                {
                    foreach (var mf in messagesFoldersToAdd)
                    {
                        parentFromLocalStorage.SubFolders.Add(mf);
                    }
                }
                else
                {
                    throw new Exception("Ошибка при добавлении папок с сообщениями: отсутствует родительская папка");
                }
            }
            else
            {
                foreach (var mf in messagesFoldersToAdd)
                {
                    _messagesFolders.Add(mf);
                }
            }
        }

        public void RemoveMessagesFolderFromLocalStorage(MessagesFolder messagesFolderToRemove, MessagesFolder messagesFolderParent)
        {
            if (messagesFolderParent != null)
            {
                messagesFolderParent.SubFolders.Remove(messagesFolderToRemove);
            }
            else
            {
                _messagesFolders.Remove(messagesFolderToRemove);
            }
        }

        /// <summary>
        /// Toggles each message. One absent from the dictionary is added and one present is
        /// removed, so two changes cancel out. A second change to message 5 before the next flush
        /// removes it, and no update is written for it. The same ID appearing twice in one call
        /// also toggles twice.
        /// </summary>
        public void MessagesImportanceChanged(IEnumerable<Message> messages)
        {
            foreach (var msg in messages)
            {
                if (MessagesWithChangedImportance.ContainsKey(msg.ID))
                {
                    MessagesWithChangedImportance.Remove(msg.ID);
                }
                else
                {
                    MessagesWithChangedImportance.Add(msg.ID, msg);
                }
            }
        }

        /// <summary>
        /// Requires a connection and a login, and throws otherwise. It replaces MessagesFolders
        /// with a new collection filled from the adapter and attaches the deletion handler to each
        /// folder. Because the collection object is replaced, anything still holding the previous
        /// collection keeps the old one.
        /// </summary>
        public void UpdateData()
        {
            if (checkConnectionAndLogin())
            {
                MessagesFolders = new ObservableCollection<MessagesFolder>();

                foreach (var folder in _databaseAdapter.GetFolders())
                {
                    folder.MessageDeletedEvent += new MessagesFolder.MessageDeletedHandler(Messages_MessageDeleted);
                    MessagesFolders.Add(folder);
                }
            }
        }

        /// <summary>
        /// Flushes pending importance changes as one TaskUpdateMessages. The task gets its own list
        /// of the values, and the field is replaced by an empty dictionary so later changes start a
        /// new batch.
        /// </summary>
        public void PerformNonImportantTasks()
        {
            if (MessagesWithChangedImportance.Count > 0)
            {
                addTaskToQueue(new TaskUpdateMessages(this, new BackgroundWorker(), new List<Message>(MessagesWithChangedImportance.Values)));
                MessagesWithChangedImportance = new Dictionary<long, Message>();
            }
        }

        #region Getters
        /// <summary>
        /// True while the worker of the most recently started task is running; executeNextTask
        /// starts nothing while it is true.
        /// </summary>
        public bool IsBusy
        {
            get { return _backgroundWorker.IsBusy; }
        }

        public IDatabaseAdapter DatabaseAdapter
        {
            get { return _databaseAdapter; }
        }

        /// <summary>
        /// Each special-folder getter looks the folder up by the adapter's ID in _messagesFolders
        /// at every access, so the result follows UpdateData and the local add and remove methods
        /// without caching.
        /// </summary>
        public MessagesFolder IncomingMessagesFolder
        {
            get { return CommonFunctions.GetMessagesFolderOnID(_databaseAdapter.GetIncomingFolderID, _messagesFolders); }
            set { CommonFunctions.GetMessagesFolderOnID(_databaseAdapter.GetIncomingFolderID, _messagesFolders); }
        }

        public MessagesFolder IncomingSystemMessagesFolder
        {
            get
            {
                return CommonFunctions.GetMessagesFolderOnID(_databaseAdapter.GetIncomingSystemFolderID, _messagesFolders);
            }

            set { CommonFunctions.GetMessagesFolderOnID(_databaseAdapter.GetIncomingSystemFolderID, _messagesFolders); }
        }

        public MessagesFolder OutgoingMessagesFolder
        {
            get { return CommonFunctions.GetMessagesFolderOnID(_databaseAdapter.GetOutgoingFolderID, _messagesFolders); }
            set { CommonFunctions.GetMessagesFolderOnID(_databaseAdapter.GetOutgoingFolderID, _messagesFolders); }
        }

        public MessagesFolder DraftMessagesFolder
        {
            get { return CommonFunctions.GetMessagesFolderOnID(_databaseAdapter.GetDraftFolderID, _messagesFolders); }
            set { CommonFunctions.GetMessagesFolderOnID(_databaseAdapter.GetDraftFolderID, _messagesFolders); }
        }

        public MessagesFolder DeletedMessagesFolder
        {
            get { return CommonFunctions.GetMessagesFolderOnID(_databaseAdapter.GetDeletedFolderID, _messagesFolders); }
            set { CommonFunctions.GetMessagesFolderOnID(_databaseAdapter.GetDeletedFolderID, _messagesFolders); }
        }

        public ObservableCollection<MessagesFolder> MessagesFolders
        {
            get { return _messagesFolders; }
            set { _messagesFolders = value; }
        }

        public AddressBook AddressBook
        {
            get { return _addressBook; }
            set { _addressBook = value; }
        }

        public bool Connected
        {
            get { return _databaseAdapter.Connected; }
        }

        public bool LoggedIn
        {
            get { return _databaseAdapter.LoggedIn; }
        }
        #endregion

        #region Обновление статуса
        /// <summary>
        /// Passes the adapter's current Connected value to subscribers.
        /// </summary>
        public void ConnectionStateUpdated()
        {
            ConnectionStateUpdatedEvent(Connected);
        }

        /// <summary>
        /// On logout, setDefaultValues empties the folders and the address book before subscribers
        /// are told, so handlers already see empty data.
        /// </summary>
        public void AuthorisaionStateUpdated()
        {
            if (!LoggedIn)
            {
                setDefaultValues();
            }
            AuthorisaionStateUpdatedEvent(LoggedIn);
        }

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        public void DataUpdated()
        {
            if (DataUpdatedEvent != null) { DataUpdatedEvent(); }
        }

        public void NewCountDataUpdated()
        {
            if (NewCountDataUpdatedEvent != null) { NewCountDataUpdatedEvent(); }
        }

        /// <summary>
        /// Runs for each folder added through AddMessagesFolder or UpdateData. A message deleted
        /// from the Deleted folder is gone, so its pending importance change is dropped; a message
        /// deleted from any other folder is added to the Deleted folder.
        /// </summary>
        private void Messages_MessageDeleted(object sender, MessageDeletedEventArgs e)
        {
            if (e.MessagesFolderID == DeletedMessagesFolder.ID)
            {
                if (MessagesWithChangedImportance.ContainsKey(e.MessageDeleted.ID))
                {
                    MessagesWithChangedImportance.Remove(e.MessageDeleted.ID);
                }
            }
            else
            {
                DeletedMessagesFolder.AddMessages(new List<Message> { e.MessageDeleted });
            }
        }
        #endregion

        #region Вспомогательные методы
        /// <summary>
        /// Returns true only when connected and logged in, and throws otherwise. The connection is
        /// checked first, so a disconnected adapter reports that instead of the login state.
        /// </summary>
        bool checkConnectionAndLogin()
        {
            if (Connected)
            {
                if (LoggedIn)
                {
                    return true;
                }
                else
                {
                    throw new Exception("Вход в систему не осуществлён.");
                }
            }
            else
            {
                throw new Exception("Отсутствует подключение к хранилищу данных.");
            }
        }

        /// <summary>
        /// Clears existing collections in place instead of replacing them, so anything already
        /// holding MessagesFolders or the address book's groups sees them empty. On the first call,
        /// from the constructor, they are created.
        /// </summary>
        void setDefaultValues()
        {
            if (MessagesFolders == null)
            {
                MessagesFolders = new ObservableCollection<MessagesFolder>();
            }
            else
            {
                MessagesFolders.Clear();
            }

            if (AddressBook == null)
            {
                AddressBook = new AddressBook();
            }
            else
            {
                AddressBook.ContactsGroups.Clear();
            }
        }

        /// <summary>
        /// Enqueues the task and then tries to start one. If nothing is running, the task starts
        /// now; otherwise it waits for task_TaskCompletedEvent. A task queued from a running task's
        /// worker, such as SendMessages from a save task, therefore waits at least until that task
        /// finishes.
        /// </summary>
        void addTaskToQueue(Task task)
        {
            _tasksQueue.Enqueue(task);
            executeNextTask();
        }

        /// <summary>
        /// Starts the head task if the current worker is idle. The completion handler is attached
        /// before Execute so completion cannot be missed, and _backgroundWorker switches to the
        /// task's worker so IsBusy tracks this task. A null entry throws, and its message gives the
        /// count taken after the dequeue, that is, the entries still waiting.
        /// </summary>
        void executeNextTask()
        {
            if (!IsBusy && _tasksQueue.Count > 0)
            {
                Task task = _tasksQueue.Dequeue();
                if (task == null)
                {
                    throw new Exception($"В очереди заданий пустое задание. Всего заданий в очереди: {_tasksQueue.Count}.");
                }
                else
                {
                    task.TaskCompletedEvent += task_TaskCompletedEvent;
                    _backgroundWorker = task.BackgroundWorker;
                    task.Execute();
                    ShowMessageEvent($"Выполняется операция \"{task.GetDescription()}\".", false);
                }
            }
        }

        /// <summary>
        /// Shows the finished task's message and error flag, then starts the next task; this keeps
        /// the queue moving once a task is running.
        /// </summary>
        void task_TaskCompletedEvent(object sender, TaskCompletedEventArgs e)
        {
            ShowMessageEvent(e.Message, e.WasError);
            executeNextTask();
        }
        #endregion
    }
}
