/*
 * Lists competition documents from the server in a filterable, sortable list and lets the operator
 * change a document's status, open it, view its history, preview protocols and export files. The
 * constructor loads reference data such as statuses, document types, competition types, users and
 * trade platforms into dsFilterData. The Load handler must then run MappingControls,
 * ReadXMLConfig, SetDocumentsColumns and RefreshData in that order, because the later steps look
 * up names in _controlsMapping. RefreshData turns the checked filters into strings, queries the
 * server into dsDocuments and rebuilds the rows. Column order, width and visibility, and filter
 * visibility, are written back into the in-memory GUI configuration XML. File export runs on a
 * background thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Threading;
using System.Diagnostics;

using Velvotra.Common;
using Velvotra.Controls;
using Velvotra.CompetitionDocuments;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// User control holding the filter panels, the document list and the action buttons. The static
    /// column headers and the per-instance _controlsMapping together decide which columns exist and
    /// which data field each one shows.
    /// </summary>
    public class CompetitionDocumentDirectory : UserControl
    {
        #region Fields
        /// <summary>
        /// Raised by buttonSelectDocuments_Click with the WordDoc_Id values of all checked rows,
        /// separated by spaces.
        /// </summary>
        public event EventHandler<DocumentsSelectedEventArgs> DocumentsSelected;

        /// <summary>
        /// Parent item under which CreateViewMenu builds the Filters and Columns submenus before
        /// attaching them to the menu it is given.
        /// </summary>
        public System.Windows.Forms.MenuItem view = new System.Windows.Forms.MenuItem("Вид");
        /// <summary>
        /// Sort expression column for DataTable.Select in FillDocuments; listDocuments_ColumnClick
        /// replaces it with a WordDoc column name.
        /// </summary>
        string _sortCriteria = "ReestrNumberSort";
        /// <summary>
        /// Sort direction; it flips only when the column that is already the sort key is clicked
        /// again.
        /// </summary>
        bool _sortASC = true;

        /// <summary>
        /// Master list and order of every possible document column. A column that is shown again is
        /// inserted at its position in this list, counted among the columns currently shown. The
        /// instance initializer can use the static headers because static fields are initialized
        /// before any instance exists. columnNote is appended later by MappingControls, and only
        /// when its parameter is on.
        /// </summary>
        List<ColumnHeader> _headers = new List<ColumnHeader>()
            { columnN, columnReestrNumber, columnCompetitionName, columnDocument, columnStatus, columnDateCreate, columnCompetitionOwner, columnFirstOnConfirmDate, columnOnConfirmDate, columnRejectedDate, columnRejectComment, columnConfirmedDate, columnConfirmedUser, columnSentToMedia, columnSentToMediaUser, columnPublicDate, columnPublicUser, columnCancelPublicDate, columnCancelPublicUser, columnReestrNumberOS, columnDateSentToOS, columnEP };

        /// <summary>
        /// These headers are static, so every instance of the control shares the same ColumnHeader
        /// objects. Their Text, Width and Name are set in InitialiseComponentAdditional. columnN
        /// gets no Name, so it never appears in the mapping or the configuration.
        /// </summary>
        static ColumnHeader columnN = new ColumnHeader();
        static ColumnHeader columnReestrNumber = new ColumnHeader();
        static ColumnHeader columnDocument = new ColumnHeader();
        static ColumnHeader columnStatus = new ColumnHeader();
        static ColumnHeader columnDateCreate = new ColumnHeader();
        static ColumnHeader columnCompetitionOwner = new ColumnHeader();
        static ColumnHeader columnFirstOnConfirmDate = new ColumnHeader();
        static ColumnHeader columnOnConfirmDate = new ColumnHeader();
        static ColumnHeader columnRejectedDate = new ColumnHeader();
        static ColumnHeader columnRejectComment = new ColumnHeader();
        static ColumnHeader columnConfirmedDate = new ColumnHeader();
        static ColumnHeader columnConfirmedUser = new ColumnHeader();
        static ColumnHeader columnSentToMedia = new ColumnHeader();
        static ColumnHeader columnSentToMediaUser = new ColumnHeader();
        static ColumnHeader columnPublicDate = new ColumnHeader();
        static ColumnHeader columnPublicUser = new ColumnHeader();
        static ColumnHeader columnCancelPublicDate = new ColumnHeader();
        static ColumnHeader columnCancelPublicUser = new ColumnHeader();
        static ColumnHeader columnCompetitionName = new ColumnHeader();
        static ColumnHeader columnNote = new ColumnHeader();
        static ColumnHeader columnReestrNumberOS = new ColumnHeader();
        static ColumnHeader columnDateSentToOS = new ColumnHeader();
        static ColumnHeader columnEP = new ColumnHeader();

        /// <summary>
        /// Maps a control or column Name, the key, to its name in the GUI configuration, the value.
        /// For columns the value is also the WordDoc data column whose value fills the cell and
        /// sets the sort order. It is filled once by MappingControls during Load.
        /// </summary>
        Dictionary<string, string> _controlsMapping = new Dictionary<string, string>();

        /// <summary>
        /// Result of the last document query. After NormalizeDataSet its "WordDoc" table is keyed
        /// by WordDoc_Id, which every list item stores in its Tag for Rows.Find.
        /// </summary>
        private DataSet dsDocuments;
        /// <summary>
        /// Reference data fetched once in FillStartData, with the tables WordDocStatus, DocType,
        /// Competition_Type, User and TradePlatforms read in this control.
        /// </summary>
        private DataSet dsFilterData;
        #endregion

        /// <summary>
        /// Carries the fields DownloadFiles needs for each checked document. buttonGetFiles_Click
        /// builds these on the UI thread before the export thread starts.
        /// </summary>
        private class DocumentData
        {
            public int ID { get; set; }
            public string DocName { get; set; }
            public string CompCode { get; set; }
            public int Comp_Id { get; set; }
        }

        public MainForm MainForm { get; set; }

        /// <summary>
        /// InitializeComponent creates the controls, InitialiseComponentAdditional names the static
        /// headers that MappingControls later uses as keys, and FillStartData makes a server call.
        /// Constructing the control therefore needs the server proxy to be reachable. Columns are
        /// not added to listDocuments here; that happens on Load.
        /// </summary>
        public CompetitionDocumentDirectory()
        {
            InitializeComponent();

            InitialiseComponentAdditional();

            FillStartData();
        }

        /// <summary>
        /// Returns every status row in Sort order, no matter how the Filter column used by the
        /// status-change combo is set.
        /// </summary>
        public DataRow[] Statuses
        {
            get { return dsFilterData.Tables["WordDocStatus"].Select(string.Empty, "Sort"); }
        }

        #region Methods
        internal void FillViewMenu(System.Windows.Forms.MenuItem menu)
        {
            CreateViewMenu(menu);
        }

        /// <summary>
        /// Clears the target menu and rebuilds it. The Filters submenu has four fixed entries whose
        /// Tag is the group box Name and whose check mark comes from the configuration. The Columns
        /// submenu follows the order of the Column elements in the configuration, not the order of
        /// _headers. Each entry's Tag is the configuration name.
        /// </summary>
        private void CreateViewMenu(System.Windows.Forms.MenuItem menu)
        {
            menu.MenuItems.Clear();

            System.Windows.Forms.MenuItem filters = view.MenuItems.Add("Фильтры");

            System.Windows.Forms.MenuItem item = filters.MenuItems.Add("Статусы", filterMenu_OnClick);
            item.Checked = GetFilterVisible(groupStatuses.Name);
            item.Tag = groupStatuses.Name;

            item = filters.MenuItems.Add("Изменение документа", filterMenu_OnClick);
            item.Checked = GetFilterVisible(groupHistory.Name);
            item.Tag = groupHistory.Name;

            item = filters.MenuItems.Add("Тип торгов", filterMenu_OnClick);
            item.Checked = GetFilterVisible(groupCompetitionTypes.Name);
            item.Tag = groupCompetitionTypes.Name;

            item = filters.MenuItems.Add("Тип документа", filterMenu_OnClick);
            item.Checked = GetFilterVisible(groupDocumentTypes.Name);
            item.Tag = groupDocumentTypes.Name;

            menu.MenuItems.Add(filters);

            IEnumerable<XElement> xColumns =
               OperatorConfig.Instance.GUIConfig.Root.XPathSelectElements("./CompetitionDocumentsList/Columns/Column");

            if (xColumns != null)
            {
                System.Windows.Forms.MenuItem columns = view.MenuItems.Add("Колонки");
                string columnName;
                foreach (XElement child in xColumns)
                {
                    if (child.Attribute("name") != null)
                    {
                        columnName = ColumnNameByMapping(child.Attribute("name").Value);
                        // Configuration entries with no mapped column are skipped, for example the
                        // note column's entry when MappingControls did not add it.
                        if (columnName == string.Empty)
                            continue;

                        // Header names are unique, so this inner search adds at most one menu item
                        // for each configuration entry.
                        foreach (ColumnHeader column in _headers)
                        {
                            if (column.Name == columnName)
                            {
                                item = columns.MenuItems.Add(column.Text, columnMenu_OnClick);
                                item.Checked = GetColumnVisible(columnName);
                                // The Tag holds the configuration name, not the header Name;
                                // columnMenu_OnClick maps it back through ColumnNameByMapping.
                                item.Tag = child.Attribute("name").Value;
                            }
                        }
                    }
                }

                menu.MenuItems.Add(columns);
            }
        }

        /// <summary>
        /// Reverse lookup from a configuration name to its mapping key. It scans the keys in
        /// enumeration order and returns the first match, or an empty string when no key maps to
        /// the value.
        /// </summary>
        private string ColumnNameByMapping(string mapping)
        {
            if (!_controlsMapping.ContainsValue(mapping))
                return string.Empty;

            foreach (string key in _controlsMapping.Keys)
            {
                if (_controlsMapping[key] == mapping)
                    return key;
            }
            return string.Empty;
        }

        /// <summary>
        /// A column counts as visible when there is no configuration, no Column element or no
        /// Visible child. When Visible is present, only a case-insensitive "true" means visible:
        /// "False" or "yes" both return false. The name must be a mapping key, or the dictionary
        /// indexer throws KeyNotFoundException.
        /// </summary>
        private bool GetColumnVisible(string name)
        {
            if (OperatorConfig.Instance.GUIConfig == null)
                return true;

            string path = string.Format("./CompetitionDocumentsList/Columns/Column[@name='{0}']", _controlsMapping[name]);

            XElement xColumn = OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement(path);
            if (xColumn == null)
                return true;

            return xColumn.Element("Visible") == null || xColumn.Element("Visible").Value.ToLower() == bool.TrueString.ToLower();
        }

        /// <summary>
        /// Uses the same defaults and the same comparison as GetColumnVisible, but for Filter
        /// elements. It returns true when the Filters section itself is missing.
        /// </summary>
        private bool GetFilterVisible(string name)
        {
            XElement xFilters =
                OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement("./CompetitionDocumentsList/Filters");
            if (xFilters == null)
                return true;
            
            string path = string.Format("./CompetitionDocumentsList/Filters/Filter[@name='{0}']", _controlsMapping[name]);

            XElement xFilter = OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement(path);
            if (xFilter == null)
                return true;

            return xFilter.Element("Visible") == null || xFilter.Element("Visible").Value.ToLower() == bool.TrueString.ToLower();
        }

        /// <summary>
        /// Чтение конфигурации интерфейса для фильтров
        /// </summary>
        private void ReadXMLConfig()
        {
            // Applies the stored visibility of each Filter element to its group box. Each Filter
            // is expected to have a name attribute and a Visible child, and both are read without
            // a null check. It needs the mapping, so it runs after MappingControls.
            if (OperatorConfig.Instance.GUIConfig == null)
                return;

            XElement xFilters = 
                OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement("./CompetitionDocumentsList/Filters");

            if (xFilters == null)
                return;

            foreach (XElement filter in xFilters.Elements("Filter"))
            {
                XElement visible = filter.Element("Visible");
                SetFiltesVisible(filter.Attribute("name").Value, visible.Value.ToLower() == bool.TrueString.ToLower());
            }
        }

        /// <summary>
        /// Finds the control whose mapping value equals the configuration name and searches child
        /// controls recursively. It stops at the first control found. A name with no mapping
        /// changes nothing.
        /// </summary>
        private void SetFiltesVisible(string filter, bool visible)
        {
            foreach (string key in _controlsMapping.Keys)
            {
                if (_controlsMapping[key] != filter)
                    continue;

                Control[] c = this.Controls.Find(key, true);
                if (c.Length > 0)
                {
                    c[0].Visible = visible;
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces the document set with the server's result for a status and two numeric bounds,
        /// then redraws the list. The status and document-type lists are only filled if they are
        /// still empty, and the owner combo is not rebuilt here, unlike in RefreshData.
        /// </summary>
        public void OutsideFillingList(string status, long ts, long ts2)
        {
            dsDocuments = ServerProxyCommon.Instance.GetCompNewDocList(status, ts, ts2);
            
            NormalizeDataSet();
            FillStatusesList();
            FillDocumentTypeList();
            FillDocuments();
        }

        /// <summary>
        /// The primary key on WordDocStatus lets bChangeStatus_Click look up a status name with
        /// Rows.Find. No document is selected yet at this point, so FillStatusesForChange does not
        /// touch dsDocuments.
        /// </summary>
        private void FillStartData()
        {
            dsFilterData = ServerProxyCommon.Instance.GetCompetitionDocumentStartData();
            dsFilterData.Tables["WordDocStatus"].PrimaryKey = new DataColumn[] { dsFilterData.Tables["WordDocStatus"].Columns["WordDocStatus_Id"] };

            FillStatusesList();
            FillDocumentTypeList();
            FillCompetitionTypesList();
            FillMethodsList();
            FillStatusesForChange();
            FillTradePlatforms();
        }

        private void FillStatusesForChange()
        {
            // The Filter column is added only once; later calls reuse it and overwrite its values.
            if (!dsFilterData.Tables["WordDocStatus"].Columns.Contains("Filter"))
                dsFilterData.Tables["WordDocStatus"].Columns.Add("Filter", typeof(bool));

            // oldId stays empty when nothing is selected or the status is null. The permission key
            // is then "-" followed by the target status, for example "-NEW".
            string oldId = string.Empty;

            if (listDocuments.SelectedItems.Count != 0)
            {
                ListViewItem lvi = listDocuments.SelectedItems[0];
                DataRow dataRow = dsDocuments.Tables["WordDoc"].Rows.Find(lvi.Tag);

                if (dataRow != null)
                    oldId = dataRow.IsNull("WordDocStatus_Id") ? string.Empty : dataRow["WordDocStatus_Id"].ToString();
            }

            string statusId;
            foreach (DataRow row in dsFilterData.Tables["WordDocStatus"].Select(string.Empty, "Sort"))
            {
                statusId = row["WordDocStatus_Id"].ToString();

                // Each status is marked with whether the local permissions allow moving from the
                // current status to it. For a selected document in NEW and the candidate
                // ONCONFIRM, the key is "NEW-ONCONFIRM".
                row["Filter"] = PermissionSet.LocalPermissions["WordDoc", oldId + "-" + statusId];
            }

            dsFilterData.Tables["WordDocStatus"].DefaultView.Sort = "Sort";
            // The filter keeps only rows whose Filter is true. Binding a DataTable binds its
            // DefaultView, so the combo lists only the permitted target statuses, in Sort order.
            dsFilterData.Tables["WordDocStatus"].DefaultView.RowFilter = "Filter = 1";

            cbCompDocStatus.ValueMember = "WordDocStatus_Id";
            cbCompDocStatus.DisplayMember = "StatusName";
            cbCompDocStatus.DataSource = dsFilterData.Tables["WordDocStatus"];
        }

        /// <summary>
        /// Builds the fixed list of history events. Each row is checked, and its Tag is the event
        /// name sent to the server. Three rows get an embedded LinkLabel in column 1 whose bool Tag
        /// switches between Да and Нет. RefreshData uses that Tag to send the event in either the
        /// main event list or the criteria list.
        /// </summary>
        private void FillMethodsList()
        {
            listMethods.Items.Clear();
            ComboBox comboBoxEmbedded = new ComboBox();
            LinkLabel labelFilter = new LinkLabel();

            ListViewItem lvi = new ListViewItem("Создан");
            lvi.SubItems.Add(string.Empty);
            lvi.Checked = true;
            lvi.Tag = "WordDocChangeStatusNEW";
            listMethods.Items.Add(lvi);

            lvi = new ListViewItem("На проверку");
            lvi.SubItems.Add(string.Empty);
            lvi.Checked = true;
            lvi.Tag = "WordDocChangeStatusONCONFIRM";
            listMethods.Items.Add(lvi);

            lvi = new ListViewItem("Проверен");
            lvi.SubItems.Add(string.Empty);
            lvi.Checked = true;
            lvi.Tag = "WordDocChangeStatusCONFIRMED";
            listMethods.Items.Add(lvi);

            lvi = new ListViewItem("На доработку");
            lvi.SubItems.Add(string.Empty);
            lvi.Checked = true;
            lvi.Tag = "WordDocChangeStatusREJECTED";
            listMethods.Items.Add(lvi);

            lvi = new ListViewItem("Размещение");
            lvi.SubItems.Add("Да");
            lvi.Checked = true;
            lvi.Tag = "WordDocChangeStatusPUBLIC";
            listMethods.Items.Add(lvi);

            // The link starts with the subitem's text and a true Tag, which labelFilter_Click
            // flips on each click.
            labelFilter = new LinkLabel();
            labelFilter.Tag = true;
            labelFilter.Text = lvi.SubItems[1].Text;
            labelFilter.Click += labelFilter_Click;
            listMethods.AddEmbeddedControl(labelFilter, 1, lvi.Index);

            lvi = new ListViewItem("Размещение отменено");
            lvi.SubItems.Add(string.Empty);
            lvi.Checked = true;
            lvi.Tag = "WordDocChangeCANCELPUBLIC";
            listMethods.Items.Add(lvi);

            // This row's subitem text is empty, so its link shows no text until the first click
            // sets the Tag to false and the text to Нет.
            labelFilter = new LinkLabel();
            labelFilter.Tag = true;
            labelFilter.Text = lvi.SubItems[1].Text;
            labelFilter.Click += labelFilter_Click;
            listMethods.AddEmbeddedControl(labelFilter, 1, lvi.Index);

            lvi = new ListViewItem("Выгрузка файла");
            lvi.SubItems.Add("Да");
            lvi.Checked = true;
            lvi.Tag = "WordDocSentToMedia";
            listMethods.Items.Add(lvi);

            labelFilter = new LinkLabel();
            labelFilter.Tag = true;
            labelFilter.Text = lvi.SubItems[1].Text;
            labelFilter.Click += labelFilter_Click;
            listMethods.AddEmbeddedControl(labelFilter, 1, lvi.Index);
        }

        /// <summary>
        /// Rebuilds the user combo from the users of the currently selected authorized agency; with
        /// no agency, the filter uses organization -1. Active users come first, then users sorted
        /// by full name. The item at index 0, "(Все)", has a null value, which RefreshData passes
        /// on as "no user filter". The chosen user is kept by matching its id.
        /// </summary>
        private void FillOwnersList(String user)
        {
            AuthorizedAgency aa = GlobalOperatorInfo.SelectedAuthorizedAgency;
            int organizationID = aa == null ? -1 : aa.Id;

            // The same Select runs again below, and this count sizes both arrays, so both queries
            // must return the same rows.
            int size = dsFilterData.Tables["User"]
                .Select(string.Format("User_Org_id={0}", organizationID), "Active DESC, Full_Name").Length;
            
            string[] values = new string[size + 1];
            string[] names = new string[size + 1];


            values[0] = null;
            names[0] = "(Все)";

            int i = 1;

            foreach (DataRow row in dsFilterData.Tables["User"]
                .Select(string.Format("User_Org_id={0}", organizationID), "Active DESC, Full_Name"))
            {
                values[i] = (string)row["User_Id"];
                // Shows Full_Name, or User_Name when Full_Name is null or empty.
                if ((row.IsNull("Full_Name")) || ((string)row["Full_Name"] == string.Empty))
                {
                    names[i] = (string)row["User_Name"];
                }
                else
                {
                    names[i] = (string)row["Full_Name"];
                }
                i++;
            }

            // Clearing the items resets SelectedIndex to -1, so the fallback below picks "(Все)"
            // when the previous user is no longer in the list.
            comboBoxUsers.Items.Clear();
            for (int j = 0; j < size + 1; j++)
            {
                comboBoxUsers.Items.Add(new ListItem(values[j], names[j]));
            }

            if (!string.IsNullOrEmpty(user))
            {
                // If more than one item has the same id, the last match stays selected.
                for (int n = 0; n < comboBoxUsers.Items.Count; n++)
                {
                    if ((((ListItem)comboBoxUsers.Items[n]).ValueObject != null) && 
                        (((ListItem)comboBoxUsers.Items[n]).ValueObject.ToString() == user))
                    {
                        comboBoxUsers.SelectedIndex = n;
                    }
                }
            }

            if (comboBoxUsers.SelectedIndex < 0)
                comboBoxUsers.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills the platform combo with an empty first entry that has a null value, meaning no
        /// platform filter, followed by the platforms in table row order. After Items.Clear the
        /// selection is -1, so the first entry is selected.
        /// </summary>
        private void FillTradePlatforms()
        {
            int size = dsFilterData.Tables["TradePlatforms"].Rows.Count;

            int?[] values = new int?[size + 1];
            string[] names = new string[size + 1];

            values[0] = null;
            names[0] = string.Empty;
            int i = 1;

            foreach (DataRow row in dsFilterData.Tables["TradePlatforms"].Rows)
            {
                // The casts expect non-null TradePlatforms_Id and Name values.
                values[i] = (int)row["TradePlatforms_Id"];
                names[i] = (string)row["Name"];

                i++;
            }

            comboBoxTradePlatforms.Items.Clear();
            for (int j = 0; j < size + 1; j++)
            {
                comboBoxTradePlatforms.Items.Add(new ListItem(values[j], names[j]));
            }

            if (comboBoxTradePlatforms.SelectedIndex < 0)
                comboBoxTradePlatforms.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets the default history date range to the month ending now, fits two filter columns to
        /// their lists, and gives the static headers their captions, widths and Names. Those Names
        /// become the keys in MappingControls. Each new instance sets the same values again on the
        /// shared headers.
        /// </summary>
        private void InitialiseComponentAdditional()
        {
            dateSelectFinish.Value = DateTime.Now;
            dateSelectStart.Value = DateTime.Now.AddMonths(-1);
            
            columnCompetitionTypes.Width = listCompetitionTypes.ClientSize.Width - 20;
            columnMethodFilter.Width = listMethods.ClientSize.Width - columnMethodFilterCriteria.Width - 20;

            // columnN has no Name, so it is left out of the mapping, the configuration, sorting
            // and cell filling. Its cell shows the row number.
            columnN.Text = "#";
            columnN.Width = 40;

            columnReestrNumber.Text = "№ торгов";
            columnReestrNumber.Width = 100;
            columnReestrNumber.Name = "columnReestrNumber";

            columnDocument.Text = "Документ";
            columnDocument.Width = 150;
            columnDocument.Name = "columnDocument";

            columnStatus.Text = "Статус";
            columnStatus.Width = 100;
            columnStatus.Name = "columnStatus";

            columnDateCreate.Text = "Дата создания";
            columnDateCreate.Width = 100;
            columnDateCreate.Name = "columnDateCreate";

            columnCompetitionOwner.Text = "Исполнитель";
            columnCompetitionOwner.Width = 100;
            columnCompetitionOwner.Name = "columnCompetitionOwner";

            columnFirstOnConfirmDate.Text = "Первая дата на проверку";
            columnFirstOnConfirmDate.Width = 130;
            columnFirstOnConfirmDate.Name = "columnFirstOnConfirmDate";

            columnOnConfirmDate.Text = "Дата на проверку";
            columnOnConfirmDate.Width = 130;
            columnOnConfirmDate.Name = "columnOnConfirmDate";

            columnRejectedDate.Text = "Дата на доработку";
            columnRejectedDate.Width = 130;
            columnRejectedDate.Name = "columnRejectedDate";

            columnRejectComment.Text = "Причина доработки";
            columnRejectComment.Width = 100;
            columnRejectComment.Name = "columnRejectComment";

            columnConfirmedDate.Text = "Дата проверки";
            columnConfirmedDate.Width = 130;
            columnConfirmedDate.Name = "columnConfirmedDate";

            columnConfirmedUser.Text = "Проверил";
            columnConfirmedUser.Width = 100;
            columnConfirmedUser.Name = "columnConfirmedUser";

            columnSentToMedia.Text = "Дата выгрузки файла";
            columnSentToMedia.Width = 130;
            columnSentToMedia.Name = "columnSentToMedia";

            columnSentToMediaUser.Text = "Выгрузил файл";
            columnSentToMediaUser.Width = 100;
            columnSentToMediaUser.Name = "columnSentToMediaUser";

            columnPublicDate.Text = "Дата размещения";
            columnPublicDate.Width = 130;
            columnPublicDate.Name = "columnPublicDate";

            columnPublicUser.Text = "Разместил";
            columnPublicUser.Width = 100;
            columnPublicUser.Name = "columnPublicUser";

            columnCancelPublicDate.Text = "Размещение отменено";
            columnCancelPublicDate.Width = 100;
            columnCancelPublicDate.Name = "columnCancelPublicDate";

            columnCancelPublicUser.Text = "Размещение отменил";
            columnCancelPublicUser.Width = 100;
            columnCancelPublicUser.Name = "columnCancelPublicUser";

            columnCompetitionName.Text = "Наименование торгов";
            columnCompetitionName.Width = 100;
            columnCompetitionName.Name = "columnCompetitionName";

            columnNote.Text = "Изменения в системе";
            columnNote.Width = 100;
            columnNote.Name = "columnNote";

            columnReestrNumberOS.Text = "Реестровый номер ООС";
            columnReestrNumberOS.Width = 100;
            columnReestrNumberOS.Name = "columnReestrNumberOS";

            columnDateSentToOS.Text = "Дата отправки на ООС";
            columnDateSentToOS.Width = 100;
            columnDateSentToOS.Name = "columnDateSentToOS";

            columnEP.Text = "Электронная площадка";
            columnEP.Width = 100;
            // This header's Name equals its configuration name and data column, "EP", unlike the
            // "column…" pattern of the others.
            columnEP.Name = "EP";
        }

        /// <summary>
        /// Collects every filter into the parameters of one server query, then refreshes the
        /// dependent lists. If nothing is checked in a list, an empty string is sent for it.
        /// </summary>
        private void RefreshData()
        {
            string statuses = string.Empty;

            foreach (ListViewItem item in listStatuses.Items)
            {
                if (item.Checked)
                {
                    DataRow row = item.Tag as DataRow;

                    // Status ids are joined with commas, for example "NEW,ONCONFIRM". The id comes
                    // from the DataRow that FillStatusesList stored in the Tag.
                    if (row != null)
                        statuses = statuses + (statuses == string.Empty ? string.Empty : ",") + row["WordDocStatus_Id"].ToString();
                }
            }

            string hDimFilter = string.Empty;
            string hDimFilterCriteria = string.Empty;

            // A checked event whose link is set to Нет (Tag false) goes into hDimFilterCriteria.
            // Any other checked event, with no link or with Да, goes into hDimFilter. For example,
            // if only Размещение is set to Нет, that event's Tag goes into the criteria string and
            // the other checked events go into the main string.
            foreach (ListViewItem item in listMethods.CheckedItems)
            {
                Control ctrl = listMethods.GetEmbeddedControl(1, item.Index);
                if ((ctrl != null) && (ctrl.Tag is bool) && !((bool)ctrl.Tag))
                {
                    hDimFilterCriteria = hDimFilterCriteria + (hDimFilterCriteria == string.Empty ? string.Empty : ",") + item.Tag.ToString();
                }
                else
                {
                    hDimFilter = hDimFilter + (hDimFilter == string.Empty ? string.Empty : ",") + item.Tag.ToString();
                }
            }

            string competitionTypes = string.Empty;

            foreach (ListViewItem item in listCompetitionTypes.CheckedItems)
            {
                // Competition and document types are joined with spaces, not commas.
                competitionTypes = competitionTypes + (competitionTypes == string.Empty ? string.Empty : " ") + item.Tag.ToString();
            }

            string documentTypes = string.Empty;

            foreach (ListViewItem item in listDocumentType.CheckedItems)
            {
                documentTypes = documentTypes + (documentTypes == string.Empty ? string.Empty : " ") + item.Tag.ToString();
            }

            // The pickers return nullable dates, so an empty picker sends null for that bound.
            DateTime? startDate = dateSelectStart.Value;
            DateTime? finishDate = dateSelectFinish.Value;
            DateTime? startSentToMediaDate = dateSentToMediaStart.Value;
            DateTime? finishSentToMediaDate = dateSentToMediaFinish.Value;
            DateTime? startPlannedPublicDate = plannedDatePublicStart.Value;
            DateTime? finishPlannedPublicDate = plannedDatePublicFinish.Value;
            // Null when "(Все)" is chosen, because its value is null.
            string user = comboBoxUsers.SelectedItem == null ? null : (string)((ListItem)comboBoxUsers.SelectedItem).ValueObject;

            // Null when the empty first platform entry is chosen.
            int? tpId = comboBoxTradePlatforms.SelectedItem == null ? null : (int?)((ListItem)comboBoxTradePlatforms.SelectedItem).ValueObject;

            AuthorizedAgency aa = GlobalOperatorInfo.SelectedAuthorizedAgency;
            int organizationID = aa == null ? -1 : aa.Id;

            dsDocuments = ServerProxyCommon.Instance.GetCompetitionDocumentsList(statuses, hDimFilter, startDate, finishDate,
                user, textBoxReestrNumber.Text, competitionTypes, startSentToMediaDate, finishSentToMediaDate,
                startPlannedPublicDate, finishPlannedPublicDate, hDimFilterCriteria, documentTypes, tpId, textBoxReestrNumberOS.Text,
                organizationID);

            // The key must be set before anything calls Rows.Find with a list item's Tag. The
            // owner list is rebuilt last and keeps the user used in this query.
            NormalizeDataSet();
            FillStatusesList();
            FillDocuments();
            FillOwnersList(user);
        }

        /// <summary>
        /// Sets WordDoc_Id as the key of the WordDoc table, or does nothing when no document set
        /// has been loaded.
        /// </summary>
        private void NormalizeDataSet()
        {
            if (dsDocuments == null)
                return;

            dsDocuments.Tables["WordDoc"].PrimaryKey = new DataColumn[] { dsDocuments.Tables["WordDoc"].Columns["WordDoc_Id"] };
        }

        /// <summary>
        /// Fills the list only once; later calls return early because items already exist. Every
        /// type starts checked, and each item's Tag is its DocType_Id.
        /// </summary>
        private void FillDocumentTypeList()
        {
            if (listDocumentType.Items.Count > 0)
                return;

            listDocumentType.Items.Clear();

            string columnText = string.Empty;

            ListViewItem lvi;
            foreach (DataRow row in dsFilterData.Tables["DocType"].Rows)
            {
                lvi = new ListViewItem();
                lvi.Text = row["DocName"].ToString();
                lvi.Tag = row["DocType_Id"];
                lvi.Checked = true;

                if (columnText.Length < lvi.Text.Length)
                    columnText = lvi.Text;

                listDocumentType.Items.Add(lvi);
            }
        }

        /// <summary>
        /// Fills the list only once. Every competition type starts checked, and each item's Tag is
        /// its Competition_Type value.
        /// </summary>
        private void FillCompetitionTypesList()
        {
            if (listCompetitionTypes.Items.Count > 0)
                return;

            listCompetitionTypes.Items.Clear();

            ListViewItem lvi;
            foreach (DataRow row in dsFilterData.Tables["Competition_Type"].Rows)
            {
                lvi = new ListViewItem();
                lvi.Text = row["Competition_Type_Text"].ToString();
                lvi.Tag = row["Competition_Type"];
                lvi.Checked = true;

                listCompetitionTypes.Items.Add(lvi);
            }
        }

        /// <summary>
        /// Fills the list once, in Sort order. Only the NEW status starts checked. The Tag is the
        /// whole status row, from which RefreshData reads WordDocStatus_Id.
        /// </summary>
        private void FillStatusesList()
        {
            if (listStatuses.Items.Count > 0)
                return;

            listStatuses.Items.Clear();

            ListViewItem lvi;
            foreach (DataRow row in dsFilterData.Tables["WordDocStatus"].Select(string.Empty, "Sort"))
            {
                lvi = new ListViewItem();
                lvi.Text = row["StatusName"].ToString();
                lvi.Tag = row;
                if (row["WordDocStatus_Id"].ToString() == "NEW")
                    lvi.Checked = true;
                listStatuses.Items.Add(lvi);
            }
        }

        /// <summary>
        /// Reverse lookup like ColumnNameByMapping, but without the ContainsValue pre-check; it
        /// returns an empty string when nothing matches.
        /// </summary>
        private string FindColumnByMapping(string mapping)
        {
            foreach (string column in _controlsMapping.Keys)
            {
                if (_controlsMapping[column] == mapping)
                    return column;
            }
            return string.Empty;
        }

        /// <summary>
        /// Установка видимости и позиций колонок
        /// </summary>
        private void SetDocumentsColumns()
        {
            // Adds the configured columns to the document list. It removes the headers whose
            // Visible is a case-insensitive "false", keeps those that have no Column element or no
            // Visible child, and adds the rest in _headers order. It must run once, after
            // MappingControls.
            List<ColumnHeader> headers = new List<ColumnHeader>(_headers);

            foreach (ColumnHeader header in _headers)
            {
                if (_controlsMapping.ContainsKey(header.Name))
                {
                    XElement xColumn =
                        OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement(
                            string.Format("./CompetitionDocumentsList/Columns/Column[@name='{0}']", _controlsMapping[header.Name]));
                    if (xColumn != null)
                    {
                        if (xColumn.Element("Visible") != null && xColumn.Element("Visible").Value.ToLower() == bool.FalseString.ToLower())
                            headers.Remove(header);
                    }
                }
            }

            listDocuments.Columns.AddRange(headers.ToArray());

            foreach (ColumnHeader column in listDocuments.Columns)
            {
                if (_controlsMapping.ContainsKey(column.Name))
                {
                    XElement xColumn =
                        OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement(
                            string.Format("./CompetitionDocumentsList/Columns/Column[@name='{0}']", _controlsMapping[column.Name]));
                    if (xColumn != null)
                    {
                        if (xColumn.Element("DisplayIndex") != null)
                        {
                            // The (int) cast on an XElement parses its text and throws
                            // FormatException for non-numeric text. With 10 columns shown, a
                            // stored DisplayIndex of 14 becomes 9.
                            if ((int)xColumn.Element("DisplayIndex") >= listDocuments.Columns.Count)
                            {
                                column.DisplayIndex = listDocuments.Columns.Count - 1;
                            }
                            else
                            {
                                column.DisplayIndex = (int)xColumn.Element("DisplayIndex");
                            }
                        }

                        if (xColumn.Element("Width") != null)
                        {
                            column.Width = (int)xColumn.Element("Width");
                        }
                    }
                }
            }

            // The width handler is attached only after the configured widths are applied, so
            // applying them does not write the same values back.
            listDocuments.ColumnWidthChanged += listDocuments_ColumnWidthChanged;
        }

        /// <summary>
        /// Rebuilds all rows from dsDocuments, sorted with an expression such as "ReestrNumberSort
        /// ASC". Each row stores WordDoc_Id in its Tag and its 1-based position as text. One
        /// subitem is added for each column in collection order, not display order. Subitem k
        /// therefore lines up with the column whose Index is k, which bChangeStatus_Click relies
        /// on.
        /// </summary>
        private void FillDocuments()
        {
            listDocuments.Items.Clear();

            int i = 1;

            foreach (DataRow row in
                dsDocuments.Tables["WordDoc"].Select(string.Empty, _sortCriteria + (_sortASC ? " ASC" : " DESC")))
            {
                ListViewItem lvi = new ListViewItem();

                lvi.Tag = row["WordDoc_Id"];
                lvi.Text = (i++).ToString();

                foreach (ColumnHeader col in listDocuments.Columns)
                {
                    if (col == columnN)
                        continue;

                    ListViewItem.ListViewSubItem lvsi = lvi.SubItems.Add(string.Empty);

                    // A cell stays empty when its column has no mapping or the WordDoc table has
                    // no column of that name. Otherwise it shows the value's ToString(), which
                    // formats dates in the current culture.
                    if (_controlsMapping.ContainsKey(col.Name))
                    {
                        string columnName = _controlsMapping[col.Name];
                        if (dsDocuments.Tables["WordDoc"].Columns.Contains(columnName))
                        {
                            string value = row.IsNull(columnName) ? string.Empty : row[columnName].ToString();
                            lvsi.Text = value;
                        }
                    }
                }
                listDocuments.Items.Add(lvi);
            }
            listDocuments.Invalidate();
        }

        /// <summary>
        /// Static progress value shared by all instances and written from the export thread. The
        /// info phase fills it up to 50, and the file parts add the rest.
        /// </summary>
        private static int _percentDownload = 0;
        delegate void BarPercent(int percent);

        /// <summary>
        /// Replaces each run of invalid file-name characters with underscores by splitting on them
        /// and rejoining. For example, "Doc: A/B" splits into "Doc", " A", "B" and becomes "Doc_
        /// A_B".
        /// </summary>
        private static string ToFileNamePart(string value)
        {
            return string.Join("_", value.Split(Path.GetInvalidFileNameChars()));
        }

        /// <summary>
        /// Runs on a background thread and receives {folder, progress bar, document list} as an
        /// object array. First it fetches the file info for every document, so any failure stops
        /// the export before a file is written. Then it writes each file part by part and records
        /// the export history after each file.
        /// </summary>
        private void DownloadFiles(object parameters)
        {
            string FolderPath = (string)((object[])parameters)[0];
            FileDownloadStateBar fdsBar = (FileDownloadStateBar)((object[])parameters)[1];
            List<DocumentData> selectedDocuments = (List<DocumentData>)((object[])parameters)[2];

            if (selectedDocuments.Count == 0)
                return;

            int i = 0;
            int countBytes = 0;
            int countSendFiles = selectedDocuments.Count;

            fdsBar.DownloadName("Получение информации");

            List<DownloadFileInfo> dfiFiles = new List<DownloadFileInfo>();

            foreach (DocumentData doc_data in selectedDocuments)
            {
                DownloadFileInfo fi = ServerProxyCommon.Instance.GetCompetitionDocumentFileInfo(doc_data.ID, false);
                
                if (fi == null)
                {
                    MessageBox.Show(this, "Ошибка при приёме файла!", "Приём файла", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                i++;
                // Integer division happens before the rounding. With 3 documents, the steps are
                // 100/3=33, then 33/2=16; 200/3=66, then 33; 300/3=100, then 50. The info phase
                // ends at 50 whatever the count.
                _percentDownload = (int)Math.Round((double)((i * 100 / countSendFiles) / 2), 0);
                fdsBar.Percent(_percentDownload);

                // The target is "<folder>\DocName - CompCode" plus the server file's extension.
                // For example, "Notice", "A/1" and "x.docx" give "<folder>\Notice - A_1.docx".
                fi.FileName = string.Format("{0}\\{1} - {2}{3}", FolderPath, ToFileNamePart(doc_data.DocName), ToFileNamePart(doc_data.CompCode),
                    Path.GetExtension(fi.FileName));
                fi.ID = doc_data.ID;
                // This counts parts, not bytes, and sets the size of each progress step below.
                countBytes = countBytes + fi.Parts.Count;

                dfiFiles.Add(fi);
            }

            // Both operands are int, so the division truncates. 50 remaining over 7 parts gives 7
            // per part, and over 60 parts gives 0, so the bar does not move during writing.
            decimal procent = countBytes == 0 ? 0 : (100 - _percentDownload) / countBytes;

            foreach (DownloadFileInfo fi in dfiFiles)
            {
                fdsBar.DownloadName(string.Format("Загрузка файла {0}", Path.GetFileName(fi.FileName)));

                int count = 0;
                // FileMode.Create replaces an existing file of the same name, for example when two
                // documents share a name and code.
                using (FileStream fs = new FileStream(fi.FileName, FileMode.Create))
                {
                    foreach (DownloadFileInfo dfi in fi.Parts)
                    {
                        // Parts are requested by zero-based index in order; the Parts list is only
                        // used for how many there are. A null part removes this partial file and
                        // stops the download, as a missing file info does.
                        byte[] Buffer = ServerProxyCommon.Instance.GetCompetitionDocumentFilePart(fi.ID, count++, false);
                        // Progress moves on before the part is checked for null.
                        _percentDownload = _percentDownload + (int)procent;
                        fdsBar.Percent(_percentDownload);
                        if (Buffer == null)
                        {
                            // The bar is not closed on this path. Files finished earlier stay on
                            // disk, and their history has already been recorded.
                            fs.Close();
                            File.Delete(fi.FileName);
                            fdsBar.Message("Ошибка при приёме файла!", "Приём файла");
                            return;
                        }

                        fs.Write(Buffer, 0, Buffer.Length);
                    }

                    fs.Close();
                }

                // The history is recorded after each file is closed, by finding its document by
                // ID.
                foreach (DocumentData doc_data in selectedDocuments)
                {
                    if (doc_data.ID == fi.ID)
                    {
                        // History is recorded only for files written in full.
                        ServerProxyCommon.Instance.SetSentToMediaHistory(fi.ID, doc_data.Comp_Id);

                        break;
                    }
                }
            }

            // The bar is closed only after every file has been written.
            fdsBar.Close();
        }

        /// <summary>
        /// Builds the name map that configuration reading, column setup, the view menu, sorting and
        /// cell filling all depend on. Dictionary.Add throws on a duplicate key, so this must run
        /// only once per instance.
        /// </summary>
        private void MappingControls()
        {
            _controlsMapping.Add(groupStatuses.Name, "Statuses");
            _controlsMapping.Add(groupHistory.Name, "History");
            _controlsMapping.Add(groupCompetitionTypes.Name, "CompetitionTypes");
            _controlsMapping.Add(groupDocumentTypes.Name, "DocumentTypes");
            _controlsMapping.Add(columnReestrNumber.Name, "ReestrNumber");
            _controlsMapping.Add(columnDocument.Name, "DocumentName");
            _controlsMapping.Add(columnStatus.Name, "DocumentStatus");
            _controlsMapping.Add(columnDateCreate.Name, "DateCreate");
            _controlsMapping.Add(columnCompetitionOwner.Name, "CompetitionOwner");
            _controlsMapping.Add(columnFirstOnConfirmDate.Name, "FirstOnConfirmDate");
            _controlsMapping.Add(columnOnConfirmDate.Name, "OnConfirmDate");
            _controlsMapping.Add(columnRejectedDate.Name, "RejectedDate");
            _controlsMapping.Add(columnRejectComment.Name, "RejectComment");

            // The note column and its mapping exist only when this parameter is on. The column is
            // then appended after columnEP in _headers.
            if (Parameters.Instance["UseNoteDocONCONFIRM"] == true)
            {
                _headers.Add(columnNote);
                _controlsMapping.Add(columnNote.Name, "NoteForDocONCONFIRM");
            }

            _controlsMapping.Add(columnConfirmedDate.Name, "ConfirmedDate");
            _controlsMapping.Add(columnConfirmedUser.Name, "ConfirmedUser");
            _controlsMapping.Add(columnSentToMedia.Name, "SentToMedia");
            _controlsMapping.Add(columnSentToMediaUser.Name, "SentToMediaUser");
            _controlsMapping.Add(columnPublicDate.Name, "PublicDate");
            _controlsMapping.Add(columnPublicUser.Name, "PublicUser");
            _controlsMapping.Add(columnCancelPublicDate.Name, "CancelPublicDate");
            _controlsMapping.Add(columnCancelPublicUser.Name, "CancelPublicUser");
            _controlsMapping.Add(columnCompetitionName.Name, "CompetitionName");
            _controlsMapping.Add(columnDateSentToOS.Name, "DateSentToOS");
            _controlsMapping.Add(columnReestrNumberOS.Name, "ReestrNumberOS");
            _controlsMapping.Add(columnEP.Name, "EP");
        }

        /// <summary>
        /// Сохранение видимости фильтра
        /// </summary>
        /// <param name="filter">Название фильтра</param>
        /// <param name="visible">Видимость фильтра</param>
        private void SaveFilterVisible(string filter, bool visible)
        {
            // filter is a group box Name, the mapping key. Only an existing Visible element is
            // updated: nothing is created, and nothing here writes the configuration to disk.
            if (!_controlsMapping.ContainsKey(filter))
                return;

            XElement xFilters =
                OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement("./CompetitionDocumentsList/Filters");
            if (xFilters == null)
                return;

            string path = string.Format("./CompetitionDocumentsList/Filters/Filter[@name='{0}']", _controlsMapping[filter]);

            XElement xFilter = OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement(path);
            if (xFilter == null)
                return;

            if (xFilter.Element("Visible") != null)
                xFilter.Element("Visible").Value = visible.ToString();
        }

        #endregion

        #region event handlers
        /// <summary>
        /// Toggles the check mark first, then shows or hides the group box named in the Tag and
        /// stores the new state. If no such control is found, the check mark still toggles but
        /// nothing is saved.
        /// </summary>
        private void filterMenu_OnClick(object sender, EventArgs e)
        {
            System.Windows.Forms.MenuItem item = sender as System.Windows.Forms.MenuItem;

            item.Checked = !item.Checked;

            Control[] c = this.Controls.Find((string)item.Tag, true);
            if (c.Length == 0)
                return;

            c[0].Visible = item.Checked;

            SaveFilterVisible((string)item.Tag, item.Checked);

            Console.WriteLine(sender);
        }

        /// <summary>
        /// Shows or hides one document column from the Columns menu and stores the choice under
        /// Visible.
        /// </summary>
        private void columnMenu_OnClick(object sender, EventArgs e)
        {
            System.Windows.Forms.MenuItem item = sender as System.Windows.Forms.MenuItem;

            item.Checked = !item.Checked;

            string mapping = (string)item.Tag;

            string column = ColumnNameByMapping(mapping);

            if (column == string.Empty)
                return;

            ColumnHeader header = null;

            int i = 0;

            // i counts the headers before the target that are currently in the list, which is the
            // target's insertion index. For example, with _headers N, ReestrNumber,
            // CompetitionName, Document and CompetitionName hidden, N and ReestrNumber precede it,
            // so it goes back at index 2.
            foreach (ColumnHeader column_item in _headers)
            {
                if (column_item.Name == column)
                {
                    header = column_item;
                    break;
                }

                if (listDocuments.Columns.Contains(column_item))
                    i++;
            }

            if (header == null)
                return;

            /* Установка видимости колонок:
             * Если видна, то устанавливаем её позицию,
             * Иначе убираем её из списка
             */
            if (item.Checked)
            {
                string path = string.Format("./CompetitionDocumentsList/Columns/Column[@name='{0}']", mapping);

                XElement xColumn = OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement(path);
                
                if (xColumn == null)
                    return;

                // Rows are rebuilt after the insert because subitems are matched to columns by
                // index.
                listDocuments.Columns.Insert(i, header);
                FillDocuments();

                if (xColumn.Element("DisplayIndex") != null)
                {
                    header.DisplayIndex = (int)xColumn.Element("DisplayIndex");
                }

                // SetElementValue writes the bool as "true" or "false", which the case-insensitive
                // reads elsewhere accept.
                xColumn.SetElementValue("Visible", item.Checked);
            }
            else
            {
                string path = string.Format("./CompetitionDocumentsList/Columns/Column[@name='{0}']", mapping);

                XElement xColumn = OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement(path);
                if (xColumn == null)
                    return;

                listDocuments.Columns.Remove(header);
                xColumn.SetElementValue("Visible", item.Checked);
            }
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Sets every event row to the state of the check-all box; the link labels are left as they
        /// are.
        /// </summary>
        private void chbDateCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listMethods.Items)
            {
                item.Checked = chbDateCheckAll.Checked;
            }
        }

        private void chbStatusCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listStatuses.Items)
            {
                item.Checked = chbStatusCheckAll.Checked;
            }
        }

        /// <summary>
        /// Changes the status of the selected document. A locked document is uploaded first if this
        /// user holds the lock. Then the old-new permission is checked, a comment is asked for on
        /// REJECTED, or on ONCONFIRM when notes are enabled, and the server is called. The local
        /// row, the status cell and the permitted targets are updated only after success.
        /// </summary>
        private void bChangeStatus_Click(object sender, EventArgs e)
        {
            if (listDocuments.SelectedItems.Count == 0)
                return;

            ListViewItem lvi = listDocuments.SelectedItems[0];
            DataRow dataRow = dsDocuments.Tables["WordDoc"].Rows.Find(lvi.Tag);
            if (dataRow == null)
                return;

            #region Проверка на блокировку
            if (dsDocuments.Tables["WordDoc"].Columns.Contains("Lock"))
            {
                if ((!dataRow.IsNull("Lock")) && ((bool)dataRow["Lock"]))
                {
                    // LockUser is cast without a null check, so a locked row is expected to have
                    // it.
                    if ((string)dataRow["LockUser"] != OperatorConfig.Instance.Common.Transport.UserId)
                    {
                        MessageBox.Show(this, "Документ заблокирован другим пользователем!", "Смена статуса документа",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Before the status change, the locally edited copy is read from "<startup
                    // folder>\Documents\<FileName>" and sent to the server. If the file is
                    // missing, FileStream throws.
                    CompetitionDocumentInfo compDocInfo = new CompetitionDocumentInfo();
                    compDocInfo.ID = (int)dataRow["WordDoc_Id"];
                    compDocInfo.CompId = (int)dataRow["Comp_Id"];
                    compDocInfo.FileName = (string)dataRow["FileName"];

                    // Чтение файла
                    using (System.IO.FileStream fs =
                        new FileStream(string.Format("{0}\\Documents\\{1}",
                        Application.StartupPath, compDocInfo.FileName), FileMode.Open))
                    {
                        compDocInfo.Body = new byte[fs.Length];
                        fs.Read(compDocInfo.Body, 0, (int)fs.Length);

                        ServerProxyCommon.Instance.SaveCompetitionDocument(compDocInfo);
                    }
                }
            }
            #endregion

            string oldStatusID = dataRow.IsNull("WordDocStatus_Id") ? string.Empty : dataRow["WordDocStatus_Id"].ToString();

            // SelectedValue is null when the combo is empty, meaning no transition is permitted.
            if (cbCompDocStatus.SelectedValue == null)
                return;

            string newStatusID = cbCompDocStatus.SelectedValue.ToString();

            // The permission is checked again for the exact pair, with the same "old-new" key used
            // to fill the combo.
            if (!PermissionSet.LocalPermissions["WordDoc", oldStatusID + "-" + newStatusID])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Смена статуса");
                return;
            }

            string comment = string.Empty;

            if (newStatusID == "REJECTED")
            {
                RejectDocumentForm frmReject = new RejectDocumentForm();
                
                // If the dialog is cancelled, the comment stays empty and the status change still
                // goes ahead.
                if (frmReject.ShowDialog(this) == DialogResult.OK)
                {
                    comment = frmReject.CommentText;
                }
            }
            if ((newStatusID == "ONCONFIRM") && (Parameters.Instance["UseNoteDocONCONFIRM"] == true))
            {
                NoteStatusONCONFIRMForm noteStatusForm = new NoteStatusONCONFIRMForm();

                if (noteStatusForm.ShowDialog(this) == DialogResult.OK)
                {
                    comment = noteStatusForm.CommentText;
                }
            }

            string error = ServerProxyCommon.Instance.ChangeCompetitionDocumentStatus(
                (int)dataRow["WordDoc_Id"], newStatusID, comment);

            // Any non-empty string from the server counts as an error and stops before local
            // changes.
            if (error != string.Empty)
            {
                MessageBox.Show(this, error, "Смена статуса");
                return;
            }

            // Only the status value is updated locally. Dates and users shown in other columns
            // change only on the next RefreshData.
            dataRow["WordDocStatus_Id"] = newStatusID;

            DataRow statusRow = dsFilterData.Tables["WordDocStatus"].Rows.Find(newStatusID);
            // Index is -1 when the status column is hidden, so the cell update is skipped.
            if (columnStatus.Index >= 0)
                lvi.SubItems[columnStatus.Index].Text = statusRow == null ? string.Empty : statusRow["StatusName"].ToString();

            FillStatusesForChange();
        }

        private void buttonViewDocument_Click(object sender, EventArgs e)
        {
            if (listDocuments.SelectedItems.Count == 0)
                return;

            ListViewItem lvi = listDocuments.SelectedItems[0];
            DataRow dataRow = dsDocuments.Tables["WordDoc"].Rows.Find(lvi.Tag);
            if (dataRow == null)
                return;

            // GetTempFileName creates an empty .tmp file, and the document is written to that name
            // plus its own extension, for example "tmp1A.tmp.docx". The document is then opened
            // with Process.Start.
            string FilePath = Path.GetTempFileName() + Path.GetExtension(dataRow["FileName"].ToString());
            byte[] fileBytes = ServerProxyCommon.Instance.GetDocumentFile((int)dataRow["WordDoc_Id"], false);

            // A null result ends the action without any message.
            if (fileBytes == null)
                return;

            using (FileStream fs = new FileStream(FilePath, FileMode.Create))
            {
                fs.Write(fileBytes, 0, fileBytes.Length);
                fs.Close();
            }

            Process.Start(FilePath);
        }

        private void buttonHistory_Click(object sender, EventArgs e)
        {
            if (listDocuments.SelectedItems.Count == 0)
                return;

            ListViewItem lvi = listDocuments.SelectedItems[0];
            DataRow dataRow = dsDocuments.Tables["WordDoc"].Rows.Find(lvi.Tag);
            if (dataRow == null)
                return;

            // Fetches the journal entries for the "WordDoc" record. A null result means no window
            // is shown.
            WebJournalHistory wjh = ServerProxyCommon.Instance.GetWebDocJournalDataByDescription("WordDoc", (int)dataRow["WordDoc_Id"]);

            if (wjh != null)
            {
                using (HistoryForm frmHistory = new HistoryForm(wjh) {ShowData = true})
                {
					frmHistory.Text = "История документа";
                    frmHistory.ShowDialog(this);
                }
            }
        }

        private void checkCompTypeCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listCompetitionTypes.Items)
            {
                item.Checked = checkCompTypeCheckAll.Checked;
            }
        }

        /// <summary>
        /// Uses checked rows, not the selection, and joins their ids with spaces, for example "12
        /// 15 40".
        /// </summary>
        private void buttonSelectDocuments_Click(object sender, EventArgs e)
        {
            string ids = string.Empty;

            foreach (ListViewItem item in listDocuments.Items)
            {
                if (item.Checked)
                {
                    ids = ids + (ids == string.Empty ? string.Empty : " ") + item.Tag.ToString();
                }
            }

            if (ids == string.Empty)
            {
                MessageBox.Show(this, "Не выбраны документы!", "Просмотр закупок",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }

            DocumentsSelected(this, new DocumentsSelectedEventArgs(ids));
        }

        /// <summary>
        /// Exports the files of the checked documents to a folder chosen by the user. It needs the
        /// SentToMedia permission. If any checked id is missing from dsDocuments, the whole export
        /// stops without a message.
        /// </summary>
        private void buttonGetFiles_Click(object sender, EventArgs e)
        {
            if (!PermissionSet.LocalPermissions["WordDoc", "SentToMedia"])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Выгрузка файла", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string FolderPath = string.Empty;

            using (FolderBrowserDialog fbDialog = new FolderBrowserDialog())
            {
                fbDialog.Description = "Выбор расположения";
                fbDialog.ShowNewFolderButton = true;

                if (fbDialog.ShowDialog(this) != DialogResult.OK)
                    return;

                FolderPath = fbDialog.SelectedPath;
            }

            if (FolderPath == string.Empty)
                return;

            if (listDocuments.CheckedItems.Count == 0)
            {
                MessageBox.Show(this, "Не выбраны документы!", "Выгрузка файла", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            List<DocumentData> documents_data = new List<DocumentData>();

            foreach (ListViewItem item in listDocuments.CheckedItems)
            {
                DataRow dataRow = dsDocuments.Tables["WordDoc"].Rows.Find(item.Tag);
                if (dataRow == null)
                    return;

                DocumentData ddata = new DocumentData();
                ddata.Comp_Id = (int)dataRow["Comp_Id"];
                // A null ReestrNumber or DocumentName becomes an empty part of the file name.
                ddata.CompCode = dataRow.IsNull("ReestrNumber") ? string.Empty : (string)dataRow["ReestrNumber"];
                ddata.DocName = dataRow.IsNull("DocumentName") ? string.Empty : (string)dataRow["DocumentName"];
                ddata.ID = (int)dataRow["WordDoc_Id"];

                documents_data.Add(ddata);
            }

            FileDownloadStateBar fbBar = new FileDownloadStateBar();
            fbBar.Location = new Point(0, 0);
            fbBar.Show();

            // A background thread lets the application exit without waiting for the export.
            Thread thrDownload = new Thread(DownloadFiles);
            thrDownload.IsBackground = true;
            thrDownload.Start(new object[] { FolderPath, fbBar, documents_data });
        }

        private void checkDocumentTypeCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listDocumentType.Items)
            {
                item.Checked = checkDocumentTypeCheckAll.Checked;
            }
        }

        /// <summary>
        /// Recomputes the permitted target statuses for the new selection. It enables protocol
        /// preview only for DocType 49 or 50, the two values protocolPreviewButton_Click maps to
        /// reports.
        /// </summary>
        private void listDocuments_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillStatusesForChange();

            DataRow selectedDocumentRow = GetSelectedDocumentRow();

            if (selectedDocumentRow == null)
            {
                protocolPreviewButton.Enabled = false;
                return;
            }

            int docType = (int)selectedDocumentRow["DocType"];
            protocolPreviewButton.Enabled = docType == 49 || docType == 50;
        }

        private void listDocuments_ColumnReordered(object sender, ColumnReorderedEventArgs e)
        {
            // Cancelling keeps the row-number column first: it can't be moved, and no column can
            // be moved to position 0.
            if (e.Header == columnN || e.NewDisplayIndex == 0)
            {
                e.Cancel = true;
                return;
            }

            if (!_controlsMapping.ContainsKey(e.Header.Name))
                return;

            // Сохранение порядка колонок
            if (OperatorConfig.Instance.GUIConfig == null)
                return;

            XElement xColumns =
                OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement("./CompetitionDocumentsList/Columns");

            if (xColumns == null)
                return;

            string path = string.Format("./CompetitionDocumentsList/Columns/Column[@name='{0}']",
                                        _controlsMapping[e.Header.Name]);

            XElement xColumn = OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement(path);
            if (xColumn == null)
                return;

            // Only the moved column's new index is stored; other columns shifted by the move keep
            // their stored values.
            xColumn.SetElementValue("DisplayIndex", e.NewDisplayIndex);
        }

        /// <summary>
        /// Skipped in the designer. It sizes the two type columns to their longest entry, then runs
        /// the setup steps whose order matters. The type lists were filled in the constructor, so
        /// they can be measured here.
        /// </summary>
        private void CompetitionDocumentDirectory_Load(object sender, EventArgs e)
        {
            if (this.DesignMode)
                return;

            string columnText = string.Empty;

            Graphics g = this.CreateGraphics();

            foreach (ListViewItem item in listDocumentType.Items)
            {
                // The longest entry is chosen by character count and then measured in pixels, plus
                // 20.
                if (columnText.Length < item.Text.Length)
                    columnText = item.Text;
            }

            SizeF size = g.MeasureString(columnText, listDocumentType.Font);

            columnDocumentType.Width = (int)size.Width + 20;

            columnText = string.Empty;
            foreach (ListViewItem item in listCompetitionTypes.Items)
            {
                if (columnText.Length < item.Text.Length)
                    columnText = item.Text;
            }

            size = g.MeasureString(columnText, listCompetitionTypes.Font);

            columnCompetitionTypes.Width = (int)size.Width + 20;

            // The mapping must exist before the configuration is read, the columns are built and
            // the first query runs.
            MappingControls();

            ReadXMLConfig();
            SetDocumentsColumns();

            RefreshData();
        }

        // Обработка нажатия на линк-кнопку филтров
        void labelFilter_Click(object sender, EventArgs e)
        {
            // Only links with a bool Tag take part; RefreshData reads the same Tag to route the
            // event.
            LinkLabel labelFilter = sender as LinkLabel;
            if (labelFilter == null)
                return;
            
            if (!(labelFilter.Tag is bool))
                return;

            // Меняем значение в свойстве Tag
            // A также меняем текст линк-кнопки
            labelFilter.Tag = !(bool)labelFilter.Tag;
            labelFilter.Text = (bool)labelFilter.Tag ? "Да" : "Нет";
        }

        // Изменение ширины колонки в списке
        void listDocuments_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Only mapped columns store their width, so the row-number column's width is never
            // saved.
            ColumnHeader column = listDocuments.Columns[e.ColumnIndex];

            if (!_controlsMapping.ContainsKey(column.Name))
                return;

            // Сохранение ширины колонки
            if (OperatorConfig.Instance.GUIConfig == null)
                return;

            XElement xColumns =
                OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement("./CompetitionDocumentsList/Columns");

            if (xColumns == null)
                return;

            string path = string.Format("./CompetitionDocumentsList/Columns/Column[@name='{0}']",
                                        _controlsMapping[column.Name]);

            XElement xColumn = OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement(path);
            if (xColumn == null)
                return;

            xColumn.SetElementValue("Width", column.Width);
        }

        // Сортировка списка
        private void listDocuments_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The registry-number column sorts by the ReestrNumberSort data column, not its mapped
            // ReestrNumber. Other columns sort by their mapped name, and unmapped columns such as
            // the row number are ignored. A new column keeps the current direction. For example,
            // after Status ASC, a click on DateCreate gives DateCreate ASC, and a second click
            // gives DESC.
            ColumnHeader clickedColumn = listDocuments.Columns[e.Column];

            string func = string.Empty;
            if (clickedColumn == columnReestrNumber)
                func = "ReestrNumberSort";
            else
            {
                if (!_controlsMapping.ContainsKey(clickedColumn.Name))
                    return;
                func = _controlsMapping[clickedColumn.Name];
            }

            if (func == _sortCriteria)
                _sortASC = !_sortASC;

            _sortCriteria = func;
            FillDocuments();
        }

        /// <summary>
        /// Records that the selected document's export is cancelled, using the same permission as
        /// export. It refuses documents whose SentToMedia is null. The local row is not changed, so
        /// the list shows the old date until the next refresh.
        /// </summary>
        private void buttonCancelSentToMedia_Click(object sender, EventArgs e)
        {
            if (!PermissionSet.LocalPermissions["WordDoc", "SentToMedia"])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Отмена выгрузки файла", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (listDocuments.SelectedItems.Count == 0)
                return;

            ListViewItem lvi = listDocuments.SelectedItems[0];
            DataRow dataRow = dsDocuments.Tables["WordDoc"].Rows.Find(lvi.Tag);
            if (dataRow == null)
                return;

            if (dataRow.IsNull("SentToMedia"))
            {
                MessageBox.Show(this, "Документ не выгружался!", "Отмена выгрузки файла", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            ServerProxyCommon.Instance.SetCancelSentToMediaHistory((int)dataRow["WordDoc_Id"], (int)dataRow["Comp_Id"]);
        }

        /// <summary>
        /// Picks a preview report by DocType (49 or 50) and shows it for the selected document. A
        /// null report from ClientReport.List is reported as not found or not permitted.
        /// </summary>
        private void protocolPreviewButton_Click(object sender, EventArgs e)
        {
            DataRow row = GetSelectedDocumentRow();
            if (row == null)
                return;

            string reportName;
            if ((int)row["DocType"] == 49)
                reportName = "PreviewFirstProtocol";
            else if ((int)row["DocType"] == 50)
                reportName = "PreviewSecondProtocol";
            else
            {
                DisplayError("Этот тип документа не поддерживается", "Предпросмотр протоколов");
                return;
            }

            Report report = ClientReport.List[reportName];
            if (report == null)
            {
                DisplayError("Отчет не найден или у вас недостаточно прав для его выполнения.", "Предпросмотр протоколов");
                return;
            }

            // DataTable column lookup falls back to case-insensitive matching when no column has
            // the exact case, so "Worddoc_id" resolves to WordDoc_Id.
            report.Parameters["documentId"].Value = row["Worddoc_id"];

            using (UniversalReportForm form = new UniversalReportForm(report))
            {
                form.ShowDialog(this);
            }
        }

        private void DisplayError(string text, string caption)
        {
            MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected id is not in the current
        /// dsDocuments.
        /// </summary>
        private System.Data.DataRow GetSelectedDocumentRow()
        {
            if (listDocuments.SelectedItems.Count == 0)
                return null;

            ListViewItem lvi = listDocuments.SelectedItems[0];
            DataRow dataRow = dsDocuments.Tables["WordDoc"].Rows.Find(lvi.Tag);
            if (dataRow == null)
                return null;

            return dataRow;
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBoxTradePlatforms = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxReestrNumberOS = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.textBoxReestrNumber = new System.Windows.Forms.TextBox();
            this.sentToMediaGroupBox = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.dateSentToMediaStart = new Velvotra.Controls.NullableDatePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.dateSentToMediaFinish = new Velvotra.Controls.NullableDatePicker();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.plannedDatePublicStart = new Velvotra.Controls.NullableDatePicker();
            this.label7 = new System.Windows.Forms.Label();
            this.plannedDatePublicFinish = new Velvotra.Controls.NullableDatePicker();
            this.groupDocumentTypes = new System.Windows.Forms.GroupBox();
            this.listDocumentType = new System.Windows.Forms.ListView();
            this.columnDocumentType = new System.Windows.Forms.ColumnHeader();
            this.checkDocumentTypeCheckAll = new System.Windows.Forms.CheckBox();
            this.groupCompetitionTypes = new System.Windows.Forms.GroupBox();
            this.listCompetitionTypes = new System.Windows.Forms.ListView();
            this.columnCompetitionTypes = new System.Windows.Forms.ColumnHeader();
            this.checkCompTypeCheckAll = new System.Windows.Forms.CheckBox();
            this.groupHistory = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chbDateCheckAll = new System.Windows.Forms.CheckBox();
            this.comboBoxUsers = new System.Windows.Forms.ComboBox();
            this.dateSelectFinish = new Velvotra.Controls.NullableDatePicker();
            this.dateSelectStart = new Velvotra.Controls.NullableDatePicker();
            this.listMethods = new Velvotra.Controls.ListViewEx();
            this.columnMethodFilter = new System.Windows.Forms.ColumnHeader();
            this.columnMethodFilterCriteria = new System.Windows.Forms.ColumnHeader();
            this.groupStatuses = new System.Windows.Forms.GroupBox();
            this.listStatuses = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.chbStatusCheckAll = new System.Windows.Forms.CheckBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonHistory = new System.Windows.Forms.Button();
            this.buttonViewDocument = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.cbCompDocStatus = new System.Windows.Forms.ComboBox();
            this.bChangeStatus = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.protocolPreviewButton = new System.Windows.Forms.Button();
            this.buttonCancelSentToMedia = new System.Windows.Forms.Button();
            this.buttonGetFiles = new System.Windows.Forms.Button();
            this.buttonSelectDocuments = new System.Windows.Forms.Button();
            this.listDocuments = new System.Windows.Forms.ListView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.sentToMediaGroupBox.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupDocumentTypes.SuspendLayout();
            this.groupCompetitionTypes.SuspendLayout();
            this.groupHistory.SuspendLayout();
            this.groupStatuses.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.groupDocumentTypes);
            this.panel1.Controls.Add(this.groupCompetitionTypes);
            this.panel1.Controls.Add(this.groupHistory);
            this.panel1.Controls.Add(this.groupStatuses);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1185, 213);
            this.panel1.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.AutoSize = true;
            this.panel3.Controls.Add(this.groupBox2);
            this.panel3.Controls.Add(this.groupBox1);
            this.panel3.Controls.Add(this.groupBox4);
            this.panel3.Controls.Add(this.sentToMediaGroupBox);
            this.panel3.Controls.Add(this.groupBox3);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel3.Location = new System.Drawing.Point(822, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(341, 213);
            this.panel3.TabIndex = 5;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBoxTradePlatforms);
            this.groupBox2.Location = new System.Drawing.Point(6, 50);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(329, 43);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "ЭТП";
            // 
            // comboBoxTradePlatforms
            // 
            this.comboBoxTradePlatforms.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTradePlatforms.FormattingEnabled = true;
            this.comboBoxTradePlatforms.Location = new System.Drawing.Point(7, 16);
            this.comboBoxTradePlatforms.Name = "comboBoxTradePlatforms";
            this.comboBoxTradePlatforms.Size = new System.Drawing.Size(316, 21);
            this.comboBoxTradePlatforms.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxReestrNumberOS);
            this.groupBox1.Location = new System.Drawing.Point(148, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(187, 40);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Реестровый номер ООС";
            // 
            // textBoxReestrNumberOS
            // 
            this.textBoxReestrNumberOS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxReestrNumberOS.Location = new System.Drawing.Point(6, 15);
            this.textBoxReestrNumberOS.Name = "textBoxReestrNumberOS";
            this.textBoxReestrNumberOS.Size = new System.Drawing.Size(172, 20);
            this.textBoxReestrNumberOS.TabIndex = 1;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.textBoxReestrNumber);
            this.groupBox4.Location = new System.Drawing.Point(3, 4);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(139, 40);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Реестровый номер";
            // 
            // textBoxReestrNumber
            // 
            this.textBoxReestrNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxReestrNumber.Location = new System.Drawing.Point(6, 15);
            this.textBoxReestrNumber.Name = "textBoxReestrNumber";
            this.textBoxReestrNumber.Size = new System.Drawing.Size(124, 20);
            this.textBoxReestrNumber.TabIndex = 0;
            // 
            // sentToMediaGroupBox
            // 
            this.sentToMediaGroupBox.Controls.Add(this.label5);
            this.sentToMediaGroupBox.Controls.Add(this.dateSentToMediaStart);
            this.sentToMediaGroupBox.Controls.Add(this.label4);
            this.sentToMediaGroupBox.Controls.Add(this.dateSentToMediaFinish);
            this.sentToMediaGroupBox.Location = new System.Drawing.Point(184, 99);
            this.sentToMediaGroupBox.Name = "sentToMediaGroupBox";
            this.sentToMediaGroupBox.Size = new System.Drawing.Size(154, 82);
            this.sentToMediaGroupBox.TabIndex = 4;
            this.sentToMediaGroupBox.TabStop = false;
            this.sentToMediaGroupBox.Text = "  Дата отправки в СМИ";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(9, 47);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(21, 20);
            this.label5.TabIndex = 3;
            this.label5.Text = "По";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dateSentToMediaStart
            // 
            this.dateSentToMediaStart.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dateSentToMediaStart.Location = new System.Drawing.Point(41, 26);
            this.dateSentToMediaStart.Name = "dateSentToMediaStart";
            this.dateSentToMediaStart.Padding = new System.Windows.Forms.Padding(3);
            this.dateSentToMediaStart.ReadOnly = false;
            this.dateSentToMediaStart.Size = new System.Drawing.Size(101, 20);
            this.dateSentToMediaStart.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(10, 26);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(15, 20);
            this.label4.TabIndex = 3;
            this.label4.Text = "С";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dateSentToMediaFinish
            // 
            this.dateSentToMediaFinish.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dateSentToMediaFinish.Location = new System.Drawing.Point(41, 47);
            this.dateSentToMediaFinish.Name = "dateSentToMediaFinish";
            this.dateSentToMediaFinish.Padding = new System.Windows.Forms.Padding(3);
            this.dateSentToMediaFinish.ReadOnly = false;
            this.dateSentToMediaFinish.Size = new System.Drawing.Size(101, 20);
            this.dateSentToMediaFinish.TabIndex = 2;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.plannedDatePublicStart);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.plannedDatePublicFinish);
            this.groupBox3.Location = new System.Drawing.Point(6, 99);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(172, 82);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Планируемая дата размещения";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(22, 47);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(21, 20);
            this.label6.TabIndex = 3;
            this.label6.Text = "По";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // plannedDatePublicStart
            // 
            this.plannedDatePublicStart.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.plannedDatePublicStart.Location = new System.Drawing.Point(54, 26);
            this.plannedDatePublicStart.Name = "plannedDatePublicStart";
            this.plannedDatePublicStart.Padding = new System.Windows.Forms.Padding(3);
            this.plannedDatePublicStart.ReadOnly = false;
            this.plannedDatePublicStart.Size = new System.Drawing.Size(101, 20);
            this.plannedDatePublicStart.TabIndex = 1;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(23, 26);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(15, 20);
            this.label7.TabIndex = 3;
            this.label7.Text = "С";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // plannedDatePublicFinish
            // 
            this.plannedDatePublicFinish.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.plannedDatePublicFinish.Location = new System.Drawing.Point(54, 47);
            this.plannedDatePublicFinish.Name = "plannedDatePublicFinish";
            this.plannedDatePublicFinish.Padding = new System.Windows.Forms.Padding(3);
            this.plannedDatePublicFinish.ReadOnly = false;
            this.plannedDatePublicFinish.Size = new System.Drawing.Size(101, 20);
            this.plannedDatePublicFinish.TabIndex = 2;
            // 
            // groupDocumentTypes
            // 
            this.groupDocumentTypes.Controls.Add(this.listDocumentType);
            this.groupDocumentTypes.Controls.Add(this.checkDocumentTypeCheckAll);
            this.groupDocumentTypes.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupDocumentTypes.Location = new System.Drawing.Point(618, 0);
            this.groupDocumentTypes.Name = "groupDocumentTypes";
            this.groupDocumentTypes.Size = new System.Drawing.Size(204, 213);
            this.groupDocumentTypes.TabIndex = 4;
            this.groupDocumentTypes.TabStop = false;
            this.groupDocumentTypes.Text = "Тип документа";
            // 
            // listDocumentType
            // 
            this.listDocumentType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listDocumentType.CheckBoxes = true;
            this.listDocumentType.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnDocumentType});
            this.listDocumentType.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listDocumentType.Location = new System.Drawing.Point(6, 32);
            this.listDocumentType.Name = "listDocumentType";
            this.listDocumentType.Size = new System.Drawing.Size(192, 175);
            this.listDocumentType.TabIndex = 2;
            this.listDocumentType.UseCompatibleStateImageBehavior = false;
            this.listDocumentType.View = System.Windows.Forms.View.Details;
            // 
            // columnDocumentType
            // 
            this.columnDocumentType.Width = 178;
            // 
            // checkDocumentTypeCheckAll
            // 
            this.checkDocumentTypeCheckAll.AutoSize = true;
            this.checkDocumentTypeCheckAll.Checked = true;
            this.checkDocumentTypeCheckAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkDocumentTypeCheckAll.Location = new System.Drawing.Point(6, 14);
            this.checkDocumentTypeCheckAll.Name = "checkDocumentTypeCheckAll";
            this.checkDocumentTypeCheckAll.Size = new System.Drawing.Size(97, 17);
            this.checkDocumentTypeCheckAll.TabIndex = 1;
            this.checkDocumentTypeCheckAll.Text = "Выделить всё";
            this.checkDocumentTypeCheckAll.UseVisualStyleBackColor = true;
            this.checkDocumentTypeCheckAll.CheckedChanged += new System.EventHandler(this.checkDocumentTypeCheckAll_CheckedChanged);
            // 
            // groupCompetitionTypes
            // 
            this.groupCompetitionTypes.Controls.Add(this.listCompetitionTypes);
            this.groupCompetitionTypes.Controls.Add(this.checkCompTypeCheckAll);
            this.groupCompetitionTypes.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupCompetitionTypes.Location = new System.Drawing.Point(423, 0);
            this.groupCompetitionTypes.Name = "groupCompetitionTypes";
            this.groupCompetitionTypes.Size = new System.Drawing.Size(195, 213);
            this.groupCompetitionTypes.TabIndex = 3;
            this.groupCompetitionTypes.TabStop = false;
            this.groupCompetitionTypes.Text = "Тип торгов";
            // 
            // listCompetitionTypes
            // 
            this.listCompetitionTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listCompetitionTypes.CheckBoxes = true;
            this.listCompetitionTypes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnCompetitionTypes});
            this.listCompetitionTypes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listCompetitionTypes.Location = new System.Drawing.Point(6, 32);
            this.listCompetitionTypes.Name = "listCompetitionTypes";
            this.listCompetitionTypes.Size = new System.Drawing.Size(183, 175);
            this.listCompetitionTypes.TabIndex = 2;
            this.listCompetitionTypes.UseCompatibleStateImageBehavior = false;
            this.listCompetitionTypes.View = System.Windows.Forms.View.Details;
            // 
            // columnCompetitionTypes
            // 
            this.columnCompetitionTypes.Width = 178;
            // 
            // checkCompTypeCheckAll
            // 
            this.checkCompTypeCheckAll.AutoSize = true;
            this.checkCompTypeCheckAll.Checked = true;
            this.checkCompTypeCheckAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkCompTypeCheckAll.Location = new System.Drawing.Point(6, 14);
            this.checkCompTypeCheckAll.Name = "checkCompTypeCheckAll";
            this.checkCompTypeCheckAll.Size = new System.Drawing.Size(97, 17);
            this.checkCompTypeCheckAll.TabIndex = 1;
            this.checkCompTypeCheckAll.Text = "Выделить всё";
            this.checkCompTypeCheckAll.UseVisualStyleBackColor = true;
            this.checkCompTypeCheckAll.CheckedChanged += new System.EventHandler(this.checkCompTypeCheckAll_CheckedChanged);
            // 
            // groupHistory
            // 
            this.groupHistory.Controls.Add(this.label3);
            this.groupHistory.Controls.Add(this.label2);
            this.groupHistory.Controls.Add(this.label1);
            this.groupHistory.Controls.Add(this.chbDateCheckAll);
            this.groupHistory.Controls.Add(this.comboBoxUsers);
            this.groupHistory.Controls.Add(this.dateSelectFinish);
            this.groupHistory.Controls.Add(this.dateSelectStart);
            this.groupHistory.Controls.Add(this.listMethods);
            this.groupHistory.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupHistory.Location = new System.Drawing.Point(172, 0);
            this.groupHistory.Name = "groupHistory";
            this.groupHistory.Size = new System.Drawing.Size(251, 213);
            this.groupHistory.TabIndex = 2;
            this.groupHistory.TabStop = false;
            this.groupHistory.Text = "Изменение документа";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.Location = new System.Drawing.Point(13, 151);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(81, 20);
            this.label3.TabIndex = 3;
            this.label3.Text = "Исполнитель";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.Location = new System.Drawing.Point(127, 179);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(21, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "По";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.Location = new System.Drawing.Point(6, 179);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(15, 20);
            this.label1.TabIndex = 3;
            this.label1.Text = "С";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chbDateCheckAll
            // 
            this.chbDateCheckAll.AutoSize = true;
            this.chbDateCheckAll.Checked = true;
            this.chbDateCheckAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbDateCheckAll.Location = new System.Drawing.Point(14, 16);
            this.chbDateCheckAll.Name = "chbDateCheckAll";
            this.chbDateCheckAll.Size = new System.Drawing.Size(97, 17);
            this.chbDateCheckAll.TabIndex = 2;
            this.chbDateCheckAll.Text = "Выделить всё";
            this.chbDateCheckAll.UseVisualStyleBackColor = true;
            this.chbDateCheckAll.CheckedChanged += new System.EventHandler(this.chbDateCheckAll_CheckedChanged);
            // 
            // comboBoxUsers
            // 
            this.comboBoxUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBoxUsers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUsers.FormattingEnabled = true;
            this.comboBoxUsers.Location = new System.Drawing.Point(100, 151);
            this.comboBoxUsers.Name = "comboBoxUsers";
            this.comboBoxUsers.Size = new System.Drawing.Size(145, 21);
            this.comboBoxUsers.TabIndex = 4;
            // 
            // dateSelectFinish
            // 
            this.dateSelectFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dateSelectFinish.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dateSelectFinish.Location = new System.Drawing.Point(154, 179);
            this.dateSelectFinish.Name = "dateSelectFinish";
            this.dateSelectFinish.Padding = new System.Windows.Forms.Padding(3);
            this.dateSelectFinish.ReadOnly = false;
            this.dateSelectFinish.Size = new System.Drawing.Size(94, 20);
            this.dateSelectFinish.TabIndex = 6;
            // 
            // dateSelectStart
            // 
            this.dateSelectStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dateSelectStart.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dateSelectStart.Location = new System.Drawing.Point(27, 179);
            this.dateSelectStart.Name = "dateSelectStart";
            this.dateSelectStart.Padding = new System.Windows.Forms.Padding(3);
            this.dateSelectStart.ReadOnly = false;
            this.dateSelectStart.Size = new System.Drawing.Size(94, 20);
            this.dateSelectStart.TabIndex = 5;
            // 
            // listMethods
            // 
            this.listMethods.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listMethods.CheckBoxes = true;
            this.listMethods.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnMethodFilter,
            this.columnMethodFilterCriteria});
            this.listMethods.FullRowSelect = true;
            this.listMethods.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listMethods.Location = new System.Drawing.Point(7, 36);
            this.listMethods.MultiSelect = false;
            this.listMethods.Name = "listMethods";
            this.listMethods.Size = new System.Drawing.Size(239, 109);
            this.listMethods.TabIndex = 3;
            this.listMethods.UseCompatibleStateImageBehavior = false;
            this.listMethods.View = System.Windows.Forms.View.Details;
            // 
            // columnMethodFilter
            // 
            this.columnMethodFilter.Text = "";
            this.columnMethodFilter.Width = 155;
            // 
            // columnMethodFilterCriteria
            // 
            this.columnMethodFilterCriteria.Text = "";
            this.columnMethodFilterCriteria.Width = 30;
            // 
            // groupStatuses
            // 
            this.groupStatuses.Controls.Add(this.listStatuses);
            this.groupStatuses.Controls.Add(this.chbStatusCheckAll);
            this.groupStatuses.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupStatuses.Location = new System.Drawing.Point(0, 0);
            this.groupStatuses.Name = "groupStatuses";
            this.groupStatuses.Size = new System.Drawing.Size(172, 213);
            this.groupStatuses.TabIndex = 1;
            this.groupStatuses.TabStop = false;
            this.groupStatuses.Text = "Статус документа";
            // 
            // listStatuses
            // 
            this.listStatuses.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listStatuses.CheckBoxes = true;
            this.listStatuses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3});
            this.listStatuses.FullRowSelect = true;
            this.listStatuses.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listStatuses.Location = new System.Drawing.Point(3, 34);
            this.listStatuses.MultiSelect = false;
            this.listStatuses.Name = "listStatuses";
            this.listStatuses.Size = new System.Drawing.Size(164, 170);
            this.listStatuses.TabIndex = 1;
            this.listStatuses.UseCompatibleStateImageBehavior = false;
            this.listStatuses.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "";
            this.columnHeader3.Width = 160;
            // 
            // chbStatusCheckAll
            // 
            this.chbStatusCheckAll.AutoSize = true;
            this.chbStatusCheckAll.Location = new System.Drawing.Point(11, 16);
            this.chbStatusCheckAll.Name = "chbStatusCheckAll";
            this.chbStatusCheckAll.Size = new System.Drawing.Size(97, 17);
            this.chbStatusCheckAll.TabIndex = 0;
            this.chbStatusCheckAll.Text = "Выделить всё";
            this.chbStatusCheckAll.UseVisualStyleBackColor = true;
            this.chbStatusCheckAll.CheckedChanged += new System.EventHandler(this.chbStatusCheckAll_CheckedChanged);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefresh.Image = global::Velvotra.Client.Operator.Properties.Resources.refresh_button;
            this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRefresh.Location = new System.Drawing.Point(6, 8);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(109, 36);
            this.buttonRefresh.TabIndex = 0;
            this.buttonRefresh.Text = "Обновить";
            this.buttonRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // buttonHistory
            // 
            this.buttonHistory.Location = new System.Drawing.Point(6, 217);
            this.buttonHistory.Name = "buttonHistory";
            this.buttonHistory.Size = new System.Drawing.Size(109, 36);
            this.buttonHistory.TabIndex = 1;
            this.buttonHistory.Text = "История документа";
            this.buttonHistory.UseVisualStyleBackColor = true;
            this.buttonHistory.Click += new System.EventHandler(this.buttonHistory_Click);
            // 
            // buttonViewDocument
            // 
            this.buttonViewDocument.Location = new System.Drawing.Point(6, 259);
            this.buttonViewDocument.Name = "buttonViewDocument";
            this.buttonViewDocument.Size = new System.Drawing.Size(109, 36);
            this.buttonViewDocument.TabIndex = 2;
            this.buttonViewDocument.Text = "Просмотр документа";
            this.buttonViewDocument.UseVisualStyleBackColor = true;
            this.buttonViewDocument.Click += new System.EventHandler(this.buttonViewDocument_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.cbCompDocStatus);
            this.groupBox5.Controls.Add(this.bChangeStatus);
            this.groupBox5.Location = new System.Drawing.Point(6, 301);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(109, 85);
            this.groupBox5.TabIndex = 3;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Смена статуса";
            // 
            // cbCompDocStatus
            // 
            this.cbCompDocStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCompDocStatus.DropDownWidth = 150;
            this.cbCompDocStatus.Location = new System.Drawing.Point(6, 19);
            this.cbCompDocStatus.Name = "cbCompDocStatus";
            this.cbCompDocStatus.Size = new System.Drawing.Size(96, 21);
            this.cbCompDocStatus.TabIndex = 1;
            // 
            // bChangeStatus
            // 
            this.bChangeStatus.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.bChangeStatus.Location = new System.Drawing.Point(16, 45);
            this.bChangeStatus.Name = "bChangeStatus";
            this.bChangeStatus.Size = new System.Drawing.Size(75, 34);
            this.bChangeStatus.TabIndex = 2;
            this.bChangeStatus.Text = "Сменить статус";
            this.bChangeStatus.Click += new System.EventHandler(this.bChangeStatus_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.protocolPreviewButton);
            this.panel2.Controls.Add(this.buttonCancelSentToMedia);
            this.panel2.Controls.Add(this.buttonGetFiles);
            this.panel2.Controls.Add(this.buttonSelectDocuments);
            this.panel2.Controls.Add(this.buttonHistory);
            this.panel2.Controls.Add(this.buttonViewDocument);
            this.panel2.Controls.Add(this.buttonRefresh);
            this.panel2.Controls.Add(this.groupBox5);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(1185, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(123, 606);
            this.panel2.TabIndex = 10;
            // 
            // protocolPreviewButton
            // 
            this.protocolPreviewButton.Enabled = false;
            this.protocolPreviewButton.Location = new System.Drawing.Point(8, 519);
            this.protocolPreviewButton.Name = "protocolPreviewButton";
            this.protocolPreviewButton.Size = new System.Drawing.Size(109, 51);
            this.protocolPreviewButton.TabIndex = 7;
            this.protocolPreviewButton.Text = "Предпросмотр отправки протокола на ЭТП";
            this.protocolPreviewButton.UseVisualStyleBackColor = true;
            this.protocolPreviewButton.Click += new System.EventHandler(this.protocolPreviewButton_Click);
            // 
            // buttonCancelSentToMedia
            // 
            this.buttonCancelSentToMedia.Location = new System.Drawing.Point(7, 477);
            this.buttonCancelSentToMedia.Name = "buttonCancelSentToMedia";
            this.buttonCancelSentToMedia.Size = new System.Drawing.Size(109, 36);
            this.buttonCancelSentToMedia.TabIndex = 6;
            this.buttonCancelSentToMedia.Text = "Отмена выгрузки файла";
            this.buttonCancelSentToMedia.UseVisualStyleBackColor = true;
            this.buttonCancelSentToMedia.Click += new System.EventHandler(this.buttonCancelSentToMedia_Click);
            // 
            // buttonGetFiles
            // 
            this.buttonGetFiles.Location = new System.Drawing.Point(7, 435);
            this.buttonGetFiles.Name = "buttonGetFiles";
            this.buttonGetFiles.Size = new System.Drawing.Size(109, 36);
            this.buttonGetFiles.TabIndex = 5;
            this.buttonGetFiles.Text = "Выгрузить файл";
            this.buttonGetFiles.UseVisualStyleBackColor = true;
            this.buttonGetFiles.Click += new System.EventHandler(this.buttonGetFiles_Click);
            // 
            // buttonSelectDocuments
            // 
            this.buttonSelectDocuments.Location = new System.Drawing.Point(6, 392);
            this.buttonSelectDocuments.Name = "buttonSelectDocuments";
            this.buttonSelectDocuments.Size = new System.Drawing.Size(109, 36);
            this.buttonSelectDocuments.TabIndex = 4;
            this.buttonSelectDocuments.Text = "Просмотреть закупки";
            this.buttonSelectDocuments.UseVisualStyleBackColor = true;
            this.buttonSelectDocuments.Click += new System.EventHandler(this.buttonSelectDocuments_Click);
            // 
            // listDocuments
            // 
            this.listDocuments.AllowColumnReorder = true;
            this.listDocuments.CheckBoxes = true;
            this.listDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listDocuments.FullRowSelect = true;
            this.listDocuments.GridLines = true;
            this.listDocuments.HideSelection = false;
            this.listDocuments.Location = new System.Drawing.Point(0, 213);
            this.listDocuments.MultiSelect = false;
            this.listDocuments.Name = "listDocuments";
            this.listDocuments.ShowItemToolTips = true;
            this.listDocuments.Size = new System.Drawing.Size(1185, 393);
            this.listDocuments.TabIndex = 3;
            this.listDocuments.UseCompatibleStateImageBehavior = false;
            this.listDocuments.View = System.Windows.Forms.View.Details;
            this.listDocuments.VirtualListSize = 40;
            this.listDocuments.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listDocuments_ColumnClick);
            this.listDocuments.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.listDocuments_ColumnReordered);
            this.listDocuments.SelectedIndexChanged += new System.EventHandler(this.listDocuments_SelectedIndexChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // CompetitionDocumentDirectory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listDocuments);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "CompetitionDocumentDirectory";
            this.Size = new System.Drawing.Size(1308, 606);
            this.Load += new System.EventHandler(this.CompetitionDocumentDirectory_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.sentToMediaGroupBox.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupDocumentTypes.ResumeLayout(false);
            this.groupDocumentTypes.PerformLayout();
            this.groupCompetitionTypes.ResumeLayout(false);
            this.groupCompetitionTypes.PerformLayout();
            this.groupHistory.ResumeLayout(false);
            this.groupHistory.PerformLayout();
            this.groupStatuses.ResumeLayout(false);
            this.groupStatuses.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupStatuses;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.ListView listStatuses;
        private System.Windows.Forms.GroupBox groupHistory;
        /// <summary>
        /// Extended list view with embedded controls, reached through AddEmbeddedControl and
        /// GetEmbeddedControl by column and row index.
        /// </summary>
        private Velvotra.Controls.ListViewEx listMethods;
        private Velvotra.Controls.NullableDatePicker dateSelectFinish;
        private Velvotra.Controls.NullableDatePicker dateSelectStart;
        private System.Windows.Forms.ComboBox comboBoxUsers;
        private System.Windows.Forms.ColumnHeader columnMethodFilter;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.CheckBox chbDateCheckAll;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox textBoxReestrNumber;
        private System.Windows.Forms.GroupBox sentToMediaGroupBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private Velvotra.Controls.NullableDatePicker dateSentToMediaStart;
        private System.Windows.Forms.Label label4;
        private Velvotra.Controls.NullableDatePicker dateSentToMediaFinish;
        private System.Windows.Forms.CheckBox chbStatusCheckAll;
        private System.Windows.Forms.GroupBox groupBox5;
        /// <summary>
        /// Bound in FillStatusesForChange to the WordDocStatus table, which is filtered to
        /// permitted targets.
        /// </summary>
        private System.Windows.Forms.ComboBox cbCompDocStatus;
        private System.Windows.Forms.Button bChangeStatus;
        private System.Windows.Forms.Button buttonViewDocument;
        private System.Windows.Forms.Button buttonHistory;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupCompetitionTypes;
        private System.Windows.Forms.ListView listCompetitionTypes;
        private System.Windows.Forms.CheckBox checkCompTypeCheckAll;
        private System.Windows.Forms.ColumnHeader columnCompetitionTypes;
        private System.Windows.Forms.Button buttonSelectDocuments;
        private System.Windows.Forms.Button buttonGetFiles;
        /// <summary>
        /// Checked rows feed export and DocumentsSelected; the single selected row feeds status
        /// change, viewing, history, cancel export and preview.
        /// </summary>
        private System.Windows.Forms.ListView listDocuments;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label6;
        private Velvotra.Controls.NullableDatePicker plannedDatePublicStart;
        private System.Windows.Forms.Label label7;
        private Velvotra.Controls.NullableDatePicker plannedDatePublicFinish;
        private System.Windows.Forms.ColumnHeader columnMethodFilterCriteria;
        private System.Windows.Forms.GroupBox groupDocumentTypes;
        private System.Windows.Forms.ListView listDocumentType;
        private System.Windows.Forms.ColumnHeader columnDocumentType;
        private System.Windows.Forms.CheckBox checkDocumentTypeCheckAll;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button buttonCancelSentToMedia;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox comboBoxTradePlatforms;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxReestrNumberOS;
        private System.Windows.Forms.Button protocolPreviewButton;
        #endregion
    }
}
