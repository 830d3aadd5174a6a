using System;
using System.Linq;
using Velvotra.Client.Operator.Integration1с;
using System.Data;
using Velvotra.Messages.Entities;
using Velvotra.Common;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        /// <summary>
        /// Returns the supplier id for an exported counterparty, reusing the correlated record when
        /// its tax number, name and full name still match, else creating a new one.
        /// </summary>
        private int GetCandidateFrom1cXmlObj(x1cObj contrAgentObj)
        {
            string liGuid = contrAgentObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
            int retVal = -1;

            DataSet liCandidateCorrelation = ServerProxyCommon.Instance.GetCandidate1c_correlationTable(liGuid);

            // First throws if the counterparty has no "Наименование" element.
            string liName = contrAgentObj.Elements.First(x => x.Name == "Наименование").Value;
            // Full name falls back to the short name when absent.
            string liFullName = liName;

            if (contrAgentObj.Elements.Find(x => x.Name == "НаименованиеПолное") != null)
            {
                liFullName = contrAgentObj.Elements.First(x => x.Name == "НаименованиеПолное").Value;
            }
            
            // Convert.ToBoolean accepts only "True"/"False" text (any case); other values throw.
            bool liIsGroup = Convert.ToBoolean(contrAgentObj.Link.Props.First(x => x.Name == "ЭтоГруппа").Value);
            
            string liInn = String.Empty;
            // A direct ИНН element takes precedence over the one on the linked
            // legal-or-natural-person object; КПП below follows the same rule.
            if (contrAgentObj.Elements.Find(x => x.Name == "ИНН") != null)
            {
                liInn = contrAgentObj.Elements.Find(x => x.Name == "ИНН").Value;
            }
            else if (contrAgentObj.Elements.Find(x => x.Name == "ЮридическоеФизическоеЛицо") != null)
            {
                if (contrAgentObj.Elements.First(x => x.Name == "ЮридическоеФизическоеЛицо").Link.Props.Find(x => x.Name == "ИНН") != null)
                {
                    liInn = contrAgentObj.Elements.First(x => x.Name == "ЮридическоеФизическоеЛицо").Link.Props.First(x => x.Name == "ИНН").Value;
                }
            }

            string liKpp = string.Empty;
            if (contrAgentObj.Elements.Find(x => x.Name == "КПП") != null)
            {
                liKpp = contrAgentObj.Elements.Find(x => x.Name == "КПП").Value;
            }
            else if (contrAgentObj.Elements.Find(x => x.Name == "ЮридическоеФизическоеЛицо") != null)
            {
                if (contrAgentObj.Elements.First(x => x.Name == "ЮридическоеФизическоеЛицо").Link.Props.Find(x => x.Name == "КПП") != null)
                {
                    liKpp = contrAgentObj.Elements.First(x => x.Name == "ЮридическоеФизическоеЛицо").Link.Props.First(x => x.Name == "КПП").Value;
                }
            }

            bool liCreate = false;
            if (liCandidateCorrelation.Tables["CandidateCorrelationTable"].Rows.Count > 0)
            {
                retVal = Convert.ToInt32(liCandidateCorrelation.Tables["CandidateCorrelationTable"].Rows[0]["Candidate_Id"]);

                Candidate liCandidate = ServerProxyCommon.Instance.Get1cContragent(retVal);

                // Any change in tax number or names creates a new supplier instead of updating the
                // existing one; KPP is not compared.
                if (liCandidate.INN != liInn
                    || liCandidate.Name != liName
                        || liCandidate.FullName != liFullName)
                {
                    liCreate = true;
                }
            }
            else
            {
                liCreate = true;
            }
            
            if (liCreate)
            {
                // The returned id is the one from the correlation call, not read directly from the
                // new row.
                DataSet liCandidate = ServerProxyCommon.Instance.NewCandidate1c(liName);
                retVal = ServerProxyCommon.Instance.AddCandidate1c_OnlyCorrelationTable(liGuid, (int)liCandidate.Tables["Candidate"].Rows[0]["Candidate_Id"], liName, liIsGroup);

                if (!String.IsNullOrEmpty(liInn))
                {
                    liCandidate.Tables["Candidate"].Rows[0]["INN"] = liInn;
                }
                // BossCellular is always set to an empty string on creation.
                liCandidate.Tables["Candidate"].Rows[0]["BossCellular"] = "";
                
                if (!String.IsNullOrEmpty(liFullName))
                {
                    liCandidate.Tables["Candidate"].Rows[0]["FullName"] = liFullName;
                }
                if (!String.IsNullOrWhiteSpace(liKpp))
                {
                    liCandidate.Tables["Candidate"].Rows[0]["KPP"] = liKpp;
                }
                

                // Only changed columns of the new row are sent.
                ServerProxyCommon.Instance.UpdateCandidateDetails1c(liCandidate.GetChanges());
            }

            return retVal;
        }

    }
}
