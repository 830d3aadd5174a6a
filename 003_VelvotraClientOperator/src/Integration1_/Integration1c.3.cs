using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Velvotra.Client.Operator.Integration1с;
using System.Data;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Common;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        /// <summary>
        /// Collects the {УникальныйИдентификатор} of each organisation in list order; throws
        /// NullReferenceException when an organisation's link lacks that property.
        /// </summary>
        private List<string> ImportContentOrgenisationGuids(List<x1cObj> orgList)
        {
            List<string> guids = new List<string>();
            foreach (x1cObj obj in orgList)
            {
                guids.Add(obj.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value);
            }
            return guids;
        }

        /// <summary>
        /// Keeps only objects whose type and rule name both mark them as organisations; both
        /// strings must match exactly.
        /// </summary>
        private List<x1cObj> ImportOrganisationsObj(List<x1cObj> mainObjList)
        {
            List<x1cObj> orgList = new List<x1cObj>();
            foreach (x1cObj xml in mainObjList)
            {
                if (xml.Type == "СправочникСсылка.Организации" && xml.PravName == "Организации")
                {
                    orgList.Add(xml);
                }
            }
            return orgList;
        }

        /// <summary>
        /// Builds a Customer from an organisation object. The full name falls back to
        /// "Наименование" when "НаименованиеПолное" is absent and stays empty when both are
        /// missing.
        /// </summary>
        private Customer ImportCustomer(x1cObj obj)
        {
            string fullName = string.Empty;
            if (obj.Elements.Find(x => x.Name == "Наименование") != null)
            {
                fullName = obj.Elements.Find(x => x.Name == "Наименование").Value;
            }
            if (obj.Elements.Find(x => x.Name == "НаименованиеПолное") != null)
            {
                fullName = obj.Elements.Find(x => x.Name == "НаименованиеПолное").Value;
            }
            Customer org = new Customer(-1, fullName, "", "");
            // ИНН and КПП are required here: a missing property throws NullReferenceException,
            // while ОКАТО, ОКПО and the registration date are optional.
            org.INN = obj.Elements.Find(x => x.Name == "ИНН").Value;
            org.KPP = obj.Elements.Find(x => x.Name == "КПП").Value;
            // The registration date goes through convertDateFrom1c, so it must be in the exact
            // "yyyy-MM-ddTHH:mm:ss" form.
            org.RegistryDate = obj.Elements.Find(x => x.Name == "ДатаРегистрации") == null ? (DateTime?)null : convertDateFrom1c(obj.Elements.First(x => x.Name == "ДатаРегистрации").Value);
            if (obj.Elements.Find(x => x.Name == "КодОКАТО") != null) org.OKATO = obj.Elements.First(x => x.Name == "КодОКАТО").Value;
            if (obj.Elements.Find(x => x.Name == "КодОКПО") != null) org.OKPO = obj.Elements.First(x => x.Name == "КодОКПО").Value;
            if (obj.Elements.Find(x => x.Name == "Наименование") != null) org.ShortName = obj.Elements.First(x => x.Name == "Наименование").Value;

            return org;
        }

        /// <summary>
        /// Returns true only when every organisation in the file is mapped to a server id and all
        /// mapped ids belong to the current user. Unknown organisations can be linked by matching
        /// ИНН/КПП after the user agrees; Cancel or No stops the import.
        /// </summary>
        private bool PresenceOrganisationInCT(List<x1cObj> orgList)
        {
            List<string> orgsGuids = ImportContentOrgenisationGuids(orgList);
            bool absenceOrg = false;
            List<int> importOgs = new List<int>();
            List<string> absenceOrgGuids = new List<string>();
            foreach (string org in orgsGuids)
            {
                int id = ServerProxyCommon.Instance.GetOrganisation1c(org);
                // -1 means the organisation GUID has no correlation entry on the server yet.
                if (id == -1)
                {
                    absenceOrg = true;
                    absenceOrgGuids.Add(org);
                }
                else
                {
                    importOgs.Add(id);
                }

            }
            if (absenceOrg == true)
            {
                var result = System.Windows.Forms.MessageBox.Show("В загружаемом файле присутствуют организации не зарегистрированные в системе. Добавить?", "Внимание", MessageBoxButtons.YesNoCancel);
                // Cancel aborts the import. No skips the linking step, but absenceOrg stays true,
                // so the method still returns false.
                if (result == DialogResult.Cancel) { return false; }
                if (result == DialogResult.Yes)
                {
                    Dictionary<string, Customer> addableCustomer = new Dictionary<string, Customer>();
                    foreach (string orgGuid in absenceOrgGuids)
                    {
                        foreach (x1cObj org in orgList)
                        {
                            if (orgGuid == org.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value)
                            {
                                // Dictionary.Add throws ArgumentException when the same
                                // organisation GUID appears in two objects of the file.
                                addableCustomer.Add(orgGuid, ImportCustomer(org));
                            }
                        }
                    }
                    foreach (KeyValuePair<string, Customer> pair in addableCustomer)
                    {
                        int id = ServerProxyCommon.Instance.GetOrganisationIdEqualsInnKpp(pair.Value);
                        // Only the outcome for the last organisation handled in this loop reaches
                        // the result: an earlier unmatched one is reset to false when a later one
                        // matches. Newly linked ids are also not added to importOgs, so the
                        // permission check below does not cover them.
                        absenceOrg = true;
                        if (id != -1)
                        {
                            ServerProxyCommon.Instance.Add1cCorrelationOrganisation(pair.Key, id);
                            absenceOrg = false;
                        }

                    }
                }
            }
            // The user's permitted organisations are fetched once and checked against each id that
            // was already mapped before this import.
            List<int> listIDs = ServerProxyCommon.Instance.GetUserOrganisation1c().ToList();
            foreach (int id in importOgs)
            {
                if (listIDs.Contains(id) == false)
                {
                    System.Windows.Forms.MessageBox.Show("В загружаемом файле присутствуют организации с которыми вы не можете работать.", "Внимание", MessageBoxButtons.OK);
                    return false;
                }
            }
            // An empty organisation list never sets absenceOrg, so a file without organisations
            // passes this check.
            return !absenceOrg;
        }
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
