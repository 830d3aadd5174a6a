// Written from its callers: the kinds of expenditure in rationing (main menu), edited
// and saved by SaveExpendituresInRationing (the added, changed and deleted kinds, told by their State).
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_ExpendituresList : DirectoryWindow
    {
        public Wnd_ExpendituresList(bool selectMode)
            : base("Виды расходов в нормировании", selectMode, () => ServerProxyCommon.Instance.GetExpendituresInRationing())
        {
            if (!selectMode)
                EnableEditing(changes => ServerProxyCommon.Instance.SaveExpendituresInRationing(changes.Marked<Expenditure>(item => item.SetChanged(), item => item.Delete())),
                    () => new Expenditure(string.Empty, true));
        }
    }
}
