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
                // The catalogue entry receives the 17 character prefix, which requires the code to
                // have at least 17 characters; createKBK may also advance npp.
                result.Add(createKBK(kbkGuid, ConQual.Code.Substring(0, 17), ref npp));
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
                KOSGU.Props.Add(new x1cProp("Код", "Строка", ConQual.Code.Substring(ConQual.Code.Length - 3, 3)));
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
                result.Add(createKBK(kbkGuid, DogQual.Code.Substring(0, 17), ref npp));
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
                KOSGU.Props.Add(new x1cProp("Код", "Строка", DogQual.Code.Substring(DogQual.Code.Length - 3, 3)));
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
    }
}
