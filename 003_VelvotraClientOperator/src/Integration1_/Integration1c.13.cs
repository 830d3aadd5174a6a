using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Orders;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        #region Public
        /// <summary>
        /// Заполняет позиции лотов заявок.
        /// </summary>
        /// <param name="xmlObj">Объект выгрузки из 1с.</param>
        /// <returns>Лоты заявки.</returns>
        public Dictionary<string, Dictionary<string, OrderPosition>> GetOrderPositionsFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            // Result maps the lot identifier (ГУИДЛот) to that lot's positions, keyed by position
            // identifier (ГУИД).
            Dictionary<string, Dictionary<string, OrderPosition>> Res = new Dictionary<string, Dictionary<string, OrderPosition>>();
            // Only purchase documents pass: not archived, not marked for deletion, and not flagged
            // as a non-request. A missing status element counts as passing, so a document without
            // these elements is kept.
            List<x1cObj> orderObjList = xmlObj.Where(x =>
            {
                if (x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка")
                {
                    if ((x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") &&
                        (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.Find(y => y.Name == "ПометкаУдаления").Value != "true") &&
                        (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.Find(y => y.Name == "ЭтоЗаявка").Value != "false"))
                        return true;
                }
                return false;

            }).ToList();
            foreach (x1cObj orderObj in orderObjList)
            {
                // Each item row is one table part named "Предметы". Its fields are looked up by
                // record name, not by position.
                foreach (x1cTablePart tablePart in orderObj.TablePart.Where(x => x.Name == "Предметы"))
                {
                    // Every item row must carry both ГУИДЛот and ГУИД records, because Value is
                    // read straight off the result of Find. Rows where either value is blank are
                    // skipped.
                    string lotGuid = tablePart.Records.Find(x => x.Name == "ГУИДЛот").Value;
                    string posGuid = tablePart.Records.Find(x => x.Name == "ГУИД").Value;
                    if (!String.IsNullOrWhiteSpace(lotGuid) && !String.IsNullOrWhiteSpace(posGuid))
                    {
                        OrderPosition pos = new OrderPosition();
                        // The lot identifier is kept in Comment so that each position can be
                        // traced back to its lot.
                        pos.Comment = lotGuid;
                        if (tablePart.Records.Find(x => x.Name == "Количество") != null)
                            pos.Quantity = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Количество").Value) ? "0" : tablePart.Records.First(x => x.Name == "Количество").Value.Replace('.', ','));
                        if (tablePart.Records.Find(x => x.Name == "Цена") != null)
                            pos.Price = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Цена").Value) ? "0" : tablePart.Records.First(x => x.Name == "Цена").Value.Replace('.', ','));
                        if (tablePart.Records.Find(x => x.Name == "Сумма") != null)
                            pos.Sum = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Сумма").Value) ? "0" : tablePart.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
                        if (tablePart.Records.Find(x => x.Name == "Продукция") != null)
                        {
                            string posNpp = tablePart.Records.Find(x => x.Name == "Продукция").Link.Npp;
                            // The product is a link to another object in the same export and is
                            // resolved by its Npp. If no object has that Npp, the position has no
                            // name.
                            x1cObj productObj = xmlObj.Find(x => x.Npp == posNpp);
                            if (productObj != null)
                            {
                                if (productObj.Elements.Find(x => x.Name == "Наименование") != null)
                                    pos.Name = productObj.Elements.First(x => x.Name == "Наименование").Value;
                            }
                        }
                        if (tablePart.Records.Find(x => x.Name == "ОКЕИ") != null)
                        {
                            if (tablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.Find(x => x.Name == "Код") != null)
                                pos.Properties.Add(new Velvotra.Common.PositionProperty(1, string.Empty, string.Empty, tablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.First(x => x.Name == "Код").Value));
                        }
                        if (!Res.ContainsKey(lotGuid))
                            Res.Add(lotGuid, new Dictionary<string, OrderPosition>());
                        // If the same position identifier appears twice under one lot, the first
                        // row wins and later ones are dropped.
                        if (!Res[lotGuid].ContainsKey(posGuid))
                            Res[lotGuid].Add(posGuid, pos);
                    }
                }
            }
            return Res;
        }

        /// <summary>
        /// Заполняет обеспечения заявок.
        /// </summary>
        public Dictionary<string, Guarantee> GetOrderGuaranteesFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            // Keys are the lot ГУИД plus "|1" for the bid security and "|2" for the contract
            // security. For example, lot "abc" yields "abc|1" and "abc|2".
            Dictionary<string, Guarantee> Res = new Dictionary<string, Guarantee>();
            // Uses the same document filter as the positions, so the three results cover the same
            // set of requests.
            List<x1cObj> orderObjList = xmlObj.Where(x =>
            {
                if (x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка")
                {
                    if ((x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") &&
                        (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.Find(y => y.Name == "ПометкаУдаления").Value != "true") &&
                        (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.Find(y => y.Name == "ЭтоЗаявка").Value != "false"))
                        return true;
                }
                return false;

            }).ToList();
            foreach (x1cObj orderObj in orderObjList)
            {
                // Each "Лоты" table part is one lot. Its ГУИД record must be present, because
                // Value is read directly.
                foreach (x1cTablePart tablePart in orderObj.TablePart.Where(x => x.Name == "Лоты"))
                {
                    string posGuid = tablePart.Records.Find(x => x.Name == "ГУИД").Value;
                    if (!String.IsNullOrWhiteSpace(posGuid))
                    {
                        Guarantee guarantee = new Guarantee();
                        if (tablePart.Records.Find(x => x.Name == "СуммаОбеспечЗаявки") != null)
                            guarantee.Sum = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "СуммаОбеспечЗаявки").Value) ? "0" : tablePart.Records.First(x => x.Name == "СуммаОбеспечЗаявки").Value.Replace('.', ','));
                        if (tablePart.Records.Find(x => x.Name == "ПроцентОбеспечЗаявки") != null)
                            guarantee.Percent = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ПроцентОбеспечЗаявки").Value) ? "0" : tablePart.Records.First(x => x.Name == "ПроцентОбеспечЗаявки").Value.Replace('.', ','));
                        if (tablePart.Records.Find(x => x.Name == "ЛицевойСчетОбеспечЗаявки") != null)
                            if (!String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ЛицевойСчетОбеспечЗаявки").Value))
                                guarantee.PersonalAccount = tablePart.Records.First(x => x.Name == "ЛицевойСчетОбеспечЗаявки").Value;
                        if (tablePart.Records.Find(x => x.Name == "РасчетныйСчетОбеспечЗаявки") != null)
                            if (!String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "РасчетныйСчетОбеспечЗаявки").Value))
                                guarantee.CurrentAccount = tablePart.Records.First(x => x.Name == "РасчетныйСчетОбеспечЗаявки").Value;
                        if (tablePart.Records.Find(x => x.Name == "РеквизитыСчетаЗаявки") != null)
                            if (!String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "РеквизитыСчетаЗаявки").Value))
                                guarantee.BankName = tablePart.Records.First(x => x.Name == "РеквизитыСчетаЗаявки").Value;
                        // A guarantee is stored only when its sum is positive. A lot with a zero
                        // or blank bid security gets no "|1" entry, and a duplicate lot ГУИД keeps
                        // the first entry.
                        if (!Res.ContainsKey(posGuid + "|1") && guarantee.Sum > 0)
                        {
                            Res.Add(posGuid + "|1", guarantee);
                        }

                        // A fresh object is created here so the contract security does not inherit
                        // accounts or bank details from the bid security.
                        guarantee = new Guarantee();
                        if (tablePart.Records.Find(x => x.Name == "СуммаОбеспечКонтракта") != null)
                            guarantee.Sum = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "СуммаОбеспечКонтракта").Value) ? "0" : tablePart.Records.First(x => x.Name == "СуммаОбеспечКонтракта").Value.Replace('.', ','));
                        if (tablePart.Records.Find(x => x.Name == "ПроцентОбеспечКонтракта") != null)
                            guarantee.Percent = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ПроцентОбеспечКонтракта").Value) ? "0" : tablePart.Records.First(x => x.Name == "ПроцентОбеспечКонтракта").Value.Replace('.', ','));
                        if (tablePart.Records.Find(x => x.Name == "ЛицевойСчетОбеспечКонтракта") != null)
                            if (!String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ЛицевойСчетОбеспечКонтракта").Value))
                                guarantee.PersonalAccount = tablePart.Records.First(x => x.Name == "ЛицевойСчетОбеспечКонтракта").Value;
                        if (tablePart.Records.Find(x => x.Name == "РасчетныйСчетОбеспечКонтракта") != null)
                            if (!String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "РасчетныйСчетОбеспечКонтракта").Value))
                                guarantee.CurrentAccount = tablePart.Records.First(x => x.Name == "РасчетныйСчетОбеспечКонтракта").Value;
                        if (tablePart.Records.Find(x => x.Name == "РеквизитыСчетаКонтракта") != null)
                            if (!String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "РеквизитыСчетаКонтракта").Value))
                                guarantee.BankName = tablePart.Records.First(x => x.Name == "РеквизитыСчетаКонтракта").Value;
                        if (!Res.ContainsKey(posGuid + "|2") && guarantee.Sum > 0)
                        {
                            Res.Add(posGuid + "|2", guarantee);
                        }
                    }
                }
            }
            return Res;
        }

        /// <summary>
        /// Заполняет планы закупок.
        /// </summary>
        /// <param name="xmlObj">Объект выгрузки из 1с.</param>
        /// <returns>Планы закупок.</returns>
        public Dictionary<string, Dictionary<string, PlacingPlan>> GetOrderPlanFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            // Result maps the document identifier to financing lines, keyed by the budget code
            // (КБК) identifier.
            Dictionary<string, Dictionary<string, PlacingPlan>> Res = new Dictionary<string, Dictionary<string, PlacingPlan>>();
            List<x1cObj> orderObjList = xmlObj.Where(x =>
            {
                if (x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка")
                {
                    if ((x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") &&
                        (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.Find(y => y.Name == "ПометкаУдаления").Value != "true") &&
                        (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.Find(y => y.Name == "ЭтоЗаявка").Value != "false"))
                        return true;
                }
                return false;

            }).ToList();
            foreach (x1cObj orderObj in orderObjList)
            {
                // The outer key is the purchase document's own unique identifier taken from its
                // link, not a per-lot ГУИД. Every financing row of one document lands under the
                // same key.
                string lotGuid = orderObj.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                foreach (x1cTablePart tablePart in orderObj.TablePart.Where(x => x.Name == "Финансирование"))
                {
                    string kbkGuid = null;
                    if (tablePart.Records.Find(x => x.Name == "КБК") != null)
                    {
                        if (tablePart.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                        {
                            kbkGuid = tablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                        }
                    }

                    // Financing rows with no КБК identifier are skipped entirely, and so are
                    // documents without an identifier.
                    if (!String.IsNullOrWhiteSpace(lotGuid)
                        && !String.IsNullOrWhiteSpace(kbkGuid)
                    )
                    {
                        PlacingPlan plan = new PlacingPlan();
                        // Every line is created with budget type 0.
                        plan.TypeBudget = 0;
                        //ищем Guid плана закупки в лоте.
                        string lotGuidPlan = null;
                        // The row's ГУИДЛот record must exist, because Value is read directly.
                        var lotGuid1 = tablePart.Records.Find(x => x.Name == "ГУИДЛот").Value;
                        if (!String.IsNullOrWhiteSpace(lotGuid1))
                        {
                            // Locates the "Лоты" table part whose ГУИД equals this row's ГУИДЛот.
                            // Such a lot must exist, because Records is read from the match.
                            if (orderObj.TablePart.Find(x =>
                            {
                                if (x.Name == "Лоты")
                                {
                                    if (x.Records.Find(y => y.Name == "ГУИД") != null)
                                        return x.Records.First(y => y.Name == "ГУИД").Value.Equals(lotGuid1);
                                }
                                return false;
                            }).Records.Find(x => x.Name == "ГУИДЛотПлан") != null)
                            {
                                lotGuidPlan = orderObj.TablePart.Find(x =>
                                 {
                                     if (x.Name == "Лоты")
                                     {
                                         if (x.Records.Find(y => y.Name == "ГУИД") != null)
                                             return x.Records.First(y => y.Name == "ГУИД").Value.Equals(lotGuid1);
                                     }
                                     return false;
                                 }).Records.Find(x => x.Name == "ГУИДЛотПлан").Value;
                                if (!String.IsNullOrWhiteSpace(lotGuidPlan))
                                {
                                    //Ищем план соотвествующий guid-у из лота.
                                    int lotPlanId = ServerProxyCommon.Instance.GetPlanPosIdByGuid1c(lotGuidPlan);
                                    // PlanId is filled only when the server returns a positive id.
                                    // Otherwise it keeps its default.
                                    if (lotPlanId > 0)
                                    {
                                        plan.PlanId = lotPlanId;
                                    }
                                }
                            }
                        }

                        #region Код
                        if (tablePart.Records.Find(x => x.Name == "КБК") != null)
                        {
                            if (tablePart.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "Код") != null)
                                plan.Code = tablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "Код").Value;
                        }
                        #endregion
                        #region Наименование
                        if (tablePart.Records.Find(x => x.Name == "КБК") != null)
                        {
                            if (tablePart.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "Наименование") != null)
                                plan.Code = tablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "Наименование").Value;
                        }
                        #endregion

                        // A code the server does not yet know is registered with the server,
                        // paired with this КБК identifier, before the line is stored.
                        if (!String.IsNullOrWhiteSpace(plan.Code))
                        {
                            // An empty or null GUID from the server means the code has no
                            // correlation yet.
                            if (String.IsNullOrEmpty(ServerProxyCommon.Instance.GetGuidKBK(plan.Code)))
                            {
                                ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, plan.Code);
                            }
                        }

                        #region КОСГУ
                        if (tablePart.Records.Find(x => x.Name == "КОСГУ") != null)
                        {
                            if (tablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.Find(x => x.Name == "Код") != null)
                                plan.Code = plan.Code + tablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.First(x => x.Name == "Код").Value;
                        }
                        #endregion

                        if (tablePart.Records.Find(x => x.Name == "Сумма") != null)
                            plan.Sum = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Сумма").Value) ? "0" : tablePart.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
                        if (tablePart.Records.Find(x => x.Name == "ПериодОплаты") != null)
                        {
                            if (tablePart.Records.First(x => x.Name == "ПериодОплаты").Link.Props.Find(x => x.Name == "Наименование") != null)
                                plan.Year = GetDateFromPeriod(tablePart.Records.First(x => x.Name == "ПериодОплаты").Link.Props.First(x => x.Name == "Наименование").Value.ToLower().Trim())?.Year;
                        }
                        if (!Res.ContainsKey(lotGuid))
                            Res.Add(lotGuid, new Dictionary<string, PlacingPlan>());
                        // Several financing rows with the same КБК under one document collapse
                        // into one line. Sums add up, for example 100 + 50 = 150, while PlanId,
                        // Code and Year come from the first row.
                        if (!Res[lotGuid].ContainsKey(kbkGuid))
                            Res[lotGuid].Add(kbkGuid, plan);
                        else
                        {
                            Res[lotGuid][kbkGuid].Sum += plan.Sum;
                        }
                    }
                }
            }
            return Res;
        }
        #endregion
    }
}
