/*
 * A class with no state and one empty parameterless constructor.
 */
namespace Velvotra.Mail.Exceptions
{
    class MailException
    {
        public MailException() { }
    }
}
