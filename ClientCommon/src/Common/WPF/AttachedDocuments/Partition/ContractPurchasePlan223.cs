/*
 * Same shape as the purchase plan partition but bound to the 223 variants: document and signature
 * fetch work at row level. Type fetch, signature detach, temporary-file saves, chunked download
 * and a sign manager in PurchasePlan223Doc mode come from ServerProxyCommon.Instance. Status and
 * commission-session delegates stay null.
 */
using Velvotra.Common.WPF.AttachedDocuments;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;

namespace Velvotra.Common.WPF.AttachedDocuments.Partition
{
    public class ContractPurchasePlan223 : ContractMethods
    {
        public ContractPurchasePlan223()
        {
            DocumentFetch = ServerProxyCommon.Instance.PurchasePlan223RowDocumentFetch;
            DocumentSignFetch = ServerProxyCommon.Instance.PurchasePlan223RowDocumentSignFetch;
            DocumentTypeFetch = ServerProxyCommon.Instance.PurchasePlan223DocumentTypeFetch;
            DocumentSignDetach = ServerProxyCommon.Instance.PurchasePlan223DocumentSignDetach;
            FilesDocumentSave = ServerProxyCommon.Instance.TempFilesPurchasePlan223DocumentSave;
            FilesDocumentSignSave = ServerProxyCommon.Instance.TempFilesPurchasePlan223DocumentSignSave;
            // Returns 0 parts when no download info is returned.
            GetFilePartCount = docId => ServerProxyCommon.Instance.GetDownloadFileInfoFromPurchasePlan223(docId)?.Parts.Count ?? 0;
            GetFilePartNext = (docId, part) => ServerProxyCommon.Instance.GetFilePartFromPurchasePlan223(docId, part);
            ShowSignManager = (id, name) => new Signs.Wnd_SignsListManager(id, name, Signs.SignsListMode.PurchasePlan223Doc).ShowDialog();
        }
    }
}
