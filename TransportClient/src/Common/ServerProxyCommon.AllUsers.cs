/*
 * Returns all users by calling CallMethod with an empty argument array and casting the result to
 * User[].
 */
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        public User[] GetAllUsers()
        {
            return (User[])CallMethod("GetAllUsers", new object[] { });
        }
    }
}
