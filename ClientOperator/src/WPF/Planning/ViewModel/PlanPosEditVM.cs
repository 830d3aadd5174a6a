/*
 * Wraps the data and dictionaries of a 2020 plan-schedule line for binding, exposing the line's
 * fields as flat read-only properties that read Data.PlanPos on each get, so Data must not be
 * null. The constructor replaces null dictionaries with empty ones and then sets up the
 * edit-rights helper and the visibility helper. HasSubsecYearSum is true when a KBK sum is
 * non-zero in a year at least three past TradeYear; with TradeYear 2021, only sums for 2024 or
 * later count, and a null TradeYear gives false.
 */
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;

namespace Velvotra.Client.Operator.WPF.Planning.ViewModel
{
    /// <summary>
    /// Модель окна строки плана-графика 2020 (wnd_PlanPosEdit): данные строки и справочники к ней.
    /// </summary>
    public class PlanPosEditVM
    {
        public PlanPos2020Data Data { get; }
        public PlanPos2020Dictionaries Dictionaries { get; }
        public PlanPosAllowEditTools AllowEdit { get; } = new PlanPosAllowEditTools();
        public PlanPosVisibilityTools Visibility { get; } = new PlanPosVisibilityTools();

        public PlanPosEditVM(PlanPos2020Data data, PlanPos2020Dictionaries dictionaries, bool isReadOnly)
        {
            Data = data;
            // Later reads of PurchaseObjects rely on this replacement to avoid a null
            // Dictionaries.
            Dictionaries = dictionaries ?? new PlanPos2020Dictionaries();
            // IsReadOnly is set before AddObjectDataAndInfo, so the helper receives data with the
            // read-only flag already in place.
            AllowEdit.IsReadOnly = isReadOnly;
            AllowEdit.AddObjectDataAndInfo(data, Dictionaries);
            // The visibility helper receives the whole model last, after Data, Dictionaries and
            // AllowEdit are set.
            Visibility.AddObjectDataAndInfo(this);
        }

        public PlanPos2020 PlanPos => Data.PlanPos;
        public bool IsNew => Data.IsNew;
        public bool IsSpecialPurchase => PlanPos.IsSpecialPurchase;
        public bool EnergyServiceContract => PlanPos.EnergyServiceContract;
        public int? TradeYear => PlanPos.TradeYear;
        public bool ForJointTrades => PlanPos.ForJointTrades;
        public bool IsPublic => PlanPos.IsPublic;
        public bool NeedEditRezume => PlanPos.NeedEditRezume;
        public int? EditRezumeId => PlanPos.EditRezumeId;
        public int? PurchaseObjectId => PlanPos.PurchaseObjectId;
        public int SendQualifierCodeType => PlanPos.SendQualifierCodeType;
        public int Level => PlanPos.Level;
        public int? ParentId => PlanPos.ParentId;
        public bool Order768Enable => PlanPos.Order768Enable;
        public bool DrugPurchase => PlanPos.DrugPurchase;
        public int? TemplateId => PlanPos.TemplateId;
        public bool SingleClassifier => PlanPos.SingleClassifier;
        public bool MultipleClassifier => !PlanPos.SingleClassifier;
        /// <summary>
        /// True for a null or empty Kvr.
        /// </summary>
        public bool KvrUndefined => string.IsNullOrEmpty(PlanPos.Kvr);
        public List<PlanPosSubsecYearAct> SubsecYearActs => Data.SubsecYearActs;
        public List<QualifierYear> Qualifiers => Data.Qualifiers;
        public List<CatalogCrossLink> Classifiers => Data.Classifiers;
        public List<PurchaseObject> PurchaseObjects => Dictionaries.PurchaseObjects;

        /// <summary> Шаблоны шапки: справочники строки 2020 их не передают </summary>
        public List<PlanHeadTemplate> HeadTemplates { get; } = new List<PlanHeadTemplate>();

        /// <summary> Есть суммы КБК за годы после трёхлетнего периода плана (от года закупки) </summary>
        public bool HasSubsecYearSum => TradeYear != null && Qualifiers.Any(q => q.Year >= TradeYear + 3 && q.Sum != 0);

        /// <summary>
        /// Requires Data.Documents to be non-null.
        /// </summary>
        public bool HasDocuments() => Data.Documents.Any();

        /// <summary>
        /// True when any KBK row has a null or empty code.
        /// </summary>
        public bool AnyEmptyQualifier() => Qualifiers.Any(q => string.IsNullOrEmpty(q.Code));
    }
}
