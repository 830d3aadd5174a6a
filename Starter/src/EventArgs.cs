using System;

namespace Velvotra.Starter
{
    /// <summary>
    /// Аргументы события изменения состояния скачивания файла.
    /// </summary>
    public class DownloadEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Аргументы сообщения об изменении статуса запуска приложения.
    /// </summary>
    public class StatusChangeEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Аргументы сообщения о необходимости вывода диалога сообщения.
    /// </summary>
    public class ShowMessageEventArgs : EventArgs
    {
    }
}
