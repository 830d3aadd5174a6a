using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Client.Operator.WPF.Contracts;
using Velvotra.Client.Operator.WPF.Dogovors;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Client.Operator.WPF.Competitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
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

        #region EXPORT1C
        /*              Бюджетный план по контрактам               */
        /*              *************************               */
        public string export1cXML(object sender, DateTime begin, DateTime end, string config, int custId)
        {
            string strReport = null;

            // The returned organisation list must be non-empty. A non-admin user exports only the
            // first organisation in it.
            List<int> customersList = Velvotra.Common.ServerProxyCommon.Instance.GetUserOrganisation1c().ToList();

            // The Count check runs before the null check, so a null list would already have thrown
            // on Count. Returning null here tells the caller that nothing was exported and no
            // message was shown.
            if ((customersList.Count <= 0) || (customersList == null))
            {
                return strReport;
            }
            List<int> dogovorsList = new List<int>();
            List<int> contractsList = new List<int>();
            List<int> plansList = new List<int>();
            List<int> ordersList = new List<int>();
            List<int> competitionsList=new List<int>();
            // Authorised-agency users export the custId passed in. Everyone else is restricted to
            // their own first organisation.
            bool isADmin = Velvotra.Common.ServerProxyCommon.Instance.IsAuthorizedAgency();

            // Makes sure the export folder and Exports.txt exist under the current working
            // directory before anything is written to them.
            if (!Directory.Exists(Environment.CurrentDirectory + @"\1cIntegration"))
            {
                Directory.CreateDirectory(Environment.CurrentDirectory + @"\1cIntegration");
            }
            if (!File.Exists(Environment.CurrentDirectory + @"\1cIntegration\Exports.txt"))
            {
                // File.Create returns an open stream, and it is closed straight away so the
                // StreamWriter later can open the file.
                File.Create(Environment.CurrentDirectory + @"\1cIntegration\Exports.txt").Close();
            }

            // Only the list that matches the calling control's type is filled. UC_Dogovor and
            // UC_DogovorQualifiers share the agreement query.
            if (sender is UC_Dogovor || sender is UC_DogovorQualifiers)
            {
                if (isADmin)
                {
                    dogovorsList.AddRange(Velvotra.Common.ServerProxyCommon.Instance.DogovorsAddOrEditAfterDateOnCustomer(begin, end, custId).ToList());
                }
                else
                {
                    dogovorsList.AddRange(Velvotra.Common.ServerProxyCommon.Instance.DogovorsAddOrEditAfterDateOnCustomer(begin, end, customersList.First()).ToList());
                }
            }

            if (sender is UC_ContractsDirectory)
            {
                if (isADmin)
                {
                    contractsList.AddRange(Velvotra.Common.ServerProxyCommon.Instance.ContractsAddOrEditAfterDateOnCustomer(begin, end, custId).ToList());
                }
                else
                {
                    contractsList.AddRange(Velvotra.Common.ServerProxyCommon.Instance.ContractsAddOrEditAfterDateOnCustomer(begin, end, customersList.First()).ToList());
                }
            }
            if (sender is UC_Plan)
            {
                if (isADmin)
                {
                    plansList.AddRange(Velvotra.Common.ServerProxyCommon.Instance.PlansAddOrEditAfterDateOnCustomer(begin, end, custId).ToList());

                }
                else
                {
                    plansList.AddRange(Velvotra.Common.ServerProxyCommon.Instance.PlansAddOrEditAfterDateOnCustomer(begin, end, customersList.First()).ToList());
                }
            }
            if (sender is UCOrders)
            {
                if (isADmin)
                {
                    ordersList.AddRange(Velvotra.Common.ServerProxyCommon.Instance.OrdersAddOrEditAfterDateOnCustomer(begin, end, custId).ToList());

                }
                else
                {
                    ordersList.AddRange(Velvotra.Common.ServerProxyCommon.Instance.OrdersAddOrEditAfterDateOnCustomer(begin, end, customersList.First()).ToList());
                }
            }
            if (sender is UC_Competitions)
            {
                if (isADmin)
                {
                    competitionsList.AddRange(Velvotra.Common.ServerProxyCommon.Instance.CompetitionsAddOrEditAfterDateOnCustomer(begin, end, custId).ToList());

                }
                else
                {
                    competitionsList.AddRange(Velvotra.Common.ServerProxyCommon.Instance.CompetitionsAddOrEditAfterDateOnCustomer(begin, end, customersList.First()).ToList());
                }
            }
            // The npp counter starts at 1 and is passed by ref into every builder, so sequence
            // numbers run on across all objects in one export file.
            int npp = 1;
            List<x1cObj> allObjectsList = new List<x1cObj>();

            // When nothing changed in the range, only a message is shown. No XML is written, the
            // export time is not recorded, and null is returned.
            if ((dogovorsList.Count <= 0) && (contractsList.Count <= 0) && (plansList.Count <= 0)
                && (ordersList.Count <= 0) && (competitionsList.Count <= 0))
            {
                MessageBox.Show("Нет данных, добавленных или изменённых после предыдущей выгрузки", "Внимание", MessageBoxButtons.OK);
            }

            else
            {
                if (sender is UC_Dogovor)
                {
                    foreach (int dogId in dogovorsList)
                    {
                        allObjectsList.AddRange(createObjDogovor1c(dogId, npp.ToString(), "", "", ref npp));
                    }
                    strReport = string.Format("Договоров экспортировано: {0}.", dogovorsList.Count());
                }

                if (sender is UC_ContractsDirectory)
                {
                    foreach (int contrId in contractsList)
                    {
                        allObjectsList.AddRange(CreateContractsExecutionAndCloseObj1c(contrId, npp.ToString(), ref npp));
                    }
                    strReport = string.Format("Контрактов экспортировано: {0}.", contractsList.Count());
                }

                if (sender is UC_DogovorQualifiers)
                {
                    foreach (int dogovorId in dogovorsList)
                    {
                        // config must match one of these two edition strings exactly. Any other
                        // value exports no agreements, yet the report still counts them all.
                        if (config == "Бухгалтерия государственного учреждения, редакция 1.0")
                        {
                            allObjectsList.AddRange(CreateObjDogovorQualifier1c(dogovorId, npp.ToString(), "", "", ref npp));
                        }
                        else if (config == "Бухгалтерия государственного учреждения, редакция 2.0")
                        {
                            allObjectsList.AddRange(CreateObjDogovorRegistrationInf1c(dogovorId, npp.ToString(), "", "", ref npp));
                        }

                    }
                    strReport = string.Format("Договоров экспортировано: {0}.", dogovorsList.Count());
                }

                if (sender is UC_Plan)
                {
                    if (config == "Бухгалтерия государственного учреждения, редакция 1.0")
                    {
                        // Plan lines are passed as one array rather than one at a time, so the
                        // builder sees the whole set together with the date range.
                        allObjectsList.AddRange(CreateObjPlanGrafik1c(plansList.ToArray(), npp.ToString(), custId, config, begin, end, ref npp));
                    }
                    else if (config == "Бухгалтерия государственного учреждения, редакция 2.0")
                    {
                        allObjectsList.AddRange(CreateObjPlan1c(plansList.ToArray(), npp.ToString(), custId, config, begin, end, ref npp));
                    }

                    strReport = string.Format("Строк плана экспортировано: {0}.", plansList.Count());
                }

                if (sender is UCOrders)
                {
                    foreach (int orderId in ordersList)
                    {
                        allObjectsList.AddRange(CreateObjOrder1c(orderId, npp.ToString(), config, ref npp));
                    }
                    strReport = string.Format("Заявок экспортировано: {0}.", ordersList.Count());
                }

                if (sender is UC_Competitions)
                {
                    foreach (int competitionsId in competitionsList)
                    {
                        allObjectsList.AddRange(CreateObjCompetition1c(competitionsId, npp.ToString(), config, ref npp));
                    }
                    strReport = string.Format("Торгов экспортировано: {0}.", competitionsList.Count());
                }

                /*Запись созданных 1С объектов в XML файл*/
                create1cXML(allObjectsList, config, sender);

                // The export time uses the local culture's default DateTime format. Whatever reads
                // Exports.txt back has to parse it under the same culture.
                string strTime = DateTime.Now.ToString();
                /*Фиксирование даты выгрузки*/
                using (StreamWriter writer = new StreamWriter(Environment.CurrentDirectory + @"\1cIntegration\Exports.txt"))
                {
                    writer.WriteLine(strTime);
                }
            }
            return strReport;
        }
        #endregion

        #region IMPORT1C
        /// <summary>
        /// Загрузка файла обмена из 1С: объекты файла читаются в x1cObj и сохраняются загрузчиком
        /// того реестра, из которого вызван импорт. Пустой результат — ничего не загружено.
        /// </summary>
        public string import1c(object sender, string fileName)
        {
            List<x1cObj> xmlObj = read1cXml(fileName);
            if (sender is UC_ContractsDirectory) return Save1cXmlContract(xmlObj);
            if (sender is UC_DogovorQualifiers) return Save1cDogovorQualifiersXml(xmlObj);
            if (sender is UC_Plan) return Save1cPlanXml(xmlObj);
            if (sender is UCOrders) return Save1cXmlOrder(xmlObj);
            if (sender is UC_Competitions) return Save1cXmlCompetition(xmlObj);
            return null;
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

        public void Export1с(object sender)
        {

        }




        #endregion

    }
}
