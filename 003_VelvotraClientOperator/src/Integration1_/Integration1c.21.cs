using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Velvotra.Common;
using Velvotra.Messages.Entities.Integration1с;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        /// <summary>
        /// Builds the whole schedule export: one ПланГрафик document plus, for each id in planId,
        /// the objects returned by CreateObjPlanPosGrafik1c. Every object and link gets its own Npp
        /// from one running counter that starts at planNpp. When the method returns, nppOut is one
        /// past the last number used, so the next export can start there without a clash.
        /// </summary>
        public List<x1cObj> CreateObjPlanGrafik1c(int[] planId, string planNpp, int custId, string config ,DateTime begin,DateTime end, ref int nppOut)
        {
            //planNpp - это первый невведенный в 1с стандартный объект
            // planId - это список id-шников PlanConstructor.Id, могут быть несколько позиций плана
            int PlanConstructorNpp = Convert.ToInt32(planNpp);
            List<x1cObj> listX1CObjPlanGrafik = new List<x1cObj>();

            // The schedule shares planNpp with its link, and the first lot starts numbering above
            // that value, so the schedule is the only holder of planNpp.
            x1cObj x1CObjPlanGrafik = new x1cObj();
            x1CObjPlanGrafik.Npp = planNpp;
            x1CObjPlanGrafik.TablePart = new List<x1cTablePart>();


            List<x1cProp> x1CPropsPlanGrafik = new List<x1cProp>();
            // План График

            x1cLink x1CLinkPlanGrafik = new x1cLink();
            x1CLinkPlanGrafik.Npp = planNpp;
            // The schedule identifier is random on every call, not looked up or stored the way lot
            // identifiers are. Exporting the same plan twice therefore produces two separate
            // schedules.
            string planGrafik1cLink = new Tools().randomGuid1c();
            x1CLinkPlanGrafik.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", planGrafik1cLink));
            x1CLinkPlanGrafik.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(begin)));
            //новый начало
            x1CPropsPlanGrafik.Add(new x1cProp());
            x1CPropsPlanGrafik.Last().Name = "ГодНач";
            x1CPropsPlanGrafik.Last().Type = "Число";
            // The year is written as a number under a name that reads like a start date. For
            // example, a begin of 2019-03-01 gives "2019".
            x1CPropsPlanGrafik.Last().Value = begin.Year.ToString();
            //новый конец
            x1CPropsPlanGrafik.Add(new x1cProp());
            x1CPropsPlanGrafik.Last().Name = "ДатаКон";
            x1CPropsPlanGrafik.Last().Type = "Число";
            // Only the year of end is sent, even though the name is ДатаКон and the property is
            // typed as a number.
            x1CPropsPlanGrafik.Last().Value = end.Year.ToString();

            x1CPropsPlanGrafik.Add(new x1cProp());
            x1CPropsPlanGrafik.Last().Name = "ДатаСоздания";
            x1CPropsPlanGrafik.Last().Type = "Дата";
            x1CPropsPlanGrafik.Last().Value = convertTo1cDate(begin);


            x1CPropsPlanGrafik.Add(new x1cProp());
            x1CPropsPlanGrafik.Last().Name = "ПометкаУдаления";
            x1CPropsPlanGrafik.Last().Type = "Булево";
            x1CPropsPlanGrafik.Last().Value = "false";

            // The organisation link takes the next number after the schedule. The same link object
            // is passed into every lot and financing row, so within one export they all refer to
            // one numbered organisation.
            PlanConstructorNpp++;
            string planGrafikOrganisationNpp = PlanConstructorNpp.ToString();
            x1CPropsPlanGrafik.Add(new x1cProp());
            x1CPropsPlanGrafik.Last().Name = "Заказчик";
            x1CPropsPlanGrafik.Last().Type = "СправочникСсылка.Организации";
            x1cLink x1CLinkOrganisation = new x1cLink();
            string organisation1cLink =
                ServerProxyCommon.Instance.Get1cOrganisationGuid(custId);
            x1CLinkOrganisation.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", organisation1cLink));
            x1CLinkOrganisation.Npp = planGrafikOrganisationNpp;
            x1CPropsPlanGrafik.Last().Link = x1CLinkOrganisation;

            // The state link takes the next number. With planNpp "100", the organisation is 101,
            // the state is 102, and the first lot starts at 103.
            PlanConstructorNpp++;
            x1CPropsPlanGrafik.Add(new x1cProp());
            x1CPropsPlanGrafik.Last().Name = "Состояние";
            x1CPropsPlanGrafik.Last().Type = "СправочникСсылка.Состояния";
            x1cLink x1CLinkState = new x1cLink();
            x1CLinkState.Npp = PlanConstructorNpp.ToString();
            x1CLinkState.Props.Add(new x1cProp("Код", "Строка", "ПланГрафик_Создан"));
            x1CPropsPlanGrafik.Last().Link = x1CLinkState;


            List < List<x1cProp>> x1cTablePartLot = new List<List<x1cProp>>();
            foreach (var plNpp in planId) 
            {
                List<x1cProp> x1CPropsPlanGrafikLot = new List<x1cProp>();
                // PlanConstructorNpp is passed by ref, so each lot continues the numbering from
                // where the previous one stopped. The order of planId therefore decides which
                // numbers each lot gets.
                List<x1cObj> x1cObjPlanPosGrafik = CreateObjPlanPosGrafik1c(plNpp, x1CLinkOrganisation, ref PlanConstructorNpp);

                x1cObj lot1cObj = x1cObjPlanPosGrafik.FirstOrDefault(x => x.PravName == "ПланГрафикЛот");
                // Every planId adds a row to the Лоты table. If no lot object came back, that row
                // is added empty rather than skipped.
                if (lot1cObj != null)
                {
                    x1CPropsPlanGrafikLot.Add(new x1cProp());
                    x1CPropsPlanGrafikLot.Last().Name = "ПланГрафикЛот";
                    x1CPropsPlanGrafikLot.Last().Type = "ДокументСсылка.ПланГрафикЛот";
                    x1CPropsPlanGrafikLot.Last().Link = lot1cObj.Link;
                }
                x1cTablePartLot.Add(x1CPropsPlanGrafikLot);


                // Lot objects are added before the schedule itself, so the schedule is always the
                // last item in the list and the documents it refers to come first.
                listX1CObjPlanGrafik.AddRange(x1cObjPlanPosGrafik);
            }

            x1cTablePart x1CTablePartLot = new x1cTablePart("Лоты", x1cTablePartLot);

            x1CObjPlanGrafik.Elements.AddRange(x1CPropsPlanGrafik);//свойства
            x1CObjPlanGrafik.Link = x1CLinkPlanGrafik;//свойства-ссылка
            x1CObjPlanGrafik.TablePart.Add(x1CTablePartLot);//табличная часть
            x1CObjPlanGrafik.PravName = "ПланГрафик";
            x1CObjPlanGrafik.Type = "ДокументСсылка";
            listX1CObjPlanGrafik.Add(x1CObjPlanGrafik);//сам план график целиком

            // Skips one number past the last used one, so nppOut is the first free number.
            PlanConstructorNpp++;
            nppOut = PlanConstructorNpp;

            return listX1CObjPlanGrafik;
        }

        /// <summary>
        /// Builds one ПланГрафикЛот document from the server data for plan position id. Npp is
        /// incremented before each numbered object is created, and the caller reads the final value
        /// back through the ref. Every branch relies on PlanPos[0]: an empty PlanPos list throws
        /// here.
        /// </summary>
        public List<x1cObj> CreateObjPlanPosGrafik1c(int id, x1cLink organisationLink, ref int npp)
        {
            //создание документа ПланГрафикЛот в 1c
            npp++;

            List<x1cObj> listX1CObjPlanGrafik = new List<x1cObj>();

            #region  ПланГрафикЛот

            x1cObj x1CLotObjPlanGrafik = new x1cObj();
            x1CLotObjPlanGrafik.Npp = npp.ToString();
            x1CLotObjPlanGrafik.TablePart = new List<x1cTablePart>();

            List<x1cProp> x1CPropsPlanGrafikLot = new List<x1cProp>();

            x1cLink x1CLinkPlanGrafikLot = new x1cLink();
            x1CLinkPlanGrafikLot.Npp = npp.ToString();

            Messages.Entities.Integration1с.PlanPosInfo1c planPosInfo = ServerProxyCommon.Instance.GetPlanPosInfo1c(id);//данные для 1с

            string planGrafik1cLink =
                ServerProxyCommon.Instance.Get1cPlanPosGuidById(planPosInfo.PlanPos[0].RootId);
            if (string.IsNullOrWhiteSpace(planGrafik1cLink))
            {
                // A new identifier is recorded on the server as soon as it is created, before the
                // export is built. A later failure in this method leaves the correlation stored
                // anyway.
                planGrafik1cLink = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.Add1cPlanPosCorrelation(planGrafik1cLink,
                    planPosInfo.PlanPos[0].RootId);
            }


            x1CLinkPlanGrafikLot.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", planGrafik1cLink));
            // A missing CreationDate falls back to the current time for the link date only.
            // ДатаСоздания below is left out in that case.
            x1CLinkPlanGrafikLot.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate((planPosInfo.PlanPos[0].CreationDate == null)
                ? DateTime.Now
                : planPosInfo.PlanPos[0].CreationDate.Value)));
            x1CPropsPlanGrafikLot.Add(new x1cProp());
            x1CPropsPlanGrafikLot.Last().Name = "Заказчик";
            x1CPropsPlanGrafikLot.Last().Type = "СправочникСсылка.Организации";
            x1CPropsPlanGrafikLot.Last().Link = organisationLink; // ссылка на выше созданную организацию
            x1CPropsPlanGrafikLot.Add(new x1cProp("Наименование", "Строка", planPosInfo.PlanPos[0].Name));
            // Decimal ToString follows the current culture. Replacing the comma turns a value such
            // as "1234,5" into "1234.5" for the export. Group separators are not handled.
            x1CPropsPlanGrafikLot.Add(new x1cProp("ОбщаяЦена", "Число", planPosInfo.PlanPos[0].Summ.ToString().Replace(',','.')));
            // PublicDiscussion is compared with true, so both null and false export as "false".
            x1CPropsPlanGrafikLot.Add(new x1cProp("ОбщественноеОбсуждение", "Булево", (planPosInfo.PlanPos[0].PublicDiscussion == true) ? "true" : "false"));
            x1CPropsPlanGrafikLot.Add(new x1cProp("ПометкаУдаления", "Булево", "false"));
            if (!String.IsNullOrWhiteSpace(planPosInfo.PlanPos[0].OOSTenderPostionNumber))
            {
                x1CPropsPlanGrafikLot.Add(new x1cProp("НомерПозицииНаООС", "Строка", planPosInfo.PlanPos[0].OOSTenderPostionNumber));
            }
            if (planPosInfo.PlanPos[0].CreationDate != null)
            {
                x1CPropsPlanGrafikLot.Add(new x1cProp("ДатаСоздания", "Дата", convertTo1cDate((DateTime)planPosInfo.PlanPos[0].CreationDate)));
            }

            #region ПериодЗакупки
            if ((planPosInfo.PlanPos[0].TradeDate != null))
            {
                // Each period becomes its own numbered Периоды link, looked up by its text name.
                // The year is also sent separately as a number.
                npp++;
                x1CPropsPlanGrafikLot.Add(new x1cProp());
                x1CPropsPlanGrafikLot.Last().Name = "ПериодЗакупки";
                x1CPropsPlanGrafikLot.Last().Type = "СправочникСсылка.Периоды";
                x1cLink x1CLinkPeriod = new x1cLink();
                x1CLinkPeriod.Npp = npp.ToString();
                x1CLinkPeriod.Props.Add((new x1cProp("Наименование", "Строка", convertTo1cDatePeriod((DateTime)planPosInfo.PlanPos[0].TradeDate))));
                x1CPropsPlanGrafikLot.Last().Link = x1CLinkPeriod;
                x1CPropsPlanGrafikLot.Add(new x1cProp("ГодНачала", "Число", ((DateTime)planPosInfo.PlanPos[0].TradeDate).Year.ToString()));
            }
            #endregion

            #region ИсполнениеПериод

            if ((planPosInfo.PlanPos[0].EndContract != null))
            {
                npp++;
                x1CPropsPlanGrafikLot.Add(new x1cProp());
                x1CPropsPlanGrafikLot.Last().Name = "ИсполнениеПериод";
                x1CPropsPlanGrafikLot.Last().Type = "СправочникСсылка.Периоды";
                x1cLink x1CLinkPeriod = new x1cLink();
                x1CLinkPeriod.Npp = npp.ToString();
                x1CLinkPeriod.Props.Add((new x1cProp("Наименование", "Строка", convertTo1cDatePeriod((DateTime)planPosInfo.PlanPos[0].EndContract))));
                x1CPropsPlanGrafikLot.Last().Link = x1CLinkPeriod;
                x1CPropsPlanGrafikLot.Add(new x1cProp("ГодОкончания", "Число", ((DateTime)planPosInfo.PlanPos[0].EndContract).Year.ToString()));
            }
            #endregion

            // Prepayment and guarantee fields are sent only when they are greater than zero. A
            // zero or negative value leaves the property out entirely rather than sending 0.
            if (planPosInfo.PlanPos[0].PrepaymentPercentage > 0)
            {
                x1CPropsPlanGrafikLot.Add(new x1cProp());
                x1CPropsPlanGrafikLot.Last().Name = "АвансПроцент";
                x1CPropsPlanGrafikLot.Last().Type = "Число";
                x1CPropsPlanGrafikLot.Last().Value = planPosInfo.PlanPos[0].PrepaymentPercentage.ToString().Replace(',', '.');
            }
            if (planPosInfo.PlanPos[0].Prepayment > 0)
            {
                x1CPropsPlanGrafikLot.Add(new x1cProp());
                x1CPropsPlanGrafikLot.Last().Name = "АвансСумма";
                x1CPropsPlanGrafikLot.Last().Type = "Число";
                x1CPropsPlanGrafikLot.Last().Value = planPosInfo.PlanPos[0].Prepayment.ToString().Replace(',', '.');
            }
            if (planPosInfo.PlanPos[0].OrderGuaranteePercentage > 0)
            {
                x1CPropsPlanGrafikLot.Add(new x1cProp());
                x1CPropsPlanGrafikLot.Last().Name = "ОбеспечениеЗаявкиПроцент";
                x1CPropsPlanGrafikLot.Last().Type = "Число";
                x1CPropsPlanGrafikLot.Last().Value = planPosInfo.PlanPos[0].OrderGuaranteePercentage.ToString().Replace(',', '.');
            }
            if (planPosInfo.PlanPos[0].OrderGuarantee > 0)
            {
                x1CPropsPlanGrafikLot.Add(new x1cProp());
                x1CPropsPlanGrafikLot.Last().Name = "ОбеспечениеЗаявкиСумма";
                x1CPropsPlanGrafikLot.Last().Type = "Число";
                x1CPropsPlanGrafikLot.Last().Value = planPosInfo.PlanPos[0].OrderGuarantee.ToString().Replace(',', '.');
            }
            if (planPosInfo.PlanPos[0].ContractGuaranteePercentage > 0)
            {
                x1CPropsPlanGrafikLot.Add(new x1cProp());
                x1CPropsPlanGrafikLot.Last().Name = "ОбеспечениеКонтрактаПроцент";
                x1CPropsPlanGrafikLot.Last().Type = "Число";
                x1CPropsPlanGrafikLot.Last().Value = planPosInfo.PlanPos[0].ContractGuaranteePercentage.ToString().Replace(',', '.');
            }
            if (planPosInfo.PlanPos[0].ContractGuarantee > 0)
            {
                x1CPropsPlanGrafikLot.Add(new x1cProp());
                x1CPropsPlanGrafikLot.Last().Name = "ОбеспечениеКонтрактаСумма";
                x1CPropsPlanGrafikLot.Last().Type = "Число";
                x1CPropsPlanGrafikLot.Last().Value = planPosInfo.PlanPos[0].ContractGuarantee.ToString().Replace(',', '.');
            }

            #region СпособЗакупки

            if ((planPosInfo.PlanPos[0].CompType != null))
            {
                x1CPropsPlanGrafikLot.Add(new x1cProp());
                npp++;
                x1CPropsPlanGrafikLot.Last().Name = "СпособЗакупки";
                x1CPropsPlanGrafikLot.Last().Type = "СправочникСсылка.СпособыЗакупки";
                x1cLink x1CLinkCompType = new x1cLink();
                x1CLinkCompType.Npp = npp.ToString();
                // The same converted value serves as both the predefined element name and the
                // code.
                var code = ConvertTo1cCompType(planPosInfo.PlanPos[0].CompType.Value);
                x1CLinkCompType.Props.Add((new x1cProp("{ИмяПредопределенногоЭлемента}", "Строка", code)));
                x1CLinkCompType.Props.Add((new x1cProp("Код", "Строка", code)));
                x1CPropsPlanGrafikLot.Last().Link = x1CLinkCompType;
            }


            #endregion
            #endregion
            
            #region ПланГрафикЛотПредметы табл часть
            List<List<x1cProp>> x1cTablePartPlanningPositions = new List<List<x1cProp>>();
            // Each item row gets an identifier keyed by the pair (pg.Id, pg.PlanPosId). As with
            // lots, it is created and recorded on the server the first time the row is seen.
            foreach (Messages.Entities.Integration1с.PlanningPosition1c pg in planPosInfo.PlanningPositions)
            {
                List<x1cProp> x1CPropsPlanGrafikLotTablePartPlanningPositions = new List<x1cProp>();

                string planGrafik1cLotPredmetiLink = ServerProxyCommon.Instance.Get1cPlanPositionGuidById(pg.Id, pg.PlanPosId);

                if (string.IsNullOrWhiteSpace(planGrafik1cLotPredmetiLink))
                {
                    planGrafik1cLotPredmetiLink = new Tools().randomGuid1c();
                    ServerProxyCommon.Instance.Add1cPlanPositionCorrelation(planGrafik1cLotPredmetiLink, pg.Id,
                        pg.PlanPosId);
                }


                x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp("ГУИД", "Строка", planGrafik1cLotPredmetiLink));
                x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp("Количество", "Число", pg.Quantity.ToString().Replace(',', '.')));
                x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp("КоличествоТекГод", "Число", pg.CurrentYearQuantity.ToString().Replace(',', '.')));
                x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp("Сумма", "Число", pg.Summ.ToString().Replace(',', '.')));
                x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp("Цена", "Число", pg.Price.ToString().Replace(',', '.')));
                x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp("ХарактеристикаТекст", "Строка", pg.RequestProperties));

                // The flag is inverted: a position without a numeric amount is marked as having an
                // indefinite quantity. A null HasNumericAmount also gives "false".
                x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp("НеопределенноеКоличество", "Булево", pg.HasNumericAmount == false ? "true" : "false"));

                #region Продукция

                if (!string.IsNullOrWhiteSpace(pg.Name))
                {
                    npp++;
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp());
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Name = "Продукция";
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Type = "СправочникСсылка.Продукция";
                    x1cLink x1CLinkProduction = new x1cLink();
                    x1CLinkProduction.Npp = npp.ToString();
                    x1CLinkProduction.Props.Add((new x1cProp("Наименование", "Строка", pg.Name)));
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Link = x1CLinkProduction;
                }

                #endregion

                #region ОКЕИ
                if (!string.IsNullOrWhiteSpace(pg.EnumCode))
                {
                    npp++;
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp());
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Name = "ОКЕИ";
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Type = "СправочникСсылка.КлассификаторЕдиницИзмерения";
                    x1cLink x1CLinkOKEI = new x1cLink();
                    x1CLinkOKEI.Npp = npp.ToString();
                    x1CLinkOKEI.Props.Add((new x1cProp("Код", "Строка", pg.EnumCode)));
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Link = x1CLinkOKEI;
                }
                #endregion

                #region Оквэд
                if (!string.IsNullOrWhiteSpace(pg.OkvedCode))
                {
                    // Two numbers are used but only one link object exists. Its Npp is overwritten
                    // with the second number, so both ОКВЭД and ОКВЭД2 point at the same link,
                    // which ends up carrying the later number. The first number is never used by
                    // any object.
                    npp++;
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp());
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Name = "ОКВЭД";
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Type = "СправочникСсылка.ОКВЭД";
                    x1cLink x1CLinkOKVED = new x1cLink();
                    x1CLinkOKVED.Npp = npp.ToString();
                    x1CLinkOKVED.Props.Add((new x1cProp("Код", "Строка", pg.OkvedCode)));
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Link = x1CLinkOKVED;

                    npp++;
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp());
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Name = "ОКВЭД2";
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Type = "СправочникСсылка.ОКВЭД2";
                    x1CLinkOKVED.Npp = npp.ToString();
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Link = x1CLinkOKVED;
                }

                #endregion

                #region Окпд
                if (!string.IsNullOrWhiteSpace(pg.OkpdCode))
                {
                    // The same single shared link is used for ОКПД and ОКПД2 as above, so the link
                    // keeps only the second number.
                    npp++;
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp());
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Name = "ОКПД";
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Type = "СправочникСсылка.ОКПД";
                    x1cLink x1CLinkOKPD = new x1cLink();
                    x1CLinkOKPD.Npp = npp.ToString();
                    x1CLinkOKPD.Props.Add((new x1cProp("Код", "Строка", pg.OkpdCode)));
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Link = x1CLinkOKPD;

                    npp++;
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Add(new x1cProp());
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Name = "ОКПД2";
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Type = "СправочникСсылка.ОКПД2";
                    x1CLinkOKPD.Npp = npp.ToString();
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Link = x1CLinkOKPD;
                }

                #endregion




                x1cTablePartPlanningPositions.Add(x1CPropsPlanGrafikLotTablePartPlanningPositions);
            }

            x1cTablePart x1CTablePartPlanningPositions = new x1cTablePart("Предметы", x1cTablePartPlanningPositions);

            #endregion

            #region ПланГрафикЛотФинансирование

            List<List<x1cProp>> x1cTablePartPlanQualifier = new List<List<x1cProp>>();
            // Financing lines with a sum of zero or less are left out. Only positive sums become
            // rows.
            foreach (Messages.Entities.Integration1с.PlanQualifier1c pQ in planPosInfo.PlanQualifiers.Where(q=>q.Summ>0))
            {
                List<x1cProp> x1CPropsPlanGrafikLotTablePartPlanningQualifier = new List<x1cProp>();

                string planGrafik1cLotFinansirovanieLink =
                    ServerProxyCommon.Instance.Get1cPlanQualifierGuidById(pQ.Id, pQ.PlanPosId);

                if (string.IsNullOrWhiteSpace(planGrafik1cLotFinansirovanieLink))
                {
                    planGrafik1cLotFinansirovanieLink = new Tools().randomGuid1c();
                    ServerProxyCommon.Instance.Add1cPlanQualifierCorrelation(planGrafik1cLotFinansirovanieLink, pQ.Id,
                        pQ.PlanPosId);
                }

                x1CPropsPlanGrafikLotTablePartPlanningQualifier.Add(new x1cProp("ГУИД", "Строка", planGrafik1cLotFinansirovanieLink));
                x1CPropsPlanGrafikLotTablePartPlanningQualifier.Add(new x1cProp("Сумма", "Число", pQ.Summ.ToString().Replace(',', '.')));
                //Заказчик
                x1CPropsPlanGrafikLotTablePartPlanningQualifier.Add(new x1cProp());
                x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Name = "Заказчик";
                x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Type = "СправочникСсылка.Организации";
                x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Link = organisationLink; // ссылка на выше созданную организацию
                //Период
                npp++;
                x1CPropsPlanGrafikLotTablePartPlanningQualifier.Add(new x1cProp());
                x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Name = "ПериодОплаты";
                x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Type = "СправочникСсылка.Периоды";
                x1cLink x1CLinkPaymentPeriod = new x1cLink();
                x1CLinkPaymentPeriod.Npp = npp.ToString();
                // The payment period is named after the last day of pQ.Year. For example, Year
                // 2020 gives 2020-12-31.
                x1CLinkPaymentPeriod.Props.Add((new x1cProp("Наименование", "Строка", convertTo1cDatePeriod(new DateTime(pQ.Year, 12, 31)))));
                x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Link = x1CLinkPaymentPeriod;
                //кбк
                string kbkCode = string.Empty;
                // The budget code length depends on the trade year. Before 2016 the first 17
                // characters are used; otherwise the first 20 are used. A shorter code is sent
                // whole, and the whole code is also sent when TradeDate is null.
                if (planPosInfo.PlanPos[0].TradeDate != null)
                {
                    // A pre-2016 code shorter than 17 characters falls through to the 20-character
                    // check and then to the whole code. pQ.Code being null throws here.
                    if ((((DateTime)planPosInfo.PlanPos[0].TradeDate).Year < 2016) && (pQ.Code.Length >= 17))
                        kbkCode = pQ.Code.Substring(0, 17);
                    else if (pQ.Code.Length >= 20)
                        kbkCode = pQ.Code.Substring(0, 20);
                    else
                        kbkCode = pQ.Code;
                }
                else
                    kbkCode = pQ.Code;

                if (!string.IsNullOrWhiteSpace(kbkCode))
                {
                    npp++;
                    x1cLink x1CLinkKBK = new x1cLink();
                    x1CLinkKBK.Npp = npp.ToString();
                    string kbk1cLink =
                        ServerProxyCommon.Instance.GetGuidKBK(kbkCode);
                    // When the server has no identifier for the code, a random one is used. Unlike
                    // items and financing lines, it is not recorded, so each export gives an
                    // unknown code a different identifier.
                    if (string.IsNullOrWhiteSpace(kbk1cLink))
                    {
                        kbk1cLink = new Tools().randomGuid1c();
                    }

                    x1CLinkKBK.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbk1cLink));
                    x1CLinkKBK.Props.Add(new x1cProp("Наименование", "Строка", kbkCode));
                    x1CPropsPlanGrafikLotTablePartPlanningQualifier.Add(new x1cProp());
                    x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Name = "КБК";
                    x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Type = "СправочникСсылка.КБК";
                    x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Link = x1CLinkKBK;
                }

                //КОСГУ

                if (planPosInfo.PlanPos[0].TradeDate != null)
                    if ((((DateTime)planPosInfo.PlanPos[0].TradeDate).Year < 2016) && (pQ.Code.Length >= 20) ||
                        (pQ.Code.Length >= 23))
                        if (((DateTime)planPosInfo.PlanPos[0].TradeDate).Year < 2016)
                        {
                            // Before 2016 the КОСГУ code is the three characters right after the
                            // 17-character budget code (positions 17 to 19). This needs a code of
                            // at least 20 characters.
                            x1CPropsPlanGrafikLotTablePartPlanningQualifier.Add(new x1cProp());
                            npp++;
                            x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Name = "КОСГУ";
                            x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Type = "СправочникСсылка.КОСГУ";
                            x1cLink x1CLinkKOSGY = new x1cLink();
                            x1CLinkKOSGY.Npp = npp.ToString();
                            x1CLinkKOSGY.Props.Add(new x1cProp("Код", "Строка", pQ.Code.Substring(17, 3)));
                            x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Link = x1CLinkKOSGY;
                        }

                        else
                        {
                            // From 2016 on, the КОСГУ code is the three characters at positions 20
                            // to 22, which needs at least 23 characters. Without a TradeDate, no
                            // КОСГУ is sent.
                            x1CPropsPlanGrafikLotTablePartPlanningQualifier.Add(new x1cProp());
                            npp++;
                            x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Name = "КОСГУ";
                            x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Type = "СправочникСсылка.КОСГУ";
                            x1cLink x1CLinkKOSGY = new x1cLink();
                            x1CLinkKOSGY.Npp = npp.ToString();
                            x1CLinkKOSGY.Props.Add(new x1cProp("Код", "Строка", pQ.Code.Substring(20, 3)));
                            x1CPropsPlanGrafikLotTablePartPlanningQualifier.Last().Link = x1CLinkKOSGY;
                        }

                x1cTablePartPlanQualifier.Add(x1CPropsPlanGrafikLotTablePartPlanningQualifier);
            }

            x1cTablePart x1CTablePartPlanningQualifier = new x1cTablePart("Финансирование", x1cTablePartPlanQualifier);
            #endregion
            #region ПланГрафикЛотПреференции (если преференции есть)

            List<List<x1cProp>> x1cTablePartPlanPreferenceCrossLinks = new List<List<x1cProp>>();

            foreach (Messages.Entities.Integration1с.PlanPreferenceCrossLink1c prefLink in planPosInfo.PlanPreferenceCrossLinks)
            {
                string preferenceKey = string.Empty;
                // Only three preference ids are mapped to predefined keys. Any other id gives an
                // empty key and produces no row.
                if (prefLink.PreferenceId == 13)
                    preferenceKey = "ТоварыРФ";               
                if (prefLink.PreferenceId == 2)
                    preferenceKey = "УИС";
                if (prefLink.PreferenceId == 3)
                    preferenceKey = "ОООИ";
                if (!string.IsNullOrWhiteSpace(preferenceKey))
                {

                    List<x1cProp> x1CPropsPlanGrafikLotTablePartPlanningPreferenceLink = new List<x1cProp>();

                    npp++;
                    x1CPropsPlanGrafikLotTablePartPlanningPreferenceLink.Add(new x1cProp());
                    x1CPropsPlanGrafikLotTablePartPlanningPreferenceLink.Last().Name = "Преференция";
                    x1CPropsPlanGrafikLotTablePartPlanningPreferenceLink.Last().Type = "СправочникСсылка.Преференции";
                    x1cLink x1CLinkPreferenceKey = new x1cLink();
                    x1CLinkPreferenceKey.Npp = npp.ToString();
                    x1CLinkPreferenceKey.Props.Add(new x1cProp("{ИмяПредопределенногоЭлемента}", "Строка", preferenceKey));
                    x1CLinkPreferenceKey.Props.Add(new x1cProp("Код", "Строка", preferenceKey));
                    x1CPropsPlanGrafikLotTablePartPlanningPreferenceLink.Last().Link = x1CLinkPreferenceKey;

                    x1cTablePartPlanPreferenceCrossLinks.Add(x1CPropsPlanGrafikLotTablePartPlanningPreferenceLink);
                }
            }
            x1cTablePart x1CTablePartPlanningPreferenceLinks = new x1cTablePart("Преференции", x1cTablePartPlanPreferenceCrossLinks);
            #endregion


            // Table order is fixed: items, then financing, then preferences. Tables with no rows
            // are still attached.
            x1CLotObjPlanGrafik.Elements.AddRange(x1CPropsPlanGrafikLot);//свойства
            x1CLotObjPlanGrafik.Link = x1CLinkPlanGrafikLot;//свойства-ссылка
            x1CLotObjPlanGrafik.TablePart.Add(x1CTablePartPlanningPositions);//табличная часть
            x1CLotObjPlanGrafik.TablePart.Add(x1CTablePartPlanningQualifier);//табличная часть
            x1CLotObjPlanGrafik.TablePart.Add(x1CTablePartPlanningPreferenceLinks);//табличная часть
            x1CLotObjPlanGrafik.PravName = "ПланГрафикЛот";
            x1CLotObjPlanGrafik.Type = "ДокументСсылка";

            // The list always holds exactly this one lot object. The caller finds it by PravName.
            listX1CObjPlanGrafik.Add(x1CLotObjPlanGrafik);

            return listX1CObjPlanGrafik;
        }
    }
}
