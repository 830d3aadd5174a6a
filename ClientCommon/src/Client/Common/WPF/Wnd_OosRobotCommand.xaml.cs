/*
 * Provides a single-instance window that loads robot commands from the server for the last N days
 * into a tree grid, opens the results of a finished command, and sends new commands. Loading runs
 * once, on the first content render, and is gated on either of two permissions. The full
 * permission switches customer mode off; in customer mode each loaded row gets a readable status
 * text built from its completion flags. Every reload keeps the selected command by its Id and
 * reselects it in the new table. The file also holds two value converters and a template selector
 * that picks a parameter editor from a row's Type column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Security;
using IContainer = System.ComponentModel.IContainer;

namespace Velvotra.Client.Common.WPF
{
    public partial class Wnd_OosRobotCommand : DXWindow
    {
        /// <summary>
        /// Guards the one-time load, since content can render more than once.
        /// </summary>
        bool _OnContentRendered_ignore = false;
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // On the first call the flag is false, so the assignment inside the negation sets it
            // to true, the whole test is false and loading goes on. Every later call sees true and
            // returns early.
            if (_OnContentRendered_ignore || !(_OnContentRendered_ignore = true))
                return;


            mwindow_Loaded(this, null);
        }

        public object OwnerAny
        {
            set { GlobalOperatorInfo.Owner(this, value); }
        }

        /// <summary>
        /// The open window, if any; cleared when the window closes, so the next ShowWindow builds a
        /// new one.
        /// </summary>
        private static Wnd_OosRobotCommand instance = null;
        public static void ShowWindow(object owner)
        {
            if (instance == null)
            {
                instance = new Wnd_OosRobotCommand() { OwnerAny = owner };
            }

            // Reuses the existing window when there is one, and brings it back from a minimized
            // state.
            instance.Show();
            // возвращаем состояние окна с минимизированного на обычное
            instance.WindowState = System.Windows.WindowState.Normal;
        }

        bool _IsCustomerMode = true;


        Wnd_OosRobotCommand()
        {
            // Holders of the full permission get the non-customer view; the flag is set only here.
            if (PermissionSet.LocalPermissions["System", "OosRobotCommand"])
                _IsCustomerMode = false;

            this.InitializeComponent();

            // Both events clear the singleton reference, so ShowWindow never returns a window that
            // is closing or closed.
            this.Closed += (oo, ee) => { instance = null; };
            this.Closing += (oo, ee) => { instance = null; };

            UC_ParametrsIntegrationElement.parametrsIntegration_LastLoadedDateTime = DateTime.MinValue;
        }

        public bool IsCustomerMode { get { return _IsCustomerMode; } }
        public bool IsCustomerModeInverse { get { return !IsCustomerMode; } }



        #region Загрузка окна и получение данных из базы

        void mwindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Either permission is enough to open the window; lacking both, the user is told and
            // the window closes.
            if (!PermissionSet.LocalPermissions["System", "OosRobotCommand"] && !PermissionSet.LocalPermissions["System", "OosRobotCommandCustomer"])
            {
                DXMessageBox.Show(this, "Не достаточно прав.");
                Close();
                return;
            }

            // Lets a modeless WPF window hosted alongside Windows Forms receive keyboard input.
            ElementHost.EnableModelessKeyboardInterop(this);

            GlobalOperatorInfo.SetStartPosAndSize(this);

            GlobalOperatorInfo.SetColWidths(this, grid);


            // The first data load reuses the refresh path, which repeats the permission check.
            RefreshButton_Click(null, null);
        }

        /// <summary>
        /// The table currently bound to the grid; ShowResultOfSelectedRow also reads it to find
        /// child commands.
        /// </summary>
        DataTable dt = null;
        DataTable GetOosRobotCommands()
        {
            decimal lastNdays = 3;
            // A dot typed as the decimal mark becomes a comma before parsing with the current
            // culture, so "1.5" is read as "1,5". Any parse failure keeps the default of 3 days.
            try { lastNdays = decimal.Parse(showlastNDaysTextBox.Text.Replace(".", ",")); } catch { }

            GlobalOperatorInfo.ThrowNewAsyncAction_CanInterrupt = true;
            // The lambda writes the server result into ReturnedValue under the current id, and the
            // value handed back is cast to a table.
            DataTable dt = GlobalOperatorInfo.ThrowNewAsyncAction(this, "получение перечня", () =>
                GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.GetOosRobotCommands(lastNdays)
            ) as DataTable;

            // Only customer mode fills StatusField, from the flags read in GetStatusField.
            if (IsCustomerMode)
                foreach (DataRow row in dt.Rows)
                    row["StatusField"] = GetStatusField(row);

            return dt;
        }

        /// <summary>
        /// Maps the nullable IsComplete, IsSuccess and IsErrored flags to text. Null IsComplete
        /// means not started. False means in progress, prefixed with an error note when IsErrored
        /// is true. True gives success, failure or undefined by IsSuccess. For example,
        /// IsComplete=true and IsSuccess=false gives the failure text.
        /// </summary>
        string GetStatusField(DataRow row)
        {
            if (row == null)
                return null;
            bool? IsComplete = row["IsComplete"] as bool?;
            bool? IsSuccess = row["IsSuccess"] as bool?;
            bool? IsErrored = row["IsErrored"] as bool?;

            if (IsComplete == null)
                return "не начата";

            if (IsComplete == false)
                return (IsErrored == true ? "(произошла ошибка)" : "") + "обрабатывается";

            if (IsComplete == true)
            {
                if (IsSuccess == null)
                    return (IsErrored == true ? "(произошла ошибка)" : "") + "закончена неопределённым результатом";
                if (IsSuccess == true)
                    return "успешно";
                return "ошибка";
            }

            return null;
        }

        DataTable GetOosRobotCommandResults(int comId)
        {
            GlobalOperatorInfo.ThrowNewAsyncAction_CanInterrupt = true;
            DataTable dt = GlobalOperatorInfo.ThrowNewAsyncAction(this, "получение результата", () =>
                GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.GetOosRobotCommandResults(comId)
            ) as DataTable;

            return dt;
        }
        /// <summary>
        /// Sends a command with its parameter string and optional parent; the string returned is
        /// treated by callers as an error message when it is not blank.
        /// </summary>
        string OosRobotCommand(string command, string parametr, int? parentId)
        {
            return GlobalOperatorInfo.ThrowNewAsyncAction(this, "создание", () =>
               GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.SendOosRobotCommand(command, parametr, parentId)
            ) as string;
        }


        #endregion
        private void RefreshButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!PermissionSet.LocalPermissions["System", "OosRobotCommand"] && !PermissionSet.LocalPermissions["System", "OosRobotCommandCustomer"])
            {
                DXMessageBox.Show(this, "Не достаточно прав.");
                Close();
                return;
            }

            // Before reloading, remembers the Id of the selected row so it can be reselected after
            // the table is replaced.
            if (dt != null)
                if (((grid.SelectedItem as System.Data.DataRowView)?["Id"]) != null)
                {
                    try
                    {
                        lastSelectedId = (int)(grid.SelectedItem as System.Data.DataRowView)["Id"];
                    }
                    catch { }
                }

            // Replaces both the field and the grid source with a freshly loaded table.
            grid.ItemsSource = dt = GetOosRobotCommands();

            if (lastSelectedId != -1)
            {
                try
                {

                    grid.SelectedItems.Clear();
                    // Finds the row with the remembered Id in the new view; a missing row or a
                    // failed cast is swallowed by the catch.
                    grid.SelectedItems.Add(dt.DefaultView.Cast<DataRowView>().FirstOrDefault(x => (int)x["Id"] == lastSelectedId));

                    (grid.View as DevExpress.Xpf.Grid.TreeListView).ExpandNode(grid.GetParentRowHandle(grid.GetSelectedRowHandles().First()));
                    (grid.View as DevExpress.Xpf.Grid.TreeListView).ExpandNode(grid.GetParentRowHandle(grid.GetParentRowHandle(grid.GetSelectedRowHandles().First())));
                    
                }
                catch { }
            }

            // Clears the result window's flag once the list reflects the latest data.
            Wnd_OosRobotCommandResult.ActionWasPressed = false;
        }

        private void BarItemShowResult_OnItemClick(object sender, ItemClickEventArgs e)
        {
            ShowResultOfSelectedRow();
        }

        private void grid_DocumentAttrib_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks outside any row are ignored.
            var hi = grid.View.GetRowHandleByMouseEventArgs(e);
            if (hi == DevExpress.Xpf.Grid.DataControlBase.InvalidRowHandle)
                return;

            ShowResultOfSelectedRow();
        }

        void ShowResultOfSelectedRow()
        {
            var row = grid.SelectedItem as DataRowView;

            if (row == null)
            {
                DXMessageBox.Show(this, "Выберите элемент");
                return;
            }

            // Only completed commands have results to show.
            if (row["iscomplete"] as bool? != true)
            {
                DXMessageBox.Show(this, "Команда еще не обработана.");
                return;
            }

            // After an action in the result window the list is reloaded instead of opening
            // results, so the user then works from the current data.
            if (Wnd_OosRobotCommandResult.ActionWasPressed)
            {
                RefreshButton_Click(null, null);
                return;
            }

            // A command is the end of its chain when no row names its id as ParentId. With rows 5
            // and 7 where row 7 has ParentId 5, row 5 gives false and row 7 gives true.
            bool isEnd = dt.Rows.Cast<DataRow>().Any(x=> x["ParentId"] != DBNull.Value && (int)x["ParentId"] == (int)row["id"]) == false;

            Wnd_OosRobotCommandResult.ShowWindow(this, GetOosRobotCommandResults((int)row["id"]), isEnd, row);
        }


        /// <summary>
        /// Only checks the full permission and closes the window when it is missing.
        /// </summary>
        private void CompetitionOOSTextsButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (PermissionSet.LocalPermissions["System", "OosRobotCommand"] == false)
            {
                DXMessageBox.Show(this, "Недостаточно прав.");
                Close();
                return;
            }
        }

        private void BarItemAddCommand_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens a modal dialog to build a command and its parameters.
            var wnd = new Wnd_OosRobotCommandAdd() { OwnerAny = this };
            wnd.ShowDialog();

            if (wnd.DialogResult == true)
            {
                // New commands have no parent; a non-blank reply is shown and the list is not
                // refreshed.
                string r = OosRobotCommand(wnd.AcceptedCommand, wnd.ParametrsString, null);
                if (!string.IsNullOrWhiteSpace(r))
                {
                    DXMessageBox.Show(this, r);
                    return;
                }

                RefreshButton_Click(null, null);
            }
        }

        /// <summary>
        /// A value of -1 means no row has been remembered yet, so nothing is reselected.
        /// </summary>
        private int lastSelectedId = -1; 
    }

}
namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Convert yields null for every input.
    /// </summary>
    public class OosRobotCommandStateConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var row = ((value as DevExpress.Xpf.Grid.EditGridCellData).RowData?.Row as DataRowView);

            return null;
        }

        /// <summary>
        /// Converting back takes the key of a string pair, and passes null through.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            return ((KeyValuePair<string, string>)value).Key;
        }
    }
    /// <summary>
    /// Same behaviour as the converter above.
    /// </summary>
    public class TestConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            return ((KeyValuePair<string, string>)value).Key;
        }
    }
}
namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Chooses an editor template for a parameter row by the text of its Type column, looked up as
    /// a resource from the container.
    /// </summary>
    public class OosRobotParamertsTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var status = (item as DataRowView)?["Type"].ToString();
            var element = container as System.Windows.FrameworkElement;

            switch (status)
            {
                case "bool":
                    return element?.FindResource("BoolTemplate") as System.Windows.DataTemplate;
                case "string":
                    return element?.FindResource("TextEditTemplate") as System.Windows.DataTemplate;
                case "comboBox":
                    return element?.FindResource("ComboBoxTemplate") as System.Windows.DataTemplate;
                case "int":
                    return element?.FindResource("NumberTemplate") as System.Windows.DataTemplate;
            }
            // Unknown types, and items that are not rows, get null, which leaves the container's
            // default template.
            return null;
        }
    }
}
