using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Security.Policy;
using Velvotra.Client.Operator;
using Velvotra.Client.Common;
using Velvotra.Messages;
using Velvotra.Messages.Orders;
using Velvotra.Common;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        /// <summary>
        /// Формирует элемент OrderInfo
        /// </summary>
        public List<x1cObj> CreateObjOrder1c(int orderId, string orderNpp, string config, ref int nppOut)
        {
            //Create order for 1c
            int npp = Convert.ToInt32(orderNpp);

            // Holds the shared КБК records, each added once, and then the order itself last, so
            // every record the order links to comes before it.
            List<x1cObj> objectList = new List<x1cObj>();

            //Build OrderInfo
            x1cObj cOrderInfo = new x1cObj();
            cOrderInfo.Npp = orderNpp;

            cOrderInfo.TablePart = new List<x1cTablePart>();

            //Build Link
            x1cLink cOrderInfoLink = new x1cLink();
            cOrderInfoLink.Npp = orderNpp;

            //Build Elements
            List<x1cProp> cOrderInfoElements = new List<x1cProp>();

            // Building Order for 1c
            Order order = ServerProxyCommon.Instance.Get1cOrder(orderId);
            // The identifier is stored the first time it is made, so exporting the same order
            // again sends the same identifier.
            string orderGuid = ServerProxyCommon.Instance.Get1cOrderGuid(orderId);
            if (String.IsNullOrEmpty(orderGuid))
            {
                orderGuid = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.Add1cOrderCorrelation(orderGuid, orderId);
            }
            cOrderInfoLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", orderGuid));

            // An order with no create date sends no date, year or creation date.
            if (order.CreateDate > DateTime.MinValue)
            {
                cOrderInfoLink.Props.Add(new x1cProp("Дата", "Дата", this.convertTo1cDate(order.CreateDate)));
                cOrderInfoElements.Add(new x1cProp("ГодЗакупки", "Число", order.CreateDate.Year.ToString()));
                cOrderInfoElements.Add(new x1cProp("ДатаСоздания", "Дата", this.convertTo1cDate(order.CreateDate)));
            }

            if (!String.IsNullOrWhiteSpace(order.InputNumber))
            {
                cOrderInfoLink.Props.Add(new x1cProp("Номер", "Строка", order.InputNumber));
            }
            cOrderInfoElements.Add(new x1cProp("ЭтоЗаявка", "Булево", "true"));
            cOrderInfoElements.Add(new x1cProp("ПометкаУдаления", "Булево", "false"));
            if (!String.IsNullOrWhiteSpace(order.Name))
            {
                cOrderInfoElements.Add(new x1cProp("Наименование", "Строка", order.Name));
            }
            // Find checks that the attribute exists so that First below cannot throw.
            if (order.Attributes.Find(a => a.Attribute.FieldName == "DocumentationDeliveryPlace") != null)
            {
                cOrderInfoElements.Add(new x1cProp("КДМестоПредоставления", "Строка", order.Attributes
                    .First(a => a.Attribute.FieldName == "DocumentationDeliveryPlace").TextValue));
            }
            if (order.Attributes.Find(a => a.Attribute.FieldName == "DocumentationProvidingOrder") != null)
            {
                cOrderInfoElements.Add(new x1cProp("КДПорядокПредоставления", "Строка", order.Attributes
                    .First(a => a.Attribute.FieldName == "DocumentationProvidingOrder").TextValue));
            }
            npp++;

            cOrderInfoElements.Add(new x1cProp());
            cOrderInfoElements.Last().Name = "ТипДокумента";
            cOrderInfoElements.Last().Type = "СправочникСсылка.СпособыЗакупки";

            x1cLink cOrderInfoElLink = new x1cLink();
            cOrderInfoElLink.Npp = npp.ToString();

            string compTypeId = this.ConvertTo1cCompType(order.PlacingType);
            cOrderInfoElLink.Props.Add(new x1cProp("{ИмяПредопределенногоЭлемента}", "Строка", compTypeId));            
            cOrderInfoElLink.Props.Add(new x1cProp(@"Код", "Строка", compTypeId));


            cOrderInfoElements.Last().Link = cOrderInfoElLink;
            npp++;

            cOrderInfoElements.Add(new x1cProp());
            cOrderInfoElements.Last().Name = "Состояние";
            cOrderInfoElements.Last().Type = "СправочникСсылка.Состояния";
            x1cLink cOrderInfoStatus = new x1cLink();
            cOrderInfoStatus.Npp = npp.ToString();
            cOrderInfoStatus.Props.Add(new x1cProp("Код", "Строка", "Зак_Заявка_Создан"));
            cOrderInfoElements.Last().Link = cOrderInfoStatus;
            npp++;
            // This number belongs to the customer link, which finance rows, lots and items share.
            // They all point at one record rather than making a new one each.
            string orderOrgNpp = npp.ToString();
            cOrderInfoElements.Add(new x1cProp());
            cOrderInfoElements.Last().Name = "Заказчик";
            cOrderInfoElements.Last().Type = "СправочникСсылка.Организации";
            x1cLink orderOrgLink = new x1cLink();
            string orderOrgGUID = ServerProxyCommon.Instance.Get1cOrganisationGuid(order.CustomerId);
            orderOrgLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", orderOrgGUID));
            orderOrgLink.Npp = orderOrgNpp;
            cOrderInfoElements.Last().Link = orderOrgLink;

            List<List<x1cProp>> financeTP = new List<List<x1cProp>>();


            // Plan rows with a blank code are left out, so kbkCode below is never empty.
            foreach (PlacingPlan pp in order.OrderPlan.Where(p => !String.IsNullOrWhiteSpace(p.Code)))
            {
                List<x1cProp> finance = new List<x1cProp>();
                // The accounting edition chosen by config decides the reference type. It also
                // decides whether the code goes under Код or Наименование.
                string pravName = (config == "Бухгалтерия государственного учреждения, редакция 2.0" ? "СправочникСсылка.КлассификационныеПризнакиСчетов" : "СправочникСсылка.КБК"); 
                x1cProp cOrderInfoFinance1C = new x1cProp();
				cOrderInfoFinance1C.Name = "КБК";
                cOrderInfoFinance1C.Type = pravName;

                x1cProp cOrderInfoKOSGU1C = new x1cProp();
                cOrderInfoKOSGU1C.Name = "КОСГУ";
                cOrderInfoKOSGU1C.Type = "СправочникСсылка.КОСГУ";

                x1cLink cOrderInfoKBKLink = new x1cLink();
                string kbkCode = string.Empty;
                // Codes for years before 2016 keep their first 17 characters as КБК; other years
                // keep 20. For a 23-character code in 2020, chars 0–19 are the КБК and chars 20–22
                // are the КОСГУ. Codes with no year, or shorter codes, are used whole.
                if (pp.Year.HasValue)
                {
                    if (pp.Year.Value < 2016 && pp.Code.Length >= 17)
                    { kbkCode = pp.Code.Substring(0, 17); }
                    else if (pp.Code.Length >= 20)
                    { kbkCode = pp.Code.Substring(0, 20); }
                    else
                    { kbkCode = pp.Code; }
                }
                else
                { kbkCode = pp.Code; }
                // A КБК code seen for the first time gets a new identifier, stored at once so
                // later orders reuse it.
                string kbkGuid = ServerProxyCommon.Instance.GetGuidKBK(kbkCode);
                if (String.IsNullOrWhiteSpace(kbkGuid) && !String.IsNullOrWhiteSpace(kbkCode))
                {
                    kbkGuid = new Tools().randomGuid1c();
                    ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, kbkCode);
                }
                cOrderInfoKBKLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));
                cOrderInfoKBKLink.Props.Add(new x1cProp((config == "Бухгалтерия государственного учреждения, редакция 2.0" ? "Код" : "Наименование"), "Строка", kbkCode.ToString()));
                
                // Two plan rows with the same КБК share one record and one number. Only the first
                // one raises npp.
                x1cObj exist = objectList.FirstOrDefault(o => o.Link.Props.Count(p => p.Name == "{УникальныйИдентификатор}" && p.Value == kbkGuid) > 0);
                if (exist == null)
                {
                    exist = new x1cObj();
                    npp++;
                    cOrderInfoKBKLink.Npp = npp.ToString();

                    exist.Npp = npp.ToString();
                    exist.Link = cOrderInfoKBKLink;
                    exist.PravName = config == "Бухгалтерия государственного учреждения, редакция 2.0" ? "КлассификационныеПризнакиСчетов" : "КБК";
                    objectList.Add(exist);
                }
                else
                { cOrderInfoKBKLink.Npp = exist.Npp; }

                cOrderInfoFinance1C.Link = cOrderInfoKBKLink;
                finance.Add(cOrderInfoFinance1C);
                if (pp.Year.HasValue)
                {
                    // The length checks here match the start offsets of the Substring calls, so a
                    // three-character КОСГУ is always there to read.
                    if ((pp.Year.Value < 2016 && pp.Code.Length >= 20) || pp.Code.Length >= 23)
                    {
                        npp++;
                        x1cLink cOrderInfoKOSGULink = new x1cLink();
                        cOrderInfoKOSGULink.Npp = npp.ToString();
                        if (pp.Year.Value < 2016)
                        { cOrderInfoKOSGULink.Props.Add(new x1cProp("Код", "Строка", pp.Code.Substring(17, 3))); }
                        else
                        { cOrderInfoKOSGULink.Props.Add(new x1cProp("Код", "Строка", pp.Code.Substring(20, 3))); }
                        cOrderInfoKOSGU1C.Link = cOrderInfoKOSGULink;
                    }
                }
                // The КОСГУ field is added even when the code is too short to hold one. In that
                // case it has no link.
                finance.Add(cOrderInfoKOSGU1C);

                finance.Add(new x1cProp());
                finance.Last().Name = "Заказчик";
                finance.Last().Type = "СправочникСсылка.Организации";
                finance.Last().Link = orderOrgLink;
                // ToString follows the current culture, which may use a comma as the decimal
                // separator. The export needs a point, as in every other amount below.
                finance.Add(new x1cProp(@"Сумма", "Число", pp.Sum.ToString().Replace(',', '.')));
				// Rows with no year get no payment period. A year of 2020 gives the period name
				// "2020 г.".
				if (pp.Year.HasValue) 
                {
                    npp++;
                    finance.Add(new x1cProp());
                    finance.Last().Name = "ПериодОплаты";
                    finance.Last().Type = "СправочникСсылка.Периоды";
                    x1cLink cOrderInfoPeriodOplataLink = new x1cLink();
                    cOrderInfoPeriodOplataLink.Npp = npp.ToString();
                    cOrderInfoPeriodOplataLink.Props.Add(new x1cProp("Наименование", "Строка", (pp.Year.Value.ToString()+" г.")));
                    finance.Last().Link = cOrderInfoPeriodOplataLink;
				}

                financeTP.Add(finance);
            }

            //Build TP's
            List<List<x1cProp>> lots = new List<List<x1cProp>>();
            List<List<x1cProp>> products = new List<List<x1cProp>>();
            List<List<x1cProp>> props = new List<List<x1cProp>>();

            foreach (OrderLot ol in order.Lots)
            {
                List<x1cProp> lot = new List<x1cProp>();

                // ID.Value throws if the lot has no ID. A lot identifier is stored when first
                // made, just like the order identifier.
                string lotGuid = ServerProxyCommon.Instance.Get1cOrderLotGuid(ol.ID.Value);
                if (String.IsNullOrEmpty(lotGuid))
                {
                    lotGuid = new Tools().randomGuid1c();
                    ServerProxyCommon.Instance.Add1cOrderLotCorrelation(lotGuid, ol.ID.Value);
                }

                lot.Add(new x1cProp("ГУИД", "Строка", lotGuid));
                lot.Add(new x1cProp("Наименование", "Строка", ol.Name));
                lot.Add(new x1cProp("ЦенаЛота", "Число", ol.Sum.ToString().Replace(',', '.')));
                lot.Add(new x1cProp());
                lot.Last().Name = "Заказчик";
                lot.Last().Type = "СправочникСсылка.Организации";
                lot.Last().Link = orderOrgLink;

                List<LotGuarantee> orderLotGuarantee = new List<LotGuarantee>();
                orderLotGuarantee.AddRange(ServerProxyCommon.Instance.Get1cGuarantee(ol.ID.Value));
                foreach (var x in orderLotGuarantee)
                {
                    // Bid and contract guarantees fill separate sets of fields. Guarantees with no
                    // data, or zero amounts, add nothing.
                    if (x.Guarantee != null && x.GuaranteeType == GuaranteeTypes.OrderGuarantee)
                    {
						if (x.Guarantee.Sum != null && x.Guarantee.Sum > 0)
                        { lot.Add(new x1cProp("СуммаОбеспечЗаявки", "Число", x.Guarantee.Sum.ToString().Replace(',', '.'))); }
                        if (x.Guarantee.Percent != null && x.Guarantee.Percent > 0)
                        { lot.Add(new x1cProp("ПроцентОбеспечЗаявки", "Число", x.Guarantee.Percent.ToString().Replace(',', '.'))); }
                        if (!String.IsNullOrWhiteSpace(x.Guarantee.PersonalAccount))
                        { lot.Add(new x1cProp("ЛицевойСчетОбеспечЗаявки", "Строка", x.Guarantee.PersonalAccount)); }
                        if (!String.IsNullOrWhiteSpace(x.Guarantee.CurrentAccount))
                        { lot.Add(new x1cProp("РасчетныйСчетОбеспечЗаявки", "Строка", x.Guarantee.CurrentAccount)); }
                        if (!String.IsNullOrWhiteSpace(x.Guarantee.BIK))
                        { lot.Add(new x1cProp("БИКОбеспечЗаявки", "Строка", x.Guarantee.BIK)); }
                        if (!String.IsNullOrWhiteSpace(x.Guarantee.BankName))
                        { lot.Add(new x1cProp("РеквизитыСчетаЗаявки", "Строка", x.Guarantee.BankName)); }
                    }
                    if (x.Guarantee != null && x.GuaranteeType == GuaranteeTypes.ExecutionGuarantee)
                    {
						if (x.Guarantee.Sum != null && x.Guarantee.Sum > 0)
                        { lot.Add(new x1cProp("СуммаОбеспечКонтракта", "Число", x.Guarantee.Sum.ToString().Replace(',', '.'))); }
                        if (x.Guarantee.Percent != null && x.Guarantee.Percent > 0)
                        { lot.Add(new x1cProp("ПроцентОбеспечКонтракта", "Число", x.Guarantee.Percent.ToString().Replace(',', '.'))); }
                        if (!String.IsNullOrWhiteSpace(x.Guarantee.PersonalAccount))
                        { lot.Add(new x1cProp("ЛицевойСчетОбеспечКонтракта", "Строка", x.Guarantee.PersonalAccount)); }
                        if (!String.IsNullOrWhiteSpace(x.Guarantee.CurrentAccount))
                        { lot.Add(new x1cProp("РасчетныйСчетОбеспечКонтракта", "Строка", x.Guarantee.CurrentAccount)); }
                        if (!String.IsNullOrWhiteSpace(x.Guarantee.BIK))
                        { lot.Add(new x1cProp("БИКОбеспечКонтракта", "Строка", x.Guarantee.BIK)); }
                        if (!String.IsNullOrWhiteSpace(x.Guarantee.BankName))
                        { lot.Add(new x1cProp("РеквизитыСчетаКонтракта", "Строка", x.Guarantee.BankName)); }
                    }                    
					
					// The plan position identifier comes from the order's first plan row, whatever
					// the lot.
					var orderPlanPosInfo = order.OrderPlan.FirstOrDefault();
					if (orderPlanPosInfo != null && orderPlanPosInfo.PlanId.HasValue && orderPlanPosInfo.PlanId.Value > 0)
					{
						string planPosGUID = ServerProxyCommon.Instance.Get1cPlanPosGuidById(orderPlanPosInfo.PlanId.Value);
						if (!String.IsNullOrWhiteSpace(planPosGUID))
						{ lot.Add(new x1cProp("ГУИДЛотПлан", "Строка", planPosGUID)); }
					}
                }

                lots.Add(lot);

                foreach (OrderPosition op in ol.Positions)
                {
                    List<x1cProp> product = new List<x1cProp>();

                    string productGuid = ServerProxyCommon.Instance.Get1cOrderPosGuid(op.ID.Value);
                    if (String.IsNullOrEmpty(productGuid))
                    {
                        productGuid = new Tools().randomGuid1c();
                        ServerProxyCommon.Instance.Add1cOrderPosCorrelation(productGuid, op.ID.Value);
                    }

                    product.Add(new x1cProp("ГУИД", "Строка", productGuid));
                    // Links the item to its lot by the lot identifier, not by a record number.
                    product.Add(new x1cProp("ГУИДЛот", "Строка", lotGuid));
                    product.Add(new x1cProp("Количество", "Число", op.Quantity.ToString().Replace(',', '.')));
                    product.Add(new x1cProp("Сумма", "Число", op.Sum.ToString().Replace(',', '.')));
                    product.Add(new x1cProp("Цена", "Число", op.Price.ToString().Replace(',', '.')));

                    if (!String.IsNullOrWhiteSpace(op.Name))
                    {
                        // An item with a blank name gets no product link and uses no number.
                        npp++;
                        product.Add(new x1cProp());
                        product.Last().Name = "Продукция";
                        product.Last().Type = "СправочникСсылка.Продукция";
                        x1cLink cOrderInfoProdLink = new x1cLink();
                        cOrderInfoProdLink.Npp = npp.ToString();
                        cOrderInfoProdLink.Props.Add(new x1cProp("Наименование", "Строка", op.Name));
                        product.Last().Link = cOrderInfoProdLink;
                    }

                    // Only a recipient other than the customer gets its own organisation record
                    // and number. Otherwise the item reuses the shared customer link.
                    if (op.RecipientId > 0 && op.RecipientId != order.CustomerId)
                    {
                        npp++;
                        string orgNpp = npp.ToString();
                        product.Add(new x1cProp());
                        product.Last().Name = "Заказчик";
                        product.Last().Type = "СправочникСсылка.Организации";
                        x1cLink cOrderProdOrgLink = new x1cLink();
                        string orgGUID = ServerProxyCommon.Instance.Get1cOrganisationGuid(op.RecipientId);
                        cOrderProdOrgLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", orgGUID));
                        cOrderProdOrgLink.Npp = orgNpp;
                        product.Last().Link = cOrderProdOrgLink;
                    }
                    else
                    {
                        product.Add(new x1cProp());
                        product.Last().Name = "Заказчик";
                        product.Last().Type = "СправочникСсылка.Организации";
                        product.Last().Link = orderOrgLink;
                    }


                    // The property with ID 1 supplies the unit-of-measure code.
                    if (op.Properties.Find(p => p.ID == 1) != null)
                    {
                        npp++;
                        product.Add(new x1cProp());
                        product.Last().Name = "ОКЕИ";
                        product.Last().Type = "СправочникСсылка.КлассификаторЕдиницИзмерения";
                        x1cLink cOrderProdOKEILink = new x1cLink();
                        cOrderProdOKEILink.Npp = npp.ToString();
                        cOrderProdOKEILink.Props.Add(new x1cProp("Код", "Строка", op.Properties.First(p => p.ID == 1).Value));
                        product.Last().Link = cOrderProdOKEILink;
                    }

                    products.Add(product);

                    // Ties each item, by its identifier, to the amount it takes from funding.
                    List<x1cProp> propItem = new List<x1cProp>();
                    propItem.Add(new x1cProp("ГУИДПредмет", "Строка", productGuid));
                    propItem.Add(new x1cProp("Сумма", "Число", op.Sum.ToString().Replace(',', '.')));

                    props.Add(propItem);
                }
            }

            x1cTablePart cOrderInfoLotTP = new x1cTablePart(@"Лоты", lots);
            x1cTablePart cOrderInfoSpecTP = new x1cTablePart(@"Предметы", products);
            x1cTablePart cOrderInfoFinanceTP = new x1cTablePart(@"Финансирование", financeTP);
            x1cTablePart cOrderInfoPropTP = new x1cTablePart(@"СвязьПредметыФинансирование", props);

            cOrderInfo.Link = cOrderInfoLink;
            cOrderInfo.Elements.AddRange(cOrderInfoElements);
            // The table parts are added in a fixed order: lots, items, funding, then the
            // item-to-funding links.
            cOrderInfo.TablePart.Add(cOrderInfoLotTP);
            cOrderInfo.TablePart.Add(cOrderInfoSpecTP);
            cOrderInfo.TablePart.Add(cOrderInfoFinanceTP);
            cOrderInfo.TablePart.Add(cOrderInfoPropTP);

            cOrderInfo.PravName = "Закупка";
            cOrderInfo.Type = "ДокументСсылка";
            objectList.Add(cOrderInfo);
            npp++;
            // npp was raised once more after the last record, so the caller gets the next free
            // number. With orderNpp "10" and only the four fixed links, records 10 to 13 are used
            // and 14 is returned.
            nppOut = npp;
            return objectList;
        }
    }
}
