using System;
using System.Collections.Generic;

using System.Threading;
using System.ComponentModel;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Перенести контакты из одной группы в другую
    /// </summary>
    internal class TaskMoveContacts : Task
    {
        #region ДАННЫЕ TASK'А
        /// <summary>
        /// Контакты, которые нужно переместить
        /// </summary>
        private IEnumerable<Contact> _contactsToMove;

        /// <summary>
        /// группа контактов, из которой контакты необходимо переместить
        /// </summary>
        private ContactsGroup _contactsGroupFrom;

        /// <summary>
        /// группа контактов, в которую контакты необходимо переместить
        /// </summary>
        private ContactsGroup _contactsGroupTo;
        #endregion


        #region ВРЕМЕННЫЕ ДАННЫЕ
        /// <summary>
        /// Флаг позволяющий синхронизировать ход выполнения задачи
        /// </summary>
        private bool _contactsMoved;
        #endregion


        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="contactsToMove">Контакты, которые нужно переместить</param>
            /// <param name="contactsGroupFrom">группа контактов, из которой контакты необходимо переместить</param>
            /// <param name="contactsGroupTo">группа контактов, в которую контакты необходимо переместить</param>
            public TaskMoveContacts(CommonData commonData, BackgroundWorker backgroundWorker, IEnumerable<Contact> contactsToMove, ContactsGroup contactsGroupFrom, ContactsGroup contactsGroupTo)
            {
                // Must run first so the worker is ready before any data is set.
                assign(backgroundWorker, commonData);

                // Copied so later changes to the caller's sequence cannot change which contacts
                // move.
                _contactsToMove = new List<Contact>(contactsToMove);
                _contactsGroupFrom = contactsGroupFrom;
                _contactsGroupTo = contactsGroupTo;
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
            // Moving into the same group is a no-op that still completes without error.
            if (_contactsGroupFrom != _contactsGroupTo)
            {
                // The store is changed first; the in-memory groups follow only on success.
                if (_commonData.DatabaseAdapter.MoveContacts(_contactsToMove, _contactsGroupFrom, _contactsGroupTo))
                {
                    // Reset before reporting so a value from an earlier run cannot end the wait
                    // early.
                    _contactsMoved = false;
                    // The group collections are changed on the starting thread via code 10.
                    _backgroundWorker.ReportProgress(10);

                    // ждём, пока отметки в главном окне не будут перенесены
                    while (!_contactsMoved)
                        Thread.Sleep(100);
                }
                else
                    throw StorageError();
            }
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reached only after the store accepted the move.
            if (e.ProgressPercentage == 10) // контакты перемещены в хранилище
            {
                // Iterates the task's own copy, so the source group can be modified inside the
                // loop.
                foreach (Contact c in _contactsToMove)
                {
                    _contactsGroupFrom.RemoveContact(c);
                    _contactsGroupTo.AddContact(c);
                }

                // Set after all contacts are moved, releasing the waiting worker.
                _contactsMoved = true;
            }
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user in completion and error messages.
            return "Перемещение контактов";
        }
        #endregion
    }
}
