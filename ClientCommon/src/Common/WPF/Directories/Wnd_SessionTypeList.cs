// Written from its callers: the directory of session types (main menu, shown under
// SessionTypes View or Edit); with Edit it is edited and saved by SaveSessionTypeCatalog.
using Velvotra.Messages;
using Velvotra.Security;

namespace Velvotra.Common.WPF
{
    public class Wnd_SessionTypeList : DirectoryWindow
    {
        public Wnd_SessionTypeList()
            : base("Справочник типов заседаний", false, AllPages((first, count) => ServerProxyCommon.Instance.GetSessionTypeCatalog(first, count, new FilterDictionary())))
        {
            if (PermissionSet.LocalPermissions["SessionTypes", "Edit"])
                EnableEditing(changes => ServerProxyCommon.Instance.SaveSessionTypeCatalog(changes.ChangedRows), null);
        }
    }
}
