/*
 * Deletes messages from a folder in one of two ways. Messages in the deleted-items folder are
 * removed permanently after a confirmation window. Messages in any other folder are moved into the
 * deleted-items folder in storage, with no prompt. In both cases, on success step 20 has the
 * handler remove the messages from the source folder in memory while DoWork polls until that is
 * done. A storage failure throws.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    class TaskRemoveMessages : Task
    {
        bool? _confirm;
        bool _confirmUpdated;
        bool _messagesDeleted;
        long _messagesFolderID;
        IEnumerable<Message> _messagesToRemove;

        public TaskRemoveMessages(CommonData commonData, BackgroundWorker backgroundWorker, IEnumerable<Message> messagesToRemove, long messagesFolderID)
        {
            assign(backgroundWorker, commonData);

            _messagesFolderID = messagesFolderID;
            _messagesToRemove = messagesToRemove;
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Defaults to true so the path without a prompt can go ahead; only on the
            // deleted-items path can the dialog overwrite it.
            _confirm = true;
            _confirmUpdated = false;
            // Example: if the source is the deleted-items folder, step 10 is reported and the
            // user's answer decides the outcome; for any other folder ID the prompt is skipped and
            // _confirm stays true.
            if (_messagesFolderID == _commonData.DeletedMessagesFolder.ID)
            {
                _backgroundWorker.ReportProgress(10);
                while (!_confirmUpdated)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }

            if (_confirm == true)
            {
                bool result;
                // The same folder check picks between permanent removal and a move into deleted
                // items.
                if (_messagesFolderID == _commonData.DeletedMessagesFolder.ID)
                    result = _commonData.DatabaseAdapter.RemoveMessages(_messagesToRemove);
                else
                    result = _commonData.DatabaseAdapter.MoveMessages(_messagesToRemove, _commonData.DeletedMessagesFolder.ID);

                if (result)
                {
                    _messagesDeleted = false;
                    _backgroundWorker.ReportProgress(20);
                    while (!_messagesDeleted)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
                else
                    throw new System.Exception("При удалении произошла ошибка в хранилище данных. Некоторые из элементов, возможно, не удалены.");
            }
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 10)
            {
                _confirm = CommonFunctions.ConfirmUsingWindow("", "Вы действительно хотите удалить все выбранные элементы без возможности восстановления?");
                _confirmUpdated = true;
            }
            if (e.ProgressPercentage == 20)
            {
                // Only the source folder changes locally; the messages are not added to the
                // in-memory deleted-items folder.
                CommonFunctions.GetMessagesFolderOnID(_messagesFolderID, _commonData.MessagesFolders).RemoveMessages(_messagesToRemove);
                _messagesDeleted = true;
            }
        }

        public override string GetDescription()
        {
            return "Удаление сообщений";
        }
    }
}
