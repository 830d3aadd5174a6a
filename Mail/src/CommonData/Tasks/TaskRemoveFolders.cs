/*
 * Storage removal runs on the worker thread, and only when it succeeds is step code 10 reported,
 * so ProgressChanged then updates the on-screen tree on the UI thread.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Removes message folders from storage, then from the on-screen tree, with no confirmation.
    /// </summary>
    class TaskRemoveFolders : Task
    {
        IEnumerable<MessagesFolder> _messagesFolders;

        public TaskRemoveFolders(CommonData commonData, BackgroundWorker backgroundWorker, IEnumerable<MessagesFolder> messagesFolders)
        {
            assign(backgroundWorker, commonData);
            // The caller's collection is stored as is, not copied, and is enumerated again on the
            // UI thread after storage succeeds.
            _messagesFolders = messagesFolders;
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // On failure, nothing changes on screen and the task completes with an error.
            if (CommonData.DatabaseAdapter.RemoveFolders(_messagesFolders))
                _backgroundWorker.ReportProgress(10);
            else
                throw StorageError();
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // 10 is the step code that DoWork reports only after a successful removal. Each
            // folder's on-screen parent is found from its ParentID, so the folder is taken out of
            // that parent's collection.
            if (e.ProgressPercentage == 10)
                foreach (MessagesFolder messagesFolder in _messagesFolders)
                    _commonData.RemoveMessagesFolderFromLocalStorage(messagesFolder, CommonFunctions.GetMessagesFolderOnID(messagesFolder.ParentID, _commonData.MessagesFolders));
        }

        public override string GetDescription()
        {
            return "Удаление папок";
        }
    }
}
