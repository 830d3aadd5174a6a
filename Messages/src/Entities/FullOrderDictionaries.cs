/*
 * Holds the lookup lists needed around an order, plus a customer id and an authorised agency id,
 * and moves them through a binary stream. The parameterless constructor gives each list an empty
 * instance. The stream constructor rebuilds the object by reading two Int32 values, twenty-one
 * lists and finally the substantiation block, in exactly the order Write emits them. The _reader
 * and _writer fields and the collection helpers are not declared here but come from the base
 * class, so any new list has to be added at the same position in both the stream constructor and
 * Write. The substantiation properties are read-only views onto the nested
 * SubstantiationDictionaries object.
 */
using System.Collections.Generic;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    public class FullOrderDictionaries : BaseDirectories, IPositionDictionaries, ISubstantiationDictionary
    {
        /// <summary>
        /// First value in the stream, written and read as a raw Int32 before any list.
        /// </summary>
        public int CustomerId { get; set; }

        /// <summary>
        /// Second raw Int32 in the stream, right after CustomerId.
        /// </summary>
        public int AuthorizedAgencyId { get; set; }
        public List<ObjectStatus> Status { get; set; }

        public List<MyItems> Owners { get; set; }

        public List<ContactPerson> CustomerContactPersons { get; set; }

        public List<ContractServiceUser> ContractService { get; set; }

        public List<TypeBudget> TypeBudgets { get; set; }

        public List<Qualifier> Qualifiers { get; set; }

        public List<TruMeasureUnitCross> TruMeasureUnitCross { get; set; }

        public List<TradePlatform> TradePlatforms { get; set; }

        public List<DrugChangeReason> ChangeReasonTypes { get; set; }

        /// <summary>
        /// Not part of the binary layout: neither Write nor the stream constructor touches it, so
        /// only the parameterless constructor gives it a list, and an instance read from a stream
        /// leaves it null.
        /// </summary>
        public List<ObjectStatus> PositionStatusList { get; set; }

        public List<MyItems> BankingSupports { get; set; }

        public List<CandidateReferenceRequirement> CandidateRequirements { get; set; }

        public List<InvestProgram> InvestPrograms { get; set; }

        public List<MyItems> AuthorizedAgences { get; set; }

        public List<MyItems> CharacteristicChangeTypes { get; set; }

        public List<MyItems> CustomersForApprovalsFromOrderHead { get; set; }

        public List<OrderFormFieldsPrompt> OrderFormFieldsPrompts { get; set; }

        #region ISubstantiationDictionary

        /// <summary>
        /// Backing object for every ISubstantiationDictionary member below. Both constructors
        /// create it, and the getters dereference it without a null check, so assigning null makes
        /// them throw NullReferenceException.
        /// </summary>
        public SubstantiationDictionaries SubstantiationDictionaries { get; set; }

        public List<SubstantiationFoundation> SubstantiationFoundations
        {
            // Returns the nested object's list reference, so items added through this property
            // land in SubstantiationDictionaries itself.
            get { return SubstantiationDictionaries.SubstantiationFoundations; }
        }

        public Dictionary<SubstantiationMethodType, string> SubstantiationMethodTypes
        {
            get { return SubstantiationDictionaries.SubstantiationMethodTypes; }
        }

        public List<SubstantiationMethodSubType> SubstantiationMethodSubTypes
        {
            get { return SubstantiationDictionaries.SubstantiationMethodSubTypes; }
        }

        public List<SubstantiationSourceUserType> SubstantiationSourceUserTypes
        {
            get { return SubstantiationDictionaries.SubstantiationSourceUserTypes; }
        }

        public List<SubstantiationDiffMethodBaseVariant> DiffMethodBaseVariants
        {
            get { return SubstantiationDictionaries.DiffMethodBaseVariants; }
        }

        #endregion

        public List<PurchaseMethod> PurchaseMethods { get; set; }


        public List<MyItems> DocumentTypes { get;set; }
        
        /// <summary>
        /// Тип комиссии конкурсного предложения
        /// </summary>
        public List<MyItems> CompetitiveCommissionPosts { get; set; }
        
        /// <summary>
        /// Заказчики для которых должны создаться договора
        /// </summary>
        public List<CustomerBudget> CustomerBudgets { get; set; }

        public List<MyItems> DaysType { get; set; }

        /// <summary>
        /// Gives each list, PositionStatusList included, an empty instance so callers can add items
        /// without null checks.
        /// </summary>
        public FullOrderDictionaries()
        {
            Status = new List<ObjectStatus>();
            Owners = new List<MyItems>();
            CustomerContactPersons = new List<ContactPerson>();
            ContractService = new List<ContractServiceUser>();
            TypeBudgets = new List<TypeBudget>();
            Qualifiers = new List<Qualifier>();
            TruMeasureUnitCross = new List<TruMeasureUnitCross>();
            TradePlatforms = new List<TradePlatform>();
            ChangeReasonTypes = new List<DrugChangeReason>();
            BankingSupports = new List<MyItems>();
            CandidateRequirements = new List<CandidateReferenceRequirement>();
            AuthorizedAgences = new List<MyItems>();
            SubstantiationDictionaries = new SubstantiationDictionaries();
            PositionStatusList = new List<ObjectStatus>();
            PurchaseMethods = new List<PurchaseMethod>();
            InvestPrograms = new List<InvestProgram>();
            DocumentTypes = new List<MyItems>();
            CharacteristicChangeTypes = new List<MyItems>();
            CustomersForApprovalsFromOrderHead = new List<MyItems>();
            CompetitiveCommissionPosts = new List<MyItems>();
            OrderFormFieldsPrompts = new List<OrderFormFieldsPrompt>();
            CustomerBudgets = new List<CustomerBudget>();
            DaysType = new List<MyItems>();
        }

        /// <summary>
        /// The field order here is the wire format: two Int32 ids, then the lists in the sequence
        /// below, then the substantiation block. The sequence is not the declaration order; for
        /// instance, PurchaseMethods comes before InvestPrograms. If Write used a different
        /// sequence, every later field would be misread.
        /// </summary>
        public FullOrderDictionaries(System.IO.Stream stream)
        {
            // Reuses a reader if one is already held, otherwise wraps the given stream.
            _reader = _reader ?? new System.IO.BinaryReader(stream);
            CustomerId = _reader.ReadInt32();
            AuthorizedAgencyId = _reader.ReadInt32();
            Status = GetCollectionFromStream<ObjectStatus>(stream);
            Owners = GetCollectionFromStream<MyItems>(stream);
            CustomerContactPersons = GetCollectionFromStream<ContactPerson>(stream);
            ContractService = GetCollectionFromStream<ContractServiceUser>(stream);
            TypeBudgets = GetCollectionFromStream<TypeBudget>(stream);
            Qualifiers = GetCollectionFromStream<Qualifier>(stream);
            TruMeasureUnitCross = GetCollectionFromStream<TruMeasureUnitCross>(stream);
            TradePlatforms = GetCollectionFromStream<TradePlatform>(stream);
            ChangeReasonTypes = GetCollectionFromStream<DrugChangeReason>(stream);
            BankingSupports = GetCollectionFromStream<MyItems>(stream);
            CandidateRequirements = GetCollectionFromStream<CandidateReferenceRequirement>(stream);
            AuthorizedAgences = GetCollectionFromStream<MyItems>(stream);
            PurchaseMethods = GetCollectionFromStream<PurchaseMethod>(stream);
            InvestPrograms = GetCollectionFromStream<InvestProgram>(stream);
            DocumentTypes = GetCollectionFromStream<MyItems>(stream);
            CharacteristicChangeTypes = GetCollectionFromStream<MyItems>(stream);
            CustomersForApprovalsFromOrderHead = GetCollectionFromStream<MyItems>(stream);
            CompetitiveCommissionPosts = GetCollectionFromStream<MyItems>(stream);
            OrderFormFieldsPrompts = GetCollectionFromStream<OrderFormFieldsPrompt>(stream);
            CustomerBudgets = GetCollectionFromStream<CustomerBudget>(stream);
            DaysType = GetCollectionFromStream<MyItems>(stream);
            // Read last because Write emits it last; it parses its own part of the same stream
            // from the current position.
            SubstantiationDictionaries = new SubstantiationDictionaries(stream);
        }

        /// <summary>
        /// Must stay the exact mirror of the stream constructor: a line reordered or added here
        /// needs the same change there, or the two sides fall out of step.
        /// </summary>
        public override void Write(System.IO.Stream stream)
        {
            // Each call creates a new writer over the caller's stream and never disposes it, so
            // the stream stays open for whatever is written next.
            _writer = new System.IO.BinaryWriter(stream);
            _writer.Write(CustomerId);
            _writer.Write(AuthorizedAgencyId);
            SetCollectionToStream(Status, stream);
            SetCollectionToStream(Owners, stream);
            SetCollectionToStream(CustomerContactPersons, stream);
            SetCollectionToStream(ContractService, stream);
            SetCollectionToStream(TypeBudgets, stream);
            SetCollectionToStream(Qualifiers, stream);
            SetCollectionToStream(TruMeasureUnitCross, stream);
            SetCollectionToStream(TradePlatforms, stream);
            SetCollectionToStream(ChangeReasonTypes, stream);
            SetCollectionToStream(BankingSupports, stream);
            SetCollectionToStream(CandidateRequirements, stream);
            SetCollectionToStream(AuthorizedAgences, stream);
            SetCollectionToStream(PurchaseMethods, stream);
            SetCollectionToStream(InvestPrograms, stream);
            SetCollectionToStream(DocumentTypes, stream);
            SetCollectionToStream(CharacteristicChangeTypes, stream);
            SetCollectionToStream(CustomersForApprovalsFromOrderHead, stream);
            SetCollectionToStream(CompetitiveCommissionPosts, stream);
            SetCollectionToStream(OrderFormFieldsPrompts, stream);
            SetCollectionToStream(CustomerBudgets,stream);
            SetCollectionToStream(DaysType, stream);
            // Written last, matching the final read in the stream constructor.
            SubstantiationDictionaries.Write(stream);
        }

        public void Merge(IPositionDictionaries date)
        {
        }
    }
}
