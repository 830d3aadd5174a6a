// Written from its callers (declared nowhere in the first commit): the document types (main menu).
using Velvotra.Common;
using Velvotra.Common.WPF;

namespace Velvotra.Common.WPF.DocTypes
{
    public class Wnd_DocumentTypesCatalog : DirectoryWindow
    {
        public Wnd_DocumentTypesCatalog()
            : base("Типы документов", false, () => ServerProxyCommon.Instance.GetDocTypes())
        {
        }
    }
}
