/*
 * Manages documents of a 2022 candidate cover: AddDocument builds one from the cover, EditDocument
 * yields a nullable bool, DeleteDocument a bool, ReplaceDocument nothing; the open, save and
 * ViewProtokol calls return nothing.
 */
using Velvotra.Common.WPF.Tools.FileSending;
using Velvotra.Messages.Covers2022;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    public interface ICandidateCoverDocumentManager
    {
        CandidateCoverDocument2022 AddDocument(CandidateCover2022 candidateCover);
        bool? EditDocument(ICandidateCoverDocument coverDocument2022);
        void ReplaceDocument(CandidateCoverDocument2022 document);
        bool DeleteDocument(CandidateCoverDocument2022 document);

        void OpenDoc(ICandidateCoverDocument candidateCoverDocument);
        void OpenFile(ICandidateCoverDocument candidateCoverDocument);
        void SaveFile(ICandidateCoverDocument candidateCoverDocument);
        void ViewProtokol();
    }
}
