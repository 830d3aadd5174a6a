/*
 * Holds one settable delegate per server call or window that the attached-documents code can
 * invoke, and fulfils three contract interfaces with that single set of properties. The Partition
 * classes derive from it and fill in the delegates for their own kind of document. Any property a
 * subclass leaves unassigned stays null.
 */
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.AttachedDocuments.ViewModel;

namespace Velvotra.Common.WPF.AttachedDocuments
{
    public class ContractMethods
        : IContractServerProxyMethods
        , IContractServerMethodForFileReceiving
        , IContractWindowFactoryMethods
    {
        public MethodOfDocumentFetch DocumentFetch { get; set; }
        public MethodOfDocumentSignFetch DocumentSignFetch { get; set; }
        public MethodOfDocumentTypeFetch DocumentTypeFetch { get; set; }
        public MethodOfDocumentStatusFetch DocumentStatusFetch { get; set; }
        public MethodOfDocumentSignDetach DocumentSignDetach { get; set; }
        public MethodOfFilesDocumentSave FilesDocumentSave { get; set; }
        public MethodOfFilesDocumentSignSave FilesDocumentSignSave { get; set; }
        public MethodOfShowSignManager ShowSignManager { get; set; }
        /// <summary>
        /// Paired with GetFilePartNext, this lets a download ask how many parts a file has and then
        /// fetch each part in turn.
        /// </summary>
        public MethodOfGetFilePartCount GetFilePartCount { get; set; }
        public MethodOfGetFilePartNext GetFilePartNext { get; set; }
        public MethodOfDocumentChangeStatus DocumentChangeStatus { get; set; }
        public MethodOfDocumentSetActual DocumentSetActual { get; set; }
        public MethodOfDocumentViewComissionSession DocumentViewComissionSession { get; set; }
    }
}
