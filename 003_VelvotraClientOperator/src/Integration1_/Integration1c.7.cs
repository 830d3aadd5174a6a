using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Common;
using System.Data;


namespace Velvotra.Client.Operator.Integration1с
{
	public partial class Integration1c
	{
		/// <summary>
		/// Imports contracts, then execution and termination records, from parsed export objects
		/// and returns a summary of counts; returns an empty string when the organisation check
		/// fails or nothing is counted.
		/// </summary>
		public string Save1cXmlContract(List<x1cObj> xmlObj)
		{
			string result = string.Empty;
			List<x1cObj> organisation = ImportOrganisationsObj(xmlObj);			
			if (!PresenceOrganisationInCT(organisation))
				return result;

			Dictionary<string, Contract> contractDict = new Dictionary<string, Contract>();
			Dictionary<string, ContractData> contractDataDict = new Dictionary<string, ContractData>();
			Dictionary<string, Dictionary<string, ContractPos>> contractPosDict = new Dictionary<string, Dictionary<string, ContractPos>>();
			Dictionary<string, Dictionary<string, ContractQualifier>> contractQualifierDict = new Dictionary<string, Dictionary<string, ContractQualifier>>();
			// Two export shapes are handled, a budget obligation document or a contract document.
			// If both are present, only the obligation branch runs, because it is checked first.
			if (xmlObj.Count(x => x.Type == "ДокументСсылка.ПринятоеБюджетноеОбязательство" && x.PravName == "ПринятоеБюджетноеОбязательство") > 0)
			{
				contractDict = GetContractFrom1cXmlObj(xmlObj);
                contractDataDict = GetContractDataFrom1cXmlObj(xmlObj);
			}
			else if (xmlObj.Count(x => x.Type == "ДокументСсылка.Контракт" && x.PravName == "Контракт") > 0)
			{
				contractDict = GetContractFrom1cContractXmlObj(xmlObj);
                contractPosDict = GetContractPosFrom1cContractXmlObj(xmlObj);
				contractQualifierDict = GetContractQualifierFrom1cContractXmlObj(xmlObj);
			}			
			foreach (var row in contractDict)
			{
				// Contracts whose identifier is not found on the server (id 0 or less) are
				// skipped, yet they still count in the summary below, since that uses
				// contractDict.Count().
				int contractId = ServerProxyCommon.Instance.GetContractIdByGuid(row.Key);
				if (contractId > 0)
				{
					row.Value.Id = contractId;
					row.Value.SetChanged();
					if (!contractDataDict.ContainsKey(row.Key))
						contractDataDict.Add(row.Key, new ContractData());
					if (contractPosDict.ContainsKey(row.Key))
					{
						foreach (var contractPos in contractPosDict[row.Key])
						{
							if (contractDataDict[row.Key].ContractPos == null)
								contractDataDict[row.Key].ContractPos = new List<ContractPos>();
							contractPos.Value.ContractId = contractId;
							int contractPosId = ServerProxyCommon.Instance.GetContractPosIdByGuid(contractPos.Key);
							// Only a negative id means the position is unknown. It is then created
							// at once so that it has an id before the contract data is saved.
							if (contractPosId < 0)
							{
								contractPosId = ServerProxyCommon.Instance.SaveContractPos1c(contractPos.Key, contractPos.Value);
							}
							contractPos.Value.Id = contractPosId;
							contractPos.Value.SetChanged();
							contractDataDict[row.Key].ContractPos.Add(contractPos.Value);
						}
					}
					if (contractQualifierDict.ContainsKey(row.Key))
					{
						foreach (var contractQualifier in contractQualifierDict[row.Key])
						{
							if (contractDataDict[row.Key].ContractQualifiers == null)
								contractDataDict[row.Key].ContractQualifiers = new List<ContractQualifier>();
							contractQualifier.Value.ContractsId = contractId;
							int contractQualifierId = ServerProxyCommon.Instance.GetContractQualifierIdByGuid(contractQualifier.Key);
							if (contractQualifierId < 0)
							{
								contractQualifierId = ServerProxyCommon.Instance.SaveContractQualifier1c(contractQualifier.Key, contractQualifier.Value);
							}
							contractQualifier.Value.Id = contractQualifierId;
							contractQualifier.Value.SetChanged();
							contractDataDict[row.Key].ContractQualifiers.Add(contractQualifier.Value);
						}
					}
					// Re-stamps every position and qualifier with the contract id, covering
					// entries that existed in contractDataDict before this loop ran. This throws
					// if either list is still null, which happens when a contract has no positions
					// or no qualifiers in the import.
					contractDataDict[row.Key].ContractPos.ForEach(x => x.ContractId = row.Value.Id.Value);
					contractDataDict[row.Key].ContractQualifiers.ForEach(x => x.ContractsId = row.Value.Id.Value);
					var contractDataFromDB = ServerProxyCommon.Instance.GetContractData(row.Value);
					// Any position stored on the server but absent from the import is marked
					// deleted and sent back, so after saving, the contract holds exactly the
					// imported positions.
					foreach (var pos in contractDataFromDB.ContractPos)
					{
						// Matching is by Id, so imported positions must already carry their server
						// ids, which the lookup-or-create step above gives them.
						if (contractDataDict[row.Key].ContractPos.Count(p => p.Id == pos.Id) == 0)
						{
							pos.Delete();
							contractDataDict[row.Key].ContractPos.Add(pos);
						}
					}
					foreach (var qualifier in contractDataFromDB.ContractQualifiers)
					{
						if (contractDataDict[row.Key].ContractQualifiers.Count(q => q.Id == qualifier.Id) == 0)
						{
							qualifier.Delete();
							contractDataDict[row.Key].ContractQualifiers.Add(qualifier);
						}
					}
					contractDataDict[row.Key].Contract = row.Value;
					ServerProxyCommon.Instance.SaveContractData(contractDataDict[row.Key]);
				}
			}
			if (contractDict.Count() > 0)
			{
				result = string.Format("Контрактов импортировано: {0}", contractDict.Count());
			}

			Dictionary<string, ContractsExecution> contractsExecutionDict = new Dictionary<string, ContractsExecution>();
			List<ContractsClose> contractsCloseList = new List<ContractsClose>();
			// Termination records are read only when the export contains execution documents. The
			// summary counts only rows that resolved to a contract id above 0.
			if (xmlObj.Count(x => x.Type == "ДокументСсылка.СведенияОбИсполненииКонтракта" && x.PravName == "СведенияОбИсполненииКонтракта") > 0)
            {
				contractsExecutionDict = GetContractsExecutionFrom1cXmlObj(xmlObj);
				foreach (var row in contractsExecutionDict)
				{
					ServerProxyCommon.Instance.SaveContractsExecution1c(row.Key, row.Value);
				}

				contractsCloseList = GetContractsCloseFrom1cXmlObj(xmlObj);
				foreach (var row in contractsCloseList)
				{
					ServerProxyCommon.Instance.SaveContractsClose1c(row);
				}				
			}
			if (contractsExecutionDict.Count(e => e.Value.ContractsId > 0) > 0)
			{
				if (!string.IsNullOrWhiteSpace(result))				
					result += "\r\n";				
				result += string.Format("Исполнение контрактов импортировано: {0}", contractsExecutionDict.Count(e => e.Value.ContractsId > 0));
			}
			if (contractsCloseList.Count(c => c.ContractsId > 0) > 0)
			{
				if (!string.IsNullOrWhiteSpace(result))
					result += "\r\n";
				result += string.Format("Расторжение контрактов импортировано: {0}", contractsCloseList.Count(c => c.ContractsId > 0));
			}
			return result;
		}

		/// <summary>
		/// Builds execution rows keyed by the row identifier, only from documents whose information
		/// type contains "исполнение". Rows from documents that match no contract are dropped.
		/// </summary>
		public Dictionary<string, ContractsExecution> GetContractsExecutionFrom1cXmlObj(List<x1cObj> xmlObj)
		{
			Dictionary<string, ContractsExecution> result = new Dictionary<string, ContractsExecution>();

			foreach (var item in xmlObj.Where(x => x.Type == "ДокументСсылка.СведенияОбИсполненииКонтракта" && x.PravName == "СведенияОбИсполненииКонтракта" && x.Elements.Find(y => y.Name == "ТипСведений") != null && x.Elements.First(y => y.Name == "ТипСведений").Value.ToLower().Trim().Contains("исполнение")))
            {
				int contractsId = -1;

				if (item.Elements.Find(x => x.Name == "РеестрКонтрактов") != null)
                {					
					if (item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "{УникальныйИдентификатор}") != null)
                    {
						string contractsReestrGUID = item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "{УникальныйИдентификатор}").Value;
						if (!string.IsNullOrWhiteSpace(contractsReestrGUID))
							contractsId = ServerProxyCommon.Instance.GetContractsReestrIdByGuid(contractsReestrGUID);
						// Lookup falls back in a fixed order: registry number on the public
						// procurement site, then number, then contract number, then tender notice
						// number. The first positive id wins, and later lookups run only while the
						// id is still 0 or less.
						if (contractsId < 0)
                        {
							if (contractsId <= 0)
								if (item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "НомерНаООС") != null)
									if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерНаООС").Value))
										contractsId = ServerProxyCommon.Instance.Get1cContractsIdByReestrNumber(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерНаООС").Value);
							if (contractsId <= 0)
								if (item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "Номер") != null)
									if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "Номер").Value))
										contractsId = ServerProxyCommon.Instance.Get1cContractsIdByReestrNumber(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "Номер").Value);
							if (contractsId <= 0)
								if (item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "НомерКонтракта") != null)
									if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерКонтракта").Value))
										contractsId = ServerProxyCommon.Instance.Get1cContractsIdByContractNumber(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерКонтракта").Value);
							if (contractsId <= 0)
								if (item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.Find(y => y.Name == "НомерИзвещенияОПроведенииТоргов") != null)
									if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерИзвещенияОПроведенииТоргов").Value))
										contractsId = ServerProxyCommon.Instance.Get1cContractsIdByNumIzv(item.Elements.First(x => x.Name == "РеестрКонтрактов").Link.Props.First(y => y.Name == "НомерИзвещенияОПроведенииТоргов").Value);
							// When a fallback lookup succeeds, the registry identifier is linked
							// to the contract so that later imports resolve it directly by
							// identifier.
							if (contractsId > 0 && !string.IsNullOrWhiteSpace(contractsReestrGUID))
                            {
								ServerProxyCommon.Instance.AddContractsReestrCorrelation(contractsReestrGUID, contractsId);
							}
						}
                    }
                }
				if (contractsId > 0)
                {
					string contractsExecutionGUID = item.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
					// The document identifier is correlated with the contract only once; an
					// existing correlation is left unchanged.
					if (!string.IsNullOrWhiteSpace(contractsExecutionGUID))
						if (ServerProxyCommon.Instance.GetContractsExecutionAndCloseIdByGuid(contractsExecutionGUID) < 0)
							ServerProxyCommon.Instance.AddContractsExecutionAndCloseCorrelation(contractsExecutionGUID, contractsId);

					foreach (var tablePart in item.TablePart.Where(x => x.Name == "Исполнение"))
                    {
						// Records without a ГУИД entry throw here. Blank identifiers skip the row,
						// because the identifier is the dictionary key.
						string GUID = tablePart.Records.First(x => x.Name == "ГУИД").Value;
						if (!string.IsNullOrWhiteSpace(GUID))
                        {
							ContractsExecution contractsExecution = new ContractsExecution(contractsId);							

							if (tablePart.Records.Find(x => x.Name == "ДатаОплаты") != null)
								if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ДатаОплаты").Value))
									contractsExecution.DateExecution = convertDateFrom1c(tablePart.Records.First(x => x.Name == "ДатаОплаты").Value);
							if (tablePart.Records.Find(x => x.Name == "ДИДата") != null)
								if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "ДИДата").Value))
									contractsExecution.ExecutionDocumentDate = convertDateFrom1c(tablePart.Records.First(x => x.Name == "ДИДата").Value);
							if (tablePart.Records.Find(x => x.Name == "ДИНомер") != null)
								contractsExecution.ExecutionDocumentNumber = tablePart.Records.First(x => x.Name == "ДИНомер").Value;
							if (tablePart.Records.Find(x => x.Name == "ДИНаименование") != null)
								contractsExecution.DocumentDetails = tablePart.Records.First(x => x.Name == "ДИНаименование").Value;
							if (tablePart.Records.Find(x => x.Name == "Оплачено") != null)
								if (!string.IsNullOrWhiteSpace(tablePart.Records.First(x => x.Name == "Оплачено").Value))
									contractsExecution.Summ = Convert.ToDecimal(tablePart.Records.First(x => x.Name == "Оплачено").Value.Replace('.', ','));
							// On a duplicate identifier the first row is kept and later rows are
							// ignored.
							if (!result.ContainsKey(GUID))
								result.Add(GUID, contractsExecution);
						}
					}
				}
            }
			return result;
		}
	}
}
