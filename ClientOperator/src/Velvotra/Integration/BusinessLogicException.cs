// Written from its caller CompetitionWizard: an error of the server's business rules.
using System;

namespace Velvotra.Integration
{
    /// <summary>
    /// Ошибка бизнес-логики сервера; текст ошибки - Message
    /// </summary>
    public class BusinessLogicException : Exception
    {
    }
}
