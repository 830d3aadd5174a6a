using System.ComponentModel;

using System.Net.Sockets;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Подключение к хранилищу данных
    /// </summary>
    internal class TaskConnect : Task
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="commonData">Данные о клиенте почты</param>
        /// <param name="backgroundWorker">Поток для выполнения операции</param>
        public TaskConnect(CommonData commonData, BackgroundWorker backgroundWorker)
        {
            assign(backgroundWorker, commonData);
        }

        #region ПЕРЕОПРЕДЕЛЕНИЕ
        /// <summary>
        /// Выполняет операцию в отдельном потоке
        /// </summary>
        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Skips Connect when already connected, so running this task twice is harmless.
            if (!_commonData.Connected)
                _commonData.DatabaseAdapter.Connect();

            // Code 10 is the only progress value this task uses; the handler acts only on it.
            _backgroundWorker.ReportProgress(10);
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the thread that started the worker, so ConnectionStateUpdated can touch
            // window-bound state.
            if (e.ProgressPercentage == 10) // задача выполнена
                _commonData.ConnectionStateUpdated();
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user inside both the success and error messages.
            return "Подключение к серверу";
        }
        #endregion
    }
}
