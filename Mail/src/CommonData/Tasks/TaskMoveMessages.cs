/*
 * Moves a set of messages to another folder in two phases. DoWork runs on the worker thread and
 * first moves the messages in storage through the database adapter. It then reports step 10 and
 * polls a flag every 100 ms. The ProgressChanged handler moves the same messages between the
 * in-memory folders and sets the flag, which releases DoWork. If storage fails, DoWork throws, the
 * worker completes with an error, and nothing changes locally.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Velvotra.Messages.Entities.MailObjects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Velvotra.Mail.CommonData.Tasks
{
    class TaskMoveMessages : Task
    {
        long _messagesFolderToID;
        long _messagesFolderFromID;
        IEnumerable<Message> _messagesToMove;
        bool _messagesMoved;

        public TaskMoveMessages(CommonData commonData, BackgroundWorker backgroundWorker, long MessagesFolderFromID, long MessagesFolderToID, IEnumerable<Message> messages)
        {
            assign(backgroundWorker, commonData);

            _messagesFolderToID = MessagesFolderToID;
            _messagesFolderFromID = MessagesFolderFromID;
            // The messages are copied into a new list, so later changes to the caller's collection
            // do not change which messages are moved.
            _messagesToMove = new List<Message>(messages);
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_commonData.DatabaseAdapter.MoveMessages(_messagesToMove, _messagesFolderToID))
            {
                _messagesMoved = false;
                _backgroundWorker.ReportProgress(10);
                while (!_messagesMoved)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            else
            {
                throw StorageError();
            }
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 10)
            {
                // A move into the drafts folder updates storage only, but the flag is still set so
                // that DoWork can return.
                if (_messagesFolderToID != CommonData.DraftMessagesFolder.ID)
                    CommonFunctions.GetMessagesFolderOnID(_messagesFolderFromID, _commonData.MessagesFolders).MoveMessagesTo(_messagesToMove, CommonFunctions.GetMessagesFolderOnID(_messagesFolderToID, _commonData.MessagesFolders));
                _messagesMoved = true;
            }
        }

        public override string GetDescription()
        {
            return "Перемещение сообщений";
        }
    }
}
