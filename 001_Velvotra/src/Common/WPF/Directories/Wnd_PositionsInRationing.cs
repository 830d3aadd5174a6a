// Written from its callers (declared nowhere in the first commit): the positions in rationing (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_PositionsInRationing : DirectoryWindow
    {
        public Wnd_PositionsInRationing(bool selectMode)
            : base("Должности в нормировании", selectMode, () => ServerProxyCommon.Instance.GetPositionsInRationing(null, null))
        {
        }
    }
}
