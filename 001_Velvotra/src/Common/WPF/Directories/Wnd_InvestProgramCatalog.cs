// Written from its callers (declared nowhere in the first commit): the directory of investment programmes (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_InvestProgramCatalog : DirectoryWindow
    {
        public Wnd_InvestProgramCatalog()
            : base("Cправочник АИП", false, () => ServerProxyCommon.Instance.GetInvestPrograms())
        {
        }
    }
}
