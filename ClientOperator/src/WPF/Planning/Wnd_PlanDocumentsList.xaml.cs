/*
 * Edits a plan line's document list in place. The caller sets AllowEdit, PlanDocuments,
 * PlanDocumentsType and PlanPosId before the window loads, and the Loaded handler applies them.
 * Adding appends a new PlanDocument that points at a local file. Deleting calls Delete on the
 * selected document rather than removing it from the list. ShowDocuments then binds the grid to a
 * fresh list of the documents not marked deleted. All changes go straight into the caller's list;
 * OK only sets DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Документы строки плана-графика: показывает копию списка и открывает файл документа; при AllowEdit добавляет
    /// документ (файл и вид документа) и помечает удаляемый; ОК возвращает список вызывающему.
    /// </summary>
    public partial class Wnd_PlanDocumentsList : DXWindow
    {
        public bool AllowEdit { get; set; }
        public List<PlanDocument> PlanDocuments { get; set; }
        public List<MyItems> PlanDocumentsType { get; set; }
        public int PlanPosId { get; set; }

        public Wnd_PlanDocumentsList()
        {
            InitializeComponent();
            // Setup waits for Loaded because the properties are assigned after the constructor
            // returns; PlanDocuments must not be null by then.
            Loaded += (s, e) =>
            {
                btnDelete.IsEnabled = btnAdd.IsEnabled = cbDocType.IsEnabled = AllowEdit;
                cbDocType.ItemsSource = PlanDocumentsType;
                cbDocType.SelectedIndex = 0;
                // Only documents with an empty type name are filled, by matching DocTypeId against
                // a type's Id; if PlanDocumentsType is null or has no match, the name becomes
                // null.
                foreach (var doc in PlanDocuments.Where(d => string.IsNullOrEmpty(d.DocumentTypeName)))
                    doc.DocumentTypeName = PlanDocumentsType?.FirstOrDefault(t => t.Id == doc.DocTypeId)?.Name;
                ShowDocuments();
            };
        }

        /// <summary>
        /// Новый документ берет выбранный файл, как другие документы с файлом (IHasFile): адрес файла
        /// (SourceAddress) - файл еще не загружен на сервер
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            // The type check runs first, so when no type is selected the file dialog never opens;
            // nothing is added unless the dialog returns true.
            if (!(cbDocType.SelectedItem is MyItems type) || dialog.ShowDialog(this) != true)
                return;
            PlanDocuments.Add(new PlanDocument
            {
                PlanPosId = PlanPosId,
                DocTypeId = type.Id,
                DocumentTypeName = type.Name,
                DocumentName = Path.GetFileNameWithoutExtension(dialog.FileName),
                SourceAddress = dialog.FileName,
                FileName = Path.GetFileName(dialog.FileName),
                EditDate = DateTime.Now
            });
            ShowDocuments();
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Only documents with a SourceAddress can be opened; the path is handed to
            // Process.Start.
            if (gcDocuments.SelectedItem is PlanDocument doc && !string.IsNullOrEmpty(doc.SourceAddress))
                Process.Start(doc.SourceAddress);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (gcDocuments.SelectedItem is PlanDocument doc)
            {
                doc.Delete();
                ShowDocuments();
            }
        }

        private void ShowDocuments()
        {
            // A new list is built on every call, so the grid gets a fresh source that hides
            // deleted items, while PlanDocuments keeps them for the caller.
            gcDocuments.ItemsSource = PlanDocuments.Where(d => !d.IsDeleted).ToList();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
