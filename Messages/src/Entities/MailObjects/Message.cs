/*
 * Represents one mail message and its reply tree: sender, recipients, text, attachments,
 * signatures and nested child messages, with every property setter raising PropertyChanged. A
 * message can be rebuilt from a binary stream by the Stream constructor and written back by Write;
 * the two walk the fields in the same fixed order and recurse into attachments, child messages and
 * signatures, so they must change together. CopyFrom gives independent list instances and
 * deep-copies the child messages, and CompareFieldsValues compares two messages field by field,
 * treating lists as unordered. ToStringXML and ToBytesArray render the text, title, attachment
 * hashes and a chosen number of leading signatures as a tagged string and its UTF-16 bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.MailObjects
{
    /// <summary>
    /// Сообщения
    /// </summary>
    [DataContract]
    public class Message : INotifyPropertyChanged, ISerializable
    {
        /// <summary>
        /// Состояние
        /// </summary>
        [DataMember(Name = "_state")]
        private MessageState _state;

        /// <summary>
        /// Важность
        /// </summary>
        [DataMember(Name = "_important")]
        private bool _important;

        /// <summary>
        /// Сообщения время первого прочтения
        /// null - если не прочитано
        /// </summary>
        [DataMember(Name = "_dateOfFirstRead")]
        private DateTime? _dateOfFirstRead;

        /// <summary>
        /// Тип последнего дочернего сообщения
        /// </summary>
        [DataMember(Name = "_typeOfChild")]
        private TypeOfMessage? _typeOfChild;
        
        /// <summary>
        /// Вложения
        /// </summary>
        private List<Attachment> _attachments = new List<Attachment>();

        /// <summary>
        /// Текст
        /// </summary>
        [DataMember(Name = "_text")]
        private String _text = "";
        /// <summary>
        /// Дата
        /// </summary>
        [DataMember(Name = "_date")]
        private DateTime _date = new DateTime(1, 1, 1);
        /// <summary>
        /// Идентификатор
        /// </summary>
        [DataMember(Name = "_ID")]
        private Int64 _ID = -1;
        /// <summary>
        /// Название
        /// </summary>
        [DataMember(Name = "_title")]
        private string _title = "";

        /// <summary>
        /// Разрешение на удаление сообщения пользователем
        /// </summary>
        [DataMember(Name = "_allowDeletion")]
        private bool _allowDeletion = true;

        /// <summary>
        /// Идентификатор отправителя
        /// </summary>
        [DataMember(Name = "_fromID")]
        private string _fromID = "";
        /// <summary>
        /// Имя отправителя
        /// </summary>
        [DataMember(Name = "_fromName")]
        private string _fromName = "";
        /// <summary>
        /// Организация отправителя
        /// </summary>
        [DataMember(Name = "_fromOrganization")]
        private string _fromOrganization = "";
        /// <summary>
        /// Роль отправителя
        /// </summary>
        [DataMember(Name = "_fromRole")]
        private string _fromRole = "";

        /// <summary>
        /// Адресаты (Имя + Организация + Роль)
        /// </summary>
        [DataMember(Name = "_toNamesAsString")]
        private string _toNamesAsString = "";
        /// <summary>
        /// Идентификаторы адресатов (логины)
        /// </summary>
        [DataMember(Name = "_toIDs")]
        private List<string> _toIDs = new List<string>();
        /// <summary>
        /// Имена адресатов
        /// </summary>
        [DataMember(Name = "_toNames")]
        private List<string> _toNames = new List<string>();
        /// <summary>
        /// ID родительского сообщения
        /// </summary>
        [DataMember(Name = "_parentID")]
        private long _parentID = -1;

        /// <summary>
        /// Дочерние сообщения
        /// </summary>
        [DataMember(Name = "_subMessages")]
        private ObservableCollection<Message> _subMessages = new ObservableCollection<Message>();

        /// <summary>
        /// Подписи
        /// </summary>
        [DataMember(Name = "_signatures")]
        private List<Signature> _signatures = new List<Signature>();

        /// <summary>
        /// Конструктор класса сообщения
        /// </summary>
        public Message()
        {
            // The attachment list starts empty, so a new message can be filled by adding to
            // Attachments directly.
            Attachments = new List<Attachment>();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="msg">Сообщение-источник</param>
        public Message(Message msg)
        {
            // All state comes from CopyFrom through the property setters; no handler can be
            // subscribed yet, so those setters raise no events here.
            CopyFrom(msg);
        }

        /// <summary>
        /// Конструктор считывает данные из потока
        /// </summary>
        /// <param name="stream">Поток, откуда считываются данные</param>
        public Message(Stream stream)
        {
            Attachments = new List<Attachment>();
            // The reader is not disposed, because disposing a BinaryReader closes the stream, and
            // the nested Attachment, Message and Signature constructors below keep reading from
            // that same stream.
            BinaryReader br = new BinaryReader(stream);
            // Fields are read in exactly the order Write emits them, so any change to one method
            // must be mirrored in the other or every later field is misread.
            _ID = br.ReadInt64();
            _fromID = br.ReadString();
            _fromName = br.ReadString();
            _fromOrganization = br.ReadString();
            _fromRole = br.ReadString();

            // Each recipient list is an Int32 count followed by that many strings; a count of zero
            // gives an empty list.
            int count = br.ReadInt32();
            _toIDs = new List<string>();
            for (int i = 0; i < count; i++)
            {
                _toIDs.Add(br.ReadString());
            }

            count = br.ReadInt32();
            _toNames = new List<string>();
            for (int i = 0; i < count; i++)
            {
                _toNames.Add(br.ReadString());
            }

            _toNamesAsString = br.ReadString();
            // Only the ticks are stored, so the restored date has DateTimeKind.Unspecified
            // whatever kind it had when written.
            _date = new DateTime(br.ReadInt64());
            _text = br.ReadString();
            // A stored 1 becomes Read and any other value becomes New; Write stores 1 for Read and
            // 0 for every other state.
            _state = br.ReadInt32() == 1 ? MessageState.Read : MessageState.New;
            _important = br.ReadBoolean();
            _title = br.ReadString();

            // Each Attachment reads its own record from the current stream position, so the bytes
            // must have come from Attachment.Write in the same order.
            count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Attachment attach = new Attachment(stream);
                _attachments.Add(attach);
            }

            _allowDeletion = br.ReadBoolean();

            // A presence flag precedes the optional date: true is followed by the ticks, false by
            // nothing, and false leaves the field null.
            if (br.ReadBoolean())
            {
                _dateOfFirstRead = new DateTime(br.ReadInt64());
            }

            _parentID = br.ReadInt64();

            // The same flag scheme is used for the child type, which is stored as its integer
            // value.
            if (br.ReadBoolean())
            {
                _typeOfChild = (TypeOfMessage)br.ReadInt32();
            }

            // Child messages recurse through this constructor, so the stream holds the tree
            // depth-first: each child's full record, including its own children and signatures,
            // comes before its next sibling.
            count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Message msg = new Message(stream);
                _subMessages.Add(msg);
            }


            // Signatures are the last block of each message record, after all of its child
            // messages.
            count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Signature signature = new Signature(stream);
                _signatures.Add(signature);
            }
        }

        /// <summary>
        /// Копирует данные из одного сообщения в другое
        /// </summary>
        /// <param name="msg">Сообщение-источник</param>
        public void CopyFrom(Message msg)
        {
            // Values are assigned through the properties, so any handlers already subscribed to
            // this instance get one PropertyChanged per field.
            State = msg.State;
            Important = msg.Important;
            Title = msg.Title;
            Date = msg.Date;
            Text = msg.Text;
            ID = msg.ID;
            AllowDeletion = msg.AllowDeletion;
            DateOfFirstRead = msg.DateOfFirstRead;

            // A new list is built so that adding or removing attachments on the copy leaves the
            // source's list unchanged.
            Attachments = new List<Attachment>(msg.Attachments);
            FromID = msg.FromID;
            FromName = msg.FromName;
            FromOrganization = msg.FromOrganization;
            FromRole = msg.FromRole;
            ToIDs = new List<string>(msg.ToIDs);
            ToNamesList = new List<string>(msg.ToNamesList);
            // The source's ToNames getter rebuilds its string from the source's name list, so the
            // value stored here is the joined form of that list, for example "Ann;Bob;".
            ToNames = msg.ToNames;
            ParentID = msg.ParentID;
            TypeOfChild = msg.TypeOfChild;

            // Child messages are copied recursively through the copy constructor, so the whole
            // subtree is duplicated rather than shared with the source.
            SubMessages = new ObservableCollection<Message>();
            foreach (var message in msg.SubMessages)
            {
                SubMessages.Add(new Message(message));
            }

            // Signatures get a new list, like attachments and recipients.
            Signatures = new List<Signature>(msg.Signatures);
        }

        /// <summary>
        /// Сравнение полей сообщений по значениям
        /// </summary>
        /// <param name="msg">Другое сообщение</param>
        public bool CompareFieldsValues(Message msg)
        {
            // The non-short-circuit & evaluates every comparison; lists are compared as unordered
            // multisets, so ToIDs ["a","b"] and ["b","a"] are equal while ["a","a"] and ["a","b"]
            // are not. SubMessages and the stored ToNames string take no part, and msg must not be
            // null.
            bool equal = (State == msg.State) &
                                    (Important == msg.Important)
                                    & (Title == msg.Title)
                                    & (Date == msg.Date)
                                    & (Text == msg.Text)
                                    & (ID == msg.ID)
                                    & (AllowDeletion == msg.AllowDeletion)
                                    & (DateOfFirstRead == msg.DateOfFirstRead)
                                    & (compareLists(Attachments, msg.Attachments))
                                    & (FromID == msg.FromID)
                                    & (FromName == msg.FromName)
                                    & (FromOrganization == msg.FromOrganization)
                                    & (FromRole == msg.FromRole)
                                    & (compareLists(ToIDs, msg.ToIDs))
                                    & (compareLists(ToNamesList, msg.ToNamesList))
                                    & (ParentID == msg.ParentID)
                                    & (TypeOfChild == msg.TypeOfChild)
                                    & (compareLists(Signatures, msg.Signatures));

            return equal;
        }

        #region Props

        /// <summary>
        /// Идентификатор
        /// </summary>
        [DataMember(Name = "ID")]
        public Int64 ID
        {
            get { return _ID; }
            set
            {
                // Every setter here stores the value and raises PropertyChanged unconditionally,
                // even when the new value equals the old one.
                _ID = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ID"));
            }
        }

        /// <summary>
        /// Состояние
        /// </summary>
        [DataMember(Name = "State")]
        public MessageState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                OnPropertyChanged(new PropertyChangedEventArgs("State"));
            }
        }

        /// <summary>
        /// Важность
        /// </summary>
        [DataMember(Name = "Important")]
        public bool Important
        {
            get
            {
                return _important;
            }
            set
            {
                _important = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Important"));
            }
        }

        /// <summary>
        /// Название
        /// </summary>
        [DataMember(Name = "Title")]
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Title"));
            }
        }

        /// <summary>
        /// Дата
        /// </summary>
        [DataMember(Name = "Date")]
        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Date"));
            }
        }

        /// <summary>
        /// Текст
        /// </summary>
        [DataMember(Name = "Text")]
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Text"));
            }
        }

        /// <summary>
        /// Вложения
        /// </summary>
        [DataMember(Name="Attachments")]
        public List<Attachment> Attachments
        {
            get
            {
                // The live list is returned, so adding to or removing from it raises no
                // PropertyChanged; only assigning a whole new list does.
                return _attachments;
            }
            set
            {
                _attachments = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Attachments"));
            }
        }

        /// <summary>
        /// Разрешить удаление
        /// </summary>
        [DataMember(Name="AllowDeletion")]
        public bool AllowDeletion
        {
            get { return _allowDeletion; }
            set 
            {
                _allowDeletion = value;
                OnPropertyChanged(new PropertyChangedEventArgs("AllowDeletion"));
            }
        }

        /// <summary>
        /// Дата первого прочтения
        /// null - если дата не определена
        /// </summary>
        [DataMember(Name="DateOfFirstRead")]
        public DateTime? DateOfFirstRead
        {
            get { return _dateOfFirstRead; }
            set 
            {
                _dateOfFirstRead = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DateOfFirstRead"));
            }
        }

        /// <summary>
        /// Логин отправителя
        /// </summary>
        [DataMember(Name="FromID")]
        public string FromID
        {
            get { return _fromID; }
            set
            {
                _fromID = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FromID"));
            }
        }

        /// <summary>
        /// Имя отправителя
        /// </summary>
        [DataMember(Name="FromName")]
        public string FromName
        {
            get { return _fromName; }
            set 
            {
                _fromName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FromName"));
            }
        }

        /// <summary>
        /// Организация отправителя
        /// </summary>
        [DataMember(Name="FromOrganization")]
        public string FromOrganization
        {
            get { return _fromOrganization; }
            set 
            {
                _fromOrganization = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FromOrganization"));
            }
        }

        /// <summary>
        /// Роль отправителя
        /// </summary>
        [DataMember(Name="FromRole")]
        public string FromRole
        {
            get { return _fromRole; }
            set 
            {
                _fromRole = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FromRole"));
            }
        }

        /// <summary>
        /// Логины получетелей
        /// </summary>
        [DataMember(Name="ToIDs")]
        public List<string> ToIDs
        {
            get { return _toIDs; }
            set 
            {
                _toIDs = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ToIDs"));
            }
        }

        /// <summary>
        /// Имена получетелей
        /// </summary>
        [DataMember(Name="ToNamesList")]
        public List<string> ToNamesList
        {
            // Backed by the _toNames field; this list and ToIDs are parallel, with a recipient's
            // name and login at the same index.
            get { return _toNames; }
            set
            {
                _toNames = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ToNamesList"));
            }
        }

        /// <summary>
        /// Имена получетелей в виде строки
        /// </summary>
        [DataMember(Name="ToNames")]
        public string ToNames
        {
            get
            {
                // The string is rebuilt from the name list on every read, overwriting whatever the
                // setter stored; each name is followed by a semicolon, so ["Ann","Bob"] gives
                // "Ann;Bob;" and an empty list gives "".
                _toNamesAsString = "";
                foreach (string name in _toNames)
                {
                    _toNamesAsString += string.Format("{0};", name);
                }

                return _toNamesAsString;
            }
            set
            {
                // The stored value is replaced again on the next read, so assigning here mainly
                // tells listeners to read the string again.
                _toNamesAsString = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ToNames"));
            }
        }

        /// <summary>
        /// ID родительского сообщения
        /// </summary>
        [DataMember(Name="ParentID")]
        public long ParentID
        {
            get
            {
                return _parentID;
            }
            set
            {
                _parentID = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ParentID"));
            }
        }

        /// <summary>
        /// Тип последнего дочернего сообщения
        /// </summary>
        public TypeOfMessage? TypeOfChild
        {
            get 
            {
                // The property carries no DataMember attribute, while its backing field does.
                return _typeOfChild;
            }
            set 
            {
                _typeOfChild = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TypeOfChild"));
            }
        }

        /// <summary>
        /// Дочерние сообщения
        /// </summary>
        [DataMember(Name="SubMessages")]
        public ObservableCollection<Message> SubMessages
        {
            // ObservableCollection raises its own change events for adds and removes;
            // PropertyChanged here fires only when the collection is replaced.
            get { return _subMessages; }
            set
            {
                _subMessages = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SubMessages"));
            }
        }

        /// <summary>
        /// Подписи
        /// </summary>
        [DataMember(Name="Signatures")]
        public List<Signature> Signatures
        {
            get
            {
                return _signatures;
            }
            set
            {
                _signatures = value;
                OnPropertyChanged( new PropertyChangedEventArgs("Signatures"));
            }
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The event is null while nothing is subscribed, so it is invoked only after this
            // check.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Переопределение ToString
        /// </summary>
        public override string ToString()
        {
            // Placeholders are numbered out of order: {10} and {11} are FromOrganization and
            // FromRole, {12} is ParentID. Reading ToNames here also refreshes _toNamesAsString,
            // and a null DateOfFirstRead prints as empty text.
            return string.Format(
                 "ID = {0}; Title = {1}; From = {2}; FromOrganization = {10}, FromRole = {11}; To = {3}; Date = {4}; Text = {5}; State = {6}; Important = {7}; Allow deletion = {8}; Date of first read = {9}; ParentID = {12}"
                , ID
                , Title
                , FromName
                , ToNames
                , Date
                , Text
                , State
                , Important
                , AllowDeletion
                , DateOfFirstRead
                , FromOrganization
                , FromRole
                , ParentID
                );
        }

        /// <summary>
        /// Удалить адрес получателя и сдвинуть все строки
        /// </summary>
        /// <param name="index">Индекс строки для удаления, начиная с нуля</param>
        public void RemoveToAddress(int index)
        {
            // Removes the name and the login at the same index, so the two parallel lists stay
            // aligned; an index outside the name list throws before either list changes.
            ToNamesList.RemoveAt(index);
            ToIDs.RemoveAt(index);

            // Raises the change notification so views showing ToNames read the rebuilt string.
            UpdateToNamesOnForm();
        }

        /// <summary>
        /// Проверка возможности ответить на сообщение
        /// (Запретить отвечать самому себе)
        /// </summary>
        /// <param name="userLogin">Идентификатор пользователя</param>
        public bool CanBeAnswered(string userLogin)
        {
            bool canBeAnswered = false;
            // False when the sender is empty or is the user, for example FromID "ivan" with
            // userLogin "ivan"; any other non-empty sender gives true.
            if (FromID != string.Empty && FromID != userLogin)
            {
                canBeAnswered = true;
            }

            return canBeAnswered;
        }

        /// <summary>
        /// Проверка возможности переслать сообщение
        /// (Разрешить только тем у кого это сообщение уже есть в ящике
        /// )
        /// </summary>
        /// <param name="userLogin">Идентификатор пользователя</param>
        public bool CanBeForwarded(string userLogin)
        {
            bool canBeForwarded = false;
            // True when the user is the sender or any of the recipient logins; the comparison is
            // exact and case-sensitive.
            if (FromID == userLogin || ToIDs.Contains(userLogin))
            {
                canBeForwarded = true;
            }

            return canBeForwarded;
        }

        /// <summary>
        /// Проверка возможности отправить
        /// (Запретить отравлять самому себе)
        /// </summary>
        /// <param name="userLogin">Идентификатор пользователя</param>
        public bool CanBeSend(string userLogin)
        {
            bool canBeForwarded = false;
            // True only when the user is neither the sender nor any recipient login.
            if (FromID != userLogin && !ToIDs.Contains(userLogin))
            {
                canBeForwarded = true;
            }

            return canBeForwarded;
        }


        #region связанное с TO адресатом (использование карандаша)
        /// <summary>
        /// Обновить сроку 
        /// </summary>
        public void UpdateToNamesOnForm()
        {
            // Assigning an empty string raises PropertyChanged for ToNames; the getter then
            // recomputes the text from the current name list.
            ToNames = "";
        }
        #endregion //Связанное с TO адресатом (использование карандаша)
        #endregion


        #region Serializing methods

        public void Write(Stream stream)
        {
            // Like the reader in the Stream constructor, the writer stays undisposed so the stream
            // remains open for the nested Write calls below.
            BinaryWriter bw = new BinaryWriter(stream);
            bw.Write(_ID);
            bw.Write(_fromID);
            bw.Write(_fromName);
            bw.Write(_fromOrganization);
            bw.Write(_fromRole);

            bw.Write(_toIDs.Count);
            foreach (string toID in _toIDs)
            {
                bw.Write(toID);
            }

            bw.Write(_toNames.Count);
            foreach (string nameID in _toNames)
            {
                bw.Write(nameID);
            }

            // The string is written as the field currently holds it; the field is refreshed from
            // the name list only when the ToNames getter has run.
            bw.Write(_toNamesAsString);
            bw.Write(_date.Ticks);
            bw.Write(_text);
            // State is reduced to 1 for Read and 0 otherwise, matching the reader.
            bw.Write(_state == MessageState.Read ? 1 : 0);
            bw.Write(_important);
            bw.Write(_title);

            bw.Write(_attachments.Count);
            foreach (Attachment attach in _attachments)
            {
                attach.Write(stream);
            }

            bw.Write(_allowDeletion);
            // The flag goes first so the reader knows whether ticks follow.
            bw.Write(_dateOfFirstRead.HasValue);

            if (_dateOfFirstRead.HasValue)
            {
                bw.Write(_dateOfFirstRead.Value.Ticks);
            }

            bw.Write(_parentID);

            // Writes false alone when there is no child type, or true followed by its integer
            // value.
            if (!_typeOfChild.HasValue)
            {
                bw.Write(false);
            }
            else
            {
                bw.Write(true);
                bw.Write((int)_typeOfChild.Value);
            }

            // Children write themselves recursively here, producing the depth-first layout that
            // the Stream constructor expects.
            bw.Write(_subMessages.Count);
            foreach (var subMessage in _subMessages)
            {
                subMessage.Write(stream);
            }

            // Each signature writes its own record after the count.
            bw.Write(_signatures.Count);
            foreach (var signature in _signatures)
            {
                signature.Write(stream);
            }
        }

        /// <summary>
        /// Преобразовать Сообщение(сообщение в дерерве сообщений) в XML 
        /// с добавлением заданного(countOfSignatures) количества подписей
        /// </summary>
        /// <param name="countOfSignatures">Требуемое количество подписей</param>
        public string ToStringXML(int countOfSignatures)
        {
            // countOfSignatures may not exceed the stored signatures; for example asking for 3
            // when 2 are stored throws. Zero or a negative count passes and yields no signatures.
            if (countOfSignatures > Signatures.Count)
            {
                throw new OutOfMemoryException("Количество требуемых подписей " + countOfSignatures.ToString()
                    + ", а в сообщении всего "+Signatures.Count+" подписей.");
            }


            // Attachments are represented by the MD5 hash of their data rather than the data
            // itself, each hash byte written as a space and its decimal value, for example bytes
            // 10 and 255 give " 10 255".
            string xmlAttachments = "";
            foreach (var att in Attachments)
            {
                var xmlbytes = "";
                byte[] hash;
                // A new MD5 instance is created and disposed for each attachment.
                using (MD5 md5Hash = MD5.Create())
                {
                    hash = md5Hash.ComputeHash(att.Data);
                }
                foreach (byte oneByte in hash)
                {
                    xmlbytes = xmlbytes + " " + oneByte.ToString();
                }
                xmlAttachments = xmlAttachments + "<Attachment>" + "<Name>" + att.Name + "</Name>" +
                                 "<Length>" + att.Length + "</Length>" +
                                 "<Data>" + xmlbytes + "</Data>" + "</Attachment>";
            }

            string xmlSignatures = "";
            // Only the first countOfSignatures signatures in list order are included, so the
            // result depends on the order of the Signatures list.
            for (int i = 0; i < countOfSignatures; i++)
            {
                var xmlbytes = "";
                // Signature bytes use the same space-separated decimal form as the attachment
                // hashes.
                foreach (byte oneByte in Signatures[i].BytesArray)
                {
                    xmlbytes = xmlbytes + " " + oneByte.ToString();
                }
                xmlSignatures = xmlSignatures + "<Signature>" + "<Name>" + Signatures[i].NameOfSubscriber + "</Name>" +
                                 "<Datetime>" + Signatures[i].DateTimeOfSubscription +  "</Datetime>" +
                                 "<Bytes>" + xmlbytes + "</Bytes>" + "</Signature>";
            }

            // Only the text, title, attachments and chosen signatures go into the string; sender,
            // recipients, dates, IDs and child messages do not affect it.
            string xmlString = "<Text>"+Text+"</Text>" +
                                   "<Title>"+Title+"</Title>" +
                                   "<Attachments>" + xmlAttachments + "</Attachments>"+
                                   "<Signatures>" + xmlSignatures + "</Signatures>";

            return xmlString;
        }

        /// <summary>
        /// Перевод сообщения(сообщение в дереве сообщений) в двоичный массив (Encoding = Unicode)
        /// </summary>
        /// <param name="countOfSignatures">Требуемое количество подписей</param>
        public byte[] ToBytesArray(int countOfSignatures)
        {
            // The same countOfSignatures rule applies, so the same exception can come from here.
            string str = ToStringXML(countOfSignatures);
            // Each char is one UTF-16 code unit of two bytes, so a string of 5 chars gives 10
            // bytes.
            byte[] result = new byte[str.Length * 2];
            // BlockCopy copies the chars' memory as it is, which gives the UTF-16 code units in
            // the machine's byte order, low byte first on little-endian platforms.
            System.Buffer.BlockCopy(str.ToCharArray(), 0, result, 0, result.Length);
            return result;
        }

        /// <summary>
        /// Compares two attachment lists as multisets using Attachment.Equal. Unequal counts fail
        /// at once; otherwise each element of first must claim a still-unmatched equal element of
        /// second, which takes quadratic time in the list length.
        /// </summary>
        private bool compareLists(List<Attachment> first, List<Attachment> second)
        {
            bool equalcount = true;
            if (first.Count == second.Count)
            {
                // shadow holds the indices in second not yet matched, so one element of second
                // cannot satisfy two equal elements of first.
                var shadow = new List<int>();
                for (int i = 0; i < second.Count; i++)
                {
                    shadow.Add(i);
                }
                for (int i = 0; i < first.Count; i++)
                {
                    bool findequal = false;
                    for (int j = 0; j < shadow.Count; j++)
                    {
                        // With first [A,A] and second [A,B], the first A claims index 0 and leaves
                        // shadow [1]; the second A fails against B, so the result is false.
                        if (first[i].Equal(second[shadow[j]]))
                        {
                            findequal = true;
                            // Removing the matched index ends this element's search; the break
                            // that follows keeps the loop from running past the changed list.
                            shadow.RemoveAt(j);
                            break;
                        }

                    }
                    // One element of first with no match is enough to decide false, so the outer
                    // loop stops here.
                    if (findequal == false)
                    {
                        equalcount = false;
                        break;
                    }
                }
            }
            else
			{
				equalcount = false;
			}

            return equalcount;
        }

        /// <summary>
        /// Same multiset comparison for strings, using ==, which compares ordinally and is
        /// case-sensitive, so "Ann" and "ann" do not match.
        /// </summary>
        private bool compareLists(List<string> first, List<string> second)
        {
            bool equalcount = true;
            if (first.Count == second.Count)
            {
                var shadow = new List<int>();
                for (int i = 0; i < second.Count; i++)
                {
                    shadow.Add(i);
                }
                for (int i = 0; i < first.Count; i++)
                {
                    bool findequal = false;
                    for (int j = 0; j < shadow.Count; j++)
                    {
                        // Two null entries compare equal here, so nulls also match each other one
                        // for one.
                        if (first[i] == second[shadow[j]])
                        {
                            findequal = true;
                            shadow.RemoveAt(j);
                            break;
                        }

                    }
                    if (findequal == false)
                    {
                        equalcount = false;
                        break;
                    }
                }
            }
            else
            {
                equalcount = false;
            }

            return equalcount;
        }

        /// <summary>
        /// Same multiset comparison for signature lists, matching elements through Signature.Equal.
        /// </summary>
        private bool compareLists(List<Signature> first, List<Signature> second)
        {
            bool equalcount = true;
            if (first.Count == second.Count)
            {
                var shadow = new List<int>();
                for (int i = 0; i < second.Count; i++)
                {
                    shadow.Add(i);
                }
                for (int i = 0; i < first.Count; i++)
                {
                    bool findequal = false;
                    for (int j = 0; j < shadow.Count; j++)
                    {
                        // The matched index leaves shadow, so with duplicate signatures in first
                        // the second list must contain as many equal copies.
                        if (first[i].Equal(second[shadow[j]]))
                        {
                            findequal = true;
                            shadow.RemoveAt(j);
                            break;
                        }

                    }
                    if (findequal == false)
                    {
                        equalcount = false;
                        break;
                    }
                }
            }
            else
            {
                equalcount = false;
            }

            return equalcount;
        }

        #endregion

    }

}
