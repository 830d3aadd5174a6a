/*
 * Extends the holder with observable method rows, dictionaries, and calls to refresh, update by
 * drug purchase type, sync by position with a toDetele flag, and add a row from a method.
 */
using Velvotra.Messages.Entities;
using System.Collections.ObjectModel;

namespace Velvotra.Common.WPF.PriceSubstantiations.ViewModel
{
    public interface ISubstantiationHolderVM : ISubstantiationHolder
    {
        ObservableCollection<SubstantiationMethodRowVM> SubstantiationMethods { get; set; }

        SubstantiationDictionaries SubstantiationDictionary { get; }

        void RefreshSubstantiation();

        void UpdateByDrugPurchaseType();

        void SubstantiationUpdateByPosition(ISubstantiationPosition position, bool toDetele);

        void AddNewSubstantiationMethodRow(SubstantiationMethod method);
    }
}
