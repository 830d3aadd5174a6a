using System.ComponentModel;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Загрузить папки с сообщениями
    /// </summary>
    internal class TaskLoadFoldersWithHeaders : Task
    {
        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            public TaskLoadFoldersWithHeaders(CommonData commonData, BackgroundWorker backgroundWorker)
            {
                // No extra state; folders and headers are read fresh each run.
                assign(backgroundWorker, commonData);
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
            // Only the returned folders get headers; subfolders are not walked here.
            System.Collections.Generic.IEnumerable<MessagesFolder> folders = CommonData.DatabaseAdapter.GetFolders();
            foreach (MessagesFolder mf in folders)
            {
                // The folder must be added first so the lookup on the next line can find it by ID.
                _commonData.AddMessagesFolder(mf);
                // Headers go into the stored instance found by ID, not into mf, in case they
                // differ.
                CommonFunctions.GetMessagesFolderOnID(mf.ID, _commonData.MessagesFolders).Messages = new System.Collections.ObjectModel.ObservableCollection<Message>(_commonData.DatabaseAdapter.GetHeaders(mf.ID));
            }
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
            return "Загрузка папок с сообщениями";
        }
        #endregion
    }
}
