using Velvotra.Common;
using Velvotra.Messages.Entities;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Client.Operator.Integration1с {
    public partial class Integration1c {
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
                            // The decimal point is swapped for a comma before conversion, so
                            // parsing depends on the current culture using a comma separator. For
                            // example, "1500.75" becomes "1500,75", which reads as 1500.75 only
                            // under such a culture.
                            record.Summ = Convert.ToDecimal(investingTablePart.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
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
                        // The same culture-dependent decimal parsing is used as for funding lines.
                        dogovor.Summ = Convert.ToDecimal(xmlElement.Elements.First(x => x.Name == "Сумма").Value.Replace('.', ','));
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
    }
}
