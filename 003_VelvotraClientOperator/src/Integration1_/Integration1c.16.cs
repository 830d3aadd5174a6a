using System;
using System.Collections.Generic;
using System.Linq;

using Velvotra.Messages.Entities;
using Velvotra.Messages;
using Velvotra.Common;
using Velvotra.Messages.Entities.Integration1с;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
		/// <summary>
		/// Builds plan positions grouped first by lot identifier and then by position identifier,
		/// from plan documents that are not archived, not marked for deletion and not requests.
		/// </summary>
		public Dictionary<string, Dictionary<string, PlanningPosition1c>> GetPlanningPositionsFrom1cXmlObj(List<x1cObj> xmlObj)
		{
			var planningPositions = new Dictionary<string, Dictionary<string, PlanningPosition1c>>();
			var actualPlanningPositionObj = xmlObj.Where(
           x => x.Type == "ДокументСсылка.ПланЗакупок"
           && x.PravName == "ПланЗакупок"
           && ! (
               x.Elements.Find(y => y.Name == "СтатусУточнения") != null
               && x.Elements.First(y => y.Name == "СтатусУточнения").Value == "Архивный"
               )
           && ! (
               x.Elements.Find(y => y.Name == "ПометкаУдаления") != null
               && x.Elements.Find(y => y.Name == "ПометкаУдаления").Value == "true"
               )
           && ! (
               x.Elements.Find(y => y.Name == "ЭтоЗаявка") != null
               && x.Elements.Find(y => y.Name == "ЭтоЗаявка").Value == "true"
               )
           ).ToList();

			foreach (x1cObj planningPositionObj in actualPlanningPositionObj)
			{
				string pervDoc = planningPositionObj.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
				// Counts current plan documents that point to the same primary document, so that
				// revisions of one plan can be told apart from independent plans.
				int countOfObjWithPervDoc = actualPlanningPositionObj.Count(d => d.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value == pervDoc);
				if (countOfObjWithPervDoc != 1)
				{
					if (planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения") == null)
					{
						continue;
					}

					if (string.IsNullOrWhiteSpace(planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения").Value))
					{
						continue;
					}

					// When several current documents share one primary document, only the one
					// whose change number equals the count minus one is kept, as the latest
					// revision. Example: three documents for one primary document keep only the
					// one with change number 2. A lone document is kept without checking its
					// change number.
					if (Convert.ToInt32(planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения").Value) != countOfObjWithPervDoc - 1)
					{
						continue;
					}
				}

				foreach (var tablePart in planningPositionObj.TablePart.Where(x => x.Name == "Продукция"))
				{
					var guidLine = tablePart.Records.Find(x => x.Name == "ГУИДЛот").Value;
					var guidPosition = tablePart.Records.Find(x => x.Name == "ГУИД").Value;
					if (guidLine != null && guidPosition != null)
					{
						var planningPosition = new PlanningPosition1c();

						var organisationNpp = tablePart.Records.Find(x => x.Name == "Заказчик").Link.Npp;
						var organisationObj = xmlObj.Find(x => x.Npp == organisationNpp);
						if (organisationObj != null)
						{
							var guidOrganisation = organisationObj.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
							planningPosition.PBS_Id = ServerProxyCommon.Instance.GetOrganisation1c(guidOrganisation);
						}

						if (tablePart.Records.Find(x => x.Name == "Продукция") != null)
						{
							var posNpp = tablePart.Records.Find(x => x.Name == "Продукция").Link.Npp;
							var positionObj = xmlObj.Find(x => x.Npp == posNpp);
							if (positionObj != null)
							{
								if (positionObj.Elements.Find(x => x.Name == "Наименование") != null)
								{
									planningPosition.Name = positionObj.Elements.First(x => x.Name == "Наименование").Value;
								}
							}
						}

						if (tablePart.Records.Find(x => x.Name == "Количество") != null)
						{
							// Dots are swapped for commas before conversion, so the value is
							// parsed with a decimal separator of comma; an empty or blank value
							// becomes zero.
							planningPosition.Quantity = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Количество").Value)? "0" : tablePart.Records.First(x => x.Name == "Количество").Value.Replace('.', ','));
						}

						if (tablePart.Records.Find(x => x.Name == "Сумма") != null)
						{
							planningPosition.Summ = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Сумма").Value) ? "0" : tablePart.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
						}

						if (tablePart.Records.Find(x => x.Name == "Цена") != null)
						{
							planningPosition.Price = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Цена").Value) ? "0" : tablePart.Records.First(x => x.Name == "Цена").Value.Replace('.', ','));
						}

						if (tablePart.Records.Find(x => x.Name == "ХарактеристикаТекст") != null)
						{
							planningPosition.RequestProperties = tablePart.Records.First(x => x.Name == "ХарактеристикаТекст").Value;
						}

						if (tablePart.Records.Find(x => x.Name == "ОКЕИ") != null)
						{
							if (tablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.Find(x => x.Name == "Код") != null)
							{
								planningPosition.EnumCode = tablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						if (tablePart.Records.Find(x => x.Name == "ОКДП") != null)
						{
							if (tablePart.Records.First(x => x.Name == "ОКДП").Link.Props.Find(x => x.Name == "Код") != null)
							{
								planningPosition.OkpdCode = tablePart.Records.First(x => x.Name == "ОКДП").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						if (tablePart.Records.Find(x => x.Name == "ОКПД") != null)
						{
							if (tablePart.Records.First(x => x.Name == "ОКПД").Link.Props.Find(x => x.Name == "Код") != null)
							{
								// When both classifier fields are present this one is read later
								// and overwrites the code taken from the previous field.
								planningPosition.OkpdCode = tablePart.Records.First(x => x.Name == "ОКПД").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						if (tablePart.Records.Find(x => x.Name == "ОКВЭД") != null)
						{
							if (tablePart.Records.First(x => x.Name == "ОКВЭД").Link.Props.Find(x => x.Name == "Код") != null)
							{
								planningPosition.OkvedCode = tablePart.Records.First(x => x.Name == "ОКВЭД").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						if (!planningPositions.ContainsKey(guidLine))
						{
							planningPositions.Add(guidLine, new Dictionary<string, PlanningPosition1c>());
						}

						// Only the first position for a given lot and position identifier is kept;
						// later duplicates are dropped without merging.
						if (!planningPositions[guidLine].ContainsKey(guidPosition))
						{
							planningPositions[guidLine].Add(guidPosition, planningPosition);
						}
					}
				}
			}

			return planningPositions;
		}

		/// <summary>
		/// Builds budget code amounts grouped by lot identifier and budget code identifier, using
		/// the same document selection and revision rule as the plan positions.
		/// </summary>
		public Dictionary<string, Dictionary<string, PlanQualifier1c>> GetPlanQualifiersFrom1cXmlObj(List<x1cObj> xmlObj)
		{
			var planQualifiers = new Dictionary<string, Dictionary<string, PlanQualifier1c>>();
			var actualPlanningPositionObj = xmlObj.Where(
			x => x.Type == "ДокументСсылка.ПланЗакупок"
			&& x.PravName == "ПланЗакупок"
			&& !(
				x.Elements.Find(y => y.Name == "СтатусУточнения") != null
				&& x.Elements.First(y => y.Name == "СтатусУточнения").Value == "Архивный"
				)
			&& !(
				x.Elements.Find(y => y.Name == "ПометкаУдаления") != null
				&& x.Elements.Find(y => y.Name == "ПометкаУдаления").Value == "true"
				)
			&& !(
				x.Elements.Find(y => y.Name == "ЭтоЗаявка") != null
				&& x.Elements.Find(y => y.Name == "ЭтоЗаявка").Value == "true"
				)
			).ToList();

			foreach (x1cObj planningPositionObj in actualPlanningPositionObj)
			{
				string pervDoc = planningPositionObj.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
				int countOfObjWithPervDoc = actualPlanningPositionObj.Count(d => d.Elements.Find(x => x.Name == "ПервичныйДокумент").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value == pervDoc);
				if (countOfObjWithPervDoc != 1)
				{
					if (planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения") == null)
					{
						continue;
					}

					if (string.IsNullOrWhiteSpace(planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения").Value))
					{
						continue;
					}

					if (Convert.ToInt32(planningPositionObj.Elements.Find(x => x.Name == "НомерИзменения").Value) != countOfObjWithPervDoc - 1)
					{
						continue;
					}
				}

				// The current year is the fallback when the document carries no start year.
				int year = DateTime.Now.Year;
				if (planningPositionObj.Elements.Find(x => x.Name == "ГодНач") != null)
				{
					year = Convert.ToInt32(planningPositionObj.Elements.Find(x => x.Name == "ГодНач").Value);
				}

				foreach (var tablePart in planningPositionObj.TablePart.Where(x => x.Name == "Продукция"))
				{
					var guidLine = tablePart.Records.Find(x => x.Name == "ГУИДЛот").Value;
					var kbkGuid = string.IsNullOrEmpty(tablePart.Records.Find(x => x.Name == "КБК")?.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}")?.Value) ? null : tablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
					if (!string.IsNullOrWhiteSpace(guidLine) && !string.IsNullOrWhiteSpace(kbkGuid))
					{
						var planQualifier = new PlanQualifier1c();

						planQualifier.Year = year;

						if (tablePart.Records.Find(x => x.Name == "КБК") != null)
						{
							if (tablePart.Records.First(x => x.Name == "КБК").Link.Props.Find(x => x.Name == "Код") != null)
							{
								planQualifier.Code = tablePart.Records.First(x => x.Name == "КБК").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						// A budget code not yet known to the server is registered against its
						// identifier before the second classifier code is appended to it.
						if (!string.IsNullOrWhiteSpace(planQualifier.Code) && string.IsNullOrEmpty(ServerProxyCommon.Instance.GetGuidKBK(planQualifier.Code)))
						{
							ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, planQualifier.Code);
						}

						if (tablePart.Records.Find(x => x.Name == "КОСГУ") != null)
						{
							if (tablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.Find(x => x.Name == "Код") != null)
							{
								// The second classifier code is appended directly, so the stored
								// code is the budget code followed by it with no separator.
								planQualifier.Code += tablePart.Records.First(x => x.Name == "КОСГУ").Link.Props.First(x => x.Name == "Код").Value;
							}
						}

						if (tablePart.Records.Find(x => x.Name == "Сумма") != null)
						{
							planQualifier.Summ = Convert.ToDecimal(string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Сумма").Value) ? "0" : tablePart.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
						}

						if (!planQualifiers.ContainsKey(guidLine))
						{
							planQualifiers.Add(guidLine, new Dictionary<string, PlanQualifier1c>());
						}

						if (!planQualifiers[guidLine].ContainsKey(kbkGuid))
						{
							planQualifiers[guidLine].Add(kbkGuid, planQualifier);
						}
						else
						{
							// Rows with the same lot and budget code identifier are summed, so a
							// budget line split across several rows yields one total.
							planQualifiers[guidLine][kbkGuid].Summ += planQualifier.Summ;
						}
					}
				}
			}
			return planQualifiers;
		}

		/// <summary>
		/// Imports contracts with their items, budget lines and execution records, links each to
		/// its source identifier and returns a count message, or null when the organisations check
		/// fails.
		/// </summary>
		public string Save1cDogovorXml(List<x1cObj> xmlObj)
		{
			string retVal = null;

			var impetingOrganisations = ImportOrganisationsObj(xmlObj);
			if (!PresenceOrganisationInCT(impetingOrganisations))
			{
				return retVal;
			}

			var dogovors = GetDogovorFrom1cXmlObj(xmlObj);
			var dogovorData = GetDogovorDataFrom1cXmlObj(xmlObj, ref dogovors);
			var dogovorExecution = GetDogovorExecutionFrom1cXmlObj(xmlObj);

			var executeGuids = new Dictionary<int, string>();

			foreach (var row in dogovors)
			{
				if (dogovorData.ContainsKey(row.Key))
				{
					dogovorData[row.Key].DogovorPos.ForEach(x => x.DogovorId = row.Value.Id);
					dogovorData[row.Key].DogovorQualifiers.ForEach(x => x.DogovorId = row.Value.Id);
					// The contract total is taken from the first budget line only.
					row.Value.Summ = dogovorData[row.Key].DogovorQualifiers[0].Summ;

					// The index map is rebuilt for each contract; the index of each new execution
					// record matches its position among the new records added below.
					executeGuids.Clear();
					int i = 0;
					foreach (var row1 in dogovorExecution)
					{
						// Execution keys have the form contract identifier, bar, execution
						// identifier; only records of this contract are attached here.
						if (row1.Key.Split('|')[0] == row.Key)
						{
							if (dogovorData[row.Key].DogovorExecution == null)
							{
								dogovorData[row.Key].DogovorExecution = new List<DogovorExecution>();
							}

							if (row1.Value.State != UnitState.Deleted)
							{
								dogovorData[row.Key].DogovorExecution.Add(row1.Value);
							}

							if (row1.Value.State == UnitState.New)
							{
								executeGuids.Add(i, row1.Key.Split('|')[1]);
								i += 1;
							}
						}
					}

					// Deleted execution records are appended after the others, so the positions
					// recorded for new records stay valid in the saved list.
					foreach (var row1 in dogovorExecution)
					{
						if (dogovorData[row.Key].DogovorExecution == null)
						{
							dogovorData[row.Key].DogovorExecution = new List<DogovorExecution>();
						}

						if (row1.Value.State == UnitState.Deleted)
						{
							dogovorData[row.Key].DogovorExecution.Add(row1.Value);
						}
					}

					int id = ServerProxyCommon.Instance.GetPlanPosForDogovor1c(dogovorData[row.Key], row.Value);
					if (id != -1)
					{
						row.Value.PlanPosId = id;
					}

					// For a contract already linked to a source identifier, the stored identifiers
					// are reused and the rows are marked changed so the save updates them instead
					// of inserting new ones.
					if (ServerProxyCommon.Instance.HasGuidDogovor(row.Key))
					{
						var dog = ServerProxyCommon.Instance.Get1cDogovor(ServerProxyCommon.Instance.GetDogovorIdByGuid(row.Key));
						dogovors[row.Key].Id = dog.Id;
						dogovors[row.Key].SetChanged();
						var oldDogData = ServerProxyCommon.Instance.GetDogovorData(ServerProxyCommon.Instance.GetDogovorIdByGuid(row.Key));
						if (oldDogData.DogovorPos.Count > 0)
						{
							// Only the first item and first budget line are matched to existing
							// rows; any further rows are saved as new.
							dogovorData[row.Key].DogovorPos[0].Id = oldDogData.DogovorPos[0].Id;
							dogovorData[row.Key].DogovorPos[0].DogovorId = oldDogData.DogovorPos[0].DogovorId;
							dogovorData[row.Key].DogovorPos[0].SetChanged();
						}
						if (oldDogData.DogovorQualifiers.Count > 0)
						{
							dogovorData[row.Key].DogovorQualifiers[0].Id = oldDogData.DogovorQualifiers[0].Id;
							dogovorData[row.Key].DogovorQualifiers[0].DogovorId = oldDogData.DogovorQualifiers[0].DogovorId;
							dogovorData[row.Key].DogovorQualifiers[0].SetChanged();
						}

						dogovorData[row.Key].DogovorExecution.ForEach(x => x.DogovorId = dog.Id);
					}

					if (row.Value.State != UnitState.Deleted)
					{
						var result = ServerProxyCommon.Instance.SaveDogovorData1c(dogovorData[row.Key], row.Value);
						// The link is added only once, after the first save gives the contract its
						// identifier.
						if (!ServerProxyCommon.Instance.HasGuidDogovor(row.Key))
						{
							ServerProxyCommon.Instance.AddDogovorCorrelation(row.Key, result.Dogovor.Id);
						}

						DogovorData newDogovorData = ServerProxyCommon.Instance.GetDogovorData(result.Dogovor.Id);

						// Each new execution record is linked to its source identifier by its
						// position in the reloaded contract data, which relies on the server
						// returning records in the order they were added.
						foreach (var guid in executeGuids)
						{
							ServerProxyCommon.Instance.AddExecuteDogovorCorrelation1c(guid.Value, newDogovorData.DogovorExecution[guid.Key].Id);
						}
					}
				}
			}
			// The count covers all parsed contracts, including those skipped because they had no
			// data.
			retVal = string.Format("Договоров импортровано: {0}", dogovors.Count());
			return retVal;
		}
    }
}
