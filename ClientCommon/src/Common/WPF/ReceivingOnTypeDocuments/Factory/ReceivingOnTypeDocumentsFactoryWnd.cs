/*
 * Builds the view model for downloading an order's documents by type and opens it in a window. The
 * view model's four delegates are bound to server calls here. One loads the list of order document
 * types. One fetches this order's documents of the chosen type. One builds each file's path
 * relative to the chosen folder. One creates the receiver that downloads a single document and can
 * be cancelled.
 */
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.ReceivingOnTypeDocuments.Form;
using Velvotra.Common.WPF.ReceivingOnTypeDocuments.ViewModel;
using Velvotra.Common.WPF.Tools.Factory;
using Velvotra.Messages.Orders;
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace Velvotra.Common.WPF.ReceivingOnTypeDocuments.Factory
{
    /// <summary>
    /// Представляет фабрику вызова окна получения документов по типу
    /// </summary>
    public static class ReceivingOnTypeDocumentsFactoryWnd
    {
        /// <summary>
        /// Представляет базовую фабрику
        /// </summary>
        private static WindowFactory factory = new WindowFactory();

        /// <summary>
        /// Открывает окно получения документа по типу заявке
        /// </summary>
        /// <param name="orderId">идентификатор заявки</param>
        public static void ShowDesignerFromOrder(int orderId, Window owner = null)
        {
            var vm = new VmReceivingOnTypeDocuments<OrderDocument, ITypeDocument>()
            {
                GetTypeDocument = () =>
                {
                    var list = new System.Collections.Generic.List<ITypeDocument>();
                    // Each row of the document-type table becomes one type entry; a null id
                    // becomes 0 and a null display name becomes a null title.
                    foreach (var row in ServerProxyCommon.Instance.GetOrderDocTypes().Rows.Cast<System.Data.DataRow>())
                    {
                        list.Add(new TypeDocumentDefault
                        {
                            Id = row.IsNull("OrderDocType_Id") ? 0 : (int)row["OrderDocType_Id"],
                            Title = row.IsNull("DisplayedName") ? null : (string)row["DisplayedName"]
                        });
                    }
                    return list.ToArray();
                },
                GetOnTypeDocuments = (typeDoc) =>
                {
                    // The order id is captured from the enclosing call, so every request is
                    // limited to this order's documents.
                    return ServerProxyCommon.Instance.FetchCoopOrderDocListOnType(orderId, typeDoc.Id);
                },
                MakePartForFullName = (doc, typeDoc) =>
                {
                    // Removes every character in Path.GetInvalidFileNameChars from one path
                    // segment, so a type title or document name cannot add folder levels or make
                    // the path invalid.
                    Func<string, string> clear = (source) =>
                    {
                        return Path.GetInvalidFileNameChars().Aggregate(source,
                            (current, c) => current.Replace(c.ToString(), string.Empty));
                    };
                    // The separator is added after cleaning so it survives. Example: title
                    // "Акт/приёмки", order 15, document "Счёт" with id 7 and file "a.pdf" gives
                    // "Актприёмки_15" + separator + "Счёт(7).pdf".
                    return clear(string.Format("{0}_{1}", typeDoc.Title, orderId)) + Path.DirectorySeparatorChar
                        + clear(string.Format("{0}({1}){2}", doc.Name, doc.Id, Path.GetExtension(doc.FileName)));
                },
                MakeReceiver = (doc, isCancelled) =>
                     new ServerMethodForFileReceiving(doc.Id, new ServerContractForReceivingOrderDocument(), isCancelled)
            };
            factory.OpenWnd<Wnd_ReceivingOnTypeDocuments>(vm, "Получение документов по типу", owner, true);
        }
    }
}
