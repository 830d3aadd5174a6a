/*
 * Models a contact group as a tree node that holds its own contacts and nested subgroups, with
 * property change notifications. A group can be built empty, deep-copied from another group, or
 * read from a binary stream in the same field order that Write produces, recursing into contacts
 * and subgroups. IsExistGroupWithId and GetGroupOnId search the tree depth-first by ID. Property
 * setters raise PropertyChanged through OnPropertyChanged, while the constructors and CopyFrom
 * assign fields directly and raise nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using System.Xml.Linq;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.MailObjects
{
    /// <summary>
    /// Группа контактов
    /// </summary>
    [DataContract]
    public class ContactsGroup:System.ComponentModel.INotifyPropertyChanged,ISerializable
    {
        #region Variables

        #region Filter
        /// <summary>
        /// Фильтр имени контакта
        /// </summary>
        [DataMember(Name = "FilterName")]
        public string FilterName;
        /// <summary>
        /// Фильтр организации контакта
        /// </summary>
        [DataMember(Name = "FilterOrganization")]
        public string FilterOrganization;
        /// <summary>
        /// Фильтр роли контакта
        /// </summary>
        [DataMember(Name = "FilterRole")]
        public string FilterRole;
        #endregion

        #region Private variables
        /// <summary>
        /// Идентификатор группы
        /// </summary>
        [DataMember(Name = "_id")]
        private long _id;
        /// <summary>
        /// Идентификатор родительской группы
        /// </summary>
        [DataMember(Name = "_parentID")]
        private long _parentID;
        /// <summary>
        /// Имя группы
        /// </summary>
        [DataMember(Name = "_name")]
        private string _name;
        /// <summary>
        /// Признак того что группа является системной(не редактируется)
        /// </summary>
        [DataMember(Name = "_isSystem")]
        private bool _isSystem;
        /// <summary>
        /// Коллекция контактов группы
        /// </summary>
        private ObservableCollection<Contact> _contacts;
        /// <summary>
        /// Признак того что узел группы является раскрытым
        /// </summary>
        [DataMember(Name = "_isExpanded")]
        private bool _isExpanded;
        /// <summary>
        /// Признак того, что группа выбрана
        /// </summary>
        [DataMember(Name = "_isSelected")]
        private bool _isSelected;
        /// <summary>
        /// Коллекция подгрупп
        /// </summary>
        [DataMember(Name = "_subGroups")]
        private System.Collections.ObjectModel.ObservableCollection<ContactsGroup> _subGroups;
        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Класс описывающий группу
        /// </summary>
        public ContactsGroup()
        {
            // Both collections are created here, so Contacts and SubGroups are not null on a new
            // group; ID and ParentID start at -1, so a fresh group matches a search for ID -1.
            _contacts = new ObservableCollection<Contact>();
            _subGroups = new ObservableCollection<ContactsGroup>();
            _id = -1;
            _parentID = -1;
            _isSystem = false;
            _name = "default name";
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="contactsGroup">Контакт источник</param>
        public ContactsGroup(ContactsGroup contactsGroup)
        {
            // All state, including new collections, comes from CopyFrom; the source must not be
            // null, or reading its properties there throws NullReferenceException.
            CopyFrom(contactsGroup);
        }
        
        /// <summary>
        /// Конструктор считывает данные из потока
        /// </summary>
        /// <param name="stream">Поток, откуда считываются данные</param>
        public ContactsGroup(Stream stream)
        {
            _contacts = new ObservableCollection<Contact>();
            _subGroups = new System.Collections.ObjectModel.ObservableCollection<ContactsGroup>();

            // Reads fields in the same order Write writes them: ID, name, parent ID, three flags,
            // then the contact count and each contact, then the subgroup count and each subgroup.
            // A change to one side must be mirrored in the other, or later fields are read from
            // the wrong bytes. Example: a group named "default name" with no contacts or subgroups
            // takes 8 + 13 (one length byte plus 12 UTF-8 bytes) + 8 + 3 + 4 + 4 = 40 bytes.
            BinaryReader br = new BinaryReader(stream);
            _id = br.ReadInt64();
            _name = br.ReadString();
            _parentID = br.ReadInt64();
            _isSystem = br.ReadBoolean();
            _isExpanded = br.ReadBoolean();
            _isSelected = br.ReadBoolean();

            // Each Contact is given the same stream and must leave it positioned at the start of
            // the next contact or the subgroup count.
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Contact contact = new Contact(stream);
                _contacts.Add(contact);
            }

            count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each subgroup reads its whole subtree before the next sibling starts, so the
                // nesting read back follows the nesting that was written.
                var contactsGroup = new ContactsGroup(stream);
                _subGroups.Add(contactsGroup);
            }
        }

        /// <summary>
        /// Копирует данные из одного контакта в другой
        /// </summary>
        /// <param name="contactsGroup">Контакт-источник</param>
        public void CopyFrom(ContactsGroup contactsGroup)
        {
            // Copies ID, parent ID, system flag and name only; IsExpanded, IsSelected and the
            // filter fields keep whatever values the target already had.
            _id = contactsGroup.ID;
            _parentID = contactsGroup.ParentID;
            _isSystem = contactsGroup.IsSystem;
            _name = contactsGroup.Name;

            // Fresh collections holding new Contact and ContactsGroup instances make the copy
            // deep, so changing the copy's lists leaves the source untouched; the fields are
            // assigned directly, so no PropertyChanged is raised.
            _contacts = new ObservableCollection<Contact>();
            foreach (Contact contact in contactsGroup.Contacts)
            {
                _contacts.Add(new Contact(contact));
            }

            _subGroups = new ObservableCollection<ContactsGroup>();
            foreach (var group in contactsGroup.SubGroups)
            {
                // The copy constructor calls CopyFrom again, so the whole subtree below this
                // subgroup is copied.
                _subGroups.Add(new ContactsGroup(group));
            }
        }

        /// <summary>
        /// Pre-order depth-first walk: checks this group's ID first, then each subgroup's subtree
        /// in order, stopping at the first hit. Example: root 1 with subgroups 2 (holding 5) and 3;
        /// searching for 5 visits 1, 2 and 5 and never reaches 3.
        /// </summary>
        public bool IsExistGroupWithId(Int64 id)
        {
            bool isExist = false;
            if (ID == id)
            {
                isExist = true;
            }
            else
            {
                foreach (var contactsGroup in SubGroups)
                {
                    if (contactsGroup.IsExistGroupWithId(id))
                    {
                        isExist = true;
                        break;
                    }
                }
            }

            return isExist;
        }

        /// <summary>
        /// Same walk as IsExistGroupWithId but returns the node itself; with duplicate IDs the
        /// first in pre-order wins, and null means no node in this subtree has the ID.
        /// </summary>
        public ContactsGroup GetGroupOnId(Int64 id)
        {
            ContactsGroup group = null;

            if (ID == id)
            {
                group = this;
            }
            else
            {
                foreach (var contactsGroup in SubGroups)
                {
                    // group is overwritten by each subtree's result, so it stays null only if
                    // every subtree misses.
                    group = contactsGroup.GetGroupOnId(id);
                    if (group != null)
                    {
                        break;
                    }
                }
            }

            return group;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Идентификатор группы
        /// </summary>
        [DataMember(Name = "ID")]
        public Int64 ID
        {
            get
            {
                return _id;
            }
            set
            {
                // Each setter stores the value and notifies every time, even when the new value
                // equals the old one.
                _id = value;
                OnPropertyChanged("ID");
            }
        }

        /// <summary>
        /// Идентификатор родительской группы
        /// </summary>
        [DataMember(Name = "ParentID")]
        public Int64 ParentID
        {
            get
            {
                return _parentID;
            }
            set
            {
                _parentID = value;
                OnPropertyChanged("ParentID");
            }
        }

        /// <summary>
        /// Имя контакта
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Признак того, что группа является системной
        /// </summary>
        [DataMember(Name = "IsSystem")]
        public bool IsSystem
        {
            get
            {
                return _isSystem;
            }
            set
            {
                _isSystem = value;
                OnPropertyChanged("IsSystem");
            }
        }

        /// <summary>
        /// Контакты, принадлежащие группе
        /// </summary>
        [DataMember(Name = "Contacts")]
       public ObservableCollection<Contact> Contacts
        {
            get
            {
                return _contacts;
            }
            set
            {
                // Replacing the collection raises a notification for the property itself; code
                // holding the old collection keeps the old instance. Nothing here rejects null,
                // and a null collection makes Write, the searches, AddContact and RemoveContact
                // throw.
                _contacts = value;
                OnPropertyChanged("Contacts");
            }
        }

        /// <summary>
        ///  Подгруппы
        /// </summary>
        [DataMember(Name="SubGroups")]
        public ObservableCollection<ContactsGroup> SubGroups
        {
            get
            {
                return _subGroups;
            }
            set
            {
                _subGroups = value;
                OnPropertyChanged("SubGroups");
            }
        }

        /// <summary>
        /// Признак того, что группа является выбранной
        /// </summary>
        [DataMember(Name = "IsSelected")]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;

                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Признак того что узел группы является раскрытым
        /// </summary>
        [DataMember(Name = "IsExpanded")]
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Удаление кон
        /// </summary>
        public bool RemoveContact(Contact contact)
        {
            bool needRemove = false;
            // Contains and Remove compare using Contact's equality; the result is true only when
            // the contact was found and removed.
            if (Contacts.Contains(contact))
            {
                Contacts.Remove(contact);
                needRemove = true;
            }

            return needRemove;
        }

        /// <summary>
        /// Добавить контакт в коллекцию
        /// </summary>
        /// <param name="contact">Контакт для добавления в коллекцию</param>
        public void AddContact(Contact contact)
        {
            // There is no duplicate check, so the same contact can be added more than once; the
            // ObservableCollection raises its own collection change event.
            Contacts.Add(contact);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by every property setter with that property's name.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Serializing Methods

        public void Write(Stream stream)
        {
            // The layout must mirror the stream constructor; the filter fields are not written.
            // BinaryWriter writes strings with a length prefix, which ReadString expects.
            BinaryWriter bw = new BinaryWriter(stream);

            bw.Write(_id);
            bw.Write(_name);
            bw.Write(_parentID);
            bw.Write(_isSystem);
            bw.Write(_isExpanded);
            bw.Write(_isSelected);

            bw.Write(_contacts.Count);
            foreach (var contact in _contacts)
            {
                // Each contact and each subgroup writes itself to the same stream, so its data
                // follows the count in order, and subgroups recurse through their own subtrees.
                contact.Write(stream);
            }

            bw.Write(_subGroups.Count);
            foreach (var contactsGroup in _subGroups)
            {
                contactsGroup.Write(stream);
            }
        }

        #endregion


        #region protect and spec. methods
        private void OnPropertyChanged(string name)
        {
            // With no subscribers the event field is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }//CLASS
}//NAMESPACE
