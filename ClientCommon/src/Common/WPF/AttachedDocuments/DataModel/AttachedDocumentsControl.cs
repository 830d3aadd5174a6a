/*
 * Downloads attached documents from the server, signs them, detaches signatures and changes their
 * status, all on top of an entity control. Each Ex method loops over the entities and builds one
 * server call per entity. That call's progress events update the entity and the Status text under
 * one shared lock. Cancellation is checked before and after each call. A failure on one item goes
 * into that entity's LastError and a message list, and the loop continues. Signing first runs the
 * download step and signs only the entities HasSuccess keeps. Each async wrapper passes an Ex
 * method to ExecuteAsync, then calls the caller's callback and shows any non-success messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Common.WPF.Tools.FileReceiving;
using Velvotra.Common.WPF.Tools.FileSending;
using Velvotra.Common.WPF.Tools;
using System.IO;
using sim = Velvotra.Messages.Entities;
using Velvotra.Common.WPF.Tools.FileSign;

namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    public abstract class AttachedDocumentsControl : EntityControlDiagnostics<AttachedDocumentsEntity>
    {
        /// <summary>
        /// Every OnUpdateLock call holds this lock, so the progress handlers and the bulk clearing
        /// passes change entities and Status one at a time.
        /// </summary>
        private readonly object _locker = new object ();
        /// <summary>
        /// Any item added here fails the ConditionToUpdate predicate set in the constructor, which
        /// keeps that entity out of updates.
        /// </summary>
        public IList<IEntityCustom> ExcludeFromUpdate { get; } = new List<IEntityCustom>();

        protected AttachedDocumentsControl(AttachedDocumentsEntity entity)
            : base(entity)
        {
            InfCommit = "Сохранение документов";
            InfRefresh = "Обновление документов";

            // An item passes only when it is not in ExcludeFromUpdate; the leading true does not
            // change the result.
            ConditionToUpdate = (item) =>
            {
                return true && ExcludeFromUpdate.Contains(item) == false;
            };
        } 

        /// <summary>
        /// Only this overload sets Contract; with the other one, Contract stays null, so
        /// DetachSignDocumentAsync's null-conditional call invokes nothing and reports no errors.
        /// </summary>
        protected AttachedDocumentsControl(IContractServerProxyMethods contract, AttachedDocumentsEntity entity)
            :this(entity)
        {
            Contract = contract;
        }

        public int AccessParameter { get { return Entity.AccessParameter; } }
        public string CurrentUserId { get; protected set; }

        public IContractServerProxyMethods Contract { get; private set; }

        public event EventHandler BeginUpdate;
        public event EventHandler EndUpdate;

        protected void OnBeginUpdate()
        {
            BeginUpdate?.Invoke(this, EventArgs.Empty);
        }

        protected void OnEndUpdate()
        {
            EndUpdate?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// EndUpdate is raised in finally, so every BeginUpdate is matched even when the action
        /// throws; because the lock is re-entrant, nested calls raise nested Begin/End pairs.
        /// </summary>
        protected void OnUpdateLock(Action action)
        {
            lock (_locker)
            {
                OnBeginUpdate();
                try
                {
                    action();
                }
                finally
                {
                    OnEndUpdate();
                }
            }
        }

        /// <summary>
        /// The previous RaiseListChangedEvents value is saved and restored in finally, so a nested
        /// call gives back the outer caller's setting instead of forcing it to true.
        /// </summary>
        protected void OnUpdateLockFast(Action action)
        {
            OnUpdateLock(() =>
            {
                var raiseListChangedEvents = Entity.RaiseListChangedEvents;
                try
                {
                    Entity.RaiseListChangedEvents = false;
                    Entity.ModifiedIgnore(() => action());
                }
                finally
                {
                    Entity.RaiseListChangedEvents = raiseListChangedEvents;
                }
            });
        }

        /// <summary>
        /// Returns the whole input array once the loop finishes, even if some items failed (see
        /// LastError and messages); returns an empty array for null or empty input, when no
        /// downloaded items remain, or on cancellation.
        /// </summary>
        protected AttachedDocumentsEntity[] AttachSignDocumentEx(AttachedDocumentsEntity[] entities, bool usedCommonContainer, IList<ErrorMessage> messages)
        {
            if (entities == null || entities.Any() == false)
            {
                return new AttachedDocumentsEntity[0];
            }

            // Each of the call's four events copies the event detail into that entity's process
            // state and sets Status, all inside OnUpdateLock.
            Func<AttachedDocumentsEntity, ServerMethodForSigningAFile> createCall = (x) =>
            {
                var call = new ServerMethodForSigningAFile(HasCancellation);

                call.StartedMethod += (s, e) =>
                {
                    OnUpdateLock(() =>
                    {
                        x.UpdateProcess(e.Detail);

                        Status = e.Detail.Message + ": Выполнение...";
                    });
                };

                call.FinishedMethod += (s, e) =>
                {
                    OnUpdateLock(() =>
                    {
                        x.UpdateProcess(e.Detail);

                        Status = e.Detail.Message + ": Завершено!";
                    });
                };

                call.CanceledMethod += (s, e) =>
                {
                    OnUpdateLock(() =>
                    {
                        x.UpdateProcess(e.Detail);

                        Status = e.Detail.Message + ": Прервано!";
                    });
                };
                call.ExecutionMethod += (s, e) =>
                {
                    OnUpdateLock(() =>
                    {
                        x.UpdateProcess(e.Detail);

                        Status = e.Detail.Message + ": Подписано - " + x.DocumentName;
                    });
                };

                return call;
            };

            // Resets process, receiving, signing and error state on every input entity, deleted
            // ones included, before the download step runs.
            OnUpdateLockFast(() =>
            {
                foreach (var process in entities)
                {
                    process.ClearProcess();
                    process.ClearReceiving();
                    process.ClearSigning();
                    process.ClearError();
                }
            });

            // Deleted entities are neither downloaded nor signed, but they remain in the array
            // this method returns.
            var loadEntities = LoadDocumentEx(entities.Where(w => w.State != EntityState.Deleted).ToArray(), messages)?.HasSuccess();
            if(loadEntities.Any() == false)
            {
                return new AttachedDocumentsEntity[0];
            }

            // Holds the container name of the latest successful signature; with
            // usedCommonContainer it is assigned to each later item and passed to Execute, so the
            // files after the first one share that container. Without usedCommonContainer, null is
            // passed each time.
            string container = string.Empty;
            foreach (var item in loadEntities)
            {
                // On cancellation, here or after the call, every entity loses its process and
                // receiving state, and an empty array is returned even if some files were already
                // signed in this run.
                if (HasCancellation())
                {
                    OnUpdateLockFast(() =>
                    {
                        foreach (var process in entities)
                        {
                            process.ClearProcess();
                            process.ClearReceiving();
                        }
                    });

                    Status = "Отмена...";

                    return new AttachedDocumentsEntity[0];
                }

                var call = createCall(item);

                if (usedCommonContainer && string.IsNullOrEmpty(container) == false)
                {
                    item.Container = container;
                }

                try
                {
                    // Signs the local file the download step wrote, found through
                    // DetailReceiving.FilePath.
                    var value = call.Execute(item.DetailReceiving.FilePath, usedCommonContainer ? container : null);

                    // A null or empty result throws only when the run has not been cancelled.
                    if (value?.Any() != true && HasCancellation() == false)
                    {
                        throw new Exception("Не удалось подписать файл.");
                    }

                    // Throws when the call reports no container name, so the item is not given an
                    // empty container.
                    if (string.IsNullOrEmpty(call.Container) != false)
                    {
                        throw new Exception("Не удалось получить имя контейнера.");
                    }

                    item.Container = call.Container;
                    container = call.Container;
                }
                catch (Exception e)
                {
                    OnUpdateLock(() =>
                    {
                        item.LastError = e.Message;
                    });

                    messages.Add(new ErrorMessage("Ошибка при попытке сформировать подпись: " + item.DocumentName + " - " + e.Message, MessageType.Error));
                }

                if (HasCancellation())
                {
                    OnUpdateLockFast(() =>
                    {
                        foreach (var process in entities)
                        {
                            process.ClearProcess();
                            process.ClearReceiving();
                        }
                    });

                    Status = "Отмена...";

                    return new AttachedDocumentsEntity[0];
                }
            }

            return entities;
        }

        /// <summary>
        /// The finally clears process state on the entities of this call found in Entity, even if
        /// the callback or the message display throws.
        /// </summary>
        public void AttachSignDocumentAsync(AttachedDocumentsEntity[] entities, bool usedCommonContainer, Action<bool, AttachedDocumentsEntity[]> runWorkerCompleted)
        {
            var resultMessages = new List<ErrorMessage>();

            ExecuteAsync("Формирование подписи", () =>
            {
                return AttachSignDocumentEx(entities, usedCommonContainer, resultMessages);
            }, (result, items) =>
            {
                try
                {
                    runWorkerCompleted(result, items);

                    if (resultMessages.Any(a => a.Type != MessageType.Success))
                    {
                        GeneralMethods.ShowMessageList(resultMessages, "");
                    }
                }
                finally
                {
                    AttachedDocumentsEntityHelper.Update(Entity, e => entities.Contains(e), x =>
                    {
                        x.ClearProcess();
                    });
                }
            });
        }

        /// <summary>
        /// Sends all entities in one server call as exported AttachedDocument items; cancellation
        /// is checked only after that call, so a cancelled run still returns an empty array after
        /// the detach was sent. There is no clearing step here.
        /// </summary>
        public void DetachSignDocumentAsync(AttachedDocumentsEntity[] entities, Action<bool, AttachedDocumentsEntity[]> runWorkerCompleted)
        {
            var resultErrors = new List<ErrorMessage>();

            ExecuteAsync("Открепление подписи", () =>
            {
                if (entities == null || entities.Any() == false)
                {
                    return new AttachedDocumentsEntity[0];
                }

                var errors = Contract?.DocumentSignDetach?.Invoke(entities.ToExports<Velvotra.Messages.Entities.AttachedDocument>().ToArray());

                if (errors != null && errors.Any() == true)
                {
                    resultErrors.AddRange(errors);
                }

                if (HasCancellation())
                {
                    Status = "Отмена...";

                    return new AttachedDocumentsEntity[0];
                }

                return entities;
            }, (result, items) =>
            {
                runWorkerCompleted(result, items);
                if (resultErrors.Any(a => a.Type != MessageType.Success))
                {
                    GeneralMethods.ShowMessageList(resultErrors, "");
                }
            });
        }

        /// <summary>
        /// Для того, что бы загрузить файл с сервера - это его файловое имя должно не являться абсолотным путём.
        /// </summary>
        protected AttachedDocumentsEntity[] LoadDocumentEx(AttachedDocumentsEntity[] entities, IList<ErrorMessage> messages)
        {
            if (entities == null || messages == null || entities.Any() == false)
            {
                return new AttachedDocumentsEntity[0];
            }

            Func<AttachedDocumentsEntity, ServerMethodForFileReceiving> createCall = (x) =>
            {
                var call = new ServerMethodForFileReceiving(HasCancellation);

                call.StartedMethod += (s, e) =>
                {
                    OnUpdateLock(() =>
                    {
                        x.UpdateProcess(e.Detail);

                        Status = e.Detail.Message + ": Выполнение...";
                    });
                };

                call.FinishedMethod += (s, e) =>
                {
                    OnUpdateLock(() =>
                    {
                        x.UpdateProcess(e.Detail);

                        Status = e.Detail.Message + ": Завершено!";
                    });
                };

                call.CanceledMethod += (s, e) =>
                {
                    OnUpdateLock(() =>
                    {
                        x.UpdateProcess(e.Detail);

                        Status = e.Detail.Message + ": Прервано!";
                    });
                };
                call.ExecutionMethod += (s, e) =>
                {
                    OnUpdateLock(() =>
                    {
                        x.UpdateProcess(e.Detail);

                        Status = string.Format("{0}: Загружено {1}/{2}", e.Detail.Message, e.Detail.CurrentPart, e.Detail.PartsCount);
                    });
                };

                return call;
            };

            Func<AttachedDocumentsEntity, bool> predicateDownload = (x) =>
            {
                // For example, "docs/a.pdf" passes, while "C:\docs\a.pdf" is rooted and is not
                // downloaded.
                return !Path.IsPathRooted(x.FileName);
            };

            // This pass stops at cancellation and leaves later entities with their old state; the
            // download loop then returns empty at its first check.
            OnUpdateLockFast(() =>
            {
                foreach (var process in entities)
                {
                    if (HasCancellation())
                    {
                        break;
                    }

                    process.ClearProcess();
                    process.ClearReceiving();
                    process.ClearError();

                    if (!predicateDownload(process))
                    {
                        process.LastError = "Файл не доступен к загрузке.";
                    }
                }
            });

            var folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Templates);
            // Only the first entity decides the target folder, so all files of this run go into
            // that one folder.
            var parent = entities.FirstOrDefault().Control?.Entity?.BelongsTo;
            var owner = entities.FirstOrDefault().Control?.Entity?.OwnerRow_Id.ToString();
            var downloadFolder = Path.Combine(folder, parent, owner);

            foreach (var item in entities.Where(predicateDownload).ToArray())
            {
                if (HasCancellation())
                {
                    OnUpdateLockFast(() =>
                    {
                        foreach (var process in entities)
                        {
                            process.ClearProcess();
                            process.ClearReceiving();
                        }
                    });

                    Status = "Отмена...";

                    return new AttachedDocumentsEntity[0];
                }

                var call = createCall(item);
                // For example, DocumentName "Contract" with FileName "docs/a.pdf" gives
                // downloadFolder\Contract.pdf.
                var fileName = Path.Combine(downloadFolder, item.DocumentName + Path.GetExtension(item.FileName));

                try
                {
                    // A DocumentName containing ".." segments can resolve outside downloadFolder;
                    // such a path is rejected and recorded as this item's error.
                    if (!IsInsideFolder(downloadFolder, fileName))
                    {
                        throw new Exception("Файл не доступен к загрузке.");
                    }

                    var result = call.Execute(fileName, item);

                    // A false result counts as a failure only when the run was not cancelled.
                    if (result == false && HasCancellation() == false)
                    {
                        throw new Exception("Не удалось получить файл.");
                    }
                }
                catch (Exception e)
                {
                    OnUpdateLock(() =>
                    {
                        item.LastError = e.Message;
                    });

                    messages.Add(new ErrorMessage("Ошибка при попытке получить: " + item.DocumentName + " - " + e.Message, MessageType.Error));
                }

                if (HasCancellation())
                {
                    OnUpdateLockFast(() =>
                    {
                        foreach (var process in entities)
                        {
                            process.ClearProcess();
                            process.ClearReceiving();
                        }
                    });

                    Status = "Отмена...";

                    return new AttachedDocumentsEntity[0];
                }
            }

            return entities;
        }

        /// <summary>
        /// Для того, что бы загрузить файл с сервера - это его файловое имя должно не являться абсолотным путём.
        /// </summary>
        public void LoadDocumentAsync(AttachedDocumentsEntity[] entities, Action<bool, AttachedDocumentsEntity[]> runWorkerCompleted)
        {
            var resultMessages = new List<ErrorMessage>();

            ExecuteAsync("Получение документов", () =>
            {
                return LoadDocumentEx(entities, resultMessages);
            }, (result, items) =>
            {
                try
                {
                    runWorkerCompleted(result, items);

                    if (resultMessages.Any(a => a.Type != MessageType.Success))
                    {
                        GeneralMethods.ShowMessageList(resultMessages, "");
                    }
                }
                finally
                {
                    AttachedDocumentsEntityHelper.Update(Entity, e => true, x =>
                    {
                        x.ClearProcess();
                    });
                }
            });
        }

        public void ChangeStatusAsync(AttachedDocumentsEntity[] entities, Action<bool> runWorkerCompleted)
        {
            // Exports the entities and Entity.CrossDocumentStatus to message types and leaves the
            // work to AttachedDocumentsMethods; SetActualAsync does the same without the statuses.
            AttachedDocumentsMethods.ChangeStatusAsync<AttachedDocumentsEntity>(this, Contract, entities.ToExports<Velvotra.Messages.Entities.AttachedDocument>().ToArray(), Entity.CrossDocumentStatus.ToExports<Velvotra.Messages.Entities.AttachedDocumentStatus>().ToArray(), runWorkerCompleted);
        }

        public void SetActualAsync(AttachedDocumentsEntity[] entities, Action<bool> runWorkerCompleted)
        {
            AttachedDocumentsMethods.SetActualAsync<AttachedDocumentsEntity>(this, Contract, entities.ToExports<Velvotra.Messages.Entities.AttachedDocument>().ToArray(), runWorkerCompleted);
        }

        /// <summary>
        /// Resolves the folder to a full path with exactly one trailing separator and compares
        /// prefixes without regard to case. The separator stops C:\a\bc from matching folder
        /// C:\a\b. For example, C:\t\x\..\y\f resolves to C:\t\y\f, so it is outside C:\t\x.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Subclasses define saving; Refresh fills the given list with message-level documents.
        /// </summary>
        public abstract bool Commit(List<ErrorMessage> resultMessages);

        public abstract bool Refresh(List<sim.AttachedDocument> resultDocuments);
    }
}
