/*
 * Saves the result of editing a message inside a background worker, first checking whether the
 * stored draft changed during editing. For the Drafts folder, the locally held version of the
 * original is compared with the copy passed in. If they differ or the original is gone, the worker
 * asks the UI through progress code 10 and waits; if the user agrees, it stores the edited message
 * as new and adds it to the Drafts list through code 20. Otherwise attachments and signatures are
 * diffed and written, the message is updated, and the original object takes the edited values.
 * Sending, when requested, is queued through CommonData.
 */
using Velvotra.Messages.Entities.MailObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;

namespace Velvotra.Mail.CommonData.Tasks
{
    class TaskEditMessageSaveData : Task
    {
        long _messagesFolderID;
        Message _messageEdited;
        Message _messageOriginal;
        Message _messageOriginalCopy;

        bool _shouldBeSent;

        /// <summary>
        /// Set by the progress handler and polled by the worker; _userDecidedAboutSaving and
        /// _messageAdded end the two wait loops.
        /// </summary>
        bool _userAgreedToSaveMessageAsNew;
        bool _userDecidedAboutSaving;
        bool _messageAdded;

        public TaskEditMessageSaveData(CommonData commonData,
                                       BackgroundWorker backgroundWorker,
                                       long messagesFolderID,
                                       Message messageEdited,
                                       Message messageOriginal,
                                       Message messageOriginalCopy,
                                       bool shouldBeSent)
        {
            assign(backgroundWorker, commonData);
            _messagesFolderID = messagesFolderID;
            _messageEdited = messageEdited;
            _messageOriginal = messageOriginal;
            _messageOriginalCopy = messageOriginalCopy;
            _messagesFolderID = messagesFolderID;
            _shouldBeSent = shouldBeSent;
        }

        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool needNewMessage = false;
            // Only drafts get the change check; for any other folder needNewMessage stays false
            // and the edit is written straight over the stored message.
            if (_messagesFolderID == _commonData.DraftMessagesFolder.ID) // если редактирование черновика
            {
                var messageForCompare = CommonFunctions.GetMessagesFolderOnID(_messagesFolderID, _commonData.MessagesFolders).GetMessageOnId(_messageOriginal.ID); // сравниваем сообщение на входе с тем, что есть в локальном объекте
                if (messageForCompare != null)
                {
                    messageForCompare = new Message(messageForCompare);
                    // Date and DateOfFirstRead are taken from the local version, so a difference
                    // in these two fields alone does not count as a change.
                    _messageOriginalCopy.Date = messageForCompare.Date;
                    _messageOriginalCopy.DateOfFirstRead = messageForCompare.DateOfFirstRead;
                    if (!messageForCompare.CompareFieldsValues(_messageOriginalCopy))
                        needNewMessage = true;
                }
                else
                {
                    // A draft no longer found locally is treated as changed.
                    needNewMessage = true;
                }
            }

            if (needNewMessage) // если нужно просигнализировать об изменениях
            {
                // Both flags are reset before reporting, so the wait loop cannot pass on a value
                // left from an earlier run.
                _userAgreedToSaveMessageAsNew = false;
                _userDecidedAboutSaving = false;
                // 10 and 20 are markers for the handler below, not progress amounts. The handler
                // runs where BackgroundWorker raises ProgressChanged, and this thread sleeps in
                // 100 ms steps until the handler sets the flag.
                _backgroundWorker.ReportProgress(10);
                while (!_userDecidedAboutSaving)
                {
                    Thread.Sleep(100);
                }
                // If the user declines, nothing is written and the method ends.
                if (_userAgreedToSaveMessageAsNew) // если пользователь захотел отдельное сообщение
                {
                    _commonData.DatabaseAdapter.AddNewMessages(new List<Message>() { _messageEdited });
                    _messageAdded = false;
                    // The Drafts list is changed through the progress handler, not from this
                    // thread, and the loop waits for that before any sending is queued.
                    _backgroundWorker.ReportProgress(20);
                    while (!_messageAdded)
                    {
                        Thread.Sleep(100);
                    }
                    if (_shouldBeSent) // если новый черновик нужно отправить
                    {
                        // SendMessages only enqueues; this task's worker is still busy, so sending
                        // starts after this task completes.
                        _commonData.SendMessages(new List<Message>() { _messageEdited }, _messagesFolderID);
                    }
                }

            }
            else
            {
                IEnumerable<Attachment> attachmentsToRemove;
                IEnumerable<Attachment> attachmentsToAdd;

                // Lists to remove and to add are derived from the original copy and the edited
                // version; only non-empty lists reach the store.
                CommonFunctions.CompareListsOfAttachments(_messageOriginalCopy.Attachments, _messageEdited.Attachments, out attachmentsToRemove, out attachmentsToAdd);

                // &= evaluates each store call even after an earlier one returned false, so all
                // steps run and one error is raised at the end.
                bool updatedSuccessful = true;
                if (attachmentsToRemove.Count() > 0)
                {
                    updatedSuccessful &= _commonData.DatabaseAdapter.RemoveAttachments(attachmentsToRemove);
                }
                if (attachmentsToAdd.Count() > 0)
                {
                    updatedSuccessful &= _commonData.DatabaseAdapter.AddAttachments(attachmentsToAdd, _messageOriginalCopy.ID);
                }

                IEnumerable<Signature> signaturesToRemove;
                IEnumerable<Signature> signaturesToAdd;

                CommonFunctions.CompareListsOfSignatures(_messageOriginalCopy.Signatures, _messageEdited.Signatures, out signaturesToRemove, out signaturesToAdd);

                if (signaturesToRemove.Count() > 0)
                {
                    updatedSuccessful &= _commonData.DatabaseAdapter.RemoveSignatures(signaturesToRemove);
                }
                if (signaturesToAdd.Count() > 0)
                {
                    updatedSuccessful &= _commonData.DatabaseAdapter.AddSignatures(signaturesToAdd, _messageOriginalCopy.ID);
                    // Only when signatures are added are the edited message's attachments also
                    // passed to AddDocSignatures.
                    updatedSuccessful &= _commonData.DatabaseAdapter.AddDocSignatures(_messageEdited.Attachments, _messageOriginalCopy.ID);
                }

                updatedSuccessful &= _commonData.DatabaseAdapter.UpdateMessages(new List<Message>() { _messageEdited }); 
                
                if (!updatedSuccessful)
                {
                    throw new Exception("При сохранении сообщения произошла ошибка в хранилище данных. Изменения могли быть утеряны.");
                }
                else
                {
                    // The update above already wrote the edited message, so a pending importance
                    // change for the same ID is dropped.
                    if (_commonData.MessagesWithChangedImportance.ContainsKey(_messageEdited.ID))
                    {
                        _commonData.MessagesWithChangedImportance.Remove(_messageEdited.ID);
                    }

                    // The in-memory original takes the edited values only after the store
                    // succeeded; when the store fails, the exception above leaves it unchanged.
                    _messageOriginal.CopyFrom(_messageEdited);
                    if (_shouldBeSent)
                    {
                        _commonData.SendMessages(new List<Message>() { _messageOriginal }, _messagesFolderID);
                    }
                }
            }
        }

        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 10)
            {
                // The confirmation result is compared with true, so any other result counts as
                // declining.
                _userAgreedToSaveMessageAsNew = CommonFunctions.ConfirmUsingWindow("Сохранение изменений", "Во время редактирования сообщения в него были внесены изменения. Сохранить текущий вариант сообщения как отдельное сообщение?") == true;
                _userDecidedAboutSaving = true;
            }
            else if (e.ProgressPercentage == 20)
            {
                CommonData.DraftMessagesFolder.Messages.Add(_messageEdited);
                _messageAdded = true;
            }
        }

        public override string GetDescription()
        {
            return "Редактирование сообщения: взаимодействие с хранилищем данных";
        }
    }
}
