/*
 * Computes show/hide and enable flags, plus two format masks, for a plan-position edit view. Each
 * property is recomputed on every read from three sources: local permission checks keyed by
 * section and action, global parameter switches, and the attached PlanPosEditVM. Until a view
 * model is attached, most data-dependent flags read false, because a null-conditional result
 * compared with true or false fails; Classifiers, Jnvlp, CentralizedPurchase and a few others are
 * exceptions. The two template permission fields are read once when the instance is built, while
 * every other permission is re-queried on each access.
 */
using System.Linq;
using Velvotra.Common.WPF.Tools;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.Planning.ViewModel
{
    using Common = Velvotra.Common;
    public class PlanPosVisibilityTools
    {
        public PlanPosEditVM ObjectData { get; set; }

        /// <summary>
        /// Captured at construction, so a permission change after that is not seen by Template.
        /// </summary>
        private bool _viewCooperativeTemplate = PermissionSet.LocalPermissions["CoopCompTemplate", "UseCoopCompTemplate"];
        private bool _viewStandardTemplate = PermissionSet.LocalPermissions["StandardTemplate", "UseStandardTemplate"];

        public bool ChangeStatus => PermissionSet.LocalPermissions["Planning", "ChangeStatus"];
        /// <summary>
        /// History applies only to a saved position; with no data, null == false gives false.
        /// </summary>
        public bool History => PermissionSet.LocalPermissions["Planning", "ViewHistory"] && ObjectData?.IsNew == false;
        public bool AdditionalDocs
        {
            get
            {
                // Shown when permitted and either the feature is enabled globally or the position
                // already has documents, so existing documents stay reachable while the feature is
                // off.
                return PermissionSet.LocalPermissions["Planning", "ViewAdditionalDocs"] &&
                       (PlanStaticMethod.UseAdditionalDocs || ObjectData?.HasDocuments() == true);
            }
        }
        public bool NationalProject => PlanStaticMethod.UseNationalProjectInPlan;
        /// <summary>
        /// Hidden for special purchases. Outside the IsFenlador system it is shown for every other
        /// position. Inside it, a position needs an energy service contract, existing year acts, or
        /// a span of at least four years. For example, TradeYear 2024 and a latest qualifier year
        /// of 2027 give 2027 - 2024 + 1 = 4, which passes. The ?? 0 applies only when ObjectData is
        /// null.
        /// </summary>
        public bool SubsecYears =>
            !ObjectData?.IsSpecialPurchase == true &&
            (!Common.SystemUUID.IsFenlador || ObjectData?.EnergyServiceContract == true
            || ObjectData?.SubsecYearActs.Any() == true ||
            (ObjectData?.TradeYear != null &&
             (ObjectData?.Qualifiers.Max(x => x.Year) ?? 0) - ObjectData?.TradeYear + 1 >= 4));
        public bool UsePlannigExecution => Common.Parameters.Instance["UsePlannigExecution"] && ObjectData?.ForJointTrades == true;
        public bool NationalProjectInQualifiers => Common.Parameters.Is.UseNationalProjectInQualifiers;
        public bool UseTenderPlanSpecialGroup => Common.Parameters.Instance["UseTenderPlanSpecialGroup"];
        public bool Canceled => ObjectData?.IsPublic == true;
        public bool PurchaseObjects => ObjectData?.PurchaseObjects.Any() == true;
        /// <summary>
        /// Hidden only for a special purchase while the special-group feature is on. With the
        /// feature off it is true even with no data.
        /// </summary>
        public bool CentralizedPurchase => ObjectData?.IsSpecialPurchase == false || !UseTenderPlanSpecialGroup;
        public bool ForJointTrades => ObjectData?.IsSpecialPurchase == false;
        public bool TradeTypeMark => ObjectData?.IsSpecialPurchase == false;
        /// <summary>
        /// With no data, ClassifierTypeSelect is false, so this reads true.
        /// </summary>
        public bool Classifiers => ObjectData?.MultipleClassifier == true || !ClassifierTypeSelect;
        public bool Positions => Common.Parameters.Instance["UsePlannigPositions"] && (ObjectData?.ForJointTrades == true);
        public bool ClassifierTab => ObjectData?.IsSpecialPurchase == false;
        public bool EditRezume =>
            (ObjectData?.NeedEditRezume == true || ObjectData?.EditRezumeId != null) &&
            (ObjectData?.IsSpecialPurchase == false || !UseTenderPlanSpecialGroup);
        public bool SpecialGroup =>
            ObjectData?.IsSpecialPurchase == true && ObjectData?.PurchaseObjectId != null && UseTenderPlanSpecialGroup;
        public bool QualifierCodeDetailed =>
            ObjectData?.SendQualifierCodeType == 1 &&
            (ObjectData?.IsSpecialPurchase == false || !UseTenderPlanSpecialGroup);
        public bool SpecialGroupQualifierCodeDetailed =>
            ObjectData?.SendQualifierCodeType == 1;
        public bool Name { get { return ObjectData?.IsSpecialPurchase == false; } }
        /// <summary>
        /// All four sign actions require a top-level position (Level 0), each with its own
        /// permission.
        /// </summary>
        public bool AddSign => PermissionSet.LocalPermissions["Planning", "SignPlan"] && ObjectData?.Level == 0;
        public bool ViewSign => PermissionSet.LocalPermissions["Planning", "ViewPlanSigns"] && ObjectData?.Level == 0;
        public bool DeleteSign => PermissionSet.LocalPermissions["Planning", "SignPlan"] && ObjectData?.Level == 0;
        public bool DeleteAllSign => PermissionSet.LocalPermissions["Planning", "DeleteAllSignPlan"] && ObjectData?.Level == 0;
        public bool AnySignButton => AddSign || ViewSign || DeleteSign || DeleteAllSign;
        public bool TenderPlanEdit => ObjectData?.ParentId != null;
        public bool KvrUndefined => !ObjectData?.Order768Enable == true && Common.Parameters.Instance["KvrClassificationTypeChange"];
        /// <summary>
        /// Same conditions as KvrUndefined, plus the data's own KvrUndefined flag must be false.
        /// </summary>
        public bool Kvr => !ObjectData?.Order768Enable == true
            && !ObjectData?.KvrUndefined == true
            && Common.Parameters.Instance["KvrClassificationTypeChange"];
        public bool BudgetType => PlanStaticMethod.UseTypeBudgetInPlan;
        /// <summary>
        /// A missing view model or a null DrugPurchase counts as a drug purchase, so only the
        /// global catalog switch decides then.
        /// </summary>
        public bool Jnvlp => (ObjectData?.DrugPurchase ?? true) && Common.Parameters.Instance["UseCatalogJNVLP"];
        public bool Ticket => Common.Parameters.Instance["UseHelpDesk"] && ObjectData?.IsNew == false;
        /// <summary>
        /// Each decree flag passes its own key to GeneralMethods.GetVisibleOkpdDecrees and depends
        /// on no position data here.
        /// </summary>
        public bool RuPreference => GeneralMethods.GetVisibleOkpdDecrees("RuPreference");
        public bool ForRuPreference2List => GeneralMethods.GetVisibleOkpdDecrees("ForRuPreference2List");
        public bool DisabledsUnions => GeneralMethods.GetVisibleOkpdDecrees("DisabledsUnions");
        public bool EngineeringProducts => GeneralMethods.GetVisibleOkpdDecrees("EngineeringProducts");
        public bool MedicalDevices => GeneralMethods.GetVisibleOkpdDecrees("MedicalDevices");
        public bool PvcMedicalDevices => GeneralMethods.GetVisibleOkpdDecrees("PvcMedicalDevices");
        public bool LightIndustry => GeneralMethods.GetVisibleOkpdDecrees("LightIndustry");
        public bool FoodIndustry => GeneralMethods.GetVisibleOkpdDecrees("FoodIndustry");
        public bool ElectronicProducts => GeneralMethods.GetVisibleOkpdDecrees("ElectronicProducts");
        public bool WoodEconomy => GeneralMethods.GetVisibleOkpdDecrees("WoodEconomy");
        public bool SportsGuns => GeneralMethods.GetVisibleOkpdDecrees("SportsGuns");
        public bool CriminalExecution => GeneralMethods.GetVisibleOkpdDecrees("CriminalExecution");
        public bool BanSoftware => GeneralMethods.GetVisibleOkpdDecrees("BanSoftware");
        public bool EssentialMedicines => GeneralMethods.GetVisibleOkpdDecrees("EssentialMedicines");
        public bool IndustrialGoodsBan => GeneralMethods.GetVisibleOkpdDecrees("IndustrialGoodsBan");
        public bool IndustrialGoodsRestriction => GeneralMethods.GetVisibleOkpdDecrees("IndustrialGoodsRestriction");
        public bool RussianPurchaseRequired => GeneralMethods.GetVisibleOkpdDecrees("RussianPurchaseRequired");
        /// <summary>
        /// Offered only for special purchases under the special-group feature when at least one
        /// qualifier is empty; with no data it is false.
        /// </summary>
        public bool RefreshQualifiers => UseTenderPlanSpecialGroup && ObjectData?.IsSpecialPurchase == true && (ObjectData?.AnyEmptyQualifier() ?? false);
        public bool AnotherSectionLink => Template || PreliminaryOrder;
        /// <summary>
        /// Shown whenever a template is linked. Otherwise it needs AllowChangeTemplate plus the
        /// template permission matching the joint-trade kind, and a null ForJointTrades matches
        /// neither.
        /// </summary>
        public bool Template => ObjectData?.TemplateId != null ||
                               (PermissionSet.LocalPermissions["Planning", "AllowChangeTemplate"] &&
                                ((ObjectData?.ForJointTrades == false && _viewStandardTemplate) ||
                                 (ObjectData?.ForJointTrades == true && _viewCooperativeTemplate)));
        /// <summary>
        /// Constant false, so AnotherSectionLink equals Template.
        /// </summary>
        public bool PreliminaryOrder => false;
        public bool TemplateCard => false;
        public bool RecreateFromTemplate =>
            PermissionSet.LocalPermissions["Planning", "AllowRecreateFromTemplate"] &&
            ObjectData?.TemplateId != null && ObjectData?.IsNew == false;
        public bool DrugPurchase => Positions;
        public bool ClassifierTypeSelect
        {
            get
            {
                // True when the global switch allows changing the type, or when the classifier
                // count contradicts the mode. For example, SingleClassifier with 2 classifiers, or
                // MultipleClassifier with exactly 1, gives true.
                if (ObjectData != null)
                    return Common.Parameters.Instance["OkpdClassificationTypeChange"] 
                           || (ObjectData.SingleClassifier && ObjectData?.Classifiers.Count > 1) 
                           || (ObjectData.MultipleClassifier && ObjectData?.Classifiers.Count == 1);
                return false;
            }
        }
        public bool GenerateIdentificationCode => !Common.Parameters.Instance["FormationIKZOnlyWhenSending"];
        public bool HeadTemplates => ObjectData?.HeadTemplates.Count > 1;
        public bool CompetitionGroup => Common.Parameters.Instance["UseCompetitionGroupInPlanPos2020"];
        /// <summary>
        /// Drug purchases get the longer masks for price and volume. Read as .NET standard format
        /// strings, these give currency and number formats with 11 decimals, against the default
        /// currency precision and 6 decimals.
        /// </summary>
        public string PriceMask => ObjectData?.DrugPurchase == true ? "c11" : "c";
        public string VolumeMask => ObjectData?.DrugPurchase == true ? "n11" : "n6";
        public bool QualifierBalance => Common.Parameters.Instance["ShowPlanPosBalance"];
        public bool AddQualifiersBeyondPlanPeriod => Common.SystemUUID.IsValvatra && ObjectData?.HasSubsecYearSum == true;

        /// <summary>
        /// Replaces the attached view model; every flag reflects it on its next read, except the
        /// two template permission fields, which keep their values from construction.
        /// </summary>
        public void AddObjectDataAndInfo(PlanPosEditVM data)
        {
            ObjectData = data;
        }
    }
}
