// Written from its callers: the OLAP viewer's pivot grid. The cell set parser of the OLAP engine
// reports its progress here and reads a cancel request; both are shared by all grids.
namespace Velvotra.Common.OlapData
{
    public class PivotGridControlEx : DevExpress.Xpf.PivotGrid.PivotGridControl
    {
        public static int Progress;

        public static bool NeedCancel;
    }
}
