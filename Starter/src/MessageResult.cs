namespace Velvotra.Starter
{
    /// <summary>
    /// Действие, выполненное пользователем при выводе сообщения.
    /// </summary>
    public enum MessageResult
    {
        /// <summary>
        /// None is the zero default, so an unset result reads as None.
        /// </summary>
        None = 0,
        Yes = 1,
        No = 2,
        Cancel = 3
    }
}
