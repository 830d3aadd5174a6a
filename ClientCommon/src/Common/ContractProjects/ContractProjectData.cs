/*
 * Holds the editable part of a contract project, which is the price and the attached documents,
 * built from a data message. HasChanges combines the message's State with each document's new or
 * deleted flag. Save sends the message to the server first. Only if that succeeds does it delete
 * the marked documents in one batch call and then upload the new ones one by one, reporting each
 * outcome through the callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages.ContractProjects;

namespace Velvotra.Common.ContractProjects {
	using Data = Velvotra.Messages.ContractProjects.Data;
	public class ContractProjectData {
		public delegate void SaveDocCallback(ContractProjectDocument doc, string errorMessage);
		public delegate void DeleteDocCallback(ContractProjectDocument doc);

		private Data _dataMessage;
		private List<ContractProjectDocument> _documents;

		public ContractProjectData(Data message) {
			_dataMessage = message;
			_documents = message.Documents.Select(d => new ContractProjectDocument(d)).ToList();
		}

		public int CandidateId { get { return _dataMessage.CandidateId; } }
		public string CandidateName { get { return _dataMessage.CandidateName; } }

		public decimal Price {
			get { return _dataMessage.ConrtractPrice; }
			set { _dataMessage.ConrtractPrice = value; }
		}

		public List<ContractProjectDocument> Documents { get { return _documents; } }

		public bool HasChanges {
			get {
				bool documentsChanged = _documents.Any(d => d.IsNew || d.IsDeleted);
				return _dataMessage.State != UnitState.None || documentsChanged;
			}
		}

		public bool Save(SaveDocCallback onDocumentSaved, DeleteDocCallback onDocumentDeleted) {
			Data newData = ServerProxyCommon.Instance.SaveContractProjectData(_dataMessage);
			// A null reply means the save failed, so no document is deleted or uploaded.
			if (newData == null) {
				return false;
			}

			_dataMessage = newData;
			CommitDeletedDocuments(onDocumentDeleted);
			CommitNewDocuments(onDocumentSaved);
			return true;
		}

		private void CommitNewDocuments(SaveDocCallback onSave) {
			// Each caught failure goes to the callback and the loop continues. A failed document
			// stays in the Insert state, so it still counts in HasChanges and is retried on the
			// next Save, while other exception types stop the loop.
			var newDocs = _documents.Where(d => d.IsNew);

			foreach (var doc in newDocs) {
				try {
					doc.Save();
					onSave(doc, null);
				} catch (System.IO.IOException ex) {
					onSave(doc, ex.Message);
				} catch (ContractProjectDocument.SavingException ex) {
					onSave(doc, ex.Message);
				}
			}
		}

		private void CommitDeletedDocuments(DeleteDocCallback onDelete) {
			// Materialised with ToArray because the loop below removes items from _documents,
			// which must not happen while a lazy query over it is being enumerated.
			var docs = _documents.Where(doc => doc.IsDeleted).ToArray();
			if (docs.Count() == 0) {
				return;
			}

			int[] docIds = docs.Select(doc => doc.Id).ToArray();

			bool deleteSuccessful = ServerProxyCommon.Instance.DeleteContractProjectDocuments(_dataMessage.ContractId, docIds);
			// If the server reports failure, the documents stay marked as deleted and no callback
			// fires.
			if (deleteSuccessful) {
				foreach (var doc in docs) {
					_documents.Remove(doc);
					onDelete(doc);
				}
			}
		}
	}
}
