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
        /// Builds one tender entry per active purchase record, keyed by its unique identifier.
        /// Returns an empty dictionary when no record passes the filter.
        /// </summary>
        public Dictionary<string, Competition1c> GetCompetitionsFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, Competition1c> competitions = new Dictionary<string, Competition1c>();

            // A record is kept only if its type and name mark it as a purchase and none of the
            // three flags excludes it. A missing status, deletion mark or application flag counts
            // as "not excluded", so records without these elements still pass.
            var docEl = xmlObj.Where(
                  x => x.Type == "ДокументСсылка.Закупка" && x.PravName == "Закупка" &&
                  (x.Elements.Find(y => y.Name == "СтатусУточнения") == null || x.Elements.First(y => y.Name == "СтатусУточнения").Value != "Архивный") &&
                  (x.Elements.Find(y => y.Name == "ПометкаУдаления") == null || x.Elements.First(y => y.Name == "ПометкаУдаления").Value != "true") && 
                  (x.Elements.Find(y => y.Name == "ЭтоЗаявка") == null || x.Elements.First(y => y.Name == "ЭтоЗаявка").Value != "true")).ToList();

                    foreach (var item in docEl)

                    {
                        // Find returns null when the identifier property is absent, and reading
                        // Value then throws. The blank check below only covers a property that is
                        // present but empty.
                        string id =  item.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                        // Records with a blank identifier cannot be keyed, so they are dropped
                        // before any other work.
                        if (string.IsNullOrWhiteSpace(id))
                        {
                            continue;
                        }
                        Competition1c competition = new Competition1c { };
                        // The customer element is assumed to be present. Without it, Link is read
                        // from null and the whole import throws.
                        string organisationNpp = item.Elements.Find(x => x.Name == "Заказчик").Link.Npp;
                        // The customer is resolved by its sequence number within the same export.
                        // If no such object exists, CustomerId keeps its default.
                        x1cObj organisation = xmlObj.Find(x=>x.Npp == organisationNpp);
                        if(organisation!=null)
                        {
                            string organisationID = organisation.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                            // Maps the exported organisation identifier to a local customer
                            // through the server proxy.
                            competition.CustomerId = ServerProxyCommon.Instance.GetOrganisation1c(organisationID);
                        }
                        // The number comes from the link properties, not from Elements, unlike the
                        // other fields.
                        if (item.Link.Props.Find(x => x.Name == "Номер") != null)
                        {
                            competition.CompCode = item.Link.Props.First(x => x.Name == "Номер").Value;
                        }

                        if (item.Elements.Find(x => x.Name == "Наименование") != null)
                        {
                            competition.Name = item.Elements.First(x => x.Name == "Наименование").Value;
                        }

                        // Only the literal "true" sets the closed status. Any other value, or a
                        // missing element, leaves Status as it is.
                        if (item.Elements.Find(x => x.Name == "ЗакрытыеТорги") != null)
                        {
                            if (item.Elements.First(y => y.Name == "ЗакрытыеТорги").Value == "true")
                            {
                                competition.Status = "CLOSED";
                            }
                        }

                        if (item.Elements.Find(x => x.Name == "ТипДокумента") != null)
                        {
                            if(item.Elements.First(x=>x.Name == "ТипДокумента").Link.Props.Find(x=>x.Name == "Код")!=null)
                            {
                                // An unmapped type code becomes -1 rather than null.
                                competition.Type = GetCompType(item.Elements.First(x => x.Name == "ТипДокумента").Link.Props.First(x => x.Name == "Код").Value) ?? (-1);
                            }
                        }

                        
                            if (item.Elements.Find(x => x.Name == "ЭлектроннаяПлощадка") != null)
                            {
                                if (item.Elements.First(x => x.Name == "ЭлектроннаяПлощадка").Link.Props.Find(x => x.Name == "КодНаООС") != null)
                                {
                                    competition.TradePlatformCode = item.Elements.First(x => x.Name == "ЭлектроннаяПлощадка").Link.Props.First(x => x.Name == "КодНаООС").Value;
                                }
                            }
                        
                            // The notice number is copied as is, with no blank check, so an empty
                            // string can be stored.
                            if(item.Elements.Find(x => x.Name == "НомерИзвещения") != null)
                            {
                                competition.ReestrNumberOS = item.Elements.First(x => x.Name == "НомерИзвещения").Value;
                            }

                        // Each date field is converted only when its element exists and is not
                        // blank. Otherwise the property keeps its default value.
                        if (item.Elements.Find(x => x.Name == "ДатаПубликации") != null)
                        {
                            if(!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "ДатаПубликации").Value))
                            {
                                competition.DatePublic = convertDateFrom1c(item.Elements.First(x => x.Name == "ДатаПубликации").Value);
                            }
                        }

                        if (item.Elements.Find(x => x.Name == "КДДатаНачалаПредоставления") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "КДДатаНачалаПредоставления").Value))
                            {
                                competition.DocProvidingStartDate = convertDateFrom1c(item.Elements.First(x => x.Name == "КДДатаНачалаПредоставления").Value);
                            }
                        }

                        if (item.Elements.Find(x => x.Name == "КДДатаОкончанияПредоставления") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "КДДатаОкончанияПредоставления").Value))
                            {
                                competition.DocProvidingEndDate = convertDateFrom1c(item.Elements.First(x => x.Name == "КДДатаОкончанияПредоставления").Value);
                            }
                        }

                        if (item.Elements.Find(x => x.Name == "ИзменениеДатаДокумента") != null)
                        {
                            if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "ИзменениеДатаДокумента").Value))
                            {
                                competition.PublicationChangeDate = convertDateFrom1c(item.Elements.First(x => x.Name == "ИзменениеДатаДокумента").Value);
                            }
                        }

                        // Extra dates arrive as rows of the additional information table. Each row
                        // pairs a characteristic code with a value.
                        foreach (var table in item.TablePart.Where(x=>x.Name == "ДополнительнаяИнформация"))
                        {
                            if(table.Records.Find(x=>x.Name == "Характеристика")!=null)
                            {
                                if (table.Records.First(x => x.Name == "Характеристика").Link.Props.Find(x => x.Name == "Код") != null)
                                {
                                    // Codes that match no case are ignored. When several rows
                                    // share a code, the last one processed wins.
                                    switch (table.Records.First(x => x.Name == "Характеристика").Link.Props.First(x => x.Name == "Код").Value)
                                    {
                                        case "ДатаИВремяНачалаПодачиЗаявок":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.BiddingStartDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        case "ДатаИВремяОкончанПодачиЗаявок":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.BiddingEndDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        case "ДатаИВремяВскрытия":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.CoversOpeningDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        case "ДатаИВремяРассмотрения":
                                        // Both of these codes fill the same property. If a record
                                        // has both, the row met later overwrites the earlier one.
                                        case "ДатаИВремяПКО":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.OfferConsideringDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        case "ДатаИВремяПодведенияИтогов":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.FinishDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        case "ДатаИВремяПроведенияЗакупки":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.AuctionStartDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                        // This code maps to a different property from the one
                                        // filled by the codes above.
                                        case "ДатаИВремяРассмотрения2":
                                            {
                                                if (table.Records.Find(x => x.Name == "Значение") != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(table.Records.Find(x => x.Name == "Значение").Value))
                                                    {
                                                        competition.OfferEstimatingDate = convertDateFrom1c(table.Records.Find(x => x.Name == "Значение").Value);
                                                    }
                                                }
                                                break;
                                            }
                                    }
                                }
                            }
                        }

                        // A documentation delivery place is kept as a custom attribute, and only
                        // when it is non-blank.
                        if (item.Elements.Find(x => x.Name == "КДМестоПредоставления") != null)
                        { 
                            if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "КДМестоПредоставления").Value))
                            {
                                competition.Attributes.Add(new PlacingAttribute(new PlacingAttributeInfo() ));
                                // The new attribute is the last one in the list, so it is set
                                // through Last() right after being added. Adding anything in
                                // between would change which attribute gets the name.
                                competition.Attributes.Last().CustomName = "DocumentationDeliveryPlace";
                                competition.Attributes.Last().TextValue = item.Elements.First(x => x.Name == "КДМестоПредоставления").Value;
                            }
                        }

                    // The documentation providing order follows the same rule as the delivery
                    // place. When both are present, the delivery place attribute comes first.
                    if (item.Elements.Find(x => x.Name == "КДПорядокПредоставления") != null)
                    {
                        if (!string.IsNullOrWhiteSpace(item.Elements.First(x => x.Name == "КДПорядокПредоставления").Value))
                        {
                            competition.Attributes.Add(new PlacingAttribute(new PlacingAttributeInfo() ));
                            competition.Attributes.Last().CustomName = "DocumentationProvidingOrder";
                            competition.Attributes.Last().TextValue = item.Elements.First(x => x.Name == "КДПорядокПредоставления").Value;
                        }
                    }

                    // When an identifier repeats, the first entry is kept and later ones are built
                    // and then discarded.
                    if (!competitions.ContainsKey(id))
                        {
                            competitions.Add(id, competition);
                        }
                    }


            return competitions;
        }
    }
}
