// Written from its callers: the departments of the operator's authorized agency (main menu).
using Velvotra.Common;
using Velvotra.Common.WPF;

namespace Velvotra.Common.WPF.Department
{
    public class Wnd_Departments : DirectoryWindow
    {
        public Wnd_Departments()
            : base("Отделы", false, () => ServerProxyCommon.Instance.GetCustomerDepartmentsData(GlobalOperatorInfo.SelectedAuthorizedAgencyId))
        {
        }
    }
}
