/*
 * Holds one customer agreement as a row-state-tracked entity. It can be created fresh for a
 * customer, loaded from a binary stream, or written back to one in the same field order. A
 * snapshot copy, refreshed by ApplyChanges, is the baseline SetRowStatus compares against to mark
 * the row Added or Modified. CheckChanges runs that comparison and returns the base IsChanged
 * flag. Only DataMember members take part in data-contract serialization, so the certificate bytes
 * and both lists travel only through the binary Write and the stream constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.CustomerAgreements
{
    [DataContract]
    public class CustomerAgreementDataClass : BaseDataClass
    {
        /// <summary>
        /// Baseline copy of the last accepted state. It stays null until
        /// CreateCustomerAgreementDataClone first runs, and while it is null SetRowStatus can never
        /// mark the row Modified.
        /// </summary>
        [DataMember(Name = "_customerAgreementDataClone")]
        private CustomerAgreementDataClass _customerAgreementDataClone;
        [DataMember(Name = "_customerAgreementId")]
        private int? _customerAgreementId;
        /// <summary>
        /// The setter discards any value. The ID changes only through SetCustomerAgreementId or by
        /// filling the backing field directly, as the stream constructor and data-contract
        /// deserialization of _customerAgreementId do.
        /// </summary>
        [DataMember(Name = "CustomerAgreementId")]
        public int? CustomerAgreementId
        {
            get
            {
                return _customerAgreementId;
            }
            private set { }
        }

        [DataMember(Name = "RootId")]
        public int? RootId { get; set; }
        [DataMember(Name = "AgreementStatus")]
        public string AgreementStatus { get; set; }
        [DataMember(Name = "AgreementStatusText")]
        public string AgreementStatusText { get; set; }
        [DataMember(Name = "AgreementPlace")]
        public string AgreementPlace { get; set; }
        [DataMember(Name = "AgreementDate")]
        public DateTime? AgreementDate { get; set; }
        [DataMember(Name = "CreatingDate")]
        public DateTime CreatingDate { get; set; }
        [DataMember(Name = "CustomerId")]
        public int CustomerId { get; set; }
        [DataMember(Name = "CustomerName")]
        public string CustomerName { get; set; }
        [DataMember(Name = "AuthorizedAgencyId")]
        public int AuthorizedAgencyId { get; set; }
        [DataMember(Name = "AuthorizedAgencyName")]
        public string AuthorizedAgencyName { get; set; }
        [DataMember(Name = "CustomerSign")]
        public bool CustomerSign { get; set; }
        [DataMember(Name = "AuthorizedAgencySign")]
        public bool AuthorizedAgencySign { get; set; }
        public byte[] CustomerCertificateData { get; set; }
        public byte[] AuthorizedAgencyCertificateData { get; set; }
        public List<CompetitionGroup> CompetitionGroups { get; set; }
        public List<KeyValuePair<int, string>> MoreCustomers { get; set; }

        /// <summary>
        /// Reads fields in exactly the order Write emits them after base.Write, so any change to
        /// one side must be made to the other. Nullable values are preceded by a presence flag.
        /// </summary>
        public CustomerAgreementDataClass(Stream stream)
            : base(stream)
        {
            _customerAgreementId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            RootId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            AgreementStatus = _reader.ReadString();
            AgreementStatusText = _reader.ReadString();
            AgreementPlace = _reader.ReadString();
            AgreementDate = _reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(_reader) : null;
            CreatingDate = IOUtils.ReadDateTime(_reader);
            CustomerId = _reader.ReadInt32();
            CustomerName = _reader.ReadString();
            AuthorizedAgencyId = _reader.ReadInt32();
            AuthorizedAgencyName = _reader.ReadString();
            CustomerSign = _reader.ReadBoolean();
            AuthorizedAgencySign = _reader.ReadBoolean();
            // Each byte array is length-prefixed. A length of 0, which Write emits for a null
            // array, yields an empty array rather than null.
            int length = _reader.ReadInt32();
            CustomerCertificateData = _reader.ReadBytes(length);
            length = _reader.ReadInt32();
            AuthorizedAgencyCertificateData = _reader.ReadBytes(length);

            length = _reader.ReadInt32();
            // Each group reads itself from the same stream, so the position after this loop is
            // where the MoreCustomers count begins.
            CompetitionGroups = new List<CompetitionGroup>(length);
            for (int i = 0; i < length; i++)
            {
                CompetitionGroups.Add(new CompetitionGroup(stream));
            }

            length = _reader.ReadInt32();
            MoreCustomers = new List<KeyValuePair<int, string>>(length);
            for (int i = 0; i < length; i++)
            {
                int id = _reader.ReadInt32();
                string name = _reader.ReadString();
                MoreCustomers.Add(new KeyValuePair<int, string>(id, name));
            }
        }

        /// <summary>
        /// Creates an unsaved agreement: CreatingDate takes the local time and no ID is set, so
        /// SetRowStatus reports Added until SetCustomerAgreementId supplies a positive ID.
        /// </summary>
        public CustomerAgreementDataClass(int customerId, string customerName)
        {
            CreatingDate = DateTime.Now;
            CustomerId = customerId;
            CustomerName = customerName;
            CompetitionGroups = new List<CompetitionGroup>();
            MoreCustomers = new List<KeyValuePair<int, string>>();
        }

        /// <summary>
        /// Private, and called in this class only to create the snapshot; both lists start empty so
        /// the snapshot never begins with null lists.
        /// </summary>
        private CustomerAgreementDataClass()
        {
            CompetitionGroups = new List<CompetitionGroup>();
            MoreCustomers = new List<KeyValuePair<int, string>>();
        }

        public void SetCustomerAgreementId(int customerAgreementId)
        {
            _customerAgreementId = customerAgreementId;
        }

        /// <summary>
        /// Refreshes the snapshot in place, reusing the same object after the first call. CopyData
        /// fills the plain values, then each list is replaced by a new list holding the same
        /// entries. Adding, removing or reordering entries in the live lists afterward therefore
        /// leaves the snapshot unchanged, and ListsDiffer detects it.
        /// </summary>
        public void CreateCustomerAgreementDataClone()
        {
            if (_customerAgreementDataClone == null)
            {
                _customerAgreementDataClone = new CustomerAgreementDataClass();
            }

            CopyData(this, _customerAgreementDataClone);
            _customerAgreementDataClone.CompetitionGroups = CompetitionGroups == null ? null : new List<CompetitionGroup>(CompetitionGroups);
            _customerAgreementDataClone.MoreCustomers = MoreCustomers == null ? null : new List<KeyValuePair<int, string>>(MoreCustomers);
        }

        /// <summary>
        /// Two null lists count as equal and one null list as different. Otherwise the lists are
        /// compared element by element, in order, with default equality, so [1, 2] against [2, 1]
        /// is a difference.
        /// </summary>
        private static bool ListsDiffer<T>(List<T> current, List<T> snapshot)
        {
            if (current == null || snapshot == null)
            {
                return current != snapshot;
            }
            return !current.SequenceEqual(snapshot);
        }

        /// <summary>
        /// Re-snapshotting after the base accepts changes makes the accepted values the new
        /// baseline, so SetRowStatus finds no difference until something is edited again.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();

            CreateCustomerAgreementDataClone();
        }

        /// <summary>
        /// Deleted rows are left alone. A missing or non-positive ID (null, 0, -3) marks the row
        /// Added. Otherwise, when a snapshot exists, any difference in the compared fields marks it
        /// Modified. When nothing differs, RowState keeps its current value and is not reset.
        /// </summary>
        public void SetRowStatus()
        {
            if (RowState != DataRowState.Deleted)
            {
                if (!CustomerAgreementId.HasValue || CustomerAgreementId <= 0)
                {
                    RowState = DataRowState.Added;
                    return;
                }

                // RootId and the two certificate arrays are not in this comparison, so changing
                // only those leaves RowState as it was.
                if (_customerAgreementDataClone != null)
                {
                    // The two lists are compared by content, element by element, against the
                    // list copies held in the snapshot.
                    if (AgreementDate != _customerAgreementDataClone.AgreementDate ||
                        AgreementStatus != _customerAgreementDataClone.AgreementStatus ||
                        AgreementStatusText != _customerAgreementDataClone.AgreementStatusText ||
                        AgreementPlace != _customerAgreementDataClone.AgreementPlace ||
                        CreatingDate != _customerAgreementDataClone.CreatingDate ||
                        AuthorizedAgencyId != _customerAgreementDataClone.AuthorizedAgencyId ||
                        AuthorizedAgencyName != _customerAgreementDataClone.AuthorizedAgencyName ||
                        CustomerId != _customerAgreementDataClone.CustomerId ||
                        CustomerName != _customerAgreementDataClone.CustomerName ||
                        AuthorizedAgencySign != _customerAgreementDataClone.AuthorizedAgencySign ||
                        CustomerSign != _customerAgreementDataClone.CustomerSign ||
                        RowState != _customerAgreementDataClone.RowState ||
                        ListsDiffer(CompetitionGroups, _customerAgreementDataClone.CompetitionGroups) ||
                        ListsDiffer(MoreCustomers, _customerAgreementDataClone.MoreCustomers))
                    {
                        RowState = DataRowState.Modified;
                    }
                }
            }
        }

        /// <summary>
        /// SetRowStatus runs first so that IsChanged, which comes from the base class, reflects the
        /// current field values.
        /// </summary>
        public bool CheckChanges()
        {
            SetRowStatus();
            return IsChanged;
        }

        /// <summary>
        /// Writes the base part first, then this class's fields in the order the stream constructor
        /// reads them. Null strings are written as empty and come back as empty strings, not null.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(_customerAgreementId.HasValue);
            if (_customerAgreementId.HasValue)
            {
                _writer.Write(_customerAgreementId.Value);
            }
            _writer.Write(RootId.HasValue);
            if (RootId.HasValue)
            {
                _writer.Write(RootId.Value);
            }
            _writer.Write(AgreementStatus ?? string.Empty);
            _writer.Write(AgreementStatusText ?? string.Empty);
            _writer.Write(AgreementPlace ?? string.Empty);
            _writer.Write(AgreementDate.HasValue);
            if (AgreementDate.HasValue)
            {
                IOUtils.Write(_writer, AgreementDate.Value);
            }
            IOUtils.Write(_writer, CreatingDate);
            _writer.Write(CustomerId);
            _writer.Write(CustomerName ?? string.Empty);
            _writer.Write(AuthorizedAgencyId);
            _writer.Write(AuthorizedAgencyName ?? string.Empty);
            _writer.Write(CustomerSign);
            _writer.Write(AuthorizedAgencySign);
            // Length prefix, then the bytes; a null array is written as length 0 with no bytes.
            _writer.Write(CustomerCertificateData?.Length ?? 0);
            _writer.Write(CustomerCertificateData ?? new byte[0]);
            _writer.Write(AuthorizedAgencyCertificateData?.Length ?? 0);
            _writer.Write(AuthorizedAgencyCertificateData ?? new byte[0]);

            // A null list is written as count 0 and therefore reads back as an empty list.
            _writer.Write(CompetitionGroups?.Count ?? 0);
            if (CompetitionGroups != null)
            {
                foreach (var group in CompetitionGroups)
                {
                    group.Write(stream);
                }
            }

            // Each entry is written as an int key followed by its string name.
            _writer.Write(MoreCustomers?.Count ?? 0);
            if (MoreCustomers != null)
            {
                foreach (KeyValuePair<int, string> moreCustomer in MoreCustomers)
                {
                    _writer.Write(moreCustomer.Key);
                    _writer.Write(moreCustomer.Value);
                }
            }
        }

    }
}
