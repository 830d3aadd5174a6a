namespace Velvotra.Messages.Entities.MailObjects
{
    /// <summary>
    /// Типы сообщений
    /// </summary>
    public enum TypeOfMessage
    {
        /// <summary>
        /// Ответ на сообщение
        /// </summary>
        Answer = 1,

        /// <summary>
        /// Переслать
        /// </summary>
        Forward = 2,

        /// <summary>
        /// Разосласть подписанному
        /// </summary>
        ForwardSubscribed = 3
    }
}
