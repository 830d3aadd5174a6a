/*
 * Edit model for a method with one field beyond the base data, RequestNumberEic. It is read from
 * the method's RequestNumberErc after the base copy and written back to that property after the
 * base commit.
 */
namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    using Velvotra.Messages.Entities;
    public class DrugPurchaseDateModel : SubstantiationMethodBaseDataModel
    {
        public string RequestNumberEic { get; set; }

        public override void CopySubstantiationMethod(SubstantiationMethod method, SubstantiationDictionaries dictionaries)
        {
            base.CopySubstantiationMethod(method, dictionaries);
            this.RequestNumberEic = method.RequestNumberErc;
        }

        public override void CommitChanges(SubstantiationMethod method, PriceSubstantiation priceSubstantiation)
        {
            base.CommitChanges(method, priceSubstantiation);

            method.RequestNumberErc = this.RequestNumberEic;
        }
    }
}
