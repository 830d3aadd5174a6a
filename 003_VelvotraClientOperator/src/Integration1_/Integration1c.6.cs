using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        /// <summary>
        /// Процесс преобразования из xml1c в класс DogovorData
        /// </summary>
        /// <param name="xmlObj">Преобразованный xml из 1с</param>
        /// <param name="dogovors">Список договоров из которых берем уникальный идентификатор из 1с</param>
        /// <returns>Словарь, ключом которого, является идентификатор договора из 1с, значением является класс DogovorData</returns>
        public Dictionary<string, DogovorData> GetDogovorDataFrom1cXmlObj(List<x1cObj> xmlObj, ref Dictionary<string, Dogovor> dogovors)
        {
            // Keyed by the 1C contract identifier; only contracts with an identifier and plan
            // records appear.
            var result = new Dictionary<string, DogovorData>();

            // Holds the plan documents left after duplicates of one contract are dropped.
            var clearObj = new List<x1cObj>();

            // Грохаем дубли документов одного договора
            foreach (var dogovor in xmlObj.Where(x => x.Type == @"ДокументСсылка.ПланФинансированияОбязательства" && x.PravName == "ПланФинансированияОбязательства"))
            {
                var nomer = dogovor.Link.Props.Find(x => x.Name == "Номер").Value;
                var dogovorGuid1c = dogovor.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                var flag = false;
                // clearObj holds at most one document per contract identifier, so the scan is
                // linear per document and quadratic overall.
                for (var index = 0; index < clearObj.Count; index++)
                {
                    if (clearObj[index].Elements.Find(x => x.Name == "Договор").Link.Props.Find(y => y.Name == "{УникальныйИдентификатор}").Value == dogovorGuid1c)
                    {
                        // Номер is parsed as Int32, so a non-numeric number throws
                        // FormatException. The document with the higher number replaces the stored
                        // one, so clearObj keeps only the newest plan per contract.
                        if (Convert.ToInt32(clearObj[index].Link.Props.Find(y => y.Name == "Номер").Value) < Convert.ToInt32(nomer))
                        {
                            clearObj[index] = dogovor;
                        }
                        flag = true;
                    }
                }
                // A contract seen for the first time is added as is; later documents for it can
                // only replace it, never add a second entry.
                if (!flag)
                {
                    clearObj.Add(dogovor);
                }
            }

            foreach (var obj in clearObj)
            {
                // Класс куда будем писать
                var data = new DogovorData();
                // Проверяем что у договора есть идентификатор
                if (obj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                {
                    // An empty identifier is skipped as well as a missing one, so no empty key
                    // enters the result.
                    if (!string.IsNullOrEmpty(obj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x=>x.Name== "{УникальныйИдентификатор}").Value))
                    {
                        // Получение идентификатора 1с договора
                        var dogovorId1C = obj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                        // Only documents with at least one plan record reach the result. A
                        // contract without plan records is left out entirely.
                        if (obj.RecordsSet.Find(x => x.Name == "ПланФинансированияОбязательств") != null)
                        {
                            foreach (var planfin in obj.RecordsSet.FindAll(x => x.Name == "ПланФинансированияОбязательств"))
                            {
                                // Элементы из ПланФинансированияОбязательств - учетная
                                obj.Elements = planfin.Records;
                                var reestrNpp = obj.Elements.First(x => x.Name == "Регистратор").Link.Npp;
                                var rObj = xmlObj.First(x => x.Npp == reestrNpp);
                                if (!string.IsNullOrEmpty(reestrNpp))
                                {
                                    // Айдишник плана
                                    var planId = rObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                                    // Если КВД Бюджет - выбираем КБК, иначе - анализируем разделы сметы, прикрепленные к договору - ФИ01122
                                    var isBudget = (obj.Elements.Find(x => x.Name == "КВД") == null ? "" : obj.Elements.Find(x => x.Name == "КВД").Value) == @"Бюджет";
                                    // Сложим наименование и код по данному КБК в этот
                                    var kbkNpp = string.Empty;  // Айдишник КБК
                                    var kbkFullName = string.Empty;  // Обозначение КБК
                                    // Without a КБК element, the qualifier gets an empty name and
                                    // no server correlation is made.
                                    if (obj.Elements.Find(x => x.Name == "КБК") != null)
                                    {
                                        kbkNpp = obj.Elements.First(x => x.Name == "КБК").Link.Npp;
                                        var kbkObj = xmlObj.First(x => x.Npp == kbkNpp);
                                        var kbkGuid = kbkObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

                                        kbkFullName = kbkObj.Elements.Find(x => x.Name == "Наименование") != null
                                            ? kbkObj.Elements.First(x => x.Name == "Наименование").Value
                                            : kbkObj.Link.Props.First(x => x.Name == "Наименование").Value;

                                        // Теперь возьмем КОСГУ

                                        var kosguNpp = obj.Elements.First(x => x.Name == "КОСГУ").Link.Npp;
                                        var kosguObj = xmlObj.First(x => x.Npp == kosguNpp);
                                        // kosguGuid is read from the KBK object's link properties.
                                        var kosguGuid = kbkObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                                        var kosguName = string.Empty; // КОСГУ

                                        if (kosguObj.Elements.Find(x => x.Name == "Наименование") != null)
                                        {
                                            kosguName = kosguObj.Elements.First(x => x.Name == "Наименование").Value;
                                        }
                                        else
                                        {
                                            // Without a Наименование element, the KOSGU code from
                                            // the link properties stands in for the name.
                                            kosguName = kosguObj.Link.Props.First(x => x.Name == "Код").Value;
                                        }

                                        // The KBK name and the KOSGU name are joined with no
                                        // separator, and this combined string is the key used for
                                        // the server correlation below.
                                        kbkFullName += kosguName;

                                        // Гуиды КБК
                                        if (string.IsNullOrEmpty(ServerProxyCommon.Instance.GetGuidKBK(kbkFullName)))
                                        {
                                            // A correlation is created only when the server
                                            // returns no guid for the combined name, so repeated
                                            // imports do not add it again.
                                            ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, kbkFullName);
                                        }
                                    }

                                    // Квалификаторы
                                    var qualifier = new DogovorQualifier(-1, kbkFullName);

                                    // Элементы
                                    var pos = new DogovorPos(-1, -1, false);
                                    // An empty ОКП code skips the server lookup and leaves NodeId
                                    // at its default.
                                    pos.NodeCode = obj.Elements.Find(x => x.Name == "ОКП") == null ? "" : obj.Elements.Find(x => x.Name == "ОКП").Value;
                                    if (!string.IsNullOrEmpty(pos.NodeCode))
                                    {
                                        pos.NodeId = ServerProxyCommon.Instance.GetOkpdNodeId1c(pos.NodeCode);
                                    }

                                    // The dot is replaced with a comma before Convert.ToDecimal,
                                    // which parses with the current culture. "1234.50" becomes
                                    // "1234,50", which reads as 1234.50 only under a culture whose
                                    // decimal separator is a comma. An empty value becomes 0; a
                                    // missing СуммаВРублях element makes First throw.
                                    pos.Summ = Convert.ToDecimal(obj.Elements.First(x => x.Name == "СуммаВРублях").Value == string.Empty ? "0" : obj.Elements.First(x => x.Name == "СуммаВРублях").Value.Replace('.', ','));
                                    pos.Quantity = Convert.ToDecimal(obj.Elements.First(x => x.Name == "Количество").Value == string.Empty ? "0" : obj.Elements.First(x => x.Name == "Количество").Value.Replace('.', ','));
                                    pos.NamePos = obj.Elements.Find(x => x.Name == "Наименование") == null ? "" : obj.Elements.Find(x => x.Name == "Наименование").Value;
                                    var dateBeg = obj.Link.Props.Find(x => x.Name == "Дата") == null ? "" : obj.Link.Props.Find(x => x.Name == "Дата").Value;
                                    // СрокИсполненияИСуммаДоговоров must exist here, because Find
                                    // returning null would throw on .Records. An absent
                                    // СрокИсполнения gives an empty end date.
                                    var dateEnd = obj.RecordsSet
                                        .Find(x => x.Name == "СрокИсполненияИСуммаДоговоров")
                                        .Records.Find(y => y.Name == "СрокИсполнения") == null
                                        ? ""
                                        : obj.RecordsSet.Find(x => x.Name == "СрокИсполненияИСуммаДоговоров")
                                            .Records.Find(y => y.Name == "СрокИсполнения").Value;
                                    // The unit code is always taken from the first
                                    // ПланФинансированияОбязательств record set, whichever planfin
                                    // the loop is on. An empty code leaves pos.EnumCode at its
                                    // default.
                                    var enumCode = obj.RecordsSet.Find(x => x.Name == "ПланФинансированияОбязательств").Records.Find(y => y.Name == "ЕдиницаИзмерения").Link.Props.Find(x => x.Name == "Код") == null
                                        ? ""
                                        : obj.RecordsSet.Find(x => x.Name == "ПланФинансированияОбязательств").Records.Find(y => y.Name == "ЕдиницаИзмерения").Link.Props.Find(x => x.Name == "Код").Value;
                                    if (!string.IsNullOrEmpty(enumCode))
                                    {
                                        pos.EnumCode = enumCode;
                                    }
                                    data.DogovorQualifiers.Add(qualifier);
                                    data.DogovorPos.Add(pos);

                                    // Dates are written into the caller's Dogovor objects for the
                                    // matching 1C identifier. With several plan records, the last
                                    // record's dates remain.
                                    foreach (var numbers in dogovors)
                                    {
                                        if (numbers.Key == dogovorId1C)
                                        {
                                            numbers.Value.DateBegin = convertDateFrom1c(dateBeg);
                                            numbers.Value.DateEnd = convertDateFrom1c(dateEnd);
                                        }
                                    }
                                } // Закончили использование 1-го квалификатора и 1-ой записи
                            }
                            if (obj.RecordsSet.Find(x => x.Name == "СрокИсполненияИСуммаДоговоров") != null)
                            {
                                // Elements is switched to the term-and-sum record, and every
                                // qualifier of the contract gets the same sum from it.
                                obj.Elements = obj.RecordsSet.Find(x => x.Name == "СрокИсполненияИСуммаДоговоров").Records;

                                // Сопоставим сумму с квалификатором
                                data.DogovorQualifiers.ForEach(x =>
                                {
                                    x.Summ = Convert.ToDecimal(obj.Elements.First(y => y.Name == "СуммаВРублях").Value == string.Empty ? "0" : obj.Elements.First(u => u.Name == "СуммаВРублях").Value.Replace('.', ','));

                                });

                            }

                            // Add throws on a duplicate key, but the deduplication above leaves
                            // one document per contract identifier, so each key arrives once.
                            result.Add(dogovorId1C, data);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Преобразует xml в список структур договоров
        /// </summary>
        /// <param name="xmlObj">Преобразованный xml из 1с</param>
        /// <returns>Словарь, ключом которого является идентификатор договора 1с, значением является структура договора</returns>
        public Dictionary<string, ContractData> GetContractDataFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            // Keyed by the 1C contract identifier; only contracts known to the server appear.
            var result = new Dictionary<string, ContractData>();

            // Only plan documents not marked for deletion are taken; the mark counts only when its
            // value is exactly "true".
            foreach (var obj in xmlObj.Where(x => x.Type == @"ДокументСсылка.ПланФинансированияОбязательства" && x.PravName == "ПланФинансированияОбязательства" && (x.Elements.Find(y=>y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true")))
            {
                var contract = new ContractData();

                // Проверяем что договор имеет идентификатор
                if (obj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                {
                    // Проверяем что у договора есть идентификатор
                    if (!string.IsNullOrEmpty(obj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(y => y.Name == "{УникальныйИдентификатор}").Value))
                    {
                        // Получение идентификатора 1с договора
                        var contractId1C = obj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;

                        // Смотрим, есть ли такой договор у нас в системе, чтобы не грузить лишние данные
                        if (ServerProxyCommon.Instance.HasGuidContract(contractId1C))
                        {
                            if (obj.RecordsSet.Find(x => x.Name == "ПланФинансированияОбязательств") != null)
                            {
                                foreach (var planfin in obj.RecordsSet.FindAll(x => x.Name == "ПланФинансированияОбязательств"))
                                {
                                    var contractPos = new ContractPos();

                                    // Элементы из ПланФинансированияОбязательств - учетная
                                    obj.Elements = planfin.Records;
                                    var reestrNpp = obj.Elements.First(x => x.Name == "Регистратор").Link.Npp;
                                    var rObj = xmlObj.First(x => x.Npp == reestrNpp);
                                    if (!string.IsNullOrEmpty(reestrNpp))
                                    {
                                        // Айдишник плана
                                        var planId = rObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                                        // Классификаторы
                                        var qualifier = new ContractQualifier();
                                        // Сложим наименование и код по данному КБК в этот
                                        var kbkNpp = string.Empty;  // Айдишник КБК
                                        // Without a КБК element, the qualifier code stays unset.
                                        if (obj.Elements.Find(x => x.Name == "КБК") != null)
                                        {
                                            kbkNpp = obj.Elements.First(x => x.Name == "КБК").Link.Npp;
                                            var kbObj = xmlObj.First(x => x.Npp == kbkNpp);
                                            var kbkGuid = kbObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

                                            var kbkFullName = string.Empty;

                                            // Without a Наименование element, the name from the
                                            // link properties is used.
                                            if (kbObj.Elements.Find(x => x.Name == "Наименование") != null)
                                            {
                                                kbkFullName = kbObj.Elements.First(x => x.Name == "Наименование").Value;
                                            }
                                            else
                                            {
                                                kbkFullName = kbObj.Link.Props.First(x => x.Name == "Наименование").Value;
                                            }

                                            if (string.IsNullOrEmpty(ServerProxyCommon.Instance.GetGuidKBK(kbkFullName)))
                                            {
                                                // The correlation is keyed on the KBK name alone,
                                                // before KOSGU is appended. The qualifier code
                                                // below, however, carries both names.
                                                ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, kbkFullName);
                                            }

                                            // Теперь возьмем КОСГУ

                                            var kosguNpp = obj.Elements.First(x => x.Name == "КОСГУ").Link.Npp;
                                            var kosguObj = xmlObj.First(x => x.Npp == kosguNpp);
                                            // kosguGuid is read from the KBK object's link
                                            // properties.
                                            var kosguGuid = kbObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

                                            var kosguName = string.Empty; // КОСГУ

                                            if (kosguObj.Elements.Find(x => x.Name == "Наименование") != null)
                                            {
                                                kosguName = kosguObj.Elements.First(x => x.Name == "Наименование").Value;
                                            }
                                            else
                                            {
                                                kosguName = kosguObj.Link.Props.First(x => x.Name == "Код").Value;
                                            }

                                            kbkFullName += kosguName;

                                            qualifier.Code = kbkFullName;
                                        }

                                        // В разных конфигурациях есть поле "период плана", "planfin.Элементы-->ПериодПлана"
                                        // При этом ссылка в него то есть, то нет
                                        if (obj.Elements.Find(x => x.Name == "ПериодПлана") != null)
                                        {
                                            if (obj.Elements.First(x => x.Name == "ПериодПлана").Link.Props.Find(y => y.Name == "Наименование") != null)
                                            {
                                                // The year is set only when the period name parses
                                                // to a date; otherwise qualifier.Year keeps its
                                                // default.
                                                var year = GetDateFromPeriod(obj.Elements.First(x => x.Name == "ПериодПлана").Link.Props.First(y => y.Name == "Наименование").Value)?.Year;
                                                if (year != null)
                                                {
                                                    qualifier.Year = year.Value;
                                                }
                                            }
                                        }
                                        // Элементы

                                        contractPos.NodeCode = obj.Elements.Find(x => x.Name == "ОКП") == null ? "" : obj.Elements.Find(x => x.Name == "ОКП").Value;
                                        if (!string.IsNullOrEmpty(contractPos.NodeCode))
                                        {
                                            contractPos.NodeId = ServerProxyCommon.Instance.GetOkpdNodeId1c(contractPos.NodeCode);
                                        }

                                        // The unit code always comes from the first plan record
                                        // set, not from the current planfin.
                                        var enumCode = obj.RecordsSet.Find(x => x.Name == "ПланФинансированияОбязательств").Records.Find(y => y.Name == "ЕдиницаИзмерения").Link.Props.Find(x => x.Name == "Код") == null
                                            ? ""
                                            : obj.RecordsSet.Find(x => x.Name == "ПланФинансированияОбязательств").Records.Find(y => y.Name == "ЕдиницаИзмерения").Link.Props.Find(x => x.Name == "Код").Value;
                                        if (!string.IsNullOrEmpty(enumCode))
                                        {
                                            contractPos.EnumCode = enumCode;
                                        }

                                        // The dot becomes a comma before a culture-dependent
                                        // parse, and an empty value counts as 0.
                                        contractPos.Summ = Convert.ToDecimal(obj.Elements.First(x => x.Name == "СуммаВРублях").Value == string.Empty ? "0" : obj.Elements.First(x => x.Name == "СуммаВРублях").Value.Replace('.', ','));
                                        contractPos.Quantity = Convert.ToDecimal(obj.Elements.First(x => x.Name == "Количество").Value == string.Empty ? "0" : obj.Elements.First(x => x.Name == "Количество").Value.Replace('.', ','));
                                        // The maximum price is the sum per unit, rounded to 2
                                        // places: 1000 over 3 units gives 333.33. With zero
                                        // quantity, the whole sum is used as the price instead of
                                        // dividing by zero.
                                        contractPos.MaxPrice =  contractPos.Quantity != 0 ? MathUtils.Round(contractPos.Summ / contractPos.Quantity, 2) : contractPos.Summ;
                                        contractPos.NamePos = obj.Elements.Find(x => x.Name == "Наименование") == null ? "" : obj.Elements.Find(x => x.Name == "Наименование").Value;
                                        // Position and qualifier are marked changed so the new
                                        // objects are treated as modified.
                                        contractPos.SetChanged();
                                        qualifier.SetChanged();

                                        contract.ContractQualifiers.Add(qualifier);
                                        contract.ContractPos.Add(contractPos);
                                    } // Закончили использование 1-го квалификатора и 1-ой записи
                                }
                                if (obj.RecordsSet.Find(x => x.Name == "СрокИсполненияИСуммаДоговоров") != null)
                                {
                                    // Every qualifier of the contract receives the same sum from
                                    // the term-and-sum record, overwriting nothing else.
                                    obj.Elements = obj.RecordsSet.Find(x => x.Name == "СрокИсполненияИСуммаДоговоров").Records;

                                    // Сопоставим сумму с квалификатором
                                    contract.ContractQualifiers.ForEach(x =>
                                    {
                                        x.Summ = Convert.ToDecimal(obj.Elements.First(y => y.Name == "СуммаВРублях").Value == string.Empty ? "0" : obj.Elements.First(u => u.Name == "СуммаВРублях").Value.Replace('.', ','));

                                    });

                                }
                                // The first document kept for a contract wins. Later documents for
                                // the same contract are built but dropped, with no comparison by
                                // number here.
                                if (!result.ContainsKey(contractId1C))
                                {
                                    result.Add(contractId1C, contract);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
