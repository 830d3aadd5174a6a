/*
 * Shows order documents in a DevExpress grid and lets the user open a document's file, view its
 * signatures, sign the selected documents with a chosen certificate container, or remove their own
 * signature. The overridden properties hand this control's XAML elements, its server data method,
 * its column-sync parameter and its key column to the base class. Signing runs in two background
 * passes: a check pass on _bwCheck collects per-document messages, and only if it returns none and
 * the certificate dates pass a server check does a signing pass start on _bwSign.
 * IsMainDataLoading is set when a batch starts and cleared when it ends, when the check refuses
 * it, or when container selection is cancelled. The user filter list is rebuilt from the data
 * context's UsersEtalon table into a "User" table for the selected agency.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using CellClickEventArgs = Velvotra.Common.WPF.Tools.CellClickEventArgs;

namespace Velvotra.Client.Operator.WPF.OrderDocuments
{
    /// <summary>
    /// Логика взаимодействия для UC_OrderDocuments.xaml
    /// </summary>
    public partial class UC_OrderDocuments : CustomUserControl, ITools
    {
        #region Fields

        /// <summary>
        /// Runs both the pre-sign check and the batch signature removal; _bwSign runs only the
        /// signing pass, which the check's completion starts.
        /// </summary>
        protected MyBackgroundWorker _bwCheck = new MyBackgroundWorker();
        protected MyBackgroundWorker _bwSign = new MyBackgroundWorker();

        #endregion

        #region Controls Property

        /// <summary>
        /// Each override in this region returns one element declared in the XAML, so code written
        /// against the base class reaches this control's grid, filter panel, docking manager, bars,
        /// page counter and panels; dgMain is dgOrderDocuments.
        /// </summary>
        public override DevExpress.Xpf.Grid.GridControl dgMain
        {
            get { return dgOrderDocuments; }
        }

        public override StackPanelDropTarget stackPanelDropTarget
        {
            get { return spdtFilterPanel; }
        }

        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM
        {
            get { return dockLayoutManager; }
        }

        public override DevExpress.Xpf.Bars.BarManager bm
        {
            get { return barManager; }
        }

        public override UC_PageCounter pageCounter
        {
            get { return PageCounter; }
        }

        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel
        {
            get { return lpFilters; }
        }

        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel
        {
            get { return lpControlInspector; }
        }

        public override DevExpress.Xpf.Bars.Bar ToolbarPanel
        {
            get { return tbToolbar; }
        }

        #endregion

        #region Constructor

        public UC_OrderDocuments() : base("OrderDocuments")
        {
            // Read before InitializeComponent, so the value is already set while the XAML elements
            // are built.
            DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue("DefaultFilterColumnOrderDocuments");
            InitializeComponent();
            OnPropertyChanged("FilterDictionary");
            // Hooks the DevExpress layout serializer so that the base-class delegates decide which
            // collection items are written to a saved layout and how items are recreated when a
            // layout is read back.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent,
                new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent,
                new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));


            // Any value change in the filter panel refreshes the grid's auto filter row so both
            // show the same criteria.
            stackPanelDropTarget.ValueUpdated += (s, e) => { RefreshAutoFilterRowValues(); };
            // Each panel gets its own help topic key, so help opens on the part of the screen that
            // has focus.
            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgOrderDocuments, "ReestrSearch");
        }

        #endregion

        #region ITools Members

        /// <summary>
        /// Name of the server method that the async data provider calls to fill the grid.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get { return "GetOrderDocuments"; }
        }

        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_OrderDocuments"; }
        }

        /// <summary>
        /// OrderDoc_Id identifies a row; every server call in this control (file fetch, check,
        /// sign, detach) passes it, cast to int.
        /// </summary>
        protected override string UniqueColumnName
        {
            get { return "OrderDoc_Id"; }
        }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            // Taken from the control's resources; the result is null if "GridData" is missing or
            // is not an AsyncObjectDataProvider.
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        #endregion

        #region ICommonGrid Members

        private void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
        }

        /// <summary>
        /// Runs after saved grid parameters are loaded: restores saved filter items, drops the
        /// group column when groups are off, and with the orders-directory permission gives the
        /// order number columns the OrderCellTemplate from the grid's resources.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
            {
                // Saved names with no matching column are skipped, so a filter saved for a column
                // that has since been removed is dropped without error.
                foreach (string item in FiltersItems)
                {
                    if (dgMain.Columns[item] != null) stackPanelDropTarget.AddFilterItem(dgMain.Columns[item]);
                }
            }

            // The boolean parameter UseGroupForOrder decides whether the Group_Name column stays
            // in the grid at all.
            if (!Parameters.Instance["UseGroupForOrder"])
                if (dgMain.Columns["Group_Name"] != null)
                    dgMain.Columns.Remove(dgMain.Columns["Group_Name"]);

            // If the resource is missing or is not a DataTemplate, the cast yields null and the
            // column gets no custom template.
            if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
            {
                if (dgMain.Columns["ReestrNumber"] != null)
                    dgMain.Columns["ReestrNumber"].CellTemplate =
                        dgMain.Resources["OrderCellTemplate"] as DataTemplate;
            }

            if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
            {
                if (dgMain.Columns["Output_Number"] != null)
                    dgMain.Columns["Output_Number"].CellTemplate =
                        dgMain.Resources["OrderCellTemplate"] as DataTemplate;
            }

            if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
            {
                if (dgMain.Columns["ReestrNumber"] != null)
                    dgMain.Columns["ReestrNumber"].CellTemplate =
                        dgMain.Resources["OrderCellTemplate"] as DataTemplate;
            }
        }

        /// <summary>
        /// Custom filter controls are assigned only once column metadata from the database is
        /// present; otherwise the base templates are not applied either.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
            {
                base.ApplyAutoFilterTemplates();

                // OfferOwner and Group_Name filter through a check list of values, while
                // ReestrNumber filters by a part of its text.
                if (dgMain.Columns["OfferOwner"] != null)
                    dgMain.Columns["OfferOwner"].Tag = FilterControlType.CheckListBox;
                if (dgMain.Columns["Group_Name"] != null)
                    dgMain.Columns["Group_Name"].Tag = FilterControlType.CheckListBox;
                if (dgMain.Columns["ReestrNumber"] != null)
                    dgMain.Columns["ReestrNumber"].Tag = FilterControlType.StringPart;
            }

            // Set whether or not metadata exists; row multi-selection is what lets the sign and
            // detach handlers act on several documents at once.
            dgMain.SelectionMode = MultiSelectMode.Row;
        }

        /// <summary>
        /// Raised from OrderCell_MouseLeftButtonUp with a FilterData naming the order, so a
        /// subscriber can open or filter the related order.
        /// </summary>
        public event EventHandler OrderDocumentOrderCellClick;

        protected virtual void OnOrderDocumentOrderCellClick(object sender, Velvotra.Common.WPF.Tools.CellClickEventArgs e)
        {
            if (OrderDocumentOrderCellClick != null)
                OrderDocumentOrderCellClick(sender, e);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Toolbar buttons follow the OrderDoc permissions. Without UseOrdersDirectoryWPF the order
        /// number columns are removed rather than hidden. ManySelectedCase calls this on every
        /// selection change, and the null checks make the repeated removal harmless.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            btnSignDoc.SetVisible(PermissionSet.LocalPermissions["OrderDoc", "SignOrderDocument"]);
            btnViewDocSigns.SetVisible(PermissionSet.LocalPermissions["OrderDoc", "ViewOrderDocSigns"]);
            btnDetachSignature.SetVisible(PermissionSet.LocalPermissions["OrderDoc", "UnsignOrderDocument"]);

            if (!PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
            {
                if (dgMain.Columns["ReestrNumber"] != null)
                    dgMain.Columns.Remove(dgMain.Columns["ReestrNumber"]);
                if (dgMain.Columns["Output_Number"] != null)
                    dgMain.Columns.Remove(dgMain.Columns["Output_Number"]);
            }
        }


        /// <summary>
        /// When a filter is built from the focused cell, display-text columns are mapped to their
        /// id columns. For example, focusing a cell in Order_Status_Text puts that row's
        /// Order_Status value into ComboBoxValues, so the filter matches by id. The field name is
        /// lower-cased first, so any casing matches; other columns leave filterData unchanged.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            if (!string.IsNullOrEmpty(dgMain.CurrentColumn.FieldName))
            {
                switch (dgMain.CurrentColumn.FieldName.ToLower())
                {
                    case "order_status_text":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Order_Status").ToString();
                        break;
                    case "offerowner":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Cust_Id").ToString();
                        break;
                    case "ownername":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Owner").ToString();
                        break;
                    case "group_name":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Competition_Group_Id").ToString();
                        break;
                    case "doctype":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("OrderDocType_Id").ToString();
                        break;
                }
            }
        }

        #region public AuthorizedAgency AgencyId

        /// <summary>
        /// The assigned value is not read. Setting the property only notifies UsersTable, rebuilds
        /// the user list for GlobalOperatorInfo.SelectedAuthorizedAgency and refreshes the filter
        /// panel data.
        /// </summary>
        public AuthorizedAgency AgencyId
        {
            set
            {
                OnPropertyChanged("UsersTable");
                PrepareAndGetUsersList();
                stackPanelDropTarget.UpdateFilterPanelData();
            }
        }

        /// <summary>
        /// Each read rebuilds the list and replaces the "User" table in the data set, so a binding
        /// always gets a fresh table.
        /// </summary>
        public DataTable UsersTable
        {
            get { return PrepareAndGetUsersList(); }
        }

        #endregion


        /// <summary>
        /// The user list is rebuilt before the base handler runs, so the base code sees a "User"
        /// table that matches the new data.
        /// </summary>
        protected override void AdditionalData_DataChanged(object sender, EventArgs e)
        {
            PrepareAndGetUsersList();
            base.AdditionalData_DataChanged(sender, e);
        }

        private void DgOrderDocuments_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            ManySelectedCase();
        }

        /// <summary>
        /// The order id comes from the grid's SelectedItem rather than from the clicked label's own
        /// data, and the field name Order_Id_ToDoc tells the receiver which filter to apply.
        /// Nothing is raised if the sender is not a Label or no row is selected.
        /// </summary>
        private void OrderCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Label lContent = sender as Label;
            if (lContent != null)
            {
                FilterData filterData = null;
                DataRowView rowView = dgMain.SelectedItem as DataRowView;
                if (rowView != null)
                {
                    filterData = new FilterData
                    {
                        TextValue = rowView["Order_Id"].ToString(),
                        FieldName = "Order_Id_ToDoc"
                    };
                    OnOrderDocumentOrderCellClick(this, new CellClickEventArgs
                    {
                        Source = this,
                        FilterData = filterData
                    });
                }
            }
        }

        private void btnOpenDoc_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            OpenDoc();
        }

        private void miOpenDocCellValue_Click(object sender, RoutedEventArgs e)
        {
            OpenDoc();
        }

        /// <summary>
        /// Writes the document bytes from the server to a temporary file and opens it with the
        /// shell. Any exception, including a failed download, a failed write or a failed launch,
        /// ends in the same error box.
        /// </summary>
        private void OpenDoc()
        {
            DataRowView currentRow = GetLastSelectedItem();
            if (currentRow != null)
            {
                try
                {
                    // GetTempFileName creates an empty file and returns its name; the document's
                    // own extension is appended to that name, e.g. "tmp12AB.tmp" + ".pdf" gives
                    // "tmp12AB.tmp.pdf", so the shell picks the program for ".pdf".
                    string path = Path.GetTempFileName() + Path.GetExtension(currentRow["FileName"].ToString());
                    byte[] data = ServerProxyCommon.Instance.GetOrderDocumentFile((int) currentRow["OrderDoc_Id"],
                        false);

                    // A null result from the server is reported without writing anything.
                    if (data == null)
                    {
                        DXMessageBox.Show(this, "Не удалось получить или открыть файл", "Ошибка",
                            MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    // FileMode.Create overwrites a file that already has this name.
                    using (FileStream fstream = new FileStream(path, FileMode.Create))
                    {
                        fstream.Write(data, 0, data.Length);
                        fstream.Close();
                    }

                    // Starting a file path opens it with the application registered for its
                    // extension.
                    System.Diagnostics.Process.Start(path);
                }
                catch
                {
                    DXMessageBox.Show(this, "Не удалось получить или открыть файл", "Ошибка",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as btnSignDoc_Click and signs every selected row, not only the row
        /// whose cell was clicked.
        /// </summary>
        private void miSignDocCellValue_Click(object sender, RoutedEventArgs e)
        {
            if (DXMessageBox.Show(this, "Вы действительно хотите подписать документ?", "Подпись документа по заявке",
                    MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                // The selection is copied to a list on the UI thread before the worker starts, so
                // later selection changes do not affect the running batch.
                var documents = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                if (documents.Any())
                {
                    IsMainDataLoading = true;
                    // The first delegate computes args.Result and the second receives it with the
                    // same documents list, which the completion step passes on to signing.
                    _bwCheck.UseBackgroundWorker(
                        (o, args) => { args.Result = CheckDocumentBeforeSign(documents); },
                        (o, args) =>
                        {
                            CheckDocumentBeforeSignCompleted(args.Result as LinkedList<ErrorMessage>,
                                documents);
                        });
                }
            }
        }

        private void btnSignDoc_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            if (
                DXMessageBox.Show(this, "Вы действительно хотите подписать выбранные документы?",
                    "Подпись документа по заявке",
                    MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                var documents = dgMain.SelectedItems.Cast<DataRowView>().ToList();

                if (documents.Any())
                {
                    IsMainDataLoading = true;
                    _bwCheck.UseBackgroundWorker(
                        (o, args) => { args.Result = CheckDocumentBeforeSign(documents); },
                        (o, args) =>
                        {
                            CheckDocumentBeforeSignCompleted(args.Result as LinkedList<ErrorMessage>,
                                documents);
                        });
                }
            }
        }

        /// <summary>
        /// Each document can add up to two messages: one when CanSign is false, meaning it already
        /// bears the user's signature, and an Information one when its type needs no signing,
        /// unless SystemUUID.IsZensaVia or SystemUUID.IsRalrorex is set. Example: three documents,
        /// one already signed, give one message.
        /// </summary>
        private LinkedList<ErrorMessage> CheckDocumentBeforeSign(IEnumerable<DataRowView> documents)
        {
            var errorMessages = new LinkedList<ErrorMessage>();
            foreach (var document in documents)
            {
                if (!ServerProxyCommon.Instance.CanSign((int) document["OrderDoc_Id"]))
                {
                    errorMessages.AddLast(
                        new ErrorMessage(
                            string.Format("{0}На документе уже имеется ваша подпись.", GetDocumentName(document))));
                }

                if (!ServerProxyCommon.Instance.IsItHaveToSign((int) document["OrderDoc_Id"])
                    && !SystemUUID.IsZensaVia
                    && !SystemUUID.IsRalrorex)
                {
                    errorMessages.AddLast(
                        new ErrorMessage(
                            string.Format("{0}Данный тип документа не требует выполнения процедуры подписания.",
                                GetDocumentName(document)), MessageType.Information));
                }
            }

            return errorMessages;
        }

        /// <summary>
        /// Any message, even an informational one, stops the whole batch. In the three-document
        /// example, none is signed and the list is shown. With no messages, the user picks a
        /// certificate container, and a null choice counts as a cancel.
        /// </summary>
        private void CheckDocumentBeforeSignCompleted(LinkedList<ErrorMessage> errorMessages,
            IEnumerable<DataRowView> documents)
        {
            if (errorMessages != null && errorMessages.Any())
            {
                ShowCheckResult(errorMessages, "Подпись документа по заявке");
                IsMainDataLoading = false;
                return;
            }

            string selectedSignature = CryptoProProvider.ShowSelectContainerDialog();
            if (selectedSignature != null)
            {
                // The provider is disposed when the signing worker completes, or at once when
                // signing does not start.
                var crypto = new CryptoProProvider(selectedSignature, false);
                try
                {
                    // The server decides whether the certificate's NotBefore..NotAfter window is
                    // acceptable; only then does the signing worker start.
                    if (
                        ServerProxyCommon.Instance.SatisfyCertificateTimeAction(
                            crypto.GetProviderCertificate().NotBefore,
                            crypto.GetProviderCertificate().NotAfter))
                    {
                        _bwSign.UseBackgroundWorker(
                            (o, args) => { args.Result = SignDocument(documents, crypto); },
                            (o, args) =>
                            {
                                ((IDisposable) crypto).Dispose();
                                SignDocumentCompleted(args.Result as LinkedList<ErrorMessage>);
                            });
                    }
                    else
                    {
                        ((IDisposable) crypto).Dispose();
                        DXMessageBox.Show(this, "Время действия сертификата уже кончилось, или ещё не наступило.",
                            "Подпись документа",
                            MessageBoxButton.OK, MessageBoxImage.Error);
                        IsMainDataLoading = false;
                    }
                }
                catch
                {
                    ((IDisposable) crypto).Dispose();
                    // The provider is disposed before the exception is rethrown, so a failure
                    // while reading the certificate or calling the server does not leave it open.
                    throw;
                }
            }
            else
            {
                IsMainDataLoading = false;
            }
        }

        /// <summary>
        /// For each document the file is fetched again from the server, a detached signature is
        /// computed over its bytes with the provider's certificate, and the certificate's raw data
        /// is sent together with the signature. Each document adds exactly one message, either
        /// success or a failed fetch, so the list is never empty for a non-empty batch.
        /// </summary>
        private LinkedList<ErrorMessage> SignDocument(IEnumerable<DataRowView> documents,
            CryptoProProvider cryptoProvider)
        {
            var errorMessages = new LinkedList<ErrorMessage>();
            foreach (var document in documents)
            {
                var file = ServerProxyCommon.Instance.GetOrderDocumentFile((int) document["OrderDoc_Id"],
                    false);
                if (file != null)
                {
                    var signature = CryptoProProvider.CreateDetachedMessageSignature(file,
                        cryptoProvider.GetProviderCertificate());
                    ServerProxyCommon.Instance.AddOrderDocSign((int) document["OrderDoc_Id"],
                        cryptoProvider.GetProviderCertificate().RawData, signature);
                    errorMessages.AddLast(
                        new ErrorMessage(string.Format("{0}Документ успешно подписан.", GetDocumentName(document)),
                            MessageType.Information));
                }
                else
                {
                    errorMessages.AddLast(
                        new ErrorMessage(string.Format("{0}Не удалось получить файл.", GetDocumentName(document))));
                }
            }
            return errorMessages;
        }

        /// <summary>
        /// Shows the per-document results and then clears the loading flag that the sign handlers
        /// set.
        /// </summary>
        private void SignDocumentCompleted(LinkedList<ErrorMessage> errorMessages)
        {
            if (errorMessages != null && errorMessages.Any())
            {
                ShowCheckResult(errorMessages, "Подпись документа");
            }

            IsMainDataLoading = false;
        }

        private void btnViewDocSigns_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            ViewDocSigns();
        }

        private void miViewDocSignsCellValue_Click(object sender, RoutedEventArgs e)
        {
            ViewDocSigns();
        }

        /// <summary>
        /// The permission is checked again here because the context menu item reaches this code
        /// too, not only the button whose visibility ApplyColumnsPremissionsScheme controls.
        /// </summary>
        private void ViewDocSigns()
        {
            if (PermissionSet.LocalPermissions["OrderDoc", "ViewOrderDocSigns"])
            {
                DataRowView currentRow = GetLastSelectedItem();
                // A row without a FileName is ignored silently, with no message.
                if (currentRow != null && !currentRow.Row.IsNull("FileName"))
                {
                    try
                    {
                        // The signatures window is modal and is disposed as soon as it closes; any
                        // exception while building or showing it gives the file error box.
                        using (var f = new OrderDocSigns((int) currentRow["OrderDoc_Id"], currentRow["FileName"].ToString()))
                        {
                            f.ShowDialog();
                        }
                    }
                    catch
                    {
                        DXMessageBox.Show(this, "Не удалось получить или открыть файл", "Ошибка",
                            MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав!", "Подпись заявки",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnDetachSignature_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            if (
                DXMessageBox.Show(this, "Вы действительно хотите снять свою подпись с документа?",
                    "Снятие подписи с документа по заявке",
                    MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                if (PermissionSet.LocalPermissions["OrderDoc", "UnsignOrderDocument"])
                {
                    // The loading flag is set only when rows are selected. The same holds in both
                    // sign handlers.
                    var documents = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                    if (documents.Any())
                    {
                        IsMainDataLoading = true;
                        _bwCheck.UseBackgroundWorker((o, args) => { args.Result = DetachSignature(documents); },
                            (o, args) => { DetachSignatureCompleted(args.Result as LinkedList<ErrorMessage>); });
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Недостаточно прав!", "Подпись документа по заявке",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Unlike the toolbar button, this acts on one row from GetLastSelectedItem and calls the
        /// server directly on the UI thread, with no worker and no loading flag.
        /// </summary>
        private void miDetachSignatureCellValue_Click(object sender, RoutedEventArgs e)
        {
            if (
                DXMessageBox.Show(this, "Вы действительно хотите снять свою подпись с выбранных документов?",
                    "Снятие подписи с документа по заявке",
                    MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                if (PermissionSet.LocalPermissions["OrderDoc", "UnsignOrderDocument"])
                {
                    DataRowView currentRow = GetLastSelectedItem();
                    if (currentRow != null)
                    {
                        // The server returns false when the document has no signature by this
                        // user, and that case is shown as an error.
                        if (ServerProxyCommon.Instance.DetachOrderDocSign((int) currentRow["OrderDoc_Id"]))
                            DXMessageBox.Show(this, "Подпись успешно снята.", "Снятие подписи документа");
                        else
                            DXMessageBox.Show(this, "На документе отсутствует ваша подпись.",
                                "Снятие подписи документа",
                                MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Недостаточно прав!", "Подпись документа по заявке",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Each result is added with AddFirst, so the list holds the messages in reverse selection
        /// order: rows A, B, C give C, B, A.
        /// </summary>
        private LinkedList<ErrorMessage> DetachSignature(IEnumerable<DataRowView> documents)
        {
            LinkedList<ErrorMessage> errorMessages = new LinkedList<ErrorMessage>();
            foreach (var document in documents)
            {
                if (ServerProxyCommon.Instance.DetachOrderDocSign((int)document["OrderDoc_Id"]))
                    errorMessages.AddFirst(new ErrorMessage(string.Format("{0}Подпись успешно снята.", GetDocumentName(document)), MessageType.Information));
                else
                    errorMessages.AddFirst(new ErrorMessage(string.Format("{0}На документе отсутствует ваша подпись.", GetDocumentName(document))));
            }

            return errorMessages;
        }


        /// <summary>
        /// The list has one entry per selected document, so the result box appears whenever rows
        /// were processed; the flag set by the detach handler is cleared afterwards.
        /// </summary>
        private void DetachSignatureCompleted(LinkedList<ErrorMessage> errorMessages)
        {
            if (errorMessages != null && errorMessages.Any())
            {
                ShowCheckResult(errorMessages, "Снятие подписи документа");
            }

            IsMainDataLoading = false;
        }

        #endregion

        #region private DataTable PrepareAndGetUsersList()

        /// <summary>
        /// DataContext must be an ObjectDataProvider whose Data is a DataSet, or the casts throw.
        /// The rows of UsersEtalon whose User_Org_Id equals the selected agency's Id are copied
        /// into a new "User" table with three string columns. Rows with a null org id are skipped.
        /// With no agency or no UsersEtalon table, the new table is still built empty and replaces
        /// the old one.
        /// </summary>
        private DataTable PrepareAndGetUsersList()
        {
            DataSet dataSet = (DataSet) ((ObjectDataProvider) DataContext).Data;
            var usersDT = dataSet.Tables["UsersEtalon"];
            var usersList = new DataTable("User");
            usersList.Columns.Add("User_Id", typeof(string));
            usersList.Columns.Add("User_Name", typeof(string));
            usersList.Columns.Add("Full_Name", typeof(string));
            var orgId1 = GlobalOperatorInfo.SelectedAuthorizedAgency;
            if (orgId1 != null && usersDT != null)
            {
                foreach (DataRow row in usersDT.AsEnumerable()
                    .Where(row => !row.IsNull("User_Org_Id") && row.Field<int>("User_Org_Id") == orgId1.Id))
                {
                    // The table has no primary key, so LoadDataRow always appends a new row; false
                    // leaves the row uncommitted. Field<string> requires these source columns to
                    // hold strings.
                    usersList.LoadDataRow(new object[]
                    {
                        row.Field<string>("User_Id"), row.Field<string>("User_Name"),
                        row.Field<string>("Full_Name")
                    }, false);
                }
            }

            // A DataSet cannot hold two tables with the same name, so the previous "User" table is
            // removed before the new one is added.
            if (dataSet.Tables.Contains("User"))
                dataSet.Tables.Remove("User");

            dataSet.Tables.Add(usersList);

            // The table is passed along with its id and display column names before it is returned
            // to bindings and filters.
            CustomFilterControl.InsertNullAvailableCheckBoxListItem(usersList, "User_Id", "Full_Name");
            return usersList;
        }

        #endregion

        /// <summary>
        /// Shows the collected messages in one list window with the given title.
        /// </summary>
        private static void ShowCheckResult(IEnumerable<ErrorMessage> messageList, string title)
        {
            GeneralMethods.ShowMessageList(messageList, title);
        }

        /// <summary>
        /// Builds the message prefix from the request number and document name. ReestrNumber "A-12"
        /// with DocName "Акт" gives: Заявка "A-12" документ "Акт": ; DocName alone gives: Документ
        /// "Акт": ; with neither the result is empty and the message starts directly. Values that
        /// are not strings count as empty.
        /// </summary>
        private static string GetDocumentName(DataRowView document)
        {
            string documentName = string.Empty;

            if (!document.Row.IsNull("ReestrNumber") && !string.IsNullOrEmpty(document["ReestrNumber"] as string))
            {
                documentName += string.Format("Заявка \"{0}\" ", document["ReestrNumber"]);
            }

            if (!document.Row.IsNull("DocName") && !string.IsNullOrEmpty(document["DocName"] as string))
            {
                // The first letter is lower-cased when the request part comes before it, so the
                // two parts read as one phrase.
                documentName += string.Format("{0}окумент \"{1}\"",
                    string.IsNullOrEmpty(documentName) ? "Д" : "д",
                    document["DocName"]);
            }

            if (!string.IsNullOrEmpty(documentName))
            {
                documentName += ": ";
            }

            return documentName;
        }

        /// <summary>
        /// Opening and viewing signatures act on a single row, so both buttons are disabled while
        /// several rows are selected; the permission scheme runs afterwards and updates the
        /// visibility of the sign and detach buttons.
        /// </summary>
        private void ManySelectedCase()
        {
            btnOpenDoc.IsEnabled = !IsManySelected;
            btnViewDocSigns.IsEnabled = !IsManySelected;
            ApplyColumnsPremissionsScheme();
        }
    }
}
