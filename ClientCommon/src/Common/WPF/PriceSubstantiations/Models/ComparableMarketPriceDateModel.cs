/*
 * Edit model for a price-substantiation method that adds a request number and a second
 * request-number field to the base data. CopySubstantiationMethod loads both after the base copy,
 * and CommitChanges writes them back after the base commit.
 */
namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    using Velvotra.Messages.Entities;

    public class ComparableMarketPriceDateModel : SubstantiationMethodBaseDataModel
    {
        public int RequestNumber { get; set; }

        public string RequestNumberEic { get; set; }

        public override void CopySubstantiationMethod(SubstantiationMethod method, SubstantiationDictionaries dictionaries)
        {
            base.CopySubstantiationMethod(method, dictionaries);
            this.RequestNumber = method.RequestNumber;
            // RequestNumberEic is paired with the entity's RequestNumberErc both on load and on
            // commit.
            this.RequestNumberEic = method.RequestNumberErc;
        }

        public override void CommitChanges(SubstantiationMethod method, PriceSubstantiation priceSubstantiation)
        {
            base.CommitChanges(method, priceSubstantiation);

            method.RequestNumber = this.RequestNumber;
            method.RequestNumberErc = this.RequestNumberEic;
        }
    }

}
