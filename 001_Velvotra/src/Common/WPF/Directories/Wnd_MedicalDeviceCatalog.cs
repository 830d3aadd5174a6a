// Written from its callers (declared nowhere in the first commit): the catalogue of medical device kinds (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_MedicalDeviceCatalog : DirectoryWindow
    {
        public Wnd_MedicalDeviceCatalog(bool selectMode)
            : base("Коды видов медицинских изделий (перечень №2 ППРФ №102)", selectMode, () => ServerProxyCommon.Instance.GetMedicalDeviceCatalog())
        {
        }
    }
}
