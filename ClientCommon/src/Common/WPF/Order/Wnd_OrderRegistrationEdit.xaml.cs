/*
 * A WPF dialog that edits registration data for one or more orders: incoming date, registry
 * number, priority, trade platform, archive date and number, publication deadline, day shift,
 * category, performers and departments. The constructor reads department rows at once, then starts
 * a background load of the orders data set. When that load completes, PrepareInternalData copies
 * row values into bindable properties and raises PropertyChanged for them. With several orders, a
 * field is prefilled only when every order holds the same value. Saving writes each non-null
 * property into every order row and sends only changed rows to the server, while the performer and
 * department sub-dialogs edit the first order and copy the result to the others.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using Velvotra.Common.WPF.Tools;
using Velvotra.Security;
using System.Threading.Tasks;

namespace Velvotra.Common.WPF.Order
{
    public partial class Wnd_OrderRegistrationEdit : INotifyPropertyChanged
    {
        /// <summary>
        /// Created in the constructor before LoadData runs, and used only by LoadData.
        /// </summary>
        private readonly MyBackgroundWorker _myBackgroundWorker;
        /// <summary>
        /// The ids given to the constructor; both the department query and the registration data
        /// query use the whole array.
        /// </summary>
        private readonly Int32[] _ordersId;

        /// <summary>
        /// Write-only: assigning a value hands this window and that value to
        /// GlobalOperatorInfo.Owner, and there is no getter to read it back.
        /// </summary>
        public object OwnerAny{set { GlobalOperatorInfo.Owner(this, value); }}

        /// <summary>
        /// The server result of LoadData, with an "Orders" table and, when present, "Departments"
        /// and "OrderOwners". It stays null until the background load finishes, so every member
        /// that reads it first checks for null or for the table.
        /// </summary>
        public DataSet InternalDataSet { get; set; }

        /// <summary>
        /// The editable values are typed as object because they take raw DataRow cells, which may
        /// be DBNull.Value. A null here means "leave the column as it is" to SetValueToOrder, while
        /// DBNull.Value is written back.
        /// </summary>
        public object OrdersPriorityId { get; set; }

        public object TradePlatformId { get; set; }

        public object ArchiveDate { get; set; }

        public object ArchiveNumber { get; set; }

        public object OwnerId { get; set; }

        public object ReestrNumber { get; set; }

        public object IncomingDate { get; set; }

        /// <summary>
        /// Set only in the multi-order branch of PrepareInternalData, to the text shown in editors
        /// whose values differ between orders; it stays null for a single order.
        /// </summary>
        public string NullText { get; private set; }

        public string OrderComment { get; set; }

        public string Departments { get; set; }

        public object PublicDeadLineDate { get; set; }

        public object ProlongationDaysToPublic { get; set; }

        public object OrderCategoryId { get; set; }

        /// <summary>
        /// Department rows for every loaded order, with IsUse retyped to Boolean so the department
        /// code can cast it directly.
        /// </summary>
        public DataTable DepartmentData { get; set; }
        
        /// <summary>
        /// False before the load completes, and false for exactly one order; true only when
        /// "Orders" holds two or more rows.
        /// </summary>
        public bool IsMultiOrders
        {
            get { return InternalDataSet != null && InternalDataSet.Tables.Contains("Orders") && InternalDataSet.Tables["Orders"].Rows.Count > 1; }
        }

        /// <summary>
        /// True only when the parameter text equals "true" in any letter case.
        /// </summary>
        public bool AllowDepartment
        {
            get { return Parameters.Instance.GetValue("AllowOrderDepartments").ToLower() == "true"; }
        }

        /// <summary>
        /// Approved owner names, newest first, one per line; it is filled by PrepareInternalData
        /// and stays null when there is no "OrderOwners" table.
        /// </summary>
        public object OwnerToolTip { get; set; }

        /// <summary>
        /// Both permissions are looked up on every read, and no change notification is raised for
        /// them.
        /// </summary>
        public bool AllowViewOrderCategory { get { return PermissionSet.LocalPermissions["Order", "AllowViewOrderCategory"]; } }
        public bool AllowChangeOrderCategory { get { return PermissionSet.LocalPermissions["Order", "AllowChangeOrderCategory"]; } }

        /// <summary>
        /// True when the single order is cooperative, or when all loaded orders share a true value;
        /// a mix across orders gives false.
        /// </summary>
        private bool IsOnlyCooperativeCompetition { get; set; }

        /// <summary>
        /// This returns a Visibility directly, which is why its XAML bindings use no converter. It
        /// is collapsed when every loaded order is cooperative, or when the system is not IsRalrorex.
        /// </summary>
        public Visibility AllowViewDaysToPublic
        {
            get
            {
                if (this.IsOnlyCooperativeCompetition ||
                    !SystemUUID.IsRalrorex)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Like the other Allow* permission properties, this reads the local permission set on each
        /// access and raises no change notification.
        /// </summary>
        public bool AllowChangeReestrNumber
        {
            get { return PermissionSet.LocalPermissions[@"Order", @"ChangeReestrNumber"]; }
        }

        public bool AllowChangePriority
        {
            get { return PermissionSet.LocalPermissions[@"Order", @"ChangePriority"]; }
        }

        public bool AllowChangeTradePlatform
        {
            get { return PermissionSet.LocalPermissions[@"Order", @"ChangeTradePlatform"]; }
        }

        public bool AllowChangeOrderArchiveInfo
        {
            get { return PermissionSet.LocalPermissions[@"Order", @"ChangeOrderArchiveInfo"]; }
        }

        /// <summary>
        /// The change permission also grants viewing, so a user allowed to edit the deadline always
        /// sees it.
        /// </summary>
        public bool AllowViewOrderPublicDeadLineDate
        {
            get
            {
                return PermissionSet.LocalPermissions["Order", "ViewOrderPublicDeadLineDate"] ||
                       PermissionSet.LocalPermissions["Order", "ChangeOrderPublicDeadLineDate"];
            }
        }

        public bool AllowChangeOrderPublicDeadLineDate
        {
            get
            {
                return PermissionSet.LocalPermissions["Order", "ChangeOrderPublicDeadLineDate"];
            }
        }

        /// <summary>
        /// The same two conditions are checked again in btnSetNextOwner_OnClick before the server
        /// call.
        /// </summary>
        public bool AllowSetNextOrderOwner
        {
            get
            {
                return Parameters.Instance[@"UseMultipleOwnersForOrder"] && PermissionSet.LocalPermissions["Order", @"CanSetNextOrderOwner"];
            }
        }

        /// <summary>
        /// Resets the bound properties before InitializeComponent, so the first binding pass sees
        /// null. The one exception is IncomingDate, which starts as the current time when the
        /// parameter is on.
        /// </summary>
        public Wnd_OrderRegistrationEdit(Int32[] ordersId)
        {
            OwnerToolTip = null;
            NullText = null;
            IncomingDate = Parameters.Instance["UseNowInsteadNullInOrderRegistrationDate"] ? (Object) DateTime.Now : null;
            ReestrNumber = null;
            OrdersPriorityId = null;

            _ordersId = ordersId;
            _myBackgroundWorker = new MyBackgroundWorker();

            // Fetched synchronously on the calling thread, before InitializeComponent, so
            // DepartmentData exists when the bindings attach.
            DataTable originalTable = ServerProxyCommon.Instance.GetOrderDepartment(_ordersId);
            // Clone copies only the schema. A column's DataType can be changed only while the
            // table has no rows, so it is retyped first and the rows are imported afterwards,
            // which converts their IsUse values to Boolean.
            DepartmentData = originalTable.Clone();
            DepartmentData.Columns["IsUse"].DataType = typeof (Boolean);

            foreach (DataRow dr in originalTable.Rows)
            {
                DepartmentData.ImportRow(dr);
            }
            // Must run before the date editors deIncomingDate and deArchiveDate are touched below.
            InitializeComponent();

            // The same parameter value serves as the edit mask for both date editors, so both show
            // a time part when it is set.
            if (!String.IsNullOrEmpty(Parameters.Instance.GetValue("UseTimeForOrderRegistration")))
            {
                deIncomingDate.Mask = Parameters.Instance.GetValue("UseTimeForOrderRegistration");
            }
            if (!String.IsNullOrEmpty(Parameters.Instance.GetValue("UseTimeForOrderRegistration")))
            {
                deArchiveDate.Mask = Parameters.Instance.GetValue("UseTimeForOrderRegistration");
            }

            // Returns at once; the window opens with empty fields that fill in once the background
            // load completes.
            LoadData();
        }

        /// <summary>
        /// Runs after LoadData and again after the performers dialog. In the multi-order branch, a
        /// property whose column differs across rows keeps its current value, which after
        /// construction is null. The editor then shows NullText, and SaveData skips that column
        /// unless the user enters a value.
        /// </summary>
        private void PrepareInternalData()
        {
            if (InternalDataSet != null && InternalDataSet.Tables.Contains("Orders"))
            {
                DataTable ordersDataTable = InternalDataSet.Tables["Orders"];

                if (ordersDataTable.Rows.Count > 0)
                {
                    DataRow firstOrderRow = ordersDataTable.Rows[0];

                    if (ordersDataTable.Rows.Count > 1)
                    {
                        // A registry or archive number is specific to one order, so neither can be
                        // edited for several orders at once.
                        beIncominfNumber.IsEnabled = false;
                        teArchiveNumber.IsEnabled = false;

                        NullText = "Данные по заявкам различаются";

                        // When all orders share a null close date, the current time is used only
                        // if the parameter is on; otherwise IncomingDate keeps its constructor
                        // value.
                        if (!CheckingForDifferentValues(ordersDataTable, "Order_Date_Close"))
                        {
                            if (firstOrderRow.IsNull("Order_Date_Close"))
                            {
                                if (Parameters.Instance["UseNowInsteadNullInOrderRegistrationDate"])
                                {
                                    IncomingDate = DateTime.Now;
                                }                                
                            }
                            else
                            {
                                IncomingDate = firstOrderRow["Order_Date_Close"];
                            }
                        }

                        if (!CheckingForDifferentValues(ordersDataTable, "OrderPriority"))
                        {
                            OrdersPriorityId = firstOrderRow["OrderPriority"];
                        }

                        if (!CheckingForDifferentValues(ordersDataTable, "TradePlatforms_Id"))
                        {
                            TradePlatformId = firstOrderRow["TradePlatforms_Id"];
                        }

                        if (!CheckingForDifferentValues(ordersDataTable, "ArchiveDate"))
                        {
                            ArchiveDate = firstOrderRow["ArchiveDate"];
                        }

                        if (!CheckingForDifferentValues(ordersDataTable, "ArchiveNumber"))
                        {
                            ArchiveNumber = firstOrderRow["ArchiveNumber"];
                        }

                        if (!CheckingForDifferentValues(ordersDataTable, "PublicDeadLineDate"))
                        {
                            PublicDeadLineDate = firstOrderRow["PublicDeadLineDate"];
                        }

                        if (!CheckingForDifferentValues(ordersDataTable, "ProlongationDaysToPublic"))
                        {
                            ProlongationDaysToPublic = firstOrderRow["ProlongationDaysToPublic"];
                        }

                        // Rows that disagree give false, which keeps the day-shift field visible
                        // through AllowViewDaysToPublic.
                        if (!CheckingForDifferentValues(ordersDataTable, "IsCooperativeCompetiton"))
                        {
                            this.IsOnlyCooperativeCompetition = (Boolean)firstOrderRow["IsCooperativeCompetiton"];
                        }
                        else
                        {
                            this.IsOnlyCooperativeCompetition = false;
                        }

                        if (!CheckingForDifferentValues(ordersDataTable, "OrderCategory_Id"))
                        {
                            OrderCategoryId = firstOrderRow["OrderCategory_Id"];
                        }
                    }
                    else
                    {
                        // ReestrNumber is loaded only for a single order, matching SaveData, which
                        // writes it back only in that case.
                        ReestrNumber = firstOrderRow["ReestrNumber"];

                        if (firstOrderRow.IsNull("Order_Date_Close"))
                        {
                            if (Parameters.Instance["UseNowInsteadNullInOrderRegistrationDate"])
                            {
                                IncomingDate = DateTime.Now;
                            }                            
                        }
                        else
                        {
                            IncomingDate = firstOrderRow["Order_Date_Close"];
                        }
                        
                        OrdersPriorityId = firstOrderRow["OrderPriority"];
                        TradePlatformId = firstOrderRow["TradePlatforms_Id"];
                        ArchiveDate = firstOrderRow["ArchiveDate"];
                        ArchiveNumber = firstOrderRow["ArchiveNumber"];
                        // This placeholder is set only for a single order; with several orders the
                        // combo keeps its own NullText.
                        cbTradePlatform.NullText = "(торговая площадка не определена)";
                        PublicDeadLineDate = firstOrderRow["PublicDeadLineDate"];
                        ProlongationDaysToPublic = firstOrderRow["ProlongationDaysToPublic"];

                        // ToString turns a DBNull comment into an empty string.
                        OrderComment = firstOrderRow["OrderCategoryComment"].ToString();

                        // Names are joined with a trailing separator, so departments A and B give
                        // "A; B; ", and a missing table leaves an empty string.
                        DataTable departmentsDataTable = InternalDataSet.Tables["Departments"];

                        Departments = string.Empty;

                        if (departmentsDataTable != null)
                        {
                            foreach (DataRow departmentsRow in departmentsDataTable.Rows)
                            {
                                Departments += departmentsRow["Department_Name"]?.ToString() + "; ";
                            }
                        }

                        this.IsOnlyCooperativeCompetition = (Boolean)firstOrderRow["IsCooperativeCompetiton"];
                        OrderCategoryId = firstOrderRow["OrderCategory_Id"];
                    }

                    DataTable ownersDataTable = InternalDataSet.Tables["OrderOwners"];
                    if (ownersDataTable != null)
                    {
                        // Approved rows are sorted by TS, newest first, and each name is prefixed
                        // by a newline whose leading copy is trimmed. For example, A with TS 2 and
                        // B with TS 5 give "B", a newline, then "A".
                        OwnerToolTip = ownersDataTable
                            .Select(@"IsApproved = 1")
                            .OrderByDescending(row => row[@"TS"])
                            .Aggregate(string.Empty, (current, dataRow) => current + Environment.NewLine + dataRow[@"Full_Name"]).TrimStart('\r', '\n');


                        List<DataRow> ownerReversedOrderBy = ownersDataTable
                            .Select(@"IsApproved = 1")
                            .OrderByDescending(row => row[@"TS"]).ToList();
                        // OwnerId takes the Full_Name of the newest approved owner, or null when
                        // none are approved; SaveData later writes it into the User_Id column.
                        OwnerId=ownerReversedOrderBy.Any()?ownerReversedOrderBy[0][@"Full_Name"]:null;
                        // The first order row's User_Name is overwritten with the names of owners
                        // whose TS1 is null, separated by newlines.
                        firstOrderRow["User_Name"] = ownersDataTable
                            .Select(@"[TS1] IS NULL")
                            .Aggregate(string.Empty,
                            (current, dataRow) => current + Environment.NewLine + dataRow[@"Full_Name"]).TrimStart('\r', '\n');
                    }

                    // Every bound property is raised by name, including IsMultiOrders and
                    // AllowViewDaysToPublic, which have no setters and change only through this
                    // refresh.
                    OnPropertyChanged("OrderComment");
                    OnPropertyChanged("InternalDataSet");
                    OnPropertyChanged("ReestrNumber");
                    OnPropertyChanged("IncomingDate");
                    OnPropertyChanged("OrdersPriorityId");
                    OnPropertyChanged("TradePlatformId");
                    OnPropertyChanged("ArchiveDate");
                    OnPropertyChanged("ArchiveNumber");
                    OnPropertyChanged("OwnerId");
                    OnPropertyChanged("OwnerToolTip");
                    OnPropertyChanged("NullText");
                    OnPropertyChanged("IsMultiOrders");
                    OnPropertyChanged("Departments");
                    OnPropertyChanged("PublicDeadLineDate");
                    OnPropertyChanged(@"ProlongationDaysToPublic");
                    OnPropertyChanged(@"OrderCategoryId");
                    OnPropertyChanged("AllowViewDaysToPublic");
                    
                }

                // Reached whenever an "Orders" table exists, even when it has no rows.
                deArchiveDate.Focus();
            }
        }

        /// <summary>
        /// Acts only for exactly one order; with several orders the click does nothing, and the
        /// number field is disabled as well.
        /// </summary>
        private void btnCreateIncomigNumber_OnClick(object sender, RoutedEventArgs e)
        {
            if (InternalDataSet != null && InternalDataSet.Tables.Contains("Orders") && InternalDataSet.Tables["Orders"].Rows.Count == 1)
            {
                // ReSharper disable once PossibleNullReferenceException
                DataRow firstOrderRow = InternalDataSet.Tables["Orders"].Rows[0];
                // The server generates the code from the order id, and the result replaces any
                // number the user had typed.
                string incomigNumber = ServerProxyCommon.Instance.GenerateOrderCode(Convert.ToInt32(firstOrderRow["Order_Id"]));

                ReestrNumber = incomigNumber;
                OnPropertyChanged("ReestrNumber");
            }
        }

        /// <summary>
        /// Compares each row's string form with the first row's, so DBNull and an empty string
        /// count as equal. Dates 1 March and 1 March give false, while 1 March and 2 March give
        /// true. The table needs at least one row.
        /// </summary>
        private bool CheckingForDifferentValues(DataTable ordersDataTable, string columnName)
        {
            DataRow firstRow = ordersDataTable.Rows[0];

            return ordersDataTable.Rows.Cast<DataRow>().Any(dataRow => firstRow[columnName].ToString() != dataRow[columnName].ToString());
        }

        private void LoadData()
        {
            // The first delegate runs the server query and stores the result. The second receives
            // it and ignores anything that is not a DataSet, which leaves the window empty.
            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    args.Result = ServerProxyCommon.Instance.GetOrdersRegistrationData(_ordersId, GlobalOperatorInfo.SelectedAuthorizedAgencyId);
                },
                (o, args) =>
                {
                    
                    DataSet result = args.Result as DataSet;
                    if (result != null)
                    {
                       // The data set must be assigned before PrepareInternalData, which reads it
                       // through the property.
                       InternalDataSet = result;
                       
                      
                        OnPropertyChanged("InternalDataSet");

                        PrepareInternalData();
                    }
                });                         
        }

        /// <summary>
        /// Both branches write the same columns, except that ReestrNumber is written only for a
        /// single order. Each id is paired with its combo text so display columns such as
        /// Priority_Description match the new id. Owner changes are sent first, then order changes
        /// together with department changes.
        /// </summary>
        private void SaveData()
        {
            if (InternalDataSet != null && InternalDataSet.Tables.Contains("Orders"))
            {
                DataTable ordersOwners = null;
                DataTable ordersDataTable = InternalDataSet.Tables["Orders"];

                if (ordersDataTable.Rows.Count > 0)
                {
                    if (ordersDataTable.Rows.Count > 1)
                    {
                        SetValueToOrder(ordersDataTable, "Order_Date_Close", IncomingDate);
                        SetValueToOrder(ordersDataTable, "OrderPriority", OrdersPriorityId);
                        SetValueToOrder(ordersDataTable, "Priority_Description", cbPriorities.Text);
                        SetValueToOrder(ordersDataTable, "TradePlatforms_Id", TradePlatformId);
                        SetValueToOrder(ordersDataTable, "TradePlatformName", cbTradePlatform.Text);
                        SetValueToOrder(ordersDataTable, "ArchiveDate", ArchiveDate);
                        SetValueToOrder(ordersDataTable, "ArchiveNumber", ArchiveNumber);
                        SetValueToOrder(ordersDataTable, "User_Id", OwnerId);
                        SetValueToOrder(ordersDataTable, "User_Name", cbOwner.Text);
                        SetValueToOrder(ordersDataTable, "PublicDeadLineDate", PublicDeadLineDate);
                        SetValueToOrder(ordersDataTable, "ProlongationDaysToPublic", ProlongationDaysToPublic);
                        SetValueToOrder(ordersDataTable, "OrderCategory_Id", OrderCategoryId);
                        SetValueToOrder(ordersDataTable, "OrderCategoryName", cbOrderCategory.Text);
                    }
                    else
                    {
                        SetValueToOrder(ordersDataTable, "ReestrNumber", ReestrNumber);
                        SetValueToOrder(ordersDataTable, "Order_Date_Close", IncomingDate);
                        SetValueToOrder(ordersDataTable, "OrderPriority", OrdersPriorityId);
                        SetValueToOrder(ordersDataTable, "Priority_Description", cbPriorities.Text);
                        SetValueToOrder(ordersDataTable, "TradePlatforms_Id", TradePlatformId);
                        SetValueToOrder(ordersDataTable, "TradePlatformName", cbTradePlatform.Text);
                        SetValueToOrder(ordersDataTable, "ArchiveDate", ArchiveDate);
                        SetValueToOrder(ordersDataTable, "ArchiveNumber", ArchiveNumber);
                        SetValueToOrder(ordersDataTable, "User_Id", OwnerId);
                        SetValueToOrder(ordersDataTable, "User_Name", cbOwner.Text);
                        SetValueToOrder(ordersDataTable, "PublicDeadLineDate", PublicDeadLineDate);
                        SetValueToOrder(ordersDataTable, "ProlongationDaysToPublic", ProlongationDaysToPublic);
                        SetValueToOrder(ordersDataTable, "OrderCategory_Id", OrderCategoryId);
                        SetValueToOrder(ordersDataTable, "OrderCategoryName", cbOrderCategory.Text);
                    }

                    // Если сдвиг дней не 0, то показываем информационное сообщение, что заявки по совместным будут пропущены.
                    if (((ProlongationDaysToPublic as Int32?) ?? 0) != 0)
                    {
                        // The cast expects IsCooperativeCompetiton to hold a Boolean in every row.
                        var ordersIsCooperativeCompetition = ordersDataTable.Rows.Cast<DataRow>()
                            .Where(x => (Boolean)x["IsCooperativeCompetiton"])
                            .ToList();
                        if (ordersIsCooperativeCompetition.Any())
                        {
                            MessageBox.Show("В выбранных заявках присутствуют заявки по совместным. Для данных заявок сдвиг дней до публикации не доступен и не будет к ним применён.",
                                "Внимание", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }

                    if (InternalDataSet.Tables.Contains("OrderOwners"))
                    {
                        // GetChanges returns null when no owner row was added, modified or
                        // deleted, and that null also keeps the notification below from firing.
                        ordersOwners = InternalDataSet.Tables["OrderOwners"].GetChanges();

                        if (ordersOwners != null) 
                            ServerProxyCommon.Instance.UpdateOrderOwnersData(ordersOwners);
                    }
                }

                // Department edits travel only with this call, so they reach the server only when
                // at least one order row has changed.
                if (ordersDataTable.GetChanges() != null)
                                ServerProxyCommon.Instance.UpdateOrdersRegistrationData(ordersDataTable, DepartmentData.GetChanges());

                try
                {
                    // The notification is sent only when owner changes were sent, and it uses the
                    // first order's id even when several orders are loaded.
                    if (ordersOwners != null && ordersDataTable != null && ordersDataTable.Rows.Count > 0)
                    {
                        Int32 orderId = Convert.ToInt32(ordersDataTable.Rows[0]["Order_Id"]);
                        var noticeData = new Tuple<Int32, Int32>(Convert.ToInt32(Constants.EventTypeForNotification.ChangeOrderOwners), orderId);

                        // The server call runs on a separate task with no wait; the tuple is
                        // passed as state, and the task unpacks the event type and id from it.
                        Task.Factory.StartNew(
                            x =>
                            {
                                Int32 eventTypeForNotification = ((Tuple<Int32, Int32>)x).Item1;
                                Int32 id = ((Tuple<Int32, Int32>)x).Item2;

                                ServerProxyCommon.Instance.Notify(eventTypeForNotification, id);
                            },
                            noticeData);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Takes the edits made to the first order's owner copy in the performers dialog and
        /// repeats them for every loaded order in the shared "OrderOwners" table. That includes the
        /// first order itself, since the dialog edited a copy.
        /// </summary>
        private void SaveOrderOwners(DataTable ordersOwners)
        {
            DataTable dataTable = ordersOwners.GetChanges();

            if (dataTable != null)
            {
                foreach (DataRow orderRow in InternalDataSet.Tables["Orders"].Select())
                {
                    foreach (DataRow ownerRow in dataTable.Rows)
                    {
                        if (ownerRow.RowState == DataRowState.Deleted)
                        {
                            // A deleted row's current values cannot be read, so User_Id comes from
                            // its Original version.
                            DataRow[] orderOwners = InternalDataSet.Tables["OrderOwners"].Select(string.Format("Order_Id = {0} AND User_Id = '{1}'", orderRow["Order_Id"], ownerRow["User_Id", DataRowVersion.Original]));

                            if (orderOwners.Length > 0)
                            {
                                foreach (DataRow orderOwner in orderOwners)
                                {
                                    orderOwner.Delete();
                                }
                            }
                        }

                        // An owner is added to an order only when no row for that order and user
                        // exists yet, which avoids duplicate pairs.
                        if (ownerRow.RowState == DataRowState.Added && InternalDataSet.Tables["OrderOwners"].Select(string.Format("Order_Id = {0} AND User_Id = '{1}'", orderRow["Order_Id"], ownerRow["User_Id"])).Length == 0)
                        {
                            DataRow newRow = InternalDataSet.Tables["OrderOwners"].NewRow();

                            newRow["Order_Id"] = orderRow["Order_Id"];
                            newRow["User_Id"] = ownerRow["User_Id"];
                            newRow["IsAllowed"] = ownerRow["IsAllowed"];
                            newRow["IsApproved"] = ownerRow["IsApproved"];
                            newRow["TS"] = ownerRow["TS"];
                            newRow["Comment"] = ownerRow["Comment"];
                            newRow["Date_Approval"] = ownerRow["Date_Approval"];
                            newRow["OwnerRoles"] = ownerRow["OwnerRoles"];
                            newRow["OwnerRoleName"] = ownerRow["OwnerRoleName"];
                            newRow["Full_Name"] = ownerRow["Full_Name"];

                            InternalDataSet.Tables["OrderOwners"].Rows.Add(newRow);
                        }

                        // Only approval, comment, date and role columns are copied; User_Id, TS
                        // and Full_Name of the existing rows stay as they were.
                        if (ownerRow.RowState == DataRowState.Modified)
                        {
                            DataRow[] orderOwners = InternalDataSet.Tables["OrderOwners"].Select(string.Format("Order_Id = {0} AND User_Id = '{1}'", orderRow["Order_Id"], ownerRow["User_Id"]));

                            if (orderOwners.Length > 0)
                            {
                                foreach (DataRow orderOwner in orderOwners)
                                {
                                    orderOwner["IsAllowed"] = ownerRow["IsAllowed"];
                                    orderOwner["IsApproved"] = ownerRow["IsApproved"];
                                    orderOwner["Comment"] = ownerRow["Comment"];
                                    orderOwner["Date_Approval"] = ownerRow["Date_Approval"];
                                    orderOwner["OwnerRoles"] = ownerRow["OwnerRoles"];
                                    orderOwner["OwnerRoleName"] = ownerRow["OwnerRoleName"];
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null value leaves the column untouched in every row. Any other value is written only
        /// where the string forms differ, so unchanged rows stay Unchanged and GetChanges can
        /// return null. For example, an IncomingDate left null because the close dates differ keeps
        /// each order's own date.
        /// </summary>
        private void SetValueToOrder(DataTable dataTable, string columnName, object value)
        {
            if (value != null)
            {
                foreach (DataRow orderDataRow in dataTable.Rows)
                {
                    if (orderDataRow[columnName].ToString() != value.ToString())
                    {
                        orderDataRow[columnName] = value;
                    }
                }
            }
        }

        /// <summary>
        /// The caller sees DialogResult true, and SaveData runs before the window closes.
        /// </summary>
        private void btnSave_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            SaveData();
            Close();
        }

        private void btnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opens the performers dialog on a copy of the first order's owner rows, then applies the
        /// result to all orders when the user may change owners.
        /// </summary>
        private void btnManagePerformers_OnClick(object sender, RoutedEventArgs e)
        {
            if (Parameters.Instance["UseMultipleOwnersForOrder"] && InternalDataSet != null && InternalDataSet.Tables.Contains("Orders"))
            {
                // ReSharper disable once PossibleNullReferenceException
                DataTable ordersDataTable = InternalDataSet.Tables["Orders"];

                if (ordersDataTable.Rows.Count > 0)
                {
                    DataRow firstOrderRow = ordersDataTable.Rows[0];

                    // The row filter stays set on the table's DefaultView after this method
                    // returns.
                    InternalDataSet.Tables["OrderOwners"].DefaultView.RowFilter = "Order_Id = " + Convert.ToInt32(firstOrderRow["Order_Id"]);
                    DataTable ordersOwners = InternalDataSet.Tables["OrderOwners"].DefaultView.ToTable();
                    // Column lookup by name falls back to a case-insensitive match, so "Order_id"
                    // finds "Order_Id". Allowing nulls lets the dialog add rows before their ids
                    // are filled.
                    ordersOwners.Columns["Order_id"].AllowDBNull = ordersOwners.Columns["User_id"].AllowDBNull = true;

                    if (!ordersOwners.Columns.Contains("IsActive"))
                    {
                        ordersOwners.Columns.Add("IsActive", typeof(Boolean));    
                    }
                    
                    // Marks the copied rows Unchanged, so GetChanges in SaveOrderOwners returns
                    // only the edits made in the dialog.
                    ordersOwners.AcceptChanges();

                    Wnd_OrderPerformers wndOrderPerformers = new Wnd_OrderPerformers(InternalDataSet)
                    {
                        OrderId = Convert.ToInt32(firstOrderRow["Order_Id"]),
                        AccessOwnerChange = PermissionSet.LocalPermissions["Order", "ChangeOwner"],
                        OrderPerformers = ordersOwners
                    };
                    wndOrderPerformers.ShowDialog();

                    if (PermissionSet.LocalPermissions["Order", "ChangeOwner"])
                    {
                        SaveOrderOwners(wndOrderPerformers.OrderPerformers);
                    }

                    // Refreshes OwnerId, the tooltip and User_Name from the updated owner table.
                    PrepareInternalData();
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            #region Property's

            // orderOriginal becomes the Order_Id of the first department row. The inner loop
            // compares IsUse of each department across the orders, and any mismatch blocks the shared
            // dialog.
            List<DataRow> ordersOriginalForDialogBox = DepartmentData.Rows.Cast<DataRow>()
                                                                                .GroupBy(x => x["Department_Id"])
                                                                                .Select(y => y.First()).ToList();
            // Stays true only when, for every department, all orders share the same IsUse value.
            bool createDialog = true;
            // Stays -1 when DepartmentData is empty; the dialog is then filtered to Order_Id = -1.
            int orderOriginal = -1;

            #endregion
            foreach (DataRow dr in ordersOriginalForDialogBox)
            {

                if (orderOriginal < 0)
                {                
                    orderOriginal = (int) dr["Order_Id"];
                }
                bool? valueProperty = null;
                // One row per order for the current department; orders that have no row for it are
                // not compared.
                foreach (
                    DataRow row in
                        DepartmentData.Rows.Cast<DataRow>()
                            .Where(x => Equals(x["Department_Id"], dr["Department_Id"]))
                            .GroupBy(x => x["Order_Id"])
                            .Select(y => y.First())
                            .ToList())
                {
                    if (valueProperty == null)
                    {
                        // The first order's value becomes the reference. For example, department 5
                        // with IsUse true for order 1 and false for order 2 sets createDialog to
                        // false.
                        valueProperty = (Boolean) row["IsUse"];
                    }
                    if (valueProperty != (Boolean) row["IsUse"])
                    {
                        createDialog = false;
                    }

                    if (!createDialog)
                    {
                        break;
                    }
                }
                if (!createDialog)
                {
                    break;
                }

            }
            if (!createDialog)
            {
                MessageBox.Show(
                                "Выбранные заявки находятвся в разных отделах, проведите назначение отдела для каждой заявки по отдельности",
                                "Внимание", MessageBoxButton.OK,MessageBoxImage.Information);
                return;
            }
                
            else
            {
                // The departments dialog edits only the reference order's rows through this
                // filtered view.
                var v = DepartmentData.DefaultView;
                v.RowFilter = "Order_Id = " + orderOriginal;

                Wnd_OrderDepartments edit = new Wnd_OrderDepartments(v);
                edit.ShowDialog();
                if (edit.DialogResult != null)
                {
                    if ((bool)edit.DialogResult)
                    {
                        // On OK, each other order's IsUse is copied from the reference order's row
                        // for the same department. First requires that the reference order has a
                        // row for every department the others have.
                        foreach (DataRow row in DepartmentData.Rows.Cast<DataRow>())
                        {

                            if ((int)row["Order_Id"] != orderOriginal)
                            {
                                row["IsUse"] =
                                    DepartmentData.Rows.Cast<DataRow>().First(x => (int)x["Order_Id"] == orderOriginal && (int)x["Department_Id"] == (int)row["Department_Id"])["IsUse"];
                            }
                        }
                    }
                }
            }
            
            
        }

        /// <summary>
        /// Asks for confirmation, lets the server assign the next owner of the first order, shows
        /// the server's reply or a fallback text when it returns null, and closes without saving.
        /// </summary>
        private void btnSetNextOwner_OnClick(object sender, RoutedEventArgs e)
        {
            if (Parameters.Instance[@"UseMultipleOwnersForOrder"] && PermissionSet.LocalPermissions["Order", @"CanSetNextOrderOwner"] && InternalDataSet != null && InternalDataSet.Tables.Contains("Orders"))
            {
                var dr = MessageBox.Show("Назначить следующего по списку исполнителя? Все несохраненные изменения в окне регистрации будут потеряны.", "Внимание", MessageBoxButton.OKCancel, MessageBoxImage.Information);

                if (dr == MessageBoxResult.OK)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    DataTable ordersDataTable = InternalDataSet.Tables["Orders"];

                    if (ordersDataTable.Rows.Count > 0)
                    {
                        DataRow firstOrderRow = ordersDataTable.Rows[0];

                        string message = ServerProxyCommon.Instance.SetNextOrderOwner(Convert.ToInt32(firstOrderRow["Order_Id"]));

                        MessageBox.Show(message ?? "Отсутствует метод добавление следующего по списку исполнителя.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Information);
                    }

                    // Closes after OK even when "Orders" has no rows, so unsaved edits are
                    // discarded, as the prompt warns.
                    Close();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; with no subscribers, nothing happens.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Enforces day-shift limits by priority. With no priority, any non-zero value is rejected
        /// and cleared. With priority 1, empty or negative values become 0. Otherwise empty values
        /// or values below -10 become -10, so -15 becomes -10 and 3 stays. Setting EditValue raises
        /// this handler again, and the second pass accepts the corrected value.
        /// </summary>
        private void TeProlongationDaysToPublic_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (this.OrdersPriorityId == null)
            {
                // Convert.ToInt32 turns a null value into 0, so an empty field passes silently.
                if (Convert.ToInt32((sender as TextEdit)?.EditValue) != 0)
                {
                    MessageBox.Show("Не указан приоритет заявки", "Внимание", MessageBoxButton.OK, MessageBoxImage.Hand);
                    (sender as TextEdit).EditValue = null;
                }

                return;
            }

            // The cast expects OrdersPriorityId to hold a boxed Int32.
            if (this.OrdersPriorityId != null
                && (int)this.OrdersPriorityId == 1)
            {
                // Значение сдвига дней выхода опубликование. Для срочных закупок смещение в прошлое не имеет смысла, так как раньше установленного срока закупка публиковаться не будет.
                var prolongationDaysToPublic = (sender as TextEdit)?.EditValue;
                if (prolongationDaysToPublic == null || Convert.ToInt32(prolongationDaysToPublic) < 0)
                {
                    (sender as TextEdit).EditValue = 0;
                }

                return;
            }

            // В заявках со средним и низким приоритетом значение сдвига дней в прошлое устанавливается не больше чем 10 дней.
            var prolongationDaysToPublic1 = (sender as TextEdit)?.EditValue;
            if (prolongationDaysToPublic1 == null || Convert.ToInt32(prolongationDaysToPublic1) < -10)
            {
                (sender as TextEdit).EditValue = -10;
            }            
        }
    }
}
