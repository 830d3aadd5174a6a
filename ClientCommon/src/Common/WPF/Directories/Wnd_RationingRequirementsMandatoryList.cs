// Written from its callers: the mandatory list of goods, works and services (main menu).
// Requirements are saved one at a time (SaveRationingMandatoryRequirement), and there is no operation that deletes one:
// the added and changed requirements are saved one by one.
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_RationingRequirementsMandatoryList : DirectoryWindow
    {
        public Wnd_RationingRequirementsMandatoryList(bool selectMode)
            : base("Обязательный перечень отдельных видов товаров, работ, услуг", selectMode, () => ServerProxyCommon.Instance.GetRationingRequirementsMandatoryList())
        {
            if (!selectMode)
                EnableEditing(changes =>
                {
                    foreach (RationingMandatoryRequirement requirement in changes.Marked<RationingMandatoryRequirement>(item => { }, item => { }))
                        ServerProxyCommon.Instance.SaveRationingMandatoryRequirement(requirement);
                }, () => new RationingMandatoryRequirement(), false);
        }
    }
}
