using System.ComponentModel;

using System.Net.Sockets;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Отключиться от хранилища данных
    /// </summary>
    internal class TaskDisconnect : Task
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="commonData">Данные о клиенте почты</param>
        /// <param name="backgroundWorker">Поток для выполнения операции</param>
        public TaskDisconnect(CommonData commonData, BackgroundWorker backgroundWorker)
        {
            assign(backgroundWorker, commonData);
        }

        #region ПЕРЕОПРЕДЕЛЕНИЕ
        /// <summary>
        /// Выполняет операцию в отдельном потоке
        /// </summary>
        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Disconnect is only attempted while connected; otherwise the task still reports
            // success.
            if (_commonData.Connected)
                _commonData.DatabaseAdapter.Disconnect();

            // Reported even when nothing was disconnected, so listeners always refresh the
            // connection state.
            _backgroundWorker.ReportProgress(10);
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the starting thread, where connection state can be pushed to windows.
            if (e.ProgressPercentage == 10) // задача выполнена
                _commonData.ConnectionStateUpdated();
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user in completion and error messages.
            return "Отключение от сервера";
        }
        #endregion
    }
}
