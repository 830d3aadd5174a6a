using System.Windows.Controls;

namespace Velvotra.Mail.Controls
{
    /// <summary>
    /// Поле ввода фильтра списка контактов
    /// </summary>
    public class WatermarkedTextBox : TextBox
    {
    }
}
