using System.ComponentModel;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Загрузить сообщения из определённой папки
    /// </summary>
    internal class TaskLoadHeaders : Task
    {
        #region ДАННЫЕ TASK'А
        /// <summary>
        /// ID папки, из которой нужно загрузить сообщения
        /// </summary>
        private long _messagesFolderID;
        #endregion


        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="commonData">Данные о клиенте почты</param>
            /// <param name="backgroundWorker">Поток</param>
            /// <param name="messagesFolderID">ID папки, из которой нужно загрузить сообщения</param>
            public TaskLoadHeaders(CommonData commonData, BackgroundWorker backgroundWorker, long messagesFolderID)
            {
                // The folder ID must already exist in MessagesFolders when DoWork runs.
                assign(backgroundWorker, commonData);
                _messagesFolderID = messagesFolderID;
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
            // Replaces the whole collection rather than merging, so any view bound to the old
            // collection must rebind.
            CommonFunctions.GetMessagesFolderOnID(_messagesFolderID, _commonData.MessagesFolders).Messages = new System.Collections.ObjectModel.ObservableCollection<Message>(_commonData.DatabaseAdapter.GetHeaders(_messagesFolderID));
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        { }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user in completion and error messages.
            return "Загрузка сообщений";
        }
        #endregion
    }
}
