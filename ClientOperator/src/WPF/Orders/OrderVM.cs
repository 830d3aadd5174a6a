/*
 * Holds one order's data for the order window and acts as the substantiation holder that the
 * shared price-substantiation helpers call back into. The position flags, substantiation
 * positions, price application and property clean-up all work on positions not marked deleted,
 * while GetPositions returns the full list. Substantiation methods are kept as an observable row
 * collection that the shared helpers refresh through RefreshSubstantiation and the related
 * delegating calls, with this object passed in. The load flags, dictionaries, measure units and
 * the construction-works flag are state set from outside; this class only stores them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Velvotra.Common;
using Velvotra.Common.WPF.PriceSubstantiations;
using Velvotra.Common.WPF.PriceSubstantiations.ViewModel;
using Velvotra.DataSets;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.Orders
{
    /// <summary>
    /// Данные заявки (позиции, графики, обоснование цены) для окна заявки, с признаками
    /// только чтения и загрузки обоснования цены; держатель обоснования цены заявки (методы - строками SubstantiationMethods).
    /// </summary>
    public class OrderVM : ISubstantiationHolderVM
    {
        public OrderVM(OrderData data, OrderDS additionalDS, bool readOnly, PlanReadOnlyFields readOnlyFields)
        {
            // A null argument gives a fresh OrderData, so Data itself is never null for the
            // members below.
            Data = data ?? new OrderData();
            ReadOnly = readOnly;
            ReadOnlyFields = readOnlyFields;
        }

        public OrderData Data { get; }
        public bool ReadOnly { get; }
        public PlanReadOnlyFields ReadOnlyFields { get; }
        public PriceSubstantiation Substantiation => Data.Substantiation;
        public bool IsPriceSubstantiationLoaded { get; set; }
        public bool IsSubstantiationDictionaryLoaded { get; set; }
        public ObservableCollection<SubstantiationMethodRowVM> SubstantiationMethods { get; set; } = new ObservableCollection<SubstantiationMethodRowVM>();
        /// <summary>Справочники обоснования (GetSubstantiationDictionary)</summary>
        public SubstantiationDictionaries SubstantiationDictionary { get; set; }
        public bool ConstructionWorks { get; private set; }
        public List<string> MeasureUnits { get; } = new List<string>();

        /// <summary>
        /// This is evaluated anew on every access, so each flag and loop below sees the positions'
        /// current deleted marks.
        /// </summary>
        private IEnumerable<Position> ActualPositions => Data.Positions.Where(p => !p.IsDeleted);

        public bool DrugPurchase => ActualPositions.Any(p => p.DrugPurchase);
        public bool MedicalProduct => ActualPositions.Any(p => p.MedicalProduct);
        public bool HasNumericAmount => ActualPositions.Any(p => p.HasNumericAmount);
        // у заявки в целом нет одного получателя и вида работ, повторных торгов она не ведёт
        public int? RecipientId => null;
        public int? DeliveryWorkId => null;
        public bool RepeatTrade => false;

        public int GetPositionCount() => Data.GetPositionCount();

        public void AddMeasureUnits(IEnumerable<string> units)
        {
            // Units already in the list are skipped, so calling this again with the same units
            // adds no duplicates.
            MeasureUnits.AddRange(units.Where(u => !MeasureUnits.Contains(u)));
        }

        public void SetConstructionWorks(bool constructionWorks)
        {
            ConstructionWorks = constructionWorks;
        }

        /// <summary>Есть позиции, количество которых при отмене определения объёма станет 1.</summary>
        public bool NeedRestQuantity() => ActualPositions.Any(p => p.Quantity != null && p.Quantity != 1m);

        /// <summary>
        /// Turning numeric amount off also forces quantity 1 on every non-deleted position, while
        /// turning it on leaves quantities unchanged. For example, a position with quantity 7
        /// becomes 1 when this is called with false. NeedRestQuantity tells beforehand whether any
        /// quantity would change.
        /// </summary>
        public void SetHasNumericAmount(bool hasNumericAmount)
        {
            foreach (var position in ActualPositions)
            {
                position.HasNumericAmount = hasNumericAmount;
                if (!hasNumericAmount)
                    position.Quantity = 1m;
            }
        }

        /// <summary>Характеристики, введённые вручную (свойство позиции CHARACTERISTICS_PROPERTY_ID).</summary>
        public bool HasManualCharacteristic() =>
            ActualPositions.Any(p => p.Properties.Any(pr => pr.PropertyId == PositionProperty.CHARACTERISTICS_PROPERTY_ID));

        /// <summary>
        /// Only non-deleted positions lose their manually entered characteristics; positions marked
        /// deleted keep theirs.
        /// </summary>
        public void DeleteManualCharacteristic()
        {
            foreach (var position in ActualPositions)
                position.Properties.RemoveAll(pr => pr.PropertyId == PositionProperty.CHARACTERISTICS_PROPERTY_ID);
        }

        /// <summary>
        /// The list is a snapshot taken at call time, so positions deleted later still appear in
        /// it.
        /// </summary>
        public List<ISubstantiationPosition> GetSubstantiationPositions() => ActualPositions.Cast<ISubstantiationPosition>().ToList();

        /// <summary>
        /// Unlike the other position queries, this one includes positions marked deleted.
        /// </summary>
        public IEnumerable<Position> GetPositions() => Data.Positions;

        public string GetPathTypeName() => string.Empty;

        /// <summary>Цена обоснования - позициям заявки; с applySubstantiationPrice - и в их цену</summary>
        public void ApplySubstantiation(bool applySubstantiationPrice)
        {
            // For each non-deleted position the price update runs before the cache update. Deleted
            // positions are left untouched.
            foreach (var position in ActualPositions)
            {
                Substantiation.UpdateSubstantiationPositionPrice(position, applySubstantiationPrice);
                Substantiation.UpdateSubstantiationPositionCache(position);
            }
        }

        /// <summary>
        /// These members delegate to the shared helpers and pass this holder as the object they
        /// work on.
        /// </summary>
        public void RefreshSubstantiation() => PriseSubstantiationExternalMethods.RefreshSubstantiationMethodRows(this);

        public void UpdateByDrugPurchaseType() => PriseSubstantiationExternalMethods.UpdateByDrugPurchaseType(this);

        public void SubstantiationUpdateByPosition(ISubstantiationPosition position, bool toDetele) =>
            PriseSubstantiationExternalMethods.SubstantiationUpdateByPosition(this, position, toDetele);

        /// <summary>
        /// The method is wrapped in a new row and appended with no check for an existing row of the
        /// same method.
        /// </summary>
        public void AddNewSubstantiationMethodRow(SubstantiationMethod method) => SubstantiationMethods.Add(new SubstantiationMethodRowVM(method));
    }
}
