/*
 * Tests how Integration1c reads a 1C exchange file and maps its objects. read1cXml turns the XML
 * into x1cObj objects. The From1cXmlObj methods build lots, guarantees, plan lots, schedule
 * positions, contract positions and cash disposals from those objects. Save1cXmlOrder and
 * Save1cDogovorXml also send what they build to the server. Helpers build the documents as
 * strings, so each test changes only the part it needs. Read leaves the thread culture at ru-RU,
 * so sums written with a dot are mapped under a comma culture unless a test switches it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Velvotra.Client.Operator.Integration1с;
using Velvotra.Messages;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.Integration1c
{
    public class Integration1cMappingTests
    {
        // Two purchase documents of a 1C exchange file: a live request and an archived one.
        private const string Xml =
            "<ФайлОбмена>" +
            "<Объект Нпп='1' Тип='ДокументСсылка.Закупка' ИмяПравила='Закупка'>" +
            "<Ссылка Нпп='1'><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>ord-1</Значение></Свойство></Ссылка>" +
            "<Свойство Имя='ЭтоЗаявка' Тип='Булево'><Значение>true</Значение></Свойство>" +
            "<Свойство Имя='Заказчик' Тип='СправочникСсылка.Организации'><Ссылка Нпп='9'/></Свойство>" +
            "<ТабличнаяЧасть Имя='Лоты'><Запись>" +
            "<Свойство Имя='ГУИД' Тип='Строка'><Значение>lot-1</Значение></Свойство>" +
            "<Свойство Имя='Наименование' Тип='Строка'><Значение>Лот 1</Значение></Свойство>" +
            "<Свойство Имя='ЦенаЛота' Тип='Число'><Значение>1500.50</Значение></Свойство>" +
            "<Свойство Имя='СуммаОбеспечЗаявки' Тип='Число'><Значение>15</Значение></Свойство>" +
            "<Свойство Имя='СуммаОбеспечКонтракта' Тип='Число'><Пусто/></Свойство>" +
            "</Запись></ТабличнаяЧасть></Объект>" +
            "<Объект Нпп='2' Тип='ДокументСсылка.Закупка' ИмяПравила='Закупка'>" +
            "<Ссылка Нпп='2'><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>ord-2</Значение></Свойство></Ссылка>" +
            "<Свойство Имя='СтатусУточнения' Тип='Строка'><Значение>Архивный</Значение></Свойство>" +
            "<ТабличнаяЧасть Имя='Лоты'><Запись><Свойство Имя='ГУИД' Тип='Строка'><Значение>lot-2</Значение></Свойство></Запись></ТабличнаяЧасть>" +
            "</Объект></ФайлОбмена>";

        /// <summary>
        /// read1cXml takes a path, so the XML is written to a temporary file, parsed, and the file
        /// is deleted before the objects are returned. The default XML is the two-purchase document
        /// above.
        /// </summary>
        private static System.Collections.Generic.List<x1cObj> Read(string xml = Xml)
        {
            // 1C sums come with a dot; read on a Russian machine, whose decimal separator is a comma.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            string file = Path.GetTempFileName();
            File.WriteAllText(file, xml);
            var objs = Velvotra.Client.Operator.Integration1с.Integration1c.read1cXml(file);
            File.Delete(file);
            return objs;
        }

        [Fact]
        public void OrderLotsAreReadFromTablePartOfLiveRequests()
        {
            // Lots come keyed first by the request's unique identifier, then by lot. ord-1 must
            // hold exactly one lot, whose text sum 1500.50 is parsed in spite of the comma culture
            // that Read sets.
            var lots = new Velvotra.Client.Operator.Integration1с.Integration1c().GetOrderLotsFrom1cXmlObj(Read());

            var lot = Assert.Single(Assert.Single(lots, x => x.Key == "ord-1").Value).Value;
            Assert.Equal("Лот 1", lot.Name);
            Assert.Equal(1500.50m, lot.Sum);
            Assert.False(lots.ContainsKey("ord-2"));  // archived request is skipped
        }

        [Fact]
        public void LotSumIsReadTheSameUnderADotCulture()
        {
            // The objects are read under ru-RU first. Only the mapping runs under the invariant
            // culture, and the earlier culture is restored in finally.
            var objs = Read();
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;  // a machine whose decimal separator is a dot
            try
            {
                var lots = new Velvotra.Client.Operator.Integration1с.Integration1c().GetOrderLotsFrom1cXmlObj(objs);
                // The same 1500.50 must come out whichever decimal separator the mapping thread
                // uses.
                Assert.Equal(1500.50m, Assert.Single(Assert.Single(lots, x => x.Key == "ord-1").Value).Value.Sum);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void OnlyGuaranteesWithPositiveSumAreKept()
        {
            // Guarantees are built from the lot records of the same two-purchase file.
            var guarantees = new Velvotra.Client.Operator.Integration1с.Integration1c().GetOrderGuaranteesFrom1cXmlObj(Read());

            // Keys join the lot id and the kind of security. 1 holds the request security of 15; 2
            // would hold the contract security, which the file leaves empty.
            Assert.Equal(15m, Assert.Single(guarantees, x => x.Key == "lot-1|1").Value.Sum);
            Assert.False(guarantees.ContainsKey("lot-1|2"));  // empty ("Пусто") contract security
        }

        // One version of a purchase plan; all versions share the primary document plan-0.
        private static string PlanVersion(int change, string status) =>
            "<Объект Нпп='" + (change + 1) + "' Тип='ДокументСсылка.ПланЗакупок' ИмяПравила='ПланЗакупок'>" +
            "<Свойство Имя='ПервичныйДокумент' Тип='ДокументСсылка.ПланЗакупок'><Ссылка Нпп='1'><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>plan-0</Значение></Свойство></Ссылка></Свойство>" +
            "<Свойство Имя='НомерИзменения' Тип='Число'><Значение>" + change + "</Значение></Свойство>" +
            "<Свойство Имя='СтатусУточнения' Тип='Строка'><Значение>" + status + "</Значение></Свойство>" +
            "<ТабличнаяЧасть Имя='Лоты'><Запись><Свойство Имя='ГУИД' Тип='Строка'><Значение>lot-v" + change + "</Значение></Свойство>" +
            "<Свойство Имя='ЗаказчикЛот' Тип='СправочникСсылка.Организации'><Ссылка Нпп='9'/></Свойство></Запись></ТабличнаяЧасть></Объект>";

        [Fact]
        public void FinalPlanVersionIsImportedWhenEarlierOnesAreArchived()
        {
            // Three versions of plan-0, with Нпп running 1 to 3 as change + 1. Version 0 is
            // archived and versions 1 and 2 are approved. Only lot-v2, from the highest change
            // number, may be imported.
            var plans = new Velvotra.Client.Operator.Integration1с.Integration1c().GetPlanFrom1cXmlObj(
                Read("<ФайлОбмена>" + PlanVersion(0, "Архивный") + PlanVersion(1, "Утвержден") + PlanVersion(2, "Утвержден") + "</ФайлОбмена>"));

            Assert.Equal("lot-v2", Assert.Single(plans).Key);
        }

        [Fact]
        public void RequestWithoutFinancingOrItemRowsIsSaved()
        {
            // saved keeps the SaveOrderData1c request so its arguments can be checked after the
            // call.
            ServerRequest saved = null;
            string message;
            using (new AnsweringServer(r =>
            {
                if (r.Method == "SaveOrderData1c")
                    saved = r;
                // GetUserOrganisation1c answers with an empty array; every other request, the save
                // included, gets null.
                return r.Method == "GetUserOrganisation1c" ? new int[0] : null;
            }))
                message = new Velvotra.Client.Operator.Integration1с.Integration1c().Save1cXmlOrder(Read());

            // The message must count one request. ord-1 is saved with its unique identifier as
            // first argument, and the archived ord-2 adds nothing to the count.
            Assert.Equal("Заявок импортировано: 1", message);
            Assert.Equal("ord-1", saved.Arguments[0]);
        }

        [Fact]
        public void YearIsReadFromPeriodNames()
        {
            var integration = new Velvotra.Client.Operator.Integration1с.Integration1c();

            // A quarter with a year gives the last day of that quarter. A month name without a
            // year gives the last day of that month in the current year.
            Assert.Equal(new DateTime(2014, 6, 30), integration.GetDateFromPeriod("2 квартал 2014 года"));
            Assert.Equal(new DateTime(DateTime.Now.Year, 9, 30), integration.GetDateFromPeriod("сентябрь"));
        }

        [Fact]
        public void PlanScheduleItemKeepsItsOkved2CodeOverTheOldOkved()
        {
            // One schedule lot, lot-1, with one item, pos-1, that carries both an ОКВЭД2 and an
            // older ОКВЭД reference, each with its own code.
            var positions = new Velvotra.Client.Operator.Integration1с.Integration1c().GetPlanGrafikPositionsFrom1cXmlObj(Read(
                "<ФайлОбмена><Объект Нпп='1' Тип='ДокументСсылка.ПланГрафикЛот' ИмяПравила='ПланГрафикЛот'>" +
                "<Ссылка Нпп='1'><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>lot-1</Значение></Свойство></Ссылка>" +
                "<Свойство Имя='Заказчик' Тип='СправочникСсылка.Организации'><Ссылка Нпп='9'/></Свойство>" +
                "<ТабличнаяЧасть Имя='Предметы'><Запись><Свойство Имя='ГУИД' Тип='Строка'><Значение>pos-1</Значение></Свойство>" +
                "<Свойство Имя='ОКВЭД2' Тип='СправочникСсылка.ОКВЭД2'><Ссылка Нпп='2'><Свойство Имя='Код' Тип='Строка'><Значение>62.01</Значение></Свойство></Ссылка></Свойство>" +
                "<Свойство Имя='ОКВЭД' Тип='СправочникСсылка.ОКВЭД'><Ссылка Нпп='3'><Свойство Имя='Код' Тип='Строка'><Значение>72.20</Значение></Свойство></Ссылка></Свойство>" +
                "</Запись></ТабличнаяЧасть></Объект></ФайлОбмена>"));

            // Positions are keyed by lot, then by item, and the ОКВЭД2 code must win over the
            // ОКВЭД one.
            Assert.Equal("62.01", positions["lot-1"]["pos-1"].OkvedCode);
        }

        [Fact]
        public void PlanRecordWithoutRegistrarInFileIsSkipped()
        {
            // The contracts dictionary starts empty and is passed by ref.
            var dogovors = new System.Collections.Generic.Dictionary<string, Velvotra.Messages.Entities.Dogovor>();
            // The plan's own Ссылка carries only its number, while its record's Регистратор names
            // plan-1 by unique identifier, so no plan in the file matches the record.
            var data = new Velvotra.Client.Operator.Integration1с.Integration1c().GetDogovorDataFrom1cXmlObj(Read(
                "<ФайлОбмена><Объект Нпп='1' Тип='ДокументСсылка.ПланФинансированияОбязательства' ИмяПравила='ПланФинансированияОбязательства'>" +
                "<Ссылка Нпп='1'><Свойство Имя='Номер' Тип='Строка'><Значение>1</Значение></Свойство></Ссылка>" +
                "<Свойство Имя='Договор' Тип='СправочникСсылка.Договоры'><Ссылка><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>dog-1</Значение></Свойство></Ссылка></Свойство>" +
                "<НаборЗаписей Имя='ПланФинансированияОбязательств'><Запись>" +
                "<Свойство Имя='Регистратор' Тип='ДокументСсылка.ПланФинансированияОбязательства'><Ссылка><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>plan-1</Значение></Свойство></Ссылка></Свойство>" +
                "</Запись></НаборЗаписей></Объект></ФайлОбмена>"), ref dogovors);

            // dog-1 still appears, through the plan's Договор reference, but the unmatched record
            // gives it no positions.
            Assert.Empty(Assert.Single(data, x => x.Key == "dog-1").Value.DogovorPos);
        }

        [Fact]
        public void PlanWithoutTermAndSumRecordsKeepsItsPosition()
        {
            // dog-1 is known before the call. The plan has a financing record but no
            // СрокИсполненияИСуммаДоговоров record set.
            var dogovors = new System.Collections.Generic.Dictionary<string, Velvotra.Messages.Entities.Dogovor> { { "dog-1", new Velvotra.Messages.Entities.Dogovor() } };
            // Here Регистратор points by Нпп 1 at the plan's own Ссылка, so the record belongs to
            // that plan.
            var data = new Velvotra.Client.Operator.Integration1с.Integration1c().GetDogovorDataFrom1cXmlObj(Read(
                "<ФайлОбмена><Объект Нпп='1' Тип='ДокументСсылка.ПланФинансированияОбязательства' ИмяПравила='ПланФинансированияОбязательства'><Ссылка Нпп='1'>" +
                "<Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>plan-1</Значение></Свойство>" +
                "<Свойство Имя='Номер' Тип='Строка'><Значение>1</Значение></Свойство>" +
                "<Свойство Имя='Дата' Тип='Дата'><Значение>2015-03-01T00:00:00</Значение></Свойство></Ссылка>" +
                "<Свойство Имя='Договор' Тип='СправочникСсылка.Договоры'><Ссылка><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>dog-1</Значение></Свойство></Ссылка></Свойство>" +
                "<НаборЗаписей Имя='ПланФинансированияОбязательств'><Запись>" +
                "<Свойство Имя='Регистратор' Тип='ДокументСсылка.ПланФинансированияОбязательства'><Ссылка Нпп='1'/></Свойство>" +
                "<Свойство Имя='СуммаВРублях' Тип='Число'><Значение>1000</Значение></Свойство>" +
                "<Свойство Имя='Количество' Тип='Число'><Значение>1</Значение></Свойство>" +
                "<Свойство Имя='ЕдиницаИзмерения' Тип='СправочникСсылка.ЕдиницыИзмерения'><Ссылка><Свойство Имя='Код' Тип='Строка'><Значение>796</Значение></Свойство></Ссылка></Свойство>" +
                "</Запись></НаборЗаписей></Объект></ФайлОбмена>"), ref dogovors);

            // The record's sum of 1000 must still become the contract's single position.
            Assert.Equal(1000m, Assert.Single(Assert.Single(data, x => x.Key == "dog-1").Value.DogovorPos).Summ);
        }

        // A plan document of contract dog-1 with its deletion mark and one plan record of the sum for each unit code.
        private static string Plan(int npp, string deletionMark, int sum, params string[] units) =>
            "<Объект Нпп='" + npp + "' Тип='ДокументСсылка.ПланФинансированияОбязательства' ИмяПравила='ПланФинансированияОбязательства'><Ссылка Нпп='" + npp + "'>" +
            "<Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>plan-" + npp + "</Значение></Свойство>" +
            "<Свойство Имя='Номер' Тип='Строка'><Значение>" + npp + "</Значение></Свойство></Ссылка>" +
            "<Свойство Имя='Договор' Тип='СправочникСсылка.Договоры'><Ссылка><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>dog-1</Значение></Свойство></Ссылка></Свойство>" +
            "<Свойство Имя='ПометкаУдаления' Тип='Булево'><Значение>" + deletionMark + "</Значение></Свойство>" +
            string.Concat(Array.ConvertAll(units, unit => "<НаборЗаписей Имя='ПланФинансированияОбязательств'><Запись>" +
                "<Свойство Имя='Регистратор' Тип='ДокументСсылка.ПланФинансированияОбязательства'><Ссылка Нпп='" + npp + "'/></Свойство>" +
                "<Свойство Имя='СуммаВРублях' Тип='Число'><Значение>" + sum + "</Значение></Свойство>" +
                "<Свойство Имя='Количество' Тип='Число'><Значение>1</Значение></Свойство>" +
                "<Свойство Имя='ЕдиницаИзмерения' Тип='СправочникСсылка.ЕдиницыИзмерения'><Ссылка><Свойство Имя='Код' Тип='Строка'><Значение>" + unit + "</Значение></Свойство></Ссылка></Свойство>" +
                "</Запись></НаборЗаписей>")) +
            "</Объект>";

        [Fact]
        public void EachPlanRecordGivesItsPositionItsOwnUnit()
        {
            // Plan(1, ...) with units 796 and 166 writes two record sets of 1000 each. Each
            // position must keep the unit of its own record, in file order.
            var dogovors = new System.Collections.Generic.Dictionary<string, Velvotra.Messages.Entities.Dogovor>();
            var data = new Velvotra.Client.Operator.Integration1с.Integration1c().GetDogovorDataFrom1cXmlObj(
                Read("<ФайлОбмена>" + Plan(1, "false", 1000, "796", "166") + "</ФайлОбмена>"), ref dogovors);

            Assert.Equal(new[] { "796", "166" }, Assert.Single(data, x => x.Key == "dog-1").Value.DogovorPos.ConvertAll(pos => pos.EnumCode));
        }

        [Fact]
        public void PlanMarkedForDeletionDoesNotReplaceTheValidPlanOfItsContract()
        {
            var dogovors = new System.Collections.Generic.Dictionary<string, Velvotra.Messages.Entities.Dogovor>();
            // Plan 1 is valid with 1000; plan 2 of the same contract is marked for deletion with
            // 2000.
            var data = new Velvotra.Client.Operator.Integration1с.Integration1c().GetDogovorDataFrom1cXmlObj(
                Read("<ФайлОбмена>" + Plan(1, "false", 1000, "796") + Plan(2, "true", 2000, "796") + "</ФайлОбмена>"), ref dogovors);

            // A single position with sum 1000 shows that the marked plan replaced nothing.
            Assert.Equal(1000m, Assert.Single(Assert.Single(data, x => x.Key == "dog-1").Value.DogovorPos).Summ);
        }

        // A cash disposal of contract dog-1, as a 1C exchange file holds it.
        private static string CashDisposal(int npp, string guid) =>
            "<Объект Нпп='" + npp + "' Тип='ДокументСсылка.КассовоеВыбытие' ИмяПравила='КассовоеВыбытие'><Ссылка Нпп='" + npp + "'>" +
            "<Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>" + guid + "</Значение></Свойство>" +
            "<Свойство Имя='Дата' Тип='Дата'><Значение>2015-03-01T00:00:00</Значение></Свойство>" +
            "<Свойство Имя='СуммаДокументаВВалюте' Тип='Число'><Значение>1500.50</Значение></Свойство>" +
            "<Свойство Имя='Договор' Тип='СправочникСсылка.Договоры'><Ссылка><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>dog-1</Значение></Свойство></Ссылка></Свойство>" +
            "</Ссылка><Свойство Имя='ПометкаУдаления' Тип='Булево'><Значение>false</Значение></Свойство>" +
            "<ТабличнаяЧасть Имя='РасшифровкаПлатежа'><Запись>" +
            "<Свойство Имя='КБКНазначениеПлатежа' Тип='СправочникСсылка.КБК'><Ссылка><Свойство Имя='Наименование' Тип='Строка'><Значение>0701</Значение></Свойство></Ссылка></Свойство>" +
            "<Свойство Имя='КОСГУНазначениеПлатежа' Тип='СправочникСсылка.КОСГУ'><Ссылка><Свойство Имя='Код' Тип='Строка'><Значение>225</Значение></Свойство></Ссылка></Свойство>" +
            "</Запись></ТабличнаяЧасть></Объект>";

        [Fact]
        public void CashDisposalSumWithCentsIsReadUnderACommaCulture()
        {
            System.Collections.Generic.Dictionary<string, Velvotra.Messages.Entities.DogovorExecution> executions;
            // Every request gets -1, whatever its method.
            using (new AnsweringServer(r => -1))  // no record of it yet
                executions = new Velvotra.Client.Operator.Integration1с.Integration1c().GetDogovorExecutionFrom1cXmlObj(
                    Read("<ФайлОбмена>" + CashDisposal(1, "cash-1") + "</ФайлОбмена>"));

            // Executions are keyed by the contract and disposal identifiers joined by a bar. The
            // sum 1500.50 is read under the ru-RU culture that Read leaves set.
            Assert.Equal(1500.50m, Assert.Single(executions, x => x.Key == "dog-1|cash-1").Value.Summ);
        }

        [Fact]
        public void CashDisposalWithoutPaymentBreakdownIsImportedWithoutCode()
        {
            // Renaming the table part to Прочее leaves the disposal without its payment breakdown,
            // so neither КБК nor КОСГУ is found.
            System.Collections.Generic.Dictionary<string, Velvotra.Messages.Entities.DogovorExecution> executions;
            using (new AnsweringServer(r => -1))  // no record of it yet
                executions = new Velvotra.Client.Operator.Integration1с.Integration1c().GetDogovorExecutionFrom1cXmlObj(
                    Read("<ФайлОбмена>" + CashDisposal(1, "cash-1").Replace("РасшифровкаПлатежа", "Прочее") + "</ФайлОбмена>"));

            // QualifierCode is then the empty string, not null.
            Assert.Equal("", Assert.Single(executions, x => x.Key == "dog-1|cash-1").Value.QualifierCode);
        }

        [Fact]
        public void CashDisposalWithoutDeletionMarkIsImported()
        {
            // With the ПометкаУдаления property removed altogether, the disposal must still be
            // imported, here through the contract execution mapping.
            System.Collections.Generic.Dictionary<string, Velvotra.Messages.Entities.ContractsExecution> executions;
            using (new AnsweringServer(r => -1))  // no record of it yet
                executions = new Velvotra.Client.Operator.Integration1с.Integration1c().GetContractExecutionFrom1cXmlObj(Read("<ФайлОбмена>" +
                    CashDisposal(1, "cash-1").Replace("<Свойство Имя='ПометкаУдаления' Тип='Булево'><Значение>false</Значение></Свойство>", "") + "</ФайлОбмена>"));

            Assert.Equal(1500.50m, Assert.Single(executions, x => x.Key == "dog-1|cash-1").Value.Summ);
        }

        [Fact]
        public void NewCashDisposalAfterAKnownOneIsLinkedToItsOwnSavedRecord()
        {
            // Contract dog-1, known on the server as 3, with its financing plan and two cash disposals: cash-old,
            // saved before as record 100, then the new cash-new.
            string xml = "<ФайлОбмена>" +
                "<Объект Нпп='1' Тип='СправочникСсылка.Договоры' ИмяПравила='Договоры'><Ссылка Нпп='1'><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>dog-1</Значение></Свойство></Ссылка>" +
                "<Свойство Имя='ВидОбязательства' Тип='Строка'><Значение>Договор</Значение></Свойство>" +
                "<Свойство Имя='Контрагент' Тип='СправочникСсылка.Контрагенты'><Ссылка Нпп='2'/></Свойство>" +
                "<Свойство Имя='Учреждение' Тип='СправочникСсылка.Учреждения'><Ссылка Нпп='3'/></Свойство>" +
                "<Свойство Имя='ДатаДоговора' Тип='Дата'><Значение>2015-03-01T00:00:00</Значение></Свойство>" +
                "<Свойство Имя='Наименование' Тип='Строка'><Значение>Поставка бумаги</Значение></Свойство>" +
                "<Свойство Имя='НомерДоговора' Тип='Строка'><Значение>1</Значение></Свойство>" +
                "<Свойство Имя='КраткоеСодержание' Тип='Строка'><Пусто/></Свойство></Объект>" +
                "<Объект Нпп='2' Тип='СправочникСсылка.Контрагенты' ИмяПравила='Контрагенты'><Ссылка Нпп='2'>" +
                "<Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>ca-1</Значение></Свойство>" +
                "<Свойство Имя='ЭтоГруппа' Тип='Булево'><Значение>false</Значение></Свойство></Ссылка>" +
                "<Свойство Имя='Наименование' Тип='Строка'><Значение>ООО Бумага</Значение></Свойство></Объект>" +
                "<Объект Нпп='3' Тип='СправочникСсылка.Учреждения' ИмяПравила='Учреждения'><Ссылка Нпп='3'><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>org-1</Значение></Свойство></Ссылка></Объект>" +
                "<Объект Нпп='4' Тип='ДокументСсылка.ПланФинансированияОбязательства' ИмяПравила='ПланФинансированияОбязательства'><Ссылка Нпп='4'>" +
                "<Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>plan-1</Значение></Свойство>" +
                "<Свойство Имя='Номер' Тип='Строка'><Значение>1</Значение></Свойство>" +
                "<Свойство Имя='Дата' Тип='Дата'><Значение>2015-03-01T00:00:00</Значение></Свойство></Ссылка>" +
                "<Свойство Имя='Договор' Тип='СправочникСсылка.Договоры'><Ссылка Нпп='1'><Свойство Имя='{УникальныйИдентификатор}' Тип='Строка'><Значение>dog-1</Значение></Свойство></Ссылка></Свойство>" +
                "<НаборЗаписей Имя='ПланФинансированияОбязательств'><Запись>" +
                "<Свойство Имя='Регистратор' Тип='ДокументСсылка.ПланФинансированияОбязательства'><Ссылка Нпп='4'/></Свойство>" +
                "<Свойство Имя='СуммаВРублях' Тип='Число'><Значение>1000</Значение></Свойство>" +
                "<Свойство Имя='Количество' Тип='Число'><Значение>1</Значение></Свойство>" +
                "<Свойство Имя='ЕдиницаИзмерения' Тип='СправочникСсылка.ЕдиницыИзмерения'><Ссылка><Свойство Имя='Код' Тип='Строка'><Значение>796</Значение></Свойство></Ссылка></Свойство>" +
                "</Запись></НаборЗаписей><НаборЗаписей Имя='СрокИсполненияИСуммаДоговоров'><Запись>" +
                "<Свойство Имя='СрокИсполнения' Тип='Дата'><Значение>2015-12-31T00:00:00</Значение></Свойство>" +
                "<Свойство Имя='СуммаВРублях' Тип='Число'><Значение>1000</Значение></Свойство>" +
                "</Запись></НаборЗаписей></Объект>" +
                CashDisposal(5, "cash-old") + CashDisposal(6, "cash-new") + "</ФайлОбмена>";
            // correlations records each AddExecuteDogovorCorrelation1c call as disposal identifier
            // to stored record id. Dictionary.Add throws if one identifier is linked twice.
            var correlations = new System.Collections.Generic.Dictionary<string, int>();
            // saved holds the DogovorData sent to SaveDogovorData, and GetDogovorData later
            // returns it.
            Velvotra.Messages.Entities.DogovorData saved = null;
            // The handler answers each lookup of the contract import (organisation, counterparty,
            // contract, plan position and disposal), then the save, the reload and the correlation
            // call.
            using (new AnsweringServer(r =>
            {
                switch (r.Method)
                {
                    case "GetUserOrganisation1c": return new int[0];
                    // The candidate correlation table has a single row, with Candidate_Id 7.
                    case "GetCandidate1c_correlationTable":
                        var set = new System.Data.DataSet();
                        set.Tables.Add("CandidateCorrelationTable").Columns.Add("Candidate_Id", typeof(int));
                        set.Tables[0].Rows.Add(7);
                        return set;
                    case "Get1cContragent": return new Velvotra.Messages.Entities.Candidate { Name = "ООО Бумага", FullName = "ООО Бумага", INN = "" };
                    case "GetOrganisation1c": return 5;
                    // Only cash-old is known on the server, as record 100; cash-new and any other
                    // identifier get -1.
                    case "Get1cExecDogovorIdByGuid": return (string)r.Arguments[0] == "cash-old" ? 100 : -1;
                    case "GetPlanPosForDogovor1c": return -1;
                    // The contract is reported as known, with id 3, and Get1cDogovor returns a
                    // contract with that id.
                    case "HasGuidDogovor": return true;
                    case "GetDogovorIdByGuid": return 3;
                    case "Get1cDogovor": return new Velvotra.Messages.Entities.Dogovor { Id = 3 };
                    case "SaveDogovorData":
                        saved = (Velvotra.Messages.Entities.DogovorData)r.Arguments[0];
                        // The save answers with a message carrying the Dogovor sent as the second
                        // argument.
                        return new Velvotra.Messages.Entities.SaveDogovorMessage { Dogovor = (Velvotra.Messages.Entities.Dogovor)r.Arguments[1] };
                    case "GetDogovorData":
                        // after the save: the records in the order they were sent, the new one stored as 101
                        saved?.DogovorExecution.ForEach(e => { if (e.Id < 0) e.Id = 101; });
                        return saved ?? new Velvotra.Messages.Entities.DogovorData();
                    case "AddExecuteDogovorCorrelation1c":
                        // Each link is kept as sent: the disposal's unique identifier and the
                        // record id given for it.
                        correlations.Add((string)r.Arguments[0], (int)r.Arguments[1]);
                        return null;
                }
                return null;
            }))
                new Velvotra.Client.Operator.Integration1с.Integration1c().Save1cDogovorXml(Read(xml));

            // cash-new must be linked to 101, the id its own record received on save, not to
            // cash-old's 100, which comes before it in the file.
            Assert.Equal(101, Assert.Single(correlations, c => c.Key == "cash-new").Value);
        }
    }
}
