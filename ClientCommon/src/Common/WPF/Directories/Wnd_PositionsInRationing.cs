// Written from its callers: the positions in rationing (main menu), edited and saved
// by SavePositionsInRationing (the added, changed and deleted positions, told by their State).
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_PositionsInRationing : DirectoryWindow
    {
        public Wnd_PositionsInRationing(bool selectMode)
            : base("Должности в нормировании", selectMode, () => ServerProxyCommon.Instance.GetPositionsInRationing(null, null))
        {
            if (!selectMode)
                EnableEditing(changes => ServerProxyCommon.Instance.SavePositionsInRationing(changes.Marked<PositionInRationing>(item => item.SetChanged(), item => item.Delete())),
                    () => new PositionInRationing(string.Empty, true));
        }
    }
}
