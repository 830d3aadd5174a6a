/*
 * A user control that lists competition documents in a paged DevExpress grid and runs the toolbar
 * actions on the selected rows: signing, viewing and detaching signatures, history, content, file
 * download, protocol preview, signing by URL, status change and remarks. CustomUserControl
 * supplies the grid, filter and paging machinery, and this class connects its own XAML controls
 * and hooks to it through overrides. Each row is a DataRowView, and handlers read its columns
 * through the field-name constants. Most handlers first return when main data is still loading or
 * no row is selected. Batch signing runs through the worker delegates of the shared
 * Wnd_WaitIndicator. Downloads run on a background thread that sends its error dialogs back
 * through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.CompetitionDocuments;
using Velvotra.Common.Order;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalClasses;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Controls;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using Velvotra.Transport.Client;

using MessageBox = System.Windows.MessageBox;

namespace Velvotra.Client.Operator.WPF.CompDoc
{
    /// <summary>
    /// Логика взаимодействия для UC_CompetitionDocuments.xaml
    /// </summary>
    public partial class UC_CompetitionDocuments :
        CustomUserControl,
        ITools
    {
        /// <summary>
        /// Column names of the grid rows. Handlers index DataRowView with these, so each one must
        /// match a column the data provider returns, or the indexer or the cast that follows fails.
        /// </summary>
        private const string _identifierColumnFieldName = "CompetitionDocument_Id";
        private const string _createDateColumnFieldName = "CreateDate";
        private const string _reestNumberColumnFieldName = "ReestrNumber";
        private const string _documentNameColumnFieldName = "DocumentName";
        private const string _fileNameColumnFieldName = "FileName";
        private const string _documentTypeIdentifierColumnFieldName = "DocType_Id";
        private const string _competitionDocumentTypeIdentifierColumnFieldName = "CompetitionDocTypeId";
        private const string _documentStatusIdentifierColumnFieldName = "WordDocStatus_Id";
        private const string _competitionIdentifierColumnFieldName = "Comp_Id";
        private const string _lockColumnFieldName = "Lock";
        private const string _lockUserColumnFieldName = "LockUser";
        private const string _staticFilterFieldName = "DocumentStatusChange";
        private const string _documentStatusNameFieldName = "DocumentStatus";

        /// <summary>
        /// Maps CompetitionDocTypeId values to report names in ClientReport.List. Only membership
        /// in this map decides whether the preview button is enabled in
        /// gcCompetitionDocuments_SelectedItemChanged and whether ProtocolPreview_Click goes on.
        /// </summary>
        private Dictionary<int, string> _supportedPreviewCompetitionDocumentTypes = new Dictionary<int, string>
        {
            { 59, "PreviewFirstProtocol" },
            { 60, "PreviewSecondProtocol" },
        };

        /// <summary>
        /// DocType_Id values for which btSignDocumentOnETP is enabled. The list is only queried
        /// with Contains, so the order of the entries has no effect.
        /// </summary>
        private List<int> _supportedSignURLDocumentTypes = new List<int>
        {
            18,
            23,
            19,
            24,
            36,
            10,
            60,
            40
        };

        #region Поля

        #region Private

        /// <summary>
        /// One wait-indicator window serves every signing run. Its InternalData carries the
        /// selected rows to the worker, and MaxHeight holds their count for the progress text.
        /// </summary>
        private Wnd_WaitIndicator _wndWaitIndicator = new Wnd_WaitIndicator();
        #endregion

        #endregion

        #region Публичные свойства "только для чтения"

        /// <summary>
        /// These overrides give the base class the XAML controls it works with: the grid, the
        /// filter drop target, the docking and bar managers, the toolbar, the page counter, the
        /// panels and the custom filter.
        /// </summary>
        public override GridControl dgMain => gcCompetitionDocuments;

        public override StackPanelDropTarget stackPanelDropTarget => spdtFilterPanel;

        public override DockLayoutManager dockLM => dockLayoutManager;

        public override BarManager bm => rootBarManager;

        public override Bar ToolbarPanel => barToolbarPanel;

        public override UC_PageCounter pageCounter => PageCounter;

        public override LayoutPanel FiltersPanel => lpFilterPanel;

        public override LayoutPanel ControlInspectorPanel => lpControlPanel;

        public override CustomFilterControl CustomFilter => ChangeDocumentStatusFilterControl;

        /// <summary>
        /// Cast with as, so if the GridData resource is missing or is another type, the base class
        /// receives null.
        /// </summary>
        public override AsyncObjectDataProvider InternalDataProvider => Resources["GridData"] as AsyncObjectDataProvider;

        #endregion

        protected override string InternalDataProviderMethodName => "GetCompetitionDocuments";

        protected override string synchronizeColumnsParametrName => "ClientOperator_CompetitionDocumentsDir_WPF";

        protected override string UniqueColumnName => _identifierColumnFieldName;

        #region Публичные свойства

        /// <summary>
        /// Родительская форма
        /// </summary>
        public System.Windows.Forms.Form ParentForm { get; set; }

        /// <summary>
        /// Reads the Data of the DataSource resource. If the resource is absent, the property
        /// access throws. If Data is another type, the as-cast gives null.
        /// GetDocumentStatusCollectionForChange checks for null; the Loaded handler and
        /// GridDataRowCount do not.
        /// </summary>
        public CompetitionDocumentsDirDataProvider CurrentDataProvider => (((Resources["DataSource"] as ObjectDataProvider).Data) as CompetitionDocumentsDirDataProvider);
        #endregion

        /// <summary>
        /// Событие клика на колонке с номером заказа
        /// </summary>
        public event EventHandler OrderNumberCellClick;

        /// <summary>
        /// The delegate is copied to a local first, so a handler that unsubscribes between the null
        /// check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnOrderNumberCellClick(object sender, CellClickEventArgs e)
        {
            EventHandler handler = OrderNumberCellClick;
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Обработчик события клика на колонке с номером заказа
        /// </summary>
        private void OrderNumberCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only clicks whose sender is a Label count; other elements in the cell template are
            // ignored.
            if (sender is Label)
            {
                // Uses the grid's selected row, not the row of the clicked cell, so the row must
                // already be selected when the mouse button is released.
                var document = dgMain.SelectedItem as DataRowView;

                if (document != null)
                {
                    // Builds a filter on CompId from the row's Comp_Id as text. For example,
                    // Comp_Id 42 gives TextValue "42". Subscribers receive it in
                    // CellClickEventArgs.FilterData.
                    var filter = new FilterData
                    {
                        TextValue = document[_competitionIdentifierColumnFieldName].ToString(),
                        FieldName = "CompId"
                    };

                    OnOrderNumberCellClick(this, new CellClickEventArgs
                    {
                        Source = this,
                        FilterData = filter
                    });
                }
            }
        }

        #region Выбор документов для просмотра закупок

        /// <summary>
        /// Событие, вызываемое при выборе документов для просмотра закупок
        /// </summary>
        public event EventHandler<Velvotra.Common.WPF.Tools.InternalClasses.DocumentsSelectedEventArgs> DocumentsSelected;

        #endregion

        /// <summary>
        /// Код заказчика, в контексте которого открыта форма
        /// </summary>
        public AuthorizedAgency AgencyId
        {
            // The getter returns the globally selected agency. The setter ignores the value it is
            // given and only refreshes the users table and the filter panel.
            get
            {
                return GlobalOperatorInfo.SelectedAuthorizedAgency;
            }
            set
            {
                // First notifies the UsersTable binding, then rebuilds the "User" table, then
                // updates the filter panel so its lists show the users of the current agency.
                OnPropertyChanged("UsersTable");
                PrepareAndGetUsersList();
                stackPanelDropTarget.UpdateFilterPanelData();
            }
        }

        /// <summary>
        /// Таблица Пользователи
        /// </summary>
        public DataTable UsersTable => PrepareAndGetUsersList();

        #region Конструкторы
        public UC_CompetitionDocuments() : base("CompetitionDocumentsDir")
        {
            InitializeComponent();
            // The default filter column is set to the creation date before FilterDictionary change
            // is announced, so bindings that re-read it see the new default.
            DEFAULT_FILTER_COLUMN_NAME = _createDateColumnFieldName;
            OnPropertyChanged("FilterDictionary");
            // Hooks the grid's layout serialization, so the named delegates decide which
            // collection items are saved and how items are recreated when a layout is restored.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent, new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));

            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            // Every value change in the filter panel refreshes the values shown in the auto-filter
            // row.
            stackPanelDropTarget.ValueUpdated += (s, e) =>
            {
                RefreshAutoFilterRowValues();
            };
            //сокрытие замечаний
            if (!PermissionSet.LocalPermissions["CompDoc", "ViewCompetitionDocRemarks"])
            {
                // Without the ViewCompetitionDocRemarks permission the remarks button is hidden.
                // DocumentRemarks_Click repeats the same check.
                btnDocumentRemarks.Visibility = Visibility.Collapsed;
            }
        }


        #endregion

        #region Получение таблицы Пользователи для фильтрации по ФИО исполнителя документа по торгам
        /// <summary>
        /// Получить таблицу Пользователи
        /// </summary>
        private DataTable PrepareAndGetUsersList()
        {
            // DataContext must be an ObjectDataProvider whose Data is a DataSet, or the casts
            // throw. Tables["Users"] gives null when there is no such table, and the check below
            // handles that.
            DataSet dataSource = (DataSet)(((ObjectDataProvider)DataContext).Data);
            var users = dataSource.Tables["Users"];
            // The result table is named "User", not the source's "Users", and it renames the
            // columns UserId/UserName/FullName to User_Id/User_Name/Full_Name.
            var usersTable = new DataTable("User");

            usersTable.Columns.Add("User_Id", typeof(string));
            usersTable.Columns.Add("User_Name", typeof(string));
            usersTable.Columns.Add("Full_Name", typeof(string));

            // With no selected agency or no Users table, the table keeps only its three columns
            // and gets no user rows.
            if (GlobalOperatorInfo.SelectedAuthorizedAgency != null && users != null)
            {
                // Keeps users whose User_Org_Id equals the agency id. A null User_Org_Id never
                // matches, because comparing a null int? with an int gives false.
                var filteredData = users.AsEnumerable()
                    .Where(row => row.Field<int?>("User_Org_Id") == GlobalOperatorInfo.SelectedAuthorizedAgency.Id);

                foreach (var row in filteredData)
                {
                    // The table has no primary key, so each LoadDataRow call appends a new row and
                    // never updates an existing one.
                    usersTable.LoadDataRow(new object[]
                    {
                         row.Field<string>("UserId"),
                         row.Field<string>("UserName"),
                         row.Field<string>("FullName")
                    }, false);
                }
            }

            // The old "User" table is removed first because adding a second table with the same
            // name throws DuplicateNameException. Because of this, repeated calls (agency change,
            // data change) replace the table instead of failing.
            if (dataSource.Tables.Contains("User"))
            {
                dataSource.Tables.Remove("User");
            }

            dataSource.Tables.Add(usersTable);

            // Runs after the table is attached to the DataSet, so whatever this call inserts also
            // appears in dataSource.Tables["User"].
            CustomFilterControl.InsertNullAvailableCheckBoxListItem(usersTable, "User_Id", "Full_Name");

            return usersTable;
        }
        #endregion



        #region Обработчики событий

        private void ucCompetitionDocumentsDir_Loaded(object sender, RoutedEventArgs e)
        {
            // The filter control takes its users and status-change methods from
            // CurrentDataProvider, which must already be available when Loaded fires.
            ChangeDocumentStatusFilterControl.ItemsSource = CurrentDataProvider.Users;
            ChangeDocumentStatusFilterControl.ItemsSourceEx = CurrentDataProvider.ChangeDocumentStatusMethods;
        }

        #endregion

        #region Переопределенные события

        /// <summary>
        /// Действия после загрузки параметров таблицы
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            // Both cell-template overrides apply only when SystemUUID.IsValdarixRepublic is set
            // and the column exists. The templates come from the grid's resources through an
            // as-cast, so a missing resource sets a null template.
            if (SystemUUID.IsValdarixRepublic && dgMain.Columns[_documentNameColumnFieldName] != null)
            {
                dgMain.Columns[_documentNameColumnFieldName].CellTemplate =
                    dgMain.Resources["DocumentNameCellTemplate"] as DataTemplate;
            }
            if (SystemUUID.IsValdarixRepublic && dgMain.Columns["OrderReestrNumber"] != null)
            {
                dgMain.Columns["OrderReestrNumber"].CellTemplate =
                    dgMain.Resources["OrderReestrNumberCellTemplate"] as DataTemplate;
            }
            // For each saved filter item whose column still exists, a filter is added to the
            // drop-target panel unless its FieldName is already there. Reloading grid parameters
            // therefore does not add duplicates.
            if (FiltersItems != null)
            {
                foreach (var item in FiltersItems)
                {
                    if (dgMain.Columns[item] != null)
                    {
                        if (!stackPanelDropTarget.FilterFieldNames.Contains(dgMain.Columns[item].FieldName))
                        {
                            stackPanelDropTarget.AddFilterItem(dgMain.Columns[item]);
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Применить шаблон к колонкам аторафильтра
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            // Runs only when column metadata has entries. The Tags are set after the base call, so
            // these filter kinds are the ones that remain on those three columns.
            if (ColumnsDataDB != null && ColumnsDataDB.Length != 0)
            {
                base.ApplyAutoFilterTemplates();

                if (dgMain.Columns["Customers"] != null)
                {
                    dgMain.Columns["Customers"].Tag = FilterControlType.CheckBoxListBoxEdit;
                }
                //Реестровые номера
                if (dgMain.Columns[_reestNumberColumnFieldName] != null)
                {
                    dgMain.Columns[_reestNumberColumnFieldName].Tag = FilterControlType.Alphanumeric;
                }
                if (dgMain.Columns["ReestrNumberOOS"] != null)
                {
                    dgMain.Columns["ReestrNumberOOS"].Tag = FilterControlType.Alphanumeric;
                }
            }
        }

        /// <summary>
        /// Обновить данные в таблице с сервера
        /// </summary>
        protected override void AdditionalData_DataChanged(object sender, EventArgs e)
        {
            // The "User" table is rebuilt before the base class handles the change, so the
            // refreshed data sees the users of the current agency.
            PrepareAndGetUsersList();
            base.AdditionalData_DataChanged(sender, e);
        }

        #region Получение количества записей основной таблицы
        /// <summary>
        /// Получить количество записей основной таблицы
        /// </summary>
        protected override int GridDataRowCount()
        {
            // The page counter uses the provider's TotalRowCount, not the number of rows loaded
            // into the grid.
            return CurrentDataProvider.TotalRowCount;
        }
        #endregion


        #endregion

        #region Обработчики событий

        #region Подписание документов ЭЦП

        /// <summary>
        /// Подпись документа
        /// </summary>
        private void SignDocument_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainDataLoading || gcCompetitionDocuments.SelectedItem == null)
                return;

            // Starts as Yes; a non-null SelectedItem means at least one row is selected. One row
            // asks for confirmation with its registry number. Several rows show a warning whose
            // default button is No.
            var result = MessageBoxResult.Yes;

            if (gcCompetitionDocuments.SelectedItems.Count == 1)
            {
                result = DXMessageBox.Show(
                    this,
                    "Вы действительно хотите подписать документ по торгам " + ((DataRowView)gcCompetitionDocuments.SelectedItems[0])["ReestrNumber"] + " ?",
                    "Подпись документа по торгам", MessageBoxButton.YesNo, MessageBoxImage.Question);
            }

            if (gcCompetitionDocuments.SelectedItems.Count > 1)
            {
                result = DXMessageBox.Show(String.Format("Выбрано {0} документов по торгам для подписания.\r\nВыполнение операции потребует существенное время, операцию нельзя будет прервать. Продолжить?", dgMain.SelectedItems.Count), "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
            }


            // The server pre-checks all selected ids. If it returns any errors, they are listed in
            // a message window and the method stops before the permission check and the signing.
            var documents = gcCompetitionDocuments.SelectedItems.Cast<DataRowView>().ToList();
            var errors = ServerProxyCommon.Instance.CheckDocumentsBeforeSign(documents.Select(x => (int)x[_identifierColumnFieldName]).ToArray());
            if (errors.Length > 0)
            {
                var messageList = new Wnd_MessagesList();
                for (int i = 0; i < errors.Length; i++)
                {
                    messageList.AddMessage(errors[i], MessageType.Error);
                }
                messageList.Show();
                return;
            }

            if (result == MessageBoxResult.Yes)
            {

                // Pairs each selected row with its status id and keeps the rows that lack the
                // SignCompetitionDocumentInStatus permission for that status. The query is lazy
                // and is only evaluated by the Aggregate below.
                var deniedPermissionDocuments = dgMain.SelectedItems.Cast<DataRowView>()
                    .ToList().Select(document => new { document, documentStatusId = (string)document[_documentStatusIdentifierColumnFieldName] })
                    .Where(a => !PermissionSet.LocalPermissions["SignCompetitionDocumentInStatus", a.documentStatusId]);

                //Проверка выбранных документов на предмет прав на подпись в статусах

                var documentStatusName = deniedPermissionDocuments
                    .Select(a => a.document)
                    .Aggregate(string.Empty, (current, document) => current + string.Format("{0}, ", (string)document[_documentStatusNameFieldName]));

                // The Aggregate builds "Name, Name, " and Substring drops the final ", ". For
                // example, two denied rows both in status "X" give "X, X"; repeated names are not
                // merged. Any denied row cancels the whole batch.
                if (documentStatusName != string.Empty)
                {
                    DXMessageBox.Show(this, "У Вас недостаточно прав для подписи документов в статусах: " + documentStatusName.Substring(0, documentStatusName.Length - 2) + ".", "Подпись документа по торгам", MessageBoxButton.OK, MessageBoxImage.Error);
                    result = MessageBoxResult.No;
                }
            }

            // The worker delegates are assigned on every run. InternalData takes a copy of the
            // selection now, so changing the selection afterwards does not change which documents
            // are signed.
            if (result == MessageBoxResult.Yes)
            {
                if (_wndWaitIndicator == null)
                    _wndWaitIndicator = new Wnd_WaitIndicator();
                _wndWaitIndicator.BackgroundWorkerDoWork = BackgroundWorkerDoWork;
                _wndWaitIndicator.BackgroundWorkerProgressChanged = BackgroundWorkerProgressChanged;
                _wndWaitIndicator.BackgroundWorkerRunWorkerCompleted = BackgroundWorkerRunWorkerCompleted;
                _wndWaitIndicator.InternalData = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                // MaxHeight holds the document count; BackgroundWorkerProgressChanged uses it as
                // the total in "Signed n of N".
                _wndWaitIndicator.MaxHeight = (_wndWaitIndicator.InternalData as List<DataRowView>).Count;
                _wndWaitIndicator.Wait();
            }
        }

        /// <summary>
        /// Runs on the worker thread. Every selected document is signed with the one certificate
        /// from the container chosen here. If the dialog returns null, e.Result stays unset, and
        /// the completion handler shows nothing.
        /// </summary>
        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            var bw = sender as BackgroundWorker;
            if (bw != null)
            {
                _wndWaitIndicator.Text = string.Format("Загрузка...");

                string containerName = CryptoProProvider.ShowSelectContainerDialog();

                if (containerName == null)
                    return;

                var certificate = CryptoProProvider.GetCertificateFromContainer(containerName, false);
                var dataRowViews = _wndWaitIndicator.InternalData as List<DataRowView>;
                // ReportProgress(0) comes first, then ReportProgress(i) before each document. The
                // progress handler adds 1, so with 3 documents the text goes 1, 1, 2, 3 of 3, and
                // it names the document currently being signed.
                bw.ReportProgress(0);

                var resultList = new List<Tuple<string, MessageType>>();
                if (dataRowViews != null && dataRowViews.Count > 0)
                {
                    for (int i = 0; i < dataRowViews.Count; i++)
                    {
                        bw.ReportProgress(i);
                        // Each document's result is collected and the loop goes on, so one failed
                        // document does not stop the others.
                        var result = SetDocumentSign(dataRowViews[i], certificate);
                        resultList.Add(result);
                    }
                }
                e.Result = resultList;
                _wndWaitIndicator.Text = string.Format("Загрузка...");
            }

        }

        /// <summary>
        /// Signs one row. On any failure it returns an error tuple instead of throwing. Order of
        /// steps: server permission check for the certificate serial, validity window, optional
        /// user binding, file upload, detached signature, and registration of the signature on the
        /// server.
        /// </summary>
        private Tuple<string, MessageType> SetDocumentSign(DataRowView focusedRow, X509Certificate2 certificate)
        {
            int requestId = (int)focusedRow[_identifierColumnFieldName];

            string error = ServerProxyCommon.Instance.CanSignCompetitionDocument(requestId,
                certificate.SerialNumber);

            if (!string.IsNullOrEmpty(error))
            {
                // A non-empty reason from the server ends signing of this row. The reason text is
                // followed directly by the document name and registry number.
                return new Tuple<string, MessageType>(error + focusedRow["DocumentName"] + ": " + focusedRow["ReestrNumber"],
                    MessageType.Error);
            }

            // One provider per document, disposed when this row is done. The provider certificate
            // is passed to the server both to check its validity dates and as raw data with the
            // signature.
            using (var provider = new CryptoProProvider(certificate))
            {
                if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(provider.GetProviderCertificate().NotBefore, provider.GetProviderCertificate().NotAfter))
                {
                    return new Tuple<string, MessageType>(string.Format("Время действия сертификата уже кончилось, или ещё не наступило. {0}", focusedRow["ReestrNumber"]), MessageType.Error);
                }

                // Only when SystemUUID.IsRalrolioKrai is set must the certificate also be linked
                // to the current transport user.
                if (SystemUUID.IsRalrolioKrai)
                {
                    if (!ServerProxyCommon.Instance.CheckCertificateUser(certificate.SerialNumber,
                       ClientTransportConfig.Instance.UserId))
                    {
                        return new Tuple<string, MessageType>(
                            string.Format(
                                "Процедура подписания документа {0} была отменена!  {1}",
                                focusedRow["ReestrNumber"],
                                Environment.NewLine) +
                            "Выбранный сертификат не привязан к пользователю.",
                            MessageType.Error);
                    }
                }

                var documentBody = ServerProxyCommon.Instance.GetDocumentFile(requestId, false);
                // The stored file body is sent under "Competition", and the file id that comes
                // back is passed with the signature. If either the body or the id is missing,
                // control falls through to the generic error at the end.
                Guid? fileId = ClientUtils.InvokeBlockFileSending((string)focusedRow[_fileNameColumnFieldName], documentBody, "Competition");

                if (documentBody != null && fileId.HasValue)
                {
                    // The detached signature is made over the same bytes that were just sent, so
                    // the registered signature matches the stored file id.
                    var signBody = CryptoProProvider.CreateDetachedMessageSignature(
                        documentBody,
                        certificate);

                    string addSignResult = ServerProxyCommon.Instance.AddCompetitionDocSign(
                        requestId,
                        provider.GetProviderCertificate().RawData,
                        signBody,
                        fileId.Value);

                    // An empty or whitespace reply from AddCompetitionDocSign means success; any
                    // other text is returned as the error.
                    if (string.IsNullOrWhiteSpace(addSignResult))
                    {
                        if (SystemUUID.IsRalrolioKrai)
                        {
                            return new Tuple<string, MessageType>(string.Format("Документ {0} успешно подписан. Для отображения результатов автоматической смены статуса необходимо обновить текущий реестр.", focusedRow["ReestrNumber"]),
                                MessageType.Information);
                        }
                        return new Tuple<string, MessageType>(string.Format("Документ {0} успешно подписан.", focusedRow["ReestrNumber"]), MessageType.Information);
                    }
                    return new Tuple<string, MessageType>(string.Format("Ошибка при подписании документа {0} - {1}", focusedRow["ReestrNumber"], addSignResult), MessageType.Error);
                }
            }

            return new Tuple<string, MessageType>(string.Format("Ошибка при подписании документа {0}", focusedRow["ReestrNumber"]), MessageType.Error);
        }

        private void BackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage here is the zero-based document index, not a percentage, so 1 is
            // added. With index 2 and 5 documents, the text reads "Подписано 3 документов из 5".
            _wndWaitIndicator.Text = string.Format("Подписано {0} документов из {1}", e.ProgressPercentage + 1,
                _wndWaitIndicator.MaxHeight);
        }
        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The indicator is closed first. A worker exception is shown as a warning. Otherwise
            // each result line is listed, and a null or empty result (for example, a cancelled
            // container choice) shows nothing.
            _wndWaitIndicator.Completed();
            if (e.Error == null)
            {
                var messageList = new Wnd_MessagesList();
                var result = e.Result as List<Tuple<string, MessageType>>;
                if (result != null && result.Count > 0)
                {
                    foreach (var line in result)
                    {
                        messageList.AddMessage(line.Item1, line.Item2);
                    }
                    messageList.Show();
                    return;
                }
                return;
            }
            DXMessageBox.Show(e.Error.Message, "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Просмотр подписей
        /// </summary>
        private void ViewDocumentSignatures_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainDataLoading || gcCompetitionDocuments.SelectedItem == null)
                return;
            // Only with the ViewCompetitionDocSigns permission. The signatures form gets the
            // document id, file name and status, and it is disposed after its modal dialog closes.
            if (PermissionSet.LocalPermissions["CompDoc", "ViewCompetitionDocSigns"])
            {
                var focusedRow = (DataRowView)gcCompetitionDocuments.SelectedItem;

                int requestId = (int)focusedRow[_identifierColumnFieldName];
                string documentFileName = (string)focusedRow[_fileNameColumnFieldName];
                string competitionDocStatus = (string)focusedRow[_documentStatusIdentifierColumnFieldName];
                using (var form = new CompetitionDocSigns(requestId, documentFileName))
                {
                    form.Text = string.Format(
                        "Подписи документа '{0}' по торгам № {1}",
                        (string)focusedRow[_documentNameColumnFieldName],
                        (string)focusedRow[_reestNumberColumnFieldName]);
                    form.CompetitionDocStatus = competitionDocStatus;
                    form.ShowDialog();
                }
            }
            else
            {
                DXMessageBox.Show(this,
                                 "Недостаточно прав для просмотра подписей!",
                                 "Подпись заявки",
                                 MessageBoxButton.OK,
                                 MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Снять подпись документа
        /// </summary>
        private void DetachSignature_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainDataLoading || gcCompetitionDocuments.SelectedItem == null)
                return;

            // Order of steps: confirmation, then the permission for the row's status, then the
            // server call. A false result from the server is reported as "your signature is not on
            // the document".
            if (DXMessageBox.Show(
                    this,
                    "Вы действительно хотите снять свою подпись с документа?",
                    "Снятие подписи с документа по торгам",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question)
                == MessageBoxResult.Yes)
            {
                var row = (DataRowView)gcCompetitionDocuments.SelectedItem;

                if (!PermissionSet.LocalPermissions["DetachSignCompetitionDocumentInStatus", (string)row[_documentStatusIdentifierColumnFieldName]])
                {
                    DXMessageBox.Show(this, "Недостаточно прав для снятия подписи с документа в статусе " + (string)row[_documentStatusNameFieldName], "Снятие подписи документа", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                int requestId = (int)row[_identifierColumnFieldName];

                if (ServerProxyCommon.Instance.DetachCompetitionDocSign(requestId))
                {
                    DXMessageBox.Show(this, "Подпись успешно снята.", "Снятие подписи документа", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                DXMessageBox.Show(this, "На документе отсутствует ваша подпись.", "Снятие подписи документа", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        /// <summary>
        /// Просмотр истории
        /// </summary>
        private void ViewDocumentHistory_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainDataLoading || gcCompetitionDocuments.SelectedItem == null)
                return;

            var row = (DataRowView)(gcCompetitionDocuments.SelectedItem);

            int id = (int)row[_identifierColumnFieldName];
            // History is read by the "WordDoc" description and the document id. A null result
            // shows no window.
            var history = ServerProxyCommon.Instance.GetWebDocJournalDataByDescription("WordDoc", id);
            if (history != null)
            {
                var form = new Wnd_History(history) { ShowData = true, Title = "История документа" };
                form.ShowDialog();
            }
        }
        /// <summary>
        /// Просмотр содержимого документа
        /// </summary>
        private void ViewDocumentContent_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainDataLoading || gcCompetitionDocuments.SelectedItem == null)
                return;

            var row = (DataRowView)gcCompetitionDocuments.SelectedItem;

            // This parameter chooses between rendering the report for the document type and
            // opening the stored file.
            bool viewReportsInsteadDocuments = Parameters.Instance["ViewReportsInsteadDocuments"];

            if (viewReportsInsteadDocuments)
            {
                var competitionDocId = (int)row[_identifierColumnFieldName];
                var documentTypeId = (int)row[_documentTypeIdentifierColumnFieldName];

                // The report name comes from the document type. ClientReport.List gives null when
                // no such report is available, which leads to the warning below.
                var reportName = ServerProxyCommon.Instance.GetDocumetReportName(documentTypeId);
                var report = ClientReport.List[reportName];

                if (report != null)
                {
                    var clientReport = new ClientReport(report);
                    // Only the first report parameter is set, to the document id. The result is
                    // opened as a .doc only when rendering reports NoError.
                    clientReport.Parameters[0].Value = competitionDocId;
                    var result = clientReport.Render("AWDOC");
                    if (result.Error == ReportRenderResult.RenderError.NoError)
                        ClientUtils.ViewReport(result.ReportBody, ".doc");
                }
                else
                {
                    DXMessageBox.Show("Отчет для выбранного типа документов не найден", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                int focusedRowId = (int)row[_identifierColumnFieldName];
                byte[] documentBody = ServerProxyCommon.Instance.GetDocumentFile(focusedRowId, false);
                if (documentBody == null)
                    return;
                string fileName = (string)row[_fileNameColumnFieldName];
                // GetTempFileName creates an empty .tmp file, and the document's extension is
                // appended to make a second path. For example, "tmp1A.tmp" plus ".docx" gives
                // "tmp1A.tmp.docx", which the shell opens with the program registered for that
                // extension.
                string tempFilename = System.IO.Path.GetTempFileName() + Path.GetExtension(fileName);
                using (FileStream stream = new FileStream(tempFilename, FileMode.Create))
                {
                    stream.Write(documentBody, 0, documentBody.Length);
                    stream.Close();
                }
                Process.Start(tempFilename);
            }
        }

        /// <summary>
        /// Просмотр закупок
        /// </summary>
        private void ViewCompetitions_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainDataLoading)
                return;

            if (gcCompetitionDocuments.SelectedItems.Count == 0)
            {
                DXMessageBox.Show(this, "Не выбраны документы!", "Просмотр закупок", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // One Comp_Id per selected row, duplicates kept. The event is raised only when there
            // are subscribers.
            List<int> idCompetitions = gcCompetitionDocuments.SelectedItems.Cast<DataRowView>().Select(row => (int)row[_competitionIdentifierColumnFieldName]).ToList();

            if (DocumentsSelected != null)
            {
                DocumentsSelected(this, new Velvotra.Common.WPF.Tools.InternalClasses.DocumentsSelectedEventArgs(idCompetitions));
            }
        }

        /// <summary>
        /// Загрузка документов
        /// </summary>
        private void DownloadFile_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainDataLoading)
                return;

            if (gcCompetitionDocuments.SelectedItems.Count == 0)
            {
                DXMessageBox.Show(this, "Не выбраны документы!", "Выгрузка файлов", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var downloadFilesFolder = string.Empty;

            using (var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                folderBrowserDialog.Description = "Выбор расположения";
                folderBrowserDialog.ShowNewFolderButton = true;

                // The folder dialog is owned by ParentForm. Cancelling stops without downloading.
                if (folderBrowserDialog.ShowDialog(ParentForm) != System.Windows.Forms.DialogResult.OK)
                    return;

                downloadFilesFolder = folderBrowserDialog.SelectedPath;
            }

            if (string.IsNullOrWhiteSpace(downloadFilesFolder))
                return;

            // The selected rows are copied into DocumentData on the UI thread, because the
            // download thread works only on this list and never reads the grid.
            List<DocumentData> downloadDocumentList = gcCompetitionDocuments.SelectedItems.Cast<DataRowView>().Select(selectedRow => new DocumentData
            {
                ID = (int)selectedRow[_identifierColumnFieldName],
                Comp_Id = (int)selectedRow[_competitionIdentifierColumnFieldName],
                CompCode = (string)selectedRow[_reestNumberColumnFieldName],
                DocName = (string)selectedRow[_documentNameColumnFieldName]
            }).ToList();

            FileDownloadStateBar progressBar = new FileDownloadStateBar { StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen };
            progressBar.Show();

            // Background thread, so it does not keep the process alive. The parameters go in a
            // fixed order (folder, progress bar, list) that DownloadFiles unpacks by index.
            System.Threading.Thread downloadThread = new System.Threading.Thread(DownloadFiles) { IsBackground = true };
            downloadThread.Start(new object[] { downloadFilesFolder, progressBar, downloadDocumentList });
        }

        /// <summary>
        /// Two phases. First, file info for every document fills the first half of the bar. Then
        /// the file parts are fetched and written, filling the rest.
        /// </summary>
        private void DownloadFiles(object parameters)
        {
            string downloadFilesFolder = (string)((object[])parameters)[0];
            FileDownloadStateBar progressBar = (FileDownloadStateBar)((object[])parameters)[1];
            List<DocumentData> downloadDocumentList = (List<DocumentData>)((object[])parameters)[2];

            if (downloadDocumentList.Count == 0)
                return;

            var count = 0;
            var totalFilesParts = 0;
            var docCount = downloadDocumentList.Count;

            var currentProgress = 0;
            progressBar.DownloadName("Получение информации");

            List<DownloadFileInfo> downloadFileList = new List<DownloadFileInfo>();

            foreach (var document in downloadDocumentList)
            {
                var fileInfo = ServerProxyCommon.Instance.GetCompetitionDocumentFileInfo(document.ID, false);

                // Missing info for any document aborts the whole download before any file is
                // written. The bar is closed and the error shown on the UI thread.
                if (fileInfo == null)
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    (Action)(() =>
                    {
                        progressBar.Close();
                        DXMessageBox.Show("Ошибка при приёме файла " + document.DocName, "Приём файла", MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                    return;
                }

                count++;
                // The integer division happens before Round. With 3 documents: count 1 gives
                // 100/3=33, then 33/2=16; count 2 gives 66/2=33; count 3 gives 100/2=50. The first
                // phase therefore ends at 50.
                currentProgress = (int)MathUtils.Round(((count * 100) / docCount) / 2, 0);

                progressBar.Percent(currentProgress);

                // Target path is folder\DocName plus the server file's extension. DocName goes in
                // unchanged, so the path is checked with IsPathInsideFolder before writing. Two
                // documents with the same name and extension map to the same file, and the later
                // one overwrites it.
                fileInfo.FileName = string.Format("{0}\\{1}{2}", downloadFilesFolder, document.DocName, Path.GetExtension(fileInfo.FileName));
                fileInfo.ID = document.ID;

                totalFilesParts += fileInfo.Parts.Count;

                downloadFileList.Add(fileInfo);
            }

            // The integer division truncates the per-part share: with currentProgress 50 and 3
            // parts, 50/3 gives 16 per part, so the bar ends at 98 rather than 100. If every
            // document has zero parts, totalFilesParts stays 0 and the per-part share is 0.
            decimal onePartPrecent = totalFilesParts == 0 ? 0 : (100 - currentProgress)/totalFilesParts;

            foreach (var fileInfo in downloadFileList)
            {
                progressBar.DownloadName(string.Format("Загрузка файла {0}", Path.GetFileName(fileInfo.FileName)));

                // The part index sent to the server starts at 0 for each file. Only the number of
                // Parts entries matters, not their content.
                int part = 0;

                try
                {
                    if (!IsPathInsideFolder(fileInfo.FileName, downloadFilesFolder))
                        throw new IOException("Недопустимое имя файла.");

                    using (var stream = new FileStream(fileInfo.FileName, FileMode.Create))
                    {
                        foreach (var filePart in fileInfo.Parts)
                        {
                            var body =
                                ServerProxyCommon.Instance.GetCompetitionDocumentFilePart(
                                    fileInfo.ID,
                                    part++,
                                    false);

                            // The bar moves before the null check, so a missing part still
                            // advances it. A null body stops this file and keeps what was already
                            // written.
                            currentProgress += (int)onePartPrecent;
                            progressBar.Percent(currentProgress);

                            if (body == null)
                                break;

                            stream.Write(body, 0, body.Length);
                        }
                        stream.Close();
                    }
                }
                catch (Exception ex)
                {
                    // A failure shows an error for that file on the UI thread, and the loop
                    // continues with the next file.
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    (Action)(() =>
                    {
                        DXMessageBox.Show("Ошибка при сохранении файла " + fileInfo.FileName + Environment.NewLine + ex.Message,
                            "Приём файла", MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                }
            }

            progressBar.Close();
        }

        /// <summary>
        /// Both paths are made absolute. The folder gets exactly one trailing separator, so
        /// "C:\Out" does not accept "C:\Output\a.doc". A name such as "..\x.doc" resolves outside
        /// the folder and is rejected. The comparison ignores case.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string folder)
        {
            string folderPath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(folderPath, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Предпросмотр протоколов
        /// </summary>
        private void ProtocolPreview_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainDataLoading || gcCompetitionDocuments.SelectedItem == null)
                return;

            DataRowView selectedRow = (DataRowView)gcCompetitionDocuments.SelectedItem;

            int competitionDocumentType = (int)selectedRow[_competitionDocumentTypeIdentifierColumnFieldName];

            // The preview runs only for the document types in the map. The report name is looked
            // up from the same map.
            if (!_supportedPreviewCompetitionDocumentTypes.ContainsKey(competitionDocumentType))
            {
                DXMessageBox.Show(this, "Этот тип документа не поддерживается.", "Предпросмотр протоколов", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var report = ClientReport.List[_supportedPreviewCompetitionDocumentTypes[competitionDocumentType]];

            if (report == null)
            {
                DXMessageBox.Show(this, "Отчет не найден или у вас недостаточно прав для его выполнения.", "Предпросмотр протоколов", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Sets the "documentId" parameter on the report instance taken from ClientReport.List.
            // It is not wrapped in a new ClientReport as in ViewDocumentContent_Click.
            report.Parameters["documentId"].Value = selectedRow[_identifierColumnFieldName];

            using (UniversalReportForm form = new UniversalReportForm(report))
            {
                form.ShowDialog(ParentForm);
            }
        }
        #endregion


        /// <summary>
        /// Подписание на ЭП
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignDocumentOnETP_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainDataLoading || gcCompetitionDocuments.SelectedItem == null)
                return;

            DataRowView selectedRow = (DataRowView)gcCompetitionDocuments.SelectedItem;
            var documentId = (int)selectedRow[_identifierColumnFieldName];
            var competitionId = (int)selectedRow[_competitionIdentifierColumnFieldName];
            // An empty URL means the protocol has not been sent yet. Otherwise the URL is passed
            // as the argument to the external browser process named in the call.
            string url = ServerProxyCommon.Instance.GetSignURLForProtocol(documentId, competitionId);
            if (string.IsNullOrEmpty(url))
            {
                DXMessageBox.Show(this, "Протокол еще не отправлен на ЭП, пожалуйста, подождите", "Подписание на ЭП", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Process.Start("iexplore.exe", url);
        }
        #region Смена статуса документов по торгам

        #region Обработчики событий

        /// <summary>
        /// Сменить статус документа
        /// </summary>
        private void ChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainDataLoading || gcCompetitionDocuments.SelectedItem == null)
                return;

            //Получение списка документов и проверка на то что все выбранные документы находяться в одинаковом статусе

            List<DataRowView> documents = gcCompetitionDocuments.SelectedItems.Cast<DataRowView>().ToList();

            if (documents.Count > 0)
            {
                if (documents.Count > 1)
                {
                    // Compares neighbouring status names. All names are equal exactly when every
                    // neighbouring pair is. For example, A, A, B stops at the second pair.
                    for (int i = 0; i < documents.Count() - 1; i++)
                    {
                        if (string.CompareOrdinal(documents[i][_documentStatusNameFieldName].ToString(), documents[i + 1][_documentStatusNameFieldName].ToString()) != 0)
                        {
                            DXMessageBox.Show(string.Format("Невозможно сменить статусы у {0} документов, так как они имеют различные значения", documents.Count), "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Information);
                            return;
                        }
                    }

                    // Several documents need a second confirmation; one document goes straight to
                    // the lock check.
                    if (DXMessageBox.Show(string.Format("Вы уверены что хотите изменить статус у {0} документов одновременно?", documents.Count), "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }

                }



                //Проверка на блокировку документа

                List<string> lockDocuments = new List<string>();

                // The lock check applies only when the Lock column exists. Rows locked by another
                // user are collected by file name, and any such row cancels the whole change.
                foreach (DataRowView document in documents)
                {
                    if (document.Row.Table.Columns.Contains(_lockColumnFieldName) && (bool)document[_lockColumnFieldName] && (string)document[_lockUserColumnFieldName] != OperatorConfig.Instance.Common.Transport.UserId)
                    {
                        lockDocuments.Add(document[_fileNameColumnFieldName].ToString());
                    }
                }

                if (lockDocuments.Any())
                {
                    var lockDocumentList = string.Join("\r\n ", lockDocuments);
                    DXMessageBox.Show(this, string.Format("Следующие документы заблокированы другим пользователем: \r\n {0}", lockDocumentList), "Смена статуса документа", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                else
                {
                    // All selected rows share one status name, so the first row's status id stands
                    // for all of them when the allowed transitions are computed.
                    string oldStatusId = (string)documents.First()[_documentStatusIdentifierColumnFieldName];
                    var documentStatus = GetDocumentStatusCollectionForChange(oldStatusId);

                    if (documentStatus == null || documentStatus.Count == 0)
                    {
                        DXMessageBox.Show(this, "Невозможно сменить текущий статус либо недостаточно прав для смены статуса!", "Смена статуса документа", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }



                    Wnd_ChangeStatusCommon form;

                    // With SystemUUID.IsRalrolioKrai set and any document of type "41" selected,
                    // only the RETURN and REJECTED transitions are offered. The dictionary is
                    // empty if neither is permitted.
                    if (documents.Any(x => x[_documentTypeIdentifierColumnFieldName].ToString().Equals("41")) && SystemUUID.IsRalrolioKrai)
                    {
                        form = new Wnd_ChangeStatusCommon(documentStatus.Where(status => status.Key == "RETURN" || status.Key == "REJECTED").ToDictionary(keyValuePair => keyValuePair.Key, keyValuePair => keyValuePair.Value)){WindowStartupLocation = WindowStartupLocation.CenterScreen};
                    }
                    else
                    {
                        form = new Wnd_ChangeStatusCommon(documentStatus) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                    }

                    if (form.ShowDialog() == true)
                    {
                        var newStatusId = form.SelectedStatusId;

                        // The chosen transition is checked again with the same "OLD-NEW"
                        // permission key used to build the list, for example
                        // "ONCONFIRM-READYTOEP".
                        if (!PermissionSet.LocalPermissions["WordDoc", oldStatusId + "-" + newStatusId])
                        {
                            DXMessageBox.Show(this, "Недостаточно прав!", "Смена статуса документа", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }

                        string comment = string.Empty;

                        // The comment from the reject form is used only on OK. Cancelling leaves
                        // the comment empty and the change still goes ahead.
                        if (newStatusId == "REJECTED")
                        {
                            var rejectForm = new RejectDocumentForm { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent };
                            if (rejectForm.ShowDialog(ParentForm) == System.Windows.Forms.DialogResult.OK)
                                comment = rejectForm.CommentText;
                        }

                        // The ONCONFIRM note form is used only when the UseNoteDocONCONFIRM
                        // parameter is on. Its text replaces any earlier comment.
                        if (newStatusId == "ONCONFIRM" && Parameters.Instance["UseNoteDocONCONFIRM"])
                        {
                            var notifyForm = new NoteStatusONCONFIRMForm { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent };
                            if (notifyForm.ShowDialog(ParentForm) == System.Windows.Forms.DialogResult.OK)
                                comment = notifyForm.CommentText;
                        }

                        // READYTOEP with a price-quotation type adds two rules. If any document is
                        // of type "4", a non-blank cancellation reason is required, or the change
                        // is dropped. For each document of type "10", the server's message for its
                        // competition must be confirmed.
                        if (newStatusId == "READYTOEP")
                        {
                            if (documents.Any(x => Convert.ToInt32(x["Competition_Type"]) == (int)CompetitionCompetitionType.PriceQuotation || Convert.ToInt32(x["Competition_Type"]) == (int)CompetitionCompetitionType.SimplifiedPriceQuotation))
                            {
                                if (documents.Any(x => x[_documentTypeIdentifierColumnFieldName].ToString().Equals("4")))
                                {
                                    var cancelationReasonForm = new Wnd_TextEdit { Title = "Введите причину отмены", AllowEdit = true };
                                    if (cancelationReasonForm.ShowDialog() == true)
                                    {
                                        comment = cancelationReasonForm.SavedTextValue;
                                    }
                                    if (string.IsNullOrWhiteSpace(comment)) 
                                    { 
                                        return; 
                                    }
                                }
                                foreach (var document in documents.Where(x => x[_documentTypeIdentifierColumnFieldName].ToString().Equals("10")))
                                {
                                    string confirmMessage = ServerProxyCommon.Instance.GetMessageForCompDoc(Convert.ToInt32(document[_competitionIdentifierColumnFieldName]));
                                    if (!string.IsNullOrWhiteSpace(confirmMessage))
                                    {
                                        if (DXMessageBox.Show("По результатам рассмотрения заявок участников допущены следующие заявки:\r\n" + confirmMessage + "\r\n\r\nПродолжить?", "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                        }

                        List<int> documentIds = new List<int>();

                        foreach (var document in documents)
                        {
                            documentIds.Add(Convert.ToInt32(document[_identifierColumnFieldName]));
                        }
                        // All ids are changed in one server call. A non-empty reply is shown, and
                        // the grid is not refreshed in that case.
                        var result = ServerProxyCommon.Instance.ChangeCompetitionDocumentStatus(documentIds.ToArray(), newStatusId, comment, false);

                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            DXMessageBox.Show(this, result, "Смена статуса", MessageBoxButton.OK, MessageBoxImage.Information);
                            return;
                        }
                    }
                }
            }

            // Also reached when the status dialog is cancelled or the reply is empty, so the grid
            // reloads in those cases too.
            RefreshData();
        }

        #endregion

        /// <summary>
        /// Получить коллекцию статусов документов по торгам, в которые возможен переход, с учетом прав
        /// </summary>
        private Dictionary<string, string> GetDocumentStatusCollectionForChange(string oldStatusId)
        {
            // Returns null for a blank current status. Returns an empty dictionary when the
            // provider or its status table is missing or no transition is permitted. The caller
            // treats both as "cannot change".
            if (string.IsNullOrWhiteSpace(oldStatusId))
                return null;

            var statusCollection = new Dictionary<string, string>();
            if (CurrentDataProvider != null && CurrentDataProvider.DocumentStatuses != null)
            {
                foreach (DataRow row in CurrentDataProvider.DocumentStatuses.Rows)
                {
                    var newStatusId = (string)row["DocumentStatusId"];
                    // Only statuses reachable under the "OLD-NEW" permission key are offered.
                    // Duplicate DocumentStatusId rows would make Add throw.
                    if (PermissionSet.LocalPermissions["WordDoc", oldStatusId + "-" + newStatusId])
                    {
                        statusCollection.Add(newStatusId, (string)row["DocumentStatusName"]);
                    }
                }
            }
            return statusCollection;
        }

        #endregion

        /// <summary>
        /// Обработчик изменения выделенного элемента в таблице
        /// </summary>
        private void gcCompetitionDocuments_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (IsMainDataLoading)
                return;

            var selectedRow = (DataRowView)gcCompetitionDocuments.SelectedItem;

            if (selectedRow == null)
            {
                // With no selected row, both type-dependent buttons are disabled.
                btProtocolPreview.IsEnabled = btSignDocumentOnETP.IsEnabled = false;
                return;
            }

            int competitionDocumentType = (int)selectedRow[_competitionDocumentTypeIdentifierColumnFieldName];
            int documentType = (int)selectedRow[_documentTypeIdentifierColumnFieldName];

            // Preview depends on CompetitionDocTypeId and the sign URL on DocType_Id, so each
            // button uses its own type column.
            btProtocolPreview.IsEnabled = _supportedPreviewCompetitionDocumentTypes.ContainsKey(competitionDocumentType);
            btSignDocumentOnETP.IsEnabled = _supportedSignURLDocumentTypes.Contains(documentType);

            if (selectedRow.DataView.Table.Columns.Contains("RemarksFromLawyersGroupAndCustomersGroup"))
            {
                // A DBNull count counts as 0. A positive count shows the number in bold, so 3
                // gives "Замечания (3)". Otherwise the plain caption and normal weight are
                // restored.
                int remarksCount = selectedRow.Row.IsNull("RemarksFromLawyersGroupAndCustomersGroup") ? 0 : Convert.ToInt32(selectedRow["RemarksFromLawyersGroupAndCustomersGroup"]);
                if (remarksCount > 0)
                {
                    btnDocumentRemarks.Content = string.Format("Замечания ({0})", remarksCount);
                    btnDocumentRemarks.FontWeight = FontWeights.Bold;
                }
                else
                {
                    btnDocumentRemarks.Content = "Замечания";
                    btnDocumentRemarks.FontWeight = FontWeights.Normal;
                }
            }
        }
        /// <summary>
        /// Обработчик события клика на колонке с наименованием документа
        /// </summary>
        private void DocumentNameCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Label)
            {
                // Always opens the stored file through a temp path, as the non-report branch of
                // ViewDocumentContent_Click does, whatever ViewReportsInsteadDocuments is set to.
                var document = dgMain.SelectedItem as DataRowView;

                if (document != null)
                {
                    int focusedRowId = (int)document[_identifierColumnFieldName];
                    byte[] documentBody = ServerProxyCommon.Instance.GetDocumentFile(focusedRowId, false);
                    if (documentBody == null)
                        return;
                    string fileName = (string)document[_fileNameColumnFieldName];
                    string tempFilename = System.IO.Path.GetTempFileName() + Path.GetExtension(fileName);
                    using (FileStream stream = new FileStream(tempFilename, FileMode.Create))
                    {
                        stream.Write(documentBody, 0, documentBody.Length);
                        stream.Close();
                    }
                    Process.Start(tempFilename);
                }
            }
        }

        /// <summary>
        /// Событие клика на колонке с именем документа
        /// </summary>
        public event EventHandler DocumentNameCellClick;

        /// <summary>
        /// Same local-copy pattern as OnOrderNumberCellClick.
        /// </summary>
        protected virtual void OnDocumentNameCellClick(object sender, CellClickEventArgs e)
        {
            EventHandler handler = DocumentNameCellClick;
            if (handler != null)
                handler(sender, e);
        }

        #region Замечания по документу

        private void DocumentRemarks_Click(object sender, RoutedEventArgs e)
        {
            // The permission is checked before the loading and selection checks. The remarks
            // window is modeless, so several can be open at once.
            if (PermissionSet.LocalPermissions["CompDoc", "ViewCompetitionDocRemarks"])
            {
                if (IsMainDataLoading || gcCompetitionDocuments.SelectedItem == null)
                    return;

                var competitionDocRemarksForm = new Velvotra.Common.WPF.CompetitionDocuments.Wnd_CompetitionDocRemarks((int)((DataRowView)gcCompetitionDocuments.SelectedItem)[_identifierColumnFieldName]);
                competitionDocRemarksForm.Show();
            }
        }

        #endregion

    }
}
