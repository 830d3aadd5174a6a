/*
 * Holds the editable data of one plan position: its header, planning positions, budget qualifier
 * rows, payment and delivery stages, documents, cross-links, substantiation records and
 * requirements. It keeps their change state, identifiers and derived values consistent. State is
 * worked out by scanning every child collection. SetUnchanged and ApplyChanges reset that state,
 * and PlanPosChangeId pushes a new parent id into the children. The data travels two ways: as a
 * data contract, where computed members have empty setters, and as a fixed-order binary stream
 * that the Stream constructor reads and Write produces, so the two must stay in step. Qualifier
 * rows are matched by the first 20 characters of their code plus their year, and a grouped copy
 * ending in "000" is rebuilt after group edits. FillSubstantiation supplies the method type names
 * that AddSubstantiation later looks up.
 */
using Velvotra.Common;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Plan
{
    /// <summary>
    /// Every list field starts as an empty list, so the methods below iterate them without null
    /// checks. The public setters must therefore not be given null, or State, Write and the loops
    /// would throw.
    /// </summary>
    [DataContract]
    public class SimplePlanPosData : Velvotra.Serialization.ISerializable, ISubstantiationHolder
    {
        /// <summary>
        /// Header of the position. CurrentYear, EndContract, DrugPurchase, DeliveryWorks,
        /// HasNumericAmount and PlanPosId are read from it by the year, drug and qualifier logic
        /// below.
        /// </summary>
        [DataMember(Name = "_planPos")]
        private SimplePlanPos _planPos = new SimplePlanPos();

        /// <summary>
        /// Each list field carries its own DataMember name and also has a public property with a
        /// different DataMember name over the same field, so the data contract holds both members
        /// for the same list.
        /// </summary>
        [DataMember(Name = "_positions")]
        private List<PlanningPosition> _positions = new List<PlanningPosition>();

        [DataMember(Name = "_planPreferenceCrossLinks")]
        private List<PlanPreferenceCrossLink> _planPreferenceCrossLinks = new List<PlanPreferenceCrossLink>();

        [DataMember(Name = "_planPosPayments")]
        private List<PlanPosExecution> _planPosPayments = new List<PlanPosExecution>();

        /// <summary>
        /// PlanPosChangeId re-parents only the entries of this list whose CatalogType is OKVED;
        /// other catalog entries keep their PlanPosId.
        /// </summary>
        [DataMember(Name = "_catalogOkvedCrossLinks")]
        private List<PlanPosCatalog> _catalogOkvedCrossLinks = new List<PlanPosCatalog>();

        /// <summary>
        /// Budget qualifier rows. Codes are compared by their first 20 characters (GetKBK), and
        /// characters 20 to 22 are what GetKosgu reads. A row whose code ends in "000" in that slot
        /// is a group-level row without a detail part.
        /// </summary>
        [DataMember(Name = "_planQualifiers")]
        private List<PlanQualifier> _planQualifiers = new List<PlanQualifier>();

        [DataMember(Name = "_planDocuments")]
        private List<PlanDocument> _planDocuments = new List<PlanDocument>();

        /// <summary>
        /// Shares the PlanPosExecution type with _planPosPayments. SotrStage picks between the two
        /// lists by its type argument.
        /// </summary>
        [DataMember(Name = "_planPosDelivery")]
        private List<PlanPosExecution> _planPosDelivery = new List<PlanPosExecution>();

        [DataMember(Name = "_planProhibitions")]
        private List<PlanPosCrossLink> _planProhibitions = new List<PlanPosCrossLink>();

        /// <summary>
        /// TemplateId is derived from this list rather than stored on its own.
        /// </summary>
        [DataMember(Name = "_headAttribs")]
        private List<PlanHeadAttrib> _headAttribs = new List<PlanHeadAttrib>();

        /// <summary>
        /// Tracked through RowState and ApplyChanges rather than UnitState. Unlike the other lists,
        /// PlanPosChangeId does not rewrite these entries.
        /// </summary>
        [DataMember(Name = "_purchasePlanCrossLinks")]
        private List<PlanPurchasePlanCrossLink> _purchasePlanCrossLinks = new List<PlanPurchasePlanCrossLink>();

        /// <summary>
        /// Derived list, one entry per distinct code prefix plus year, rebuilt by
        /// SetPlanQualifiersGroup. It is neither written by Write nor checked by State.
        /// </summary>
        [DataMember(Name = "_planQualifiersGroup")]
        private List<PlanQualifier> _planQualifiersGroup = new List<PlanQualifier>();

        /// <summary>
        /// Holds at most one record per SubstantiationMethodType in normal use. FillSubstantiation
        /// adds placeholder records with RowState Deleted for missing types, and AddSubstantiation
        /// later revives them.
        /// </summary>
        [DataMember(Name = "_planSubstantiations")]
        private List<PlanSubstantiation> _planSubstantiations = new List<PlanSubstantiation>();

        /// <summary>
        /// Written and read as the last block of the binary stream, but it takes no part in State,
        /// SetUnchanged or PlanPosChangeId.
        /// </summary>
        [DataMember(Name = "ReadOnlyFields")]
        public PlanReadOnlyFields ReadOnlyFields { get; set; } = new PlanReadOnlyFields();


        /// <summary>
        /// Entries flagged IsNew are removed from the list outright by the reset and delete methods
        /// below; older entries are only marked via Delete so the deletion can be saved.
        /// </summary>
        [DataMember(Name = "_restrictionSection")]
        private List<PreferenseRequirement> _restrictionSection = new List<PreferenseRequirement>();

        /// <summary>
        /// Follows the same rule as the restriction section: new entries are dropped from the list,
        /// existing ones are marked deleted. They are matched by Id in
        /// Add/RemoveCandidateRequirement.
        /// </summary>
        [DataMember(Name = "_candidateRequirements")]
        private List<CandidateRequirement> _candidateRequirements = new List<CandidateRequirement>();

        /// <summary>
        /// Own change flag of this object only. The public State also looks at every child, so this
        /// field alone does not mean nothing changed.
        /// </summary>
        [DataMember(Name = "_state")]
        private UnitState _state;

        /// <summary>
        /// Has no DataMember, so it does not travel in the data contract. It moves only through the
        /// binary constructor and Write, and State checks its IsChanged.
        /// </summary>
        public PriceSubstantiation Substantiation { get; set; } = new PriceSubstantiation();


        /// <summary>
        /// Plain pass-through to the backing field. Assigning replaces the list object itself, so
        /// code that holds the old list no longer sees later changes.
        /// </summary>
        [DataMember(Name = "PlanPreferenceCrossLinks")]
        public List<PlanPreferenceCrossLink> PlanPreferenceCrossLinks
        {
            get
            {
                return _planPreferenceCrossLinks;
            }
            set
            {
                _planPreferenceCrossLinks = value;
            }
        }

        [DataMember(Name = "PlanPosPayments")]
        public List<PlanPosExecution> PlanPosPayments
        {
            get
            {
                return _planPosPayments;
            }
            set
            {
                _planPosPayments = value;
            }
        }

        [DataMember(Name = "CatalogOkvedCrossLinks")]
        public List<PlanPosCatalog> CatalogOkvedCrossLinks
        {
            get
            {
                return _catalogOkvedCrossLinks;
            }
            set
            {
                _catalogOkvedCrossLinks = value;
            }
        }

        [DataMember(Name = "PlanQualifiers")]
        public List<PlanQualifier> PlanQualifiers
        {
            get
            {
                return _planQualifiers;
            }
            set
            {
                _planQualifiers = value;
            }
        }

        [DataMember(Name = "PlanPos")]
        public SimplePlanPos PlanPos
        {
            get
            {
                return _planPos;
            }
            set
            {
                _planPos = value;
            }
        }

        [DataMember(Name = "Positions")]
        public List<PlanningPosition> Positions
        {
            get
            {
                return _positions;
            }
            set
            {
                _positions = value;
            }
        }

        public int? RecipientId => PlanPos.PBSId;

        [DataMember(Name = "PlanDocuments")]
        public List<PlanDocument> PlanDocuments
        {
            get
            {
                return _planDocuments;
            }
            set
            {
                _planDocuments = value;
            }
        }

        [DataMember(Name = "PlanPosDelivery")]
        public List<PlanPosExecution> PlanPosDelivery
        {
            get
            {
                return _planPosDelivery;
            }
            set
            {
                _planPosDelivery = value;
            }
        }

        [DataMember(Name = "PlanProhibitions")]
        public List<PlanPosCrossLink> PlanProhibitions
        {
            get
            {
                return _planProhibitions;
            }
            set
            {
                _planProhibitions = value;
            }
        }

        [DataMember(Name = "HeadAttribs")]
        public List<PlanHeadAttrib> HeadAttribs
        {
            get
            {
                return _headAttribs;
            }
            set
            {
                _headAttribs = value;
            }
        }

        [DataMember(Name = "PurchasePlanCrossLinks")]
        public List<PlanPurchasePlanCrossLink> PurchasePlanCrossLinks
        {
            get
            {
                return _purchasePlanCrossLinks;
            }
            set
            {
                _purchasePlanCrossLinks = value;
            }
        }

        /// <summary>
        /// Takes the first head attribute that is not deleted and has a positive TemplateId. It
        /// returns null when there is none, and the empty private setter drops any value assigned
        /// during deserialization.
        /// </summary>
        [DataMember(Name = "TemplateId")]
        public int? TemplateId
        {
            get
            {
                return _headAttribs.FirstOrDefault((PlanHeadAttrib p) => p.State != UnitState.Deleted && p.TemplateId.HasValue && p.TemplateId > 0)?.TemplateId;
            }
            private set
            {
            }
        }

        [DataMember(Name = "PlanSubstantiations")]
        public List<PlanSubstantiation> PlanSubstantiations
        {
            get
            {
                return _planSubstantiations;
            }
            set
            {
                _planSubstantiations = value;
            }
        }

        [DataMember(Name = "RestrictionSection")]
        public List<PreferenseRequirement> RestrictionSection
        {
            get
            {
                return _restrictionSection;
            }
            set
            {
                _restrictionSection = value;
            }
        }

        [DataMember(Name = "CandidateRequirement")]
        public List<CandidateRequirement> CandidateRequirements
        {
            get
            {
                return _candidateRequirements;
            }
            set
            {
                _candidateRequirements = value;
            }
        }

        public List<PlanQualifier> OriginalQualifiers { get; set; }

        /// <summary>
        /// Unchanged only when the own flag, the header, Substantiation and every item of the 13
        /// child lists report no change. Purchase-plan links are judged by RowState and some lists
        /// by IsChanged instead of State. Any single changed child makes the whole object Changed.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State
        {
            get
            {
                if (_state == UnitState.Unchanged && _planPos.State == UnitState.Unchanged && !Substantiation.IsChanged && !_planPreferenceCrossLinks.Any((PlanPreferenceCrossLink p) => p.State != UnitState.Unchanged) && !_catalogOkvedCrossLinks.Any((PlanPosCatalog p) => p.State != UnitState.Unchanged) && !_planQualifiers.Any((PlanQualifier p) => p.State != UnitState.Unchanged) && !_planPosPayments.Any((PlanPosExecution p) => p.State != UnitState.Unchanged) && !_positions.Any((PlanningPosition p) => p.IsChanged) && !_planDocuments.Any((PlanDocument p) => p.State != UnitState.Unchanged) && !_planPosDelivery.Any((PlanPosExecution p) => p.State != UnitState.Unchanged) && !_planProhibitions.Any((PlanPosCrossLink p) => p.State != UnitState.Unchanged) && !_headAttribs.Any((PlanHeadAttrib p) => p.State != UnitState.Unchanged) && !_purchasePlanCrossLinks.Any((PlanPurchasePlanCrossLink p) => p.RowState != DataRowState.Unchanged) && !_planSubstantiations.Any((PlanSubstantiation p) => p.IsChanged) && !_restrictionSection.Any((PreferenseRequirement p) => p.IsChanged) && !_candidateRequirements.Any((CandidateRequirement p) => p.IsChanged))
                {
                    return UnitState.Unchanged;
                }
                return UnitState.Changed;
            }
            // Empty private setter: a serialized State value is discarded on deserialization, so
            // the value is always recomputed from the children.
            private set
            {
            }
        }

        /// <summary>
        /// True when every non-deleted document has its file loaded. With no documents, or only
        /// deleted ones, All over an empty sequence yields true.
        /// </summary>
        [DataMember(Name = "IsFileLoaded")]
        public bool IsFileLoaded
        {
            get
            {
                return _planDocuments.Where((PlanDocument p) => !p.IsDeleted).All((PlanDocument p) => p.IsFileLoaded);
            }
            private set
            {
            }
        }

        /// <summary>
        /// A null header gives false, and CurrentYear below gives 0 in that case.
        /// </summary>
        [DataMember(Name = "CrossYear")]
        public bool CrossYear
        {
            get
            {
                return PlanPos?.CrossYear ?? false;
            }
            private set
            {
            }
        }

        [DataMember(Name = "CurrentYear")]
        public int CurrentYear
        {
            get
            {
                return PlanPos?.CurrentYear ?? 0;
            }
            private set
            {
            }
        }

        /// <summary>
        /// Example: with CurrentYear Y this is Y+1 and SecondYear is Y+2. A null header makes them
        /// 1 and 2, because CurrentYear falls back to 0.
        /// </summary>
        [DataMember(Name = "FirstYear")]
        public int FirstYear
        {
            get
            {
                return CurrentYear + 1;
            }
            private set
            {
            }
        }

        [DataMember(Name = "SecondYear")]
        public int SecondYear
        {
            get
            {
                return CurrentYear + 2;
            }
            private set
            {
            }
        }

        public int? DeliveryWorkId => PlanPos?.DeliveryWorks;

        public bool DrugPurchase => PlanPos?.DrugPurchase ?? false;

        public bool MedicalProduct => false;

        public bool HasNumericAmount => PlanPos?.HasNumericAmount ?? false;

        public bool RepeatTrade => false;

        /// <summary>
        /// Builds a fresh filtered list on each read. Adding to or removing from the result does
        /// not change _planQualifiers.
        /// </summary>
        [DataMember(Name = "PlanQualifiersView")]
        public List<PlanQualifier> PlanQualifiersView
        {
            get
            {
                return _planQualifiers.Where((PlanQualifier p) => p.State != UnitState.Deleted).ToList();
            }
            private set
            {
            }
        }

        /// <summary>
        /// Rebuilt on read only when empty. A plan position whose qualifiers are all deleted stays
        /// empty, so it is rebuilt on every read. After edits the list is refreshed by the methods
        /// that call SetPlanQualifiersGroup, not here.
        /// </summary>
        [DataMember(Name = "PlanQualifiersGroup")]
        public List<PlanQualifier> PlanQualifiersGroup
        {
            get
            {
                if (_planQualifiersGroup.Count == 0)
                {
                    SetPlanQualifiersGroup();
                }
                return _planQualifiersGroup;
            }
            private set
            {
            }
        }

        /// <summary>
        /// A null list counts as true. Otherwise it is true only when a non-deleted record of type
        /// Different is selected, so the placeholders that FillSubstantiation marks Deleted never
        /// count.
        /// </summary>
        [DataMember(Name = "SubstantiationMethodNotCheck")]
        public bool SubstantiationMethodNotCheck
        {
            get
            {
                if (PlanSubstantiations != null)
                {
                    return PlanSubstantiations.Any((PlanSubstantiation p) => p.RowState != DataRowState.Deleted && p.Type == SubstantiationMethodType.Different && p.IsSelected);
                }
                return true;
            }
            private set
            {
            }
        }

        /// <summary>
        /// Returns the Different record whatever its row state. When none exists it returns a new
        /// detached record with Id -1 that is not added to PlanSubstantiations, so edits to it are
        /// not kept.
        /// </summary>
        [DataMember(Name = "DifferentMethod")]
        public PlanSubstantiation DifferentMethod
        {
            get
            {
                return PlanSubstantiations.FirstOrDefault((PlanSubstantiation p) => p.Type == SubstantiationMethodType.Different) ?? new PlanSubstantiation
                {
                    Id = -1,
                    Type = SubstantiationMethodType.Different
                };
            }
            private set
            {
            }
        }

        public object PlanStaticMethod { get; private set; }

        /// <summary>
        /// Resets change tracking after a save. Most children get SetUnchanged, while purchase-plan
        /// links, substantiations and both requirement lists use ApplyChanges, which is their own
        /// reset call.
        /// </summary>
        public void SetUnchanged()
        {
            // Clearing only this flag would not be enough, since State still reports Changed while
            // any child is changed.
            _state = UnitState.Unchanged;
            foreach (PlanPosCatalog catalogOkvedCrossLink in _catalogOkvedCrossLinks)
            {
                catalogOkvedCrossLink.SetUnchanged();
            }
            foreach (PlanPosExecution planPosPayment in _planPosPayments)
            {
                planPosPayment.SetUnchanged();
            }
            foreach (PlanPreferenceCrossLink planPreferenceCrossLink in _planPreferenceCrossLinks)
            {
                planPreferenceCrossLink.SetUnchanged();
            }
            foreach (PlanQualifier planQualifier in _planQualifiers)
            {
                planQualifier.SetUnchanged();
            }
            foreach (PlanningPosition position in _positions)
            {
                position.SetUnchanged();
            }
            foreach (PlanDocument planDocument in _planDocuments)
            {
                planDocument.SetUnchanged();
            }
            foreach (PlanPosExecution item in _planPosDelivery)
            {
                item.SetUnchanged();
            }
            foreach (PlanPosCrossLink planProhibition in _planProhibitions)
            {
                planProhibition.SetUnchanged();
            }
            foreach (PlanHeadAttrib headAttrib in _headAttribs)
            {
                headAttrib.SetUnchanged();
            }
            foreach (PlanPurchasePlanCrossLink purchasePlanCrossLink in _purchasePlanCrossLinks)
            {
                purchasePlanCrossLink.ApplyChanges();
            }
            foreach (PlanSubstantiation planSubstantiation in _planSubstantiations)
            {
                planSubstantiation.ApplyChanges();
            }
            foreach (PreferenseRequirement restriction in _restrictionSection)
            {
                restriction.ApplyChanges();
            }
            foreach (CandidateRequirement candidateRequirement in _candidateRequirements)
            {
                candidateRequirement.ApplyChanges();
            }
            // The header and Substantiation are reset last. ReadOnlyFields is not touched, and
            // State does not read it either.
            _planPos.SetUnchanged();
            Substantiation.ApplyChanges();
        }

        /// <summary>
        /// Marks only the own flag. State then reports Changed even if all children are unchanged.
        /// </summary>
        public void SetChanged()
        {
            _state = UnitState.Changed;
        }

        /// <summary>
        /// Sorts and renumbers payment stages when type is 0, and delivery stages for any other
        /// type. With byNumber it sorts by the current StagesNumber, otherwise by StartDate.
        /// Non-deleted stages then get numbers 1, 2, 3 in the new order, while deleted ones keep
        /// their old numbers.
        /// </summary>
        public void SotrStage(int type, bool byNumber)
        {
            if (type == 0)
            {
                // Stages that have no number, or that have no start date when sorting by date, get
                // int.MinValue. When sorting by number this puts them first. Example: numbers 3,
                // none, 1 become MinValue, 1, 3 and are renumbered 1, 2, 3.
                foreach (PlanPosExecution item in _planPosPayments.Where((PlanPosExecution p) => !p.StagesNumber.HasValue || (!byNumber && !p.StartDate.HasValue)))
                {
                    item.StagesNumber = int.MinValue;
                }
                // OrderBy is stable and ToList creates a new list, so the field and
                // PlanPosPayments now point to a different list object than before this call.
                _planPosPayments = (byNumber ? _planPosPayments.OrderBy((PlanPosExecution p) => p.StagesNumber).ToList() : _planPosPayments.OrderBy((PlanPosExecution p) => p.StartDate).ToList());
                // The counter advances only for non-deleted stages, so deleted entries leave no
                // gaps in the numbering.
                int stageNumber = 0;
                foreach (PlanPosExecution payment in _planPosPayments.Where((PlanPosExecution p) => p.State != UnitState.Deleted))
                {
                    payment.StagesNumber = ++stageNumber;
                }
            }
            else
            {
                // Unlike the payment branch, deleted delivery stages are skipped when missing
                // numbers are set to int.MinValue.
                foreach (PlanPosExecution planPosDelivery in _planPosDelivery)
                {
                    if (planPosDelivery.State == UnitState.Deleted)
                    {
                        continue;
                    }
                    if (!planPosDelivery.StagesNumber.HasValue)
                    {
                        planPosDelivery.StagesNumber = int.MinValue;
                    }
                }
                // Same ordering rule as for payments. Nullable keys such as a missing StartDate
                // sort before any value.
                _planPosDelivery = (byNumber ? _planPosDelivery.OrderBy((PlanPosExecution p) => p.StagesNumber).ToList() : _planPosDelivery.OrderBy((PlanPosExecution p) => p.StartDate).ToList());
                int stageNumber = 0;
                foreach (PlanPosExecution delivery in _planPosDelivery.Where((PlanPosExecution p) => p.State != UnitState.Deleted))
                {
                    delivery.StagesNumber = ++stageNumber;
                }
            }
        }

        /// <summary>
        /// Writes the new parent id into 12 child lists; only OKVED catalog entries are included
        /// and purchase-plan links are left out. The header's own id is not changed here. oldId is
        /// used only by Substantiation, which maps references from the old id to the new one.
        /// </summary>
        public void PlanPosChangeId(int planPosId, int oldId)
        {
            foreach (PlanPreferenceCrossLink planPreferenceCrossLink in _planPreferenceCrossLinks)
            {
                planPreferenceCrossLink.PlanPosId = planPosId;
            }
            foreach (PlanPosExecution planPosPayment in _planPosPayments)
            {
                planPosPayment.PlanPosId = planPosId;
            }
            foreach (PlanPosCatalog item in _catalogOkvedCrossLinks.Where((PlanPosCatalog p) => p.CatalogType == CatalogMetaType.OKVED))
            {
                item.PlanPosId = planPosId;
            }
            foreach (PlanQualifier planQualifier in _planQualifiers)
            {
                planQualifier.PlanPosId = planPosId;
            }
            foreach (PlanningPosition position in _positions)
            {
                position.PlanPosId = planPosId;
            }
            foreach (PlanDocument planDocument in _planDocuments)
            {
                planDocument.PlanPosId = planPosId;
            }
            foreach (PlanPosExecution delivery in _planPosDelivery)
            {
                delivery.PlanPosId = planPosId;
            }
            foreach (PlanPosCrossLink planProhibition in _planProhibitions)
            {
                planProhibition.PlanPosId = planPosId;
            }
            foreach (PlanHeadAttrib headAttrib in _headAttribs)
            {
                headAttrib.PlanPosId = planPosId;
            }
            // Substantiations and both requirement lists name their parent link ParentId rather
            // than PlanPosId.
            foreach (PlanSubstantiation planSubstantiation in _planSubstantiations)
            {
                planSubstantiation.ParentId = planPosId;
            }
            foreach (PreferenseRequirement restriction in _restrictionSection)
            {
                restriction.ParentId = planPosId;
            }
            foreach (CandidateRequirement candidateRequirement in _candidateRequirements)
            {
                candidateRequirement.ParentId = planPosId;
            }
            Substantiation.ChangeHolderId(planPosId, oldId);
        }

        /// <summary>
        /// Only Substantiation stores position references, so a changed planning position id is
        /// forwarded there and nowhere else.
        /// </summary>
        public void PlanPositionChangeId(int planPositionId, int oldId)
        {
            Substantiation.ChangeSourcePositionId(planPositionId, oldId);
        }

        public void SubstantiationSourceChangeId(int substantiationId, int oldId)
        {
            Substantiation.ChangeSubstantiationSourceId(substantiationId, oldId);
        }

        public void SubstantiationMethodChangeId(int substantiationId, int oldId)
        {
            Substantiation.ChangeSubstantiationMethodId(substantiationId, oldId);
        }

        /// <summary>
        /// Lookup from method type to display name, filled by FillSubstantiation. It is neither
        /// serialized nor written by Write, so after loading it stays empty until
        /// FillSubstantiation runs, and AddSubstantiation throws on a missing key until then.
        /// </summary>
        private Dictionary<SubstantiationMethodType, string> _substantiationTypes = new Dictionary<SubstantiationMethodType, string>();

        public SimplePlanPosData()
        {
        }

        /// <summary>
        /// Reads the layout that Write produces, in the same order: the state as an int, then 13
        /// lists each preceded by an int count, then Substantiation, the header and ReadOnlyFields.
        /// Any change to one side must be made to the other.
        /// </summary>
        public SimplePlanPosData(Stream stream)
        {
            // The reader is not disposed, so the caller's stream stays open. Each child
            // constructor reads from the same stream, which must therefore be at the right
            // position after each count is read.
            BinaryReader binaryReader = new BinaryReader(stream);
            _state = (UnitState)binaryReader.ReadInt32();
            // A count of 0 leaves the list empty. The counts are read in a different order from
            // the field declarations, namely the order Write uses.
            int count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _planPreferenceCrossLinks.Add(new PlanPreferenceCrossLink(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _planPosPayments.Add(new PlanPosExecution(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _catalogOkvedCrossLinks.Add(new PlanPosCatalog(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _planQualifiers.Add(new PlanQualifier(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _positions.Add(new PlanningPosition(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _planDocuments.Add(new PlanDocument(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _planPosDelivery.Add(new PlanPosExecution(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _planProhibitions.Add(new PlanPosCrossLink(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _headAttribs.Add(new PlanHeadAttrib(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _purchasePlanCrossLinks.Add(new PlanPurchasePlanCrossLink(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _planSubstantiations.Add(new PlanSubstantiation(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _restrictionSection.Add(new PreferenseRequirement(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _candidateRequirements.Add(new CandidateRequirement(stream));
            }
            // These three replace the default instances set by the field initializers.
            Substantiation = new PriceSubstantiation(stream);
            _planPos = new SimplePlanPos(stream);
            ReadOnlyFields = new PlanReadOnlyFields(stream);
        }

        /// <summary>
        /// Writes the state, then each of the 13 lists as an int count followed by the items' own
        /// Write output, then Substantiation, the header and ReadOnlyFields. The grouped
        /// qualifiers, OriginalQualifiers and the type-name lookup are not written.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter binaryWriter = new BinaryWriter(stream);
            // The enum is stored as its int value, which the Stream constructor casts back.
            binaryWriter.Write((int)_state);
            binaryWriter.Write(_planPreferenceCrossLinks.Count);
            foreach (PlanPreferenceCrossLink planPreferenceCrossLink in _planPreferenceCrossLinks)
            {
                planPreferenceCrossLink.Write(stream);
            }
            binaryWriter.Write(_planPosPayments.Count);
            foreach (PlanPosExecution planPosPayment in _planPosPayments)
            {
                planPosPayment.Write(stream);
            }
            binaryWriter.Write(_catalogOkvedCrossLinks.Count);
            foreach (PlanPosCatalog catalogOkvedCrossLink in _catalogOkvedCrossLinks)
            {
                catalogOkvedCrossLink.Write(stream);
            }
            binaryWriter.Write(_planQualifiers.Count);
            foreach (PlanQualifier planQualifier in _planQualifiers)
            {
                planQualifier.Write(stream);
            }
            binaryWriter.Write(_positions.Count);
            foreach (PlanningPosition position in _positions)
            {
                position.Write(stream);
            }
            binaryWriter.Write(_planDocuments.Count);
            foreach (PlanDocument planDocument in _planDocuments)
            {
                planDocument.Write(stream);
            }
            binaryWriter.Write(_planPosDelivery.Count);
            foreach (PlanPosExecution item in _planPosDelivery)
            {
                item.Write(stream);
            }
            binaryWriter.Write(_planProhibitions.Count);
            foreach (PlanPosCrossLink planProhibition in _planProhibitions)
            {
                planProhibition.Write(stream);
            }
            binaryWriter.Write(_headAttribs.Count);
            foreach (PlanHeadAttrib headAttrib in _headAttribs)
            {
                headAttrib.Write(stream);
            }
            binaryWriter.Write(_purchasePlanCrossLinks.Count);
            foreach (PlanPurchasePlanCrossLink purchasePlanCrossLink in _purchasePlanCrossLinks)
            {
                purchasePlanCrossLink.Write(stream);
            }
            binaryWriter.Write(_planSubstantiations.Count);
            foreach (PlanSubstantiation planSubstantiation in _planSubstantiations)
            {
                planSubstantiation.Write(stream);
            }
            binaryWriter.Write(_restrictionSection.Count);
            foreach (PreferenseRequirement restriction in _restrictionSection)
            {
                restriction.Write(stream);
            }
            binaryWriter.Write(_candidateRequirements.Count);
            foreach (CandidateRequirement candidateRequirement in _candidateRequirements)
            {
                candidateRequirement.Write(stream);
            }
            // The order of these three must match the three assignments at the end of the Stream
            // constructor.
            Substantiation.Write(stream);
            _planPos.Write(stream);
            ReadOnlyFields.Write(stream);
        }

        /// <summary>
        /// New positions get negative temporary ids below every existing id. Example: ids 5, -2, -3
        /// give -4. Ids 5 and 7 give 4, which is not negative, so -1 is returned. No positions also
        /// gives -1.
        /// </summary>
        public int NextPositionId()
        {
            int nextId = (Positions.Count > 0) ? (Positions.Min((PlanningPosition p) => p.Id) - 1) : (-1);
            if (nextId < 0)
            {
                return nextId;
            }
            return -1;
        }

        /// <summary>
        /// Refreshes derived display data: the grouped qualifiers, optionally each position's
        /// SubPrice, then each method's position label and total, and finally each position's
        /// method names.
        /// </summary>
        public void UpdateData(bool withSubstantiation = true)
        {
            SetPlanQualifiersGroup();
            if (withSubstantiation)
            {
                SetSubstantiationdDataForPositions();
            }
            // For each method, the positions it covers are collected, positions marked deleted are
            // dropped, and the label and total are built from the positions that remain.
            foreach (SubstantiationMethod substantiationMethod in Substantiation.SubstantiationMethods)
            {
                substantiationMethod.PositionNames = string.Empty;
                List<int> poses = Substantiation.GetPositionByMethod(substantiationMethod);
                // Only ids that match a deleted position are removed. Ids with no matching
                // position stay in the list.
                poses.RemoveAll((int p) => Positions.Any((PlanningPosition pos) => pos.Id == p && pos.IsDeleted));
                // More than one position gives a label with the count. Exactly one gives that
                // position's Name. None leaves the label empty, as set just above.
                if (poses.Count > 1)
                {
                    substantiationMethod.PositionNames = $"{poses.Count} объектов закупки";
                }
                else if (poses.Count == 1)
                {
                    // First needs the single remaining id to belong to a position in _positions,
                    // otherwise it throws.
                    substantiationMethod.PositionNames = _positions.First((PlanningPosition p) => p.Id == poses[0]).Name;
                }
                // The total is rebuilt from zero each time, so repeated calls do not add up.
                substantiationMethod.TotalSum = 0m;
                foreach (PlanningPosition item in Positions.Where((PlanningPosition p) => poses.Contains(p.Id)))
                {
                    // Each position adds its main price for this method times its quantity,
                    // rounded to two places. A missing price or quantity counts as 0. Example:
                    // price 12.5 and quantity 2 add 25.00.
                    substantiationMethod.TotalSum += MathUtils.Round(Substantiation.CalculateMainPrice(item.Id, substantiationMethod).GetValueOrDefault() * item.Quantity.GetValueOrDefault(), 2);
                }
            }
            foreach (PlanningPosition position in Positions)
            {
                // With the flag false, all linked methods are taken. Several give a count label,
                // one gives that method's MethodTypeName, and no matching method gives an empty
                // string.
                List<int> allMethods = Substantiation.GetMethodByPlanPosition(position.Id, false);
                position.SubstantiationName = ((allMethods.Count > 1) ? $"{allMethods.Count} методов обоснования НМЦ" : (Substantiation.SubstantiationMethods.FirstOrDefault((SubstantiationMethod p) => p.Id == allMethods.FirstOrDefault())?.MethodTypeName ?? string.Empty));
                // Same rule with the flag set to true, which fills MainSubstantiationName.
                List<int> usedMethods = Substantiation.GetMethodByPlanPosition(position.Id, true);
                position.MainSubstantiationName = ((usedMethods.Count > 1) ? $"{usedMethods.Count} методов обоснования НМЦ" : (Substantiation.SubstantiationMethods.FirstOrDefault((SubstantiationMethod p) => p.Id == usedMethods.FirstOrDefault())?.MethodTypeName ?? string.Empty));
            }
        }

        public void ApplySubstantiation(bool applySubstantiationPrice)
        {
        }

        public string GetPathTypeName()
        {
            return string.Empty;
        }

        public IEnumerable<Position> GetPositions()
        {
            return new List<Position>();
        }

        /// <summary>
        /// Sets every position's year range from the header's current year to the contract end
        /// year. Outside drug purchases it then folds the yearly plan into that range and, where
        /// allowed, re-spreads sums by year.
        /// </summary>
        public void UpdateTradeOrEndContractDate()
        {
            int startYear = _planPos.CurrentYear;
            // Without a contract end date the range has one year only, so MoveYearPlanTo puts
            // everything into the current year.
            int endYear = _planPos.EndContract?.Year ?? _planPos.CurrentYear;
            foreach (PlanningPosition position in Positions)
            {
                position.StartYear = startYear;
                position.EndYear = endYear;
            }
            // Drug purchases keep their yearly quantities as they are.
            if (!PlanPos.DrugPurchase)
            {
                MoveYearPlanTo(startYear, endYear);
                CalculatePositionSymByYear();
            }
        }

        /// <summary>
        /// Folds yearly amounts that lie beyond the contract end into the last year still inside
        /// it. Quantities are summed and an average price is set, or a lump sum when amounts are
        /// not numeric. The current year is left as it is when the range spans one or more years.
        /// </summary>
        private void MoveYearPlanTo(int startYear, int endYear)
        {
            bool hasNumericAmount = _planPos.HasNumericAmount;
            foreach (PlanningPosition position in Positions)
            {
                // A contract ending in the current year, or earlier, moves everything into the
                // current year.
                if (startYear >= endYear)
                {
                    position.SetAllQuantityToCurrentYear();
                    continue;
                }
                // Contract ends next year: first, second and later years are merged into the first
                // year, and the second year and later years are set to zero.
                if (endYear - startYear == 1)
                {
                    // Example with numeric amounts: first year quantity 2 and sum 100, second year
                    // quantity 3 and sum 200 give quantity 5, sum 300 and an average of 60.
                    // Without numeric amounts the quantity is 1 and the price is the whole sum of
                    // 300.
                    decimal quantity = hasNumericAmount ? (position.FirstYearQuantity + position.SecondYearQuantity + position.NextYearsQuantity) : 1m;
                    decimal sum = position.FirstYearSum + position.SecondYearSum + position.NextYearsSum;
                    // A quantity of 0 is divided as 1, so there is no division by zero. The
                    // average is rounded to two places.
                    decimal averagePrice = hasNumericAmount ? MathUtils.Round(sum / ((quantity > 0m) ? quantity : 1m), 2) : sum;
                    // An average that is zero or negative falls back to the position's own Price,
                    // or to 0 when that is null.
                    decimal value = (averagePrice > 0m) ? averagePrice : (position.Price ?? 0m);
                    position.SetFirstYear(quantity, value, null);
                    position.SetSecondYear(0m, null, null);
                    position.SetNextYears(0m, null, null);
                }
                else if (endYear - startYear == 2)
                {
                    // Contract ends in the year after next: the second year and later years are
                    // merged into the second year. The first year is kept.
                    decimal quantity = hasNumericAmount ? (position.SecondYearQuantity + position.NextYearsQuantity) : 1m;
                    decimal sum = position.SecondYearSum + position.NextYearsSum;
                    decimal averagePrice = hasNumericAmount ? MathUtils.Round(sum / ((quantity > 0m) ? quantity : 1m), 2) : sum;
                    decimal value = (averagePrice > 0m) ? averagePrice : (position.Price ?? 0m);
                    position.SetSecondYear(quantity, value, null);
                    position.SetNextYears(0m, null, null);
                }
                else if (endYear - startYear >= 3)
                {
                    // Three or more years: only the later-years bucket is reset. With numeric
                    // amounts its quantity stays and the position's Price is used. Otherwise the
                    // quantity is 1 and the price is the later-years sum.
                    decimal quantity = hasNumericAmount ? position.NextYearsQuantity : 1m;
                    decimal? price = (hasNumericAmount ? position.Price : new decimal?(position.NextYearsSum));
                    // A missing or non-positive value falls back to the position's Price, which
                    // may itself be null.
                    decimal? valuePrice = ((price.GetValueOrDefault() > 0m && price.HasValue) ? price : position.Price);
                    position.SetNextYears(quantity, valuePrice, null);
                }
            }
        }

        /// <summary>
        /// Spreads the qualifier sums over the plan years and writes them into the positions as
        /// fractional quantities, so the yearly quantities add up to the share of the total.
        /// </summary>
        public void CalculatePositionSymByYear()
        {
            // Total over all non-deleted qualifiers. The guard below requires it to be positive,
            // which keeps the divisions further down away from zero.
            decimal Summ = _planQualifiers.Where((PlanQualifier p) => !p.IsDeleted).Sum((PlanQualifier r) => r.Summ);
            if (CanCalculatePositionSymByYear())
            {
                // Only qualifiers with a positive sum are grouped by year. Zero or negative rows
                // still count in the total above, but they have no year bucket.
                List<YearPart<int, decimal>> list = _planQualifiers.Where((PlanQualifier qualifier) => !qualifier.IsDeleted && qualifier.Summ > 0m).GroupBy((PlanQualifier qualifier) => qualifier.Year).Select(delegate (IGrouping<int, PlanQualifier> qualifierYear)
                {
                    return new YearPart<int, decimal>(qualifierYear.Key, qualifierYear.Sum((PlanQualifier q) => q.Summ));
                }).ToList();
                // The loop writes to every position in Positions, deleted ones included. The guard
                // has checked that exactly one non-deleted position exists and that it has
                // quantity 1.
                foreach (PlanningPosition position in Positions)
                {
                    // The current-year bucket also takes any earlier years. Example: CurrentYear
                    // Y, total 1000, Y has 600 and Y+1 has 400. Current gets quantity 0.6 and sum
                    // 600, first year gets 0.4 and 400, and the rest get 0.
                    decimal currentYearSum = list.Where((YearPart<int, decimal> q) => q.Year <= PlanPos.CurrentYear).Sum((YearPart<int, decimal> p) => p.Part);
                    decimal firstYearSum = list.Where((YearPart<int, decimal> q) => q.Year == PlanPos.CurrentYear + 1).Sum((YearPart<int, decimal> p) => p.Part);
                    decimal secondYearSum = list.Where((YearPart<int, decimal> q) => q.Year == PlanPos.CurrentYear + 2).Sum((YearPart<int, decimal> p) => p.Part);
                    decimal nextYearsSum = list.Where((YearPart<int, decimal> q) => q.Year >= PlanPos.CurrentYear + 3).Sum((YearPart<int, decimal> p) => p.Part);
                    // The sum is passed twice: once as the year's sum and once as the third
                    // argument of the setter.
                    position.SetCurrentYear(currentYearSum / Summ, currentYearSum, currentYearSum);
                    position.SetFirstYear(firstYearSum / Summ, firstYearSum, firstYearSum);
                    position.SetSecondYear(secondYearSum / Summ, secondYearSum, secondYearSum);
                    position.SetNextYears(nextYearsSum / Summ, nextYearsSum, nextYearsSum);
                    // Totals are read back from PlanningByYears after the four year setters, so
                    // the setters must run first.
                    position.Quantity = position.PlanningByYears.TotalQuantity;
                    position.Summ = position.PlanningByYears.TotalSum;
                    position.Price = position.PlanningByYears.AvgPrice;
                }
            }
        }

        /// <summary>
        /// Single-position variant of the spread above. It passes the position to the guard, so
        /// the guard applies the per-position rules.
        /// </summary>
        public void CalculatePositionSymByYear(PlanningPosition position)
        {
            // The total uses all non-deleted qualifiers, and the guard below requires it to be
            // positive before anything is divided by it.
            decimal Summ = _planQualifiers.Where((PlanQualifier p) => !p.IsDeleted).Sum((PlanQualifier r) => r.Summ);
            // The position branch of the guard checks the total, the drug flag, the delivery kind
            // and that at most one position is not deleted. It does not read any field of the
            // argument.
            if (CanCalculatePositionSymByYear(position))
            {
                List<YearPart<int, decimal>> list = _planQualifiers.Where((PlanQualifier qualifier) => !qualifier.IsDeleted && qualifier.Summ > 0m).GroupBy((PlanQualifier qualifier) => qualifier.Year).Select(delegate (IGrouping<int, PlanQualifier> qualifierYear)
                {
                    return new YearPart<int, decimal>(qualifierYear.Key, qualifierYear.Sum((PlanQualifier q) => q.Summ));
                }).ToList();
                // Bucket rule and example are the same as in the parameterless overload. Only the
                // given position is updated.
                decimal currentYearSum = list.Where((YearPart<int, decimal> q) => q.Year <= PlanPos.CurrentYear).Sum((YearPart<int, decimal> p) => p.Part);
                decimal firstYearSum = list.Where((YearPart<int, decimal> q) => q.Year == PlanPos.CurrentYear + 1).Sum((YearPart<int, decimal> p) => p.Part);
                decimal secondYearSum = list.Where((YearPart<int, decimal> q) => q.Year == PlanPos.CurrentYear + 2).Sum((YearPart<int, decimal> p) => p.Part);
                decimal nextYearsSum = list.Where((YearPart<int, decimal> q) => q.Year >= PlanPos.CurrentYear + 3).Sum((YearPart<int, decimal> p) => p.Part);
                position.SetCurrentYear(currentYearSum / Summ, currentYearSum, currentYearSum);
                position.SetFirstYear(firstYearSum / Summ, firstYearSum, firstYearSum);
                position.SetSecondYear(secondYearSum / Summ, secondYearSum, secondYearSum);
                position.SetNextYears(nextYearsSum / Summ, nextYearsSum, nextYearsSum);
                position.Quantity = position.PlanningByYears.TotalQuantity;
                position.Summ = position.PlanningByYears.TotalSum;
                position.Price = position.PlanningByYears.AvgPrice;
            }
        }

        /// <summary>
        /// Decides whether the qualifier-based year spread may run. With no argument it needs one
        /// non-deleted position of quantity 1; with an argument it needs at most one non-deleted
        /// position.
        /// </summary>
        public bool CanCalculatePositionSymByYear(PlanningPosition position = null)
        {
            // Outside the setting checked by SystemUUID.IsValdarixRepublic the spread never runs.
            if (!SystemUUID.IsValdarixRepublic)
            {
                return false;
            }
            decimal Summ = _planQualifiers.Where((PlanQualifier p) => !p.IsDeleted).Sum((PlanQualifier r) => r.Summ);
            if (position == null)
            {
                // Both branches need a positive qualifier total and a header that is not a drug
                // purchase.
                if (Summ > 0m && !PlanPos.DrugPurchase)
                {
                    int? deliveryWorks = PlanPos.DeliveryWorks;
                    // DeliveryWorks must be 1 or 2. A null value fails both comparisons, and so
                    // does more than one non-deleted position.
                    if ((deliveryWorks == 1 || deliveryWorks == 2) && Positions.Count((PlanningPosition p) => !p.IsDeleted) == 1)
                    {
                        // A null Quantity makes the comparison false, so that position blocks the
                        // spread.
                        return Positions.All((PlanningPosition p) => p.IsDeleted || (p.Quantity - 1m) == 0m);
                    }
                }
                return false;
            }
            // The position branch also accepts zero non-deleted positions.
            if (Summ > 0m && !PlanPos.DrugPurchase && Positions.Count((PlanningPosition p) => !p.IsDeleted) <= 1)
            {
                int? deliveryWorks = PlanPos.DeliveryWorks;
                return deliveryWorks == 1 || deliveryWorks == 2;
            }
            return false;
        }

        /// <summary>
        /// Sets the numeric-amount flag on the header and every position, and marks each year plan
        /// Modified. Turning the flag off also gives every position quantity 1 and a sum equal to
        /// its Price, or 0.
        /// </summary>
        public void SetHasNumericAmoun(bool hasNumericAmount, bool detailsInYearPainting)
        {
            int completeQuantity = 1;
            PlanPos.HasNumericAmount = hasNumericAmount;
            foreach (PlanningPosition position in _positions)
            {
                position.HasNumericAmount = hasNumericAmount;
                // The year plan is marked Modified whichever way the flag is set, so it is saved
                // even when nothing else changed.
                position.PlanningByYears.RowState = DataRowState.Modified;
            }
            // Turning numeric amounts on keeps the existing quantities.
            if (hasNumericAmount)
            {
                return;
            }
            foreach (PlanningPosition position in _positions)
            {
                position.Quantity = completeQuantity;
                position.Summ = position.Price.GetValueOrDefault();
                // detailsInYearPainting chooses between clearing the numeric detail in the year
                // plan and moving everything into the current year.
                if (detailsInYearPainting)
                {
                    position.PlanningByYears.SetHasNumericAmoun(false);
                }
                else
                {
                    position.SetAllQuantityToCurrentYear();
                }
            }
        }

        /// <summary>
        /// Merges method type names from info into the local lookup and adds a deleted placeholder
        /// record for each known type that has no record yet. It then rebuilds each record's list
        /// of allowed foundation texts from info.
        /// </summary>
        public void FillSubstantiation(PlanningInfo info)
        {
            // The first name seen for a type is kept. Later calls with other names for the same
            // type do not overwrite it.
            foreach (KeyValuePair<SubstantiationMethodType, string> item in info.SubstantiationMethodTypes.Where((KeyValuePair<SubstantiationMethodType, string> type) => !_substantiationTypes.ContainsKey(type.Key)))
            {
                _substantiationTypes.Add(item.Key, item.Value);
            }
            // The filter runs lazily while the loop adds to PlanSubstantiations, not to
            // _substantiationTypes, which is the collection being enumerated.
            foreach (KeyValuePair<SubstantiationMethodType, string> missingType in _substantiationTypes.Where((KeyValuePair<SubstantiationMethodType, string> type) => PlanSubstantiations.All((PlanSubstantiation p) => p.Type != type.Key)))
            {
                // Placeholders have Id -1 and RowState Deleted, so they count as absent until
                // AddSubstantiation revives them. The Different type gets an empty name.
                PlanSubstantiations.Add(new PlanSubstantiation
                {
                    Id = -1,
                    Type = missingType.Key,
                    ParentId = PlanPos.PlanPosId,
                    Name = ((missingType.Key == SubstantiationMethodType.Different) ? string.Empty : missingType.Value),
                    RowState = DataRowState.Deleted
                });
            }
            // Foundations is created when null and cleared, then filled with the names from info
            // for the record's type.
            foreach (PlanSubstantiation planSubstantiation in PlanSubstantiations)
            {
                (planSubstantiation.Foundations = planSubstantiation.Foundations ?? new List<string>()).Clear();
                planSubstantiation.Foundations.AddRange(info.SubstantiationFoundations.Where((SubstantiationFoundation p) => p.MethodType == planSubstantiation.Type).Select(x => x.Name));
                // A stored FoundationText that is not on a non-empty list is added, so the current
                // choice stays selectable. With an empty list nothing is added.
                if (planSubstantiation.Foundations.Any() && !string.IsNullOrEmpty(planSubstantiation.FoundationText) && !planSubstantiation.Foundations.Contains(planSubstantiation.FoundationText))
                {
                    planSubstantiation.Foundations.Add(planSubstantiation.FoundationText);
                }
            }
        }

        /// <summary>
        /// With except false it deletes the record of the given type; with except true it deletes
        /// every record of the other types. Texts and selection are cleared before Delete.
        /// </summary>
        private void DeleteSubstantiation(SubstantiationMethodType type, bool except = false)
        {
            foreach (PlanSubstantiation item in PlanSubstantiations.Where((PlanSubstantiation p) => (!except && p.Type == type) || (except && p.Type != type)))
            {
                item.FoundationText = string.Empty;
                item.InabilityFoundationText = string.Empty;
                item.IsSelected = false;
                item.Delete();
            }
        }

        /// <summary>
        /// Returns the record for the type, creating it or reviving a deleted one. A new record
        /// takes its name from _substantiationTypes, so FillSubstantiation must have supplied that
        /// type first.
        /// </summary>
        private PlanSubstantiation AddSubstantiation(SubstantiationMethodType type)
        {
            // Looks at records in any row state, so placeholders from FillSubstantiation are found
            // rather than duplicated.
            PlanSubstantiation planSubstantiation = PlanSubstantiations.FirstOrDefault((PlanSubstantiation p) => p.Type == type);
            if (planSubstantiation == null)
            {
                planSubstantiation = new PlanSubstantiation
                {
                    Id = -1,
                    Type = type,
                    ParentId = PlanPos.PlanPosId,
                    Name = _substantiationTypes[type]
                };
                PlanSubstantiations.Add(planSubstantiation);
            }
            else if (planSubstantiation.RowState == DataRowState.Deleted)
            {
                // Changed moves a deleted record back to a live state and keeps its Id and texts.
                planSubstantiation.Changed();
            }
            return planSubstantiation;
        }

        /// <summary>
        /// With the flag set, only the Different method is kept and selected. Otherwise Different
        /// is deleted, every other known type is added, and the drug flag decides the final set.
        /// </summary>
        public void SetSubstantiationMethod(bool substantiationMethodNotCheck)
        {
            // A null list is replaced with an empty one before any lookups.
            PlanSubstantiations = PlanSubstantiations ?? new List<PlanSubstantiation>();
            if (substantiationMethodNotCheck)
            {
                DeleteSubstantiation(SubstantiationMethodType.Different, except: true);
                AddSubstantiation(SubstantiationMethodType.Different).IsSelected = true;
                return;
            }
            // After this branch a drug purchase keeps only DrugPurchase, selected. Any other plan
            // keeps every type except DrugPurchase and Different.
            DeleteSubstantiation(SubstantiationMethodType.Different);
            foreach (KeyValuePair<SubstantiationMethodType, string> item in _substantiationTypes.Where((KeyValuePair<SubstantiationMethodType, string> p) => p.Key != SubstantiationMethodType.Different))
            {
                AddSubstantiation(item.Key);
            }
            if (PlanPos.DrugPurchase)
            {
                SetDrugSubstantiation();
            }
            else
            {
                ResetDrugSubstantiation();
            }
        }

        /// <summary>
        /// Deletes the DrugPurchase record and makes sure every other type except Different exists.
        /// </summary>
        public void ResetDrugSubstantiation()
        {
            DeleteSubstantiation(SubstantiationMethodType.DrugPurchase);
            foreach (KeyValuePair<SubstantiationMethodType, string> item in _substantiationTypes.Where((KeyValuePair<SubstantiationMethodType, string> p) => p.Key != SubstantiationMethodType.DrugPurchase && p.Key != SubstantiationMethodType.Different))
            {
                AddSubstantiation(item.Key);
            }
        }

        /// <summary>
        /// Keeps only the DrugPurchase record, revived or created, and selects it.
        /// </summary>
        public void SetDrugSubstantiation()
        {
            DeleteSubstantiation(SubstantiationMethodType.DrugPurchase, except: true);
            AddSubstantiation(SubstantiationMethodType.DrugPurchase).IsSelected = true;
        }

        /// <summary>
        /// Deletes every record, but only when at least one is still live. An empty list, or one
        /// where all records are deleted, is left as it is.
        /// </summary>
        public void RestSubstantiationMethod()
        {
            if (PlanSubstantiations != null && !PlanSubstantiations.All((PlanSubstantiation p) => p.RowState == DataRowState.Deleted))
            {
                foreach (PlanSubstantiation planSubstantiation in PlanSubstantiations)
                {
                    planSubstantiation.Delete();
                }
            }
        }

        /// <summary>
        /// Under SystemUUID.IsRalrolioKrai, spaces and dots are trimmed from both ends, for example
        /// "Name. " becomes "Name". Otherwise only whitespace is trimmed. A null name throws.
        /// </summary>
        public static string CorrectName(string name)
        {
            if (SystemUUID.IsRalrolioKrai)
            {
                return name.Trim(' ', '.');
            }
            return name.Trim();
        }

        /// <summary>
        /// Returns an error message when the methods to delete may not be removed, and an empty
        /// string when deletion is allowed. The medical-device rule is checked before the drug
        /// rule.
        /// </summary>
        public string AllowDeleteSubstantiations(List<SubstantiationMethod> methods)
        {
            if (Positions?.Any((PlanningPosition p) => p.HasMedicalDevice && !p.IsDeleted) == true && methods.Any((SubstantiationMethod p) => p.MethodType == SubstantiationMethodType.DifferentMedicalDevice))
            {
                return "Для одной или нескольких позиций указан вид мед.изделия, для таких позиций удаление связки с обоснованием НМЦ по иному методу (Метод в соответствии с ч.22 ст.22 44-ФЗ) запрещено.";
            }
            if (PlanPos.DrugPurchase && methods.Any((SubstantiationMethod p) => p.MethodType == SubstantiationMethodType.DrugPurchase))
            {
                return "Для строк плана-графика на закупку лекарственных средств удаление метода выбранного типа запрещено.";
            }
            return string.Empty;
        }

        /// <summary>
        /// Only non-deleted rows are zeroed, so deleted rows keep the value they are saved with.
        /// </summary>
        public void ResetUnFundingSumm()
        {
            foreach (PlanQualifier planQualifier in _planQualifiers.Where((PlanQualifier p) => p.State != UnitState.Deleted))
            {
                planQualifier.UnFundingSumm = default(decimal);
            }
        }

        /// <summary>
        /// Codes of 20 or more characters on both sides are compared by their first 20 characters,
        /// and otherwise in full. Example: two 23-character codes that differ only in the last
        /// three characters are equal here. A null argument throws.
        /// </summary>
        public static bool EqualsKBK(string codeA, string codeB)
        {
            if (codeA.Length >= 20 && codeB.Length >= 20)
            {
                return codeA.Substring(0, 20).Equals(codeB.Substring(0, 20));
            }
            return codeA.Equals(codeB);
        }

        /// <summary>
        /// Null on either side gives false. Apart from the code rule of the string overload, the
        /// years must also match, so rows with the same code prefix in different years are
        /// different groups.
        /// </summary>
        public static bool EqualsKBK(PlanQualifier codeA, PlanQualifier codeB)
        {
            if (codeA == null || codeB == null)
            {
                return false;
            }
            if (((codeA.Code.Length >= 20 && codeB.Code.Length >= 20) ? codeA.Code.Substring(0, 20).Equals(codeB.Code.Substring(0, 20)) : codeA.Code.Equals(codeB.Code)) && codeA.Year == codeB.Year)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first 20 characters, or the whole code when it is shorter.
        /// </summary>
        public static string GetKBK(string code)
        {
            if (code.Length < 20)
            {
                return code;
            }
            return code.Substring(0, 20);
        }

        /// <summary>
        /// Returns characters 20 to 22. Codes shorter than 23 characters give "000", the same value
        /// that marks a group-level row.
        /// </summary>
        public static string GetKosgu(string code)
        {
            if (code.Length < 23)
            {
                return "000";
            }
            return code.Substring(20, 3);
        }

        /// <summary>
        /// Rebuilds the grouped list from non-deleted qualifiers: rows with the same code prefix
        /// and year are merged, and their Summ and UnFundingSumm are added together.
        /// </summary>
        private void SetPlanQualifiersGroup()
        {
            // Clearing first makes the rebuild repeatable, so the methods that call it after each
            // edit do not double the sums.
            _planQualifiersGroup.Clear();
            foreach (PlanQualifier item in _planQualifiers.Where((PlanQualifier p) => p.State != UnitState.Deleted))
            {
                // Group entries already carry the 20-character prefix plus "000", so EqualsKBK
                // compares only the prefix and the year against each row.
                PlanQualifier planQualifier = _planQualifiersGroup.FirstOrDefault((PlanQualifier p) => EqualsKBK(p, item));
                if (planQualifier == null)
                {
                    // The group entry takes its Id and budget fields from the first row found.
                    // Codes of 20 or more characters are cut to the prefix and end in "000";
                    // shorter codes stay as they are.
                    _planQualifiersGroup.Add(new PlanQualifier
                    {
                        Id = item.Id,
                        TypeBudget = item.TypeBudget,
                        TypeBudgetText = item.TypeBudgetText,
                        NationalProjectId = item.NationalProjectId,
                        NationalProject = item.NationalProject,
                        Code = ((item.Code.Length >= 20) ? (GetKBK(item.Code) + "000") : item.Code),
                        Year = item.Year,
                        Summ = item.Summ,
                        UnFundingSumm = item.UnFundingSumm
                    });
                    continue;
                }
                planQualifier.Summ += item.Summ;
                planQualifier.UnFundingSumm += item.UnFundingSumm;
            }
        }

        /// <summary>
        /// Keeps the old code's three detail characters and puts the new code's prefix in front of
        /// them. Example: a new prefix with an old detail part 123 gives the new prefix followed by
        /// 123. A new code shorter than 20 characters is used whole.
        /// </summary>
        public string ChangeKBK(string code, string newCode)
        {
            return GetKBK(newCode) + GetKosgu(code);
        }

        /// <summary>
        /// Adds up the detail rows of a group: non-deleted rows with the same prefix and year,
        /// excluding rows whose detail part is "000".
        /// </summary>
        public decimal GetQualifierGroupSum(PlanQualifier source)
        {
            return _planQualifiers.Where(delegate (PlanQualifier p)
            {
                if (p.State != UnitState.Deleted && EqualsKBK(p, source))
                {
                    return GetKosgu(p.Code) != "000";
                }
                return false;
            }).Sum((PlanQualifier p) => p.Summ);
        }

        /// <summary>
        /// With byGroup, a whole group of rows is replaced by copies under the new code prefix,
        /// year and budget data, plus a "000" row for any remaining amount. Otherwise one row is
        /// swapped for another.
        /// </summary>
        public void ReplaceQualifier(PlanQualifier source, PlanQualifier qualifier, bool byGroup)
        {
            if (byGroup)
            {
                // The detail rows are copied before the old rows change state. Once marked Deleted
                // they would no longer pass the state filter.
                List<PlanQualifier> list = (from p in _planQualifiers
                    where p.State != UnitState.Deleted && EqualsKBK(p, source) && GetKosgu(p.Code) != "000"
                    select p).Select(delegate (PlanQualifier item)
                {
                    return new PlanQualifier
                    {
                        PlanPosId = PlanPos.PlanPosId,
                        Code = ChangeKBK(item.Code, qualifier.Code),
                        Year = qualifier.Year,
                        TypeBudget = qualifier.TypeBudget,
                        TypeBudgetText = qualifier.TypeBudgetText,
                        NationalProjectId = qualifier.NationalProjectId,
                        NationalProject = qualifier.NationalProject,
                        CodeDop = item.CodeDop,
                        Summ = item.Summ,
                        State = UnitState.Added
                    };
                }).ToList();
                // Every row of the old group is matched here, whatever its state. Rows that were
                // never saved (Added) are set to Undefined and removed below; saved rows are
                // marked Deleted so the deletion can be stored.
                foreach (PlanQualifier existing in _planQualifiers.Where((PlanQualifier p) => EqualsKBK(p, source)))
                {
                    existing.State = ((existing.State == UnitState.Added) ? UnitState.Undefined : UnitState.Deleted);
                }
                _planQualifiers.RemoveAll((PlanQualifier p) => p.State == UnitState.Undefined);
                // Example: details of 300 and 200 with a new group sum of 800 leave a remainder of
                // 300 for the "000" row. A group sum of 400 leaves -100, and no row is added.
                decimal remainder = qualifier.Summ - list.Sum((PlanQualifier p) => p.Summ);
                // When the group sum is 0, a "000" row is added even though the remainder is not
                // positive, and it carries that remainder.
                if (remainder > 0m || qualifier.Summ == 0m)
                {
                    list.Add(new PlanQualifier
                    {
                        PlanPosId = PlanPos.PlanPosId,
                        Code = ((qualifier.Code.Length >= 20) ? (GetKBK(qualifier.Code) + "000") : qualifier.Code),
                        Year = qualifier.Year,
                        TypeBudget = qualifier.TypeBudget,
                        TypeBudgetText = qualifier.TypeBudgetText,
                        NationalProjectId = qualifier.NationalProjectId,
                        NationalProject = qualifier.NationalProject,
                        Summ = remainder,
                        State = UnitState.Added
                    });
                }
                _planQualifiers.AddRange(list);
                SetPlanQualifiersGroup();
            }
            else
            {
                // A saved row is marked deleted, while a row added in this session is simply taken
                // out of the list.
                if (source.State != UnitState.Added)
                {
                    source.Delete();
                }
                else
                {
                    _planQualifiers.Remove(source);
                }
                // The given instance itself is added, not a copy.
                qualifier.State = UnitState.Added;
                _planQualifiers.Add(qualifier);
            }
        }

        /// <summary>
        /// With byGroup, a single "000" row is added for the new code prefix and the group view is
        /// rebuilt. Otherwise the given instance is added as it is.
        /// </summary>
        public void AddQualifier(PlanQualifier qualifier, bool byGroup)
        {
            if (byGroup)
            {
                _planQualifiers.Add(new PlanQualifier
                {
                    PlanPosId = PlanPos.PlanPosId,
                    Code = ((qualifier.Code.Length >= 20) ? (GetKBK(qualifier.Code) + "000") : qualifier.Code),
                    Year = qualifier.Year,
                    TypeBudget = qualifier.TypeBudget,
                    TypeBudgetText = qualifier.TypeBudgetText,
                    NationalProjectId = qualifier.NationalProjectId,
                    NationalProject = qualifier.NationalProject,
                    Summ = qualifier.Summ,
                    State = UnitState.Added
                });
                SetPlanQualifiersGroup();
            }
            else
            {
                qualifier.State = UnitState.Added;
                _planQualifiers.Add(qualifier);
            }
        }

        public void DeleteQualifier(PlanQualifier qualifier, bool byGroup)
        {
            if (byGroup)
            {
                // Matches every row with the same prefix and year. Unsaved rows are removed, saved
                // ones are marked Deleted, and then the group view is rebuilt.
                foreach (PlanQualifier item in _planQualifiers.Where((PlanQualifier p) => EqualsKBK(p, qualifier)))
                {
                    item.State = ((item.State == UnitState.Added) ? UnitState.Undefined : UnitState.Deleted);
                }
                _planQualifiers.RemoveAll((PlanQualifier p) => p.State == UnitState.Undefined);
                SetPlanQualifiersGroup();
            }
            else if (qualifier.State == UnitState.Added)
            {
                // A row that was never saved is removed from the list instead of being marked
                // Deleted.
                _planQualifiers.Remove(qualifier);
            }
            else
            {
                qualifier.Delete();
            }
        }

        /// <summary>
        /// With byGroup, a group is copied into the next free year. Without it, one row is copied
        /// into the same year with a temporary Id.
        /// </summary>
        public void CopyQualifier(PlanQualifier qualifier, bool byGroup)
        {
            if (byGroup)
            {
                // With no live rows for the code prefix, the copy goes into the current calendar
                // year.
                int year = DateTime.Now.Year;
                if (_planQualifiers.Any((PlanQualifier p) => p.State != UnitState.Deleted && EqualsKBK(p.Code, qualifier.Code)))
                {
                    // The target year is one past the highest year of any live row with the same
                    // prefix. Example: groups in years Y and Y+1, copying Y gives Y+2.
                    year = _planQualifiers.Where((PlanQualifier p) => p.State != UnitState.Deleted && EqualsKBK(p.Code, qualifier.Code)).Max((PlanQualifier p) => p.Year) + 1;
                }
                // Copies every live row of the source group, detail and "000" rows alike, as Added
                // rows with Id -1 in the target year.
                List<PlanQualifier> collection = (from p in _planQualifiers
                        where p.State != UnitState.Deleted && EqualsKBK(p, qualifier)
                        select p).Select(delegate (PlanQualifier source)
                        {
                            return new PlanQualifier
                            {
                                PlanPosId = source.PlanPosId,
                                Code = source.Code,
                                CodeDop = source.CodeDop,
                                Summ = source.Summ,
                                TypeBudget = source.TypeBudget,
                                TypeBudgetText = source.TypeBudgetText,
                                UnFundingSumm = source.UnFundingSumm,
                                State = UnitState.Added,
                                Id = -1,
                                Year = year
                            };
                        })
                    .ToList();
                _planQualifiers.AddRange(collection);
                SetPlanQualifiersGroup();
                return;
            }
            // The copy keeps the source year, so it falls into the same group as the source.
            PlanQualifier item = qualifier.GetCopy(UnitState.Added);
            item.Id = -1;
            _planQualifiers.Add(item);
        }

        /// <summary>
        /// Resets all change tracking, then also calls ApplyChanges on every planning position,
        /// which SetUnchanged alone does not do.
        /// </summary>
        public void ApplyChanges()
        {
            SetUnchanged();
            foreach (PlanningPosition item in _positions)
            {
                item.ApplyChanges();
            }
        }

        /// <summary>
        /// Call after PlanPos.DrugPurchase has been set: true converts the positions to a drug
        /// purchase, and false converts them back.
        /// </summary>
        public void DrugPurchaseCovert()
        {
            if (PlanPos.DrugPurchase)
            {
                SetDrugPurchase();
            }
            else
            {
                ResetDrugPurchase();
            }
        }

        /// <summary>
        /// Clears drug data from every position, then re-spreads the years, which now runs because
        /// the plan is no longer a drug purchase, and resets the substantiation methods.
        /// </summary>
        private void ResetDrugPurchase()
        {
            foreach (PlanningPosition position in Positions)
            {
                // The position's cache is filled before the drug fields are cleared.
                position.InternalCache(fillFromCache: true, this);
                position.Medications.Clear();
                position.MustSpecifyDrugPackage = false;
                position.SpecifyDrugPackageReason = string.Empty;
                position.IsJnvlp = null;
                position.DrugPurchase = false;
                position.PackagePrice = null;
                position.MnnId = null;
                position.MnnName = string.Empty;
                position.MnnDrugCode = string.Empty;
                position.Okveds.Clear();
                if (position.Okveds.Count > 1)
                {
                    position.ReplaseOkpd(position.Okpd);
                }
                position.ClearDrugChangeReasonInfo();
                position.FillReferencePriceInterval(null);
            }
            // Runs after the positions are cleared, and relies on PlanPos.DrugPurchase already
            // being false so that MoveYearPlanTo and the year spread take place.
            UpdateTradeOrEndContractDate();
            // Under SystemUUID.IsValdarixRepublic the substantiation object reworks the positions
            // itself; otherwise the records are reset through ResetDrugSubstantiation.
            if (SystemUUID.IsValdarixRepublic)
            {
                Substantiation.ResetDrugPurchase(Positions.Cast<ISubstantiationPosition>().ToList());
            }
            else
            {
                ResetDrugSubstantiation();
            }
        }

        /// <summary>
        /// Converts every position to a drug purchase: it lines up Name with MnnName, clears
        /// characteristics and other goods data, makes sure a base medication exists, and then
        /// switches the substantiation methods.
        /// </summary>
        private void SetDrugPurchase()
        {
            foreach (PlanningPosition position in Positions)
            {
                // An existing MnnName overwrites Name; otherwise Name is copied into MnnName, so
                // both match afterwards.
                if (!string.IsNullOrEmpty(position.MnnName))
                {
                    position.Name = position.MnnName;
                }
                else
                {
                    position.MnnName = position.Name;
                }
                position.MnnId = null;
                position.Characteristics.Clear();
                position.HasDeletedCharacteristic = true;
                position.AddCharacteristicInfoReason = string.Empty;
                position.TruId = null;
                position.TruCode = string.Empty;
                position.MedicalDevice.Fill(null);
                // Runs with fillFromCache false after clearing, and the call at the end of the
                // loop body runs with true.
                position.InternalCache(fillFromCache: false, this);
                // A position without medication gets one new base drug built from its own name,
                // dosage, unit and yearly quantities.
                if (!position.HasMedication)
                {
                    // A temporary Id below every existing one and below -1. Example: existing ids
                    // -1 and -3 give -4; an id of 5 alone gives -2; no medications give -1.
                    int tempId = ((!position.Medications.Any()) ? (-1) : (Math.Min(position.Medications.Min((PlanPositionDrug p) => p.Id), -1) - 1));
                    PlanPositionDrug planPositionDrug = new PlanPositionDrug
                    {
                        Id = tempId,
                        ParentId = position.Id,
                        BasicUnit = true,
                        MnnId = position.MnnId,
                        MnnName = ((!position.MnnId.HasValue && string.IsNullOrEmpty(position.MnnName)) ? position.Name : position.MnnName),
                        DosageGrlsValue = position.DosageGrlsValue,
                        MedicamentalFormName = position.MedicamentalFormName,
                        MnnTradeNameId = null,
                        PackagingQuantity = null,
                        PrimaryPackagingQuantity = null,
                        EnumOkeuId = position.EnumId,
                        EnumOkeuName = position.EnumName,
                        CurrentYearQuantity = position.CurrentYearQuantity,
                        FirstYearQuantity = position.FirstYearQuantity,
                        SecondYearQuantity = position.SecondYearQuantity,
                        NextYearsQuantity = position.NextYearsQuantity,
                        TradeName = string.Empty,
                        RowState = DataRowState.Added
                    };
                    planPositionDrug.FillOkpd(position.Okpd);
                    position.Medications.Add(planPositionDrug);
                }
                else if (!position.HasBaseMedication)
                {
                    // When medications exist but none is the base unit, the first one becomes the
                    // base.
                    PlanPositionDrug firstMedication = position.Medications.FirstOrDefault();
                    if (firstMedication != null)
                    {
                        firstMedication.BasicUnit = true;
                    }
                }
                position.DrugPurchase = true;
                position.ClearDrugChangeReasonInfo();
                position.InternalCache(fillFromCache: true, null);
            }
            if (SystemUUID.IsValdarixRepublic)
            {
                Substantiation.SetDrugPurchase(Positions.Cast<ISubstantiationPosition>().ToList());
            }
            else
            {
                SetDrugSubstantiation();
            }
        }

        /// <summary>
        /// Sets each position's price from the main substantiation price. A missing price becomes
        /// 0.
        /// </summary>
        public void ApplySubstantiationPrice()
        {
            foreach (PlanningPosition position in Positions)
            {
                position.SetPrice(Substantiation.CalculateMainPrice(position.Id).GetValueOrDefault());
            }
        }

        /// <summary>
        /// Stores the main substantiation price in SubPrice without changing Price, and keeps null
        /// when no price is available.
        /// </summary>
        public void SetSubstantiationdDataForPositions()
        {
            foreach (PlanningPosition position in Positions)
            {
                decimal? subPrice = Substantiation.CalculateMainPrice(position.Id);
                position.SubPrice = subPrice;
            }
        }

        /// <summary>
        /// Leaves out types already used by a non-deleted method. A drug purchase allows only the
        /// DrugPurchase type; any other plan allows every type except DrugPurchase.
        /// </summary>
        public Dictionary<SubstantiationMethodType, string> GetAllowableSubstantiationMethodType(Dictionary<SubstantiationMethodType, string> info)
        {
            return info.Where((KeyValuePair<SubstantiationMethodType, string> type) => !Substantiation.SubstantiationMethods.Any((SubstantiationMethod p) => !p.IsDeleted && p.MethodType == type.Key) && ((PlanPos.DrugPurchase && type.Key == SubstantiationMethodType.DrugPurchase) || (!PlanPos.DrugPurchase && type.Key != SubstantiationMethodType.DrugPurchase))).ToDictionary((KeyValuePair<SubstantiationMethodType, string> type) => type.Key, (KeyValuePair<SubstantiationMethodType, string> type) => type.Value);
        }

        /// <summary>
        /// The copy gets the next temporary negative id, so it cannot collide with saved ids or
        /// with earlier temporary ones.
        /// </summary>
        public PlanningPosition CopyPosition(PlanningPosition position)
        {
            return position.GetCopy(copyId: true, NextPositionId());
        }

        /// <summary>
        /// Removes new entries outright and marks the rest Deleted, which empties the section as it
        /// will be saved.
        /// </summary>
        public void ResetRestrictionSection()
        {
            RestrictionSection.RemoveAll((PreferenseRequirement p) => p.IsNew);
            foreach (PreferenseRequirement item in RestrictionSection)
            {
                item.Delete();
            }
        }

        public void DeleteFromRestrictionSection(List<PreferenseRequirement> sources)
        {
            // Only new entries whose ProhibitionId matches a source are removed from the list.
            // Every source then has Delete called, whether or not it is still in the list.
            RestrictionSection.RemoveAll((PreferenseRequirement p) => p.IsNew && sources.Any((PreferenseRequirement s) => s.ProhibitionId == p.ProhibitionId));
            foreach (PreferenseRequirement item in sources)
            {
                item.Delete();
            }
        }

        public void AddRestrictionSection(PreferenseRequirement requirement)
        {
            // Entries are matched by ProhibitionId. A match is marked Modified and takes over the
            // data of the argument; otherwise the argument instance itself is added.
            if (RestrictionSection.FirstOrDefault((PreferenseRequirement p) => p.ProhibitionId == requirement.ProhibitionId) is PreferenseRequirement preferenseRequirement)
            {
                preferenseRequirement.RowState = DataRowState.Modified;
                preferenseRequirement.CommitChanges(requirement);
            }
            else
            {
                RestrictionSection.Add(requirement);
            }
        }

        /// <summary>
        /// Finds the price interval for an MNN and a quantity. Without an MNN id the result is
        /// null. Quantities are compared after rounding to two places.
        /// </summary>
        public static ReferencePriceInterval GetReferencePriceInterval(decimal quantity, int? mnnId, List<ReferencePriceInterval> referencePriceIntervals)
        {
            ReferencePriceInterval referencePriceInterval = null;
            if (mnnId.HasValue && referencePriceInterval == null)
            {
                // First tries an interval whose minimum and maximum both equal the quantity. A
                // missing bound counts as 0.
                referencePriceInterval = referencePriceIntervals.FirstOrDefault((ReferencePriceInterval p) => p.MnnId == mnnId && MathUtils.Round(p.MaxQuantity.GetValueOrDefault(), 2) == MathUtils.Round(quantity, 2) && MathUtils.Round(p.MinQuantity.GetValueOrDefault(), 2) == MathUtils.Round(quantity, 2));
                if (referencePriceInterval == null)
                {
                    // Next tries intervals that have a limit and whose real range contains the
                    // quantity. When there are none, intervals without the HasLimit check are
                    // used.
                    List<ReferencePriceInterval> list = referencePriceIntervals.Where((ReferencePriceInterval p) => p.MnnId == mnnId && p.HasLimit && MathUtils.Round(p.RealMinLimit, 2) <= MathUtils.Round(quantity, 2) && MathUtils.Round(p.RealMaxLimit, 2) >= MathUtils.Round(quantity, 2)).ToList();
                    if (!list.Any())
                    {
                        list = referencePriceIntervals.Where((ReferencePriceInterval p) => p.MnnId == mnnId && MathUtils.Round(p.RealMinLimit, 2) <= MathUtils.Round(quantity, 2) && MathUtils.Round(p.RealMaxLimit, 2) >= MathUtils.Round(quantity, 2)).ToList();
                    }
                    if (list.Any())
                    {
                        // Among several candidates, the smallest by the interval type's own
                        // ordering is chosen.
                        referencePriceInterval = list.Min();
                    }
                }
            }
            return referencePriceInterval;
        }

        /// <summary>
        /// Matches by Id. A new match is added as a copy of the argument attached to this plan
        /// position, while a known one is only undeleted. The returned instance is the one held in
        /// the list, not the argument.
        /// </summary>
        public CandidateRequirement AddCandidateRequirement(CandidateRequirement item)
        {
            CandidateRequirement candidateRequirement = CandidateRequirements.FirstOrDefault((CandidateRequirement p) => p.Id == item.Id);
            if (candidateRequirement == null)
            {
                candidateRequirement = item.CopyData();
                candidateRequirement.ParentObjectId = PlanPos.PlanPosId;
                candidateRequirement.New();
                _candidateRequirements.Add(candidateRequirement);
            }
            else
            {
                candidateRequirement.SetUndeleteState();
            }
            return candidateRequirement;
        }

        /// <summary>
        /// An unknown Id does nothing. A new entry is removed from the list, and a saved one is
        /// marked Deleted.
        /// </summary>
        public void RemoveCandidateRequirement(CandidateRequirement item)
        {
            CandidateRequirement candidateRequirement = CandidateRequirements.FirstOrDefault((CandidateRequirement p) => p.Id == item.Id);
            if (candidateRequirement != null)
            {
                if (candidateRequirement.IsNew)
                {
                    _candidateRequirements.Remove(candidateRequirement);
                }
                else
                {
                    candidateRequirement.Delete();
                }
            }
        }

        /// <summary>
        /// Removes all new requirements and marks each remaining one Deleted, skipping those
        /// already deleted.
        /// </summary>
        public void RemoveCandidateRequirement()
        {
            _candidateRequirements.RemoveAll((CandidateRequirement p) => p.IsNew);
            foreach (CandidateRequirement item in _candidateRequirements)
            {
                if (!item.IsDeleted)
                {
                    item.Delete();
                }
            }
        }

        /// <summary>
        /// Returns the distinct OKPD codes of non-deleted positions that have a positive OkpdId, or
        /// an empty list when there are none.
        /// </summary>
        public List<string> GetOkpdCodes()
        {
            List<string> list = new List<string>();
            if (Positions.Any((PlanningPosition p) => !p.IsDeleted && p.OkpdId > 0))
            {
                list.AddRange(Positions.Where((PlanningPosition p) => !p.IsDeleted && p.OkpdId > 0).Select((PlanningPosition c) => c.OkpdCode)
                    .Distinct());
            }
            return list;
        }

        /// <summary>
        /// Returns a new list each call, so changes to it do not affect Positions.
        /// </summary>
        public List<ISubstantiationPosition> GetSubstantiationPositions()
        {
            return Positions.Cast<ISubstantiationPosition>().ToList();
        }
    }
}
