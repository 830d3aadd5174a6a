/*
 * Opens the windows of the MSP list module: the customer's list designer, the edit designer for a
 * given row, the OKPD and customer pickers, attached documents and change history. Each window
 * with access rights builds a flag set from a fixed base, and each further right is ORed in
 * through a ReturnOrDefault helper with a lambda that reads a named entry of
 * PermissionSet.LocalPermissions. The list windows open through one shared static WindowFactory.
 * ShowDesignerCustomer first loads data asynchronously through ListGWSControlCustomer and only
 * then chooses a window, based on the state that load set.
 */
using System;
using System.Linq;
using System.Windows;
using Velvotra.Common.WPF.AttachedDocuments.Factory;
using Velvotra.Common.WPF.AttachedDocuments.Partition;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.ListGWS.DataModel;
using Velvotra.Common.WPF.ListGWS.Form;
using Velvotra.Common.WPF.ListGWS.ViewModel;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.Factory;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Common.WPF.ListGWS.Factory
{
    /// <summary>
    /// Fabrica по инициализации UI для модуля <see cref="ListGWS"/>.
    /// </summary>
    public static class ListGWSFactoryWnd
    {
        #region Поля

        /// <summary>
        /// Фабрика, позволяющая отображать окна единообразно по приложению.
        /// </summary>
        private static WindowFactory factory = new WindowFactory();

        #endregion Поля

        #region Виды

        /// <summary>
        /// Форма со списком ОКПД для Реестра МСП для заказчика.
        /// </summary>
        /// <param name="isReadOnly"> Признак, что список ОКПД только для просмотра. </param>
        /// <param name="owner"> Владелец формы. </param>
        public static void ShowDesignerCustomer(bool isReadOnly = false, Window owner = null)
        {
            // The entity starts with no data. AutorizideID falls back to 0 when no authorized
            // agency is selected, and Refresh passes this id to its fetches.
            var control = new ListGWSControlCustomer(new ListGWSEntity(null))
            {
                AutorizideID = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? 0
            };
            // The handler is declared as null first so that the lambda can refer to itself and
            // unsubscribe. This makes it run for a single completion of this control's load.
            Velvotra.Common.WPF.Tools.DataSource.AsyncCompletedEventHandler refreshCompleted = null;
            refreshCompleted = (s, e) =>
            {
                // Unsubscribing comes first so that a later refresh of the same control does not
                // open another window.
                control.RefreshAsyncCompleted -= refreshCompleted;
                // When the load fails, no window is shown.
                if (e.IsSuccessful)
                {
                    const string permission = "ListGWS";
                    const string permissionPositions = "ListGWSPositions";
                    // The state was set during the load from the alone-customer flag. Available
                    // opens the full designer and Alone opens the edit window for an alone
                    // customer. Any other state, such as Default left by a cancelled load, opens
                    // nothing.
                    switch (control.StateControl)
                    {
                        case BehaviorState.Available:
                            {
                                // ViewThisWindow is always granted. Append, Modify, Delete,
                                // ViewAdditionalDocs, ViewHistory and ChangeStatus are each ORed
                                // in from the entry of the same name in the "ListGWS" permission
                                // set.
                                var access = AccessToMethod.ViewThisWindow
                                    | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Append
                                    , () => PermissionSet.LocalPermissions[permission, "Append"])
                                    | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Modify
                                    , () => PermissionSet.LocalPermissions[permission, "Modify"])
                                    | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Delete
                                    , () => PermissionSet.LocalPermissions[permission, "Delete"])
                                    | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.ViewAdditionalDocs
                                    , () => PermissionSet.LocalPermissions[permission, "ViewAdditionalDocs"])
                                    | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.ViewHistory
                                    , () => PermissionSet.LocalPermissions[permission, "ViewHistory"])
                                    | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.ChangeStatus
                                    , () => PermissionSet.LocalPermissions[permission, "ChangeStatus"]);
                                // The view model gets the loaded entity, the access flags and the
                                // caller's read-only flag, so read-only can hold even with edit
                                // rights.
                                factory.OpenWnd<Wnd_ListGWSDesigner>(new VmListGWSDesigner(control.Entity, access, isReadOnly), "Реестр МСП", owner);
                            }
                            break;

                        case BehaviorState.Alone:
                            {
                                // Here Append and Delete come from the "ListGWSPositions" set, and
                                // VersionRollback and the remaining rights come from the "ListGWS"
                                // set. ViewHistory is in the fixed base, so the later ViewHistory
                                // lookup cannot remove it.
                                var access = AccessToMethodEdit.ViewThisWindow | AccessToMethodEdit.ViewHistory
                                     | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.Append
                                    , () => PermissionSet.LocalPermissions[permissionPositions, "Append"])
                                    | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.Delete
                                    , () => PermissionSet.LocalPermissions[permissionPositions, "Delete"])
                                    | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.VersionRollback
                                    , () => PermissionSet.LocalPermissions[permission, "Delete"])
                                    | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.ViewAdditionalDocs
                                    , () => PermissionSet.LocalPermissions[permission, "ViewAdditionalDocs"])
                                    | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.ViewHistory
                                    , () => PermissionSet.LocalPermissions[permission, "ViewHistory"])
                                    | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.ChangeStatus
                                    , () => PermissionSet.LocalPermissions[permission, "ChangeStatus"]);
                                // The window shows the same entity that the load just filled with
                                // rows and reference data.
                                factory.OpenWnd<Wnd_ListGWSDesignerEdit>(new VmListGWSDesignerEditForAlone(control.Entity, access, isReadOnly), "Реестр МСП", owner);
                            }
                            break;
                    }
                }
            };
            // The handler is attached before RefreshAsync starts, so a completion raised during
            // the call is not missed.
            control.RefreshAsyncCompleted += refreshCompleted;
            control.RefreshAsync();
        }

        #endregion Виды

        #region Методы

        /// <summary>
        /// Открыть форму со списком ОКПД для Реестра МСП.
        /// </summary>
        /// <param name="entity"> Модель для отображения. </param>
        /// <param name="isReadOnly"> Признак, что список ОКПД только для просмотра. </param>
        /// <param name="owner"> Владелец формы. </param>
        public static void ShowDesignerEdit(ListGWSEntity entity, bool isReadOnly = false, Window owner = null)
        {
            const string permission = "ListGWS";
            const string permissionPositions = "ListGWSPositions";
            // ViewThisWindow and ViewHistory are always granted here, as in the alone-customer case;
            // the ViewHistory permission check cannot remove it.
            var access = AccessToMethodEdit.ViewThisWindow | AccessToMethodEdit.ViewHistory
                 | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.Append
                , () => PermissionSet.LocalPermissions[permissionPositions, "Append"])
                | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.Delete
                , () => PermissionSet.LocalPermissions[permissionPositions, "Delete"])
                | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.VersionRollback
                , () => PermissionSet.LocalPermissions[permission, "Delete"])
                | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.ViewAdditionalDocs
                , () => PermissionSet.LocalPermissions[permission, "ViewAdditionalDocs"])
                | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.ViewHistory
                , () => PermissionSet.LocalPermissions[permission, "ViewHistory"])
                | AccessToMethodEditHelper.ReturnOrDefault(AccessToMethodEdit.ChangeStatus
                , () => PermissionSet.LocalPermissions[permission, "ChangeStatus"]);
            // No load happens on this path: the given entity is shown as it is, with the view
            // model for the Available case.
            factory.OpenWnd<Wnd_ListGWSDesignerEdit>(new VmListGWSDesignerEditForAvailable(entity, access, isReadOnly), "Список ОКПД для реестра МСП", owner);
        }

        #endregion Методы

        #region Окна поиска

        /// <summary>
        /// Открыть окно выбора ОКПД2.
        /// </summary>
        /// <param name="owner"> Владелец формы. </param>
        /// <returns> Выбранный ОКПД</returns>
        public static CatalogCrossLink ShowCatalogOKPD(Window owner = null)
        {
            CatalogCrossLink result = null;
            // Opens the classifier window in filter mode for OKPD. The result stays null unless
            // the dialog is confirmed.
            var wnd = new Wnd_Catalog(CatalogMetaType.OKPD);
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            wnd.OpenForFilter = true;
            wnd.Owner = owner;
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel.
            if (wnd.ShowDialog() == true)
            {
                result = wnd.SavedClassifier;
            }
            return result;
        }

        /// <summary>
        /// Открыть окно выбора заказчика.
        /// </summary>
        /// <param name="selectedId"> Ид. выделенной записи. </param>
        /// <param name="excludeIds"> Список ид. исключаемых организаций. </param>
        /// <param name="owner"> Владелец формы. </param>
        /// <returns> Ид. выбранного заказчика и его имя. </returns>
        public static Tuple<int, string> ShowCustomerDir(int? selectedId, int[] excludeIds = null, Window owner = null)
        {
            Tuple<int, string> result = null;
            // The using block disposes the picker once the dialog has closed and the result has
            // been read.
            using (var wnd = new Wnd_CustomerDir())
            {
                wnd.Title = "Выбор заказчика:";
                wnd.Owner = owner;
                wnd.AllowSelect = true;
                wnd.AllowEdit = false;
                wnd.AllowAdd = false;
                wnd.Mode = CustomerDirWindowMode.SimpleView;
                wnd.WithSubDepartments = false;
                wnd.AuthorizedAgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? 0;
                // The preselected id is passed as text. For example, 42 becomes "42", and null
                // becomes an empty string, which means no selection.
                wnd.SelectedItemsIDs = selectedId.HasValue ? selectedId.ToString() : String.Empty;
                // The ids to exclude go to the window through CustomerObserversIds.
                wnd.CustomerObserversIds = excludeIds;
                // A result needs a confirmed dialog, a non-null selected customer and selected ids
                // that are not blank; otherwise null is returned.
                if (wnd.ShowDialog() == true && wnd.SelectedCustomer != null && !String.IsNullOrWhiteSpace(wnd.SelectedItemsIDs))
                {
                    // Convert.ToInt32 needs the id text to be a single integer. For example, "42"
                    // gives the tuple (42, the selected name), while text with several ids would
                    // throw a FormatException.
                    result = new Tuple<int, string>(Convert.ToInt32(wnd.SelectedItemsIDs), wnd.SelectedItemsText);
                }
            }
            return result;
        }

        #endregion Окна поиска

        #region Документы

        /// <summary>
        /// Открыть окно с документами.
        /// </summary>
        /// <param name="entity"> Модель для отображения документов. </param>
        /// <param name="isReadOnly"> Признак, что список ОКПД только для просмотра. </param>
        /// <param name="owner"> Владелец формы. </param>
        public static void ShowDocuments(ListGWSEntity entity, bool isReadOnly = false, Window owner = null)
        {
            // Documents attach only to a saved row. A negative id, the Added state or the
            // Unconfirm state shows the warning and returns without opening anything.
            if (entity.Id < 0 || entity.State == Velvotra.Common.WPF.Tools.DataSource.EntityState.Added || entity.State == Velvotra.Common.WPF.Tools.DataSource.EntityState.Unconfirm)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(owner, "Сохраните данные перед прикреплением файлов!", "Документы", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            const string permission = "ListGWSDocuments";
            var contractAttached = ContractSingleton.ListGWS;
            // OwnerRow_Id and BelongsTo tie the documents to this row of the list. The part size
            // and the attempt limits are read from parameters, and int.Parse throws if a value is
            // missing or is not an integer.
            var entityAttached = new Velvotra.Common.WPF.AttachedDocuments.DataModel.AttachedDocumentsEntity(null)
            {
                OwnerRow_Id = entity.Id,
                BelongsTo = "ListGWS",
                PartSize = int.Parse(Parameters.Instance.GetValue("FilePartLength")),
                MaxAttemptsSend = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts")),
                MaxAttemptsReceive = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts")),
            };
            // The attachment entity gets its control from MakeControl before the designer is shown
            // with the same entity and contract.
            AttachedDocumentsFactoryEntity.MakeControl(entityAttached, contractAttached);
            // The document rights come from the "ListGWSDocuments" permission set. Viewing is
            // always granted, while Append, Modify and Delete each depend on their own entry.
            var access = Velvotra.Common.WPF.AttachedDocuments.ViewModel.AccessToMethod.ViewThisWindow
                | Velvotra.Common.WPF.AttachedDocuments.ViewModel.AccessToMethodHelper.ReturnOrDefault(Velvotra.Common.WPF.AttachedDocuments.ViewModel.AccessToMethod.Append, () => PermissionSet.LocalPermissions[permission, "Append"])
                | Velvotra.Common.WPF.AttachedDocuments.ViewModel.AccessToMethodHelper.ReturnOrDefault(Velvotra.Common.WPF.AttachedDocuments.ViewModel.AccessToMethod.Modify, () => PermissionSet.LocalPermissions[permission, "Modify"])
                | Velvotra.Common.WPF.AttachedDocuments.ViewModel.AccessToMethodHelper.ReturnOrDefault(Velvotra.Common.WPF.AttachedDocuments.ViewModel.AccessToMethod.Delete, () => PermissionSet.LocalPermissions[permission, "Delete"]);
            // The documents open read-only when the caller asks for it or when the row has a
            // protected status.
            AttachedDocumentsFactoryWnd.ShowDesigner(entityAttached, contractAttached, access, isReadOnly || entity.IsProtectedStatus, owner);
        }

        #endregion Документы

        #region История

        /// <summary>
        /// Открыть окно с историей изменений.
        /// </summary>
        /// <param name="entity"> Модель для отображения истории изменений. </param>
        /// <param name="owner"> Владелец формы. </param>
        public static void ShowHistory(ListGWSEntity entity, Window owner = null)
        {
            // A row with Id 0 and a RootId uses the journal of its root. For example, Id 0 with
            // RootId 15 gives 15, Id 7 gives 7, and Id 0 with no RootId gives 0.
            var table = ServerProxyCommon.Instance.GetWebDocJournalRootData(ListGWSTable.TableName, entity.Id == 0 && entity.RootId.HasValue ? entity.RootId.Value : entity.Id);
            var cs = new Wnd_History(owner, table);
            cs.Title = "История строки для МСП"; 
            cs.ShowData = true;
            // The history window is modal, so this method returns only after it closes.
            cs.ShowDialog();
        }

        #endregion История
    }
}
