// Written from its callers: the directory of investment programmes (main menu, shown
// under Catalog investProgramsView or investProgramsEdit); with investProgramsEdit it is edited and saved by the first
// commit's SaveInvestProgramsChanges.
using System;
using Velvotra.Security;

namespace Velvotra.Common.WPF
{
    public class Wnd_InvestProgramCatalog : DirectoryWindow
    {
        public Wnd_InvestProgramCatalog()
            : base("Cправочник АИП", false, () => ServerProxyCommon.Instance.GetInvestPrograms())
        {
            if (PermissionSet.LocalPermissions["Catalog", "investProgramsEdit"])
                EnableEditing(changes =>
                {
                    if (!ServerProxyCommon.Instance.SaveInvestProgramsChanges(changes.ChangedRows))
                        throw new ApplicationException("Изменения инвестиционных программ не сохранены.");
                }, null);
        }
    }
}
