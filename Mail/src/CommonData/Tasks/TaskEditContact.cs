using System;

using System.Threading;
using System.ComponentModel;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Редактировать контакт
    /// </summary>
    internal class TaskEditContact : Task
    {
        #region ДАННЫЕ TASK'А
        /// <summary>
        /// группа контактов, в которую входит данный контакт
        /// </summary>
        private ContactsGroup _contactsGroupParent;

        /// <summary>
        /// Контакт, который нужно отредактировать
        /// </summary>
        private Contact _contact;
        #endregion


        #region ВРЕМЕННЫЕ ДАННЫЕ
        /// <summary>
        /// Флаг позволяющий синхронизировать ход выполнения задачи
        /// </summary>
        private bool _contactEdited;

        /// <summary>
        /// Сохраняет данные о результате редактирования контакта
        /// </summary>
        private bool _resultOfEditingContact;
        #endregion


        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="commonData">Данные о клиенте почты</param>
            /// <param name="backgroundWorker">Поток</param>
            /// <param name="contactsGroupParent">группа контактов, в которую входит данный контакт</param>
            /// <param name="contact">контакт, который нужно отредактировать</param>
            public TaskEditContact(CommonData commonData, BackgroundWorker backgroundWorker, ContactsGroup contactsGroupParent, Contact contact)
            {
                assign(backgroundWorker, commonData);
                _contactsGroupParent = contactsGroupParent;
                _contact = contact;
            }
            #endregion
        #endregion


        #region ПЕРЕОПРЕДЕЛЕНИЕ
        /// <summary>
        /// Выполняет операцию в отдельном потоке
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Snapshot taken before the dialog edits _contact, so a failed store update can be
            // rolled back.
            Contact contactCopy = new Contact(_contact); // для отката в случае
            _contactEdited = false;
            // The dialog must be shown on the starting thread, so DoWork hands off via code 10 and
            // waits.
            BackgroundWorker.ReportProgress(10);

            // Polls every 100 ms; if the dialog never returns, the worker waits forever.
            while (!_contactEdited) // ждём, пока контакт будет обновлён
                Thread.Sleep(100);

            // Store update happens only when the dialog returned true; a cancelled dialog ends the
            // task without error.
            if (_resultOfEditingContact && !_commonData.DatabaseAdapter.UpdateContact(_contact))
            {
                // Restores only this task's field; the object the dialog edited still holds the
                // changes.
                _contact = new Contact(contactCopy);
                throw new Exception("При обновлении контакта произошла ошибка в хранилище данных. Изменения утеряны.");
            }
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 10) // отображаем диалог
            {
                // Editing is allowed only for contacts whose parent group is not a system group.
                _resultOfEditingContact = CommonFunctions.EditContact(_contact, !_contactsGroupParent.IsSystem);
                // Set after the dialog result is stored so the worker never reads a stale result.
                _contactEdited = true;
            }
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user in completion and error messages.
            return "Редактирование контакта";
        }
        #endregion
    }
}
