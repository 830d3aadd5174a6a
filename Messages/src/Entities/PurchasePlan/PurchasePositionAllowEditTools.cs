/*
 * Decides which fields and actions of one purchase plan position an editor may change. Every flag
 * is recomputed on each read from EditObjectData, the IsReadOnly switch, local permissions, system
 * identity flags and global parameters, so nothing goes stale. MainAllowEdit is the base gate
 * behind most flags, either directly or through AllowEditPurchasePos or EditNotEisData. When
 * EditObjectData is null or IsReadOnly is set, every flag built on that gate reads false.
 * AllowEdit is true as soon as any one of the four top-level gates allows editing.
 */
using System;
using System.Linq;
using Velvotra.Common;
using Velvotra.Security;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    public class PurchasePositionAllowEditTools : IAllowEditTools
    {
        private PurchasePositionData _EditObjectData;

        public PurchasePositionAllowEditTools()
        {
        }

        public PurchasePositionData EditObjectData
        {
            get => _EditObjectData;
            set
            {
                _EditObjectData = value;
            }
        }

        public bool IsReadOnly { get; set; }

        public bool AllowEdit
        {
            get
            {
                return (AllowEditPurchasePos || EditNotEisData || WorkType || AllowChangeTemplate);
            }
        }

        public bool AllowEditPurchasePos
        {
            get
            {
                // The second permission key is built from the position's status, so status
                // "PUBLIC" is checked as "PUBLIC-Edit".
                return (MainAllowEdit && PermissionSet.LocalPermissions["PurchasePlanPosEdit", string.Format("{0}-Edit", EditObjectData.Status)]);
            }
        }

        protected bool MainAllowEdit
        {
            get
            {
                // A read-only view or missing data ends the check here.
                if (!IsReadOnly && EditObjectData != null)
                {
                    // A signed position (SignCount above zero) needs EditSignedPurchasePos. Past
                    // that, a new position (negative Id) passes, as does IgnoreCustomerRoles, or
                    // the lowercased status found in StatusByCustomerRoles.
                    return EditObjectData.SignCount == 0 || PermissionSet.LocalPermissions["PurchasePlan", "EditSignedPurchasePos"]
                        ? EditObjectData.Id < 0 || PermissionSet.LocalPermissions["PurchasePlan", "IgnoreCustomerRoles"]
                            || EditObjectData.StatusByCustomerRoles.Contains(EditObjectData.Status.ToLower())
                        : false;
                }
                return false;
            }
        }

        protected bool EditNotEisData
        {
            // Lets published positions be edited in part, and only with AllowEditDataNotForOOS;
            // the status match ignores case.
            get { return MainAllowEdit && EditObjectData.Status.Equals("PUBLIC", StringComparison.InvariantCultureIgnoreCase) && PermissionSet.LocalPermissions["PurchasePlan", "AllowEditDataNotForOOS"]; }
        }

        protected bool ConstraintQualifiers
        {
            // True when the position is bound to a limit and EditKBKFromLimit is not granted;
            // QualifierCode is then locked.
            get => EditObjectData?.LimitId != null && !PermissionSet.LocalPermissions["PurchasePlan", "EditKBKFromLimit"];
        }

        public bool PurchaseObject
        {
            get { return AllowEditPurchasePos || EditNotEisData; }
        }

        public bool QualifierKvr
        {
            get { return AllowEditPurchasePos; }
        }

        public bool QualifierSum
        {
            get { return AllowEditPurchasePos || EditNotEisData; }
        }

        public bool PeriodType
        {
            // The comparisons are on nullable bools. A template-created position is editable here
            // only when ReadOnlyFields.PeriodType is explicitly false, so a missing ReadOnlyFields
            // blocks it.
            get { return AllowEditPurchasePos && (EditObjectData?.CreatedByTemplate == false || (EditObjectData?.CreatedByTemplate == true && EditObjectData?.ReadOnlyFields?.PeriodType == false)); }
        }

        public bool QualifierCode
        {
            get { return (AllowEditPurchasePos || EditNotEisData) && !ConstraintQualifiers; }
        }

        public bool CompYear
        {
            get
            {
                // A null IsPublic or FixatePurchaseNumber fails the "== false" test and blocks
                // editing.
                return AllowEditPurchasePos && EditObjectData?.LimitId == null && EditObjectData?.IsPublic == false
                    && EditObjectData?.FixatePurchaseNumber == false;
            }
        }

        public bool PlanPeriod
        {
            get { return AllowEditPurchasePos && EditObjectData?.HasPlan == false && EditObjectData?.LimitId == null && EditObjectData?.IsPublic == false; }
        }

        public bool IdentificationCode
        {
            get
            {
                // The identification code can only be edited once CompYear has a value;
                // PurchaseNumber additionally requires AllowEditPlanIKZ.
                return AllowEditPurchasePos && EditObjectData?.CompYear != null && EditObjectData?.IsPublic == false
                    && EditObjectData?.FixatePurchaseNumber == false;
            }
        }

        public bool PurchaseNumber
        {
            get { return IdentificationCode && PermissionSet.LocalPermissions["PurchasePlan", "AllowEditPlanIKZ"]; }
        }

        public bool ReestrNumber
        {
            get
            {
                return AllowEditPurchasePos && EditObjectData?.CompYear != null && EditObjectData?.IsPublic == false;
            }
        }

        public bool TradeDates
        {
            // Depends only on which system is running, not on the position or on permissions.
            get { return !SystemUUID.IsValdarixRepublic; }
        }

        public bool EventName
        {
            // Outside the IsValvatra system the name is always editable. Inside it, the name is
            // editable only when the main qualifier's target article is empty or made only of
            // zeros and whitespace, e.g. "000 00", unless EditEventName is granted.
            get { return AllowEditPurchasePos ? (!SystemUUID.IsValvatra || (string.IsNullOrEmpty(EditObjectData?.MainQualifier?.TargetArticle)
                || string.IsNullOrWhiteSpace(EditObjectData.MainQualifier.TargetArticle.Replace("0", "")))) || PermissionSet.LocalPermissions["PurchasePlan", "EditEventName"] : false; }
        }

        public bool CooperativeCompetiton
        {
            get { return AllowEditPurchasePos; }
        }

        public bool ComplexityInfo
        {
            // The complexity block is closed when the global parameter is "textCheck", compared
            // ignoring case.
            get { return AllowEditPurchasePos && !Parameters.Instance.GetValue("ComplexityTypeInPurchasePlanPos").Equals("textCheck", StringComparison.CurrentCultureIgnoreCase); }
        }
        private bool ChangeOkpdList
        {
            get
            {
                // With the template parameter off, the OKPD list may always change. With it on,
                // the same template rule as PeriodType applies, using ReadOnlyFields.AddPosition.
                return Parameters.Instance["UseCoopCompTemplateInPurchasePlan"] ? ((EditObjectData?.CreatedByTemplate == false)
                    || (EditObjectData?.CreatedByTemplate == true && EditObjectData?.ReadOnlyFields?.AddPosition == false)) : true;
            }
        }

        public bool MultipleOkpd
        {
            get
            {
                return AllowEditPurchasePos && EditObjectData?.IsPublic == false && ChangeOkpdList;
            }
        }

        public bool MainClasificator { get => MultipleOkpd; }

        public bool CalcMainClasificator
        {
            get
            {
                // A published position qualifies only with a single OKPD and no non-deleted
                // catalog entry marked BasicUnit.
                return AllowEditPurchasePos && (EditObjectData?.IsPublic == false || (EditObjectData?.IsPublic == true
                    && EditObjectData?.MultipleOkpd == false && !EditObjectData.CatalogOkpd.Any(p => !p.IsDeleted && p.BasicUnit)))
                    && ChangeOkpdList && Parameters.Instance["UseDetailOkpdInPurchasePlanPos"];
            }
        }

        public bool CodeOkpd
        {
            get
            {
                // The last clause means a position with multiple OKPD codes, or with MultipleOkpd
                // null, also needs the AllowEditMultipleOkpd parameter.
                return (AllowEditPurchasePos || EditNotEisData) && ChangeOkpdList && (EditObjectData?.IsPublic == false
                    || (EditObjectData?.MultipleOkpd == false || (EditObjectData?.SpecialPurchase == true))) && (EditObjectData?.MultipleOkpd == false || Parameters.Instance["AllowEditMultipleOkpd"]);
            }
        }

        /// <summary>
        /// Requires an editable order on the position and the Valdarix Republic system; a null
        /// HasEditableOrder counts as false.
        /// </summary>
        public bool WorkType { get => MainAllowEdit && (EditObjectData?.HasEditableOrder == true) && SystemUUID.IsValdarixRepublic; }

        public bool AllowChangeTemplate
        {
            get => MainAllowEdit && PermissionSet.LocalPermissions["PurchasePlan", "AllowChangeTemplate"];
        }

        public void UpdateAllProperties()
        {

        }
    }
}
