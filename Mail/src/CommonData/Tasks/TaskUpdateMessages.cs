using System;
using System.Collections.Generic;

using System.ComponentModel;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Обновить сообщения, используя список туда отправленных (в списке все сообщения не должны иметь общих указателей с теми экземплярами сообщений, которые хранятся в памяти программы - иначе сообщения будут обновляться некорректно!)
    /// </summary>
    internal class TaskUpdateMessages : Task
    {
        #region ДАННЫЕ TASK'А
        /// <summary>
        /// сообщения, которые нужно обновить
        /// </summary>
        private IEnumerable<Message> _messagesToUpdate;
        #endregion


        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="messagesToUpdate">Список с сообщениями (в списке все сообщения не должны иметь общих указателей с теми экземплярами сообщений, которые хранятся в памяти программы - иначе сообщения будут обновляться некорректно!)</param>
            public TaskUpdateMessages(CommonData commonData, BackgroundWorker backgroundWorker, IEnumerable<Message> messagesToUpdate)
            {
                // Must run first so the worker is ready before the copies are made.
                assign(backgroundWorker, commonData);

                // Each message is copied so the store update uses a snapshot the UI cannot change
                // while the worker runs.
                _messagesToUpdate = new List<Message>();
                foreach (Message m in messagesToUpdate)
                {
                    ((List<Message>)_messagesToUpdate).Add(new Message(m));
                }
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
            // In-memory messages are not touched; only the store is updated here.
            if (!_commonData.DatabaseAdapter.UpdateMessages(_messagesToUpdate))
                throw new Exception("При обновлении сообщений произошла ошибка в хранилище данных. Изменения утеряны.");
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
            return "Обновление сообщений";
        }
        #endregion
    }
}
