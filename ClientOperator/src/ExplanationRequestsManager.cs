/*
 * Loads the explanation requests for one competition from the server, lets the operator client
 * read them, mark them answered and open their attachments, and sends back only the messages
 * flagged as changed. ExplanationRequestsManager fetches message objects through ServerProxyCommon
 * and wraps each one in an ExplanationRequest, which in turn wraps that message's attachments. The
 * wrappers keep no copies of the data, so edits made through them land on the same messages that
 * Save checks.
 */
using System;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages;

namespace Velvotra.Client.Operator
{
	public class ExplanationRequest
	{
		private ExplanationRequestMessage _message;

		private ExplanationRequestAttachment[] _attachments;

		public ExplanationRequest(ExplanationRequestMessage message)
		{
			_message = message;
			_attachments = _message.Attachments.Select(m => new ExplanationRequestAttachment(m)).ToArray();
		}

		public int Id
		{
			get
			{
				return _message.Id;
			}
		}

		public string Title
		{
			get
			{
				return _message.Title;
			}
		}

		public string Annotation
		{
			get
			{
				return _message.Annotation;
			}
		}

		public bool IsAnswered
		{
			get
			{
				return _message.IsAnswered;
			}
			set
			{
				// Writes through to the shared message object, the same instance that Save filters
				// from _requestMessages.
				_message.IsAnswered = value;
			}
		}

		public ExplanationRequestAttachment[] Attachments
		{
			get
			{
				return _attachments;
			}
		}
	}

	public class ExplanationRequestAttachment
	{
		private ExplanationRequestAttachmentMessage _message;

		public ExplanationRequestAttachment(ExplanationRequestAttachmentMessage message)
		{
			_message = message;
		}

		public int Id
		{
			get
			{
				return _message.Id;
			}
		}

		public string UserFileName
		{
			get
			{
				return _message.UserFileName;
			}
		}

		public string ServerFileName
		{
			get
			{
				return _message.ServerFileName;
			}
		}

		public string GetDownloadFilePath()
		{
			var folder = string.Format(@"{0}\{1}",
				Environment.GetFolderPath(Environment.SpecialFolder.Templates),
				"ExplanationRequestAttachments");
			var filePath = string.Format(@"{0}\attachment-{1}",
				folder,
				ServerFileName);

			// The folder gets exactly one trailing separator, so the prefix check cannot match a
			// sibling folder such as "ExplanationRequestAttachmentsX".
			var fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
				+ Path.DirectorySeparatorChar;
			var fullFilePath = Path.GetFullPath(filePath);
			// A ServerFileName of "a\..\..\x" resolves from folder\attachment-a\..\..\x to the
			// parent of folder, so it fails this prefix test and throws.
			if (!fullFilePath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase))
				throw new InvalidOperationException("Invalid attachment file name.");

			return filePath;
		}

		public void DownloadAndOpen()
		{
			var data = ServerProxyCommon.Instance.DownloadExplanationRequestAttachment(Id);
			if (data == null)
				return;

			// The path check runs before any write, so a rejected name leaves no file behind.
			var downloadFilePath = GetDownloadFilePath();
			Utils.WriteFile(downloadFilePath, data);

			System.Diagnostics.Process.Start(downloadFilePath);
		}
	}

	public class ExplanationRequestsManager
	{
		private int _competitionId;

		private ExplanationRequestMessage[] _requestMessages;
		private ExplanationRequest[] _requests;

		public ExplanationRequestsManager(int competitionId)
		{
			_competitionId = competitionId;

			Reload();
		}

		public void Reload()
		{
			_requestMessages = ServerProxyCommon.Instance.FetchExplanationRequests(_competitionId);
			// Both arrays share the same message objects. Calling Reload replaces them, so unsaved
			// changes on the old messages are dropped.
			_requests = _requestMessages.Select(m => new ExplanationRequest(m)).ToArray();
		}

		public void Save()
		{
			var changedMessages = _requestMessages.Where(m => m.IsChanged).ToArray();
			if (changedMessages.Length == 0)
				return;

			// When the update returns false, the IsChanged flags stay set, so the next Save sends
			// the same messages again.
			if (ServerProxyCommon.Instance.UpdateExplanationRequests(changedMessages))
			{
				foreach (var message in changedMessages)
				{
					message.IsChanged = false;
				}
			}
		}

		public ExplanationRequest[] Requests
		{
			get
			{
				return _requests;
			}
		}
	}
}
