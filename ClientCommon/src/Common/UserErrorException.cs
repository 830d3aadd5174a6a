using System;

namespace Velvotra.Common
{
    /// <summary>
    /// Ошибка, текст которой предназначен пользователю (неверный файл, нет прав и т.п.).
    /// </summary>
    public class UserErrorException : Exception
    {
        public UserErrorException(string message)
            : base(message)
        {
        }

        public UserErrorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
