using Velvotra.Messages;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        public Reminder[] GetCompetitionReminders(int? authorizedAgency)
        {
            return (Reminder[])CallMethod("GetCompetitionReminders", new object[] { authorizedAgency });
        }
    }
}
