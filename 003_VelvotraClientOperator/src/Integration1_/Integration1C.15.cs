using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities.Integration1с;

namespace Velvotra.Client.Operator.Integration1с
{   
    public partial class Integration1c
    {
        /// <summary>
        /// Получение квалификаторов из плана графика закупки 
        /// Словарь
        /// Первый ключ это индентификатор плана
        /// Второй ключ это индентификатор уточнения
        /// Значение - квалификатор
        /// </summary>
        public Dictionary<string, Dictionary<string, PlanQualifier1c>> GetPlanGrafikQualifiersFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            var ret = new Dictionary<string, Dictionary<string, PlanQualifier1c>>();
            // Only plan schedule lots not marked for deletion are read. A missing deletion mark
            // counts as not deleted.
            var objectsList = xmlObj.Where(x => x.Type == "ДокументСсылка.ПланГрафикЛот" &&
                                                    x.PravName == "ПланГрафикЛот" &&
                                                    (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null ||
                                                     x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true")).ToList();
            foreach (var objectEl in objectsList)
            {
                var planId = objectEl.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}")?.Value;
                if (!string.IsNullOrWhiteSpace(planId))
                {
                    var tableParts = objectEl.TablePart.Where(x => x.Name == "Финансирование");
                    foreach (var tablePart in tableParts)
                    {
                        //индентификатор уточнения плана закупок 
                        var specPlanId = tablePart.Records.Find(x => x.Name == "ГУИД").Value;
                        string kbkId = null;
                        if (tablePart.Records.Find(x => x.Name == "КБК") != null && tablePart.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                        {                            
                            kbkId = tablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                        }
                        // Financing rows without a refinement id or without a budget
                        // classification link are not imported.
                        if (!string.IsNullOrWhiteSpace(specPlanId) && !string.IsNullOrWhiteSpace(kbkId))
                        {
                            var qualifier = new PlanQualifier1c();
                            if (tablePart.Records.Find(x => x.Name == "ПериодОплаты") != null &&
                            tablePart.Records.First(x => x.Name == "ПериодОплаты").Link.Props.Find(x => x.Name == "Наименование") != null)
                            {
                                var date = GetDateFromPeriod(tablePart.Records.First(x => x.Name == "ПериодОплаты").Link.Props.First(x => x.Name == "Наименование").Value.ToLower().Trim());
                                // If the payment period name yields no date, the current year is
                                // used. If the payment period is absent altogether, Year keeps its
                                // default value.
                                qualifier.Year = date != null ? ((DateTime)date).Year : DateTime.Now.Year;
                            }
                            if (tablePart.Records.Find(x => x.Name == "КБК") != null &&
                            tablePart.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "Наименование") != null)
                            {
                                qualifier.Code = tablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "Наименование").Value;
                            }

                            // The correlation is registered while Code still holds only the budget
                            // classification code, before the economic classification code is
                            // appended below. Moving this step after the append would store the
                            // combined string instead.
                            if (!string.IsNullOrWhiteSpace(qualifier.Code) && string.IsNullOrWhiteSpace(ServerProxyCommon.Instance.GetGuidKBK(qualifier.Code)))
                            {
                                ServerProxyCommon.Instance.AddKBKCorrelation(kbkId, qualifier.Code);
                            }
                            if (tablePart.Records.Find(x => x.Name == "КОСГУ") != null &&
                                tablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.Find(x => x.Name == "Код") != null)
                            {
                                // After this step Code is the budget classification code followed
                                // directly by the economic classification code, with no separator.
                                qualifier.Code += tablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.First(x => x.Name == "Код").Value;
                            }
                            if (tablePart.Records.Find(x => x.Name == "Сумма") != null)
                            {
                                // A blank amount is read as zero. Dots are turned into commas
                                // before conversion, so the parse depends on the current culture
                                // using a comma as the decimal separator. For example, "1500.75"
                                // becomes "1500,75".
                                qualifier.Summ = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Сумма").Value) ? "0" : tablePart.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
                            }
                            // Nested result: plan id, then refinement id. When a refinement id
                            // repeats within a plan, the first qualifier read is kept and later
                            // ones are dropped.
                            if (!ret.ContainsKey(planId))
                            {
                                ret.Add(planId, new Dictionary<string, PlanQualifier1c>());
                            }

                            if (!ret[planId].ContainsKey(specPlanId))
                            {
                                ret[planId].Add(specPlanId, qualifier);
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads the preference rows of plan schedule lots, with the same lot filter as the
        /// qualifier import. Returns plan id, then refinement id, then preference link.
        /// </summary>
        public Dictionary<string, Dictionary<string, PlanPreferenceCrossLink1c>> GetPlanGrafikPreferenceFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            var ret = new Dictionary<string, Dictionary<string, PlanPreferenceCrossLink1c>>();
            var objectsList = xmlObj.Where(x => x.Type == "ДокументСсылка.ПланГрафикЛот" &&
                                                    x.PravName == "ПланГрафикЛот" &&
                                                    (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null ||
                                                     x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true")).ToList();

            foreach (var objectEl in objectsList)
            {  
                var planId = objectEl.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}")?.Value;
                if (!string.IsNullOrWhiteSpace(planId))
                {
                    var tableParts = objectEl.TablePart.Where(x => x.Name == "Преференции");
                    foreach (var tablePart in tableParts)
                    {
                        //индентификатор уточнения плана закупок
                        var specPlanId = tablePart.Records.Find(x => x.Name == "ГУИД").Value;
                        if (!string.IsNullOrWhiteSpace(specPlanId))
                        {
                            var preferenceLink = new PlanPreferenceCrossLink1c();
                            if (tablePart.Records.Find(x => x.Name == "Преференция") != null && tablePart.Records.First(x => x.Name == "Преференция").Link.Props.Find(x => x.Name == "Код") != null)
                            {
                                var name = tablePart.Records.First(x => x.Name == "Преференция").Link.Props.First(x => x.Name == "Код").Value;
                                // Only three preference codes are mapped. Any other code leaves
                                // PreferenceId at zero, and the check below then drops the row.
                                if (name.Equals("ТоварыРФ"))
                                {
                                    preferenceLink.PreferenceId = 13;
                                }

                                if (name.Equals("УИС"))
                                {
                                    preferenceLink.PreferenceId = 2;
                                }

                                if (name.Equals("ОООИ"))
                                {
                                    preferenceLink.PreferenceId = 3;
                                }
                            }
                            if (preferenceLink.PreferenceId > 0)
                            {
                                if (!ret.ContainsKey(planId))
                                {
                                    ret.Add(planId, new Dictionary<string, PlanPreferenceCrossLink1c>());
                                }

                                // For a repeated refinement id, the first preference found is
                                // kept.
                                if (!ret[planId].ContainsKey(specPlanId))
                                {
                                    ret[planId].Add(specPlanId, preferenceLink);
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }
        
        /// <summary>
        /// Reads purchase plan positions keyed by lot refinement id. Archived plans, plans marked
        /// for deletion and plans flagged as requests are excluded. An absent element counts as not
        /// set.
        /// </summary>
        public Dictionary<string,PlanPos1c> GetPlanFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            var ret = new Dictionary<string,PlanPos1c>();
            var objectsList = xmlObj.Where( x => 
                                                    {
                                                        if (x.Type == "ДокументСсылка.ПланЗакупок" &&
                                                    x.PravName == "ПланЗакупок")
                                                    {
                                                        if (x.Elements.Find(y => y.Name == "СтатусУточнения") == null ||
                                                             x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный")
                                                        {
                                                            if(x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || 
                                                                x.Elements.Find(y => y.Name == "ПометкаУдаления").Value != "true")
                                                            {
                                                                return x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || 
                                                                    x.Elements.Find(y => y.Name == "ЭтоЗаявка").Value != "true";
                                                            }
                                                        }
                                                    }

                                                    return false;
                                                    }


                                                    ).ToList();
            //учитываем только конечную версию в случае однотипныз планов

            foreach (var objectEl in objectsList)
            {
                var pervDoc = objectEl.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                // When several plans share one primary document, only the version whose change
                // number equals the number of versions minus one is kept. For example, three
                // versions numbered 0, 1 and 2 give a count of 3, so only version 2 is imported.
                // Versions with a missing or blank change number are skipped whenever the primary
                // document is shared.
                int count = objectsList.Count(d => d.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value == pervDoc);
                if (count != 1)
                {
                    if (objectEl.Elements.Find(x => x.Name == "НомерИзменения") == null)
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(objectEl.Elements.Find(x => x.Name == "НомерИзменения").Value))
                    {
                        continue;
                    }

                    if (Convert.ToInt32(objectEl.Elements.Find(x => x.Name == "НомерИзменения").Value) != count - 1)
                    {
                        continue;
                    }
                }
                // Falls back to the time of import when the creation date is missing or blank.
                DateTime creDate = DateTime.Now;
                if (objectEl.Elements.Find(x => x.Name == "ДатаСоздания") != null)
                {
                    if (!string.IsNullOrWhiteSpace(objectEl.Elements.First(x => x.Name == "ДатаСоздания").Value))
                    {
                        creDate = convertDateFrom1c(objectEl.Elements.First(x => x.Name == "ДатаСоздания").Value);
                    }
                }

                // The plan period defaults to the current year when the start year element is
                // absent.
                int charterPeriod = DateTime.Now.Year;
                if (objectEl.Elements.Find(x => x.Name == "ГодНач") != null)
                {
                    charterPeriod = Convert.ToInt32(objectEl.Elements.Find(x => x.Name == "ГодНач").Value);
                }

                var tableParts = objectEl.TablePart.Where(x => x.Name == "Лоты");
                foreach (var tablePart in tableParts)
                {
                    var specPlanId = tablePart.Records.Find(x => x.Name == "ГУИД").Value;
                    if (specPlanId != null)
                    {
                        var plan = new PlanPos1c();
                        // The customer link is resolved by Npp against the whole unfiltered input
                        // list, not just the filtered plans. If no object matches, CustomerId and
                        // PBSId stay unset.
                        var organisationNpp = tablePart.Records.Find(x => x.Name == "ЗаказчикЛот").Link.Npp;
                        var organisationObj = xmlObj.Find(x => x.Npp == organisationNpp);
                        if (organisationObj != null)
                        {
                            var organisationId = organisationObj.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                            // The same 1C organisation is used both as customer and as PBS.
                            plan.CustomerId = plan.PBSId = ServerProxyCommon.Instance.GetOrganisation1c(organisationId);
                        }

                        plan.CreationDate = creDate;
                        plan.PlanPeriodYear = charterPeriod;
                        if (tablePart.Records.Find(x => x.Name == "Наименование") != null)
                        {
                            plan.Name = tablePart.Records.First(x => x.Name == "Наименование").Value;
                        }
                        
                        if (tablePart.Records.Find(x => x.Name == "ОбщаяЦена") != null)
                        {
                            // A blank total price is read as zero, and the same comma conversion
                            // applies as for the other amounts.
                            plan.Summ = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ОбщаяЦена").Value) ? "0" : tablePart.Records.First(x => x.Name == "ОбщаяЦена").Value.Replace('.', ','));
                        }

                        if (tablePart.Records.Find(x => x.Name == "ОбщественноеОбсуждение") != null)
                        {
                            plan.PublicDiscussion = tablePart.Records.First(x => x.Name == "ОбщественноеОбсуждение").Value.Equals("true");
                        }

                        if (tablePart.Records.Find(x => x.Name == "СпособЗакупки") != null)
                        {
                            if (tablePart.Records.First(x => x.Name == "СпособЗакупки").Link.Props.Find(x => x.Name == "{ИмяПредопределенногоЭлемента}") != null)
                            {
                                plan.CompType = GetCompType(tablePart.Records.First(x => x.Name == "СпособЗакупки").Link.Props.First(x => x.Name == "{ИмяПредопределенногоЭлемента}").Value);
                            }
                        }

                        if (tablePart.Records.Find(x => x.Name == "ПериодЗакупки") != null)
                        {
                            if (tablePart.Records.First(x => x.Name == "ПериодЗакупки").Link.Props.Find(x => x.Name == "Наименование") != null)
                            {
                                // Period names are lowercased and trimmed before parsing. The
                                // resulting date may be null.
                                plan.TradeDate = GetDateFromPeriod(tablePart.Records.First(x => x.Name == "ПериодЗакупки").Link.Props.First(x => x.Name == "Наименование").Value.ToLower().Trim());
                            }
                        }

                        if (tablePart.Records.Find(x => x.Name == "ИсполнениеПериод") != null)
                        {
                            if (tablePart.Records.First(x => x.Name == "ИсполнениеПериод").Link.Props.Find(x => x.Name == "Наименование") != null)
                            {
                                plan.EndContract = GetDateFromPeriod(tablePart.Records.First(x => x.Name == "ИсполнениеПериод").Link.Props.First(x => x.Name == "Наименование").Value.ToLower().Trim());
                            }
                        }

                        if (tablePart.Records.Find(x => x.Name == "УсловияОбеспеченияЗаявки") != null)
                        {
                            plan.OrderGuaranteePercentage =
                                Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "УсловияОбеспеченияЗаявки").Value) ? "0" : tablePart.Records.First(x => x.Name == "УсловияОбеспеченияЗаявки").Value.Replace('.', ','));
                        }

                        // The bid guarantee is computed only when both price and percentage are
                        // positive, and it is rounded to two decimals. For example, a price of 1
                        // 000 000 at 5 % gives 50 000.00.
                        if (plan.Summ > 0 && plan.OrderGuaranteePercentage > 0)
                        {
                            plan.OrderGuarantee = Velvotra.Common.MathUtils.Round((plan.Summ * plan.OrderGuaranteePercentage) / 100, 2);
                        }

                        if (tablePart.Records.Find(x => x.Name == "УсловияОбеспеченияКонтракта") != null)
                        {
                            plan.ContractGuaranteePercentage =
                                Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "УсловияОбеспеченияКонтракта").Value) ? "0" : tablePart.Records.First(x => x.Name == "УсловияОбеспеченияКонтракта").Value.Replace('.', ','));
                        }

                        if (plan.Summ > 0 && plan.ContractGuaranteePercentage > 0)
                        {
                            // Same rule as the bid guarantee. For example, a price of 250 000 at
                            // 10 % gives 25 000.00.
                            plan.ContractGuarantee = Velvotra.Common.MathUtils.Round((plan.Summ * plan.ContractGuaranteePercentage) / 100, 2);
                        }

                        if (tablePart.Records.Find(x => x.Name == "РазмерАванса") != null)
                        {
                            plan.PrepaymentPercentage =
                                Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "РазмерАванса").Value) ? "0" : tablePart.Records.First(x => x.Name == "РазмерАванса").Value.Replace('.', ','));
                        }

                        if (plan.Summ > 0 && plan.PrepaymentPercentage > 0)
                        {
                            // The advance follows the same rule. For example, a price of 120 000
                            // at 30 % gives 36 000.00.
                            plan.Prepayment = Velvotra.Common.MathUtils.Round((plan.Summ * plan.PrepaymentPercentage) / 100, 2);
                        }
                           

                        // If several kept plans contain the same lot refinement id, the first
                        // position read wins.
                        if (!ret.ContainsKey(specPlanId))
                        {
                            ret.Add(specPlanId,plan);
                        }
                    }
                }
            }

            return ret;
        }
       

        
    }
}
