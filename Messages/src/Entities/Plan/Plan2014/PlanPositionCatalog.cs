/*
 * Describes one catalog node attached to a plan position: its id, code and name, three placement
 * codes, whether it is OKDP, its catalog type and an edit state. An entry can be built from a
 * CatalogItem, copied from another entry onto a new position, or read from a binary stream that
 * Write produces in the same field order. New entries start as Added. Delete, SetChanged and
 * SetUnchanged only change that state flag.
 */
using System.Runtime.Serialization;
using System.IO;


using Velvotra.Serialization;
using Velvotra.Messages.Catalog;

namespace Velvotra.Messages.Entities.Plan.Plan2014
{
    [DataContract]
    public class PlanPositionCatalog: ISerializable
    {
        #region Поля
        /// <summary>
        /// Id записи
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id = -1;
        /// <summary>
        /// The backing _id starts at -1, and only the stream constructor replaces it, so entries
        /// that are newly built or copied carry no record id.
        /// </summary>
        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Id позиции
        /// </summary>
        [DataMember(Name = "_planPositionId")]
        private int _planPositionId = -1;
        [DataMember(Name = "PlanPositionId")]
        public int PlanPositionId
        {
            get { return _planPositionId; }
            set { _planPositionId = value; }
        }

        /// <summary>
        /// Id МНЭ/ОКДП
        /// </summary>
        [DataMember(Name = "_nodeId")]
        private int _nodeId;
        [DataMember(Name = "NodeId")]
        public int NodeId
        {
            get { return _nodeId; }
            set { _nodeId = value; }
        }

        /// <summary>
        /// Наименование МНЭ/ОКДП
        /// </summary>
        [DataMember(Name = "_nodeName")]
        private string _nodeName = string.Empty;
        [DataMember(Name = "NodeName")]
        public string NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        /// <summary>
        /// Код МНЭ/ОКДП
        /// </summary>
        [DataMember(Name = "_nodeCode")]
        private string _nodeCode = string.Empty;
        [DataMember(Name = "NodeCode")]
        public string NodeCode
        {
            get { return _nodeCode; }
            set { _nodeCode = value; }
        }

        /// <summary>
        /// Код размещения для конкурентной группы заказчиков с одинаковым наименованием МНЭ/ОКДП
        /// </summary>
        [DataMember(Name = "_forIdenticalPlaceNames")]
        private int _forIdenticalPlaceNames;
        [DataMember(Name = "ForIdenticalPlaceNames")]
        public int ForIdenticalPlaceNames
        {
            get { return _forIdenticalPlaceNames; }
            set { _forIdenticalPlaceNames = value; }
        }

        /// <summary>
        /// Код размещения дл СМП
        /// </summary>
        [DataMember(Name = "_forSmallBusinesses")]
        private int _forSmallBusinesses;
        [DataMember(Name = "ForSmallBusinesses")]
        public int ForSmallBusinesses
        {
            get { return _forSmallBusinesses; }
            set { _forSmallBusinesses = value; }
        }

        /// <summary>
        /// Код размещения для общественных обсуждений (интернет голосование)
        /// </summary>
        [DataMember(Name = "_forOnlineCompetition")]
        private int _forOnlineCompetition;
        [DataMember(Name = "ForOnlineCompetition")]
        public int ForOnlineCompetition
        {
            get { return _forOnlineCompetition; }
            set { _forOnlineCompetition = value; }
        }

        /// <summary>
        /// Тип элемента (false - МНЭ, true - ОКДП)
        /// </summary>
        [DataMember(Name = "_isOKDP")]
        private bool _isOKDP = true;
        [DataMember(Name = "IsOKDP")]
        public bool IsOKDP
        {
            get { return _isOKDP; }
            set { _isOKDP = value; }
        }

        /// <summary>
        /// Defaults to OKVED regardless of _isOKDP, which defaults to true; the constructors set
        /// the flag and the type together, each by its own rule.
        /// </summary>
        [DataMember(Name = "_catalogType")]
        private CatalogMetaType _catalogType = CatalogMetaType.OKVED;
        [DataMember(Name = "CatalogType")]
        public CatalogMetaType CatalogType
        {
            get { return _catalogType; }
            set { _catalogType = value; }
        }

        /// <summary>
        /// Состояние записи
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        #endregion

        #region Методы

        /// <summary>
        /// Marks the entry as deleted without removing it from any collection.
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }
        #endregion

        public PlanPositionCatalog() { }

        /// <summary>
        /// Node data comes from the catalog item. When isOKDP is true the type becomes
        /// CatalogMetaType.OKPD; otherwise it keeps the OKVED default, so isOKDP false gives IsOKDP
        /// false and CatalogType OKVED.
        /// </summary>
        public PlanPositionCatalog(CatalogItem item, int positionId, bool isOKDP)
        {
            _planPositionId = positionId;
            _isOKDP = isOKDP;
            if (_isOKDP)
            {
                _catalogType = CatalogMetaType.OKPD;
            }
            _nodeId = item.Id;
            _nodeCode = item.Code;
            _nodeName = item.Name;
            _forIdenticalPlaceNames = item.IdenticalPlaceCode;
            _forOnlineCompetition = item.ForOnlineCompetition;
            _forSmallBusinesses = item.ForSmallBusinesses;
            State = UnitState.Added;
        }

        /// <summary>
        /// Copies every node field and the catalog type from an existing entry but binds it to
        /// positionId. Id stays at -1 and State becomes Added, so the copy keeps neither the
        /// source's Id nor its state.
        /// </summary>
        public PlanPositionCatalog(PlanPositionCatalog item, int positionId)
        {
            _planPositionId = positionId;
            _isOKDP = item.IsOKDP;
            _nodeId = item.NodeId;
            _nodeCode = item.NodeCode;
            _nodeName = item.NodeName;
            _forIdenticalPlaceNames = item.ForIdenticalPlaceNames;
            _forOnlineCompetition = item.ForOnlineCompetition;
            _forSmallBusinesses = item.ForSmallBusinesses;
            _catalogType = item.CatalogType;
            State = UnitState.Added;
        }

        /// <summary>
        /// Here the type drives the flag instead: IsOKDP is true only when type is
        /// CatalogMetaType.OKDP, so passing OKVED or OKPD yields false.
        /// </summary>
        public PlanPositionCatalog(CatalogItem item, int positionId, CatalogMetaType type)
        {
            _planPositionId = positionId;
            _catalogType = type;
            _isOKDP = _catalogType == CatalogMetaType.OKDP;
            _nodeId = item.Id;
            _nodeCode = item.Code;
            _nodeName = item.Name;
            _forIdenticalPlaceNames = item.IdenticalPlaceCode;
            _forOnlineCompetition = item.ForOnlineCompetition;
            _forSmallBusinesses = item.ForSmallBusinesses;
            State = UnitState.Added;
        }

        /// <summary>
        /// Reads fields in exactly the order Write emits them, with State and then the catalog type
        /// stored as Int32 values of their enums; a change to either method must be mirrored in the
        /// other.
        /// </summary>
        public PlanPositionCatalog(Stream stream)
        {
            var reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            _planPositionId = reader.ReadInt32();
            _nodeId = reader.ReadInt32();
            // Strings are in BinaryWriter's length-prefixed form, which ReadString expects.
            _nodeName = reader.ReadString();
            _nodeCode = reader.ReadString();
            _forIdenticalPlaceNames = reader.ReadInt32();
            _forOnlineCompetition = reader.ReadInt32();
            _forSmallBusinesses = reader.ReadInt32();
            _isOKDP = reader.ReadBoolean();
            State = (UnitState)reader.ReadInt32();
            _catalogType = (CatalogMetaType)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_planPositionId);
            writer.Write(_nodeId);
            // Null names and codes are written as empty strings, so after a round trip a null
            // NodeName comes back as an empty one.
            writer.Write(_nodeName ?? string.Empty);
            writer.Write(_nodeCode ?? string.Empty);
            writer.Write(_forIdenticalPlaceNames);
            writer.Write(_forOnlineCompetition);
            writer.Write(_forSmallBusinesses);
            writer.Write(_isOKDP);
            // Enums are cast to int, so the stored number is the enum member's value; renumbering
            // UnitState or CatalogMetaType changes how existing streams read back.
            writer.Write((int)State);
            writer.Write((int)_catalogType);
        }
    }
}
