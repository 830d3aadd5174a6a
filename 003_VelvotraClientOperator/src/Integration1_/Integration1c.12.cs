using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Orders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Security.Policy;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        #region ПланЗакупки

        /// <summary>
        /// Builds funding plans from purchase documents that are not archived, not marked for
        /// deletion and not flagged as requests, keyed by lot GUID and then by budget code GUID.
        /// </summary>
        public Dictionary<string, Dictionary<string, PlacingPlan>> GetCompetitionPlansFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, Dictionary<string, PlacingPlan>> result = new Dictionary<string, Dictionary<string, PlacingPlan>>();

            // The filter treats a missing status, deletion or request element as passing, so
            // documents lacking these fields are included.
            IList<x1cObj> purchasingXmlObjs = xmlObj.Where(x =>
            x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка" &&
            (x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") &&
            (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true") &&
            (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.First(y => y.Name == "ЭтоЗаявка").Value != "true")).ToList();

            foreach (var purchasingXmlObjsIt in purchasingXmlObjs)
            {
                foreach (var financhingIt in purchasingXmlObjsIt.TablePart.Where(x => x.Name == "Финансирование"))
                {
                    // Every financing row is expected to carry a lot GUID record, since its value
                    // is read without a null check.
                    string lotGuid = financhingIt.Records.Find(x => x.Name == "ГУИДЛот").Value;

                    string kbkGUID = null;

                    if (financhingIt.Records.Find(x => x.Name == "КБК") != null)
                    {
                        if (financhingIt.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                        {
                            kbkGUID = financhingIt.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                        }
                    }

                    // Rows without both a lot GUID and a budget code GUID are skipped and produce
                    // no plan.
                    if (!String.IsNullOrWhiteSpace(lotGuid) && !String.IsNullOrWhiteSpace(kbkGUID))
                    {
                        PlacingPlan placingplan = new PlacingPlan();
                        placingplan.TypeBudget = 0;

                        // The lot row matching this lot GUID must exist in the same document,
                        // otherwise the chained lookup throws before the plan GUID is checked.
                        if (
                            purchasingXmlObjsIt.TablePart.Find(x =>
                            x.Name == "Лоты" && x.Records.Find(y => y.Name == "ГУИД") != null && x.Records.First(y => y.Name == "ГУИД").Value.Equals(lotGuid)).Records.Find(x => x.Name == "ГУИДЛотПлан") != null)
                        {
                            var lotGuidPlan = purchasingXmlObjsIt.TablePart.Find(x => x.Name == "Лоты" && x.Records.Find(y => y.Name == "ГУИД") != null && x.Records.First(y => y.Name == "ГУИД").Value.Equals(lotGuid)).Records.Find(x => x.Name == "ГУИДЛотПлан").Value;
                            if (!string.IsNullOrWhiteSpace(lotGuidPlan))
                            {
                                int plan_pos_id = ServerProxyCommon.Instance.GetPlanPosIdByGuid1c(lotGuidPlan);
                                // A non-positive id from the server leaves PlanId at its default,
                                // meaning the lot is not linked to a plan position.
                                if (plan_pos_id > 0)
                                {
                                    placingplan.PlanId = plan_pos_id;
                                }
                            }
                        }

                        if (financhingIt.Records.Find(x => x.Name == "КБК") != null)
                        {
                            if (financhingIt.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "Код") != null)
                            {
                                placingplan.Code = financhingIt.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "Код").Value;
                            }
                        }

                        if (financhingIt.Records.Find(x => x.Name == "КБК") != null)
                        {
                            if (financhingIt.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "Наименование") != null)
                            {
                                // This overwrites the code read just above whenever the budget
                                // code link also carries a name, so the name takes precedence over
                                // the code.
                                placingplan.Code = financhingIt.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "Наименование").Value;
                            }
                        }

                        // A correlation is registered only when the server has no GUID yet for
                        // this budget code text, so repeated imports do not add it twice.
                        if (!string.IsNullOrWhiteSpace(placingplan.Code) &&
                            string.IsNullOrEmpty(ServerProxyCommon.Instance.GetGuidKBK(placingplan.Code)))
                        {
                            ServerProxyCommon.Instance.AddKBKCorrelation(kbkGUID, placingplan.Code);
                        }

                        if (financhingIt.Records.Find(x => x.Name == "КОСГУ") != null)
                        {
                            if (financhingIt.Records.First(x => x.Name == "КОСГУ").Link.Props.Find(x => x.Name == "Код") != null)
                            {
                                // The КОСГУ code is appended to whatever budget code or name was
                                // set above; if neither was set, the result is the КОСГУ code
                                // alone.
                                placingplan.Code += financhingIt.Records.First(x => x.Name == "КОСГУ").Link.Props.First(x => x.Name == "Код").Value;
                            }
                        }

                        if (financhingIt.Records.Find(x => x.Name == "Сумма") != null)
                        {
                            // Decimal points are turned into commas before conversion, so parsing
                            // relies on a culture whose decimal separator is a comma; a blank
                            // amount counts as zero.
                            placingplan.Sum = Convert.ToDecimal(string.IsNullOrWhiteSpace(financhingIt.Records.First(x => x.Name == "Сумма").Value) ? "0" : financhingIt.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
                        }

                        if (financhingIt.Records.Find(x => x.Name == "ПериодОплаты") != null)
                        {
                            if (financhingIt.Records.First(x => x.Name == "ПериодОплаты").Link.Props.Find(x => x.Name == "Наименование") != null)
                            {
                                // The payment period name is lower-cased and trimmed before
                                // parsing; an unparseable period leaves Year null.
                                placingplan.Year = GetDateFromPeriod(financhingIt.Records.First(x => x.Name == "ПериодОплаты").Link.Props.First(x => x.Name == "Наименование").Value.ToLower().Trim())?.Year;
                            }
                        }

                        if (!result.ContainsKey(lotGuid))
                        {
                            result.Add(lotGuid, new Dictionary<string, PlacingPlan>());
                        }
                        // Several financing rows with the same lot and budget code are merged into
                        // one plan by adding their sums; the first row's code, year and plan id
                        // are kept.
                        if (!result[lotGuid].ContainsKey(kbkGUID))
                        {
                            result[lotGuid].Add(kbkGUID, placingplan);
                        }
                        else
                        {
                            result[lotGuid][kbkGUID].Sum += placingplan.Sum;
                        }

                    }

                }
            }

            return result;
        }

        #endregion ПланЗакупки

        #region Заявки
        /// <summary>
        /// Imports purchase requests and saves each one on the server; returns null when the
        /// organisation check fails, otherwise a message with the number of imported requests.
        /// </summary>
        public string Save1cXmlOrder(List<x1cObj> xmlObj)
        {
            string result = null;

            List<x1cObj> completeorganisationsObj = ImportOrganisationsObj(xmlObj);

            // Nothing is read or saved unless the organisations from the export pass this check.
            if (!PresenceOrganisationInCT(completeorganisationsObj))
            {
                return result;
            }

            Dictionary<string, Order> orders = GetOrdersFrom1cXmlObj(xmlObj);
            Dictionary<string, Dictionary<string, Messages.Orders.OrderLot>> orderLots = GetOrderLotsFrom1cXmlObj(xmlObj);
            Dictionary<string, Dictionary<string, Messages.Orders.OrderPosition>> orderPositions = GetOrderPositionsFrom1cXmlObj(xmlObj);
            Dictionary<string, Guarantee> guarantees = GetOrderGuaranteesFrom1cXmlObj(xmlObj);
            Dictionary<string, Dictionary<string, PlacingPlan>> plans = GetOrderPlanFrom1cXmlObj(xmlObj);

            foreach (var ordersIt in orders)
            {
                // Every order id must have entries in the plan and lot dictionaries, since these
                // indexers throw on a missing key.
                ordersIt.Value.OrderPlan.AddRange(plans[ordersIt.Key].Values);

                var lots = orderLots[ordersIt.Key];
                var positions = new Dictionary<String, Messages.Orders.OrderPosition>();
                var guarants = new Dictionary<string, Guarantee>();
                // Positions and guarantees are gathered per lot of this order so that each save
                // receives only its own lots' data.
                foreach (var loto in lots.Keys)
                {
                    // Each lot key must be present in the positions dictionary, and a position key
                    // repeated across lots throws on Add.
                    foreach (var pos in orderPositions[loto])
                    {
                        positions.Add(pos.Key, pos.Value);
                    }

                    // Guarantees are matched by substring, so each guarantee key is expected to
                    // contain its lot GUID.
                    foreach (var gr in guarantees.Where(x => x.Key.Contains(loto)))
                    {
                        guarants.Add(gr.Key, gr.Value);
                    }
                }

                ServerProxyCommon.Instance.SaveOrderData1c(ordersIt.Key, ordersIt.Value, lots, positions, guarants);
            }

            // The count includes every order handled in the loop; an exception in any save ends
            // the import without this message.
            result = String.Concat("Заявок импортировано: ", orders.Count());

            return result;
        }

        /// <summary>
        /// Reads purchase documents flagged as requests into orders keyed by the document's unique
        /// identifier; a duplicate id keeps the first order.
        /// </summary>
        public Dictionary<string, Order> GetOrdersFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, Order> result = new Dictionary<string, Order>();

            IList<x1cObj> purchasingXmlObjs = xmlObj.Where(x =>
            x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка" &&
            (x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") &&
            (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.Find(y => y.Name == "ПометкаУдаления").Value != "true") &&
            (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.Find(y => y.Name == "ЭтоЗаявка").Value != "false")).ToList();

            foreach (var purchasingXmlObjsIt in purchasingXmlObjs)
            {
                string id = purchasingXmlObjsIt.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                if (!string.IsNullOrWhiteSpace(id))
                {
                    Order order = new Order();

                    // The customer element must be present; the organisation itself is resolved by
                    // looking up its link number among all exported objects.
                    string organisationNpp = purchasingXmlObjsIt.Elements.Find(x => x.Name == "Заказчик").Link.Npp;
                    x1cObj organisationXml = xmlObj.Find(x => x.Npp == organisationNpp);
                    // When the organisation object is absent, CustomerId is left at its default.
                    if (organisationXml != null)
                    {
                        string organisation1s = organisationXml.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                        order.CustomerId = ServerProxyCommon.Instance.GetOrganisation1c(organisation1s);
                    }

                    if (purchasingXmlObjsIt.Link.Props.Find(x => x.Name == "Номер") != null)
                    {
                        order.InputNumber = purchasingXmlObjsIt.Link.Props.First(x => x.Name == "Номер").Value;
                    }

                    if (purchasingXmlObjsIt.Elements.Find(x => x.Name == "ДатаСоздания") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(purchasingXmlObjsIt.Elements.First(x => x.Name == "ДатаСоздания").Value))
                        {
                            order.CreateDate = convertDateFrom1c(purchasingXmlObjsIt.Elements.First(x => x.Name == "ДатаСоздания").Value);
                        }
                    }

                    if (purchasingXmlObjsIt.Elements.Find(x => x.Name == "Наименование") != null)
                    {
                        order.Name = purchasingXmlObjsIt.Elements.First(x => x.Name == "Наименование").Value;
                    }

                    if (purchasingXmlObjsIt.Elements.Find(x => x.Name == "ТипДокумента") != null)
                    {
                        if (purchasingXmlObjsIt.Elements.First(x => x.Name == "ТипДокумента").Link.Props.Find(x => x.Name == "Код") != null)
                        {
                            // An unrecognised document type code becomes -1 instead of null.
                            order.PlacingType = GetCompType(purchasingXmlObjsIt.Elements.First(x => x.Name == "ТипДокумента").Link.Props.First(x => x.Name == "Код").Value) ?? -1;
                        }
                    }

                    if (purchasingXmlObjsIt.Elements.Find(x => x.Name == "КДМестоПредоставления") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(purchasingXmlObjsIt.Elements.First(x => x.Name == "КДМестоПредоставления").Value))
                        {
                            // Documentation delivery place and providing order are stored as
                            // custom-named text attributes, added only when their values are
                            // non-blank.
                            order.Attributes.Add(new PlacingAttribute(new PlacingAttributeInfo()));
                            order.Attributes.Last().CustomName = "DocumentationDeliveryPlace";
                            order.Attributes.Last().TextValue = purchasingXmlObjsIt.Elements.First(x => x.Name == "КДМестоПредоставления").Value;
                        }
                    }

                    if (purchasingXmlObjsIt.Elements.Find(x => x.Name == "КДПорядокПредоставления") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(purchasingXmlObjsIt.Elements.First(x => x.Name == "КДПорядокПредоставления").Value))
                        {
                            order.Attributes.Add(new PlacingAttribute(new PlacingAttributeInfo()));
                            order.Attributes.Last().CustomName = "DocumentationProvidingOrder";
                            order.Attributes.Last().TextValue = purchasingXmlObjsIt.Elements.First(x => x.Name == "КДПорядокПредоставления").Value;
                        }
                    }

                    if (!result.ContainsKey(id))
                    {
                        result.Add(id, order);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads lots of request documents, grouped by order id and keyed by lot GUID; the document
        /// filter must match the one used for orders so every order has a lot group.
        /// </summary>
        public Dictionary<string, Dictionary<string, Velvotra.Messages.Orders.OrderLot>> GetOrderLotsFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, Dictionary<string, Messages.Orders.OrderLot>> result = new Dictionary<string, Dictionary<string, Messages.Orders.OrderLot>>();

            IList<x1cObj> purchasingXmlObjs = xmlObj.Where(x => x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка" &&
             (x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") &&
             (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true") &&
             (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.First(y => y.Name == "ЭтоЗаявка").Value != "false")).ToList();

            foreach (var purchasingXmlObjsIt in purchasingXmlObjs)
            {
                string orderId = purchasingXmlObjsIt.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                foreach (var lotsIt in purchasingXmlObjsIt.TablePart.Where(x => x.Name == "Лоты"))
                {
                    // Every lot row is expected to carry a GUID record, since its value is read
                    // without a null check.
                    string id = lotsIt.Records.Find(x => x.Name == "ГУИД").Value;
                    if (!string.IsNullOrWhiteSpace(orderId) && !string.IsNullOrWhiteSpace(id))
                    {
                        Messages.Orders.OrderLot lot = new Messages.Orders.OrderLot();
                        if (lotsIt.Records.Find(x => x.Name == "Наименование") != null)
                        {
                            lot.Name = lotsIt.Records.First(x => x.Name == "Наименование").Value;
                        }

                        if (lotsIt.Records.Find(x => x.Name == "ЦенаЛота") != null)
                        {
                            // Lot price parsing follows the same comma-separator rule as financing
                            // sums, with a blank price meaning zero.
                            lot.Sum = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotsIt.Records.First(x => x.Name == "ЦенаЛота").Value) ? "0" : lotsIt.Records.First(x => x.Name == "ЦенаЛота").Value.Replace('.', ','));
                        }

                        if (!result.ContainsKey(orderId))
                        {
                            result.Add(orderId, new Dictionary<string, Messages.Orders.OrderLot>());
                        }

                        // A repeated lot GUID within one order keeps the first lot read.
                        if (!result[orderId].ContainsKey(id))
                        {
                            result[orderId].Add(id, lot);
                        }
                    }
                }
            }

            return result;
        }
        #endregion
    }

}
