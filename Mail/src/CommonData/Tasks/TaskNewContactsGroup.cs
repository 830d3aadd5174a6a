/*
 * Adds a contacts group, nested under a parent when one is given. DoWork sets the parent ID, saves
 * the group through the database adapter and, on success, reports step 10. The handler for step 10
 * inserts the group into the local address book. DoWork returns right after reporting and does not
 * wait for that handler.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    class TaskNewContactsGroup : Task
    {
        ContactsGroup _contactsGroupToAdd;
        ContactsGroup _contactsGroupParent;

        public TaskNewContactsGroup(CommonData commonData, BackgroundWorker backgroundWorker, ContactsGroup contactsGroupToAdd, ContactsGroup contactsGroupParent)
        {
            this.assign(backgroundWorker, commonData);
            _contactsGroupToAdd = contactsGroupToAdd;
            _contactsGroupParent = contactsGroupParent;
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // With no parent, ParentID keeps whatever value the group already had.
            if (_contactsGroupParent != null)
                _contactsGroupToAdd.ParentID = _contactsGroupParent.ID;

            // If storage reports failure, no step is reported, the task completes with an error,
            // and the on-screen book stays unchanged.
            if (CommonData.DatabaseAdapter.AddContactsGroup(_contactsGroupToAdd))
                BackgroundWorker.ReportProgress(10);
            else
                throw StorageError();
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 10)
                CommonData.AddContactsGroupToLocalStorage(_contactsGroupToAdd, _contactsGroupParent);
        }

        public override string GetDescription()
        {
            return "Добавление новой группы контактов";
        }
    }
}
