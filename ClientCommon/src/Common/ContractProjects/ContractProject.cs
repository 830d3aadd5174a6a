/*
 * Wraps a contract-project header message from the server and exposes its fields, along with
 * status-based checks for sending and editing. The detailed data is fetched only when LoadData is
 * called, so Data and PriceIsEditable depend on LoadData having run first. SendToEtp replaces the
 * header with the one in the server's reply, so every header-derived property shows the new status
 * afterwards.
 */
using System;
using System.Linq;
using Velvotra.Messages.ContractProjects;

namespace Velvotra.Common.ContractProjects {
	using Data = Velvotra.Messages.ContractProjects.Data;
	public class ContractProject {
		public class SendToEtpException : Exception {
			public SendToEtpException(string message) : base(message) { }
		}

		private Header _headerMessage;
		private Data _dataMessage;
		private ContractProjectData _data;

		public ContractProject(Header message) {
			_headerMessage = message;
		}

		public int Id { get { return _headerMessage.ContractId; } }
		public int CompetitionId { get { return _headerMessage.CompetitionId; } }
		public string CompetitionCode { get { return _headerMessage.CompetitionCode; } }
		public string OosCompetitionCode { get { return _headerMessage.OosCompetitionCode; } }
		public string CustomerName { get { return _headerMessage.CustomerName; } }
		public string Subject { get { return _headerMessage.Subject; } }
		public string Status { get { return _headerMessage.StatusName; } }

		/// <summary>
		/// True when the header's status id appears in the constant list of statuses that allow
		/// sending.
		/// </summary>
		public bool SendingAllowed {
			get { return Constants.ContractProject.statusesAllowedToSending.Contains(_headerMessage.StatusId); }
		}

		public bool EditingAllowed {
			get { return Constants.ContractProject.statusesAllowedToEditing.Contains(_headerMessage.StatusId); }
		}

		public bool HasChanges {
			get {
				// Before LoadData nothing has been loaded, so nothing can have been edited.
				if (_data == null) {
					return false;
				}
                
				return _data.HasChanges;
			}
		}

		/// <summary>
		/// Each call fetches again and builds a new ContractProjectData, so an earlier Data object
		/// stops counting toward HasChanges.
		/// </summary>
		public void LoadData() {
			_dataMessage = ServerProxyCommon.Instance.FetchContractProjectData(_headerMessage.ContractId);
			_data = new ContractProjectData(_dataMessage);
		}

		public ContractProjectData Data { get { return _data; } }

		public void SendToEtp() {
			SendToEtpReply reply = ServerProxyCommon.Instance.SendContractProjectToETP(_headerMessage.ContractId);
			// A non-empty error text means the send failed, and the header stays as it was.
			if (!string.IsNullOrEmpty(reply.ErrorMessage)) {
				throw new SendToEtpException(reply.ErrorMessage);
			}

			_headerMessage = reply.NewHeader;
		}

		public bool PriceIsEditable { get { return _dataMessage.PriceIsEditable; } }
	}
}
