// Written from its callers: the documentation window of a competition, opened
// from the competitions lists, the competition card, the voting results and the covers; Wnd_CompDocParams shows the
// new-document class, its sources and the static caches of bids and integration reports.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Tools;
using Velvotra.CompetitionDocuments;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.CompetitionDocuments
{
    /// <summary>
    /// Документация торгов: список документов с сервера (GetCompetitionDocumentsAndPatterns), открытие файла документа,
    /// добавление документа и правка его параметров (Wnd_CompDocParams).
    /// </summary>
    public class Wnd_CompetitionDocuments : DXWindow
    {
        /// <summary>
        /// Новый документ, ещё не сохранённый: откуда он создаётся (файл, шаблон, отчёт, заявка, интеграция) и сам источник.
        /// </summary>
        public class CompetitionDocumentInfo_CompDocWin : CompetitionDocumentInfo
        {
            public enum CreateSource { Not, fromFile, FromTemplate, FromReport, FromOrder, FromIntegration }

            public CreateSource createdFrom = CreateSource.Not;
            public string _cFileName = string.Empty;
            public DocumentPatternInfo _ctemplateId;
            public ReportMenuItem _creportMenuId;
            public ShortOrderDoc _corderInfo;
        }

        /// <summary>Документы заявок по торгам (источник "Из заявки"), по Id торгов</summary>
        public static Dictionary<int, ShortOrderDoc[]> OrderDocList = new Dictionary<int, ShortOrderDoc[]>();

        /// <summary>Отчёты интеграции (источник "Из интеграции"), получаются один раз</summary>
        public static OosReports[] OosReportList;

        private readonly int _compId;
        private readonly string _compCode;
        private readonly int _compType;
        private CompetitionDocumentsData _data;
        private readonly DataGrid _grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false, IsReadOnly = true };

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        /// <param name="isParentZMO">торги - родительская закупка ЗМО; окно только показывает документы, так что флаг здесь ничего не меняет;
        /// compCode и compType нужны окну параметров документа (Wnd_CompDocParams)</param>
        public Wnd_CompetitionDocuments(int compId, string compName, string compCode, int compType, bool isParentZMO)
        {
            _compId = compId;
            _compCode = compCode;
            _compType = compType;
            Title = string.IsNullOrEmpty(compName) ? "Документация" : "Документация \"" + compName + "\"";
            Width = 900;
            Height = 500;

            _grid.Columns.Add(new DataGridTextColumn { Header = "Дата создания", Binding = new Binding("DateCreate") { StringFormat = "g" } });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Дата размещения", Binding = new Binding("DatePublic") { StringFormat = "g" } });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Документ", Binding = new Binding("DocumentName"), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Файл", Binding = new Binding("FileName") });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Статус", Binding = new Binding("Status") });
            _grid.Columns.Add(new DataGridCheckBoxColumn { Header = "Заблокирован", Binding = new Binding("Locked") });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Пользователь", Binding = new Binding("BlockingName") });

            var toolbar = new StackPanel { Orientation = Orientation.Horizontal };
            toolbar.Children.Add(ToolButton("Обновить", (s, e) => RefreshData()));
            toolbar.Children.Add(ToolButton("Открыть", (s, e) => OpenDocument()));
            toolbar.Children.Add(ToolButton("Добавить", (s, e) => EditDocument(new CompetitionDocumentInfo_CompDocWin { CompId = _compId, Status = "NEW", DocumentState = "NEW" })));
            toolbar.Children.Add(ToolButton("Параметры", (s, e) => { if (_grid.SelectedItem is CompetitionDocumentInfo document) EditDocument(document); }));
            var panel = new DockPanel();
            DockPanel.SetDock(toolbar, Dock.Top);
            panel.Children.Add(toolbar);
            panel.Children.Add(_grid);
            Content = panel;

            RefreshData();
        }

        private static Button ToolButton(string caption, RoutedEventHandler click)
        {
            var button = new Button { Content = caption, Margin = new Thickness(2), Padding = new Thickness(6, 2, 6, 2) };
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Перечитывает документы; удалённые (DocumentState "DELETED") не показываются.
        /// </summary>
        private void RefreshData()
        {
            int? agencyId = GlobalOperatorInfo.SelectedAuthorizedAgency != null
                ? GlobalOperatorInfo.SelectedAuthorizedAgency.Id
                : (int?)null;
            _data = ServerProxyCommon.Instance.GetCompetitionDocumentsAndPatterns(_compId, agencyId);
            _grid.ItemsSource = _data?.Documents.Where(d => d.DocumentState != "DELETED").ToList();
        }

        /// <summary>
        /// Параметры документа в Wnd_CompDocParams (новый документ - CompetitionDocumentInfo_CompDocWin). Подтвержденный новый
        /// документ добавляется к документам торгов (при нескольких файлах - по документу на файл), локальные файлы
        /// выгружаются на сервер, документы торгов сохраняются; после окна список перечитывается.
        /// </summary>
        private void EditDocument(CompetitionDocumentInfo document)
        {
            if (_data == null)
                return;
            var wnd = new Wnd_CompDocParams(document, _compType, _compCode, _compId, _data) { Owner = this };
            if (wnd.ShowDialog() == true)
            {
                if (document is CompetitionDocumentInfo_CompDocWin)
                {
                    foreach (CompetitionDocumentInfo doc in document.HasManyDocument ? document.Documents : new List<CompetitionDocumentInfo> { document })
                    {
                        doc.HasManyDocument = false;
                        doc.Documents = null;
                        _data.Documents.Add(doc);
                    }
                }
                foreach (CompetitionDocumentInfo doc in _data.Documents.Where(d => !string.IsNullOrEmpty(d.TempFilePath)))
                {
                    var progress = new FileDownloadStateBar { Text = "Выгрузка документа" };
                    progress.Show();
                    doc.TempFileGuid = ClientUtils.InvokeFileSending(doc.TempFilePath, "Competition", progress);
                    progress.Close();
                    if (doc.TempFileGuid != null)
                        doc.TempFilePath = string.Empty;
                }
                ServerProxyCommon.Instance.SaveCompetitionDocuments(_data.Documents.ToArray(), false);
            }
            RefreshData();
        }

        /// <summary>
        /// Файл документа скачивается по частям во временную папку и открывается.
        /// </summary>
        private void OpenDocument()
        {
            var document = _grid.SelectedItem as CompetitionDocumentInfo;
            if (document == null)
                return;
            DownloadFileInfo fileInfo = ServerProxyCommon.Instance.GetCompetitionDocumentFileInfo(document.ID, false);
            if (fileInfo == null)
            {
                DXMessageBox.Show(this, "Ошибка при приёме файла!", "Приём файла");
                return;
            }
            string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(document.FileName));
            using (var stream = new FileStream(path, FileMode.Create))
            {
                for (int partIndex = 0; partIndex < fileInfo.Parts.Count; partIndex++)
                {
                    byte[] data = ServerProxyCommon.Instance.GetCompetitionDocumentFilePart(document.ID, partIndex, false);
                    if (data == null)
                    {
                        DXMessageBox.Show(this, "Ошибка при приёме файла!", "Приём файла");
                        return;
                    }
                    stream.Write(data, 0, data.Length);
                }
            }
            Process.Start(path);
        }
    }
}
