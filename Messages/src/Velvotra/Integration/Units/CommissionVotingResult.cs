/*
 * Represents one commission member's vote on a request, either accepted or rejected with a reason.
 * It converts the vote to a binary stream form, a "vote" XML element, and a data-contract form.
 * Write and the stream constructor share one fixed field order: three integers, a boolean, then
 * the reject reason string.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Integration.Utils;
using System.Xml.Linq;

namespace Velvotra.Integration.Units
{
	[DataContract]
    public class CommissionVotingResult : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "_compId")]
		private int _compId;

		[DataMember(Name = "_requestId")]
		private int _requestId;

		[DataMember(Name = "_comissionMemberId")]
		private int _comissionMemberId;

		[DataMember(Name = "_isAccepted")]
		private bool _isAccepted;

		/// <summary>
		/// Starts as an empty string so that the four-argument constructor, which never sets it,
		/// still leaves a value that Write can pass to BinaryWriter.
		/// </summary>
		[DataMember(Name = "_rejectReason")]
		private string _rejectReason = String.Empty;

		public CommissionVotingResult(int compId, int requestId, int comissionMemberId, bool isAccepted, string rejectReason)
		{
			_compId = compId;
			_requestId = requestId;
			_comissionMemberId = comissionMemberId;
			_isAccepted = isAccepted;
			_rejectReason = rejectReason;
		}

		/// <summary>
		/// Used for votes without a reason, so _rejectReason keeps its empty-string initializer.
		/// </summary>
		public CommissionVotingResult(int compId, int requestId, int comissionMemberId, bool isAccepted)
		{
			_compId = compId;
			_requestId = requestId;
			_comissionMemberId = comissionMemberId;
			_isAccepted = isAccepted;
		}

		public CommissionVotingResult(Stream stream)
		{
			var dataReader = new BinaryReader(stream);

			_compId = dataReader.ReadInt32();
			_requestId = dataReader.ReadInt32();
			_comissionMemberId = dataReader.ReadInt32();
			_isAccepted = dataReader.ReadBoolean();
			_rejectReason = dataReader.ReadString();
		}

		[DataMember(Name = "RequestId")]
		public int RequestId
		{
			get { return _requestId; }
			private set { }
		}

		[DataMember(Name = "ComissionMemberId")]
		public int ComissionMemberId
		{
			get { return _comissionMemberId; }
			private set { }
		}

		[DataMember(Name = "IsAccepted")]
		public bool IsAccepted
		{
			get { return _isAccepted; }
			private set { }
		}

		[DataMember(Name = "RejectReason")]
		public string RejectReason
		{
			// Hides any stored reason when the vote is accepted, so an accepted vote constructed
			// with a reason still reports an empty string. The setter stores the value in either
			// case.
			get
			{
				if (!_isAccepted)
					return _rejectReason;
				else
					return String.Empty;
			}
			set { _rejectReason = value; }
		}

		/// <summary>
		/// Encodes the result as "A" for accepted or "R" for rejected, and adds the rejectreason
		/// element only for rejected votes. Competition and request ids are not included.
		/// </summary>
		public XElement ToXElement()
		{
			var xRequestVote = new XElement("vote");

			xRequestVote.Add(new XElement("member") { Value = _comissionMemberId.ToString() });
			xRequestVote.Add(new XElement("result") { Value = _isAccepted ? "A" : "R" });
			if (!_isAccepted)
				xRequestVote.Add(new XElement("rejectreason") { Value = _rejectReason });

			return xRequestVote;
		}

		/// <summary>
		/// The reason must be non-null here, because BinaryWriter throws ArgumentNullException for
		/// a null string; a null passed to the five-argument constructor arrives unchanged.
		/// </summary>
		public void Write(Stream stream)
		{
			var dataWriter = new BinaryWriter(stream);

			dataWriter.Write(_compId);
			dataWriter.Write(_requestId);
			dataWriter.Write(_comissionMemberId);
			dataWriter.Write(_isAccepted);
			dataWriter.Write(_rejectReason);
		}
	}
}
