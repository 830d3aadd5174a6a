/*
 * Stores contract lookup lists, each made of items with Id, Name and Description, and exposes
 * every list as a data-contract property that looks up a fixed key in InternalData, or, for
 * Qualifiers, a table in InternalDataSet. Data comes in either as a DataSet through the
 * constructor or from a binary stream in the layout Write produces. That layout is a table count,
 * then for each table a key string, a row count and three strings per row. Write reads only
 * InternalDataSet, while the stream constructor fills only InternalData, so a round trip goes from
 * a DataSet instance to a stream to a dictionary instance. Merge copies lists from another
 * instance's dictionary and raises change notifications for two properties.
 */
using Velvotra.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
namespace Velvotra.Messages.Entities.Contracts.WPF
{
    /// <summary>
    /// Every InternalData-backed property returns null, not an empty list, when the dictionary is
    /// null or lacks its key, so callers and bindings must handle null.
    /// </summary>
    [DataContract]
    public class ContractAdditionalDataClass : ISerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Source for Write and Qualifiers; it is null for instances read from a stream.
        /// </summary>
        [DataMember(Name = "InternalDataSet")]
        public DataSet InternalDataSet { get; private set; }

        /// <summary>
        /// The getters below return these list objects themselves, so changing a returned list
        /// changes what this instance holds.
        /// </summary>
        [DataMember(Name = "InternalData")]
        public Dictionary<string, List<AdditionalDataItemClass>> InternalData { get; private set; }

        [DataMember(Name = "TradeTypes")]
        public object TradeTypes
        {
            get
            {
                // The key differs from the property name: TradeTypes reads the list stored under
                // CompetitionTypes.
                if (this.InternalData == null || !this.InternalData.ContainsKey("CompetitionTypes"))
                    return null;
                return this.InternalData["CompetitionTypes"];
            }
            // The setter has no body, so assigning this property changes nothing and the value is
            // always derived from InternalData on read; the other properties follow the same
            // pattern.
            private set
            {
            }
        }

        [DataMember(Name = "ContractsSingleCandidateReasons")]
        public object ContractsSingleCandidateReasons
        {
            get
            {
                // The key carries a Contracts_ prefix with an underscore that the property name
                // lacks, so renaming the property does not change which list it reads.
                if (this.InternalData == null || !this.InternalData.ContainsKey("Contracts_SingleCandidateReasons"))
                    return null;
                return this.InternalData["Contracts_SingleCandidateReasons"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "ContractsSingleCandidateReasonDocuments")]
        public object ContractsSingleCandidateReasonDocuments
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("Contracts_SingleCandidateReasonDocuments"))
                    return null;
                return this.InternalData["Contracts_SingleCandidateReasonDocuments"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "ContractPriceTypes")]
        public object ContractPriceTypes
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("ContractPriceTypes"))
                    return null;
                return this.InternalData["ContractPriceTypes"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "BudgetOff")]
        public object BudgetOff
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("BudgetOff"))
                    return null;
                return this.InternalData["BudgetOff"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "Budget")]
        public object Budget
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("Budget"))
                    return null;
                return this.InternalData["Budget"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "TypeBudget")]
        public object TypeBudget
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("TypeBudget"))
                    return null;
                return this.InternalData["TypeBudget"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "TypeBudgetOff")]
        public object TypeBudgetOff
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("TypeBudgetOff"))
                    return null;
                return this.InternalData["TypeBudgetOff"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "OKTMO")]
        public object OKTMO
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("OKTMO"))
                    return null;
                return this.InternalData["OKTMO"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "ContractsChangeReasons")]
        public object ContractsChangeReasons
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("Contracts_ChangeReasons"))
                    return null;
                return this.InternalData["Contracts_ChangeReasons"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "ContractsChangeReasonDocuments")]
        public object ContractsChangeReasonDocuments
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("Contracts_ChangeReasonDocuments"))
                    return null;
                return this.InternalData["Contracts_ChangeReasonDocuments"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "EnumOKEU")]
        public object EnumOKEU
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("EnumOKEU"))
                    return null;
                return this.InternalData["EnumOKEU"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "Qualifiers")]
        public DataTable Qualifiers
        {
            get
            {
                // Unlike the others, this reads a table from InternalDataSet, so it is null for
                // stream-built instances even when the stream held an entry keyed Qualifiers.
                if (this.InternalDataSet == null || !this.InternalDataSet.Tables.Contains("Qualifiers"))
                    return null;
                return this.InternalDataSet.Tables["Qualifiers"];
            }
            private set
            {
            }
        }

        /// <summary>
        /// A new two-item list is built on every read, so edits to the returned list are lost and
        /// two reads give different list objects; it depends on neither InternalData nor
        /// InternalDataSet.
        /// </summary>
        [DataMember(Name = "ExecutionQualifierTypes")]
        public List<AdditionalDataItemClass> ExecutionQualifierTypes => new List<AdditionalDataItemClass>()
    {
      new AdditionalDataItemClass() { Id = 12, Name = "Внебюджетные средства" },
      new AdditionalDataItemClass() { Id = 15, Name = "Бюджетные средства" }
    };

        [DataMember(Name = "ExecutionDocumentTypes")]
        public object ExecutionDocumentTypes
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("ExecutionDocumentTypes"))
                    return null;
                return this.InternalData["ExecutionDocumentTypes"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "ExecutionDocumentKinds")]
        public object ExecutionDocumentKinds
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("ExecutionDocumentKinds"))
                    return null;
                return this.InternalData["ExecutionDocumentKinds"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "Countries")]
        public object Countries
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("Countries"))
                    return null;
                return this.InternalData["Countries"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "ContractsCloseReasons")]
        public object ContractsCloseReasons
        {
            get
            {
                // These close-reason keys have no underscore after Contracts, unlike the change
                // and single-candidate keys above.
                if (this.InternalData == null || !this.InternalData.ContainsKey("ContractsCloseReasons"))
                    return null;
                return this.InternalData["ContractsCloseReasons"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "ContractsCloseReasonDocuments")]
        public object ContractsCloseReasonDocuments
        {
            get
            {
                if (this.InternalData == null || !this.InternalData.ContainsKey("ContractsCloseReasonDocuments"))
                    return null;
                return this.InternalData["ContractsCloseReasonDocuments"];
            }
            private set
            {
            }
        }

        [DataMember(Name = "ContractsStatuses")]
        public object ContractsStatuses
        {
            get
            {
                // The property name is plural but the key is Contracts_Status.
                if (this.InternalData == null || !this.InternalData.ContainsKey("Contracts_Status"))
                    return null;
                return this.InternalData["Contracts_Status"];
            }
            private set
            {
            }
        }

        /// <summary>
        /// Raised only from Merge, and there only for TradeTypes and ContractPriceTypes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// BinaryWriter writes each count as a 4-byte little-endian int and each string with a
        /// length prefix in UTF-8, matching what the stream constructor reads back; a null
        /// InternalDataSet throws here.
        /// </summary>
        public void Write(Stream stream)
        {
            // The writer is not disposed, so the stream stays open for the caller to use or close.
            BinaryWriter binaryWriter = new BinaryWriter(stream);
            binaryWriter.Write(this.InternalDataSet.Tables.Count);
            foreach (DataTable table in this.InternalDataSet.Tables)
            {
                // A table with exactly four columns is keyed by its first column's name instead of
                // its table name; for example, a four-column table named T whose first column is
                // Countries is read back under Countries.
                if (table.Columns.Count == 4)
                    binaryWriter.Write(table.Columns[0].ColumnName);
                else
                    binaryWriter.Write(table.TableName);
                // The row count lets the reader know how many Id, Name, Description triples follow
                // before the next key.
                binaryWriter.Write(table.Rows.Count);
                foreach (DataRow row in table.Rows)
                {
                    // Each row must have Id, Name and Description columns, or the indexer throws;
                    // values pass through ToString, so a DBNull becomes an empty string and a
                    // numeric Id becomes text.
                    binaryWriter.Write(row["Id"].ToString());
                    binaryWriter.Write(row["Name"].ToString());
                    binaryWriter.Write(row["Description"].ToString());
                }
            }
        }

        /// <summary>
        /// Leaves InternalData null, so every dictionary-backed getter returns null and merging
        /// into this instance throws.
        /// </summary>
        public ContractAdditionalDataClass(DataSet internalDataSet) => this.InternalDataSet = internalDataSet;

        public ContractAdditionalDataClass(Stream stream)
        {
            // Only InternalData is filled here. InternalDataSet stays null, so Qualifiers returns
            // null and Write needs an instance built another way.
            this.InternalData = new Dictionary<string, List<AdditionalDataItemClass>>();
            BinaryReader reader = new BinaryReader(stream);
            // The count written first by Write; a truncated stream makes the reader throw
            // EndOfStreamException partway through.
            int tableCount = reader.ReadInt32();
            for (int index = 0; index < tableCount; ++index)
                this.GetDataTableDataFromStream(reader);
        }

        /// <summary>
        /// Both stores start empty, so getters return null until Merge fills InternalData, and
        /// Write writes a table count of zero.
        /// </summary>
        public ContractAdditionalDataClass()
        {
            this.InternalDataSet = new DataSet();
            this.InternalData = new Dictionary<string, List<AdditionalDataItemClass>>();
        }

        /// <summary>
        /// Incoming data wins: an incoming key replaces the existing list, and the list object is
        /// shared with the source rather than copied. A null InternalData on either instance
        /// throws.
        /// </summary>
        public void Merge(ContractAdditionalDataClass contractAdditionalData)
        {
            foreach (KeyValuePair<string, List<AdditionalDataItemClass>> internalDatum in contractAdditionalData.InternalData)
            {
                if (this.InternalData.ContainsKey(internalDatum.Key))
                    this.InternalData[internalDatum.Key] = internalDatum.Value;
                else
                    this.InternalData.Add(internalDatum.Key, internalDatum.Value);
            }
            // Only these two properties notify, so bindings to the other lists do not see merged
            // data unless they read again.
            this.OnPropertyChanged("TradeTypes");
            this.OnPropertyChanged("ContractPriceTypes");
        }

        private void GetDataTableDataFromStream(BinaryReader reader)
        {
            // The key is whatever Write wrote: a table name or, for a four-column table, its first
            // column name.
            string key = reader.ReadString();
            int itemCount = reader.ReadInt32();
            List<AdditionalDataItemClass> dataItemClassList = new List<AdditionalDataItemClass>();
            for (int index = 0; index < itemCount; ++index)
            {
                AdditionalDataItemClass dataItemClass = new AdditionalDataItemClass();
                // Id is stored as the string read from the stream, whatever its type was in the
                // source table.
                dataItemClass.Id = reader.ReadString();
                dataItemClass.Name = reader.ReadString();
                dataItemClass.Description = reader.ReadString();
                dataItemClassList.Add(dataItemClass);
            }
            // Add throws ArgumentException if two entries in the stream carry the same key, which
            // aborts the stream constructor.
            this.InternalData.Add(key, dataItemClassList);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged == null)
                return;
            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
