// Written from its callers: the bookmarks of document patterns and the fields that fill them
// (table Comp_Head_FatedWords, read by the region document builders); "Редактирование закладок" of the document patterns tab.
namespace Velvotra.Common.WPF.WordDocPattern
{
    public class Wnd_FatedWordEdit : DirectoryWindow
    {
        public Wnd_FatedWordEdit()
            : base("Редактирование закладок", false, () => ServerProxyCommon.Instance.GetFatedWords())
        {
        }
    }
}
