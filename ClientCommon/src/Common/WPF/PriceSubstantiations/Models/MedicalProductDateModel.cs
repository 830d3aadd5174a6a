/*
 * Edit model for a method with no fields beyond the base data. Both overrides only delegate to
 * SubstantiationMethodBaseDataModel, so loading and saving behave as in the base class.
 */
namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    using Velvotra.Messages.Entities;

    public class MedicalProductDateModel : SubstantiationMethodBaseDataModel
    {
        public override void CommitChanges(SubstantiationMethod method, PriceSubstantiation priceSubstantiation)
        {
            base.CommitChanges(method, priceSubstantiation);
        }

        public override void CopySubstantiationMethod(SubstantiationMethod method, SubstantiationDictionaries dictionaries)
        {
            base.CopySubstantiationMethod(method, dictionaries);
        }
    }
}
