/*
 * Holds one address book contact: ID, name, email, organization, role, INN, whether it comes from
 * the mail server database, and an optional active-certificate flag. Each setter raises
 * PropertyChanged, and Email also refuses values that fail CheckEmail. CopyFrom and the copy
 * constructor go through these setters, so they raise events and apply the same email check. The
 * binary form writes the identity fields in fixed order, then the database flag, and writes the
 * certificate flag only when the contact is not from the mail database.
 */
using Velvotra.Serialization;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.MailObjects
{
    /// <summary>
    /// Контакт.
    /// </summary>    
    [DataContractAttribute]
    public class Contact : INotifyPropertyChanged, ISerializable
    {
        /// <summary>
        /// ID контакта.
        /// </summary>
        [DataMemberAttribute(Name = "_id")]
        private long _id;
        /// <summary>
        /// Имя контакта.
        /// </summary>
        [DataMemberAttribute(Name = "_name")]
        private string _name;
        /// <summary>
        /// Электронный адрес.
        /// </summary>
        [DataMemberAttribute(Name = "_email")]
        private string _email;
        /// <summary>
        /// Организация.
        /// </summary>
        [DataMemberAttribute(Name = "_organization")]
        private string _organization;
        /// <summary>
        /// Роль.
        /// </summary>
        [DataMemberAttribute(Name = "_role")]
        private string _role;
        /// <summary>
        /// ИНН.
        /// </summary>
        [DataMemberAttribute(Name = "_inn")]
        private string _inn;
        /// <summary>
        /// Контакт из БД почтового сервера.
        /// </summary>
        [DataMemberAttribute(Name = "_FromMailDB")]
        private bool _fromMailDB;
        /// <summary>
        /// Активный сертификат контакта
        /// </summary>
        [DataMemberAttribute(Name = "_isActiveCert")]
        private bool? _isActiveCert;

        /// <summary>
        /// Fills placeholder values; the default email has one '@' and so passes the setter's
        /// check, while FromMailDB stays false and IsActiveSert stays null.
        /// </summary>
        public Contact()
        {
            // параметры по умолчанию
            this.ID = -1;
            this.Name = "Name";
            this.Email = "Name@email";
            this.Organization = "Organization";
            this.Role = "Role";
            this.INN = "0000000000";
        }

        public Contact(Contact contact)
        {
            // Because Email goes through the checked setter, copying a contact whose email lacks
            // exactly one '@' leaves this contact's Email null.
            CopyFrom(contact);
        }

        public Contact(Stream stream)
        {
            var br = new BinaryReader(stream);            
            _id = br.ReadInt64();            
            _name = br.ReadString();
            _email = br.ReadString();
            _organization = br.ReadString();
            _role = br.ReadString();
            _inn = br.ReadString();
            _fromMailDB = br.ReadBoolean();
            // The certificate flag is in the stream only for contacts not from the mail database;
            // otherwise IsActiveSert stays null.
            if (!_fromMailDB)
            {
                _isActiveCert = br.ReadBoolean();
            }
        }

        public void CopyFrom(Contact contact)
        {
            this.ID = contact.ID;
            this.Name = contact.Name;
            this.Email = contact.Email;
            this.Organization = contact.Organization;
            this.Role = contact.Role;
            this.INN = contact.INN;
            this.FromMailDB = contact.FromMailDB;
            // Assigns through the properties, so every field raises PropertyChanged, including
            // ones that did not change.
            this.IsActiveSert = contact.IsActiveSert;
        }

        #region Свойства

        /// <summary>
        /// ID контакта.
        /// </summary>
        [DataMemberAttribute(Name = "ID")]
        public long ID 
        {
            get { return _id; }
            set
            {
                _id = value;
                //Обновление привязки
                OnPropertyChanged("ID");
            }
        }

        /// <summary>
        /// Имя контакта.
        /// </summary>
        [DataMemberAttribute(Name = "Name")]
        public string Name 
        {
            get { return _name; }
            set
            {
                _name = value;                
                //Обновление привязки
                OnPropertyChanged("Name");                               
            }
        }

        /// <summary>
        /// Электронный адрес.
        /// </summary>
        [DataMemberAttribute(Name = "Email")]
        public string Email 
        {
            get { return _email; }
            set
            {
                // A rejected value still raises the event so a bound control re-reads the old
                // email and drops the rejected text.
                if (!CheckEmail(value))
                {                    
                    OnPropertyChanged("Email");
                    return;
                }
                _email = value;
                //Обновление привязки
                OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// Организация.
        /// </summary>
        [DataMemberAttribute(Name = "Organization")]
        public string Organization 
        {
            get { return _organization; }
            set
            {
                _organization = value;
                //Обновление привязки
                OnPropertyChanged("Organization");                
            }
        }

        /// <summary>
        /// Роль.
        /// </summary>
        [DataMemberAttribute(Name = "Role")]
        public string Role 
        {
            get { return _role; }
            set
            {
                _role = value;
                //Обновление привязки
                OnPropertyChanged("Role");
            }
        }

        /// <summary>
        /// ИНН.
        /// </summary>
        [DataMemberAttribute(Name = "INN")]
        public string INN 
        {
            get { return _inn; }
            set
            {                
                _inn = value;
                //Обновление привязки
                OnPropertyChanged("INN");
            }
        }

        [DataMemberAttribute(Name = "FromMailDB")]
        public bool FromMailDB
        {
            get { return _fromMailDB; }
            set
            {
                _fromMailDB = value;
                OnPropertyChanged("FromMailDB");
            }
        }

        [DataMemberAttribute(Name = "IsActiveSert")]
        public bool? IsActiveSert
        {
            get { return _isActiveCert; }
            set
            {
                _isActiveCert = value;
                OnPropertyChanged("IsActiveSert");
            }
        }
        #endregion
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public override string ToString()
        {
            // Shows name and email with labels, for display.
            return "Имя: " + Name + "; E-mail: " + Email;
        }


        #region ISerializable Members

        public void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(_id);
            bw.Write(_name);
            bw.Write(_email);
            bw.Write(_organization);
            bw.Write(_role);
            bw.Write(_inn);
            bw.Write(_fromMailDB);
            // Matches the reader: the flag is written only when FromMailDB is false.
            if (!_fromMailDB)
            {                
                // A null flag is written as false, so it reads back as false, not null.
                bw.Write(_isActiveCert.GetValueOrDefault());
            }
        }

        #endregion

        /// <summary>
        /// Accepts any string with exactly one '@': "a@b" and even "@" pass, while "ab" and "a@b@c"
        /// fail; a null argument throws from Split.
        /// </summary>
        public static bool CheckEmail(string email)
        {
            bool result = false;
            if (email.Split('@').Length == 2)
                result = true;
            return result;
        }
    }
}
