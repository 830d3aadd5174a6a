/*
 * Reads the competition reminders for an authorized agency, which may be null, and the users of a
 * customer, each with one CallMethod.
 */
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        public Reminder[] GetCompetitionReminders(int? authorizedAgency)
        {
            return (Reminder[])CallMethod("GetCompetitionReminders", new object[] { authorizedAgency });
        }

        public User[] GetUsersOfCustomers(int custId)
        {
            return (User[])CallMethod("GetUsersOfCustomers", new object[] { custId });
        }
    }
}
