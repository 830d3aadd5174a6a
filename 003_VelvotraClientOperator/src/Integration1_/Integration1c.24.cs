using System;

using System.Collections.Generic;

using System.Linq;


using System.Runtime;

using Velvotra.Messages.Entities;

using Velvotra.Messages;




using Velvotra.Common;




namespace Velvotra.Client.Operator.Integration1с

{
    public partial class Integration1c

    {

        /// <summary>
        /// Builds the exchange objects for one procurement: reference objects for budget
        /// classification codes, followed by the procurement document itself, which is always last
        /// in the returned list. The nested links that need an exchange number take them from one
        /// running counter that starts at compNpp. nppOut receives the next unused number, so the
        /// caller can continue numbering without collisions. For example, with compNpp "10", type
        /// gets 11, status 12 and customer 13. If nothing else is numbered, nppOut ends as 14.
        /// </summary>
        public List<x1cObj> CreateObjCompetition1c(int compId, string compNpp, string config, ref int nppOut)

        {

            // compNpp must be an integer string, because Convert.ToInt32 throws on other text. A
            // null string gives 0, so numbering would start from 1.
            int npp = Convert.ToInt32(compNpp);



            List<x1cObj> objList = new List<x1cObj>();

            x1cObj objComp = new x1cObj();

            objComp.Npp = compNpp;

            objComp.TablePart = new List<x1cTablePart>();



            x1cLink compLink = new x1cLink();

            compLink.Npp = compNpp;



            List<x1cProp> compProps = new List<x1cProp>();



            Velvotra.Messages.Entities.Competition1c comp = ServerProxyCommon.Instance.Get1cCompetition(compId);



            // The stored identifier is reused so that repeated exports update the same record in
            // the accounting system. A new one is generated and saved only when none exists yet.
            // Lots and positions follow the same rule below.
            string compGuid = Velvotra.Common.ServerProxyCommon.Instance.Get1cCompetitionGuid(compId);

            if (string.IsNullOrEmpty(compGuid))

            {

                compGuid = (new Velvotra.Client.Operator.Integration1с.Tools()).randomGuid1c();

                Velvotra.Common.ServerProxyCommon.Instance.Add1cCompetitionCorrelation(compGuid, compId);

            }



            compLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", compGuid));

            if (!string.IsNullOrWhiteSpace(comp.CompCode))

            {

                compLink.Props.Add(new x1cProp("Номер", "Строка", comp.CompCode));

            }



            compProps.Add(new x1cProp("ЭтоЗаявка", "Булево", "false"));

            compProps.Add(new x1cProp("ПометкаУдаления", "Булево", "false"));

            // Only the exact status "CLOSED" marks the tender as closed; every other status,
            // including null, sends false.
            if (comp.Status != "CLOSED")

                compProps.Add(new x1cProp("ЗакрытыеТорги", "Булево", "false"));

            else

                compProps.Add(new x1cProp("ЗакрытыеТорги", "Булево", "true"));

            if (!string.IsNullOrWhiteSpace(comp.Name))

            {

                compProps.Add(new x1cProp("Наименование", "Строка", comp.Name));

            }

            if (!String.IsNullOrWhiteSpace(comp.ReestrNumberOS))

            {

                compProps.Add(new x1cProp("НомерИзвещения", "Строка", comp.ReestrNumberOS));

            }

            // The attribute is found first and then fetched again with First. When several
            // attributes share this field name, the first one's text is sent.
            if (comp.Attributes.Find(a => a.Attribute.FieldName == "DocumentationDeliveryPlace") != null)

            {

                compProps.Add(new x1cProp("КДМестоПредоставления", "Строка", comp.Attributes.First(a => a.Attribute.FieldName == "DocumentationDeliveryPlace").TextValue));

            }

            if (comp.Attributes.Find(a => a.Attribute.FieldName == "DocumentationProvidingOrder") != null)

            {

                compProps.Add(new x1cProp("КДПорядокПредоставления", "Строка", comp.Attributes.First(a => a.Attribute.FieldName == "DocumentationProvidingOrder").TextValue));

            }



            Integration1c intProc = new Integration1c();



            // Добавление типа документа в свойства документа

            npp++;

            // The purchase type goes both as the predefined element name and as the code, taken
            // from the same converted value.
            compProps.Add(new x1cProp());

            compProps.Last().Name = "ТипДокумента";

            compProps.Last().Type = "СправочникСсылка.СпособыЗакупки";

            x1cLink compTypeLink = new x1cLink();

            compTypeLink.Npp = npp.ToString();

            String purchType = ConvertTo1cCompType(comp.Type);



            compTypeLink.Props.Add(new x1cProp("{ИмяПредопределенногоЭлемента}", "Строка", purchType));

            compTypeLink.Props.Add(new x1cProp("Код", "Строка", purchType));



            compProps.Last().Link = compTypeLink;



            // Добавление состояния в свойства документа

            npp++;

            compProps.Add(new x1cProp());

            compProps.Last().Name = "Состояние";

            compProps.Last().Type = "СправочникСсылка.Состояния";

            x1cLink compStatusLink = new x1cLink();

            compStatusLink.Npp = npp.ToString();

            // Every export sends the status as newly created, regardless of the procurement's own
            // status.
            compStatusLink.Props.Add(new x1cProp("Код", "Строка", "Зак_Закупка_Создан"));



            compProps.Last().Link = compStatusLink;



            // Добавление заказчика в свойства документа

            npp++;

            string customerNpp = npp.ToString();

            compProps.Add(new x1cProp());

            compProps.Last().Name = "Заказчик";

            compProps.Last().Type = "СправочникСсылка.Организации";

            x1cLink customerLink = new x1cLink();

            // This one customer link object, with its single number, is shared by the document
            // header, every lot row, every financing row, and every item whose recipient is the
            // customer. The same referenced organisation therefore appears once in the exchange.
            // The cast requires CustomerId to be set.
            customerLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", Velvotra.Common.ServerProxyCommon.Instance.Get1cOrganisationGuid((int)comp.CustomerId)));

            customerLink.Npp = customerNpp;

            compProps.Last().Link = customerLink;



            // Добавление года закупки в свойства документа

            if (comp.DatePublic != null)

            {

                // The purchase year is derived from the publication date, so it is sent only when
                // that date is set.
                compProps.Add(new x1cProp("ГодЗакупки", "Число", ((DateTime)(comp.DatePublic)).Year.ToString()));



                compProps.Add(new x1cProp("ДатаПубликации", "Дата", intProc.convertTo1cDate((DateTime)comp.DatePublic)));

            }



            if (comp.DocProvidingStartDate != null)

            {

                compProps.Add(new x1cProp("КДДатаНачалаПредоставления", "Дата", intProc.convertTo1cDate((DateTime)comp.DocProvidingStartDate)));

            }

            if (comp.DocProvidingEndDate != null)

            {

                compProps.Add(new x1cProp("КДДатаОкончанияПредоставления", "Дата", intProc.convertTo1cDate((DateTime)comp.DocProvidingEndDate)));

            }

            if (comp.PublicationChangeDate != null)

            {

                compProps.Add(new x1cProp("ИзменениеДатаДокумента", "Дата", intProc.convertTo1cDate((DateTime)comp.PublicationChangeDate)));

            }



            // Добавление дополнительной информации в свойства документа

            List<List<x1cProp>> compDops = new List<List<x1cProp>>();

            // Dates at or before 1900-01-01 are treated as unset and are left out of the
            // additional information table. Each kept date becomes one row holding the value and a
            // characteristic link that gets its own number.
            if (comp.BiddingStartDate != null && ((DateTime)comp.BiddingStartDate) > new DateTime(1900, 1, 1))

            {

                List<x1cProp> compDop = new List<x1cProp>();

                compDop.Add(new x1cProp("Значение", "Дата", intProc.convertTo1cDate((DateTime)comp.BiddingStartDate)));



                // Добавление дополнительной информации в свойства документа

                npp++;

                compDop.Add(new x1cProp());

                compDop.Last().Name = "Характеристика";

                compDop.Last().Type = "ПланВидовХарактеристикСсылка.ДополнительнаяИнформацияЗакупки";

                x1cLink compDopLink = new x1cLink();

                compDopLink.Npp = npp.ToString();

                compDopLink.Props.Add(new x1cProp("Код", "Строка", "ДатаИВремяНачалаПодачиЗаявок"));

                compDop.Last().Link = compDopLink;



                compDops.Add(compDop);

            }

            if (comp.BiddingEndDate != null && ((DateTime)comp.BiddingEndDate) > new DateTime(1900, 1, 1))

            {

                List<x1cProp> compDop = new List<x1cProp>();

                compDop.Add(new x1cProp("Значение", "Дата", intProc.convertTo1cDate((DateTime)comp.BiddingEndDate)));



                // Добавление дополнительной информации в свойства документа

                npp++;

                compDop.Add(new x1cProp());

                compDop.Last().Name = "Характеристика";

                compDop.Last().Type = "ПланВидовХарактеристикСсылка.ДополнительнаяИнформацияЗакупки";

                x1cLink compDopLink = new x1cLink();

                compDopLink.Npp = npp.ToString();

                compDopLink.Props.Add(new x1cProp("Код", "Строка", "ДатаИВремяОкончанПодачиЗаявок"));

                compDop.Last().Link = compDopLink;



                compDops.Add(compDop);

            }

            if (comp.CoversOpeningDate != null && ((DateTime)comp.CoversOpeningDate) > new DateTime(1900, 1, 1))

            {

                List<x1cProp> compDop = new List<x1cProp>();

                compDop.Add(new x1cProp("Значение", "Дата", intProc.convertTo1cDate((DateTime)comp.CoversOpeningDate)));



                // Добавление дополнительной информации в свойства документа

                npp++;

                compDop.Add(new x1cProp());

                compDop.Last().Name = "Характеристика";

                compDop.Last().Type = "ПланВидовХарактеристикСсылка.ДополнительнаяИнформацияЗакупки";

                x1cLink compDopLink = new x1cLink();

                compDopLink.Npp = npp.ToString();

                compDopLink.Props.Add(new x1cProp("Код", "Строка", "ДатаИВремяВскрытия"));

                compDop.Last().Link = compDopLink;



                compDops.Add(compDop);

            }

            if (comp.FinishDate != null && ((DateTime)comp.FinishDate) > new DateTime(1900, 1, 1))

            {

                List<x1cProp> compDop = new List<x1cProp>();

                compDop.Add(new x1cProp("Значение", "Дата", intProc.convertTo1cDate((DateTime)comp.FinishDate)));



                // Добавление дополнительной информации в свойства документа

                npp++;

                compDop.Add(new x1cProp());

                compDop.Last().Name = "Характеристика";

                compDop.Last().Type = "ПланВидовХарактеристикСсылка.ДополнительнаяИнформацияЗакупки";

                x1cLink compDopLink = new x1cLink();

                compDopLink.Npp = npp.ToString();

                compDopLink.Props.Add(new x1cProp("Код", "Строка", "ДатаИВремяПодведенияИтогов"));

                compDop.Last().Link = compDopLink;



                compDops.Add(compDop);

            }

            if (comp.AuctionStartDate != null && ((DateTime)comp.AuctionStartDate) > new DateTime(1900, 1, 1))

            {

                List<x1cProp> compDop = new List<x1cProp>();

                compDop.Add(new x1cProp("Значение", "Дата", intProc.convertTo1cDate((DateTime)comp.AuctionStartDate)));



                // Добавление дополнительной информации в свойства документа

                npp++;

                compDop.Add(new x1cProp());

                compDop.Last().Name = "Характеристика";

                compDop.Last().Type = "ПланВидовХарактеристикСсылка.ДополнительнаяИнформацияЗакупки";

                x1cLink compDopLink = new x1cLink();

                compDopLink.Npp = npp.ToString();

                compDopLink.Props.Add(new x1cProp("Код", "Строка", "ДатаИВремяПроведенияЗакупки"));

                compDop.Last().Link = compDopLink;



                compDops.Add(compDop);

            }

            if (comp.OfferConsideringDate != null && ((DateTime)comp.OfferConsideringDate) > new DateTime(1900, 1, 1))

            {

                List<x1cProp> compDop = new List<x1cProp>();

                compDop.Add(new x1cProp("Значение", "Дата", intProc.convertTo1cDate((DateTime)comp.OfferConsideringDate)));



                // Добавление дополнительной информации в свойства документа

                npp++;

                compDop.Add(new x1cProp());

                compDop.Last().Name = "Характеристика";

                compDop.Last().Type = "ПланВидовХарактеристикСсылка.ДополнительнаяИнформацияЗакупки";

                x1cLink compDopLink = new x1cLink();

                compDopLink.Npp = npp.ToString();

                compDopLink.Props.Add(new x1cProp("Код", "Строка", "ДатаИВремяРассмотрения"));

                compDop.Last().Link = compDopLink;



                compDops.Add(compDop);

            }

            if (comp.OfferEstimatingDate != null && ((DateTime)comp.OfferEstimatingDate) > new DateTime(1900, 1, 1))

            {

                List<x1cProp> compDop = new List<x1cProp>();

                compDop.Add(new x1cProp("Значение", "Дата", intProc.convertTo1cDate((DateTime)comp.OfferEstimatingDate)));



                // Добавление дополнительной информации в свойства документа

                npp++;

                compDop.Add(new x1cProp());

                compDop.Last().Name = "Характеристика";

                compDop.Last().Type = "ПланВидовХарактеристикСсылка.ДополнительнаяИнформацияЗакупки";

                x1cLink compDopLink = new x1cLink();

                compDopLink.Npp = npp.ToString();

                compDopLink.Props.Add(new x1cProp("Код", "Строка", "ДатаИВремяРассмотрения2"));

                compDop.Last().Link = compDopLink;



                compDops.Add(compDop);

            }



            // Создание табличных частей закупки

            List<List<x1cProp>> список_позиций_закупки = new List<List<x1cProp>>();

            List<List<x1cProp>> список_предметов = new List<List<x1cProp>>();

            List<List<x1cProp>> список_финансирования = new List<List<x1cProp>>();

            List<List<x1cProp>> список_связи_предметов_и_финансирования = new List<List<x1cProp>>();

            foreach (Lot1c lot in comp.Lots)

            {

                List<x1cProp> список_позиций = new List<x1cProp>();



                string lotGuid = Velvotra.Common.ServerProxyCommon.Instance.Get1cCompetitionLotGuid(lot.Id);



                if (string.IsNullOrEmpty(lotGuid))

                {

                    lotGuid = (new Velvotra.Client.Operator.Integration1с.Tools()).randomGuid1c();

                    Velvotra.Common.ServerProxyCommon.Instance.Add1cCompetitionLotCorrelation(lotGuid, lot.Id);

                }



                список_позиций.Add(new x1cProp("ГУИД", "Строка", lotGuid));

                список_позиций.Add(new x1cProp("Наименование", "Строка", lot.Name));

                // ToString follows the current culture, which may use a comma as the decimal
                // separator. The replace forces a dot so the receiving side always sees the same
                // number format. The same applies to every numeric value below.
                список_позиций.Add(new x1cProp("ЦенаЛота", "Число", lot.Summ.ToString().Replace(',', '.')));

                список_позиций.Add(new x1cProp());

                список_позиций.Last().Name = "Заказчик";

                список_позиций.Last().Type = "СправочникСсылка.Организации";

                список_позиций.Last().Link = customerLink;



                foreach (LotGuarantee gu in lot.Guarantees)

                {

                    // A guarantee with no details is skipped. Bid and contract guarantees fill
                    // separately named columns on the same lot row. A sum or percent of zero or
                    // less is omitted rather than sent as zero.
                    if (gu.Guarantee != null && gu.GuaranteeType == GuaranteeTypes.Requests)

                    {

                        if (gu.Guarantee.Sum != null && gu.Guarantee.Sum > 0)

                            список_позиций.Add(new x1cProp("СуммаОбеспечЗаявки", "Число", gu.Guarantee.Sum.ToString().Replace(',', '.')));

                        if (gu.Guarantee.Percent != null && gu.Guarantee.Percent > 0)

                            список_позиций.Add(new x1cProp("ПроцентОбеспечЗаявки", "Число", gu.Guarantee.Percent.ToString().Replace(',', '.')));

                        if (!String.IsNullOrWhiteSpace(gu.Guarantee.PersonalAccount))

                        {

                            список_позиций.Add(new x1cProp("ЛицевойСчетОбеспечЗаявки", "Строка", gu.Guarantee.PersonalAccount));

                        }

                        if (!string.IsNullOrWhiteSpace(gu.Guarantee.CurrentAccount))

                        {

                            список_позиций.Add(new x1cProp("РасчетныйСчетОбеспечЗаявки", "Строка", gu.Guarantee.CurrentAccount));

                        }

                        if (!String.IsNullOrWhiteSpace(gu.Guarantee.BIK))

                        {

                            список_позиций.Add(new x1cProp("БИКОбеспечЗаявки", "Строка", gu.Guarantee.BIK));

                        }

                        if (!String.IsNullOrWhiteSpace(gu.Guarantee.BankName))

                        {

                            список_позиций.Add(new x1cProp("РеквизитыСчетаЗаявки", "Строка", gu.Guarantee.BankName));

                        }

                    }

                    if (gu.Guarantee != null && gu.GuaranteeType == GuaranteeTypes.Contract)

                    {

                        if (gu.Guarantee.Sum != null && gu.Guarantee.Sum > 0)

                            список_позиций.Add(new x1cProp("СуммаОбеспечКонтракта", "Число", gu.Guarantee.Sum.ToString().Replace(',', '.')));

                        if (gu.Guarantee.Percent != null && gu.Guarantee.Percent > 0)

                            список_позиций.Add(new x1cProp("ПроцентОбеспечКонтракта", "Число", gu.Guarantee.Percent.ToString().Replace(',', '.')));

                        if (!String.IsNullOrWhiteSpace(gu.Guarantee.PersonalAccount))

                        {

                            список_позиций.Add(new x1cProp("ЛицевойСчетОбеспечКонтракта", "Строка", gu.Guarantee.PersonalAccount));

                        }

                        if (!string.IsNullOrWhiteSpace(gu.Guarantee.CurrentAccount))

                        {

                            список_позиций.Add(new x1cProp("РасчетныйСчетОбеспечКонтракта", "Строка", gu.Guarantee.CurrentAccount));

                        }

                        if (!String.IsNullOrWhiteSpace(gu.Guarantee.BIK))

                        {

                            список_позиций.Add(new x1cProp("БИКОбеспечКонтракта", "Строка", gu.Guarantee.BIK));

                        }

                        if (!String.IsNullOrWhiteSpace(gu.Guarantee.BankName))

                        {

                            список_позиций.Add(new x1cProp("РеквизитыСчетаКонтракта", "Строка", gu.Guarantee.BankName));

                        }

                    }



                    // Only the first placing plan of the lot is used for the plan link, and only
                    // when it has a positive plan id and a stored identifier.
                    PlacingPlan plan = lot.PlacingPlans.FirstOrDefault();



                    if (plan != null && plan.PlanId != null && plan.PlanId > 0)

                    {

                        string planGuid = Velvotra.Common.ServerProxyCommon.Instance.Get1cPlanPosGuidById((int)plan.PlanId);



                        if (!string.IsNullOrWhiteSpace(planGuid))

                        {

                            список_позиций.Add(new x1cProp("ГУИДЛотПлан", "Строка", planGuid));

                        }

                    }

                }



                // One row per lot. Items and financing rows refer back to it through the lot
                // identifier rather than by position.
                список_позиций_закупки.Add(список_позиций);



                foreach (LotPosition pos in lot.Positions)

                {

                    // список_предметов

                    List<x1cProp> позиция_предмета = new List<x1cProp>();

                    string positionGuid = Velvotra.Common.ServerProxyCommon.Instance.Get1cCompetitionPosGuid((int)pos.ID);



                    if (string.IsNullOrEmpty(positionGuid))

                    {

                        positionGuid = (new Velvotra.Client.Operator.Integration1с.Tools()).randomGuid1c();

                        Velvotra.Common.ServerProxyCommon.Instance.Add1cCompetitionPosCorrelation(positionGuid, (int)pos.ID);

                    }



                    позиция_предмета.Add(new x1cProp("ГУИД", "Строка", positionGuid));

                    позиция_предмета.Add(new x1cProp("ГУИДЛот", "Строка", lotGuid));

                    позиция_предмета.Add(new x1cProp("Количество", "Число", pos.Quantity.ToString().Replace(',', '.')));

                    позиция_предмета.Add(new x1cProp("Сумма", "Число", pos.Sum.ToString().Replace(',', '.')));

                    позиция_предмета.Add(new x1cProp("Цена", "Число", pos.Price.ToString().Replace(',', '.')));

                    // The product is referenced by name only. An item without a name is sent with
                    // no product link.
                    if (!String.IsNullOrWhiteSpace(pos.Name))

                    {

                        npp++;

                        позиция_предмета.Add(new x1cProp());

                        позиция_предмета.Last().Name = "Продукция";

                        позиция_предмета.Last().Type = "СправочникСсылка.Продукция";

                        x1cLink prodLink = new x1cLink();

                        prodLink.Npp = npp.ToString();

                        prodLink.Props.Add(new x1cProp("Наименование", "Строка", pos.Name));

                        позиция_предмета.Last().Link = prodLink;

                    }

                    // An item delivered to an organisation other than the customer gets its own
                    // organisation link and a fresh number. Otherwise it points to the shared
                    // customer link.
                    if (pos.RecipientId != null && (int)(pos.RecipientId) != (int)(comp.CustomerId))

                    {

                        npp++;

                        string recipientNpp = npp.ToString();

                        позиция_предмета.Add(new x1cProp());

                        позиция_предмета.Last().Name = "Заказчик";

                        позиция_предмета.Last().Type = "СправочникСсылка.Организации";

                        x1cLink recipientLink = new x1cLink();

                        recipientLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", Velvotra.Common.ServerProxyCommon.Instance.Get1cOrganisationGuid((int)pos.RecipientId)));

                        recipientLink.Npp = recipientNpp;

                        позиция_предмета.Last().Link = recipientLink;

                    }

                    else

                    {

                        позиция_предмета.Add(new x1cProp());

                        позиция_предмета.Last().Name = "Заказчик";

                        позиция_предмета.Last().Type = "СправочникСсылка.Организации";

                        позиция_предмета.Last().Link = customerLink;

                    }

                    // Единица измерения товара

                    if (pos.Properties.Find(p => p.ID == 1) != null)

                    {

                        npp++;

                        позиция_предмета.Add(new x1cProp());

                        позиция_предмета.Last().Name = "ОКЕИ";

                        позиция_предмета.Last().Type = "СправочникСсылка.КлассификаторЕдиницИзмерения";

                        x1cLink pokeiLink = new x1cLink();

                        pokeiLink.Npp = npp.ToString();

                        pokeiLink.Props.Add(new x1cProp("Код", "Строка", pos.Properties.First(p => p.ID == 1).Value));



                        позиция_предмета.Last().Link = pokeiLink;

                    }



                    список_предметов.Add(позиция_предмета);



                    // Вывод связи предмета с финансированием



                    List<x1cProp> финансирование = new List<x1cProp>();

                    финансирование.Add(new x1cProp("ГУИДПредмет", "Строка", positionGuid));

                    финансирование.Add(new x1cProp("Сумма", "Число", pos.Sum.ToString().Replace(',', '.')));

                    список_связи_предметов_и_финансирования.Add(финансирование);

                }

                foreach (PlacingPlan plan in lot.PlacingPlans)

                {

                    List<x1cProp> план = new List<x1cProp>();

                    // The target accounting configuration decides both the reference type and
                    // whether the code goes into "Код" or "Наименование". Any configuration name
                    // other than this exact string gets the КБК variant.
                    string refrenceName = config == "Бухгалтерия государственного учреждения, редакция 2.0" ? "СправочникСсылка.КлассификационныеПризнакиСчетов" : "СправочникСсылка.КБК";

                    x1cProp kbk = new x1cProp();

                    kbk.Name = "КБК";

                    kbk.Type = refrenceName;

                    x1cProp kosgu = new x1cProp();

                    kosgu.Name = "КОСГУ";

                    kosgu.Type = "СправочникСсылка.КОСГУ";



                    x1cLink kbkLink = new x1cLink();

                    string code = string.Empty;

                    // Classification code layout depends on the plan year. Before 2016 the first
                    // 17 characters are the code and characters 17 to 19 are the KOSGU. From 2016
                    // the first 20 characters are the code and characters 20 to 22 are the KOSGU.
                    // For example, a 23-character code for 2020 sends its first 20 characters as
                    // the code and its last 3 as the KOSGU. Without a year the whole string is
                    // sent and no KOSGU is derived.
                    if (plan.Year != null)

                    {

                        if (plan.Year < 2016 && plan.Code.Length >= 17)

                        {

                            code = plan.Code.Substring(0, 17);

                        }

                        else

                        {

                            if (plan.Code.Length >= 20)

                                code = plan.Code.Substring(0, 20);

                            else

                                code = plan.Code;

                        }

                    }

                    else

                        code = plan.Code;

                    string kbkGuid = ServerProxyCommon.Instance.GetGuidKBK(code);

                    // A new identifier is generated and stored only for a non-blank code, so the
                    // same code maps to the same identifier on later exports. For a blank code,
                    // whatever the lookup returned is sent.
                    if (string.IsNullOrWhiteSpace(kbkGuid) && !string.IsNullOrWhiteSpace(code))

                    {

                        kbkGuid = (new Velvotra.Client.Operator.Integration1с.Tools()).randomGuid1c();

                        Velvotra.Common.ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, code);

                    }



                    kbkLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));

                    kbkLink.Props.Add(new x1cProp(config == "Бухгалтерия государственного учреждения, редакция 2.0" ? "Код" : "Наименование", "Строка", code));

                    // Reuses the classification-code object when an earlier plan in this same call
                    // produced the same identifier. Two lots financed from one code then share one
                    // exchange object and one number instead of sending duplicates. At this point
                    // objList holds only these reference objects, since the document is appended
                    // at the very end.
                    x1cObj refObj = objList.FirstOrDefault(o => o.Link.Props.Count(p => p.Name == "{УникальныйИдентификатор}" && p.Value == kbkGuid) > 0);

                    if (refObj == null)

                    {

                        refObj = new x1cObj();

                        npp++;

                        kbkLink.Npp = npp.ToString();

                        refObj.Npp = npp.ToString();

                        refObj.Link = kbkLink;

                        refObj.PravName = config == "Бухгалтерия государственного учреждения, редакция 2.0" ? "КлассификационныеПризнакиСчетов" : "КБК";

                        objList.Add(refObj);

                    }

                    else

                    {

                        // A reused object keeps its original number, and the counter is not
                        // advanced, so numbering stays gap-free.
                        kbkLink.Npp = refObj.Npp;

                    }

                    kbk.Link = kbkLink;

                    план.Add(kbk);

                    if (plan.Year != null)

                    {

                        // KOSGU is linked only when the code is long enough to contain it: at
                        // least 20 characters before 2016, at least 23 otherwise. When it is not,
                        // the KOSGU property is still added to the row, but without a link.
                        if ((plan.Year < 2016 && plan.Code.Length >= 20) || plan.Code.Length >= 23)

                        {

                            npp++;

                            x1cLink kosguLink = new x1cLink();

                            kosguLink.Npp = npp.ToString();

                            if (plan.Year < 2016)

                            {

                                kosguLink.Props.Add(new x1cProp("Код", "Строка", plan.Code.Substring(17, 3)));

                            }

                            else

                            {

                                kosguLink.Props.Add(new x1cProp("Код", "Строка", plan.Code.Substring(20, 3)));

                            }

                            kosgu.Link = kosguLink;

                        }

                    }



                    план.Add(kosgu);

                    план.Add(new x1cProp("ГУИДЛот", "Строка", lotGuid));

                    план.Add(new x1cProp());

                    план.Last().Name = "Заказчик";

                    план.Last().Type = "СправочникСсылка.Организации";

                    план.Last().Link = customerLink;

                    план.Add(new x1cProp("Сумма", "Число", plan.Sum.ToString().Replace(',', '.')));



                    if (plan.Year != null)

                    {

                        npp++;

                        план.Add(new x1cProp());

                        план.Last().Name = "ПериодОплаты";

                        план.Last().Type = "СправочникСсылка.Периоды";

                        x1cLink dateLink = new x1cLink();

                        dateLink.Npp = npp.ToString();

                        // The payment period is referenced by its name, formed as the year
                        // followed by " г.", for example "2020 г.".
                        dateLink.Props.Add(new x1cProp("Наименование", "Строка", plan.Year.ToString() + " г."));

                        план.Last().Link = dateLink;

                    }



                    список_финансирования.Add(план);

                }

            }



            // Every table is added even when it is empty, such as for a procurement without lots
            // or dates.
            x1cTablePart tabLot = new x1cTablePart("Лоты", список_позиций_закупки);

            x1cTablePart tabSub = new x1cTablePart("Предметы", список_предметов);

            x1cTablePart tabPlan = new x1cTablePart("Финансирование", список_финансирования);

            x1cTablePart tabLink = new x1cTablePart("СвязьПредметыФинансирование", список_связи_предметов_и_финансирования);

            x1cTablePart tabAddInf = new x1cTablePart("ДополнительнаяИнформация", compDops);

            objComp.Link = compLink;

            objComp.Elements.AddRange(compProps);

            // Tables are attached in a fixed order: additional information, lots, items,
            // financing, and then item-to-financing links.
            objComp.TablePart.Add(tabAddInf);

            objComp.TablePart.Add(tabLot);

            objComp.TablePart.Add(tabSub);

            objComp.TablePart.Add(tabPlan);

            objComp.TablePart.Add(tabLink);

            objComp.PravName = "Закупка";

            objComp.Type = "ДокументСсылка";

            objList.Add(objComp);



            // The final increment makes nppOut the first number not used by anything built here.
            npp++;

            nppOut = npp;



            return objList;

        }

    }

}
