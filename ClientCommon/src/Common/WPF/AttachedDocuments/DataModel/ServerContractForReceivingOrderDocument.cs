/*
 * Supplies the file-receiving contract for order documents by wrapping ServerProxyCommon.Instance
 * calls in delegates. The part count comes from GetOrderDocumentFileInfo and falls back to 0 when
 * that returns null. Each part comes from GetOrderDocumentFilePart.
 */
namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    public class ServerContractForReceivingOrderDocument : IContractServerMethodForFileReceiving
    {
        public ServerContractForReceivingOrderDocument()
        {
        }

        #region IContractServerMethodForFileReceiving

        public MethodOfGetFilePartCount GetFilePartCount
        {
            get { return new MethodOfGetFilePartCount(docId => ServerProxyCommon.Instance.GetOrderDocumentFileInfo(docId)?.Parts.Count ?? 0); }
        }

        public MethodOfGetFilePartNext GetFilePartNext
        {
            get { return new MethodOfGetFilePartNext(ServerProxyCommon.Instance.GetOrderDocumentFilePart); }
        }

        #endregion IContractServerMethodForFileReceiving
    }
}
