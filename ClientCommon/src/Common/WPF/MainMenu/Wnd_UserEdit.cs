// Written from its callers: "Карточка пользователя" of the main menu (shown under
// Customer ViewSelfUserEdit), the user's card kept by the server; the user changes it and it is saved by
// SaveCurrentUserData.
using System.Linq;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_UserEdit : DirectoryWindow
    {
        public Wnd_UserEdit()
            : base("Карточка пользователя", false, () => new[] { ServerProxyCommon.Instance.GetCurrentUserData() })
        {
            EnableEditing(changes =>
            {
                foreach (UserData userData in changes.Changed.Cast<UserData>().ToList())
                {
                    userData.SetModify();
                    ServerProxyCommon.Instance.SaveCurrentUserData(userData);
                }
            }, null, false);
        }
    }
}
