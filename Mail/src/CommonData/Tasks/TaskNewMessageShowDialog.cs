using Velvotra.Messages.Entities.MailObjects;
using System.ComponentModel;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Opens the dialog for a new message, optionally prefilled from a given message.
    /// </summary>
    internal class TaskNewMessageShowDialog : Task
    {
        #region ДАННЫЕ TASK'А
        /// <summary>
        /// Новое сообщение, которое будет отправлено (при сохранении в черновики не учитывается)
        /// </summary>
        private Message _newMessage = new Message();
        #endregion


        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="commonData">Данные о клиенте почты</param>
            /// <param name="backgroundWorker">Поток</param>
            /// <param name="message">Новое сообщение, которое будет отправлено (при сохранении в черновики не учитывается)</param>
            public TaskNewMessageShowDialog(CommonData commonData, BackgroundWorker backgroundWorker, Message message)
            {
                // Must run first so the worker is ready before the message is set.
                assign(backgroundWorker, commonData);
                // With null the blank field initializer is kept; otherwise a copy is used so the
                // caller's message is not edited.
                if (message != null) 
                    _newMessage = new Message(message);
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
            // No store work here; the worker only hands off to the starting thread to show the
            // dialog.
            BackgroundWorker.ReportProgress(10);
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the starting thread, where the dialog can be created.
            if (e.ProgressPercentage == 10) // нужно показать диалоговое окно нового сообщения
            {
                // The new message starts as READ with its first-read date set to now.
                _newMessage.State = MessageState.Read;
                _newMessage.DateOfFirstRead = CommonFunctions.GetCurrentDateAndTime();
                // The same instance is passed as edit, original and snapshot; it is opened as a
                // draft that can be sent but not answered or forwarded, with folder ID -1.
                CommonFunctions.EditMessage(_newMessage, _newMessage, _newMessage, true, _commonData.AddressBook, _commonData, new Velvotra.Mail.Windows.MessageEditingWindow.MessageEditedDelegate(this.CommonData.MessageEditedEvent), 
                    true, false, false, -1);
            }
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user in completion and error messages.
            return "Добавление нового сообщения: диалог";
        }
        #endregion
    }
}
