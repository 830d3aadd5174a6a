// Written from its callers: "Данные пользователя" of the main menu, the logged-in user as the client knows it.
namespace Velvotra.Common.WPF
{
    public class Wnd_UserPassport : DirectoryWindow
    {
        public Wnd_UserPassport()
            : base("Данные пользователя", false, () => new[] { GlobalOperatorInfo.UserInfo })
        {
        }
    }
}
