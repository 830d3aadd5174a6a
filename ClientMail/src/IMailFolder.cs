/*
 * Describes a mail folder as one node of a folder tree, whose children are added, found and
 * deleted by id, that also holds messages: enumerating it yields message summaries, and reading,
 * flagging, moving and trashing a message all take such a summary.
 */
using System;
using System.Collections;
using Velvotra.MailCore;

namespace Velvotra.ClientMail
{
	/// <summary>
	/// Папка почты: дерево папок и сообщения в ней (перечисляются как ShortMessage)
	/// </summary>
	public interface IMailFolder : IEnumerable, IDisposable
	{
		string Id { get; }
		string Name { get; }
		IMailFolder Parent { get; }
		IMailFolder[] Children { get; }
		void AddChild(string id, string name);
		bool DeleteFolder(string id);
		IMailFolder GetFolder(string id);
		string GetFullPath();
		void SetNotReadFlag(ShortMessage message, bool value);
		bool CheckMessageExists(string headerMessageID);
		MailMessage GetFullMessage(ShortMessage message);
		void MessageToFolder(MailMessage message, IMailFolder folder, bool newMessage);
		void MessageToTrash(ShortMessage message);
		void MoveMessage(ShortMessage message, IMailFolder folder);
	}
}
