namespace Velvotra.Starter
{
    /// <summary>
    /// Тип показываемого сообщения.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Normal is the zero default for an unset message type.
        /// </summary>
        Normal = 0,
        Error = 1,
        Exclamation = 2,
        Quession = 3
    }
}
