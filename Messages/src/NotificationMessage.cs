/*
 * Holds a notification (title, text, activation window, audience flags and recipient lists) and
 * moves it between three forms: DataContract serialization, a custom binary stream format, and a
 * database row. Write emits the fields in a fixed order and Read consumes them in that same order.
 * Each recipient list is written as a count followed by entries that serialize themselves to the
 * same stream. Reader fills only scalar columns and drops the lists. IsRead is the one property
 * that raises change notifications, and each of them is paired with a "self" notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Velvotra.Common;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class NotificationMessage : Velvotra.Serialization.ISerializable, INotifyPropertyChanged
    {
        #region Свойства

        [DataMember(Name = "Title")]
        public string Title { get; set; } = string.Empty;

        [DataMember(Name = "Text")]
        public string Text { get; set; } = string.Empty;

        public NotificationMessage()
        {
            // Goes through the IsRead setter, so OnPropertyChanged runs, but no handler can be
            // attached yet, so nothing fires.
            IsRead = false;
        }

        /// <summary>
        /// The stream must be positioned at the start of a record produced by Write.
        /// </summary>
        public NotificationMessage(Stream stream) : this() {
            Read(stream);
        }

        /// <summary>
        /// Expects the reader to be on a current row whose columns 0 to 8 follow the order used in
        /// Reader.
        /// </summary>
        public NotificationMessage(DbDataReader reader): this()
        {
            Reader(reader);
        }

        #endregion

        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "ActivationTime")]
        public DateTime ActivationTime { get; set; }

        [DataMember(Name = "DeactivationTime")]
        public DateTime DeactivationTime { get; set; }

        [DataMember(Name = "IsCustomersAll")]
        public bool IsCustomersAll { get; set; }

        [DataMember(Name = "IsGroupsAll")]
        public bool IsGroupsAll { get; set; }

        [DataMember(Name = "IsUsersAll")]
        public bool IsUsersAll { get; set; }

        private bool _isRead;
        [DataMember(Name = "IsRead")]
        public bool IsRead
        {
            get { return _isRead; }
            set { _isRead = value; OnPropertyChanged("IsRead"); }
        }

        [DataMember(Name = "NeedAnswer")]
        public bool NeedAnswer { get; set; }

        [DataMember(Name = "IsAnswered")]
        public bool IsAnswered { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        [DataMember(Name = "Customers1")]
        public IEnumerable<Customer> Customers1 { get; set; }

        [DataMember(Name = "Groups1")]
        public IEnumerable<UserGroup> Groups1 { get; set; }

        [DataMember(Name = "Users1")]
        public IEnumerable<User> Users1 { get; set; }

        #region Методы

        public void Read(Stream stream)
        {
            // The reader is never disposed, so the stream stays open for the nested entity
            // constructors that read from it.
            BinaryReader br = new BinaryReader(stream);

            // Read order must match Write exactly; reordering or skipping one field shifts every
            // field after it.
            State = (UnitState)br.ReadInt32();

            Id = br.ReadInt32();
            Title = br.ReadString();
            Text = br.ReadString();
            // Only ticks are stored, so Kind comes back as Unspecified whatever it was when
            // written.
            ActivationTime = new DateTime(br.ReadInt64());
            DeactivationTime = new DateTime(br.ReadInt64());
            IsCustomersAll = br.ReadBoolean();
            IsGroupsAll = br.ReadBoolean();
            IsUsersAll = br.ReadBoolean();
            IsRead = br.ReadBoolean();
            NeedAnswer = br.ReadBoolean();
            IsAnswered = br.ReadBoolean();

            int i = 0;

            // A count of 0, which Write emits for a null list, yields an empty list, so null
            // round-trips as empty rather than null.
            i = br.ReadInt32();
            List<Customer> r1 = new List<Customer>();
            for (int j = 0; j < i; j++)
            {
                r1.Add(new Customer(stream));
            }
            Customers1 = r1;

            i = br.ReadInt32();
            List<Entities.UserGroup> rg = new List<Entities.UserGroup>();
            for (int j = 0; j < i; j++)
            {
                rg.Add(new Entities.UserGroup(stream));
            }
            Groups1 = rg;

            i = br.ReadInt32();
            List<Entities.User> ru = new List<Entities.User>();
            for (int j = 0; j < i; j++)
            {
                ru.Add(new Entities.User(stream));
            }
            Users1 = ru;
        }

        public void Write(Stream stream)
        {
            if (stream == null) return;

            // Also left undisposed so the caller keeps ownership of the stream.
            BinaryWriter bw = new BinaryWriter(stream);

            // Stored as an int and cast back to UnitState in Read.
            bw.Write(Convert.ToInt32(State));

            bw.Write(Id);
            bw.Write(Title);
            bw.Write(Text);
            bw.Write(ActivationTime.Ticks);
            bw.Write(DeactivationTime.Ticks);
            bw.Write(IsCustomersAll);
            bw.Write(IsGroupsAll);
            bw.Write(IsUsersAll);
            bw.Write(IsRead);
            bw.Write(NeedAnswer);
            bw.Write(IsAnswered);

            Write(Customers1, bw);
            Write(Groups1, bw);
            Write(Users1, bw);
        }

        /// <summary>
        /// Writes a count prefix and then each element via its own Write on the underlying stream,
        /// the layout Read expects.
        /// </summary>
        private void Write<T>(IEnumerable<T> collection, BinaryWriter bw) where T : Velvotra.Serialization.ISerializable
        {
            if (bw == null) return;

            if (collection != null)
            {
                // For example, two customers give an int 2 followed by two customer records.
                bw.Write(collection.Count());
                collection.ToList().ForEach(x => x.Write(bw.BaseStream));
            }
            else
            {
                // A null collection is written as count 0 so the reader still finds a count.
                bw.Write(0);
            }
        }

        /// <summary>
        /// Database NULLs fall back to 0, an empty string, default DateTime or false; IsRead,
        /// IsAnswered and State are not touched by this method.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            // Clears the lists first so no recipients from an earlier load stay attached to the
            // new row.
            ClearCross();

            Id = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
            Title = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
            Text = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
            ActivationTime = reader.IsDBNull(3) ? default(DateTime) : reader.GetDateTime(3);
            DeactivationTime = reader.IsDBNull(4) ? default(DateTime) : reader.GetDateTime(4);
            IsCustomersAll = !reader.IsDBNull(5) && reader.GetBoolean(5);
            IsGroupsAll = !reader.IsDBNull(6) && reader.GetBoolean(6);
            IsUsersAll = !reader.IsDBNull(7) && reader.GetBoolean(7);
            NeedAnswer = !reader.IsDBNull(8) && reader.GetBoolean(8);
        }

        public void ClearCross()
        {
            Customers1 = null;
            Groups1 = null;
            Users1 = null;
        }

        #endregion

        #region PropertyChanged

        /// <summary>
        /// Exposes the object itself under the name raised by OnPropertyChanged, so bindings to
        /// "self" refresh on any change.
        /// </summary>
        public NotificationMessage self { get { return this; } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A change to a normal property raises "self" and then the property name; a change named
        /// "self" raises a null name, which means all properties changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate means a handler removed after the null check is still safe to
            // call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                if (propertyName == "self")
                {
                    handler(this, new PropertyChangedEventArgs((string)null));
                }
                if(propertyName != "self")
                {
                    handler(this, new PropertyChangedEventArgs("self"));
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }                
            }
        }

        #endregion
    }
}
