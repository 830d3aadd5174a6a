using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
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
                            // The decimal point is swapped for a comma before Convert.ToDecimal,
                            // which parses with the current culture; "1500.25" becomes "1500,25"
                            // and parses as 1500.25 only where the comma is the decimal separator.
                            newContractsClose.Summ = Convert.ToDecimal(obj.Elements.First(x => x.Name == "Оплачено").Value.Replace('.', ','));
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
                        // Same point-to-comma swap as for termination sums, with the same
                        // dependence on the current culture.
                        contractsExecution.Summ = Convert.ToDecimal(summSt.Replace('.', ','));
                    }

                    int contractsExecutionId = ServerProxyCommon.Instance.Get1cExecDogovorIdByGuid(execContractGuid);
                    if (contractsExecutionId > -1)
                    {
                        contractsExecution.Id = contractsExecutionId;
                        // Find returns null when "ПометкаУдаления" is absent, so reading Value
                        // then throws. The flag is compared to the exact string "true".
                        if (obj.Elements.Find(x => x.Name == "ПометкаУдаления").Value == "true")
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
                        if (obj.Elements.Find(x => x.Name == "ПометкаУдаления").Value == "true")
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
    }
}
