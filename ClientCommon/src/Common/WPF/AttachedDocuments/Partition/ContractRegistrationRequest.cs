/*
 * Gives registration requests document fetch, type fetch, temporary-file save and chunked download
 * from ServerProxyCommon.Instance. Every signature, status and window delegate stays null.
 */
using Velvotra.Common.WPF.AttachedDocuments;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;

namespace Velvotra.Common.WPF.AttachedDocuments.Partition
{
    public class ContractRegistrationRequest : ContractMethods
    {
        public ContractRegistrationRequest()
        {
            DocumentFetch = ServerProxyCommon.Instance.RegistrationRequestDocumentFetch;
            DocumentTypeFetch = ServerProxyCommon.Instance.RegistrationRequestDocumentTypeFetch;
            FilesDocumentSave = ServerProxyCommon.Instance.TempFilesRegistrationRequestDocumentSave;
            // Null download info counts as zero parts.
            GetFilePartCount = docId => ServerProxyCommon.Instance.GetDownloadFileInfoFromRegistrationRequest(docId)?.Parts.Count ?? 0;
            GetFilePartNext = (docId, part) => ServerProxyCommon.Instance.GetFilePartFromRegistrationRequest(docId, part);
        }
    }
}
