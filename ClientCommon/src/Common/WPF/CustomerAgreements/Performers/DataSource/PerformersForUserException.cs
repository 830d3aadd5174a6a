using System;

namespace Velvotra.Common.WPF.CustomerAgreements.Performers.DataSource
{
    /// <summary>
    /// Исключение загрузки исполнителей соглашения
    /// </summary>
    class PerformersForUserException : Exception
    {
        public PerformersForUserException(String message) : base(message) { }
    }
}
