/*
 * Wires purchase plan documents to ServerProxyCommon.Instance for document, signature and type
 * fetch, signature detach, saving documents and signatures through temporary files, and chunked
 * download. The sign manager opens in PurchasePlanDoc mode. Status and commission-session
 * delegates stay null.
 */
using Velvotra.Common.WPF.AttachedDocuments;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;

namespace Velvotra.Common.WPF.AttachedDocuments.Partition
{
    public class ContractPurchasePlan : ContractMethods
    {
        public ContractPurchasePlan()
        {
            DocumentFetch = ServerProxyCommon.Instance.PurchasePlanPosDocumentFetch;
            DocumentSignFetch = ServerProxyCommon.Instance.PurchasePlanPosDocumentSignFetch;
            DocumentTypeFetch = ServerProxyCommon.Instance.PurchasePlanDocumentTypeFetch;
            DocumentSignDetach = ServerProxyCommon.Instance.PurchasePlanDocumentSignDetach;
            FilesDocumentSave = ServerProxyCommon.Instance.TempFilesPurchasePlanDocumentSave;
            FilesDocumentSignSave = ServerProxyCommon.Instance.TempFilesPurchasePlanDocumentSignSave;
            // A null download info gives 0 parts, for example, while an info with two parts gives
            // 2.
            GetFilePartCount = docId => ServerProxyCommon.Instance.GetDownloadFileInfoFromPurchasePlan(docId)?.Parts.Count ?? 0;
            GetFilePartNext = (docId, part) => ServerProxyCommon.Instance.GetFilePartFromPurchasePlan(docId, part);
            ShowSignManager = (id, name) => new Signs.Wnd_SignsListManager(id, name, Signs.SignsListMode.PurchasePlanDoc).ShowDialog();
        }
    }
}
