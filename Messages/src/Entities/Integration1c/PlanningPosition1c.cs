/*
 * Holds one planning position: identifiers, name, price, quantity, sum, unit, catalog links,
 * properties and a per-year breakdown kept in a PlanningByYears object. It also tracks whether the
 * position is added, changed, deleted or unchanged. Most value setters go through SetState, which
 * moves an existing position to Changed when a value really differs. The State getter also reports
 * Changed when the Okpd links or the year breakdown carry non-Unchanged row states. Write and Read
 * use one fixed binary field order, so both must change together. The SetXxxYear methods fill the
 * year breakdown from Price, and ApplyChanges resets the position and its children after a save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Messages.Catalog;
using Velvotra.Messages.Entities.CommonData;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Integration1с
{
    /// <summary>
    /// DataContract serialization picks up only members marked DataMember, and here both the
    /// backing fields and the properties are marked under different names. Okpd data travels
    /// through OkpdId, OkpdName and OkpdCode, while the Okpds, Okveds, Properties and year lists
    /// are not marked.
    /// </summary>
    [DataContract]
    public class PlanningPosition1c : ISerializableListItem
    {
        /// <summary>
        /// The default of -1 makes IsNew true for a position built without an id.
        /// </summary>
        [DataMember(Name = nameof(_id))] private int _id = -1;
        [DataMember(Name = nameof(_planPosId))] private int _planPosId = -1;
        [DataMember(Name = nameof(_name))] private string _name = string.Empty;
        [DataMember(Name = nameof(_price))] private decimal _price = 0m;
        /// <summary>
        /// Quantity starts at 1, so Price times Quantity equals Price until a quantity is set.
        /// </summary>
        [DataMember(Name = nameof(_quantity))] private decimal _quantity = 1m;
        [DataMember(Name = nameof(_enumName))] private string _enumName = string.Empty;
        [DataMember(Name = nameof(_enumCode))] private string _enumCode = string.Empty;
        [DataMember(Name = nameof(_summ))] private decimal _summ;
        [DataMember(Name = nameof(_requestProperties))] private string _requestProperties = string.Empty;
        [DataMember(Name = nameof(_hasNumericAmount))] private bool _hasNumericAmount = true;
        
        //выбранная для размещения Okpds
        public List<CatalogCrossLink> Okpds { get; set; } = new List<CatalogCrossLink>();
        /// <summary>
        /// This is the fallback Okpd link, used whenever Okpds is empty. Its NodeId of -1 marks
        /// "none selected", and OkpdId then reads null when the link is not real.
        /// </summary>
        private CatalogCrossLink _singleOkpd = new CatalogCrossLink(){ NodeId = -1, RowState = DataRowState.Unchanged, MetaType = CatalogMetaType.OKPD };
        
        //Okveds для Okpds
        public List<CatalogCrossLink> Okveds { get; set; } = new List<CatalogCrossLink>();
        /// <summary>
        /// This flag only marks Okveds as modified. The OkvedState getter combines it with the row
        /// states of the Okved entries.
        /// </summary>
        private DataRowState _okvedState = DataRowState.Unchanged;
        
        
        //Расчет по годам
        private PlanningByYears _planningByYears = new PlanningByYears();
        

        [DataMember(Name = nameof(_enumId))] private int _enumId;
        [DataMember(Name = nameof(_PBSId))] private int? _PBSId;
        [DataMember(Name = nameof(_mnnId))] private int? _mnnId;
        [DataMember(Name = nameof(_mnnName))] private string _mnnName;
        [DataMember(Name = nameof(_rootId))] private int _rootId;
        [DataMember(Name = nameof(_jnvlpId))] private int? _jnvlpId;

        [DataMember(Name = nameof(Id))]
        public int Id
        {
            get => _id;
            set
            {
                // SetState runs before the assignment because it needs the old value to detect a
                // real change.
                SetState(_id, value);
                _id = value;
            }
        }

        [DataMember(Name = nameof(PlanPosId))]
        public int PlanPosId
        {
            get => _planPosId;
            set
            {
                SetState(_planPosId, value);
                _planPosId = value;
            }
        }
        
        [DataMember(Name = nameof(Name))]
        public string Name
        {
            get => _name;
            set
            {
                SetState(_name, value);
                _name = value;
            }
        }

        [DataMember(Name = nameof(Price))]
        public decimal Price
        {
            get => _price;
            set
            {
                // Negative prices are clamped to zero before comparing, so setting -5 on a zero
                // price does not mark the position changed.
                if(value < 0m)
                    value = 0m;
                // Old and new values are compared after Round(2), so a change that Round(2)
                // absorbs leaves State alone, yet the unrounded value is still stored.
                SetState(_price.Round(2), value.Round(2));
                _price = value;
            }
        }

        [DataMember(Name = nameof(Quantity))]
        public decimal Quantity
        {
            get => _quantity;
            set
            {
                if (value < 0m)
                    value = 0m;
                // Quantity is compared at four decimals rather than the two used for money values.
                SetState(_quantity.Round(4), value.Round(4));
                _quantity = value;
            }
        }

        //единица измерения вида ОКЕИ
        [DataMember(Name = nameof(EnumId))]
        public int EnumId
        {
            get => _enumId;
            set
            {
                SetState(_enumId, value);
                _enumId = value;
            }
        }

        [DataMember(Name = nameof(EnumName))]
        public string EnumName
        {
            // A stored unit name is hidden while EnumId is zero or negative. Like EnumCode, this
            // setter does not touch State.
            get => _enumId <= 0 ? string.Empty : _enumName;
            set => _enumName = value;
        }

        [DataMember(Name = nameof(EnumCode))]
        public string EnumCode
        {
            get => _enumCode;
            set => _enumCode = value;
        }
        
        [DataMember(Name = nameof(Summ))]
        public decimal Summ
        {
            get => _summ;
            set
            {
                if (value < 0m)
                    value = 0m;
                SetState(_summ.Round(2), value.Round(2));
                _summ = value;
            }
        }
        
        [DataMember(Name = nameof(PBS_Id))]
        public int? PBS_Id { get => _PBSId; set => _PBSId = value; }
        
        //расшифровка по байту
        [DataMember(Name = nameof(RequestProperties))]
        public string RequestProperties
        { 
            get => _requestProperties;
            set
            {
                SetState(_requestProperties, value);
                _requestProperties = value;
            }
        }

        public CatalogCrossLink Okpd
        {
            // Reads and writes through Okpd, including OkpdId, OkpdName and OkpdCode, act on the
            // first Okpds entry when the list has any items, and on _singleOkpd otherwise.
            get => Okpds.Any() ? Okpds[0] : _singleOkpd;
            set
            {
                // Assigning a link drops every listed Okpd, so the new value becomes the only one.
                Okpds.Clear();
                _singleOkpd = value;
            }
        }

        //Для сохранения в базу OkpdN 1.00001.000007.00000061
        [DataMember(Name = nameof(OkpdId))]
        public int? OkpdId
        {
            // A null id on the way in is stored as NodeId -1, and a link that is not real reads
            // back as null.
            get => Okpd.IsReal ? Okpd.NodeId : (int?)null;
            set => Okpd.NodeId = value ?? -1;
        }
        
        [DataMember(Name = nameof(OkpdName))]
        public string OkpdName
        {
            get => Okpd.Name;
            set => Okpd.Name = value;
        }
        
        [DataMember(Name = nameof(OkpdCode))]
        public string OkpdCode
        {
            get => Okpd.Code;
            set => Okpd.Code =value;
        }

        //Все Okpds, если есть
        public string OkpdDisplayName =>
            Okpds.Any() ? 
                string.Join(";" + Environment.NewLine + " ", Okpds.Select(p => p.DisplayName)) 
                : Okpd.DisplayName;
        
        
        //Для сохранения в базу OkpdN 1.00001.000007.00000061
        public DataRowState OkpdState
        {
            get
            {
               // The position counts as modified if any listed Okpd or the single link is changed.
               // The setter only writes the single link's row state, so a changed list entry keeps
               // this Modified regardless of what is assigned.
               return Okpds.Any(p => p.IsChanged) || _singleOkpd.IsChanged
                    ? DataRowState.Modified
                    : DataRowState.Unchanged;
            }
            set => _singleOkpd.RowState = value;
        }
        
        public string OkvedDisplayName => 
            string.Join("; ", Okveds.Where(p => p.IsReal).Select(p => p.DisplayName));

        //Для сохранения в базу OkvedCaN 1.00001.000003.00000020
        public string OkvedCode
        {
            // The getter joins the Okved codes and the setter writes the first Okved, so a code set
            // here comes back from the getter while it is the only Okved.
            get => string.Join("; ", Okveds.Select(p => p.Code));
            set
            {
                if (!Okveds.Any())
                    Okveds.Add(new CatalogCrossLink(){ NodeId = 1, MetaType = CatalogMetaType.OKVED });
                Okveds[0].Code = value;
            }
        }

        //Для сохранения в базу OkvedState 1.00001.000004.00000068
        public DataRowState OkvedState
        {
            // Setting any value other than Unchanged forces Modified. Setting Unchanged still
            // yields Modified while some Okved entry reports a change.
            get => Okveds.Any(p => p.IsChanged) || _okvedState != DataRowState.Unchanged ? DataRowState.Modified : DataRowState.Unchanged;
            set => _okvedState = value;
        }

        [DataMember(Name = nameof(MnnId))]
        public int? MnnId
        {
            get => _mnnId;
            set
            {
                SetState(_mnnId, value);
                _mnnId = value;
            }
        }
        
        [DataMember(Name = nameof(MnnName))]
        public string MnnName 
        { 
            get => _mnnName;
            set
            {
                SetState(_mnnName, value);
                _mnnName = value;
            }
        }
        
        [DataMember(Name = nameof(HasNumericAmount))]
        public bool HasNumericAmount
        {
            get => _hasNumericAmount;
            set
            {
                SetState(_hasNumericAmount, value);
                _hasNumericAmount = value;
            }
        }

        [DataMember(Name = nameof(RootId))]
        public int RootId
        {
            get => _rootId;
            set => _rootId = value;
        }
        
        [DataMember(Name = nameof(JnvlpId))]
        public int? JnvlpId
        {
            get => _jnvlpId;
            set
            {
                SetState(_jnvlpId, value);
                _jnvlpId = value;
            }
        }
        
        [DataMember(Name = nameof(JnvlpName))]
        public string JnvlpName { get; set; }
        //список свойств
        public List<PositionProperty> Properties { get; set; } = new List<PositionProperty>();
        
        //перечасление по годам
        public PlanningByYears PlanningByYears => _planningByYears;
        public bool CrossYear => _planningByYears.CrossYear;
        public int StartYear
        {
            get => _planningByYears.StartYear;
            set => _planningByYears.StartYear = value;
        }
        public int EndYear
        {
            get => _planningByYears.EndYear;
            set => _planningByYears.EndYear = value;
        }
        
        public decimal CurrentYearQuantity
        {
            get => _planningByYears.CurrentYearQuantity; 
            set => _planningByYears.CurrentYearQuantity = value;
        }
        public decimal FirstYearQuantity
        {
            get => _planningByYears.FirstYearQuantity; 
            set => _planningByYears.FirstYearQuantity = value;
        }
        public decimal SecondYearQuantity
        {
            get => _planningByYears.SecondYearQuantity;
            set => _planningByYears.SecondYearQuantity = value; 
        }
        public decimal NextYearsQuantity 
        { 
            get => _planningByYears.NextYearsQuantity;
            set => _planningByYears.NextYearsQuantity = value;
        }
        public decimal CurrentYearSum  
        {
            get => _planningByYears.CurrentYearSum; 
            set => _planningByYears.CurrentYearSum = value;
        }
        public decimal FirstYearSum { 
            get => _planningByYears.FirstYearSum; 
            set => _planningByYears.FirstYearSum = value;
        }
        public decimal SecondYearSum   
        {
            get => _planningByYears.SecondYearSum; 
            set => _planningByYears.SecondYearSum = value;
        }
        public decimal NextYearsSum   
        {
            get => _planningByYears.NextYearsSum; 
            set => _planningByYears.NextYearsSum = value;
        }
        public decimal CurrentYearPrice  
        {
            get => _planningByYears.CurrentYearPrice; 
            set => _planningByYears.CurrentYearPrice = value;
        }
        public decimal FirstYearPrice 
        {
            get => _planningByYears.FirstYearPrice; 
            set => _planningByYears.FirstYearPrice = value;
        }
        public decimal SecondYearPrice   
        {
            get => _planningByYears.SecondYearPrice; 
            set => _planningByYears.SecondYearPrice = value;
        } 
        public decimal NextYearsPrice 
        {
            get => _planningByYears.NextYearsPrice; 
            set => _planningByYears.NextYearsPrice = value;
        }
        

        public PlanningPosition1c()
        {
            // New positions start as Added, so SetState never downgrades them to Changed.
            State = UnitState.Added;
        }

        public PlanningPosition1c(int id, int planPosId, int? PBSId, decimal sum)
        {
            // Price is set to the full sum with a quantity of 1. For example, a sum of 250 gives
            // Price 250, Quantity 1 and Summ 250. Fields are assigned directly, so no state change
            // occurs.
            _id = id;
            _planPosId = planPosId;
            _PBSId = PBSId;
            _summ = sum;
            _quantity = 1m;
            _price = sum;
            State = UnitState.Added;
        }

        /// <summary>
        /// State comes from the stream's last value, not from Added. The list initializers have
        /// already run, so Read appends to empty lists.
        /// </summary>
        public PlanningPosition1c(Stream stream)
        {
            Read(stream);
        }

        public void Write(Stream stream)
        {
            // The writer is not disposed, which leaves the caller's stream open after the position
            // is written.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_planPosId);
            writer.Write(_name??string.Empty);
            writer.Write(_price);
            writer.Write(_quantity);
            
            writer.Write(_enumId);
            writer.Write(_enumName ?? string.Empty);
            writer.Write(_enumCode ?? string.Empty);
            
            writer.Write(_summ);
            // A null PBS id is written as 0, and Read turns 0 back into null, so a stored 0 and
            // null both come back as null.
            writer.Write(_PBSId ?? 0);
            writer.Write(_requestProperties ?? string.Empty);
            writer.Write(_hasNumericAmount);

            //ReadOlny
            writer.Write(_mnnId != null);
            // Nullable ids are written as a presence flag followed by the value only when present.
            // Read checks the same flag.
            if (_mnnId != null)
                writer.Write((int)_mnnId);
            writer.Write(_mnnName??string.Empty);
            writer.Write(_rootId);
            writer.Write(_jnvlpId != null);
            if (_jnvlpId != null)
                writer.Write((int)_jnvlpId);
            writer.Write(JnvlpName??string.Empty);
            
            _planningByYears.Write(writer);

            // The Okpd block always holds at least one link record. When the list is empty, the
            // count is 0 and _singleOkpd is written in place of list entries.
            writer.Write(Okpds?.Count ?? 0);
            if (Okpds?.Count > 0)
            {
                foreach (var catalog in Okpds)
                {
                    catalog.Write(writer);
                }
            }
            else
            {
                _singleOkpd.Write(writer);
            }
            
            // Only real Okveds are counted and written, so placeholder entries are dropped from
            // the stream.
            writer.Write(Okveds?.Count(p => p.IsReal) ?? 0);
            if (Okveds?.Count(p => p.IsReal) > 0)
            {
                foreach (var catalog in Okveds.Where(p => p.IsReal))
                {
                    catalog.Write(writer);
                }
            }

            writer.Write(Properties?.Count ?? 0);
            if (Properties?.Count > 0)
            {
                foreach (var property in Properties)
                {
                    property.Write(writer);
                }
            }
            // State is written through its getter, so a derived Changed is stored even if _state
            // was Unchanged.
            writer.Write((int)State);
        }

        public void Read(Stream stream)
        {
            int count = 0;
            // Fields are read in exactly the order Write emits them. Any field added to one method
            // must be added at the same position in the other.
            BinaryReader reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            _planPosId = reader.ReadInt32();
            _name = reader.ReadString();
            _price = reader.ReadDecimal();
            _quantity = reader.ReadDecimal();
            
            _enumId = reader.ReadInt32();
            _enumName = reader.ReadString();
            _enumCode = reader.ReadString();
            
            _summ = reader.ReadDecimal();
            _PBSId = reader.ReadInt32();
            if(_PBSId == 0)
                _PBSId = null;
            _requestProperties = reader.ReadString();
            _hasNumericAmount = reader.ReadBoolean();
            
            //ReadOnly
            if(reader.ReadBoolean())
                _mnnId = reader.ReadInt32();
            _mnnName = reader.ReadString();
            _rootId = reader.ReadInt32();
            if(reader.ReadBoolean())
                _jnvlpId = reader.ReadInt32();
            JnvlpName = reader.ReadString();

            // The year breakdown is rebuilt from the same reader, continuing where the scalar
            // fields ended.
            _planningByYears = new PlanningByYears(reader);

            count = reader.ReadInt32();
            // A zero count means the next record is the single Okpd link written in place of list
            // entries, so exactly one link is read.
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    Okpds.Add(new CatalogCrossLink(reader));
                }
            }
            else
            {
                _singleOkpd = new CatalogCrossLink(reader);  
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Okveds.Add(new CatalogCrossLink(reader));
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each property is read from the stream after the Okved entries, matching the
                // order in Write.
                Properties.Add(new PositionProperty(stream));
            }
            State = (UnitState) reader.ReadInt32();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            // Builds a fresh instance from the stream, for callers that hold an existing item and
            // need a new one read.
            return new PlanningPosition1c(stream);
        }

        //Для сохранения в базу StateRecord 1.00001.000008.00000058
        private UnitState _state;
        [DataMember(Name = nameof(State))]
        public UnitState State 
        {
            // An Unchanged position still reports Changed when the Okpd links or the year
            // breakdown have a non-Unchanged row state. Okveds and Properties are not consulted
            // here, though IsChanged checks them.
            get
            {
                if (_state == UnitState.Unchanged)
                {
                    if (OkpdState == DataRowState.Unchanged 
                        && _singleOkpd?.RowState == DataRowState.Unchanged 
                        &&  _planningByYears?.RowState == DataRowState.Unchanged)
                        return UnitState.Unchanged;
                    else
                        return UnitState.Changed;
                }
                return _state;
            }
            private set => _state = value;
        }

        public bool IsDeleted => State == UnitState.Deleted;
        /// <summary>
        /// A negative id counts as new even when State says otherwise, for example a
        /// default-constructed position whose State was later set to Unchanged.
        /// </summary>
        public bool IsNew => State == UnitState.Added || Id < 0;

        /// <summary>
        /// This is wider than State == Changed. It also reports Okved, Okpd, year and property
        /// changes, so a Deleted or Added position can still report true.
        /// </summary>
        public bool IsChanged => State == UnitState.Changed || OkvedState != DataRowState.Unchanged
                         || OkpdState != DataRowState.Unchanged
                         || _planningByYears.RowState != DataRowState.Unchanged
                         || (Properties?.Any(p => p.IsChanged) == true);

        public void ReCountSumm()
        {
            // Writes the field directly, so State is unaffected and the negative clamp in Summ is
            // skipped. With Price 2.5 and Quantity 4, Summ becomes 10 after Round(2).
            _summ = (_price*_quantity).Round(2);
        }

        public PlanningPosition1c GetCopy(bool asNew = false, int newId = -1)
        {
            // The default constructor first sets Added, and the initializer then overrides State.
            // Without asNew, the copy takes the value reported by State, which may be derived from
            // child row states.
            return new PlanningPosition1c
            {
                _id = asNew ? newId : _id,
                _rootId = asNew ? newId : _rootId,
                _planPosId = _planPosId,
                _name = _name,
                _price = _price,
                _quantity =  _quantity,
                _hasNumericAmount = _hasNumericAmount,
                _summ = _summ,
                _requestProperties = _requestProperties,
                
                _enumId = _enumId,
                _enumName = _enumName,
                _enumCode = _enumCode,
                _mnnId = _mnnId,
                _mnnName = _mnnName,
                _jnvlpId = _jnvlpId,
                JnvlpName = JnvlpName,
                
                _planningByYears = _planningByYears.GetCopy(asNew),
                
                _singleOkpd = _singleOkpd.GetCopy(asNew),
                Okpds = Okpds.Select(p => p.GetCopy(asNew)).ToList(),
                
                Okveds = Okveds.Select(p => p.GetCopy(asNew)).ToList(),
                
                Properties = Properties.Select(p => p.GetCopy(asNew)).ToList(),
                State = asNew ? UnitState.Added : State
            };
        }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetChanged()
        {
            // An Added position stays Added, so it is still treated as new rather than changed.
            if (State != UnitState.Added)
                State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void New()
        {
            State = UnitState.Added;
        }

        private void SetState<T>(T oldValue, T newValue)
        {
            // object.Equals treats two nulls as equal, so setting a nullable id from null to null
            // leaves State unchanged.
            if (!Equals(oldValue, newValue))
            {
                // Added and Deleted are never overwritten, so a deleted position stays deleted
                // even if its values are edited.
                if(State != UnitState.Added && State != UnitState.Deleted)
                    State = UnitState.Changed;
            }
        }

        public void ApplyChanges()
        {
            // The own state is reset first, and then each child is applied. State reports
            // Unchanged only if the Okpd and year row states it inspects also read Unchanged
            // afterwards.
            SetUnchanged();
            Okpds.ForEach(p => p.ApplyChanges());
            Okveds.ForEach(p => p.ApplyChanges());
            Properties.ForEach(p => p.ApplyChanges());
            _singleOkpd.ApplyChanges();
            _planningByYears.ApplyChanges();
        }

        //пакетные изменения в базе приводят к добавлению state, хотя изменений там не было
        //используется для того чтобы вернуть установленный Unchanged если ничего не изменилось
        private UnitState _previousState;
        public void SaveState()
        {
            // Stores the State value as reported, which may be derived from child row states.
            _previousState = State;
        }

        public void CheckAndSate()
        {
            // If the saved state was Unchanged, the current State is kept and, if derived, pinned
            // into _state. Any other saved state is put back, overriding whatever happened between
            // SaveState and this call.
            State = _previousState == UnitState.Unchanged ? State : _previousState;
        }

        public void SetCurrentYear(decimal quantity, decimal? price = null, decimal? sum = null)
        {
            // When HasNumericAmount is false, any positive quantity becomes 1, and zero or
            // negative values pass through. For example, 5 becomes 1, while 0 and -3 stay as they
            // are.
            quantity = HasNumericAmount || quantity <= 0 ? quantity : 1;
            CurrentYearQuantity = HasNumericAmount || quantity <= 0 ? quantity : 1;
            CurrentYearPrice = price ?? Price;
            // Without an explicit sum, the sum is quantity times the price used, with no rounding.
            // For example, quantity 3 at Price 12.5 gives 37.5.
            CurrentYearSum = sum ?? (quantity * (price ?? Price));
        }
        public void SetFirstYear(decimal quantity, decimal? price = null, decimal? sum = null)
        {
            quantity = HasNumericAmount || quantity <= 0 ? quantity : 1;
            // Same rule as the other years: the quantity is normalized, and price and sum fall
            // back to Price when they are not given.
            FirstYearQuantity = quantity;
            FirstYearPrice = price ?? Price;
            FirstYearSum = sum ?? (quantity * (price ?? Price));
        }
        
        public void SetSecondYear(decimal quantity, decimal? price = null, decimal? sum = null)
        {
            quantity = HasNumericAmount || quantity <= 0 ? quantity : 1;
            SecondYearQuantity = HasNumericAmount || quantity <= 0 ? quantity : 1;
            SecondYearPrice = price ?? Price;
            SecondYearSum = sum ?? (quantity * (price ?? Price));
        }

        public void SetNextYears(decimal quantity, decimal? price = null, decimal? sum = null)
        {
            quantity = HasNumericAmount || quantity <= 0 ? quantity : 1;
            NextYearsQuantity = HasNumericAmount || quantity <= 0 ? quantity : 1;
            NextYearsPrice = price ?? Price;
            NextYearsSum = sum ?? (quantity * (price ?? Price));
        }

        public void SetAllQuantityToCurrentYear()
        {
            // Moves the whole Quantity, Price and Summ into the current year. The other years get
            // quantity 0, Price as their price and therefore sum 0.
            SetCurrentYear(Quantity, Price, Summ);
            SetFirstYear(0, null, null);
            SetSecondYear(0, null, null);
            SetNextYears(0, null, null);
        }

        public void ChangePrice(decimal? price = null)
        {
            // Both setters clamp negatives and may mark the position changed. Summ is assigned
            // unrounded, though change detection compares at two decimals.
            Price = price ?? Price;
            Summ = Price * Quantity;
            // The original argument is passed on, so a null price falls back to the already
            // updated Price. For example, with Price 10 and Quantity 3, ChangePrice(12) gives Summ
            // 36 and a current-year sum of 24 when the current-year quantity is 2.
            SetCurrentYear(CurrentYearQuantity, price);
            SetFirstYear(FirstYearQuantity, price);
            SetSecondYear(SecondYearQuantity, price);
            SetNextYears(NextYearsQuantity, price);
        }

        public void ReplaseOkpd()
        {
            // Clears the list and sets the single link's NodeId to -1 in place, instead of
            // replacing the object.
            if (Okpds.Any())
                Okpds.Clear();
            _singleOkpd.NodeId = -1;
        }
        
        public void ReplaseOkpd(CatalogCrossLink item)
        {
            // The single link is filled in place, so it keeps its own row state tracking, and any
            // listed Okpds are then dropped.
            _singleOkpd.Fill(item, true);
            if (Okpds.Any())
                Okpds.Clear();
        }
        public void ReplaseOkpd(CatalogItem item)
        {
            _singleOkpd.Fill(item);
            if (Okpds.Any())
                Okpds.Clear();

        }

        public void MergeOkpd()
        {
            // Folds the first listed Okpd into the single link and discards the rest of the list,
            // so only one Okpd survives.
            if (Okpds.Any())
            {
                _singleOkpd.Fill(Okpds[0], true);
                Okpds.Clear();
            }
        }

        //Заменит атрибуты, кроме ед.изм и характеристик (они по умолч. стоят 0 и 1)
        public void MergeProperties(List<MyItems> propList)
        {
            // A null Properties list is replaced by an empty one before merging.
            Properties = Properties ?? new List<PositionProperty>();
            // Existing properties are never replaced, and only ids not yet present are added.
            // Properties.All is evaluated per element as the loop adds entries, so a duplicate id
            // later in propList is skipped. A null propList throws.
            foreach (var catalog in propList.Where(p => p.Id != PositionProperty.CHARACTERISTICS_PROPERTY_ID
                                                        && p.Id != PositionProperty.MEASURE_UNITS_PROPERTY_ID
                                                        && Properties.All(y=>y.PropertyId != p.Id)))
            {
                Properties.Add(new PositionProperty
                {
                    PropertyId = catalog.Id, PositionId = Id, Name = catalog.Value
                });
            }
        }
    }
}
