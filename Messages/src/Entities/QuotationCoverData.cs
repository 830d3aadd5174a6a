using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class QuotationCoverData : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = nameof(_compCode))]
        string _compCode = String.Empty;

        [DataMember(Name = nameof(_comp_Id))]
        int _comp_Id = -1;

        [DataMember(Name = nameof(_quotationQuerryRegisterId))]
        int _quotationQuerryRegisterId = -1;

        [DataMember(Name = nameof(_numberOfPages))]
        int _numberOfPages;

        [DataMember(Name = nameof(_qq))]
        QuotationQuery _qq = new QuotationQuery();

        [DataMember(Name = nameof(_candidate))]
        QuotationCoverCandidateData _candidate = new QuotationCoverCandidateData();


        [DataMember(Name = nameof(_lots))]
        List<QuotationCoverLotData> _lots = new List<QuotationCoverLotData>();

        [DataMember(Name = nameof(_docs))]
        List<CandidateCompetitionRequiredDoc> _docs = new List<CandidateCompetitionRequiredDoc>();

        public QuotationCoverData() { }

        [DataMember(Name = "CompCode")]
        public string CompCode
        {
            get { return _compCode; }
            set { _compCode = value; }
        }

        [DataMember(Name = "Comp_Id")]
        public int Comp_Id
        {
            get { return _comp_Id; }
            set { _comp_Id = value; }
        }

        [DataMember(Name = "QuotationQuerryRegisterId")]
        public int QuotationQuerryRegisterId
        {
            get { return _quotationQuerryRegisterId; }
            set { _quotationQuerryRegisterId = value; }
        }

        [DataMember(Name = "NumberOfPages")]
        public int NumberOfPages
        {
            get { return _numberOfPages; }
            set { _numberOfPages = value; }
        }

        [DataMember(Name = "Candidate")]
        public QuotationCoverCandidateData Candidate
        {
            get { return _candidate; }
            set { _candidate = value; }
        }

        [DataMember(Name = "Lots")]
        public List<QuotationCoverLotData> Lots
        {
            get { return _lots; }
            set { _lots = value; }
        }


        [DataMember(Name = "Docs")]
        public List<CandidateCompetitionRequiredDoc> Docs
        {
            get { return _docs; }
            set { _docs = value; }
        }

        [DataMember(Name = "Quotation_Query")]
        public QuotationQuery Quotation_Query
        {
            get { return _qq; }
            set { _qq = value; }
        }

        /// <summary>
        /// Writes the binary form: company code, company id, register id, page count, candidate,
        /// lot count and lots, the query, then doc count and docs. The stream constructor reads
        /// this same order, so a field added here must be added there at the same position.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter bwriter = new BinaryWriter(stream);
            // BinaryWriter.Write(string) throws on null, so CompCode must not be set to null
            // before writing.
            bwriter.Write(_compCode);
            bwriter.Write(_comp_Id);
            bwriter.Write(_quotationQuerryRegisterId);
            // The property is written here, while the other scalars are written from their fields;
            // both return the same value.
            bwriter.Write(NumberOfPages);
            // The nested objects write through the raw stream, not through this writer.
            // BinaryWriter has no buffer of its own, so the bytes stay in order.
            _candidate.Write(stream);

            // The count goes ahead of the items so the reader knows how many lot records to read.
            // Lots must be non-null, or writing throws.
            bwriter.Write(_lots.Count);
            foreach (var item in _lots)
            {
                item.Write(stream);
            }
            // The query sits between the lots and the docs, not next to the candidate. The reader
            // has to keep this exact position.
            _qq.Write(stream);
            bwriter.Write(_docs.Count);
            foreach (var item in _docs)
            {
                item.Write(stream);
            }
        }

        /// <summary>
        /// Reads what Write produced, field for field. A stream that ends early throws
        /// EndOfStreamException, and the object is never built.
        /// </summary>
        public QuotationCoverData(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _compCode = reader.ReadString();
            _comp_Id = reader.ReadInt32();
            _quotationQuerryRegisterId = reader.ReadInt32();
            _numberOfPages = reader.ReadInt32();
            _candidate = new QuotationCoverCandidateData(stream);

            // A zero count leaves the list empty. The list starts from its field initializer, so
            // it is never null after reading.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _lots.Add(new QuotationCoverLotData(stream));
            }
            _qq = new QuotationQuery(stream);
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                CandidateCompetitionRequiredDoc doc = new CandidateCompetitionRequiredDoc(stream);
                _docs.Add(doc);
            }
        }

    }
    /// <summary>
    /// This is a smaller cover form. It has no register id, page count, candidate or query, and
    /// Comp_Id is a string here, not an int. Its binary form cannot be read as QuotationCoverData.
    /// </summary>
    [DataContract]
    public class QuotationCoverStartData : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = nameof(_compCode))]
        string _compCode = String.Empty;

        [DataMember(Name = nameof(_comp_Id))]
        String _comp_Id = String.Empty;

        [DataMember(Name = nameof(_lots))]
        List<QuotationCoverLotData> _lots = new List<QuotationCoverLotData>();


        [DataMember(Name = nameof(_docs))]
        List<CandidateCompetitionRequiredDoc> _docs = new List<CandidateCompetitionRequiredDoc>();

        [DataMember(Name = "CompCode")]
        public string CompCode
        {
            get { return _compCode; }
            set { _compCode = value; }
        }

        [DataMember(Name = "Comp_Id")]
        public string Comp_Id
        {
            get { return _comp_Id; }
            set { _comp_Id = value; }
        }


        [DataMember(Name = "Lots")]
        public List<QuotationCoverLotData> Lots
        {
            get { return _lots; }
            set { _lots = value; }
        }


        [DataMember(Name = "Docs")]
        public List<CandidateCompetitionRequiredDoc> Docs
        {
            get { return _docs; }
            set { _docs = value; }
        }

        /// <summary>
        /// Order: company code, Comp_Id as a string, lot count and lots, doc count and docs. This
        /// must match Write below.
        /// </summary>
        public QuotationCoverStartData(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _compCode = reader.ReadString();
            _comp_Id = reader.ReadString();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _lots.Add(new QuotationCoverLotData(stream));
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                CandidateCompetitionRequiredDoc doc = new CandidateCompetitionRequiredDoc(stream);
                _docs.Add(doc);
            }
        }
        public QuotationCoverStartData() { }

        /// <summary>
        /// Both strings must be non-null, or BinaryWriter throws.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter bwriter = new BinaryWriter(stream);
            bwriter.Write(_compCode);
            bwriter.Write(_comp_Id);
            bwriter.Write(_lots.Count);
            foreach (var item in _lots)
            {
                item.Write(stream);
            }
            bwriter.Write(_docs.Count);
            foreach (var item in _docs)
            {
                item.Write(stream);
            }
        }


    }

    /// <summary>
    /// HasOffer is never written or read, so it is false after a binary round trip. Criteria has no
    /// DataMember attribute on its field; it is contract-serialized only through the property.
    /// </summary>
    [DataContract]
    public class QuotationCoverLotData : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = nameof(_lot_Id))]
        int _lot_Id = -1;

        [DataMember(Name = nameof(_lotNumber))]
        int _lotNumber = -1;

        [DataMember(Name = nameof(_lotName))]
        string _lotName = String.Empty;

        [DataMember(Name = nameof(_lotSum))]
        string _lotSum = String.Empty;

        [DataMember(Name = nameof(_hasOffer))]
        bool _hasOffer;

        List<LotCriteria> _criteria = new List<LotCriteria>();

        public QuotationCoverLotData() { }

        [DataMember(Name = "Lot_Id")]
        public int Lot_Id
        {
            get { return _lot_Id; }
            set { _lot_Id = value; }
        }

        [DataMember(Name = "LotNumber")]
        public int LotNumber
        {
            get { return _lotNumber; }
            set { _lotNumber = value; }
        }

        [DataMember(Name = "LotSum")]
        public string LotSum
        {
            get { return _lotSum; }
            set { _lotSum = value; }
        }

        [DataMember(Name = "LotName")]
        public string LotName
        {
            get { return _lotName; }
            set { _lotName = value; }
        }

        [DataMember(Name = "HasOffer")]
        public bool HasOffer
        {
            get { return _hasOffer; }
            set { _hasOffer = value; }
        }

        [DataMember(Name = "Criteria")]
        public List<LotCriteria> Criteria
        {
            get { return _criteria; }
            set { _criteria = value; }
        }

        /// <summary>
        /// Order: id, number, name, sum, criteria count, then each criterion. LotSum is kept as a
        /// string, not a number.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter bwriter = new BinaryWriter(stream);
            bwriter.Write(_lot_Id);
            bwriter.Write(_lotNumber);
            bwriter.Write(_lotName);
            bwriter.Write(_lotSum);
            bwriter.Write(_criteria.Count);
            foreach (var item in _criteria)
            {
                item.Write(stream);
            }
        }
        public QuotationCoverLotData(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _lot_Id = reader.ReadInt32();
            _lotNumber = reader.ReadInt32();
            _lotName = reader.ReadString();
            _lotSum = reader.ReadString();

            // Each criterion reads its own bytes from the shared stream. A wrong count here shifts
            // every later field of the parent object.
            int cCount = reader.ReadInt32();
            for (int i = 0; i < cCount; i++)
            {
                _criteria.Add(new LotCriteria(stream));
            }
        }
    }

    /// <summary>
    /// Binary form: type id, name, selected flag. A bool is one byte.
    /// </summary>
    [DataContract]
    public class CandidateCompetitionRequiredDoc : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = nameof(_docTypeId))]
        int _docTypeId = -1;

        [DataMember(Name = nameof(_docTypeName))]
        string _docTypeName = String.Empty;

        [DataMember(Name = nameof(_isSelected))]
        bool _isSelected;

        public CandidateCompetitionRequiredDoc() { }

        [DataMember(Name = "DocTypeId")]
        public int DocTypeId
        {
            get { return _docTypeId; }
            set { _docTypeId = value; }
        }

        [DataMember(Name = "DocTypeName")]
        public string DocTypeName
        {
            get { return _docTypeName; }
            set { _docTypeName = value; }
        }

        [DataMember(Name = "IsSelected")]
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }




        public void Write(Stream stream)
        {
            BinaryWriter bwriter = new BinaryWriter(stream);
            bwriter.Write(_docTypeId);
            bwriter.Write(_docTypeName);
            bwriter.Write(_isSelected);
        }
        public CandidateCompetitionRequiredDoc(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _docTypeId = reader.ReadInt32();
            _docTypeName = reader.ReadString();
            _isSelected = reader.ReadBoolean();
        }
    }

    /// <summary>
    /// Binary form: id, then name, INN, KPP and address as length-prefixed strings. All four
    /// strings must be non-null when writing.
    /// </summary>
    [DataContract]
    public class QuotationCoverCandidateData : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = nameof(_candidate_Id))]
        int _candidate_Id = -1;

        [DataMember(Name = nameof(_name))]
        string _name = String.Empty;

        [DataMember(Name = nameof(_iNN))]
        string _iNN = string.Empty;

        [DataMember(Name = nameof(_kPP))]
        string _kPP = string.Empty;

        [DataMember(Name = nameof(_adress))]
        string _adress = string.Empty;

        public QuotationCoverCandidateData() { }

        [DataMember(Name = "Candidate_Id")]
        public int Candidate_Id
        {
            get { return _candidate_Id; }
            set { _candidate_Id = value; }
        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember(Name = "INN")]
        public string INN
        {
            get { return _iNN; }
            set { _iNN = value; }
        }

        [DataMember(Name = "KPP")]
        public string KPP
        {
            get { return _kPP; }
            set { _kPP = value; }
        }

        [DataMember(Name = "Adress")]
        public string Adress
        {
            get { return _adress; }
            set { _adress = value; }
        }

        public void Write(Stream stream)
        {
            BinaryWriter bwriter = new BinaryWriter(stream);
            bwriter.Write(_candidate_Id);
            bwriter.Write(_name);
            bwriter.Write(_iNN);
            bwriter.Write(_kPP);
            bwriter.Write(_adress);
        }
        public QuotationCoverCandidateData(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _candidate_Id = reader.ReadInt32();
            _name = reader.ReadString();
            _iNN = reader.ReadString();
            _kPP = reader.ReadString();
            _adress = reader.ReadString();
        }
    }
}
