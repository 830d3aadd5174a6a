using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages.Entities;
using Velvotra.Common;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        public Dictionary<string, DogovorData> GetDogovorDataFromRegistrationInf1cXmlObj(List<x1cObj> xmlObj)
        {
            var dogovorDatas = new Dictionary<string, DogovorData>();
            foreach (var rieVypObl in xmlObj.Where(x => (x.Type == "ДокументСсылка.РегистрацияОбязательствИСведенийПоДоговорам" && x.PravName == "РегистрацияОбязательствИСведенийПоДоговорам")))
            {
                var dogovorGuid = string.Empty;

                if (rieVypObl.Elements.Find(x => x.Name == "Договор") != null)
                {
                    if (rieVypObl.Elements.First(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                    {
                        dogovorGuid = rieVypObl.Elements.First(x => x.Name == "Договор").Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                    }
                }
                // Documents without a contract guid are skipped entirely.
                if (!string.IsNullOrWhiteSpace(dogovorGuid))
                {
                    var dogovorData = new DogovorData();
                    foreach (var tableSection in rieVypObl.TablePart.Where(x => x.Name == "РасшифровкаОбязательстваВнебюджет" || x.Name == "РасшифровкаОбязательстваБюджет"))
                    {
                        // Each table row becomes one position and one qualifier; the position is
                        // added even when none of its fields were found, keeping defaults.
                        DogovorPos pos = new DogovorPos(-1, -1, false);

                        // Ед. измерения
                        if (tableSection.Records.Find(x => x.Name == "ЕдиницаИзмерения") != null)
                        {
                            if (tableSection.Records.First(x => x.Name == "ЕдиницаИзмерения").Link.Props.Find(x => x.Name == "Код") != null)
                            {
                                pos.EnumCode = tableSection.Records.First(x => x.Name == "ЕдиницаИзмерения").Link.Props.First(x => x.Name == "Код").Value;
                            }
                        }
                        // Количество
                        if (tableSection.Records.Find(x => x.Name == "Количество") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(tableSection.Records.First(x => x.Name == "Количество").Value))
                            {
                                    // The '.' to ',' swap makes the value parse only under a
                                    // culture whose decimal separator is a comma;
                                    // Convert.ToDecimal uses the current culture, so elsewhere
                                    // "1.5" becomes "1,5" and fails or is read as a
                                    // group-separated number.
                                    pos.Quantity = Convert.ToDecimal(tableSection.Records.First(x => x.Name == "Количество").Value.Replace('.', ','));
                            }
                        }
                        // Сумма
                        if (tableSection.Records.Find(x => x.Name == "Сумма") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(tableSection.Records.First(x => x.Name == "Сумма").Value))
                            {
                                pos.Summ = Convert.ToDecimal(tableSection.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
                            }
                        }
                        // Максимальная цена
                        if (pos.Quantity != 0)
                        {
                            // Unit price is the sum divided by quantity, rounded to two places:
                            // 1000 for 3 units gives 333.33. With zero or absent quantity the
                            // whole sum is taken as the price, which avoids dividing by zero.
                            pos.MaxPrice = MathUtils.Round(pos.Summ / pos.Quantity, 2);
                        } else
                        {
                            pos.MaxPrice = pos.Summ;
                        }
                        // OKDR
                        pos.NodeCode = tableSection.Records.Find(x => x.Name == "ОКП") == null ? "" : tableSection.Records.First(x => x.Name == "ОКП").Value;
                        if (!string.IsNullOrWhiteSpace(pos.NodeCode))
                        {
                            pos.NodeId = ServerProxyCommon.Instance.GetOkpdNodeId1c(pos.NodeCode);
                        }
                        // Номенклатура - наименование
                        if (tableSection.Records.Find(x => x.Name == "Номенклатура") != null)
                        {
                            var nomNpp = tableSection.Records.First(x => x.Name == "Номенклатура").Link.Npp;
                            // The nomenclature item is resolved by its Npp among all exported
                            // objects; if it is not present the position keeps no name.
                            var nom = xmlObj.Find(x => x.Npp == nomNpp);
                            if (nom != null)
                            {
                                if (nom.Elements.Find(x => x.Name == "Наименование") != null)
                                {
                                    pos.NamePos = nom.Elements.First(x => x.Name == "Наименование").Value;
                                }
                            }
                        }

                        dogovorData.DogovorPos.Add(pos);
                        DogovorQualifier qualifier = new DogovorQualifier(-1);
                        // КПС
                        if (tableSection.Records.Find(x => x.Name == "КПС") != null)
                        {
                            // First throws here if the КПС link has no {УникальныйИдентификатор}
                            // property, unlike the guarded lookups around it.
                            var kpsGuid = tableSection.Records.First(x => x.Name == "КПС").Link.Props.First(y => y.Name == "{УникальныйИдентификатор}").Value;
                            
                            if (!string.IsNullOrWhiteSpace(kpsGuid)) //если КПС задан
                            {
                                if (tableSection.Records.First(x => x.Name == "КПС").Link.Props.Find(y => y.Name == "Код") != null)
                                {
                                    qualifier.Code = tableSection.Records.First(x => x.Name == "КПС").Link.Props.First(y => y.Name == "Код").Value;
                                }
                                // A correlation is added only when the code is set and the server
                                // returns no guid for it, so repeated imports of the same КПС code
                                // do not add it again.
                                if (!string.IsNullOrWhiteSpace(qualifier.Code) && string.IsNullOrWhiteSpace(ServerProxyCommon.Instance.GetGuidKBK(qualifier.Code))) //если корреляции по этому КПС нет
                                {
                                    ServerProxyCommon.Instance.AddKBKCorrelation(kpsGuid, qualifier.Code);
                                }
                            }
                        }
                        // КЭК
                        if (tableSection.Records.Find(x => x.Name == "КЭК") != null)
                        {
                            if (tableSection.Records.First(x => x.Name == "КЭК").Link.Props.Find(y => y.Name == "Код") != null)
                            {
                                // The КЭК code is appended to the КПС code, so the qualifier code
                                // is their concatenation; if no КПС code was found, the code is
                                // the КЭК code alone.
                                qualifier.Code += tableSection.Records.First(x => x.Name == "КЭК").Link.Props.First(y => y.Name == "Код").Value;
                            }
                        }

                        if (tableSection.Records.Find(x => x.Name == "Сумма") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(tableSection.Records.First(x => x.Name == "Сумма").Value))
                            {
                                qualifier.Summ = Convert.ToDecimal(tableSection.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
                            }
                        }

                        if (tableSection.Records.Find(x => x.Name == "ПериодПлана") != null)
                        {
                            if (tableSection.Records.First(x => x.Name == "ПериодПлана").Link.Props.Find(y => y.Name == "Наименование") != null)
                            {
                                // A period whose name yields no date leaves the qualifier year at
                                // its default, so such rows merge with each other under that
                                // default year.
                                var periodGod = GetDateFromPeriod(tableSection.Records.First(x => x.Name == "ПериодПлана").Link.Props.First(y => y.Name == "Наименование").Value)?.Year;
                                if (periodGod != null)
                                {
                                    qualifier.Year = (int)periodGod;
                                }
                            }
                        }
                        // Rows with the same combined code and year are merged into one qualifier
                        // by adding their sums, so two rows of 100 and 50 for the same code in the
                        // same year give one qualifier of 150.
                        var qualifierNew = dogovorData.DogovorQualifiers.Where(q => q.Code == qualifier.Code && q.Year == qualifier.Year).FirstOrDefault();
                        if (qualifierNew != null)
                        {
                            qualifierNew.Summ += qualifier.Summ;
                        } else
                        {
                            dogovorData.DogovorQualifiers.Add(qualifier);
                        }
                    }
                    // When several registration documents refer to the same contract, only the
                    // first one's data is kept; later ones are ignored.
                    if (!dogovorDatas.ContainsKey(dogovorGuid))
                    {
                        dogovorDatas.Add(dogovorGuid, dogovorData);
                    }
                }
            }
            return dogovorDatas;
        }

        public Dictionary<string, Dogovor> GetDogovorFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            var dogovors = new Dictionary<string, Dogovor>();
            foreach (var dog in xmlObj.Where(x => {
                if (((x.Type == "СправочникСсылка.Договоры" && x.PravName == "Договоры")) && (x.Elements.Find(y => y.Name == "ВидОбязательства") != null))
                {
                    if (x.Elements.First(y => y.Name == "ВидОбязательства").Value.ToLower().Contains("договор"))
                    {
                        // Contracts are kept only when their obligation kind contains "договор"
                        // and the deletion mark is absent or not "true", so marked contracts never
                        // reach the body below.
                        return x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || !x.Elements.First(y => y.Name == "ПометкаУдаления").Value.ToLower().Equals("true");
                    }
                }
                return false;
            })){
                // First throws if the contract link lacks a {УникальныйИдентификатор} property.
                var dogovorGuid = dog.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

                {
                    var contrAgentNpp = dog.Elements.First(x => x.Name == "Контрагент").Link.Npp;
                    // A contract with an empty counterparty reference is skipped and not added to
                    // the result.
                    if (!string.IsNullOrEmpty(contrAgentNpp))
                    {
                        // First throws if the referenced counterparty is not in the export; the
                        // organisation lookup below throws a NullReferenceException in the same
                        // case.
                        var contrAgent = xmlObj.First(x => x.Npp == contrAgentNpp);
                        int candidateId = GetCandidateFrom1cXmlObj(contrAgent);
                        var organisationNpp = dog.Elements.First(x => x.Name == "Учреждение").Link.Npp;
                        var organisation1cHref = xmlObj.Find(x => x.Npp == organisationNpp).Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;


                        var organisation1cId = ServerProxyCommon.Instance.GetOrganisation1c(organisation1cHref); 

                        Dogovor doc = new Dogovor();
                        // An existing entry for the same guid is updated in place rather than
                        // replaced, so later duplicates overwrite customer, candidate and any
                        // non-empty fields of the first.
                        if (!dogovors.ContainsKey(dogovorGuid))
                        {
                            doc = new Dogovor("NEW", "Новый");
                        }
                        else
                        {
                            doc = dogovors[dogovorGuid];
                        }
                        doc.CustomerId = organisation1cId;
                        doc.CandidateId = candidateId;

                        // Each of these elements must be present or First throws; empty values
                        // leave the previous field value unchanged.
                        var dtStr = dog.Elements.First(x => x.Name == "ДатаДоговора").Value;
                        if (!string.IsNullOrEmpty(dtStr))
                        {
                            doc.Date = convertDateFrom1c(dtStr);
                        }

                        var name = dog.Elements.First(x => x.Name == "Наименование").Value;
                        if (!string.IsNullOrEmpty(name))
                        {
                            doc.NamePos = name;
                        }

                        var number = dog.Elements.First(x => x.Name == "НомерДоговора").Value;
                        if (!string.IsNullOrEmpty(number))
                        {
                            doc.Numer = number;
                        }

                        var comment = dog.Elements.First(x => x.Name == "КраткоеСодержание").Value;
                        if (!string.IsNullOrEmpty(comment))
                        {
                            doc.Comment = comment;
                        }

                        var deletionMark = dog.Elements.Find(x => x.Name == "ПометкаУдаления");
                        // Since the filter above already drops contracts marked "true", this
                        // branch is not reached for them in the shown flow.
                        if (deletionMark != null && !string.IsNullOrWhiteSpace(deletionMark.Value)) //поле есть только у протухших
                        {
                            if (deletionMark.Value.ToLower() == "true")
                            {
                                doc.Status = "DELETED";
                                doc.StatusText = "Удален";
                            }    
                        }
                        
                        if (!dogovors.ContainsKey(dogovorGuid))
                        {
                            dogovors.Add(dogovorGuid, doc);
                        }  

                    }
                }
            }
            return dogovors;
        }
    }
}
