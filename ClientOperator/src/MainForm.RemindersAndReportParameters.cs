/*
 * Connects the main operator form to popup notifications, the reminders window, report parameters,
 * GUI configuration and tab switching. Notifications go through OpenPopupWindow, and
 * returned-object popups are first gated by a per-type show setting in the client config. The
 * reminders window is cached in one field, so a repeated request brings the existing window
 * forward instead of opening another. Its double-click events become a synthetic grid cell click
 * that finds an order or competition. The Get…Parameter methods read an id from the row selected
 * in one grid; most return null unless the requested name matches. CheckGUIXML overlays values
 * from an existing GUI.xml onto the built-in _XML defaults, publishes the result to both config
 * singletons and writes it back to disk.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Net.Mail;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Velvotra.Common.WPF.Config;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Client.Operator.WPF.Competitions;
using Velvotra.Client.Operator.WPF.PurchasePlan;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Client.Operator.WPF.CoopCompTemplate;
using Velvotra.Client.Operator.WPF.CompDoc;
using Velvotra.Client.Operator.WPF.Dogovors;
using Velvotra.Client.Operator.WPF.CheckList;
using Velvotra.Client.Operator.WPF;
using Velvotra.Client.Operator.WPF.Tools;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Config;
using Velvotra.Common;
using static Velvotra.Common.Constants;

namespace Velvotra.Client.Operator
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// No show-setting check is made in this method before the popup opens; clicking Просмотр
        /// runs ShowMissedTrades.
        /// </summary>
        private void ShowExplanationRequestsNotification()
        {
            OpenPopupWindow("Имеются неотвеченные запросы на разъяснения! " +
                "Для просмотра торгов с неотвеченными запросами на разъяснения щелкните по кнопке Просмотр.", PopupMessageTypes.ExplanationRequestMessage, ShowMissedTrades, "");
        }

        /// <summary>
        /// The click handler passes the raw objectIds string to showOdj. The "click Просмотр" hint
        /// is appended only when objectIds is non-empty, but the handler is attached in either
        /// case.
        /// </summary>
        private void ShowNewObjects(string message, string objectIds, Func<string, bool> showOdj)
        {
            // When the ReturnedObj_New show setting is off, nothing is displayed and showOdj is
            // never wired up.
            if (!ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.ReturnedObj_New.ToString()))
                return;

            OpenPopupWindow(message + ".\n " +
                (String.IsNullOrEmpty(objectIds) ? string.Empty : " Для перехода щелкните по кнопке Просмотр."),
                PopupMessageTypes.ReturnedObj_New, () =>
                {//onclick event handler
                    showOdj(objectIds);
                }, "ReturnedObj_New");
        }

        /// <summary>
        /// Uses the same ReturnedObj_New popup type and show setting, but with no click action and
        /// an empty key.
        /// </summary>
        private void ShowFormationErrors(string message)
        {
            if (!ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.ReturnedObj_New.ToString()))
                return;

            OpenPopupWindow(message, PopupMessageTypes.ReturnedObj_New, null, "");
        }

        private void OnNewExplanationRequests()
        {
            // Invoke runs the popup on the form's UI thread and waits for it, so this handler can
            // be raised from another thread.
            Invoke((Action)ShowExplanationRequestsNotification);
        }

        /// <summary>
        /// fromLoad marks the automatic open at startup. In that case an empty reminders window is
        /// closed at once instead of shown, while an explicit request shows it even when empty.
        /// Nothing happens unless the TradeReminders parameter is set.
        /// </summary>
        private void ShowRemindersForm(bool fromLoad)
        {
            if (Parameters.Instance["TradeReminders"])
            {
                try
                {
                    if (_wndWndReminderForm == null)
                    {
                        _wndWndReminderForm = new Wnd_Reminders(this.Icon
                            , GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);

                        // Handlers are attached before the empty-on-load Close below, so
                        // RemindersForm_Closed still runs for a window that was never shown.
                        _wndWndReminderForm.CompetitionDoubleClicked += remindersForm_CompetitionDoubleClicked;
                        _wndWndReminderForm.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

                        _wndWndReminderForm.Closed += RemindersForm_Closed;

                        if (_wndWndReminderForm.IsEmpty & fromLoad)
                            _wndWndReminderForm.Close();
                        else
                            _wndWndReminderForm.Show();
                    }
                    else
                    {
                        // If a window already exists it is reused: a minimized one is set back to
                        // Normal so that Activate actually brings it into view.
                        if (_wndWndReminderForm.WindowState == System.Windows.WindowState.Minimized)
                        {
                            _wndWndReminderForm.WindowState = System.Windows.WindowState.Normal;
                        }
                        _wndWndReminderForm.Activate();
                    }
                }
                catch (System.Windows.Markup.XamlParseException xamerr)
                {
                    // On a XAML load failure the user sees the message, and a partly built window
                    // is closed and the field reset to null, so the next call tries to create it
                    // again.
                    System.Windows.Forms.MessageBox.Show(String.Format("Не удалось запустить форму напоминаний, возможно, Ваша версия .Net не совпадает с требуемой\r\n\r\nКод ошибки: {0}", xamerr.Message));
                    if (_wndWndReminderForm != null)
                    {
                        _wndWndReminderForm.Close();
                        _wndWndReminderForm = null;
                    }
                }
            }
        }

        /// <summary>
        /// sender carries the string "orderCode|compCode". For example, "123|" has an empty comp
        /// code, so it searches field "comp" for 123; "123|A-5" searches field "CompCode" for A-5.
        /// Both paths reuse the orders grid cell-click handler with a Source-less event.
        /// </summary>
        private void remindersForm_CompetitionDoubleClicked(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var codes = ((string)sender).Split('|');
                var orderCode = codes[0];
                var compCode = codes[1];
                //используем фейковое событие с нужными параметрами для поиска нужного заказа
                if (String.IsNullOrWhiteSpace(compCode))
                    ucOrders_OrderCompetitionCellClick(sender, new CellClickEventArgs()
                    {
                        Source = null,
                        FilterData = new FilterData(null)
                        {
                            TextValue = orderCode,
                            FieldName = "comp"
                        }
                    });
                else
                    ucOrders_OrderCompetitionCellClick(sender, new CellClickEventArgs()
                    {
                        Source = null,
                        FilterData = new FilterData(null)
                        {
                            TextValue = compCode,
                            FieldName = "CompCode"
                        }
                    });

                // The double-click happens in the reminders window, so the main form is brought
                // forward to show the located record.
                Activate();
            }
        }

        /// <summary>
        /// The name is matched case-insensitively through ToLower, so "ORDER_ID" and "order_id"
        /// both match. Any other name, or no selected row, yields null.
        /// </summary>
        private object GetOrderReportParameter(string name)
        {
            if (name.ToLower() == "order_id")
            {
                var dataRow = ucOrders.dgMain.SelectedItem as DataRowView;
                if (dataRow == null)
                    return null;

                return dataRow["Order_id"];
            }
            return null;
        }

        /// <summary>
        /// Same pattern for the competitions grid: Comp_id of the selected row, or null.
        /// </summary>
        private object GetCompReportParameter(string name)
        {
            if (name.ToLower() == "comp_id")
            {
                var dataRow = ucCompetition.dgMain.SelectedItem as DataRowView;
                if (dataRow != null)
                    return dataRow["Comp_id"];

                return null;
            }
            return null;
        }

        /// <summary>
        /// Identical to the competition lookup but reads the ZMO competitions grid.
        /// </summary>
        private object GetCompZMOReportParameter(string name)
        {
            if (name.ToLower() == "comp_id")
            {
                var dataRow = ucZMOCompetition.dgMain.SelectedItem as DataRowView;
                if (dataRow != null)
                    return dataRow["Comp_id"];

                return null;
            }
            return null;
        }

        private object GetDogovorQualifiersReportParameter(string name)
        {
            if (name.ToLower() == "dogovor_id")
            {
                // The row comes from the control's own selection helper rather than from
                // dgMain.SelectedItem.
                var dataRow = ucDogovorQualifiers.GetSelectedDogovorRow();
                if (dataRow != null)
                    return dataRow["Dogovor_Id"];

            }
            return null;
        }

        private object GetDogovorReportParameter(string name)
        {
            if (name.ToLower() == "dogovor_id")
            {
                // Returns the Id property of the current dogovor object instead of a grid cell.
                var dogovor = dogovorList.GetCurrentDogovor();
                if (dogovor != null)
                    return dogovor.Id;
            }
            return null;
        }

        private object GetPlanPosReportParameter(string name)
        {
            if (name.ToLower() == "plan_pos_id")
            {
                // With exactly one selected row the raw PlanPosId value is returned. With several
                // rows the ids are joined by spaces, e.g. rows 5, 7 and 9 give "5 7 9". With no
                // selection the join yields an empty string rather than null.
                var selectedPlanPoses = ucPlan.dgMain.SelectedItems.Cast<DataRowView>().ToList();
                if (selectedPlanPoses.Count == 1)
                {
                    var dataRow = selectedPlanPoses.FirstOrDefault();
                    return dataRow["PlanPosId"];
                }
                else
                {
                    return String.Join(" ", selectedPlanPoses.Select(x => x["PlanPosId"]));
                }
            }
            return null;
        }

        /// <summary>
        /// The name argument is ignored, so any requested parameter gets the selected document's
        /// id. The column check returns null when the grid's table has no CompetitionDocument_Id
        /// column.
        /// </summary>
        private object GetCompDocReportParameter(string name)
        {
            var dataRow = _ucCompetitionDocuments.dgMain.SelectedItem as DataRowView;
            if (dataRow == null)
                return null;

            if (!dataRow.Row.Table.Columns.Contains("CompetitionDocument_Id"))
                return null;

            return dataRow["CompetitionDocument_Id"];
        }

        /// <summary>
        /// Requires both a matching name and a CoopCompTemplate_Id column in the bound table.
        /// </summary>
        private object GetCoopCompTemplateReportParameter(string name)
        {
            if (name.ToLower() == "coopcomptemplate_id")
            {
                var dataRow = ucCoopCompTemplates.dgMain.SelectedItem as DataRowView;
                if (dataRow == null)
                    return null;

                if (!dataRow.Row.Table.Columns.Contains("CoopCompTemplate_Id"))
                    return null;

                return dataRow["CoopCompTemplate_Id"];
            }
            return null;
        }

        /// <summary>
        /// Reads the same CoopCompTemplate_Id column as the cooperative templates lookup, but from
        /// the standard templates grid and without checking the name.
        /// </summary>
        private object GetStandardTemplateReportParameter(string name)
        {
            var dataRow = ucStandardTemplates.dgMain.SelectedItem as DataRowView;
            if (dataRow == null)
                return null;

            if (!dataRow.Row.Table.Columns.Contains("CoopCompTemplate_Id"))
                return null;

            return dataRow["CoopCompTemplate_Id"];
        }

        /// <summary>
        /// The name is ignored; returns PurchasePlan_Id when the row and column exist.
        /// </summary>
        private object GetPurchaseReportParameter(string name)
        {
            var dataRow = ucPurchasePlan.dgMain.SelectedItem as DataRowView;
            if (dataRow == null)
                return null;

            if (!dataRow.Row.Table.Columns.Contains("PurchasePlan_Id"))
                return null;

            return dataRow["PurchasePlan_Id"];
        }

        /// <summary>
        /// The name is ignored; returns the selected session's id when its column exists.
        /// </summary>
        private object GetCompetitiveComissionSessionParameter(string name)
        {
            var dataRow = ucSession.dgMain.SelectedItem as DataRowView;
            if (dataRow == null)
                return null;

            if (!dataRow.Row.Table.Columns.Contains("CompetitiveComissionSession_Id"))
                return null;

            return dataRow["CompetitiveComissionSession_Id"];
        }

        private object GetCheckListReportParameter(string name)
        {
            // Matches the name case-insensitively and returns CheckList_Id of the selected row.
            if (name.ToLower() == "checklist_id")
            {
                var dataRow = ucCheckList.dgMain.SelectedItem as DataRowView;
                if (dataRow == null)
                    return null;

                return dataRow["CheckList_Id"];
            }
            return null;
        }

        private object GetPreliminaryOrderReportParameter(string name)
        {
            // Matches the name case-insensitively and returns PreliminaryOrder_Id of the selected
            // row.
            if (name.ToLower() == "preliminaryorder_id")
            {
                var dataRow = ucPreliminaryOrder.dgMain.SelectedItem as DataRowView;
                if (dataRow == null)
                    return null;

                return dataRow["PreliminaryOrder_Id"];
            }
            return null;
        }

        private void CheckGUIXML()
        {
            // GUI.xml is kept beside the executing assembly.
            string _fileNameGUI = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\GUI.xml";
            XDocument doc;
            if (File.Exists(_fileNameGUI))
            {
                doc = new XDocument(XElement.Load(_fileNameGUI));
                // A fresh default document is parsed from _XML and the user file's values are
                // copied into it. Elements present only in the user file are therefore dropped,
                // and elements newly added to the defaults appear with default values.
                XDocument docXML = XDocument.Load(new StringReader(_XML));
                FillXMLDocument(docXML, doc, string.Empty);

                OperatorConfig.Instance.GUIConfig = docXML;
                ClientCommonConfig.Instance.GUIConfig = docXML;
                // сохранить в файл GUI.xml
                var settings = new System.Xml.XmlWriterSettings { Indent = true };
                // The merged document overwrites GUI.xml, and Indent keeps the saved file
                // readable.
                using (var writer = System.Xml.XmlWriter.Create(_fileNameGUI, settings))
                {
                    docXML.WriteTo(writer);
                    writer.Close();
                }
            }
            else
            {
                // With no user file the defaults are used as they are and saved, so the next start
                // takes the merge branch.
                doc = XDocument.Load(new StringReader(_XML));
                OperatorConfig.Instance.GUIConfig = doc;
                ClientCommonConfig.Instance.GUIConfig = doc;
                // сохранить в файл GUI.xml
                var settings = new System.Xml.XmlWriterSettings { Indent = true };
                using (var writer = System.Xml.XmlWriter.Create(_fileNameGUI, settings))
                {
                    doc.WriteTo(writer);
                    writer.Close();
                }
            }
        }

        private void FillXMLDocument(XDocument DefaultDocument, XDocument UserDefined, string path)
        {
            XElement DefaultElement, UserDefinedElement;

            // выбираем корневой элемент
            if (path == string.Empty)
            {
                path = "./";
                DefaultElement = DefaultDocument.Root;
                UserDefinedElement = UserDefined.Root;
            }
            else
            {
                DefaultElement = DefaultDocument.Root.XPathSelectElement(path);
                UserDefinedElement = UserDefined.Root.XPathSelectElement(path);
            }

            // если это последний уровень  и в нашем документе есть его пользовательское значение, то присваиваем
            if (!DefaultElement.HasElements && UserDefinedElement != null && DefaultElement != null && DefaultElement.Value != UserDefinedElement.Value)
            {
                DefaultElement.Value = UserDefinedElement.Value;
            }
            else
            {
                // иначе проверяем дочерние элементы на наличие в них атрибута name и формируем путь с учетом этого атрибута
                foreach (var element in DefaultElement.Elements())
                {
                    var nameAttribute = element.Attribute("name");
                    // Elements without a name attribute get no predicate, so among same-named
                    // siblings XPathSelectElement matches only the first.
                    string newPath = $"{path}{(path == "./" ? string.Empty : "/")}{element.Name}{(nameAttribute == null ? string.Empty : $"[@name='{nameAttribute.Value}']")}";

                    FillXMLDocument(DefaultDocument, UserDefined, newPath);
                }
            }
        }

        /// <summary>
        /// A negative SelectedIndex means no tab is selected, so nothing is changed or raised.
        /// </summary>
        private void OnMainTabControlSelectedIndexChanged()
        {
            if (mainTabControl.SelectedIndex >= 0)
            {
                TabPage activeTabPage = mainTabControl.TabPages[mainTabControl.SelectedIndex];
                foreach (TabPage page in mainTabControl.TabPages)
                {
                    // Every tab's icon is cleared and then image 0 is set on the selected tab,
                    // marking it as the active one.
                    if (page.ImageIndex != -1)
                    {
                        page.ImageIndex = -1;
                    }
                }

                mainTabControl.SelectedTab.ImageIndex = 0;

                if (activeTabPage.Tag != null)
                {
                    // The tab's Tag may hold a WinForms Control or a WPF UserControl, and each is
                    // passed to TabChanged together with the View menu item. Any other Tag type
                    // reaches the event as null through the second cast.
                    if (activeTabPage.Tag is System.Windows.Forms.Control)
                        TabChanged?.Invoke(this, new TabChangedEvetArgs(activeTabPage.Tag as System.Windows.Forms.Control, this.menuItemView));
                    else
                        TabChanged?.Invoke(this, new TabChangedEvetArgs(activeTabPage.Tag as System.Windows.Controls.UserControl, this.menuItemView));
                }
            }
        }
    }
}
