/*
 * Holds one performer entry of a customer agreement, read from and written to a binary stream
 * after the base class's own data. The setters for agreement ID, user ID and user name report old
 * and new values to SetState before storing. The record ID and TS are plain assignments.
 * ApplyChanges keeps a snapshot copy in _cached, which is data-contract serialized along with the
 * object.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.CustomerAgreements
{
    [DataContract]
    public class CustomerAgreementPerformers : BaseDataClass
    {
        /// <summary>
        /// Once created, this object is reused; CopyData refreshes it in place each time
        /// ApplyChanges runs.
        /// </summary>
        [DataMember(Name = "_cached")]
        private CustomerAgreementPerformers _cached;
        private int _CustomerAgreementPerformers_Id;
        private int _customerAgreement_Id;
        private string _user_Id;
        private string _user_Name;
        private DateTime _ts;


        public CustomerAgreementPerformers()
        {
        }

        public CustomerAgreementPerformers(Stream stream)
            : base(stream)
        {
        }

        [DataMember(Name = "CustomerAgreementPerformers_Id")]
        public int CustomerAgreementPerformers_Id
        {
            get { return _CustomerAgreementPerformers_Id; }
            set { _CustomerAgreementPerformers_Id = value; }
        }

        [DataMember(Name = "CustomerAgreement_Id")]
        public int CustomerAgreement_Id
        {
            get { return _customerAgreement_Id; }
            set
            {
                // SetState must receive the old value, so it is called before the field is
                // overwritten.
                SetState(_customerAgreement_Id, value);
                _customerAgreement_Id = value;
            }
        }

        [DataMember(Name = "User_Id")]
        public string User_Id
        {
            get { return _user_Id; }
            set
            {
                SetState(_user_Id, value);
                _user_Id = value;
            }
        }

        [DataMember(Name = "User_Name")]
        public string User_Name
        {
            get { return _user_Name; }
            set
            {
                SetState(_user_Name, value);
                _user_Name = value;
            }
        }

        [DataMember(Name = "TS")]
        public DateTime TS { get { return _ts; } set { _ts = value; } }

        public DataRowState PreviousRowState { get { return _previousRowState; } }

        public override void Read(Stream stream)
        {
            Read(new BinaryReader(stream));
        }

        /// <summary>
        /// Base data is read first, then the fields in Write's order. Backing fields are assigned
        /// directly, so loading does not go through SetState.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            _CustomerAgreementPerformers_Id = reader.ReadInt32();
            _customerAgreement_Id = reader.ReadInt32();
            _user_Id = reader.ReadString();
            _user_Name = reader.ReadString();
            _ts = IOUtils.ReadDateTime(reader);
        }

        public override void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        /// <summary>
        /// Null strings are written as empty, and TS is written as its tick count.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(CustomerAgreementPerformers_Id);
            writer.Write(CustomerAgreement_Id);
            writer.Write(User_Id ?? string.Empty);
            writer.Write(User_Name ?? string.Empty);
            writer.Write(TS.Ticks);
        }

        /// <summary>
        /// Creates the snapshot on first use, then overwrites it with the current values after the
        /// base has accepted the changes.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();

            if (_cached == null)
            {
                _cached = new CustomerAgreementPerformers();
            }

            CopyData(this, _cached);
        }
    }
}
