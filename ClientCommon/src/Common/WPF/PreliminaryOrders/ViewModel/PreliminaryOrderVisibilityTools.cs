using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Security;
using System.Linq;
using System.Windows;

namespace Velvotra.Common.WPF.PreliminaryOrders.ViewModel
{
	///<summary>Права на видимость предварительного заказа</summary>
	public class PreliminaryOrderVisibilityTools
	{
		/// <summary>
		/// Set through AddObjectDataAndInfo and cleared by Reset. While it is null, the
		/// order-dependent rules fall back to their null-safe defaults.
		/// </summary>
		public PreliminaryOrderVM EditObjectData { get; set; }

		///<summary>Секция преимущества</summary>
		public bool Group
		{
			get { return Parameters.Instance["UseGroupForOrder"]; }
		}

		///<summary>Планы-закупки - Способ определения поставщика</summary>
		public bool PlacingWay
		{
			// Shown only when the setting is on, a competition type is chosen and at least one
			// placing way matches that type. Otherwise the choice list would be empty.
			get { return Parameters.Instance["UsePlacingWay"] && EditObjectData?.CompetitionType != null && EditObjectData?.PlacingWays.Any(p => p.CompetitionType == EditObjectData?.CompetitionType) == true; }
		}

		/// <summary>Сохраняет данные по объекту и его представлению в инструментальной панели</summary>
		/// <param name="data"> Редактируемый объект</param>
		public void AddObjectDataAndInfo(PreliminaryOrderVM data)
		{
			EditObjectData = data;
		}

		///<summary>Торговую площадку показывать 223-ФЗ</summary>
		private bool TradePlatform223 => EditObjectData?.CompetitionType != null && EditObjectData?.CompetitionType == 300 && PermissionSet.LocalPermissions["Order", "ChangeTradePlatform"];

		///<summary>Торговую площадку показывать 44-ФЗ</summary>
		private bool TradePlatform44 => EditObjectData?.CompetitionType != null && EditObjectData?.CompetitionTypes?.FirstOrDefault(p => p.Competition_Type == EditObjectData?.CompetitionType)?.IsElectronic == true && (EditObjectData?.TradePlatformId != null || Parameters.Instance["UseTradePlatformForPreliminaryOrder"]);

		///<summary>Торговая площадка</summary>
		public bool TradePlatform => (SystemUUID.Is223 && TradePlatform223) || (SystemUUID.Is44 && TradePlatform44);

		///<summary>Контактное лицо</summary>
		public bool ContactPerson
		{
			get { return Parameters.Instance["UseResponsiblePersonForOrder"]; }
		}

		///<summary>Исполнитель, ответственный за подготовку документа</summary>
		public bool Owner
		{
			// Stays visible when an owner is already filled in, even with the setting off, so
			// existing data is never hidden.
			get { return Parameters.Instance["UseOwnerForPreliminaryOrder"] || !string.IsNullOrEmpty(EditObjectData?.Owner); }
		}

		///<summary>Подписавшее контракт лицо</summary>
		public bool ContractServicePerson
		{
			get { return Parameters.Instance["UseContractServiceForOrder"]; }
		}

		///<summary>Нацпроект, с которыи связана закупка</summary>
		public bool NationalProject
		{
			get { return Parameters.Instance["UseNationalProjectForPreliminaryOrder"]; }
		}

		/// <summary>Совместная закупка</summary>
		public bool ForJointTrades
		{
			get { return Parameters.Instance["UseIsCooperativePreliminaryOrder"]; }
		}

		/// <summary>Атрибуты заголовка заказа</summary>
		public bool OrderHeadAttribs
		{
			get { return true; }
		}

		/// <summary>Преимущество для РУ</summary>
		public bool RuPreference
		{
			// Decree sections are shown by the OKPD decree rule for the property name, so a
			// property's name is its key.
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(RuPreference)); }
		}

		public bool DisabledsUnions
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(DisabledsUnions)); }
		}

		/// <summary>Продукция НИОКР</summary>
		public bool EngineeringProducts
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(EngineeringProducts)); }
		}
		
		///<summary>1.9 Цена контракта</summary>
		public bool N19ContractPriceFormula
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(N19ContractPriceFormula)); }
		}
		
		/// <summary>Промышленные товары с ограничениями, кроме мед.изделий</summary>
		public bool MedicalDevices
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(MedicalDevices)); }
		}

		public bool PvcMedicalDevices
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(PvcMedicalDevices)); }
		}

		/// <summary>Продукция легкой промышленности</summary>
		public bool LightIndustry
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(LightIndustry)); }
		}

		/// <summary>Продукция пищевой промышленности</summary>
		public bool FoodIndustry
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(FoodIndustry)); }
		}

		/// <summary>Продукция электронной и радиоэлектронной промышленности</summary>
		public bool ElectronicProducts
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(ElectronicProducts)); }
		}

		/// <summary>Продукция лесной и деревообрабатывающей промышленности</summary>
		public bool WoodEconomy
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(WoodEconomy)); }
		}

		/// <summary>Спортивное и охотничье огнестрельное оружие и патроны к нему</summary>
		public bool SportsGuns
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(SportsGuns)); }
		}
		
		/// <summary>Уголовно-исполнительная система</summary>
		public bool CriminalExecution
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(CriminalExecution)); }
		}
		
		/// <summary>Запрет на допуск иностранного ПО</summary>
		public bool BanSoftware
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(BanSoftware)); }
		}
		
		/// <summary>Основные лекарственные средства</summary>
		public bool EssentialMedicines
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(EssentialMedicines)); }
		}
		
		/// <summary>Промышленные товары с запретом к закупке</summary>
		public bool IndustrialGoodsBan
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(IndustrialGoodsBan)); }
		}
		/// <summary>Промышленные товары с запретом к закупке (особый случай)</summary>
		public bool IndustrialGoodsBanSpecial
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(IndustrialGoodsBanSpecial)); }
		}
		
		/// <summary>Промышленные товары с ограничениями к закупке</summary>
		public bool IndustrialGoodsRestriction
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(IndustrialGoodsRestriction)); }
		}

		/// <summary>Участников закупки для получения преимущества</summary>
		public bool ForRuPreference2List
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(ForRuPreference2List)); }
		}

		/// <summary>Закупка для российских заказчиков с обязанностью использовать российские информационные технологии</summary>
		public bool RussianPurchaseRequired
		{
			get { return GeneralMethods.GetVisibleOkpdDecrees(nameof(RussianPurchaseRequired)); }
		}

		///<summary>Секция обоснования закупок</summary>
		public bool PriceSubstantiation
		{
			get { return Parameters.Instance["UseSubstantiationInPreliminaryOrder"]; }
		}

		///<summary>Каталог ЖНВЛП</summary>
		public bool Jnvlp
		{
			// Visible unless the order is explicitly marked as not a drug purchase; when
			// DrugPurchase is null it counts as visible. The catalog setting must also be on.
			get { return EditObjectData?.DrugPurchase != false && Parameters.Instance["UseCatalogJNVLP"]; }
		}

		///<summary>Использовать вместе с шаблоном</summary>
		public bool HeadTemplates
		{
			// Shown only when there is more than one template to choose from. When EditObjectData
			// is null the comparison is false.
			get { return EditObjectData?.HeadTemplates.Count > 1; }
		}

		///<summary>Формат для стоимости</summary>
		public string PriceMask
		{
			// Drug purchases use 11 decimal places for price and quantity. Other orders use the
			// standard currency format and 6 decimals.
			get { return EditObjectData?.DrugPurchase != true ? "c" : "c11"; }
		}

		///<summary>Формат для кол-ва</summary>
		public string VolumeMask
		{
			get { return EditObjectData?.DrugPurchase != true ? "n6" : "n11"; }
		}

		#region Таможенный союз

		///<summary>Независимая гарантия\Банковское сопровождение контракта</summary>
		public Visibility WarrantyGuarantee
		{
			// This returns Visibility rather than bool, so it can bind straight to an element's
			// Visibility.
			get { return SystemUUID.Is223 ? Visibility.Collapsed : Visibility.Visible; }
		}

		///<summary>Способ определения поставщика</summary>
		public bool PurchaseMethod
		{
			// These fields appear only in the 223 regime.
			get { return SystemUUID.Is223; }
		}

		///<summary>Стоимость объекта указана с учетом НДС</summary>
		public bool SumIncludeNds
		{
			get { return SystemUUID.Is223; }
		}

		///<summary>Квалификатор стоимости\Собств. наименование - только ТС</summary>
		public bool EditQualifierSum
		{
			get { return SystemUUID.Is223; }
		}

		#endregion

		#region РФ

		///<summary>Способ закупки</summary>
		public bool CompetitionType
		{
			// These fields appear only in the 44 regime.
			get { return SystemUUID.Is44; }
		}

		///<summary>Банковское сопровождение</summary>
		public bool BankingSupports
		{
			get { return SystemUUID.Is44; }
		}

		///<summary>Сумма подлежит уточнению</summary>
		public bool HasNumericAmount
		{
			get { return SystemUUID.Is44; }
		}

		///<summary>Закупка ЖНВЛП</summary>
		public bool DrugPurchase
		{
			get { return SystemUUID.Is44; }
		}

		///<summary>Мед.изделия (Приложение 3)</summary>
		public bool MedicalProduct
		{
			get { return SystemUUID.Is44; }
		}

		///<summary>Квалификаторы</summary>
		public bool Qualifiers
		{
			get { return SystemUUID.Is44; }
		}

		///<summary>Ограничения участников закупок</summary>
		public bool RestrictionSection
		{
			get { return SystemUUID.Is44; }
		}

		///<summary>Кандидату предъявляются</summary>
		public bool CandidateRequirements
		{
			get { return SystemUUID.Is44; }
		}

		///<summary>Полномочные органы</summary>
		public bool AuthorizedAgences
		{
			get { return SystemUUID.Is44; }
		}

		#endregion

		/// <summary>
		/// Exposes the regime flags for bindings in the view.
		/// </summary>
		public bool Is44
		{
			get { return SystemUUID.Is44; }
		}

		public bool Is223
		{
			get { return SystemUUID.Is223; }
		}

		public bool RequiredDocuments
		{
			get { return Parameters.Instance["UseExpRequiredDocument"]; }
		}

		///<summary>Ссылка на Часть 19 статью 48</summary>
		public bool CompetitionCh19St48
		{
			// Uses the same type code as the edit rule, but without the placing-way condition.
			get { return EditObjectData?.CompetitionType != null && EditObjectData?.CompetitionType == 325; }
		}

		/// <summary>
		/// Drops the order reference so that the order-dependent rules fall back to their null
		/// defaults.
		/// </summary>
		public void Reset()
		{
			EditObjectData = null;
		}
	}
}
