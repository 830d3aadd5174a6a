using System.Collections.ObjectModel;
using Velvotra.Messages.Entities.TruCharacteristics.Views;

namespace Velvotra.Common.WPF.Tools.ViewModels
{
    /// <summary>
    /// Интерфейс модели позиции для иерархии плана закупок
    /// </summary>
    public interface IPositionVM
    {
        /// <summary>
        /// Members here are only the contract read by IPositionVisibilityTools; setters are exposed
        /// only where the screen writes back, such as the name, unit, change reason and quantity
        /// mode.
        /// </summary>
        string Name { get; set; }
        int? TruId { get; }
        int? OkpdId { get; }
        /// <summary>
        /// Characteristics and Medications are observable collections, so a bound table sees items
        /// added or removed without the property being replaced.
        /// </summary>
        ObservableCollection<TruCharacteristicView> Characteristics { get; }
        string AddCharacteristicInfoReason { get; }
        bool IsManualMnn { get; }
        bool DrugPurchase { get; }
        string CharacteristicProp { get; set; }
        /// <summary>
        /// Drug lines of the position, expected to matter when DrugPurchase is true.
        /// </summary>
        ObservableCollection<DrugPurchasePositionVM> Medications { get; }
        int? ChangeReasonId { get; set; }
        /// <summary>
        /// HasNumericAmount is read-only, while IsNumericQuantity and IsTextQuantity can be set
        /// from the screen; the contract does not force the two quantity flags to exclude each
        /// other.
        /// </summary>
        bool HasNumericAmount { get; }
        int? MnnId { get; }
        int? EnumOkeuId { get; set; }
        bool ForJointTrades { get; }
        bool? IsJnvlp { get; }
        bool? IsNarcotic { get; }
        bool UseMnnTradeName { get; }
        string MnnTradeName { get; }
        bool HasMedicalDevice { get; }
        bool IsNew { get; }
        string Status { get; }
        int? RecipientId { get; }
        bool EditByPermissions { get; }
        bool IsDrugInterchange { get; }
        string MnnGroupName { get; }
        decimal? Multiplicity { get; }
        bool SaveToDataBase { get; }
        bool MedicalProduct { get; }
        bool IsProductCompetitionGroup { get; }
        /// <summary>
        /// The name is kept exactly as declared, spelling included; renaming it changes the
        /// contract for every implementer.
        /// </summary>
        bool Restriction878ImposibilityBanned { get; }
        bool IsNumericQuantity { get; set; }
        bool IsTextQuantity { get; set; }

        /// <summary>
        /// Free-text quantity, used alongside IsTextQuantity rather than a numeric amount.
        /// </summary>
        string QuantityText { get; set; }
        /// <summary>
        /// Признак родителя в иерархической зависимости позиций
        /// </summary>
        bool IsParent { get; set; }

        /// <summary>
        /// Nullable: null means no delivery or work entry is linked.
        /// </summary>
        int? DeliveryWorkId { get; set; }


        /// <summary>
        /// Идентификатор родительской позиции в иерархической зависимости позиций
        /// </summary>
        int? ParentPosId { get; set; }
        /// <summary>
        /// Read-only flag for construction works, matched by ConstructionWorks in
        /// IPositionVisibilityTools.
        /// </summary>
        bool ConstructionWorks { get; }

		/// <summary>
		/// Получить список переходов статусов в следующие статусы
		/// </summary>
		System.Collections.Generic.Dictionary<string, string> GetNextStatus();
	}

    /// <summary>
    /// Интерфейс расчета отображения полей и таблиц для иерархии плана закупок
    /// </summary>
    public interface IPositionVisibilityTools
    {
        /// <summary>
        /// Модель отображения позиции плана закупок
        /// </summary>
        IPositionVM EditObjectData { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool AddCharacteristicInfoReason { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool OkpdByTru { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool EbitOkpdByMnn { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool EbitOkpdByTru { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool CharacteristicProp { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool IsDrugPurchase { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool IsClasificator { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Characteristic { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool ChangeReason { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool BaseUnion { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool WithoutChangeMessage { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool WithoutBaseUnionMessage { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Quantity { get; }

        /// <summary>
        /// Like the other flags here, true shows the delivery or works quantity block and false
        /// hides it.
        /// </summary>
        bool DeliveryWorksQuantity { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool IsParent { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool MeasureUnit { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Sum { get; }
        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Price { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Recipient { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Comment { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Jnvlp { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool MedicalDevice { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool ReferencePriceView { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool DrugPrice { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Children { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool QuantitativeIndicators { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool HolderButtons { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool OwnButtons { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Customers { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool History { get; }


        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool ChangeStatus { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool DrugPurchaseType { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool MedicalProduct { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool LotName { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Group { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool AdditionalName { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool EnumOkeuByTru { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool InternalIndicators { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool DrugIndicator { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Okato { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Indicators { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool Multiplicity { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool ReadOnlyMultiplicity { get; }

        /// <summary>
        /// Возвращает признак видимости
        /// </summary>
        bool PurchaseCode { get; }
        /// <summary>
        /// Visibility flags without summaries follow the same rule as the rest: true shows the
        /// element.
        /// </summary>
        bool MnnGroupName { get; }

        /// <summary>
        /// Gives whether combined editing is shown, in the same true means shown manner.
        /// </summary>
        bool CombinationEdit { get; }

        bool QuantityMultiplier { get; }

        /// <summary>
        /// Whether rows are highlighted, computed from the position passed to AddObjectDataAndInfo.
        /// </summary>
        bool Highlighting { get; }
        /// <summary>
        /// Pairs with IPositionVM.ConstructionWorks.
        /// </summary>
        bool ConstructionWorks { get; }

        /// <summary>
        /// Подготавливает информацию для интерфейса
        /// </summary>
        void AddObjectDataAndInfo(IPositionVM position);
    }
}
