using System.Linq;
using System.Windows;
using DevExpress.Mvvm;

namespace Velvotra.Common.WPF.Tools.DXMessages
{
    /// <summary>
    /// Сообщения моделей представления: окно сообщения по центру активного окна программы.
    /// Значения перечислений DevExpress совпадают со значениями MessageBox WPF.
    /// </summary>
    public class CenterOwnerMessageBoxService : IMessageBoxService
    {
        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
        {
            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            var result = owner != null
                ? MessageBox.Show(owner, messageBoxText, caption, (MessageBoxButton)button, (MessageBoxImage)icon, (MessageBoxResult)defaultResult)
                : MessageBox.Show(messageBoxText, caption, (MessageBoxButton)button, (MessageBoxImage)icon, (MessageBoxResult)defaultResult);
            return (MessageResult)result;
        }
    }
}
