/*
 * Holds one tender-plan position as an editable record and serializes it in a hand-written binary
 * format. Most settable fields call SetState from BaseDataClass before their backing field is
 * updated, while names, codes and other companion values are plain properties. Write and Read must
 * walk the fields in exactly the same order. An optional value is a presence flag followed by the
 * value, and some names travel only inside the block of the id they belong to. Template and
 * preliminary-order links live in AnotherSectionLinks, which ResetTemplate and AddTemplate rewrite
 * and several computed properties search.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using static Velvotra.Common.Constants;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    /// <summary>
    /// The parameterless constructor builds an unsaved record with negative ids and Added state,
    /// while the stream constructor rebuilds a record from the bytes Write produced.
    /// </summary>
    public class PlanPos2020 : BaseDataClass
    {
        /// <summary>
        /// A record counts as new either through its row state or through a negative Id. The
        /// default constructor sets both (Added and -1), so a fresh position stays new even if
        /// RowState changes, as long as Id stays negative.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id < 0;

        /// <summary>
        /// Any state other than Unchanged counts as a change, Deleted included; a negative Id
        /// forces true even when the row state says Unchanged.
        /// </summary>
        public override bool IsChanged => RowState != DataRowState.Unchanged || Id < 0;

        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// IsNew and IsChanged treat a negative value as new, and the default constructor assigns
        /// -1.
        /// </summary>
        public int Id { get; set; }

        private int? _parentId;
        public int? ParentId
        {
            get => _parentId;
            set
            {
                // Calls SetState with both the incoming and the previous value before the backing
                // field is overwritten, so the call still sees the old value; most setters below
                // follow the same pattern.
                SetState(value, _parentId);
                _parentId = value;
            }
        }

        /// <summary>
        /// Plain property outside SetState; the default constructor sets it to -1, and Write emits
        /// it unconditionally, unlike the nullable ParentId.
        /// </summary>
        public int RootId { get; set; }

        private int? _recipientId;
        public int? RecipientId
        {
            get => _recipientId;
            set
            {
                SetState(value, _recipientId);
                _recipientId = value;
            }
        }

        /// <summary>
        /// RecipientName, RecipientOKTMO, RecipientCanSendPlanKbk and RecipientMunicipalType are
        /// serialized only inside the RecipientId block, so when RecipientId is null Write drops
        /// them and Read leaves them untouched.
        /// </summary>
        public string RecipientName { get; set; }

        public string RecipientOKTMO { get; set; }

        public bool RecipientCanSendPlanKbk { get; set; }

        public int? RecipientMunicipalType { get; set; }

        public bool Order768Enable { get; set; }

        private int? _tradeYear;
        public int? TradeYear
        {
            get => _tradeYear;
            set
            {
                SetState(value, _tradeYear);
                _tradeYear = value;
            }
        }

        public int? PlanYear { get; set; }

        public string PlanPeriodName { get; set; }

        public int? PlanPeriodId { get; set; }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                SetState(value, _name);
                _name = value;
            }
        }

        /// <summary>
        /// Status is the one string that Write emits without an empty-string fallback, and
        /// BinaryWriter throws on a null string, so Status must be non-null when Write runs; the
        /// default constructor sets it to NEW.
        /// </summary>
        public string Status { get; set; }

        public string StatusText { get; set; }

        public int SignCount { get; set; }

        private bool _centralizedPurchase;
        public bool CentralizedPurchase
        {
            get => _centralizedPurchase;
            set
            {
                SetState(value, _centralizedPurchase);
                _centralizedPurchase = value;
            }
        }

        private int? _authorizedAgencyId;
        public int? AuthorizedAgencyId
        {
            get => _authorizedAgencyId;
            set
            {
                SetState(value, _authorizedAgencyId);
                _authorizedAgencyId = value;
            }
        }

        /// <summary>
        /// Serialized only together with AuthorizedAgencyId, so a round trip loses it when that id
        /// is null.
        /// </summary>
        public string AuthorizedAgencyName { get; set; }

        private bool _forJointTrades;
        public bool ForJointTrades
        {
            get => _forJointTrades;
            set
            {
                SetState(_forJointTrades, value);
                _forJointTrades = value;
            }
        }

        private int? _organizerId;
        public int? OrganizerId
        {
            get => _organizerId;
            set
            {
                SetState(_organizerId, value);
                _organizerId = value;
            }
        }

        /// <summary>
        /// Serialized only together with OrganizerId, so a round trip loses it when that id is
        /// null.
        /// </summary>
        public string OrganizerName { get; set; }

        private bool _publicDiscussion;
        public bool PublicDiscussion
        {
            get => _publicDiscussion;
            set
            {
                SetState(_publicDiscussion, value);
                _publicDiscussion = value;
            }
        }

        private bool _publicDiscussionInEis;
        public bool PublicDiscussionInEis
        {
            get => _publicDiscussionInEis;
            set
            {
                SetState(_publicDiscussionInEis, value);
                _publicDiscussionInEis = value;
            }
        }

        private int? _purchaseObjectId;
        public int? PurchaseObjectId
        {
            get => _purchaseObjectId;
            set
            {
                SetState(_purchaseObjectId, value);
                _purchaseObjectId = value;
            }
        }

        private string _identificationCode;
        public string IdentificationCode
        {
            get => _identificationCode;
            set
            {
                SetState(_identificationCode, value);
                _identificationCode = value;
            }
        }

        private string _reestrNumber;
        public string ReestrNumber
        {
            get => _reestrNumber;
            set
            {
                SetState(_reestrNumber, value);
                _reestrNumber = value;
            }
        }


        /// <summary>
        /// The setter stores the value directly without calling SetState, unlike its neighbours.
        /// </summary>
        private bool _fromOOS;
        public bool FromOOS
        {
            get { return _fromOOS; }
            set
            {
                _fromOOS = value;
            }
        }

        /// <summary>
        /// Emitted right after SignCount in the stream, even though it is declared further down.
        /// </summary>
        public int Level { get; set; }


        /// <summary>
        /// Takes the LinkId of the first link that has type CoopCompTemplate and is not deleted,
        /// and is null when no such link exists. HasTemplate and TemplateClosed apply the same
        /// filter, so all three agree on which link is current.
        /// </summary>
        public int? TemplateId => AnotherSectionLinks.FirstOrDefault(p => p.EntityType == EntityType.CoopCompTemplate && !p.IsDeleted)?.LinkId;

        /// <summary>
        /// The comparison with == true turns a missing link (a null Closed) into false.
        /// </summary>
        public bool TemplateClosed => AnotherSectionLinks.FirstOrDefault(p => p.EntityType == EntityType.CoopCompTemplate && !p.IsDeleted)?.Closed == true;

        public bool HasTemplate => AnotherSectionLinks.Any(p => p.EntityType == EntityType.CoopCompTemplate && !p.IsDeleted);

        public int CreatedFrom { get; set; }

        private string _comment;
        public string Comment
        {
            get => _comment;
            set
            {
                SetState(_comment, value);
                _comment = value;
            }
        }

        private bool _qualifierCodeDetailed;
        public bool QualifierCodeDetailed
        {
            get => _qualifierCodeDetailed;
            set
            {
                SetState(_qualifierCodeDetailed, value);
                _qualifierCodeDetailed = value;
            }
        }

        public int SendQualifierCodeType { get; set; }

        private int? _nationalProjectId;
        public int? NationalProjectId
        {
            get => _nationalProjectId; set
            {
                SetState(_nationalProjectId, value);
                _nationalProjectId = value;
            }
        }

        /// <summary>
        /// Serialized only together with NationalProjectId, so a round trip loses it when that id
        /// is null.
        /// </summary>
        public string NationalProject { get; set; }

        private bool _canceled;
        public bool Canceled
        {
            get => _canceled;
            set
            {
                SetState(_canceled, value);
                _canceled = value;
            }
        }

        private int? _editRezumeId;
        public int? EditRezumeId
        {
            get => _editRezumeId;
            set
            {
                SetState(_editRezumeId, value);
                _editRezumeId = value;
            }
        }

        /// <summary>
        /// Written and read only inside the EditRezumeId block, so a round trip loses it when
        /// EditRezumeId is null.
        /// </summary>
        private string _changeDescription;
        public string ChangeDescription
        {
            get => _changeDescription;
            set
            {
                SetState(_changeDescription, value);
                _changeDescription = value;
            }
        }

        /// <summary>
        /// Matches on EntityType alone, with no IsDeleted filter, and returns the LinkId of the
        /// first match or null.
        /// </summary>
        public int? PreliminaryOrderId => AnotherSectionLinks.FirstOrDefault(p => p.EntityType == EntityType.PreliminaryOrderPos)?.LinkId;

        public bool IsPublic { get; set; }

        private bool _energyServiceContract ;
        public bool EnergyServiceContract
        {
            get => _energyServiceContract;
            set
            {
                SetState(_energyServiceContract, value);
                _energyServiceContract = value;
            }
        }

        public string GrbsCode { get; set; }

        public string GrbsArea { get; set; }

        private bool _singleClassifier;
        public bool SingleClassifier
        {
            get => _singleClassifier;
            set
            {
                SetState(_singleClassifier, value);
                _singleClassifier = value;
            }
        }

        public bool NeedEditRezume { get; set; }

        private bool _failedConsequenceType;
        public bool FailedConsequenceType
        {
            get => _failedConsequenceType;
            set
            {
                SetState(_failedConsequenceType, value);
                _failedConsequenceType = value;
            }
        }

        public string IKU { get; set; }

        private int? _purchaseNumber;
        public int? PurchaseNumber
        {
            get => _purchaseNumber;
            set
            {
                SetState(_purchaseNumber, value);
                _purchaseNumber = value;
            }
        }


        private string _okpd2;
        public string Okpd2
        {
            get => _okpd2;
            set
            {
                SetState(_okpd2, value);
                _okpd2 = value;
            }
        }


        private string _kvr;
        public string Kvr
        {
            get => _kvr;
            set
            {
                SetState(_kvr, value);
                _kvr = value;
            }
        }

        public bool IsSpecialPurchase { get; set; }

        /// <summary>
        /// Starts as an empty list, and Read replaces it with the list from
        /// GetCollectionFromStream. The computed template properties enumerate it with LINQ, which
        /// throws on a null source, so it must stay non-null.
        /// </summary>
        public List<AnotherSectionLink> AnotherSectionLinks { get; set; } = new List<AnotherSectionLink>();

        public bool EditByPermissions { get; set; }

        private bool _drugPurchase;
        public bool DrugPurchase
        {
            get => _drugPurchase;
            set
            {
                SetState(_drugPurchase, value);
                _drugPurchase = value;
            }
        }

        public int? HeadAttribTemplateId { get; set; }

        private int? _competitionGroupId;
        public int? CompetitionGroupId 
        {
            get => _competitionGroupId;
            set
            {
                SetState(value, _competitionGroupId);
                _competitionGroupId = value;
            }
        }

        /// <summary>
        /// CompetitionGroupName and CompetitionGroupCode travel only inside the CompetitionGroupId
        /// block of the stream.
        /// </summary>
        public string CompetitionGroupName { get; set; }
        
        public string CompetitionGroupCode { get; set; }

        public bool ByEconomy { get; set; }

        private bool _creditServices;
        public bool CreditServices
        {
            get => _creditServices;
            set
            {
                SetState(_creditServices, value);
                _creditServices = value;
            }
        }

        private bool _constructionWorks;
        public bool ConstructionWorks
        {
            get => _constructionWorks;
            set
            {
                SetState(_constructionWorks, value);
                _constructionWorks = value;
            }
        }

        public bool IsFirstVersion { get; set; }

        /// <summary>
        /// Fields start at their defaults and are filled from the stream, and RowState comes from
        /// the stream rather than being forced to Added. Read is sealed, so this constructor call
        /// cannot reach an override in a further subclass.
        /// </summary>
        public PlanPos2020(Stream stream)
        {
            Read(stream);
        }

        public PlanPos2020()
        {
            // Together with the negative Id and RootId this makes IsNew and IsChanged true for a
            // freshly built position.
            RowState = DataRowState.Added;
            Id = -1;
            RootId = -1;
            Status = "NEW";
            AnotherSectionLinks = AnotherSectionLinks ?? new List<AnotherSectionLink>();
        }

        /// <summary>
        /// Emits fields in a fixed order that Read mirrors one for one, so adding, removing or
        /// reordering a field needs the same change in both. Streams written before such a change
        /// no longer read correctly. Null strings go out as empty strings, so they come back as
        /// empty strings rather than null.
        /// </summary>
        public override void Write(Stream stream)
        {
            // Every call wraps the caller's stream in a new BinaryWriter that is not disposed,
            // which leaves the stream open for the caller.
            _writer = new BinaryWriter(stream);
            // Writes the backing _rowState as an int, which Read casts back to DataRowState.
            _writer.Write((int)_rowState);
            _writer.Write(this.Id);
            // A nullable int becomes a bool flag followed by the value only when present. For
            // example, ParentId 7 is written as true then 7, while null is a single false.
            _writer.Write(this.ParentId.HasValue);
            if (ParentId.HasValue)
                _writer.Write(this.ParentId.Value);
            _writer.Write(this.RootId);
            _writer.Write(this.RecipientId.HasValue);
            // The whole recipient group is conditional: the id, name, OKTMO, the KBK flag and a
            // nested presence flag for the municipal type.
            if (RecipientId.HasValue)
            {
                _writer.Write(this.RecipientId.Value);
                _writer.Write(this.RecipientName ?? string.Empty);
                _writer.Write(this.RecipientOKTMO ?? string.Empty);
                _writer.Write(this.RecipientCanSendPlanKbk);
                _writer.Write(this.RecipientMunicipalType.HasValue);
                if (this.RecipientMunicipalType.HasValue)
                    _writer.Write(this.RecipientMunicipalType.Value);
            }
            _writer.Write(this.TradeYear.HasValue);
            if (TradeYear.HasValue)
                _writer.Write(this.TradeYear.Value);
            _writer.Write(this.PlanYear.HasValue);
            if (this.PlanYear.HasValue)
                _writer.Write(this.PlanYear.Value);
            _writer.Write(this.PlanPeriodId.HasValue);
            if (PlanPeriodId.HasValue)
                _writer.Write(this.PlanPeriodId.Value);
            _writer.Write(this.PlanPeriodName ?? string.Empty);
            _writer.Write(this.Name ?? string.Empty);
            _writer.Write(this.Status);
            _writer.Write(this.StatusText ?? string.Empty);
            _writer.Write(this.SignCount);
            _writer.Write(this.Level);
            _writer.Write(this.CentralizedPurchase);
            _writer.Write(this.AuthorizedAgencyId.HasValue);
            if (this.AuthorizedAgencyId.HasValue)
            {
                _writer.Write(this.AuthorizedAgencyId.Value);
                _writer.Write(this.AuthorizedAgencyName ?? string.Empty);
            }
            _writer.Write(this.ForJointTrades);
            _writer.Write(this.OrganizerId.HasValue);
            if (this.OrganizerId.HasValue)
            {
                _writer.Write(this.OrganizerId.Value);
                _writer.Write(this.OrganizerName ?? string.Empty);
            }
            _writer.Write(this.PublicDiscussion);
            _writer.Write(this.PublicDiscussionInEis);
            _writer.Write(this.PurchaseObjectId.HasValue);
            if (this.PurchaseObjectId.HasValue)
            {
                _writer.Write(this.PurchaseObjectId.Value);
            }
            _writer.Write(this.IdentificationCode ?? string.Empty);
            _writer.Write(this.ReestrNumber ?? string.Empty);
            _writer.Write(this.FromOOS);
            _writer.Write(this.CreatedFrom);
            // The link collection goes straight onto the same stream through the base helper,
            // between primitive fields, so its place in the sequence matters as much as any
            // field's.
            SetCollectionToStream(AnotherSectionLinks, stream);
            _writer.Write(this.Comment ?? string.Empty);
            _writer.Write(this.QualifierCodeDetailed);
            _writer.Write(SendQualifierCodeType);
            _writer.Write(this.NationalProjectId.HasValue);
            if (NationalProjectId.HasValue)
            {
                _writer.Write(this.NationalProjectId.Value);
                _writer.Write(NationalProject ?? string.Empty);
            }
            _writer.Write(this.Canceled);
            _writer.Write(this.EditRezumeId.HasValue);
            if (EditRezumeId.HasValue)
            {
                _writer.Write(this.EditRezumeId.Value);
                _writer.Write(this.ChangeDescription ?? string.Empty);
            }
            _writer.Write(this.IsPublic);
            _writer.Write(this.EnergyServiceContract);
            // GrbsArea goes out before GrbsCode, the reverse of their declaration order, and Read
            // uses the same order.
            _writer.Write(this.GrbsArea ?? string.Empty);
            _writer.Write(this.GrbsCode ?? string.Empty);
            _writer.Write(this.SingleClassifier);
            _writer.Write(this.NeedEditRezume);
            _writer.Write(this.FailedConsequenceType);
            _writer.Write(this.IKU ?? string.Empty);
            _writer.Write(this.PurchaseNumber.HasValue);
            if (PurchaseNumber.HasValue)
            {
                _writer.Write(this.PurchaseNumber.Value);
            }
            // Kvr precedes Okpd2 here as well, again opposite to declaration order and matched by
            // Read.
            _writer.Write(this.Kvr ?? string.Empty);
            _writer.Write(this.Okpd2 ?? string.Empty);
            _writer.Write(this.IsSpecialPurchase);
            _writer.Write(this.EditByPermissions);
            _writer.Write(this.Order768Enable);
            _writer.Write(this.DrugPurchase);
            _writer.Write(this.HeadAttribTemplateId.HasValue);
            if (this.HeadAttribTemplateId.HasValue)
                _writer.Write(this.HeadAttribTemplateId.Value);
            _writer.Write(this.CompetitionGroupId.HasValue);
            if (this.CompetitionGroupId.HasValue)
            {
                _writer.Write(this.CompetitionGroupId.Value);
                _writer.Write(this.CompetitionGroupName ?? String.Empty);
                _writer.Write(this.CompetitionGroupCode ?? String.Empty);
            }
            _writer.Write(this.ByEconomy);
            _writer.Write(this.CreditServices);
            _writer.Write(this.ConstructionWorks);
            // IsFirstVersion is the final field, so the stream ends right after this flag.
            _writer.Write(this.IsFirstVersion);
        }


        public sealed override void Read(Stream stream)
        {
            // A new BinaryReader wraps the caller's stream on each call, and it must consume
            // exactly the bytes Write produced, in the same order.
            _reader = new BinaryReader(stream);

            // Kept in a local and applied only at the end, after all setters have run, so the
            // stream's value is the last assignment to RowState.
            DataRowState rowState = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();

            // An optional field whose flag is false is not assigned, so on an object that already
            // holds data it keeps its old value; from the stream constructor it stays at its
            // default.
            if (_reader.ReadBoolean())
                ParentId = _reader.ReadInt32();

            RootId = _reader.ReadInt32();

            if (_reader.ReadBoolean())
            {
                RecipientId = _reader.ReadInt32();
                RecipientName = _reader.ReadString();
                RecipientOKTMO = _reader.ReadString();
                RecipientCanSendPlanKbk = _reader.ReadBoolean();
                if (_reader.ReadBoolean())
                    RecipientMunicipalType = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
                TradeYear = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                PlanYear = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                PlanPeriodId = _reader.ReadInt32();


            PlanPeriodName = _reader.ReadString();
            Name = _reader.ReadString();
            Status = _reader.ReadString();
            StatusText = _reader.ReadString();
            SignCount = _reader.ReadInt32();
            Level = _reader.ReadInt32();
            CentralizedPurchase = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
            {
                AuthorizedAgencyId = _reader.ReadInt32();
                AuthorizedAgencyName = _reader.ReadString();
            }
            ForJointTrades = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
            {
                OrganizerId = _reader.ReadInt32();
                OrganizerName = _reader.ReadString();
            }
            PublicDiscussion = _reader.ReadBoolean();
            PublicDiscussionInEis = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
                PurchaseObjectId = _reader.ReadInt32();
            IdentificationCode = _reader.ReadString();
            ReestrNumber = _reader.ReadString();
            FromOOS = _reader.ReadBoolean();
            
            CreatedFrom = _reader.ReadInt32();
            // Replaces the whole list with the collection read at this exact stream position,
            // discarding any links held before.
            AnotherSectionLinks = GetCollectionFromStream<AnotherSectionLink>(stream);
            Comment = _reader.ReadString();
            QualifierCodeDetailed = _reader.ReadBoolean();
            SendQualifierCodeType = _reader.ReadInt32();
            if (_reader.ReadBoolean())
            {
                NationalProjectId = _reader.ReadInt32();
                NationalProject = _reader.ReadString();
            }
            Canceled = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
            {
                EditRezumeId = _reader.ReadInt32();
                ChangeDescription = _reader.ReadString();
            }
            IsPublic = _reader.ReadBoolean();
            EnergyServiceContract = _reader.ReadBoolean();
            GrbsArea = _reader.ReadString();
            GrbsCode = _reader.ReadString();
            SingleClassifier = _reader.ReadBoolean();
            NeedEditRezume = _reader.ReadBoolean();
            FailedConsequenceType = _reader.ReadBoolean();
            IKU = _reader.ReadString();
            if (_reader.ReadBoolean())
                PurchaseNumber = _reader.ReadInt32();
            Kvr = _reader.ReadString();
            Okpd2 = _reader.ReadString();
            IsSpecialPurchase = _reader.ReadBoolean();
            EditByPermissions = _reader.ReadBoolean();
            Order768Enable = _reader.ReadBoolean();
            DrugPurchase = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
                HeadAttribTemplateId = _reader.ReadInt32();

            if (_reader.ReadBoolean())
            {
                CompetitionGroupId = _reader.ReadInt32();
                CompetitionGroupName = _reader.ReadString();
                CompetitionGroupCode = _reader.ReadString();
            }
            ByEconomy = _reader.ReadBoolean();
            CreditServices = _reader.ReadBoolean();
            ConstructionWorks = _reader.ReadBoolean();
            IsFirstVersion = _reader.ReadBoolean();
            // Restoring the stored state here means a record read back as Unchanged ends up
            // Unchanged even though its SetState-backed setters ran during the read.
            RowState = rowState;
        }

        /// <summary>
        /// Calls Delete on each link not yet reported deleted, whatever its EntityType, so
        /// preliminary-order links are included too. The links are not removed from the list here.
        /// </summary>
        public void ResetTemplate()
        {
            foreach (var item in AnotherSectionLinks.Where(p => !p.IsDeleted))
                item.Delete();
        }

        /// <summary>
        /// Runs ResetTemplate before appending, so every earlier live link gets Delete called on it
        /// before the new one is added. Once those earlier links report IsDeleted, TemplateId
        /// returns template.Id and TemplateClosed is true, because the new link is created with
        /// Closed set.
        /// </summary>
        public void AddTemplate(Velvotra.Messages.Entities.CoopCompTemplate.CoopCompTemplateData template)
        {
            ResetTemplate();
            // Name and ReestrNumber are copied from the template when the link is created, so
            // later reassignment on the template object is not reflected in the link.
            AnotherSectionLinks.Add(new AnotherSectionLink() { LinkId = template.Id, Closed = true, EntityType = EntityType.CoopCompTemplate, Name = template.Name, ReestrNumber = template.ReestrNumber });
        }
    }
}
