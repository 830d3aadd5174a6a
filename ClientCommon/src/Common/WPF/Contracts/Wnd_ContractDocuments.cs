// Written from its callers: the documents window of a contract and the base
// of Wnd_ContractProcedureDocuments, whose overrides show the members, the two data providers and the save flow.
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities.Contracts.WPF;

namespace Velvotra.Common.WPF.Contracts
{
    /// <summary>
    /// Документы контракта: список с сервера (GetContractDocumentsData), добавление файлов, удаление, просмотр, сохранение.
    /// </summary>
    public class Wnd_ContractDocuments : DXWindow, INotifyPropertyChanged
    {
        private readonly int _contractId = -1;
        private ContractDocumentsDataClass _contractDocumentsData;
        protected ContractAdditionalDataClass _contractAdditionalData;

        protected readonly BarButtonItem bbiRefreshData = new BarButtonItem();
        protected readonly BarButtonItem bbiSaveData = new BarButtonItem();
        private readonly DataGrid _grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false };

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public virtual object DocumentTypes
        {
            get
            {
                return _contractAdditionalData == null ||
                       !_contractAdditionalData.InternalData.ContainsKey("ContractsDocumentTypes")
                           ? null
                           : _contractAdditionalData.InternalData["ContractsDocumentTypes"];
            }
        }

        public virtual object DocumentsList
        {
            get
            {
                // удалённые строки остаются в списке до сохранения, но не показываются
                return _contractDocumentsData?.DocumentsList.Where(document => document.RowState != DataRowState.Deleted);
            }
        }

        public virtual int ContractId
        {
            get { return _contractDocumentsData != null ? _contractDocumentsData.ContractId : _contractId; }
        }

        private bool _isDataLoaded;
        public bool IsDataLoaded
        {
            get { return _isDataLoaded; }
            set { _isDataLoaded = value; OnPropertyChanged("IsDataLoaded"); }
        }

        private bool _allowVisible;
        /// <summary>Видимость команд правки (добавить, удалить, сохранить)</summary>
        public bool AllowVisible
        {
            get { return _allowVisible; }
            set { _allowVisible = value; OnPropertyChanged("AllowVisible"); }
        }

        private bool _allowEdit;
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set { _allowEdit = value; OnPropertyChanged("AllowEdit"); }
        }

        /// <summary>Сохранение доступно, пока есть добавленные, изменённые или удалённые строки</summary>
        public virtual bool AllowSave
        {
            get
            {
                return _contractDocumentsData?.DocumentsList != null &&
                       _contractDocumentsData.DocumentsList.Any(document => document.RowState != DataRowState.Unchanged);
            }
        }

        protected Wnd_ContractDocuments()
        {
            Title = "Документы контракта";
            Width = 900;
            Height = 500;
            DataContext = this;

            var mainProvider = new AsyncObjectDataProvider { ObjectInstance = ServerProxyCommon.Instance };
            mainProvider.DataChanged += (s, e) => mainDataProvider_OnDataChanged(s, e);
            Resources["mainObjectDataProvider"] = mainProvider;
            var additionalProvider = new AsyncObjectDataProvider { ObjectInstance = ServerProxyCommon.Instance };
            additionalProvider.DataChanged += additionalDataProvider_OnDataChanged;
            Resources["additionalObjectDataProvider"] = additionalProvider;
            bbiRefreshData.ItemClick += (s, e) => GetContractDocumentsData();
            bbiSaveData.ItemClick += (s, e) => bbiSaveData_OnItemClick(s, e);

            var typeColumn = new DataGridComboBoxColumn
            {
                Header = "Тип документа",
                SelectedValuePath = "Id",
                DisplayMemberPath = "Name",
                SelectedValueBinding = new Binding("DocumentTypeId")
            };
            BindingOperations.SetBinding(typeColumn, DataGridComboBoxColumn.ItemsSourceProperty, new Binding("DocumentTypes") { Source = this });
            _grid.Columns.Add(typeColumn);
            _grid.Columns.Add(new DataGridTextColumn { Header = "Наименование", Binding = new Binding("DocumentName"), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Номер", Binding = new Binding("DocumentRegNumber") });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Дата", Binding = new Binding("DocumentDate") { StringFormat = "d" } });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Файл", Binding = new Binding("FileName"), IsReadOnly = true });
            _grid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DocumentsList"));
            _grid.SetBinding(DataGrid.IsReadOnlyProperty, new Binding("AllowEdit") { Converter = new InvertBool() });
            _grid.CellEditEnding += (s, e) =>
            {
                var document = e.Row.Item as ContractDocumentDataClass;
                if (document != null && document.RowState == DataRowState.Unchanged)
                    document.SetModifiedState();
                OnPropertyChanged("AllowSave");
            };

            var visibility = new Binding("AllowVisible") { Converter = new BooleanToVisibilityConverter() };
            var toolbar = new StackPanel { Orientation = Orientation.Horizontal };
            toolbar.Children.Add(ToolButton("Обновить", (s, e) => bbiRefreshData.PerformClick(), null));
            toolbar.Children.Add(ToolButton("Добавить", (s, e) => AddDocument(), visibility));
            toolbar.Children.Add(ToolButton("Удалить", (s, e) => DeleteDocument(), visibility));
            toolbar.Children.Add(ToolButton("Открыть", (s, e) => OpenDocument(), null));
            var save = ToolButton("Сохранить", (s, e) => bbiSaveData.PerformClick(), visibility);
            save.SetBinding(IsEnabledProperty, new Binding("AllowSave"));
            toolbar.Children.Add(save);

            var panel = new DockPanel();
            panel.SetBinding(IsEnabledProperty, new Binding("IsDataLoaded"));
            DockPanel.SetDock(toolbar, Dock.Top);
            panel.Children.Add(toolbar);
            panel.Children.Add(_grid);
            Content = panel;
        }

        public Wnd_ContractDocuments(int contractId) : this()
        {
            _contractId = contractId;
            GetAdditionalData();
            bbiRefreshData.PerformClick();
        }

        private static Button ToolButton(string caption, RoutedEventHandler click, Binding visibility)
        {
            var button = new Button { Content = caption, Margin = new Thickness(2), Padding = new Thickness(6, 2, 6, 2) };
            button.Click += click;
            if (visibility != null)
                button.SetBinding(VisibilityProperty, visibility);
            return button;
        }

        private class InvertBool : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => !(bool)value;
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => !(bool)value;
        }

        protected virtual void AddDocumetToDocumentList(ContractDocumentDataClass document)
        {
            _contractDocumentsData?.DocumentsList.Add(document);
        }

        protected virtual void RemoveDocumetFromDocumentList(ContractDocumentDataClass document)
        {
            _contractDocumentsData?.DocumentsList.Remove(document);
        }

        protected virtual byte[] FetchContractDocFileBody(int documentId)
        {
            return ServerProxyCommon.Instance.FetchContractDocFileBody(documentId);
        }

        private void AddDocument()
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) != true)
                return;
            var document = new ContractDocumentDataClass
            {
                FileName = dialog.FileName,
                DocumentName = Path.GetFileNameWithoutExtension(dialog.FileName),
                DocumentDate = DateTime.Today
            };
            document.SetAddedState();
            AddDocumetToDocumentList(document);
            OnPropertyChanged("DocumentsList");
            OnPropertyChanged("AllowSave");
        }

        /// <summary>
        /// Новый (ещё не сохранённый) документ убирается из списка, сохранённый помечается удалённым.
        /// </summary>
        private void DeleteDocument()
        {
            var document = _grid.SelectedItem as ContractDocumentDataClass;
            if (document == null)
                return;
            if (document.RowState == DataRowState.Added)
                RemoveDocumetFromDocumentList(document);
            else
                document.Delete();
            OnPropertyChanged("DocumentsList");
            OnPropertyChanged("AllowSave");
        }

        /// <summary>
        /// Файл с сервера сохраняется во временную папку и открывается; ещё не загруженный открывается с диска, иначе ссылка.
        /// </summary>
        private void OpenDocument()
        {
            var document = _grid.SelectedItem as ContractDocumentDataClass;
            if (document == null)
                return;
            if (document.IsFileLocatedOnTheServer && document.DocumentId.HasValue)
            {
                var body = FetchContractDocFileBody(document.DocumentId.Value);
                if (body == null)
                    return;
                var path = Path.Combine(Path.GetTempPath(), Path.GetFileName(document.FileName));
                File.WriteAllBytes(path, body);
                Process.Start(path);
            }
            else if (document.RowState == DataRowState.Added && File.Exists(document.FileName))
                Process.Start(document.FileName);
            else if (!string.IsNullOrEmpty(document.DocumentUrl))
                Process.Start(document.DocumentUrl);
        }

        /// <summary>
        /// Загружает файл добавленного документа на сервер; ошибка остаётся в ErrorMessages документа.
        /// </summary>
        protected void TryUploadFile(ContractDocumentDataClass document)
        {
            try
            {
                var body = File.ReadAllBytes(document.FileName);
                document.ServerFileName = ServerProxyCommon.Instance.UploadContractDocument(body, Path.GetExtension(document.FileName), ContractId);
                document.FileName = Path.GetFileName(document.FileName);
            }
            catch (Exception ex)
            {
                document.AddErrorMessage(ex.Message);
            }
        }

        protected virtual void bbiSaveData_OnItemClick(object sender, ItemClickEventArgs e)
        {
            IsDataLoaded = false;
            var myBackgroundWorker = new MyBackgroundWorker();
            myBackgroundWorker.UseBackgroundWorker((o, args) =>
            {
                var data = args.Argument as ContractDocumentsDataClass;
                if (data != null)
                {
                    foreach (var document in data.DocumentsList.Where(document => document.RowState == DataRowState.Added))
                        TryUploadFile(document);
                }
            }, (o, args) =>
            {
                foreach (var document in _contractDocumentsData.DocumentsList.Where(document => !string.IsNullOrEmpty(document.ErrorMessages)))
                    DXMessageBox.Show(this, document.ErrorMessages, document.FileName, MessageBoxButton.OK, MessageBoxImage.Hand);

                ServerProxyCommon.Instance.SaveContractDocuments(_contractDocumentsData);
                GetContractDocumentsData();
            }, _contractDocumentsData);
        }

        protected virtual void GetContractDocumentsData()
        {
            var provider = Resources["mainObjectDataProvider"] as AsyncObjectDataProvider;
            if (provider != null)
            {
                provider.MethodParameters.Clear();
                provider.MethodParameters.Add(_contractId);
                provider.MethodName = "GetContractDocumentsData";
                provider.DeferRefresh();
                IsDataLoaded = false;
            }
        }

        private void GetAdditionalData()
        {
            var provider = Resources["additionalObjectDataProvider"] as AsyncObjectDataProvider;
            if (provider != null)
            {
                provider.MethodName = "GetContractDocumentsAdditionalData";
                provider.DeferRefresh();
                IsDataLoaded = false;
            }
        }

        private void additionalDataProvider_OnDataChanged(object sender, EventArgs e)
        {
            var data = (sender as AsyncObjectDataProvider)?.Data as ContractAdditionalDataClass;
            if (data != null)
            {
                _contractAdditionalData = data;
                OnPropertyChanged("DocumentTypes");
            }
        }

        protected virtual void mainDataProvider_OnDataChanged(object sender, EventArgs e)
        {
            var provider = Resources["mainObjectDataProvider"] as AsyncObjectDataProvider;
            var data = provider?.Data as ContractDocumentsDataClass;
            if (data != null)
            {
                Title = "Документы по контракту №" + data.ReestrNumber;
                // как у документов исполнения: опубликованный контракт документы не меняет
                AllowVisible = data.ContractStatus != "PUBLIC";
                AllowEdit = true;
                data.ApplyChanges();
                _contractDocumentsData = data;
                OnPropertyChanged("DocumentsList");
                OnPropertyChanged("AllowSave");
                IsDataLoaded = true;
            }
        }
    }
}
