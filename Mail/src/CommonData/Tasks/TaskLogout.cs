using System;

using System.ComponentModel;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Выйти из системы
    /// </summary>
    internal class TaskLogout : Task
    {
        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            public TaskLogout(CommonData commonData, BackgroundWorker backgroundWorker)
            {
                // No extra state; logout acts on the current session.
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
            // Logging out without a connection is an error, unlike TaskDisconnect, which silently
            // succeeds.
            if (_commonData.Connected)
                _commonData.DatabaseAdapter.LogOut();
            else
                throw new Exception("Отсутствует подключение к хранилищу данных.");
            // Reached only after a successful LogOut call.
            _backgroundWorker.ReportProgress(10);
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the starting thread, where login state can be pushed to windows.
            if (e.ProgressPercentage == 10) // выход из системы выполнен
                _commonData.AuthorisaionStateUpdated();
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user in completion and error messages.
            return "Выйти из системы";
        }
        #endregion
    }
}
