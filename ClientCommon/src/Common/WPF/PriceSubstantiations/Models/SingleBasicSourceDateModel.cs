/*
 * Edit model for a method backed by a single basic source, holding that source's document name,
 * addresses, name and file state. CopySubstantiationSource fills these fields from a
 * SubstantiationSource. CommitChanges saves the base method fields, then copies the editable text
 * fields onto the method's first SingleBasicSource. The method type set by the base copy chooses
 * the document-type caption and whether it is shown.
 */
namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    using Velvotra.Messages.Entities;
    using System.Linq;

    public class SingleBasicSourceDateModel : SubstantiationMethodBaseDataModel, IHasExternalReferenceSubstantiation
    {
        public string BasicDocumentName { get; set; }

        /// <summary>
        /// Normative gets the first caption; every other method type, Tariff included, gets the
        /// second.
        /// </summary>
        public string BasicDocumentType => this._methodType == SubstantiationMethodType.Normative ? "Документ, утверждающий норматив" : "Документ, утверждающий тариф";

        public bool VisibleBasicDocumentType => this._methodType == SubstantiationMethodType.Normative || this._methodType == SubstantiationMethodType.Tariff;        

        public string SourceAddress { get; set; }

        public string WebAddress { get; set; }

        public string SourceName { get; set; }

        public string FilePathName { get; set; }

        public bool IsFileLoaded { get; set; }

        public override void CopySubstantiationSource(SubstantiationSource basicSource)
        {
            // A null source clears all four texts and leaves IsFileLoaded false.
            this.BasicDocumentName = basicSource?.BasicDocumentName;
            this.SourceAddress = basicSource?.SourceAddress;
            this.WebAddress = basicSource?.WebAddress;
            this.SourceName = basicSource?.SourceName;
            this.IsFileLoaded = basicSource?.IsFileLoaded ?? false;
        }

        public override void CommitChanges(SubstantiationMethod method, PriceSubstantiation priceSubstantiation)
        {
            base.CommitChanges(method, priceSubstantiation);

            // Nothing is written when the method has no such source yet; IsFileLoaded and
            // FilePathName are not copied back.
            var basicSource = priceSubstantiation.GetSources(method.Id, SubstantiationSourceType.SingleBasicSource)?.FirstOrDefault();
            if (basicSource != null)
            {
                basicSource.BasicDocumentName = this.BasicDocumentName;
                basicSource.SourceAddress = this.SourceAddress;
                basicSource.WebAddress = this.WebAddress;
                basicSource.SourceName = this.SourceName;
            }
        }
    }
}
