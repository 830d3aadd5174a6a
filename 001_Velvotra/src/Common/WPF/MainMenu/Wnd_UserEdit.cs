// Written from its callers (declared nowhere in the first commit): "Карточка пользователя" of the main menu, the user's card kept by the server.
namespace Velvotra.Common.WPF
{
    public class Wnd_UserEdit : DirectoryWindow
    {
        public Wnd_UserEdit()
            : base("Карточка пользователя", false, () => new[] { ServerProxyCommon.Instance.GetCurrentUserData() })
        {
        }
    }
}
