using System.ComponentModel;
using System.Collections.ObjectModel;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Обновление данных
    /// </summary>
    class TaskUpdateData : Task
    {
        #region ДАННЫЕ TASK'А
        /// <summary>
        /// ID папки со входящими сообщениями в пространстве имён MessagesFolder
        /// </summary>
        private long _incomingMessagesFolderID;

        /// <summary>
        /// ID папки с системными входящими сообщениями в пространстве имён MessagesFolder
        /// </summary>
        private long _incomingSystemMessagesFolderID;
        #endregion


        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="commonData">Данные о клиенте почты</param>
            /// <param name="backgroundWorker">Поток</param>
            /// <param name="incomingMessagesFolderID">ID папки со входящими сообщениями в пространстве имён MessagesFolder</param>
            /// <param name="incomingSystemMessagesFolderID">ID папки с системными входящими сообщениями в пространстве имён MessagesFolder</param>
            public TaskUpdateData(CommonData commonData, BackgroundWorker backgroundWorker, long incomingMessagesFolderID, long incomingSystemMessagesFolderID)
            {
                // Both folder IDs must exist in MessagesFolders when DoWork runs.
                assign(backgroundWorker, commonData);
                _incomingSystemMessagesFolderID = incomingSystemMessagesFolderID;
                _incomingMessagesFolderID = incomingMessagesFolderID;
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
            // Each folder's whole collection is replaced; a missing ID makes the lookup fail and
            // the task reports an error.
            CommonFunctions.GetMessagesFolderOnID(_incomingMessagesFolderID, _commonData.MessagesFolders).Messages = 
                new ObservableCollection<Message>(_commonData.DatabaseAdapter.GetHeaders(_incomingMessagesFolderID));
            CommonFunctions.GetMessagesFolderOnID(_incomingSystemMessagesFolderID, _commonData.MessagesFolders).Messages =
                new ObservableCollection<Message>(_commonData.DatabaseAdapter.GetHeaders(_incomingSystemMessagesFolderID));

            // Sent only after both folders are reloaded, so listeners see both updates together.
            _backgroundWorker.ReportProgress(10);
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the starting thread, where listeners can refresh windows.
            if (e.ProgressPercentage == 10) // данные загружены
            {
                _commonData.DataUpdated();
                // Refreshes unread counts after the general data update.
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
            return "Обновление данных";
        }
        #endregion
    }
}
