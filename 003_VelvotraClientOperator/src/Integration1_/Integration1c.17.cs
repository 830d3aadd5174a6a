using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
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
                // Each map goes from an item's place among the newly added items of one kind to
                // its 1C GUID. The index only grows for items in the Added state, so the first
                // added milestone is 0 even if unchanged ones come before it.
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
                j = 0;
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
                            dogovorExecutionsGuids.Add(j, dogovorExecution.Key.Split('|')[1]);
                            j++;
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
                    if (dogovorExecution.Value.State == UnitState.Deleted)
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
                        // The index is the item's place among this contract's added milestones, so
                        // this lookup expects the server to return the new contract's milestones
                        // in the order they were sent, with deleted ones after the kept ones.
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
                                x1cObj regReestrObj = xmlObj.First(x => x.Npp == reestrNpp);
                                // The registrar's GUID becomes the second half of the position key
                                // and is later kept as the plan correlation.
                                if (!string.IsNullOrEmpty(reestrNpp))
                                {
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
                                    // The number is read with ',' as the decimal separator. For
                                    // example, "1234.50" becomes "1234,50" before conversion, and
                                    // an empty value counts as 0.
                                    newDogovorsPos.Summ = Convert.ToDecimal(dogovorPosObj.Elements
                                        .First(x => x.Name == "СуммаВРублях").Value == string.Empty ? "0" :
                                        dogovorPosObj.Elements.First(x => x.Name == "СуммаВРублях").Value
                                        .Replace('.', ','));
                                    newDogovorsPos.Quantity = Convert.ToDecimal(dogovorPosObj.Elements
                                       .First(x => x.Name == "Количество").Value == string.Empty ? "0" :
                                       dogovorPosObj.Elements.First(x => x.Name == "Количество").
                                       Value.Replace('.', ','));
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
                                          .Records.Find(y => y.Name == "СрокИсполнения") == null ? "" :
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
    }
}
