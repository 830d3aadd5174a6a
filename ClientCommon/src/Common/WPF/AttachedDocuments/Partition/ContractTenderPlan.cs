/*
 * Wires tender plan documents to ServerProxyCommon.Instance for document, signature and type
 * fetch, signature detach, temporary-file saves of documents and signatures, and chunked download.
 * The sign manager opens in TenderPlanDoc mode. Status and commission-session delegates stay null.
 */
using Velvotra.Common.WPF.AttachedDocuments;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.AttachedDocuments.ViewModel;

namespace Velvotra.Common.WPF.AttachedDocuments.Partition
{
    public class ContractTenderPlan : ContractMethods
    {
        public ContractTenderPlan()
        {
            DocumentFetch = ServerProxyCommon.Instance.TenderPlanDocumentFetch;
            DocumentSignFetch = ServerProxyCommon.Instance.TenderPlanDocumentSignFetch;
            DocumentTypeFetch = ServerProxyCommon.Instance.TenderPlanDocumentTypeFetch;
            DocumentSignDetach = ServerProxyCommon.Instance.TenderPlanDocumentSignDetach;
            FilesDocumentSave = ServerProxyCommon.Instance.TempFilesTenderPlanDocumentSave;
            FilesDocumentSignSave = ServerProxyCommon.Instance.TempFilesTenderPlanDocumentSignSave;
            // A null download info yields 0 parts instead of a count.
            GetFilePartCount = docId => ServerProxyCommon.Instance.GetDownloadFileInfoFromTenderPlan(docId)?.Parts.Count ?? 0;
            GetFilePartNext = (docId, part) => ServerProxyCommon.Instance.GetFilePartFromTenderPlan(docId, part);
            ShowSignManager = (id, name) => new Signs.Wnd_SignsListManager(id, name, Signs.SignsListMode.TenderPlanDoc).ShowDialog();
        }
    }
}
