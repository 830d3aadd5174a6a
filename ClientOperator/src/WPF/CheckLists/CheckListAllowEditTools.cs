/*
 * Works out which checklist editing actions the operator UI may offer, based on the current
 * checklist data, the read-only flag and the local permission set. Every property is recomputed on
 * each read, so results follow whatever EditObjectData and IsReadOnly hold at that moment.
 * MainAllowEdit is the shared base check. AllowEdit adds a per-status permission to it, AllowSave
 * and AllowEditCurator build on AllowEdit, and the stage flags combine MainAllowEdit with the
 * object's EditAccess.
 */
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CheckList;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.CheckLists {
    public class CheckListAllowEditTools : IAllowEditTools {
        public CheckListAllowEditTools() {
        }
        public CheckListData EditObjectData {
            get;
            set;
        }
        public bool IsReadOnly {
            get;
            set;
        }
        /// <summary>
        /// Passes only when not read-only, data is set, and the checklist is unsigned or
        /// EditSignedCheckList is granted. It then also needs a negative Id, the
        /// IgnoreCustomerRoles permission, or the lowercased status listed in
        /// StatusByCustomerRoles, so a status "Draft" is looked up as "draft".
        /// </summary>
        protected bool MainAllowEdit {
            get {
                if(!IsReadOnly && EditObjectData != null) {
                    if(EditObjectData.CheckList.SignCount == 0 || PermissionSet.LocalPermissions["CheckList", "EditSignedCheckList"]) {
                        return EditObjectData.Id < 0 || PermissionSet.LocalPermissions["CheckList", "IgnoreCustomerRoles"]
                            || EditObjectData.StatusByCustomerRoles.Contains(EditObjectData.CheckList.Status.ToLower());
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Short-circuiting keeps a null EditObjectData from being dereferenced, because
        /// MainAllowEdit is then false. The permission key is the status plus "-Edit", so status
        /// ONREWORK asks for ONREWORK-Edit.
        /// </summary>
        public bool AllowEdit {
            get {
                return MainAllowEdit 
                    && PermissionSet.LocalPermissions["CheckListEdit", EditObjectData.CheckList.Status + "-Edit"];
            }
        }
        public bool AllowSave {
            get {
                // Without edit rights, saving is still allowed for a checklist in ONREWORK status,
                // matched in any letter case, when its EditAccess grants some stage.
                if(!AllowEdit) {
                    if(EditObjectData?.CheckList.Status.Equals("ONREWORK", System.StringComparison.InvariantCultureIgnoreCase) ?? false) {
                        return EditObjectData?.EditAccess.AnyStage ?? false;
                    }
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Add and remove exclude each other, so adding is offered only while no purchase plan
        /// position is linked.
        /// </summary>
        public bool AllowAddCrossLink {
            get {
                return PermissionSet.LocalPermissions["CheckList", "BindCheckList"] && !IsReadOnly && !AllowRemoveCrossLink;
            }
        }
        public bool AllowRemoveCrossLink {
            get {
                return PermissionSet.LocalPermissions["CheckList", "BindCheckList"] && !IsReadOnly 
                    && EditObjectData?.CheckListCrossLink.PurchasePlanPosId != null;
            }
        }
        public bool AllowUnLockCheckList {
            get {
                return EditObjectData != null && EditObjectData.CheckList.LockCheckList;
            }
        }
        public bool AllowLockCheckList {
            get {
                return EditObjectData != null && !EditObjectData.CheckList.LockCheckList;
            }
        }
        public bool AllowRefresh {
            get {
                return EditObjectData?.CheckListCrossLink.PurchasePlanPosId != null;
            }
        }
        public bool AllowEditCurator {
            get {
                return AllowEdit;
            }
        }
        /// <summary>
        /// The stage flags rely on MainAllowEdit rather than AllowEdit, so the per-status
        /// permission does not gate them.
        /// </summary>
        public bool FirstStage {
            get {
                return MainAllowEdit ? EditObjectData?.EditAccess.FirstStage ?? false : false;
            }
        }
        public bool SecondStage {
            get {
                return MainAllowEdit ? EditObjectData?.EditAccess.SecondStage ?? false : false;
            }
        }
        public bool ThirdStage {
            get {
                return MainAllowEdit ? EditObjectData?.EditAccess.ThirdStage ?? false : false;
            }
        }
        public bool FourthStage {
            get {
                return MainAllowEdit ? EditObjectData?.EditAccess.FourthStage ?? false : false;
            }
        }
        /// <summary>
        /// Numbers outside 1 to 4 yield false.
        /// </summary>
        public bool StageByNumber(int number) {
            switch(number) {
                case 1: return FirstStage;
                case 2: return SecondStage;
                case 3: return ThirdStage;
                case 4: return FourthStage;
                default: return false;
            }
        }
        public void UpdateAllProperties() {
            // Do nothing
        }
    }
}
