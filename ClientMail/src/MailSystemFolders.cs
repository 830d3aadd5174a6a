/*
 * Fixed system folder names, passed to GetFolder to look up folders such as Inbox and Sent.
 */
namespace Velvotra.ClientMail
{
	public class MailSystemFolders
	{
		public static string Root { get { return "Root"; } }
		public static string Drafts { get { return "Drafts"; } }
		public static string Inbox { get { return "Inbox"; } }
		public static string Outbox { get { return "Outbox"; } }
		public static string Sent { get { return "Sent"; } }
		public static string Trash { get { return "Trash"; } }
	}
}
