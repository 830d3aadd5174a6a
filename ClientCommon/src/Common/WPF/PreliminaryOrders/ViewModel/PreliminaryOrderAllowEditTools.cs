/*
 * Works out which fields of a preliminary order the user may edit. MainAllowEdit is the base gate:
 * the form is not read-only, an order is loaded, its signatures allow editing, and the
 * customer-role status check passes. AllowEdit adds a permission tied to the order's current
 * status. Almost every other property is AllowEdit, either alone or combined with one more
 * condition: an OKPD decree check, order flags or dictionary contents. Nothing is cached, so each
 * read recomputes from EditObjectData, Dictionaries, IsReadOnly and the local permission set as
 * they are at that moment.
 */
using DevExpress.Xpf.Editors;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.PreliminaryOrders;
using Velvotra.Security;
using System.Linq;

namespace Velvotra.Common.WPF.PreliminaryOrders.ViewModel
{
	///<summary>Права на редактирование предварительного заказа</summary>
	public class PreliminaryOrderAllowEditTools : Messages.Entities.IAllowEditTools
	{
		/// <summary>
		/// While this is null, MainAllowEdit returns false, so every AllowEdit-based property is
		/// false.
		/// </summary>
		public PreliminaryOrderData EditObjectData { get; set; }

		/// <summary>
		/// Only PurchaseMethod reads this.
		/// </summary>
		public PreliminaryOrderDirectories Dictionaries { get; set; }

		/// <summary>
		/// When true, MainAllowEdit fails, so every AllowEdit-based property is false.
		/// </summary>
		public bool IsReadOnly { get; set; }

		///<summary>Доступ к редактированию</summary>
		protected bool MainAllowEdit
		{
			get
			{
				// All three nested checks must pass. First, the order has no signatures, or the
				// user may edit signed orders. Second, the order is unsaved (negative Id), or
				// customer roles are ignored, or the lowercased status is in
				// StatusByCustomerRoles. For example, a not-read-only order with Id -1 and
				// SignCount 0 passes without the role lookup.
				if (!IsReadOnly && EditObjectData != null)
					if (EditObjectData.Order.SignCount == 0 || PermissionSet.LocalPermissions["PreliminaryOrder", "EditSignedPreliminaryOrder"]) // проверка на необходимость удаления подписей
						if (EditObjectData.Id < 0 || PermissionSet.LocalPermissions["PreliminaryOrder", "IgnoreCustomerRoles"] || EditObjectData.StatusByCustomerRoles.Contains(EditObjectData.Order.Status.ToLower()))
							return true;
				return false;
			}
		}

		///<summary>Доступ к редактированию</summary>
		public bool AllowEdit
		{
			// Because && short-circuits, the status lookup only runs once MainAllowEdit has
			// confirmed EditObjectData is set. The key is the status as stored plus "-Edit" and is
			// not lowercased. For example, status "Draft" checks "Draft-Edit" in the
			// "PreliminaryOrderEdit" section.
			get { return MainAllowEdit && PermissionSet.LocalPermissions["PreliminaryOrderEdit", EditObjectData.Order.Status + "-Edit"]; }
		}

		///<summary>Сохранить</summary>
		public bool AllowSave
		{
			// This and several other properties below just mirror AllowEdit, so they all change
			// together.
			get { return AllowEdit; }
		}

		/// <summary>Сумма подлежит уточнению</summary>
		public bool HasNumericAmount
		{
			get { return AllowEdit; }
		}

		/// <summary>Изменять обязательство</summary>
		public bool AllowEditGuarantee
		{
			get { return AllowEdit; }
		}

		/// <summary>Изменять ограничения участников закупок</summary>
		public bool AllowEditRestrictionSection
		{
			get { return AllowEdit; }
		}

		/// <summary>Изменять раздел перимущества</summary>
		public bool AllowEditPreference
		{
			get { return AllowEdit; }
		}

		/// <summary>Изменять платёжный календарь</summary>
		public bool AllowEditPaymentCalendar
		{
			get { return AllowEdit; }
		}

		///<summary>Уполномоченный орган</summary>
		public bool AuthorizedAgency
		{
			// Editable when the purchase is centralized, or when it is explicitly not centralized
			// but an agency is already set. A null CentralizedPurchase makes both comparisons
			// false.
			get { return AllowEdit && (EditObjectData?.Order.CentralizedPurchase == true || (EditObjectData?.Order.CentralizedPurchase == false && EditObjectData?.Order.AuthorizedAgency != null)); }
		}

		/// <summary>Признак проведения совместного конкурса</summary>
		public bool CentralizedPurchase
		{
			get { return AllowEdit; }
		}

		///<summary>Нацпроект</summary>
		public bool NationalProject
		{
			get { return AllowEdit; }
		}

		public bool Owner
		{
			// Also requires the separate ChangeOwner permission.
			get { return AllowEdit && PermissionSet.LocalPermissions["PreliminaryOrder", "ChangeOwner"]; }
		}

		/// <summary>Организатор</summary>
		public bool Organizer
		{
			// Follows the same pattern as AuthorizedAgency, based on the cooperative-competition
			// flag and an existing OrganizerId. A null flag yields false.
			get { return AllowEdit && (EditObjectData?.Order?.IsCooperativeCompetiton == true || (EditObjectData?.Order?.IsCooperativeCompetiton == false && EditObjectData?.Order?.OrganizerId != null)); }
		}

		///<summary>Совместная закупка</summary>
		public bool ForJointTrades
		{
			get { return AllowEdit; }
		}

		///<summary>Продукция НИОКР</summary>
		public bool EngineeringProducts
		{
			// The OKPD decree properties pass their own name through nameof, so renaming one of
			// them changes the key handed to GetAllowEditOkpdDecrees.
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(EngineeringProducts)); }
		}

		///<summary>1.9 Цена контракта</summary>
		public bool N19ContractPriceFormula
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(N19ContractPriceFormula)); }
		}

		///<summary>Промышленные товары с ограничениями, кроме мед.изделий</summary>
		public bool MedicalDevices
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(MedicalDevices)); }
		}

		public bool PvcMedicalDevices
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(PvcMedicalDevices)); }
		}

		///<summary>Продукция легкой промышленности</summary>
		public bool LightIndustry
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(LightIndustry)); }
		}

		///<summary>Запрет на допуск иностранного ПО</summary>
		public bool BanSoftware
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(BanSoftware)); }
		}

		///<summary>Продукция пищевой промышленности</summary>
		public bool FoodIndustry
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(FoodIndustry)); }
		}

		///<summary>Продукция электронной и радиоэлектронной промышленности</summary>
		public bool ElectronicProducts
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(ElectronicProducts)); }
		}

		///<summary>Продукция лесной и деревообрабатывающей промышленности</summary>
		public bool WoodEconomy
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(WoodEconomy)); }
		}

		///<summary>Спортивное и охотничье огнестрельное оружие и патроны к нему</summary>
		public bool SportsGuns
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(SportsGuns)); }
		}

		///<summary>Основные лекарственные средства</summary>
		public bool EssentialMedicines
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(EssentialMedicines)); }
		}

		///<summary>Промышленные товары с запретом к закупке</summary>
		public bool IndustrialGoodsBan
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(IndustrialGoodsBan)); }
		}

		///<summary>Промышленные товары с ограничениями к закупке</summary>
		public bool IndustrialGoodsRestriction
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(IndustrialGoodsRestriction)); }
		}

		///<summary>Преимущество для РУ</summary>
		public bool RuPreference
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(RuPreference)); }
		}

		///<summary>Участников закупки для получения преимущества</summary>
		public bool ForRuPreference2List
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(ForRuPreference2List)); }
		}

		public bool DisabledsUnions
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(DisabledsUnions)); }
		}

		///<summary>Закупка для российских заказчиков с обязанностью использовать российские информационные технологии</summary>
		public bool RussianPurchaseRequired
		{
			get { return AllowEdit && GeneralMethods.GetAllowEditOkpdDecrees(nameof(RussianPurchaseRequired)); }
		}

		///<summary>Секция обоснования закупок</summary>
		public bool PriceSubstantiation
		{
			get { return AllowEdit; }
		}
		
		///<summary>Способы закупки</summary>
		public bool PurchaseMethod
		{
			// A null dictionary, or an empty list of purchase methods, makes this false.
			get { return AllowEdit && Dictionaries?.PurchaseMethods?.Any() == true; }
		}
		
		///<summary>Ссылка на Часть 19 статью 48</summary>
		public bool CompetitionCh19St48
		{
			// Requires competition type 325 and a nonzero placing way whose catalog entry code is
			// not "OKB20". A PlacingWay of 0 or null returns false before the catalog lookup.
			get { return AllowEdit && EditObjectData?.Order.CompetitionType == 325 && EditObjectData?.Order.PlacingWay != null && EditObjectData?.Order.PlacingWay != 0 && Catalogs.PlacingWays.FirstOrDefault(x => x.Id == EditObjectData?.Order.PlacingWay).Code != "OKB20"; }
		}
		
		public void UpdateAllProperties()
		{
		}
	}
}
