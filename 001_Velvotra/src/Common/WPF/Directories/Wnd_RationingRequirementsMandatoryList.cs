// Written from its callers (declared nowhere in the first commit): the mandatory list of goods, works and services (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_RationingRequirementsMandatoryList : DirectoryWindow
    {
        public Wnd_RationingRequirementsMandatoryList(bool selectMode)
            : base("Обязательный перечень отдельных видов товаров, работ, услуг", selectMode, () => ServerProxyCommon.Instance.GetRationingRequirementsMandatoryList())
        {
        }
    }
}
