/*
 * Describes one contract product and serializes its id, OKPD and name followed by its
 * finance-source list; FinancesNames is a derived display string that is never written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    public class CustomerReportContractProduct : BaseDataClass
    {
        public int Id { get; set; }

        public string OKPD { get; set; } = String.Empty;

        public string Name { get; set; } = String.Empty;

        public List<CustomerReportContractProductFinanceSource> FinanceSources { get; set; } = new List<CustomerReportContractProductFinanceSource>();

        /// <summary>
        /// Joins each finance source's Name with Environment.NewLine: sources named "A" and "B"
        /// give "A", a newline, then "B"; an empty list gives an empty string.
        /// </summary>
        public string FinancesNames
        {
            get => String.Join(Environment.NewLine, FinanceSources.Select(x => x.Name));
        }

        public CustomerReportContractProduct(Stream stream)
        {
            this.Read(stream);
        }

        public CustomerReportContractProduct()
        {
        }

        public override void Write(Stream stream)
        {
            this._writer = new BinaryWriter(stream);
            this.Write(this._writer);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(this.Id);
            writer.Write(this.OKPD);
            writer.Write(this.Name);
            this.SetCollectionToStream(this.FinanceSources, writer);
        }

        public sealed override void Read(Stream stream)
        {
            this._reader = new BinaryReader(stream);
            this.Read(this._reader);
        }

        /// <summary>
        /// Reads in Write's order and replaces FinanceSources with the list returned by
        /// GetCollectionFromStream rather than adding to the existing one.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            this.Id = reader.ReadInt32();
            this.OKPD = reader.ReadString();
            this.Name = reader.ReadString();
            this.FinanceSources = this.GetCollectionFromStream<CustomerReportContractProductFinanceSource>(reader);
        }
    }
}
