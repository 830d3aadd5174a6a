using System;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Carries the text built in Task.BackGroundWorker_RunWorkerCompleted and whether DoWork ended
    /// with an exception.
    /// </summary>
    public class TaskCompletedEventArgs : EventArgs
    {
        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="message">Сообщение таска для информирования об окончании задачи</param>
            /// <param name="wasError">Была ли ошибка в main-потоке</param>
            public TaskCompletedEventArgs(string message, bool wasError)
            {
                // Message is either "completed" or the description followed by the exception text,
                // depending on wasError.
                Message = message;
                WasError = wasError;
            }
            #endregion
        #endregion

        #region СВОЙСТВА
            #region ОСНОВЫ
            /// <summary>
            /// Сообщение для информирования об окончании задачи
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            /// Была ли ошибка в main-потоке
            /// </summary>
            public Boolean WasError { get; set; }
            #endregion
        #endregion
    }
}
