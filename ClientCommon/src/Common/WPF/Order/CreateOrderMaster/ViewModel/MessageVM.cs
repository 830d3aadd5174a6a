/*
 * Wraps one validation message so the errors page can bind to its type and text.
 */
using Velvotra.Messages;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Сообщение проверки заявки в разделе "Ошибки".
    /// </summary>
    public class MessageVM : BaseViewModel
    {
        public MessageVM(ErrorMessage message)
        {
            Message = message;
        }

        public ErrorMessage Message { get; }

        /// <summary>
        /// Read from the wrapped message on each access, so a null message throws here and not in
        /// the constructor.
        /// </summary>
        public MessageType Type => Message.Type;

        public string Text => Message.Text;
    }
}
