/*
 * Keeps the current customer's details and notifications in static fields for the whole client.
 * Initialize copies them from the initial info message and reads the first row of the Customer
 * table. UpdateNotifications later refreshes only the notifications from the server.
 */
using System.Data;
using Velvotra.Messages;
using Velvotra.Common;

namespace Velvotra.Common
{
  public static class GlobalClientInfo
  {
    public static string CustName = string.Empty;
    public static string CustFullName = string.Empty;
    public static string MunicipalType = string.Empty;
    public static int CustomerId = 0;
    public static bool CustomerHasChild = false;
    public static int CustomerMunicipalTypeId = 0;
    public static string CustomerCodeGRBS;
    public static bool IsAuthorizedAgency = false;
    public static int CustomerGRBSId = 0;
    public static NotificationMessage[] Notifications { get; private set; }
    public static DataSet CustomerInfo { get; private set; }
    public static void Initialize(ClientInitialInfo clietClientInitialInfo)
    {
      Notifications = clietClientInitialInfo.Notifications;
      CustomerInfo = clietClientInitialInfo.CustomerDetail;
      // If CustomerDetail is null, the lifted comparison is false. Like an empty table, this
      // leaves the customer fields at their earlier values.
      if (CustomerInfo?.Tables["Customer"].Rows.Count > 0)
      {
        CustName = CustomerInfo.Tables["Customer"].Rows[0]["Cust_Name"].ToString();
        CustFullName = CustomerInfo.Tables["Customer"].Rows[0]["FullName"].ToString();
        MunicipalType = CustomerInfo.Tables["Customer"].Rows[0]["MunicipalTypeText"].ToString();
        // These casts unbox, so the columns must hold Int32 values.
        CustomerId = (int)CustomerInfo.Tables["Customer"].Rows[0]["Cust_Id"];
        CustomerHasChild = (int)CustomerInfo.Tables["Customer"].Rows[0]["ChildrenCount"] > 0;
        CustomerMunicipalTypeId = (int)CustomerInfo.Tables["Customer"].Rows[0]["Municipal_Type"];
        CustomerCodeGRBS = CustomerInfo.Tables["Customer"].Rows[0]["CodeGRBS"].ToString();
        IsAuthorizedAgency = CustomerInfo.Tables["Customer"].Rows[0].Field<bool>("IsAuthorizedAgency");
        // A null or non-positive Parent falls back to the customer's own id. Parent 17 gives 17,
        // while a null Parent with Cust_Id 42 gives 42.
        int parentId = CustomerInfo.Tables["Customer"].Rows[0].IsNull("Parent") ? 0 : (int)CustomerInfo.Tables["Customer"].Rows[0]["Parent"];
        CustomerGRBSId = parentId > 0 ? parentId : CustomerId;
      }
    }

    public static void UpdateNotifications()
    {
      Notifications = ServerProxyCommon.Instance.ClientNotificationFetchForUser();
    }

  }

}
