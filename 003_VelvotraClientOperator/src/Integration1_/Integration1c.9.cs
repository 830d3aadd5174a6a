using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.Integration1с
{
	public partial class Integration1c
	{

		/// <summary>
		/// Загрузка данных из выгруженного из 1С объекта
		/// </summary>
		/// <param name="xmlObj">Объекты</param>
		/// <returns>Словарь ключ "Guid_договора"|"Guid", 
		/// значение - информация об уже введенных расходах</returns>
		public System.Collections.Generic.Dictionary<string, DogovorExecution> 
			GetDogovorExecutionFrom1cXmlObj(System.Collections.Generic.List<x1cObj> xmlObj)
		{
			Dictionary<string, DogovorExecution> res = new System.Collections.Generic.Dictionary<string, DogovorExecution>();

			//Поиск введенных расходов в 1С
			if (xmlObj.Count(x => x.Type == "ДокументСсылка.КассовоеВыбытие" &&
								 x.PravName == "КассовоеВыбытие") > 0)
			{

				foreach (x1cObj obj in xmlObj.Where(x => x.Type == "ДокументСсылка.КассовоеВыбытие" &&
														 x.PravName == "КассовоеВыбытие"))
				{
					// идентификатор записи 1С
					string Guid = obj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value; 
					string DogovorUid = string.Empty;
					if (obj.Link.Props.Find(x => x.Name == "Договор") != null)
						if (obj.Link.Props.First(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
							DogovorUid = obj.Link.Props.First(x => x.Name == "Договор").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

					if (!string.IsNullOrWhiteSpace(DogovorUid))
					{
						// Id -1 marks a record not yet on the server; it stays -1 unless a
						// correlation is found below.
						DogovorExecution tempDogovorExecution = new DogovorExecution(-1); 
						string dateExecution = obj.Link.Props.First(x => x.Name == "Дата").Value;
						if (!string.IsNullOrEmpty(dateExecution))
						{
							// Parsed with the current culture, while the request block below uses
							// convertDateFrom1c for the same kind of value.
							tempDogovorExecution.DateExecution = Convert.ToDateTime(dateExecution);
						}
						string Summ = obj.Link.Props.First(x => x.Name == "СуммаДокументаВВалюте").Value;
						if (!string.IsNullOrEmpty(Summ))
						{
							// Parsed with the current culture as is; the request block swaps '.'
							// for ',' first, so the two blocks expect different separators.
							tempDogovorExecution.Summ = Convert.ToDecimal(Summ);
						}
						// Unlike the request block this chain assumes the table part and both
						// records exist; First throws, and Find yielding null throws on Value.
						string КБК = obj.TablePart.Find(x => x.Name == "РасшифровкаПлатежа")
							.Records.First(x => x.Name == "КБКНазначениеПлатежа")
							.Link.Props.Find(x => x.Name == "Наименование").Value;
						string КОСГУ = obj.TablePart.Find(x => x.Name == "РасшифровкаПлатежа")
							.Records.First(x => x.Name == "КОСГУНазначениеПлатежа")
							.Link.Props.Find(x => x.Name == "Код").Value;
						if (!string.IsNullOrEmpty(КБК) && !string.IsNullOrEmpty(КОСГУ))
						{
							// Code is KBK name followed by KOSGU code with no separator, set only
							// when both are present.
							tempDogovorExecution.QualifierCode = КБК + КОСГУ;
						}

						// Correlation lookup hits the server twice per document; any id above -1,
						// including 0, counts as an existing record here, unlike the later check.
						if (ServerProxyCommon.Instance.Get1cExecDogovorIdByGuid(Guid) > -1) //Если уже есть корреляция
						{ //Изменение записи
							tempDogovorExecution.Id = ServerProxyCommon.Instance.Get1cExecDogovorIdByGuid(Guid);
							// Find returns null when "ПометкаУдаления" is absent, so reading Value
							// then throws; every exported document must carry this element.
							if (obj.Elements.Find(x => x.Name == "ПометкаУдаления").Value == "true")
							{ //Удаление
								// The correlation is dropped right after marking for deletion, so
								// a later import of the same Guid is no longer found and is
								// ignored if still marked deleted.
								tempDogovorExecution.Delete();
								ServerProxyCommon.Instance.RemoveExecuteDogovorCorrelation1c(Guid); //Удаление корреляции
							}
							else
								tempDogovorExecution.SetChanged();
						}
						else if (obj.Elements.Find(x => x.Name == "ПометкаУдаления").Value == "true")
							tempDogovorExecution.SetUnchanged(); //Игнорируем удаленные
						// Key is "contract uid|record uid"; Dictionary.Add throws if the same key
						// comes twice, which happens when the export holds a document more than
						// once.
						res.Add(DogovorUid+"|" + Guid, tempDogovorExecution);
					}
				}
			}

			//Наполнение сведений о расходах по реестрам
			if (xmlObj.Count(x => x.Type == "ДокументСсылка.ЗаявкаНаКассовыйРасход" &&
								 x.PravName == "ЗаявкаНаКассовыйРасход") > 0)
			{

				// Requests explicitly marked unpaid ("false") are skipped; a missing flag or any
				// other value counts as paid.
				foreach (x1cObj obj in xmlObj.Where(x => x.Type == "ДокументСсылка.ЗаявкаНаКассовыйРасход" &&
														 x.PravName == "ЗаявкаНаКассовыйРасход" &&
														 (x.Elements.Find(y => y.Name == "Оплачено") == null ||
														 x.Elements.First(y => y.Name == "Оплачено").Value != "false")))
				{
					if (obj.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
					{
						if (!string.IsNullOrWhiteSpace(obj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value))
						{ //Уникальный идентификатор в 1С
							string Guid = obj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
							string DogovorUid = string.Empty;
							if (obj.Elements.Find(x => x.Name == "Договор") != null)
								if (obj.Elements.First(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
									DogovorUid = obj.Elements.First(x => x.Name == "Договор").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

							if (!string.IsNullOrWhiteSpace(DogovorUid))
							{
								DogovorExecution tempDogovorExecution = new DogovorExecution(-1);
								// The confirming document date wins; the document's own date is
								// used only when that element is absent, not when it is empty.
								if (obj.Elements.Find(x => x.Name == "ДатаПодтверждающегоДокумента") != null)
								{
									string dateExecution = obj.Elements.First(x => x.Name == "ДатаПодтверждающегоДокумента").Value;
									if (!string.IsNullOrWhiteSpace(dateExecution))
									{
										tempDogovorExecution.DateExecution = convertDateFrom1c(dateExecution);
									}
								}
								else
								if (obj.Link.Props.Find(x => x.Name == "Дата") != null)
								{
									string dateExecution = obj.Link.Props.First(x => x.Name == "Дата").Value;
									if (!string.IsNullOrWhiteSpace(dateExecution))
									{
										tempDogovorExecution.DateExecution = convertDateFrom1c(dateExecution);
									}
								}

								if (obj.Elements.Find(x => x.Name == "СуммаДокумента") != null)
								{
									string Summ = obj.Elements.First(x => x.Name == "СуммаДокумента").Value;
									if (!string.IsNullOrWhiteSpace(Summ))
									{
										// '.' is turned into ',' before parsing, so the result
										// depends on the current culture using a comma as decimal
										// separator.
										tempDogovorExecution.Summ = Convert.ToDecimal(Summ.Replace('.', ','));
									}
								}

								if (obj.TablePart.Find(x => x.Name == "РасшифровкаПлатежа") != null)
								{
									if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.Count() > 0)
									{
										if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.Find(y => y.Name == "КБКНазначениеПлатежа") != null)
										{
											// KBK name is preferred, its code is the fallback;
											// KOSGU code is then appended, so with no KBK the code
											// is just the KOSGU code.
											if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.First(x => x.Name == "КБКНазначениеПлатежа")
																										   .Link.Props.Find(x => x.Name == "Наименование") != null)
												tempDogovorExecution.QualifierCode =
													obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа")
																 .Records.First(x => x.Name == "КБКНазначениеПлатежа")
																 .Link.Props.First(x => x.Name == "Наименование").Value;
											else if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.First(x => x.Name == "КБКНазначениеПлатежа")
																										   .Link.Props.Find(x => x.Name == "Код") != null)
												tempDogovorExecution.QualifierCode =
													obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа")
																 .Records.First(x => x.Name == "КБКНазначениеПлатежа")
																 .Link.Props.First(x => x.Name == "Код").Value;
										}
										if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.Find(y => y.Name == "КОСГУНазначениеПлатежа") != null)
										{
											if (obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа").Records.First(x => x.Name == "КОСГУНазначениеПлатежа")
																										   .Link.Props.Find(x => x.Name == "Код") != null)
												tempDogovorExecution.QualifierCode +=
													obj.TablePart.First(x => x.Name == "РасшифровкаПлатежа")
																 .Records.First(x => x.Name == "КОСГУНазначениеПлатежа")
																 .Link.Props.First(x => x.Name == "Код").Value;
										}
									}
								} 

								if(obj.TablePart.Find(x=>x.Name == "РеквизитыДокументаОснования") != null)
								{
									if (obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования").Records.Count() > 0)
									{
										if(obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования").Records.Find(y => y.Name == "ДокументОснованиеВид") != null)
										{
											// Ground builds like "kind №number от date"; parts
											// missing from the export are left out and Trim
											// removes the leading space that follows.
											tempDogovorExecution.Ground = obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования")
																			   .Records.First(x => x.Name == "ДокументОснованиеВид")
																			   .Value;
										}
										if(obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования").Records.Find(y => y.Name == "ДокументОснованиеНомер") != null)
										{
											tempDogovorExecution.Ground += string.Format(" №{0}", obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования")
																			   .Records.First(x => x.Name == "ДокументОснованиеНомер")
																			   .Value);
										}
										if(obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования").Records.Find(y => y.Name == "ДокументОснованиеДата") != null)
										{
											string dateExecution = obj.TablePart.First(x => x.Name == "РеквизитыДокументаОснования")
																			   .Records.First(x => x.Name == "ДокументОснованиеДата")
																			   .Value;
											if(!string.IsNullOrWhiteSpace(dateExecution))
												tempDogovorExecution.Ground += string.Format(" от {0}", convertDateFrom1c(dateExecution).ToString("d"));
										}
										// Trim assumes Ground is non-null here, which holds only
										// if at least one of the three records was found or the
										// type starts it non-null.
										tempDogovorExecution.Ground = tempDogovorExecution.Ground.Trim();
									}
								}

								int idEntity = ServerProxyCommon.Instance.Get1cExecDogovorIdByGuid(Guid);
								// Here only ids above 0 count as existing, so an id of 0 is
								// treated as new, unlike the cash disposal block.
								if (idEntity > 0) //Если уже есть корреляция
								{ //Изменение записи
									tempDogovorExecution.Id = idEntity;
									if (obj.Elements.Find(x => x.Name == "ПометкаУдаления").Value == "true")
									{ //Удаление
										tempDogovorExecution.Delete();
										ServerProxyCommon.Instance.RemoveExecuteDogovorCorrelation1c(Guid); //Удаление корреляции
									}
									else
										tempDogovorExecution.SetChanged();
								}
								else if (obj.Elements.Find(x => x.Name == "ПометкаУдаления").Value == "true")
									tempDogovorExecution.SetUnchanged(); //Игнорируем удаленные
								// Same key format as the first block; a request whose Guid was
								// already added as a cash disposal makes Add throw instead of
								// overwriting.
								res.Add(DogovorUid + "|" + Guid, tempDogovorExecution);
							}
						}
					}
				}
			}

			return res;
		}

        /// <summary>
        /// Загрузка данных из выгруженного из 1С объекта
        /// </summary>
        /// <param name="xmlObj">Объекты</param>
        /// <returns>Результат выполнения</returns>
        public string Save1cXmlCompetition(System.Collections.Generic.List<x1cObj> xmlObj)
        {
            string res = null;
            System.Collections.Generic.List<x1cObj> listOrganisationObj = ImportOrganisationsObj(xmlObj);
            // Nothing is imported and null is returned when the organisations from the export are
            // not present; callers must handle null.
            if (!PresenceOrganisationInCT(listOrganisationObj))
                return res;
            // All four dictionaries are keyed by 1C identifiers: competitions and lots by
            // competition key, positions and plans by lot key.
            var dictCompetitions = GetCompetitionsFrom1cXmlObj(xmlObj);
            var dictLots = GetLotsFrom1cXmlObj(xmlObj);
            var dictLotPositions = GetLotPositionsFrom1cXmlObj(xmlObj);
            var dictCompetitionPlacingPlans = GetCompetitionPlansFrom1cXmlObj(xmlObj);
            foreach (var curCompetition in dictCompetitions)
            {
                if (dictLots.ContainsKey(curCompetition.Key))
                {
                    foreach (var curLot in dictLots[curCompetition.Key])
                    {
                        if (dictLotPositions.ContainsKey(curLot.Key))
                        {
                            foreach (var curLotPosition in dictLotPositions[curLot.Key])
                            {
                                // Add throws on a duplicate key, so running the merge twice over
                                // the same lot objects fails.
                                curLot.Value.LotPositions.Add(curLotPosition.Key, curLotPosition.Value);
                            }
                        }
                        if (dictCompetitionPlacingPlans.ContainsKey(curLot.Key))
                        {
                            foreach (var curLotPlacingPlan in dictCompetitionPlacingPlans[curLot.Key])
                            {
                                curLot.Value.LotPlacingPlan.Add(curLotPlacingPlan.Key, curLotPlacingPlan.Value);
                            }
                        }
                    }
                }
                // Each competition is saved separately; a competition without lots is still sent
                // with an empty lot dictionary.
                ServerProxyCommon.Instance.SaveCompetitionData1c(curCompetition.Key, curCompetition.Value,
                    dictLots.ContainsKey(curCompetition.Key) ? dictLots[curCompetition.Key] : new Dictionary<string, Lot1c>());
            }
            // Count reports every competition sent, not only those the server accepted.
            res = string.Format("Торгов импортировано: {0}", dictCompetitions.Count());
            return res;
        }
    }
}
