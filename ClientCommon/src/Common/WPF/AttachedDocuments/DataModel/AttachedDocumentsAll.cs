/*
 * Sends changed attached documents and their signatures to the server, and reloads the document
 * list with its lookup tables. Commit goes through four stages in order: it uploads files that
 * have a local rooted path, saves the changed records through the contract, uploads signatures of
 * unchanged signed records, and then saves the signature records. Refresh queues several fetches
 * into one multi-request and reads the answers back in the same order. CommitEx and RefreshEx wrap
 * these calls and hand back a callback to run on the main thread. The ExcludeFromUpdate set is
 * shared between the methods: records whose upload failed are added to it, it keeps them out of
 * the document save and out of the detail cleanup, and it is cleared afterwards.
 */
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.FileSending;
using TemplateMethods = Velvotra.Common.WPF.Tools.TemplateMethods;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    /// <summary>
    /// Реализация: для всех записей.
    /// </summary>
    public class AttachedDocumentsAll : AttachedDocumentsControl
    {
        /// <summary>
        /// Тип редактирования сущности "Документ".
        /// </summary>
        /// <param name="entity">Сущность.</param>
        public AttachedDocumentsAll(AttachedDocumentsEntity entity) : base(entity)
        {
        }

        /// <summary>
        /// Тип редактирования сущности "Документ".
        /// </summary>
        /// <param name="contract">Контракт.</param>
        /// <param name="entity">Сущность.</param>
        public AttachedDocumentsAll(IContractServerProxyMethods contract, AttachedDocumentsEntity entity) : base(contract,   entity)
        {
        }

        /// <summary>
        /// Сохранить.
        /// <para>isSuccess - загружать данные.</para>
        /// </summary>
        public override bool Commit(List<ErrorMessage> resultMessages)
        {
            // Stays false unless a save stage sets it. If there are no changed records and no
            // signatures to save, Commit returns false.
            bool isSuccess = false;
            var actionObject = "Документы";
            // Builds the exception text from a step name, lowercasing it. Each throw of it happens
            // inside a per-record try, so it becomes a warning for that record and does not stop
            // Commit.
            var doum = new Func<string, AttachedDocumentsAllException>(step => new AttachedDocumentsAllException($"Невозможно отправить {actionObject.ToLower()}." + Environment.NewLine + $"Не удалось {step.ToLower()}."));
            // Creates one sender per record. It passes HasCancellation as the cancel check and
            // wires the four progress events so that each one writes the event detail into that
            // record and updates Status under OnUpdateLock.
            var temp = new Func<AttachedDocumentsEntity, ServerMethodForFileSending>(x =>
            {
                var res = new ServerMethodForFileSending(() => HasCancellation());

                //Функциии событий.
                res.StartedMethod += new TemplateMethods.EventTemplateMethod<IDetailFileSending>((s, e) => OnUpdateLock(() =>
                {
                    x.UpdateProcess(e.Detail);

                    Status = $"{e.Detail.Message}: Выполнение...";
                }));
                res.FinishedMethod += new TemplateMethods.EventTemplateMethod<IDetailFileSending>((s, e) => OnUpdateLock(() =>
                {
                    x.UpdateProcess(e.Detail);

                    Status = $"{e.Detail.Message}: Завершено!";
                }));
                res.CanceledMethod += new TemplateMethods.EventTemplateMethod<IDetailFileSending>((s, e) => OnUpdateLock(() =>
                {
                    x.UpdateProcess(e.Detail);

                    Status = $"{e.Detail.Message}: Прервано!";
                }));
                res.ExecutionMethod += new TemplateMethods.EventTemplateMethod<IDetailFileSending>((s, e) => OnUpdateLock(() =>
                {
                    x.UpdateProcess(e.Detail);

                    // For the third of ten parts this shows "<message>: Отправлено 3/10".
                    Status = $"{e.Detail.Message}: Отправлено {e.Detail.CurrentPart}/{e.Detail.PartsCount}";
                }));

                return res;
            });

            //Отфильтрованные записи, по которым будут выполняться действия.
            var predicateSending = new Func<AttachedDocumentsEntity, bool>(x => x.FileName != null && System.IO.Path.IsPathRooted(x.FileName) && (x.State == EntityState.Modified || x.State == EntityState.Added));
            // True once an upload returned a non-empty Guid, which means a temporary file exists
            // on the server and must be cleaned if the operation is cancelled.
            var predicateSended = new Func<AttachedDocumentsEntity, bool>(x => x.DetailSending != null && x.DetailSending.Result != Guid.Empty);
            // Records with any pending state (added, modified or otherwise not unmodified) go to
            // the document save, except those whose upload failed in this Commit.
            var predicateDocument = new Func<AttachedDocumentsEntity, bool>(x => x.State != EntityState.Unmodified && !ExcludeFromUpdate.Contains(x));
            // Signatures are sent only for records with no pending changes that hold a non-empty
            // signing result.
            var predicateSign = new Func<AttachedDocumentsEntity, bool>(x => x.State == EntityState.Unmodified && x.DetailSigning != null && x.DetailSigning.Result != null && x.DetailSigning.Result.Any());

            //Очистить ошибки записей.
            OnUpdateLockFast(() =>
            {
                // A return here only leaves this clearing lambda. Commit goes on to the upload
                // loop, which checks for cancellation again before its first send.
                foreach (var e in Entity)
                {
                    //Отмена.
                    if (HasCancellation())
                    {
                        return;
                    }

                    e.ClearProcess();
                }
            });

            //Отправить файлы, где актуальный пуь в файлу.
            var newDetail = Entity.Where(predicateSending);
            // newDetail is a deferred query, so the cleanup below enumerates it again and finds
            // every record whose upload has already produced a server Guid.
            foreach (var item in newDetail)
            {
                //Отмена.
                if (HasCancellation())
                {
                    // Cancelled before this record was sent: removes the temporary files already
                    // uploaded and returns false. The finally block then wipes the progress and
                    // errors on every record, so no partial state is left on screen.
                    try
                    {
                        Status = "Отмена...";

                        //Очистить временные файлы на сервере.
                        foreach (var cleanItem in newDetail.Where(predicateSended))
                            ServerProxyCommon.Instance.CleanTempFileData(cleanItem.DetailSending.Result);

                        return false;
                    }
                    finally
                    {
                        OnUpdateLockFast(() =>
                        {
                            foreach (var e in Entity)
                            {
                                e.ClearProcess();
                                e.ClearError();
                            }
                        });
                    }
                }

                // A fresh sender per record keeps the progress events bound to that record only.
                var sending = temp(item);
                try
                {
                    //Отправить файл на сервер.
                    if (sending.Execute(item.FileName, Entity.BelongsTo, Entity.FolderName, Entity.PartSize, Entity.MaxAttemptsSend) == Guid.Empty && !HasCancellation())
                        throw doum("Отправить файл");
                }
                catch (Exception ex)
                {
                    //Исключить файл при обновление.
                    ExcludeFromUpdate.Add(item);

                    //Привязать ошибку к конкретному файлу.
                    OnUpdateLock(() => item.LastError = ex.Message);

                    // Upload failures are reported as Warning, so on their own they do not make
                    // the Error check below fail. The record is instead kept out of the save
                    // through ExcludeFromUpdate.
                    resultMessages.Add(new ErrorMessage("Ошибка при попытке загрузить: " + item.DocumentName + " - " + ex.Message, MessageType.Warning));
                }

                //Отмена.
                if (HasCancellation())
                {
                    // Cancellation during or just after this send follows the same cleanup as
                    // above. It includes the current record if its upload already returned a Guid.
                    try
                    {
                        Status = "Отмена...";

                        //Очистить временные файлы на сервере.
                        foreach (var cleanItem in newDetail.Where(predicateSended))
                            ServerProxyCommon.Instance.CleanTempFileData(cleanItem.DetailSending.Result);

                        return false;
                    }
                    finally
                    {
                        OnUpdateLockFast(() =>
                        {
                            foreach (var e in Entity)
                            {
                                e.ClearProcess();
                                e.ClearError();
                            }
                        });
                    }
                }
            }

            //Обновить записи, где произошли изменения.
            var currentEntity = Entity.Where(predicateDocument).ToDictionary(x => x.Export(), y => y.DetailSending?.Result ?? Guid.Empty);
            // Each exported record is paired with the Guid of its uploaded temp file, or
            // Guid.Empty when no new file was sent, for example when only fields changed. The save
            // is skipped when nothing qualifies, and isSuccess then keeps its value.
            if (currentEntity?.Any() == true)
            {
                // When Contract or its save delegate is null, messages is null, and success then
                // depends only on the messages collected so far.
                var messages = Contract?.FilesDocumentSave?.Invoke(currentEntity);
                if (messages != null && messages.Any())
                {
                    resultMessages.AddRange(messages);
                }

                // Any Error-typed message fails the commit, including errors gathered before the
                // save. Warnings from failed uploads do not.
                isSuccess = resultMessages.Any(a => a.Type == MessageType.Error) != true;
            }

            //Отправить подпись.
            var newDetailSigning = Entity.Where(predicateSign);
            // Second upload stage for signatures. It follows the same cancel, send and catch
            // pattern as the file loop.
            foreach (var item in newDetailSigning)
            {
                //Отмена.
                if (HasCancellation())
                {
                    // Cleanup here covers only signed records that already have a server Guid.
                    // Temp files from the first stage are not revisited on this path.
                    try
                    {
                        Status = "Отмена...";

                        //Очистить временные файлы на сервере.
                        foreach (var cleanItem in newDetailSigning.Where(x => predicateSign(x) && predicateSended(x)))
                            ServerProxyCommon.Instance.CleanTempFileData(cleanItem.DetailSending.Result);

                        return false;
                    }
                    finally
                    {
                        OnUpdateLockFast(() =>
                        {
                            foreach (var e in Entity)
                            {
                                e.ClearProcess();
                                e.ClearError();
                            }
                        });
                    }
                }

                // The signature is sent through the same sender factory, so progress and Status
                // behave as in the file stage.
                var sending = temp(item);
                try
                {
                    //Отправить подпись на сервер.
                    if (sending.Execute(item.DetailSigning.Result, Entity.BelongsTo, Entity.FolderName, Entity.PartSize, Entity.MaxAttemptsSend) == Guid.Empty && !HasCancellation())
                        throw doum("Отправить подпись");

                    //Если сертификат не сущестует на сервере, то добавить его.
                    if (!ServerProxyCommon.Instance.IsExistsCertificate(item.DetailSigning.Certificate.SerialNumber))
                        ServerProxyCommon.Instance.AddCertificate(item.DetailSigning.Certificate.RawData);

                }
                catch (Exception ex)
                {
                    //Исключить файл при обновление.
                    ExcludeFromUpdate.Add(item);

                    //Привязать ошибку к конкретному файлу.
                    OnUpdateLock(() => item.LastError = ex.Message);

                    resultMessages.Add(new ErrorMessage("Ошибка при попытке загрузить: " + item.DocumentName + " - " + ex.Message, MessageType.Warning));
                }

                //Отмена.
                if (HasCancellation())
                {
                    // Cancellation after a signature send removes the signature temp files and
                    // resets progress and errors, as in the other cancel branches.
                    try
                    {
                        Status = "Отмена...";

                        //Очистить временные файлы на сервере.
                        foreach (var cleanItem in newDetailSigning.Where(x => predicateSign(x) && predicateSended(x)))
                            ServerProxyCommon.Instance.CleanTempFileData(cleanItem.DetailSending.Result);

                        return false;
                    }
                    finally
                    {
                        OnUpdateLockFast(() =>
                        {
                            foreach (var e in Entity)
                            {
                                e.ClearProcess();
                                e.ClearError();
                            }
                        });
                    }
                }
            }
            //Обновить записи, где произошли изменения.
            var userId = ServerProxyCommon.Instance.GetCurrentUserId();
            // One sign record is built per signed record whose upload produced a Guid. Each uses
            // the current user, the certificate serial number as Certificate_Id and the client's
            // local time as SignedDate, keyed to its temp file Guid.
            var currentSign = Entity.Where(x => predicateSign(x) && predicateSended(x)).ToDictionary(x => new AttachedDocumentSign()
            {
                AttachedDocument_Id = x.AttachedDocument_Id,
                Certificate_Id = x.DetailSigning?.Certificate?.SerialNumber,
                SignedBy = userId,
                SignedDate = DateTime.Now,
                Actual = true,
                State = UnitState.Added
            }, y => y.DetailSending?.Result ?? Guid.Empty);
            // The signature save runs only when at least one signature was uploaded. Its messages
            // are added to resultMessages.
            if (currentSign?.Any() == true)
            {
                var messages = Contract?.FilesDocumentSignSave?.Invoke(currentSign);
                if (messages != null && messages.Any())
                {
                    resultMessages.AddRange(messages);
                }

                // Forces success when no record is waiting for a document save. Example: only a
                // signature was added, so the document stage never ran, isSuccess was still false
                // from the start, and it becomes true here. Otherwise the result of the document
                // save is kept.
                isSuccess = Entity.Any(predicateDocument) != true ? true : isSuccess;
            }
            return isSuccess;
        }

        /// <summary>
        /// Обновить данные.
        /// <para>resultDocuments - список полученных записей.</para>
        /// </summary>
        public override bool Refresh(List<AttachedDocument> resultDocuments)
        {
            // Same message pattern as in Commit, worded for loading. Every null answer below
            // aborts Refresh with this exception.
            var actionObject = "Документы";
            var doum = new Func<string, AttachedDocumentsAllException>(step => new AttachedDocumentsAllException($"Невозможно загрузить {actionObject.ToLower()}." + Environment.NewLine + $"Не удалось загрузить {step.ToLower()} к запрашиваемым данным. Обратитесь за помощью в техническую поддержку."));

            // Answers are read back with GetRequestNextValue in the order the requests were added.
            // Each optional request must therefore be read under exactly the same condition it was
            // added with, or later values shift to the wrong type.
            var requestFactory = new ClientMultiRequestFactory();

            //Текущий пользователь.
            requestFactory.AddRequest("GetCurrentUserId");


            //Документы.
            requestFactory.AddRequest(Contract?.DocumentFetch?.Method.Name, new[] { Entity.OwnerRow_Id });

            //Подписи документов.
            if (Contract?.DocumentSignFetch?.Method != null)
            {
                // Added only when the contract defines the delegate. The matching read below
                // checks the same condition.
                requestFactory.AddRequest(Contract?.DocumentSignFetch?.Method.Name, new[] { Entity.OwnerRow_Id });
            }

            //Типы документов.
            if (Contract?.DocumentTypeFetch?.Method != null)
            {
                requestFactory.AddRequest(Contract?.DocumentTypeFetch?.Method.Name);
            }

            //Статусы документов.
            if (Contract?.DocumentStatusFetch?.Method != null)
            {
                requestFactory.AddRequest(Contract?.DocumentStatusFetch?.Method.Name);
            }

            //Выполнить.
            requestFactory.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(requestFactory.Request);

            //Отмена. 
            if (HasCancellation())
            {
                // Cancelled after the server call: nothing is read, resultDocuments stays unfilled
                // and the lookup tables are left as they were.
                return false;
            }

            //Текущий пользователь.
            CurrentUserId = requestFactory.GetRequestNextValue<string>();
            // A null user id means the first answer is missing, so Refresh fails here before
            // touching any table.
            if (CurrentUserId == null)
            {
                throw doum("Данные по текущему пользователю");
            }

            //Документы.
            var tempAttachedDocument = requestFactory.GetRequestNextValue<AttachedDocument[]>();
            if (tempAttachedDocument == null)
            {
                throw doum("Документы");
            }
            // resultDocuments may be null. The documents are then checked but not returned.
            resultDocuments?.AddRange(tempAttachedDocument);

            //Подписи документов.
            AttachedDocumentSign[] tempAttachedDocumentSign = null;
            if (Contract?.DocumentSignFetch?.Method != null)
            {
                // Only signatures marked Actual are kept. A null answer stays null through the
                // null-conditional calls and triggers the exception.
                tempAttachedDocumentSign = requestFactory.GetRequestNextValue<AttachedDocumentSign[]>()?.Where(w=>w.Actual)?.ToArray();
                if (tempAttachedDocumentSign == null)
                {
                    throw doum("Подписи документов");
                }
            }

            //Типы документов.
            AttachedDocumentType[] tempAttachingDocumentType = null;
            if (Contract?.DocumentTypeFetch?.Method != null)
            {
                tempAttachingDocumentType = requestFactory.GetRequestNextValue<AttachedDocumentType[]>();
                if (tempAttachingDocumentType == null)
                {
                    throw doum("Типы документов");
                }
            }

            //Статусы документов.
            AttachedDocumentStatus[] tempAttachingDocumentStatus = null;
            if (Contract?.DocumentStatusFetch?.Method != null)
            {
                tempAttachingDocumentStatus = requestFactory.GetRequestNextValue<AttachedDocumentStatus[]>();
                if (tempAttachingDocumentStatus == null)
                {
                    throw doum("Статусы документов");
                }
            }

            //Обновить дополнительные таблицы.
            Entity.CrossDocumentSign.Clear();
            // Each lookup table is emptied and refilled with the fetched rows. A table whose fetch
            // is not defined by the contract receives null.
            Entity.CrossDocumentSign.RefreshRange(tempAttachedDocumentSign, EntitySettings.CommitDef);

            Entity.CrossDocumentType.Clear();
            Entity.CrossDocumentType.RefreshRange(tempAttachingDocumentType, EntitySettings.CommitDef);

            Entity.CrossDocumentStatus.Clear();
            Entity.CrossDocumentStatus.RefreshRange(tempAttachingDocumentStatus, EntitySettings.CommitDef);

            // Reached only when every requested answer was present. Missing answers throw instead
            // of returning false.
            return true;
        }

        /// <summary>
        /// Сохранение данных.
        /// </summary>
        protected override bool CommitEx(ref Action<bool> doWordMainThread)
        {
            //Сохранить данные.
            var successfully = false;
            // The list is captured by the callback, so messages from Commit are shown later on the
            // main thread.
            var resultErrors = new List<ErrorMessage>();
            try
            {
                successfully = Commit(resultErrors);

                //Обновить данные.
                doWordMainThread = (isSuccess) =>
                {
                    // A reload starts only when the caller reports success to the callback.
                    if (isSuccess)
                    {
                        RefreshAsync();
                    }
                    // The message list is shown whenever any non-Information message exists, even
                    // after a successful commit, for example upload warnings.
                    if (resultErrors.Any(a => a.Type != MessageType.Information))
                    {
                        GeneralMethods.ShowMessageList(resultErrors, "");
                    }
                };

                return successfully;
            }
            finally
            {
                // On failure the exclusion set is cleared here. On success it is left for the
                // reload, and RefreshEx clears it in its finally block.
                if (!successfully)
                {
                    ExcludeFromUpdate.Clear();
                }
            }
        }

        /// <summary>
        /// Loads data off the main thread and stages the documents with SetDef. The callback then
        /// confirms them with CommitDef and cleans up the per-record detail.
        /// </summary>
        protected override bool RefreshEx(ref Action<bool> doWordMainThread)
        {
            try
            {
                //Получить данные.
                var resultDocuments = new List<AttachedDocument>();
                // An exception from Refresh propagates after the finally block, and in that case
                // no callback is assigned.
                var successfully = Refresh(resultDocuments);

                // The fetched rows are staged here. They become current only when CommitDef runs
                // in the callback with a success flag.
                Entity.SetDef(resultDocuments);

                //Обновить данные.
                doWordMainThread = (isSuccess) =>
                {
                    try
                    {
                        if (isSuccess)
                        {
                            // Skipped on failure, so the staged rows are not committed.
                            Entity.CommitDef();
                        }
                    }
                    finally
                    {
                        //Очистить все не корректные данные по детализации.
                        AttachedDocumentsEntityHelper.Update(Entity, e => AttachedDocumentsEntityHelper.HasDetail(e) && !ExcludeFromUpdate.Contains(e), x =>
                        {
                            // Runs whether or not the refresh succeeded. Records with detail whose
                            // upload failed are skipped by the filter, so their process, sending,
                            // receiving and signing state stays visible.
                            x.ClearProcess();
                            x.ClearReceiving();
                            x.ClearSending();
                            x.ClearSigning();
                        });
                    }
                };
                return successfully;
            }
            finally
            {
                //Очистить список исключений.
                ExcludeFromUpdate.Clear();
            }
        }
    }

    #region Exceptions

    //Ошибка: метод не определен.
    internal class DocumentsControlNotImplementedException : NotImplementedException
    {
        /// <summary>
        /// Parameterless exception type. Its base message comes from NotImplementedException.
        /// </summary>
        public DocumentsControlNotImplementedException() : base()
        {
        }
    }

    #endregion
}
