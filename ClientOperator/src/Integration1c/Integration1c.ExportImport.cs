/*
 * Builds a 1C exchange export of the records added or changed in a date range for the register
 * screen that called it, and routes an imported 1C exchange file to that screen's loader. On
 * export, the type of sender decides which server query runs and which builder turns each record
 * id into x1cObj items. The builders share one running sequence number. The collected objects are
 * written out by create1cXML, and the export time is then stored in 1cIntegration\Exports.txt
 * under the current directory. Both methods return a report string, or null when nothing was
 * handled.
 */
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
        #region EXPORT1C
        /*              Бюджетный план по контрактам               */
        /*              *************************               */
        public string export1cXML(object sender, DateTime begin, DateTime end, string config, int custId)
        {
            // Stays null unless one of the sender branches below runs, so callers get null both
            // when the user has no 1C organisation and when nothing changed in the range.
            string strReport = null;

            // Non-admin users always export for the first organisation in this list; admins use
            // the custId argument instead.
            List<int> customersList = Velvotra.Common.ServerProxyCommon.Instance.GetUserOrganisation1c().ToList();

            if ((customersList.Count <= 0) || (customersList == null))
            {
                return strReport;
            }
            List<int> dogovorsList = new List<int>();
            List<int> contractsList = new List<int>();
            List<int> plansList = new List<int>();
            List<int> ordersList = new List<int>();
            List<int> competitionsList=new List<int>();
            bool isADmin = Velvotra.Common.ServerProxyCommon.Instance.IsAuthorizedAgency();

            // The folder and the export-time file are created up front so that the StreamWriter at
            // the end can always open the path.
            if (!Directory.Exists(Environment.CurrentDirectory + @"\1cIntegration"))
            {
                Directory.CreateDirectory(Environment.CurrentDirectory + @"\1cIntegration");
            }
            if (!File.Exists(Environment.CurrentDirectory + @"\1cIntegration\Exports.txt"))
            {
                // File.Create returns an open stream; closing it at once releases the file handle
                // before it is written later.
                File.Create(Environment.CurrentDirectory + @"\1cIntegration\Exports.txt").Close();
            }

            // Both the contract-register screen and its qualifier screen load the same
            // changed-record list; they differ only in how it is exported further down.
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
            // npp is the running object number shared by all builders: each gets its current value
            // as a string and also by ref so it can advance it, so numbering continues across ids
            // instead of restarting per record.
            int npp = 1;
            List<x1cObj> allObjectsList = new List<x1cObj>();

            // When every list is empty the user is warned, no XML is written and the export time
            // in Exports.txt is left unchanged.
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
                        // The config text must match exactly; any other value adds no objects for
                        // that record, yet the record is still counted in the report below.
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
                    // Unlike the other screens, plans go to the builder as one array in a single
                    // call, together with the customer, config and date range.
                    if (config == "Бухгалтерия государственного учреждения, редакция 1.0")
                    {
                        allObjectsList.AddRange(CreateObjPlanGrafik1c(plansList.ToArray(), npp.ToString(), custId, config, begin, end, ref npp));
                    }
                    else if (config == "Бухгалтерия государственного учреждения, редакция 2.0")
                    {
                        allObjectsList.AddRange(CreateObjPlan1c(plansList.ToArray(), npp.ToString(), custId, config, begin, end, ref npp));
                    }

                    // The count is the number of plan ids returned by the server, not the number
                    // of objects built from them.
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

                // Taken after the XML has been written, so the stored time marks the end of a
                // completed export; it uses the current culture's default date format.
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
            // The file is parsed once before the sender is checked, so it is read even when no
            // loader matches the sender.
            List<x1cObj> xmlObj = read1cXml(fileName);
            if (sender is UC_ContractsDirectory) return Save1cXmlContract(xmlObj);
            if (sender is UC_DogovorQualifiers) return Save1cDogovorQualifiersXml(xmlObj);
            if (sender is UC_Plan) return Save1cPlanXml(xmlObj);
            if (sender is UCOrders) return Save1cXmlOrder(xmlObj);
            if (sender is UC_Competitions) return Save1cXmlCompetition(xmlObj);
            // Any other sender, including the plain contract-register screen UC_Dogovor, has no
            // import loader and gets null.
            return null;
        }

        public void Export1с(object sender)
        {

        }




        #endregion

    }
}
