using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.MailObjects
{
    /// <summary>
    /// Класс - интерфейс для работы с папкой
    /// </summary>
    [DataContract]
    public class MessagesFolder : Velvotra.Serialization.ISerializable, INotifyPropertyChanged
    {       
        /// <summary>
        /// delegate for Message delete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void MessageDeletedHandler(object sender, MessageDeletedEventArgs e);
        
        /// <summary>
        /// event of message deleted
        /// </summary>
        public event MessageDeletedHandler MessageDeletedEvent;

        /// <summary>
        /// event of propertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// флаг, указывает является ли папка развёрнутой или свёрнутой
        /// </summary>
        [DataMember(Name = "_isExpanded")]
        private bool _isExpanded = false;

        /// <summary>
        /// флаг, указывает является ли папка выделенной
        /// </summary>
        [DataMember(Name = "_isSelected")]
        private bool _isSelected = false;

        /// <summary>
        /// поле, содержит список сообщений папки
        /// </summary>
        [DataMember(Name = "_messages")]
        private ObservableCollection<Message> _messages = new ObservableCollection<Message>();

        /// <summary>
        /// поле, содержащее имя папки
        /// </summary>
        [DataMember(Name = "_name")]
        private string _name = "Имя";

        /// <summary>
        /// поле, содержащее ID
        /// </summary>
        [DataMember(Name = "_id")]
        private long _id = -1;

        /// <summary>
        /// поле, содержащее ID родительского объекта папки
        /// </summary>
        [DataMember(Name = "_parentID")]
        private long _parentID = -1;

        /// <summary>
        /// поле, содержащое подпапки
        /// </summary>
        [DataMember(Name = "_subFolders")]
        private ObservableCollection<MessagesFolder> _subFolders = new ObservableCollection<MessagesFolder>();

        /// <summary>
        /// конструктор
        /// </summary>
        public MessagesFolder()
        {
            _messages = new ObservableCollection<Message>();
        }
        
        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="name">имя папки</param>
        public MessagesFolder(string name)
        {
            _messages = new ObservableCollection<Message>();
            _name = name;
        }

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="name">имя папки</param>
        /// <param name="ID">id папки</param>
        /// <param name="parentID">id родительского объекта папки</param>
        public MessagesFolder(string name, long ID, long parentID)
        {
            _messages = new ObservableCollection<Message>();
            _name = name;
            _id = ID;
            _parentID = parentID;
        }

        /// <summary>
        /// конструктор копирования
        /// </summary>
        /// <param name="messagesFolder">экземпляр класса, который копируется</param>
        public MessagesFolder(MessagesFolder messagesFolder)
        {
            // Deep copy: each message goes through Message's copy constructor and each subfolder
            // is copied recursively, so the new tree holds none of the source's Message or folder
            // objects. IsExpanded and IsSelected are not copied and stay false. Event subscribers
            // are not carried over.
            _messages = new ObservableCollection<Message>();
            foreach (Message m in messagesFolder.Messages)
            {
                _messages.Add(new Message(m));
            }
            _name = messagesFolder.Name;
            _id = messagesFolder.ID;
            _parentID = messagesFolder.ParentID;
            _subFolders = new ObservableCollection<MessagesFolder>();
            foreach (MessagesFolder f in messagesFolder._subFolders)
            {
                _subFolders.Add(new MessagesFolder(f));
            }
        }

        /// <summary>
        /// конструктор с использованием потока
        /// </summary>
        /// <param name="stream">входной поток, из которого данные будут считываться и записываться в новый экземпляр</param>
        public MessagesFolder(Stream stream)
        {
            _messages = new ObservableCollection<Message>();
            // The reader is never disposed, because disposing a BinaryReader closes the underlying
            // stream, which the nested Message and subfolder readers still read from. Fields are
            // read in exactly the order Write emits them.
            BinaryReader br = new BinaryReader(stream);

            _id = br.ReadInt64();
            _name = br.ReadString();
            // Messages sit between the name and the flags, so each Message must consume exactly
            // the bytes its own Write produced or every later field is misread.
            int messagesCount = br.ReadInt32();

            for (int i = 0; i < messagesCount; i++)
            {
                Message message = new Message(stream);
                _messages.Add(message);
            }

            _isExpanded = br.ReadBoolean();
            _isSelected = br.ReadBoolean();
            _parentID = br.ReadInt64();

            // Subfolders are read recursively, depth first, each one a complete folder record.
            int subFolderCount = br.ReadInt32();
            for (int i = 0; i < subFolderCount; i++)
            {
                MessagesFolder subFolder = new MessagesFolder(stream);
                _subFolders.Add(subFolder);
            }
        }

        /// <summary>
        /// проверить, была ли ранее создана папка с ID
        /// </summary>
        /// <param name="id">ID папки</param>
        /// <returns>true - была создана, false - не была создана</returns>
        public bool IsExistFolderWithId(long id)
        {
            // Depth-first search that checks this folder itself first and stops at the first
            // match. A folder built without an ID has ID -1, so searching for -1 matches it.
            bool isExistFolder = false;
            if (ID == id)
            {
                isExistFolder = true;
            }
            else
            {
                foreach (MessagesFolder f in SubFolders)
                {
                    isExistFolder = f.IsExistFolderWithId(id);
                    if (isExistFolder)
                        break;
                }
            }
            return isExistFolder;
        }

        /// <summary>
        /// получение папки по ID
        /// </summary>
        /// <param name="id">ID папки</param>
        /// <returns>экземпляр класса</returns>
        public MessagesFolder GetFolderOnId(long id)
        {
            // Same traversal as IsExistFolderWithId. Returns null when no folder in the tree has
            // the ID, and the first one found in pre-order when IDs repeat.
            MessagesFolder messagesFolder = null;
            if (ID == id)
            {
                messagesFolder = this;
            }
            else
            {
                foreach (MessagesFolder f in SubFolders)
                {
                    messagesFolder = f.GetFolderOnId(id);
                    if (messagesFolder != null)
                        break;
                }
            }
            return messagesFolder;
        }

        /// <summary>
        /// получить ссылку на Message, лежащую в папке по заданному ID.
        /// </summary>
        /// <param name="id">ID сообщения</param>
        /// <returns>экземпляр класса</returns>
        public Message GetMessageOnId(long id)
        {
            // Looks only at this folder's own messages, not at subfolders. Returns null if none
            // match, and the first one if several share the ID.
            Message message = null;
            foreach (Message m in Messages)
            {
                if (m.ID == id)
                {
                    message = m;
                    break;
                }
            }
            return message;
        }

        /// <summary>
        /// идентификатор папки
        /// </summary>
        [DataMember]
        public long ID
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged("ID");
            }
        }

        /// <summary>
        /// наименование папки
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// список сообщений папки
        /// </summary>
        [DataMember]
        public ObservableCollection<Message> Messages
        {
            get { return _messages; }
            set
            {
                _messages = value;
                OnPropertyChanged("Messages");
            }
        }

        /// <summary>
        /// идентификатор родительского объекта папки
        /// </summary>
        [DataMember]
        public long ParentID
        {
            get { return _parentID; }
            set
            {
                _parentID = value;
                OnPropertyChanged("ParentID");
            }
        }

        /// <summary>
        /// список подпапок
        /// </summary>
        [DataMember]
        public ObservableCollection<MessagesFolder> SubFolders
        {
            get { return _subFolders; }
            set
            {
                _subFolders = value;
                OnPropertyChanged("SubFolders");
            }
        }

        /// <summary>
        /// установлена ли указанная папка
        /// </summary>
        [DataMember]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// указывает, развёрнута ли указанная папка
        /// </summary>
        [DataMember]
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// удалить указанные сообщения
        /// </summary>
        /// <param name="messages">список сообщений для удаления</param>
        public void RemoveMessages(IEnumerable<Message> messages)
        {
            // Stops with ArgumentException at the first message not in this folder (Contains uses
            // Message's equality). Messages before it have already been removed and reported.
            // MessageDeletedEvent fires before the removal, so handlers still find the message in
            // Messages.
            messages = messages.ToList();
            for(var i = 0; i < messages.Count(); ++i)
            {
                if(!Messages.Contains(messages.ElementAt(i)))
                {
                    throw new System.ArgumentException("Попытка удалить сообщение из папки, в которой нет такого сообщения.");
                }
                else
                {
                    if (MessageDeletedEvent != null)
                        MessageDeletedEvent(this, new MessageDeletedEventArgs(messages.ElementAt(i), _id));
                    Messages.Remove(messages.ElementAt(i));
                }
            }
        }

        /// <summary>
        /// перемещение указанных сообщений в указанную папку
        /// </summary>
        /// <param name="messages">список сообщений для перемещения</param>
        /// <param name="newFolder">папка, в которую перемещаются сообщения</param>
        public void MoveMessagesTo(IEnumerable<Message> messages, MessagesFolder newFolder)
        {
            // Moving to the same folder does nothing. Moved messages raise no MessageDeletedEvent.
            // The target receives them one at a time through AddMessages, in input order.
            if(this != newFolder)
            {
                messages = messages.ToList();
                for(var i = 0; i < messages.Count(); ++i)
                {
                    this._messages.Remove(messages.ElementAt(i));
                    newFolder.AddMessages(new List<Message>() { messages.ElementAt(i) });
                }
            }
        }

        /// <summary>
        /// добавить сообщения в папку
        /// </summary>
        /// <param name="messages">список сообщений для добавления</param>
        public void AddMessages(IEnumerable<Message> messages)
        {
            // Duplicates are not checked. Each message is appended, and Messages raises one
            // CollectionChanged per item.
            for(var i = 0; i < messages.Count(); ++i)
            {
                Messages.Add(messages.ElementAt(i));
            }
        }

        /// <summary>
        /// обработчик события PropertyChanged
        /// </summary>
        /// <param name="name">свойство</param>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// запись в поток BinaryWriter
        /// </summary>
        /// <param name="stream">поток, в который необходимо провести запись</param>
        public void Write(Stream stream)
        {
            // Layout, mirrored by the stream constructor: Int64 id, length-prefixed UTF-8 name,
            // Int32 message count and the messages, two bools, Int64 parent id, Int32 subfolder
            // count and the subfolders. An empty folder named "Имя" takes 8 + 7 + 4 + 1 + 1 + 8 +
            // 4 = 33 bytes, the name being one prefix byte plus six UTF-8 bytes. The writer is not
            // disposed, so the stream stays open for the caller. BinaryWriter rejects a null Name.
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_id);
            writer.Write(_name);
            writer.Write(_messages.Count);
            foreach (Message m in _messages)
            {
                m.Write(stream);
            }

            writer.Write(_isExpanded);
            writer.Write(_isSelected);
            writer.Write(_parentID);

            writer.Write(_subFolders.Count);
            foreach (MessagesFolder f in _subFolders)
            {
                f.Write(stream);
            }
        }
    }

    /// <summary>
    /// клсасс, содержащий информацию об удаленных сообщениях
    /// </summary>
    public class MessageDeletedEventArgs : System.EventArgs
    {
        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="messageDeleted">удалённое сообщение</param>
        /// <param name="messagesFolderID">id папки</param>
        public MessageDeletedEventArgs(Message messageDeleted, long messagesFolderID)
        {
            MessageDeleted = messageDeleted;
            MessagesFolderID = messagesFolderID;
        }

        /// <summary>
        /// сообщение
        /// </summary>
        [DataMember]
        public Message MessageDeleted { get; set; }


        /// <summary>
        /// идентификатор папки
        /// </summary>
        [DataMember]
        public long MessagesFolderID { get; set; }
    }

}
