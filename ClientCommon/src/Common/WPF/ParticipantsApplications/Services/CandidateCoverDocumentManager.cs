/*
 * Runs the dialogs and file actions for the documents attached to candidate covers in a
 * CandidateCoversData2022 set. New documents are edited in a modal window and only joined to a
 * cover once the user confirms it. Replacing and deleting treat documents flagged IsNew
 * differently from stored ones: new ones are taken out of the collections, while stored ones stay
 * in place and have Delete called on them. Opening and saving files go to a
 * CandidateCoverFileManager that shares this object's message box service. Errors are reported
 * through that service when it is present.
 */
using DevExpress.Mvvm;
using Velvotra.Common.WPF.CompCovers;
using Velvotra.Common.WPF.CompetitionDocuments;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Covers2022;
using System;
using System.Linq;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    public class CandidateCoverDocumentManager : ICandidateCoverDocumentManager
    {
        /// <summary>
        /// Next id for a new document, passed to CreateNew. It moves down by one only after a
        /// confirmed add, so a run of adds uses -1, -2, -3, and a cancelled dialog leaves the value
        /// for the next attempt.
        /// </summary>
        int _minDocId = -1;
        public CandidateCoversData2022 CandidateCoversData { get; }
        public CandidateCoverDirectories CandidateCoverDirectories { get; }
        public DevExpress.Mvvm.IMessageBoxService MessageBoxService { get; }
        private ICandidateCoverFileManager CandidateCoverFileManager { get; }

        public CandidateCoverDocumentManager(CandidateCoversData2022 candidateCoversData, CandidateCoverDirectories candidateCoverDirectories, DevExpress.Mvvm.IMessageBoxService messageBoxService = null)
        {
            CandidateCoversData = candidateCoversData;
            CandidateCoverDirectories = candidateCoverDirectories;
            MessageBoxService = messageBoxService;
            // The file manager gets the same message box service, which may be null.
            CandidateCoverFileManager = new CandidateCoverFileManager(MessageBoxService);
        }

        public CandidateCoverDocument2022 AddDocument(CandidateCover2022 candidateCover)
        {
            // A null cover gives null without showing any window.
            if (candidateCover == null)
                return null;
            try
            {
                var doc = CandidateCoverDocument2022.CreateNew(_minDocId);
                // The type lists come from the cover directories, with competition types mapped to
                // MyItems pairs. The count of Types is passed as the last argument.
                var wnd = new Wnd_CoverDocEdit(doc, new DocumentTypesData(CandidateCoverDirectories.SystemTypes, CandidateCoverDirectories.CompetitionTypes.Select(x => new MyItems(x.Competition_Type, x.Competition_Type_Text)), CandidateCoverDirectories.Types, CandidateCoverDirectories.UserTypes, CandidateCoverDirectories.Types.Count))
                {
                    Owner = ApplicationExstension.CurrentWindow,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };
                var result = wnd.ShowDialog();
                // ShowDialog returns a nullable bool, so a cancelled or closed window (false or
                // null) never adds the document or uses up the id.
                if (result == true)
                {
                    candidateCover.AddDocument(doc);
                    _minDocId--;
                    return doc;
                }
            }
            catch (Exception)
            {
                MessageBoxService?.Show("Произошла ошибка при добавлении документа!");
            }

            // Reached on cancel and after an exception, so null alone does not tell the caller
            // which one happened.
            return null;
        }

        public bool? EditDocument(ICandidateCoverDocument coverDocument2022)
        {
            try
            {
                var wnd = new Wnd_CoverDocEdit(coverDocument2022, new DocumentTypesData(CandidateCoverDirectories.SystemTypes, CandidateCoverDirectories.CompetitionTypes.Select(x => new MyItems(x.Competition_Type, x.Competition_Type_Text)), CandidateCoverDirectories.Types, CandidateCoverDirectories.UserTypes, CandidateCoverDirectories.Types.Count))
                {
                    Owner = ApplicationExstension.CurrentWindow,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };
                // Passes on the dialog result as it is: true, false or null.
                return wnd.ShowDialog();
            }
            catch (Exception)
            {
                MessageBoxService?.Show("Произошла ошибка при редактировании документа!");
            }

            // An exception becomes false, the same as a plain cancel.
            return false;
        }

        public void ReplaceDocument(CandidateCoverDocument2022 document)
        {
            // Finds the first cover holding a document with the same Id. Only that cover is
            // changed.
            var cover = CandidateCoversData.Covers.FirstOrDefault(x => x.DocumentsCollection.Any(a => a.Id == document.Id));
            // Only entries flagged IsNew with that Id are removed. A stored entry with the same Id
            // stays in the collection next to the added document.
            cover?.DocumentsCollection.RemoveAll(x => x.IsNew && x.Id == document.Id);
            if (cover == null)
                return;
            cover.DocumentsCollection.Add(document);
        }

        public bool DeleteDocument(CandidateCoverDocument2022 document)
        {
            // With no message box service, the comparison to Yes is false, so nothing is deleted
            // and the method returns false.
            var res = MessageBoxService?.Show("Подтверждаете удаление документа?", "Удаление документа", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes;
            if (res)
            {
                foreach (var candidateCover2022 in CandidateCoversData.Covers)
                {
                    // Unsaved (IsNew) copies are removed from every cover outright.
                    candidateCover2022.DocumentsCollection.RemoveAll(x => x.IsNew && x.Id == document.Id);
                }
                // Whatever matching entry remains has to be a stored one. Only the first match
                // across all covers is marked through Delete.
                CandidateCoversData.Covers.SelectMany(s => s.DocumentsCollection).FirstOrDefault(a => a.Id == document.Id)?.Delete();
                return true;
            }

            return false;
        }

        public void OpenDoc(ICandidateCoverDocument candidateCoverDocument)
        {
            if (candidateCoverDocument != null)
            {
                using (var openSaveFileDialog = new OpenSaveFileDialog(candidateCoverDocument.CustomName))
                {
                    openSaveFileDialog.ShowDialog();
                    // The dialog picks between opening and saving. Any action other than None or
                    // Open leads to a save.
                    if (openSaveFileDialog.Action == OpenSaveFileDialog.FileAction.None)
                        return;
                    else if (openSaveFileDialog.Action == OpenSaveFileDialog.FileAction.Open)
                        CandidateCoverFileManager.OpenDocument(candidateCoverDocument);
                    else
                        CandidateCoverFileManager.SaveDocument(candidateCoverDocument);
                }
            }
        }

        public void OpenFile(ICandidateCoverDocument candidateCoverDocument)
        {
            if (candidateCoverDocument != null)
                CandidateCoverFileManager.OpenDocument(candidateCoverDocument);
        }

        public void SaveFile(ICandidateCoverDocument candidateCoverDocument)
        {
            if (candidateCoverDocument != null)
                CandidateCoverFileManager.SaveDocument(candidateCoverDocument);
        }

        /// <summary>
        /// Opens the competition documents window for the cover set's competition, passing its id,
        /// name, registry number and type, with the final flag set to false.
        /// </summary>
        public void ViewProtokol()
        {
            var wnd = new Wnd_CompetitionDocuments(CandidateCoversData.Competition.Id, CandidateCoversData.Competition.Name, CandidateCoversData.Competition.ReestrNumber, CandidateCoversData.Competition.Type, false)
            {
                Owner = ApplicationExstension.CurrentWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };
            wnd.ShowDialog();
        }
    }
}
