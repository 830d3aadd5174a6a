// Written from its callers (declared nowhere in the first commit): "Справочник параметров" of the main menu.
namespace Velvotra.Common.WPF
{
    public class Wnd_ParametersList : DirectoryWindow
    {
        public Wnd_ParametersList()
            : base("Справочник параметров", false, () => ServerProxyCommon.Instance.GetParametersList())
        {
        }
    }
}
