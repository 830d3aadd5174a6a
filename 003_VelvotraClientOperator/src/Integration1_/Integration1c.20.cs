using Velvotra.Common;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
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
                // This is the index of the last element of allObj. On the first pass that is the
                // plan object; on later passes it is the last object added by the previous
                // position, so each record set goes onto a different object.
                lastIndexOfMinObj = allObj.IndexOf(allObj.Last());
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
                // The record set list is replaced, not appended to, so any record set already on
                // that object is dropped.
                allObj[lastIndexOfMinObj].RecordsSet = new List<x1cRecordsSet>();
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
            // КраткоеСодержание is added twice: first from Comment, then again from NamePos below.
            dogElements.Last().Value = dogovor.Comment;

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"Наименование";
            dogElements.Last().Type = @"Строка";
            dogElements.Last().Value = dogovor.NamePos;

            dogElements.Add(new x1cProp());
            dogElements.Last().Name = @"КраткоеСодержание";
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
                // last object added so far.
                lastIndexOfMinObj = allObj.IndexOf(allObj.Last());
                List<x1cObj> tmpList = new List<x1cObj>();
                foreach (var x in listObjFromDogovorPos)
                {
                    if (x.PravName == "ПланФинансированияОбязательств")
                        recordsSet.Records.AddRange(x.Elements);
                    else
                        tmpList.Add(x);
                }
                allObj[lastIndexOfMinObj].RecordsSet = new List<x1cRecordsSet>();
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
    }
}
