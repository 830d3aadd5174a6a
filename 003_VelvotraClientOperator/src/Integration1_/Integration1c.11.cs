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
        /// Returns lots keyed by tender GUID, then by lot GUID. Only the first lot seen for a pair
        /// is kept; later duplicates are silently dropped.
        /// </summary>
        public Dictionary<string, Dictionary<string, Lot1c>> GetLotsFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            var returnedLots = new Dictionary<string, Dictionary<string, Lot1c>>();
            // A purchase document is kept unless it has status "Архивный", a deletion mark of
            // "true" or a request flag of "true"; a missing element never excludes it.
            var lotElements = xmlObj.Where(x => x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка" && (x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") && (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true") && (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.First(y => y.Name == "ЭтоЗаявка").Value != "true")).ToList();
            foreach (var lotElement in lotElements)
            {
                // The tender GUID is read once per document. If the property is absent, Find
                // returns null and reading Value throws.
                var tenderGuid = lotElement.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;

                var lotParts = lotElement.TablePart.Where(x => x.Name == "Лоты");
                foreach (var lotPart in lotParts)
                {
                    // A lot row without a "ГУИД" record throws here rather than being skipped;
                    // only present but blank values reach the skip below.
                    var lotGuid = lotPart.Records.Find(x => x.Name == "ГУИД").Value;

                    // Rows with a blank lot or tender GUID are skipped because they could not be
                    // placed in the result dictionaries.
                    if (string.IsNullOrWhiteSpace(lotGuid) || string.IsNullOrWhiteSpace(tenderGuid))
                    {
                        continue;
                    }

                    var lot = new Lot1c();

                    if (lotPart.Records.Find(x => x.Name == "Наименование") != null)
                    {
                        lot.Name = lotPart.Records.First(x => x.Name == "Наименование").Value;
                    }

                    if (lotPart.Records.Find(x => x.Name == "ЦенаЛота") != null)
                    {
                        // The decimal point is swapped for a comma before Convert.ToDecimal, which
                        // uses the current culture, so parsing assumes a culture with a comma
                        // separator. An empty or whitespace value becomes 0, and text that is not
                        // a number throws and stops the whole import.
                        lot.Summ = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "ЦенаЛота").Value) ? "0" : lotPart.Records.First(x => x.Name == "ЦенаЛота").Value.Replace('.', ','));
                    }

                    var organisationId = 0;
                    // A row without a "Заказчик" record throws here. If the referenced object is
                    // not in the same export, organisationId stays 0 and is still written into the
                    // guarantees.
                    var npp = lotPart.Records.Find(x => x.Name == "Заказчик").Link.Npp;
                    var organisation = xmlObj.Find(x => x.Npp == npp);
                    if (organisation != null)
                    {
                        var organisationGuid = organisation.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                        // This makes one server call per lot row, so large exports make many round
                        // trips.
                        organisationId = ServerProxyCommon.Instance.GetOrganisation1c(organisationGuid);
                    }

                    var guarantee = new Guarantee();

                    if (lotPart.Records.Find(x => x.Name == "СуммаОбеспечЗаявки") != null)
                    {
                        guarantee.Sum = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "СуммаОбеспечЗаявки").Value) ? "0" : lotPart.Records.First(x => x.Name == "СуммаОбеспечЗаявки").Value.Replace('.', ','));
                    }

                    if (lotPart.Records.Find(x => x.Name == "ПроцентОбеспечЗаявки") != null)
                    {
                        guarantee.Percent = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "ПроцентОбеспечЗаявки").Value) ? "0" : lotPart.Records.First(x => x.Name == "ПроцентОбеспечЗаявки").Value.Replace('.', ','));
                    }

                    if (lotPart.Records.Find(x => x.Name == "ЛицевойСчетОбеспечЗаявки") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "ЛицевойСчетОбеспечЗаявки").Value))
                        {
                            guarantee.PersonalAccount = lotPart.Records.First(x => x.Name == "ЛицевойСчетОбеспечЗаявки").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "РасчетныйСчетОбеспечЗаявки") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "РасчетныйСчетОбеспечЗаявки").Value))
                        {
                            guarantee.CurrentAccount = lotPart.Records.First(x => x.Name == "РасчетныйСчетОбеспечЗаявки").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "РеквизитыСчетаЗаявки") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "РеквизитыСчетаЗаявки").Value))
                        {
                            guarantee.BankName = lotPart.Records.First(x => x.Name == "РеквизитыСчетаЗаявки").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "БИКОбеспечЗаявки") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "БИКОбеспечЗаявки").Value))
                        {
                            guarantee.BIK = lotPart.Records.First(x => x.Name == "БИКОбеспечЗаявки").Value;
                        }
                    }

                    // An application security entry is added only for a positive sum. A percent or
                    // account details alone, with a zero or missing sum, are discarded.
                    if (guarantee.Sum.HasValue && guarantee.Sum.Value > 0)
                    {
                        // Add, then Last(), works only because nothing else appends to Guarantees
                        // between these lines.
                        lot.Guarantees.Add(new LotGuarantee());
                        lot.Guarantees.Last().GuaranteeType = GuaranteeTypes.ApplicationSecurity;
                        lot.Guarantees.Last().CustomerId = organisationId;
                        lot.Guarantees.Last().Guarantee = guarantee;
                    }

                    var supplierGuarantee = new Guarantee();

                    if (lotPart.Records.Find(x => x.Name == "СуммаОбеспечКонтракта") != null)
                    {
                        supplierGuarantee.Sum = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "СуммаОбеспечКонтракта").Value) ? "0" : lotPart.Records.First(x => x.Name == "СуммаОбеспечКонтракта").Value.Replace('.', ','));
                    }

                    if (lotPart.Records.Find(x => x.Name == "ПроцентОбеспечКонтракта") != null)
                    {
                        supplierGuarantee.Percent = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "ПроцентОбеспечКонтракта").Value) ? "0" : lotPart.Records.First(x => x.Name == "ПроцентОбеспечКонтракта").Value.Replace('.', ','));
                    }

                    if (lotPart.Records.Find(x => x.Name == "ЛицевойСчетОбеспечКонтракта") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "ЛицевойСчетОбеспечКонтракта").Value))
                        {
                            supplierGuarantee.PersonalAccount = lotPart.Records.First(x => x.Name == "ЛицевойСчетОбеспечКонтракта").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "РасчетныйСчетОбеспечКонтракта") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "РасчетныйСчетОбеспечКонтракта").Value))
                        {
                            supplierGuarantee.CurrentAccount = lotPart.Records.First(x => x.Name == "РасчетныйСчетОбеспечКонтракта").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "РеквизитыСчетаКонтракта") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "РеквизитыСчетаКонтракта").Value))
                        {
                            supplierGuarantee.BankName = lotPart.Records.First(x => x.Name == "РеквизитыСчетаКонтракта").Value;
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "БИКОбеспечКонтракта") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "БИКОбеспечКонтракта").Value))
                        {
                            supplierGuarantee.BIK = lotPart.Records.First(x => x.Name == "БИКОбеспечКонтракта").Value;
                        }
                    }

                    // This follows the same rule as the application security: the contract
                    // security is attached only when its sum is above 0. Both entries share the
                    // same customer id.
                    if (supplierGuarantee.Sum.HasValue && supplierGuarantee.Sum.Value > 0)
                    {
                        lot.Guarantees.Add(new LotGuarantee());
                        lot.Guarantees.Last().GuaranteeType = GuaranteeTypes.ContractSecurity;
                        lot.Guarantees.Last().CustomerId = organisationId;
                        lot.Guarantees.Last().Guarantee = supplierGuarantee;
                    }

                    // The outer entry is created on first use so lots from one tender collect
                    // under a single key.
                    if (!returnedLots.ContainsKey(tenderGuid))
                    {
                        returnedLots.Add(tenderGuid, new Dictionary<string, Lot1c>());
                    }

                    if (!returnedLots[tenderGuid].ContainsKey(lotGuid))
                    {
                        returnedLots[tenderGuid].Add(lotGuid, lot);
                    }
                }
            }

            return returnedLots;
        }

        /// <summary>
        /// Returns positions keyed by lot GUID, then by position GUID, from the "Предметы" table
        /// parts. Tender GUIDs are not used here, so matching lot GUIDs in different tenders merge
        /// into one inner dictionary, and the first position with a given GUID wins.
        /// </summary>
        public Dictionary<string, Dictionary<string, LotPosition>> GetLotPositionsFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            var returnedLots = new Dictionary<string, Dictionary<string, LotPosition>>();
            // This is the same document filter as in GetLotsFrom1cXmlObj. Keep the two in step so
            // that positions are only read for lots that are also returned.
            var lotElements = xmlObj.Where(x => x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка" && (x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") && (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true") && (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.First(y => y.Name == "ЭтоЗаявка").Value != "true")).ToList();

            foreach (var lotElement in lotElements)
            {
                var lotParts = lotElement.TablePart.Where(x => x.Name == "Предметы");
                foreach (var lotPart in lotParts)
                {
                    // A missing "ГУИДЛот" or "ГУИД" record throws instead of skipping the row.
                    var lotGuid = lotPart.Records.Find(x => x.Name == "ГУИДЛот").Value;
                    var positionGuid = lotPart.Records.Find(x => x.Name == "ГУИД").Value;

                    if (string.IsNullOrWhiteSpace(lotGuid) || string.IsNullOrWhiteSpace(positionGuid))
                    {
                        continue;
                    }

                    var lotPosition = new LotPosition();

                    var npp = lotPart.Records.Find(x => x.Name == "Заказчик").Link.Npp;
                    var organisation = xmlObj.Find(x => x.Npp == npp);
                    if (organisation != null)
                    {
                        var organisationGuid = organisation.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                        // If the customer object is not in the export, RecipientId keeps its
                        // default value.
                        lotPosition.RecipientId = ServerProxyCommon.Instance.GetOrganisation1c(organisationGuid);
                    }

                    if (lotPart.Records.Find(x => x.Name == "Количество") != null)
                    {
                        // Quantity, price and sum are parsed separately. Sum is taken as exported
                        // and never computed as quantity times price, so for example 3 × 10,5 does
                        // not have to equal the stored sum.
                        lotPosition.Quantity = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "Количество").Value) ? "0" : lotPart.Records.First(x => x.Name == "Количество").Value.Replace('.', ','));
                    }

                    if (lotPart.Records.Find(x => x.Name == "Цена") != null)
                    {
                        lotPosition.Price = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "Цена").Value) ? "0" : lotPart.Records.First(x => x.Name == "Цена").Value.Replace('.', ','));
                    }

                    if (lotPart.Records.Find(x => x.Name == "Сумма") != null)
                    {
                        lotPosition.Sum = Convert.ToDecimal(string.IsNullOrWhiteSpace(lotPart.Records.First(x => x.Name == "Сумма").Value) ? "0" : lotPart.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
                    }

                    if (lotPart.Records.Find(x => x.Name == "Продукция") != null)
                    {
                        // The product name comes from another object in the same export, looked up
                        // by Npp. If that object is absent, Name stays unset.
                        var posNpp = lotPart.Records.Find(x => x.Name == "Продукция").Link.Npp;
                        var position = xmlObj.Find(x => x.Npp == posNpp);
                        if (position != null)
                        {
                            if (position.Elements.Find(x => x.Name == "Наименование") != null)
                            {
                                lotPosition.Name = position.Elements.First(x => x.Name == "Наименование").Value;
                            }
                        }
                    }

                    if (lotPart.Records.Find(x => x.Name == "ОКЕИ") != null)
                    {
                        if (lotPart.Records.First(x => x.Name == "ОКЕИ").Link.Props.Find(x => x.Name == "Код") != null)
                        {
                            // The unit code is stored as a position property with id 1 and empty
                            // name fields. It is added only when the unit link carries a "Код"
                            // property.
                            lotPosition.Properties.Add(new PositionProperty(1, string.Empty, string.Empty, lotPart.Records.First(x => x.Name == "ОКЕИ").Link.Props.First(x => x.Name == "Код").Value));
                        }
                    }

                    // Positions are grouped under their lot GUID so they can be matched to lots
                    // produced by GetLotsFrom1cXmlObj.
                    if (!returnedLots.ContainsKey(lotGuid))
                    {
                        returnedLots.Add(lotGuid, new Dictionary<string, LotPosition>());
                    }

                    if (!returnedLots[lotGuid].ContainsKey(positionGuid))
                    {
                        returnedLots[lotGuid].Add(positionGuid, lotPosition);
                    }
                }
            }

            return returnedLots;
        }
    }
}
