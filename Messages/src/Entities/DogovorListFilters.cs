/*
 * Holds the search, filter, paging and sorting criteria for a list of dogovor records. It moves
 * them in two ways: by data-contract member names, and by a hand-written binary layout. The stream
 * constructor reads fields in exactly the order Write emits them, so the two methods form one
 * format. Adding, removing or reordering a field in one without the other shifts every later
 * value. Nullable numbers and strings go through the ReadNullable and WriteNullable helpers, while
 * SelectedNodeOkpd carries its own presence flag inline.
 */
namespace Velvotra.Messages.Entities
{
    using Serialization;
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using ISerializable = Velvotra.Serialization.ISerializable;
    using Velvotra.Common;

    [DataContract]
    public class DogovorListFilters : ISerializable
    {
        /// <summary>
        /// Leaves every property at its type default: flags false, dates at DateTime.MinValue,
        /// Year, Page and RowsInPage at 0, and every nullable and string null. That includes
        /// Statuses, which must be given a value before Write is called.
        /// </summary>
        public DogovorListFilters()
        {
        }

        public DogovorListFilters(Stream stream)
        {
            // The reader is not disposed, because disposing a BinaryReader closes the underlying
            // stream, which the caller still owns.
            var reader = new BinaryReader(stream);

            // Both dates are read whether or not UseDatesFilter is set, matching Write, which
            // always emits them.
            this.UseDatesFilter    = reader.ReadBoolean();
            this.StartDate         = reader.ReadDateTime();
            this.EndDate           = reader.ReadDateTime();
            this.CandidateId       = reader.ReadNullableInt32();
            this.CustomerId        = reader.ReadNullableInt32();
            this.Number            = reader.ReadNullableString();
            // Statuses is read with the plain string reader rather than the nullable one, so it
            // always comes back as a string, never null.
            this.Statuses          = reader.ReadString();
            this.AgencyId          = reader.ReadNullableInt32();
            this.UserOrgId         = reader.ReadNullableInt32();
            this.SelectedGroup     = reader.ReadNullableInt32();
            this.Performer         = reader.ReadNullableString();
            this.WithChildren      = reader.ReadBoolean();
            this.SelectedNode      = reader.ReadNullableInt32();
            this.QualifierCode     = reader.ReadNullableString();
            this.PlanPosId         = reader.ReadNullableInt32();
            // DogovorId sits here in the byte order, after PlanPosId, even though its property is
            // declared last; the stream order is fixed by Write, not by declaration order.
            this.DogovorId         = reader.ReadNullableInt32();
            this.IdenticalPlaceNamesCode = reader.ReadNullableString();
            this.Name              = reader.ReadNullableString();
            this.IgnoreAuthorizedAgencies = reader.ReadBoolean();
            this.SelectedMunicipalType    = reader.ReadNullableInt32();
            this.UseYearFilter      = reader.ReadBoolean();
            this.Year = reader.ReadInt32();
            this.Page = reader.ReadInt32();
            this.Sort = reader.ReadNullableString();
            // A true flag means an int follows; on false nothing more is read for this field and
            // SelectedNodeOkpd keeps its null default.
            if(reader.ReadBoolean())
                this.SelectedNodeOkpd   = reader.ReadInt32();
            this.RowsInPage         = reader.ReadInt32();
        }

        /// <summary>
        /// Emits the same fields in the same order the stream constructor reads them; the writer is
        /// left undisposed so the caller's stream stays open.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(this.UseDatesFilter);
            writer.Write(this.StartDate);
            writer.Write(this.EndDate);
            writer.WriteNullable(this.CandidateId);
            writer.WriteNullable(this.CustomerId);
            writer.WriteNullable(this.Number);
            // Statuses goes through BinaryWriter.Write(string), which throws ArgumentNullException
            // on null, so it must hold a value, possibly empty, before writing.
            writer.Write(this.Statuses);
            writer.WriteNullable(this.AgencyId);
            writer.WriteNullable(this.UserOrgId);
            writer.WriteNullable(this.SelectedGroup);
            writer.WriteNullable(this.Performer);
            writer.Write(this.WithChildren);
            writer.WriteNullable(this.SelectedNode);
            writer.WriteNullable(this.QualifierCode);
            writer.WriteNullable(this.PlanPosId);
            writer.WriteNullable(this.DogovorId);
            writer.WriteNullable(this.IdenticalPlaceNamesCode);
            writer.WriteNullable(this.Name);
            writer.Write(this.IgnoreAuthorizedAgencies);
            writer.WriteNullable(this.SelectedMunicipalType);
            writer.Write(this.UseYearFilter);
            writer.Write(this.Year);
            writer.Write(this.Page);
            writer.WriteNullable(this.Sort);
            // Presence flag for SelectedNodeOkpd, followed by the int only when a value exists;
            // the cast runs only after the null check. For example, a value of 5 writes true then
            // 5, and null writes just false.
            writer.Write(this.SelectedNodeOkpd != null);
            if (this.SelectedNodeOkpd != null)
                writer.Write((int)this.SelectedNodeOkpd);
            // RowsInPage is the last field of the layout and is read last by the stream
            // constructor.
            writer.Write(this.RowsInPage);
        }

        [DataMember(Name = "UseDatesFilter")]
        public bool UseDatesFilter { get; set; }

        [DataMember(Name = "StartDate")]
        public DateTime StartDate { get; set; }

        [DataMember(Name = "EndDate")]
        public DateTime EndDate { get; set; }

        [DataMember(Name = "CandidateId")]
        public int? CandidateId { get; set; }

        [DataMember(Name = "CustomerId")]
        public int? CustomerId { get; set; }

        [DataMember(Name = "Number")]
        public string Number { get; set; }

        [DataMember(Name = "Statuses")]
        public string Statuses { get; set; }

        [DataMember(Name = "AgencyId")]
        public int? AgencyId { get; set; }

        [DataMember(Name = "UserOrgId")]
        public int? UserOrgId { get; set; }

        [DataMember(Name = "SelectedGroup")]
        public int? SelectedGroup { get; set; }

        [DataMember(Name = "Performer")]
        public string Performer { get; set; }

        [DataMember(Name = "WithChildren")]
        public bool WithChildren { get; set; }

        [DataMember(Name = "SelectedNode")]
        public int? SelectedNode { get; set; }

        [DataMember(Name = "QualifierCode")]
        public string QualifierCode { get; set; }

        [DataMember(Name = "PlanPosId")]
        public int? PlanPosId { get; set; }

        [DataMember(Name = "IdenticalPlaceNamesCode")]
        public string IdenticalPlaceNamesCode { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "IgnoreAuthorizedAgencies")]
        public bool IgnoreAuthorizedAgencies { get; set; }

        [DataMember(Name = "SelectedMunicipalType")]
        public int? SelectedMunicipalType { get; set; }

        [DataMember(Name = "UseYearFilter")]
        public bool UseYearFilter { get; set; }

        [DataMember(Name = "Year")]
        public int Year { get; set; }

        [DataMember(Name = "Page")]
        public int Page { get; set; }

        [DataMember(Name = "Sort")]
        public string Sort { get; set; }

        [DataMember(Name = "RowsInPage")]
        public int RowsInPage { get; set; }

        [DataMember(Name = "SelectedNodeOkpd")]
        public int? SelectedNodeOkpd { get; set; }

        [DataMember(Name = "DogovorId")]
        public int? DogovorId { get; set; }
    }
}
