using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Client.Operator.Integration1с;
using Velvotra.Messages.Entities;
using Velvotra.Common;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        /// <summary>
        /// Builds contract positions grouped by contract identifier, then by position identifier.
        /// Nothing is saved to the server here.
        /// </summary>
        public Dictionary<string, Dictionary<string, ContractPos>> GetContractPosFrom1cContractXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, Dictionary<string, ContractPos>> retVal = new Dictionary<string, Dictionary<string,ContractPos>>();

            foreach (x1cObj liXmlElem in xmlObj.Where(x => x.Type == "ДокументСсылка.Контракт" && x.PravName == "Контракт"))
            {
                string liContrGuid = liXmlElem.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;

                if (!String.IsNullOrWhiteSpace(liContrGuid))
                {
                    // Each "Предметы" table part is one position of the contract.
                    foreach (x1cTablePart liTablePart in liXmlElem.TablePart.Where(x => x.Name == "Предметы"))
                    {
                        // First throws if a position has no "ГУИД" record; a blank value skips the
                        // position.
                        string liGuid = liTablePart.Records.First(x => x.Name == "ГУИД").Value;

                        if (!String.IsNullOrWhiteSpace(liGuid))
                        {
                            // -1 marks a position not yet stored.
                            ContractPos liContrPos = new ContractPos(-1);
                            
                            if (liTablePart.Records.Find(x => x.Name == "Количество") != null)
                            {
                                if (!String.IsNullOrWhiteSpace(liTablePart.Records.First(x => x.Name == "Количество").Value))
                                {
                                    // Dot is replaced by comma, so these decimals parse only under
                                    // a comma-separator culture.
                                    liContrPos.Quantity = Convert.ToDecimal(liTablePart.Records.First(x => x.Name == "Количество").Value.Replace('.', ','));
                                }
                            }

                            if (liTablePart.Records.Find(x => x.Name == "Сумма") != null)
                            {
                                if (!String.IsNullOrWhiteSpace(liTablePart.Records.First(x => x.Name == "Сумма").Value))
                                {
                                    liContrPos.Summ = Convert.ToDecimal(liTablePart.Records.First(x => x.Name == "Сумма").Value.Replace('.', ','));
                                }
                            }

                            if (liTablePart.Records.Find(x => x.Name == "Цена") != null)
                            {
                                if (!String.IsNullOrWhiteSpace(liTablePart.Records.First(x => x.Name == "Цена").Value))
                                {
                                    liContrPos.MaxPrice = Convert.ToDecimal(liTablePart.Records.First(x => x.Name == "Цена").Value.Replace('.', ','));
                                }
                            }

                            if (liTablePart.Records.Find(x => x.Name == "Продукция") != null)
                            {
                                if (liTablePart.Records.First(x => x.Name == "Продукция").Link.Props.Find(x => x.Name == "Наименование") != null)
                                {
                                    liContrPos.NamePos = liTablePart.Records.First(x => x.Name == "Продукция").Link.Props.First(x => x.Name == "Наименование").Value;
                                }
                            }

                            if (liTablePart.Records.Find(x => x.Name == "ОКЕИ") != null)
                            {
                                if (liTablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.Find(x => x.Name == "Код") != null)
                                {
                                    liContrPos.EnumCode = liTablePart.Records.First(x => x.Name == "ОКЕИ").Link.Props.First(x => x.Name == "Код").Value;
                                }
                            }

                            if (liTablePart.Records.Find(x => x.Name == "ОКДП") != null)
                            {
                                if (liTablePart.Records.First(x => x.Name == "ОКДП").Link.Props.Find(x => x.Name == "Код") != null)
                                {
                                    liContrPos.NodeCode = liTablePart.Records.First(x => x.Name == "ОКДП").Link.Props.First(x => x.Name == "Код").Value;
                                }
                            }

                            // The node id is looked up only when a classifier code was found.
                            if (!String.IsNullOrWhiteSpace(liContrPos.NodeCode))
                            {
                                liContrPos.NodeId = ServerProxyCommon.Instance.GetOkpdNodeId1c(liContrPos.NodeCode);
                            }

                            // A contract gets an entry only once it has at least one position with
                            // an identifier, so contracts without positions are absent from the
                            // result.
                            if (!retVal.ContainsKey(liContrGuid))
                            {
                                retVal.Add(liContrGuid, new Dictionary<string, ContractPos>());
                            }
                            // For a duplicate position identifier within one contract the first
                            // one read wins.
                            if (!retVal[liContrGuid].ContainsKey(liGuid))
                            {
                                retVal[liContrGuid].Add(liGuid, liContrPos);
                            }
                        }
                    }
                }
            }

            return retVal;
        }
    }
}
