// Written from its callers: the directory of budget classification codes (main menu).
using Velvotra.Common;
using Velvotra.Common.WPF;

namespace Velvotra.Common.WPF.Qualifiers
{
    public class QualifiersDirWindow : DirectoryWindow
    {
        public QualifiersDirWindow()
            : base("Справочник КБК", false, () => ServerProxyCommon.Instance.GetQualifiers())
        {
        }
    }
}
