/*
 * Bindable data holders for a document graph: a group row with an edit state, a per-node document
 * status, a selectable option, and a selected node paired with a person type. Each property setter
 * stores its backing field and then raises PropertyChanged with that property's name, so bound
 * views refresh. The serializable classes pair a Stream constructor with a Write method that
 * handle the same fields in the same order with BinaryReader and BinaryWriter. A reader must
 * consume exactly what its Write produced, or every later object read from the same stream is
 * misaligned. DataRowState values travel as 32-bit integers.
 */
using System.ComponentModel;
using System.Data;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.GraphStatus
{
    /// <summary>
    /// Класс группы объектов в графе
    /// </summary>
    public class PermissionsGraph : INotifyPropertyChanged, ISerializable
    {
        private int _id;
        private string _name;
        private string _comment;
        private bool _isSelect = false;
        /// <summary>
        /// Edit marker for the row, using the DataRowState enum. The parameterless and copy
        /// constructors set it to Unchanged, and Write stores it as its integer value.
        /// </summary>
        private DataRowState _change;
        private string _object;

        public int id
        {
            set { _id = value; OnPropertyChanged("id"); }
            get { return _id; }
        }
        public string name
        {
            set { _name = value; OnPropertyChanged("name"); }
            get { return _name; }
        }
        public string comment
        {
            set { _comment = value; OnPropertyChanged("comment"); }
            get { return _comment; }
        }
        public string objectTable
        {
            set { _object = value; OnPropertyChanged("objectTable"); }
            get { return _object; }
        }
        public bool isSelect
        {
            set { _isSelect = value; OnPropertyChanged("isSelect"); }
            get { return _isSelect; }
        }
        public DataRowState change
        {
            set { _change = value; OnPropertyChanged("change"); }
            get { return _change; }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// событие изменения значений свойств класса
        /// </summary>
        private void OnPropertyChanged(string propertyName = "")
        {
            // Nothing is raised when no handler is attached, which is always the case while a
            // constructor runs.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Конструктор класса объекта
        /// </summary>
        public PermissionsGraph()
        {
            change = DataRowState.Unchanged;
            isSelect = false;
            return;
        }

        public PermissionsGraph(PermissionsGraph perm)
        {
            change = perm.change;
            isSelect = perm.isSelect;
            id = perm.id;
            name = perm.name;
            comment = perm.comment;
            objectTable = perm.objectTable;
            // Overrides the change value copied from the source above, so a new copy always
            // reports Unchanged. For example, a source marked Modified yields a copy marked
            // Unchanged, while the other five values match the source.
            change = DataRowState.Unchanged;

        }
        /// <summary>
        /// Reads one object in the exact order Write emits it. Fields are set directly, so no
        /// PropertyChanged is raised. The reader is not disposed, which leaves the stream open and
        /// positioned just after this object for the next read.
        /// </summary>
        public PermissionsGraph(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);

            _id = br.ReadInt32();
            _name = br.ReadString();
            _comment = br.ReadString();
            _isSelect = br.ReadBoolean();
            _change = (DataRowState)br.ReadInt32();
            _object = br.ReadString();
        }
        /// <summary>
        /// Writes id, name, comment, isSelect, change, then object; this order is the format and
        /// must stay in step with the Stream constructor. The three strings must be set first,
        /// since BinaryWriter throws on a null string and the parameterless constructor does not
        /// set them.
        /// </summary>
        public void Write(Stream stream)
        {
            // Left undisposed so the caller's stream stays open; disposing a BinaryWriter would
            // close it.
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_id);
            writer.Write(_name);
            writer.Write(_comment);
            writer.Write(_isSelect);
            writer.Write((int)_change);
            writer.Write(_object);
        }
    }

    /// <summary>
    /// --------------------------------------------------------------------------------
    /// Класс статуса на раскрытия по документам (графом)
    /// </summary>
    public class StateDoc : INotifyPropertyChanged, ISerializable
    {
        private string _node;
        private string _nodeRu;
        private DataRowState _stateChange;
        private bool _isHave;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Если хоть один обработчик подписался – делегат не пустой
            if (PropertyChanged != null)
                // Порождает событие, ссылаясь на нужный объект
                // через ключевое слово this
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        public string node
        {
            set { _node = value; OnPropertyChanged("node"); }
            get { return _node; }
        }
        public string nodeRu
        {
            set { _nodeRu = value; OnPropertyChanged("nodeRu"); }
            get { return _nodeRu; }
        }
        public DataRowState stateChange
        {
            set { _stateChange = value; OnPropertyChanged("stateChange"); }
            get { return _stateChange; }
        }
        public bool isHave
        {
            set { _isHave = value; OnPropertyChanged("isHave"); }
            get { return _isHave; }
        }


        /// <summary>
        /// name and nameRu map to node and nodeRu. The state defaults to Unchanged and isHave to
        /// false.
        /// </summary>
        public StateDoc(string name, string nameRu, DataRowState act = DataRowState.Unchanged, bool have = false)
        {
            node = name;
            nodeRu = nameRu;
            isHave = have;
            stateChange = act;
        }
        /// <summary>
        /// Strings start empty rather than null, so a default instance can be written at once.
        /// </summary>
        public StateDoc()
        {
            node = "";
            nodeRu = "";
            isHave = false;
            stateChange = DataRowState.Unchanged;
        }
        /// <summary>
        /// Reads node, nodeRu, isHave, then the state as a 32-bit integer, matching Write below;
        /// fields are set without raising events.
        /// </summary>
        public StateDoc(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);

            _node = br.ReadString();
            _nodeRu = br.ReadString();
            _isHave = br.ReadBoolean();
            _stateChange = (DataRowState)br.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_node);
            writer.Write(_nodeRu);
            writer.Write(_isHave);
            writer.Write((int)_stateChange);
        }
    }

    /// <summary>
    /// Selection row with no binary format; unlike the other classes here it has no Stream
    /// constructor or Write.
    /// </summary>
    public class CheckedOption : INotifyPropertyChanged
    {
        private string _name;
        private string _comment;
        private string _object;
        private bool _isSelect = false;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Если хоть один обработчик подписался – делегат не пустой
            if (PropertyChanged != null)
                // Порождает событие, ссылаясь на нужный объект
                // через ключевое слово this
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Auto-property, so changing it raises no PropertyChanged, unlike the other members.
        /// </summary>
        public DataRowState optChange { get; set; }
        public string name
        {
            set { _name = value; OnPropertyChanged("name"); }
            get { return _name; }
        }
        public string comment
        {
            set { _comment = value; OnPropertyChanged("comment"); }
            get { return _comment; }
        }
        public string objectTable
        {
            set { _object = value; OnPropertyChanged("objectTable"); }
            get { return _object; }
        }
        public bool isSelect
        {
            set { _isSelect = value; OnPropertyChanged("isSelect"); }
            get { return _isSelect; }
        }

        public CheckedOption()
        {
            optChange = DataRowState.Unchanged;
        }
    }

    /// <summary>
    /// -------------------------------------------------------
    ///  Класс для описания выбраного узла в движке документа
    /// </summary>
    public class UserDoc : INotifyPropertyChanged, ISerializable
    {
        private string _id;
        private string _node;

        private PersonType _person;
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        public string id
        {
            set { _id = value; OnPropertyChanged("id"); }
            get { return _id; }
        }
        public string node
        {
            set { _node = value; OnPropertyChanged("node"); }
            get { return _node; }
        }

        public PersonType person
        {
            set { _person = value; OnPropertyChanged("person"); }
            get { return _person; }
        }


        public UserDoc(UserDoc item)
        {
            id = item.id;
            node = item.node;
            person = item.person;
        }

        /// <summary>
        /// Strings start empty; person is left at the default value of PersonType.
        /// </summary>
        public UserDoc()
        {
            id = "";
            node = "";
        }
        /// <summary>
        /// Argument order is the reverse of the fields: val becomes node and i becomes id, e.g.
        /// UserDoc("n1", "7", p) gives node "n1" and id "7".
        /// </summary>
        public UserDoc(string val, string i, PersonType p)
        {
            id = i;
            node = val;
            person = p;
        }
        /// <summary>
        /// Reads id, node and the person type as a 32-bit integer, the order Write uses; the cast
        /// accepts any stored number.
        /// </summary>
        public UserDoc(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);

            _id = br.ReadString();
            _node = br.ReadString();
            _person =  (PersonType)br.ReadInt32();
        }
        /// <summary>
        /// Writes id, node, then person as its integer value; id and node must be non-null, as
        /// BinaryWriter rejects null strings.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_id);
            writer.Write(_node);
            writer.Write((int)_person);                
        }
    }
}
