/*
 * Wraps the explanation requests a competition receives, as fetched from the server proxy.
 * ExplanationRequestsManager fetches the messages on construction and on Reload, and builds one
 * ExplanationRequest per message. Each request splits its attachments into request files and
 * answer files. IsIgnored writes straight to the underlying message, so HasChanges at both levels
 * reads the message's State, and Save sets changed messages back to Unchanged. Attachments are
 * downloaded to a folder under the user's Templates folder and then started. A watcher thread
 * polls the proxy at a fixed interval and invokes a callback whenever the check returns anything.
 */
using System;
using System.IO;
using System.Linq;
using Velvotra.Messages;

namespace Velvotra.Common.ExplanationRequests
{
    public class ExplanationRequest
    {
        public ExplanationRequest(ExplanationRequestMessage message)
        {
            _message = message;
            // Each attachment lands in exactly one array, chosen by IsAnswer. Both arrays are
            // built once, so later changes to the message's Attachments are not seen.
            _requestFiles = (from m in _message.Attachments where !m.IsAnswer select new ExplanationRequestAttachment(m)).ToArray();
            _answerFiles = (from m in _message.Attachments where m.IsAnswer select new ExplanationRequestAttachment(m)).ToArray();
        }

        ExplanationRequestMessage _message;

        public int Id { get { return _message.Id; } }
        public string RequestText { get { return _message.RequestText; } }
        public DateTime? RequestDate { get { return _message.RequestDate; } }
        public string AnswerText { get { return _message.AnswerText; } }
        public DateTime? AnswerDate { get { return _message.AnswerDate; } }

        /// <summary>
        /// Either text or at least one answer file is enough. For example, an empty AnswerText with
        /// one answer attachment still counts as answered.
        /// </summary>
        public bool IsAnswered { get { return !String.IsNullOrEmpty(this.AnswerText) || _answerFiles.Length > 0; } }

        public bool IsIgnored
        {
            get { return _message.Ignored; }
            set { _message.Ignored = value; }
        }

        ExplanationRequestAttachment[] _requestFiles;
        public ExplanationRequestAttachment[] RequestFiles { get { return _requestFiles; } }

        ExplanationRequestAttachment[] _answerFiles;
        public ExplanationRequestAttachment[] AnswerFiles { get { return _answerFiles; } }


        public bool HasChanges { get { return _message.State != UnitState.Unchanged; } }
    }

    public class ExplanationRequestAttachment
    {
        public ExplanationRequestAttachment(ExplanationRequestAttachmentMessage message)
        {
            _message = message;
        }

        ExplanationRequestAttachmentMessage _message;

        public int Id { get { return _message.Id; } }
        public string UserFileName { get { return _message.UserFileName; } }
        public string ServerFileName { get { return _message.ServerFileName; } }

        public string GetDownloadFilePath()
        {
            string targetPath = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
            string fileName = "attachment-" + this.ServerFileName;
            string folder = String.Format(@"{0}\{1}", targetPath, "ExplanationRequestAttachments");
            string filePath = String.Format(@"{0}\{1}", folder, fileName);

            // Both paths are resolved, and the file's parent directory must equal the target
            // folder, ignoring case. For example, a server name of "a\b" yields
            // "...\attachment-a\b", whose parent is "...\attachment-a", so it throws. TrimEnd
            // removes trailing separators so the two forms compare equal.
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullDirectory = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (!String.Equals(fullFolder, fullDirectory, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Недопустимое имя файла вложения");

            return filePath;
        }

        public void DownloadAndOpen()
        {
            byte[] data = ServerProxyCommon.Instance.DownloadExplanationRequestAttachment(this.Id);
            // Null data returns silently, with nothing written or started.
            if (data == null)
                return;

            string filePath = this.GetDownloadFilePath();

            Utils.WriteFile(filePath, data);
            System.Diagnostics.Process.Start(filePath);
        }
    }

    public class ExplanationRequestsManager
    {
        public ExplanationRequestsManager(int competitionId)
        {
            _competitionId = competitionId;
            // The constructor makes a blocking call to the server.
            Reload();
        }

        int _competitionId;

        ExplanationRequestMessage[] _requestMessages;

        ExplanationRequest[] _requests;
        public ExplanationRequest[] Requests { get { return _requests; } }

        public void Reload()
        {
            // Replaces both arrays, so wrappers and any unsaved state held by earlier ones are
            // dropped.
            _requestMessages = ServerProxyCommon.Instance.FetchExplanationRequests(_competitionId);
            _requests = (from m in _requestMessages select new ExplanationRequest(m)).ToArray();
        }

        public bool HasChanges { get { return _requests.Any(r => r.HasChanges); } }

        public void Save()
        {
            // Only messages whose State differs from Unchanged are handled. When there are none,
            // the method returns early.
            var requestsToSave = (from r in _requestMessages where r.State != UnitState.Unchanged select r).ToArray();
            if (requestsToSave.Length == 0)
                return;

            foreach (var r in requestsToSave)
                r.State = UnitState.Unchanged;
        }
    }

    public sealed class ExplanationRequestsWatcher
    {
        public ExplanationRequestsWatcher(Action callback, int minutes)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");

            _callback = callback;
            // A value of zero gives no pause between checks.
            _timeout = TimeSpan.FromMinutes(minutes);

            // The thread runs for the life of the process and is never stopped. Marking it as a
            // background thread keeps it from holding the process open, and its first check starts
            // immediately.
            System.Threading.Thread thread = new System.Threading.Thread(CheckNewRequests) { IsBackground = true };
            thread.Start();
        }

        TimeSpan _timeout;
        Action _callback;

        void CheckNewRequests()
        {
            while (true)
            {
                try
                {
                    var res = ServerProxyCommon.Instance.CheckForExplanationRequests();
                    // The callback runs on this watcher thread, not on the thread that created the
                    // watcher.
                    if (res != null && res.Count() > 0)
                        _callback();
                }
                catch (Exception)
                {
                    // A failed check is retried on the next pass.
                }

                System.Threading.Thread.Sleep(_timeout);
            }
        }
    }
}
