/*
 * Applies a renamed name or a new parent to a contacts group. DoWork saves the changed copy
 * through the database adapter and, on success, reports step 10. The handler finds the local group
 * with the same ID and detaches it from its old parent's subgroups, or from the top-level list. It
 * then attaches the group to the new parent or to the top level, and copies the name and ParentID
 * across. The object passed in only carries the new values; the local group object stays the same
 * instance.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    class TaskUpdateContactsGroup : Task
    {
        ContactsGroup _contacsGroupToUpdate;

        public TaskUpdateContactsGroup(CommonData commonData, BackgroundWorker backgroundWorker, ContactsGroup contacsGroupToUpdate)
        {
            assign(backgroundWorker, commonData);
            _contacsGroupToUpdate = contacsGroupToUpdate;
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // On failure, the on-screen book keeps the old name and parent, and the task completes
            // with an error.
            if (_commonData.DatabaseAdapter.UpdateContactsGroup(_contacsGroupToUpdate))
                _backgroundWorker.ReportProgress(10);
            else
                throw StorageError();
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 10)
            {
                ContactsGroup contactsGroupToModify = CommonFunctions.GetGroupOnID(_contacsGroupToUpdate.ID, CommonData.AddressBook.ContactsGroups);
                // The old parent is found from the local group's ParentID before that value is
                // overwritten below, so the group is detached from the place where it actually
                // sits.
                ContactsGroup contactsGroupOldParent = CommonFunctions.GetGroupOnID(contactsGroupToModify.ParentID, CommonData.AddressBook.ContactsGroups);
                if (contactsGroupOldParent != null)
                    contactsGroupOldParent.SubGroups.Remove(contactsGroupToModify);
                else
                    _commonData.AddressBook.ContactsGroups.Remove(contactsGroupToModify);

                // A ParentID of -1 means the group goes to the top-level list of the address book.
                if (_contacsGroupToUpdate.ParentID != -1)
                    CommonFunctions.GetGroupOnID(_contacsGroupToUpdate.ParentID, CommonData.AddressBook.ContactsGroups).SubGroups.Add(contactsGroupToModify);
                else
                    _commonData.AddressBook.ContactsGroups.Add(contactsGroupToModify);

                contactsGroupToModify.Name = _contacsGroupToUpdate.Name;
                contactsGroupToModify.ParentID = _contacsGroupToUpdate.ParentID;
            }
        }

        public override string GetDescription()
        {
            return "Обновление группы контактов";
        }
    }
}
