using System.IO.Compression;
using System.Windows.Forms;

namespace Velvotra.Starter
{
    /// <summary>
    /// Обработчик сообщения об изменении статуса запуска приложения.
    /// </summary>
    public delegate void StatusChangeEventHandler(object sender, StatusChangeEventArgs e);
    /// <summary>
    /// Обработчик сообщения о необходимости вывода диалога сообщения.
    /// </summary>
    public delegate void ShowMessageEventHandler(object sender, ShowMessageEventArgs e);
}
