using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Client.Operator.Integration1с;
using Velvotra.Messages.Entities;
using System.Data;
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

    }
}
