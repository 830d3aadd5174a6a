/*
 * Drives the operator main window's menus and the navigation that follows them. Most handlers open
 * a catalog or tool window, and several of them are modal. The two import handlers read reference
 * data from a user-chosen file, ask for an effective date and send the rows to the server in one
 * call. GetTradeById and GetOrderById put a filter on the competitions or orders list and switch
 * to that tab, and NotifyMonitoringFormation hands them to ShowNewObjects as callbacks. The
 * selected authorized agency is kept in GlobalOperatorInfo and copied into every list control that
 * exists. It is also stored as an id in the file at _lastAgencyPath, which SetLastAgency reads
 * back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Criteria;
using Velvotra.Client.Common.WPF;
using static Velvotra.Common.Constants;
using Velvotra.Client.Operator.WPF;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Data.OleDb;
using System.Xml.Linq;
using System.Xml.XPath;
using Velvotra.Common.WPF.Olap;
using Velvotra.Common.WPF.Tools;
using Velvotra.Security;
using Velvotra.Common.WPF.Order;
using Velvotra.Common.WPF.Planning;
using Velvotra.Common.WPF.Department;
using Velvotra.Config;

namespace Velvotra.Client.Operator
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Получить заявки по статусам
        /// </summary>
        /// <param name="statuses">ComboBoxValue </param>
        private void GetNewOrders(string statuses, string statusesNames)
        {
            // Clearing first means the status filter is the only one applied when the list
            // reloads.
            ucOrders.ClearFilter();
            // Substring(1, Length - 1) drops the first character of both strings, so a value
            // passed as ",3,5" becomes "3,5". Both arguments must be non-empty, because Substring
            // throws on an empty string here.
            ucOrders.FilterDictionary["Order_Status_Text"] = new FilterData() { FieldName = "Order_Status_Text", TextValue = statusesNames.Substring(1, statusesNames.Length - 1), ComboBoxValues = statuses.Substring(1, statuses.Length - 1), Strict = true };
            // Updating the auto-filter row first makes the grid's filter row show the new value
            // before the data is fetched.
            ucOrders.RefreshAutoFilterRowValues();
            // The tab is selected before RefreshData, so the reload happens on the list the user
            // is now looking at.
            mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
            ucOrders.RefreshData();
        }

        /// <summary>
        /// Получить торги по Id
        /// </summary>
        private bool GetTradeById(string compCodes)
        {
            // The bool return lets this method be passed as a callback to ShowNewObjects.
            // NotifyMonitoringFormation passes it a comma-and-space joined list of Comp_Id values,
            // which becomes the CompList filter.
            FilterData filterData = new FilterData() { FieldName = "CompList", ComboBoxValues = compCodes };
            ucCompetition.ClearFilter();
            ucCompetition.FilterDictionary["CompList"] = filterData;
            ucCompetition.RefreshAutoFilterRowValues();
            mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
            ucCompetition.RefreshData();
            return true;
        }

        /// <summary>
        /// Получить заявки по Id
        /// </summary>
        private bool GetOrderById(string orderIds)
        {
            // This mirrors GetTradeById for the orders list: the joined order_id values become the
            // OrderList filter, and the method always returns true.
            FilterData filterData = new FilterData() { FieldName = "OrderList", ComboBoxValues = orderIds };
            ucOrders.ClearFilter();
            ucOrders.FilterDictionary["OrderList"] = filterData;
            ucOrders.RefreshAutoFilterRowValues();
            mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
            ucOrders.RefreshData();
            return true;
        }
        #region Напоминания.

        private void remindersMenuItem_Click(object sender, EventArgs e)
        {
            ShowRemindersForm(false);
        }

        private void RemindersForm_Closed(object sender, EventArgs e)
        {
            // Clearing the field means it no longer refers to a reminders window that has closed.
            _wndWndReminderForm = null;
        }

        #endregion Напоминания.

        /// <summary>
        /// Смена организации.
        /// </summary>
        private void authorizedAgenciesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The "as" cast yields null when the selected value is not an AuthorizedAgency. That
            // null is then passed on to every control below.
            GlobalOperatorInfo.SelectedAuthorizedAgency = authorizedAgenciesComboBox.SelectedValue as AuthorizedAgency;

            // Each list control is checked for null and then given the new agency.
            // ucZMOCompetition is the exception: it re-reads the agency through UpdateAgencyId
            // instead of taking an assignment.
            if (ucCompetition != null)
                ucCompetition.AgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency;
            if (ucZMOCompetition != null)
                ucZMOCompetition.UpdateAgencyId();
            if (ucOrders != null)
                ucOrders.AgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency;
            if (ucSession != null)
                ucSession.AgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency;
            if (ucPreliminaryOrder != null)
                ucPreliminaryOrder.AgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency;
            if (UCPublicDiscussions != null)
                UCPublicDiscussions.AgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency;
            if (_ucCompetitionDocuments != null)
                _ucCompetitionDocuments.AgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency;
            // Any failure to write the file is swallowed, so the new agency stays in effect in
            // memory even when it cannot be stored.
            try
            {
                // Only the numeric Id is written, replacing the file's contents. SetLastAgency
                // later parses this text back with Convert.ToInt32.
                if (Parameters.Instance["SaveLastAuthorizedAgency"]
                    && GlobalOperatorInfo.SelectedAuthorizedAgency != null
                   )
                    File.WriteAllText(_lastAgencyPath, GlobalOperatorInfo.SelectedAuthorizedAgency.Id.ToString());
            }
            catch (Exception)
            { }
        }

        private void interdepartmentalCommissionReestrMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_InterdepartmentalCommissionReestr wndInterdepartmentalCommissionReestr = new Wnd_InterdepartmentalCommissionReestr();
            wndInterdepartmentalCommissionReestr.ShowDialog();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Уведомления
            this.InitializeNotifications();
        }

        private void AuthorizationInformationMenuItem_Click(object sender, EventArgs e)
        {
            new Velvotra.Common.WPF.Wnd_AuthorizationInformation() { OwnerAny = this }.ShowDialog();
        }

        public void ShowContractProject(int competitionId, string competitionCode)
        {
            // The find-or-create mode is set before the tab is shown, so the list uses it whether
            // it loads now or is reloaded below.
            contractProjectList.SetFindOrCreateMode(competitionId, competitionCode);
            // IsLoaded is captured before SelectTab. A Reload is only needed for a list that
            // already had data; otherwise no Reload is issued here.
            bool wasLoaded = contractProjectList.IsLoaded;
            mainTabControl.SelectTab(_CONTRACT_PROJECTS_TAB_NAME);
            if (wasLoaded)
            {
                contractProjectList.Reload();
            }
        }

        private void miCompGroupCat_Click(object sender, EventArgs e)
        {
            // The using block disposes the catalog form after its modal dialog returns.
            using (CompetitionGroupCatalogForm form = new CompetitionGroupCatalogForm())
                form.ShowDialog(this);
        }

        private void SubstantiationMenuItem_Click(object sender, EventArgs e)
        {
            using (CatalogSubstantiationForm form = new CatalogSubstantiationForm())
                form.ShowDialog(this);
        }

        // Показ уведомлений
        private void notificationsMenuItem_Click(object sender, EventArgs e)
        {
            // Notifications are refreshed from the global client info before the window lists
            // them.
            GlobalClientInfo.UpdateNotifications();
            Wnd_Notifications.ShowNotifications(this, true);
        }

        private void notificationHistoryMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_NotificationHistory wndNotificationHistory = new Wnd_NotificationHistory();
            wndNotificationHistory.ShowDialog();
        }

        /// <summary>
        /// Метод срабатывает перед открытием вкладки главного окна
        /// и отвечает за доступность меню "Печать" на вкладках
        /// </summary>
        public void MainFormTabChanged(object sender, TabChangedEvetArgs e)
        {
            //отключение меню печати для вкладок, на которых нет грида
            if (mainTabControl.SelectedTab.Name != _DOCUMENT_LIST_TAB_PAGE &&
                mainTabControl.SelectedTab.Name != _DOGOVOR_LIST_TAB_PAGE &&
                mainTabControl.SelectedTab.Name != _DOGOVOR_QUALIFIERS_TAB_PAGE &&
                mainTabControl.SelectedTab.Name != _CONTRACT_LIST_TAB_PAGE &&
                mainTabControl.SelectedTab.Name != _COMPETITION_LIST_TAB_NAME_WPF &&
                mainTabControl.SelectedTab.Name != _ORDER_LIST_TAB_NAME_WPF &&
                mainTabControl.SelectedTab.Name != _COMPLAINS_LIST_TAB_NAME_WPF &&
                mainTabControl.SelectedTab.Name != _LIMITS_LIST_TAB_NAME_WPF &&
                mainTabControl.SelectedTab.Name != _PLAN_TAB_NAME_WPF &&
                mainTabControl.SelectedTab.Name != _COMPETITION_DOCUMENT_DIR_WPF_TAB_NAME &&
                mainTabControl.SelectedTab.Name != _COOPCOMPTEMPLATES_TAB_PAGE &&
                mainTabControl.SelectedTab.Name != _PURCHASEPLAN_TAB_PAGE &&
                mainTabControl.SelectedTab.Name != _ZMOCOMPETITION_LIST_TAB_NAME_WPF &&
                mainTabControl.SelectedTab.Name != _CHECKLISTS_TAB_PAGE &&
                mainTabControl.SelectedTab.Name != _STANDARDTEMPLATES_TAB_PAGE)
                e.MenuItemView.Visible = false;
        }

        public event TabChangedEventHandler TabChanged;

        private void reportRequestsMenuItem_Click(object sender, EventArgs e)
        {
            new Velvotra.Client.Common.WPF.Wnd_ReportRequests { OwnerAny = this }.ShowDialog();
        }

        /// <summary>
        /// Оповещение о формировании отчета
        /// </summary>
        /// <param name="request">Сформированный отчет</param>
        public void NotifyReportCreated(Messages.Entities.ReportRequestMessage request)
        {
            // Control.Invoke runs the popup on the form's UI thread and blocks the calling thread
            // until it finishes. This lets the method be called from a non-UI thread that receives
            // server messages.
            Invoke(new Action<Messages.Entities.ReportRequestMessage>(ShowReportCreatedNotification), request);
        }

        /// <summary>
        /// Показ уведомления о формировании отчета с ссылкой для получения отчета
        /// </summary>
        /// <param name="request">Сформированный отчет</param>
        private void ShowReportCreatedNotification(Messages.Entities.ReportRequestMessage request)
        {
            // The popup is suppressed when the client configuration turns off the ReportCreated
            // message type, which is looked up by its enum name.
            if (!ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.ReportCreated.ToString()))
                return;

            // The lambda captures the request so that ReportDownloader.StartNewDownload gets the
            // same report message that triggered the popup.
            this.OpenPopupWindow(
                string.Format("Сформирован отчет \"{0}\"", request.Description), PopupMessageTypes.ReportCreated,
                () => ReportDownloader.StartNewDownload(request),
                "");
        }

        /// <summary>
        /// Оповещение о формировании торгов/заявок для мониторинга по КПЦ
        /// </summary>
        /// <param name="result">Результат: коды и идентификаторы сформировавшихся торгов/заявок и строка ошибки, если произошли исключения при выполнении сохранимой процедуры</param>
        public void NotifyMonitoringFormation(DataSet result)
        {
            // Each table is looked up by name; a missing or empty table skips its block. The three
            // blocks run independently, in the order competitions, orders, errors, so one result
            // can raise up to three separate UI calls.
            System.Data.DataTable competitions = result.Tables.Contains("Competitions") ? result?.Tables["Competitions"] : null;
            if (competitions != null && competitions.Rows.Count > 0)
            {
                Invoke(new Action(() =>
                                    {
                                        // With CompCode rows "A1" and "B2" and Comp_Id rows 10 and
                                        // 11, the text becomes "Сформированы новые торги: A1, B2".
                                        // The id string "10, 11" goes to GetTradeById.
                                        ShowNewObjects("Сформированы новые торги: " + string.Join(", ", competitions.Select().Select(row => row["CompCode"])),
                                                       string.Join(", ", competitions.Select().Select(row => row["Comp_Id"])),
                                                       GetTradeById);
                                    }));
            }

            System.Data.DataTable orders = result.Tables.Contains("Orders") ? result?.Tables["Orders"] : null;
            if (orders != null && orders.Rows.Count > 0)
            {
                Invoke(new Action(() =>
                {
                    // Same pattern as for competitions: orderNumber values go into the message,
                    // and order_id values are joined for GetOrderById.
                    ShowNewObjects("Сформированы новые заявки: " + string.Join(", ", orders.Select().Select(row => row["orderNumber"])),
                                    string.Join(", ", orders.Select().Select(row => row["order_id"])),
                                    GetOrderById);
                }));
            }

            System.Data.DataTable errors = result.Tables.Contains("errors") ? result?.Tables["errors"] : null;
            if (errors != null && errors.Rows.Count > 0)
            {
                Invoke(new Action(() =>
                {
                    // All ErrorMessage values are joined into a single comma-separated text for
                    // ShowFormationErrors.
                    ShowFormationErrors(string.Join(", ", errors.Select().Select(row => row["ErrorMessage"])) ?? "");
                }));
            }
        }


        #region Заполнение справочников из XML-файлов
        /// <summary>
        /// Заполняет таблицу квалификатора данными из xml-файла.
        /// </summary>
        /// <param name="type">Тип квалификатора.</param>
        /// <param name="teg">Тег xml-файла, по которому формируется таблица.</param>
        private void FillQualifiersFromXML(QualifierType type, string teg)
        {
            // The user picks an XML file, and nothing is loaded unless that dialog returns OK.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "xml files (*.xml)|*.xml";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    string path = dialog.FileName;
                    // The file's creation date, without its time, is the default that the date
                    // dialog opens with.
                    DateTime date = File.GetCreationTime(path).Date;

                    using (RequestDate requestDateDlg = new RequestDate(date))
                    {
                        // Cancelling the date dialog shows a warning and returns before the file
                        // is read.
                        requestDateDlg.ShowDialog(this);
                        if (requestDateDlg.DialogResult != System.Windows.Forms.DialogResult.OK)
                        {
                            MessageBox.Show(this, "Загрузка отменена пользователем.", "Загрузка данных", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        date = requestDateDlg.Date;
                    }
                    XDocument xDoc = new XDocument(XElement.Load(path));
                    var root = xDoc.Root;
                    // Rows are taken from root/<teg>/DETAIL/tr; with teg "KCSR" the path becomes
                    // "./KCSR/DETAIL/tr". The menu handlers below supply the tag.
                    var xmlQualifiers = root.XPathSelectElements("./" + teg + "/DETAIL/tr");

                    List<Qualifier> qualifiers = new List<Qualifier>();
                    foreach (XElement xmlQualifier in xmlQualifiers)
                    {
                        Qualifier qualifier = new Qualifier();
                        qualifier.Type = type;
                        // CODE and NAME are read through .Value. If a row lacks either element,
                        // XPathSelectElement returns null and reading .Value throws, which stops
                        // the import before anything is sent.
                        qualifier.Code = xmlQualifier.XPathSelectElement("./CODE").Value;
                        qualifier.Name = xmlQualifier.XPathSelectElement("./NAME").Value;
                        qualifier.Date = date;
                        // When the row has an INSERTED element whose text parses as a date, that
                        // value is assigned to the qualifier's Date instead of the chosen date.
                        if (xmlQualifier.Elements("INSERTED").Count() > 0 &&
                            DateTime.TryParse(xmlQualifier.XPathSelectElement("./INSERTED").Value, out date))
                        {
                            qualifier.Date = date;
                        }
                        qualifiers.Add(qualifier);
                    }

                    // All parsed qualifiers are sent in a single server call after the whole file
                    // has been read.
                    ServerProxyCommon.Instance.FillQualifiersFromXML(qualifiers.ToArray());
                    MessageBox.Show(this, "Данные загружены.", "Загрузка данных", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void targetArticleMenuItem_Click(object sender, EventArgs e)
        {
            // Each of these four handlers passes one qualifier type and the XML tag whose rows
            // hold it.
            FillQualifiersFromXML(QualifierType.TargetArticle, "KCSR");
        }

        private void menuItemKOSGU_Click(object sender, EventArgs e)
        {
            FillQualifiersFromXML(QualifierType.KOSGU, "KESR");
        }

        private void costsTypeMenuItem_Click(object sender, EventArgs e)
        {
            FillQualifiersFromXML(QualifierType.CostsType, "KVR");
        }

        private void functionalClassificationMenuItem_Click(object sender, EventArgs e)
        {
            FillQualifiersFromXML(QualifierType.FunctionalClassification, "KFSR");
        }

        private void liabilitiesMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The filter accepts .xls and .xlsx, and the extension later chooses the OLE DB
                // provider.
                dialog.Filter = "Файлы MS Excel (*.xls; *.xlsx)|*.xls; *.xlsx|Файлы MS Excel 97-2003 (.xls)|*.xls|Файлы MS Excel 2007 (.xlsx)|*.xlsx";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    string path = dialog.FileName;
                    // The year defaults to the file's creation year; after confirmation, both date
                    // and year come from the dialog.
                    DateTime date = File.GetCreationTime(path).Date;
                    int year = date.Year;

                    using (RequestDate requestDateDlg = new RequestDate(date))
                    {
                        requestDateDlg.ShowDialog(this);
                        if (requestDateDlg.DialogResult != System.Windows.Forms.DialogResult.OK)
                        {
                            MessageBox.Show(this, "Загрузка отменена пользователем.", "Загрузка данных", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        date = requestDateDlg.Date;
                        year = requestDateDlg.Year;
                    }

                    OleDbConnection connection = new OleDbConnection();
                    DataTable dt = new DataTable();
                    // The last four characters of the path choose the provider: "book.xls" ends in
                    // ".xls" (Jet) and "book.xlsx" ends in "xlsx" (ACE). Any other ending leaves
                    // the connection string empty, and Open then fails.
                    if (path.Substring(path.Length - 4, 4) == ".xls")
                    {
                        // HDR=NO matches the xlsx branch, so the first sheet row is read as
                        // data.
                        connection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + @";Extended Properties=""Excel 8.0;HDR=NO;IMEX=1;""";
                    }
                    if (path.Substring(path.Length - 4, 4) == "xlsx")
                    {
                        // The ACE 12.0 provider reads the newer xlsx format, again with HDR=NO.
                        connection.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + path + ";Extended Properties=\"Excel 12.0;HDR=NO;\"";
                    }
                    connection.Open();
                    // The restriction array is catalog, schema, table name and table type.
                    // Filtering on "TABLE" returns only sheets and named tables.
                    var dtTables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });

                    // When the workbook exposes no tables, the connection closes and the method
                    // returns without any message.
                    if (dtTables == null || dtTables.Rows.Count == 0)
                    {
                        connection.Close();
                        return;
                    }
                    // Column 2 of a schema row is TABLE_NAME, so only the first table listed is
                    // read. The name is bracketed because sheet names end in "$" and may contain
                    // spaces.
                    using (OleDbDataAdapter da = new OleDbDataAdapter("SELECT * FROM [" + dtTables.Rows[0].ItemArray[2].ToString() + "]", connection))
                    {
                        da.Fill(dt);
                    }
                    connection.Close();

                    // A workbook whose first sheet yields no rows shows an error and sends
                    // nothing.
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        MessageBox.Show(this, "Не удалось загрузить данные.", "Загрузка данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    var liabilitiesList = new List<GRBSLiability>();
                    var messages = new List<string>();

                    foreach (DataRow dr in dt.Rows)
                    {
                        // Only rows with at least seven columns and non-null values in columns 0–6
                        // are checked. Other rows, such as blank lines or partial titles, are
                        // skipped here and in the loading loop, so both loops see the same rows.
                        if (dr.ItemArray.Length > 6 && dr[0] != DBNull.Value && dr[1] != DBNull.Value &&
                            dr[2] != DBNull.Value && dr[3] != DBNull.Value && dr[4] != DBNull.Value &&
                            dr[5] != DBNull.Value && dr[6] != DBNull.Value)
                        {
                            // The row number in messages is 1-based in the sheet, because HDR=NO
                            // keeps the first sheet row as row 1. The third data row therefore
                            // reports "№ 3".
                            int i = dt.Rows.IndexOf(dr) + 1;
                            // Only digits are counted, so separators are ignored: "9 0 1" gives
                            // "901" and passes the three-digit minimum, while "01" fails. The
                            // minimums are 3, 4, 7, 3 and 3 digits for columns 1 to 5.
                            if (System.Text.RegularExpressions.Regex.Replace(dr[1].ToString(), @"[^0-9]", string.Empty).Length < 3)
                            {
                                messages.Add("Неправильный формат кода ГРБС у строки № " + i.ToString());
                            }
                            if (System.Text.RegularExpressions.Regex.Replace(dr[2].ToString(), @"[^0-9]", string.Empty).Length < 4)
                            {
                                messages.Add("Неправильный формат кода Функциональной классификации у строки № " + i.ToString());
                            }
                            if (System.Text.RegularExpressions.Regex.Replace(dr[3].ToString(), @"[^0-9]", string.Empty).Length < 7)
                            {
                                messages.Add("Неправильный формат кода Целевой статьи у строки № " + i.ToString());
                            }
                            if (System.Text.RegularExpressions.Regex.Replace(dr[4].ToString(), @"[^0-9]", string.Empty).Length < 3)
                            {
                                messages.Add("Неправильный формат кода Вида расходов у строки № " + i.ToString());
                            }
                            if (System.Text.RegularExpressions.Regex.Replace(dr[5].ToString(), @"[^0-9]", string.Empty).Length < 3)
                            {
                                messages.Add("Неправильный формат кода КОСГУ у строки № " + i.ToString());
                            }
                            decimal sum;
                            // The sum is parsed with the current culture, so the decimal separator
                            // must match the machine's regional settings.
                            if (!decimal.TryParse(dr[6].ToString(), out sum))
                            {
                                messages.Add("Неправильный формат суммы у строки № " + i.ToString());
                            }
                        }
                    }
                    // Any single format error aborts the whole import. Every message is listed in
                    // a non-modal window, and nothing is sent to the server.
                    if (messages.Count > 0)
                    {
                        Wnd_MessagesList messagesList = new Wnd_MessagesList();
                        foreach (var message in messages)
                            messagesList.AddMessage(message, MessageType.Error);
                        messagesList.Show();
                        return;
                    }

                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr.ItemArray.Length > 6 && dr[0] != DBNull.Value && dr[1] != DBNull.Value &&
                            dr[2] != DBNull.Value && dr[3] != DBNull.Value && dr[4] != DBNull.Value &&
                            dr[5] != DBNull.Value && dr[6] != DBNull.Value)
                        {
                            // The row-based constructor maps the columns. The dialog's date and
                            // year are applied to every liability, overriding whatever the sheet
                            // holds.
                            GRBSLiability liability = new GRBSLiability(dr);
                            liability.Date = date;
                            liability.Year = year;
                            liabilitiesList.Add(liability);
                        }
                    }

                    // All validated liabilities go to the server in a single call.
                    ServerProxyCommon.Instance.FillGRBSLiabilities(liabilitiesList.ToArray());
                    MessageBox.Show(this, "Данные загружены.", "Загрузка данных", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
        #endregion

        private void orderRemarksStandardMenuItem_Click(object sender, EventArgs e)
        {
            // This is a WPF window opened modally from the WinForms form and centered on the
            // screen.
            System.Windows.Window wndOrderRemarkTypeCatalog = new Wnd_OrderRemarkTypeList();
            wndOrderRemarkTypeCatalog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            wndOrderRemarkTypeCatalog.ShowDialog();
        }

        private void drugListMenuItem_Click(object sender, EventArgs e)
        {
            // A DevExpress window hosts the drug directory control in Edit mode, with a fixed size
            // and an icon loaded from the resources assembly.
            var wnd = new DevExpress.Xpf.Core.DXWindow()
            {
                Height = 650,
                Width = 950,
                Title = "Реестр лекарственных средств",
                Content = new UC_DrugDir(UC_DrugDir.FormMode.Edit),
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                Icon = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri("pack://application:,,,/ResourcesLibrary;component/Icons/hammer_icon.png")),
            };
            wnd.ShowDialog();
        }

        private void catalogCriteriaMenuItem_Click(object sender, EventArgs e)
        {
            // Any exception from creating or showing the criteria window is swallowed, so the menu
            // click simply has no visible effect.
            try
            {
                new Wnd_CatalogCriteria { OwnerAny = this }.ShowDialog();
            }
            catch
            {
            }
        }

        private void CooperativeCompPositionsMenuItem_Click(object sender, EventArgs e)
        {
            new Wnd_CooperativeCompPositions(GlobalClientInfo.CustomerId, false) { OwnerAny = this }.ShowDialog();
        }

        private void OLAPMenuItem_Click(object sender, EventArgs e)
        {
            // The OLAP viewer opens with Show, not ShowDialog, so the main form stays usable while
            // it is open.
            var wnd = new Wnd_OlapViewer();
            wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            wnd.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri("pack://application:,,,/ResourcesLibrary;component/Icons/hammer_icon.png"));
            wnd.Show();
        }

        private void miDefaultValues_Click(object sender, EventArgs e)
        {
            new Wnd_DefaultValues().ShowDialog();
        }

        private void competitionDatesRestrictionMenuItem_Click(object sender, EventArgs e)
        {
            Client.Common.WPF.Competition.Factory.CalendarFactoryWnd.ShowCalendarRuleDesigner(false, null);
        }

        private void miGotoSite_Click(object sender, EventArgs e)
        {
            // The site address comes from server parameters and is opened through the shell, which
            // normally launches the default browser.
            System.Diagnostics.Process.Start(Parameters.Instance.GetValue("www_Adress"));
        }

        private void miGotoPortalZMO_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(Parameters.Instance.GetValue("ZMOMainURL"));
        }

        private void OrderApprovalTemplateMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_OrderApprovalTemplateCatalog wnd = new Wnd_OrderApprovalTemplateCatalog();
            wnd.ShowDialog();
        }

        private void investProgramsMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception while opening the program catalog is reported as a generic server
                // error message.
                new Wnd_InvestProgramCatalog() { OwnerAny = this }.ShowDialog();
            }
            catch
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Ошибка сервера.", "Ошибка",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        private void departmentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_Departments wnd = new Wnd_Departments();
            wnd.ShowDialog();
        }

        private void catalogCustomMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_CatalogCustom wnd = new Wnd_CatalogCustom(false);
            wnd.ShowDialog();
        }

        private void catalogTypeBudgetMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_CatalogTypeBudget wnd = new Wnd_CatalogTypeBudget();
            wnd.ShowDialog();
        }

        private void miExpendituresInRationing_Click(object sender, EventArgs e)
        {
            Velvotra.Common.WPF.Wnd_ExpendituresList wnd = new Velvotra.Common.WPF.Wnd_ExpendituresList(false);
            wnd.ShowDialog();
        }

        private void miPositionsInRationing_Click(object sender, EventArgs e)
        {
            Velvotra.Common.WPF.Wnd_PositionsInRationing wnd = new Velvotra.Common.WPF.Wnd_PositionsInRationing(false);
            wnd.ShowDialog();
        }

        private void miRationingRequirementsMandatoryList_Click(object sender, EventArgs e)
        {
            Velvotra.Common.WPF.Wnd_RationingRequirementsMandatoryList wnd = new Velvotra.Common.WPF.Wnd_RationingRequirementsMandatoryList(false);
            wnd.ShowDialog();
        }

        private void okpdCharacteristicsList_Click(object sender, EventArgs e)
        {
            // Editing in the characteristics directory is allowed only when the local permission
            // set grants AllowEditOkpdCharacteristic in the Catalog section.
            new Velvotra.Common.WPF.Characteristic.Wnd_CharacteristicDirectory { AllowEdit = PermissionSet.LocalPermissions["Catalog", "AllowEditOkpdCharacteristic"] }.ShowDialog();
        }

        private void catalogJNVLPMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception while opening this catalog becomes a generic application error
                // message.
                new Wnd_CatalogJNVLP(false).ShowDialog();
            }
            catch 
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Ошибка приложения.", "Ошибка",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        private void CatalogRegionSubdomainsMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_CatalogRegionSubdomains wnd = new Wnd_CatalogRegionSubdomains();
            wnd.ShowDialog();
        }

        private void catalogSMPMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                new Wnd_CatalogSMP().ShowDialog();
            }
            catch
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Ошибка приложения.", "Ошибка",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        private void catalogRegulationsInfoMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_CatalogRegulationsInfo wnd = new Wnd_CatalogRegulationsInfo(false);
            wnd.ShowDialog();
        }

        private void NationalProjectMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_NationalProjects wnd = new Wnd_NationalProjects(false);
            wnd.ShowDialog();
        }

        private void SetLastAgency()
        {
            // The saved id is read only when the SaveLastAuthorizedAgency parameter is on and the
            // file exists.
            if (Parameters.Instance["SaveLastAuthorizedAgency"]
               && File.Exists(_lastAgencyPath))
            {
                string lastAgencyStringId = File.ReadAllText(_lastAgencyPath);
                if (!string.IsNullOrEmpty(lastAgencyStringId))
                {
                    try
                    {
                        // Text that is not an integer makes Convert.ToInt32 throw; the exception
                        // is caught and the current selection is kept.
                        int lastAgencyId = Convert.ToInt32(lastAgencyStringId);
                        // Only an id still present in the authorized agencies list is selected.
                        // Setting SelectedItem raises SelectedIndexChanged when the index changes,
                        // which writes the same id back to the file.
                        if (GlobalOperatorInfo.AuthorizedAgencies.Any(x => x.Id == lastAgencyId))
                            authorizedAgenciesComboBox.SelectedItem = GlobalOperatorInfo.AuthorizedAgencies.First(x => x.Id == lastAgencyId);
                    }
                    catch (Exception)
                    { }
                }
            }
            else
            {
                // AppendAllText with an empty string creates the file if it is missing and leaves
                // an existing file unchanged.
                File.AppendAllText(_lastAgencyPath, string.Empty);
            }
        }

        private void coopCompTemplateImport_Click(object sender, EventArgs e)
        {
            var wndImport = new WPF.CoopCompTemplate.Wnd_CoopCompTemplateImport();
            // The handler is attached before ShowDialog, so link clicks made while the modal
            // import window is open reach CoopCompTemplateLinkClick.
            wndImport.CoopCompTemplateLinkClick += CoopCompTemplateLinkClick;
            wndImport.ShowDialog();
        }
    }
}
