using System;

using System.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Зарегистрировать пользователя в хранилище данных
    /// </summary>
    internal class TaskLogin : Task
    {
        #region ВРЕМЕННЫЕ ДАННЫЕ
        /// <summary>
        /// Для синхронизации в потоке, всписывающем папки в наборы папок
        /// </summary>
        private bool _addMessagesFolders;
        #endregion


        #region ДАННЫЕ TASK'А
        /// <summary>
        /// Имя пользователя, которое нужно указать в хранилище данных 
        /// </summary>
        private string _name;
        #endregion

        
        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="name">Имя пользователя, которое нужно указать в хранилище данных</param>
            public TaskLogin(CommonData commonData, BackgroundWorker backgroundWorker, string name)
            {
                // The name is only used in DoWork, after the connection check.
                assign(backgroundWorker, commonData);
                _name = name;
            }
            #endregion
        #endregion


        #region ПЕРЕОПРЕДЕЛЕНИЕ
        /// <summary>
        /// Выполняет операцию в отдельном потоке
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Without a connection the task fails with an error instead of attempting to log in.
            if (_commonData.Connected) // если программа подключена к хранилищу данных
            {
                // Already logged in: the task returns quietly and still reports completion without
                // refreshing folders.
                if (!_commonData.LoggedIn) // если пользователь ещё не выполнял вход в систему
                {
                    // A false result is reported to the user as a bad login.
                    if (_commonData.DatabaseAdapter.LogIn(_name)) // если регистрация успешна
                    {
                        // Reset before reporting so the wait below cannot pass on a value left by
                        // a previous run.
                        _addMessagesFolders = false;
                        // Code 20 loads folders on the starting thread, where the folder
                        // collections are populated.
                        BackgroundWorker.ReportProgress(20);

                        // ждём, пока будут загружены все сообщения в наборы папок
                        while (!_addMessagesFolders)
                            Thread.Sleep(100);

                        // после того, как загрузка папок будет окончена - загружаем адресную книгу
                        _commonData.AddressBook = _commonData.DatabaseAdapter.LoadAddressBook();
                        
                        // Sent only after folders and address book are both loaded, so listeners
                        // see a full state.
                        _backgroundWorker.ReportProgress(10);
                    }
                    else throw new Exception("Неверный логин.");
                }
                else 
                    return;
            }
            else
                throw new Exception("Отсутствует подключение к хранилищу данных.");
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Code 10 comes last, after all data is in place.
            if (e.ProgressPercentage == 10) // всё нормально
                _commonData.AuthorisaionStateUpdated();
            else if (e.ProgressPercentage == 20) // нужно загрузить список папок
            {
                // Runs on the starting thread, so the window stays blocked while folders and
                // headers load.
                System.Collections.Generic.IEnumerable<MessagesFolder> folders = CommonData.DatabaseAdapter.GetFolders();
                foreach (MessagesFolder mf in folders)
                {
                    _commonData.AddMessagesFolder(mf);
                    // Loads headers for this folder and its subfolders recursively.
                    loadMessages(mf);
                }
                // Set only after every folder is loaded, releasing the waiting worker.
                _addMessagesFolders = true;
                _commonData.NewCountDataUpdated();
            }
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
             // Shown to the user in completion and error messages.
             return "Вход в систему";
        }
        #endregion


        /// <summary>
        /// Fills headers depth-first; each folder's ID must already be known to MessagesFolders.
        /// </summary>
        private void loadMessages(MessagesFolder messagesFolder)
        {
            CommonFunctions.GetMessagesFolderOnID(messagesFolder.ID, _commonData.MessagesFolders).Messages = new ObservableCollection<Message>(_commonData.DatabaseAdapter.GetHeaders(messagesFolder.ID));

            foreach (MessagesFolder sf in messagesFolder.SubFolders)
                loadMessages(sf);
        }
    }
}
