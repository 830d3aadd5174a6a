using System.Collections.ObjectModel;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.Objects
{
    /// <summary>
    /// Сообщение в дереве истории переписки с его сообщениями-потомками
    /// </summary>
    public class MessageInTreeView
    {
        /// <summary>
        /// Created once and never replaced, so a view bound to SubMessages keeps seeing later
        /// additions and removals.
        /// </summary>
        private readonly ObservableCollection<MessageInTreeView> _subMessages = new ObservableCollection<MessageInTreeView>();

        public Message Message { get; set; }

        public ObservableCollection<MessageInTreeView> SubMessages
        {
            get { return _subMessages; }
        }

        public bool IsExpanded { get; set; }

        public bool IsSelected { get; set; }
    }
}
