// Written from its callers: "Значения по умолчанию" of the main menu.
namespace Velvotra.Common.WPF
{
    public class Wnd_DefaultValues : DirectoryWindow
    {
        public Wnd_DefaultValues()
            : base("Значения по умолчанию", false, () => ServerProxyCommon.Instance.GetDefaultValues())
        {
        }
    }
}
