/*
 * Carries the first part of a supplier's purchase request: identifiers, a request number, a
 * creation time, an allowed flag, a summary, a preference sum, attached files and commission
 * voting results. Parse builds an instance from incoming XML and ToXElement renders outgoing XML.
 * The binary constructor and Write share one field order, so an instance can round-trip through a
 * stream. Nested ExchangeFile and CommissionVotingResult objects read and write themselves on the
 * same stream, each run preceded by a count, and the XML read and written differ in root name and
 * in the fields carried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using Velvotra.Serialization;
using Velvotra.Integration.Utils;

namespace Velvotra.Integration.Units
{
	using System.Runtime.Serialization;
	using System.Xml;
    
	[DataContract]
	public class RequestFirstChapter
		: Serialization.ISerializable
	{
		/// <summary>
		/// The private fields are contract members themselves, so the contract carries each value
		/// twice: once under the field name and once under the matching property name below.
		/// </summary>
		[DataMember(Name = "_candidateToCompAccessId")]
		private int _candidateToCompAccessId;

		[DataMember(Name = "_requestId")]
		private int _requestId;
		
		[DataMember(Name = "_coverId")]
		private int _coverId;
		
		[DataMember(Name = "_number")]
		private int _number;
		
		[DataMember(Name = "_createDate")]
		private DateTime _createDate;

		[DataMember(Name = "_allowed")]
		private bool _allowed;

		[DataMember(Name = "_preferenceSum")]
		private decimal _preferenceSum;

		[DataMember(Name = "_summary")]
		private string _summary = string.Empty;

		[DataMember(Name = "_commissionVotingResults")]
		private List<CommissionVotingResult> _commissionVotingResults
			= new List<CommissionVotingResult>();
		
		[DataMember(Name = "_files")]
		private List<ExchangeFile> _files
			= new List<ExchangeFile>();

		public RequestFirstChapter()
		{

		}

		/// <summary>
		/// Reads in Write's order: four Int32 ids, the creation ticks, the flag, the summary, the
		/// 16-byte decimal, then a counted run of files and a counted run of voting results. Nested
		/// constructors continue on the same stream, so each must consume exactly what its own
		/// Write produced.
		/// </summary>
		public RequestFirstChapter(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			_candidateToCompAccessId = reader.ReadInt32();
			_requestId = reader.ReadInt32();
			_coverId = reader.ReadInt32();
			_number = reader.ReadInt32();
			// Only ticks are stored, so the rebuilt DateTime has Kind Unspecified whatever Kind it
			// was written with.
			_createDate = new DateTime(reader.ReadInt64());
			_allowed = reader.ReadBoolean();
			_summary = reader.ReadString();
			_preferenceSum = reader.ReadDecimal();

			int filesCount = reader.ReadInt32();

			for (int i = 0; i < filesCount; i++)
			{
				_files.Add(new ExchangeFile(stream));
			}

			int commissionVotingResultsCount = reader.ReadInt32();

			for (int j = 0; j < commissionVotingResultsCount; j++)
			{
				_commissionVotingResults.Add(new CommissionVotingResult(stream));
			}
		}

		[DataMember(Name = "CoverId")]
		public int CoverId
		{
			get { return _coverId; }
			set { _coverId = value; }
		}

		[DataMember(Name = "RequestId")]
		public int RequestId
		{
			get { return _requestId; }
			set { _requestId = value; }
		}

		[DataMember(Name = "CandidateToCompAccessId")]
		public int CandidateToCompAccessId
		{
			get { return _candidateToCompAccessId; }
			set { _candidateToCompAccessId = value; }
		}

		[DataMember(Name = "Number")]
		public int Number
		{
			get { return _number; }
			set { _number = value; }
		}

		[DataMember(Name = "CreateDate")]
		public DateTime CreateDate
		{
			get { return _createDate; }
			set { _createDate = value; }
		}

		[DataMember(Name = "PreferenceSum")]
		public decimal PreferenceSum
		{
			get { return _preferenceSum; }
			set { _preferenceSum = value; }
		}

		[DataMember(Name = "Files")]
		public IEnumerable<ExchangeFile> Files
		{
			get { return _files; }
			// The setter ignores any assigned value, so the file list is filled only by Parse and
			// the stream constructor.
			private set { }
		}

		[DataMember(Name = "VotingResult")]
		public IEnumerable<CommissionVotingResult> VotingResult
		{
			get { return _commissionVotingResults; }
			private set { }
		}
        /// <summary>
        /// Returns the same list object as VotingResult, so items added through it appear there and
        /// in both outputs.
        /// </summary>
        [DataMember(Name = "VotingResultList")]
        public List<CommissionVotingResult> VotingResultList
        {
            get { return _commissionVotingResults; }
            private set { }
        }
		[DataMember(Name = "Allowed")]
		public bool Allowed
		{
			get { return _allowed; }
			set { _allowed = value; }
		}

		[DataMember(Name = "Summary")]
		public string Summary
		{
			get { return _summary; }
			set { _summary = value; }
		}

		/// <summary>
		/// Requires the root trSupplierPurchaseRequest and the children reqid, reqno and createat.
		/// A missing child throws NullReferenceException from .Value, and a non-numeric id throws
		/// FormatException. The preference sum stays 0 when preferences is absent or empty. Files
		/// from requestdocspart1 come first, then those from custdocs, all in one list. Voting
		/// results, the allowed flag and the summary are not read and keep their defaults.
		/// </summary>
		public static RequestFirstChapter Parse(XElement xml)
		{
			if (xml.Name != "trSupplierPurchaseRequest")
				throw new XmlException("document must have name 'trSupplierPurchaseRequest'");

			RequestFirstChapter request = new RequestFirstChapter();

			request.RequestId = int.Parse(xml.Element("reqid").Value);
			request.Number = int.Parse(xml.Element("reqno").Value);
			request.CreateDate = TimeMachine.Parse(xml.Element("createat").Value);
            if (xml.Element("preferences") != null && xml.Element("preferences").Value != string.Empty)
            {
                // XmlConvert parses with invariant rules, so "1500.75" yields 1500.75 whatever the
                // current culture.
                request.PreferenceSum = XmlConvert.ToDecimal(xml.Element("preferences").Value);
            }
			if(xml.Element("requestdocspart1") != null)
			{
				foreach (XElement elementFile in xml.Element("requestdocspart1").Elements("reqdoc"))
				{
					request._files.Add(ExchangeFile.Parse(elementFile.Element("file")));
				}
			}
			if(xml.Element("custdocs") != null)
			{
				foreach (XElement customerFile in xml.Element("custdocs").Elements("requireddoc"))
				{
					request._files.Add(ExchangeFile.Parse(customerFile.Element("file")));
				}
			}

			return request;
		}

		/// <summary>
		/// Writes a supprequest element. The commission element appears only when there is at least
		/// one voting result. reqstate is A when allowed and R otherwise, and rejectreason is added
		/// only when the request is not allowed. Files and the ids other than reqid are not
		/// written.
		/// </summary>
		public XElement ToXElement()
		{
			XElement request = new XElement("supprequest");

			request.Add(new XElement("reqno") { Value = _number.ToString() });
			// XmlConvert writes the decimal invariantly, for example 1500.75m as "1500.75" and 0m
			// as "0".
			request.Add(new XElement("preferences") { Value = XmlConvert.ToString(_preferenceSum) });
			request.Add(new XElement("reqdate") { Value = TimeMachine.ToString(CreateDate) });
			request.Add(new XElement("reqid") { Value = XmlConvert.ToString(_requestId) });
			
			XElement commission = new XElement("commission");

			foreach (var result in _commissionVotingResults)
			{
				commission.Add(result.ToXElement());
			}

			if (commission.Elements().Count() > 0)
				request.Add(commission);

			request.Add(new XElement("reqstate") { Value = _allowed ? "A" : "R" });
			
			if (!_allowed)
			{
				request.Add(new XElement("rejectreason") { Value = _summary });
			}
			
			return request;
		}

		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write(_candidateToCompAccessId);
			writer.Write(_requestId);
			writer.Write(_coverId);
			writer.Write(_number);

			// Storing ticks keeps full 100-nanosecond precision but drops Kind, matching the read
			// side.
			long createDate = _createDate.Ticks;

			writer.Write(createDate);
			writer.Write(_allowed);
			writer.Write(_summary);
			writer.Write(_preferenceSum);

			// Each list is preceded by its count, so the reader knows how many nested records to
			// consume.
			writer.Write(_files.Count);

			foreach (ExchangeFile file in _files)
			{
				file.Write(stream);
			}

			writer.Write(_commissionVotingResults.Count);

			foreach (CommissionVotingResult result in _commissionVotingResults)
			{
				result.Write(stream);
			}
		}
	}
}
