/*
 * Creates a new contact in a group by passing work back and forth between the worker thread and
 * the ProgressChanged handler. Step 10 asks the handler to build an empty contact and open it for
 * editing, and DoWork polls until that finishes. The contact is saved to storage only if the
 * editor returns true. After saving, step 20 adds the contact to the in-memory group. Cancelling
 * the editor ends the task without change, and a storage failure throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    class TaskNewContact : Task
    {
        ContactsGroup _contactsGroup;
        Contact _contact;
        /// <summary>
        /// These fields are shared by the two threads: the editor's result, and two hand-off flags
        /// that DoWork waits on, one per step.
        /// </summary>
        bool _resultOfEditing,
             _contactEdited,
             _contactAdded;

        public TaskNewContact(CommonData commonData, BackgroundWorker backgroundWorker, ContactsGroup contactsGroup)
        {
            this.assign(backgroundWorker, commonData);
            _contactsGroup = contactsGroup;
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _contactEdited = false;
            BackgroundWorker.ReportProgress(10);
            while (!_contactEdited)
            { 
                System.Threading.Thread.Sleep(100);
            }

            if (_resultOfEditing)
            {
                // Starts as true, so the result is exactly what AddContacts returns.
                bool result = true;

                result = result && CommonData.DatabaseAdapter.AddContacts(new List<Contact> { _contact }, _contactsGroup);
                if (result)
                {
                    _contactAdded = false;
                    BackgroundWorker.ReportProgress(20);
                    while (!_contactAdded)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
                else
                    throw new Exception("При сохранении нового контакта произошла ошибка в хранилище данных.");
            }
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 10)
            {
                _contact = new Contact();

                _resultOfEditing = CommonFunctions.EditContact(_contact, true);
                _contactEdited = true;
            }

            if (e.ProgressPercentage == 20)
            {
                _contactsGroup.AddContact(_contact);
                _contactAdded = true;
            }
        }

        public override string GetDescription()
        {
            return "Добавление нового контакта";
        }
    }
}
