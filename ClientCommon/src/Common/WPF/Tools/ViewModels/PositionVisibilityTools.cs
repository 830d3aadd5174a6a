/*
 * Computes, from one position view model, a set of boolean flags and one price mask string that
 * decide which parts of a position editor apply. AddObjectDataAndInfo stores the position in
 * EditObjectData, and every getter recomputes its answer on each read from that position, the
 * global Parameters switches and SystemUUID. Nothing is cached. The virtual getters let derived
 * classes change single flags, and ReadOnlyMultiplicity builds on Multiplicity. Before a position
 * is set, EditObjectData is null and many getters return false, but CharacteristicProp returns
 * true and the constant or parameter-based flags keep their values.
 */
using System.Linq;

namespace Velvotra.Common.WPF.Tools.ViewModels
{
	public class PositionVisibilityTools : IPositionVisibilityTools
	{
		/// <summary>
		/// Null until AddObjectDataAndInfo runs; the protected setter also lets derived classes
		/// assign it.
		/// </summary>
		public IPositionVM EditObjectData
		{
			get;
			protected set;
		}

		/// <summary>
		/// True only for a TRU-linked position (TruId &gt; 0) where some characteristic is manual,
		/// or where a reason text exists while the characteristics are null or empty. For example,
		/// TruId 5 with reason "x" and no characteristics gives true, but adding one non-manual
		/// characteristic makes it false.
		/// </summary>
		public virtual bool AddCharacteristicInfoReason
		{
			get
			{
				return EditObjectData?.TruId > 0 && (EditObjectData?.Characteristics?.Any(p => p.IsManual) == true
					|| !string.IsNullOrWhiteSpace(EditObjectData?.AddCharacteristicInfoReason) && EditObjectData?.Characteristics?.Any() != true);
			}
		}
		public bool OkpdByTru
		{
			get
			{
				return EditObjectData?.TruId > 0;
			}
		}
		/// <summary>
		/// Reads only the global parameter, so the position has no effect here.
		/// </summary>
		public virtual bool EbitOkpdByTru
		{
			get
			{
				return Parameters.Instance["AllowEditEbitOkpdByTru"];
			}
		}
		public bool EbitOkpdByMnn
		{
			get
			{
				return EditObjectData?.IsManualMnn == true && EditObjectData?.DrugPurchase == true;
			}
		}
		/// <summary>
		/// With EditObjectData null, the third alternative is true, because null != true holds and
		/// TruId ?? 0 is 0.
		/// </summary>
		public virtual bool CharacteristicProp
		{
			get
			{
				// && binds tighter than ||, so this is three alternatives: a filled prop, a drug
				// purchase outside Valvatra, or a non-drug, non-TRU, non-parent position.
				return !string.IsNullOrEmpty(EditObjectData?.CharacteristicProp) || EditObjectData?.DrugPurchase == true && !SystemUUID.IsValvatra || EditObjectData?.DrugPurchase != true && (EditObjectData?.TruId ?? 0) == 0 && EditObjectData?.IsParent != true;
			}
		}
		public bool IsDrugPurchase
		{
			get
			{
				return EditObjectData?.DrugPurchase == true;
			}
		}
		/// <summary>
		/// Not simply the negation of IsDrugPurchase: with no position, both this and
		/// IsDrugPurchase return false.
		/// </summary>
		public bool IsClasificator
		{
			get
			{
				return EditObjectData?.DrugPurchase == false;
			}
		}
		/// <summary>
		/// Non-drug, non-parent positions qualify if any one holds: a TruId, a non-empty
		/// characteristic list, or the system is not Valvatra.
		/// </summary>
		public virtual bool Characteristic
		{
			get
			{
				return EditObjectData?.DrugPurchase != true && (EditObjectData?.TruId > 0 || EditObjectData?.Characteristics.Any() == true || !SystemUUID.IsValvatra) && EditObjectData?.IsParent != true;
			}
		}
		public bool ChangeReason
		{
			get
			{
				return IsDrugPurchase && EditObjectData?.IsManualMnn == true
					&& !string.IsNullOrEmpty(EditObjectData?.Name);
			}
		}
		public bool BaseUnion
		{
			get
			{
				return IsDrugPurchase && EditObjectData?.Medications.Any(p => p.BasicUnit) == true;
			}
		}
		/// <summary>
		/// Returns true if the position-level reason is missing or any single medication lacks one.
		/// For example, a set position reason and one of three medications with a null reason gives
		/// true.
		/// </summary>
		public bool WithoutChangeMessage
		{
			get
			{
				return EditObjectData?.DrugPurchase == true && EditObjectData?.IsManualMnn == true
					&& !string.IsNullOrWhiteSpace(EditObjectData?.Name)
					&& (EditObjectData?.ChangeReasonId == null || EditObjectData.Medications.Any(p => p.ChangeReasonId == null));
			}
		}
		/// <summary>
		/// For a named drug position, this is true exactly when no medication has BasicUnit, so it
		/// never holds together with BaseUnion.
		/// </summary>
		public bool WithoutBaseUnionMessage
		{
			get
			{
				return EditObjectData?.DrugPurchase == true && !string.IsNullOrWhiteSpace(EditObjectData?.Name)
					&& !EditObjectData.Medications.Any(p => p.BasicUnit);
			}
		}
		public virtual bool Quantity
		{
			get
			{
				return EditObjectData != null && EditObjectData.IsNumericQuantity && !EditObjectData.IsParent;
			}
		}
		public virtual bool DeliveryWorksQuantity
		{
			get
			{
				return EditObjectData != null && EditObjectData.DrugPurchase != true && !EditObjectData.IsParent
					&& EditObjectData.DeliveryWorkId > 0;
			}
		}
        /// <summary>
        /// Differs from EditObjectData.IsParent: it holds for a top-level position (no ParentPosId)
        /// that is not a drug purchase and has a positive DeliveryWorkId.
        /// </summary>
        public virtual bool IsParent
        {
            get
            {
                return EditObjectData != null && EditObjectData.DrugPurchase != true && EditObjectData.DeliveryWorkId > 0
                    && EditObjectData.ParentPosId == null;
            }
        }
        /// <summary>
        /// Requires DeliveryWorkId equal to 1, so other positive ids that enable
        /// DeliveryWorksQuantity leave this false.
        /// </summary>
        public virtual bool ConstructionWorks
        {
			get
			{
				return EditObjectData != null && EditObjectData.DrugPurchase != true && EditObjectData.ConstructionWorks
					&& EditObjectData.DeliveryWorkId == 1;
			}
		}
		public virtual bool Children
		{
			get
			{
				return EditObjectData != null && EditObjectData.IsParent;
			}
		}
		public virtual bool MeasureUnit
		{
			get
			{
				return EditObjectData != null && !EditObjectData.DrugPurchase && !EditObjectData.IsParent;
			}
		}
		public virtual bool Price
		{
			get
			{
				return EditObjectData != null && !EditObjectData.IsParent;
			}
		}
		public virtual bool Sum
		{
			get
			{
                // Parents show a sum even without a numeric amount, while Price hides the price
                // for them.
                return EditObjectData != null && (EditObjectData.IsParent || EditObjectData.HasNumericAmount);
			}
		}
		public virtual bool Recipient
		{
			get
			{
				return false;
			}
		}
		public virtual bool Comment
		{
			get
			{
				return false;
			}
		}
		public bool Jnvlp
		{
			get
			{
				return Parameters.Instance["UseCatalogJNVLP"] && IsDrugPurchase;
			}
		}
		public bool MedicalDevice
		{
			get
			{
				return Parameters.Instance["UseMedicalDevice"];
			}
		}
		public string PriceMask
		{
			get
			{
				if (EditObjectData?.DrugPurchase == true)
				{
					return "c6";
				}
				else
				{
					return "c";
				}
			}
		}
		public virtual bool ReferencePriceView
		{
			get
			{
				return false;
			}
		}
		public virtual bool QuantitativeIndicators
		{
			get
			{
				return true;
			}
		}
		public virtual bool HolderButtons
		{
			get
			{
				return true;
			}
		}
		public virtual bool OwnButtons
		{
			get
			{
				return false;
			}
		}
		public virtual bool Customers
		{
			get
			{
				return false;
			}
		}
		public virtual bool History
		{
			get
			{
				return false;
			}
		}
		public virtual bool ChangeStatus
		{
			get
			{
				return false;
			}
		}
		public virtual bool DrugPurchaseType
		{
			get
			{
				return false;
			}
		}
		public virtual bool MedicalProduct
		{
			get
			{
				return false;
			}
		}
		public virtual bool LotName
		{
			get
			{
				return false;
			}
		}
		public virtual bool Group
		{
			get
			{
				return false;
			}
		}
		public virtual bool AdditionalName
		{
			get
			{
				return false;
			}
		}
		public virtual bool EnumOkeuByTru
		{
			get
			{
				return false;
			}
		}
		public virtual bool InternalIndicators
		{
			get
			{
				return SystemUUID.IsZensaVia;
			}
		}
		public virtual bool DrugIndicator
		{
			get
			{
				return false;
			}
		}
		public virtual bool Okato
		{
			get
			{
				return false;
			}
		}

		public virtual bool Indicators
		{
			get
			{
				return false;
			}
		}
		public virtual bool Multiplicity
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Because the base Multiplicity is false, this depends only on the numeric amount, the
		/// global UseMultiplicity and a positive multiplicity. An override that returns true for
		/// Multiplicity turns this off.
		/// </summary>
		public virtual bool ReadOnlyMultiplicity
		{
			get
			{
				return !Multiplicity && EditObjectData?.HasNumericAmount == true
					&& GeneralMethods.UseMultiplicity && EditObjectData?.Multiplicity > 0;
			}
		}
		public virtual bool PurchaseCode
		{
			get
			{
				return false;
			}
		}

		public virtual bool MnnGroupName
		{
			get 
			{
				return !string.IsNullOrEmpty(EditObjectData?.MnnGroupName);
			}
		}
		public virtual bool DrugPrice 
		{
			get
			{
				return EditObjectData?.IsDrugInterchange == true;
			}
		}
		public virtual bool CombinationEdit
		{
			get
			{
				return EditObjectData?.Medications.Any(p => p.IsCombination) == true;
			}
		}
		public virtual bool QuantityMultiplier
		{
			get
			{
				// The global parameter enables the flag for every position, even when none is set.
				return EditObjectData?.IsDrugInterchange == true || Parameters.Instance["UseQuantityMultiplierForAllDrug"];
			}
		}

		public virtual bool Highlighting
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Replaces any earlier position, and every later flag read uses the new one.
		/// </summary>
		public void AddObjectDataAndInfo(IPositionVM position)
		{
			EditObjectData = position;
		}
	}
}
