/*
 * Binds the shared delegates to the check-list calls on ServerProxyCommon.Instance and to
 * check-list windows. It is the only partition here that also sets status fetch, status change,
 * set-actual and the commission-session viewer.
 */
using Velvotra.Common.WPF.AttachedDocuments;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.AttachedDocuments.ViewModel;

namespace Velvotra.Common.WPF.AttachedDocuments.Partition
{
    public class ContractCheckList : ContractMethods
    {
        public ContractCheckList()
        {
            // A method group captures ServerProxyCommon.Instance as it is when the constructor
            // runs. The lambdas below read Instance again on every call.
            DocumentFetch = ServerProxyCommon.Instance.CheckListDocFetch;
            DocumentSignFetch = ServerProxyCommon.Instance.CheckListDocSignFetch;
            DocumentTypeFetch = ServerProxyCommon.Instance.CheckListDocTypeFetch;
            DocumentStatusFetch = ServerProxyCommon.Instance.CheckListDocumentStatusFetch;
            DocumentSignDetach = ServerProxyCommon.Instance.CheckListDocSignDetach;
            FilesDocumentSave = ServerProxyCommon.Instance.TempFilesCheckListDocSave;
            FilesDocumentSignSave = ServerProxyCommon.Instance.TempFilesCheckListDocSignSave;
            // Yields 0 when the download info comes back null; an info with three parts yields 3.
            GetFilePartCount = docId => ServerProxyCommon.Instance.GetDownloadFileInfoFromCheckList(docId)?.Parts.Count ?? 0;
            GetFilePartNext = (docId, part) => ServerProxyCommon.Instance.GetFilePartFromCheckList(docId, part);
            // Opens a modal sign list in CheckListDoc mode, and the call blocks until that window
            // closes.
            ShowSignManager = (id, name) => new Signs.Wnd_SignsListManager(id, name, Signs.SignsListMode.CheckListDoc).ShowDialog();
            DocumentViewComissionSession = id => new Wnd_CheckListComissionSession(id).ShowDialog();
            DocumentChangeStatus = ServerProxyCommon.Instance.CheckListDocumentChangeStatus;
            DocumentSetActual = ServerProxyCommon.Instance.CheckListDocumentSetActual;
        }
    }
}
