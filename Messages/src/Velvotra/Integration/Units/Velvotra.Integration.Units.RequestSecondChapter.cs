/*
 * Carries the second part of a request: a candidate's price offer with its rating, date, decision
 * and commission voting results. Parse builds an instance from incoming XML, and ToXElement
 * renders it as a purchoffer element. The stream constructor and Write share one binary field
 * order, with the Candidate and each voting result reading and writing themselves on the same
 * stream. The voting list lives in one private field reached through two properties.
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
	public class RequestSecondChapter
		: Serialization.ISerializable
	{
		[DataMember(Name = "CandidateId")]
		public int CandidateId;
		
		[DataMember(Name = "OfferId")]
		public int OfferId { get; set; }

		[DataMember(Name = "RequestId")]
		public int RequestId { get; set; }

		[DataMember(Name = "CoverId")]
		public int? CoverId { get; set; }

		[DataMember(Name = "Number")]
		public int Number { get; set; }

		[DataMember(Name = "Price")]
		public decimal Price { get; set; }

		[DataMember(Name = "Rating")]
		public int Rating { get; set; }

		[DataMember(Name = "Date")]
		public DateTime Date { get; set; }

		[DataMember(Name = "Summary")]
		public string Summary { get; set; }

		[DataMember(Name = "Allowed")]
		public bool Allowed { get; set; }

		[DataMember(Name = "Candidate")]
		public Candidate Candidate { get; set; }

		/// <summary>
		/// This field is not itself a contract member. It is filled through the VotingResult and
		/// VotingResultList setters, which replace null with an empty list, and VotingResult copies
		/// the sequence it is given.
		/// </summary>
		private List<CommissionVotingResult> _commissionVotingResults
			= new List<CommissionVotingResult>();

		[DataMember(Name = "VotingResult")]
		public IEnumerable<CommissionVotingResult> VotingResult
		{
			get { return _commissionVotingResults; }
			private set { _commissionVotingResults = value == null ? new List<CommissionVotingResult>() : value.ToList(); }
		}
        [DataMember(Name = "VotingResultList")]
        public List<CommissionVotingResult> VotingResultList
        {
            get { return _commissionVotingResults; }
            private set { _commissionVotingResults = value ?? new List<CommissionVotingResult>(); }
        }

		public RequestSecondChapter()
		{

		}

		/// <summary>
		/// Reads the fields in Write's order. CoverId is optional: a leading boolean says whether
		/// an Int32 follows, so a present value of 7 takes five bytes. An absent value takes only
		/// the flag byte and leaves CoverId null.
		/// </summary>
		public RequestSecondChapter(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			OfferId = reader.ReadInt32();
			RequestId = reader.ReadInt32();

			if(reader.ReadBoolean())
			{
				CoverId = reader.ReadInt32();
			}
			
			Number = reader.ReadInt32();
			Price = reader.ReadDecimal();
			Rating = reader.ReadInt32();
			Date = new DateTime(reader.ReadInt64());
			Summary = reader.ReadString();
			Allowed = reader.ReadBoolean();
			CandidateId = reader.ReadInt32();
			Candidate = new Candidate(stream);

			int votingResultsCount = reader.ReadInt32();

			for (int i = 0; i < votingResultsCount; i++)
			{
				_commissionVotingResults.Add(new CommissionVotingResult(stream));
			}
		}

		/// <summary>
		/// Reads reqid, reqno, offerprice and createat from the element and hands the same element
		/// to Candidate.Parse; a missing child throws NullReferenceException. OfferId, CoverId,
		/// Rating, Summary, Allowed and CandidateId keep their defaults.
		/// </summary>
		public static RequestSecondChapter Parse(XElement element)
		{
			return new RequestSecondChapter
			{
				RequestId = int.Parse(element.Element("reqid").Value),
				Number = int.Parse(element.Element("reqno").Value),
				Price = XmlConvert.ToDecimal(element.Element("offerprice").Value),
				Date = TimeMachine.Parse(element.Element("createat").Value),
				Candidate = Candidate.Parse(element)
			};
		}

		/// <summary>
		/// Needs a non-null Candidate, because buid is taken from Candidate.BuId.Value and
		/// bufullname from its Name. budocid is written empty, while offerpricepref and offerkind
		/// carry fixed values. As in the first chapter, commission appears only with at least one
		/// result and rejectreason only when not allowed, with a null Summary written as empty.
		/// </summary>
		public XElement ToXElement()
		{
			XElement request = new XElement("purchoffer");

			request.Add(new XElement("reqid") { Value = XmlConvert.ToString(RequestId) });
			request.Add(new XElement("buid") { Value = XmlConvert.ToString(Candidate.BuId.Value) });
			request.Add(new XElement("budocid"));
			request.Add(new XElement("reqno") { Value = Number.ToString() });
			request.Add(new XElement("offerprice") { Value = XmlConvert.ToString(Price) });
			request.Add(new XElement("offerpricepref", 0));
			request.Add(new XElement("offerkind") { Value = "понижение" });
			request.Add(new XElement("createat") { Value = TimeMachine.ToString(Date, "dd-MM-yyyy HH:mm:ss") });
			request.Add(new XElement("bufullname") { Value = Candidate.Name });

			XElement commission = new XElement("commission");

			foreach (var result in _commissionVotingResults)
			{
				commission.Add(result.ToXElement());
			}

			if (commission.Elements().Count() > 0)
				request.Add(commission);

			request.Add(new XElement("reqstate") { Value = Allowed ? "A" : "R" });

			if (!Allowed)
			{
				request.Add(new XElement("rejectreason") { Value = Summary ?? string.Empty });
			}

			return request;
		}

		/// <summary>
		/// Summary must be non-null here, because BinaryWriter.Write(string) throws on null.
		/// Candidate must also be set, since it writes itself next on the same stream.
		/// </summary>
		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write(OfferId);
			writer.Write(RequestId);

			writer.Write(CoverId.HasValue);

			if (CoverId.HasValue)
				writer.Write(CoverId.Value);

			writer.Write(Number);
			writer.Write(Price);
			writer.Write(Rating);
			writer.Write(Date.Ticks);
			writer.Write(Summary);
			writer.Write(Allowed);
			writer.Write(CandidateId);
			Candidate.Write(stream);
			writer.Write(_commissionVotingResults.Count);

			foreach (CommissionVotingResult result in _commissionVotingResults)
			{
				result.Write(stream);
			}
		}
	}
}
