/*
 * Menu, status and navigation handlers for the operator's main window. Most menu items open a
 * directory, editor or report window; several directories are kept as one reusable form instance.
 * The mail client runs in its own STA thread with its own WPF dispatcher loop, and the
 * mailWindowOpened flag coordinates that thread with the form. Transport status and error
 * callbacks are marshalled onto the UI thread before they touch controls. Navigation helpers
 * follow a fixed sequence: clear a grid's filters, fill FilterDictionary, refresh the auto-filter
 * row, switch tabs, then reload data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using System.Xml;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Controls;
using Velvotra.ClientOperator.Config;
using Velvotra.Client.Common.WPF;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Candidate;
using Velvotra.Common.WPF.Commission;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Config;
using Velvotra.Common.WPF.Qualifiers;
using Velvotra.Common.WPF.RejectReasons;
using Velvotra.Common.WPF.Tools.InternalClasses;
using Velvotra.Common.MeasureUnits;
using Velvotra.Common.Holidays;
using Velvotra.Config;
using Velvotra.Security;

namespace Velvotra.Client.Operator
{    
    using Common = Velvotra.Common; // inside the namespace: Common.X means Velvotra.Common, not Velvotra.Client.Common
    public partial class MainForm : Form
    {
        /// <summary>
        /// Marking the wheel event handled stops the default handling, so scrolling over a combo
        /// box does not change its selection. The cast assumes WinForms supplied a
        /// HandledMouseEventArgs; a plain MouseEventArgs would throw InvalidCastException.
        /// </summary>
        private void ComboBox_MouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs) e).Handled = true;
        }

        private void InitializeMailSystem()
        {
            // The mail menu is both shown and enabled only when the local
            // "MailSystem/UseMailSystem" permission is granted.
            bool useMailSystem = PermissionSet.LocalPermissions["MailSystem", "UseMailSystem"];
            menuItemMail.Visible = useMailSystem;
            menuItemMail.Enabled = useMailSystem;
        }

        private void mailMenuItem_Click(object sender, EventArgs e)
        {
            // The flag allows only one mail window at a time. A repeated click while it is open
            // does nothing.
            if( mailWindowOpened )
                return;
            mailWindowOpened = true;
            appDomainMail = AppDomain.CreateDomain("DomainMail");
            // The mail window is WPF and needs its own STA thread with a message loop. MailProcess
            // provides that loop through Dispatcher.Run.
            mailThread = new Thread(delegate() { MailProcess(); });
            // If a mail tab exists, it gets a timer value of 0 before the mail thread starts.
            if (mailWindowTab != null)
                mailWindowTab.UpdateTimerForGettingMail(0);
            mailThread.SetApartmentState(ApartmentState.STA);
            mailThread.Start();
        }


        private void mw_Closed(object sender, EventArgs e)
        {
            // Clearing the flag allows the mail menu item to open a new mail window.
            mailWindowOpened = false;
            if (!mailThread.IsAlive)
                mailThread.Abort();
            if (mailWindowTab != null)
            {
                // The stored timeout is in minutes and is converted to 100-ns ticks by multiplying
                // by 60*1000*10000. For example, 5 minutes becomes 3,000,000,000 ticks. The
                // fallback 18000000000 is the same calculation for 30 minutes.
                mailWindowTab.UpdateTimerForGettingMail((Velvotra.Common.Parameters.Instance.Contains("MinimalTimeoutCheckingNewMail") ? Convert.ToInt64(Velvotra.Common.Parameters.Instance.GetValue("MinimalTimeoutCheckingNewMail"))*60*1000*10000 : 18000000000));
            }
        }


        private void MailProcess()
        {
            // Here the timeout goes to the mail window in minutes, defaulting to 30. The tab timer
            // in mw_Closed receives the same setting in ticks. CanAttachDocumentsInMail is passed
            // through unchanged.
            var mw = new Velvotra.Mail.Windows.MailPresent(ClientConfig.Instance.Transport.UserId,
                new Dictionary<string, object>()
                {
                    {
                        "CanAttachDocumentsInMail",
                        Velvotra.Common.Parameters.Instance.GetValue("CanAttachDocumentsInMail")
                    },
                    {
                        "MinimalTimeoutCheckingNewMail",
                        Velvotra.Common.Parameters.Instance.Contains("MinimalTimeoutCheckingNewMail")
                            ? Convert.ToInt64(Velvotra.Common.Parameters.Instance.GetValue("MinimalTimeoutCheckingNewMail"))
                            : 30
                    }
                }
                );
            mailWindow = mw;
            mw.Show();
            // The open flag is set again on this thread once the window is visible. This is also
            // the point at which mailWindow becomes usable by MainForm_FormClosing.
            mailWindowOpened = true;
            mw.Closed += mw_Closed;
            // This blocks the mail thread and pumps WPF messages for its windows. The thread's
            // work ends only when this dispatcher stops.
            Dispatcher.Run();
        }

        private void ConnectionStatusChanged(Velvotra.Transport.Client.StatusChangedEventArg se)
        {
            // Transport status events can arrive on a background thread. BeginInvoke queues the
            // call onto the status bar's UI thread without blocking the caller, and the early
            // return prevents touching controls off-thread.
            if( mainStatusBar.InvokeRequired)
            {
                mainStatusBar.BeginInvoke(new Action<Velvotra.Transport.Client.StatusChangedEventArg>(ConnectionStatusChanged), se );
                return;
            }
            // The cursor changes only when the status actually changes. Busy shows a wait cursor
            // and Normal restores the default. Any other status leaves the cursor as it was.
            if( _currentStatus != se.Status)
            {
                _currentStatus = se.Status;
                switch( _currentStatus)
                {
                    case Velvotra.Transport.Client.TransportServerStatus.Busy:
                        Cursor = Cursors.WaitCursor;
                        break;
                    case Velvotra.Transport.Client.TransportServerStatus.Normal:
                        Cursor = Cursors.Default;
                        break;
                }
            }
            // The status text is updated on every event, even when the status itself is unchanged.
            statusBarPanel.Text = se.StatusText;
        }

        private void ShowedServerMessage(Velvotra.Common.TransportErrorEventArgs e)
        {
            // Invoke is synchronous, so the raising thread waits until the user dismisses the
            // error box.
            if( InvokeRequired )
            {
                Invoke(new Action<Velvotra.Common.TransportErrorEventArgs>(ShowedServerMessage), e);
                return;
            }
            ErrorMessageBox.Show(this, e.Message, e.Caption, e.Details );
        }

        private void MainForm_DetectedReturnTrades(long[] countTrades)
        {
            // The array must hold at least two counts. Each long is narrowed with Convert.ToInt32,
            // which throws OverflowException above int.MaxValue.
            var rtwd = new ReturnedTradesWarningDialog(Convert.ToInt32(countTrades[0]),Convert.ToInt32(countTrades[1]));
            if (rtwd.ShowDialog(this) == DialogResult.OK)
            {
                // Only confirming the warning dialog with OK opens the returned trades in the
                // competition list.
                GetReturnTrades();
            }
        }


        private void miExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void miCatalogTRU_Click(object sender, EventArgs e)
        {
            // This opens the TRU catalog modally at tree level 0.
            Velvotra.Common.WPF.Tools.InternalControls.Wnd_Catalog win = new Velvotra.Common.WPF.Tools.InternalControls.Wnd_Catalog(CatalogMetaType.TRU, null, false, null);
            win.TreeLevel = 0;
            win.ShowDialog();
        }

        private void miCatalogKOKS_Click(object sender, EventArgs e)
        {
            // The KOKS catalog opens read-only, owned by this form.
            Wnd_CatalogKOKS win = new Wnd_CatalogKOKS();
            win.AllowEdit = false;
            win.OwnerAny = this;
            win.ShowDialog();
        }


        private void miCatalog_Click(object sender, EventArgs e)
        {
            Velvotra.Common.WPF.Tools.InternalControls.Wnd_Catalog win = new Velvotra.Common.WPF.Tools.InternalControls.Wnd_Catalog(
                CatalogMetaType.OKPD, null, false, null);
            win.ShowDialog();
        }


        private void miProperties_Click(object sender, EventArgs e)
        {
            using (Velvotra.Common.PropertyEditorForm p = new Velvotra.Common.PropertyEditorForm())
                p.ShowDialog(this);
        }


        private void miCandidate_Click(object sender, EventArgs e)
        {
            // A parameter chooses between two implementations. One is a modal DevExpress window in
            // browse mode (SelectMode false). The other is a single modeless CandidatesDirForm
            // that is recreated only if it was never created or has been closed and disposed.
            if (Parameters.Instance["UseDevExCandidateWindows"])
            {
                Wnd_CandidatesDir win = new Wnd_CandidatesDir();
                win.SelectMode = false;
                win.ShowDialog();
            }
            else
            {
                if (_canddf == null || _canddf.IsDisposed)
                {
                    _canddf = new CandidatesDirForm();
                    _canddf.Show();
                }
                // Activate brings the existing or newly created form to the front.
                _canddf.Activate();
            }
        }


        private void miCustomerDir_Click(object sender, EventArgs e)
        {
            // Without a selected authorized agency, the customer directory receives -1 as the
            // agency id.
            int authorizedAgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency == null
                ? -1
                : GlobalOperatorInfo.SelectedAuthorizedAgency.Id;

            // The directory opens for browsing and editing rather than picking: selection is off,
            // while edit and add are on and sub-departments are included.
            Wnd_CustomerDir win = new Wnd_CustomerDir();
            win.Title = "Выбор заказчика:";
            win.AllowSelect = false;
            win.AllowEdit = true;
            win.AllowAdd = true;
            win.AuthorizedAgencyId = authorizedAgencyId;
            win.WithSubDepartments = true;
            win.Mode = Velvotra.Common.WPF.Tools.CustomerDirWindowMode.AllowEditCustomers;
            win.AllowToUseCkechBoxesInGrid = false;
            win.ShowDialog();
        }


        private void authorizedAgenciesDirMenuItem_Click(object sender, EventArgs e)
        {
            // The authorized agency registry opens for editing, with selection turned off.
            Wnd_AuthorizedAgencyDir win = new Wnd_AuthorizedAgencyDir(false);
            win.Title = "Реестр уполномоченных органов";
            win.AllowSelect = false;
            win.AllowEdit = true;
            win.ShowDialog();
        }

        private void qualifiersDirMenuItem_Click(object sender, EventArgs e)
        {
            QualifiersDirWindow win = new QualifiersDirWindow();
            win.ShowDialog();
        }

        private void competitionResultsDirMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_RejectReasonsDir win = new Wnd_RejectReasonsDir();
            win.ShowDialog();
        }


        private void mUniversalReport_Click(object sender, EventArgs e)
        {
            Wnd_UniversalReportsList win = new Wnd_UniversalReportsList();
            win.OwnerAny = this;
            win.Show();
        }


        private void miWordDocType_Click(object sender, EventArgs e)
        {
            WordDocType d = new WordDocType();
            d.ShowDialog(this);
        }

        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            // The About dialog shows the application title together with the process's startup
            // arguments.
            Wnd_About dlg = new Wnd_About("АРМ Оператора", Program.ApplicationArguments);
            dlg.ShowDialog();
        }

        private void helpMenuItem_Click(object sender, EventArgs e)
        {
            if (File.Exists(ClientConfig.Instance.HelpFileName))
                Process.Start(ClientConfig.Instance.HelpFileName);
            else
                Process.Start(
                    (VelvotraHelpProvider.SitePageWhenHelpNoFound.StartsWith("http://") ? "" : "http://") +
                    VelvotraHelpProvider.SitePageWhenHelpNoFound);
        }

        private void userMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_UserPassport p = new Wnd_UserPassport();
            p.ShowDialog();
        }

        private void menuItem15_Click(object sender, EventArgs e)
        {
            // Commission templates are scoped to the selected authorized agency, or -1 when none
            // is selected.
            Wnd_ComissionTemplates win =
                new Wnd_ComissionTemplates(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -1);
            win.ShowDialog();
        }

        private void miRegionsDirect_Click(object sender, EventArgs e)
        {
            // The regions directory is a single modeless instance. It is created and shown only
            // when absent or disposed, and is activated in both cases.
            if (_rdf == null || _rdf.IsDisposed)
            {
                _rdf = new RegionsDirectForm();
                _rdf.Show();
                _rdf.Activate();
            }
            else
                _rdf.Activate();
        }

        private void parametersMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_ParametersList win = new Wnd_ParametersList();
            win.ShowDialog();
        }


        private void organisationMenuItem_Click(object sender, EventArgs e)
        {
            // The static owner must be assigned before the static ShowDialog call so the WPF
            // dialog is parented to this WinForms form.
            Wnd_CustomerEdit.ShowDialog_OwnerWinForm = this;
            Wnd_CustomerEdit.ShowDialog(null, null);
        }

        private void userEditMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_UserEdit win = new Wnd_UserEdit();
            win.ShowDialog();
        }

        private void UC_Dogovor_DogovorPlanSelect(object sender, EventArgs e)
        {
            // Nothing happens when no contract is current. Otherwise the plan grid is filtered to
            // that contract's id and shown.
            Dogovor dogovor = dogovorList.GetCurrentDogovor();
            if( dogovor != null )
            {
                // Old filters are cleared first, so only the contract filter applies. The
                // auto-filter row is refreshed before RefreshData so the displayed filter matches
                // the loaded data.
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary["dogovorId"] = new FilterData()
                {
                    FieldName = "dogovorId",
                    TextValue = dogovor.Id.ToString()
                };
                ucPlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        private void miCompetitionDocumentType_Click(object sender, EventArgs e)
        {
            Wnd_CandidateDocTypesList win = new Wnd_CandidateDocTypesList(false);
            win.ShowDialog();
        }

        private void settingsMenuItem_Click(object sender, EventArgs e)
        {
            // Startup page choices for the settings dialog are built here. The "last opened"
            // pseudo-entry is added first, then each tab by name and caption. Dictionary.Add
            // throws if a tab name repeats or equals _LAST_OPENED_TAB.
            IDictionary<string, string> tabControlItems = new Dictionary<string, string>();
            tabControlItems.Add(new KeyValuePair<string, string>(_LAST_OPENED_TAB, "Последняя открытая"));
            foreach (TabPage tabPage in mainTabControl.TabPages)
            {
                tabControlItems.Add(new KeyValuePair<string, string>(tabPage.Name, tabPage.Text));
            }

            var clientConfigGui = new UC_ClientOperatorSettings(tabControlItems);

            // The shared config GUI must be set up, and the operator settings page registered
            // under the OperatorConfig type GUID, before Wnd_Settings is constructed.
            Velvotra.Common.ClientStarter.SetConfigGui();
            Wnd_Settings.AddClientConfigGui(typeof(OperatorConfig).GUID, clientConfigGui);
            Wnd_Settings win = new Wnd_Settings(OperatorConfig.Instance);
            // Saving from the dialog writes the operator config to storage through gui_SaveConfig.
            win.SaveConfig += gui_SaveConfig;
            win.ShowDialog();
            // This is re-evaluated after the dialog closes. Tab changes are recorded to the
            // startup page file only while "last opened" is the chosen startup page.
            _saveStartupPage = OperatorConfig.Instance.StartupPage == _LAST_OPENED_TAB;
        }


        #region ПОРУЧЕНИЕ РОБОТУ

        private void oosRobotCommandMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_OosRobotCommand.ShowWindow(this);
        }

        #endregion


        private void gui_SaveConfig(object sender, EventArgs e)
        {
            OperatorConfig.WriteInstance();
        }


        private void mUnitsMenuItem_Click(object sender, EventArgs e)
        {
            MeasureUnitsDictionaryForm win = new MeasureUnitsDictionaryForm();
            // The measure units form opens modelessly only if its data loads. On a failed load
            // nothing is shown.
            if (win.LoadData())
                win.Show(this);
        }

        private void miCompetitionGroup_Click(object sender, EventArgs e)
        {
            // The competition group directory is constructed with true and opened modally.
            Wnd_CompetitionGroupDir win = new Wnd_CompetitionGroupDir(true);
            win.ShowDialog();
        }

        private void areaDirectoryMenuItem_Click(object sender, EventArgs e)
        {
            AreasDictionary dic = new AreasDictionary();
            // The areas and holidays dictionaries follow the same rule as measure units: they are
            // shown only after Load returns true.
            if (dic.Load())
                dic.Show(this);
        }

        private void CalendarMenuItem_Click(object sender, EventArgs e)
        {
            HolidaysDictionary dic = new HolidaysDictionary();
            if (dic.Load())
                dic.Show(this);
        }

        private void mainTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnMainTabControlSelectedIndexChanged();

            // SelectedIndex is -1 when no tab is selected. Otherwise, while remembering is on, the
            // selected tab's name overwrites the startup page file on every switch.
            if (_saveStartupPage && mainTabControl.SelectedIndex != -1)
                File.WriteAllText(_startupPageFilePath, mainTabControl.SelectedTab.Name);
        }

        private void miReports_Popup(object sender, EventArgs e)
        {
            if (mainTabControl.SelectedTab != null)
            {
                // The report menu is hidden first, then repopulated only for a known tab with that
                // tab's report key, parameter callback and grid selection count. Any other tab
                // leaves it hidden.
                _reportMenu.HideReportMenu();

                switch (mainTabControl.SelectedTab.Name)
                {
                    case (_ORDER_LIST_TAB_NAME_WPF):
                        _reportMenu.PopulateReportMenu("orders", GetOrderReportParameter,
                            ucOrders.dgMain.SelectedItems.Count);
                        break;
                    case (_COMPETITION_LIST_TAB_NAME_WPF):
                        _reportMenu.PopulateReportMenu("competitions", GetCompReportParameter,
                            ucCompetition.dgMain.SelectedItems.Count);
                        break;
                    case (_ZMOCOMPETITION_LIST_TAB_NAME_WPF):
                        _reportMenu.PopulateReportMenu("ZMOcompetitions", GetCompZMOReportParameter,
                            ucZMOCompetition.dgMain.SelectedItems.Count);
                        break;
                    case (_DOGOVOR_QUALIFIERS_TAB_PAGE):
                        _reportMenu.PopulateReportMenu("dogovors", GetDogovorQualifiersReportParameter,
                            ucDogovorQualifiers.dgMain.SelectedItems.Count);
                        break;
                    case (_DOGOVOR_LIST_TAB_PAGE):
                        // The contract list tab always passes 1 rather than a grid selection
                        // count.
                        _reportMenu.PopulateReportMenu("dogovor", GetDogovorReportParameter, 1);
                        break;
                    case (_PLAN_TAB_NAME_WPF):
                        _reportMenu.PopulateReportMenu("plan", GetPlanPosReportParameter, ucPlan.dgMain.SelectedItems.Count);
                        break;
                    case (_COMPETITION_DOCUMENT_DIR_WPF_TAB_NAME):
                        _reportMenu.PopulateReportMenu("comp_doc", GetCompDocReportParameter, _ucCompetitionDocuments.dgMain.SelectedItems.Count);
                        break;
                    case (_COOPCOMPTEMPLATES_TAB_PAGE):
                        _reportMenu.PopulateReportMenu("coopcomptemplate", GetCoopCompTemplateReportParameter,
                            ucCoopCompTemplates.dgMain.SelectedItems.Count);
                        break;
                    case (_PURCHASEPLAN_TAB_PAGE):
                        _reportMenu.PopulateReportMenu("purchase", GetPurchaseReportParameter,
                            ucPurchasePlan.dgMain.SelectedItems.Count);
                        break;
                    case (_SESSION_TAB_PAGE):
                        _reportMenu.PopulateReportMenu("competitivecomissionsession", GetCompetitiveComissionSessionParameter,
                            ucSession.dgMain.SelectedItems.Count);
                        break;
                    case (_CHECKLISTS_TAB_PAGE):
                        _reportMenu.PopulateReportMenu("checklist", GetCheckListReportParameter,
                            ucCheckList.dgMain.SelectedItems.Count);
                        break;
                    case (_STANDARDTEMPLATES_TAB_PAGE):
                        _reportMenu.PopulateReportMenu("standardtemplate", GetStandardTemplateReportParameter,
                            ucStandardTemplates.dgMain.SelectedItems.Count);
                        break;
                    case (_PRELIMINARY_ORDER_TAB_PAGE):
                        _reportMenu.PopulateReportMenu("preliminaryorder", GetPreliminaryOrderReportParameter,
                            ucPreliminaryOrder.dgMain.SelectedItems.Count);
                        break;
                }
            }
            else
                _reportMenu.HideReportMenu();
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Transport status and error handlers are attached only once the form is shown, so
            // their UI updates find created controls.
            Velvotra.Common.ServerProxyCommon.Instance.ConnectionStatusChanged += ConnectionStatusChanged;
            Velvotra.Common.ServerProxyCommon.Instance.TransportError += ShowedServerMessage;
            OnMainTabControlSelectedIndexChanged();

            // Notifications are shown when the municipal customer check passes. Otherwise they are
            // shown only if AvailableCheckCertificateValidDate parses as true. bool.Parse throws
            // on any value other than "true" or "false", ignoring case and surrounding spaces.
            if (ShowNotificationForMunicipalCustomer())
            {
                Client.Common.WPF.Wnd_Notifications.ShowNotifications(this);
            }
            else
            {
                if (bool.Parse(Parameters.Instance.GetValue("AvailableCheckCertificateValidDate")))
                {
                    Client.Common.WPF.Wnd_Notifications.ShowNotifications(this);
                }
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Order query monitoring data is saved before the confirmation prompt, so it is saved
            // even if the user cancels the exit.
            ucOrders?.SaveQueriesMonitoringData();

            DialogResult res = System.Windows.Forms.MessageBox.Show(this, "Завершить работу с программой?",
                "Завершение работы",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res == DialogResult.No)
            {
                // Cancelling keeps the form open and skips every shutdown step below.
                e.Cancel = true;
            }
            else
            {
                // The mail window runs on its own thread and is only told to close through its
                // CloseMail property.
                if (mailWindowOpened)
                    mailWindow.CloseMail = true;

                var xs = new XmlWriterSettings() { Indent = true };
                // GUI settings are written as indented XML to "GUI.xml", a relative path resolved
                // against the current working directory.
                using (var writer = XmlWriter.Create("GUI.xml", xs))
                {
                    ClientCommonConfig.Instance.GUIConfig.WriteTo(writer);
                    writer.Close();
                }

                if (ClientConfig.Instance.ClearTempFile)
                {
                    ClearTempFile();
                }

                // Environment.Exit ends the whole process, including the mail thread and any open
                // modeless windows, without further form closing.
                Environment.Exit(0);
            }
        }

        private void ClearTempFile()
        {
            // Only top-level files in Documents\Temp under the startup folder are deleted.
            // Subfolders and their contents remain.
            var tempFolder =  Application.StartupPath + "\\Documents\\Temp\\";
            if (Directory.Exists(tempFolder))
            {
                var tempFiles = Directory.GetFiles(tempFolder);
                foreach (var item in tempFiles)
                {
                    // Each delete is attempted separately, and any failure is ignored. A file that
                    // is locked or in use stays behind, and the remaining files are still
                    // processed.
                    try
                    {
                        File.Delete(item);

                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void competitionDocumentDirectory_DocumentsSelected(object sender,
            Velvotra.Common.WPF.Tools.InternalClasses.DocumentsSelectedEventArgs e)
        {
            ucCompetition.ClearFilter();

            FilterData fd = new FilterData();
            fd.FieldName = "CompList";
            // Competition codes become one comma-separated filter value; for example, codes 12 and
            // 40 give "12,40". An empty selection yields an empty string.
            fd.ComboBoxValues = string.Join(",", e.CompCodes.ToArray());
            ucCompetition.FilterDictionary["CompList"] = fd;

            ucCompetition.RefreshAutoFilterRowValues();

            mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
            ucCompetition.RefreshData();
        }

        private void ShowMissedTrades()
        {
            // The competition grid loads its missed-trades data before its tab is brought to the
            // front.
            ucCompetition.RefreshCompetitionForMissedTrades();
            mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
        }

        private void GetReturnTrades()
        {
            // Unlike the filter-based helpers, this switches to the competition tab before
            // loading. It passes a 1900-01-01 start, DateTime.MinValue and the "RETURN" mode to
            // RefreshCompetition.
            mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
            ucCompetition.RefreshCompetition(new DateTime(1900, 1, 1), DateTime.MinValue, "RETURN");
        }

        private void GetNewDocList()
        {
            _ucCompetitionDocuments.ClearFilter();

            FilterData fd = new FilterData();
            fd.FieldName = "DocumentStatus";
            // The document grid is filtered by the preset _docStatusesString status list, then its
            // tab is shown and reloaded.
            fd.ComboBoxValues = _docStatusesString;
            _ucCompetitionDocuments.FilterDictionary["DocumentStatus"] = fd;

            _ucCompetitionDocuments.RefreshAutoFilterRowValues();

            mainTabControl.SelectTab(_COMPETITION_DOCUMENT_DIR_WPF_TAB_NAME);
            _ucCompetitionDocuments.RefreshData();
        }

        private void GetCompDocsCompetitionsList(List<int> compCodes)
        {
            ucCompetition.ClearFilter();

            FilterData fd = new FilterData();
            fd.FieldName = "CompList";
            // This follows the same filter steps as
            // competitionDocumentDirectory_DocumentsSelected, but takes the codes from a list.
            fd.ComboBoxValues = string.Join(",", compCodes.ToArray());
            ucCompetition.FilterDictionary["CompList"] = fd;

            ucCompetition.RefreshAutoFilterRowValues();

            mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
            ucCompetition.RefreshData();
        }

        private void ShowRemindersForOrders(DataTable dt)
        {
            DXWindow dxWinOrders = new DXWindow();
            dxWinOrders.Title = "Список заявок";
            dxWinOrders.ShowIcon = false;
            dxWinOrders.Width = 800;
            dxWinOrders.Height = 600;

            // This lets the modeless WPF window receive keyboard input while the WinForms message
            // loop runs, such as typing into its search panel.
            ElementHost.EnableModelessKeyboardInterop(dxWinOrders);

            var orderwnd_gcontrol = new GridControl()
            {
                View = new TableView() { AllowGrouping = false }
            };

            orderwnd_gcontrol.View.AllowEditing = false;
            orderwnd_gcontrol.View.AllowMoveColumnToDropArea = false;
            orderwnd_gcontrol.View.ShowSearchPanelMode = ShowSearchPanelMode.Always;

            // Only the registry number and description columns are displayed. The table must also
            // contain Order_Date and Order_Name, which the double-click handler reads from the
            // row.
            orderwnd_gcontrol.ItemsSource = dt;
            orderwnd_gcontrol.Columns.Add(new GridColumn() { FieldName = "order_reestrNumber", Header = "Реестровый номер" });
            orderwnd_gcontrol.Columns.Add(new GridColumn() { FieldName = "order_descript", Header = "Описание" });

            orderwnd_gcontrol.MouseDoubleClick += delegate (object o, System.Windows.Input.MouseButtonEventArgs e)
            {
                // A double-click with no selected row does nothing.
                if (orderwnd_gcontrol.SelectedItem == null) return;

                // Date, name and registry number from the chosen row become three strict filters
                // on the orders grid, which is then shown and reloaded. A missing column in the
                // row throws ArgumentException.
                ucOrders.ClearFilter();

                FilterData filter1 = new FilterData();
                filter1.FieldName = "Order_Date";
                filter1.TextValue = ((DataRowView)orderwnd_gcontrol.SelectedItem).Row["Order_Date"].ToString();
                filter1.Strict = true;

                ucOrders.FilterDictionary["Order_Date"] = filter1;

                FilterData filter2 = new FilterData();
                filter2.FieldName = "Order_Name";
                filter2.TextValue = ((DataRowView)orderwnd_gcontrol.SelectedItem).Row["Order_Name"].ToString();
                filter2.Strict = true;

                ucOrders.FilterDictionary["Order_Name"] = filter2;

                FilterData filter3 = new FilterData();
                filter3.FieldName = "ReestrNumber";
                filter3.TextValue = ((DataRowView)orderwnd_gcontrol.SelectedItem).Row["order_reestrNumber"].ToString();
                filter3.Strict = true;

                ucOrders.FilterDictionary["ReestrNumber"] = filter3;

                ucOrders.RefreshAutoFilterRowValues();

                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
            };

            dxWinOrders.Content = orderwnd_gcontrol;
            dxWinOrders.Show();
        }

        private void GetNewComplains()
        {
            ucComplains.ClearFilter();

            var filter = new FilterData();
            filter.FieldName = "Status";
            filter.Strict = true;
            // Status "4" is set both as strict text and as the combo box value so the filter row
            // and the query agree.
            filter.TextValue = "4";
            filter.ComboBoxValues = "4";

            ucComplains.FilterDictionary["Status"] = filter;
            ucComplains.RefreshAutoFilterRowValues();

            mainTabControl.SelectTab(_COMPLAINS_LIST_TAB_NAME_WPF);
            ucComplains.RefreshData();
        }
    }
}
