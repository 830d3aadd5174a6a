using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities.Integration1с;

namespace Velvotra.Client.Operator.Integration1с {
	public partial class Integration1c {
		#region plan
		/// <summary>
		/// Imports either a procurement plan or a plan schedule, chosen by which document type
		/// appears first in the checks below. Returns null when no exported organisation is
		/// present, otherwise a message with the number of plan rows.
		/// </summary>
		public string Save1cPlanXml(List<x1cObj> xmlObj) {
			string result = null;

			List<x1cObj> organisations = ImportOrganisationsObj(xmlObj);
			if (!PresenceOrganisationInCT(organisations))
				return result;

			Dictionary<string, PlanPos1c> plan = new Dictionary<string, PlanPos1c>();
			Dictionary<string, Dictionary<string, PlanningPosition1c>> planningPosition =
				  new Dictionary<string, Dictionary<string, PlanningPosition1c>>();
			Dictionary<string, Dictionary<string, PlanQualifier1c>> planQualifier =
				  new Dictionary<string, Dictionary<string, PlanQualifier1c>>();
			Dictionary<string, Dictionary<string, PlanPreferenceCrossLink1c>> planPreference =
				  new Dictionary<string, Dictionary<string, PlanPreferenceCrossLink1c>>();

			// The plan branch is checked first, so a file holding both document types is imported
			// as a plan.
			if (xmlObj.Count(x => x.Type == "ДокументСсылка.ПланЗакупок" && x.PravName == "ПланЗакупок") > 0) {
				plan = GetPlanFrom1cXmlObj(xmlObj);
				planningPosition = GetPlanningPositionsFrom1cXmlObj(xmlObj);
				planQualifier = GetPlanQualifiersFrom1cXmlObj(xmlObj);
			}
			else if (xmlObj.Count(x => x.Type == "ДокументСсылка.ПланГрафик" && x.PravName == "ПланГрафик") > 0) {
				planningPosition = GetPlanGrafikPositionsFrom1cXmlObj(xmlObj);
				planQualifier = GetPlanGrafikQualifiersFrom1cXmlObj(xmlObj);
				planPreference = GetPlanGrafikPreferenceFrom1cXmlObj(xmlObj);
			}

			foreach (KeyValuePair<string, PlanPos1c> pos in plan) {
				// Plan rows are keyed by their 1c identifier. A negative id means the row is not
				// yet stored, so it is inserted and then marked unchanged before the full save
				// below.
				int planPosId = ServerProxyCommon.Instance.GetPlanPosIdByGuid1c(pos.Key);
				if (planPosId < 0) {
					planPosId = ServerProxyCommon.Instance.InsertPlanPos1c(pos.Key, pos.Value);
					pos.Value.SetUnchanged();
				}

				pos.Value.PlanPosId = planPosId;

				// Every child record must carry the server id of its plan row before saving. Rows
				// without children are saved with empty dictionaries rather than null.
				if (planningPosition.ContainsKey(pos.Key))
				{
					planningPosition[pos.Key].Values.ToList().ForEach(x => x.PlanPosId = planPosId);
				}

				if (planQualifier.ContainsKey(pos.Key))
				{
					planQualifier[pos.Key].Values.ToList().ForEach(x => x.PlanPosId = planPosId);
				}

				if (planPreference.ContainsKey(pos.Key))
				{
					planPreference[pos.Key].Values.ToList().ForEach(x => x.PlanPosId = planPosId);
				}

				ServerProxyCommon.Instance.SavePlanPosData1c(pos.Value,
					planningPosition.ContainsKey(pos.Key)
						? planningPosition[pos.Key]
						: new Dictionary<string, PlanningPosition1c>(),
					planQualifier.ContainsKey(pos.Key)
						? planQualifier[pos.Key]
						: new Dictionary<string, PlanQualifier1c>(),
					planPreference.ContainsKey(pos.Key)
						? planPreference[pos.Key]
						: new Dictionary<string, PlanPreferenceCrossLink1c>());
			}

			result = string.Format("Строк плана импортировано: {0}", plan.Count());

			return result;
		}
		#endregion

		#region poz

		

		/// <summary>
		/// Maps a procurement method code to its 1c name. Codes without a mapping, including 5,
		/// return an empty string.
		/// </summary>
		public string ConvertTo1cCompType(int type) {
			switch (type) {
				case 300:
					return "АукционВЭлектроннойФормеФКС";
				case 1:
					return "АукционФКС";
				case 301:
					return "КонкурсФКС";
				case 302:
					return "КонкурсФКСОгрУчастие";
				case 303:
					return "ДвухэтапныйКонкурсФКС";
				case 304:
					return "ДвухэтапныйКонкурсФКСОгрУчастие";
				case 307:
					return "ЕдинственныйПоставщик";
				case 305:
					return "ЗапросКотировокФКС";
				case 306:
					return "ЗапросПредложенийФКС";
				case 310:
					return "ПредварительныйОтборФКС";

				case 13:
					return "ОткрытыйАукционВЭлектроннойФорме";

				case 0:
					return "ЗапросКотировок";
				case 115:
					return "ЗапросПредложений";

				case 3:
					return "Конкурс";

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Reverse of ConvertTo1cCompType. Both second-stage names of the two-stage contests map to
		/// the same code as the first stage, and "ЗакрытыйАукцион" maps to 5, which has no name
		/// going the other way. Unknown names give null.
		/// </summary>
		public int? GetCompType(string type)
		{
			switch (type) {
				case "АукционВЭлектроннойФормеФКС":
					return 300;
				case "АукционФКС":
					return 1;
				case "КонкурсФКС":
					return 301;
				case "КонкурсФКСОгрУчастие":
					return 302;
				case "ДвухэтапныйКонкурсФКС":
				case "ДвухэтапныйКонкурсФКСВторойЭтап":
					return 303;
				case "ДвухэтапныйКонкурсФКСОгрУчастие":
				case "ДвухэтапныйКонкурсФКСОгрУчастиеВторойЭтап":
					return 304;
				case "ЕдинственныйПоставщик":
					return 307;
				case "ЗапросКотировокФКС":
					return 305;
				case "ЗапросПредложенийФКС":
					return 306;
				case "ПредварительныйОтборФКС":
					return 310;

				case "ОткрытыйАукционВЭлектроннойФорме":
					return 13;

				case "ЗапросКотировок":
					return 0;
				case "ЗапросПредложений":
					return 115;

				case "Конкурс":
					return 3;

				case "ЗакрытыйАукцион":
					return 5;

				default:
					return default(int?);
			}
		}

		/// <summary>
		/// Turns 1c period text into the last day of that period.
		/// </summary>
		public DateTime? GetDateFromPeriod(string date) {
			int year = DateTime.Now.Year;
			int dateLength = date.Length;

			// The year is read from the four characters before the last three. For "2 квартал 2014
			// года" (length 19) that is Substring(12, 4) = "2014". Shorter texts fall back to the
			// current year.
			if (dateLength > 6) {
				// Для когда в 1с стави год в конце: "2 квартал 2014 года"
				year = Convert.ToInt32(date.Substring(dateLength - 7, 4));
			}

			// The quarter or half-year number must be the first character, for example "3 квартал"
			// gives 30 September. An unknown leading digit falls through to the month checks below
			// and finally to 31 December.
			if (date.Contains("квартал")) {
				switch (date.Substring(0, 1)) {
					case "1":
						return new DateTime(year, 3, 31);
					case "2":
						return new DateTime(year, 6, 30);
					case "3":
						return new DateTime(year, 9, 30);
					case "4":
						return new DateTime(year, 12, 31);
				}
			}
			if (date.Contains("полугодие")) {
				switch (date.Substring(0, 1)) {
					case "1":
						return new DateTime(year, 6, 30);
					case "2":
						return new DateTime(year, 12, 31);
				}
			}
			// Any text containing "месяцев" is mapped to 30 September of the year.
			if (date.Contains("месяцев"))
				return new DateTime(year, 9, 30);
			if (date.Contains("январь"))
				return new DateTime(year, 1, 31);
			if (date.Contains("февраль"))
				return new DateTime(year, 2, 28);
			if (date.Contains("март"))
				return new DateTime(year, 3, 31);
			if (date.Contains("апрель"))
				return new DateTime(year, 4, 30);
			if (date.Contains("май"))
				return new DateTime(year, 5, 31);
			if (date.Contains("июнь"))
				return new DateTime(year, 6, 30);
			if (date.Contains("июль"))
				return new DateTime(year, 7, 31);
			if (date.Contains("август"))
				return new DateTime(year, 8, 31);
			if (date.Contains("сентябрь"))
				return new DateTime(year, 9, 30);
			if (date.Contains("октябрь"))
				return new DateTime(year, 10, 31);
			if (date.Contains("ноябрь"))
				return new DateTime(year, 11, 30);
			if (date.Contains("декабрь"))
				return new DateTime(year, 12, 31);

			// Text that matches no known period ends on 31 December of the resolved year.
			return new DateTime(year, 12, 31);
		}

		/// <summary>
		/// Collects plan schedule positions as lot identifier, then position identifier, then
		/// position. The customer of each lot is resolved through its reference number to a server
		/// organisation id, which stays null when the customer object is not in the file.
		/// </summary>
		public Dictionary<string, Dictionary<string, PlanningPosition1c>> GetPlanGrafikPositionsFrom1cXmlObj(List<x1cObj> xmlObj) {
			var result = new Dictionary<string, Dictionary<string, PlanningPosition1c>>();

			// Only lots whose deletion mark is absent or not "true" are imported. Lots or
			// positions without a unique identifier are skipped because their identifiers are the
			// dictionary keys.
			foreach (x1cObj planGrafikLot in xmlObj.Where(x => x.Type == "ДокументСсылка.ПланГрафикЛот" && x.PravName == "ПланГрафикЛот" && (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true")).ToList()) {
				string planGrafikLotGuid = planGrafikLot.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}")?.Value;

				if (string.IsNullOrWhiteSpace(planGrafikLotGuid))
					continue;

				int? organisationId = null;
				string organisationNpp = planGrafikLot.Elements.Find(x => x.Name == "Заказчик").Link.Npp;
				x1cObj organisation = xmlObj.Find(x => x.Npp == organisationNpp);
				if (organisation != null) {
					string organisationGuid =
			  organisation.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
					organisationId = ServerProxyCommon.Instance.GetOrganisation1c(organisationGuid);
				}

				foreach (x1cTablePart xmlObjTablePart in planGrafikLot.TablePart.Where(x => x.Name == "Предметы")) {
					string positionGuid = xmlObjTablePart.Records.Find(x => x.Name == "ГУИД").Value;
					if (string.IsNullOrWhiteSpace(positionGuid))
						continue;

					var position = new PlanningPosition1c();
					position.PBS_Id = organisationId;
					if (xmlObjTablePart.Records.Find(x => x.Name == "Продукция") != null) {
						string posNpp = xmlObjTablePart.Records.Find(x => x.Name == "Продукция").Link.Npp;
						x1cObj pos = xmlObj.Find(x => x.Npp == posNpp);
						if (pos != null) {
							if (pos.Elements.Find(x => x.Name == "Наименование") != null)
								position.Name =
					  pos.Elements.First(x => x.Name == "Наименование").Value;
						}
					}
					// Falls back to the lot name when the product reference is missing or has no
					// name.
					if (string.IsNullOrWhiteSpace(position.Name)) {
						if (planGrafikLot.Elements.Find(x => x.Name == "Наименование") != null)
							position.Name = planGrafikLot.Elements.First(x => x.Name == "Наименование").Value;
					}
					// The '.' is replaced with ',' before Convert.ToDecimal, which parses with the
					// current culture, so the 1c value "12.5" is read as 12,5. Blank values become
					// zero.
					if (xmlObjTablePart.Records.Find(x => x.Name == "Количество") != null)
						position.Quantity =
				  Convert.ToDecimal(
					string.IsNullOrWhiteSpace(
					  xmlObjTablePart.Records.First(x => x.Name == "Количество").Value)
					  ? "0"
					  : xmlObjTablePart.Records.First(x => x.Name == "Количество").Value.Replace('.', ','));
					// A blank current-year quantity takes the total quantity. It round-trips
					// through ToString in the same culture, so it must stay below the Quantity
					// assignment.
					if (xmlObjTablePart.Records.Find(x => x.Name == "КоличествоТекГод") != null)
						position.CurrentYearQuantity =
				  Convert.ToDecimal(
					string.IsNullOrWhiteSpace(
					  xmlObjTablePart.Records.First(x => x.Name == "КоличествоТекГод").Value)
					  ? position.Quantity.ToString()
					  : xmlObjTablePart.Records.First(x => x.Name == "КоличествоТекГод").Value.Replace('.', ','));
					if (xmlObjTablePart.Records.Find(x => x.Name == "Сумма") != null)
						position.Summ =
				  Convert.ToDecimal(
					string.IsNullOrWhiteSpace(
					  xmlObjTablePart.Records.First(x => x.Name == "Сумма").Value)
					  ? "0"
					  : xmlObjTablePart.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
					if (xmlObjTablePart.Records.Find(x => x.Name == "Цена") != null)
						position.Price =
				  Convert.ToDecimal(
					string.IsNullOrWhiteSpace(
					  xmlObjTablePart.Records.First(x => x.Name == "Цена").Value)
					  ? "0"
					  : xmlObjTablePart.Records.First(x => x.Name == "Цена").Value.Replace('.', ','));
					if (xmlObjTablePart.Records.Find(x => x.Name == "ХарактеристикаТекст") != null)
						position.RequestProperties = xmlObjTablePart.Records.First(x => x.Name == "ХарактеристикаТекст").Value;
					if (xmlObjTablePart.Records.Find(x => x.Name == "ОКЕИ") != null)
						if (xmlObjTablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.Find(x => x.Name == "Код") != null)
							position.EnumCode =
					  xmlObjTablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.First(x => x.Name == "Код").Value;
					if (xmlObjTablePart.Records.Find(x => x.Name == "ОКДП") != null)
						if (xmlObjTablePart.Records.First(x => x.Name == "ОКДП").Link.Props.Find(x => x.Name == "Код") != null)
							position.OkpdCode =
					  xmlObjTablePart.Records.First(x => x.Name == "ОКДП").Link.Props.First(x => x.Name == "Код").Value;
					// When both are present, ОКПД2 overrides ОКДП. ОКПД is used only if neither
					// gave a code.
					if (xmlObjTablePart.Records.Find(x => x.Name == "ОКПД2") != null)
						if (xmlObjTablePart.Records.First(x => x.Name == "ОКПД2").Link.Props.Find(x => x.Name == "Код") != null)
							position.OkpdCode =
					  xmlObjTablePart.Records.First(x => x.Name == "ОКПД2").Link.Props.First(x => x.Name == "Код").Value;

					if (string.IsNullOrWhiteSpace(position.OkpdCode))
						if (xmlObjTablePart.Records.Find(x => x.Name == "ОКПД") != null)
							if (xmlObjTablePart.Records.First(x => x.Name == "ОКПД").Link.Props.Find(x => x.Name == "Код") != null)
								position.OkpdCode =
						  xmlObjTablePart.Records.First(x => x.Name == "ОКПД").Link.Props.First(x => x.Name == "Код").Value;

					// ОКВЭД2 takes precedence, and ОКВЭД is consulted only when it left the code
					// empty.
					if (xmlObjTablePart.Records.Find(x => x.Name == "ОКВЭД2") != null)
						if (xmlObjTablePart.Records.First(x => x.Name == "ОКВЭД2").Link.Props.Find(x => x.Name == "Код") != null)
							position.OkvedCode =
					  xmlObjTablePart.Records.First(x => x.Name == "ОКВЭД2").Link.Props.First(x => x.Name == "Код").Value;

					if (string.IsNullOrWhiteSpace(position.OkvedCode))
						if (xmlObjTablePart.Records.Find(x => x.Name == "ОКВЭД") != null)
							if (xmlObjTablePart.Records.First(x => x.Name == "ОКВЭД").Link.Props.Find(x => x.Name == "Код") != null)
								position.OkvedCode =
						  xmlObjTablePart.Records.First(x => x.Name == "ОКВЭД").Link.Props.First(x => x.Name == "Код").Value;

					// Positions are grouped by lot identifier. A repeated position identifier
					// within a lot keeps the first record read.
					if (!result.ContainsKey(planGrafikLotGuid))
						result.Add(planGrafikLotGuid, new Dictionary<string, PlanningPosition1c>());
					if (!result[planGrafikLotGuid].ContainsKey(positionGuid))
						result[planGrafikLotGuid].Add(positionGuid, position);
				}
			}

			return result;
		}
		#endregion
	}
}
