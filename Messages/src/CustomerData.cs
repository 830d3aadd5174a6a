/*
 * Bundles one customer with eleven related lists so they travel together as one binary message.
 * Write sends the customer, then each list as an Int32 count followed by the binary form of every
 * item. The stream constructor reads that same sequence back. Nothing in the stream names a
 * section, so both sides must keep the same section order. Callers fill the lists through the live
 * IList properties or, for contract service users, through SetContractServices.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class CustomerData : ISerializable
    {
        #region Свойства
        [DataMember(Name = "Customer")]
        public Customer Customer { get; set; }

        /// <summary>
        /// Each list property returns the readonly List field itself, so adding to or clearing the
        /// returned IList changes what Write sends.
        /// </summary>
        [DataMember(Name = "Children")]
        public IList<Customer> Children
        {
            get { return _children; }
            private set { }
        }

        [DataMember(Name = "Accounts")]
        public IList<CustomerAccount> Accounts
        {
            get { return _accounts; }
            private set { }
        }

        [DataMember(Name = "ContactPersons")]
        public IList<CustomerContactPerson> ContactPersons
        {
            get { return _contactPersons; }
            private set { }
        }

        [DataMember(Name = "Users")]
        public IList<CustomerUser> Users
        {
            get { return _users; }
            private set { }
        }

        [DataMember(Name = "AuthorizedAgencies")]
        public IList<Customer> AuthorizedAgencies
        {
            get { return _authorizedAgencies; }
            private set { }
        }

        [DataMember(Name = "CustomerObservers")]
        public IList<Customer> CustomerObservers
        {
            get { return _customerObservers; }
            private set { }
        }

        [DataMember(Name = "DependentCustomers")]
        public IList<Customer> DependentCustomers
        {
            get { return _dependentCustomers; }
            private set { }
        }

        [DataMember(Name = "ContractServiceUsers")]
        public IList<ContractServiceUser> ContractServiceUsers
        {
            get { return _contractServiceUsers; }
            private set { }
        }

        [DataMember(Name = "CustomerOKPD")]
        public IList<CatalogCrossLink> CustomerOKPD
        {
            get { return _customerOKPD; }
            private set { }
        }

        [DataMember(Name = "AuthorizedAgenciesObservers")]
        public IList<Customer> AuthorizedAgenciesObservers
        {
            get { return _authorizedAgenciesObservers; }
            private set { }
        }

        [DataMember(Name = "Budgets")]
        public IList<CustomerBudget> Budgets
        {
            get { return _budgets; }
            private set { }
        }

        /// <summary>
        /// Replaces the whole contract service user list with the array's items, keeping array
        /// order. Clear runs before AddRange, so a null array throws ArgumentNullException after
        /// the list has already been emptied.
        /// </summary>
        public void SetContractServices(ContractServiceUser[] csus)
        {
            _contractServiceUsers.Clear();
            _contractServiceUsers.AddRange(csus);
        }
        #endregion

        #region Поля
        /// <summary>
        /// Every list is created empty along with the object, and the readonly fields keep the same
        /// instance for its whole lifetime, so the getters never return null.
        /// </summary>
        [DataMember(Name = "_accounts")]
        private readonly List<CustomerAccount> _accounts = new List<CustomerAccount>();

        [DataMember(Name = "_contactPersons")]
        private readonly List<CustomerContactPerson> _contactPersons = new List<CustomerContactPerson>();

        [DataMember(Name = "_children")]
        private readonly List<Customer> _children = new List<Customer>();

        [DataMember(Name = "_users")]
        private readonly List<CustomerUser> _users = new List<CustomerUser>();

        [DataMember(Name = "_authorizedAgencies")]
        private readonly List<Customer> _authorizedAgencies = new List<Customer>();

        [DataMember(Name = "_customerObservers")]
        private readonly List<Customer> _customerObservers = new List<Customer>();

        [DataMember(Name = "_dependentCustomers")]
        private readonly List<Customer> _dependentCustomers = new List<Customer>();

        [DataMember(Name = "_contractServiceUsers")]
        private readonly List<ContractServiceUser> _contractServiceUsers = new List<ContractServiceUser>();

        [DataMember(Name = "_customerOKPD")]
        private readonly List<CatalogCrossLink> _customerOKPD = new List<CatalogCrossLink>();

        [DataMember(Name = "_authorizedAgenciesObservers")]
        private readonly List<Customer> _authorizedAgenciesObservers = new List<Customer>();

        [DataMember(Name = "_budgets")]
        private readonly List<CustomerBudget> _budgets = new List<CustomerBudget>();
        #endregion

        /// <summary>
        /// Starts with every list empty. Customer must be non-null before Write, which calls
        /// Customer.Write without a check.
        /// </summary>
        public CustomerData(Customer customer)
        {
            Customer = customer;
        }

        /// <summary>
        /// The Int32 counts go through this BinaryWriter while each item writes to the same stream
        /// directly, so the bytes land in call order. For example, a customer with two accounts and
        /// nothing else produces the customer's bytes, a 0 count for contact persons, a count of 2
        /// with both accounts, and then nine more zero counts of four bytes each.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            Customer.Write(stream);

            // The section order here (contact persons, accounts, children, users, agencies,
            // dependent customers, contract service users, observers, catalog links, agency
            // observers, budgets) differs from the field order and must match the stream
            // constructor.
            var contactPersonsCount = _contactPersons.Count;
            writer.Write(contactPersonsCount);
            for (int i = 0; i < contactPersonsCount; i++)
            {
                _contactPersons[i].Write(stream);
            }

            var accountsCount = _accounts.Count;
            writer.Write(accountsCount);
            for (int i = 0; i < accountsCount; i++)
            {
                _accounts[i].Write(stream);
            }

            var childrenCount = _children.Count;
            writer.Write(childrenCount);
            for (int i = 0; i < childrenCount; i++)
            {
                _children[i].Write(stream);
            }

            var usersCount = _users.Count;
            writer.Write(usersCount);
            for (int i = 0; i < usersCount; i++)
            {
                _users[i].Write(stream);
            }

            var authorizedAgenciesCount = _authorizedAgencies.Count;
            writer.Write(authorizedAgenciesCount);
            for (int i = 0; i < authorizedAgenciesCount; i++)
            {
                _authorizedAgencies[i].Write(stream);
            }

            var dependentCustomersCount = _dependentCustomers.Count;
            writer.Write(dependentCustomersCount);
            for (int i = 0; i < dependentCustomersCount; i++)
            {
                _dependentCustomers[i].Write(stream);
            }

            var contractServiceUsersCount = _contractServiceUsers.Count;
            writer.Write(contractServiceUsersCount);
            for (int i = 0; i < contractServiceUsersCount; i++)
            {
                _contractServiceUsers[i].Write(stream);
            }

            var customerObserversCount = _customerObservers.Count;
            writer.Write(customerObserversCount);
            for (int i = 0; i < customerObserversCount; i++)
            {
                _customerObservers[i].Write(stream);
            }

            var customerOkpdCount = _customerOKPD.Count;
            writer.Write(customerOkpdCount);
            for (int i = 0; i < customerOkpdCount; i++)
            {
                _customerOKPD[i].Write(stream);
            }

            var authorizedAgenciesObserversCount = _authorizedAgenciesObservers.Count;
            writer.Write(authorizedAgenciesObserversCount);
            for (int i = 0; i < authorizedAgenciesObserversCount; i++)
            {
                _authorizedAgenciesObservers[i].Write(stream);
            }

            var budgetsCount = _budgets.Count;
            writer.Write(budgetsCount);
            for (int i = 0; i < budgetsCount; i++)
            {
                _budgets[i].Write(stream);
            }
        }

        /// <summary>
        /// Reads the customer, then for each section an Int32 count and that many items built from
        /// the same stream, in the order Write produced. A zero or negative count adds nothing to
        /// that list. If the stream ends at a count, ReadInt32 throws and no object is returned.
        /// </summary>
        public CustomerData(Stream stream)
        {
            var reader = new BinaryReader(stream);

            // The customer has to come first, because its bytes sit before the first count, and
            // reading a count any sooner would misalign every later section.
            Customer = new Customer(stream);
            
            var contatPersonsCount = reader.ReadInt32();
            for (int i = 0; i < contatPersonsCount; i++)
            {
                _contactPersons.Add(new CustomerContactPerson(stream));
            }

            var accountsCount = reader.ReadInt32();
            for (int i = 0; i < accountsCount; i++)
            {
                _accounts.Add(new CustomerAccount(stream));
            }

            var childrenCount = reader.ReadInt32();
            for (int i = 0; i < childrenCount; i++)
            {
                _children.Add(new Customer(stream));
            }

            var usersCount = reader.ReadInt32();
            for (int i = 0; i < usersCount; i++)
            {
                _users.Add(new CustomerUser(stream));
            }

            var authorizedAgenciesCount = reader.ReadInt32();
            for (int i = 0; i < authorizedAgenciesCount; i++)
            {
                _authorizedAgencies.Add(new Customer(stream));
            }

            var dependentCustomersCount = reader.ReadInt32();
            for (int i = 0; i < dependentCustomersCount; i++)
            {
                _dependentCustomers.Add(new Customer(stream));
            }

            var contractServiceUsersCount = reader.ReadInt32();
            for (int i = 0; i < contractServiceUsersCount; i++)
            {
                _contractServiceUsers.Add(new ContractServiceUser(stream));
            }

            var customerObserversCount = reader.ReadInt32();
            for (int i = 0; i < customerObserversCount; i++)
            {
                _customerObservers.Add(new Customer(stream));
            }

            var customerOKPDCount = reader.ReadInt32();
            for (int i = 0; i < customerOKPDCount; i++)
            {
                _customerOKPD.Add(new CatalogCrossLink(stream));
            }

            var authorizedAgenciesObserversCount = reader.ReadInt32();
            for (int i = 0; i < authorizedAgenciesObserversCount; i++)
            {
                _authorizedAgenciesObservers.Add(new Customer(stream));
            }

            // Budgets are the last section, so any bytes after them remain unread in the stream
            // for the caller.
            var budgetsCount = reader.ReadInt32();
            for (int i = 0; i < budgetsCount; i++)
            {
                _budgets.Add(new CustomerBudget(stream));
            }
        }
    }
}
