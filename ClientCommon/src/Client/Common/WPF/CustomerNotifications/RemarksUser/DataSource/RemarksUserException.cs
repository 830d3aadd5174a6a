using System;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.DataSource
{
    /// <summary>
    /// Исключения внутрениих параметров класса
    /// </summary>
    class RemarksUserException : Exception
    {
        /// <summary>
        /// Thrown from RemarksUser when a server reply comes back null.
        /// </summary>
        public RemarksUserException(string message) : base(message) { }
    }
}
