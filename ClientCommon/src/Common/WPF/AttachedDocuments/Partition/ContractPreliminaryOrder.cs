/*
 * Gives preliminary orders document fetch, type fetch, temporary-file save and part-by-part
 * download from ServerProxyCommon.Instance. No signature, status or window delegates are set, so
 * those stay null.
 */
using Velvotra.Common.WPF.AttachedDocuments;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;

namespace Velvotra.Common.WPF.AttachedDocuments.Partition
{
    public class ContractPreliminaryOrder : ContractMethods
    {
        public ContractPreliminaryOrder()
        {
            DocumentFetch = ServerProxyCommon.Instance.PreliminaryOrderDocumentFetch;
            DocumentTypeFetch = ServerProxyCommon.Instance.PreliminaryOrderDocumentTypeFetch;
            FilesDocumentSave = ServerProxyCommon.Instance.TempFilesPreliminaryOrderDocumentSave;
            // Null download info counts as zero parts.
            GetFilePartCount = docId => ServerProxyCommon.Instance.GetDownloadFileInfoFromPreliminaryOrder(docId)?.Parts.Count ?? 0;
            GetFilePartNext = (docId, part) => ServerProxyCommon.Instance.GetFilePartFromPreliminaryOrder(docId, part);
        }
    }
}
