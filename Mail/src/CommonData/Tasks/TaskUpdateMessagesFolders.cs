using System.Collections.Generic;

using System.ComponentModel;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Обновить папки с сообщениями
    /// </summary>
    internal class TaskUpdateMessagesFolders : Task
    {
        #region ДАННЫЕ TASK'А
        /// <summary>
        /// папки с сообщениями, которые нужно обновить
        /// </summary>
        private IEnumerable<MessagesFolder> _messagesFoldersToUpdate;
        #endregion


        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="messagesFoldersToUpdate">папки с сообщениями, которые нужно обновить</param>
            public TaskUpdateMessagesFolders(CommonData commonData, BackgroundWorker backgroundWorker, IEnumerable<MessagesFolder> messagesFoldersToUpdate)
            {
                // The sequence is kept as given; it is read again on the starting thread after the
                // store update.
                assign(backgroundWorker, commonData);
                // Not copied, so the caller must not change the sequence before the task
                // completes.
                _messagesFoldersToUpdate = messagesFoldersToUpdate;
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
            // On a false result the task completes with an error.
            if (_commonData.DatabaseAdapter.UpdateMessagesFolders(_messagesFoldersToUpdate))
                _backgroundWorker.ReportProgress(10);
            else
                throw StorageError();
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reached only after the store accepted the update.
            if (e.ProgressPercentage == 10) // нужно обновить папки с сообщениями
            {
                foreach (MessagesFolder mf in _messagesFoldersToUpdate)
                {
                    // The held folder is looked up by ID; mf is the updated version from the
                    // caller.
                    MessagesFolder currentMF = CommonFunctions.GetMessagesFolderOnID(mf.ID, _commonData.MessagesFolders);

                    // ParentID -1 marks a top-level folder held directly in MessagesFolders.
                    if (currentMF.ParentID != -1) // если есть предок
                        CommonFunctions.GetMessagesFolderOnID(currentMF.ParentID, _commonData.MessagesFolders).SubFolders.Remove(currentMF);
                    else
                        _commonData.MessagesFolders.Remove(currentMF);

                    // The new parent must already be held, or the lookup fails.
                    if (mf.ParentID != -1)
                        CommonFunctions.GetMessagesFolderOnID(mf.ParentID, _commonData.MessagesFolders).SubFolders.Add(currentMF);
                    else
                        _commonData.MessagesFolders.Add(currentMF);

                    // Name and parent are copied onto the old instance after it has been detached,
                    // so references to it see the new values.
                    currentMF.Name = mf.Name;
                    currentMF.ParentID = mf.ParentID;
                }
            }
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user in completion and error messages.
            return "Обновление папок с сообщениями";
        }
        #endregion
    }
}
