using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Client.Operator.Integration1с;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Data;
using System.IO;
using System.Xml.Linq;
using Velvotra.Common;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        /// <summary>
        /// Builds contracts from exported contract objects, keyed by their unique identifier, and
        /// saves any whose identifier has no correlation on the server yet. Only contracts with
        /// both a resolved supplier and customer (ids above zero) are returned or saved.
        /// </summary>
        public Dictionary<string, Contract> GetContractFrom1cContractXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, Contract> retVal = new Dictionary<string,Contract>();

            // Only contract documents are read here; supplier and purchase objects are looked up
            // from the same list by their Npp reference.
            foreach (x1cObj liXmlElem in xmlObj.Where(x => x.Type == "ДокументСсылка.Контракт" && x.PravName == "Контракт"))
            {
                // First throws if a contract link has no unique identifier property, which aborts
                // the whole import.
                string liGuid = liXmlElem.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

                Contract li = new Contract();

                if (!String.IsNullOrWhiteSpace(liGuid))
                {
                    // Resolving the supplier may create or correlate a supplier record on the
                    // server, even if this contract is later skipped for lacking a customer.
                    string contrAgentNpp = liXmlElem.Elements.First(x => x.Name == "Поставщик").Link.Npp;
                    if (!String.IsNullOrWhiteSpace(contrAgentNpp))
                    {
                        // The referenced supplier object must be present in the same export; First
                        // throws otherwise.
                        var contrAgent = xmlObj.First(x => x.Npp == contrAgentNpp);
                        li.CandidateId = GetCandidateFrom1cXmlObj(contrAgent);
                    }

                    if (liXmlElem.Elements.Find(x => x.Name == "Заказчик") != null)
                    {
                        if (liXmlElem.Elements.First(x => x.Name == "Заказчик").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                        {
                            string liCustomerGuid = liXmlElem.Elements.First(x => x.Name == "Заказчик").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                            li.CustomerId = ServerProxyCommon.Instance.GetOrganisation1c(liCustomerGuid);
                        }
                    }

                    // A contract is kept only when both supplier and customer resolved to positive
                    // ids; otherwise every field below stays unset and it is dropped.
                    if (li.CandidateId != null 
                                        && li.CustomerId != null 
                                        && li.CandidateId > 0 
                                        && li.CustomerId > 0)
                    {
                        if (liXmlElem.Link.Props.Find(x => x.Name == "Номер") != null)
                        {
                            li.ContractNumer = liXmlElem.Link.Props.First(x => x.Name == "Номер").Value;
                        }


                        if (liXmlElem.Elements.Find(x => x.Name == "Закупка") != null)
                        {
                            if (liXmlElem.Elements.First(x => x.Name == "Закупка").Link.Props.Find(x => x.Name == "НомерИзвещения") != null)
                            {
                                li.NumIzv = liXmlElem.Elements.First(x => x.Name == "Закупка").Link.Props.First(x => x.Name == "НомерИзвещения").Value;
                            }
                        }

                        // The competition is looked up by notice number, and the lot only when
                        // that lookup returns a positive id.
                        if (!String.IsNullOrWhiteSpace(li.NumIzv))
                        {
                            li.CompId = ServerProxyCommon.Instance.GetCompIdByNumIzv1c(li.NumIzv);
                        }

                        if (li.CompId != null && li.CompId > 0)
                        {
                            li.LotId = ServerProxyCommon.Instance.GetLotIdByCompId1c((int)li.CompId);
                        }


                        if (liXmlElem.Elements.Find(x => x.Name == "Закупка") != null)
                        {
                            string liCompNpp = liXmlElem.Elements.First(x => x.Name == "Закупка").Link.Npp;
                            if (!String.IsNullOrWhiteSpace(liCompNpp))
                            {
                                var comp = xmlObj.First(x => x.Npp == liCompNpp);
                                if (comp.Elements.Find(x => x.Name == "ТипДокумента") != null)
                                {
                                    if (comp.Elements.First(x => x.Name == "ТипДокумента").Link.Props.Find(x => x.Name == "{ИмяПредопределенногоЭлемента}") != null)
                                    {
                                        // An unrecognised document type gives -1 rather than null.
                                        li.CompetitionType = GetCompType(comp.Elements.First(x => x.Name == "ТипДокумента").Link.Props.First(x => x.Name == "{ИмяПредопределенногоЭлемента}").Value) ?? -1;
                                    }
                                }
                            }
                        }
                    
                        if (liXmlElem.Elements.Find(x => x.Name == "ДатаЗаключенияКонтракта") != null)
                        {
                            if (!String.IsNullOrWhiteSpace(liXmlElem.Elements.First(x => x.Name == "ДатаЗаключенияКонтракта").Value))
                            {
                                li.ContractDate = convertDateFrom1c(liXmlElem.Elements.First(x => x.Name == "ДатаЗаключенияКонтракта").Value);
                            }
                        }

                        if (liXmlElem.Elements.Find(x => x.Name == "ДатаИсполненияПоКонтракту") != null)
                        {
                            if (!String.IsNullOrWhiteSpace(liXmlElem.Elements.First(x => x.Name == "ДатаИсполненияПоКонтракту").Value))
                            {
                                li.DateEnd = convertDateFrom1c(liXmlElem.Elements.First(x => x.Name == "ДатаИсполненияПоКонтракту").Value);
                            }
                        }

                        if (liXmlElem.Elements.Find(x => x.Name == "ДатаПроведенияЗакупки") != null)
                        {
                            if (!String.IsNullOrWhiteSpace(liXmlElem.Elements.First(x => x.Name == "ДатаПроведенияЗакупки").Value))
                            {
                                li.DateItog = convertDateFrom1c(liXmlElem.Elements.First(x => x.Name == "ДатаПроведенияЗакупки").Value);
                            }
                        }

                        if (liXmlElem.Elements.Find(x => x.Name == "Наименование") != null)
                        {
                            li.ContractsName = liXmlElem.Elements.First(x => x.Name == "Наименование").Value;
                        }

                        if (liXmlElem.Elements.Find(x => x.Name == "Цена") != null)
                        {
                            if (!String.IsNullOrWhiteSpace(liXmlElem.Elements.First(x => x.Name == "Цена").Value))
                            {
                                // The export uses a dot as decimal separator; it is swapped for a
                                // comma, so parsing depends on a culture whose separator is a
                                // comma.
                                li.ContractsSum = Convert.ToDecimal(liXmlElem.Elements.First(x => x.Name == "Цена").Value.Replace('.', ','));
                            }
                        }

                        // For a duplicate identifier the first contract read wins.
                        if (!retVal.ContainsKey(liGuid))
                        {
                            retVal.Add(liGuid, li);
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, Contract> liContr in retVal)
            {
                // Contracts already correlated on the server are returned but not saved again.
                if (!ServerProxyCommon.Instance.HasGuidContract(liContr.Key))
                {
                    int? liContractId = liContr.Value.Id;
                    if (liContractId == null || liContractId <= 0)
                    {
                        ContractData liCData = new ContractData();
                        liCData.Contract = liContr.Value;

                        // The correlation is written only when the save returns a positive id.
                        liContractId = ServerProxyCommon.Instance.SaveContractData(liCData);
                    }
                    if (liContractId != null && liContractId > 0)
                        ServerProxyCommon.Instance.AddContractCorrelation(liContr.Key, (int)liContractId);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds one 1C "Организации" object for the customer, using npp as both the object's and
        /// the link's sequence number. customerNpp is not used here. The caller keeps ownership of
        /// the npp counter.
        /// </summary>
        public x1cObj createObjCustomer(int customerId, string customerNpp, string customertGuid, ref int npp)          /*Счёт - Заказчик ГБУ*/
        {
            // RegistryDate is read through .Value below, so a customer with no registry date
            // throws InvalidOperationException instead of exporting an empty date.
            Customer customer=ServerProxyCommon.Instance.Get1cCustomer(customerId);
            x1cObj obj1c = new x1cObj() { Npp = npp.ToString() };          /*Начало обьекта 1с*/
            List<x1cProp> properties = new List<x1cProp>();                 /*Список артибутов и их значений в этом обьекте для 1с*/

            /*Ссылка обьекта*/
            x1cLink xLink = new x1cLink();                                 /* Ссылка на обьект 1с, если такой обьект уже создан в текущей базе 1с, чтобы не создавать повторно с таким же GUID*/
            //Добавление атрибутов объекта
            xLink.Npp = npp.ToString();
            // The link carries the GUID the caller supplies, so the same customer exported twice
            // with the same GUID maps onto one 1C object rather than a duplicate.
            xLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", customertGuid));

            //Добавление свойств
            properties.Add(new x1cProp());                                  /*Добавление атрибута в обьект 1с*/
            // Бюджет is sent as an empty reference, which leaves the budget unset on the 1C side.
            properties.Last().Name = "Бюджет";                              /*Добавление имени атрибута*/
            properties.Last().Type = "СправочникСсылка.Бюджеты";            /*Добавление типа атрибута, который хранится в 1с*/
            properties.Last().Value = "";                                   /*Добавление значения атрибута*/

            properties.Add(new x1cProp());
            properties.Last().Name = "ДатаРегистрации";
            properties.Last().Type = "Дата";
            properties.Last().Value = convertTo1cDate(customer.RegistryDate.Value);

            properties.Add(new x1cProp());
            properties.Last().Name = "ИНН";
            properties.Last().Type = "Строка";
            properties.Last().Value = customer.INN;

            properties.Add(new x1cProp());
            properties.Last().Name = "ИспользоватьВПлатежныхДокументахСокращенноеНаименование";
            properties.Last().Type = "Булево";
            // Sent as the literal "false", the lowercase spelling the other boolean fields also
            // use.
            properties.Last().Value = "false";

            properties.Add(new x1cProp());
            properties.Last().Name = "Код";
            properties.Last().Type = "Строка";
            properties.Last().Value = customer.RegistryNumber;

            properties.Add(new x1cProp());
            properties.Last().Name = "Наименование";
            properties.Last().Type = "Строка";
            properties.Last().Value = customer.ShortName;

            properties.Add(new x1cProp());
            properties.Last().Name = "НаименованиеПолное";
            properties.Last().Type = "Строка";
            properties.Last().Value = customer.FullName;

            properties.Add(new x1cProp());
            properties.Last().Name = "КПП";
            properties.Last().Type = "Строка";
            properties.Last().Value = customer.KPP;

            properties.Add(new x1cProp());
            properties.Last().Name = "КодОКПО";
            properties.Last().Type = "Строка";
            properties.Last().Value = customer.OKPO;

            properties.Add(new x1cProp());
            properties.Last().Name = "КодОКАТО";
            properties.Last().Type = "Строка";
            properties.Last().Value = customer.OKATO;


            obj1c.Elements.AddRange(properties);
            obj1c.Link = xLink;
            // PravName picks the conversion rule on the 1C side, so it has to match a rule name
            // defined in that exchange configuration.
            obj1c.PravName = "Организации";                         /*Указание правила для этого объекта (ГБУ - Организации)*/
            return obj1c;
        }

        /// <summary>
        /// Produces a zero-padded ISO-like timestamp with no zone or fraction. For example, 5 March
        /// 2024 at 09:07:03 becomes "2024-03-05T09:07:03". convertDateFrom1c reverses this format.
        /// </summary>
        protected string convertTo1cDate(DateTime time)             /*Метод для перевода времени в формат 1C*/
        {
            return time.Year.ToString() + "-"
                + (time.Month < 10 ? "0" + time.Month.ToString() : time.Month.ToString())
                + "-" + (time.Day < 10 ? "0" + time.Day.ToString() : time.Day.ToString())
                + "T" + (time.Hour < 10 ? "0" + time.Hour.ToString() : time.Hour.ToString())
                + ":" + (time.Minute < 10 ? "0" + time.Minute.ToString() : time.Minute.ToString())
                + ":" + (time.Second < 10 ? "0" + time.Second.ToString() : time.Second.ToString());
        }

        /// <summary>
        /// Produces the Russian month-and-year period label, for example "Март 2024 г.". The final
        /// return is only reached if the month falls outside 1–12, which DateTime never allows.
        /// </summary>
        protected string convertTo1cDatePeriod(DateTime date)       /*Метод для перевода даты в формат 1С для регламентного зид бюджетирования*/
        {
            switch (date.Month)
            {
                case 1:
                    return string.Format("Январь {0} г.", date.Year);
                case 2:
                    return string.Format("Февраль {0} г.", date.Year);
                case 3:
                    return string.Format("Март {0} г.", date.Year);
                case 4:
                    return string.Format("Апрель {0} г.", date.Year);
                case 5:
                    return string.Format("Май {0} г.", date.Year);
                case 6:
                    return string.Format("Июнь {0} г.", date.Year);
                case 7:
                    return string.Format("Июль {0} г.", date.Year);
                case 8:
                    return string.Format("Август {0} г.", date.Year);
                case 9:
                    return string.Format("Сентябрь {0} г.", date.Year);
                case 10:
                    return string.Format("Октябрь {0} г.", date.Year);
                case 11:
                    return string.Format("Ноябрь {0} г.", date.Year);
                case 12:
                    return string.Format("Декабрь {0} г.", date.Year);
            }
            return string.Format("{0} г.", date.Year);
        }

        /// <summary>
        /// Expects exactly the "yyyy-MM-ddTHH:mm:ss" shape. If the 'T' is missing, the time[1]
        /// access throws IndexOutOfRangeException. If there are fewer than three date or time
        /// parts, the d1 or d2 index throws. Non-numeric parts throw FormatException.
        /// </summary>
        protected DateTime convertDateFrom1c(string strTime)       /*Метод для перевода времени из формата 1C*/
        {
            string[] time = strTime.Split('T');
            string[] d1 = time[0].Split('-');
            string[] d2 = time[1].Split(':');
            return new DateTime(Convert.ToInt32(d1[0]), Convert.ToInt32(d1[1]), Convert.ToInt32(d1[2]),
                Convert.ToInt32(d2[0]), Convert.ToInt32(d2[1]), Convert.ToInt32(d2[2]));
        }

        //Контрагент
        public List<x1cObj> createObjContagent(int candidateId, string contrAgentNpp, string contrAgentGuid, bool Group, ref int npp)                               /*Счёт - контрагент*/
        {
            List<x1cObj> allObjsList = new List<x1cObj>();
            Candidate candidate = ServerProxyCommon.Instance.Get1cContragent(candidateId);
            x1cObj obj1c = new x1cObj();                                    /*Начало обьекта 1с*/
            // Unlike createObjCustomer, npp is never incremented here, so advancing the counter is
            // left to the caller.
            obj1c.Npp = npp.ToString();
            List<x1cProp> properties = new List<x1cProp>();                 /*Список артибутов и их значений в этом обьекте для 1с*/

            /*Ссылка обьекта*/
            x1cLink xLink = new x1cLink();                                  /* Ссылка на обьект 1с, если такой обьект уже создан в текущей базе 1с, чтобы не создавать повторно с таким же GUID*/
            xLink.Npp = npp.ToString();
            xLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", contrAgentGuid));
            // bool.ToString() yields "True" or "False" with a capital letter, which differs from
            // the lowercase "false" used for property values.
            xLink.Props.Add(new x1cProp("ЭтоГруппа", "Булево", Group.ToString()));

            properties.Add(new x1cProp());
            properties.Last().Name = "ИНН";
            properties.Last().Type = "Строка";
            properties.Last().Value = candidate.INN;

            properties.Add(new x1cProp());
            properties.Last().Name = "КПП";
            properties.Last().Type = "Строка";
            properties.Last().Value = candidate.KPP;

            properties.Add(new x1cProp());
            properties.Last().Name = "Наименование";
            properties.Last().Type = "Строка";
            properties.Last().Value = candidate.Name;

            properties.Add(new x1cProp());
            properties.Last().Name = "ПометкаУдаления";
            properties.Last().Type = "Булево";
            properties.Last().Value = "false";

            properties.Add(new x1cProp());
            properties.Last().Name = "Родитель";
            properties.Last().Type = "СправочникСсылка.Контрагенты";
            // An empty Родитель places the counterparty at the top level of the 1C catalogue.
            properties.Last().Value = "";

            obj1c.Elements.AddRange(properties);
            obj1c.Link = xLink;
            obj1c.PravName = "Контрагенты";                         /*Указание правила для этого объекта (ГБУ - Контрагенты)*/
            allObjsList.Add(obj1c);
            return allObjsList;
        }

        /// <summary>
        /// Читает объекты ("Объект") файла обмена 1С. Записи наборов записей и табличных частей
        /// становятся отдельными элементами с именем набора. Правила обмена ("ПравилаОбмена")
        /// сохраняются в PravObmena.xml для последующей выгрузки (create1cXML).
        /// </summary>
        public static List<x1cObj> read1cXml(string fileName)
        {
            List<x1cObj> xmlObj = new List<x1cObj>();
            foreach (XElement obj in XElement.Load(fileName).Elements())
            {
                if (obj.Name == "Объект")
                {
                    x1cObj x1CObj = new x1cObj();
                    x1CObj.Npp = (string)obj.Attribute("Нпп");
                    x1CObj.Type = (string)obj.Attribute("Тип");
                    x1CObj.PravName = (string)obj.Attribute("ИмяПравила");
                    x1CObj.RecordsSet = new List<x1cRecordsSet>();
                    x1CObj.TablePart = new List<x1cTablePart>();
                    foreach (XElement el in obj.Elements())
                    {
                        string name = (string)el.Attribute("Имя");
                        if (el.Name == "Ссылка")
                            x1CObj.Link = read1cLink(el);
                        else if (el.Name == "Свойство")
                            x1CObj.Elements.Add(read1cProp(el));
                        else if (el.Name == "НаборЗаписей")
                            foreach (XElement record in el.Elements())
                                x1CObj.RecordsSet.Add(new x1cRecordsSet(name, record.Elements().Select(read1cProp).ToList()));
                        else if (el.Name == "ТабличнаяЧасть")
                            foreach (XElement record in el.Elements())
                                x1CObj.TablePart.Add(new x1cTablePart(name, record.Elements().Select(read1cProp).ToList()));
                    }
                    xmlObj.Add(x1CObj);
                }
                else if (obj.Name == "ПравилаОбмена")
                {
                    Directory.CreateDirectory(Environment.CurrentDirectory + "\\1cIntegration");
                    obj.Save(Environment.CurrentDirectory + "\\1cIntegration\\PravObmena.xml");
                }
            }
            return xmlObj;
        }

        // Свойство: ссылка на объект ("Ссылка") или значение ("Значение"; "Пусто" даёт пустую строку)
        private static x1cProp read1cProp(XElement property)
        {
            x1cProp prop = new x1cProp((string)property.Attribute("Имя"), (string)property.Attribute("Тип"), null);
            XElement link = property.Element("Ссылка");
            if (link != null)
                prop.Link = read1cLink(link);
            else
                prop.Value = property.Value;
            return prop;
        }

        private static x1cLink read1cLink(XElement link)
        {
            x1cLink x1CLink = new x1cLink();
            x1CLink.Npp = (string)link.Attribute("Нпп");
            x1CLink.Props.AddRange(link.Elements().Select(read1cProp));
            return x1CLink;
        }

        /// <summary>
        /// This method builds yearly contract amounts from accepted obligations. Only rows that
        /// carry a KBK produce entries, and amounts that are missing or blank are skipped per year.
        /// When no object matches, the result is an empty dictionary.
        /// </summary>
        public Dictionary<string, DogovorQualifier> GetDogovorQualifierFrom1cXmlObj(List<x1cObj> xmlObj)
        {

            Dictionary<string, DogovorQualifier> result = new Dictionary<string, DogovorQualifier>();

            // && binds tighter than ||, so an object passes when its type and rule name both match
            // the budget-obligation pair, or both match the obligation-by-PD pair; a mismatched
            // pair is skipped.
            foreach (x1cObj x1cObj in xmlObj.Where(x => x.Type == "ДокументСсылка.ПринятоеБюджетноеОбязательство" && x.PravName == "ПринятоеБюджетноеОбязательство" || x.Type == "ДокументСсылка.ПринятоеОбязательствоПоПД" && x.PravName == "ПринятоеОбязательствоПоПД"))
            {
                string UnId = x1cObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                // Find returns null when the contract element is missing, so the property lookup
                // on it throws. The checks here only guard a missing or empty identifier property.
                if (x1cObj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                {
                    if (!string.IsNullOrEmpty(x1cObj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value))
                    {
                        string GuidD = x1cObj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                        DogovorData dogovorData = new DogovorData();
                        if (x1cObj.TablePart.Find(x => x.Name == "РасшифровкаОбязательства") != null)
                        {
                            foreach (x1cTablePart tablePart in x1cObj.TablePart.FindAll(x => x.Name == "РасшифровкаОбязательства"))
                            {
                                if (tablePart.Records != null)
                                {
                                    string kbkNpp = string.Empty;
                                    string kbk = string.Empty;
                                    if (tablePart.Records.Find(x => x.Name == "КБК") != null)
                                    {
                                        kbkNpp = tablePart.Records.First(x => x.Name == "КБК").Link.Npp;
                                        // The KBK row holds only a link number. The full KBK
                                        // object is looked up among all parsed objects by Npp, and
                                        // First throws if no object has that number.
                                        x1cObj kbkObj = xmlObj.First(x => x.Npp == kbkNpp);
                                        string gKbk = kbkObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                                        if (kbkObj.Elements.Find(x => x.Name == "Наименование") != null)
                                        {
                                            kbk = kbkObj.Elements.First(x => x.Name == "Наименование").Value;
                                        }
                                        else
                                        {     //Название справочника
                                            // When the object has no name element, the name is
                                            // taken from its link properties.
                                            kbk = kbkObj.Link.Props.First(x => x.Name == "Наименование").Value;
                                        }
                                        //Записать соответсвие кбк в базу
                                        if (string.IsNullOrEmpty(ServerProxyCommon.Instance.GetGuidKBK(kbk))) ServerProxyCommon.Instance.AddKBKCorrelation(gKbk, kbk);

                                        //Дописать косгу с кбк
                                        if (tablePart.Records.Find(x => x.Name == "КОСГУ") != null)
                                        {

                                            // The KOSGU code is appended to the name with no
                                            // separator. For example, a KBK name "X" and code
                                            // "225" give "X225" as the stored KBK.
                                            if (tablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.Find(x => x.Name == "Код") != null)
                                                kbk += tablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.First(x => x.Name == "Код").Value;
                                        }

                                        if (tablePart.Records.Find(x => x.Name == "СуммаНаТекущийГод") != null)
                                        {
                                            if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "СуммаНаТекущийГод").Value))
                                            {
                                                // The dot is swapped for a comma before
                                                // Convert.ToDecimal, which parses with the current
                                                // culture. For example, "1500.75" becomes "1500,75",
                                                // which reads as 1500.75 only where the comma is the
                                                // decimal separator.
                                                decimal sumY0 = Convert.ToDecimal(tablePart.Records.First(x => x.Name == "СуммаНаТекущийГод").Value.Replace('.', ','));
                                                // Keys have the form
                                                // "contractGuid|obligationGuid|yearOffset". A later
                                                // row of the same obligation with a different KBK
                                                // cannot add a second entry for the same year, so
                                                // only the first row's KBK and amount are kept for
                                                // that year.
                                                if (!result.ContainsKey(GuidD + "|" + UnId + "|0")) 
                                                    result.Add(GuidD + "|" + UnId + "|0", new DogovorQualifier(-1,kbk, DateTime.Now.Year, sumY0));
                                            }
                                        
                                        }
                                        if (tablePart.Records.Find(x => x.Name == "СуммаНаПервыйПлановыйГод") != null)
                                        {
                                            if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "СуммаНаПервыйПлановыйГод").Value))
                                            {
                                                decimal sumY1 = Convert.ToDecimal(tablePart.Records.First(x => x.Name == "СуммаНаПервыйПлановыйГод").Value.Replace('.', ','));
                                                if (!result.ContainsKey(GuidD + "|" + UnId + "|1")) result.Add(GuidD + "|" + UnId + "|1", new DogovorQualifier(-1, kbk, DateTime.Now.Year + 1, sumY1));
                                            }
                                        }
                                        if (tablePart.Records.Find(x => x.Name == "СуммаНаВторойПлановыйГод") != null)
                                        {
                                            if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "СуммаНаВторойПлановыйГод").Value))
                                            {
                                                decimal sumY2 = Convert.ToDecimal(tablePart.Records.First(x => x.Name == "СуммаНаВторойПлановыйГод").Value.Replace('.', ','));
                                                if (!result.ContainsKey(GuidD + "|" + UnId + "|2")) result.Add(GuidD + "|" + UnId + "|2", new DogovorQualifier(-1, kbk, DateTime.Now.Year + 2, sumY2));
                                            }
                                        
                                        }
                                        if (tablePart.Records.Find(x => x.Name == "СуммаНаТретийПлановыйГод") != null)
                                        {
                                            if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "СуммаНаТретийПлановыйГод").Value))
                                            {
                                                decimal sumY3 = Convert.ToDecimal(tablePart.Records.First(x => x.Name == "СуммаНаТретийПлановыйГод").Value.Replace('.', ','));
                                                if (!result.ContainsKey(GuidD + "|" + UnId + "|3")) result.Add(GuidD + "|" + UnId + "|3", new DogovorQualifier(-1, kbk, DateTime.Now.Year + 3, sumY3));
                                            }
                                        }
                                    }
                                }
                            }                        }                    }                }
            }

            return result;
        }

        /// <summary>
        /// This method builds one property element. If the property has a non-empty link, it
        /// recurses into a nested link and the value argument is ignored. Otherwise it writes
        /// either an empty marker or the value. Recursion depth follows the nesting of the links.
        /// </summary>
        public static XElement createObjProperty1c(string name, string type, string value, x1cLink link)
        {
            XElement property = new XElement("Свойство");
            property.SetAttributeValue("Имя", name);
            property.SetAttributeValue("Тип", type);

            if (link != null && link.Props.Count > 0)
            {
                List<XElement> properties = new List<XElement>();
                foreach (x1cProp xmlProp in link.Props)
                {
                    XElement objProp = createObjProperty1c(xmlProp.Name, xmlProp.Type, xmlProp.Value, xmlProp.Link);
                    properties.Add(objProp);
                }
                property.Add(createLink1c(link.Npp, properties.ToArray()));
            }
            else
            {
                // Null and empty values both produce the empty marker, so the two cannot be told
                // apart on the receiving side.
                if (string.IsNullOrEmpty(value))
                {
                    property.Add(new XElement("Пусто"));
                }
                else
                {
                    property.Add(new XElement("Значение", value));
                }
            }

            return property;
        }

        public static XElement createLink1c(string npp, XElement[] properties)
        {
            XElement link = new XElement("Ссылка");
            link.SetAttributeValue("Нпп", npp);
            link.Add(properties);
            return link;
        }
    }
}
