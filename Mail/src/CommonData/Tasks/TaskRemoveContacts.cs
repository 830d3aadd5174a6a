/*
 * Deletes contacts from a group after the user confirms. DoWork reports step 10 and polls every
 * 100 ms while the handler shows a confirmation window and records the answer. Only an answer of
 * true lets the task continue. The contacts are removed from storage on the worker thread, then
 * step 20 has the handler remove each one from the in-memory group and set the flag that releases
 * DoWork. A declined or closed dialog ends the task without change, and a storage failure throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    class TaskRemoveContacts : Task
    {
        List<Contact> _contactsToRemove;
        ContactsGroup _contactsGroupParent;
        /// <summary>
        /// Nullable; any value other than true, including null, counts as a refusal.
        /// </summary>
        bool? _confirm;
        bool _confirmUpdated;
        bool _contactsDeleted;

        public TaskRemoveContacts(CommonData commonData, BackgroundWorker backgroundWorker, IEnumerable<Contact> contactsToRemove, ContactsGroup contacsGroupParent)
        {
            assign(backgroundWorker, commonData);
            // The contacts are copied, so the same contacts are removed from storage and locally
            // even if the caller's collection changes.
            _contactsToRemove = new List<Contact>(contactsToRemove);
            _contactsGroupParent = contacsGroupParent;
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Reset on each run; the handler overwrites it before setting the hand-off flag.
            _confirm = true;
            _confirmUpdated = false;

            _backgroundWorker.ReportProgress(10);
            while (!_confirmUpdated)
            {
                System.Threading.Thread.Sleep(100);
            }
            if (_confirm == true)
            {
                if (_commonData.DatabaseAdapter.RemoveContacts(_contactsToRemove, _contactsGroupParent))
                {
                    _contactsDeleted = false;
                    _backgroundWorker.ReportProgress(20);
                    while (!_contactsDeleted)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
                else
                    throw new System.Exception("При удалении произошла ошибка в хранилище данных. Некоторые из контактов, возможно, не удалены.");
            }
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 10)
            {
                _confirm = CommonFunctions.ConfirmUsingWindow("", "Вы действительно хотите удалить все выбранные контакты без возможности восстановления?");
                _confirmUpdated = true;
            }
            if (e.ProgressPercentage == 20)
            {
                foreach (Contact currentContact in _contactsToRemove)
                    _contactsGroupParent.Contacts.Remove(currentContact);
                _contactsDeleted = true;
            }
        }

        public override string GetDescription()
        {
            return "Удаление контактов";
        }
    }
}
