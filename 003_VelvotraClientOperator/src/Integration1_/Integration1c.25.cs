#define NO_UNDEFINED_ON_CREATE
#define KIB8

using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;


namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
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

            // КраткоеСодержание appears twice, first with the comment and then with the position
            // name, so both values end up in the output.
            elements.Add(new x1cProp());
            elements.Last().Name = "КраткоеСодержание";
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
    }
}
