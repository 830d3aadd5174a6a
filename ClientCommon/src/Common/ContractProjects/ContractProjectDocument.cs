/*
 * Represents one document attached to a contract project, either a local file waiting to be
 * uploaded or a document already stored on the server. A document built from a file path starts in
 * the Insert state. Save uploads the file and, on success, reloads every field from the server's
 * reply, which clears the path and sets the state to None. Delete only marks the document, and
 * removal on the server is done by the owning ContractProjectData. DownloadAndOpen writes the
 * content to a ContractProjects folder under the user's Templates folder and opens it with the
 * program associated with its type.
 */
using System;
using System.Diagnostics;
using System.IO;
using Velvotra.Messages;
using Velvotra.Messages.ContractProjects;

namespace Velvotra.Common.ContractProjects {
	public class ContractProjectDocument {
		public class SavingException : Exception {
			public SavingException() : base("Документ не удалось сохранить.") { }
		}

		public class OpeningException : Exception {
			public OpeningException(Exception innerException) : base(String.Format("Не удалось открыть документ: {0}", innerException.Message), innerException) { }
		}

		public class DownloadingException : Exception {
			public DownloadingException() : base("Попытка загрузить документ завершилась неуспешно.") { }

			public DownloadingException(Exception innerException) : base(String.Format("Попытка загрузить документ завершилась неуспешно: {0}", innerException.Message), innerException) { }
		}

		/// <summary>
		/// Insert means not yet uploaded, Delete means marked for removal, and None means as loaded
		/// from the server.
		/// </summary>
		private UnitState _state;
		private string _filePath;
		/// <summary>
		/// Stays null until the server assigns an id, and the Id property refuses to read it before
		/// then.
		/// </summary>
		private int? _id;
		private int _contractProjectId;
		private string _userFileName;
		private int _docTypeId;

		public ContractProjectDocument(ContractProject contractProject, string filePath, int docTypeId) {
			_state = UnitState.Insert;
			_filePath = filePath;
			_id = null;
			_contractProjectId = contractProject.Id;
			// Only the last path segment is sent as the name, for example C:\docs\plan.docx
			// becomes plan.docx.
			_userFileName = Path.GetFileName(filePath);
			_docTypeId = docTypeId;
		}

		public ContractProjectDocument(Document docMessage) {
			ReadFromMessage(docMessage);
		}

		public void Save() {
			// Documents that are already loaded or marked deleted return here without doing
			// anything.
			if (!IsNew) {
				return;
			}

			// The whole file is read into memory, and a read failure surfaces as an IOException
			// that CommitNewDocuments reports.
			byte[] fileContent = File.ReadAllBytes(_filePath);
			Document docMessage = ServerProxyCommon.Instance.UploadContractProjectDoc(_contractProjectId, _docTypeId, _userFileName, fileContent);

			if (docMessage == null) {
				throw new SavingException();
			}

			ReadFromMessage(docMessage);
		}

		public bool IsNew { get { return _state == UnitState.Insert; } }

		public bool IsDeleted { get { return _state == UnitState.Delete; } }

		public void Delete() {
			_state = UnitState.Delete;
		}

		public int Id {
			get {
				if (this.IsNew) {
					throw new InvalidOperationException("Document is not saved");
				}

				return _id.Value;
			}
		}

		public int ContractProjectId { get { return _contractProjectId; } }
		public string UserFileName { get { return _userFileName; } }
		public int DocTypeId { get { return _docTypeId; } }

		private void ReadFromMessage(Document docMessage) {
			// Resetting to None marks the document as matching the server copy, with no local path
			// left.
			_state = UnitState.None;
			_filePath = null;
			_id = docMessage.Id;
			_contractProjectId = docMessage.ContractProjectId;
			_userFileName = docMessage.UserFileName;
			_docTypeId = docMessage.DocTypeId;
		}

		public void DownloadAndOpen() {
			string downloadedFile = Download();

			try {
				// Starting a file path opens it with its associated program, and a Win32Exception,
				// for example when no program is associated, is rethrown as OpeningException.
				Process.Start(downloadedFile);
			} catch (System.ComponentModel.Win32Exception e) {
				throw new OpeningException(e);
			}
		}

		private string Download() {
			string baseFolder = string.Format(
				@"{0}\{1}",
				Environment.GetFolderPath(Environment.SpecialFolder.Templates),
				"ContractProjects"
			);
			// Strips directory parts from the stored name, for example ..\x\a.pdf becomes a.pdf.
			string fileName = Path.GetFileName(this.UserFileName);
			string outputPath = string.Format(
				@"{0}\{1}",
				baseFolder,
				fileName
			);

			// Rejects the path before anything is downloaded unless its parent folder is exactly
			// baseFolder.
			if (!IsDirectlyInside(outputPath, baseFolder)) {
				throw new DownloadingException();
			}

			// Reading Id requires a saved document, so a document that was never uploaded throws
			// InvalidOperationException here.
			byte[] data = ServerProxyCommon.Instance.DownloadContractProjectDocument(this.Id);
			if (data == null) {
				throw new DownloadingException();
			}

			try {
				Utils.WriteFile(outputPath, data);
			} catch (UnauthorizedAccessException ex) {
				throw new DownloadingException(ex);
			} catch (System.Security.SecurityException ex) {
				throw new DownloadingException(ex);
			} catch (System.IO.IOException ex) {
				throw new DownloadingException(ex);
			}

			return outputPath;
		}

		/// <summary>
		/// Resolves both paths to full form, trims trailing separators from the folder and compares
		/// it case-insensitively with the file's parent. For example, with folder
		/// T\ContractProjects, the file T\ContractProjects\a.pdf passes,
		/// T\ContractProjects\sub\a.pdf fails, and a path ending in a separator fails because its
		/// file name is empty.
		/// </summary>
		private static bool IsDirectlyInside(string filePath, string folder) {
			string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string fullFile = Path.GetFullPath(filePath);
			string parent = Path.GetDirectoryName(fullFile);
			return !string.IsNullOrEmpty(Path.GetFileName(fullFile))
				&& parent != null
				&& string.Equals(parent.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), fullFolder, StringComparison.OrdinalIgnoreCase);
		}
	}
}
