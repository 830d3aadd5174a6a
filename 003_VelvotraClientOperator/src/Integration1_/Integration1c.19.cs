using Velvotra.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Client.Operator.Integration1с
{
    using Common = Velvotra.Common;  // Common.ServerProxyCommon below, not the namespace Velvotra.Client.Common
    public partial class Integration1c
    {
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
    }
}
