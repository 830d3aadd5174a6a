using System;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Итог асинхронного сохранения или обновления
    /// </summary>
    public class AsyncCompletedEventArgs : EventArgs
    {
        public AsyncCompletedEventArgs(bool isSuccessful)
        {
            IsSuccessful = isSuccessful;
        }

        /// <summary>
        /// Операция выполнена успешно
        /// </summary>
        public bool IsSuccessful { get; private set; }
    }
}
