/*
 * Holds the address book as a list of contact groups and writes or reads it as an Int32 group
 * count followed by each group in order. Each group reads and writes itself on the shared stream.
 */
using Velvotra.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.MailObjects
{
    [DataContractAttribute]
    public class AddressBook : ISerializable
    {
        [DataMemberAttribute(Name = "_contactsGroups")]
        private ObservableCollection<ContactsGroup> _contactsGroups;

        public AddressBook()
        {
            ContactsGroups = new ObservableCollection<ContactsGroup>();
        }

        public AddressBook(Stream stream)
        {
            ContactsGroups = new ObservableCollection<ContactsGroup>();
            var br = new BinaryReader(stream);
            int contactsGroupsCount = br.ReadInt32();

            for (int i = 0; i < contactsGroupsCount; i++)
            {
                // The group reads from the stream itself, right after the count taken by this
                // reader.
                var grp = new ContactsGroup(stream);
                _contactsGroups.Add(grp);
            }            
        }

        [DataMemberAttribute(Name = "ContactsGroups")]
        public ObservableCollection<ContactsGroup> ContactsGroups
        {
            get { return _contactsGroups; }
            set { _contactsGroups = value; }
        }

        public void SetContactsGroups(IEnumerable<ContactsGroup> groups)
        {
            // Copies the groups into a new collection, so anyone holding the old collection
            // instance does not see the change.
            ContactsGroups = new ObservableCollection<ContactsGroup>(groups);
        }

        public void Write(Stream stream)
        {
            var wr = new BinaryWriter(stream);
            // The count goes first because the stream constructor uses it to know how many groups
            // follow.
            wr.Write(_contactsGroups.Count);

            foreach (var grp in _contactsGroups)
            {
                grp.Write(stream);
            }
        }
    }
}
