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
using System.Windows.Forms;
using Velvotra.Messages.Orders;
using System.Windows;
using System.Security.Policy;
using Velvotra.Messages.Entities.Integration1с;
using System.Windows.Controls;
using System.Xml.Serialization;
using Velvotra.Client.Operator;
using Velvotra.Client.Common;
using System.Runtime;
using DevExpress.Xpf.Core;
using Velvotra.Config;

namespace Velvotra.Client.Operator.Integration1с
{
    using Common = Velvotra.Common;  // Common.ServerProxyCommon below, not the namespace Velvotra.Client.Common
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
                                // The export uses a dot as decimal separator; any comma is swapped
                                // for a dot and the value is parsed with the invariant culture.
                                li.ContractsSum = Convert.ToDecimal(liXmlElem.Elements.First(x => x.Name == "Цена").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                                                // Any comma is swapped for a dot and the value is
                                                // parsed with the invariant culture, so "1500.75"
                                                // reads as 1500.75 on every machine.
                                                decimal sumY0 = Convert.ToDecimal(tablePart.Records.First(x => x.Name == "СуммаНаТекущийГод").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                                                decimal sumY1 = Convert.ToDecimal(tablePart.Records.First(x => x.Name == "СуммаНаПервыйПлановыйГод").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                                if (!result.ContainsKey(GuidD + "|" + UnId + "|1")) result.Add(GuidD + "|" + UnId + "|1", new DogovorQualifier(-1, kbk, DateTime.Now.Year + 1, sumY1));
                                            }
                                        }
                                        if (tablePart.Records.Find(x => x.Name == "СуммаНаВторойПлановыйГод") != null)
                                        {
                                            if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "СуммаНаВторойПлановыйГод").Value))
                                            {
                                                decimal sumY2 = Convert.ToDecimal(tablePart.Records.First(x => x.Name == "СуммаНаВторойПлановыйГод").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                                if (!result.ContainsKey(GuidD + "|" + UnId + "|2")) result.Add(GuidD + "|" + UnId + "|2", new DogovorQualifier(-1, kbk, DateTime.Now.Year + 2, sumY2));
                                            }
                                        
                                        }
                                        if (tablePart.Records.Find(x => x.Name == "СуммаНаТретийПлановыйГод") != null)
                                        {
                                            if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "СуммаНаТретийПлановыйГод").Value))
                                            {
                                                decimal sumY3 = Convert.ToDecimal(tablePart.Records.First(x => x.Name == "СуммаНаТретийПлановыйГод").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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

        /// <summary>
        /// Builds contract positions grouped by contract identifier, then by position identifier.
        /// Nothing is saved to the server here.
        /// </summary>
        public Dictionary<string, Dictionary<string, ContractPos>> GetContractPosFrom1cContractXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, Dictionary<string, ContractPos>> retVal = new Dictionary<string, Dictionary<string,ContractPos>>();

            foreach (x1cObj liXmlElem in xmlObj.Where(x => x.Type == "ДокументСсылка.Контракт" && x.PravName == "Контракт"))
            {
                string liContrGuid = liXmlElem.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

                if (!String.IsNullOrWhiteSpace(liContrGuid))
                {
                    // Each "Предметы" table part is one position of the contract.
                    foreach (x1cTablePart liTablePart in liXmlElem.TablePart.Where(x => x.Name == "Предметы"))
                    {
                        // First throws if a position has no "ГУИД" record; a blank value skips the
                        // position.
                        string liGuid = liTablePart.Records.First(x => x.Name == "ГУИД").Value;

                        if (!String.IsNullOrWhiteSpace(liGuid))
                        {
                            // -1 marks a position not yet stored.
                            ContractPos liContrPos = new ContractPos(-1);
                            
                            if (liTablePart.Records.Find(x => x.Name == "Количество") != null)
                            {
                                if (!String.IsNullOrWhiteSpace(liTablePart.Records.First(x => x.Name == "Количество").Value))
                                {
                                    // These decimals are parsed with the invariant culture, a comma
                                    // being read as the decimal dot.
                                    liContrPos.Quantity = Convert.ToDecimal(liTablePart.Records.First(x => x.Name == "Количество").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }

                            if (liTablePart.Records.Find(x => x.Name == "Сумма") != null)
                            {
                                if (!String.IsNullOrWhiteSpace(liTablePart.Records.First(x => x.Name == "Сумма").Value))
                                {
                                    liContrPos.Summ = Convert.ToDecimal(liTablePart.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }

                            if (liTablePart.Records.Find(x => x.Name == "Цена") != null)
                            {
                                if (!String.IsNullOrWhiteSpace(liTablePart.Records.First(x => x.Name == "Цена").Value))
                                {
                                    liContrPos.MaxPrice = Convert.ToDecimal(liTablePart.Records.First(x => x.Name == "Цена").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }

                            if (liTablePart.Records.Find(x => x.Name == "Продукция") != null)
                            {
                                if (liTablePart.Records.First(x => x.Name == "Продукция").Link.Props.Find(x => x.Name == "Наименование") != null)
                                {
                                    liContrPos.NamePos = liTablePart.Records.First(x => x.Name == "Продукция").Link.Props.First(x => x.Name == "Наименование").Value;
                                }
                            }

                            if (liTablePart.Records.Find(x => x.Name == "ОКЕИ") != null)
                            {
                                if (liTablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.Find(x => x.Name == "Код") != null)
                                {
                                    liContrPos.EnumCode = liTablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.First(x => x.Name == "Код").Value;
                                }
                            }

                            if (liTablePart.Records.Find(x => x.Name == "ОКДП") != null)
                            {
                                if (liTablePart.Records.First(x => x.Name == "ОКДП").Link.Props.Find(x => x.Name == "Код") != null)
                                {
                                    liContrPos.NodeCode = liTablePart.Records.First(x => x.Name == "ОКДП").Link.Props.First(x => x.Name == "Код").Value;
                                }
                            }

                            // The node id is looked up only when a classifier code was found.
                            if (!String.IsNullOrWhiteSpace(liContrPos.NodeCode))
                            {
                                liContrPos.NodeId = ServerProxyCommon.Instance.GetOkpdNodeId1c(liContrPos.NodeCode);
                            }

                            // A contract gets an entry only once it has at least one position with
                            // an identifier, so contracts without positions are absent from the
                            // result.
                            if (!retVal.ContainsKey(liContrGuid))
                            {
                                retVal.Add(liContrGuid, new Dictionary<string, ContractPos>());
                            }
                            // For a duplicate position identifier within one contract the first
                            // one read wins.
                            if (!retVal[liContrGuid].ContainsKey(liGuid))
                            {
                                retVal[liContrGuid].Add(liGuid, liContrPos);
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Collects the {УникальныйИдентификатор} of each organisation in list order; throws
        /// NullReferenceException when an organisation's link lacks that property.
        /// </summary>
        private List<string> ImportContentOrgenisationGuids(List<x1cObj> orgList)
        {
            List<string> guids = new List<string>();
            foreach (x1cObj obj in orgList)
            {
                guids.Add(obj.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value);
            }
            return guids;
        }

        /// <summary>
        /// Keeps only objects whose type and rule name both mark them as organisations; both
        /// strings must match exactly.
        /// </summary>
        private List<x1cObj> ImportOrganisationsObj(List<x1cObj> mainObjList)
        {
            List<x1cObj> orgList = new List<x1cObj>();
            foreach (x1cObj xml in mainObjList)
            {
                if (xml.Type == "СправочникСсылка.Организации" && xml.PravName == "Организации")
                {
                    orgList.Add(xml);
                }
            }
            return orgList;
        }

        /// <summary>
        /// Builds a Customer from an organisation object. The full name falls back to
        /// "Наименование" when "НаименованиеПолное" is absent and stays empty when both are
        /// missing.
        /// </summary>
        private Customer ImportCustomer(x1cObj obj)
        {
            string fullName = string.Empty;
            if (obj.Elements.Find(x => x.Name == "Наименование") != null)
            {
                fullName = obj.Elements.Find(x => x.Name == "Наименование").Value;
            }
            if (obj.Elements.Find(x => x.Name == "НаименованиеПолное") != null)
            {
                fullName = obj.Elements.Find(x => x.Name == "НаименованиеПолное").Value;
            }
            Customer org = new Customer(-1, fullName, "", "");
            // ИНН and КПП are required here: a missing property throws NullReferenceException,
            // while ОКАТО, ОКПО and the registration date are optional.
            org.INN = obj.Elements.Find(x => x.Name == "ИНН").Value;
            org.KPP = obj.Elements.Find(x => x.Name == "КПП").Value;
            // The registration date goes through convertDateFrom1c, so it must be in the exact
            // "yyyy-MM-ddTHH:mm:ss" form.
            org.RegistryDate = obj.Elements.Find(x => x.Name == "ДатаРегистрации") == null ? (DateTime?)null : convertDateFrom1c(obj.Elements.First(x => x.Name == "ДатаРегистрации").Value);
            if (obj.Elements.Find(x => x.Name == "КодОКАТО") != null) org.OKATO = obj.Elements.First(x => x.Name == "КодОКАТО").Value;
            if (obj.Elements.Find(x => x.Name == "КодОКПО") != null) org.OKPO = obj.Elements.First(x => x.Name == "КодОКПО").Value;
            if (obj.Elements.Find(x => x.Name == "Наименование") != null) org.ShortName = obj.Elements.First(x => x.Name == "Наименование").Value;

            return org;
        }

        /// <summary>
        /// Returns true only when every organisation in the file is mapped to a server id and all
        /// mapped ids belong to the current user. Unknown organisations can be linked by matching
        /// ИНН/КПП after the user agrees; Cancel or No stops the import.
        /// </summary>
        private bool PresenceOrganisationInCT(List<x1cObj> orgList)
        {
            List<string> orgsGuids = ImportContentOrgenisationGuids(orgList);
            bool absenceOrg = false;
            List<int> importOgs = new List<int>();
            List<string> absenceOrgGuids = new List<string>();
            foreach (string org in orgsGuids)
            {
                int id = ServerProxyCommon.Instance.GetOrganisation1c(org);
                // -1 means the organisation GUID has no correlation entry on the server yet.
                if (id == -1)
                {
                    absenceOrg = true;
                    absenceOrgGuids.Add(org);
                }
                else
                {
                    importOgs.Add(id);
                }

            }
            if (absenceOrg == true)
            {
                var result = System.Windows.Forms.MessageBox.Show("В загружаемом файле присутствуют организации не зарегистрированные в системе. Добавить?", "Внимание", MessageBoxButtons.YesNoCancel);
                // Cancel aborts the import. No skips the linking step, but absenceOrg stays true,
                // so the method still returns false.
                if (result == DialogResult.Cancel) { return false; }
                if (result == DialogResult.Yes)
                {
                    Dictionary<string, Customer> addableCustomer = new Dictionary<string, Customer>();
                    foreach (string orgGuid in absenceOrgGuids)
                    {
                        foreach (x1cObj org in orgList)
                        {
                            if (orgGuid == org.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value)
                            {
                                // Dictionary.Add throws ArgumentException when the same
                                // organisation GUID appears in two objects of the file.
                                addableCustomer.Add(orgGuid, ImportCustomer(org));
                            }
                        }
                    }
                    absenceOrg = false;
                    foreach (KeyValuePair<string, Customer> pair in addableCustomer)
                    {
                        int id = ServerProxyCommon.Instance.GetOrganisationIdEqualsInnKpp(pair.Value);
                        // Any organisation left without a match keeps the result false. Newly
                        // linked ids are added to importOgs, so the permission check below covers
                        // them.
                        if (id != -1)
                        {
                            ServerProxyCommon.Instance.Add1cCorrelationOrganisation(pair.Key, id);
                            importOgs.Add(id);
                        }
                        else
                        {
                            absenceOrg = true;
                        }

                    }
                }
            }
            // The user's permitted organisations are fetched once and checked against each mapped
            // id, including those linked above.
            List<int> listIDs = ServerProxyCommon.Instance.GetUserOrganisation1c().ToList();
            foreach (int id in importOgs)
            {
                if (listIDs.Contains(id) == false)
                {
                    System.Windows.Forms.MessageBox.Show("В загружаемом файле присутствуют организации с которыми вы не можете работать.", "Внимание", MessageBoxButtons.OK);
                    return false;
                }
            }
            // An empty organisation list never sets absenceOrg, so a file without organisations
            // passes this check.
            return !absenceOrg;
        }
        /// <summary>
        /// Returns the supplier id for an exported counterparty, reusing the correlated record when
        /// its tax number, name and full name still match, else creating a new one.
        /// </summary>
        private int GetCandidateFrom1cXmlObj(x1cObj contrAgentObj)
        {
            string liGuid = contrAgentObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
            int retVal = -1;

            DataSet liCandidateCorrelation = ServerProxyCommon.Instance.GetCandidate1c_correlationTable(liGuid);

            // First throws if the counterparty has no "Наименование" element.
            string liName = contrAgentObj.Elements.First(x => x.Name == "Наименование").Value;
            // Full name falls back to the short name when absent.
            string liFullName = liName;

            if (contrAgentObj.Elements.Find(x => x.Name == "НаименованиеПолное") != null)
            {
                liFullName = contrAgentObj.Elements.First(x => x.Name == "НаименованиеПолное").Value;
            }
            
            // Convert.ToBoolean accepts only "True"/"False" text (any case); other values throw.
            bool liIsGroup = Convert.ToBoolean(contrAgentObj.Link.Props.First(x => x.Name == "ЭтоГруппа").Value);
            
            string liInn = String.Empty;
            // A direct ИНН element takes precedence over the one on the linked
            // legal-or-natural-person object; КПП below follows the same rule.
            if (contrAgentObj.Elements.Find(x => x.Name == "ИНН") != null)
            {
                liInn = contrAgentObj.Elements.Find(x => x.Name == "ИНН").Value;
            }
            else if (contrAgentObj.Elements.Find(x => x.Name == "ЮридическоеФизическоеЛицо") != null)
            {
                if (contrAgentObj.Elements.First(x => x.Name == "ЮридическоеФизическоеЛицо").Link.Props.Find(x => x.Name == "ИНН") != null)
                {
                    liInn = contrAgentObj.Elements.First(x => x.Name == "ЮридическоеФизическоеЛицо").Link.Props.First(x => x.Name == "ИНН").Value;
                }
            }

            string liKpp = string.Empty;
            if (contrAgentObj.Elements.Find(x => x.Name == "КПП") != null)
            {
                liKpp = contrAgentObj.Elements.Find(x => x.Name == "КПП").Value;
            }
            else if (contrAgentObj.Elements.Find(x => x.Name == "ЮридическоеФизическоеЛицо") != null)
            {
                if (contrAgentObj.Elements.First(x => x.Name == "ЮридическоеФизическоеЛицо").Link.Props.Find(x => x.Name == "КПП") != null)
                {
                    liKpp = contrAgentObj.Elements.First(x => x.Name == "ЮридическоеФизическоеЛицо").Link.Props.First(x => x.Name == "КПП").Value;
                }
            }

            bool liCreate = false;
            if (liCandidateCorrelation.Tables["CandidateCorrelationTable"].Rows.Count > 0)
            {
                retVal = Convert.ToInt32(liCandidateCorrelation.Tables["CandidateCorrelationTable"].Rows[0]["Candidate_Id"]);

                Candidate liCandidate = ServerProxyCommon.Instance.Get1cContragent(retVal);

                // Any change in tax number or names creates a new supplier instead of updating the
                // existing one; KPP is not compared.
                if (liCandidate.INN != liInn
                    || liCandidate.Name != liName
                        || liCandidate.FullName != liFullName)
                {
                    liCreate = true;
                }
            }
            else
            {
                liCreate = true;
            }
            
            if (liCreate)
            {
                // The returned id is the one from the correlation call, not read directly from the
                // new row.
                DataSet liCandidate = ServerProxyCommon.Instance.NewCandidate1c(liName);
                retVal = ServerProxyCommon.Instance.AddCandidate1c_OnlyCorrelationTable(liGuid, (int)liCandidate.Tables["Candidate"].Rows[0]["Candidate_Id"], liName, liIsGroup);

                if (!String.IsNullOrEmpty(liInn))
                {
                    liCandidate.Tables["Candidate"].Rows[0]["INN"] = liInn;
                }
                // BossCellular is always set to an empty string on creation.
                liCandidate.Tables["Candidate"].Rows[0]["BossCellular"] = "";
                
                if (!String.IsNullOrEmpty(liFullName))
                {
                    liCandidate.Tables["Candidate"].Rows[0]["FullName"] = liFullName;
                }
                if (!String.IsNullOrWhiteSpace(liKpp))
                {
                    liCandidate.Tables["Candidate"].Rows[0]["KPP"] = liKpp;
                }
                

                // Only changed columns of the new row are sent.
                ServerProxyCommon.Instance.UpdateCandidateDetails1c(liCandidate.GetChanges());
            }

            return retVal;
        }

        /// <summary>
        /// Groups funding lines by contract GUID, then by funding-line GUID. Contracts or lines
        /// with a blank GUID are skipped, and when a GUID repeats the first line read wins.
        /// </summary>
        public Dictionary<string, Dictionary<string, ContractQualifier>> GetContractQualifierFrom1cContractXmlObj(List<x1cObj> xmlObj) {
            Dictionary<string, Dictionary<string, ContractQualifier>> result = new Dictionary<string, Dictionary<string, ContractQualifier>>();

            foreach (x1cObj xmlElement in xmlObj.Where(x => x.Type == "ДокументСсылка.Контракт" && x.PravName == "Контракт")) {
                string contractGuid = xmlElement.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                if (string.IsNullOrWhiteSpace(contractGuid)) {
                    continue;
                }

                foreach (x1cTablePart investingTablePart in xmlElement.TablePart.Where(x => x.Name == "Финансирование")) {
                    string investingGuid = investingTablePart.Records.First(x => x.Name == "ГУИД").Value;
                    if (string.IsNullOrWhiteSpace(investingGuid)) {
                        continue;
                    }

                    // Starts from the constructor defaults. Each of the steps below overwrites
                    // only the fields whose records are present.
                    ContractQualifier record = new ContractQualifier(-1, 2, string.Empty);

                    if (investingTablePart.Records.Find(x => x.Name == "Сумма") != null) {
                        if (!string.IsNullOrWhiteSpace(investingTablePart.Records.First(x => x.Name == "Сумма").Value)) {
                            // Any comma is swapped for a dot and the value is parsed with the
                            // invariant culture, so "1500.75" reads as 1500.75 on every machine.
                            record.Summ = Convert.ToDecimal(investingTablePart.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }

                    if (investingTablePart.Records.Find(x => x.Name == "ПериодОплаты") != null) {
                        if (investingTablePart.Records.First(x => x.Name == "ПериодОплаты").Link.Props.Find(x => x.Name == "Наименование") != null) {
                            DateTime? dateFrom1c = GetDateFromPeriod(investingTablePart.Records.First(x => x.Name == "ПериодОплаты").Link.Props.First(x => x.Name == "Наименование").Value.ToLower().Trim());
                            // If the period name can't be turned into a date, the current year and
                            // month are used. When there is no period record, the values from the
                            // constructor stay in place.
                            record.Year = (dateFrom1c ?? DateTime.Now).Year;
                            record.Month = (dateFrom1c ?? DateTime.Now).Month;
                        }
                    }

                    if (investingTablePart.Records.Find(x => x.Name == "КБК") != null) {
                        string guidKBK = investingTablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                        if (!string.IsNullOrWhiteSpace(guidKBK)) {
                            if (investingTablePart.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "Наименование") != null) {
                                record.Code = investingTablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "Наименование").Value;
                            }

                            if (!string.IsNullOrWhiteSpace(record.Code)) {
                                // A KBK correlation is registered only when the server has no GUID
                                // for this code yet, so repeated imports don't add duplicates.
                                // This must run before the KOSGU code is appended, because the
                                // check needs the bare KBK code.
                                if (string.IsNullOrWhiteSpace(ServerProxyCommon.Instance.GetGuidKBK(record.Code))) {
                                    ServerProxyCommon.Instance.AddKBKCorrelation(guidKBK, record.Code);
                                }
                            }
                        }
                    }

                    if (investingTablePart.Records.Find(x => x.Name == "КОСГУ") != null) {
                        if (investingTablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.Find(x => x.Name == "Код") != null) {
                            // The KOSGU code is appended straight after the KBK code with no
                            // separator. If there is no KBK name, Code becomes the KOSGU code
                            // alone.
                            record.Code = record.Code + investingTablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.First(x => x.Name == "Код").Value;
                        }
                    }

                    if (investingTablePart.Records.Find(x => x.Name == "ВидДеятельности") != null) {
                        // Only an activity type of "бюджет" (compared case-insensitively and
                        // trimmed) gives type 5. Any other value, or a missing record, gives type
                        // 2.
                        if (investingTablePart.Records.First(x => x.Name == "ВидДеятельности").Value.ToLower().Trim().Equals("бюджет")) {
                            record.TypeId = 5;

                        } else {
                            record.TypeId = 2;
                        }
                    } else {
                        record.TypeId = 2;
                    }

                    if (!result.ContainsKey(contractGuid)) {
                        result.Add(contractGuid, new Dictionary<string, ContractQualifier>());
                    }

                    if (!result[contractGuid].ContainsKey(investingGuid)) {
                        result[contractGuid].Add(investingGuid, record);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds contracts only from catalogue entries whose obligation kind contains "контракт".
        /// Any contract the server does not yet know by GUID is saved, and the new id is linked to
        /// the GUID.
        /// </summary>
        public Dictionary<string, Contract> GetContractFrom1cXmlObj(List<x1cObj> xmlObj) {
            Dictionary<string, Contract> result = new Dictionary<string, Contract>();

            foreach (x1cObj xmlElement in xmlObj.Where(x => x.Type == "СправочникСсылка.Договоры" && x.PravName == "Договоры")) {

                if (!xmlElement.Elements.First(x => x.Name == "ВидОбязательства").Value.ToLower().Contains("контракт")) {
                    continue;
                }

                string guid = xmlElement.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                string contrAgentNpp = xmlElement.Elements.First(x => x.Name == "Контрагент").Link.Npp;
                if (string.IsNullOrEmpty(contrAgentNpp)) {
                    continue;
                }

                // First throws if the counterparty object is not present in the export.
                x1cObj contrAgent = xmlObj.First(x => x.Npp == contrAgentNpp);
                int candidateId = GetCandidateFrom1cXmlObj(contrAgent);

                string organisationNpp = xmlElement.Elements.First(x => x.Name == "Учреждение").Link.Npp;
                // This throws if the institution object or its identifier property is missing from
                // the export.
                string organisationGuid = xmlObj.Find(x => x.Npp == organisationNpp).Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                int customerId = ServerProxyCommon.Instance.GetOrganisation1c(organisationGuid);

                Contract contract = new Contract();
                // A repeated GUID reuses the contract already collected, so later entries
                // overwrite its fields. Blank date, name and number values keep what was there
                // before.
                if (!result.ContainsKey(guid)) {
                    contract = new Contract("NEW", "Новый");
                } else {
                    contract = result[guid];
                }

                contract.CustomerId = customerId;
                contract.CandidateId = candidateId;

                string contractDate = xmlElement.Elements.First(x => x.Name == "ДатаДоговора").Value;
                if (!string.IsNullOrWhiteSpace(contractDate)) {
                    contract.ContractDate = convertDateFrom1c(contractDate);
                }

                string contractsName = xmlElement.Elements.First(x => x.Name == "Наименование").Value;
                if (!string.IsNullOrWhiteSpace(contractsName)) {
                    contract.ContractsName = contractsName;
                }

                string contractNumer = xmlElement.Elements.First(x => x.Name == "НомерДоговора").Value;
                if (!string.IsNullOrWhiteSpace(contractNumer)) {
                    contract.ContractNumer = contractNumer;
                }

                if (!result.ContainsKey(guid)) {
                    result.Add(guid, contract);
                }
            }

            // The save runs only after all entries are merged, so each GUID is stored once and
            // holds its final values. A correlation is recorded only when the save returns an id.
            foreach (var item in result) {
                if (ServerProxyCommon.Instance.HasGuidContract(item.Key) == false) {
                    ContractData dataForSave = new ContractData();
                    dataForSave.Contract = item.Value;
                    int? id = ServerProxyCommon.Instance.SaveContractData(dataForSave);
                    
                    if (id != null) {
                        ServerProxyCommon.Instance.AddContractCorrelation(item.Key, (int)id);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Maps each contract GUID to the GUID of its registration document. When several documents
        /// name the same contract, the first one read is kept.
        /// </summary>
        public Dictionary<string, string> GetDogovorRegistrationGuids(List<x1cObj> xmlObj) {
            Dictionary<string, string> result = new Dictionary<string, string>();

            foreach (x1cObj xmlElement in xmlObj.Where(x => x.Type == "ДокументСсылка.РегистрацияОбязательствИСведенийПоДоговорам" && x.PravName == "РегистрацияОбязательствИСведенийПоДоговорам")) {
                string guid = xmlElement.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

                if (xmlElement.Elements.Find(x => x.Name == "Договор") != null) {
                    if (xmlElement.Elements.First(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null) {
                        string contractGuid = xmlElement.Elements.First(x => x.Name == "Договор").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

                        if (!string.IsNullOrWhiteSpace(guid) && !string.IsNullOrWhiteSpace(contractGuid) && !result.ContainsKey(contractGuid)) {
                            result.Add(contractGuid, guid);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds agreements from registration documents, keyed by the linked contract GUID.
        /// Documents without that GUID or without a counterparty are skipped.
        /// </summary>
        public Dictionary<string, Dogovor> GetDogovorFromRegistrationInf1cXmlObj(List<x1cObj> xmlObj) {
            Dictionary<string, Dogovor> result = new Dictionary<string, Dogovor>();

            foreach (x1cObj xmlElement in xmlObj.Where(x => x.Type == "ДокументСсылка.РегистрацияОбязательствИСведенийПоДоговорам" && x.PravName == "РегистрацияОбязательствИСведенийПоДоговорам")) {
                string guid = string.Empty;
                if (xmlElement.Elements.Find(x => x.Name == "Договор") != null) {
                    if (xmlElement.Elements.First(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null) {
                        guid = xmlElement.Elements.First(x => x.Name == "Договор").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                    }
                }

                if (string.IsNullOrWhiteSpace(guid)) {
                    continue;
                }

                string contrAgentNpp = xmlElement.Elements.First(x => x.Name == "Контрагент").Link.Npp;
                if (string.IsNullOrEmpty(contrAgentNpp)) {
                    continue;
                }

                x1cObj contrAgent = xmlObj.First(x => x.Npp == contrAgentNpp);
                int candidateId = GetCandidateFrom1cXmlObj(contrAgent);

                string organisationNpp = xmlElement.Elements.First(x => x.Name == "Организация").Link.Npp;
                // This throws if the organisation object or its identifier property is missing
                // from the export.
                string organisationGuid = xmlObj.Find(x => x.Npp == organisationNpp).Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                int customerId = ServerProxyCommon.Instance.GetOrganisation1c(organisationGuid);


                Dogovor dogovor = new Dogovor();
                // A repeated contract GUID reuses the agreement already collected, so later
                // documents overwrite the fields they supply.
                if (!result.ContainsKey(guid)) {
                    dogovor = new Dogovor("NEW", "Новый");
                } else {
                    dogovor = result[guid];
                }

                dogovor.CustomerId = customerId;
                dogovor.CandidateId = candidateId;

                if (xmlElement.Elements.Find(x => x.Name == "Договор") != null) {
                    string dogNpp = xmlElement.Elements.First(x => x.Name == "Договор").Link.Npp;
                    // The name comes from the referenced contract object. If that object is
                    // missing from the export, NamePos stays unchanged.
                    x1cObj dogElement = xmlObj.Find(x => x.Npp == dogNpp);
                    if (dogElement != null) {
                        if (dogElement.Elements.Find(x => x.Name == "Наименование") != null) {
                            dogovor.NamePos = dogElement.Elements.First(x => x.Name == "Наименование").Value;
                        }
                    }
                }

                // The number and date are read from the document link's own properties, not from
                // its elements.
                if (xmlElement.Link.Props.Find(x => x.Name == "Номер") != null) {
                    dogovor.Numer = xmlElement.Link.Props.First(x => x.Name == "Номер").Value;
                }

                if (xmlElement.Link.Props.Find(x => x.Name == "Дата") != null) {
                    if (!string.IsNullOrWhiteSpace(xmlElement.Link.Props.First(x => x.Name == "Дата").Value)) {
                        dogovor.Date = convertDateFrom1c(xmlElement.Link.Props.First(x => x.Name == "Дата").Value);
                    }
                }

                if (xmlElement.Elements.Find(x => x.Name == "НачалоДействия") != null) {
                    if (!string.IsNullOrWhiteSpace(xmlElement.Elements.First(x => x.Name == "НачалоДействия").Value)) {
                        dogovor.DateBegin = convertDateFrom1c(xmlElement.Elements.First(x => x.Name == "НачалоДействия").Value);
                    }
                }

                if (xmlElement.Elements.Find(x => x.Name == "ОкончаниеДействия") != null) {
                    if (!string.IsNullOrWhiteSpace(xmlElement.Elements.First(x => x.Name == "ОкончаниеДействия").Value)) {
                        dogovor.DateEnd = convertDateFrom1c(xmlElement.Elements.First(x => x.Name == "ОкончаниеДействия").Value);
                    }
                }

                if (xmlElement.Elements.Find(x => x.Name == "СрокИсполнения") != null) {
                    if (!string.IsNullOrWhiteSpace(xmlElement.Elements.First(x => x.Name == "СрокИсполнения").Value)) {
                        dogovor.CustomerEndDate = convertDateFrom1c(xmlElement.Elements.First(x => x.Name == "СрокИсполнения").Value);
                    }
                }

                if (xmlElement.Elements.Find(x => x.Name == "Сумма") != null) {
                    if (!string.IsNullOrWhiteSpace(xmlElement.Elements.First(x => x.Name == "Сумма").Value)) {
                        // The same invariant-culture decimal parsing is used as for funding lines.
                        dogovor.Summ = Convert.ToDecimal(xmlElement.Elements.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                if (xmlElement.Elements.Find(x => x.Name == "Комментарий") != null) {
                    dogovor.Comment = xmlElement.Elements.First(x => x.Name == "Комментарий").Value;
                }

                if (!result.ContainsKey(guid)) {
                    result.Add(guid, dogovor);
                }
            }

            return result;
        }

        public Dictionary<string, DogovorData> GetDogovorDataFromRegistrationInf1cXmlObj(List<x1cObj> xmlObj)
        {
            var dogovorDatas = new Dictionary<string, DogovorData>();
            foreach (var rieVypObl in xmlObj.Where(x => (x.Type == "ДокументСсылка.РегистрацияОбязательствИСведенийПоДоговорам" && x.PravName == "РегистрацияОбязательствИСведенийПоДоговорам")))
            {
                var dogovorGuid = string.Empty;

                if (rieVypObl.Elements.Find(x => x.Name == "Договор") != null)
                {
                    if (rieVypObl.Elements.First(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                    {
                        dogovorGuid = rieVypObl.Elements.First(x => x.Name == "Договор").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                    }
                }
                // Documents without a contract guid are skipped entirely.
                if (!string.IsNullOrWhiteSpace(dogovorGuid))
                {
                    var dogovorData = new DogovorData();
                    foreach (var tableSection in rieVypObl.TablePart.Where(x => x.Name == "РасшифровкаОбязательстваВнебюджет" || x.Name == "РасшифровкаОбязательстваБюджет"))
                    {
                        // Each table row becomes one position and one qualifier; the position is
                        // added even when none of its fields were found, keeping defaults.
                        DogovorPos pos = new DogovorPos(-1, -1, false);

                        // Ед. измерения
                        if (tableSection.Records.Find(x => x.Name == "ЕдиницаИзмерения") != null)
                        {
                            if (tableSection.Records.First(x => x.Name == "ЕдиницаИзмерения").Link.Props.Find(x => x.Name == "Код") != null)
                            {
                                pos.EnumCode = tableSection.Records.First(x => x.Name == "ЕдиницаИзмерения").Link.Props.First(x => x.Name == "Код").Value;
                            }
                        }
                        // Количество
                        if (tableSection.Records.Find(x => x.Name == "Количество") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(tableSection.Records.First(x => x.Name == "Количество").Value))
                            {
                                    // Parsed with the invariant culture, a comma being read as
                                    // the decimal dot, so "1.5" is 1.5 on every machine.
                                    pos.Quantity = Convert.ToDecimal(tableSection.Records.First(x => x.Name == "Количество").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        // Сумма
                        if (tableSection.Records.Find(x => x.Name == "Сумма") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(tableSection.Records.First(x => x.Name == "Сумма").Value))
                            {
                                pos.Summ = Convert.ToDecimal(tableSection.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        // Максимальная цена
                        if (pos.Quantity != 0)
                        {
                            // Unit price is the sum divided by quantity, rounded to two places:
                            // 1000 for 3 units gives 333.33. With zero or absent quantity the
                            // whole sum is taken as the price, which avoids dividing by zero.
                            pos.MaxPrice = MathUtils.Round(pos.Summ / pos.Quantity, 2);
                        } else
                        {
                            pos.MaxPrice = pos.Summ;
                        }
                        // OKDR
                        pos.NodeCode = tableSection.Records.Find(x => x.Name == "ОКП") == null ? "" : tableSection.Records.First(x => x.Name == "ОКП").Value;
                        if (!string.IsNullOrWhiteSpace(pos.NodeCode))
                        {
                            pos.NodeId = ServerProxyCommon.Instance.GetOkpdNodeId1c(pos.NodeCode);
                        }
                        // Номенклатура - наименование
                        if (tableSection.Records.Find(x => x.Name == "Номенклатура") != null)
                        {
                            var nomNpp = tableSection.Records.First(x => x.Name == "Номенклатура").Link.Npp;
                            // The nomenclature item is resolved by its Npp among all exported
                            // objects; if it is not present the position keeps no name.
                            var nom = xmlObj.Find(x => x.Npp == nomNpp);
                            if (nom != null)
                            {
                                if (nom.Elements.Find(x => x.Name == "Наименование") != null)
                                {
                                    pos.NamePos = nom.Elements.First(x => x.Name == "Наименование").Value;
                                }
                            }
                        }

                        dogovorData.DogovorPos.Add(pos);
                        DogovorQualifier qualifier = new DogovorQualifier(-1);
                        // КПС
                        if (tableSection.Records.Find(x => x.Name == "КПС") != null)
                        {
                            // First throws here if the КПС link has no {УникальныйИдентификатор}
                            // property, unlike the guarded lookups around it.
                            var kpsGuid = tableSection.Records.First(x => x.Name == "КПС").Link.Props.First(y => y.Name == "{УникальныйИдентификатор}").Value;
                            
                            if (!string.IsNullOrWhiteSpace(kpsGuid)) //если КПС задан
                            {
                                if (tableSection.Records.First(x => x.Name == "КПС").Link.Props.Find(y => y.Name == "Код") != null)
                                {
                                    qualifier.Code = tableSection.Records.First(x => x.Name == "КПС").Link.Props.First(y => y.Name == "Код").Value;
                                }
                                // A correlation is added only when the code is set and the server
                                // returns no guid for it, so repeated imports of the same КПС code
                                // do not add it again.
                                if (!string.IsNullOrWhiteSpace(qualifier.Code) && string.IsNullOrWhiteSpace(ServerProxyCommon.Instance.GetGuidKBK(qualifier.Code))) //если корреляции по этому КПС нет
                                {
                                    ServerProxyCommon.Instance.AddKBKCorrelation(kpsGuid, qualifier.Code);
                                }
                            }
                        }
                        // КЭК
                        if (tableSection.Records.Find(x => x.Name == "КЭК") != null)
                        {
                            if (tableSection.Records.First(x => x.Name == "КЭК").Link.Props.Find(y => y.Name == "Код") != null)
                            {
                                // The КЭК code is appended to the КПС code, so the qualifier code
                                // is their concatenation; if no КПС code was found, the code is
                                // the КЭК code alone.
                                qualifier.Code += tableSection.Records.First(x => x.Name == "КЭК").Link.Props.First(y => y.Name == "Код").Value;
                            }
                        }

                        if (tableSection.Records.Find(x => x.Name == "Сумма") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(tableSection.Records.First(x => x.Name == "Сумма").Value))
                            {
                                qualifier.Summ = Convert.ToDecimal(tableSection.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }

                        if (tableSection.Records.Find(x => x.Name == "ПериодПлана") != null)
                        {
                            if (tableSection.Records.First(x => x.Name == "ПериодПлана").Link.Props.Find(y => y.Name == "Наименование") != null)
                            {
                                // A period whose name yields no date leaves the qualifier year at
                                // its default, so such rows merge with each other under that
                                // default year.
                                var periodGod = GetDateFromPeriod(tableSection.Records.First(x => x.Name == "ПериодПлана").Link.Props.First(y => y.Name == "Наименование").Value)?.Year;
                                if (periodGod != null)
                                {
                                    qualifier.Year = (int)periodGod;
                                }
                            }
                        }
                        // Rows with the same combined code and year are merged into one qualifier
                        // by adding their sums, so two rows of 100 and 50 for the same code in the
                        // same year give one qualifier of 150.
                        var qualifierNew = dogovorData.DogovorQualifiers.Where(q => q.Code == qualifier.Code && q.Year == qualifier.Year).FirstOrDefault();
                        if (qualifierNew != null)
                        {
                            qualifierNew.Summ += qualifier.Summ;
                        } else
                        {
                            dogovorData.DogovorQualifiers.Add(qualifier);
                        }
                    }
                    // When several registration documents refer to the same contract, only the
                    // first one's data is kept; later ones are ignored.
                    if (!dogovorDatas.ContainsKey(dogovorGuid))
                    {
                        dogovorDatas.Add(dogovorGuid, dogovorData);
                    }
                }
            }
            return dogovorDatas;
        }

        public Dictionary<string, Dogovor> GetDogovorFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            var dogovors = new Dictionary<string, Dogovor>();
            foreach (var dog in xmlObj.Where(x => {
                if (((x.Type == "СправочникСсылка.Договоры" && x.PravName == "Договоры")) && (x.Elements.Find(y => y.Name == "ВидОбязательства") != null))
                {
                    if (x.Elements.First(y => y.Name == "ВидОбязательства").Value.ToLower().Contains("договор"))
                    {
                        // Contracts are kept only when their obligation kind contains "договор"
                        // and the deletion mark is absent or not "true", so marked contracts never
                        // reach the body below.
                        return x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || !x.Elements.First(y => y.Name == "ПометкаУдаления").Value.ToLower().Equals("true");
                    }
                }
                return false;
            })){
                // First throws if the contract link lacks a {УникальныйИдентификатор} property.
                var dogovorGuid = dog.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

                {
                    var contrAgentNpp = dog.Elements.First(x => x.Name == "Контрагент").Link.Npp;
                    // A contract with an empty counterparty reference is skipped and not added to
                    // the result.
                    if (!string.IsNullOrEmpty(contrAgentNpp))
                    {
                        // First throws if the referenced counterparty is not in the export; the
                        // organisation lookup below throws a NullReferenceException in the same
                        // case.
                        var contrAgent = xmlObj.First(x => x.Npp == contrAgentNpp);
                        int candidateId = GetCandidateFrom1cXmlObj(contrAgent);
                        var organisationNpp = dog.Elements.First(x => x.Name == "Учреждение").Link.Npp;
                        var organisation1cHref = xmlObj.Find(x => x.Npp == organisationNpp).Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;


                        var organisation1cId = ServerProxyCommon.Instance.GetOrganisation1c(organisation1cHref); 

                        Dogovor doc = new Dogovor();
                        // An existing entry for the same guid is updated in place rather than
                        // replaced, so later duplicates overwrite customer, candidate and any
                        // non-empty fields of the first.
                        if (!dogovors.ContainsKey(dogovorGuid))
                        {
                            doc = new Dogovor("NEW", "Новый");
                        }
                        else
                        {
                            doc = dogovors[dogovorGuid];
                        }
                        doc.CustomerId = organisation1cId;
                        doc.CandidateId = candidateId;

                        // Each of these elements must be present or First throws; empty values
                        // leave the previous field value unchanged.
                        var dtStr = dog.Elements.First(x => x.Name == "ДатаДоговора").Value;
                        if (!string.IsNullOrEmpty(dtStr))
                        {
                            doc.Date = convertDateFrom1c(dtStr);
                        }

                        var name = dog.Elements.First(x => x.Name == "Наименование").Value;
                        if (!string.IsNullOrEmpty(name))
                        {
                            doc.NamePos = name;
                        }

                        var number = dog.Elements.First(x => x.Name == "НомерДоговора").Value;
                        if (!string.IsNullOrEmpty(number))
                        {
                            doc.Numer = number;
                        }

                        var comment = dog.Elements.First(x => x.Name == "КраткоеСодержание").Value;
                        if (!string.IsNullOrEmpty(comment))
                        {
                            doc.Comment = comment;
                        }

                        var deletionMark = dog.Elements.Find(x => x.Name == "ПометкаУдаления");
                        // Since the filter above already drops contracts marked "true", this
                        // branch is not reached for them in the shown flow.
                        if (deletionMark != null && !string.IsNullOrWhiteSpace(deletionMark.Value)) //поле есть только у протухших
                        {
                            if (deletionMark.Value.ToLower() == "true")
                            {
                                doc.Status = "DELETED";
                                doc.StatusText = "Удален";
                            }    
                        }
                        
                        if (!dogovors.ContainsKey(dogovorGuid))
                        {
                            dogovors.Add(dogovorGuid, doc);
                        }  

                    }
                }
            }
            return dogovors;
        }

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
            // A plan document marked for deletion is skipped, as the other plan reader does, so
            // it cannot replace the valid plan of its contract.
            foreach (var dogovor in xmlObj.Where(x => x.Type == @"ДокументСсылка.ПланФинансированияОбязательства" && x.PravName == "ПланФинансированияОбязательства" && (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true")))
            {
                var nomer = dogovor.Link.Props.Find(x => x.Name == "Номер").Value;
                var dogovorGuid1c = dogovor.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                var alreadyKept = false;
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
                        alreadyKept = true;
                    }
                }
                // A contract seen for the first time is added as is; later documents for it can
                // only replace it, never add a second entry.
                if (!alreadyKept)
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
                                if (!string.IsNullOrEmpty(reestrNpp))
                                {
                                    var rObj = xmlObj.First(x => x.Npp == reestrNpp);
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

                                    // Any comma is swapped for a dot and Convert.ToDecimal parses
                                    // with the invariant culture, so "1234.50" reads as 1234.50 on
                                    // every machine. An empty value becomes 0; a missing
                                    // СуммаВРублях element makes First throw.
                                    pos.Summ = Convert.ToDecimal(obj.Elements.First(x => x.Name == "СуммаВРублях").Value == string.Empty ? "0" : obj.Elements.First(x => x.Name == "СуммаВРублях").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                    pos.Quantity = Convert.ToDecimal(obj.Elements.First(x => x.Name == "Количество").Value == string.Empty ? "0" : obj.Elements.First(x => x.Name == "Количество").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                    pos.NamePos = obj.Elements.Find(x => x.Name == "Наименование") == null ? "" : obj.Elements.Find(x => x.Name == "Наименование").Value;
                                    var dateBeg = obj.Link.Props.Find(x => x.Name == "Дата") == null ? "" : obj.Link.Props.Find(x => x.Name == "Дата").Value;
                                    // An absent СрокИсполненияИСуммаДоговоров or СрокИсполнения
                                    // gives an empty end date.
                                    var dateEnd = obj.RecordsSet
                                        .Find(x => x.Name == "СрокИсполненияИСуммаДоговоров")
                                        ?.Records.Find(y => y.Name == "СрокИсполнения") == null
                                        ? ""
                                        : obj.RecordsSet.Find(x => x.Name == "СрокИсполненияИСуммаДоговоров")
                                            .Records.Find(y => y.Name == "СрокИсполнения").Value;
                                    // The unit code is taken from the planfin record set the
                                    // loop is on. An empty code leaves pos.EnumCode at its
                                    // default.
                                    var enumCode = planfin.Records.Find(y => y.Name == "ЕдиницаИзмерения").Link.Props.Find(x => x.Name == "Код") == null
                                        ? ""
                                        : planfin.Records.Find(y => y.Name == "ЕдиницаИзмерения").Link.Props.Find(x => x.Name == "Код").Value;
                                    if (!string.IsNullOrEmpty(enumCode))
                                    {
                                        pos.EnumCode = enumCode;
                                    }
                                    data.DogovorQualifiers.Add(qualifier);
                                    data.DogovorPos.Add(pos);

                                    // Dates are written into the caller's Dogovor objects for the
                                    // matching 1C identifier. With several plan records, the last
                                    // record's dates remain; an empty end date is not written.
                                    foreach (var numbers in dogovors)
                                    {
                                        if (numbers.Key == dogovorId1C)
                                        {
                                            numbers.Value.DateBegin = convertDateFrom1c(dateBeg);
                                            if (!string.IsNullOrWhiteSpace(dateEnd))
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
                                    x.Summ = Convert.ToDecimal(obj.Elements.First(y => y.Name == "СуммаВРублях").Value == string.Empty ? "0" : obj.Elements.First(u => u.Name == "СуммаВРублях").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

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
                                    if (!string.IsNullOrEmpty(reestrNpp))
                                    {
                                        var rObj = xmlObj.First(x => x.Npp == reestrNpp);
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

                                        // Parsed with the invariant culture, and an empty value
                                        // counts as 0.
                                        contractPos.Summ = Convert.ToDecimal(obj.Elements.First(x => x.Name == "СуммаВРублях").Value == string.Empty ? "0" : obj.Elements.First(x => x.Name == "СуммаВРублях").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                        contractPos.Quantity = Convert.ToDecimal(obj.Elements.First(x => x.Name == "Количество").Value == string.Empty ? "0" : obj.Elements.First(x => x.Name == "Количество").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                                        x.Summ = Convert.ToDecimal(obj.Elements.First(y => y.Name == "СуммаВРублях").Value == string.Empty ? "0" : obj.Elements.First(u => u.Name == "СуммаВРублях").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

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

		/// <summary>
		/// Imports contracts, then execution and termination records, from parsed export objects
		/// and returns a summary of counts; returns an empty string when the organisation check
		/// fails or nothing is counted.
		/// </summary>
		public string Save1cXmlContract(List<x1cObj> xmlObj)
		{
			string result = string.Empty;
			List<x1cObj> organisation = ImportOrganisationsObj(xmlObj);			
			if (!PresenceOrganisationInCT(organisation))
				return result;

			Dictionary<string, Contract> contractDict = new Dictionary<string, Contract>();
			Dictionary<string, ContractData> contractDataDict = new Dictionary<string, ContractData>();
			Dictionary<string, Dictionary<string, ContractPos>> contractPosDict = new Dictionary<string, Dictionary<string, ContractPos>>();
			Dictionary<string, Dictionary<string, ContractQualifier>> contractQualifierDict = new Dictionary<string, Dictionary<string, ContractQualifier>>();
			// Two export shapes are handled, a budget obligation document or a contract document.
			// If both are present, only the obligation branch runs, because it is checked first.
			if (xmlObj.Count(x => x.Type == "ДокументСсылка.ПринятоеБюджетноеОбязательство" && x.PravName == "ПринятоеБюджетноеОбязательство") > 0)
			{
				contractDict = GetContractFrom1cXmlObj(xmlObj);
                contractDataDict = GetContractDataFrom1cXmlObj(xmlObj);
			}
			else if (xmlObj.Count(x => x.Type == "ДокументСсылка.Контракт" && x.PravName == "Контракт") > 0)
			{
				contractDict = GetContractFrom1cContractXmlObj(xmlObj);
                contractPosDict = GetContractPosFrom1cContractXmlObj(xmlObj);
				contractQualifierDict = GetContractQualifierFrom1cContractXmlObj(xmlObj);
			}			
			foreach (var row in contractDict)
			{
				// Contracts whose identifier is not found on the server (id 0 or less) are
				// skipped, yet they still count in the summary below, since that uses
				// contractDict.Count().
				int contractId = ServerProxyCommon.Instance.GetContractIdByGuid(row.Key);
				if (contractId > 0)
				{
					row.Value.Id = contractId;
					row.Value.SetChanged();
					if (!contractDataDict.ContainsKey(row.Key))
						contractDataDict.Add(row.Key, new ContractData());
					if (contractPosDict.ContainsKey(row.Key))
					{
						foreach (var contractPos in contractPosDict[row.Key])
						{
							if (contractDataDict[row.Key].ContractPos == null)
								contractDataDict[row.Key].ContractPos = new List<ContractPos>();
							contractPos.Value.ContractId = contractId;
							int contractPosId = ServerProxyCommon.Instance.GetContractPosIdByGuid(contractPos.Key);
							// Only a negative id means the position is unknown. It is then created
							// at once so that it has an id before the contract data is saved.
							if (contractPosId < 0)
							{
								contractPosId = ServerProxyCommon.Instance.SaveContractPos1c(contractPos.Key, contractPos.Value);
							}
							contractPos.Value.Id = contractPosId;
							contractPos.Value.SetChanged();
							contractDataDict[row.Key].ContractPos.Add(contractPos.Value);
						}
					}
					if (contractQualifierDict.ContainsKey(row.Key))
					{
						foreach (var contractQualifier in contractQualifierDict[row.Key])
						{
							if (contractDataDict[row.Key].ContractQualifiers == null)
								contractDataDict[row.Key].ContractQualifiers = new List<ContractQualifier>();
							contractQualifier.Value.ContractsId = contractId;
							int contractQualifierId = ServerProxyCommon.Instance.GetContractQualifierIdByGuid(contractQualifier.Key);
							if (contractQualifierId < 0)
							{
								contractQualifierId = ServerProxyCommon.Instance.SaveContractQualifier1c(contractQualifier.Key, contractQualifier.Value);
							}
							contractQualifier.Value.Id = contractQualifierId;
							contractQualifier.Value.SetChanged();
							contractDataDict[row.Key].ContractQualifiers.Add(contractQualifier.Value);
						}
					}
					// Re-stamps every position and qualifier with the contract id, covering
					// entries that existed in contractDataDict before this loop ran. Both lists
					// start empty in ContractData, so a contract with no positions or no
					// qualifiers in the import leaves them empty here.
					contractDataDict[row.Key].ContractPos.ForEach(x => x.ContractId = row.Value.Id.Value);
					contractDataDict[row.Key].ContractQualifiers.ForEach(x => x.ContractsId = row.Value.Id.Value);
					var contractDataFromDB = ServerProxyCommon.Instance.GetContractData(row.Value);
					// Any position stored on the server but absent from the import is marked
					// deleted and sent back, so after saving, the contract holds exactly the
					// imported positions.
					foreach (var pos in contractDataFromDB.ContractPos)
					{
						// Matching is by Id, so imported positions must already carry their server
						// ids, which the lookup-or-create step above gives them.
						if (contractDataDict[row.Key].ContractPos.Count(p => p.Id == pos.Id) == 0)
						{
							pos.Delete();
							contractDataDict[row.Key].ContractPos.Add(pos);
						}
					}
					foreach (var qualifier in contractDataFromDB.ContractQualifiers)
					{
						if (contractDataDict[row.Key].ContractQualifiers.Count(q => q.Id == qualifier.Id) == 0)
						{
							qualifier.Delete();
							contractDataDict[row.Key].ContractQualifiers.Add(qualifier);
						}
					}
					contractDataDict[row.Key].Contract = row.Value;
					ServerProxyCommon.Instance.SaveContractData(contractDataDict[row.Key]);
				}
			}
			if (contractDict.Count() > 0)
			{
				result = string.Format("Контрактов импортировано: {0}", contractDict.Count());
			}

			Dictionary<string, ContractsExecution> contractsExecutionDict = new Dictionary<string, ContractsExecution>();
			List<ContractsClose> contractsCloseList = new List<ContractsClose>();
			// Termination records are read only when the export contains execution documents. The
			// summary counts only rows that resolved to a contract id above 0.
			if (xmlObj.Count(x => x.Type == "ДокументСсылка.СведенияОбИсполненииКонтракта" && x.PravName == "СведенияОбИсполненииКонтракта") > 0)
            {
				contractsExecutionDict = GetContractsExecutionFrom1cXmlObj(xmlObj);
				foreach (var row in contractsExecutionDict)
				{
					ServerProxyCommon.Instance.SaveContractsExecution1c(row.Key, row.Value);
				}

				contractsCloseList = GetContractsCloseFrom1cXmlObj(xmlObj);
				foreach (var row in contractsCloseList)
				{
					ServerProxyCommon.Instance.SaveContractsClose1c(row);
				}				
			}
			if (contractsExecutionDict.Count(e => e.Value.ContractsId > 0) > 0)
			{
				if (!string.IsNullOrWhiteSpace(result))				
					result += "\r\n";				
				result += string.Format("Исполнение контрактов импортировано: {0}", contractsExecutionDict.Count(e => e.Value.ContractsId > 0));
			}
			if (contractsCloseList.Count(c => c.ContractsId > 0) > 0)
			{
				if (!string.IsNullOrWhiteSpace(result))
					result += "\r\n";
				result += string.Format("Расторжение контрактов импортировано: {0}", contractsCloseList.Count(c => c.ContractsId > 0));
			}
			return result;
		}

		/// <summary>
		/// Builds execution rows keyed by the row identifier, only from documents whose information
		/// type contains "исполнение". Rows from documents that match no contract are dropped.
		/// </summary>
		public Dictionary<string, ContractsExecution> GetContractsExecutionFrom1cXmlObj(List<x1cObj> xmlObj)
		{
			Dictionary<string, ContractsExecution> result = new Dictionary<string, ContractsExecution>();

			foreach (var item in xmlObj.Where(x => x.Type == "ДокументСсылка.СведенияОбИсполненииКонтракта" && x.PravName == "СведенияОбИсполненииКонтракта" && x.Elements.Find(y => y.Name == "ТипСведений") != null && x.Elements.First(y => y.Name == "ТипСведений").Value.ToLower().Trim().Contains("исполнение")))
            {
				int contractsId = -1;

				if (item.Elements.Find(x => x.Name == "РеестрКонтрактов") != null)
                {					
					if (item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "{УникальныйИдентификатор}") != null)
                    {
						string contractsReestrGUID = item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "{УникальныйИдентификатор}").Value;
						if (!string.IsNullOrWhiteSpace(contractsReestrGUID))
							contractsId = ServerProxyCommon.Instance.GetContractsReestrIdByGuid(contractsReestrGUID);
						// Lookup falls back in a fixed order: registry number on the public
						// procurement site, then number, then contract number, then tender notice
						// number. The first positive id wins, and later lookups run only while the
						// id is still 0 or less.
						if (contractsId < 0)
                        {
							if (contractsId <= 0)
								if (item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "НомерНаООС") != null)
									if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерНаООС").Value))
										contractsId = ServerProxyCommon.Instance.Get1cContractsIdByReestrNumber(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерНаООС").Value);
							if (contractsId <= 0)
								if (item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "Номер") != null)
									if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "Номер").Value))
										contractsId = ServerProxyCommon.Instance.Get1cContractsIdByReestrNumber(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "Номер").Value);
							if (contractsId <= 0)
								if (item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "НомерКонтракта") != null)
									if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерКонтракта").Value))
										contractsId = ServerProxyCommon.Instance.Get1cContractsIdByContractNumber(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерКонтракта").Value);
							if (contractsId <= 0)
								if (item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "НомерИзвещенияОПроведенииТоргов") != null)
									if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерИзвещенияОПроведенииТоргов").Value))
										contractsId = ServerProxyCommon.Instance.Get1cContractsIdByNumIzv(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерИзвещенияОПроведенииТоргов").Value);
							// When a fallback lookup succeeds, the registry identifier is linked
							// to the contract so that later imports resolve it directly by
							// identifier.
							if (contractsId > 0 && !string.IsNullOrWhiteSpace(contractsReestrGUID))
                            {
								ServerProxyCommon.Instance.AddContractsReestrCorrelation(contractsReestrGUID, contractsId);
							}
						}
                    }
                }
				if (contractsId > 0)
                {
					string contractsExecutionGUID = item.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
					// The document identifier is correlated with the contract only once; an
					// existing correlation is left unchanged.
					if (!string.IsNullOrWhiteSpace(contractsExecutionGUID))
						if (ServerProxyCommon.Instance.GetContractsExecutionAndCloseIdByGuid(contractsExecutionGUID) < 0)
							ServerProxyCommon.Instance.AddContractsExecutionAndCloseCorrelation(contractsExecutionGUID, contractsId);

					foreach (var tablePart in item.TablePart.Where(x => x.Name == "Исполнение"))
                    {
						// Records without a ГУИД entry throw here. Blank identifiers skip the row,
						// because the identifier is the dictionary key.
						string GUID = tablePart.Records.First(x => x.Name == "ГУИД").Value;
						if (!string.IsNullOrWhiteSpace(GUID))
                        {
							ContractsExecution contractsExecution = new ContractsExecution(contractsId);							

							if (tablePart.Records.Find(x => x.Name == "ДатаОплаты") != null)
								if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ДатаОплаты").Value))
									contractsExecution.DateExecution = convertDateFrom1c(tablePart.Records.First(x => x.Name == "ДатаОплаты").Value);
							if (tablePart.Records.Find(x => x.Name == "ДИДата") != null)
								if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ДИДата").Value))
									contractsExecution.ExecutionDocumentDate = convertDateFrom1c(tablePart.Records.First(x => x.Name == "ДИДата").Value);
							if (tablePart.Records.Find(x => x.Name == "ДИНомер") != null)
								contractsExecution.ExecutionDocumentNumber = tablePart.Records.First(x => x.Name == "ДИНомер").Value;
							if (tablePart.Records.Find(x => x.Name == "ДИНаименование") != null)
								contractsExecution.DocumentDetails = tablePart.Records.First(x => x.Name == "ДИНаименование").Value;
							if (tablePart.Records.Find(x => x.Name == "Оплачено") != null)
								if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Оплачено").Value))
									contractsExecution.Summ = Convert.ToDecimal(tablePart.Records.First(x => x.Name == "Оплачено").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
							// On a duplicate identifier the first row is kept and later rows are
							// ignored.
							if (!result.ContainsKey(GUID))
								result.Add(GUID, contractsExecution);
						}
					}
				}
            }
			return result;
		}

        public List<ContractsClose> GetContractsCloseFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            List<ContractsClose> contractsCloseList = new List<ContractsClose>();
            // Only documents whose "ТипСведений" contains "расторжение" (trimmed, lower-cased) are
            // treated as termination notices; the Find check first keeps First from throwing when
            // the element is absent.
            foreach (var obj in xmlObj.Where(x => x.Type == "ДокументСсылка.СведенияОбИсполненииКонтракта" && x.PravName == "СведенияОбИсполненииКонтракта"
                                                  && x.Elements.Find(y => y.Name == "ТипСведений") != null
                                                  && x.Elements.First(y => y.Name == "ТипСведений").Value.ToLower().Trim().Contains("расторжение")))
            {
                // -1 means no registry contract was matched; every lookup below runs only while
                // the id is still not positive, so the first lookup that returns a positive id
                // wins.
                int contractId = -1;

                if (obj.Elements.Find(x => x.Name == "РеестрКонтрактов") != null)
                {
                    if (contractId <= 0)
                    {
                        // Lookup order is the registry number "НомерНаООС", then "Номер" by the
                        // same registry lookup, then the contract number, then the tender notice
                        // number. Reordering changes which contract is picked when several keys
                        // are present.
                        if (obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "НомерНаООС") != null)
                        {
                            if (!String.IsNullOrWhiteSpace(obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерНаООС").Value))
                            {
                                contractId = ServerProxyCommon.Instance.Get1cContractsIdByReestrNumber(obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерНаООС").Value);
                            }
                        }
                    }
                    if (contractId <= 0)
                    {
                        if (obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "Номер") != null)
                        {
                            if (!String.IsNullOrWhiteSpace(obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "Номер").Value))
                            {
                                contractId = ServerProxyCommon.Instance.Get1cContractsIdByReestrNumber(obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "Номер").Value);
                            }
                        }
                    }
                    if (contractId <= 0)
                    {
                        if (obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "НомерКонтракта") != null)
                        {
                            if (!String.IsNullOrWhiteSpace(obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерКонтракта").Value))
                            {
                                contractId = ServerProxyCommon.Instance.Get1cContractsIdByContractNumber(obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерКонтракта").Value);
                            }
                        }
                    }
                    if (contractId <= 0)
                    {
                        if (obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "НомерИзвещенияОПроведенииТоргов") != null)
                        {
                            if (!String.IsNullOrWhiteSpace(obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерИзвещенияОПроведенииТоргов").Value))
                            {
                                contractId = ServerProxyCommon.Instance.Get1cContractsIdByNumIzv(obj.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерИзвещенияОПроведенииТоргов").Value);
                            }
                        }
                    }
                }

                // Documents that match no contract are dropped without an entry or a correlation
                // record.
                if (contractId > 0)
                {
                    // First throws if the document link has no "{УникальныйИдентификатор}"
                    // property, which stops the whole batch rather than skipping this document.
                    string contractGuid = obj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                    if (!String.IsNullOrWhiteSpace(contractGuid))
                    {
                        // The correlation is added only when the lookup by this document's
                        // identifier returns a negative value, so re-importing the same document
                        // does not add it twice.
                        if (ServerProxyCommon.Instance.GetContractsExecutionAndCloseIdByGuid(contractGuid) < 0)
                        {
                            ServerProxyCommon.Instance.AddContractsExecutionAndCloseCorrelation(contractGuid, contractId);
                        }
                    }
                    ContractsClose newContractsClose = new ContractsClose(contractId);

                    if (obj.Elements.Find(x => x.Name == "ДатаУведомленияРасторжение") != null)
                    {
                        if (!String.IsNullOrWhiteSpace(obj.Elements.First(x => x.Name == "ДатаУведомленияРасторжение").Value))
                        {
                            newContractsClose.DateClose = convertDateFrom1c(obj.Elements.First(x => x.Name == "ДатаУведомленияРасторжение").Value);
                        }
                    }
                    if (obj.Elements.Find(x => x.Name == "ОснованиеРасторжения") != null)
                    {
                        newContractsClose.Ground = obj.Elements.First(x => x.Name == "ОснованиеРасторжения").Value;
                    }
                    if (obj.Elements.Find(x => x.Name == "Оплачено") != null)
                    {
                        if (!String.IsNullOrWhiteSpace(obj.Elements.First(x => x.Name == "Оплачено").Value))
                        {
                            // Any comma is swapped for a dot and Convert.ToDecimal parses with the
                            // invariant culture, so "1500.25" reads as 1500.25 on every machine.
                            newContractsClose.Summ = Convert.ToDecimal(obj.Elements.First(x => x.Name == "Оплачено").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                    contractsCloseList.Add(newContractsClose);
                }
            }
            return contractsCloseList;
        }

        /// <summary>
        /// Keys are "contractGuid|paymentGuid", so one payment document yields one entry;
        /// Dictionary.Add throws if the export repeats the same pair.
        /// </summary>
        public Dictionary<string, ContractsExecution> GetContractExecutionFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, ContractsExecution> contractsExecCollection = new Dictionary<string, ContractsExecution>();
            foreach (var obj in xmlObj.Where(x => x.Type == "ДокументСсылка.КассовоеВыбытие" && x.PravName == "КассовоеВыбытие"))
            {
                string execContractGuid = obj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                string contractGuid = String.Empty;

                if (obj.Link.Props.Find(x => x.Name == "Договор") != null)
                {
                    if (obj.Link.Props.First(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                    {
                        contractGuid = obj.Link.Props.First(x => x.Name == "Договор").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                    }
                }
                // Payments without a contract identifier are skipped, since the key and the later
                // contract match depend on it.
                if (!String.IsNullOrWhiteSpace(contractGuid))
                {
                    // Id -1 marks a payment not yet known in the registry; it is replaced below
                    // when an earlier import recorded this payment's identifier.
                    ContractsExecution contractsExecution = new ContractsExecution(-1);

                    string dateSt = obj.Link.Props.First(x => x.Name == "Дата").Value;
                    if (!String.IsNullOrWhiteSpace(dateSt))
                    {
                        contractsExecution.DateExecution = convertDateFrom1c(dateSt);
                    }
                    string summSt = obj.Link.Props.First(x => x.Name == "СуммаДокументаВВалюте").Value;
                    if (!String.IsNullOrWhiteSpace(summSt))
                    {
                        // Parsed with the invariant culture, as the termination sums are.
                        contractsExecution.Summ = Convert.ToDecimal(summSt.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    int contractsExecutionId = ServerProxyCommon.Instance.Get1cExecDogovorIdByGuid(execContractGuid);
                    if (contractsExecutionId > -1)
                    {
                        contractsExecution.Id = contractsExecutionId;
                        // An absent "ПометкаУдаления" counts as not marked. The flag is
                        // compared to the exact string "true".
                        if (obj.Elements.Find(x => x.Name == "ПометкаУдаления")?.Value == "true")
                        {
                            // A known payment marked for deletion is flagged deleted and its
                            // correlation removed, so a later import treats the same identifier as
                            // new.
                            contractsExecution.Delete();
                            ServerProxyCommon.Instance.RemoveExecuteDogovorCorrelation1c(execContractGuid);
                        }
                        else
                        {
                            // A known payment that is not marked for deletion is flagged changed
                            // so its date and sum overwrite the stored ones.
                            contractsExecution.SetChanged();
                        }
                    }
                    else
                    {
                        if (obj.Elements.Find(x => x.Name == "ПометкаУдаления")?.Value == "true")
                        {
                            // A new payment already marked for deletion is flagged unchanged,
                            // which keeps it in the result but apart from new entries.
                            contractsExecution.SetUnchanged();
                        }
                    }
                    contractsExecCollection.Add(contractGuid + "|" + execContractGuid, contractsExecution);
                }
            }
            return contractsExecCollection;
        }

		/// <summary>
		/// Загрузка данных из выгруженного из 1С объекта
		/// </summary>
		/// <param name="xmlObj">Объекты</param>
		/// <returns>Словарь ключ "Guid_договора"|"Guid", 
		/// значение - информация об уже введенных расходах</returns>
		public System.Collections.Generic.Dictionary<string, DogovorExecution> 
			GetDogovorExecutionFrom1cXmlObj(System.Collections.Generic.List<x1cObj> xmlObj)
		{
			Dictionary<string, DogovorExecution> res = new System.Collections.Generic.Dictionary<string, DogovorExecution>();

			//Поиск введенных расходов в 1С
			if (xmlObj.Count(x => x.Type == "ДокументСсылка.КассовоеВыбытие" &&
								 x.PravName == "КассовоеВыбытие") > 0)
			{

				foreach (x1cObj obj in xmlObj.Where(x => x.Type == "ДокументСсылка.КассовоеВыбытие" &&
														 x.PravName == "КассовоеВыбытие"))
				{
					// идентификатор записи 1С
					string Guid = obj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value; 
					string DogovorUid = string.Empty;
					if (obj.Link.Props.Find(x => x.Name == "Договор") != null)
						if (obj.Link.Props.First(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
							DogovorUid = obj.Link.Props.First(x => x.Name == "Договор").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

					if (!string.IsNullOrWhiteSpace(DogovorUid))
					{
						// Id -1 marks a record not yet on the server; it stays -1 unless a
						// correlation is found below.
						DogovorExecution tempDogovorExecution = new DogovorExecution(-1); 
						string dateExecution = obj.Link.Props.First(x => x.Name == "Дата").Value;
						if (!string.IsNullOrEmpty(dateExecution))
						{
							// Parsed with the current culture, while the request block below uses
							// convertDateFrom1c for the same kind of value.
							tempDogovorExecution.DateExecution = Convert.ToDateTime(dateExecution);
						}
						string Summ = obj.Link.Props.First(x => x.Name == "СуммаДокументаВВалюте").Value;
						if (!string.IsNullOrEmpty(Summ))
						{
							// Parsed with the invariant culture, a comma being read as the
							// decimal dot, as in the request block below.
							tempDogovorExecution.Summ = Convert.ToDecimal(Summ.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
						}
						// A missing table part, record or property leaves the value null and
						// the code unset.
						string КБК = obj.TablePart.Find(x => x.Name == "РасшифровкаПлатежа")
							?.Records.Find(x => x.Name == "КБКНазначениеПлатежа")
							?.Link.Props.Find(x => x.Name == "Наименование")?.Value;
						string КОСГУ = obj.TablePart.Find(x => x.Name == "РасшифровкаПлатежа")
							?.Records.Find(x => x.Name == "КОСГУНазначениеПлатежа")
							?.Link.Props.Find(x => x.Name == "Код")?.Value;
						if (!string.IsNullOrEmpty(КБК) && !string.IsNullOrEmpty(КОСГУ))
						{
							// Code is KBK name followed by KOSGU code with no separator, set only
							// when both are present.
							tempDogovorExecution.QualifierCode = КБК + КОСГУ;
						}

						// Correlation lookup hits the server twice per document; any id above -1,
						// including 0, counts as an existing record here, unlike the later check.
						if (ServerProxyCommon.Instance.Get1cExecDogovorIdByGuid(Guid) > -1) //Если уже есть корреляция
						{ //Изменение записи
							tempDogovorExecution.Id = ServerProxyCommon.Instance.Get1cExecDogovorIdByGuid(Guid);
							// An absent "ПометкаУдаления" counts as not marked.
							if (obj.Elements.Find(x => x.Name == "ПометкаУдаления")?.Value == "true")
							{ //Удаление
								// The correlation is dropped right after marking for deletion, so
								// a later import of the same Guid is no longer found and is
								// ignored if still marked deleted.
								tempDogovorExecution.Delete();
								ServerProxyCommon.Instance.RemoveExecuteDogovorCorrelation1c(Guid); //Удаление корреляции
							}
							else
								tempDogovorExecution.SetChanged();
						}
						else if (obj.Elements.Find(x => x.Name == "ПометкаУдаления")?.Value == "true")
							tempDogovorExecution.SetUnchanged(); //Игнорируем удаленные
						// Key is "contract uid|record uid"; Dictionary.Add throws if the same key
						// comes twice, which happens when the export holds a document more than
						// once.
						res.Add(DogovorUid+"|" + Guid, tempDogovorExecution);
					}
				}
			}

			//Наполнение сведений о расходах по реестрам
			if (xmlObj.Count(x => x.Type == "ДокументСсылка.ЗаявкаНаКассовыйРасход" &&
								 x.PravName == "ЗаявкаНаКассовыйРасход") > 0)
			{

				// Requests explicitly marked unpaid ("false") are skipped; a missing flag or any
				// other value counts as paid.
				foreach (x1cObj obj in xmlObj.Where(x => x.Type == "ДокументСсылка.ЗаявкаНаКассовыйРасход" &&
														 x.PravName == "ЗаявкаНаКассовыйРасход" &&
														 (x.Elements.Find(y => y.Name == "Оплачено") == null ||
														 x.Elements.First(y => y.Name == "Оплачено").Value != "false")))
				{
					if (obj.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
					{
						if (!string.IsNullOrWhiteSpace(obj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value))
						{ //Уникальный идентификатор в 1С
							string Guid = obj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
							string DogovorUid = string.Empty;
							if (obj.Elements.Find(x => x.Name == "Договор") != null)
								if (obj.Elements.First(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
									DogovorUid = obj.Elements.First(x => x.Name == "Договор").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

							if (!string.IsNullOrWhiteSpace(DogovorUid))
							{
								DogovorExecution tempDogovorExecution = new DogovorExecution(-1);
								// The confirming document date wins; the document's own date is
								// used only when that element is absent, not when it is empty.
								if (obj.Elements.Find(x => x.Name == "ДатаПодтверждающегоДокумента") != null)
								{
									string dateExecution = obj.Elements.First(x => x.Name == "ДатаПодтверждающегоДокумента").Value;
									if (!string.IsNullOrWhiteSpace(dateExecution))
									{
										tempDogovorExecution.DateExecution = convertDateFrom1c(dateExecution);
									}
								}
								else
								if (obj.Link.Props.Find(x => x.Name == "Дата") != null)
								{
									string dateExecution = obj.Link.Props.First(x => x.Name == "Дата").Value;
									if (!string.IsNullOrWhiteSpace(dateExecution))
									{
										tempDogovorExecution.DateExecution = convertDateFrom1c(dateExecution);
									}
								}

								if (obj.Elements.Find(x => x.Name == "СуммаДокумента") != null)
								{
									string Summ = obj.Elements.First(x => x.Name == "СуммаДокумента").Value;
									if (!string.IsNullOrWhiteSpace(Summ))
									{
										// Parsed with the invariant culture, a comma being read as
										// the decimal dot.
										tempDogovorExecution.Summ = Convert.ToDecimal(Summ.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
									}
								}

								if (obj.TablePart.Find(x => x.Name == "РасшифровкаПлатежа") != null)
								{
									if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.Count() > 0)
									{
										if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.Find(y => y.Name == "КБКНазначениеПлатежа") != null)
										{
											// KBK name is preferred, its code is the fallback;
											// KOSGU code is then appended, so with no KBK the code
											// is just the KOSGU code.
											if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.First(x => x.Name == "КБКНазначениеПлатежа")
																										   .Link.Props.Find(x => x.Name == "Наименование") != null)
												tempDogovorExecution.QualifierCode =
													obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа")
																 .Records.First(x => x.Name == "КБКНазначениеПлатежа")
																 .Link.Props.First(x => x.Name == "Наименование").Value;
											else if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.First(x => x.Name == "КБКНазначениеПлатежа")
																										   .Link.Props.Find(x => x.Name == "Код") != null)
												tempDogovorExecution.QualifierCode =
													obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа")
																 .Records.First(x => x.Name == "КБКНазначениеПлатежа")
																 .Link.Props.First(x => x.Name == "Код").Value;
										}
										if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.Find(y => y.Name == "КОСГУНазначениеПлатежа") != null)
										{
											if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.First(x => x.Name == "КОСГУНазначениеПлатежа")
																										   .Link.Props.Find(x => x.Name == "Код") != null)
												tempDogovorExecution.QualifierCode +=
													obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа")
																 .Records.First(x => x.Name == "КОСГУНазначениеПлатежа")
																 .Link.Props.First(x => x.Name == "Код").Value;
										}
									}
								} 

								if(obj.TablePart.Find(x=>x.Name == "РеквизитыДокументаОснования") != null)
								{
									if (obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования").Records.Count() > 0)
									{
										if(obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования").Records.Find(y => y.Name == "ДокументОснованиеВид") != null)
										{
											// Ground builds like "kind №number от date"; parts
											// missing from the export are left out and Trim
											// removes the leading space that follows.
											tempDogovorExecution.Ground = obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования")
																			   .Records.First(x => x.Name == "ДокументОснованиеВид")
																			   .Value;
										}
										if(obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования").Records.Find(y => y.Name == "ДокументОснованиеНомер") != null)
										{
											tempDogovorExecution.Ground += string.Format(" №{0}", obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования")
																			   .Records.First(x => x.Name == "ДокументОснованиеНомер")
																			   .Value);
										}
										if(obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования").Records.Find(y => y.Name == "ДокументОснованиеДата") != null)
										{
											string dateExecution = obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования")
																			   .Records.First(x => x.Name == "ДокументОснованиеДата")
																			   .Value;
											if(!string.IsNullOrWhiteSpace(dateExecution))
												tempDogovorExecution.Ground += string.Format(" от {0}", convertDateFrom1c(dateExecution).ToString("d"));
										}
										// Trim assumes Ground is non-null here, which holds only
										// if at least one of the three records was found or the
										// type starts it non-null.
										tempDogovorExecution.Ground = tempDogovorExecution.Ground.Trim();
									}
								}

								int idEntity = ServerProxyCommon.Instance.Get1cExecDogovorIdByGuid(Guid);
								// Here only ids above 0 count as existing, so an id of 0 is
								// treated as new, unlike the cash disposal block.
								if (idEntity > 0) //Если уже есть корреляция
								{ //Изменение записи
									tempDogovorExecution.Id = idEntity;
									if (obj.Elements.Find(x => x.Name == "ПометкаУдаления")?.Value == "true")
									{ //Удаление
										tempDogovorExecution.Delete();
										ServerProxyCommon.Instance.RemoveExecuteDogovorCorrelation1c(Guid); //Удаление корреляции
									}
									else
										tempDogovorExecution.SetChanged();
								}
								else if (obj.Elements.Find(x => x.Name == "ПометкаУдаления")?.Value == "true")
									tempDogovorExecution.SetUnchanged(); //Игнорируем удаленные
								// Same key format as the first block; a request whose Guid was
								// already added as a cash disposal makes Add throw instead of
								// overwriting.
								res.Add(DogovorUid + "|" + Guid, tempDogovorExecution);
							}
						}
					}
				}
			}

			return res;
		}

        /// <summary>
        /// Загрузка данных из выгруженного из 1С объекта
        /// </summary>
        /// <param name="xmlObj">Объекты</param>
        /// <returns>Результат выполнения</returns>
        public string Save1cXmlCompetition(System.Collections.Generic.List<x1cObj> xmlObj)
        {
            string res = null;
            System.Collections.Generic.List<x1cObj> listOrganisationObj = ImportOrganisationsObj(xmlObj);
            // Nothing is imported and null is returned when the organisations from the export are
            // not present; callers must handle null.
            if (!PresenceOrganisationInCT(listOrganisationObj))
                return res;
            // All four dictionaries are keyed by 1C identifiers: competitions and lots by
            // competition key, positions and plans by lot key.
            var dictCompetitions = GetCompetitionsFrom1cXmlObj(xmlObj);
            var dictLots = GetLotsFrom1cXmlObj(xmlObj);
            var dictLotPositions = GetLotPositionsFrom1cXmlObj(xmlObj);
            var dictCompetitionPlacingPlans = GetCompetitionPlansFrom1cXmlObj(xmlObj);
            foreach (var curCompetition in dictCompetitions)
            {
                if (dictLots.ContainsKey(curCompetition.Key))
                {
                    foreach (var curLot in dictLots[curCompetition.Key])
                    {
                        if (dictLotPositions.ContainsKey(curLot.Key))
                        {
                            foreach (var curLotPosition in dictLotPositions[curLot.Key])
                            {
                                // Add throws on a duplicate key, so running the merge twice over
                                // the same lot objects fails.
                                curLot.Value.LotPositions.Add(curLotPosition.Key, curLotPosition.Value);
                            }
                        }
                        if (dictCompetitionPlacingPlans.ContainsKey(curLot.Key))
                        {
                            foreach (var curLotPlacingPlan in dictCompetitionPlacingPlans[curLot.Key])
                            {
                                curLot.Value.LotPlacingPlan.Add(curLotPlacingPlan.Key, curLotPlacingPlan.Value);
                            }
                        }
                    }
                }
                // Each competition is saved separately; a competition without lots is still sent
                // with an empty lot dictionary.
                ServerProxyCommon.Instance.SaveCompetitionData1c(curCompetition.Key, curCompetition.Value,
                    dictLots.ContainsKey(curCompetition.Key) ? dictLots[curCompetition.Key] : new Dictionary<string, Lot1c>());
            }
            // Count reports every competition sent, not only those the server accepted.
            res = string.Format("Торгов импортировано: {0}", dictCompetitions.Count());
            return res;
        }

        /// <summary>
        /// Builds one tender entry per active purchase record, keyed by its unique identifier.
        /// Returns an empty dictionary when no record passes the filter.
        /// </summary>
        public Dictionary<string, Competition1c> GetCompetitionsFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, Competition1c> competitions = new Dictionary<string, Competition1c>();

            // A record is kept only if its type and name mark it as a purchase and none of the
            // three flags excludes it. A missing status, deletion mark or application flag counts
            // as "not excluded", so records without these elements still pass.
            var docEl = xmlObj.Where(
                  x => x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка" &&
                  (x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") &&
                  (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true") && 
                  (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.First(y => y.Name == "ЭтоЗаявка").Value != "true")).ToList();

                    foreach (var item in docEl)

                    {
                        // Find returns null when the identifier property is absent, and reading
                        // Value then throws. The blank check below only covers a property that is
                        // present but empty.
                        string id =  item.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                        // Records with a blank identifier cannot be keyed, so they are dropped
                        // before any other work.
                        if (string.IsNullOrWhiteSpace(id))
                        {
                            continue;
                        }
                        Competition1c competition = new Competition1c { };
                        // The customer element is assumed to be present. Without it, Link is read
                        // from null and the whole import throws.
                        string organisationNpp = item.Elements.Find(x => x.Name == "Заказчик").Link.Npp;
                        // The customer is resolved by its sequence number within the same export.
                        // If no such object exists, CustomerId keeps its default.
                        x1cObj organisation = xmlObj.Find(x=>x.Npp == organisationNpp);
                        if(organisation!=null)
                        {
                            string organisationID = organisation.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                            // Maps the exported organisation identifier to a local customer
                            // through the server proxy.
                            competition.CustomerId = ServerProxyCommon.Instance.GetOrganisation1c(organisationID);
                        }
                        // The number comes from the link properties, not from Elements, unlike the
                        // other fields.
                        if (item.Link.Props.Find(x => x.Name == "Номер") != null)
                        {
                            competition.CompCode = item.Link.Props.First(x => x.Name == "Номер").Value;
                        }

                        if (item.Elements.Find(x => x.Name == "Наименование") != null)
                        {
                            competition.Name = item.Elements.First(x => x.Name == "Наименование").Value;
                        }

                        // Only the literal "true" sets the closed status. Any other value, or a
                        // missing element, leaves Status as it is.
                        if (item.Elements.Find(x => x.Name == "ЗакрытыеТорги") != null)
                        {
                            if (item.Elements.First(y => y.Name == "ЗакрытыеТорги").Value == "true")
                            {
                                competition.Status = "CLOSED";
                            }
                        }

                        if (item.Elements.Find(x => x.Name == "ТипДокумента") != null)
                        {
                            if(item.Elements.First(x=>x.Name == "ТипДокумента").Link.Props.Find(x=>x.Name == "Код")!=null)
                            {
                                // An unmapped type code becomes -1 rather than null.
                                competition.Type = GetCompType(item.Elements.First(x => x.Name == "ТипДокумента").Link.Props.First(x => x.Name == "Код").Value) ?? (-1);
                            }
                        }

                        
                            if (item.Elements.Find(x => x.Name == "ЭлектроннаяПлощадка") != null)
                            {
                                if (item.Elements.First(x => x.Name == "ЭлектроннаяПлощадка").Link.Props.Find(x => x.Name == "КодНаООС") != null)
                                {
                                    competition.TradePlatformCode = item.Elements.First(x => x.Name == "ЭлектроннаяПлощадка").Link.Props.First(x => x.Name == "КодНаООС").Value;
                                }
                            }
                        
                            // The notice number is copied as is, with no blank check, so an empty
                            // string can be stored.
                            if(item.Elements.Find(x => x.Name == "НомерИзвещения") != null)
                            {
                                competition.ReestrNumberOS = item.Elements.First(x => x.Name == "НомерИзвещения").Value;
                            }

                        // Each date field is converted only when its element exists and is not
                        // blank. Otherwise the property keeps its default value.
                        if (item.Elements.Find(x => x.Name == "ДатаПубликации") != null)
                        {
                            if(!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "ДатаПубликации").Value))
                            {
                                competition.DatePublic = convertDateFrom1c(item.Elements.First(x => x.Name == "ДатаПубликации").Value);
                            }
                        }

                        if (item.Elements.Find(x => x.Name == "КДДатаНачалаПредоставления") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "КДДатаНачалаПредоставления").Value))
                            {
                                competition.DocProvidingStartDate = convertDateFrom1c(item.Elements.First(x => x.Name == "КДДатаНачалаПредоставления").Value);
                            }
                        }

                        if (item.Elements.Find(x => x.Name == "КДДатаОкончанияПредоставления") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "КДДатаОкончанияПредоставления").Value))
                            {
                                competition.DocProvidingEndDate = convertDateFrom1c(item.Elements.First(x => x.Name == "КДДатаОкончанияПредоставления").Value);
                            }
                        }

                        if (item.Elements.Find(x => x.Name == "ИзменениеДатаДокумента") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "ИзменениеДатаДокумента").Value))
                            {
                                competition.PublicationChangeDate = convertDateFrom1c(item.Elements.First(x => x.Name == "ИзменениеДатаДокумента").Value);
                            }
                        }

                        // Extra dates arrive as rows of the additional information table. Each row
                        // pairs a characteristic code with a value.
                        foreach (var table in item.TablePart.Where(x=>x.Name == "ДополнительнаяИнформация"))
                        {
                            if(table.Records.Find(x=>x.Name == "Характеристика")!=null)
                            {
                                if (table.Records.First(x => x.Name == "Характеристика").Link.Props.Find(x => x.Name == "Код") != null)
                                {
                                    // Codes that match no case are ignored. When several rows
                                    // share a code, the last one processed wins.
                                    switch (table.Records.First(x => x.Name == "Характеристика").Link.Props.First(x => x.Name == "Код").Value)
                                    {
                                        case "ДатаИВремяНачалаПодачиЗаявок":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.BiddingStartDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        case "ДатаИВремяОкончанПодачиЗаявок":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.BiddingEndDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        case "ДатаИВремяВскрытия":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.CoversOpeningDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        case "ДатаИВремяРассмотрения":
                                        // Both of these codes fill the same property. If a record
                                        // has both, the row met later overwrites the earlier one.
                                        case "ДатаИВремяПКО":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.OfferConsideringDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        case "ДатаИВремяПодведенияИтогов":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.FinishDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        case "ДатаИВремяПроведенияЗакупки":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.AuctionStartDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        // This code maps to a different property from the one
                                        // filled by the codes above.
                                        case "ДатаИВремяРассмотрения2":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.OfferEstimatingDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                    }
                                }
                            }
                        }

                        // A documentation delivery place is kept as a custom attribute, and only
                        // when it is non-blank.
                        if (item.Elements.Find(x => x.Name == "КДМестоПредоставления") != null)
                        { 
                            if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "КДМестоПредоставления").Value))
                            {
                                competition.Attributes.Add(new PlacingAttribute(new PlacingAttributeInfo() ));
                                // The new attribute is the last one in the list, so it is set
                                // through Last() right after being added. Adding anything in
                                // between would change which attribute gets the name.
                                competition.Attributes.Last().CustomName = "DocumentationDeliveryPlace";
                                competition.Attributes.Last().TextValue = item.Elements.First(x => x.Name == "КДМестоПредоставления").Value;
                            }
                        }

                    // The documentation providing order follows the same rule as the delivery
                    // place. When both are present, the delivery place attribute comes first.
                    if (item.Elements.Find(x => x.Name == "КДПорядокПредоставления") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "КДПорядокПредоставления").Value))
                        {
                            competition.Attributes.Add(new PlacingAttribute(new PlacingAttributeInfo() ));
                            competition.Attributes.Last().CustomName = "DocumentationProvidingOrder";
                            competition.Attributes.Last().TextValue = item.Elements.First(x => x.Name == "КДПорядокПредоставления").Value;
                        }
                    }

                    // When an identifier repeats, the first entry is kept and later ones are built
                    // and then discarded.
                    if (!competitions.ContainsKey(id))
                        {
                            competitions.Add(id, competition);
                        }
                    }


            return competitions;
        }

        /// <summary>
        /// Returns lots keyed by tender GUID, then by lot GUID. Only the first lot seen for a pair
        /// is kept; later duplicates are silently dropped.
        /// </summary>
        public Dictionary<string, Dictionary<string, Lot1c>> GetLotsFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            var returnedLots = new Dictionary<string, Dictionary<string, Lot1c>>();
            // A purchase document is kept unless it has status "Архивный", a deletion mark of
            // "true" or a request flag of "true"; a missing element never excludes it.
            var lotElements = xmlObj.Where(x => x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка" && (x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") && (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true") && (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.First(y => y.Name == "ЭтоЗаявка").Value != "true")).ToList();
            foreach (var lotElement in lotElements)
            {
                // The tender GUID is read once per document. If the property is absent, Find
                // returns null and reading Value throws.
                var tenderGuid = lotElement.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;

                var lotParts = lotElement.TablePart.Where(x => x.Name == "Лоты");
                foreach (var lotPart in lotParts)
                {
                    // A lot row without a "ГУИД" record throws here rather than being skipped;
                    // only present but blank values reach the skip below.
                    var lotGuid = lotPart.Records.Find(x => x.Name == "ГУИД").Value;

                    // Rows with a blank lot or tender GUID are skipped because they could not be
                    // placed in the result dictionaries.
                    if (string.IsNullOrWhiteSpace(lotGuid) || string.IsNullOrWhiteSpace(tenderGuid))
                    {
                        continue;
                    }

                    var lot = new Lot1c();

                    if (lotPart.Records.Find(x => x.Name == "Наименование") != null)
                    {
                        lot.Name = lotPart.Records.First(x => x.Name == "Наименование").Value;
                    }

                    if (lotPart.Records.Find(x => x.Name == "ЦенаЛота") != null)
                    {
                        // Any comma is swapped for a dot and Convert.ToDecimal parses with the
                        // invariant culture. An empty or whitespace value becomes 0, and text that
                        // is not a number throws and stops the whole import.
                        lot.Summ = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "ЦенаЛота").Value) ? "0" : lotPart.Records.First(x => x.Name == "ЦенаЛота").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    var organisationId = 0;
                    // A row without a "Заказчик" record throws here. If the referenced object is
                    // not in the same export, organisationId stays 0 and is still written into the
                    // guarantees.
                    var npp = lotPart.Records.Find(x => x.Name == "Заказчик").Link.Npp;
                    var organisation = xmlObj.Find(x => x.Npp == npp);
                    if (organisation != null)
                    {
                        var organisationGuid = organisation.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                        // This makes one server call per lot row, so large exports make many round
                        // trips.
                        organisationId = ServerProxyCommon.Instance.GetOrganisation1c(organisationGuid);
                    }

                    var guarantee = new Guarantee();

                    if (lotPart.Records.Find(x => x.Name == "СуммаОбеспечЗаявки") != null)
                    {
                        guarantee.Sum = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "СуммаОбеспечЗаявки").Value) ? "0" : lotPart.Records.First(x => x.Name == "СуммаОбеспечЗаявки").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (lotPart.Records.Find(x => x.Name == "ПроцентОбеспечЗаявки") != null)
                    {
                        guarantee.Percent = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "ПроцентОбеспечЗаявки").Value) ? "0" : lotPart.Records.First(x => x.Name == "ПроцентОбеспечЗаявки").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (lotPart.Records.Find(x => x.Name == "ЛицевойСчетОбеспечЗаявки") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "ЛицевойСчетОбеспечЗаявки").Value))
                        {
                            guarantee.PersonalAccount = lotPart.Records.First(x => x.Name == "ЛицевойСчетОбеспечЗаявки").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "РасчетныйСчетОбеспечЗаявки") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "РасчетныйСчетОбеспечЗаявки").Value))
                        {
                            guarantee.CurrentAccount = lotPart.Records.First(x => x.Name == "РасчетныйСчетОбеспечЗаявки").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "РеквизитыСчетаЗаявки") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "РеквизитыСчетаЗаявки").Value))
                        {
                            guarantee.BankName = lotPart.Records.First(x => x.Name == "РеквизитыСчетаЗаявки").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "БИКОбеспечЗаявки") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "БИКОбеспечЗаявки").Value))
                        {
                            guarantee.BIK = lotPart.Records.First(x => x.Name == "БИКОбеспечЗаявки").Value;
                        }
                    }

                    // An application security entry is added only for a positive sum. A percent or
                    // account details alone, with a zero or missing sum, are discarded.
                    if (guarantee.Sum.HasValue && guarantee.Sum.Value > 0)
                    {
                        // Add, then Last(), works only because nothing else appends to Guarantees
                        // between these lines.
                        lot.Guarantees.Add(new LotGuarantee());
                        lot.Guarantees.Last().GuaranteeType = GuaranteeTypes.ApplicationSecurity;
                        lot.Guarantees.Last().CustomerId = organisationId;
                        lot.Guarantees.Last().Guarantee = guarantee;
                    }

                    var supplierGuarantee = new Guarantee();

                    if (lotPart.Records.Find(x => x.Name == "СуммаОбеспечКонтракта") != null)
                    {
                        supplierGuarantee.Sum = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "СуммаОбеспечКонтракта").Value) ? "0" : lotPart.Records.First(x => x.Name == "СуммаОбеспечКонтракта").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (lotPart.Records.Find(x => x.Name == "ПроцентОбеспечКонтракта") != null)
                    {
                        supplierGuarantee.Percent = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "ПроцентОбеспечКонтракта").Value) ? "0" : lotPart.Records.First(x => x.Name == "ПроцентОбеспечКонтракта").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (lotPart.Records.Find(x => x.Name == "ЛицевойСчетОбеспечКонтракта") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "ЛицевойСчетОбеспечКонтракта").Value))
                        {
                            supplierGuarantee.PersonalAccount = lotPart.Records.First(x => x.Name == "ЛицевойСчетОбеспечКонтракта").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "РасчетныйСчетОбеспечКонтракта") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "РасчетныйСчетОбеспечКонтракта").Value))
                        {
                            supplierGuarantee.CurrentAccount = lotPart.Records.First(x => x.Name == "РасчетныйСчетОбеспечКонтракта").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "РеквизитыСчетаКонтракта") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "РеквизитыСчетаКонтракта").Value))
                        {
                            supplierGuarantee.BankName = lotPart.Records.First(x => x.Name == "РеквизитыСчетаКонтракта").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "БИКОбеспечКонтракта") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "БИКОбеспечКонтракта").Value))
                        {
                            supplierGuarantee.BIK = lotPart.Records.First(x => x.Name == "БИКОбеспечКонтракта").Value;
                        }
                    }

                    // This follows the same rule as the application security: the contract
                    // security is attached only when its sum is above 0. Both entries share the
                    // same customer id.
                    if (supplierGuarantee.Sum.HasValue && supplierGuarantee.Sum.Value > 0)
                    {
                        lot.Guarantees.Add(new LotGuarantee());
                        lot.Guarantees.Last().GuaranteeType = GuaranteeTypes.ContractSecurity;
                        lot.Guarantees.Last().CustomerId = organisationId;
                        lot.Guarantees.Last().Guarantee = supplierGuarantee;
                    }

                    // The outer entry is created on first use so lots from one tender collect
                    // under a single key.
                    if (!returnedLots.ContainsKey(tenderGuid))
                    {
                        returnedLots.Add(tenderGuid, new Dictionary<string, Lot1c>());
                    }

                    if (!returnedLots[tenderGuid].ContainsKey(lotGuid))
                    {
                        returnedLots[tenderGuid].Add(lotGuid, lot);
                    }
                }
            }

            return returnedLots;
        }

        /// <summary>
        /// Returns positions keyed by lot GUID, then by position GUID, from the "Предметы" table
        /// parts. Tender GUIDs are not used here, so matching lot GUIDs in different tenders merge
        /// into one inner dictionary, and the first position with a given GUID wins.
        /// </summary>
        public Dictionary<string, Dictionary<string, LotPosition>> GetLotPositionsFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            var returnedLots = new Dictionary<string, Dictionary<string, LotPosition>>();
            // This is the same document filter as in GetLotsFrom1cXmlObj. Keep the two in step so
            // that positions are only read for lots that are also returned.
            var lotElements = xmlObj.Where(x => x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка" && (x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") && (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true") && (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.First(y => y.Name == "ЭтоЗаявка").Value != "true")).ToList();

            foreach (var lotElement in lotElements)
            {
                var lotParts = lotElement.TablePart.Where(x => x.Name == "Предметы");
                foreach (var lotPart in lotParts)
                {
                    // A missing "ГУИДЛот" or "ГУИД" record throws instead of skipping the row.
                    var lotGuid = lotPart.Records.Find(x => x.Name == "ГУИДЛот").Value;
                    var positionGuid = lotPart.Records.Find(x => x.Name == "ГУИД").Value;

                    if (string.IsNullOrWhiteSpace(lotGuid) || string.IsNullOrWhiteSpace(positionGuid))
                    {
                        continue;
                    }

                    var lotPosition = new LotPosition();

                    var npp = lotPart.Records.Find(x => x.Name == "Заказчик").Link.Npp;
                    var organisation = xmlObj.Find(x => x.Npp == npp);
                    if (organisation != null)
                    {
                        var organisationGuid = organisation.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                        // If the customer object is not in the export, RecipientId keeps its
                        // default value.
                        lotPosition.RecipientId = ServerProxyCommon.Instance.GetOrganisation1c(organisationGuid);
                    }

                    if (lotPart.Records.Find(x => x.Name == "Количество") != null)
                    {
                        // Quantity, price and sum are parsed separately. Sum is taken as exported
                        // and never computed as quantity times price, so for example 3 × 10,5 does
                        // not have to equal the stored sum.
                        lotPosition.Quantity = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "Количество").Value) ? "0" : lotPart.Records.First(x => x.Name == "Количество").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (lotPart.Records.Find(x => x.Name == "Цена") != null)
                    {
                        lotPosition.Price = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "Цена").Value) ? "0" : lotPart.Records.First(x => x.Name == "Цена").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (lotPart.Records.Find(x => x.Name == "Сумма") != null)
                    {
                        lotPosition.Sum = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "Сумма").Value) ? "0" : lotPart.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (lotPart.Records.Find(x => x.Name == "Продукция") != null)
                    {
                        // The product name comes from another object in the same export, looked up
                        // by Npp. If that object is absent, Name stays unset.
                        var posNpp = lotPart.Records.Find(x => x.Name == "Продукция").Link.Npp;
                        var position = xmlObj.Find(x => x.Npp == posNpp);
                        if (position != null)
                        {
                            if (position.Elements.Find(x => x.Name == "Наименование") != null)
                            {
                                lotPosition.Name = position.Elements.First(x => x.Name == "Наименование").Value;
                            }
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "ОКЕИ") != null)
                    {
                        if (lotPart.Records.First(x => x.Name == "ОКЕИ").Link.Props.Find(x => x.Name == "Код") != null)
                        {
                            // The unit code is stored as a position property with id 1 and empty
                            // name fields. It is added only when the unit link carries a "Код"
                            // property.
                            lotPosition.Properties.Add(new PositionProperty(1, string.Empty, string.Empty, lotPart.Records.First(x => x.Name == "ОКЕИ").Link.Props.First(x => x.Name == "Код").Value));
                        }
                    }

                    // Positions are grouped under their lot GUID so they can be matched to lots
                    // produced by GetLotsFrom1cXmlObj.
                    if (!returnedLots.ContainsKey(lotGuid))
                    {
                        returnedLots.Add(lotGuid, new Dictionary<string, LotPosition>());
                    }

                    if (!returnedLots[lotGuid].ContainsKey(positionGuid))
                    {
                        returnedLots[lotGuid].Add(positionGuid, lotPosition);
                    }
                }
            }

            return returnedLots;
        }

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
                            // Parsed with the invariant culture, a comma being read as the decimal
                            // dot; a blank amount counts as zero.
                            placingplan.Sum = Convert.ToDecimal(string.IsNullOrWhiteSpace(financhingIt.Records.First(x => x.Name == "Сумма").Value) ? "0" : financhingIt.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                // An order without financing rows gets no plan lines, and one without lot rows
                // is saved with no lots.
                if (plans.ContainsKey(ordersIt.Key))
                    ordersIt.Value.OrderPlan.AddRange(plans[ordersIt.Key].Values);

                var lots = orderLots.ContainsKey(ordersIt.Key) ? orderLots[ordersIt.Key] : new Dictionary<string, Messages.Orders.OrderLot>();
                var positions = new Dictionary<String, Messages.Orders.OrderPosition>();
                var guarants = new Dictionary<string, Guarantee>();
                // Positions and guarantees are gathered per lot of this order so that each save
                // receives only its own lots' data.
                foreach (var loto in lots.Keys)
                {
                    // A lot without item rows adds no positions; a position key repeated across
                    // lots throws on Add.
                    foreach (var pos in orderPositions.ContainsKey(loto) ? orderPositions[loto] : new Dictionary<string, Messages.Orders.OrderPosition>())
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
        /// filter matches the one used for orders; an order without lot rows has no lot group.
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
                            // Lot price parsing follows the same invariant-culture rule as financing
                            // sums, with a blank price meaning zero.
                            lot.Sum = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotsIt.Records.First(x => x.Name == "ЦенаЛота").Value) ? "0" : lotsIt.Records.First(x => x.Name == "ЦенаЛота").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                            pos.Quantity = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Количество").Value) ? "0" : tablePart.Records.First(x => x.Name == "Количество").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                        if (tablePart.Records.Find(x => x.Name == "Цена") != null)
                            pos.Price = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Цена").Value) ? "0" : tablePart.Records.First(x => x.Name == "Цена").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                        if (tablePart.Records.Find(x => x.Name == "Сумма") != null)
                            pos.Sum = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Сумма").Value) ? "0" : tablePart.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                            guarantee.Sum = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "СуммаОбеспечЗаявки").Value) ? "0" : tablePart.Records.First(x => x.Name == "СуммаОбеспечЗаявки").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                        if (tablePart.Records.Find(x => x.Name == "ПроцентОбеспечЗаявки") != null)
                            guarantee.Percent = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ПроцентОбеспечЗаявки").Value) ? "0" : tablePart.Records.First(x => x.Name == "ПроцентОбеспечЗаявки").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                            guarantee.Sum = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "СуммаОбеспечКонтракта").Value) ? "0" : tablePart.Records.First(x => x.Name == "СуммаОбеспечКонтракта").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                        if (tablePart.Records.Find(x => x.Name == "ПроцентОбеспечКонтракта") != null)
                            guarantee.Percent = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ПроцентОбеспечКонтракта").Value) ? "0" : tablePart.Records.First(x => x.Name == "ПроцентОбеспечКонтракта").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                            plan.Sum = Convert.ToDecimal(String.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Сумма").Value) ? "0" : tablePart.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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

		#region plan
		/// <summary>
		/// Imports either a procurement plan or a plan schedule, chosen by which document type
		/// appears first in the checks below. Returns null when no exported organisation is
		/// present, otherwise a message with the number of plan rows.
		/// </summary>
		public string Save1cPlanXml(List<x1cObj> xmlObj) {
			string result = null;

			List<x1cObj> organisations = ImportOrganisationsObj(xmlObj);
			if (!PresenceOrganisationInCT(organisations))
				return result;

			Dictionary<string, PlanPos1c> plan = new Dictionary<string, PlanPos1c>();
			Dictionary<string, Dictionary<string, PlanningPosition1c>> planningPosition =
				  new Dictionary<string, Dictionary<string, PlanningPosition1c>>();
			Dictionary<string, Dictionary<string, PlanQualifier1c>> planQualifier =
				  new Dictionary<string, Dictionary<string, PlanQualifier1c>>();
			Dictionary<string, Dictionary<string, PlanPreferenceCrossLink1c>> planPreference =
				  new Dictionary<string, Dictionary<string, PlanPreferenceCrossLink1c>>();

			// The plan branch is checked first, so a file holding both document types is imported
			// as a plan.
			if (xmlObj.Count(x => x.Type == "ДокументСсылка.ПланЗакупок" && x.PravName == "ПланЗакупок") > 0) {
				plan = GetPlanFrom1cXmlObj(xmlObj);
				planningPosition = GetPlanningPositionsFrom1cXmlObj(xmlObj);
				planQualifier = GetPlanQualifiersFrom1cXmlObj(xmlObj);
			}
			else if (xmlObj.Count(x => x.Type == "ДокументСсылка.ПланГрафик" && x.PravName == "ПланГрафик") > 0) {
				planningPosition = GetPlanGrafikPositionsFrom1cXmlObj(xmlObj);
				planQualifier = GetPlanGrafikQualifiersFrom1cXmlObj(xmlObj);
				planPreference = GetPlanGrafikPreferenceFrom1cXmlObj(xmlObj);
			}

			foreach (KeyValuePair<string, PlanPos1c> pos in plan) {
				// Plan rows are keyed by their 1c identifier. A negative id means the row is not
				// yet stored, so it is inserted and then marked unchanged before the full save
				// below.
				int planPosId = ServerProxyCommon.Instance.GetPlanPosIdByGuid1c(pos.Key);
				if (planPosId < 0) {
					planPosId = ServerProxyCommon.Instance.InsertPlanPos1c(pos.Key, pos.Value);
					pos.Value.SetUnchanged();
				}

				pos.Value.PlanPosId = planPosId;

				// Every child record must carry the server id of its plan row before saving. Rows
				// without children are saved with empty dictionaries rather than null.
				if (planningPosition.ContainsKey(pos.Key))
				{
					planningPosition[pos.Key].Values.ToList().ForEach(x => x.PlanPosId = planPosId);
				}

				if (planQualifier.ContainsKey(pos.Key))
				{
					planQualifier[pos.Key].Values.ToList().ForEach(x => x.PlanPosId = planPosId);
				}

				if (planPreference.ContainsKey(pos.Key))
				{
					planPreference[pos.Key].Values.ToList().ForEach(x => x.PlanPosId = planPosId);
				}

				ServerProxyCommon.Instance.SavePlanPosData1c(pos.Value,
					planningPosition.ContainsKey(pos.Key)
						? planningPosition[pos.Key]
						: new Dictionary<string, PlanningPosition1c>(),
					planQualifier.ContainsKey(pos.Key)
						? planQualifier[pos.Key]
						: new Dictionary<string, PlanQualifier1c>(),
					planPreference.ContainsKey(pos.Key)
						? planPreference[pos.Key]
						: new Dictionary<string, PlanPreferenceCrossLink1c>());
			}

			result = string.Format("Строк плана импортировано: {0}", plan.Count());

			return result;
		}
		#endregion

		#region poz

		

		/// <summary>
		/// Maps a procurement method code to its 1c name. Codes without a mapping, including 5,
		/// return an empty string.
		/// </summary>
		public string ConvertTo1cCompType(int type) {
			switch (type) {
				case 300:
					return "АукционВЭлектроннойФормеФКС";
				case 1:
					return "АукционФКС";
				case 301:
					return "КонкурсФКС";
				case 302:
					return "КонкурсФКСОгрУчастие";
				case 303:
					return "ДвухэтапныйКонкурсФКС";
				case 304:
					return "ДвухэтапныйКонкурсФКСОгрУчастие";
				case 307:
					return "ЕдинственныйПоставщик";
				case 305:
					return "ЗапросКотировокФКС";
				case 306:
					return "ЗапросПредложенийФКС";
				case 310:
					return "ПредварительныйОтборФКС";

				case 13:
					return "ОткрытыйАукционВЭлектроннойФорме";

				case 0:
					return "ЗапросКотировок";
				case 115:
					return "ЗапросПредложений";

				case 3:
					return "Конкурс";

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Reverse of ConvertTo1cCompType. Both second-stage names of the two-stage contests map to
		/// the same code as the first stage, and "ЗакрытыйАукцион" maps to 5, which has no name
		/// going the other way. Unknown names give null.
		/// </summary>
		public int? GetCompType(string type)
		{
			switch (type) {
				case "АукционВЭлектроннойФормеФКС":
					return 300;
				case "АукционФКС":
					return 1;
				case "КонкурсФКС":
					return 301;
				case "КонкурсФКСОгрУчастие":
					return 302;
				case "ДвухэтапныйКонкурсФКС":
				case "ДвухэтапныйКонкурсФКСВторойЭтап":
					return 303;
				case "ДвухэтапныйКонкурсФКСОгрУчастие":
				case "ДвухэтапныйКонкурсФКСОгрУчастиеВторойЭтап":
					return 304;
				case "ЕдинственныйПоставщик":
					return 307;
				case "ЗапросКотировокФКС":
					return 305;
				case "ЗапросПредложенийФКС":
					return 306;
				case "ПредварительныйОтборФКС":
					return 310;

				case "ОткрытыйАукционВЭлектроннойФорме":
					return 13;

				case "ЗапросКотировок":
					return 0;
				case "ЗапросПредложений":
					return 115;

				case "Конкурс":
					return 3;

				case "ЗакрытыйАукцион":
					return 5;

				default:
					return default(int?);
			}
		}

		/// <summary>
		/// Turns 1c period text into the last day of that period.
		/// </summary>
		public DateTime? GetDateFromPeriod(string date) {
			int year = DateTime.Now.Year;
			System.Text.RegularExpressions.Match yearMatch = System.Text.RegularExpressions.Regex.Match(date, @"\d{4}");

			// The year is the first four digits in the text, wherever they stand: "2 квартал 2014
			// года" and "2 квартал 2014 г." both give 2014. Texts without a year, such as
			// "сентябрь", fall back to the current year.
			if (yearMatch.Success) {
				// Для когда в 1с стави год в конце: "2 квартал 2014 года"
				year = Convert.ToInt32(yearMatch.Value);
			}

			// The quarter or half-year number must be the first character, for example "3 квартал"
			// gives 30 September. An unknown leading digit falls through to the month checks below
			// and finally to 31 December.
			if (date.Contains("квартал")) {
				switch (date.Substring(0, 1)) {
					case "1":
						return new DateTime(year, 3, 31);
					case "2":
						return new DateTime(year, 6, 30);
					case "3":
						return new DateTime(year, 9, 30);
					case "4":
						return new DateTime(year, 12, 31);
				}
			}
			if (date.Contains("полугодие")) {
				switch (date.Substring(0, 1)) {
					case "1":
						return new DateTime(year, 6, 30);
					case "2":
						return new DateTime(year, 12, 31);
				}
			}
			// Any text containing "месяцев" is mapped to 30 September of the year.
			if (date.Contains("месяцев"))
				return new DateTime(year, 9, 30);
			if (date.Contains("январь"))
				return new DateTime(year, 1, 31);
			if (date.Contains("февраль"))
				return new DateTime(year, 2, 28);
			if (date.Contains("март"))
				return new DateTime(year, 3, 31);
			if (date.Contains("апрель"))
				return new DateTime(year, 4, 30);
			if (date.Contains("май"))
				return new DateTime(year, 5, 31);
			if (date.Contains("июнь"))
				return new DateTime(year, 6, 30);
			if (date.Contains("июль"))
				return new DateTime(year, 7, 31);
			if (date.Contains("август"))
				return new DateTime(year, 8, 31);
			if (date.Contains("сентябрь"))
				return new DateTime(year, 9, 30);
			if (date.Contains("октябрь"))
				return new DateTime(year, 10, 31);
			if (date.Contains("ноябрь"))
				return new DateTime(year, 11, 30);
			if (date.Contains("декабрь"))
				return new DateTime(year, 12, 31);

			// Text that matches no known period ends on 31 December of the resolved year.
			return new DateTime(year, 12, 31);
		}

		/// <summary>
		/// Collects plan schedule positions as lot identifier, then position identifier, then
		/// position. The customer of each lot is resolved through its reference number to a server
		/// organisation id, which stays null when the customer object is not in the file.
		/// </summary>
		public Dictionary<string, Dictionary<string, PlanningPosition1c>> GetPlanGrafikPositionsFrom1cXmlObj(List<x1cObj> xmlObj) {
			var result = new Dictionary<string, Dictionary<string, PlanningPosition1c>>();

			// Only lots whose deletion mark is absent or not "true" are imported. Lots or
			// positions without a unique identifier are skipped because their identifiers are the
			// dictionary keys.
			foreach (x1cObj planGrafikLot in xmlObj.Where(x => x.Type == "ДокументСсылка.ПланГрафикЛот" && x.PravName == "ПланГрафикЛот" && (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true")).ToList()) {
				string planGrafikLotGuid = planGrafikLot.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}")?.Value;

				if (string.IsNullOrWhiteSpace(planGrafikLotGuid))
					continue;

				int? organisationId = null;
				string organisationNpp = planGrafikLot.Elements.Find(x => x.Name == "Заказчик").Link.Npp;
				x1cObj organisation = xmlObj.Find(x => x.Npp == organisationNpp);
				if (organisation != null) {
					string organisationGuid =
			  organisation.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
					organisationId = ServerProxyCommon.Instance.GetOrganisation1c(organisationGuid);
				}

				foreach (x1cTablePart xmlObjTablePart in planGrafikLot.TablePart.Where(x => x.Name == "Предметы")) {
					string positionGuid = xmlObjTablePart.Records.Find(x => x.Name == "ГУИД").Value;
					if (string.IsNullOrWhiteSpace(positionGuid))
						continue;

					var position = new PlanningPosition1c();
					position.PBS_Id = organisationId;
					if (xmlObjTablePart.Records.Find(x => x.Name == "Продукция") != null) {
						string posNpp = xmlObjTablePart.Records.Find(x => x.Name == "Продукция").Link.Npp;
						x1cObj pos = xmlObj.Find(x => x.Npp == posNpp);
						if (pos != null) {
							if (pos.Elements.Find(x => x.Name == "Наименование") != null)
								position.Name =
					  pos.Elements.First(x => x.Name == "Наименование").Value;
						}
					}
					// Falls back to the lot name when the product reference is missing or has no
					// name.
					if (string.IsNullOrWhiteSpace(position.Name)) {
						if (planGrafikLot.Elements.Find(x => x.Name == "Наименование") != null)
							position.Name = planGrafikLot.Elements.First(x => x.Name == "Наименование").Value;
					}
					// Any ',' is replaced with '.' and Convert.ToDecimal parses with the invariant
					// culture, so the 1c value "12.5" is read as 12.5. Blank values become zero.
					if (xmlObjTablePart.Records.Find(x => x.Name == "Количество") != null)
						position.Quantity =
				  Convert.ToDecimal(
					string.IsNullOrWhiteSpace(
					  xmlObjTablePart.Records.First(x => x.Name == "Количество").Value)
					  ? "0"
					  : xmlObjTablePart.Records.First(x => x.Name == "Количество").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
					// A blank current-year quantity takes the total quantity. It round-trips
					// through ToString in the invariant culture, so it must stay below the Quantity
					// assignment.
					if (xmlObjTablePart.Records.Find(x => x.Name == "КоличествоТекГод") != null)
						position.CurrentYearQuantity =
				  Convert.ToDecimal(
					string.IsNullOrWhiteSpace(
					  xmlObjTablePart.Records.First(x => x.Name == "КоличествоТекГод").Value)
					  ? position.Quantity.ToString(System.Globalization.CultureInfo.InvariantCulture)
					  : xmlObjTablePart.Records.First(x => x.Name == "КоличествоТекГод").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
					if (xmlObjTablePart.Records.Find(x => x.Name == "Сумма") != null)
						position.Summ =
				  Convert.ToDecimal(
					string.IsNullOrWhiteSpace(
					  xmlObjTablePart.Records.First(x => x.Name == "Сумма").Value)
					  ? "0"
					  : xmlObjTablePart.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
					if (xmlObjTablePart.Records.Find(x => x.Name == "Цена") != null)
						position.Price =
				  Convert.ToDecimal(
					string.IsNullOrWhiteSpace(
					  xmlObjTablePart.Records.First(x => x.Name == "Цена").Value)
					  ? "0"
					  : xmlObjTablePart.Records.First(x => x.Name == "Цена").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
					if (xmlObjTablePart.Records.Find(x => x.Name == "ХарактеристикаТекст") != null)
						position.RequestProperties = xmlObjTablePart.Records.First(x => x.Name == "ХарактеристикаТекст").Value;
					if (xmlObjTablePart.Records.Find(x => x.Name == "ОКЕИ") != null)
						if (xmlObjTablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.Find(x => x.Name == "Код") != null)
							position.EnumCode =
					  xmlObjTablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.First(x => x.Name == "Код").Value;
					if (xmlObjTablePart.Records.Find(x => x.Name == "ОКДП") != null)
						if (xmlObjTablePart.Records.First(x => x.Name == "ОКДП").Link.Props.Find(x => x.Name == "Код") != null)
							position.OkpdCode =
					  xmlObjTablePart.Records.First(x => x.Name == "ОКДП").Link.Props.First(x => x.Name == "Код").Value;
					// When both are present, ОКПД2 overrides ОКДП. ОКПД is used only if neither
					// gave a code.
					if (xmlObjTablePart.Records.Find(x => x.Name == "ОКПД2") != null)
						if (xmlObjTablePart.Records.First(x => x.Name == "ОКПД2").Link.Props.Find(x => x.Name == "Код") != null)
							position.OkpdCode =
					  xmlObjTablePart.Records.First(x => x.Name == "ОКПД2").Link.Props.First(x => x.Name == "Код").Value;

					if (string.IsNullOrWhiteSpace(position.OkpdCode))
						if (xmlObjTablePart.Records.Find(x => x.Name == "ОКПД") != null)
							if (xmlObjTablePart.Records.First(x => x.Name == "ОКПД").Link.Props.Find(x => x.Name == "Код") != null)
								position.OkpdCode =
						  xmlObjTablePart.Records.First(x => x.Name == "ОКПД").Link.Props.First(x => x.Name == "Код").Value;

					// ОКВЭД2 takes precedence, and ОКВЭД is consulted only when it left the code
					// empty.
					if (xmlObjTablePart.Records.Find(x => x.Name == "ОКВЭД2") != null)
						if (xmlObjTablePart.Records.First(x => x.Name == "ОКВЭД2").Link.Props.Find(x => x.Name == "Код") != null)
							position.OkvedCode =
					  xmlObjTablePart.Records.First(x => x.Name == "ОКВЭД2").Link.Props.First(x => x.Name == "Код").Value;

					if (string.IsNullOrWhiteSpace(position.OkvedCode))
						if (xmlObjTablePart.Records.Find(x => x.Name == "ОКВЭД") != null)
							if (xmlObjTablePart.Records.First(x => x.Name == "ОКВЭД").Link.Props.Find(x => x.Name == "Код") != null)
								position.OkvedCode =
						  xmlObjTablePart.Records.First(x => x.Name == "ОКВЭД").Link.Props.First(x => x.Name == "Код").Value;

					// Positions are grouped by lot identifier. A repeated position identifier
					// within a lot keeps the first record read.
					if (!result.ContainsKey(planGrafikLotGuid))
						result.Add(planGrafikLotGuid, new Dictionary<string, PlanningPosition1c>());
					if (!result[planGrafikLotGuid].ContainsKey(positionGuid))
						result[planGrafikLotGuid].Add(positionGuid, position);
				}
			}

			return result;
		}
		#endregion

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
                                // A blank amount is read as zero. The amount is parsed with the
                                // invariant culture, so "1500.75" reads as 1500.75 on every
                                // machine.
                                qualifier.Summ = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Сумма").Value) ? "0" : tablePart.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
        /// The highest change number among the documents of one primary document that carry one:
        /// the plan readers keep only that latest version.
        /// </summary>
        private static int LatestChangeNumber(IEnumerable<x1cObj> documents, string pervDoc)
        {
            return documents
                .Where(d => d.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value == pervDoc
                    && !string.IsNullOrWhiteSpace(d.Elements.Find(x => x.Name == "НомерИзменения")?.Value))
                .Max(d => Convert.ToInt32(d.Elements.Find(x => x.Name == "НомерИзменения").Value));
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
                // When several plans share one primary document, only the version with the
                // highest change number among them is kept. For example, of versions 1 and 2 left
                // after version 0 was archived, only version 2 is imported. Versions with a
                // missing or blank change number are skipped whenever the primary document is
                // shared.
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

                    if (Convert.ToInt32(objectEl.Elements.Find(x => x.Name == "НомерИзменения").Value) != LatestChangeNumber(objectsList, pervDoc))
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
                            // A blank total price is read as zero, and the same invariant parsing
                            // applies as for the other amounts.
                            plan.Summ = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ОбщаяЦена").Value) ? "0" : tablePart.Records.First(x => x.Name == "ОбщаяЦена").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                                Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "УсловияОбеспеченияЗаявки").Value) ? "0" : tablePart.Records.First(x => x.Name == "УсловияОбеспеченияЗаявки").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                                Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "УсловияОбеспеченияКонтракта").Value) ? "0" : tablePart.Records.First(x => x.Name == "УсловияОбеспеченияКонтракта").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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
                                Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "РазмерАванса").Value) ? "0" : tablePart.Records.First(x => x.Name == "РазмерАванса").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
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

		/// <summary>
		/// Builds plan positions grouped first by lot identifier and then by position identifier,
		/// from plan documents that are not archived, not marked for deletion and not requests.
		/// </summary>
		public Dictionary<string, Dictionary<string, PlanningPosition1c>> GetPlanningPositionsFrom1cXmlObj(List<x1cObj> xmlObj)
		{
			var planningPositions = new Dictionary<string, Dictionary<string, PlanningPosition1c>>();
			var actualPlanningPositionObj = xmlObj.Where(
           x => x.Type == "ДокументСсылка.ПланЗакупок"
           && x.PravName == "ПланЗакупок"
           && ! (
               x.Elements.Find(y => y.Name == "СтатусУточнения") != null
               && x.Elements.First(y => y.Name == "СтатусУточнения").Value == "Архивный"
               )
           && ! (
               x.Elements.Find(y => y.Name == "ПометкаУдаления") != null
               && x.Elements.Find(y => y.Name == "ПометкаУдаления").Value == "true"
               )
           && ! (
               x.Elements.Find(y => y.Name == "ЭтоЗаявка") != null
               && x.Elements.Find(y => y.Name == "ЭтоЗаявка").Value == "true"
               )
           ).ToList();

			foreach (x1cObj planningPositionObj in actualPlanningPositionObj)
			{
				string pervDoc = planningPositionObj.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
				// Counts current plan documents that point to the same primary document, so that
				// revisions of one plan can be told apart from independent plans.
				int countOfObjWithPervDoc = actualPlanningPositionObj.Count(d => d.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value == pervDoc);
				if (countOfObjWithPervDoc != 1)
				{
					if (planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения") == null)
					{
						continue;
					}

					if (string.IsNullOrWhiteSpace(planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения").Value))
					{
						continue;
					}

					// When several current documents share one primary document, only the one
					// with the highest change number among them is kept, as the latest revision.
					// Example: documents with change numbers 1 and 2 for one primary document keep
					// only the one with change number 2. A lone document is kept without checking
					// its change number.
					if (Convert.ToInt32(planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения").Value) != LatestChangeNumber(actualPlanningPositionObj, pervDoc))
					{
						continue;
					}
				}

				foreach (var tablePart in planningPositionObj.TablePart.Where(x => x.Name == "Продукция"))
				{
					var guidLine = tablePart.Records.Find(x => x.Name == "ГУИДЛот").Value;
					var guidPosition = tablePart.Records.Find(x => x.Name == "ГУИД").Value;
					if (guidLine != null && guidPosition != null)
					{
						var planningPosition = new PlanningPosition1c();

						var organisationNpp = tablePart.Records.Find(x => x.Name == "Заказчик").Link.Npp;
						var organisationObj = xmlObj.Find(x => x.Npp == organisationNpp);
						if (organisationObj != null)
						{
							var guidOrganisation = organisationObj.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
							planningPosition.PBS_Id = ServerProxyCommon.Instance.GetOrganisation1c(guidOrganisation);
						}

						if (tablePart.Records.Find(x => x.Name == "Продукция") != null)
						{
							var posNpp = tablePart.Records.Find(x => x.Name == "Продукция").Link.Npp;
							var positionObj = xmlObj.Find(x => x.Npp == posNpp);
							if (positionObj != null)
							{
								if (positionObj.Elements.Find(x => x.Name == "Наименование") != null)
								{
									planningPosition.Name = positionObj.Elements.First(x => x.Name == "Наименование").Value;
								}
							}
						}

						if (tablePart.Records.Find(x => x.Name == "Количество") != null)
						{
							// Parsed with the invariant culture, a comma being read as the
							// decimal dot; an empty or blank value becomes zero.
							planningPosition.Quantity = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Количество").Value)? "0" : tablePart.Records.First(x => x.Name == "Количество").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
						}

						if (tablePart.Records.Find(x => x.Name == "Сумма") != null)
						{
							planningPosition.Summ = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Сумма").Value) ? "0" : tablePart.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
						}

						if (tablePart.Records.Find(x => x.Name == "Цена") != null)
						{
							planningPosition.Price = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Цена").Value) ? "0" : tablePart.Records.First(x => x.Name == "Цена").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
						}

						if (tablePart.Records.Find(x => x.Name == "ХарактеристикаТекст") != null)
						{
							planningPosition.RequestProperties = tablePart.Records.First(x => x.Name == "ХарактеристикаТекст").Value;
						}

						if (tablePart.Records.Find(x => x.Name == "ОКЕИ") != null)
						{
							if (tablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.Find(x => x.Name == "Код") != null)
							{
								planningPosition.EnumCode = tablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						if (tablePart.Records.Find(x => x.Name == "ОКДП") != null)
						{
							if (tablePart.Records.First(x => x.Name == "ОКДП").Link.Props.Find(x => x.Name == "Код") != null)
							{
								planningPosition.OkpdCode = tablePart.Records.First(x => x.Name == "ОКДП").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						if (tablePart.Records.Find(x => x.Name == "ОКПД") != null)
						{
							if (tablePart.Records.First(x => x.Name == "ОКПД").Link.Props.Find(x => x.Name == "Код") != null)
							{
								// When both classifier fields are present this one is read later
								// and overwrites the code taken from the previous field.
								planningPosition.OkpdCode = tablePart.Records.First(x => x.Name == "ОКПД").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						if (tablePart.Records.Find(x => x.Name == "ОКВЭД") != null)
						{
							if (tablePart.Records.First(x => x.Name == "ОКВЭД").Link.Props.Find(x => x.Name == "Код") != null)
							{
								planningPosition.OkvedCode = tablePart.Records.First(x => x.Name == "ОКВЭД").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						if (!planningPositions.ContainsKey(guidLine))
						{
							planningPositions.Add(guidLine, new Dictionary<string, PlanningPosition1c>());
						}

						// Only the first position for a given lot and position identifier is kept;
						// later duplicates are dropped without merging.
						if (!planningPositions[guidLine].ContainsKey(guidPosition))
						{
							planningPositions[guidLine].Add(guidPosition, planningPosition);
						}
					}
				}
			}

			return planningPositions;
		}

		/// <summary>
		/// Builds budget code amounts grouped by lot identifier and budget code identifier, using
		/// the same document selection and revision rule as the plan positions.
		/// </summary>
		public Dictionary<string, Dictionary<string, PlanQualifier1c>> GetPlanQualifiersFrom1cXmlObj(List<x1cObj> xmlObj)
		{
			var planQualifiers = new Dictionary<string, Dictionary<string, PlanQualifier1c>>();
			var actualPlanningPositionObj = xmlObj.Where(
			x => x.Type == "ДокументСсылка.ПланЗакупок"
			&& x.PravName == "ПланЗакупок"
			&& !(
				x.Elements.Find(y => y.Name == "СтатусУточнения") != null
				&& x.Elements.First(y => y.Name == "СтатусУточнения").Value == "Архивный"
				)
			&& !(
				x.Elements.Find(y => y.Name == "ПометкаУдаления") != null
				&& x.Elements.Find(y => y.Name == "ПометкаУдаления").Value == "true"
				)
			&& !(
				x.Elements.Find(y => y.Name == "ЭтоЗаявка") != null
				&& x.Elements.Find(y => y.Name == "ЭтоЗаявка").Value == "true"
				)
			).ToList();

			foreach (x1cObj planningPositionObj in actualPlanningPositionObj)
			{
				string pervDoc = planningPositionObj.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
				int countOfObjWithPervDoc = actualPlanningPositionObj.Count(d => d.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value == pervDoc);
				if (countOfObjWithPervDoc != 1)
				{
					if (planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения") == null)
					{
						continue;
					}

					if (string.IsNullOrWhiteSpace(planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения").Value))
					{
						continue;
					}

					if (Convert.ToInt32(planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения").Value) != LatestChangeNumber(actualPlanningPositionObj, pervDoc))
					{
						continue;
					}
				}

				// The current year is the fallback when the document carries no start year.
				int year = DateTime.Now.Year;
				if (planningPositionObj.Elements.Find(x => x.Name == "ГодНач") != null)
				{
					year = Convert.ToInt32(planningPositionObj.Elements.Find(x => x.Name == "ГодНач").Value);
				}

				foreach (var tablePart in planningPositionObj.TablePart.Where(x => x.Name == "Продукция"))
				{
					var guidLine = tablePart.Records.Find(x => x.Name == "ГУИДЛот").Value;
					var kbkGuid = string.IsNullOrEmpty(tablePart.Records.Find(x => x.Name == "КБК")?.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}")?.Value) ? null : tablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
					if (!string.IsNullOrWhiteSpace(guidLine) && !string.IsNullOrWhiteSpace(kbkGuid))
					{
						var planQualifier = new PlanQualifier1c();

						planQualifier.Year = year;

						if (tablePart.Records.Find(x => x.Name == "КБК") != null)
						{
							if (tablePart.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "Код") != null)
							{
								planQualifier.Code = tablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						// A budget code not yet known to the server is registered against its
						// identifier before the second classifier code is appended to it.
						if (!string.IsNullOrWhiteSpace(planQualifier.Code) && string.IsNullOrEmpty(ServerProxyCommon.Instance.GetGuidKBK(planQualifier.Code)))
						{
							ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, planQualifier.Code);
						}

						if (tablePart.Records.Find(x => x.Name == "КОСГУ") != null)
						{
							if (tablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.Find(x => x.Name == "Код") != null)
							{
								// The second classifier code is appended directly, so the stored
								// code is the budget code followed by it with no separator.
								planQualifier.Code += tablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						if (tablePart.Records.Find(x => x.Name == "Сумма") != null)
						{
							planQualifier.Summ = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Сумма").Value) ? "0" : tablePart.Records.First(x => x.Name == "Сумма").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
						}

						if (!planQualifiers.ContainsKey(guidLine))
						{
							planQualifiers.Add(guidLine, new Dictionary<string, PlanQualifier1c>());
						}

						if (!planQualifiers[guidLine].ContainsKey(kbkGuid))
						{
							planQualifiers[guidLine].Add(kbkGuid, planQualifier);
						}
						else
						{
							// Rows with the same lot and budget code identifier are summed, so a
							// budget line split across several rows yields one total.
							planQualifiers[guidLine][kbkGuid].Summ += planQualifier.Summ;
						}
					}
				}
			}
			return planQualifiers;
		}

		/// <summary>
		/// Imports contracts with their items, budget lines and execution records, links each to
		/// its source identifier and returns a count message, or null when the organisations check
		/// fails.
		/// </summary>
		public string Save1cDogovorXml(List<x1cObj> xmlObj)
		{
			string retVal = null;

			var impetingOrganisations = ImportOrganisationsObj(xmlObj);
			if (!PresenceOrganisationInCT(impetingOrganisations))
			{
				return retVal;
			}

			var dogovors = GetDogovorFrom1cXmlObj(xmlObj);
			var dogovorData = GetDogovorDataFrom1cXmlObj(xmlObj, ref dogovors);
			var dogovorExecution = GetDogovorExecutionFrom1cXmlObj(xmlObj);

			var executeGuids = new Dictionary<int, string>();

			foreach (var row in dogovors)
			{
				if (dogovorData.ContainsKey(row.Key))
				{
					dogovorData[row.Key].DogovorPos.ForEach(x => x.DogovorId = row.Value.Id);
					dogovorData[row.Key].DogovorQualifiers.ForEach(x => x.DogovorId = row.Value.Id);
					// The contract total is taken from the first budget line only.
					row.Value.Summ = dogovorData[row.Key].DogovorQualifiers[0].Summ;

					// The index map is rebuilt for each contract; the index of each new execution
					// record is its position in the contract's execution list built below.
					executeGuids.Clear();
					foreach (var execution in dogovorExecution)
					{
						// Execution keys have the form contract identifier, bar, execution
						// identifier; only records of this contract are attached here.
						if (execution.Key.Split('|')[0] == row.Key)
						{
							if (dogovorData[row.Key].DogovorExecution == null)
							{
								dogovorData[row.Key].DogovorExecution = new List<DogovorExecution>();
							}

							if (execution.Value.State != UnitState.Deleted)
							{
								dogovorData[row.Key].DogovorExecution.Add(execution.Value);
							}

							if (execution.Value.State == UnitState.New)
							{
								executeGuids.Add(dogovorData[row.Key].DogovorExecution.Count - 1, execution.Key.Split('|')[1]);
							}
						}
					}

					// Deleted execution records of this contract are appended after the others, so the positions
					// recorded for new records stay valid in the saved list.
					foreach (var execution in dogovorExecution)
					{
						if (dogovorData[row.Key].DogovorExecution == null)
						{
							dogovorData[row.Key].DogovorExecution = new List<DogovorExecution>();
						}

						if (execution.Value.State == UnitState.Deleted && execution.Key.Split('|')[0] == row.Key)
						{
							dogovorData[row.Key].DogovorExecution.Add(execution.Value);
						}
					}

					int id = ServerProxyCommon.Instance.GetPlanPosForDogovor1c(dogovorData[row.Key], row.Value);
					if (id != -1)
					{
						row.Value.PlanPosId = id;
					}

					// For a contract already linked to a source identifier, the stored identifiers
					// are reused and the rows are marked changed so the save updates them instead
					// of inserting new ones.
					if (ServerProxyCommon.Instance.HasGuidDogovor(row.Key))
					{
						var dog = ServerProxyCommon.Instance.Get1cDogovor(ServerProxyCommon.Instance.GetDogovorIdByGuid(row.Key));
						dogovors[row.Key].Id = dog.Id;
						dogovors[row.Key].SetChanged();
						var oldDogData = ServerProxyCommon.Instance.GetDogovorData(ServerProxyCommon.Instance.GetDogovorIdByGuid(row.Key));
						if (oldDogData.DogovorPos.Count > 0)
						{
							// Only the first item and first budget line are matched to existing
							// rows; any further rows are saved as new.
							dogovorData[row.Key].DogovorPos[0].Id = oldDogData.DogovorPos[0].Id;
							dogovorData[row.Key].DogovorPos[0].DogovorId = oldDogData.DogovorPos[0].DogovorId;
							dogovorData[row.Key].DogovorPos[0].SetChanged();
						}
						if (oldDogData.DogovorQualifiers.Count > 0)
						{
							dogovorData[row.Key].DogovorQualifiers[0].Id = oldDogData.DogovorQualifiers[0].Id;
							dogovorData[row.Key].DogovorQualifiers[0].DogovorId = oldDogData.DogovorQualifiers[0].DogovorId;
							dogovorData[row.Key].DogovorQualifiers[0].SetChanged();
						}

						dogovorData[row.Key].DogovorExecution.ForEach(x => x.DogovorId = dog.Id);
					}

					if (row.Value.State != UnitState.Deleted)
					{
						var result = ServerProxyCommon.Instance.SaveDogovorData1c(dogovorData[row.Key], row.Value);
						// The link is added only once, after the first save gives the contract its
						// identifier.
						if (!ServerProxyCommon.Instance.HasGuidDogovor(row.Key))
						{
							ServerProxyCommon.Instance.AddDogovorCorrelation(row.Key, result.Dogovor.Id);
						}

						DogovorData newDogovorData = ServerProxyCommon.Instance.GetDogovorData(result.Dogovor.Id);

						// Each new execution record is linked to its source identifier by its
						// position in the reloaded contract data, which relies on the server
						// returning records in the order they were added.
						foreach (var guid in executeGuids)
						{
							ServerProxyCommon.Instance.AddExecuteDogovorCorrelation1c(guid.Value, newDogovorData.DogovorExecution[guid.Key].Id);
						}
					}
				}
			}
			// The count covers all parsed contracts, including those skipped because they had no
			// data.
			retVal = string.Format("Договоров импортровано: {0}", dogovors.Count());
			return retVal;
		}

        /// <summary>
        /// Сохраняет договоры из элементов Xml для 1с в БД
        /// </summary>
        /// <param name="xmlObj">Документ XML из 1С</param>
        /// <returns>Текстовый результат о работе Xml</returns>
        public string Save1cDogovorQualifiersXml(List<x1cObj> xmlObj)
        {
            string result = null;
            //обработка организаций в 1с
            List<x1cObj> orgObj = ImportOrganisationsObj(xmlObj);
            // With no matching organisation nothing is imported, and the method returns null
            // instead of a message.
            if (!PresenceOrganisationInCT(orgObj))
            {
                return result;
            }
            Dictionary<string, Dogovor> dogovors = new Dictionary<string, Dogovor>();
            Dictionary<string, DogovorData> dogovorDatas = new Dictionary<string, DogovorData>();
            Dictionary<string, DogovorPos> dogovorPoss = new Dictionary<string, DogovorPos>();
            Dictionary<string, DogovorQualifier> dogovorQualifiers =
                new Dictionary<string, DogovorQualifier>();
            Dictionary<string, string> regDogIds = new Dictionary<string, string>();
            //получаем договоры
            if (xmlObj.Count(x => (x.Type == "ДокументСсылка.ПринятоеБюджетноеОбязательство"
                && x.PravName == "ПринятоеБюджетноеОбязательство")
                    || (x.Type == "ДокументСсылка.ПринятоеОбязательствоПоПД"
                && x.PravName == "ПринятоеОбязательствоПоПД")) > 0)
            {
                dogovors = GetDogovorFrom1cXmlObj(xmlObj);
                // The contracts must be read first, because reading positions also writes the
                // begin and end dates into these same contract objects.
                dogovorPoss = GetDogovorPosFrom1cXmlObj(xmlObj, ref dogovors);
                dogovorQualifiers = GetDogovorQualifierFrom1cXmlObj(xmlObj);
            }
            if (xmlObj.Count(x => x.Type == "ДокументСсылка.РегистрацияОбязательствИСведенийПоДоговорам"
                && x.PravName == "РегистрацияОбязательствИСведенийПоДоговорам") > 0)
            {
                // When registration documents are present, this replaces any contracts read from
                // the commitment documents above. The registration data then comes from here
                // instead.
                dogovors = GetDogovorFromRegistrationInf1cXmlObj(xmlObj);
                dogovorDatas = GetDogovorDataFromRegistrationInf1cXmlObj(xmlObj);
                regDogIds = GetDogovorRegistrationGuids(xmlObj);
            }         
            Dictionary<string, DogovorExecution> dogovorExecutions =
                GetDogovorExecutionFrom1cXmlObj(xmlObj);
            //проходим по договорам
            foreach (KeyValuePair<string, Dogovor> dogovor in dogovors)
            {
                // Each map goes from a newly added item's place to its 1C GUID: for positions and
                // qualifiers the place among the added items of that kind, for milestones the
                // place in the contract's milestone list, so an added milestone after a kept one
                // is 1.
                Dictionary<int, string> dogovorExecutionsGuids = new Dictionary<int, string>();
                Dictionary<int, string> dugovorCommitmentsGuids = new Dictionary<int, string>();
                Dictionary<int, string> dugovorPlansGuids = new Dictionary<int, string>();
                // Every contract gets a data holder, even when the XML carried no positions,
                // qualifiers or milestones for it.
                if (!dogovorDatas.ContainsKey(dogovor.Key))
                {
                    dogovorDatas.Add(dogovor.Key, new DogovorData());
                }
                int j = 0;
                //проходим по позициям в договоре
                foreach (KeyValuePair<string, DogovorPos> dogovorPos in dogovorPoss)
                {
                    // Item keys have the form "contractGuid|itemGuid". The part before '|' picks
                    // the owning contract, and the part after it is the item's own 1C GUID.
                    if (dogovorPos.Key.Split('|')[0] == dogovor.Key)
                    {
                        if (dogovorDatas[dogovor.Key].DogovorPos == null)
                        {
                            dogovorDatas[dogovor.Key].DogovorPos = new List<DogovorPos>();
                        }
                        dogovorDatas[dogovor.Key].DogovorPos.Add(dogovorPos.Value);
                        if (dogovorPos.Value.State == UnitState.Added)
                        {
                            dugovorPlansGuids.Add(j, dogovorPos.Key.Split('|')[1]);
                            j++;
                        }
                    }
                }
                j = 0;
                //проходим по квалификаторам в договоре
                foreach (KeyValuePair<string, DogovorQualifier> dogovorQualifier in dogovorQualifiers)
                {
                    if (dogovorQualifier.Key.Split('|')[0] == dogovor.Key)
                    {
                        if (dogovorDatas[dogovor.Key].DogovorQualifiers == null)
                        {
                            dogovorDatas[dogovor.Key].DogovorQualifiers = new List<DogovorQualifier>();
                        }
                        dogovorDatas[dogovor.Key].DogovorQualifiers.Add(dogovorQualifier.Value);
                        if (dogovorQualifier.Value.State == UnitState.Added)
                        {
                            dugovorCommitmentsGuids.Add(j, dogovorQualifier.Key.Split('|')[1]);
                            j++;
                        }
                    }
                }
                // The temporary Id is copied here. It is overwritten below when the contract
                // already exists on the server.
                foreach (DogovorQualifier q in dogovorDatas[dogovor.Key].DogovorQualifiers)
                    q.DogovorId = dogovor.Value.Id;
                foreach (DogovorPos p in dogovorDatas[dogovor.Key].DogovorPos)
                    p.DogovorId = dogovor.Value.Id;
                //расчитываем сумму по квалификаторам
                dogovor.Value.Summ = dogovorDatas[dogovor.Key].DogovorQualifiers.Sum(q => q.Summ);
                //проходим по вехам договора
                foreach (KeyValuePair<string, DogovorExecution> dogovorExecution in dogovorExecutions)
                {
                    if (dogovorExecution.Key.Split('|')[0] == dogovor.Key)
                    {
                        if (dogovorDatas[dogovor.Key].DogovorExecution == null)
                        {
                            dogovorDatas[dogovor.Key].DogovorExecution = new List<DogovorExecution>();
                        }
                        // Deleted milestones stay out of this first pass, so kept milestones come
                        // first in the list. The next loop appends the deleted ones after them.
                        if (dogovorExecution.Value.State != UnitState.Deleted)
                        {
                            dogovorDatas[dogovor.Key].DogovorExecution.Add(dogovorExecution.Value);
                        }
                        if (dogovorExecution.Value.State == UnitState.Added)
                        {
                            dogovorExecutionsGuids.Add(dogovorDatas[dogovor.Key].DogovorExecution.Count - 1, dogovorExecution.Key.Split('|')[1]);
                        }
                    }
                }
                //добавляем удалённые вехи
                foreach (KeyValuePair<string, DogovorExecution> dogovorExecution in dogovorExecutions)
                {
                    if (dogovorDatas[dogovor.Key].DogovorExecution == null)
                    {
                        dogovorDatas[dogovor.Key].DogovorExecution = new List<DogovorExecution>();
                    }
                    if (dogovorExecution.Value.State == UnitState.Deleted && dogovorExecution.Key.Split('|')[0] == dogovor.Key)
                    {
                        dogovorDatas[dogovor.Key].DogovorExecution.Add(dogovorExecution.Value);
                    }
                }
                //сопоставление позиции плана к договору         
                if (dogovorDatas.ContainsKey(dogovor.Key) 
                    && dogovorDatas[dogovor.Key].DogovorQualifiers.Count > 0)
                {
                    // A value of -1 means no plan item matched, and the contract keeps whatever
                    // PlanPosId it already had.
                    int planPosId = ServerProxyCommon.Instance
                        .GetPlanPosForDogovor1c(dogovorDatas[dogovor.Key], dogovor.Value);
                    if (planPosId != -1)
                    {
                        dogovor.Value.PlanPosId = planPosId;
                    }
                }
                int dogovorId = ServerProxyCommon.Instance.GetDogovorIdByGuid(dogovor.Key);
                //проверка на существование договора в базе по ID
                if (dogovorId > 0)
                {
                    // Giving the imported object the stored Id and marking it changed makes the
                    // save update the existing record instead of inserting a second one.
                    dogovors[dogovor.Key].Id = dogovorId;
                    dogovors[dogovor.Key].SetChanged();
                    foreach (DogovorPos p in dogovorDatas[dogovor.Key].DogovorPos)
                        p.DogovorId = dogovorId;
                    foreach (DogovorQualifier p in dogovorDatas[dogovor.Key].DogovorQualifiers)
                        p.DogovorId = dogovorId;
                    foreach (DogovorExecution p in dogovorDatas[dogovor.Key].DogovorExecution)
                        p.DogovorId = dogovorId;
                    //помечаем на удаление ранее сохранённые позиции и квалификаторы договора
                    DogovorData dData = ServerProxyCommon.Instance.GetDogovorData(dogovorId);
                    // Rows already stored for this contract are marked deleted and sent along with
                    // the imported ones. The saved set of positions and qualifiers then becomes
                    // exactly what 1C sent.
                    dData.DogovorPos.ForEach(x => x.Delete());
                    dData.DogovorQualifiers.ForEach(x => x.Delete());
                    dogovorDatas[dogovor.Key].DogovorPos.AddRange(dData.DogovorPos);
                    dogovorDatas[dogovor.Key].DogovorQualifiers.AddRange(dData.DogovorQualifiers);
                }
                // A contract in the Deleted state is not sent to the server, and no correlations
                // are written for it.
                if (dogovor.Value.State != UnitState.Deleted)
                {
                    //отправляем на сервер
                    SaveDogovorMessage result1 = ServerProxyCommon.Instance
                       .SaveDogovorData1c(dogovorDatas[dogovor.Key], dogovor.Value);
                    //если договор не существовал в базе, то добавляем новую запись в таблицу Корреляции договоров
                    if (!ServerProxyCommon.Instance.HasGuidDogovor(dogovor.Key))
                    {
                        ServerProxyCommon.Instance.AddDogovorCorrelation(dogovor.Key, result1.Dogovor.Id);
                    }
                    //добавляем новые записи в таблицу Корреляции вех договоров от 1С
                    DogovorData newDogovorDatas =
                        ServerProxyCommon.Instance.GetDogovorData(result1.Dogovor.Id);
                    foreach (KeyValuePair<int, string> executinGuid in dogovorExecutionsGuids)
                    {
                        // The index is the item's place in the milestone list sent, so this lookup
                        // expects the server to return the contract's milestones in the order they
                        // were sent, with deleted ones after the kept ones.
                        ServerProxyCommon.Instance.AddExecuteDogovorCorrelation1c(executinGuid.Value,
                            newDogovorDatas.DogovorExecution[executinGuid.Key].Id);
                    }
                    //добавляем соответствие бюджетного обязательства и связываем с договором
                    string guid = ServerProxyCommon.Instance.Get1cBudgetaryCommitmentsGuid(result1.Dogovor.Id);
                    // A commitment correlation is only created when the contract has none. When it
                    // is created, it uses the first added qualifier's GUID only.
                    if (string.IsNullOrEmpty(guid))
                    {
                        guid = dugovorCommitmentsGuids.Select(g => g.Value).FirstOrDefault();
                        if (!string.IsNullOrEmpty(guid))
                            ServerProxyCommon.Instance.Add1cBudgetaryCommitmentsCorrelation(guid, result1.Dogovor.Id);
                    }
                    //добавляем соответствие плана с входящим договором
                    guid = ServerProxyCommon.Instance.Get1cPlanGuid(result1.Dogovor.Id);
                    // The plan correlation follows the same rule: an existing link is kept,
                    // otherwise the first added position's GUID is used.
                    if (string.IsNullOrEmpty(guid))
                    {
                        guid = dugovorPlansGuids.Select(g => g.Value).FirstOrDefault();
                        if (!string.IsNullOrEmpty(guid))
                            ServerProxyCommon.Instance.Add1cPlanCorrelation(guid, result1.Dogovor.Id);
                    }
                    guid = ServerProxyCommon.Instance.Get1cDogovorRegistrationGuid(result1.Dogovor.Id);
                    // A registration GUID exists only when the XML held registration documents for
                    // this contract.
                    if (string.IsNullOrWhiteSpace(guid) && regDogIds.ContainsKey(dogovor.Key))
                    {
                        guid = regDogIds[dogovor.Key];
                        if (!string.IsNullOrWhiteSpace(guid))
                            ServerProxyCommon.Instance.Add1cDogovorRegistrationCorrelation(guid, result1.Dogovor.Id);
                    }
                }
            }
            // The count covers every contract read from the XML, including those skipped above
            // because they are deleted.
            result = string.Format("Договоров импортровано: {0}", dogovors.Count());
            return result;
        }

        /// <summary>
        /// Метод для получения позиций договоров из Xml документа от 1с
        /// </summary>
        /// <param name="xmlObj">Объекты, считанные из Xml от 1с</param>
        /// <param name="dogovors">Список договоров</param>
        /// <returns>Словарь позиций договоров</returns>
        public Dictionary<string, DogovorPos> GetDogovorPosFrom1cXmlObj(List<x1cObj> xmlObj, 
            ref Dictionary<string, Dogovor> dogovors)
        {
            Dictionary<string, DogovorPos> dogovorsPos = new Dictionary<string, DogovorPos>();
            //позиции берутся из документов плана финансирования обязательств
            foreach (x1cObj dogovorPosObj in xmlObj.Where(x => x.Type == "ДокументСсылка.ПланФинансированияОбязательства"
                && x.PravName == "ПланФинансированияОбязательства"))
            {
                if (dogovorPosObj.Elements.Find(x => x.Name == "Договор").Link.Props
                    .Find(y => y.Name == "{УникальныйИдентификатор}") != null)
                {
                    if (!string.IsNullOrEmpty(dogovorPosObj.Elements.Find(x => x.Name == "Договор")
                        .Link.Props.Find(y => y.Name == "{УникальныйИдентификатор}").Value))
                    {
                        // guid договора, по которому будем связывать позиции договора
                        string dogovorGuid = dogovorPosObj.Elements.Find(x => x.Name == "Договор").Link.Props
                            .Find(y => y.Name == "{УникальныйИдентификатор}").Value;
                        // наличие набора записей плана финансирования обязательств
                        if (dogovorPosObj.RecordsSet.Find(x => x.Name == "ПланФинансированияОбязательств") != null)
                        {
                            //Проверка на пометку к удалению план-финансирования обязательств
                            if (dogovorPosObj.Elements.Find(x => x.Name == "ПометкаУдаления") != null)
                            {
                                // Plan documents marked for deletion in 1C give no positions.
                                if (dogovorPosObj.Elements.Find(x => x.Name == "ПометкаУдаления").Value == "true")
                                    continue;
                            }
                            foreach (x1cRecordsSet recordSet in dogovorPosObj.RecordsSet
                                .FindAll(x => x.Name == "ПланФинансированияОбязательств"))
                            {
                                //элементы позиции берём из записи набора
                                dogovorPosObj.Elements = recordSet.Records;
                                // находим документ-регистратор записи по его номеру
                                string reestrNpp = dogovorPosObj.Elements.First(x => x.Name == "Регистратор")
                                    .Link.Npp;
                                // The registrar's GUID becomes the second half of the position key
                                // and is later kept as the plan correlation.
                                if (!string.IsNullOrEmpty(reestrNpp))
                                {
                                    x1cObj regReestrObj = xmlObj.First(x => x.Npp == reestrNpp);
                                    string guid1c = regReestrObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                                    DogovorPos newDogovorsPos = new DogovorPos(-1, -1, false);
                                    //код позиции
                                    newDogovorsPos.NodeCode = dogovorPosObj.Elements
                                         .Find(x => x.Name == "ОКП") == null ? "" :
                                         dogovorPosObj.Elements.Find(x => x.Name == "ОКП").Value;
                                    //в случае, если код позиции непустой, пытаемся связать
                                    //объект Позиции договора с узлом классификатора
                                    if (!string.IsNullOrEmpty(newDogovorsPos.NodeCode))
                                    {
                                        newDogovorsPos.NodeId =
                                            ServerProxyCommon.Instance.GetOkpdNodeId1c(newDogovorsPos.NodeCode);
                                    }
                                    // The number is read with the invariant culture, so "1234.50"
                                    // is 1234.50 on every machine, and an empty value counts as 0.
                                    newDogovorsPos.Summ = Convert.ToDecimal(dogovorPosObj.Elements
                                        .First(x => x.Name == "СуммаВРублях").Value == string.Empty ? "0" :
                                        dogovorPosObj.Elements.First(x => x.Name == "СуммаВРублях").Value
                                        .Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                    newDogovorsPos.Quantity = Convert.ToDecimal(dogovorPosObj.Elements
                                       .First(x => x.Name == "Количество").Value == string.Empty ? "0" :
                                       dogovorPosObj.Elements.First(x => x.Name == "Количество").
                                       Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                    // The unit price is only set for a non-zero quantity. For
                                    // example, 1000 / 3 is rounded to 333.33.
                                    if (newDogovorsPos.Quantity != 0)
                                    {
                                        newDogovorsPos.MaxPrice =
                                            Velvotra.Common.MathUtils.Round(newDogovorsPos.Summ / newDogovorsPos.Quantity, 2);
                                    }
                                    //наименование позиции в плане
                                    newDogovorsPos.NamePos = dogovorPosObj.Elements
                                         .Find(x => x.Name == "Наименование") == null ? "" :
                                         dogovorPosObj.Elements.Find(x => x.Name == "Наименование").Value;
                                    //дата начала исполнения договора
                                    string dogDateBebin = dogovorPosObj.Link.Props.Find(x => x.Name == "Дата") == null ? "" :
                                        dogovorPosObj.Link.Props.Find(x => x.Name == "Дата").Value;
                                    //дата окончания исполнения договора
                                    string dogDateEnd = dogovorPosObj.RecordsSet
                                          .Find(x => x.Name == "СрокИсполненияИСуммаДоговоров")
                                          ?.Records.Find(y => y.Name == "СрокИсполнения") == null ? "" :
                                          dogovorPosObj.RecordsSet.Find(x => x.Name == "СрокИсполненияИСуммаДоговоров")
                                          .Records.Find(y => y.Name == "СрокИсполнения").Value;
                                    //записываем код единицы измерения в позицию договора
                                    string unitId = dogovorPosObj.RecordsSet
                                      .Find(x => x.Name == "ПланФинансированияОбязательств")
                                      .Records.Find(x => x.Name == "ЕдиницаИзмерения")
                                      .Link.Props.Find(x => x.Name == "Код") == null ? "" :
                                      dogovorPosObj.RecordsSet
                                      .Find(x => x.Name == "ПланФинансированияОбязательств")
                                      .Records.Find(x => x.Name == "ЕдиницаИзмерения")
                                      .Link.Props.Find(x => x.Name == "Код").Value;
                                    if (!string.IsNullOrEmpty(unitId))
                                    {
                                        newDogovorsPos.EnumCode = unitId;
                                    }
                                    // записываем позицию договора в список позиций договоров, если нет позиций с тем же GUID
                                    if (!dogovorsPos.ContainsKey(dogovorGuid + "|" + guid1c))
                                    {
                                        dogovorsPos.Add(dogovorGuid + "|" + guid1c, newDogovorsPos);
                                    }
                                    //если даты заданы, обновляем свойства объекта договора 
                                    //даты начала и конца исполнения
                                    foreach (KeyValuePair<string, Dogovor> dogovor in 
                                        dogovors.Where(d => d.Key == dogovorGuid))
                                    {
                                        if (!string.IsNullOrWhiteSpace(dogDateBebin))
                                        {
                                            dogovor.Value.DateBegin = convertDateFrom1c(dogDateBebin);
                                        }
                                        if (!string.IsNullOrWhiteSpace(dogDateEnd))
                                        {
                                            dogovor.Value.DateEnd = convertDateFrom1c(dogDateEnd);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return dogovorsPos;
        }

        /// <summary>
        /// Builds the contract document plus its referenced records (budget-code entries first,
        /// then supplier records) for export, numbering links upward from contractNpp. On return
        /// nppOut holds the next free number, one past the last one used. Returns an empty list,
        /// with nppOut unchanged, when the contract has no supplier or no customer.
        /// </summary>
        public List<x1cObj> CreateContractObj1c(int contractId, string contractNpp, ref int nppOut)
        {
            List<x1cObj> ret = new List<x1cObj>();

            // Throws if contractNpp is not an integer string; every link number below is derived
            // from it by incrementing.
            int intNpp = Convert.ToInt32(contractNpp);
            var contract = Common.ServerProxyCommon.Instance.Get1cContract(contractId);
            // The early return happens before any identifier is generated or stored, so skipped
            // contracts leave no correlation rows behind.
            if(!contract.CandidateId.HasValue || !contract.CustomerId.HasValue)
            {
                return new List<x1cObj>();
            }
            x1cObj obj = new x1cObj();
            obj.Npp = contractNpp;
            x1cLink link = new x1cLink();
            link.Npp = contractNpp;
            var contractGuid = Common.ServerProxyCommon.Instance.Get1cContractGuid(contractId);
            // Identifiers are created once and persisted, so repeated exports of the same contract
            // reuse the same identifier instead of producing duplicates on the receiving side.
            if (String.IsNullOrWhiteSpace(contractGuid))
            {
                contractGuid = new Tools().randomGuid1c();
                Common.ServerProxyCommon.Instance.AddContractCorrelation(contractGuid, contractId);
            }
            link.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", contractGuid));

            if (!String.IsNullOrWhiteSpace(contract.ContractNumer))
            {
                link.Props.Add(new x1cProp("Номер", "Строка", contract.ContractNumer));
            }
            if (contract.ContractDate.HasValue)
            {
                link.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(contract.ContractDate.Value)));
            }
            List<x1cProp> elements = new List<x1cProp>();
            if (contract.ContractDate.HasValue)
            {
                elements.Add(new x1cProp("ДатаЗаключенияКонтракта", "Дата", convertTo1cDate(contract.ContractDate.Value)));
            }
            if (contract.DateItog.HasValue)
            {
                elements.Add(new x1cProp("ДатаПроведенияЗакупки", "Дата", convertTo1cDate(contract.DateItog.Value)));
            }
            if (contract.DateEnd.HasValue)
            {
                elements.Add(new x1cProp("ДатаИсполненияПоКонтракту", "Дата", convertTo1cDate(contract.DateEnd.Value)));
            }
            elements.Add(new x1cProp());
            elements.Last().Name = "Заказчик";
            elements.Last().Type = "СправочникСсылка.Организации";
            x1cLink ownerLink = new x1cLink();
            // The customer identifier is not generated here; if none is stored, the link carries
            // whatever value the lookup returned.
            var organisationGuid = Common.ServerProxyCommon.Instance.Get1cOrganisationGuid(contract.CustomerId.Value);
            ownerLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", organisationGuid));
            intNpp++;
            ownerLink.Npp = intNpp.ToString();
            elements.Last().Link = ownerLink;
            elements.Add(new x1cProp());
            elements.Last().Name = "Поставщик";
            elements.Last().Type = "СправочникСсылка.Контрагенты";
            x1cLink candidatLink = new x1cLink();
            var contragentGuid = Common.ServerProxyCommon.Instance.Get1cContragentGuid(Convert.ToInt32(contract.CandidateId));
            if (String.IsNullOrWhiteSpace(contragentGuid))
            {
                contragentGuid = new Tools().randomGuid1c();
                Common.ServerProxyCommon.Instance.AddCandidate1c_OnlyCorrelationTable(contragentGuid, Convert.ToInt32(contract.CandidateId), contract.CandidateName, false);
            }
            candidatLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", contragentGuid));
            candidatLink.Props.Add(new x1cProp("ЭтоГруппа", "Булево", "false"));
            intNpp++;
            candidatLink.Npp = intNpp.ToString();
            elements.Last().Link = candidatLink;
            // Supplier records take numbers from the shared counter, so they sit between the
            // supplier link and the status link in numbering even though they are appended to the
            // result last.
            List<x1cObj> contagents = createObjContagent(contract.CandidateId.Value, "", contragentGuid, false, ref intNpp);

            elements.Add(new x1cProp());
            elements.Last().Name = "Состояние";
            elements.Last().Type = "СправочникСсылка.Состояния";
            x1cLink statusLink = new x1cLink();
            statusLink.Props.Add(new x1cProp("Код", "Строка", "Контракт_Создан"));
            intNpp++;
            statusLink.Npp = intNpp.ToString();
            elements.Last().Link = statusLink;
            if (!String.IsNullOrWhiteSpace(contract.ContractsName))
            {
                elements.Add(new x1cProp("Наименование", "Строка", contract.ContractsName));
            }
            if (contract.ContractsSum.HasValue)
            {
                // ToString uses the current culture, so a decimal comma is swapped for a dot; for
                // example 1234,5 becomes 1234.5. Digit-group separators from the culture are not
                // removed.
                elements.Add(new x1cProp("Цена", "Число", contract.ContractsSum.Value.ToString().Replace(',', '.')));
                elements.Add(new x1cProp("ЦенаВал", "Число", contract.ContractsSum.Value.ToString().Replace(',', '.')));
            }
            var contractData = Common.ServerProxyCommon.Instance.GetContractData(contract);
            List<List<x1cProp>> pos = new List<List<x1cProp>>();
            foreach (var c in contractData.ContractPos)
            {
                List<x1cProp> p = new List<x1cProp>();
                var guid = Common.ServerProxyCommon.Instance.Get1cContractPosGuid(c.Id);
                if (String.IsNullOrWhiteSpace(guid))
                {
                    guid = new Tools().randomGuid1c();
                    Common.ServerProxyCommon.Instance.AddContractPosCorrelation(guid, c.Id);
                }
                p.Add(new x1cProp("ГУИД", "Строка", guid));
                p.Add(new x1cProp("Количество", "Число", c.Quantity.ToString().Replace(',', '.')));
                p.Add(new x1cProp("Сумма", "Число", c.Summ.ToString().Replace(',', '.')));
                p.Add(new x1cProp("СуммаВал", "Число", c.Summ.ToString().Replace(',', '.')));
                p.Add(new x1cProp("Цена", "Число", c.MaxPrice.ToString().Replace(',', '.')));
                p.Add(new x1cProp("ЦенаВал", "Число", c.MaxPrice.ToString().Replace(',', '.')));
                if (!String.IsNullOrWhiteSpace(c.NamePos))
                {
                    // A number is consumed only when the optional reference is present, so
                    // numbering depends on which fields each item has.
                    intNpp++;
                    p.Add(new x1cProp());
                    p.Last().Name = "Продукция";
                    p.Last().Type = "СправочникСсылка.Продукция";
                    x1cLink productLink = new x1cLink();
                    productLink.Npp = intNpp.ToString();
                    productLink.Props.Add(new x1cProp("Наименование", "Строка", c.NamePos));
                    p.Last().Link = productLink;
                }
                if (!String.IsNullOrWhiteSpace(c.EnumCode))
                {
                    intNpp++;
                    p.Add(new x1cProp());
                    p.Last().Name = "ОКЕИ";
                    p.Last().Type = "СправочникСсылка.КлассификаторЕдиницИзмерения";
                    x1cLink okeiLink = new x1cLink();
                    okeiLink.Npp = intNpp.ToString();
                    okeiLink.Props.Add(new x1cProp("Код", "Строка", c.EnumCode));
                    p.Last().Link = okeiLink;
                }
                if (!String.IsNullOrWhiteSpace(c.NodeCode))
                {
                    intNpp++;
                    p.Add(new x1cProp());
                    p.Last().Name = "ОКДП";
                    p.Last().Type = "СправочникСсылка.ОКДП";
                    x1cLink okdpLink = new x1cLink();
                    okdpLink.Npp = intNpp.ToString();
                    okdpLink.Props.Add(new x1cProp("Код", "Строка", c.NodeCode));
                    p.Last().Link = okdpLink;
                }
                pos.Add(p);
            }

            var fin = new List<List<x1cProp>>();
            // Only qualifiers with TypeId 2 or 5 become funding rows; others are ignored.
            foreach (var c in contractData.ContractQualifiers.Where(q => q.TypeId == 2 || q.TypeId == 5))
            {
                List<x1cProp> f = new List<x1cProp>();
                var guid = Common.ServerProxyCommon.Instance.Get1cContractQualifierGuid(c.Id);
                if (String.IsNullOrWhiteSpace(guid))
                {
                    guid = new Tools().randomGuid1c();
                    Common.ServerProxyCommon.Instance.AddContractQualifierCorrelation(guid, c.Id);
                }
                f.Add(new x1cProp("ГУИД", "Строка", guid));
                f.Add(new x1cProp("Сумма", "Число", c.Summ.ToString().Replace(',', '.')));
                f.Add(new x1cProp("СуммаВал", "Число", c.Summ.ToString().Replace(',', '.')));
                intNpp++;
                f.Add(new x1cProp());
                f.Last().Name = "ПериодОплаты";
                f.Last().Type = "СправочникСсылка.Периоды";
                x1cLink periodLink = new x1cLink();
                periodLink.Npp = intNpp.ToString();
                // The period is named after the last day of the qualifier month, e.g. year 2020,
                // month 2 gives 29 Feb 2020. Throws if Month is outside 1..12.
                periodLink.Props.Add(new x1cProp("Наименование", "Строка", convertTo1cDatePeriod(new DateTime(c.Year, c.Month, DateTime.DaysInMonth(c.Year, c.Month)))));
                f.Last().Link = periodLink;
                x1cLink kbkLink = new x1cLink();
                string kbk = string.Empty;
                // The budget code is the leading part of Code: 17 characters for contracts dated
                // before 2016, 20 otherwise. Shorter codes, or contracts without a date, use the
                // whole Code.
                if (contract.ContractDate.HasValue)
                {
                    // A pre-2016 code with 17 to 19 characters fails the first clause but, with 20
                    // or more characters, passes the second and is cut to 17 by the inner check.
                    if ((contract.ContractDate.Value.Year < 2016 && c.Code.Length >= 17) ||
                        (c.Code.Length >= 20))
                    {
                        if (contract.ContractDate.Value.Year < 2016)
                        {
                            kbk = c.Code.Substring(0, 17);
                        }
                        else
                        {
                            kbk = c.Code.Substring(0, 20);
                        }
                    }
                    else
                    {
                        kbk = c.Code;
                    }
                }
                else
                {
                    kbk = c.Code;
                }
                string kbkGuid = Common.ServerProxyCommon.Instance.GetGuidKBK(kbk);
                // No identifier is generated for an empty code, so the link may carry an empty
                // identifier.
                if (String.IsNullOrWhiteSpace(kbkGuid) && !String.IsNullOrWhiteSpace(kbk))
                {
                    kbkGuid = new Tools().randomGuid1c();
                    Common.ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, kbk);
                }
                kbkLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));
                kbkLink.Props.Add(new x1cProp("Наименование", "Строка", kbk));
                // Budget-code entries are de-duplicated by identifier among records already in
                // ret, so funding rows sharing a code point to one entry and reuse its number.
                x1cObj nextObj = ret.FirstOrDefault(o => 
                    o.Link.Props.Count(p => 
                        (p.Name == "{УникальныйИдентификатор}") && 
                        (p.Value == kbkGuid)) > 0);
                // Only a new budget-code entry consumes a number.
                if (nextObj == null)
                {
                    nextObj = new x1cObj();
                    intNpp++;
                    kbkLink.Npp = intNpp.ToString();
                    nextObj.Npp = intNpp.ToString();
                    nextObj.Link = kbkLink;
                    nextObj.PravName = "КБК";
                    ret.Add(nextObj);
                }
                else
                {
                    kbkLink.Npp = nextObj.Npp;
                }
                f.Add(new x1cProp());
                f.Last().Name = "КБК";
                f.Last().Type = "СправочникСсылка.КБК";
                f.Last().Link = kbkLink;
                if (contract.ContractDate.HasValue)
                {
                    //Код может содержать два параметра (когда КБК отделен от КОСГУ) и три параметра.
                    //Эти два условия и определяют, по какому признаку будет заполняться код КОСГУ.
                    if ((contract.ContractDate.Value.Year < 2016 && c.Code.Length >= 20) || (c.Code.Length >= 23))
                    {
                        intNpp++;
                        x1cLink orgLink = new x1cLink();
                        orgLink.Npp = intNpp.ToString();
                        if (contract.ContractDate.Value.Year < 2016)
                        {
                            orgLink.Props.Add(new x1cProp("Код", "Строка", c.Code.Substring(17, 3)));
                        }
                        else
                        {
                            orgLink.Props.Add(new x1cProp("Код", "Строка", c.Code.Substring(20, 3)));
                        }
                        f.Add(new x1cProp());
                        f.Last().Name = "КОСГУ";
                        f.Last().Type = "СправочникСсылка.КОСГУ";
                        f.Last().Link = orgLink;
                    }
                }
                // Code is read without a null check; a null code throws here.
                fin.Add(f);
            }
            x1cTablePart partPos = new x1cTablePart("Предметы", pos);
            x1cTablePart partFin = new x1cTablePart("Финансирование", fin);

            obj.Elements.AddRange(elements);
            obj.Link = link;
            obj.TablePart = new List<x1cTablePart>();
            obj.TablePart.Add(partPos);
            obj.TablePart.Add(partFin);
            obj.PravName = "Контракт";
            obj.Type = "ДокументСсылка";
            ret.Add(obj);
            // Order of the result: budget-code entries, then the contract document, then the
            // supplier records.
            ret.AddRange(contagents);
            // One past the last number used, so the next call can start from nppOut.
            intNpp++;
            nppOut = intNpp;
            return ret;
        }

        /// <summary>
        /// Builds the execution or termination document for the contract, numbered from
        /// contractNpp, with payments as table rows. Returns an empty list when the contract has no
        /// supplier or customer, or when it has neither terminations nor payments.
        /// </summary>
        public List<x1cObj> CreateContractsExecutionAndCloseObj1c(int contractId, string contractNpp, ref int nppOut)
        {
            List<x1cObj> ret = new List<x1cObj>();

            int intNpp = Convert.ToInt32(contractNpp);
            x1cObj obj = new x1cObj();
            obj.Npp = contractNpp;
            List<x1cProp> elements = new List<x1cProp>();
            var contract = Common.ServerProxyCommon.Instance.Get1cContract(contractId);
            if(!contract.CandidateId.HasValue || !contract.CustomerId.HasValue)
            {
                return new List<x1cObj>();
            }
            var contractData = Common.ServerProxyCommon.Instance.GetContractData(contract);
            // The checks come before the identifier lookup, so no identifier is stored for a
            // contract with nothing to report.
            if (contractData.ContractsClose.Count() == 0 && contractData.ContractsExecution.Count() == 0)
            {
                return new List<x1cObj>();
            }
            x1cLink link = new x1cLink();
            link.Npp = contractNpp;
            var executionAndCloseGuid = Common.ServerProxyCommon.Instance.Get1cContractsExecutionAndCloseGuid(contractId);
            if (String.IsNullOrWhiteSpace(executionAndCloseGuid))
            {
                executionAndCloseGuid = new Tools().randomGuid1c();
                Common.ServerProxyCommon.Instance.AddContractsExecutionAndCloseCorrelation(executionAndCloseGuid, contractId);
            }
            link.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", executionAndCloseGuid));

            // A termination takes precedence: if any exists, the type is termination even when
            // payments also exist.
            if (contractData.ContractsClose.Count() > 0)
            {
                elements.Add(new x1cProp("ТипСведений", "ПеречислениеСсылка.ТипСведений", "Расторжение"));
            }
            else
            {
                elements.Add(new x1cProp("ТипСведений", "ПеречислениеСсылка.ТипСведений", "Исполнение"));
            }
            elements.Add(new x1cProp());
            elements.Last().Name = "Организация";
            elements.Last().Type = "СправочникСсылка.Организации";
            x1cLink ownerLink = new x1cLink();
            var organisationGuid = Common.ServerProxyCommon.Instance.Get1cOrganisationGuid(contract.CustomerId.Value);
            ownerLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", organisationGuid));
            intNpp++;
            ownerLink.Npp = intNpp.ToString();
            elements.Last().Link = ownerLink;
            elements.Add(new x1cProp());
            elements.Last().Name = "Состояние";
            elements.Last().Type = "СправочникСсылка.Состояния";
            x1cLink statusLink = new x1cLink();
            statusLink.Props.Add(new x1cProp("Код", "Строка", "Сведения_Создан"));
            intNpp++;
            statusLink.Npp = intNpp.ToString();
            elements.Last().Link = statusLink;
            // The registry reference is added only when a registry identifier is already stored;
            // none is generated here.
            var contractsReestrGuid = Common.ServerProxyCommon.Instance.Get1cContractsReestrGuid(contract.Id.Value);
            if (!String.IsNullOrWhiteSpace(contractsReestrGuid))
            {
                elements.Add(new x1cProp());
                elements.Last().Name = "РеестрКонтрактов";
                elements.Last().Type = "ДокументСсылка.РеестрКонтрактов";
                x1cLink statusReestrLink = new x1cLink();
                intNpp++;
                statusReestrLink.Npp = intNpp.ToString();
                statusReestrLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", contractsReestrGuid));
                if (contract.ContractDate.HasValue)
                {
                    statusReestrLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(contract.ContractDate.Value)));
                }
                statusReestrLink.Props.Add(new x1cProp("НомерИзвещенияОПроведенииТоргов", "Строка", contract.NumIzv));
                statusReestrLink.Props.Add(new x1cProp("НомерКонтракта", "Строка", contract.ContractNumer));
                statusReestrLink.Props.Add(new x1cProp("Номер", "Строка", contract.ReestrNumber));
                statusReestrLink.Props.Add(new x1cProp("НомерНаООС", "Строка", contract.ReestrNumber));
                elements.Last().Link = statusReestrLink;
            }
            elements.Add(new x1cProp("ПометкаУдаления", "Булево", "false"));
            if (contractData.ContractsClose.Count() > 0)
            {
                // Only the first termination is exported; its amount, rather than the payment
                // total, becomes the paid value.
                var contractsClose = contractData.ContractsClose.First();
                if (contractsClose.DateClose.HasValue)
                {
                    elements.Add(new x1cProp("ДатаУведомленияРасторжение", "Дата", convertTo1cDate(contractsClose.DateClose.Value)));
                }
                elements.Add(new x1cProp("ОснованиеРасторжения", "Строка", contractsClose.Ground));
                elements.Add(new x1cProp("Оплачено", "Число", contractsClose.Summ.ToString().Replace(',', '.')));
            }
            else
            {
                // Without a termination, the paid value is the sum of all payment amounts.
                var sum = contractData.ContractsExecution.Sum(x => x.Summ);
                elements.Add(new x1cProp("Оплачено", "Число", sum.ToString().Replace(',', '.')));
            }
            var execution = new List<List<x1cProp>>();
            // Payment rows are exported in both cases, including alongside a termination.
            foreach (var c in contractData.ContractsExecution)
            {
                List<x1cProp> e = new List<x1cProp>();
                var guid = Common.ServerProxyCommon.Instance.Get1cContractsExecutionGuid(c.Id);
                if (String.IsNullOrWhiteSpace(guid))
                {
                    guid = new Tools().randomGuid1c();
                    Common.ServerProxyCommon.Instance.AddContractsExecutionCorrelation(guid, c.Id);
                }
                e.Add(new x1cProp("ГУИД", "Строка", guid));
                if (c.DateExecution.HasValue)
                {
                    e.Add(new x1cProp("ДатаОплаты", "Дата", convertTo1cDate(c.DateExecution.Value)));
                }
                if (c.ExecutionDocumentDate.HasValue)
                {
                    e.Add(new x1cProp("ДИДата", "Дата", convertTo1cDate(c.ExecutionDocumentDate.Value)));
                }
                if (!String.IsNullOrWhiteSpace(c.ExecutionDocumentNumber))
                {
                    e.Add(new x1cProp("ДИНомер", "Строка", c.ExecutionDocumentNumber));
                }
                if (!String.IsNullOrWhiteSpace(c.DocumentDetails))
                {
                    e.Add(new x1cProp("ДИНаименование", "Строка", c.DocumentDetails));
                }
                e.Add(new x1cProp("Оплачено", "Число", c.Summ.ToString().Replace(',', '.')));
                e.Add(new x1cProp("ОплаченоВал", "Число", c.Summ.ToString().Replace(',', '.')));
                execution.Add(e);
            }
            x1cTablePart partExecution = new x1cTablePart("Исполнение", execution);
            obj.TablePart = new List<x1cTablePart>();
            obj.TablePart.Add(partExecution);

            obj.Elements.AddRange(elements);
            obj.Link = link;
            obj.PravName = "СведенияОбИсполненииКонтракта";
            obj.Type = "ДокументСсылка";
            ret.Add(obj);
            // One past the last number used, matching the contract method's contract for nppOut.
            intNpp++;
            nppOut = intNpp;
            return ret;
        }

        /// <summary>
        /// Создание списка объектов для выгрузки Договора
        /// </summary>
        public List<x1cObj> createObjContract1c(int contractId, string dogNpp, string contrAgentNpp, string organisationNpp, ref int nppOut)
        {
            // The row counter starts at the contract's own row number, so dogNpp must parse as an
            // integer; every linked object created below takes the next number in sequence.
            int rowNpp = Convert.ToInt32(dogNpp);

            var cont = ServerProxyCommon.Instance.Get1cContract(contractId);
            // A contract without a counterparty or a customer yields an empty list rather than a
            // partial record, since both links are required further down.
            if (cont.CandidateId == null || cont.CustomerId == null)
                return new List<x1cObj>();
            // The result of this call is discarded; only the call itself is made.
            ServerProxyCommon.Instance.Get1cCustomer(Convert.ToInt32(cont.CustomerId));

            //создание объекта Договор
            //обработан
            var x1cDogObj = new x1cObj();
            x1cDogObj.Npp = dogNpp;
            var dogElements = new List<x1cProp>();

            var dogLink = new x1cLink();
            dogLink.Npp = dogNpp;
            // The 1C identifier is reused when one is stored; a new one is generated and saved
            // only on first export, so repeated exports point at the same 1C object.
            string dogovorGuid = ServerProxyCommon.Instance.Get1cContractGuid(contractId);
            if (string.IsNullOrEmpty(dogovorGuid))
            {
                dogovorGuid = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.AddContractCorrelation(dogovorGuid, contractId);
            }
            dogLink.Props.Add(new x1cProp(@"{УникальныйИдентификатор}", @"Строка", dogovorGuid));
            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"ВидОбязательства";
            dogElements.Last().Type = @"Строка";
            // Municipal type 3 is exported as a municipal contract; every other value, including
            // null, becomes a state contract.
            dogElements.Last().Value = (cont.MunicipalType == 3) ? "Муниципальный контракт" : "Государственный контракт";
            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"ДатаДоговора";
            dogElements.Last().Type = @"Дата";
            // ContractDate must have a value here, otherwise reading Value throws.
            dogElements.Last().Value = convertTo1cDate(cont.ContractDate.Value.Date);

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"ДоговорЗакрыт";
            dogElements.Last().Type = @"Булево";
            // Only the status "CLOSED" marks the contract closed in 1C; any other status exports
            // as open.
            dogElements.Last().Value = (cont.Status == "CLOSED") ? "true" : "false"; //CLOSED - закрыт

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"Наименование";
            dogElements.Last().Type = @"Строка";
            // The contract name is sent both as the name and as the short summary.
            dogElements.Last().Value = cont.ContractsName;

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"КраткоеСодержание";
            dogElements.Last().Type = @"Строка";
            dogElements.Last().Value = cont.ContractsName;


            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"НомерДоговора";
            dogElements.Last().Type = @"Строка";
            dogElements.Last().Value = cont.ContractNumer;

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"ПометкаУдаления";
            dogElements.Last().Type = @"Булево";
            dogElements.Last().Value = "false";

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"Родитель";
            dogElements.Last().Type = @"СправочникСсылка.Договоры";
            dogElements.Last().Value = "";

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"УчреждениеИсполнитель";
            dogElements.Last().Type = @"Булево";
            dogElements.Last().Value = "false";

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"ЭлементГруппа";
            dogElements.Last().Type = @"Булево";
            dogElements.Last().Value = "false";


            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"Контрагент";
            dogElements.Last().Type = @"СправочникСсылка.Контрагенты";
            var contragentLink = new x1cLink();
            // A null CandidateId cannot reach this point because of the check at the top, so the
            // conversion always gets a value.
            var cand1cId = ServerProxyCommon.Instance.Get1cContragentGuid(Convert.ToInt32(cont.CandidateId));
            if (string.IsNullOrEmpty(cand1cId))
            {
                cand1cId = new Tools().randomGuid1c();
                // A generated counterparty identifier is stored only in the correlation table, so
                // the same counterparty keeps its identifier on later exports.
                ServerProxyCommon.Instance.AddCandidate1c_OnlyCorrelationTable(cand1cId, Convert.ToInt32(cont.CandidateId),
                    cont.CandidateName, false);
            }
            contragentLink.Props.Add(new x1cProp(@"{УникальныйИдентификатор}", @"Строка", cand1cId));
            contragentLink.Props.Add(new x1cProp(@"ЭтоГруппа", @"Булево", "false"));

            // The counterparty link takes the next row number after the contract.
            rowNpp = rowNpp + 1;
            contragentLink.Npp = rowNpp.ToString();

            dogElements.Last().Link = contragentLink;

            // rowNpp is passed by reference and may be advanced by the counterparty objects, so
            // the customer link below is numbered after them.
            var x1cConObj = createObjContagent(cont.CandidateId.Value, contrAgentNpp, cand1cId, false, ref rowNpp);


            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"Учреждение";
            dogElements.Last().Type = @"СправочникСсылка.Организации";
            var customerLink = new x1cLink();
            // Unlike the contract and counterparty identifiers, the customer's identifier is never
            // generated here; whatever the server returns is written as is, even if empty.
            var cust1cId = ServerProxyCommon.Instance.Get1cOrganisationGuid(cont.CustomerId.Value);
            customerLink.Props.Add(new x1cProp(@"{УникальныйИдентификатор}", @"Строка", cust1cId));
            rowNpp = rowNpp + 1;
            customerLink.Npp = rowNpp.ToString();

            dogElements.Last().Link = customerLink;

            x1cDogObj.Elements.AddRange(dogElements);
            x1cDogObj.Link = dogLink;
            x1cDogObj.PravName = @"Договоры";

            var allObj = new List<x1cObj>();
            allObj.Add(x1cDogObj); //Договор
            allObj.AddRange(x1cConObj); //КонтрагентФС, УчреждениеКонт


            // The plan identifier is keyed by the contract id and is created and stored even when
            // the contract has no positions and no plan object is emitted.
            string planGuid = ServerProxyCommon.Instance.Get1cPlanGuid(Convert.ToInt32(contractId));
            if (string.IsNullOrEmpty(planGuid))
            {
                planGuid = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.Add1cPlanCorrelation(planGuid, Convert.ToInt32(contractId));
            }
            var planparentNpp = 0;


            //создание плана
            //обработан
            var data = new Velvotra.Messages.Entities.ContractData();
            data.ContractPos = ServerProxyCommon.Instance.GetContractPosition1c(contractId).ToList();
            data.ContractQualifiers.Add(ServerProxyCommon.Instance.GetContractQualifier1c(contractId));
            // A plan object is added only when there are positions; planparentNpp then holds its
            // row number, and stays 0 otherwise.
            if (data.ContractPos.Count > 0)
            {
                rowNpp = rowNpp + 1;
                planparentNpp = rowNpp;
                x1cObj x1cPlanObj = createPlan(planGuid, Convert.ToDateTime(cont.ContractDate), dogovorGuid, dogNpp,
                    ref rowNpp);
                allObj.Add(x1cPlanObj);
            }

            //создание Позиций планов
            int lastIndexOfMinObj = -1;
            // Each position's identifier is ensured in the correlation table before the position
            // objects are built.
            for (int i = 0; i < data.ContractPos.Count; i++)
            {
                string planPositionGuid = ServerProxyCommon.Instance.Get1cPlanPositionGuid(data.ContractPos[i].Id);
                if (string.IsNullOrEmpty(planPositionGuid))
                {
                    planPositionGuid = new Tools().randomGuid1c();
                    ServerProxyCommon.Instance.Add1cPlanPositionCorrelation(planPositionGuid, data.ContractPos[i].Id);
                }
                rowNpp = rowNpp + 1;
                var listObjFromContractPos = createContractPlanPosition(planGuid, planparentNpp, dogovorGuid,
                    Convert.ToInt32(dogNpp), data.ContractPos[i], data.ContractQualifiers[0], ref rowNpp, cont);
                x1cRecordsSet recordsSet = new x1cRecordsSet("ПланФинансированияОбязательств", new List<x1cProp>());
                // Taken on the first pass, when the last element of allObj is the plan object;
                // later positions keep that index.
                if (lastIndexOfMinObj == -1) lastIndexOfMinObj = allObj.IndexOf(allObj.Last());
                List<x1cObj> tmpList = new List<x1cObj>();
                foreach (var x in listObjFromContractPos)
                {
                    // Funding plan rows are gathered into one record set attached to that object,
                    // not exported as separate objects; all other objects are appended after it.
                    if (x.PravName == "ПланФинансированияОбязательств")
                        recordsSet.Records.AddRange(x.Elements);
                    else
                        tmpList.Add(x);
                }
                // The record set list is created once, so every position's records stay on the
                // plan object.
                if (allObj[lastIndexOfMinObj].RecordsSet == null) allObj[lastIndexOfMinObj].RecordsSet = new List<x1cRecordsSet>();
                allObj[lastIndexOfMinObj].RecordsSet.Add(recordsSet);
                allObj.AddRange(tmpList);
            }
            //создание СрокИсполненияИСуммаДоговоров (РегистрСведенийНабор.СрокИсполненияИСуммаДоговоров)
            //обработан
            var x1cSrokIspObj = new List<x1cObj>();
            var recordsSetSrokIspObj = new List<x1cObj>();
            // The deadline/amount entries are built only when at least one position was processed.
            // Index 0 is the contract itself, so a positive index always means the loop ran.
            if (lastIndexOfMinObj > 0)
                x1cSrokIspObj = createContractSrokIspAndSummDog(
                    dogovorGuid, Convert.ToInt32(dogNpp), Convert.ToDateTime(cont.ContractDate), cont.ContractsSum.ToString().Replace(',', '.'), planGuid,
                    planparentNpp, cont, ref rowNpp);


            x1cRecordsSet recordsSetSrokIsp = new x1cRecordsSet("СрокИсполненияИСуммаДоговоров", new List<x1cProp>());

            foreach (var x in x1cSrokIspObj)
            {
                if (x.PravName == "СрокИсполненияИСуммаДоговоров")
                    recordsSetSrokIsp.Records.AddRange(x.Elements);
                else
                    recordsSetSrokIspObj.Add(x);
            }

            // The deadline/amount record set goes onto the object that last received funding plan
            // rows; without positions it is not attached anywhere.
            if(lastIndexOfMinObj!=-1) allObj[lastIndexOfMinObj].RecordsSet.Add(recordsSetSrokIsp);
            allObj.AddRange(recordsSetSrokIspObj);


            // nppOut is one past the last row used, ready to be the next free number for the
            // caller. The supplementary agreement method below does not add this extra step.
            rowNpp = rowNpp + 1;
            nppOut = rowNpp;

            return allObj;
        }

        /// <summary>
        /// создание списка объектов для выгрузки дополнительного соглашения
        /// </summary>
        public List<x1cObj> createObjDogovor1c(int dogovorId, string dogNpp, string contrAgentNpp, string organisationNpp, ref int nppOut)
        {
            // The row counter starts at the agreement's own row number, so dogNpp must parse as an
            // integer.
            int rowNpp = Convert.ToInt32(dogNpp);
            

            Dogovor dogovor = ServerProxyCommon.Instance.Get1cDogovor(dogovorId);
            if (dogovor.CandidateId == null || dogovor.CustomerId == null)
                return new List<x1cObj>();

            //создание объекта Договор
            var x1cDogObj = new x1cObj();
            x1cDogObj.Npp = dogNpp;
            List<x1cProp> dogElements = new List<x1cProp>();

            var dogLink = new x1cLink();
            dogLink.Npp = dogNpp;
            string dogovorGuid = ServerProxyCommon.Instance.Get1cDogovorGuid(dogovor.Id);
            if (string.IsNullOrEmpty(dogovorGuid))
            {
                dogovorGuid = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.AddDogovorCorrelation(dogovorGuid, dogovor.Id);
            }
            dogLink.Props.Add(new x1cProp(@"{УникальныйИдентификатор}", @"Строка", dogovorGuid));
            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"ВидОбязательства";
            dogElements.Last().Type = @"Строка";
            // A supplementary agreement is always exported with the obligation type "Договор".
            dogElements.Last().Value = @"Договор";
            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"ДатаДоговора";
            dogElements.Last().Type = @"Дата";
            dogElements.Last().Value = convertTo1cDate(dogovor.Date.Value.Date);

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"ДоговорЗакрыт";
            dogElements.Last().Type = @"Булево";
            dogElements.Last().Value = (dogovor.Status == "CLOSED") ? "true" : "false"; //CLOSED - закрыт

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"КраткоеСодержание";
            dogElements.Last().Type = @"Строка";
            dogElements.Last().Value = dogovor.Comment;

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"Наименование";
            dogElements.Last().Type = @"Строка";
            dogElements.Last().Value = dogovor.NamePos;

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"НомерДоговора";
            dogElements.Last().Type = @"Строка";
            dogElements.Last().Value = dogovor.Numer;

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"ПометкаУдаления";
            dogElements.Last().Type = @"Булево";
            // Unlike the contract export, the deletion mark here follows the status "DELETED".
            dogElements.Last().Value = (dogovor.Status == "DELETED") ? "true" : "false";

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"Родитель";
            dogElements.Last().Type = @"СправочникСсылка.Договоры";
            dogElements.Last().Value = "";

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"УчреждениеИсполнитель";
            dogElements.Last().Type = @"Булево";
            dogElements.Last().Value = "false";

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"ЭлементГруппа";
            dogElements.Last().Type = @"Булево";
            dogElements.Last().Value = "false";


            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"Контрагент";
            dogElements.Last().Type = @"СправочникСсылка.Контрагенты";
            var contragentLink = new x1cLink();
            var cand1cId = ServerProxyCommon.Instance.Get1cContragentGuid(Convert.ToInt32(dogovor.CandidateId));
            if (string.IsNullOrEmpty(cand1cId))
            {
                cand1cId = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.AddCandidate1c_OnlyCorrelationTable(cand1cId, Convert.ToInt32(dogovor.CandidateId),
                    dogovor.CandidateName, false);
            }
            contragentLink.Props.Add(new x1cProp(@"{УникальныйИдентификатор}", @"Строка", cand1cId));
            contragentLink.Props.Add(new x1cProp(@"ЭтоГруппа", @"Булево", "false"));

            rowNpp = rowNpp + 1;
            contragentLink.Npp = rowNpp.ToString();

            dogElements.Last().Link = contragentLink;

            var x1cConObj = createObjContagent(dogovor.CandidateId.Value, contrAgentNpp, cand1cId, false, ref rowNpp);


            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"Учреждение";
            dogElements.Last().Type = @"СправочникСсылка.Организации";
            var customerLink = new x1cLink();
            var cust1cId = ServerProxyCommon.Instance.Get1cOrganisationGuid(dogovor.CustomerId.Value);
            customerLink.Props.Add(new x1cProp(@"{УникальныйИдентификатор}", @"Строка", cust1cId));
            rowNpp = rowNpp + 1;
            customerLink.Npp = rowNpp.ToString();

            dogElements.Last().Link = customerLink;

            x1cDogObj.Elements.AddRange(dogElements);
            x1cDogObj.Link = dogLink;
            x1cDogObj.PravName = @"Договоры";

            var allObj = new List<x1cObj>();
            allObj.Add(x1cDogObj); //Договор
            allObj.AddRange(x1cConObj); //КонтрагентФС, УчреждениеКонт
            

            // The plan identifier is looked up by the agreement id, through the same calls the
            // contract export uses with a contract id.
            string planGuid = ServerProxyCommon.Instance.Get1cPlanGuid(Convert.ToInt32(dogovorId));
            if (string.IsNullOrEmpty(planGuid))
            {
                planGuid = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.Add1cPlanCorrelation(planGuid, Convert.ToInt32(dogovorId));
            }
            var planparentNpp = 0;


            //создание плана
            //обработан
            var data = new Velvotra.Messages.Entities.DogovorData();
            data.DogovorPos = ServerProxyCommon.Instance.GetDogovorPosition1c(dogovor.Id).ToList();
            // Every position takes the agreement's date before the plan positions are built.
            data.DogovorPos.ForEach(x=> { x.Date = dogovor.Date; });
            data.DogovorQualifiers.Add(ServerProxyCommon.Instance.GetDogovorQualifier1c(dogovor.Id));
            if (data.DogovorPos.Count > 0)
            {
                rowNpp = rowNpp + 1;
                planparentNpp = rowNpp;
                x1cObj x1cPlanObj = createPlan(planGuid, Convert.ToDateTime(dogovor.Date), dogovorGuid, dogNpp,
                    ref rowNpp);
                allObj.Add(x1cPlanObj);
            }

            //создание Позиций планов
            int lastIndexOfMinObj = -1;
            for (int i = 0; i < data.DogovorPos.Count; i++)
            {
                string planPositionGuid = ServerProxyCommon.Instance.Get1cPlanPositionGuid(data.DogovorPos[i].Id);
                if (string.IsNullOrEmpty(planPositionGuid))
                {
                    planPositionGuid = new Tools().randomGuid1c();
                    ServerProxyCommon.Instance.Add1cPlanPositionCorrelation(planPositionGuid, data.DogovorPos[i].Id);
                }
                rowNpp = rowNpp + 1;
                var listObjFromDogovorPos = createPlanPosition(planGuid, planparentNpp, dogovorGuid,
                    Convert.ToInt32(dogNpp), data.DogovorPos[i], data.DogovorQualifiers[0], ref rowNpp);
                x1cRecordsSet recordsSet = new x1cRecordsSet("ПланФинансированияОбязательств", new List<x1cProp>());
                // As in the contract export, each position's funding plan rows are attached to the
                // plan object.
                if (lastIndexOfMinObj == -1) lastIndexOfMinObj = allObj.IndexOf(allObj.Last());
                List<x1cObj> tmpList = new List<x1cObj>();
                foreach (var x in listObjFromDogovorPos)
                {
                    if (x.PravName == "ПланФинансированияОбязательств")
                        recordsSet.Records.AddRange(x.Elements);
                    else
                        tmpList.Add(x);
                }
                if (allObj[lastIndexOfMinObj].RecordsSet == null) allObj[lastIndexOfMinObj].RecordsSet = new List<x1cRecordsSet>();
                allObj[lastIndexOfMinObj].RecordsSet.Add(recordsSet);
                allObj.AddRange(tmpList);
            }
            
            //создание СрокИсполненияИСуммаДоговоров (РегистрСведенийНабор.СрокИсполненияИСуммаДоговоров)
            //обработан
            var x1cSrokIspObj = new List<x1cObj>();
            var recordsSetSrokIspObj = new List<x1cObj>();
            // Index 0 is the agreement itself, so a positive index means at least one position was
            // processed.
            if (lastIndexOfMinObj > 0)
                x1cSrokIspObj = createSrokIspAndSummDog(dogovorGuid, Convert.ToInt32(dogNpp),
                Convert.ToDateTime(dogovor.Date), dogovor.Summ.ToString().Replace(',', '.'), planGuid, planparentNpp, dogovor,
                ref rowNpp);


            x1cRecordsSet recordsSetSrokIsp = new x1cRecordsSet("СрокИсполненияИСуммаДоговоров", new List<x1cProp>());

            foreach (var x in x1cSrokIspObj)
            {
                if (x.PravName == "СрокИсполненияИСуммаДоговоров")
                    recordsSetSrokIsp.Records.AddRange(x.Elements);
                else
                    recordsSetSrokIspObj.Add(x);
            }

            if (lastIndexOfMinObj != -1) allObj[lastIndexOfMinObj].RecordsSet.Add(recordsSetSrokIsp);
            allObj.AddRange(recordsSetSrokIspObj);


            // Here nppOut is the last row number used, not one past it as in the contract export.
            nppOut = rowNpp;

            return allObj;
        }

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
                    // ОКВЭД and ОКВЭД2 each get their own link with the same code and their own number.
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
                    x1CLinkOKVED = new x1cLink();
                    x1CLinkOKVED.Npp = npp.ToString();
                    x1CLinkOKVED.Props.Add((new x1cProp("Код", "Строка", pg.OkvedCode)));
                    x1CPropsPlanGrafikLotTablePartPlanningPositions.Last().Link = x1CLinkOKVED;
                }

                #endregion

                #region Окпд
                if (!string.IsNullOrWhiteSpace(pg.OkpdCode))
                {
                    // ОКПД and ОКПД2 each get their own link, as above.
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
                    x1CLinkOKPD = new x1cLink();
                    x1CLinkOKPD.Npp = npp.ToString();
                    x1CLinkOKPD.Props.Add((new x1cProp("Код", "Строка", pg.OkpdCode)));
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

                }



                // Only the first placing plan of the lot is used for the plan link, and only
                // when it has a positive plan id and a stored identifier.
                PlacingPlan firstPlan = lot.PlacingPlans.FirstOrDefault();



                if (firstPlan != null && firstPlan.PlanId != null && firstPlan.PlanId > 0)

                {

                    string planGuid = Velvotra.Common.ServerProxyCommon.Instance.Get1cPlanPosGuidById((int)firstPlan.PlanId);



                    if (!string.IsNullOrWhiteSpace(planGuid))

                    {

                        список_позиций.Add(new x1cProp("ГУИДЛотПлан", "Строка", planGuid));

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

        #region 1c Договор_Специфичные функции
        /// <summary>
        /// Builds the commitment registration document with its counterparty, organisation,
        /// contract directory entry, budget codes and executions. The running sequence number
        /// starts at dogNpp and every new linked entry takes the next value; the final value plus
        /// one is returned in nppOut. Returns an empty list when the contract has no counterparty
        /// or no customer.
        /// </summary>
        public List<x1cObj> CreateObjDogovorRegistrationInf1c(int dogovorId, string dogNpp, string contrAgentNpp, string organisationNpp, ref int nppOut)
        {
            List<x1cObj> objs = new List<x1cObj>();

            int npp = Convert.ToInt32(dogNpp);

            Dogovor dogovor = ServerProxyCommon.Instance.Get1cDogovor(dogovorId);

            // Counterparty and customer identifiers are cast to int further down, so a contract
            // missing either is dropped here with an empty list.
            if (dogovor.CandidateId == null || dogovor.CustomerId == null)
            {
                return new List<x1cObj>();
            }

            #region 1с  Регистраия обязательств

            x1cObj xObj = new x1cObj();
            xObj.Npp = dogNpp;
            xObj.TablePart = new List<x1cTablePart>();

            List<x1cProp> elements = new List<x1cProp>();
            x1cLink xLink = new x1cLink();

            xLink.Npp = dogNpp;

            // The registration identifier is read from the server first and only generated and
            // recorded when none exists, so repeated exports of the same contract keep the same
            // identifier.
            string GuidforRegistration = ServerProxyCommon.Instance.Get1cDogovorRegistrationGuid(dogovor.Id);
            if (string.IsNullOrWhiteSpace(GuidforRegistration))
            {
                GuidforRegistration = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.Add1cDogovorRegistrationCorrelation(GuidforRegistration, dogovor.Id);
            }
            xLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", GuidforRegistration));

            if (dogovor.Date != null)
            {
                xLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(dogovor.Date.Value)));
            }

            if (dogovor.Numer != null && dogovor.Numer.Trim().Length > 0)
            {
                xLink.Props.Add(new x1cProp("Номер", "Строка", dogovor.Numer));
            }
            elements.Add(new x1cProp());

            elements.Last().Name = "Контрагент";
            elements.Last().Type = "СправочникСсылка.Контрагенты";

            x1cLink linkCandidate = new x1cLink();

            string strContragentGuid1c = ServerProxyCommon.Instance.Get1cContragentGuid((int)dogovor.CandidateId);
            if (String.IsNullOrEmpty(strContragentGuid1c))
            {
                strContragentGuid1c = new Tools().randomGuid1c();

                ServerProxyCommon.Instance.AddCandidate1c_OnlyCorrelationTable(strContragentGuid1c, (int)dogovor.CandidateId, dogovor.CandidateName, false);
            }

            linkCandidate.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", strContragentGuid1c));
            linkCandidate.Props.Add(new x1cProp("ЭтоГруппа", "Булево", "false"));
            // The counterparty link takes its own sequence number before createObjContagent is
            // called, and that call moves npp on further by reference.
            npp += 1;
            linkCandidate.Npp = npp.ToString();
            elements.Last().Link = linkCandidate;

            List<x1cObj> relContragent = createObjContagent((int)dogovor.CandidateId, contrAgentNpp, strContragentGuid1c, false, ref npp);
            objs.AddRange(relContragent);
            npp += 1;
            // The organisation sequence number is taken only after the counterparty objects are
            // built, so it cannot collide with numbers those objects used. The incoming
            // organisationNpp value is overwritten.
            organisationNpp = npp.ToString();

            elements.Add(new x1cProp());
            elements.Last().Name = "Организация";
            elements.Last().Type = "СправочникСсылка.Организации";
            x1cLink linkOrg = new x1cLink();
            // Unlike the counterparty, no organisation identifier is generated when the lookup
            // finds none.
            string strOrganisationGuid = ServerProxyCommon.Instance.Get1cOrganisationGuid((int)dogovor.CustomerId);
            linkOrg.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", strOrganisationGuid));
            linkOrg.Npp = organisationNpp;
            elements.Last().Link = linkOrg;

            elements.Add(new x1cProp());
            elements.Last().Name = "Договор";
            elements.Last().Type = "СправочникСсылка.Договоры";
            x1cObj relDogovor = CreateDogovorForRegistration(dogovor, linkOrg, ref npp);
            // When the contract directory entry is missing or has no link, the Договор element
            // stays without a link, and contract executions are skipped further down as well.
            if (relDogovor != null && relDogovor.Link != null)
            {
                elements.Last().Link = relDogovor.Link;
                objs.Add(relDogovor);
            }

            if (dogovor.DateBegin != null)
            {
                elements.Add(new x1cProp("НачалоДействия", "Дата", convertTo1cDate(dogovor.DateBegin.Value)));
            }

            if (dogovor.DateEnd != null)
            {
                elements.Add(new x1cProp("ОкончаниеДействия", "Дата", convertTo1cDate(dogovor.DateEnd.Value)));
            }

            if (dogovor.CustomerEndDate != null)
            {
                elements.Add(new x1cProp("СрокИсполнения", "Дата", convertTo1cDate(dogovor.CustomerEndDate.Value)));
            }

            if (dogovor.Comment != null && dogovor.Comment.Trim().Length > 0)
            {
                elements.Add(new x1cProp("Комментарий", "Строка", dogovor.Comment));
            }

            elements.Add(new x1cProp("ПометкаУдаления", "Булево", "false"));

            // Amounts are written with a dot as decimal separator whatever the current culture
            // produces, for example 1234,5 becomes 1234.5.
            elements.Add(new x1cProp("Сумма", "Число", dogovor.Summ.ToString().Replace(',', '.')));

            DogovorData dogovorData = ServerProxyCommon.Instance.GetDogovorData(dogovor.Id);

            // One table part is produced per qualifier, each holding one row per contract
            // position, so rows total qualifiers times positions; with no qualifiers the document
            // carries no breakdown table.
            foreach (Velvotra.Messages.Entities.DogovorQualifier buh in dogovorData.DogovorQualifiers)
            {
                List<List<x1cProp>> lstProps = new List<List<x1cProp>>();

                foreach (DogovorPos DP in dogovorData.DogovorPos)
                {
                    List<x1cProp> props = new List<x1cProp>();

                    if (!string.IsNullOrWhiteSpace(DP.EnumCode))
                    {
                        npp++;
                        props.Add(new x1cProp());
                        props.Last().Name = "ЕдиницаИзмерения";
                        props.Last().Type = "СправочникСсылка.КлассификаторЕдиницИзмерения";

                        x1cLink individLinkEn = new x1cLink();
                        individLinkEn.Props.Add(new x1cProp("Код", "Строка", DP.EnumCode));
                        individLinkEn.Npp = npp.ToString();

                        props.Last().Link = individLinkEn;
                    }

                    if (!string.IsNullOrWhiteSpace(DP.NamePos))
                    {
                        npp++;
                        props.Add(new x1cProp());
                        props.Last().Name = "Номенклатура";
                        props.Last().Type = "СправочникСсылка.Номенклатура";

                        x1cLink linkNom = new x1cLink();
                        linkNom.Props.Add(new x1cProp("Наименование", "Строка", DP.NamePos));
                        linkNom.Npp = npp.ToString();

                        props.Last().Link = linkNom;
                    }

                    props.Add(new x1cProp("Количество", "Число", DP.Quantity.ToString().Replace(',', '.')));
                    props.Add(new x1cProp("Сумма", "Число", DP.Summ.ToString().Replace(',', '.')));

                    if (!string.IsNullOrWhiteSpace(DP.NodeCode))
                    {
                        props.Add(new x1cProp("ОКП", "Строка", DP.NodeCode));
                    }

                    if (buh.Year > 0)
                    {
                        npp++;
                        props.Add(new x1cProp());
                        props.Last().Name = "ПериодПлана";
                        props.Last().Type = "СправочникСсылка.Периоды";
                        x1cLink IndividLinkPer = new x1cLink();
                        // Period names are the year followed by " г.", for example 2017 becomes
                        // "2017 г.".
                        IndividLinkPer.Props.Add(new x1cProp("Наименование", "Строка", buh.Year.ToString() + " г."));
                        IndividLinkPer.Npp = npp.ToString();

                        props.Last().Link = IndividLinkPer;
                    }

                    x1cProp individProp1 = new x1cProp();
                    individProp1.Name = "КПС";
                    individProp1.Type = "СправочникСсылка.КлассификационныеПризнакиСчетов";

                    x1cProp individProp2 = new x1cProp();
                    individProp2.Name = "КЭК";
                    individProp2.Type = "СправочникСсылка.КОСГУ";

                    x1cLink IndividLink = new x1cLink();

                    string code = string.Empty;
                    if (buh.Year > 0)
                    {
                        // Budget codes for years before 2016 use a 17-character classification
                        // prefix, later years use 20; a shorter code is used whole. With year 0 or
                        // less no prefix is cut and the full code is used.
                        if (buh.Year < 2016 && buh.Code.Length >= 17)
                        {
                            code = buh.Code.Substring(0, 17);
                        }
                        else if (buh.Code.Length >= 20)
                        {
                            code = buh.Code.Substring(0, 20);
                        }
                        else
                        {
                            code = buh.Code;
                        }
                    }
                    else
                    {
                        code = buh.Code;
                    }

                    string GuidOfKBK = ServerProxyCommon.Instance.GetGuidKBK(code);
                    // A new identifier is only created and stored when a code exists; an empty
                    // code keeps the empty lookup result as its identifier.
                    if (string.IsNullOrWhiteSpace(GuidOfKBK) && !string.IsNullOrWhiteSpace(code))
                    {
                        GuidOfKBK = new Tools().randomGuid1c();
                        ServerProxyCommon.Instance.AddKBKCorrelation(GuidOfKBK, code);
                    }

                    IndividLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", GuidOfKBK));
                    IndividLink.Props.Add(new x1cProp("Код", "Строка", code));

                    // Looks for a budget-code object already emitted for this contract with the
                    // same identifier, so every position and qualifier that resolves to one code
                    // shares a single object and sequence number instead of adding a duplicate.
                    x1cObj individObjKbk = objs.FirstOrDefault(o => o.Link.Props.Count(p => p.Name == "{УникальныйИдентификатор}" && p.Value == GuidOfKBK) > 0);

                    //Создание единой КБК для одного Договора
                    if (individObjKbk == null)
                    {
                        individObjKbk = new x1cObj();

                        npp++;
                        IndividLink.Npp = npp.ToString();

                        individObjKbk.Npp = npp.ToString();
                        individObjKbk.Link = IndividLink;
                        individObjKbk.PravName = "КБК";

                        objs.Add(individObjKbk);
                    }
                    else
                    {
                        // The link reuses the sequence number of the existing budget-code object
                        // so both refer to the same exchange entry.
                        IndividLink.Npp = individObjKbk.Npp;
                    }

                    individProp1.Link = IndividLink;
                    props.Add(individProp1);



                    // The three characters right after the classification prefix form the economic
                    // code: positions 17 to 19 before 2016, 20 to 22 from 2016 on. The length
                    // check guarantees Substring has those three characters; a shorter code leaves
                    // the economic-code link unset while the property is still added.
                    if (buh.Year > 0)
                    {
                        if (buh.Year < 2016 && buh.Code.Length >= 20
                            || buh.Code.Length >= 23)
                        {
                            npp++;
                            x1cLink IndividLinkKosgu = new x1cLink();
                            IndividLinkKosgu.Npp = npp.ToString();
                            if (buh.Year < 2016)
                            {
                                IndividLinkKosgu.Props.Add(new x1cProp("Код", "Строка", buh.Code.Substring(17, 3)));
                            }
                            else
                            {
                                IndividLinkKosgu.Props.Add(new x1cProp("Код", "Строка", buh.Code.Substring(20, 3)));
                            }
                            individProp2.Link = IndividLinkKosgu;
                        }
                    }

                    props.Add(individProp2);

                    lstProps.Add(props);
                }

                x1cTablePart individTablePart = new x1cTablePart("РасшифровкаОбязательстваБюджет", lstProps);
                xObj.TablePart.Add(individTablePart);
            }

            #region Исполнения договора

            if (relDogovor != null && relDogovor.Link != null)
            {
                List<x1cObj> objsExecution = new List<x1cObj>();

                foreach (var execution in dogovorData.DogovorExecution)
                {
                    objsExecution.Add(CreateDogovorExecution(execution, relDogovor.Link, linkCandidate
                        , linkOrg, "Организация", false, "КлассификационныеПризнакиСчетов", ref npp));
                }

                objs.AddRange(objsExecution);
            }            

            #endregion

            xObj.Link = xLink;
            xObj.Elements.AddRange(elements);
            xObj.PravName = "РегистрацияОбязательствИСведенийПоДоговорам";
            xObj.Type = "ДокументСсылка";

            // The registration document is appended last, after every object it links to.
            objs.Add(xObj);

            #endregion

            // The extra increment leaves nppOut one past the last number used, ready for the next
            // caller.
            npp += 1;
            nppOut = npp;
            return objs;
        }

        /// <summary>
        /// Builds the contract directory entry used by the registration document. It takes the next
        /// sequence number for both the object and its link, and reuses or records the contract
        /// identifier on the server.
        /// </summary>
        public x1cObj CreateDogovorForRegistration(Dogovor dogovor, x1cLink organisationLink, ref int npp)
        {
            npp = npp + 1;
            x1cObj obj = new x1cObj() { PravName = "Договоры", Type = "СправочникСсылка", Npp = npp.ToString() };
            x1cLink link = new x1cLink();

            string dogovorGuid = ServerProxyCommon.Instance.Get1cDogovorGuid(dogovor.Id);
            if (string.IsNullOrWhiteSpace(dogovorGuid))
            {
                dogovorGuid = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.AddDogovorCorrelation(dogovorGuid, dogovor.Id);
            }
            link.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", dogovorGuid));


            link.Npp = npp.ToString();
            obj.Link = link;

            List<x1cProp> elements = new List<x1cProp>();
            elements.Add(new x1cProp("ПометкаУдаления", "Булево", "false"));
            if (!string.IsNullOrWhiteSpace(dogovor.NamePos))
            {
                elements.Add(new x1cProp("Наименование", "Строка", dogovor.NamePos));
                elements.Add(new x1cProp("КраткоеСодержание", "Строка", dogovor.NamePos));
            }

            if (dogovor.Date != null)
            {
                elements.Add(new x1cProp("ДатаДоговора", "Дата", convertTo1cDate(dogovor.Date.Value)));
            }

            if (!string.IsNullOrWhiteSpace(dogovor.Numer))
            {
                elements.Add(new x1cProp("НомерДоговора", "Строка", dogovor.Numer));
            }

            elements.Add(new x1cProp());
            elements.Last().Name = "Организация";
            elements.Last().Type = "СправочникСсылка.Организации";
            elements.Last().Link = organisationLink;

            obj.Elements.AddRange(elements);
            return obj;
        }

        /// <summary>
        /// Builds the contract directory entry together with its financing plans per position,
        /// budget commitments, due date and sum records, and executions. Has the same empty-list
        /// rule and the same sequence-number convention as the registration builder.
        /// </summary>
        public List<x1cObj> CreateObjDogovorQualifier1c(int dogovorId, string dogNpp, string contrAgentNpp, string organisationNpp, ref int nppOut)
        {
            int npp = Convert.ToInt32(dogNpp);

            Dogovor dogovor = ServerProxyCommon.Instance.Get1cDogovor(dogovorId);

            if (dogovor.CandidateId == null || dogovor.CustomerId == null)
            {
                return new List<x1cObj>();
            }

            x1cObj dogovorObj = new x1cObj();
            dogovorObj.Npp = dogNpp;
            List<x1cProp> elements = new List<x1cProp>();
            x1cLink xLink = new x1cLink();

            xLink.Npp = dogNpp;
            string dogGuid = ServerProxyCommon.Instance.Get1cDogovorGuid(dogovor.Id);

            if (String.IsNullOrEmpty(dogGuid))
            {
                dogGuid = new Tools().randomGuid1c();

                ServerProxyCommon.Instance.AddDogovorCorrelation(dogGuid, dogovor.Id);
            }

            xLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", dogGuid));

            elements.Add(new x1cProp());
            elements.Last().Name = "ВидОбязательства";
            elements.Last().Type = "Строка";
            elements.Last().Value = "Договор";

            elements.Add(new x1cProp());
            elements.Last().Name = "ДатаДоговора";
            elements.Last().Type = "Дата";
            // The time part of the date is dropped here; a missing date is sent as an empty value.
            elements.Last().Value = dogovor.Date == null ? "" : convertTo1cDate(dogovor.Date.Value.Date);

            elements.Add(new x1cProp());
            elements.Last().Name = "ДоговорЗакрыт";
            elements.Last().Type = "Булево";
            elements.Last().Value = dogovor.Status == "CLOSED" ? "true" : "false";

            elements.Add(new x1cProp());
            elements.Last().Name = "КраткоеСодержание";
            elements.Last().Type = "Строка";
            elements.Last().Value = dogovor.Comment;

            elements.Add(new x1cProp());
            elements.Last().Name = "Наименование";
            elements.Last().Type = "Строка";
            elements.Last().Value = dogovor.NamePos;

            elements.Add(new x1cProp());
            elements.Last().Name = "НомерДоговора";
            elements.Last().Type = "Строка";
            elements.Last().Value = dogovor.Numer;

            elements.Add(new x1cProp());
            elements.Last().Name = "ПометкаУдаления";
            elements.Last().Type = "Булево";
            elements.Last().Value = dogovor.Status == "DELETED" ? "true" : "false";

            elements.Add(new x1cProp());
            elements.Last().Name = "Родитель";
            elements.Last().Type = "СправочникСсылка.Договоры";
            elements.Last().Value = "";

            elements.Add(new x1cProp());
            elements.Last().Name = "УчреждениеИсполнитель";
            elements.Last().Type = "Булево";
            elements.Last().Value = "false";

            elements.Add(new x1cProp());
            elements.Last().Name = "ЭлементГруппа";
            elements.Last().Type = "Булево";
            elements.Last().Value = "false";

            elements.Add(new x1cProp());
            elements.Last().Name = "Контрагент";
            elements.Last().Type = "СправочникСсылка.Контрагенты";

            x1cLink linkCandidate = new x1cLink();

            string strContragentGuid1c = ServerProxyCommon.Instance.Get1cContragentGuid(Convert.ToInt32(dogovor.CandidateId));

            if (string.IsNullOrEmpty(strContragentGuid1c))
            {
                strContragentGuid1c = new Tools().randomGuid1c();

                ServerProxyCommon.Instance.AddCandidate1c_OnlyCorrelationTable(strContragentGuid1c, (int)dogovor.CandidateId, dogovor.CandidateName, false);
            }

            linkCandidate.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", strContragentGuid1c));
            linkCandidate.Props.Add(new x1cProp("ЭтоГруппа", "Булево", "false"));
            npp += 1;
            linkCandidate.Npp = npp.ToString();
            elements.Last().Link = linkCandidate;

            // The counterparty objects are added to the list only after the contract object, so
            // the contract comes first in the output.
            List<x1cObj> relContragent = createObjContagent((int)dogovor.CandidateId, contrAgentNpp, strContragentGuid1c, false, ref npp);

            npp += 1;
            organisationNpp = npp.ToString();

            elements.Add(new x1cProp());
            elements.Last().Name = "Учреждение";
            elements.Last().Type = "СправочникСсылка.Организации";
            x1cLink linkOrg = new x1cLink();
            string strOrganisationGuid = ServerProxyCommon.Instance.Get1cOrganisationGuid((int)dogovor.CustomerId);
            linkOrg.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", strOrganisationGuid));
            linkOrg.Npp = organisationNpp;
            elements.Last().Link = linkOrg;

            dogovorObj.Elements.AddRange(elements);

            dogovorObj.Link = xLink;
            dogovorObj.PravName = "Договоры";

            List<x1cObj> objs = new List<x1cObj>();
            objs.Add(dogovorObj);
            objs.AddRange(relContragent);

            #region План

            string planGuid = ServerProxyCommon.Instance.Get1cPlanGuid(Convert.ToInt32(dogovorId));

            if (String.IsNullOrEmpty(planGuid))
            {
                planGuid = new Tools().randomGuid1c();

                ServerProxyCommon.Instance.Add1cPlanCorrelation(planGuid, Convert.ToInt32(dogovorId));
            }

            int nppPlan = 0;

            DogovorData dogovorData = ServerProxyCommon.Instance.GetDogovorData(dogovor.Id);

            //заполнение дат позиций
            dogovorData.DogovorPos.ForEach(x => x.Date = dogovor.Date);

            int recordsSetNPP = -1;
            List<x1cObj> kbkObjs = new List<x1cObj>();


            foreach (DogovorPos dogovorPos in dogovorData.DogovorPos)
            {

                // nppPlan records the sequence number for the plan created in this iteration;
                // after the loop it holds the last plan's number, which is the one passed to
                // commitments and due-date records.
                npp++;
                nppPlan = npp;


                x1cObj planElements1c = createPlan(planGuid, dogovor.Date, dogGuid, dogNpp, ref npp);


                objs.Add(planElements1c);

                string positionOfPlanGuid = ServerProxyCommon.Instance.Get1cPlanPositionGuid(dogovorPos.Id);

                if (string.IsNullOrEmpty(positionOfPlanGuid))
                {
                    positionOfPlanGuid = new Tools().randomGuid1c();

                    ServerProxyCommon.Instance.Add1cPlanPositionCorrelation(positionOfPlanGuid, dogovorPos.Id);
                }

                List<x1cObj> position1c = CreatePlanPositions(planGuid, nppPlan, dogGuid, Convert.ToInt32(dogNpp),
                    dogovorPos, dogovorData.DogovorQualifiers, ref npp);

                x1cRecordsSet planPlanElement1c = new x1cRecordsSet("ПланФинансированияОбязательств", new List<x1cProp>());
                // Points at the plan object just added, because that is the last item in the list
                // at this moment; the financing records from the positions are attached to that
                // plan instead of being emitted as separate objects.
                recordsSetNPP = objs.IndexOf(objs.Last());
                List<x1cObj> tmpPositionObjs = new List<x1cObj>();
                foreach (var pos in position1c)
                {
                    if (pos.PravName == "ПланФинансированияОбязательств")
                    {
                        planPlanElement1c.Records.AddRange(pos.Elements);
                    }
                    else
                    {
                        tmpPositionObjs.Add(pos);
                    }

                    // Budget-code objects are also gathered separately so the commitments document
                    // can refer to them.
                    if (pos.PravName == "КБК")
                    {
                        kbkObjs.Add(pos);
                    }
                }

                objs[recordsSetNPP].RecordsSet = new List<x1cRecordsSet>();
                objs[recordsSetNPP].RecordsSet.Add(planPlanElement1c);

                objs.AddRange(tmpPositionObjs);
            }

            #endregion

            #region Рег. обязательств

            string budgetaryIob1cGuid = ServerProxyCommon.Instance.Get1cBudgetaryCommitmentsGuid(Convert.ToInt32(dogovorId));
            if (String.IsNullOrEmpty(budgetaryIob1cGuid))
            {
                budgetaryIob1cGuid = new Tools().randomGuid1c();

                ServerProxyCommon.Instance.Add1cBudgetaryCommitmentsCorrelation(budgetaryIob1cGuid, Convert.ToInt32(dogovorId));
            }

            var bcElementLst = CreateBudgetaryCommitments(budgetaryIob1cGuid,
                dogovor.Date,
                dogovorId,
                dogGuid,
                dogNpp,
                planGuid,
                nppPlan.ToString(),
                kbkObjs,
                linkCandidate,
                linkOrg,
                ref npp);

            objs.AddRange(bcElementLst);

            #endregion

            #region БюджетнаяРасшифровка

            var srokIspAndSummDogObjs = new List<x1cObj>();
            // With no positions the index stays at -1 and no due-date records are built. An index
            // of 0 is also skipped here, but the contract object is always first, so a plan never
            // sits at index 0.
            if (recordsSetNPP > 0)
            {
                srokIspAndSummDogObjs = createSrokIspAndSummDog(dogGuid, Convert.ToInt32(dogNpp),
                        dogovor.Date,
                        dogovor.Summ.ToString().Replace(',', '.'),
                        planGuid, nppPlan, dogovor, ref npp);
            }

            x1cRecordsSet planBudgetarySrokIspAndSumDog1C = new x1cRecordsSet("СрокИсполненияИСуммаДоговоров", new List<x1cProp>());

            List<x1cObj> tmpSrokIspAndSummDogObjs = new List<x1cObj>();
            foreach (var sis in srokIspAndSummDogObjs)
            {
                if (sis.PravName == "СрокИсполненияИСуммаДоговоров")
                {
                    planBudgetarySrokIspAndSumDog1C.Records.AddRange(sis.Elements);
                }
                else
                {
                    tmpSrokIspAndSummDogObjs.Add(sis);
                }
            }
            // Due-date and sum records go into the record set of the last plan; without any plan
            // they are dropped, while the related objects are still added.
            if (recordsSetNPP != -1)
            {
                objs[recordsSetNPP].RecordsSet.Add(planBudgetarySrokIspAndSumDog1C);
            }
            objs.AddRange(tmpSrokIspAndSummDogObjs);

            #endregion

            #region Исполнения договора
            List<x1cObj> objsExecution = new List<x1cObj>();
            foreach (var execution in dogovorData.DogovorExecution)
            {
                // Here executions refer to the institution element and to budget-code objects,
                // unlike the registration document, which uses the organisation and account
                // classification.
                objsExecution.Add(CreateDogovorExecution(execution, dogovorObj.Link, linkCandidate
                    , linkOrg, "Учреждение", true, "КБК", ref npp));
            }

            objs.AddRange(objsExecution);
            #endregion

            // Leaves nppOut one past the last sequence number used.
            npp += 1;
            nppOut = npp;

            return objs;
        }

        #endregion

        /// <summary>
        /// Создать Исполнение Договора
        /// </summary>
        /// <param name="organisationName">Учреждение</param>
        public x1cObj CreateDogovorExecution(DogovorExecution exec, x1cLink dogLink, x1cLink contAgentLink, x1cLink organisationLink, string organisationName, bool paid, string kbkName, ref int npp)
        {
            // Builds one payment request document for a contract execution; npp is shared
            // numbering across the whole export, so it is advanced once for the document and once
            // more for each nested link that gets its own number.
            x1cObj obj = new x1cObj();
            npp = npp + 1;
            obj.Npp = npp.ToString();
            List<x1cProp> props = new List<x1cProp>();
            x1cLink con = new x1cLink();
            // The execution id maps to a stable identifier stored on the server, so re-exporting
            // the same execution reuses it; a new one is generated and stored only when the lookup
            // returns null, empty or whitespace.
            string guid = ServerProxyCommon.Instance.Get1cExecDogovorGuidById(exec.Id);
            if (string.IsNullOrWhiteSpace(guid))
            {
                guid = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.AddExecuteDogovorCorrelation1c(guid, exec.Id);
            }
            // The identifier goes on the document's link, not among its elements, so the receiving
            // side matches the document by it.
            con.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", guid));

            props.Add(new x1cProp());
            props.Last().Name = "Договор";
            props.Last().Type = "СправочникСсылка.Договоры";
            props.Last().Link = dogLink;

            props.Add(new x1cProp());
            props.Last().Name = "Контрагент";
            props.Last().Type = "СправочникСсылка.Контрагенты";
            props.Last().Link = contAgentLink;

            props.Add(new x1cProp());
            // The property name comes from the caller here, unlike the fixed names used for the
            // contract and counterparty.
            props.Last().Name = organisationName;
            props.Last().Type = "СправочникСсылка.Организации";
            props.Last().Link = organisationLink;

            if (exec.DateExecution.HasValue)
            {
                // The date is written only when the execution has one; with no date the link has
                // no date and the post-2016 code layout below is never applied.
                con.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(exec.DateExecution.Value)));
            }

            if (paid)
            {
                // Only a true flag is written; an unpaid request omits the property entirely
                // instead of sending false.
                props.Add(new x1cProp("Оплачено", "Булево", "true"));
            }
            props.Add(new x1cProp("ПометкаУдаления", "Булево", "false"));
            // The decimal separator is forced to a dot because ToString uses the current culture,
            // e.g. 1500,5 becomes 1500.5.
            props.Add(new x1cProp("СуммаДокумента", "Число", exec.Summ.ToString().Replace(',', '.')));
            props.Add(new x1cProp("СуммаДокументаВВалюте", "Число", exec.Summ.ToString().Replace(',', '.')));

            // The breakdown table part is built only when a qualifier code is present; otherwise
            // the document carries no table part at all.
            if (!String.IsNullOrWhiteSpace(exec.QualifierCode))
            {
                List<x1cProp> tablepart = new List<x1cProp>();
                tablepart.Add(new x1cProp("Сумма", "Число", exec.Summ.ToString().Replace(',', '.')));
                tablepart.Add(new x1cProp("СуммаВал", "Число", exec.Summ.ToString().Replace(',', '.')));

                string KBKval;
                // The classification prefix is the first 17 characters, or the whole code when
                // shorter; a code of 10 characters is used as is.
                if (exec.QualifierCode.Length > 17)
                {
                    KBKval = exec.QualifierCode.Substring(0, 17);
                }
                else
                {
                    KBKval = exec.QualifierCode;
                }

                if (exec.DateExecution.HasValue)
                {
                    // For executions dated after 2016, a code longer than 20 characters uses a 20
                    // character prefix instead, e.g. a 23 character code gives 20 characters here.
                    // Undated executions always keep the 17 character rule.
                    if (exec.DateExecution.Value.Year > 2016 && exec.QualifierCode.Length > 20)
                    {
                        KBKval = exec.QualifierCode.Substring(0, 20);
                    }
                }

                if (!String.IsNullOrWhiteSpace(KBKval))
                {
                    // The classification link takes the next shared number, so npp after this
                    // method depends on which optional links were added.
                    npp = npp + 1;

                    tablepart.Add(new x1cProp());
                    tablepart.Last().Name = "КБКНазначениеПлатежа";
                    tablepart.Last().Type = "СправочникСсылка." + kbkName;
                    x1cLink KBK = new x1cLink();

                    KBK.Npp = npp.ToString();

                    //Генерация случайной ссылки на КБК
                    string kbkGuid = ServerProxyCommon.Instance.GetGuidKBK(KBKval);
                    // Identifiers for classification codes are kept per code value on the server,
                    // so every document with the same prefix points at the same catalogue entry.
                    if (String.IsNullOrWhiteSpace(kbkGuid) && !String.IsNullOrWhiteSpace(KBKval))
                    {
                        kbkGuid = new Tools().randomGuid1c();
                        ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, KBKval);
                    }
                    KBK.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));
                    // The catalogue named "КБК" is matched by name, any other catalogue by code;
                    // the prefix text is the same in both cases.
                    if (kbkName.Equals("КБК"))
                    {
                        KBK.Props.Add(new x1cProp("Наименование", "Строка", KBKval));
                    }
                    else
                    {
                        KBK.Props.Add(new x1cProp("Код", "Строка", KBKval));
                    }
                    tablepart.Last().Link = KBK;
                }

                // The three characters after the 17 character prefix, present only when the code
                // has at least 20 characters; shorter codes give no such entry.
                string kosguval = exec.QualifierCode.Length >= 20 ? exec.QualifierCode.Substring(17, 3) : string.Empty;

                if (exec.DateExecution.HasValue)
                {
                    // After 2016 these three characters sit after a 20 character prefix, so a code
                    // needs at least 23 characters; a 20 to 22 character code keeps the older
                    // position.
                    if (exec.DateExecution.Value.Year > 2016 && exec.QualifierCode.Length >= 23)
                    {
                        kosguval = exec.QualifierCode.Substring(20, 3);
                    }
                }

                if (!String.IsNullOrWhiteSpace(kosguval))
                {
                    npp = npp + 1;

                    tablepart.Add(new x1cProp());
                    tablepart.Last().Name = "КОСГУНазначениеПлатежа";
                    tablepart.Last().Type = "СправочникСсылка.КОСГУ";
                    x1cLink KOSGU = new x1cLink();
                    KOSGU.Npp = npp.ToString();
                    KOSGU.Props.Add(new x1cProp("Код", "Строка", kosguval));
                    tablepart.Last().Link = KOSGU;

                }

                x1cTablePart table = new x1cTablePart("РасшифровкаПлатежа", tablepart);
                obj.TablePart = new List<x1cTablePart>();
                obj.TablePart.Add(table);
            }

            obj.Elements.AddRange(props);
            obj.Link = con;

            obj.PravName = "ЗаявкаНаКассовыйРасход";
            obj.Type = "ДокументСсылка";

            return obj;
        }

        /// <summary>
        /// Builds one register record with the contract's deadline and total amount. npp is only
        /// read, not advanced, so the caller owns numbering for this record.
        /// </summary>
        public List<x1cObj> createSrokIspAndSummDog(string DogovorGuid, int DogovorNpp, DateTime? Period, string ObshSumma, string PlanGuid, int PlanNpp, Dogovor dogovor, ref int npp)
        {
            List<x1cObj> result = new List<x1cObj>();
            x1cObj obj = new x1cObj();

            obj.Npp = npp.ToString();

            List<x1cProp> props = new List<x1cProp>();
            props.Add(new x1cProp());
            props.Last().Name = "Договор";
            props.Last().Type = "СправочникСсылка.Договоры";
            x1cLink con = new x1cLink();
            con.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            con.Npp = DogovorNpp.ToString();
            props.Last().Link = con;

            props.Add(new x1cProp());
            props.Last().Name = "Регистратор";
            props.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink plan = new x1cLink();
            plan.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", PlanGuid));
            // A missing period falls back to today's date, so the same input exported on different
            // days gives different dates.
            plan.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(Period ?? DateTime.Now.Date)));

            plan.Npp = PlanNpp.ToString();
            props.Last().Link = plan;

            props.Add(new x1cProp("ОснованиеДата", "Дата", ""));
            props.Add(new x1cProp("ОснованиеНаименование", "Строка", ""));
            // A contract without an end date gets today as its deadline.
            props.Add(new x1cProp("СрокИсполнения", "Дата", convertTo1cDate(dogovor.DateEnd ?? DateTime.Now.Date)));
            props.Add(new x1cProp("СуммаАванса", "Число", ""));
            // ObshSumma is written unchanged, so the caller must pass it already with a dot as the
            // decimal separator.
            props.Add(new x1cProp("СуммаВВалюте", "Число", ObshSumma));
            props.Add(new x1cProp("СуммаВРублях", "Число", ObshSumma));
            props.Add(new x1cProp("Активность", "Булево", "true"));
            props.Add(new x1cProp("Период", "Дата", convertTo1cDate(Period ?? DateTime.Now.Date)));
            obj.Elements.AddRange(props);

            obj.PravName = "СрокИсполненияИСуммаДоговоров";
            obj.Type = "РегистрСведенийЗапись";

            result.Add(obj);

            return result;
        }

        /// <summary>
        /// Same register record as above for a contract; here the period is required, so there is
        /// no fallback to today for the register date.
        /// </summary>
        public List<x1cObj> createContractSrokIspAndSummDog(string DogovorGuid, int DogovorNpp, DateTime Period, string ObshSumma, string PlanGuid, int PlanNpp, Contract contract, ref int npp)
        {
            List<x1cObj> result = new List<x1cObj>();
            x1cObj obj = new x1cObj();

            obj.Npp = npp.ToString();

            List<x1cProp> props = new List<x1cProp>();
            props.Add(new x1cProp());
            props.Last().Name = "Договор";
            props.Last().Type = "СправочникСсылка.Договоры";
            x1cLink con = new x1cLink();
            con.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            con.Npp = DogovorNpp.ToString();
            props.Last().Link = con;

            props.Add(new x1cProp());
            props.Last().Name = "Регистратор";
            props.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink plan = new x1cLink();
            plan.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", PlanGuid));
            plan.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(Period)));

            plan.Npp = PlanNpp.ToString();
            props.Last().Link = plan;

            props.Add(new x1cProp("ОснованиеДата", "Дата", ""));
            props.Add(new x1cProp("ОснованиеНаименование", "Строка", ""));
            props.Add(new x1cProp("СрокИсполнения", "Дата", convertTo1cDate(contract.DateEnd ?? DateTime.Now.Date)));
            props.Add(new x1cProp("СуммаАванса", "Число", ""));
            props.Add(new x1cProp("СуммаВВалюте", "Число", ObshSumma));
            props.Add(new x1cProp("СуммаВРублях", "Число", ObshSumma));
            props.Add(new x1cProp("Активность", "Булево", "true"));
            props.Add(new x1cProp("Период", "Дата", convertTo1cDate(Period)));
            obj.Elements.AddRange(props);

            obj.PravName = "СрокИсполненияИСуммаДоговоров";
            obj.Type = "РегистрСведенийЗапись";

            result.Add(obj);

            return result;
        }

        /// <summary>
        /// Builds a financing plan register record for one contract position. The returned list
        /// holds the classification catalogue entry first and the register record last, and npp is
        /// advanced for each nested link.
        /// </summary>
        public List<x1cObj> createContractPlanPosition(string pppGuid, int PlanNpp, string ContractGuid, int DogovorNpp, ContractPos ConPos, ContractQualifier ConQual, ref int npp, Contract contract)
        {
            List<x1cObj> result = new List<x1cObj>();
            x1cObj obj = new x1cObj();

            obj.Npp = npp.ToString();

            List<x1cProp> props = new List<x1cProp>();

            props.Add(new x1cProp());
            props.Last().Name = "Договор";
            props.Last().Type = "СправочникСсылка.Договоры";
            x1cLink con = new x1cLink();
            con.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", ContractGuid));
            con.Npp = DogovorNpp.ToString();
            props.Last().Link = con;

            props.Add(new x1cProp());
            props.Last().Name = "Количество";
            props.Last().Type = "Число";
            props.Last().Value = ConPos.Quantity.ToString().Replace(',', '.');
            props.Add(new x1cProp());
            props.Last().Name = "ОКП";
            props.Last().Type = "Строка";
            props.Last().Value = ConPos.NodeCode.ToString();
            props.Add(new x1cProp());
            props.Last().Name = "ЕдиницаИзмерения";
            props.Last().Type = "СправочникСсылка.КлассификаторЕдиницИзмерения";
            x1cLink unit = new x1cLink();
            unit.Props.Add(new x1cProp("Код", "Строка", ConPos.EnumCode));
            // The unit link is numbered before the classification link, unlike the dogovor variant
            // where the unit comes last; the numbering order follows the order of these steps.
            npp = npp + 1;
            unit.Npp = npp.ToString();
            props.Last().Link = unit;

            props.Add(new x1cProp());
            props.Last().Name = "КБК";
            props.Last().Type = "СправочникСсылка.КБК";
            x1cLink KBK = new x1cLink();
            // Here an empty lookup result triggers a new identifier, while a whitespace-only
            // result is kept as is.
            string kbkGuid = ServerProxyCommon.Instance.GetGuidKBK(ConQual.Code);
            if (String.IsNullOrEmpty(kbkGuid))
            {
                kbkGuid = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, ConQual.Code);
            }
            KBK.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));
            npp = npp + 1;
            KBK.Npp = npp.ToString();
            props.Last().Link = KBK;

            if (!String.IsNullOrEmpty(ConQual.Code))
            {
                // The catalogue entry receives the 17 character prefix, or the whole code when it
                // is shorter; createKBK may also advance npp.
                result.Add(createKBK(kbkGuid, ConQual.Code.Length > 17 ? ConQual.Code.Substring(0, 17) : ConQual.Code, ref npp));
            }
            else
            {
                result.Add(createKBK(kbkGuid, "", ref npp));
            }

            props.Add(new x1cProp());
            props.Last().Name = "КОСГУ";
            props.Last().Type = "СправочникСсылка.КОСГУ";
            x1cLink KOSGU = new x1cLink();
            if (!String.IsNullOrEmpty(ConQual.Code))
            {
                // This classification is taken from the last three characters of the code, not
                // from a fixed position; e.g. a 20 character code gives characters 17 to 19.
                KOSGU.Props.Add(new x1cProp("Код", "Строка", ConQual.Code.Substring(Math.Max(0, ConQual.Code.Length - 3))));
            }
            else
            {
                KOSGU.Props.Add(new x1cProp("Код", "Строка", ""));
            }
            npp = npp + 1;
            KOSGU.Npp = npp.ToString();
            props.Last().Link = KOSGU;

            props.Add(new x1cProp());
            props.Last().Name = "Регистратор";
            props.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink plan = new x1cLink();
            plan.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", pppGuid));
            plan.Props.Add(new x1cProp("Код", "Строка", ""));
            // ContractDate goes through Convert.ToDateTime, so a null value gives
            // DateTime.MinValue instead of failing.
            plan.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(Convert.ToDateTime(contract.ContractDate))));
            plan.Npp = PlanNpp.ToString();
            props.Last().Link = plan;

            props.Add(new x1cProp());
            props.Last().Name = "ИсточникСредств";
            props.Last().Type = "СправочникСсылка.ИсточникиСредств";
            x1cLink resours = new x1cLink();
            // The funding source is always sent with code "01".
            resours.Props.Add(new x1cProp("Код", "Строка", "01"));
            npp = npp + 1;
            resours.Npp = npp.ToString();
            props.Last().Link = resours;

            props.Add(new x1cProp("Период", "Дата", convertTo1cDate(Convert.ToDateTime(contract.ContractDate))));

            props.Add(new x1cProp());
            props.Last().Name = "СуммаВРублях";
            props.Last().Type = "Число";
            props.Last().Value = ConPos.Summ.ToString().Replace(',', '.');
            // ОКП is added a second time here in addition to the element written earlier from the
            // same position.
            props.Add(new x1cProp("ОКП", "Строка", ConPos.NodeCode));

            obj.Elements.AddRange(props);

            obj.PravName = "ПланФинансированияОбязательств";
            obj.Type = "РегистрСведенийЗапись";

            result.Add(obj);

            return result;
        }
        //Создание плана заключения договоров
        public List<x1cObj> createPlanPosition(string pppGuid, int PlanNpp, string DogovorGuid, int DogovorNpp, DogovorPos DogPos, DogovorQualifier DogQual, ref int npp)
        {
            List<x1cObj> result = new List<x1cObj>();
            x1cObj obj = new x1cObj();

            obj.Npp = npp.ToString();

            List<x1cProp> props = new List<x1cProp>();

            props.Add(new x1cProp());
            props.Last().Name = "Договор";
            props.Last().Type = "СправочникСсылка.Договоры";
            x1cLink con = new x1cLink();
            con.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            con.Npp = DogovorNpp.ToString();
            props.Last().Link = con;

            props.Add(new x1cProp());
            props.Last().Name = "КБК";
            props.Last().Type = "СправочникСсылка.КБК";
            x1cLink KBK = new x1cLink();
            string kbkGuid = ServerProxyCommon.Instance.GetGuidKBK(DogQual.Code);
            if (String.IsNullOrEmpty(kbkGuid))
            {
                kbkGuid = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, DogQual.Code);
            }
            KBK.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));
            npp = npp + 1;
            KBK.Npp = npp.ToString();
            props.Last().Link = KBK;

            if (!String.IsNullOrEmpty(DogQual.Code))
            {
                result.Add(createKBK(kbkGuid, DogQual.Code.Length > 17 ? DogQual.Code.Substring(0, 17) : DogQual.Code, ref npp));
            }
            else
            {
                result.Add(createKBK(kbkGuid, "", ref npp));
            }

            props.Add(new x1cProp());
            props.Last().Name = "КОСГУ";
            props.Last().Type = "СправочникСсылка.КОСГУ";
            x1cLink KOSGU = new x1cLink();
            if (!String.IsNullOrEmpty(DogQual.Code))
            {
                KOSGU.Props.Add(new x1cProp("Код", "Строка", DogQual.Code.Substring(Math.Max(0, DogQual.Code.Length - 3))));
            }
            else
            {
                KOSGU.Props.Add(new x1cProp("Код", "Строка", ""));
            }
            npp = npp + 1;
            KOSGU.Npp = npp.ToString();
            props.Last().Link = KOSGU;

            props.Add(new x1cProp());
            props.Last().Name = "Регистратор";
            props.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink plan = new x1cLink();
            plan.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", pppGuid));
            plan.Props.Add(new x1cProp("Код", "Строка", ""));
            // The position date is converted the same way as the contract date above, so null
            // becomes DateTime.MinValue.
            plan.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(Convert.ToDateTime(DogPos.Date))));
            plan.Npp = PlanNpp.ToString();
            props.Last().Link = plan;

            props.Add(new x1cProp());
            props.Last().Name = "ИсточникСредств";
            props.Last().Type = "СправочникСсылка.ИсточникиСредств";
            x1cLink resours = new x1cLink();
            resours.Props.Add(new x1cProp("Код", "Строка", "01"));
            npp = npp + 1;
            resours.Npp = npp.ToString();
            props.Last().Link = resours;

            props.Add(new x1cProp("Период", "Дата", convertTo1cDate(Convert.ToDateTime(DogPos.Date))));

            props.Add(new x1cProp());
            props.Last().Name = "СуммаВРублях";
            props.Last().Type = "Число";
            props.Last().Value = DogPos.Summ.ToString().Replace(',', '.');
            props.Add(new x1cProp("ОКП", "Строка", DogPos.NodeCode));

            props.Add(new x1cProp());
            props.Last().Name = "ЕдиницаИзмерения";
            props.Last().Type = "СправочникСсылка.КлассификаторЕдиницИзмерения";
            x1cLink unit = new x1cLink();
            unit.Props.Add(new x1cProp("Код", "Строка", DogPos.EnumCode));
            // Unlike the contract variant, the unit is sent with its name as well as its code.
            unit.Props.Add(new x1cProp("Наименование", "Строка", DogPos.EnumName));
            npp = npp + 1;
            unit.Npp = npp.ToString();
            props.Last().Link = unit;

            props.Add(new x1cProp("Количество", "Число", DogPos.Quantity.ToString().Replace(',', '.')));

            obj.Elements.AddRange(props);

            obj.PravName = "ПланФинансированияОбязательств";
            obj.Type = "РегистрСведенийЗапись";

            result.Add(obj);

            return result;
        }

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
            List<x1cProp> props = new List<x1cProp>();
            props.Add(new x1cProp());
            props.Last().Name = "Договор";
            props.Last().Type = "СправочникСсылка.Договоры";
            x1cLink x1cLink = new x1cLink();
            x1cLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            x1cLink.Npp = DogovorNpp.ToString();
            props.Last().Link = x1cLink;
            foreach (DogovorQualifier item in qualifiers)
            {
                props.Add(new x1cProp());
                props.Last().Name = "КБК";
                props.Last().Type = "СправочникСсылка.КБК";
                x1cLink kbkLink = new x1cLink();
                string kbkCode = string.Empty;
                // Codes for years before 2016 are cut to 17 characters, later ones to 20. A code
                // shorter than the limit is used whole. For example, a 25-character code for 2017
                // becomes its first 20 characters.
                if (item.Year < 2016 && item.Code.Length >= 17)
                {
                    kbkCode = item.Code.Substring(0, 17);
                }
                else if (item.Code.Length >= 20)
                {
                    kbkCode = item.Code.Substring(0, 20);
                }
                else
                {
                    kbkCode = item.Code;
                }
                // An existing КБК guid is reused so the same code always maps to one guid. A new
                // guid is generated and registered only for a non-blank code. A blank code keeps
                // whatever the lookup returned.
                string kbkGuid = ServerProxyCommon.Instance.GetGuidKBK(kbkCode);
                if (string.IsNullOrEmpty(kbkGuid) && !string.IsNullOrWhiteSpace(kbkCode))
                {
                    kbkGuid = new Tools().randomGuid1c();
                    ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, kbkCode);
                }

                kbkLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));
                // npp is incremented before createKBK, which does not increment it. The КБК link
                // and the КБК object therefore carry the same number.
                npp++;
                kbkLink.Npp = npp.ToString();
                props.Last().Link = kbkLink;
                if (!string.IsNullOrEmpty(kbkCode))
                {
                    list.Add(createKBK(kbkGuid, kbkCode, ref npp));
                }
                else
                {
                    list.Add(createKBK(kbkGuid, "", ref npp));
                }

                props.Add(new x1cProp());
                props.Last().Name = "КОСГУ";
                props.Last().Type = "СправочникСсылка.КОСГУ";
                x1cLink kosguLink = new x1cLink();
                // КОСГУ is the last three characters of the full, untruncated code. A code of
                // exactly three characters or fewer gets an empty КОСГУ code.
                if (!string.IsNullOrEmpty(item.Code) && item.Code.Length > 3)
                {
                    kosguLink.Props.Add(new x1cProp("Код", "Строка", item.Code.Substring(item.Code.Length - 3, 3)));
                }
                else
                {
                    kosguLink.Props.Add(new x1cProp("Код", "Строка", ""));
                }

                npp++;
                kosguLink.Npp = npp.ToString();
                props.Last().Link = kosguLink;
            }

            props.Add(new x1cProp());
            props.Last().Name = "Регистратор";
            props.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink registrarLink = new x1cLink();
            registrarLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", pppGuid));
            registrarLink.Props.Add(new x1cProp("Код", "Строка", ""));
            // A missing position date falls back to today's date, with the time dropped. The same
            // fallback is used for Период so the two dates agree.
            registrarLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(DogPos.Date ?? DateTime.Now.Date)));
            registrarLink.Npp = PlanNpp.ToString();
            props.Last().Link = registrarLink;
            props.Add(new x1cProp());
            props.Last().Name = "ИсточникСредств";
            props.Last().Type = "СправочникСсылка.ИсточникиСредств";
            x1cLink fundsSourceLink = new x1cLink();
            fundsSourceLink.Props.Add(new x1cProp("Код", "Строка", "01"));
            npp++;
            fundsSourceLink.Npp = npp.ToString();
            props.Last().Link = fundsSourceLink;
            props.Add(new x1cProp("Период", "Дата", convertTo1cDate(DogPos.Date ?? DateTime.Now.Date)));
            props.Add(new x1cProp());
            props.Last().Name = "СуммаВРублях";
            props.Last().Type = "Число";
            // decimal.ToString follows the current culture, so a comma separator is switched to a
            // dot. For example, "1234,50" becomes "1234.50".
            props.Last().Value = DogPos.Summ.ToString().Replace(',', '.');
            props.Add(new x1cProp("ОКП", "Строка", DogPos.NodeCode));
            props.Add(new x1cProp("Количество", "Число", DogPos.Quantity.ToString().Replace(',', '.')));
            props.Add(new x1cProp());
            props.Last().Name = "СуммаВВалюте";
            props.Last().Type = "Число";
            // The currency amount is written with the same value as the ruble amount.
            props.Last().Value = DogPos.Summ.ToString().Replace(',', '.');
            xObj.Elements.AddRange(props);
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
            List<x1cProp> props = new List<x1cProp>();
            props.Add(new x1cProp());
            props.Last().Name = "Договор";
            props.Last().Type = "СправочникСсылка.Договоры";
            x1cLink x1cLink = new x1cLink();
            x1cLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            x1cLink.Npp = DogovorNpp.ToString();
            props.Last().Link = x1cLink;
            props.Add(new x1cProp());
            props.Last().Name = "КБК";
            props.Last().Type = "СправочникСсылка.КБК";
            x1cLink kbkLink = new x1cLink();
            // Only the first 17 characters identify the КБК here, whatever the year.
            string kbkGuid = ServerProxyCommon.Instance.GetGuidKBK(kbkValue.Substring(0, 17));
            if (string.IsNullOrEmpty(kbkGuid))
            {
                kbkGuid = new Tools().randomGuid1c();
                ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, kbkValue.Substring(0, 17));
            }

            kbkLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));
            npp++;
            kbkLink.Npp = npp.ToString();
            props.Last().Link = kbkLink;
            if (!string.IsNullOrEmpty(kbkValue))
            {
                list.Add(createKBK(kbkGuid, kbkValue.Substring(0, 17), ref npp));
            }
            else
            {
                list.Add(createKBK(kbkGuid, "", ref npp));
            }

            props.Add(new x1cProp());
            props.Last().Name = "КОСГУ";
            props.Last().Type = "СправочникСсылка.КОСГУ";
            x1cLink kosguLink = new x1cLink();
            if (!string.IsNullOrEmpty(kbkValue))
            {
                // КОСГУ is taken from the last three characters of the full kbkValue, not the
                // truncated one.
                kosguLink.Props.Add(new x1cProp("Код", "Строка", kbkValue.Substring(kbkValue.Length - 3, 3)));
            }
            else
            {
                kosguLink.Props.Add(new x1cProp("Код", "Строка", ""));
            }

            npp++;
            kosguLink.Npp = npp.ToString();
            props.Last().Link = kosguLink;
            props.Add(new x1cProp());
            props.Last().Name = "Регистратор";
            props.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink registrarLink = new x1cLink();
            registrarLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", pppGuid));
            // TradeDate is converted with Convert.ToDateTime, so its text must parse in the
            // current culture.
            registrarLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(Convert.ToDateTime(pp.TradeDate))));
            registrarLink.Npp = PlanNpp.ToString();
            props.Last().Link = registrarLink;
            props.Add(new x1cProp());
            props.Last().Name = "ИсточникСредств";
            props.Last().Type = "СправочникСсылка.ИсточникиСредств";
            x1cLink fundsSourceLink = new x1cLink();
            fundsSourceLink.Props.Add(new x1cProp("Код", "Строка", "01"));
            npp++;
            fundsSourceLink.Npp = npp.ToString();
            props.Last().Link = fundsSourceLink;
            props.Add(new x1cProp("Период", "Дата", convertTo1cDate(Convert.ToDateTime(pp.TradeDate))));
            props.Add(new x1cProp());
            props.Last().Name = "СуммаВРублях";
            props.Last().Type = "Число";
            props.Last().Value = pposition.Summ.ToString().Replace(',', '.');
            props.Add(new x1cProp("ОКП", "Строка", pposition.OkpdCode));
            xObj.Elements.AddRange(props);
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
            x1cLink dogovorLink = new x1cLink();
            dogovorLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            dogovorLink.Npp = DogovorNpp.ToString();
            list.Last().Link = dogovorLink;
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
            List<x1cProp> props = new List<x1cProp>();
            x1cLink x1cLink = new x1cLink();
            x1cLink.Npp = npp.ToString();
            x1cLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", guid));
            x1cLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(date ?? DateTime.Now.Date)));
            x1cLink.Props.Add(new x1cProp("Номер", "Строка", ""));
            props.Add(new x1cProp());
            props.Last().Name = "ВидОперации";
            props.Last().Type = "СправочникСсылка.ВидыОпераций";
            x1cLink operationKindLink = new x1cLink();
            // The operation kind is referenced by its predefined element name rather than by a
            // guid.
            operationKindLink.Props.Add(new x1cProp("{ИмяПредопределенногоЭлемента}", "Строка", "ПринятоеБюджетноеОбязательство_ЗаСчетЛБО"));
            npp++;
            operationKindLink.Npp = npp.ToString();
            props.Last().Link = operationKindLink;
            props.Add(new x1cProp());
            props.Last().Name = "ЛицевойСчет";
            props.Last().Type = "СправочникСсылка.ЛицевыеСчета";
            x1cLink accountLink = new x1cLink();
            // The account is matched by its name "Бюджет".
            accountLink.Props.Add(new x1cProp("Наименование", "Строка", "Бюджет"));
            npp++;
            accountLink.Npp = npp.ToString();
            props.Last().Link = accountLink;
            props.Add(new x1cProp());
            props.Last().Name = "Договор";
            props.Last().Type = "СправочникСсылка.Договоры";
            x1cLink dogovorLink = new x1cLink();
            dogovorLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", dogovorGuid));
            dogovorLink.Npp = dogovorNpp.ToString();
            props.Last().Link = dogovorLink;
            props.Add(new x1cProp("ПометкаУдаления", "Булево", "false"));
            props.Add(new x1cProp("Проведен", "Булево", "true"));
            props.Add(new x1cProp());
            props.Last().Name = "ПланФинансирования";
            props.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink planLink = new x1cLink();
            planLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", planGuid));
            planLink.Npp = planNpp.ToString();
            props.Last().Link = planLink;
            props.Add(new x1cProp());
            props.Last().Name = "Контрагент";
            props.Last().Type = "СправочникСсылка.Контрагенты";
            props.Last().Link = contAgentLink;
            props.Add(new x1cProp());
            props.Last().Name = "Учреждение";
            props.Last().Type = "СправочникСсылка.Организации";
            props.Last().Link = organisationLink;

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
                props.Add(new x1cProp("СуммаНаТекущийГод", "Число", summ.ToString().Replace(',', '.')));
            }

            summ = qualifiers.Where(q => q.Year == DateTime.Now.Year + 1).Sum(q => q.Summ);
            if (summ > 0)
            {
                props.Add(new x1cProp("СуммаНаПервыйПлановыйГод", "Число", summ.ToString().Replace(',', '.')));
            }

            summ = qualifiers.Where(q => q.Year == DateTime.Now.Year + 2).Sum(q => q.Summ);
            if (summ > 0)
            {
                props.Add(new x1cProp("СуммаНаВторойПлановыйГод", "Число", summ.ToString().Replace(',', '.')));
            }

            summ = qualifiers.Where(q => q.Year == DateTime.Now.Year + 3).Sum(q => q.Summ);
            if (summ > 0)
            {
                props.Add(new x1cProp("СуммаНаТретийПлановыйГод", "Число", summ.ToString().Replace(',', '.')));
            }

            // The breakdown table holds the КБК, КОСГУ and amount rows in qualifier order.
            x1cTablePart tablePart = new x1cTablePart("РасшифровкаОбязательства", xListProps);
            x1cObj.Elements.AddRange(props);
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
