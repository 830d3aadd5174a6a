using Velvotra.Messages.Entities.MailObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Loads a message's full content, marks it read if new, then opens the editing dialog on the
    /// starting thread.
    /// </summary>
    internal class TaskEditMessageShowDialog : Task
    {
        #region ДАННЫЕ TASK'А
        /// <summary>
        /// ID папки, с которой открыто редактируемое сообщение
        /// </summary>
        private long _messagesFolderID;

        /// <summary>
        /// Сообщение, которое необходимо редактировать - его копии
        /// </summary>
        private Message _messageOriginal;
        /// <summary>
        /// Snapshot of the original, taken again after the full content loads, passed to the dialog
        /// alongside the original.
        /// </summary>
        private Message _messageOriginalCopy;
        #endregion


        #region ВРЕМЕННЫЕ ДАННЫЕ
        /// <summary>
        /// Копия того сообщения, которое необходимо редактировать
        /// </summary>
        private Message _messageToEdit;
        #endregion


        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="commonData">Данные о клиенте почты</param>
            /// <param name="backgroundWorker">Поток</param>
            /// <param name="messagesFolderID">ID папки, с которой открыто редактируемое сообщение</param>
            /// <param name="message">Сообщение, которое необходимо редактировать</param>
            public TaskEditMessageShowDialog(CommonData commonData, BackgroundWorker backgroundWorker, long messagesFolderID, Message message)
            {
                // Two copies are made so the dialog edits a separate instance from the one held in
                // the folder.
                assign(backgroundWorker, commonData);
                _messagesFolderID = messagesFolderID;
                _messageOriginal = message;
                _messageOriginalCopy = new Message(message);
                _messageToEdit = new Message(message);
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
            // The header lacks signatures, attachments and text; they are fetched here from the
            // store.
            Message messageCopy = CommonData.DatabaseAdapter.GetMessage(_messageOriginal.ID);
            _messageToEdit.Signatures = new List<Signature>(messageCopy.Signatures);
            _messageToEdit.Attachments = new List<Attachment>(messageCopy.Attachments);
            // string.Copy gives the editable copy and the original separate string instances.
            _messageToEdit.Text = string.Copy(messageCopy.Text);
            _messageOriginal.Signatures = new List<Signature>(messageCopy.Signatures);
            _messageOriginal.Attachments = new List<Attachment>(messageCopy.Attachments);
            _messageOriginal.Text = string.Copy(messageCopy.Text);
            // Taken after the content is filled so the snapshot includes it.
            _messageOriginalCopy = new Message(_messageOriginal);

            // Only NEW messages are marked read; others open without a store write.
            if (_messageToEdit.State == MessageState.New) // если не прочитано
            {
                _messageToEdit.State = MessageState.Read;
                // An existing first-read date is kept.
                if (!_messageToEdit.DateOfFirstRead.HasValue)
                    _messageToEdit.DateOfFirstRead = CommonFunctions.GetCurrentDateAndTime();
                // Saved before the original is changed, so a failed save leaves the original
                // unread.
                if (!CommonData.DatabaseAdapter.UpdateMessages(new List<Message>() { _messageToEdit })) // сохраняем обновлённое сообщение
                {
                    // The edit copy is reset to the freshly loaded message before the error is
                    // raised.
                    _messageToEdit = messageCopy;
                    throw new Exception("Произошла ошибка в хранилище данных при обновлении сообщения.");
                }
                // Copied only after the store accepted the change.
                _messageOriginal.DateOfFirstRead = _messageToEdit.DateOfFirstRead;
                _messageOriginal.State = MessageState.Read;
            }

            // Code 10 opens the dialog on the starting thread.
            BackgroundWorker.ReportProgress(10);
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the starting thread, where the window can be created.
            if (e.ProgressPercentage == 10) // возможно, передать дальше
            {
                // The dialog is flagged as a draft only when opened from the draft folder; send,
                // answer and forward are allowed per the current user's login.
                CommonFunctions.EditMessage(_messageToEdit, _messageOriginal, _messageOriginalCopy, _messagesFolderID == CommonData.DraftMessagesFolder.ID, CommonData.AddressBook, CommonData, new Velvotra.Mail.Windows.MessageEditingWindow.MessageEditedDelegate(CommonData.MessageEditedEvent),
                    _messageToEdit.CanBeSend(CommonData.DatabaseAdapter.UserLogin), _messageToEdit.CanBeAnswered(CommonData.DatabaseAdapter.UserLogin), _messageToEdit.CanBeForwarded(CommonData.DatabaseAdapter.UserLogin), _messagesFolderID);

                // Refreshes unread counts, since the message may have just been marked read.
                CommonData.NewCountDataUpdated();
            }
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user in completion and error messages.
            return "Редактирование сообщения: диалог";
        }
        #endregion
    }
}
