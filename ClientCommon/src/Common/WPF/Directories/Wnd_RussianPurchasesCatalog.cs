// Written from its callers: the minimum share of Russian goods (main menu). With
// CatalogRussianPurchases Edit (the permission of the card Wnd_RussianPurchaseEdit) a record is added or changed
// in that card and the records are saved by SaveRussianPurchaseCatalogItems (told by their State).
using System;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Common.WPF
{
    public class Wnd_RussianPurchasesCatalog : DirectoryWindow
    {
        public Wnd_RussianPurchasesCatalog(bool selectMode)
            : base("Минимальная обязательная доля закупок российских товаров", selectMode, AllPages((first, count) => ServerProxyCommon.Instance.GetRussianPurchaseCatalog(first, count, new FilterDictionary()).RussianPurchaseList))
        {
            if (!selectMode && PermissionSet.LocalPermissions["CatalogRussianPurchases", "Edit"])
            {
                EditCard = item =>
                {
                    var purchase = (RussianPurchase)item;
                    var card = new Wnd_RussianPurchaseEdit { Owner = this, Item = purchase.GetCopy() };
                    if (card.ShowDialog() != true)
                        return false;
                    purchase.ApplyChanges(card.Item);
                    return true;
                };
                EnableEditing(changes => ServerProxyCommon.Instance.SaveRussianPurchaseCatalogItems(changes.Marked<RussianPurchase>(purchase => purchase.SetChanged(), purchase => purchase.Delete())),
                    () => new RussianPurchase(DateTime.Now.Year));
            }
        }
    }
}
