namespace Velvotra.Messages.Entities.MailObjects
{
    /// <summary>
    /// Состояния сообщений
    /// </summary>
    public enum MessageState
    {
        /// <summary>
        /// Новое
        /// </summary>
        New = 0,

        /// <summary>
        /// Прочитанное
        /// </summary>
        Read = 1
    }
}
