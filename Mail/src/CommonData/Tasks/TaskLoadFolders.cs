using System.ComponentModel;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Загрузить папки с сообщениями
    /// </summary>
    internal class TaskLoadFolders : Task
    {
        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            public TaskLoadFolders(CommonData commonData, BackgroundWorker backgroundWorker)
            {
                // No extra state; folders are read fresh from the store each run.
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
            // Top-level folders only; subfolders are not walked here, unlike TaskLogin.
            System.Collections.Generic.IEnumerable<MessagesFolder> folders = CommonData.DatabaseAdapter.GetFolders();
            foreach (MessagesFolder mf in folders)
            {
                // Called from the worker thread, and adds to whatever folders are already held, so
                // running twice may duplicate them.
                _commonData.AddMessagesFolder(mf);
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
            return "Загрузка папок";
        }
        #endregion
    }
}
