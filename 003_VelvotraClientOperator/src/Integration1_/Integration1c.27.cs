using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common;
using Velvotra.Config;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Integration1с;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        /// <summary>
        /// Builds one financing-plan register record for a contract position, plus one КБК
        /// catalogue object per qualifier. The list holds the КБК objects first and the record
        /// last. npp is advanced once per КБК link, once per КОСГУ link and once for the funding
        /// source link; the record itself keeps the value npp had on entry.
        /// </summary>
        public List<x1cObj> CreatePlanPositions(string pppGuid, int PlanNpp, string DogovorGuid, int DogovorNpp, DogovorPos DogPos, List<DogovorQualifier> qualifiers, ref int npp)
        {
            List<x1cObj> list = new List<x1cObj>();
            x1cObj xObj = new x1cObj();
            xObj.Npp = npp.ToString();
            List<x1cProp> list2 = new List<x1cProp>();
            list2.Add(new x1cProp());
            list2.Last().Name = "Договор";
            list2.Last().Type = "СправочникСсылка.Договоры";
            x1cLink x1cLink = new x1cLink();
            x1cLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            x1cLink.Npp = DogovorNpp.ToString();
            list2.Last().Link = x1cLink;
            foreach (DogovorQualifier item in qualifiers)
            {
                list2.Add(new x1cProp());
                list2.Last().Name = "КБК";
                list2.Last().Type = "СправочникСсылка.КБК";
                x1cLink x1cLink2 = new x1cLink();
                string text = string.Empty;
                // Codes for years before 2016 are cut to 17 characters, later ones to 20. A code
                // shorter than the limit is used whole. For example, a 25-character code for 2017
                // becomes its first 20 characters.
                if (item.Year < 2016 && item.Code.Length >= 17)
                {
                    text = item.Code.Substring(0, 17);
                }
                else if (item.Code.Length >= 20)
                {
                    text = item.Code.Substring(0, 20);
                }
                else
                {
                    text = item.Code;
                }
                // An existing КБК guid is reused so the same code always maps to one guid. A new
                // guid is generated and registered only for a non-blank code. A blank code keeps
                // whatever the lookup returned.
                string str = ServerProxyCommon.Instance.GetGuidKBK(text);
                if (string.IsNullOrEmpty(str) && !string.IsNullOrWhiteSpace(text))
                {
                    str = new Tools().randomGuid1c();
                    ServerProxyCommon.Instance.AddKBKCorrelation(str, text);
                }

                x1cLink2.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", str));
                // npp is incremented before createKBK, which does not increment it. The КБК link
                // and the КБК object therefore carry the same number.
                npp++;
                x1cLink2.Npp = npp.ToString();
                list2.Last().Link = x1cLink2;
                if (!string.IsNullOrEmpty(text))
                {
                    list.Add(createKBK(str, text, ref npp));
                }
                else
                {
                    list.Add(createKBK(str, "", ref npp));
                }

                list2.Add(new x1cProp());
                list2.Last().Name = "КОСГУ";
                list2.Last().Type = "СправочникСсылка.КОСГУ";
                x1cLink x1cLink3 = new x1cLink();
                // КОСГУ is the last three characters of the full, untruncated code. A code of
                // exactly three characters or fewer gets an empty КОСГУ code.
                if (!string.IsNullOrEmpty(item.Code) && item.Code.Length > 3)
                {
                    x1cLink3.Props.Add(new x1cProp("Код", "Строка", item.Code.Substring(item.Code.Length - 3, 3)));
                }
                else
                {
                    x1cLink3.Props.Add(new x1cProp("Код", "Строка", ""));
                }

                npp++;
                x1cLink3.Npp = npp.ToString();
                list2.Last().Link = x1cLink3;
            }

            list2.Add(new x1cProp());
            list2.Last().Name = "Регистратор";
            list2.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink x1cLink4 = new x1cLink();
            x1cLink4.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", pppGuid));
            x1cLink4.Props.Add(new x1cProp("Код", "Строка", ""));
            // A missing position date falls back to today's date, with the time dropped. The same
            // fallback is used for Период so the two dates agree.
            x1cLink4.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(DogPos.Date ?? DateTime.Now.Date)));
            x1cLink4.Npp = PlanNpp.ToString();
            list2.Last().Link = x1cLink4;
            list2.Add(new x1cProp());
            list2.Last().Name = "ИсточникСредств";
            list2.Last().Type = "СправочникСсылка.ИсточникиСредств";
            x1cLink x1cLink5 = new x1cLink();
            x1cLink5.Props.Add(new x1cProp("Код", "Строка", "01"));
            npp++;
            x1cLink5.Npp = npp.ToString();
            list2.Last().Link = x1cLink5;
            list2.Add(new x1cProp("Период", "Дата", convertTo1cDate(DogPos.Date ?? DateTime.Now.Date)));
            list2.Add(new x1cProp());
            list2.Last().Name = "СуммаВРублях";
            list2.Last().Type = "Число";
            // decimal.ToString follows the current culture, so a comma separator is switched to a
            // dot. For example, "1234,50" becomes "1234.50".
            list2.Last().Value = DogPos.Summ.ToString().Replace(',', '.');
            list2.Add(new x1cProp("ОКП", "Строка", DogPos.NodeCode));
            list2.Add(new x1cProp("Количество", "Число", DogPos.Quantity.ToString().Replace(',', '.')));
            list2.Add(new x1cProp());
            list2.Last().Name = "СуммаВВалюте";
            list2.Last().Type = "Число";
            // The currency amount is written with the same value as the ruble amount.
            list2.Last().Value = DogPos.Summ.ToString().Replace(',', '.');
            xObj.Elements.AddRange(list2);
            xObj.PravName = "ПланФинансированияОбязательств";
            xObj.Type = "РегистрСведенийЗапись";
            list.Add(xObj);
            return list;
        }

        /// <summary>
        /// Builds one register record from a planning position, preceded by its КБК object.
        /// kbkValue must be at least 17 characters long, because it is cut to its first 17
        /// characters before any other check.
        /// </summary>
        public List<x1cObj> createPlanPosition(string PlanPositionGuid, string pppGuid, int PlanNpp, string DogovorGuid, int DogovorNpp, string kbkValue, PlanningPosition1c pposition, PlanPos1c pp, ref int npp)
        {
            List<x1cObj> list = new List<x1cObj>();
            x1cObj xObj = new x1cObj();
            xObj.Npp = npp.ToString();
            List<x1cProp> list2 = new List<x1cProp>();
            list2.Add(new x1cProp());
            list2.Last().Name = "Договор";
            list2.Last().Type = "СправочникСсылка.Договоры";
            x1cLink x1cLink = new x1cLink();
            x1cLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            x1cLink.Npp = DogovorNpp.ToString();
            list2.Last().Link = x1cLink;
            list2.Add(new x1cProp());
            list2.Last().Name = "КБК";
            list2.Last().Type = "СправочникСсылка.КБК";
            x1cLink x1cLink2 = new x1cLink();
            // Only the first 17 characters identify the КБК here, whatever the year.
            string text = ServerProxyCommon.Instance.GetGuidKBK(kbkValue.Substring(0, 17));
            if (string.IsNullOrEmpty(text))
            {
                text = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.AddKBKCorrelation(text, kbkValue.Substring(0, 17));
            }

            x1cLink2.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", text));
            npp++;
            x1cLink2.Npp = npp.ToString();
            list2.Last().Link = x1cLink2;
            if (!string.IsNullOrEmpty(kbkValue))
            {
                list.Add(createKBK(text, kbkValue.Substring(0, 17), ref npp));
            }
            else
            {
                list.Add(createKBK(text, "", ref npp));
            }

            list2.Add(new x1cProp());
            list2.Last().Name = "КОСГУ";
            list2.Last().Type = "СправочникСсылка.КОСГУ";
            x1cLink x1cLink3 = new x1cLink();
            if (!string.IsNullOrEmpty(kbkValue))
            {
                // КОСГУ is taken from the last three characters of the full kbkValue, not the
                // truncated one.
                x1cLink3.Props.Add(new x1cProp("Код", "Строка", kbkValue.Substring(kbkValue.Length - 3, 3)));
            }
            else
            {
                x1cLink3.Props.Add(new x1cProp("Код", "Строка", ""));
            }

            npp++;
            x1cLink3.Npp = npp.ToString();
            list2.Last().Link = x1cLink3;
            list2.Add(new x1cProp());
            list2.Last().Name = "Регистратор";
            list2.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink x1cLink4 = new x1cLink();
            x1cLink4.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", pppGuid));
            // TradeDate is converted with Convert.ToDateTime, so its text must parse in the
            // current culture.
            x1cLink4.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(Convert.ToDateTime(pp.TradeDate))));
            x1cLink4.Npp = PlanNpp.ToString();
            list2.Last().Link = x1cLink4;
            list2.Add(new x1cProp());
            list2.Last().Name = "ИсточникСредств";
            list2.Last().Type = "СправочникСсылка.ИсточникиСредств";
            x1cLink x1cLink5 = new x1cLink();
            x1cLink5.Props.Add(new x1cProp("Код", "Строка", "01"));
            npp++;
            x1cLink5.Npp = npp.ToString();
            list2.Last().Link = x1cLink5;
            list2.Add(new x1cProp("Период", "Дата", convertTo1cDate(Convert.ToDateTime(pp.TradeDate))));
            list2.Add(new x1cProp());
            list2.Last().Name = "СуммаВРублях";
            list2.Last().Type = "Число";
            list2.Last().Value = pposition.Summ.ToString().Replace(',', '.');
            list2.Add(new x1cProp("ОКП", "Строка", pposition.OkpdCode));
            xObj.Elements.AddRange(list2);
            xObj.PravName = "ПланФинансированияОбязательств";
            xObj.Type = "РегистрСведенийЗапись";
            list.Add(xObj);
            return list;
        }

        /// <summary>
        /// The object and its link both take the caller's current npp, and npp is not advanced
        /// here. The caller must increment it between calls.
        /// </summary>
        public x1cObj createIstSredstv(string IstSredstvGuid, string IstSredstvValue, ref int npp)
        {
            x1cObj x1cObj = new x1cObj();
            x1cObj.Npp = npp.ToString();
            List<x1cProp> list = new List<x1cProp>();
            x1cLink x1cLink = new x1cLink();
            x1cLink.Npp = npp.ToString();
            x1cLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", IstSredstvGuid));
            list.Add(new x1cProp());
            list.Last().Name = "Наименование";
            list.Last().Type = "Строка";
            list.Last().Value = IstSredstvValue;
            x1cObj.Elements.AddRange(list);
            x1cObj.Link = x1cLink;
            x1cObj.PravName = "ИсточникиСредств";
            return x1cObj;
        }

        /// <summary>
        /// The link and the object share the current npp value. Родитель is sent empty, so the
        /// entry sits at the top level of the catalogue.
        /// </summary>
        public x1cObj createKBK(string kbkGuid, string kbkValue, ref int npp)
        {
            x1cObj x1cObj = new x1cObj();
            x1cObj.Npp = npp.ToString();
            List<x1cProp> list = new List<x1cProp>();
            x1cLink x1cLink = new x1cLink();
            x1cLink.Npp = npp.ToString();
            x1cLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));
            list.Add(new x1cProp());
            list.Last().Name = "Наименование";
            list.Last().Type = "Строка";
            list.Last().Value = kbkValue;
            list.Add(new x1cProp());
            list.Last().Name = "Родитель";
            list.Last().Type = "СправочникСсылка.КБК";
            list.Last().Value = "";
            x1cObj.Elements.AddRange(list);
            x1cObj.Link = x1cLink;
            x1cObj.PravName = "КБК";
            return x1cObj;
        }

        /// <summary>
        /// The plan document is marked as approved and carries an empty number. A missing date
        /// becomes today's date.
        /// </summary>
        public x1cObj createPlan(string PlanGuid, DateTime? date, string DogovorGuid, string DogovorNpp, ref int npp)
        {
            x1cObj x1cObj = new x1cObj();
            x1cObj.Npp = npp.ToString();
            List<x1cProp> list = new List<x1cProp>();
            x1cLink x1cLink = new x1cLink();
            x1cLink.Npp = npp.ToString();
            x1cLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", PlanGuid));
            x1cLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(date ?? DateTime.Now.Date)));
            x1cLink.Props.Add(new x1cProp("Номер", "Строка", ""));
            list.Add(new x1cProp());
            list.Last().Name = "Договор";
            list.Last().Type = "СправочникСсылка.Договоры";
            x1cLink x1cLink2 = new x1cLink();
            x1cLink2.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            x1cLink2.Npp = DogovorNpp.ToString();
            list.Last().Link = x1cLink2;
            list.Add(new x1cProp("Утвержден", "Булево", "true"));
            x1cObj.Elements.AddRange(list);
            x1cObj.Link = x1cLink;
            x1cObj.PravName = "ПланФинансированияОбязательства";
            x1cObj.Type = "ДокументСсылка";
            return x1cObj;
        }

        /// <summary>
        /// Builds an accepted budgetary commitment document with a breakdown table by КБК and
        /// КОСГУ. npp is incremented before use, so the document never reuses the number the caller
        /// last assigned. Each of the operation kind, account and КОСГУ links also takes a fresh
        /// number.
        /// </summary>
        public List<x1cObj> CreateBudgetaryCommitments(string guid, DateTime? date, int dogovorId, string dogovorGuid, string dogovorNpp, string planGuid, string planNpp, List<x1cObj> kbkObjs, x1cLink contAgentLink, x1cLink organisationLink, ref int npp)
        {
            List<x1cObj> list = new List<x1cObj>();

            x1cObj x1cObj = new x1cObj();
            npp++;
            x1cObj.Npp = npp.ToString();
            List<x1cProp> list2 = new List<x1cProp>();
            x1cLink x1cLink = new x1cLink();
            x1cLink.Npp = npp.ToString();
            x1cLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", guid));
            x1cLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(date ?? DateTime.Now.Date)));
            x1cLink.Props.Add(new x1cProp("Номер", "Строка", ""));
            list2.Add(new x1cProp());
            list2.Last().Name = "ВидОперации";
            list2.Last().Type = "СправочникСсылка.ВидыОпераций";
            x1cLink x1cLink2 = new x1cLink();
            // The operation kind is referenced by its predefined element name rather than by a
            // guid.
            x1cLink2.Props.Add(new x1cProp("{ИмяПредопределенногоЭлемента}", "Строка", "ПринятоеБюджетноеОбязательство_ЗаСчетЛБО"));
            npp++;
            x1cLink2.Npp = npp.ToString();
            list2.Last().Link = x1cLink2;
            list2.Add(new x1cProp());
            list2.Last().Name = "ЛицевойСчет";
            list2.Last().Type = "СправочникСсылка.ЛицевыеСчета";
            x1cLink x1cLink3 = new x1cLink();
            // The account is matched by its name "Бюджет".
            x1cLink3.Props.Add(new x1cProp("Наименование", "Строка", "Бюджет"));
            npp++;
            x1cLink3.Npp = npp.ToString();
            list2.Last().Link = x1cLink3;
            list2.Add(new x1cProp());
            list2.Last().Name = "Договор";
            list2.Last().Type = "СправочникСсылка.Договоры";
            x1cLink x1cLink4 = new x1cLink();
            x1cLink4.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", dogovorGuid));
            x1cLink4.Npp = dogovorNpp.ToString();
            list2.Last().Link = x1cLink4;
            list2.Add(new x1cProp("ПометкаУдаления", "Булево", "false"));
            list2.Add(new x1cProp("Проведен", "Булево", "true"));
            list2.Add(new x1cProp());
            list2.Last().Name = "ПланФинансирования";
            list2.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink x1cLink5 = new x1cLink();
            x1cLink5.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", planGuid));
            x1cLink5.Npp = planNpp.ToString();
            list2.Last().Link = x1cLink5;
            list2.Add(new x1cProp());
            list2.Last().Name = "Контрагент";
            list2.Last().Type = "СправочникСсылка.Контрагенты";
            list2.Last().Link = contAgentLink;
            list2.Add(new x1cProp());
            list2.Last().Name = "Учреждение";
            list2.Last().Type = "СправочникСсылка.Организации";
            list2.Last().Link = organisationLink;

            // Qualifiers are read from the server for dogovorId, not passed in. They should be the
            // same set that produced kbkObjs, or КБК rows will lack links.
            var qualifiers = ServerProxyCommon.Instance.GetDogovorQualifiers1c(dogovorId).ToList();

            List<x1cProp> xListProps = new List<x1cProp>();
            foreach (var qualifier in qualifiers)
            {
                xListProps.Add(new x1cProp());
                xListProps.Last().Name = "КБК";
                xListProps.Last().Type = "СправочникСсылка.КБК";
                string qualifierCode = qualifier.Code;
                // Applies the same truncation rule as CreatePlanPositions, so codes match the
                // names of the КБК objects built there.
                if (qualifier.Year < 2016 && qualifier.Code.Length >= 17)
                {
                    qualifierCode = qualifier.Code.Substring(0, 17);
                }
                else if (qualifier.Code.Length >= 20)
                {
                    qualifierCode = qualifier.Code.Substring(0, 20);
                }

                // The КБК object is found by comparing its Наименование with the truncated code.
                // Only the first match is used. With no match the КБК row is written without a
                // link.
                x1cLink link = kbkObjs.Where(k => k.Elements.Count(e => e.Name == "Наименование" && e.Value == qualifierCode) > 0 && k.Link != null).Select(k => k.Link)
                    .FirstOrDefault();
                if (link != null)
                {
                    xListProps.Last().Link = link;
                }

                // Unlike CreatePlanPositions, a code of exactly three characters is accepted here
                // as a КОСГУ code.
                if (qualifier.Code.Length >= 3)
                {
                    npp++;
                    xListProps.Add(new x1cProp());
                    xListProps.Last().Name = "КОСГУ";
                    xListProps.Last().Type = "СправочникСсылка.КОСГУ";
                    x1cLink link1 = new x1cLink();
                    link1.Props.Add(new x1cProp("Код", "Строка", qualifier.Code.Substring(qualifier.Code.Length - 3, 3)));
                    link1.Npp = npp.ToString();
                    xListProps.Last().Link = link1;
                }

                // Years are placed relative to the current calendar year: the current year, then
                // the first, second and third planned years. A qualifier outside that four-year
                // window adds no amount row. Its КБК and КОСГУ rows are still added.
                if (qualifier.Year == DateTime.Now.Year)
                {
                    xListProps.Add(new x1cProp("СуммаНаТекущийГод", "Число", qualifier.Summ.ToString().Replace(',', '.')));
                }
                else if (qualifier.Year == DateTime.Now.Year + 1)
                {
                    xListProps.Add(new x1cProp("СуммаНаПервыйПлановыйГод", "Число", qualifier.Summ.ToString().Replace(',', '.')));
                }
                else if (qualifier.Year == DateTime.Now.Year + 2)
                {
                    xListProps.Add(new x1cProp("СуммаНаВторойПлановыйГод", "Число", qualifier.Summ.ToString().Replace(',', '.')));
                }
                else if (qualifier.Year == DateTime.Now.Year + 3)
                {
                    xListProps.Add(new x1cProp("СуммаНаТретийПлановыйГод", "Число", qualifier.Summ.ToString().Replace(',', '.')));
                }
            }

            decimal summ;

            // Header totals are sums over all qualifiers of a year. For example, 100 and 50 in the
            // current year give 150. A total of zero or less is left out of the header.
            summ = qualifiers.Where(q => q.Year == DateTime.Now.Year).Sum(q => q.Summ);
            if (summ > 0)
            {
                list2.Add(new x1cProp("СуммаНаТекущийГод", "Число", summ.ToString().Replace(',', '.')));
            }

            summ = qualifiers.Where(q => q.Year == DateTime.Now.Year + 1).Sum(q => q.Summ);
            if (summ > 0)
            {
                list2.Add(new x1cProp("СуммаНаПервыйПлановыйГод", "Число", summ.ToString().Replace(',', '.')));
            }

            summ = qualifiers.Where(q => q.Year == DateTime.Now.Year + 2).Sum(q => q.Summ);
            if (summ > 0)
            {
                list2.Add(new x1cProp("СуммаНаВторойПлановыйГод", "Число", summ.ToString().Replace(',', '.')));
            }

            summ = qualifiers.Where(q => q.Year == DateTime.Now.Year + 3).Sum(q => q.Summ);
            if (summ > 0)
            {
                list2.Add(new x1cProp("СуммаНаТретийПлановыйГод", "Число", summ.ToString().Replace(',', '.')));
            }

            // The breakdown table holds the КБК, КОСГУ and amount rows in qualifier order.
            x1cTablePart tablePart = new x1cTablePart("РасшифровкаОбязательства", xListProps);
            x1cObj.Elements.AddRange(list2);
            x1cObj.TablePart = new List<x1cTablePart>();
            x1cObj.TablePart.Add(tablePart);
            x1cObj.Link = x1cLink;
            x1cObj.PravName = "ПринятоеБюджетноеОбязательство";
            x1cObj.Type = "ДокументСсылка";
            list.Add(x1cObj);
            return list;
        }

        /// <summary>
        /// Creates a counterparty group. The link number comes from contrParentAgentNpp, while the
        /// object number comes from the counter, so the two may differ. npp is not advanced here.
        /// </summary>
        public x1cObj createObjContagentParent(string contrParentAgentNpp, string contrParentAgentGuid, ref int npp)
        {
            x1cObj x1cObj = new x1cObj();
            x1cObj.Npp = npp.ToString();
            List<x1cProp> list = new List<x1cProp>();
            x1cLink x1cLink = new x1cLink();
            x1cLink.Npp = contrParentAgentNpp;
            x1cLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", contrParentAgentGuid));
            // ЭтоГруппа marks the entry as a group rather than a counterparty. Its empty Родитель
            // puts the group at the top level.
            x1cLink.Props.Add(new x1cProp("ЭтоГруппа", "Булево", "true"));
            list.Add(new x1cProp());
            list.Last().Name = "Родитель";
            list.Last().Type = "СправочникСсылка.Контрагенты";
            list.Last().Value = "";
            list.Add(new x1cProp());
            list.Last().Name = "ПометкаУдаления";
            list.Last().Type = "Булево";
            list.Last().Value = "false";
            x1cObj.Elements.AddRange(list);
            x1cObj.Link = x1cLink;
            x1cObj.PravName = "Контрагенты";
            return x1cObj;
        }
    }
}
