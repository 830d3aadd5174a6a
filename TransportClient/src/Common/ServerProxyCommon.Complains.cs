/*
 * Sends complaint card requests and the OKPD parent lookup to the server by method name through
 * CallMethod, casting each untyped reply to its declared type.
 */
using System.Collections.Generic;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        // Карточка жалобы (ComplainEditForm): по образцу CopyComplain / ChangeComplainStatus.
        public Complain GetComplain(int id)
        {
            return (Complain)CallMethod("GetComplain", new object[] { id });
        }

        public int SaveComplain(Complain complain)
        {
            // The reply is unboxed to int, so a null or non-int reply throws instead of yielding
            // zero.
            return (int)CallMethod("SaveComplain", new object[] { complain });
        }

        /// <summary>
        /// Общий родитель кодов ОКПД (Wnd_PurchasePositionEdit: главный классификатор строки плана закупок).
        /// </summary>
        public List<CatalogCrossLink> GetParentOkpd(List<int> nodeIds, bool onlyReal)
        {
            // The cast to List is a reference cast, so a null reply is returned as null, not as an
            // empty list.
            return (List<CatalogCrossLink>)CallMethod("GetParentOkpd", new object[] { nodeIds, onlyReal });
        }

        public ComplainDictionaries GetComplainDictionaries()
        {
            return (ComplainDictionaries)CallMethod("GetComplainDictionaries");
        }
    }
}
