// Written from its callers (declared nowhere in the first commit): the attributes of documents (main menu and the document patterns tab).
namespace Velvotra.Common.WPF.WordDocPattern
{
    public class Wnd_Document_Attrib : DirectoryWindow
    {
        public Wnd_Document_Attrib()
            : base("Атрибуты документов", false, () => ServerProxyCommon.Instance.GetAttributesList(false))
        {
        }
    }
}
