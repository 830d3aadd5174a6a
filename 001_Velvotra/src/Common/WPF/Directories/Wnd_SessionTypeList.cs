// Written from its callers (declared nowhere in the first commit): the directory of session types (main menu).
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
    public class Wnd_SessionTypeList : DirectoryWindow
    {
        public Wnd_SessionTypeList()
            : base("Справочник типов заседаний", false, () => ServerProxyCommon.Instance.GetSessionTypeCatalog(1, PageRows, new FilterDictionary()))
        {
        }
    }
}
