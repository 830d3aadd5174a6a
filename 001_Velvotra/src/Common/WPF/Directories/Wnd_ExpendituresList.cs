// Written from its callers (declared nowhere in the first commit): the kinds of expenditure in rationing (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_ExpendituresList : DirectoryWindow
    {
        public Wnd_ExpendituresList(bool selectMode)
            : base("Виды расходов в нормировании", selectMode, () => ServerProxyCommon.Instance.GetExpendituresInRationing())
        {
        }
    }
}
