/*
 * Wraps an order document message from the server and lets the client download, open, lock, edit
 * and commit it. Each server operation goes through ServerProxyCommon.Instance, keyed by the
 * message Id, and most of them replace the held message with the one the server returns, so the
 * properties reflect the latest reply. Editing works through a local file in an Order folder under
 * the user's Templates folder. StartEditing writes the document there and opens it with the
 * shell-associated program, and CommitChanges later reads the same path back and sends it. The
 * Can* getters combine local permission flags, lock state and the manager's ReadOnly flag.
 */
using System;
using System.IO;
using System.Diagnostics;
using Velvotra.Messages.Orders;
using Velvotra.Messages;
using Velvotra.Security;
using System.Windows.Forms;

namespace Velvotra.Common.OrderDoc {
	
	public sealed class OrderDocument {
		private OrderDocumentsManager _manager;
		/// <summary>
		/// The message that every property reads and writes through; setters change whichever
		/// message is current at that moment.
		/// </summary>
		private Velvotra.Messages.Orders.OrderDocument _docMessage;		

		public OrderDocument(Velvotra.Messages.Orders.OrderDocument orderMessage, OrderDocumentsManager manager) {
			_docMessage = orderMessage;
			_manager = manager;
		}
		
		public class FileWriteException : Exception {
			public FileWriteException(string message)
				: base(message) {
			}
		}

		public class FileReadException : Exception {
			public FileReadException(string message)
				: base(message) {
			}
		}

		public class AccessException : Exception {
			public AccessException()
				: base() {
			}
		}

		public class ServerFailedException : Exception {
			public ServerFailedException()
				: base() {
			}
		}

		public void DownloadTo(string fileName)	{
			// A null body counts as a server failure; otherwise the bytes are written to fileName.
			var fileBody = ServerProxyCommon.Instance.FetchOrderDocFileBody(_docMessage.Id);
			if (fileBody == null)
				throw new ServerFailedException();
			
			WriteTo(fileName, fileBody);
		}

		public void DownloadAndOpen() {
			// The Order folder is created first, because WriteTo does not create directories; the
			// path is named after the message's FileName.
			PrepareDefaultDownloadPath();
			string fileName = GetDefaultFileName();
			DownloadTo(fileName);
			Process.Start(fileName);
		}

		public void Delete() {
			// Returns silently when deletion is not allowed, whereas StartEditing and
			// CancelEditing throw AccessException. The local state is set to Delete before the
			// server call is made.
			if (!CanDelete) {
				return;
			}
			_docMessage.State = UnitState.Delete;
			ServerProxyCommon.Instance.DeleteOrderDocument(_docMessage.Id);
		}

		public void StartEditing() {
			if (!CanEdit)
				throw new AccessException();

			string fileName = PrepareLocalDocumentFile();
			Process.Start(fileName);
		}

		public void Lock() {
			// The lock permission is a manager-wide static check, not one made per document.
			if (!OrderDocumentsManager.CanLockDocuments)
				throw new AccessException();

			_docMessage = ServerProxyCommon.Instance.LockOrderDocument(_docMessage.Id);
		}

		public void Unlock() {
			if (!OrderDocumentsManager.CanLockDocuments)
				throw new AccessException();

			_docMessage = ServerProxyCommon.Instance.UnlockOrderDocument(_docMessage.Id);
		}

		public void RemoveActual() {
			// Unlike Lock and Unlock, this and SetActual make no permission check before calling
			// the server.
			_docMessage = ServerProxyCommon.Instance.RemoveActualOrderDocument(_docMessage.Id);
		}

		public void SetActual() {
			_docMessage = ServerProxyCommon.Instance.SetActualOrderDocument(_docMessage.Id);
		}

		public void CancelEditing() {
			if (!CanCancelEditing)
				throw new AccessException();
			
			_docMessage = ServerProxyCommon.Instance.CancelOrderDocEditing(_docMessage.Id);
		}

		public void CommitChanges() {
			// Reads from the default path, so StartEditing or DownloadAndOpen must have written
			// the file first; a missing file surfaces as FileReadException.
			var fileBody = ReadFrom(GetDefaultFileName());
			var message = ServerProxyCommon.Instance.CommitOrderDocChanges(_docMessage.Id, fileBody);
			if (message == null)
				throw new ServerFailedException();

			_docMessage = message;
		}

		public Velvotra.Messages.Orders.OrderDocument Message
		{
			get {
				return _docMessage;
			}
		}

		public int Id {
			get {
				return _docMessage.Id;
			}
		}

		public string Name {
			get {
				return _docMessage.Name;
			}
		}

		public string Type {
			get {
				return _docMessage.Type;
			}
		}

		public string Extension {
			get {
				return Path.GetExtension(_docMessage.FileName);
			}
		}				

		/// <summary>
		/// Comes from the message's IsLocked flag, which is separate from the IsLocked property
		/// below, since that property tests Status.
		/// </summary>
		public bool InEditing {
			get {
			return _docMessage.IsLocked;
			}
		}

		public string EditorName {
			get	{
				return _docMessage.LockOwnerName;
			}
		}

		public bool IsNew {
			get {
				// Exact, case-sensitive comparison with the status text.
				return _docMessage.Status.Equals("NEW");
			}
		}

		public bool IsLocked {
			get {
				return _docMessage.Status.Equals("LOCKED");
			}
		}

		public bool CurrentUserIsEditor {			
			get {
				return _docMessage.CurrentUserIsLockOwner;
			}
		}

		public DateTime? DateAdd {
			get { return _docMessage.DateAdd; }
		}
		
		public bool Actual {
			get { return _docMessage.Actual; }
		}

		public bool FromMaster {
			get { return _docMessage.FromMaster; }
		}

		public long? FileSize {
			get {
				return _docMessage.FileSize;
			}

			set {
				_docMessage.FileSize = value;
			}
		}

		public UnitState State {
			get {
				return _docMessage.State;
			}
			set {
				_docMessage.State = value;
			}
		}

		public string TempFilePath {
			get {
				return _docMessage.TempFilePath;
			}
			set {
				_docMessage.TempFilePath = value;
			}
		}

		public Guid? TempFileGuid {
			get {
				return _docMessage.TempFileGuid;
			}
			set {
				_docMessage.TempFileGuid = value;
			}
		}

		public bool Mark {
			get { return _docMessage.Mark; }
			set { _docMessage.Mark = value; }
		}

		public string CreatorName {
			get { return _docMessage.CreatorName; }
		}

		public string SignedBy {
			get { return _docMessage.SignedBy; }
		}
		
		public bool CanEdit {
			get {
				// Checks run in order and the first match wins: the override flag, then a LOCKED
				// status, then another user's edit session. A NEW document is editable even when
				// the manager is ReadOnly. Example: a NEW document being edited by the current
				// user under a ReadOnly manager yields true.
				if (PermissionSet.LocalPermissions["OrderDoc", "IgnoreOrderDocumentsCanChangeDocuments"])
					return true;

				if (IsLocked)
					return false;

				if (InEditing && !CurrentUserIsEditor)
					return false;

				if (IsNew)
					return true;

				return !_manager.ReadOnly;
			}
		}

		public bool CanDelete {
			get {
				// Same order as CanEdit, but a NEW document bypasses ReadOnly only with the
				// CanDeleteNewDocuments permission.
				if (PermissionSet.LocalPermissions["OrderDoc", "IgnoreOrderDocumentsCanChangeDocuments"])
					return true;

				if (IsLocked)
					return false;

				if (InEditing && !CurrentUserIsEditor)
					return false;

				if (IsNew && PermissionSet.LocalPermissions["OrderDoc", "CanDeleteNewDocuments"])
						return true;

				return !_manager.ReadOnly;
			}
		}

		public bool CanCancelEditing {
			get {
				// This override flag lives under the Order category, not OrderDoc.
				if (PermissionSet.LocalPermissions["Order", "OverrideDocumentRestrictions"])
					return true;
				
				if (InEditing && CurrentUserIsEditor)
					return true;

				return false;
			}
		}

		private string PrepareLocalDocumentFile() {
			string fileName = GetDefaultFileName();
			if (InEditing && File.Exists(fileName)) //значит, документ уже был открыт и редактируется - в него возвращаем то, что в нем было
				return fileName; 
			
			// The fetched message replaces the held one, so the file name is computed again after
			// the folder exists. The body taken from the new message is then written to that name.
			var message = ServerProxyCommon.Instance.FetchOrderDocForEdit(_docMessage.Id);
			if (message == null)
				throw new ServerFailedException();

			_docMessage = message;
			PrepareDefaultDownloadPath();
			fileName = GetDefaultFileName();
			WriteTo(fileName, _docMessage.SeizeFileBody());
			return fileName;
		}

		private static string GetDefaultDownloadDirectory() {
			// Uses Windows-style separators. GetDefaultFileName appends only the last segment of
			// the message's FileName, and returns an empty string when there is no message.
			return Environment.GetFolderPath(Environment.SpecialFolder.Templates) + "\\Order\\";
		}

		public string GetDefaultFileName()
		{
			return _docMessage != null ? GetDefaultDownloadDirectory() + Path.GetFileName(_docMessage.FileName) : string.Empty;
		}

		public void PrepareDefaultDownloadPath() {
			string targetDir = GetDefaultDownloadDirectory();
			if (!Directory.Exists(targetDir))
				Directory.CreateDirectory(targetDir);
		}

		private void WriteTo(string fileName, byte[] fileBody) {
			try {
				// FileMode.Create overwrites any existing file. Any exception inside is rethrown
				// as FileWriteException carrying only its message.
				using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {
					fs.Write(fileBody, 0, fileBody.Length);
				}
			} catch (Exception ex) {
				throw new FileWriteException(ex.Message);
			}
		}

		private byte[] ReadFrom(string fileName) {
			try {
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
					// Sizes one array from the stream length and reads the whole file into it.
					// Failures become FileReadException carrying only the message.
					Int32 bodyLength = (Int32)fs.Length;
					byte[] fileBody = new byte[bodyLength];
					fs.Read(fileBody, 0, bodyLength);
					return fileBody;
				}
			} catch (Exception ex) {
				throw new FileReadException(ex.Message);
			}
		}
	}
}
