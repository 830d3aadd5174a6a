/*
 * Holds the search and paging criteria for a contract list request and converts them to and from a
 * fixed binary layout. The stream constructor reads the fields in exactly the order Write writes
 * them. Nullable ints, nullable strings and dates go through IOUtils helpers, and the other fields
 * go through BinaryReader and BinaryWriter directly. ContractSum has no null marker in the layout;
 * zero stands for no value.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractListFilters : ISerializable
    {
        [DataMember(Name = "UseDatesFilter")]
        public bool UseDatesFilter { get; set; }
        [DataMember(Name = "DateSearchType")]
        public int DateSearchType { get; set; }
        [DataMember(Name = "StartDate")]
        public DateTime StartDate { get; set; }
        [DataMember(Name = "EndDate")]
        public DateTime EndDate { get; set; }
        [DataMember(Name = "CustomerId")]
        public int? CustomerId { get; set; }
        [DataMember(Name = "WithChildren")]
        public bool WithChildren { get; set; }
        [DataMember(Name = "Statuses")]
        public string Statuses { get; set; }
        [DataMember(Name = "TradeTypes")]
        public string TradeTypes { get; set; }
        [DataMember(Name = "CandidateId")]
        public int? CandidateId { get; set; }
        [DataMember(Name = "AgencyId")]
        public int? AgencyId { get; set; }
        [DataMember(Name = "CompCode")]
        public string CompCode { get; set; }
        [DataMember(Name = "NumIzv")]
        public string NumIzv { get; set; }
        [DataMember(Name = "ReestrNumber")]
        public string ReestrNumber { get; set; }
        [DataMember(Name = "ContractNumer")]
        public string ContractNumer { get; set; }
        [DataMember(Name = "ContractsName")]
        public string ContractsName { get; set; }
        [DataMember(Name = "QualifierCode")]
        public string QualifierCode { get; set; }
        [DataMember(Name = "ContractSum")]
        public decimal? ContractSum { get; set; }
        [DataMember(Name = "UseYearFilter")]
        public bool UseYearFilter { get; set; }
        [DataMember(Name = "Year")]
        public int Year { get; set; }
        [DataMember(Name = "ContractsType")]
        public int ContractsType { get; set; }
        [DataMember(Name = "Page")]
        public int Page { get; set; }
        [DataMember(Name = "Sort")]
        public string Sort { get; set; }
        [DataMember(Name = "RowsInPage")]
        public int RowsInPage { get; set; }
        [DataMember(Name = "CompID")]
        public int CompID { get; set; }

        public ContractListFilters()
        {
        }

        /// <summary>
        /// The layout has no field tags, so inserting or moving a field on only one side shifts
        /// every later value.
        /// </summary>
        public ContractListFilters(Stream stream)
        {
            var reader = new BinaryReader(stream);

            UseDatesFilter = reader.ReadBoolean();
            DateSearchType = reader.ReadInt32();
            StartDate = IOUtils.ReadDateTime(reader);
            EndDate = IOUtils.ReadDateTime(reader);
            CustomerId = IOUtils.ReadNullableInt32(reader);
            WithChildren = reader.ReadBoolean();
            // These two are read with BinaryReader.ReadString rather than the nullable helper, so
            // they always come back as non-null strings.
            Statuses = reader.ReadString();
            TradeTypes = reader.ReadString();
            CandidateId = IOUtils.ReadNullableInt32(reader);
            AgencyId = IOUtils.ReadNullableInt32(reader);
            CompCode = IOUtils.ReadNullableString(reader);
            NumIzv = IOUtils.ReadNullableString(reader);
            ReestrNumber = IOUtils.ReadNullableString(reader);
            ContractNumer = IOUtils.ReadNullableString(reader);
            ContractsName = IOUtils.ReadNullableString(reader);
            QualifierCode = IOUtils.ReadNullableString(reader);
            // The sum is stored as a decimal with 0 meaning no sum, so a null sum and a sum of
            // exactly 0 both read back as null. Example: Write with ContractSum = null writes 0M,
            // and this check turns that back into null.
            ContractSum = reader.ReadDecimal();
            if(ContractSum == 0)
                ContractSum = null; 
            UseYearFilter = reader.ReadBoolean();
            Year = reader.ReadInt32();
            ContractsType = reader.ReadInt32();
            Page = reader.ReadInt32();
            Sort = IOUtils.ReadNullableString(reader);
            RowsInPage = reader.ReadInt32();
            CompID = reader.ReadInt32();
        }

        /// <summary>
        /// Mirrors the stream constructor. The writer is not disposed, so the caller's stream stays
        /// open.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(UseDatesFilter);
            writer.Write(DateSearchType);
            IOUtils.Write(writer, StartDate);
            IOUtils.Write(writer, EndDate);
            IOUtils.WriteNullable(writer, CustomerId);
            writer.Write(WithChildren);
            // These two use BinaryWriter.Write(string), which throws ArgumentNullException on
            // null, so Statuses and TradeTypes must be set before Write.
            writer.Write(Statuses);
            writer.Write(TradeTypes);
            IOUtils.WriteNullable(writer, CandidateId);
            IOUtils.WriteNullable(writer, AgencyId);
            IOUtils.WriteNullable(writer, CompCode);
            IOUtils.WriteNullable(writer, NumIzv);
            IOUtils.WriteNullable(writer, ReestrNumber);
            IOUtils.WriteNullable(writer, ContractNumer);
            IOUtils.WriteNullable(writer, ContractsName);
            IOUtils.WriteNullable(writer, QualifierCode);
            // A null sum is written as 0M, the marker the stream constructor turns back into null.
            writer.Write(ContractSum ?? 0.0M);
            writer.Write(UseYearFilter);
            writer.Write(Year);
            writer.Write(ContractsType);
            writer.Write(Page);
            IOUtils.WriteNullable(writer, Sort);
            writer.Write(RowsInPage);
            writer.Write(CompID);
        }
    }
}
