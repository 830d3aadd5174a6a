// Written from its callers (declared nowhere in the first commit): "Сводная таблица" of the main menu (hidden there).
namespace Velvotra.Common.WPF
{
    public class Wnd_PivotGridViewer : DirectoryWindow
    {
        public Wnd_PivotGridViewer()
            : base("Сводная таблица", false, () => ServerProxyCommon.Instance.GetPivotGridData())
        {
        }
    }
}
