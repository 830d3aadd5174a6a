/*
 * Sends messages and then files them as outgoing. DoWork hands them to the database adapter's
 * SendMessages. On success it sets each message's sender login, name, organization and role from
 * the adapter, reports step 10, and polls every 100 ms. The handler moves the same message objects
 * from the source folder to the outgoing folder in memory and sets the flag that releases DoWork.
 * A failed send throws and leaves the messages with their old sender fields, in their old folder.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Velvotra.Messages;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    class TaskSendMessages : Task
    {
        IEnumerable<Message> _msgs;
        long _folderFromID;
        bool _messagesMoved;

        public TaskSendMessages(CommonData commonData, BackgroundWorker backgroundWorker, IEnumerable<Message> msgs, long folderFromID)
        {
            assign(backgroundWorker, commonData);
            _msgs = msgs;
            _folderFromID = folderFromID;
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_commonData.DatabaseAdapter.SendMessages(_msgs))
            {
                // The collection is enumerated here and again in the handler, so it must yield the
                // same messages both times.
                foreach (Message message in _msgs)
                {
                    message.FromID = _commonData.DatabaseAdapter.UserLogin;
                    message.FromName = _commonData.DatabaseAdapter.UserName;
                    message.FromOrganization = _commonData.DatabaseAdapter.UserOrganization;
                    message.FromRole = _commonData.DatabaseAdapter.UserRole;
                }
                _messagesMoved = false;
                _backgroundWorker.ReportProgress(10);
                while (!_messagesMoved)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            else
                throw new System.Exception("При передаче сообщения произошла ошибка в хранилище данных. Возможно, часть информации утеряна.");
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 10)
            {
                // Source and destination are both looked up by ID in the local folder list.
                CommonFunctions.GetMessagesFolderOnID(_folderFromID, _commonData.MessagesFolders).MoveMessagesTo(_msgs, CommonFunctions.GetMessagesFolderOnID(CommonData.OutgoingMessagesFolder.ID, _commonData.MessagesFolders));
                _messagesMoved = true;
            }
        }

        public override string GetDescription()
        {
            return "Отправить сообщения";
        }
    }
}
