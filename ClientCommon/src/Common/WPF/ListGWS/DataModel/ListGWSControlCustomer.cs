/*
 * Loads and saves the customer's rows of the MSP list. Commit exports the model's rows, sends them
 * to the server and collects the server's messages. Refresh puts several server fetches into one
 * combined request and reads the replies back in the order they were added. It then fills the
 * entity's three reference collections: customers, catalogs and statuses. The first Refresh also
 * sets StateControl from the alone-customer flag, and the factory later picks a window from that
 * state. The exception type reports a reply that came back null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Common.WPF.Tools.DataSource;

namespace Velvotra.Common.WPF.ListGWS.DataModel
{
    /// <summary>
    /// Ошибка заполнения модели списка ОКПД2 для МСП для заказчика.
    /// </summary>
    internal class ListGWSControlCustomerException : Exception
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message"> Сообщение об ошибке. </param>
        public ListGWSControlCustomerException(string message) : base(message)
        { }

        #endregion Конструкторы
    }

    /// <summary>
    /// Контроллер модели списка ОКПД2 для МСП для заказчика.
    /// </summary>
    public class ListGWSControlCustomer : ListGWSControl
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="entity"> Модель данных. </param>
        public ListGWSControlCustomer(ListGWSEntity entity) : base(entity)
        { }

        #endregion Конструкторы

        #region Методы

        /// <summary>
        /// Зафиксировать изменения модели.
        /// </summary>
        /// <param name="resultMessages"> Ссылка на список собщений от сервера. </param>
        /// <returns> Признак, что изменения были зафиксированы. </returns>
        public override bool Commit(List<ErrorMessage> resultMessages)
        {
            // When Export yields null or an empty array, no server call is made and true is
            // returned, even if resultMessages already holds errors.
            bool isSuccessful = true;
            ListGWSTable[] nodeTableList = Export();
            if (nodeTableList != null && nodeTableList.Any())
            {
                ErrorMessage[] responseMessages = ServerProxyCommon.Instance.ListGWSSave(nodeTableList);
                if (responseMessages != null && responseMessages.Any())
                {
                    resultMessages.AddRange(responseMessages);
                }
                // Success is judged over the whole resultMessages list, including messages the
                // caller added before the call, so a response with only warnings still counts as
                // success.
                isSuccessful = !resultMessages.Any(a => a.Type == MessageType.Error);
            }
            return isSuccessful;
        }

        /// <summary>
        /// Обновить модель данных.
        /// </summary>
        /// <param name="resultList"> Ссылка на список. </param>
        /// <returns> Признак, что данные загружены. </returns>
        public override bool Refresh(List<ListGWSTable> resultList)
        {
            const string actionObject = "Строку";
            const string actionDomain = "МСП";
            // Builds the exception for a missing reply. The step text names the failed part and is
            // lower-cased into the message.
            Func<string, ListGWSControlCustomerException> getExSpecial = step => new ListGWSControlCustomerException($"Невозможно загрузить {actionObject.ToLower()} для {actionDomain.ToLower()}.{Environment.NewLine}Не удалось загрузить {step.ToLower()} к запрашиваемым данным. Обратитесь за помощью в техническую поддержку.");
            var factoryRequest = new ClientMultiRequestFactory();
            // The alone-customer flag is requested only while the state is still Default. Once it
            // is read, the state changes, so later refreshes skip this request and every reply
            // read below shifts by one position.
            if (StateControl == BehaviorState.Default)
            {
                factoryRequest.AddRequest("IsAloneCustomer"); // Получить признак обособленного заказчика.
            }
            factoryRequest.AddRequest(nameof(ServerProxyCommon.ListGWSFetch), AutorizideID); // Получить данные.
            factoryRequest.AddRequest(nameof(ServerProxyCommon.ListGWSCrossCustomersFetch), AutorizideID);
            factoryRequest.AddRequest(nameof(ServerProxyCommon.ListGWSCrossCatalogsFetch), AutorizideID);
            factoryRequest.AddRequest(nameof(ServerProxyCommon.ListGWSStatusesFetch)); // Заполнить справочник статусов.
            // All requests go to the server in one round trip. GetRequestNextValue then reads the
            // replies in the same order as the AddRequest calls, so the requests and the reads
            // must be kept in matching order.
            factoryRequest.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(factoryRequest.Request);
            // On cancellation the method returns false before any reply is read, which leaves
            // StateControl and the entity's collections unchanged.
            if (HasCancellation())
            {
                return false;
            }
            if (StateControl == BehaviorState.Default)
            {
                // A true flag means view-only for an alone customer. For example, true sets Alone
                // and false sets Available, and neither value leaves the state at Default.
                bool onlyView = factoryRequest.GetRequestNextValue<bool>();
                StateControl = onlyView ? BehaviorState.Alone : BehaviorState.Available;
            }
            ListGWSTable[] nodeTables = factoryRequest.GetRequestNextValue<ListGWSTable[]>();
            if (nodeTables == null)
            {
                throw getExSpecial("Данные строк для МСП");
            }
            // resultList may be null; the rows are then checked but not returned. The rows are
            // added before the reference replies are checked, so a later throw still leaves them
            // in resultList.
            resultList?.AddRange(nodeTables);
            Velvotra.Messages.Customer[] customers = factoryRequest.GetRequestNextValue<Velvotra.Messages.Customer[]>();
            if (customers == null)
            {
                throw getExSpecial("Справочник заказчиков");
            }
            CatalogCrossLink[] catalogCrossLinks = factoryRequest.GetRequestNextValue<CatalogCrossLink[]>();
            if (catalogCrossLinks == null)
            {
                throw getExSpecial("Справочник классификаторов");
            }
            ListGWSStatusesTable[] statuses = factoryRequest.GetRequestNextValue<ListGWSStatusesTable[]>();
            if (statuses == null)
            {
                throw getExSpecial("Справочник статусов");
            }
            // The collections are cleared and refilled only after all replies passed their null
            // checks, so an exception above leaves the previous reference data in place.
            Entity.GetCrossCustomers().Clear();
            Entity.GetCrossCustomers().RefreshRange(customers, EntitySettings.Clear);
            Entity.GetCrossCatalogs().Clear();
            Entity.GetCrossCatalogs().RefreshRange(catalogCrossLinks, EntitySettings.Clear);
            Entity.GetCrossStatuses().Clear();
            Entity.GetCrossStatuses().RefreshRange(statuses, EntitySettings.Clear);
            return true;
        }

        #endregion Методы
    }
}
