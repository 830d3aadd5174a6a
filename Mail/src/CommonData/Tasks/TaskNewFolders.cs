/*
 * Adds one or more message folders under a parent folder or at the top level. DoWork sets each
 * folder's ParentID and saves all of them in a single call through the database adapter. On
 * success it reports step 10, and the ProgressChanged handler then adds the same folder objects to
 * the local folder tree. DoWork does not wait for that handler.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    class TaskNewFolders : Task
    {
        IEnumerable<MessagesFolder> _messagesFoldersToAdd;
        MessagesFolder _messagesFolderParent;

        public TaskNewFolders(CommonData commonData, BackgroundWorker backgroundWorker, IEnumerable<MessagesFolder> messagesFoldersToAdd, MessagesFolder messagesFolderParent)
        {
            assign(backgroundWorker, commonData);

            _messagesFoldersToAdd = messagesFoldersToAdd;
            _messagesFolderParent = messagesFolderParent;
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // A null parent marks each folder as top level by setting ParentID to -1, the same
            // value the contacts-group update checks for.
            foreach (MessagesFolder folder in _messagesFoldersToAdd)
                folder.ParentID = _messagesFolderParent != null ? _messagesFolderParent.ID : -1;

            // On failure, the on-screen tree is not updated and the task completes with an error.
            if (_commonData.DatabaseAdapter.AddFolders(_messagesFoldersToAdd))
                _backgroundWorker.ReportProgress(10);
            else
                throw StorageError();
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 10)
                _commonData.AddMessagesFoldersToLocalStorage(_messagesFoldersToAdd, _messagesFolderParent);
        }

        public override string GetDescription()
        {
            return "Добавить папку с сообщениями";
        }
    }
}
