/*
 * Shows and edits the documents attached to one contract procedure and execution, reusing the
 * contract-documents window and swapping in procedure-specific loading, saving and file fetching.
 * Construction queues two asynchronous provider loads: additional data for the document types, and
 * the main documents data. When the main data arrives, mainDataProvider_OnDataChanged stores it in
 * the field that the list, add/remove, ContractId and AllowSave members all read. Saving uploads
 * newly added files on a background worker, reports per-document errors, sends the whole data
 * object to the server and reloads from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities.Contracts.WPF;
using Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure;

namespace Velvotra.Common.WPF.Contracts
{
    public class Wnd_ContractProcedureDocuments : Wnd_ContractDocuments
    {
        /// <summary>
        /// Both identifiers are kept so every reload sends the same pair of method parameters to
        /// the main provider.
        /// </summary>
        readonly int _contractProcedureId;
        readonly int _contractExecutionId;

        /// <summary>
        /// Null until the first main load completes, so members reading it return null, -1 or
        /// false, or do nothing, until then.
        /// </summary>
        private ContractProcedureDocumentsDataClass _contractProcedureDocumentsData;
        public override object DocumentTypes
        {
            get
            {
                // Document types come from the additional-data dictionary under a fixed key; null
                // if that data is not loaded or lacks the key.
                return _contractAdditionalData == null ||
                       !_contractAdditionalData.InternalData.ContainsKey("ContractsProcedureDocumentTypes")
                           ? null
                           : _contractAdditionalData.InternalData["ContractsProcedureDocumentTypes"];
            }
        }

        public override object DocumentsList
        {
            get
            {
                if (_contractProcedureDocumentsData == null)
                {
                    return null;
                }

                // Rows in the Deleted state stay in the underlying list so the save can report
                // them, but are hidden from the window.
                return
                    _contractProcedureDocumentsData.DocumentsList.Where(
                        document => document.RowState != DataRowState.Deleted);
            }
        }

        public override int ContractId
        {
            get
            {
                return _contractProcedureDocumentsData != null
                           ? _contractProcedureDocumentsData.ContractId
                           : -1;
            }
        }

        public Wnd_ContractProcedureDocuments(int contractProcedureId, int contractExecutionId)
        {
            _contractProcedureId = contractProcedureId;
            _contractExecutionId = contractExecutionId;
            GetAdditionalData();
            // Simulates a click on the base window's refresh item so its handler runs, rather than
            // loading directly here.
            bbiRefreshData.PerformClick();
        }

        protected override void AddDocumetToDocumentList(ContractDocumentDataClass document)
        {
            _contractProcedureDocumentsData?.DocumentsList.Add(document);
        }

        protected override void RemoveDocumetFromDocumentList(ContractDocumentDataClass document)
        {
            _contractProcedureDocumentsData?.DocumentsList.Remove(document);
        }

        protected override byte[] FetchContractDocFileBody(int documentId)
        {
            return ServerProxyCommon.Instance.FetchContractProcedureDocFileBody(documentId);
        }

        protected override void bbiSaveData_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Marks the window as busy until the reload that follows the save completes.
            IsDataLoaded = false;
            var myBackgroundWorker = new MyBackgroundWorker();
            myBackgroundWorker.UseBackgroundWorker((o, args) =>
            {
                // The worker receives the same data object held in the field, so upload results
                // written to its documents are visible in the completion step.
                var data = args.Argument as ContractProcedureDocumentsDataClass;
                if (data != null)
                {
                    // Only rows in the Added state carry new files to upload; existing documents
                    // are not re-sent.
                    var docs = data.DocumentsList.Where(document => document.RowState == DataRowState.Added);
                    foreach (var document in docs)
                    {
                        TryUploadFile(document);
                    }
                }

            }, (o, args) =>
            {
                // A failed upload does not stop the save: each document with error text gets its
                // own message box, then the whole set is still saved.
                var docs = _contractProcedureDocumentsData.DocumentsList.Where(document => !string.IsNullOrEmpty(document.ErrorMessages));
                foreach (var document in docs)
                {
                    DXMessageBox.Show(this, document.ErrorMessages, document.FileName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                }

                ServerProxyCommon.Instance.SaveContractProcedureDocuments(_contractProcedureDocumentsData);

                // Reloading refreshes row states from the server and clears the busy flag when the
                // new data arrives.
                GetContractDocumentsData();
            }, _contractProcedureDocumentsData);
        }

        protected override void GetContractDocumentsData()
        {
            var provider = Resources["mainObjectDataProvider"] as AsyncObjectDataProvider;
            if (provider != null)
            {
                // Parameters are cleared first because the provider is reused on every reload and
                // would otherwise accumulate arguments.
                provider.MethodParameters.Clear();
                provider.MethodParameters.Add(_contractProcedureId);
                provider.MethodParameters.Add(_contractExecutionId);
                provider.MethodName = "GetContractProcedureDocumentsData";
                provider.DeferRefresh();
                IsDataLoaded = false;
            }
        }

        private void GetAdditionalData()
        {
            var provider = Resources["additionalObjectDataProvider"] as AsyncObjectDataProvider;
            if (provider != null)
            {
                provider.MethodName = "GetContractProcedureDocumentsAdditionalData";
                provider.DeferRefresh();
                IsDataLoaded = false;
            }
        }

        protected override void mainDataProvider_OnDataChanged(object sender, EventArgs e)
        {
            var provider = Resources["mainObjectDataProvider"] as AsyncObjectDataProvider;
            if (provider != null)
            {
                var data = provider.Data as ContractProcedureDocumentsDataClass;
                if (data != null)
                {
                    Title = "Документы к исполнению по контракту №" + data.ReestrNumber;
                    // Documents of a procedure in the PUBLIC status are shown with AllowVisible
                    // off; editing itself stays allowed.
                    AllowVisible = !data.ProcedureStatus.Equals("PUBLIC");
                    AllowEdit = true;
                    // Called on the freshly loaded data before it is stored and bound.
                    data.ApplyChanges();

                    _contractProcedureDocumentsData = data;

                    // Both notifications are needed because the list and the save flag read the
                    // field that was just replaced.
                    OnPropertyChanged("DocumentsList");
                    OnPropertyChanged("AllowSave");
                    IsDataLoaded = true;
                }
            }
        }

        public override bool AllowSave
        {
            get
            {
                // True when any row is Added, Modified or Deleted, so removing a document also
                // enables saving even though it is hidden from the list.
                return
                    _contractProcedureDocumentsData?.DocumentsList != null &&
                    _contractProcedureDocumentsData.DocumentsList.Any(
                        document => document.RowState != DataRowState.Unchanged) == true;
            }
        }
    }
}
