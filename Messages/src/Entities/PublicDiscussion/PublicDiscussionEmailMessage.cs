namespace Velvotra.Messages.Entities.PublicDiscussion
{
    /// <summary>
    /// Модель для формирования сообщений(уведомлений) по публичным обсуждениям.
    /// </summary>
    public class PublicDiscussionEmailMessage
    {
        /// <summary>
        /// Адрес организации
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// Тема сообщения
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// Текст сообщения
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Адрес эл. почты
        /// </summary>
        public string Address { get; set; }
    }
}
