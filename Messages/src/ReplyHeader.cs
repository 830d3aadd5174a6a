namespace Velvotra.Messages
{
    /// <summary>
    /// Типы ответов сервера на запрос
    /// </summary>
    public enum ReplyHeader : int
    {
        /// <summary>
        /// Успешно 
        /// </summary>
        OK = 200,
        /// <summary>
        /// These look like HTTP statuses, but 201 and 202 here name errors, not successes.
        /// </summary>
        UserExecuteError = 201,
        ServerExecuteError = 202,
        InvalidPassword = 302,
        SecurityError = 400,
        UserNotFound = 404,
        UserNotActive = 405,
    }
}
