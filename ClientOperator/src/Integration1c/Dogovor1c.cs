/*
 * Converts contract data between the server behind ServerProxyCommon.Instance and an XML exchange
 * file, in both directions. On import, import1c parses each "Объект" element into an x1cObj tree,
 * writes the "ПравилаОбмена" element to PravObmena.xml and passes the list to Save1cXml. Save1cXml
 * checks organisations, builds contracts and plan data keyed by contract GUID, and saves the
 * changed ones. On export, createObjDogovor1c assembles the objects for one contract, threading a
 * running Нпп counter through ref parameters, and create1cXML writes such a list after the saved
 * rules into a timestamped file. The two directions share that rules file, the rand field and the
 * GUID correlations kept on the server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Velvotra.Client.Operator.Integration1с;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Integration1с;


namespace Velvotra.Client.Operator.Integration1с
{
    /// <summary>
    /// Holds no state besides rand. Each method works on the x1cObj lists it is given and on server
    /// calls, and when the import chain is started from import1c, any exception in it ends in that
    /// method's single catch.
    /// </summary>
    public class Dogovor1c
    {

        /// <summary>
        /// Shows a file dialog owned by sender and, when the user confirms, parses the chosen file
        /// and saves it through Save1cXml; cancelling returns with nothing done. Parsing and saving
        /// both run inside the try, so a malformed file, a missing attribute and a failing server
        /// call all end in the same error box.
        /// </summary>
        public void import1c(System.Windows.Forms.IWin32Window sender)
        {
            List<x1cObj> xmlObj = new List<x1cObj>();
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "xml files (*.xml)|*.xml";
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes. The rules file below is written relative to
                // Environment.CurrentDirectory, so this keeps it in the application's folder
                // rather than beside the chosen XML.
                openFileDialog.RestoreDirectory = true;
                if (openFileDialog.ShowDialog(sender) == DialogResult.OK)
                {
                    string path = openFileDialog.FileName;
                    new Root();
                    try
                    {
                        // The whole file is loaded into memory and only the root's direct children
                        // are scanned. A child that is neither "Объект" nor "ПравилаОбмена" is
                        // ignored.
                        XDocument xDocument = new XDocument(XElement.Load(path));
                        foreach (var obj in xDocument.Root.Elements())
                        {
                            if (obj.Name == "Объект")
                            {
                                x1cObj x1CObj = new x1cObj();
                                // Нпп, ИмяПравила and Тип must be present on every object.
                                // Attribute returns null for a missing one, the .Value access
                                // throws, and the import stops in the catch.
                                x1CObj.Npp = obj.Attribute("Нпп").Value;
                                x1CObj.PravName = obj.Attribute("ИмяПравила").Value;
                                x1CObj.Type = obj.Attribute("Тип").Value;


                                // Every child of an object must be an element, because the foreach
                                // casts each node to XElement and a text or comment child throws.
                                // Children other than "Ссылка", "Свойство" and "НаборЗаписей" are
                                // skipped.
                                foreach (XElement link in obj.Nodes().ToList())
                                {
                                    // The "Ссылка" child becomes the object's Link, and each of
                                    // its children turns into a name, type and text property. This
                                    // is where the "{УникальныйИдентификатор}" GUID used later for
                                    // matching comes from. If an object had two such children, the
                                    // later one replaces the earlier.
                                    if (link.Name == "Ссылка")
                                    {
                                        x1cLink LinkObj = new x1cLink();
                                        LinkObj.Npp = link.Attribute("Нпп").Value;
                                        foreach (XElement childLink in link.Nodes().ToList())
                                        {
                                            x1cProp prop = new x1cProp();
                                            prop.Name = childLink.Attribute("Имя").Value;
                                            prop.Type = childLink.Attribute("Тип").Value;
                                            prop.Value = childLink.Value;
                                            LinkObj.Props.Add(prop);
                                        }
                                        x1CObj.Link = LinkObj;
                                    }
                                    if (link.Name == "Свойство")
                                    {
                                        x1cProp prop = new x1cProp();
                                        prop.Name = link.Attribute("Имя").Value;
                                        prop.Type = link.Attribute("Тип").Value;
                                        // A "Свойство" is either a reference or a plain value,
                                        // decided by its first child element. "Ссылка" gives the
                                        // property a nested link with its own Нпп and properties;
                                        // anything else stores the element's full text in Value,
                                        // so a "Значение" child gives its text and an empty
                                        // "Пусто" child gives "". A property with no child element
                                        // makes First throw.
                                        if (link.Elements().ToList().First().Name == "Ссылка")
                                        {
                                            x1cLink RefLink = new x1cLink();
                                            RefLink.Npp = link.Elements().ToList().First().Attribute("Нпп").Value;
                                            foreach (XElement childLink in link.Elements().ToList().First().Nodes().ToList())
                                            {
                                                x1cProp prop1 = new x1cProp();
                                                prop1.Name = childLink.Attribute("Имя").Value;
                                                prop1.Type = childLink.Attribute("Тип").Value;
                                                prop1.Value = childLink.Value;
                                                RefLink.Props.Add(prop1);
                                            }
                                            prop.Link = RefLink;
                                        }
                                        else
                                            prop.Value = link.Value;
                                        x1CObj.Elements.Add(prop);

                                    }
                                    if (link.Name == "НаборЗаписей")
                                    {
                                        // Only the two record sets named here are kept; any other
                                        // "НаборЗаписей" on the object is dropped.
                                        if (link.Attribute("Имя").Value == "ПланФинансированияОбязательств" || link.Attribute("Имя").Value == "СрокИсполненияИСуммаДоговоров")
                                        {
                                            // The list is created only for an object that has a
                                            // kept set, and is then shared by both set names.
                                            if (x1CObj.RecordsSet == null)
                                                x1CObj.RecordsSet = new List<x1cRecordsSet>();
                                            // Each child record becomes its own x1cRecordsSet
                                            // carrying the set's name, so a set with three
                                            // "Запись" children yields three entries with the same
                                            // name. Readers get them back with Find or FindAll by
                                            // name.
                                            foreach (var recordSet in link.Elements())
                                            {
                                                List<x1cProp> recordsSetObj = new List<x1cProp>();
                                                foreach (XElement childLink in recordSet.Nodes().ToList())
                                                {
                                                    x1cProp prop = new x1cProp();
                                                    prop.Name = childLink.Attribute("Имя").Value;
                                                    prop.Type = childLink.Attribute("Тип").Value;
                                                    // The same reference-or-value rule as for object
                                                    // properties applies, one level down inside a
                                                    // record.
                                                    if (childLink.Elements().ToList().First().Name == "Ссылка")
                                                    {
                                                        x1cLink RefLink = new x1cLink();
                                                        RefLink.Npp = childLink.Elements().ToList().First().Attribute("Нпп").Value;
                                                        foreach (XElement childLink1 in childLink.Elements().ToList().First().Nodes().ToList())
                                                        {
                                                            x1cProp prop1 = new x1cProp();
                                                            prop1.Name = childLink1.Attribute("Имя").Value;
                                                            prop1.Type = childLink1.Attribute("Тип").Value;
                                                            prop1.Value = childLink1.Value;
                                                            RefLink.Props.Add(prop1);
                                                        }
                                                        prop.Link = RefLink;
                                                    }
                                                    else
                                                        prop.Value = childLink.Value;
                                                    recordsSetObj.Add(prop);

                                                }

                                                x1CObj.RecordsSet.Add(new x1cRecordsSet(link.Attribute("Имя").Value, recordsSetObj));
                                            }

                                        }
                                    }
                                }

                                xmlObj.Add(x1CObj);

                            }
                            else if (obj.Name == "ПравилаОбмена")
                            {
                                string path1 = Environment.CurrentDirectory + "\\1cIntegration\\PravObmena.xml";
                                obj.Save(path1);
                            }
                        }




                        // Saving starts only after the whole file is parsed. Contracts, plans and
                        // counterparties point at each other by Нпп, and the target of a reference
                        // can come later in the file.
                        Save1cXml(xmlObj);


                        return;
                    }
                    catch
                    {
                        // The same message covers every failure in parsing and in Save1cXml; the
                        // exception itself is discarded.
                        System.Windows.Forms.MessageBox.Show("Не удалось загрузить файл подтверждения выгрузки!", "Ошибка загрузки данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                }
            }


        }
        #region

        /// <summary>
        /// Returns the "{УникальныйИдентификатор}" link value of each organisation in list order,
        /// duplicates included. An organisation whose link lacks that property makes Find return
        /// null, and the .Value access throws.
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
        /// Keeps only objects whose Тип and ИмяПравила both name the organisations catalogue.
        /// Organisation references inside other objects' properties are not counted.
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
        /// Builds an unsaved Customer from an organisation object's properties. The name starts as
        /// "Наименование" and is replaced by "НаименованиеПолное" when that is present, so an
        /// object with both gets the full name, and "Наименование" ends up only in ShortName. "ИНН"
        /// and "КПП" are required, because a missing one makes Find return null; the date and the
        /// two codes are optional.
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
            org.INN = obj.Elements.Find(x => x.Name == "ИНН").Value;
            org.KPP = obj.Elements.Find(x => x.Name == "КПП").Value;
            // ДатаРегистрации goes through convertDateFrom1c, so it must use the date-T-time
            // layout that method splits. When the property is absent, RegistryDate stays null.
            org.RegistryDate = obj.Elements.Find(x => x.Name == "ДатаРегистрации") == null ? (DateTime?)null : convertDateFrom1c(obj.Elements.First(x => x.Name == "ДатаРегистрации").Value);
            if (obj.Elements.Find(x => x.Name == "КодОКАТО") != null) org.OKATO = obj.Elements.First(x => x.Name == "КодОКАТО").Value;
            if (obj.Elements.Find(x => x.Name == "КодОКПО") != null) org.OKPO = obj.Elements.First(x => x.Name == "КодОКПО").Value;
            if (obj.Elements.Find(x => x.Name == "Наименование") != null) org.ShortName = obj.Elements.First(x => x.Name == "Наименование").Value;

            return org;
        }
        /// <summary>
        /// Maps every object through ImportCustomer and keeps the input order; nothing is sent to
        /// the server.
        /// </summary>
        private List<Customer> ImportCustomers(List<x1cObj> orgList)
            {
            List<Customer> customersDs = new List<Customer>();
            foreach (x1cObj obj in orgList)
            {
                customersDs.Add(ImportCustomer(obj));
                }
            return customersDs;
            }


        /// <summary>
        /// Returns true only when every organisation in the file maps to a server id and every
        /// mapped id is among the user's permitted organisations. An organisation maps first
        /// through its GUID correlation; an unmapped one can be linked by matching INN and KPP
        /// after the user agrees. Example: A already maps to 5 and B does not. The user answers Yes
        /// and B matches 7, so the correlation is stored and ids 5 and 7 are checked; with
        /// permitted ids 5, 7 and 9 the result is true.
        /// </summary>
        private bool PresenceOrganisationInCT(List<x1cObj> orgList)
        {
            List<string> orgsGuids = ImportContentOrgenisationGuids(orgList);
            bool absenceOrg = false;
            List<int> importOgs = new List<int>();
            List<string> absenceOrgGuids = new List<string>();
            foreach (string org in orgsGuids)
            {
                // GetOrganisation1c answers -1 for a GUID with no stored correlation; such GUIDs
                // are collected for the question below.
                int id = ServerProxyCommon.Instance.GetOrganisation1c(org);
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
                // Cancel stops the import at once. No skips linking but leaves absenceOrg set, so
                // the method still runs the permission check and then returns false.
                var result = System.Windows.Forms.MessageBox.Show("В загружаемом файле присутствуют организации не зарегистрированные в системе. Добавить?", "Внимание", MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Cancel) { return false; }
                if (result == DialogResult.Yes)
                {
                    Dictionary<string, Customer> addableCustomer = new Dictionary<string, Customer>();
                    foreach (string orgGuid in absenceOrgGuids)
                    {
                        // The inner loop finds the organisation object carrying that GUID. Add
                        // throws if two organisation objects in the file share a GUID, and that
                        // exception ends the import in import1c's catch.
                        foreach (x1cObj org in orgList)
                        {
                            if (orgGuid == org.Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value)
                            {
                                addableCustomer.Add(orgGuid, ImportCustomer(org));
                            }
                        }
                    }
                    // Reset here because only the INN and KPP matching below decides whether an
                    // organisation is still missing.
                    absenceOrg = false;
                    foreach (KeyValuePair<string, Customer> pair in addableCustomer)
                    {
                        int id = ServerProxyCommon.Instance.GetOrganisationIdEqualsInnKpp(pair.Value);
                        // Any organisation left without a match keeps the result false. Newly
                        // linked ids are added to importOgs, so the permission check below covers
                        // them.
                        if (id != -1)
                        {
                            // The GUID-to-id link is stored before the permission check runs, so
                            // it remains on the server even when that check fails.
                            ServerProxyCommon.Instance.Add1cCorrelationOrganisation(pair.Key, id);
                            importOgs.Add(id);
                        }
                        else
                        {
                            absenceOrg = true;
                        }

                    }
                }
            }
            // The user's permitted organisations are fetched once and checked against each mapped
            // id, including those linked above.
            List<int> listIDs = ServerProxyCommon.Instance.GetUserOrganisation1c().ToList();
            foreach (int id in importOgs)
            {
                if (listIDs.Contains(id) == false)
                {
                    System.Windows.Forms.MessageBox.Show("В загружаемом файле присутствуют организации с которыми вы не можете работать.", "Внимание", MessageBoxButtons.OK);
                    return false;
                }
            }
            // True when nothing is left unmatched. It is reached only if every mapped id passed
            // the permission check.
            return !absenceOrg;
        }
        /// <summary>
        /// Returns the server candidate id for a counterparty object. A new candidate is created
        /// when none is linked to its GUID, or when the linked one's INN, name or full name differ
        /// from the file. Example: the correlation points to a candidate with INN "123" and the
        /// file carries "124", so a fresh candidate is created and linked, and the existing one is
        /// not touched.
        /// </summary>
        private int GetCandidateFrom1cXmlObj(x1cObj contrAgentObj)
        {
            string guid = contrAgentObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
            int candidate_id = -1;
            var data = ServerProxyCommon.Instance.GetCandidate1c_correlationTable(guid);
            // Наименование is required here, while НаименованиеПолное falls back to it. A missing
            // ИНН counts as an empty string in the comparison below.
            string name = contrAgentObj.Elements.First(x => x.Name == "Наименование").Value;
            string FullName = name;
            if (contrAgentObj.Elements.Find(x => x.Name == "НаименованиеПолное") != null) FullName = contrAgentObj.Elements.First(x => x.Name == "НаименованиеПолное").Value;
            // ЭтоГруппа is parsed with Convert.ToBoolean, which accepts "true" or "false" in any
            // letter case; any other text throws.
            bool isGroup = System.Convert.ToBoolean(contrAgentObj.Link.Props.First(x => x.Name == "ЭтоГруппа").Value);
            string INN = string.Empty;
            if (contrAgentObj.Elements.Find(x => x.Name == "ИНН") != null) INN = contrAgentObj.Elements.Find(x => x.Name == "ИНН").Value;
                bool isnewCandidate = false;
            if (data.Tables["CandidateCorrelationTable"].Rows.Count > 0)
            {
                // Only the first correlation row is used when several exist.
                candidate_id = System.Convert.ToInt32(data.Tables["CandidateCorrelationTable"].Rows[0]["Candidate_Id"]);
                Candidate cand = ServerProxyCommon.Instance.Get1cContragent(candidate_id);
                if (cand.INN != INN || cand.Name != name || cand.FullName != FullName) isnewCandidate = true;
            }
            else
            {
                isnewCandidate = true;
            }
            if (isnewCandidate == true)
            {

                // The order of steps matters. NewCandidate1c supplies the new Candidate_Id, the
                // correlation is stored with it, and its result becomes the returned id. Only then
                // are the extra columns filled and sent as the DataSet's changes.
                DataSet ds = ServerProxyCommon.Instance.NewCandidate1c(name);
                candidate_id = ServerProxyCommon.Instance.AddCandidate1c_OnlyCorrelationTable(guid, (int)ds.Tables["Candidate"].Rows[0]["Candidate_Id"], name, isGroup);

                if (!string.IsNullOrEmpty(INN))
                {
                    ds.Tables["Candidate"].Rows[0]["INN"] = INN;
                }
                ds.Tables["Candidate"].Rows[0]["BossCellular"] = "";
                if (!string.IsNullOrEmpty(FullName))
                {
                    ds.Tables["Candidate"].Rows[0]["FullName"] = FullName;
                }
                ServerProxyCommon.Instance.UpdateCandidateDetails1c(ds.GetChanges());
            }

            return candidate_id;

        }

        /// <summary>
        /// Builds one Dogovor per contract object, keyed by the contract's GUID. Each contract gets
        /// its counterparty through GetCandidateFrom1cXmlObj, which can create candidates on the
        /// server while this dictionary is being built, and its organisation through the GUID of
        /// the "Учреждение" link. A contract whose "Контрагент" link has an empty Нпп is skipped. A
        /// GUID seen twice reuses the first Dogovor, so the later object overwrites its fields.
        /// </summary>
        public Dictionary<string, Velvotra.Messages.Entities.Dogovor> GetDogovorFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, Velvotra.Messages.Entities.Dogovor> d = new Dictionary<string, Dogovor>();
            // Only catalogue contract objects are read; references to contracts inside other
            // objects are not.
            foreach (x1cObj obj in xmlObj.Where(x => x.Type == "СправочникСсылка.Договоры" && x.PravName == "Договоры"))
            {
                string guid = obj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                string contrAgentNpp = obj.Elements.First(x => x.Name == "Контрагент").Link.Npp;
                if (!string.IsNullOrEmpty(contrAgentNpp))
                {
                    // The counterparty and organisation objects are looked up by Нпп among all
                    // parsed objects. First throws when nothing matches, and a null from Find
                    // makes the following property access throw.
                    x1cObj contrAgentObj = xmlObj.First(x => x.Npp == contrAgentNpp);
                    int candidate_id = GetCandidateFrom1cXmlObj(contrAgentObj);
                    string organisationNpp = obj.Elements.First(x => x.Name == "Учреждение").Link.Npp;
                    string organisationGuid = xmlObj.Find(x => x.Npp == organisationNpp).Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;
                    // The organisation id is read after PresenceOrganisationInCT has stored any
                    // new correlations, and it can still be -1 for a GUID without one.
                    int organisation = ServerProxyCommon.Instance.GetOrganisation1c(organisationGuid);
                    Velvotra.Messages.Entities.Dogovor dg = new Dogovor();

                    if (!d.ContainsKey(guid))
                    {
                        // A fresh contract starts with status "NEW". Save1cXml later copies the
                        // stored StatusText over it for contracts the server already has.
                        dg = new Dogovor("NEW", "Новый");
                    }
                    else
                    {
                        dg = d[guid];
                    }
                    // Only the text "true", in any letter case, closes the contract. "false", an
                    // empty value or a missing element leave the status as it is.
                    var elements = obj.Elements.Where(x => x.Name == "ДоговорЗакрыт");

                    if (elements.Count() > 0)
                    {
                        if (!(string.IsNullOrEmpty(elements.First().Value)))
                        {
                            if (elements.First().Value.ToLower() == "true")
                            {
                                dg.Status = "CLOSED";
                                dg.StatusText = "Закрыт";
                            }
                        }
                    }


                    dg.CustomerId = organisation;
                    dg.CandidateId = candidate_id;
                    // ДатаДоговора, Наименование, НомерДоговора and КраткоеСодержание must exist
                    // as elements, since First throws otherwise, but an empty value leaves the
                    // Dogovor field unchanged. The date is parsed with Convert.ToDateTime under
                    // the current culture, unlike convertDateFrom1c, which is used for
                    // organisations.
                    string operationDate = obj.Elements.First(x => x.Name == "ДатаДоговора").Value;
                    if (!string.IsNullOrEmpty(operationDate))
                    {
                        dg.Date = Convert.ToDateTime(operationDate);
                    }

                    string shortName = obj.Elements.First(x => x.Name == "Наименование").Value;
                    if (!string.IsNullOrEmpty(shortName))
                    {
                        dg.NamePos = shortName;
                    }
                    string numOfDoc = obj.Elements.First(x => x.Name == "НомерДоговора").Value;
                    if (!string.IsNullOrEmpty(numOfDoc))
                    {
                        dg.Numer = numOfDoc;
                    }
                    string comment = obj.Elements.First(x => x.Name == "КраткоеСодержание").Value;
                    if (!string.IsNullOrEmpty(comment))
                    {
                        dg.Comment = comment;
                    }
                    if (!d.ContainsKey(guid))
                    {
                        d.Add(guid, dg);
                    }
                }

            }
            return d;
        }

        /// <summary>
        /// Collects plan positions and qualifiers per contract GUID from the financing-plan
        /// documents. A document counts only when its "Договор" reference carries a non-empty GUID
        /// that the server already knows. Each "ПланФинансированияОбязательств" record then adds
        /// one DogovorPos and one DogovorQualifier at the same index, and the
        /// "СрокИсполненияИСуммаДоговоров" record supplies the sum for every qualifier.
        /// </summary>
        public Dictionary<string, DogovorData> GetDogovorDataFrom1cXmlObj(List<x1cObj> xmlObj)
        {
            Dictionary<string, DogovorData> dataset = new Dictionary<string, DogovorData>();
            IEnumerable<x1cObj> enumerable = xmlObj.Where(x => x.Type == "ДокументСсылка.ПланФинансированияОбязательства" && x.PravName == "докПланФинансированияОбязательства");
            foreach (x1cObj obj in enumerable)
            {
                DogovorData row = new DogovorData();
                // A plan document without a "Договор" property makes Find return null, and the
                // .Link access throws.
                if (obj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}") != null)
                {
                    if (!string.IsNullOrEmpty(obj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value))
                    {
                        string dogGuid = obj.Elements.Find(x => x.Name == "Договор").Link.Props.Find(x => x.Name == "{УникальныйИдентификатор}").Value;

                        if (ServerProxyCommon.Instance.HasGuidDogovor(dogGuid))
                        {
                            if (obj.RecordsSet.Find(x => x.Name == "ПланФинансированияОбязательств") != null)
                            {
                                // FindAll returns the records in file order, so the i-th position
                                // and the i-th qualifier come from the same record.
                                foreach (x1cRecordsSet RecordsSet in obj.RecordsSet.FindAll(x => x.Name == "ПланФинансированияОбязательств"))
                                {
                                    DogovorPos DogPosition = new DogovorPos();
                                    // obj.Elements is reassigned to the record's properties so the
                                    // lookups below read that record. This replaces the plan
                                    // document's own properties in the shared xmlObj list for the
                                    // rest of the import.
                                    obj.Elements = RecordsSet.Records;
                                    // The registrar object is looked up by Нпп with First, which
                                    // throws if the file has no object with that number.
                                    string reestrNpp = obj.Elements.First(x => x.Name == "Регистратор").Link.Npp;
                                    x1cObj reestrObj = xmlObj.First(x => x.Npp == reestrNpp);
                                    if (!string.IsNullOrEmpty(reestrNpp))
                                    {
                                        string backOffice10РегистраторGuid = reestrObj.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                                        DogovorQualifier DogovorQualifier = new DogovorQualifier();
                                        string kbkNpp = string.Empty;
                                        // КБК is optional. When present, its text comes from the
                                        // KBK object's "Наименование" property or, failing that,
                                        // from its link properties, and a correlation to the
                                        // file's GUID is stored when the server has no GUID for
                                        // that text yet. Without a KBK, the qualifier keeps its
                                        // default Code.
                                        if (obj.Elements.Find(x => x.Name == "КБК") != null)
                                        {
                                            kbkNpp = obj.Elements.First(x => x.Name == "КБК").Link.Npp;
                                            x1cObj kbk = xmlObj.First(x => x.Npp == kbkNpp);
                                            string guid = kbk.Link.Props.First(x => x.Name == "{УникальныйИдентификатор}").Value;
                                            string kbkValue = string.Empty;
                                            if (kbk.Elements.Find(x => x.Name == "Наименование") != null)
                                            {
                                                kbkValue = kbk.Elements.First(x => x.Name == "Наименование").Value;
                                            }
                                            else
                                            {
                                                kbkValue = kbk.Link.Props.First(x => x.Name == "Наименование").Value;
                                            }
                                            if (string.IsNullOrEmpty(ServerProxyCommon.Instance.GetGuidKBK(kbkValue)))
                                            {
                                                ServerProxyCommon.Instance.AddKBKCorrelation(guid, kbkValue);
                                            }
                                            DogovorQualifier.Code = kbkValue;
                                        }
                                        // ОКП and Наименование are optional and default to empty
                                        // strings, while СуммаВРублях and Количество must be
                                        // present.
                                        DogPosition.NodeCode = obj.Elements.Find(x => x.Name == "ОКП") == null ? "" : obj.Elements.Find(x => x.Name == "ОКП").Value;
                                        // Any comma is replaced with a dot and the value is parsed
                                        // with the invariant culture; an empty amount
                                        // becomes 0.
                                        DogPosition.Summ = Convert.ToDecimal(obj.Elements.First(x => x.Name == "СуммаВРублях").Value == string.Empty ? "0" : obj.Elements.First(x => x.Name == "СуммаВРублях").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

                                        // Parsed the same way as the sum: "2,5" becomes "2.5" and
                                        // then 2.5, and an empty value becomes 0.
                                        DogPosition.Quantity = Convert.ToDecimal(obj.Elements.First(x => x.Name == "Количество").Value == string.Empty ? "0" : obj.Elements.First(x => x.Name == "Количество").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                        DogPosition.NamePos = obj.Elements.Find(x => x.Name == "Наименование") == null ? "" : obj.Elements.Find(x => x.Name == "Наименование").Value;

                                        DogPosition.SetChanged();
                                        DogovorQualifier.SetChanged();

                                        row.DogovorQualifiers.Add(DogovorQualifier);
                                        row.DogovorPos.Add(DogPosition);
                                    }
                                }
                            }

                            // Find takes the first term record, and its СуммаВРублях is written
                            // into every qualifier. Example: positions of 100 and 200 with a term
                            // sum of 300 give two qualifiers that both have Summ 300, and
                            // Save1cXml takes the first as the contract sum. With no financing
                            // records the list is empty and nothing is set.
                            if (obj.RecordsSet.Find(x => x.Name == "СрокИсполненияИСуммаДоговоров") != null)
                            {
                                obj.Elements = obj.RecordsSet.Find(x => x.Name == "СрокИсполненияИСуммаДоговоров").Records;
                                row.DogovorQualifiers.ForEach(x => x.Summ = Convert.ToDecimal(obj.Elements.First(z => z.Name == "СуммаВРублях").Value == string.Empty ? "0" : obj.Elements.First(z => z.Name == "СуммаВРублях").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture));
                            }

                            // Add throws on a second plan document for the same contract GUID, and
                            // that ends the import in import1c's catch.
                            dataset.Add(dogGuid, row);
                        }
                    }
                }

            }
            return dataset;
        }

        /// <summary>
        /// Runs the import save. Organisations are checked first, so an unmapped or forbidden
        /// organisation stops the save before any contract is built. Only contracts present in both
        /// dictionaries reach the save. Since the plan data holds only GUIDs the server already
        /// knows, each such contract is merged with its stored version and sent only when it
        /// differs.
        /// </summary>
        public void Save1cXml(List<x1cObj> xmlObj)
        {
            List<x1cObj> orgList = ImportOrganisationsObj(xmlObj);
            if (!PresenceOrganisationInCT(orgList))
            {
                return;
            }
            Dictionary<string, Dogovor> d = GetDogovorFrom1cXmlObj(xmlObj);
            Dictionary<string, DogovorData> DogovorDataset = GetDogovorDataFrom1cXmlObj(xmlObj);

            foreach (KeyValuePair<string, Dogovor> row in d)
            {
                if (DogovorDataset.ContainsKey(row.Key))
                {
                    if (ServerProxyCommon.Instance.HasGuidDogovor(row.Key))
                    {

                        // Fields the file does not carry are copied from the stored contract
                        // before the comparison: both dates, the id, the group id taken from
                        // GroundId, and the status text. They therefore neither count as
                        // differences nor get overwritten. The comparison runs before Summ is set
                        // below.
                        Dogovor _dog = ServerProxyCommon.Instance.Get1cDogovor(ServerProxyCommon.Instance.GetDogovorIdByGuid(row.Key));
                        row.Value.DateEnd = _dog.DateEnd;
                        row.Value.DateBegin = _dog.DateBegin;
                        row.Value.Id = _dog.Id;
                        row.Value.GroupId = _dog.GroundId;
                        row.Value.StatusText = _dog.StatusText;
                        if (!_dog.Equals(row.Value))
                        {
                            row.Value.SetChanged();
                        }
                        else
                        {
                            row.Value.SetUnchanged();
                        }
                    }


                    // Positions and qualifiers receive the contract's id; for a contract found on
                    // the server, this is the stored id copied above.
                    DogovorDataset[row.Key].DogovorPos.ForEach(x => x.DogovorId = row.Value.Id);
                    DogovorDataset[row.Key].DogovorQualifiers.ForEach(x => x.DogovorId = row.Value.Id);
                    // DogovorQualifiers must hold at least one entry, which means the plan needs a
                    // financing record, or the indexing throws. The contract sum becomes the term
                    // sum spread onto the qualifiers.
                    row.Value.Summ = DogovorDataset[row.Key].DogovorQualifiers[0].Summ;

                    // Only contracts not marked unchanged are sent, together with their positions
                    // and qualifiers in one call.
                    if (row.Value.State != UnitState.Unchanged)
                    {
                        Velvotra.Common.ServerProxyCommon.Instance.SaveDogovorData1c(DogovorDataset[row.Key], row.Value);
                    }



                }


            }
        }
        public void Save1cXML(List<x1cObj> xmlObj)
        {
        }
        #endregion



        #region формирование выгрузки
        #region Утилиты
        /// <summary>
        /// Seeded from DateTime.Now.Ticks cast to int, which keeps the low 32 bits of the tick
        /// count. Only randomGuid1c reads it.
        /// </summary>
        public Random rand = new Random((int)DateTime.Now.Ticks);
        /// <summary>
        /// Writes a value property. A null or empty value becomes an empty "Пусто" child; any other
        /// value becomes a "Значение" child holding the text. Reading it back through import1c
        /// gives "" for the first and the text for the second. Example: ("ИНН", "Строка", "")
        /// yields a Свойство with Имя="ИНН", Тип="Строка" and a Пусто child.
        /// </summary>
        public static XElement createObjProperty1c(string name, string type, string value)
        {
            XElement property = new XElement("Свойство");
            property.SetAttributeValue("Имя", name);
            property.SetAttributeValue("Тип", type);
            if (string.IsNullOrEmpty(value))
                property.Add(new XElement("Пусто"));
            else
                property.Add(new XElement("Значение", value));

            return property;
        }
        /// <summary>
        /// Wraps already built property elements in a "Ссылка" element. Its Нпп is what other
        /// objects' references use to point at this one.
        /// </summary>
        public static XElement createLink1c(string npp, XElement[] properties)
        {
            XElement link = new XElement("Ссылка");
            link.SetAttributeValue("Нпп", npp);
            link.Add(properties);

            return link;
        }
        /// <summary>
        /// Builds a 36-character string in the 8-4-4-4-12 layout of a GUID. Positions 8, 13, 18 and
        /// 23 get dashes, and every other position takes the character of s at rand.Next(15), an
        /// index from 0 to 14. Callers store each generated value on the server as a correlation so
        /// later exports reuse it.
        /// </summary>
        public string randomGuid1c()
        {
            string s = "01223456789abcdef";
            string g = string.Empty;
            for (int i = 0; i < 36; i++)
            {
                // j is drawn on every pass, the dash positions included.
                int j = rand.Next(15);
                switch (i)
                {
                    case 8:
                    case 13:
                    case 18:
                    case 23:
                        g += "-";
                        break;
                    default:
                        g += s[j].ToString();
                        break;
                }
            }
            return g;
        }
        #endregion
        #region Создание файлоа выгрузки1с
        /// <summary>
        /// Writes one exchange file from a list of objects: a "ФайлОбмена" root with fixed header
        /// attributes, then the saved exchange rules, then one "Объект" per list entry in list
        /// order. The rules come from the PravObmena.xml written by import1c, so that file must
        /// exist or Load throws. The output goes to a new file named after the current time.
        /// </summary>
        public void create1cXML(List<x1cObj> mainListObj)
        {
            XDocument xdoc = new XDocument(new XElement("ФайлОбмена"));
            xdoc.Elements().Last().SetAttributeValue("ВерсияФормата", "2.0");
            // ДатаВыгрузки uses convertTo1cDate, the same layout that convertDateFrom1c reads.
            xdoc.Elements().Last().SetAttributeValue("ДатаВыгрузки", convertTo1cDate(DateTime.Now));
            xdoc.Elements().Last().SetAttributeValue("НачалоПериодаВыгрузки", "0001-01-01T00:00:00");
            xdoc.Elements().Last().SetAttributeValue("ОкончаниеПериодаВыгрузки", "0001-01-01T00:00:00");
            xdoc.Elements().Last().SetAttributeValue("ИмяКонфигурацииИсточника", "БухгалтерияГосударственногоУчреждения");
            xdoc.Elements().Last().SetAttributeValue("ИмяКонфигурацииПриемника", "БухгалтерияГосударственногоУчреждения");
            xdoc.Elements().Last().SetAttributeValue("ИдПравилКонвертации", "20219f63-ee06-4cf5-aaef-f8fd37d6dcfa");
            xdoc.Elements().Last().SetAttributeValue("Комментарий", "");

            XDocument xDocument = new XDocument(XElement.Load(Environment.CurrentDirectory + "\\1cIntegration\\PravObmena.xml"));
            XElement PravObmen = xDocument.Root;
            // The rules element is added before any object, so it comes first in the saved file.
            xdoc.Root.Add(PravObmen);








            foreach (x1cObj objs in mainListObj)
            {
                XElement obj = new XElement("Объект");
                obj.SetAttributeValue("Нпп", objs.Npp);
                // Тип is rebuilt from Type and PravName. Objects with no Type get
                // "СправочникСсылка." plus the rule name, e.g. "СправочникСсылка.Договоры". The
                // plan document, whose rule name carries a prefix, gets
                // "ДокументСсылка.ПланФинансированияОбязательства", which is exactly what
                // GetDogovorDataFrom1cXmlObj filters on. Other objects get Type, a dot and the
                // rule name, e.g. "РегистрСведенийЗапись.ПланФинансированияОбязательств".
                if (string.IsNullOrEmpty(objs.Type))
                    obj.SetAttributeValue("Тип", "Справочник" + "Ссылка" + "." + objs.PravName);
                else if (objs.PravName == "докПланФинансированияОбязательства")
                {
                    obj.SetAttributeValue("Тип", objs.Type + ".ПланФинансированияОбязательства");

                }
                else
                {
                    obj.SetAttributeValue("Тип", objs.Type + "." + objs.PravName);
                }

                obj.SetAttributeValue("ИмяПравила", objs.PravName);
                List<XElement> linkProperties1 = new List<XElement>();
                // Link properties are converted for every object, but the "Ссылка" element is
                // added only for objects that are not register records.
                foreach (x1cProp prop in objs.Link.Props)
                {
                    XElement property = createObjProperty1c(prop.Name, prop.Type, prop.Value);
                    linkProperties1.Add(property);
                }
                if (objs.Type != "РегистрСведенийЗапись")
                    obj.Add(createLink1c(objs.Npp, linkProperties1.ToArray()));
                List<XElement> Properties = new List<XElement>();

                // A property with a null Value is written as a reference: a Свойство wrapping a
                // Ссылка with the linked object's Нпп and properties. An empty string is still a
                // value and becomes "Пусто". The builders below set Link and no Value on reference
                // properties, so Value must be null for this branch to be taken.
                foreach (x1cProp prop in objs.Elements)
                {
                    if (prop.Value != null)
                    {
                        Properties.Add(createObjProperty1c(prop.Name, prop.Type, prop.Value));
                    }
                    else
                    {
                        List<XElement> LinkProperties = new List<XElement>();
                        foreach (x1cProp linkProp in prop.Link.Props)
                        {
                            XElement property = createObjProperty1c(linkProp.Name, linkProp.Type, linkProp.Value);
                            LinkProperties.Add(property);
                        }
                        XElement link = createLink1c(prop.Link.Npp, LinkProperties.ToArray());
                        XElement refLink = new XElement("Свойство", link);
                        refLink.SetAttributeValue("Имя", prop.Name);
                        refLink.SetAttributeValue("Тип", prop.Type);
                        Properties.Add(refLink);
                    }
                }
                obj.Add(Properties);

                List<XElement> RecordSets = new List<XElement>();
                // Each record set with records becomes one "НаборЗаписей" holding a single
                // "Запись" with all of its properties; a set without records is left out.
                if (objs.RecordsSet != null)
                {
                    foreach (x1cRecordsSet recordsSet in objs.RecordsSet)
                    {
                        List<XElement> Records = new List<XElement>();
                        if (recordsSet.Records.Count > 0)
                        {
                            foreach (x1cProp prop in recordsSet.Records)
                            {
                                if (prop.Value != null)
                                {
                                    Records.Add(createObjProperty1c(prop.Name, prop.Type, prop.Value));
                                }
                                else
                                {
                                    List<XElement> LinkProperties = new List<XElement>();
                                    foreach (x1cProp linkProp in prop.Link.Props)
                                    {
                                        XElement property = createObjProperty1c(linkProp.Name, linkProp.Type, linkProp.Value);
                                        LinkProperties.Add(property);
                                    }
                                    XElement link = createLink1c(prop.Link.Npp, LinkProperties.ToArray());
                                    XElement refLink = new XElement("Свойство", link);
                                    refLink.SetAttributeValue("Имя", prop.Name);
                                    refLink.SetAttributeValue("Тип", prop.Type);
                                    Records.Add(refLink);
                                }
                            }
                            RecordSets.Add(new XElement("НаборЗаписей", new XElement("Запись", Records.ToArray())));
                            RecordSets.Last().SetAttributeValue("Имя", recordsSet.Name);
                        }
                    }
                }
                obj.Add(RecordSets);
                xdoc.Root.Add(obj);
            }

            // The name comes from DateTime.Now.ToString() in the current culture, with dots and
            // colons turned into underscores and the space into "T". With a culture that prints
            // "dd.MM.yyyy HH:mm:ss", the file is named 1c followed by dd_MM_yyyyTHH_mm_ss.xml, in
            // the 1cIntegration folder.
            xdoc.Save(Environment.CurrentDirectory + "\\1cIntegration\\1c" + System.DateTime.Now.ToString().Replace(".", "_").Replace(" ", "T").Replace(":", "_") + ".xml");
            return;
        }
        #region Создание обьекта договор
        /// <summary>
        /// Builds the object list for exporting one contract. The list holds the contract, its
        /// counterparty and, when there are positions, the financing plan with one record set per
        /// position and the term record, followed by the KBK objects. Нпп values count up from
        /// dogNpp, and nppOut gets the last one used. Example with dogNpp "10" and two positions:
        /// contract 10, counterparty 11, organisation link 12 and plan 13. The first position uses
        /// 14 to 17 (record, KBK, КОСГУ, source), the second uses 18 to 21, and nppOut is 21.
        /// </summary>
        public List<x1cObj> createObjDogovor1c(int dogovorId, string dogNpp, string contrAgentNpp, string organisationNpp, ref int nppOut)
        {

            int npp = Convert.ToInt32(dogNpp);
            Dogovor dogovor = ServerProxyCommon.Instance.Get1cDogovor(dogovorId);
            // A contract lacking a counterparty or an organisation exports nothing. nppOut is not
            // assigned on this path, so the caller's counter keeps its value.
            if (dogovor.CandidateId == null || dogovor.CustomerId == null)
            {
                return new List<x1cObj>();
            }

            x1cObj universObj = new x1cObj();
            universObj.Npp = dogNpp;

            List<x1cProp> universProperty = new List<x1cProp>();

            x1cLink universLink = new x1cLink();
            universLink.Npp = dogNpp;

            // The contract's exchange GUID is reused from its stored correlation, or generated and
            // stored so the next export sends the same GUID.
            string universGuid = ServerProxyCommon.Instance.Get1cDogovorGuid(dogovor.Id);
            if (string.IsNullOrEmpty(universGuid))
            {
                universGuid = randomGuid1c();
                ServerProxyCommon.Instance.AddDogovorCorrelation(universGuid, dogovor.Id);
            }

            universLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", universGuid));

            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "ВидОбязательства";
            universProperty.Last().Type = "Строка";
            universProperty.Last().Value = "Договор";


            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "ДатаДоговора";
            universProperty.Last().Type = "Дата";
            // dogovor.Date must be set, because .Value throws on a null date. Only the date part
            // is exported, so the time shows as 00:00:00.
            universProperty.Last().Value = convertTo1cDate(dogovor.Date.Value.Date);



            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "ДоговорЗакрыт";
            universProperty.Last().Type = "Булево";
            // Exported as lower-case "true" or "false", the form the import's ДоговорЗакрыт check
            // compares against.
            universProperty.Last().Value = dogovor.Status == "CLOSED" ? "true" : "false";


            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "КраткоеСодержание";
            universProperty.Last().Type = "Строка";
            universProperty.Last().Value = dogovor.Comment;

            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "Наименование";
            universProperty.Last().Type = "Строка";
            universProperty.Last().Value = dogovor.NamePos;


            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "КраткоеСодержание";
            universProperty.Last().Type = "Строка";
            universProperty.Last().Value = dogovor.NamePos;

            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "НомерДоговора";
            universProperty.Last().Type = "Строка";
            universProperty.Last().Value = dogovor.Numer;


            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "ПометкаУдаления";
            universProperty.Last().Type = "Булево";
            universProperty.Last().Value = "false";

            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "Родитель";
            universProperty.Last().Type = "СправочникСсылка.Договоры";
            universProperty.Last().Value = "";


            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "УчреждениеИсполнитель";
            universProperty.Last().Type = "Булево";
            universProperty.Last().Value = "false";


            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "ЭлементГруппа";
            universProperty.Last().Type = "Булево";
            universProperty.Last().Value = "false";


            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "Контрагент";
            universProperty.Last().Type = "СправочникСсылка.Контрагенты";


            x1cLink levelLink1 = new x1cLink();
            // The counterparty GUID is reused, or generated and stored in the same way, as a
            // non-group entry.
            string candidateGuid = ServerProxyCommon.Instance.Get1cContragentGuid((int)dogovor.CandidateId);
            if (string.IsNullOrEmpty(candidateGuid))
            {
                candidateGuid = randomGuid1c();
                ServerProxyCommon.Instance.AddCandidate1c_OnlyCorrelationTable(candidateGuid, (int)dogovor.CandidateId, dogovor.CandidateName, false);
            }
            levelLink1.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", candidateGuid));
            levelLink1.Props.Add(new x1cProp("ЭтоГруппа", "Булево", "false"));

            // npp is advanced before the link is numbered, and createObjContagent numbers its
            // object from npp without advancing it. The reference and the counterparty object
            // therefore share Нпп dogNpp + 1.
            npp += 1;
            levelLink1.Npp = npp.ToString();

            universProperty.Last().Link = levelLink1;
            List<x1cObj> candidateObj = createObjContagent((int)dogovor.CandidateId, contrAgentNpp, candidateGuid, false, ref npp);





            universProperty.Add(new x1cProp());
            universProperty.Last().Name = "Учреждение";
            universProperty.Last().Type = "СправочникСсылка.Организации";

            x1cLink orgLink = new x1cLink();
            // The organisation gets only a reference, with no object of its own in the list. Its
            // GUID is whatever correlation the server has, since nothing is generated here.
            string orgguid = ServerProxyCommon.Instance.Get1cOrganisationGuid((int)dogovor.CustomerId);
            orgLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", orgguid));


            npp += 1;
            orgLink.Npp = npp.ToString();

            universProperty.Last().Link = orgLink;

            universObj.Elements.AddRange(universProperty);
            universObj.Link = universLink;
            universObj.PravName = "Договоры";

            List<x1cObj> dogovorObj = new List<x1cObj>();

            dogovorObj.Add(universObj);
            dogovorObj.AddRange(candidateObj);




            // The plan document's GUID is keyed by the contract id and is reused, or generated and
            // stored, like the others.
            string PlanGuid = ServerProxyCommon.Instance.Get1cPlanGuid(Convert.ToInt32(dogovorId));
            if (string.IsNullOrEmpty(PlanGuid))
            {
                PlanGuid = randomGuid1c();
                ServerProxyCommon.Instance.Add1cPlanCorrelation(PlanGuid, Convert.ToInt32(dogovorId));
            }

            int planNpp = 0;

            DogovorData dogovorData = new DogovorData();
            // Every position takes the contract's date, which createPlanPosition uses for the
            // registrar date and the period. A single qualifier from the server serves all
            // positions.
            dogovorData.DogovorPos = ServerProxyCommon.Instance.GetDogovorPosition1c(dogovor.Id).ToList();
            dogovorData.DogovorPos.ForEach(x => x.Date = dogovor.Date);
            dogovorData.DogovorQualifiers.Add(ServerProxyCommon.Instance.GetDogovorQualifier1c(dogovor.Id));

            // The plan document exists only when there are positions; otherwise planNpp stays 0.
            // createPlan receives npp already advanced to the plan's number and does not advance
            // it further.
            if (dogovorData.DogovorPos.Count > 0)
            {
                npp += 1;
                planNpp = npp;

                x1cObj ObjPlan = createPlan(PlanGuid, Convert.ToDateTime(dogovor.Date), universGuid, dogNpp, dogovor, ref npp);

                dogovorObj.Add(ObjPlan);
            }

            int lastPlan = -1;

            for (int i = 0; i < dogovorData.DogovorPos.Count; i++)
            {


                // Each position gets its own stored correlation GUID before its record is built.
                string planPositionGuid = ServerProxyCommon.Instance.Get1cPlanPositionGuid(dogovorData.DogovorPos[i].Id);
                if (string.IsNullOrEmpty(planPositionGuid))
                {
                    planPositionGuid = randomGuid1c();
                    ServerProxyCommon.Instance.Add1cPlanPositionCorrelation(planPositionGuid, dogovorData.DogovorPos[i].Id);
                }

                // Advanced first so the record takes a fresh Нпп. createPlanPosition then advances
                // npp three more times, for KBK, КОСГУ and the funding source.
                npp += 1;

                List<x1cObj> planPosObj = createPlanPosition(PlanGuid, planNpp, universGuid, Convert.ToInt32(dogNpp), dogovorData.DogovorPos[i], dogovorData.DogovorQualifiers[0], ref npp);

                x1cRecordsSet recordsSetDogPos = new x1cRecordsSet("ПланФинансированияОбязательств", new List<x1cProp>());

                // Taken on the first position, when the last element of dogovorObj is the plan
                // document; later positions keep that index.
                if (lastPlan == -1) lastPlan = dogovorObj.IndexOf(dogovorObj.Last());

                List<x1cObj> lastPlanObj = new List<x1cObj>();

                // createPlanPosition returns the KBK object and the register record. The record's
                // properties move into this position's record set on the plan document, and the
                // KBK object is appended to the list after the plan.
                foreach (x1cObj objs in planPosObj)
                {
                    if (objs.PravName == "ПланФинансированияОбязательств")
                    {
                        recordsSetDogPos.Records.AddRange(objs.Elements);
                    }
                    else
                    {
                        lastPlanObj.Add(objs);
                    }
                }

                // The record set list is created once, so every position's records stay on the
                // plan document.
                if (dogovorObj[lastPlan].RecordsSet == null) dogovorObj[lastPlan].RecordsSet = new List<x1cRecordsSet>();
                dogovorObj[lastPlan].RecordsSet.Add(recordsSetDogPos);
                dogovorObj.AddRange(lastPlanObj);

            }

            List<x1cObj> srokDogObj = new List<x1cObj>();
            // The term record is built only when a plan document exists. dogovor.Summ is turned
            // into text with the current culture, so a decimal comma can appear; the import
            // replaces commas with dots before parsing.
            if (lastPlan > 0) srokDogObj = createSrokIspAndSummDog(universGuid, Convert.ToInt32(dogNpp), Convert.ToDateTime(dogovor.Date), dogovor.Summ.ToString(), PlanGuid, planNpp, dogovor, ref npp);

            x1cRecordsSet recordsSetDogData = new x1cRecordsSet("СрокИсполненияИСуммаДоговоров", new List<x1cProp>());

            List<x1cObj> lastDogObj = new List<x1cObj>();

            // Term records go into their own record set on the plan; any other returned object
            // would be appended to the list.
            foreach (x1cObj objs in srokDogObj)
            {

                if (objs.PravName == "СрокИсполненияИСуммаДоговоров")
                {
                    recordsSetDogData.Records.AddRange(objs.Elements);
                }
                else
                {
                    lastDogObj.Add(objs);
                }
            }
            // Without a plan document there is nothing to attach the term set to, so it is
            // dropped.
            if (lastPlan != -1)
                dogovorObj[lastPlan].RecordsSet.Add(recordsSetDogData);

            dogovorObj.AddRange(lastDogObj);




            nppOut = npp;

            return dogovorObj;
        }

        /// <summary>
        /// Builds the term register record for a contract. It holds a reference to the contract, a
        /// reference to the plan document as registrar, empty basis fields, the deadline from
        /// dogovor.DateEnd, the total in both sum fields and the period date. The record takes the
        /// current npp without advancing it. createObjDogovor1c moves its properties into the
        /// plan's record set, so this Нпп is not written to the file.
        /// </summary>
        public List<x1cObj> createSrokIspAndSummDog(string DogovorGuid, int DogovorNpp, DateTime Period, string ObshSumma, string PlanGuid, int PlanNpp, Velvotra.Messages.Entities.Dogovor dogovor, ref int npp)
        {
            List<x1cObj> planPositions = new List<x1cObj>();

            x1cObj PlanPositionObj = new x1cObj();
            PlanPositionObj.Npp = npp.ToString();

            List<x1cProp> PlanPositionProperty = new List<x1cProp>();

            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "Договор";
            PlanPositionProperty.Last().Type = "СправочникСсылка.Договоры";
            x1cLink kbk = new x1cLink();
            kbk.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            kbk.Npp = DogovorNpp.ToString();
            PlanPositionProperty.Last().Link = kbk;

            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "Регистратор";
            PlanPositionProperty.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink planLink = new x1cLink();
            planLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", PlanGuid));
            planLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(Period)));
            planLink.Npp = PlanNpp.ToString();
            PlanPositionProperty.Last().Link = planLink;

            PlanPositionProperty.Add(new x1cProp("ОснованиеДата", "Дата", ""));
            PlanPositionProperty.Add(new x1cProp("ОснованиеНаименование", "Строка", ""));

            // dogovor.DateEnd must be set, because the cast from a null value throws.
            PlanPositionProperty.Add(new x1cProp("СрокИсполнения", "Дата", convertTo1cDate((DateTime)dogovor.DateEnd)));

            PlanPositionProperty.Add(new x1cProp("СуммаАванса", "Число", ""));
            // The same total goes into both sum fields. СуммаВРублях is the one
            // GetDogovorDataFrom1cXmlObj reads back as the qualifier sum.
            PlanPositionProperty.Add(new x1cProp("СуммаВВалюте", "Число", ObshSumma));
            PlanPositionProperty.Add(new x1cProp("СуммаВРублях", "Число", ObshSumma));

            PlanPositionProperty.Add(new x1cProp("Активность", "Булево", "true"));
            PlanPositionProperty.Add(new x1cProp("Период", "Дата", convertTo1cDate(Period)));

            PlanPositionObj.Elements.AddRange(PlanPositionProperty);
            PlanPositionObj.PravName = "СрокИсполненияИСуммаДоговоров";
            PlanPositionObj.Type = "РегистрСведенийЗапись";

            planPositions.Add(PlanPositionObj);
            return planPositions;
        }


        /// <summary>
        /// Builds one financing record for a position and the KBK catalogue object it references,
        /// returned in that order. The record's Нпп is npp on entry; KBK, КОСГУ and the funding
        /// source take the next three numbers, and npp is left at the last. A non-empty qualifier
        /// code is split into KBK and КОСГУ. For a 20-character code, the first 17 characters
        /// become the KBK name and the last 3 the КОСГУ code, so a non-empty code shorter than 17
        /// characters makes Substring throw.
        /// </summary>
        public List<x1cObj> createPlanPosition(string pppGuid, int PlanNpp, string DogovorGuid, int DogovorNpp, Velvotra.Messages.Entities.DogovorPos DogPos, Velvotra.Messages.Entities.DogovorQualifier DogQual, ref int npp)
        {

            List<x1cObj> planPositions = new List<x1cObj>();

            x1cObj PlanPositionObj = new x1cObj();
            PlanPositionObj.Npp = npp.ToString();

            List<x1cProp> PlanPositionProperty = new List<x1cProp>();

            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "Договор";
            PlanPositionProperty.Last().Type = "СправочникСсылка.Договоры";
            x1cLink kbk = new x1cLink();
            kbk.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            kbk.Npp = DogovorNpp.ToString();
            PlanPositionProperty.Last().Link = kbk;

            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "КБК";
            PlanPositionProperty.Last().Type = "СправочникСсылка.КБК";
            x1cLink kbklink = new x1cLink();
            // The KBK GUID is looked up by the full qualifier code, and generated and stored when
            // missing, so positions with the same code share one GUID.
            string kbkValue = ServerProxyCommon.Instance.GetGuidKBK(DogQual.Code);
            if (string.IsNullOrEmpty(kbkValue))
            {
                kbkValue = randomGuid1c();
                ServerProxyCommon.Instance.AddKBKCorrelation(kbkValue, DogQual.Code);
            }


            kbklink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkValue));

            npp += 1;
            kbklink.Npp = npp.ToString();

            PlanPositionProperty.Last().Link = kbklink;

            if (!string.IsNullOrEmpty(DogQual.Code))
            {
                // The KBK object shares its Нпп with the link, because createKBK numbers it from
                // npp without advancing.
                planPositions.Add(createKBK(kbkValue, DogQual.Code.Substring(0, 17), ref npp));

            }
            else
            {
                planPositions.Add(createKBK(kbkValue, "", ref npp));
            }
            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "КОСГУ";
            PlanPositionProperty.Last().Type = "СправочникСсылка.КОСГУ";

            x1cLink KOSGU = new x1cLink();
            if (!string.IsNullOrEmpty(DogQual.Code))
            {
                KOSGU.Props.Add(new x1cProp("Код", "Строка", DogQual.Code.Substring(DogQual.Code.Length - 3, 3)));
            }
            else
            {
                KOSGU.Props.Add(new x1cProp("Код", "Строка", ""));
            }
            npp += 1;
            KOSGU.Npp = npp.ToString();

            PlanPositionProperty.Last().Link = KOSGU;


            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "Регистратор";
            PlanPositionProperty.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink dogLink = new x1cLink();
            dogLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", pppGuid));
            dogLink.Props.Add(new x1cProp("Код", "Строка", ""));
            dogLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(Convert.ToDateTime(DogPos.Date))));

            // The registrar reference points back at the plan document by PlanNpp instead of
            // taking a new number.
            dogLink.Npp = PlanNpp.ToString();
            PlanPositionProperty.Last().Link = dogLink;

            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "ИсточникСредств";
            PlanPositionProperty.Last().Type = "СправочникСсылка.ИсточникиСредств";
            x1cLink istSredstv = new x1cLink();
            // The funding source is referenced by a fixed code and has no object of its own in the
            // list.
            istSredstv.Props.Add(new x1cProp("Код", "Строка", "01"));
            npp += 1;
            istSredstv.Npp = npp.ToString();

            PlanPositionProperty.Last().Link = istSredstv;


            PlanPositionProperty.Add(new x1cProp("Период", "Дата", convertTo1cDate(Convert.ToDateTime(DogPos.Date))));


            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "СуммаВРублях";
            PlanPositionProperty.Last().Type = "Число";
            // The sum is written with the current culture's ToString, so a decimal comma is
            // possible; the import replaces it with a dot before parsing.
            PlanPositionProperty.Last().Value = DogPos.Summ.ToString();

            PlanPositionProperty.Add(new x1cProp("ОКП", "Строка", DogPos.NodeCode));

            PlanPositionObj.Elements.AddRange(PlanPositionProperty);
            PlanPositionObj.PravName = "ПланФинансированияОбязательств";
            PlanPositionObj.Type = "РегистрСведенийЗапись";

            planPositions.Add(PlanPositionObj);
            return planPositions;
        }

        /// <summary>
        /// Variant of createPlanPosition for planning data. The KBK GUID is keyed by the first 17
        /// characters of kbkValue and КОСГУ by its last 3, dates come from pp.TradeDate, and the
        /// sum and ОКП come from pposition. Нпп numbering follows the same pattern: the record
        /// takes npp on entry, and KBK, КОСГУ and the source take the next three numbers. kbkValue
        /// must be at least 17 characters long, because Substring runs before the emptiness check.
        /// </summary>
        public List<x1cObj> createPlanPosition(string PlanPositionGuid, string pppGuid, int PlanNpp, string DogovorGuid, int DogovorNpp, string kbkValue, PlanningPosition1c pposition, PlanPos1c pp, ref int npp)
        {
            List<x1cObj> planPositions = new List<x1cObj>();

            x1cObj PlanPositionObj = new x1cObj();
            PlanPositionObj.Npp = npp.ToString();

            List<x1cProp> PlanPositionProperty = new List<x1cProp>();

            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "Договор";
            PlanPositionProperty.Last().Type = "СправочникСсылка.Договоры";
            x1cLink kbk = new x1cLink();
            kbk.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));
            kbk.Npp = DogovorNpp.ToString();
            PlanPositionProperty.Last().Link = kbk;

            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "КБК";
            PlanPositionProperty.Last().Type = "СправочникСсылка.КБК";
            x1cLink kbklink = new x1cLink();
            string kbkGuid = ServerProxyCommon.Instance.GetGuidKBK(kbkValue.Substring(0, 17));
            if (string.IsNullOrEmpty(kbkGuid))
            {
                kbkGuid = randomGuid1c();
                ServerProxyCommon.Instance.AddKBKCorrelation(kbkGuid, kbkValue.Substring(0, 17));
            }
            kbklink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));
            npp += 1;
            kbklink.Npp = npp.ToString();

            PlanPositionProperty.Last().Link = kbklink;

            if (!string.IsNullOrEmpty(kbkValue))
            {
                planPositions.Add(createKBK(kbkGuid, kbkValue.Substring(0, 17), ref npp));

            }
            else
            {
                planPositions.Add(createKBK(kbkGuid, "", ref npp));
            }
            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "КОСГУ";
            PlanPositionProperty.Last().Type = "СправочникСсылка.КОСГУ";

            x1cLink KOSGU = new x1cLink();
            if (!string.IsNullOrEmpty(kbkValue))
            {
                KOSGU.Props.Add(new x1cProp("Код", "Строка", kbkValue.Substring(kbkValue.Length - 3, 3)));
            }
            else
            {
                KOSGU.Props.Add(new x1cProp("Код", "Строка", ""));
            }
            npp += 1;
            KOSGU.Npp = npp.ToString();

            PlanPositionProperty.Last().Link = KOSGU;


            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "Регистратор";
            PlanPositionProperty.Last().Type = "ДокументСсылка.ПланФинансированияОбязательства";
            x1cLink dogLink = new x1cLink();
            dogLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", pppGuid));
            // Unlike the other overload, the registrar reference here carries no "Код" property.
            dogLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(Convert.ToDateTime(pp.TradeDate))));

            dogLink.Npp = PlanNpp.ToString();
            PlanPositionProperty.Last().Link = dogLink;

            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "ИсточникСредств";
            PlanPositionProperty.Last().Type = "СправочникСсылка.ИсточникиСредств";
            x1cLink istSredstv = new x1cLink();
            istSredstv.Props.Add(new x1cProp("Код", "Строка", "01"));
            npp += 1;
            istSredstv.Npp = npp.ToString();

            PlanPositionProperty.Last().Link = istSredstv;


            PlanPositionProperty.Add(new x1cProp("Период", "Дата", convertTo1cDate(Convert.ToDateTime(pp.TradeDate))));


            PlanPositionProperty.Add(new x1cProp());
            PlanPositionProperty.Last().Name = "СуммаВРублях";
            PlanPositionProperty.Last().Type = "Число";
            PlanPositionProperty.Last().Value = pposition.Summ.ToString();

            PlanPositionProperty.Add(new x1cProp("ОКП", "Строка", pposition.OkpdCode));

            PlanPositionObj.Elements.AddRange(PlanPositionProperty);
            PlanPositionObj.PravName = "ПланФинансированияОбязательств";
            PlanPositionObj.Type = "РегистрСведенийЗапись";

            planPositions.Add(PlanPositionObj);
            return planPositions;
        }
        /// <summary>
        /// Builds a funding-source catalogue object whose object and link both take the current
        /// npp, which is not advanced; the caller numbers it. Type is left as constructed, so
        /// create1cXML writes "СправочникСсылка.ИсточникиСредств" when it is null or empty.
        /// </summary>
        public x1cObj createIstSredstv(string IstSredstvGuid, string IstSredstvValue, ref int npp)
        {
            x1cObj IstSredstvObj = new x1cObj();
            IstSredstvObj.Npp = npp.ToString();

            List<x1cProp> IstSredstvProp = new List<x1cProp>();
            x1cLink IstSredstvLink = new x1cLink();
            IstSredstvLink.Npp = npp.ToString();
            IstSredstvLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", IstSredstvGuid));

            IstSredstvProp.Add(new x1cProp());
            IstSredstvProp.Last().Name = "Наименование";
            IstSredstvProp.Last().Type = "Строка";
            IstSredstvProp.Last().Value = IstSredstvValue;



            IstSredstvObj.Elements.AddRange(IstSredstvProp);
            IstSredstvObj.Link = IstSredstvLink;
            IstSredstvObj.PravName = "ИсточникиСредств";

            return IstSredstvObj;
        }
        /// <summary>
        /// Builds a KBK catalogue object with its name and an empty parent, which create1cXML
        /// writes as "Пусто". Object and link are both numbered with npp unchanged, so the caller
        /// advances npp beforehand, as createPlanPosition does.
        /// </summary>
        public x1cObj createKBK(string kbkGuid, string kbkValue, ref int npp)
        {
            x1cObj kbkObj = new x1cObj();
            kbkObj.Npp = npp.ToString();

            List<x1cProp> kbkProp = new List<x1cProp>();
            x1cLink kbkLink = new x1cLink();
            kbkLink.Npp = npp.ToString();
            kbkLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", kbkGuid));

            kbkProp.Add(new x1cProp());
            kbkProp.Last().Name = "Наименование";
            kbkProp.Last().Type = "Строка";
            kbkProp.Last().Value = kbkValue;


            kbkProp.Add(new x1cProp());
            kbkProp.Last().Name = "Родитель";
            kbkProp.Last().Type = "СправочникСсылка.КБК";
            kbkProp.Last().Value = "";

            kbkObj.Elements.AddRange(kbkProp);
            kbkObj.Link = kbkLink;
            kbkObj.PravName = "КБК";

            return kbkObj;
        }

        /// <summary>
        /// Builds the plan document. Its link carries the GUID, the date and an empty number, and
        /// its properties hold a reference to the contract by DogovorNpp and an approved flag. With
        /// Type "ДокументСсылка" and this rule name, create1cXML gives it the Тип that the import
        /// filter recognises, so an exported plan can be read back. npp is used as is.
        /// </summary>
        public x1cObj createPlan(string PlanGuid, DateTime date, string DogovorGuid, string DogovorNpp, Velvotra.Messages.Entities.Dogovor dogovor, ref int npp)
        {
            x1cObj PlanObj = new x1cObj();
            PlanObj.Npp = npp.ToString();

            List<x1cProp> PlanProp = new List<x1cProp>();

            x1cLink PlanLink = new x1cLink();
            PlanLink.Npp = npp.ToString();
            PlanLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", PlanGuid));
            PlanLink.Props.Add(new x1cProp("Дата", "Дата", convertTo1cDate(date)));
            PlanLink.Props.Add(new x1cProp("Номер", "Строка", ""));

            PlanProp.Add(new x1cProp());
            PlanProp.Last().Name = "Договор";
            PlanProp.Last().Type = "СправочникСсылка.Договоры";

            x1cLink dogLink = new x1cLink();
            dogLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", DogovorGuid));

            dogLink.Npp = DogovorNpp.ToString();
            PlanProp.Last().Link = dogLink;



            PlanProp.Add(new x1cProp("Утвержден", "Булево", "true"));


            PlanObj.Elements.AddRange(PlanProp);
            PlanObj.Link = PlanLink;
            PlanObj.PravName = "докПланФинансированияОбязательства";
            PlanObj.Type = "ДокументСсылка";

            return PlanObj;
        }

        /// <summary>
        /// Builds a counterparty group object, with ЭтоГруппа "true" and an empty parent. The
        /// object takes its Нпп from npp but its link from contrParentAgentNpp, so the two differ
        /// unless the caller passes the same number.
        /// </summary>
        public x1cObj createObjContagentParent(string contrParentAgentNpp, string contrParentAgentGuid, ref int npp)
        {
            x1cObj contrParentAgrntObj = new x1cObj();
            contrParentAgrntObj.Npp = npp.ToString();

            List<x1cProp> contrParentAgrntProp = new List<x1cProp>();
            x1cLink contrParentAgrntLink = new x1cLink();
            contrParentAgrntLink.Npp = contrParentAgentNpp;
            contrParentAgrntLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", contrParentAgentGuid));
            contrParentAgrntLink.Props.Add(new x1cProp("ЭтоГруппа", "Булево", "true"));

            contrParentAgrntProp.Add(new x1cProp());
            contrParentAgrntProp.Last().Name = "Родитель";
            contrParentAgrntProp.Last().Type = "СправочникСсылка.Контрагенты";
            contrParentAgrntProp.Last().Value = "";


            contrParentAgrntProp.Add(new x1cProp());
            contrParentAgrntProp.Last().Name = "ПометкаУдаления";
            contrParentAgrntProp.Last().Type = "Булево";
            contrParentAgrntProp.Last().Value = "false";



            contrParentAgrntObj.Elements.AddRange(contrParentAgrntProp);
            contrParentAgrntObj.Link = contrParentAgrntLink;
            contrParentAgrntObj.PravName = "Контрагенты";

            return contrParentAgrntObj;
        }


        /// <summary>
        /// Builds an organisation catalogue object from the server's customer data, using the same
        /// property names ImportCustomer reads, plus Код from RegistryNumber and an empty budget.
        /// RegistryDate must be set, since the cast from null throws, and null strings are written
        /// as "Пусто". Object and link share npp, which is not advanced.
        /// </summary>
        public x1cObj createObjCustomer(int customerId, string customerNpp, string customertGuid, ref int npp)
        {
            var org = ServerProxyCommon.Instance.Get1cCustomer(customerId);
            x1cObj orgObj = new x1cObj();
            orgObj.Npp = npp.ToString();

            List<x1cProp> orgProp = new List<x1cProp>();
            x1cLink orgLink = new x1cLink();
            orgLink.Npp = npp.ToString();
            orgLink.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", customertGuid));

            orgProp.Add(new x1cProp());
            orgProp.Last().Name = "Бюджет";
            orgProp.Last().Type = "СправочникСсылка.Бюджеты";
            orgProp.Last().Value = "";


            orgProp.Add(new x1cProp());
            orgProp.Last().Name = "ДатаРегистрации";
            orgProp.Last().Type = "Дата";
            orgProp.Last().Value = convertTo1cDate((DateTime)org.RegistryDate);


            orgProp.Add(new x1cProp());
            orgProp.Last().Name = "ИНН";
            orgProp.Last().Type = "Строка";
            orgProp.Last().Value = org.INN;


            orgProp.Add(new x1cProp());
            orgProp.Last().Name = "ИспользоватьВПлатежныхДокументахСокращенноеНаименование";
            orgProp.Last().Type = "Булево";
            orgProp.Last().Value = "false";


            orgProp.Add(new x1cProp());
            orgProp.Last().Name = "Код";
            orgProp.Last().Type = "Строка";
            orgProp.Last().Value = org.RegistryNumber;

            orgProp.Add(new x1cProp());
            orgProp.Last().Name = "Наименование";
            orgProp.Last().Type = "Строка";
            orgProp.Last().Value = org.ShortName;

            orgProp.Add(new x1cProp());
            orgProp.Last().Name = "НаименованиеПолное";
            orgProp.Last().Type = "Строка";
            orgProp.Last().Value = org.FullName;


            orgProp.Add(new x1cProp());
            orgProp.Last().Name = "КПП";
            orgProp.Last().Type = "Строка";
            orgProp.Last().Value = org.KPP;

            orgProp.Add(new x1cProp());
            orgProp.Last().Name = "КодОКПО";
            orgProp.Last().Type = "Строка";
            orgProp.Last().Value = org.OKPO;

            orgProp.Add(new x1cProp());
            orgProp.Last().Name = "КодОКАТО";
            orgProp.Last().Type = "Строка";
            orgProp.Last().Value = org.OKATO;

            orgObj.Elements.AddRange(orgProp);
            orgObj.Link = orgLink;
            orgObj.PravName = "Организации";

            return orgObj;
        }
        #endregion
        #region Утилита времени
        protected string convertTo1cDate(DateTime time)
        {
            // Formats the date as year, month and day, then "T", then hours, minutes and seconds.
            // Each part after the year is padded to two digits: month 3 gives "03", and hour 14
            // stays "14". The year is not padded, and there is no fraction or time zone, matching
            // what convertDateFrom1c splits.
            return time.Year.ToString() + "-"
                   + (time.Month < 10 ? "0" + time.Month.ToString() : time.Month.ToString()) + "-"
                   + (time.Day < 10 ? "0" + time.Day.ToString() : time.Day.ToString()) + "T"
                   + (time.Hour < 10 ? "0" + time.Hour.ToString() : time.Hour.ToString()) + ":"
                   + (time.Minute < 10 ? "0" + time.Minute.ToString() : time.Minute.ToString()) + ":"
                   + (time.Second < 10 ? "0" + time.Second.ToString() : time.Second.ToString());
        }

        /// <summary>
        /// Reverses convertTo1cDate. It splits at "T", then splits the date at "-" and the time at
        /// ":", and builds a DateTime with unspecified kind. Input without a time part makes
        /// time[1] throw, and fractional seconds or a zone suffix make ToInt32 fail.
        /// </summary>
        protected DateTime convertDateFrom1c(string strTime)
        {
            //2014-08-26T15:44:55
            string[] time = strTime.Split('T');
            string[] date = time[0].Split('-');
            string[] hour = time[1].Split(':');
            return new DateTime(Convert.ToInt32(date[0]), Convert.ToInt32(date[1]), Convert.ToInt32(date[2]), Convert.ToInt32(hour[0]), Convert.ToInt32(hour[1]), Convert.ToInt32(hour[2]));
        }
        #endregion
        #region Создание контрагента
        /// <summary>
        /// Builds a one-element list holding the counterparty object, filled from the server's
        /// candidate data. The object and its link take npp without advancing it, so the caller
        /// sets the number first. ЭтоГруппа is written by bool.ToString as "True" or "False", which
        /// GetCandidateFrom1cXmlObj still parses because Convert.ToBoolean ignores letter case.
        /// </summary>
        public List<x1cObj> createObjContagent(int candidateId, string contrAgentNpp, string contrAgentGuid, bool Group, ref int npp)
        {
            List<x1cObj> contragent = new List<x1cObj>();

            var candidate = ServerProxyCommon.Instance.Get1cContragent(candidateId);
            x1cObj contrAgentObj = new x1cObj();
            contrAgentObj.Npp = npp.ToString();
            List<x1cProp> contrAgentProp = new List<x1cProp>();
            x1cLink contrAgentLink1 = new x1cLink();
            contrAgentLink1.Npp = npp.ToString();
            contrAgentLink1.Props.Add(new x1cProp("{УникальныйИдентификатор}", "Строка", contrAgentGuid));
            contrAgentLink1.Props.Add(new x1cProp("ЭтоГруппа", "Булево", Group.ToString()));

            contrAgentProp.Add(new x1cProp());
            contrAgentProp.Last().Name = "ВидКонтрагента";
            contrAgentProp.Last().Type = "ПеречислениеСсылка.ВидыКонтрагентов";
            // The counterparty kind is fixed as "Организация" for every export.
            contrAgentProp.Last().Value = "Организация";



            contrAgentProp.Add(new x1cProp());
            contrAgentProp.Last().Name = "Бюджет";
            contrAgentProp.Last().Type = "СправочникСсылка.Бюджеты";
            contrAgentProp.Last().Value = "";

            contrAgentProp.Add(new x1cProp());
            contrAgentProp.Last().Name = "ИНН";
            contrAgentProp.Last().Type = "Строка";
            contrAgentProp.Last().Value = candidate.INN;


            contrAgentProp.Add(new x1cProp());
            contrAgentProp.Last().Name = "КПП";
            contrAgentProp.Last().Type = "Строка";
            contrAgentProp.Last().Value = candidate.KPP;


            contrAgentProp.Add(new x1cProp());
            contrAgentProp.Last().Name = "Наименование";
            contrAgentProp.Last().Type = "Строка";
            contrAgentProp.Last().Value = candidate.Name;


            contrAgentProp.Add(new x1cProp());
            contrAgentProp.Last().Name = "НаименованиеПолное";
            contrAgentProp.Last().Type = "Строка";
            contrAgentProp.Last().Value = candidate.FullName;


            contrAgentProp.Add(new x1cProp());
            contrAgentProp.Last().Name = "ПометкаУдаления";
            contrAgentProp.Last().Type = "Булево";
            contrAgentProp.Last().Value = "false";

            contrAgentProp.Add(new x1cProp("КодОКПО", "Строка", candidate.OKPO));
            contrAgentProp.Add(new x1cProp("КодОКАТО", "Строка", candidate.OKATO));


            contrAgentProp.Add(new x1cProp());
            contrAgentProp.Last().Name = "Родитель";
            contrAgentProp.Last().Type = "СправочникСсылка.Контрагенты";
            contrAgentProp.Last().Value = "";



            contrAgentObj.Elements.AddRange(contrAgentProp);
            contrAgentObj.Link = contrAgentLink1;
            contrAgentObj.PravName = "Контрагенты";

            contragent.Add(contrAgentObj);

            return contragent;
        }

        #endregion
        #endregion





        #endregion
    }
}
