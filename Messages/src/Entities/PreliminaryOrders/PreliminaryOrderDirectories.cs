/*
 * Bundles the lookup lists used with preliminary orders and moves them through a stream in one
 * fixed order. The default constructor starts most lists empty. The stream constructor fills them
 * with GetCollectionFromStream in exactly the order Write emits them with SetCollectionToStream,
 * and the nested SubstantiationDictionaries comes last in both. The substantiation properties only
 * forward to that nested object.
 */
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.PreliminaryOrders
{
    public class PreliminaryOrderDirectories : BaseDirectories, IPositionDictionaries, ISubstantiationDictionary
    {
        public List<ObjectStatus> Status { get; set; }
        public List<MyItems> Owners { get; set; }
        public List<ContactPerson> CustomerContactPersons { get; set; }
        public List<ContractServiceUser> ContractService { get; set; }
        public List<TypeBudget> TypeBudgets { get; set; }
        public List<CustomerBudget> CustomerBudgets { get; set; }
        public List<MyItems> DaysType { get; set; }
        public List<Qualifier> Qualifiers { get; set; }
        public List<TruMeasureUnitCross> TruMeasureUnitCross { get; set; }
        public List<TradePlatform> TradePlatforms { get; set; }
        public List<DrugChangeReason> ChangeReasonTypes { get; set; }

        /// <summary>
        /// Created empty by the default constructor but not part of the stream layout, so the
        /// stream constructor leaves it null.
        /// </summary>
        public List<ObjectStatus> PositionStatusList { get; set; }
        public List<MyItems> BankingSupports { get; set; }
        public List<MyItems> TreasurySupportType { get; set; }
        public List<MyItems> AuthorizedAgences { get; set; }
        /// <summary>
        /// Assigned by neither constructor and absent from the stream, so it is null until
        /// something sets it.
        /// </summary>
        public List<MyItems> CharacteristicChangeTypes { get; set; }
        // Справочники для ТОР
        public SubstantiationDictionaries SubstantiationDictionaries { get; set; }

        /// <summary>
        /// This forwarder and the four below read straight from SubstantiationDictionaries. Both
        /// constructors assign that object, but setting it to null makes these getters throw
        /// NullReferenceException.
        /// </summary>
        public List<SubstantiationFoundation> SubstantiationFoundations { get { return SubstantiationDictionaries.SubstantiationFoundations; } }
        public Dictionary<SubstantiationMethodType, string> SubstantiationMethodTypes { get { return SubstantiationDictionaries.SubstantiationMethodTypes; } }        
        public List<SubstantiationMethodSubType> SubstantiationMethodSubTypes { get { return SubstantiationDictionaries.SubstantiationMethodSubTypes; } }

        public List<SubstantiationSourceUserType> SubstantiationSourceUserTypes { get { return SubstantiationDictionaries.SubstantiationSourceUserTypes; } }

        public List<SubstantiationDiffMethodBaseVariant> DiffMethodBaseVariants { get { return SubstantiationDictionaries.DiffMethodBaseVariants; } }
        
        /// <summary>
        /// In the stream this list follows AuthorizedAgences, not its declaration position.
        /// </summary>
        public List<PurchaseMethod> PurchaseMethods { get; set; }
                
        /// <summary>
        /// Gives most lists a non-null empty value so callers can add items at once.
        /// </summary>
        public PreliminaryOrderDirectories()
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
            TreasurySupportType = new List<MyItems>();
            AuthorizedAgences = new List<MyItems>();
            SubstantiationDictionaries = new SubstantiationDictionaries();
            PositionStatusList = new List<ObjectStatus>();
            PurchaseMethods = new List<PurchaseMethod>();
            CustomerBudgets = new List<CustomerBudget>();
            DaysType = new List<MyItems>();
        }

        /// <summary>
        /// Reads the lists in a fixed sequence. Any list added to Write must be read here at the
        /// same position.
        /// </summary>
        public PreliminaryOrderDirectories(Stream stream)
        {
            // Reuses a reader if one is already set; otherwise it wraps the given stream.
            _reader = _reader ?? new BinaryReader(stream);

            // The order below must match Write line for line, because each read consumes whatever
            // comes next in the stream.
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
            TreasurySupportType = GetCollectionFromStream<MyItems>(stream);
            AuthorizedAgences = GetCollectionFromStream<MyItems>(stream);
            PurchaseMethods = GetCollectionFromStream<PurchaseMethod>(stream);
            CustomerBudgets = GetCollectionFromStream<CustomerBudget>(stream);
            DaysType = GetCollectionFromStream<MyItems>(stream);
            // Read last, after DaysType, because Write emits it last.
            SubstantiationDictionaries = new SubstantiationDictionaries(stream);

        }
        
        /// <summary>
        /// Writes only the lists listed here. PositionStatusList and CharacteristicChangeTypes are
        /// not included.
        /// </summary>
        public override void Write(Stream stream)
        {
            // A writer created on an earlier call is reused, so it stays bound to the stream it
            // was first created on.
            _writer = _writer ?? new BinaryWriter(stream);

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
            SetCollectionToStream(TreasurySupportType, stream);
            SetCollectionToStream(AuthorizedAgences, stream);
            SetCollectionToStream(PurchaseMethods, stream);
            SetCollectionToStream(CustomerBudgets, stream);
            SetCollectionToStream(DaysType, stream);
            // The nested dictionaries write themselves after all the lists, matching the stream
            // constructor.
            SubstantiationDictionaries.Write(stream);

        }
      
        public void Merge(IPositionDictionaries date)
        {
            
        }
    }
}
