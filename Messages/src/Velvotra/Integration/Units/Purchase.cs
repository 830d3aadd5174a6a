/*
 * Purchase is a procurement record that moves between systems in three forms. Data-contract
 * attributes cover the WCF-style path. A hand-written binary layout is produced by Write and read
 * back by the Stream constructor, and the two must list fields in exactly the same order. XML
 * comes in through Update and goes out through ToXElement and CancelToXElement. Nested types
 * (Organization, Customer, ExchangeFile, RequiredDocument, PurchDescription) write and read their
 * own bytes on the same stream, so each nested block must sit exactly where the outer layout
 * expects it.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Velvotra.Serialization;
using System.Xml;
using Velvotra.Integration.Utils;

namespace Velvotra.Integration.Units
{
    /// <summary>
    /// Purchase implements the Velvotra ISerializable contract through Write and the Stream
    /// constructor. Its public properties mostly pass straight through to the private fields,
    /// except for the two computed percentages and the derived AllSecondChaptersNeeded.
    /// </summary>
    [DataContract]
    public class Purchase : Velvotra.Serialization.ISerializable                      
    {
        #region Private fields

        /// <summary>
        /// Set only by the constructors and the internal CompetitionId setter, and always present
        /// in the binary layout, with no presence flag.
        /// </summary>
        [DataMember(Name = "_competitionId")]
        private int _competitionId;

        /// <summary>
        /// Both ids are nullable, so the binary layout writes a presence flag before each value; a
        /// null id reads back as null.
        /// </summary>
        [DataMember(Name = "_purchaseId")]
        private int? _purchaseId;
        [DataMember(Name = "_documentId")]
        private int? _documentId;

        /// <summary>
        /// Most strings start empty rather than null. In the binary layout both null and empty are
        /// sent as an absent flag, so a reader keeps the field's initial value for them.
        /// </summary>
        [DataMember(Name = "_name")]
        private string _name = string.Empty;
        [DataMember(Name = "_fullName")]
        private string _fullName = string.Empty;
        /// <summary>
        /// Unlike its neighbours, _code starts as null, so an absent code reads back as null.
        /// </summary>
        [DataMember(Name = "_code")]
        private string _code;
        [DataMember(Name = "_editDescription")]
        private string _editDescription = string.Empty;
        [DataMember(Name = "_cancelDescription")]
        private string _cancelDescription = string.Empty;
        [DataMember(Name = "_cancelReason")]
        private string _cancelReason = string.Empty;

        /// <summary>
        /// ToXElement and CancelToXElement both call _organization.ToXElement(), so a purchase
        /// exported as XML needs a non-null organization.
        /// </summary>
        [DataMember(Name = "_organization")]
        private Organization _organization;
        /// <summary>
        /// The list fields are created here and never replaced. The Stream constructor appends to
        /// them, and the list properties hand out these same instances.
        /// </summary>
        [DataMember(Name = "_customers")]
        private List<Customer> _customers = new List<Customer>();
        [DataMember(Name = "_files")]
        private List<ExchangeFile> _files = new List<ExchangeFile>();
        [DataMember(Name = "_requiredDocuments")]
        private List<RequiredDocument> _requiredDocuments = new List<RequiredDocument>();

        /// <summary>
        /// _sum is the base for both percentage properties; a zero sum makes them return 0 instead
        /// of dividing.
        /// </summary>
        [DataMember(Name = "_sum")]  
        private decimal _sum;
        [DataMember(Name = "_quantity")]
        private decimal _quantity;

        /// <summary>
        /// Classifier code and name default to a matching pair. If a null or empty value is
        /// written, reading it back restores these defaults.
        /// </summary>
        [DataMember(Name = "_okdp")]
        private string _okdp = "A";
        [DataMember(Name = "_okdpName")]
        private string _okdpName = "ПРОДУКЦИЯ И УСЛУГИ СЕЛЬСКОГО ХОЗЯЙСТВА, ОХОТЫ И ЛЕСОВОДСТВА";

        /// <summary>
        /// These flags appear in ToXElement as "on" when true and as an empty element when false.
        /// </summary>
        [DataMember(Name = "_ruPreferenced")]
        private bool _ruPreferenced;
        [DataMember(Name = "_bePreferenced")]
        private bool _bePreferenced;
        [DataMember(Name = "_smallBusines")]
        private bool _smallBusines;
        [DataMember(Name = "_isDefense")]
        private bool _isDefense;
        [DataMember(Name = "_isShared")]
        private bool _isShared;

        /// <summary>
        /// Branch id and name start as a default pair. The id is always written, while the name is
        /// optional in the binary layout.
        /// </summary>
        [DataMember(Name = "_branchId")]
        private int _branchId = 1;
        [DataMember(Name = "_branchName")]
        private string _branchName = "Бумага, картон, печатная и издательская деятельность";

        /// <summary>
        /// Bid and contract assurance amounts, in the same units as _sum, from which their
        /// percentages are derived.
        /// </summary>
        [DataMember(Name = "_assurance")]  
        private decimal _assurance;
        [DataMember(Name = "_contractAssurance")]
        private decimal _contractAssurance;

        /// <summary>
        /// Non-nullable dates travel in the binary layout as raw tick counts with no presence flag.
        /// </summary>
        [DataMember(Name = "_auctionStartDate")]    
        private DateTime _auctionStartDate;
        [DataMember(Name = "_biddingEndDate")]      
        private DateTime _biddingEndDate;
        [DataMember(Name = "_offerConsideringDate")]
        private DateTime _offerConsideringDate;
        /// <summary>
        /// Nullable, set only by Update (when the XML carries a non-empty AuctionEndDate) or by the
        /// Stream constructor.
        /// </summary>
        [DataMember(Name = "_auctionEndDate")]      
        private DateTime? _auctionEndDate;

        [DataMember(Name = "_contractAssuranceDescription")]
        private string _contractAssuranceDescription = string.Empty;
        [DataMember(Name = "_purchDescriptions")]
        private List<PurchDescription> _purchDescriptions = new List<PurchDescription>();

        /// <summary>
        /// Filled from purchversion by Update and echoed in CancelToXElement.
        /// </summary>
        [DataMember(Name = "_version")]
        private int _version;
        [DataMember(Name = "_state_OP")]
        private string _state_OP;
        [DataMember(Name = "_state_AIS")]
        private string _state_AIS;
        /// <summary>
        /// _onChange is not part of the binary layout, so an instance built from a stream always
        /// starts with OnChange false.
        /// </summary>
        [DataMember(Name = "_onChange")]
        private bool _onChange;
        [DataMember(Name = "_protocol_1_IsPublic")]
        private bool _protocol_1_IsPublic;
        [DataMember(Name = "_protocol_2_IsPublic")]
        private bool _protocol_2_IsPublic;
        /// <summary>
        /// These two internal fields have no DataMember. They are combined in
        /// AllSecondChaptersNeeded and set through the write-only properties further down.
        /// </summary>
        internal bool _AllSecondChaptersNeeded;
        internal bool _AllSecondChaptersNeededDocumentRegister;

        #endregion

        [DataMember(Name = "CompetitionId")]
        public int CompetitionId
        {
            get { return _competitionId; }
            internal set { _competitionId = value; }
        }
        
        /// <summary>
        /// Private parameterless constructor: code outside the class must supply a competition id
        /// or a stream.
        /// </summary>
        private Purchase() { }

        /// <summary>
        /// Builds a purchase with ids absent, so Write emits false flags for both purchase and
        /// document id.
        /// </summary>
        public Purchase(int competitionId)
        {
            this._competitionId = competitionId;
            
        }

        /// <summary>
        /// Both nullable ids get values, so Write emits their presence flags as true.
        /// </summary>
        public Purchase(int competitionId, int purchase, int documentId)
        {
            this._competitionId = competitionId;
            this._purchaseId = purchase;
            this._documentId = documentId;
        }

        //Deserialization
        public Purchase(Stream stream)
        {
            // Reads in the exact order Write writes; moving, adding or removing any step here
            // without the same change in Write shifts every later field.
            BinaryReader reader = new BinaryReader(stream);

            // Pattern for optional values: a bool flag, then the value only when the flag is true.
            // Otherwise the field keeps its initializer (null for the ids).
            if (reader.ReadBoolean())
                this._purchaseId = reader.ReadInt32();

            this._competitionId = reader.ReadInt32();

            if (reader.ReadBoolean())
                this._documentId = reader.ReadInt32();

            if (reader.ReadBoolean())
                this._name = reader.ReadString();

            if (reader.ReadBoolean())
                this._fullName = reader.ReadString();

            if (reader.ReadBoolean())
                this._code = reader.ReadString();

            // Organization reads its own bytes from the same stream, continuing right after the
            // flag.
            if (reader.ReadBoolean())
                this._organization = new Organization(stream);

            // Lists are count-prefixed; a count of 0 (or a negative one) runs no iterations and
            // leaves the list empty.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Customer customer = new Customer(stream);
                this._customers.Add(customer);
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ExchangeFile exFile = new ExchangeFile(stream);
                this._files.Add(exFile);
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                RequiredDocument rDoc = new RequiredDocument(stream);
                this._requiredDocuments.Add(rDoc);
            }

            // BinaryReader.ReadDecimal consumes 16 bytes per value, matching
            // BinaryWriter.Write(decimal).
            this._sum = reader.ReadDecimal();
            this._quantity = reader.ReadDecimal();

            this._ruPreferenced = reader.ReadBoolean();
            this._bePreferenced = reader.ReadBoolean();
            this._smallBusines = reader.ReadBoolean();
            this._isDefense = reader.ReadBoolean();
            this._isShared = reader.ReadBoolean();

            // When the flag is false, the field keeps "A" and the default name rather than
            // becoming empty.
            if (reader.ReadBoolean())
                this._okdp = reader.ReadString();

            if (reader.ReadBoolean())
                this._okdpName = reader.ReadString();

            this._branchId = reader.ReadInt32();

            if (reader.ReadBoolean())
                this._branchName = reader.ReadString();

            this._assurance = reader.ReadDecimal();
            this._contractAssurance = reader.ReadDecimal();

            // new DateTime(ticks) yields DateTimeKind.Unspecified, so any Local or Utc kind
            // present before writing is not carried through.
            this._auctionStartDate = new DateTime(reader.ReadInt64());
            this._biddingEndDate = new DateTime(reader.ReadInt64());
            this._offerConsideringDate = new DateTime(reader.ReadInt64());

            if (reader.ReadBoolean())
                this._auctionEndDate = new DateTime(reader.ReadInt64());

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PurchDescription purchDesc = new PurchDescription(stream);
                this._purchDescriptions.Add(purchDesc);
            }

            // Version is always present; the state strings after it are optional.
            this._version = reader.ReadInt32();

            if (reader.ReadBoolean())
                this._state_OP = reader.ReadString();

            if (reader.ReadBoolean())
                this._state_AIS = reader.ReadString();

            // Six consecutive flags: two protocol flags, then the two internal chapter flags,
            // matching Write.
            this._protocol_1_IsPublic = reader.ReadBoolean();
            this._protocol_2_IsPublic = reader.ReadBoolean();

            this._AllSecondChaptersNeeded = reader.ReadBoolean();
            this._AllSecondChaptersNeededDocumentRegister = reader.ReadBoolean();

            // The three description strings are last in the layout, so a stream written before
            // they existed would run out here.
            if (reader.ReadBoolean())
                this._editDescription = reader.ReadString();

            if (reader.ReadBoolean())
                this._cancelDescription = reader.ReadString();

            if (reader.ReadBoolean())
                this._cancelReason = reader.ReadString();
        }
        
        [DataMember(Name = "PurchaseId")]
        public int? PurchaseId
        {
            get { return _purchaseId; }
            set { _purchaseId = value; }
        }

        [DataMember(Name = "DocumentId")]
        public int? DocumentId
        {
            get { return _documentId; }
            set { _documentId = value; }
        }

        [DataMember(Name = "Code")]
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        [DataMember(Name = "ShortName")]
        public string ShortName
        {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember(Name = "FullName")]
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        [DataMember(Name = "EditDescription")]
        public string EditDescription
        {
            get { return _editDescription; }
            set { _editDescription = value; }
        }

        [DataMember(Name = "CancelDescription")]
        public string CancelDescription
        {
            get { return _cancelDescription; }
            set { _cancelDescription = value; }
        }

        [DataMember(Name = "CancelReason")]
        public string CancelReason
        {
            get { return _cancelReason; }
            set { _cancelReason = value; }
        }

        [DataMember(Name = "Organization")]
        public Organization Organization
        {
            get { return _organization; }
            set { _organization = value; }
        }

        /// <summary>
        /// The setter ignores its value; the list behind the property is always the one held in
        /// _customers. Callers edit it through the getter.
        /// </summary>
        [DataMember(Name = "Customers")]
        public List<Customer> Customers
        {
            get { return _customers; }
            private set { }
        }

        /// <summary>
        /// Same empty-setter arrangement as Customers; ToXElement filters this list by FileType.
        /// </summary>
        [DataMember(Name = "Files")]
        public List<ExchangeFile> Files
        {
            get { return _files; }
            private set { }
        }

        /// <summary>
        /// Same empty-setter arrangement; ToXElement groups entries by RequestChapter and
        /// SystemType.
        /// </summary>
        [DataMember(Name = "RequiredDocuments")]
        public List<RequiredDocument> RequiredDocuments
        {
            get { return _requiredDocuments; }
            private set { }
        }

        [DataMember(Name = "Sum")]
        public decimal Sum
        {
            get { return _sum; }
            set { _sum = value; }
        }

        [DataMember(Name = "Quantity")]
        public decimal Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        [DataMember(Name = "OKDPId")]
        public string OKDPId
        {
            get { return _okdp; }
            set { _okdp = value; }
        }

        [DataMember(Name = "OKDPName")]
        public string OKDPName
        {
            get { return _okdpName; }
            set { _okdpName = value; }
        }

        [DataMember(Name = "BranchId")]
        public int BranchId
        {
            get { return _branchId; }
            set { _branchId = value; }
        }

        [DataMember(Name = "BranchName")]
        public string BranchName
        {
            get { return _branchName; }
            set { _branchName = value; }
        }

        [DataMember(Name = "Assurance")]
        public decimal Assurance
        {
            get { return _assurance; }
            set { _assurance = value; }
        }

        /// <summary>
        /// Computed from _assurance and _sum and never stored. Example: sum 200000 and assurance
        /// 10000 give (10000 / 200000) * 100 = 5. A zero sum yields 0.
        /// </summary>
        [DataMember(Name = "AssurancePercent")]
        public decimal AssurancePercent 
        {   
            get
            {
                if (_sum != 0)
                    return ((_assurance / _sum) * 100);
                else
                    return 0;
            } 
            private set {}        
        }

        [DataMember(Name = "ContractAssurance")]
        public decimal ContractAssurance
        {
            get { return _contractAssurance; }
            set { _contractAssurance = value; }
        }

        /// <summary>
        /// Same formula using _contractAssurance: sum 200000 and contract assurance 60000 give 30.
        /// ToXElement emits it only when the contract assurance is above zero.
        /// </summary>
        [DataMember(Name = "ContractAssurancePercent")]
        
        public decimal ContractAssurancePercent 
        {   
            get
            {
                if (_sum != 0)
                    return ((_contractAssurance / _sum) * 100);
                else
                    return 0;
            } 
            private set {}        
        }

        [DataMember(Name = "ContractAssuranceDescription")]
        public string ContractAssuranceDescription
        {
            get { return _contractAssuranceDescription; }
            set { _contractAssuranceDescription = value; }
        }

        [DataMember(Name = "AuctionStartDate")]
        public DateTime AuctionStartDate
        {
            get { return _auctionStartDate; }
            set { _auctionStartDate = value; }
        }

        /// <summary>
        /// No DataMember on this property, so the end date is carried only by the binary layout and
        /// by Update.
        /// </summary>
        public DateTime? AuctionEndDate
        {
            get { return _auctionEndDate; }
            set { _auctionEndDate = value; }
        }

        [DataMember(Name = "BiddingEndDate")]
        public DateTime BiddingEndDate
        {
            get { return _biddingEndDate; }
            set { _biddingEndDate = value; }
        }

        [DataMember(Name = "OfferConsideringDate")]
        public DateTime OfferConsideringDate
        {
            get { return _offerConsideringDate; }
            set { _offerConsideringDate = value; }
        }

        /// <summary>
        /// The exposed member name is spelled PurchDescritions; the empty setter keeps
        /// _purchDescriptions as the only list.
        /// </summary>
        [DataMember(Name = "PurchDescritions")]
        public List<PurchDescription> PurchDescritions
        {
            get
            {
                return this._purchDescriptions;
            }

            private set { }
        }

        /// <summary>
        /// The internal setter limits version changes outside this assembly to Update and
        /// deserialization.
        /// </summary>
        [DataMember(Name = "Version")]
        public int Version
        {
            get { return _version; }
            internal set { _version = value; }
        }

        [DataMember(Name = "State_OP")]
        public string State_OP
        {
            get { return _state_OP; }
            set { _state_OP = value; }
        }

        [DataMember(Name = "State_AIS")]
        public string State_AIS
        {
            get { return _state_AIS; }
            set { _state_AIS = value; }
        }

        [DataMember(Name = "OnChange")]
        public bool OnChange
        {
            get { return _onChange; }
            set { _onChange = value; }
        }

        [DataMember(Name = "Protocol_1_IsPublic")]
        public bool Protocol_1_IsPublic
        {
            get { return _protocol_1_IsPublic; }
            set { _protocol_1_IsPublic = value; }
        }

        [DataMember(Name = "Protocol_2_IsPublic")]
        public bool Protocol_2_IsPublic
        {
            get { return _protocol_2_IsPublic; }
            set { _protocol_2_IsPublic = value; }
        }

        /// <summary>
        /// True only when the "needed" flag is set and the "document register" flag is not.
        /// Example: needed = true and register = true gives false.
        /// </summary>
        [DataMember(Name = "AllSecondChaptersNeeded")]
        public bool AllSecondChaptersNeeded
        {
            get { return _AllSecondChaptersNeeded && !_AllSecondChaptersNeededDocumentRegister; }
            private set { }
        }

        /// <summary>
        /// Write-only; its value can be read only indirectly through AllSecondChaptersNeeded.
        /// </summary>
        [DataMember(Name = "AllSecondChaptersNeededDocumentRegister")]
        public bool AllSecondChaptersNeededDocumentRegister
        {
            set { _AllSecondChaptersNeededDocumentRegister = value; }
        }

        /// <summary>
        /// Write-only entry point for _AllSecondChaptersNeeded.
        /// </summary>
        [DataMember(Name = "AllSecondChaptersNeededSet")]
        public bool AllSecondChaptersNeededSet
        {
            set { _AllSecondChaptersNeeded = value; }
        }

        /// <summary>
        /// Refreshes name, auction start, code, state and version from an incoming XML element.
        /// purchname, AuctionBeginDate, purchcode and purchstate must exist, or the .Value access
        /// throws NullReferenceException.
        /// </summary>
        public void Update(XElement element)
        {
            _name = element.Element("purchname").Value;
            _auctionStartDate = TimeMachine.Parse(element.Element("AuctionBeginDate").Value);
            // A missing or empty AuctionEndDate leaves the current end date unchanged, rather than
            // clearing it.
            if (element.Element("AuctionEndDate") != null && element.Element("AuctionEndDate").Value != string.Empty)
            {
                _auctionEndDate = TimeMachine.Parse(element.Element("AuctionEndDate").Value);
            }
            _code = element.Element("purchcode").Value;
            _state_OP = element.Element("purchstate").Value;
            // purchversion is optional; if present it must be an integer, or int.Parse throws
            // FormatException.
            if (element.Element("purchversion") != null)
                _version = int.Parse(element.Element("purchversion").Value);

        }

        /// <summary>
        /// Builds the outgoing "purchase" element with children in a fixed order. Organization must
        /// be set. When OnChange is true, _purchaseId must also have a value, since its .Value
        /// throws InvalidOperationException otherwise.
        /// </summary>
        public XElement ToXElement()
        {
            XElement el = new XElement("purchase");

            // The change-only block puts id, edit description, an optional change file and code
            // ahead of the regular fields.
            if (OnChange)
            {
                el.Add(new XElement("purchid") { Value = _purchaseId.Value.ToString() });
                el.Add(new XElement("purcheditdescr") { Value = _editDescription });
                // Only the first file of type AuctionChangeFile is attached; further change files
                // are ignored here.
                ExchangeFile file = _files.Find(x => x.Type == Integration.Units.FileType.AuctionChangeFile);
                if (file != null)
                    el.Add(new XElement("purcheditdescrfile", new XElement("defaultitemname", file.ToXElement())));
                el.Add(new XElement("purchcode", _code));
            }

            // purchname is always emitted, even when empty.
            el.Add(new XElement("purchname") { Value = _name });
            
            XElement branch = new XElement("purchbranch");
            branch.Add(new XElement("purchbranchid") { Value = _branchId.ToString() });
            branch.Add(new XElement("purchbranchname") { Value = _branchName });            
            el.Add(branch);

            XElement classification = new XElement("purchclassificator");
            classification.Add(new XElement("purchokdp") { Value = _okdp });
            classification.Add(new XElement("purchokdpname") { Value = _okdpName });
            el.Add(classification);

            // Boolean flags become "on" or an empty element rather than true or false.
            el.Add(new XElement("isrupreferenced"){ Value = _ruPreferenced ? "on" : string.Empty });
            el.Add(new XElement("isbypreferenced") { Value = _bePreferenced ? "on" : string.Empty });
            el.Add(new XElement("smp") { Value = _smallBusines ? "on" : string.Empty });
            el.Add(new XElement("issecurity") { Value = _isDefense ? "on" : string.Empty });
            el.Add(new XElement("sharedauction") { Value = _isShared ? "on" : string.Empty });
            el.Add(_organization.ToXElement());

            // Each customer becomes an organization entry with id and short name; an empty list
            // yields an empty custcontacts element.
            XElement customers = new XElement("custcontacts");
            foreach (Customer customer in _customers)
            {
                customers.Add(new XElement("organization",
                        new XElement("custorgid") { Value = customer.SBAST_Id.ToString() },
                        new XElement("custorgname") { Value = customer.ShortName }
                    )
                );
            }
            el.Add(customers);
            el.Add(new XElement("purchfullname") { Value = _fullName });
            // XmlConvert.ToString formats decimals with the invariant culture, so 1234.5 is
            // written as "1234.5" regardless of the machine's locale.
            el.Add(new XElement("purchamount") { Value = XmlConvert.ToString(_sum) });

            // Currency code and display name are fixed, not taken from any field.
            XElement customerCurrency = new XElement("currencyinfo");
            customerCurrency.Add(new XElement("currency") { Value = "RUB" });
            customerCurrency.Add(new XElement("displayname") { Value = "Руб" });
            el.Add(customerCurrency);

            el.Add(new XElement("quantity") { Value = XmlConvert.ToString(_quantity) });

            XElement SIMPurchDescritions = new XElement("purchdescriptions");
            foreach (PurchDescription pd in _purchDescriptions)
            {
                SIMPurchDescritions.Add(pd.ToXml());
            }
            el.Add(SIMPurchDescritions);

            el.Add(new XElement("purchcoveramount") { Value = XmlConvert.ToString(_assurance) });
            // The percentage comes from AssurancePercent, so a zero sum gives "0".
            el.Add(new XElement("purchcoveramountinpercent") { Value = XmlConvert.ToString(AssurancePercent) });

            // contrneed is "on" only for a positive contract assurance; a zero or negative amount
            // emits an empty flag and skips the three contract elements.
            el.Add(new XElement("contrneed") { Value = _contractAssurance > 0 ? "on" : string.Empty });
            if (_contractAssurance > 0)
            {
                el.Add(new XElement("contrcoveramount") { Value = XmlConvert.ToString(_contractAssurance) });
                el.Add(new XElement("contrcoveramountinpercent") { Value = XmlConvert.ToString(ContractAssurancePercent) });
                el.Add(new XElement("controreder") { Value = _contractAssuranceDescription });
            }

            // The bidding end date is split into a date part and an hour:minute part; the other
            // two dates use a single combined format.
            el.Add(new XElement("requestdate"){ Value = TimeMachine.ToString(_biddingEndDate, "dd-MM-yyyy") });
            el.Add(new XElement("requestdatetime"){ Value = TimeMachine.ToString(_biddingEndDate, "HH:mm") });

            el.Add(new XElement("requestacceptdate") { Value = TimeMachine.ToString(_offerConsideringDate, "dd-MM-yyyy HH:mm") });

            el.Add(new XElement("auctionbegindate") { Value =  TimeMachine.ToString(_auctionStartDate, "dd-MM-yyyy HH:mm") });

            // Chapter-one documents are selected by RequestChapter == 1, independently of
            // SystemType, so one document can appear both here and in a 22 group.
            XElement requiredDocs = new XElement("requireddocs1");
            foreach (RequiredDocument rdoc in _requiredDocuments.FindAll(x => x.RequestChapter == 1))
            {
                XElement doc = new XElement("requireddoc");
                doc.Add(new XElement("prdname", rdoc.Name));
                doc.Add(new XElement("prdlink"));
                doc.Add(new XElement("prdcomment"));
                requiredDocs.Add(doc);
            }
            el.Add(requiredDocs);

            // The requireddocs22 block always holds four requireddoctype groups, each marked
            // needed, even when no document matches; documents with SystemType outside 1–4 are
            // left out.
            requiredDocs = new XElement("requireddocs22");
            XElement requiredDoctype = new XElement("requireddoctype");
            requiredDoctype.Add(new XElement("needdoc", "on"), new XElement("prddoctype", "requireddocs_22_1"), new XElement("prddoctypename", "Копии документов, подтверждающих соответствие участника размещения заказа требованию, установленному пунктом 1 части 1 статьи 11 Федерального закона №94-ФЗ"));

            // Group 1 takes documents whose SystemType is 1; each gets a name plus empty link and
            // comment elements.
            foreach (RequiredDocument rdoc in _requiredDocuments.FindAll(document => document.SystemType == 1))
            {
                XElement doc = new XElement("requireddoc");
                doc.Add(new XElement("prdname", rdoc.Name));
                doc.Add(new XElement("prdlink"));
                doc.Add(new XElement("prdcomment"));
                requiredDoctype.Add(doc);
            }
            requiredDocs.Add(requiredDoctype);

            requiredDoctype = new XElement("requireddoctype");
            requiredDoctype.Add(new XElement("needdoc", "on"), new XElement("prddoctype", "requireddocs_22_2"), new XElement("prddoctypename", "Копии документов, подтверждающих соответствие участника размещения заказа требованию, установленному в соответствии с пунктом 1 части 2 статьи 11 Федерального закона №94-ФЗ"));

            // Group 2 takes SystemType 2, with the same per-document shape.
            foreach (RequiredDocument rdoc in _requiredDocuments.FindAll(document => document.SystemType == 2))
            {
                XElement doc = new XElement("requireddoc");
                doc.Add(new XElement("prdname", rdoc.Name));
                doc.Add(new XElement("prdlink"));
                doc.Add(new XElement("prdcomment"));
                requiredDoctype.Add(doc);
            }
            requiredDocs.Add(requiredDoctype);

            requiredDoctype = new XElement("requireddoctype");
            requiredDoctype.Add(new XElement("needdoc", "on"), new XElement("prddoctype", "requireddocs_22_3"), new XElement("prddoctypename", "Копия разрешения на ввод объекта капитального строительства в эксплуатацию, копия акта приемки объекта капитального строительства (за исключением случая, если застройщик являлся лицом, осуществляющим строительство)"));

            // Group 3 takes SystemType 3.
            foreach (RequiredDocument rdoc in _requiredDocuments.FindAll(document => document.SystemType == 3))
            {
                XElement doc = new XElement("requireddoc");
                doc.Add(new XElement("prdname", rdoc.Name));
                doc.Add(new XElement("prdlink"));
                doc.Add(new XElement("prdcomment"));
                requiredDoctype.Add(doc);
            }
            requiredDocs.Add(requiredDoctype);

            requiredDoctype = new XElement("requireddoctype");
            requiredDoctype.Add(new XElement("needdoc", "on"), new XElement("prddoctype", "requireddocs_22_4"), new XElement("prddoctypename", "Копии документов, подтверждающих соответствие товаров, работ, услуг требованиям, установленным в соответствии с законодательством РФ, в случае, если в соответствии с законодательством РФ установлены требования к таким товарам, работам, услугам"));

            // Group 4 takes SystemType 4.
            foreach (RequiredDocument rdoc in _requiredDocuments.FindAll(document => document.SystemType == 4))
            {
                XElement doc = new XElement("requireddoc");
                doc.Add(new XElement("prdname", rdoc.Name));
                doc.Add(new XElement("prdlink"));
                doc.Add(new XElement("prdcomment"));
                requiredDoctype.Add(doc);
            }
            requiredDocs.Add(requiredDoctype);

            el.Add(requiredDocs);

            // Only files of type AuctionFile are listed here; change files appear only in the
            // OnChange block.
            XElement documents = new XElement("attacheddocs");
            foreach (ExchangeFile file in _files.FindAll(x => x.Type == Integration.Units.FileType.AuctionFile))
            {
                documents.Add(new XElement("attacheddoc", file.ToXElement()));
            }
            el.Add(documents);

            return el;
        }

        /// <summary>
        /// Builds the cancellation element. _organization must be non-null. A null _purchaseId
        /// gives an empty purchid, because Nullable.ToString returns an empty string when no value
        /// is present.
        /// </summary>
        public XElement CancelToXElement()
        {
            XElement el = new XElement("purchase");
            el.Add(new XElement("purchid") { Value = _purchaseId.ToString() });
            el.Add(new XElement("orgbuid") { Value = _organization.OrganizationID.ToString() });
            el.Add(new XElement("purchcode", _code));
            el.Add(new XElement("purchversion") { Value = _version.ToString() });
            el.Add(new XElement("purchname") { Value = _name });

            el.Add(_organization.ToXElement());

            // The customer list is rendered the same way as in ToXElement.
            XElement customers = new XElement("custcontacts");
            foreach (Customer customer in _customers)
            {
                customers.Add(new XElement("organization",
                        new XElement("custorgid") { Value = customer.SBAST_Id.ToString() },
                        new XElement("custorgname") { Value = customer.ShortName }
                    )
                );
            }
            el.Add(customers);
            el.Add(new XElement("purchcancelreason") { Value = _cancelReason });
            el.Add(new XElement("purchcanceldescription") { Value = _cancelDescription });
            return el;
        }


        /// <summary>
        /// Writes the binary layout the Stream constructor reads. Nested objects write to the same
        /// stream between calls on this writer, and the order here defines the format.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            // Presence flag first, value only when present, matching the reader.
            writer.Write(_purchaseId.HasValue);
            if (_purchaseId.HasValue)
                writer.Write(_purchaseId.Value);

            writer.Write(_competitionId);

            writer.Write(_documentId.HasValue);
            if (_documentId.HasValue)
                writer.Write(_documentId.Value);

            // Strings use IsNullOrEmpty as the flag, so null and empty both produce false and no
            // string bytes.
            writer.Write(!string.IsNullOrEmpty(_name));
            if (!string.IsNullOrEmpty(_name))
                writer.Write(_name);

            writer.Write(!string.IsNullOrEmpty(_fullName));
            if (!string.IsNullOrEmpty(_fullName))
                writer.Write(_fullName);

            writer.Write(!string.IsNullOrEmpty(_code));
            if (!string.IsNullOrEmpty(_code))
                writer.Write(_code);

            // Organization writes its own bytes only when present; the reader relies on the flag
            // to decide whether to construct one.
            writer.Write(_organization != null);
            if (_organization != null)
                _organization.Write(stream);

            // Each list is written as its Count followed by every item's own layout, in list
            // order.
            writer.Write(_customers.Count);
            foreach (Customer customer in _customers)
            {
                customer.Write(stream);
            }

            writer.Write(_files.Count);
            foreach (ExchangeFile file in _files)
            {
                file.Write(stream);
            }

            writer.Write(_requiredDocuments.Count);
            foreach (RequiredDocument reqDoc in _requiredDocuments)
            {
                reqDoc.Write(stream);
            }

            // Sum and quantity come first, then the five flags in the same order the reader
            // assigns them.
            writer.Write(_sum);
            writer.Write(_quantity);
            writer.Write(_ruPreferenced);
            writer.Write(_bePreferenced);
            writer.Write(_smallBusines);
            writer.Write(_isDefense);
            writer.Write(_isShared);

            writer.Write(!string.IsNullOrEmpty(_okdp));
            if (!string.IsNullOrEmpty(_okdp))
                writer.Write(_okdp);

            writer.Write(!string.IsNullOrEmpty(_okdpName));
            if (!string.IsNullOrEmpty(_okdpName))
                writer.Write(_okdpName);

            // Branch id is written unconditionally, and the name is optional.
            writer.Write(_branchId);

            writer.Write(!string.IsNullOrEmpty(_branchName));
            if (!string.IsNullOrEmpty(_branchName))
                writer.Write(_branchName);

            writer.Write(_assurance);
            writer.Write(_contractAssurance);

            // Dates are stored as Ticks; the reader rebuilds them with new DateTime(ticks).
            writer.Write(_auctionStartDate.Ticks);
            writer.Write(_biddingEndDate.Ticks);
            writer.Write(_offerConsideringDate.Ticks);

            writer.Write(_auctionEndDate.HasValue);
            if (_auctionEndDate.HasValue)
                writer.Write(_auctionEndDate.Value.Ticks);

            // Purchase descriptions follow the optional end date, matching the reader's position.
            writer.Write(_purchDescriptions.Count);
            foreach (PurchDescription purchDesc in _purchDescriptions)
            {
                purchDesc.Write(stream);
            }

            // Version, then the two optional state strings.
            writer.Write(_version);

            writer.Write(!string.IsNullOrEmpty(_state_OP));
            if (!string.IsNullOrEmpty(_state_OP))
                writer.Write(_state_OP);

            writer.Write(!string.IsNullOrEmpty(_state_AIS));
            if (!string.IsNullOrEmpty(_state_AIS))
                writer.Write(_state_AIS);

            // Protocol flags and both internal chapter flags are written raw; OnChange is not
            // written.
            writer.Write(_protocol_1_IsPublic);
            writer.Write(_protocol_2_IsPublic);

            writer.Write(_AllSecondChaptersNeeded);
            writer.Write(_AllSecondChaptersNeededDocumentRegister);

            // The three description strings close the layout in the same order the constructor
            // reads them.
            writer.Write(!string.IsNullOrEmpty(_editDescription));
            if (!string.IsNullOrEmpty(_editDescription))
                writer.Write(_editDescription);

            writer.Write(!string.IsNullOrEmpty(_cancelDescription));
            if (!string.IsNullOrEmpty(_cancelDescription))
                writer.Write(_cancelDescription);

            writer.Write(!string.IsNullOrEmpty(_cancelReason));
            if (!string.IsNullOrEmpty(_cancelReason))
                writer.Write(_cancelReason);

        }
    }
}
