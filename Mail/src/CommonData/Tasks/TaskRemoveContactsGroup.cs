/*
 * Removes a contacts group. DoWork deletes it through the database adapter and, on success,
 * reports step 10. The handler for step 10 removes the group from the local address book under the
 * given parent. DoWork does not wait for that handler. The parent is used only for the local
 * removal, not for the storage call.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    class TaskRemoveContactsGroup : Task
    {
        ContactsGroup _contactsGroupToRemove;
        ContactsGroup _contactsGroupParent;

        public TaskRemoveContactsGroup(CommonData commonData, BackgroundWorker backgroundWorker, ContactsGroup contactsGroupToRemove, ContactsGroup contactsGroupParent)
        {
            assign(backgroundWorker, commonData);
            _contactsGroupToRemove = contactsGroupToRemove;
            _contactsGroupParent = contactsGroupParent;
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // If storage reports failure, the task ends with an error and the on-screen book
            // keeps the group.
            if (CommonData.DatabaseAdapter.RemoveContactsGroup(_contactsGroupToRemove))
                BackgroundWorker.ReportProgress(10);
            else
                throw StorageError();
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs in the progress handler, where the local address book is changed.
            if (e.ProgressPercentage == 10)
                CommonData.RemoveContactsGroupFromLocalStorage(_contactsGroupToRemove, _contactsGroupParent);
        }

        public override string GetDescription()
        {
            return "Удаление группы контактов";
        }
    }
}
