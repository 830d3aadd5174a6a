namespace Velvotra.Common
{
    /// <summary>
    /// Unknown is the last member. Information, the first member, is the default value.
    /// </summary>
    public enum MessageType
    {
        Information,
        Warning,
        Error,
        ERROR = Error,
        // Critical — то же, что Error (критическая ошибка сервера)
        Critical = Error,
        Accept,
        // Success — то же, что Accept (сообщение об успешном выполнении)
        Success = Accept,
        Ok = Accept,
        Unknown
    }
}
