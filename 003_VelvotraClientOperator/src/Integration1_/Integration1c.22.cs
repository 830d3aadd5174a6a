using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Client.Operator.Integration1с;
using Velvotra.Common;
using Velvotra.Messages.Entities.Integration1с;


namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {

        /// <summary>
        /// Builds the purchase-plan export: one document object plus one object per distinct
        /// classification code, with the document added last. Every link gets a sequence number
        /// counted on from planNpp, and nppOut is left one past the last number used so the caller
        /// can continue numbering.
        /// </summary>
        public List<x1cObj> CreateObjPlan1c(int[] planId, string planNpp, int custId, string config, DateTime begin, DateTime end, ref int nppOut)
        {
            // planNpp must parse as an integer; a non-numeric value makes Convert.ToInt32 throw
            // before anything is built.
            int npp = Convert.ToInt32(planNpp);

            List<x1cObj> ret = new List<x1cObj>();

            x1cObj obj = new x1cObj();
            obj.Npp = planNpp;
            obj.TablePart = new List<x1cTablePart>();

            //Шапка
            List<x1cProp> ls = new List<x1cProp>();
            x1cLink link = new x1cLink();
            link.Npp = planNpp;

            // The plan itself always gets a fresh identifier; only lots, product lines and
            // classification codes reuse stored ones.
            string guidPlan = new Tools().randomGuid1c();
            link.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", guidPlan));

            #region Шапка
            ls.Add(new x1cProp());
            ls.Last().Name = "ГодНач"; ls.Last().Type = "Число";
            ls.Last().Value = begin.Year.ToString();

            ls.Add(new x1cProp());
            ls.Last().Name = "ГодКон"; ls.Last().Type = "Число";
            ls.Last().Value = end.Year.ToString();

            ls.Add(new x1cProp());
            ls.Last().Name = "ДатаСоздания"; ls.Last().Type = "Дата";
            ls.Last().Value = convertTo1cDate(DateTime.Now);

            ls.Add(new x1cProp());
            ls.Last().Name = "ПометкаУдаления"; ls.Last().Type = "Булево";
            ls.Last().Value = "false";

            ls.Add(new x1cProp());
            ls.Last().Name = "ЭтоЗаявка"; ls.Last().Type = "Булево";
            ls.Last().Value = "false";

            ls.Add(new x1cProp());
            ls.Last().Name = "ЭтоСводный"; ls.Last().Type = "Булево";
            ls.Last().Value = "true";

            ls.Add(new x1cProp());
            ls.Last().Name = "ТипВвода"; ls.Last().Type = "ПеречислениеСсылка.ТипыВводаПланов";
            ls.Last().Value = "Смешанный";

            //Состояние
            npp++;
            ls.Add(new x1cProp());
            ls.Last().Name = "Состояние"; ls.Last().Type = "СправочникСсылка.Состояния";
            x1cLink state = new x1cLink();
            state.Npp = npp.ToString();
            state.Props.Add(new x1cProp("Код", "Строка", "ПланЗак_План_Создан"));
            ls.Last().Link = state;

            //Заказчик
            npp++;
            string zNpp = npp.ToString();
            ls.Add(new x1cProp());
            ls.Last().Name = "Заказчик"; ls.Last().Type = "СправочникСсылка.Организации";
            // This one customer link is shared by the header, every lot and every product line, so
            // they all point at the same sequence number.
            x1cLink zakLink = new x1cLink();
            string guidOrg1c = ServerProxyCommon.Instance.Get1cOrganisationGuid(custId);
            zakLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", guidOrg1c));
            zakLink.Npp = zNpp;
            ls.Last().Link = zakLink;

            //Первичный документ
            ls.Add(new x1cProp());
            ls.Last().Name = "ПервичныйДокумент"; ls.Last().Type = "ДокументСсылка.ПланЗакупок";
            ls.Last().Link = link;
            #endregion


            //Позиции
            List<List<x1cProp>> listLots = new List<List<x1cProp>>();
            List<List<x1cProp>> listProd = new List<List<x1cProp>>();

            foreach (int pId in planId)
            {
                List<x1cProp> tmp = new List<x1cProp>();

                PlanPosInfo1c planPosInfo = ServerProxyCommon.Instance.GetPlanPosInfo1c(pId);

                // Only the first element of PlanPos is read; an empty PlanPos makes this index
                // throw. The lot identifier is keyed by its RootId.
                string lotGuid = ServerProxyCommon.Instance.Get1cPlanPosGuidById(planPosInfo.PlanPos[0].RootId);

                // When no identifier is stored for the lot, a new one is generated and recorded at
                // once, so later exports of the same lot reuse it.
                if (string.IsNullOrWhiteSpace(lotGuid))
                {
                    lotGuid = new Tools().randomGuid1c();
                    ServerProxyCommon.Instance.Add1cPlanPosCorrelation(lotGuid, planPosInfo.PlanPos[0].RootId);
                }

                tmp.Add(new x1cProp());
                tmp.Last().Name = "ГУИД"; tmp.Last().Type = "Строка";
                tmp.Last().Value = lotGuid;

                tmp.Add(new x1cProp());
                tmp.Last().Name = "ЗаказчикЛот"; tmp.Last().Type = "СправочникСсылка.Организации";
                tmp.Last().Link = zakLink;

                tmp.Add(new x1cProp());
                tmp.Last().Name = "Наименование"; tmp.Last().Type = "Строка";
                tmp.Last().Value = planPosInfo.PlanPos[0].Name;

                tmp.Add(new x1cProp());
                tmp.Last().Name = "ОбщаяЦена"; tmp.Last().Type = "Число";
                // Decimals are written with the current culture and any comma is turned into a
                // point, so "1234,56" is sent as "1234.56".
                tmp.Last().Value = planPosInfo.PlanPos[0].Summ.ToString().Replace(',', '.');

                tmp.Add(new x1cProp());
                tmp.Last().Name = "ОбщественноеОбсуждение"; tmp.Last().Type = "Булево";
                tmp.Last().Value = planPosInfo.PlanPos[0].PublicDiscussion ? "true" : "false";

                // The prepayment and guarantee percentages are written only when greater than
                // zero; a zero or negative value leaves the property out entirely.
                if (planPosInfo.PlanPos[0].PrepaymentPercentage > decimal.Zero)
                {
                    tmp.Add(new x1cProp());
                    tmp.Last().Name = "РазмерАванса"; tmp.Last().Type = "Число";
                    tmp.Last().Value = planPosInfo.PlanPos[0].PrepaymentPercentage.ToString().Replace(',', '.');
                }

                if (planPosInfo.PlanPos[0].OrderGuaranteePercentage > decimal.Zero)
                {
                    tmp.Add(new x1cProp());
                    tmp.Last().Name = "УсловияОбеспеченияЗаявки"; tmp.Last().Type = "Число";
                    tmp.Last().Value = planPosInfo.PlanPos[0].OrderGuaranteePercentage.ToString().Replace(',', '.');
                }

                if (planPosInfo.PlanPos[0].ContractGuaranteePercentage > decimal.Zero)
                {
                    tmp.Add(new x1cProp());
                    tmp.Last().Name = "УсловияОбеспеченияКонтракта"; tmp.Last().Type = "Число";
                    tmp.Last().Value = planPosInfo.PlanPos[0].ContractGuaranteePercentage.ToString().Replace(',', '.');
                }

                // Each optional reference consumes a sequence number only when it is written, so
                // numbering depends on which fields are present.
                if (planPosInfo.PlanPos[0].CompType != null)
                {
                    npp++;

                    tmp.Add(new x1cProp());
                    tmp.Last().Name = "СпособЗакупки"; tmp.Last().Type = "СправочникСсылка.СпособыЗакупки";
                    x1cLink compTypeLink = new x1cLink();
                    compTypeLink.Npp = npp.ToString();
                    string convCompType = ConvertTo1cCompType(planPosInfo.PlanPos[0].CompType.Value);
                    compTypeLink.Props.Add(new x1cProp("{ИмяПредопределенногоЭлемента}", "Строка", convCompType));
                    compTypeLink.Props.Add(new x1cProp("Код", "Строка", convCompType));
                    tmp.Last().Link = compTypeLink;
                }

                if (planPosInfo.PlanPos[0].TradeDate != null)
                {
                    npp++;

                    tmp.Add(new x1cProp());
                    tmp.Last().Name = "ПериодЗакупки"; tmp.Last().Type = "СправочникСсылка.Периоды";
                    x1cLink periodPublicationLink = new x1cLink();
                    periodPublicationLink.Npp = npp.ToString();
                    periodPublicationLink.Props.Add(new x1cProp("Наименование", "Строка", convertTo1cDatePeriod(planPosInfo.PlanPos[0].TradeDate.Value)));
                    tmp.Last().Link = periodPublicationLink;
                }

                if (planPosInfo.PlanPos[0].EndContract != null)
                {
                    npp++;

                    tmp.Add(new x1cProp());
                    tmp.Last().Name = "ИсполнениеПериод"; tmp.Last().Type = "СправочникСсылка.Периоды";

                    x1cLink excPeriodLink = new x1cLink();
                    excPeriodLink.Npp = npp.ToString();
                    excPeriodLink.Props.Add(new x1cProp("Наименование", "Строка", convertTo1cDatePeriod(planPosInfo.PlanPos[0].EndContract.Value)));
                    tmp.Last().Link = excPeriodLink;
                }

                listLots.Add(tmp);

                // The classification code type depends on the exact configuration name; any other
                // string falls back to the plain КБК reference.
                string kbkStr = config == "Бухгалтерия государственного учреждения, редакция 2.0" ? "СправочникСсылка.КлассификационныеПризнакиСчетов" : "СправочникСсылка.КБК";
                x1cProp kbk = new x1cProp();
                kbk.Name = "КБК";
                kbk.Type = kbkStr;
                x1cProp kosgu = new x1cProp();
                kosgu.Name = "КОСГУ";
                kosgu.Type = "СправочникСсылка.КОСГУ";

                // Only the first qualifier is used. Without one, the КБК and КОСГУ properties stay
                // without links but are still added to every product line.
                PlanQualifier1c firstPQ = planPosInfo.PlanQualifiers.FirstOrDefault();

                if (firstPQ != null)
                {
                    x1cLink kbkLink = new x1cLink();
                    string guidKBK = string.Empty;
                    string codeKBK = string.Empty;

                    // With a trade date before 2016 the code takes its first 17 characters,
                    // otherwise its first 20; a shorter code, or no trade date, is used whole. A
                    // pre-2016 code shorter than 17 characters reaches the 20-character check,
                    // fails it and is used whole.
                    if (planPosInfo.PlanPos[0].TradeDate != null)
                    {
                        if (planPosInfo.PlanPos[0].TradeDate.Value.Year < 2016 && firstPQ.Code.Length >= 17)
                        {
                            codeKBK = firstPQ.Code.Substring(0, 17);
                        }
                        else if (firstPQ.Code.Length >= 20)
                        {
                            codeKBK = firstPQ.Code.Substring(0, 20);
                        }
                        else
                        {
                            codeKBK = firstPQ.Code;
                        }
                    }
                    else
                    {
                        codeKBK = firstPQ.Code;
                    }

                    var kbkGuid = ServerProxyCommon.Instance.GetGuidKBK(codeKBK);

                    // A new identifier is generated and recorded only when the code is non-empty;
                    // an empty code keeps whatever the lookup returned.
                    if (string.IsNullOrWhiteSpace(kbkGuid)&& !string.IsNullOrWhiteSpace(codeKBK))
                    {
                        kbkGuid = new Tools().randomGuid1c();
                        ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid,codeKBK);
                    }

                    guidKBK = kbkGuid;

                    kbkLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", guidKBK));
                    kbkLink.Props.Add(new x1cProp("Код", "Строка", codeKBK));

                    // Lots that share a classification identifier share one object, and so one
                    // sequence number. A new object is added only the first time an identifier is
                    // seen, which is why these objects come before the document in the result.
                    x1cObj tmpObj = ret.FirstOrDefault(o => o.Link.Props.Count(p => p.Name == "{УникальныйИдентификатор}" && p.Value == guidKBK) > 0);
                    if (tmpObj == null)
                    {
                        tmpObj = new x1cObj();
                        npp++;
                        kbkLink.Npp = npp.ToString();
                        tmpObj.Npp = npp.ToString();
                        tmpObj.Link = kbkLink;
                        tmpObj.PravName = "КлассификационныеПризнакиСчетов";
                        ret.Add(tmpObj);
                    }
                    else
                    {
                        kbkLink.Npp = tmpObj.Npp;
                    }
                    kbk.Link = kbkLink;

                    if (planPosInfo.PlanPos[0].TradeDate != null)
                    {
                        // КОСГУ is the three characters after the КБК part: positions 17–19 before
                        // 2016, 20–22 from 2016 on. The length checks make sure those characters
                        // exist, e.g. a 23-character code from 2016 gives the substring at 20 of
                        // length 3.
                        if ((planPosInfo.PlanPos[0].TradeDate.Value.Year < 2016 && firstPQ.Code.Length >= 20)
                          || firstPQ.Code.Length >= 23)
                        {
                            npp++;
                            x1cLink kosguLink = new x1cLink();
                            kosguLink.Npp = npp.ToString();
                            if (planPosInfo.PlanPos[0].TradeDate.Value.Year < 2016)
                            {
                                kosguLink.Props.Add(new x1cProp("Код", "Строка", firstPQ.Code.Substring(17, 3)));
                            }
                            else
                            {
                                kosguLink.Props.Add(new x1cProp("Код", "Строка", firstPQ.Code.Substring(20, 3)));
                            }
                            kosgu.Link = kosguLink;
                        }
                    }
                }

                foreach (PlanningPosition1c pos in planPosInfo.PlanningPositions)
                {
                    List<x1cProp> tmpProd = new List<x1cProp>();

                    // Product line identifiers are keyed by the pair of the line id and its
                    // position id, and are created and recorded when missing, just as lot
                    // identifiers are.
                    string guid = ServerProxyCommon.Instance.Get1cPlanPositionGuidById(pos.Id, pos.PlanPosId);

                    if (string.IsNullOrWhiteSpace(guid))
                    {
                        guid = new Tools().randomGuid1c();
                        ServerProxyCommon.Instance.Add1cPlanPositionCorrelation(guid, pos.Id, pos.PlanPosId);
                    }

                    tmpProd.Add(new x1cProp());
                    tmpProd.Last().Name = "ГУИД"; tmpProd.Last().Type = "Строка";
                    tmpProd.Last().Value = guid;

                    tmpProd.Add(new x1cProp());
                    tmpProd.Last().Name = "ГУИДЛот"; tmpProd.Last().Type = "Строка";
                    // Each product line carries its lot's identifier, which is how a line is tied
                    // back to its lot in the export.
                    tmpProd.Last().Value = lotGuid;

                    tmpProd.Add(new x1cProp());
                    tmpProd.Last().Name = "Заказчик"; tmpProd.Last().Type = "СправочникСсылка.Организации";
                    tmpProd.Last().Link = zakLink;

                    tmpProd.Add(new x1cProp());
                    tmpProd.Last().Name = "Количество"; tmpProd.Last().Type = "Число";
                    tmpProd.Last().Value = pos.Quantity.ToString().Replace(',', '.');

                    tmpProd.Add(new x1cProp());
                    tmpProd.Last().Name = "Сумма"; tmpProd.Last().Type = "Число";
                    tmpProd.Last().Value = pos.Summ.ToString().Replace(',', '.');

                    tmpProd.Add(new x1cProp());
                    tmpProd.Last().Name = "Цена"; tmpProd.Last().Type = "Число";
                    tmpProd.Last().Value = pos.Price.ToString().Replace(',', '.');

                    tmpProd.Add(new x1cProp());
                    tmpProd.Last().Name = "ХарактеристикаТекст"; tmpProd.Last().Type = "Строка";
                    tmpProd.Last().Value = pos.RequestProperties;

                    // The same КБК and КОСГУ objects are added to every product line of this lot,
                    // so changing one changes them for all of those lines.
                    tmpProd.Add(kbk);
                    tmpProd.Add(kosgu);

                    // The product, unit, ОКВЭД and ОКПД references are added only when their code
                    // or name is not blank, and each takes a number only when added.
                    if (!String.IsNullOrWhiteSpace(pos.Name))
                    {
                        npp++;
                        tmpProd.Add(new x1cProp());
                        tmpProd.Last().Name = "Продукция"; tmpProd.Last().Type = "СправочникСсылка.Продукция";
                        x1cLink prodLink = new x1cLink();
                        prodLink.Npp = npp.ToString();
                        prodLink.Props.Add(new x1cProp("Наименование", "Строка", pos.Name));
                        tmpProd.Last().Link = prodLink;
                    }

                    if (!String.IsNullOrWhiteSpace(pos.EnumCode))
                    {
                        npp++;
                        tmpProd.Add(new x1cProp());
                        tmpProd.Last().Name = "ОКЕИ"; tmpProd.Last().Type = "СправочникСсылка.КлассификаторЕдиницИзмерения";
                        x1cLink enumLink = new x1cLink();
                        enumLink.Npp = npp.ToString();
                        enumLink.Props.Add(new x1cProp("Код", "Строка", pos.EnumCode));
                        tmpProd.Last().Link = enumLink;
                    }

                    if (!String.IsNullOrWhiteSpace(pos.OkvedCode))
                    {
                        npp++;
                        tmpProd.Add(new x1cProp());
                        tmpProd.Last().Name = "ОКВЭД"; tmpProd.Last().Type = "СправочникСсылка.ОКВЭД";
                        x1cLink okvedLink = new x1cLink();
                        okvedLink.Npp = npp.ToString();
                        okvedLink.Props.Add(new x1cProp("Код", "Строка", pos.OkvedCode));
                        tmpProd.Last().Link = okvedLink;
                    }

                    if (!String.IsNullOrWhiteSpace(pos.OkpdCode))
                    {
                        npp++;
                        tmpProd.Add(new x1cProp());
                        tmpProd.Last().Name = "ОКПД"; tmpProd.Last().Type = "СправочникСсылка.ОКПД";
                        x1cLink okpdLink = new x1cLink();
                        okpdLink.Npp = npp.ToString();
                        okpdLink.Props.Add(new x1cProp("Код", "Строка", pos.OkpdCode));
                        tmpProd.Last().Link = okpdLink;
                    }

                    listProd.Add(tmpProd);
                }
            }

            x1cTablePart tp1 = new x1cTablePart("Лоты", listLots);
            x1cTablePart tp2 = new x1cTablePart("Продукция", listProd);

            // The header properties are added in the order they were built, and the last of them
            // links to the plan's own identifier.
            obj.Elements.AddRange(ls);
            obj.Link = link;
            obj.TablePart.Add(tp1);
            obj.TablePart.Add(tp2);
            obj.PravName = "ПланЗакупок";
            obj.Type = "ДокументСсылка";
            // The document is added after the classification objects, so it is always the last
            // element of the result.
            ret.Add(obj);

            // One more increment leaves nppOut one past the last number used here, so the caller's
            // next object does not reuse it.
            npp++;
            nppOut = npp;
            return ret;
        }




    }
}
