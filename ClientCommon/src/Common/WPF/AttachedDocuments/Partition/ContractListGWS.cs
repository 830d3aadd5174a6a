/*
 * Supplies only document fetch, temporary-file save and chunked download for GWS list rows. Type
 * fetch uses the dummy proxy call, and every signature, status and window delegate stays null.
 */
using Velvotra.Common.WPF.AttachedDocuments;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;

namespace Velvotra.Common.WPF.AttachedDocuments.Partition
{
    public class ContractListGWS : ContractMethods
    {
        public ContractListGWS()
        {
            DocumentFetch = ServerProxyCommon.Instance.ListGWSRowDocumentFetch;
            DocumentTypeFetch = ServerProxyCommon.Instance.DummyDocumentTypeFetch;
            FilesDocumentSave = ServerProxyCommon.Instance.TempFilesListGWSDocumentSave;
            // Null download info counts as zero parts.
            GetFilePartCount = docId => ServerProxyCommon.Instance.GetDownloadFileInfoFromListGWS(docId)?.Parts.Count ?? 0;
            GetFilePartNext = (docId, part) => ServerProxyCommon.Instance.GetFilePartFromListGWS(docId, part);
        }
    }
}
