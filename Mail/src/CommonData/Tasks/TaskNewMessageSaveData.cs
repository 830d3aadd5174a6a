using Velvotra.Messages.Entities.MailObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Saves a new message to the store, adds it to the draft folder, and optionally sends it
    /// afterward.
    /// </summary>
    internal class TaskNewMessageSaveData : Task
    {
        #region ДАННЫЕ TASK'А
        /// <summary>
        /// Сообщение добавлено в папку черновиков
        /// </summary>
        private bool _messageAdded;

        /// <summary>
        /// Нужно ли отправить сообщение
        /// </summary>
        private bool _shouldBeSent;

        /// <summary>
        /// Новое сообщение, которое необходимо сохранить
        /// </summary>
        private Message _newMessage;
        #endregion


        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="commonData">Данные о клиенте почты</param>
            /// <param name="backgroundWorker">Поток</param>
            /// <param name="messageEdited">Новое сообщение, которое необходимо сохранить</param>
            /// <param name="shouldBeSent">Нужно ли отправить сообщение</param>
            public TaskNewMessageSaveData(CommonData commonData, BackgroundWorker backgroundWorker, Message messageEdited, bool shouldBeSent)
            {
                // Must run first so the worker is ready before the message is set.
                assign(backgroundWorker, commonData);
                _shouldBeSent = shouldBeSent;
                // Stored by reference; this same instance is added to the draft folder and sent.
                _newMessage = messageEdited;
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
            // Always true, so the branch below always runs.
            bool dialogIsOK = true;

            if (dialogIsOK) // если не было нажатия кнопки отмены в диалоге редактирования - обрабатываем сообщение
            {
                // The store is written first; the draft folder is updated only on success.
                if (this.CommonData.DatabaseAdapter.AddNewMessages(new List<Message>() { _newMessage }))
                {
                    // Reset before reporting so a value from an earlier run cannot end the wait
                    // early.
                    _messageAdded = false;
                    BackgroundWorker.ReportProgress(10);

                    // Polls every 100 ms while the starting thread adds the message to the draft
                    // folder.
                    while (!_messageAdded) // ждём, пока сообщение будет добавлено в хранилище
                        Thread.Sleep(100);

                    // Sending happens on the worker thread and only after the message is in the
                    // draft folder.
                    if (_shouldBeSent)
                        this.CommonData.SendMessages(new List<Message>() { _newMessage }, this.CommonData.DraftMessagesFolder.ID);
                }
                else
                    throw new Exception("При сохранении нового сообщения произошла ошибка в хранилище данных.");
            }
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reached only after the store accepted the message.
            if (e.ProgressPercentage == 10) // сообщение добавлено в хранилище
            {
                // Draft folder Messages is changed on the starting thread to suit bound views.
                this.CommonData.DraftMessagesFolder.Messages.Add(_newMessage);
                // Set after the add, releasing the waiting worker.
                _messageAdded = true;
            }
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user in completion and error messages.
            return "Добавление нового сообщения: взаимодействие с хранилищем данных";
        }
        #endregion
    }
}
