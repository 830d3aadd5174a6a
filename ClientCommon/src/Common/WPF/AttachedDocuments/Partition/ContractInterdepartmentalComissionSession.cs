/*
 * Wires the shared delegates to the interdepartmental commission session calls on
 * ServerProxyCommon.Instance. These cover document, type and signature fetch, signature detach,
 * saves through temporary files, chunked download, and a sign manager in its own mode. Status
 * fetch, status change, set-actual and the session viewer are not assigned here, so they stay
 * null.
 */
using Velvotra.Common.WPF.AttachedDocuments;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.AttachedDocuments.ViewModel;

namespace Velvotra.Common.WPF.AttachedDocuments.Partition
{
    public class ContractInterdepartmentalComissionSession : ContractMethods
    {
        public ContractInterdepartmentalComissionSession()
        {
            DocumentFetch = ServerProxyCommon.Instance.InterdepartmentalComissionSessionDocumentFetch;
            DocumentSignFetch = ServerProxyCommon.Instance.InterdepartmentalComissionSessionDocSignFetch;
            DocumentTypeFetch = ServerProxyCommon.Instance.InterdepartmentalComissionSessionDocumentTypeFetch;
            FilesDocumentSave = ServerProxyCommon.Instance.TempFilesInterdepartmentalComissionSessionDocumentSave;
            FilesDocumentSignSave = ServerProxyCommon.Instance.TempFilesInterdepartmentalComissionSessionDocSignSave;
            // Returns the part count, or 0 when no download info is returned.
            GetFilePartCount = docId => ServerProxyCommon.Instance.GetDownloadFileInfoFromInterdepartmentalComissionSession(docId)?.Parts.Count ?? 0;
            GetFilePartNext = (docId, part) => ServerProxyCommon.Instance.GetFilePartFromInterdepartmentalComissionSession(docId, part);
            DocumentSignDetach = ServerProxyCommon.Instance.InterdepartmentalComissionSessionDocSignDetach;
            // Each call constructs a fresh modal sign-list window.
            ShowSignManager = (id, name) => new Signs.Wnd_SignsListManager(id, name, Signs.SignsListMode.InterdepartmentalComissionSessionDoc).ShowDialog();
        }
    }
}
