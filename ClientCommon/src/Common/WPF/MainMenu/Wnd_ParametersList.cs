// Written from its callers: "Справочник параметров" of the main menu (shown under
// Parameters View or Edit); with Edit it is edited and saved by SaveParametersList
// (ServerProxyCommon.DirectorySave.cs).
using Velvotra.Security;

namespace Velvotra.Common.WPF
{
    public class Wnd_ParametersList : DirectoryWindow
    {
        public Wnd_ParametersList()
            : base("Справочник параметров", false, () => ServerProxyCommon.Instance.GetParametersList())
        {
            if (PermissionSet.LocalPermissions["Parameters", "Edit"])
                EnableEditing(changes => ServerProxyCommon.Instance.SaveParametersList(changes.ChangedRows), null);
        }
    }
}
