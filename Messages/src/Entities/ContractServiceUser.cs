/*
 * Models one contract-service user record that keeps the values it was loaded with next to
 * editable current values, so that edits can be detected and reported. Each editable field has a
 * private "Origin" twin that is set together with it in the constructors or read from the stream.
 * HasModify and the per-field Changed properties compare each pair, and State folds HasModify into
 * the stored _State. Write and Read emit and consume the same fixed sequence of binary fields, so
 * the two must change together. Equality links records by id, by UserId or by all original values,
 * while the hash code uses only the id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractServiceUser : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        public enum ContractServiceState { unchanged, delete, add, modify };

        /// <summary>
        /// Raw state as last assigned; read State rather than this field, because this field can
        /// stay unchanged after edits that State reports as modify.
        /// </summary>
        [DataMember(Name = "_State")]
        public ContractServiceState _State = ContractServiceState.unchanged;

        [DataMember(Name = "State")]
        public ContractServiceState State
        {
            // Derived on every read: with _State unchanged and UserName edited it gives modify,
            // while add or delete are returned as stored even when fields differ.
            get { return (_State == ContractServiceState.unchanged && HasModify) ? ContractServiceState.modify : _State; }
            // Assigning unchanged while an edit is pending stores modify instead, so resetting the
            // state cannot hide the edit; any other value is stored as given.
            set { _State = (value == ContractServiceState.unchanged && HasModify) ? ContractServiceState.modify : value; }
        }

        /// <summary>
        /// Shared lookup from a post code to its display text, read only by
        /// PostInContractService_Display; being static, one assignment serves every instance and
        /// must happen before display text is read.
        /// </summary>
        public static List<KeyValuePair<int, string>> PostInContractServiceStaticList;
		
        /// <summary>
        /// Counts spaces after trimming the ends, so at least two inner spaces are needed: "A B C"
        /// has two and passes, "A B" has one and fails. A null argument throws
        /// NullReferenceException at Trim.
        /// </summary>
        public static bool IsValidUserName(string un)
        {
            int spacesCount = un.Trim().Count(x => x == ' ');
            return spacesCount >= 2;
        }
        /// <summary>
        /// The pattern is a run of Latin or Cyrillic letters, digits, hyphens or underscores, then
        /// an @, another such run, a dot and a tail that may itself contain dots.
        /// </summary>
        public static bool IsValidEmail(string em)
        {
            return Regex.IsMatch(em, @"[a-zA-Z0-9а-яА-Я\-_]+\@[a-zA-Z0-9а-яА-Я\-_]+\.[a-zA-Z0-9\.а-яА-Я\-_]+");
        }
        /// <summary>
        /// Both tests must pass: at least five characters in total, since Count() counts
        /// characters, and a match of the digit-and-hyphen pattern; "12-34" has five characters and
        /// passes.
        /// </summary>
        public static bool IsValidPhone(string ph)
        {
            bool isCorrectPhone = ph.Count() >= 5;
            bool isPhone = Regex.IsMatch(ph, @"[0-9\-]+");
            return isCorrectPhone && isPhone;
        }

        /// <summary>
        /// Original values captured by the constructors or by Read; besides __ForceSetResponce for
        /// ResponceOrigin, nothing else assigns them, so they stay fixed while the public
        /// properties are edited.
        /// </summary>
        [DataMember(Name = "UserNameOrigin")]
        private string UserNameOrigin;
        [DataMember(Name = "ResponceOrigin")]
        private bool ResponceOrigin;
        [DataMember(Name = "PostOrigin")]
        private string PostOrigin;
        [DataMember(Name = "PhoneOrigin")]
        private string PhoneOrigin;
        [DataMember(Name = "EmailOrigin")]
        private string EmailOrigin;
        [DataMember(Name = "PostInContractServiceOrigin")]
        private int PostInContractServiceOrigin;
        [DataMember(Name = "_actualOrigin")]
        private bool _actualOrigin;
        [DataMember(Name = "_contractServiceInnOrigin")]
        private string _contractServiceInnOrigin;
        [DataMember(Name = "_mobilePhoneOrigin")]
        private string _mobilePhoneOrigin;

        /// <summary>
        /// True when any of the nine tracked fields differs from its original; ContractServiceId,
        /// CustomerId and UserId are not compared. Strings compare by value with ==, so null and an
        /// empty string count as different.
        /// </summary>
        [DataMember(Name = "HasModify")]
        public  bool HasModify
        {
            get
            {
                if (
                    this.UserNameOrigin == this.UserName &&
                    this.PostOrigin == this.Post &&
                    this.PhoneOrigin == this.Phone &&
                    this.EmailOrigin == this.Email &&
                    this.PostInContractServiceOrigin == this.PostInContractService &&
                    this.ResponceOrigin == this.Responce &&
                    this._actualOrigin == this.Actual &&
                    this._contractServiceInnOrigin == this.ContractServiceInn &&
                    this._mobilePhoneOrigin == this.MobilePhone 
                    
                )
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // The empty setter lets the data contract serializer accept this member on input while
            // the getter keeps recomputing it from the fields; every Changed property below
            // follows the same pattern.
            private set { }
        }

        [DataMember(Name = "ContractServiceId")]
        public int ContractServiceId { get; private set; }
        [DataMember(Name = "CustomerId")]
        public int CustomerId { get; private set; }
        /// <summary>
        /// The only way to change CustomerId after construction; the change does not count toward
        /// HasModify or State.
        /// </summary>
        public void SetCustomerId(int cid)
        {
            CustomerId = cid;
        }
        [DataMember(Name = "UserId")]
        public string UserId { get; private set; }

        /// <summary>
        /// Compares strings by value, so typing the original text back makes this false again.
        /// </summary>
        [DataMember(Name = "UserNameChanged")]
        public bool UserNameChanged { get { return UserName != UserNameOrigin; } private set { } }
        [DataMember(Name = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Sets the original and the current value together, so Responce changes without
        /// ResponceChanged or HasModify becoming true.
        /// </summary>
        public void __ForceSetResponce(bool value)
        {
            ResponceOrigin = value;
            Responce = value;
        }
        [DataMember(Name = "ResponceChanged")]
        public bool ResponceChanged { get { return Responce != ResponceOrigin; } private set { } }
        [DataMember(Name = "Responce")]
        public bool Responce { get; set; }

        [DataMember(Name = "PostChanged")]
        public bool PostChanged { get { return Post != PostOrigin; } private set { } }
        [DataMember(Name = "Post")]
        public string Post { get; set; }

        [DataMember(Name = "PhoneChanged")]
        public bool PhoneChanged { get { return Phone != PhoneOrigin; } private set { } }
        [DataMember(Name = "Phone")]
        public string Phone { get; set; }

        [DataMember(Name = "EMailChanged")]
        public bool EMailChanged { get { return Email != EmailOrigin; } private set { } }
        [DataMember(Name = "Email")]
        public string Email { get; set; }

        [DataMember(Name = "PostInContractServiceChanged")]
        public bool PostInContractServiceChanged { get { return PostInContractService != PostInContractServiceOrigin; } private set { } }
        [DataMember(Name = "PostInContractService")]
        public int PostInContractService { get; set; }
        [DataMember(Name = "PostInContractService_Display")]
        public string PostInContractService_Display
        {
            // Looks up the text for PostInContractService and returns "error" when the shared list
            // is unassigned or lacks the key; with a list holding only key 1 and
            // PostInContractService 2 the result is "error", and with duplicate keys the first
            // entry wins.
            get
            {
                if (PostInContractServiceStaticList == null || PostInContractServiceStaticList.Count(x=>x.Key == PostInContractService) == 0)
                {
                    return "error";
                }
                else
                {
                    return PostInContractServiceStaticList.First(x => x.Key == PostInContractService).Value;
                }
            }
            private set { }
        }

        [DataMember(Name = "ActualChanged")]
        public bool ActualChanged { get { return Actual != _actualOrigin; } private set { } }
        [DataMember(Name = "Actual")]
        public bool Actual { get; set; }

        [DataMember(Name = "ContractServiceInnChanged")]
        public bool ContractServiceInnChanged { get { return ContractServiceInn != _contractServiceInnOrigin; } private set { } }
        [DataMember(Name = "ContractServiceInn")]
        public string ContractServiceInn { get; set; }

        [DataMember(Name = "MobilePhoneChanged")]
        public bool MobilePhoneChanged { get { return MobilePhone != _mobilePhoneOrigin; } private set { } }
        [DataMember(Name = "MobilePhone")]
        public string MobilePhone { get; set; }


        /// <summary>
        /// The same null test decides whether Equals and == can match two records on UserId.
        /// </summary>
        [DataMember(Name = "UserIdIsNotNull")]
        public bool UserIdIsNotNull { get { return UserId != null; } private set { } }

        public ContractServiceUser()
        {
        }

        /// <summary>
        /// Fills every field and its original from the arguments, so a new record has HasModify
        /// false. An id of -1 sets State to add; this runs before the fields are filled, when every
        /// field still equals its original (all null, zero or false), so add is stored as given.
        /// </summary>
        public ContractServiceUser(int contractServiceId, int custId, string userId, string userName, bool responce, string post, string phone, string email, int postInContractService, string contractServiceInn, bool actual, string mobilePhone)
        {
            if (contractServiceId == -1)
            {
                State = ContractServiceState.add;
            }

            ContractServiceId = contractServiceId;
            CustomerId = custId;
            UserId = userId;

            UserName = UserNameOrigin = userName;

            Responce = ResponceOrigin = responce;

            Post = PostOrigin = post;

            Phone = PhoneOrigin = phone;

            Email = EmailOrigin = email;

            PostInContractService = PostInContractServiceOrigin = postInContractService;

            Actual = _actualOrigin = actual;

            ContractServiceInn = _contractServiceInnOrigin = contractServiceInn;
            MobilePhone = _mobilePhoneOrigin = mobilePhone;
        }

        /// <summary>
        /// Sets only the id, name, post and Actual (true) with matching originals; other fields
        /// remain null, zero or false, and State stays unchanged even for an id of -1.
        /// </summary>
        public ContractServiceUser(int contractServiceId, string userName, string post)
        {

            ContractServiceId = contractServiceId;
            UserName = UserNameOrigin = userName;
            Post = PostOrigin = post;
            Actual = _actualOrigin = true;
        }

        public ContractServiceUser(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Reads fields in exactly the order Write emits them; each nullable string is a boolean
        /// presence flag followed by the string only when the flag is true. The reader is not
        /// disposed, because disposing a BinaryReader closes the stream and the caller keeps using
        /// it.
        /// </summary>
        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            ContractServiceId = reader.ReadInt32();
            CustomerId = reader.ReadInt32();
            UserId = reader.ReadBoolean() ? reader.ReadString() : null;
            UserNameOrigin = reader.ReadBoolean() ? reader.ReadString() : null;
            UserName = reader.ReadBoolean() ? reader.ReadString() : null;
            ResponceOrigin = reader.ReadBoolean();
            Responce = reader.ReadBoolean();
            PostOrigin = reader.ReadBoolean() ? reader.ReadString() : null;
            Post = reader.ReadBoolean() ? reader.ReadString() : null;
            PhoneOrigin = reader.ReadBoolean() ? reader.ReadString() : null;
            Phone = reader.ReadBoolean() ? reader.ReadString() : null;
            EmailOrigin = reader.ReadBoolean() ? reader.ReadString() : null;
            Email = reader.ReadBoolean() ? reader.ReadString() : null;

            PostInContractServiceOrigin = reader.ReadInt32();
            PostInContractService = reader.ReadInt32();

            _actualOrigin = reader.ReadBoolean();
            Actual = reader.ReadBoolean();

            _contractServiceInnOrigin = reader.ReadBoolean() ? reader.ReadString() : null;
            ContractServiceInn = reader.ReadBoolean() ? reader.ReadString() : null;
                
            _mobilePhoneOrigin = reader.ReadBoolean() ? reader.ReadString() : null;
            MobilePhone = reader.ReadBoolean() ? reader.ReadString() : null;


            // The state travels as the enum member name, and Enum.Parse throws ArgumentException
            // on an unknown name. It is assigned through State after all fields are loaded, so a
            // stored unchanged becomes modify if the loaded values differ from their originals.
            State = (ContractServiceState)Enum.Parse(typeof(ContractServiceState), reader.ReadString());
        }

        /// <summary>
        /// Factory used through ISerializableListItem: builds a new instance from the stream and
        /// leaves this one untouched.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new ContractServiceUser(stream);
        }

        /// <summary>
        /// Mirror of Read: a field added, removed or reordered here must be changed there too. Null
        /// strings are written as a false flag with no payload, and strings are length-prefixed by
        /// BinaryWriter.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(ContractServiceId);
            writer.Write(CustomerId);
            writer.Write(UserId != null);
            if (UserId != null) writer.Write(UserId);

            writer.Write(UserNameOrigin != null);
            if (UserNameOrigin != null) writer.Write(UserNameOrigin);

            writer.Write(UserName != null);
            if (UserName != null) writer.Write(UserName);

            writer.Write(ResponceOrigin);

            writer.Write(Responce);

            writer.Write(PostOrigin != null);
            if (PostOrigin != null) writer.Write(PostOrigin);

            writer.Write(Post != null);
            if (Post != null) writer.Write(Post);

            writer.Write(PhoneOrigin != null);
            if (PhoneOrigin != null) writer.Write(PhoneOrigin);

            writer.Write(Phone != null);
            if (Phone != null) writer.Write(Phone);

            writer.Write(EmailOrigin != null);
            if (EmailOrigin != null) writer.Write(EmailOrigin);

            writer.Write(Email != null);
            if (Email != null) writer.Write(Email);
            
            
            writer.Write(PostInContractServiceOrigin);
            writer.Write(PostInContractService);

            writer.Write(_actualOrigin);
            writer.Write(Actual);

            writer.Write(_contractServiceInnOrigin != null);
            if (_contractServiceInnOrigin !=null) writer.Write(_contractServiceInnOrigin);

            writer.Write(ContractServiceInn != null);
            if (ContractServiceInn !=null) writer.Write(ContractServiceInn);


            writer.Write(_mobilePhoneOrigin != null);
            if (_mobilePhoneOrigin != null) writer.Write(_mobilePhoneOrigin);

            writer.Write(MobilePhone != null);
            if (MobilePhone != null) writer.Write(MobilePhone);

            // Writes State rather than _State, so a pending edit is stored as modify.
            writer.Write(State.ToString());
        }

        /// <summary>
        /// Matches in three ways, checked in order: the same id when the other id is not -1, the
        /// same non-null UserId, or all nine original values equal. For example, two records that
        /// both have id -1, no UserId and identical originals are equal even when their current
        /// values differ.
        /// </summary>
        public override bool Equals(object other)
        {
            ContractServiceUser item = other as ContractServiceUser;
            // Uses the overloaded == below; against null it is true only when item is null, that
            // is, when other was null or not a ContractServiceUser.
            if (item == default(ContractServiceUser))
            {
                return false;
            }
            else
            {
                if (object.ReferenceEquals(this, item))
                {
                    return true;
                }
                else
                {
                    if (ContractServiceId == item.ContractServiceId && item.ContractServiceId != -1)
                    {
                        return true;
                    }
                    else if (this.UserId != null && this.UserId == item.UserId)
                    {
                        return true;
                    }
                    else if (this.UserNameOrigin == item.UserNameOrigin && 
                        this.PostOrigin == item.PostOrigin && 
                        this.PhoneOrigin == item.PhoneOrigin && 
                        this.EmailOrigin == item.EmailOrigin && 
                        this.PostInContractServiceOrigin == item.PostInContractServiceOrigin &&
                        this.ResponceOrigin == item.ResponceOrigin && 
                        this._actualOrigin == item._actualOrigin && 
                        this._contractServiceInnOrigin == item._contractServiceInnOrigin &&
                        this._mobilePhoneOrigin == item._mobilePhoneOrigin
                        )
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike Equals, this does not consult the id: two records match only on the same non-null
        /// UserId or on all nine original values. Two nulls are equal, and one null is not equal to
        /// a record.
        /// </summary>
        public static bool operator ==(ContractServiceUser u1, ContractServiceUser u2)
        {
            if (object.ReferenceEquals(u1, null) && object.ReferenceEquals(u2, null))
            {
                return true;
            }
            else if (object.ReferenceEquals(u1, null) || object.ReferenceEquals(u2, null))
            {
                return false;
            }
            else
            {
                if (u1.UserId != null && u2.UserId != null && u1.UserId == u2.UserId)
                {
                    return true;
                }
                else if (
                    u1.UserNameOrigin == u2.UserNameOrigin && 
                    u1.PostOrigin == u2.PostOrigin && 
                    u1.PhoneOrigin == u2.PhoneOrigin && 
                    u1.EmailOrigin == u2.EmailOrigin && 
                    u1.PostInContractServiceOrigin == u2.PostInContractServiceOrigin && 
                    u1.ResponceOrigin == u2.ResponceOrigin && 
                    u1._actualOrigin == u2._actualOrigin && 
                    u1._contractServiceInnOrigin == u2._contractServiceInnOrigin&& 
                    u1._mobilePhoneOrigin == u2._mobilePhoneOrigin
                    )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Exact negation of ==, branch for branch.
        /// </summary>
        public static bool operator !=(ContractServiceUser u1, ContractServiceUser u2)
        {
            if (object.ReferenceEquals(u1, null) && object.ReferenceEquals(u2, null))
            {
                return false;
            }
            else if (object.ReferenceEquals(u1, null) || object.ReferenceEquals(u2, null))
            {
                return true;
            }
            else
            {
                if (u1.UserId != null && u2.UserId != null && u1.UserId == u2.UserId)
                {
                    return false;
                }
                else if (
                    u1.UserNameOrigin == u2.UserNameOrigin &&
                    u1.PostOrigin == u2.PostOrigin &&
                    u1.PhoneOrigin == u2.PhoneOrigin &&
                    u1.EmailOrigin == u2.EmailOrigin &&
                    u1.PostInContractServiceOrigin == u2.PostInContractServiceOrigin &&
                    u1.ResponceOrigin == u2.ResponceOrigin &&
                    u1._actualOrigin == u2._actualOrigin &&
                    u1._contractServiceInnOrigin == u2._contractServiceInnOrigin &&
                    u1._mobilePhoneOrigin == u2._mobilePhoneOrigin
                    )
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Uses only the id, so records with the same id always share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return ContractServiceId.GetHashCode();
        }

        public override string ToString()
        {
            // The current name, which may be null.
            return UserName;
        }
    }
}
