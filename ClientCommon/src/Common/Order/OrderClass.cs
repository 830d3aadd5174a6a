/*
 * Tracks an order's workflow status for one competition type and decides status moves from local
 * permissions. The constructor turns the status text and competition-type integer into enum
 * values. Permission lookups use a section named "OrderOn" plus the competition type and a
 * "FROM-TO" transition key. The two Allow checks that take no argument ignore permissions and
 * compare enum positions only.
 */
using System;
using Constants = Velvotra.Messages.Tools.Constants;

namespace Velvotra.Common.Order
{
    public class OrderClass
    {
        private OrderClass.OrderStatus _orderStatus;
        private Constants.CompetitionType _competitionType;

        public OrderClass(string status, int competitionType)
        {
            _orderStatus = Parse(status);
            // The cast does not check the value, so an undefined integer is kept as is and formats
            // as its number, for example "OrderOn7".
            _competitionType = (Constants.CompetitionType)competitionType;
        }
        public OrderClass.OrderStatus Status
        {
            get { return _orderStatus; }
        }

        public OrderClass.OrderStatus NextStatus()
        {
            // For New, permissions are tried in order: a direct send wins over direct acceptance,
            // and OnConfirm is the fallback when neither is granted.
            if (_orderStatus.Equals(OrderClass.OrderStatus.New))
            {
                if (Velvotra.Security.PermissionSet.LocalPermissions[String.Format("OrderOn{0}", _competitionType), "NEW-SENT"])
                    return OrderClass.OrderStatus.Sent;
                if (Velvotra.Security.PermissionSet.LocalPermissions[String.Format("OrderOn{0}", _competitionType), "NEW-ACCEPTED"])
                    return OrderClass.OrderStatus.Accepted;
                return OrderClass.OrderStatus.OnConfirm;
            }
            if (_orderStatus.Equals(OrderClass.OrderStatus.OnConfirm))
                return OrderClass.OrderStatus.Sent;
            if (_orderStatus.Equals(OrderClass.OrderStatus.Sent))
                return OrderClass.OrderStatus.Accepted;
            if (_orderStatus.Equals(OrderClass.OrderStatus.Accepted))
                return OrderClass.OrderStatus.ReadyToPublic;
            // A Rejected order returns Accepted or OnConfirm when that permission is granted, and
            // otherwise always returns Sent.
            if (_orderStatus.Equals(OrderClass.OrderStatus.Rejected))
            {
                if (Velvotra.Security.PermissionSet.LocalPermissions[String.Format("OrderOn{0}", _competitionType), "REJECTED-ACCEPTED"])
                    return OrderClass.OrderStatus.Accepted;
                if (Velvotra.Security.PermissionSet.LocalPermissions[String.Format("OrderOn{0}", _competitionType), "REJECTED-ONCONFIRM"])
                    return OrderClass.OrderStatus.OnConfirm;
                _ = Velvotra.Security.PermissionSet.LocalPermissions[String.Format("OrderOn{0}", _competitionType), "REJECTED-SENT"];
                return OrderClass.OrderStatus.Sent;
            }

            // Every remaining status (ReadyToPublic, Public, Trade, Closed, Deleted) maps back to
            // New.
            return OrderClass.OrderStatus.New;
        }

        public bool AllowStatus(OrderClass.OrderStatus newStatus)
        {
            // The key is built from the enum names, so moving from Rejected to Accepted looks up
            // "Rejected-Accepted" in the competition type's section.
            return Velvotra.Security.PermissionSet.LocalPermissions[String.Format("OrderOn{0}", _competitionType), String.Format("{0}-{1}", _orderStatus, newStatus)];
        }

        public bool AllowReadyToPublic()
        {
            // Strictly between Rejected (1) and ReadyToPublic (5), so OnConfirm, Sent and Accepted
            // give true, while New gives false.
            return ((int)_orderStatus < (int)OrderClass.OrderStatus.ReadyToPublic) && ((int)_orderStatus > (int)OrderClass.OrderStatus.Rejected);
        }

        public bool AllowAccepted()
        {
            // True for New, Rejected, OnConfirm and Sent (positions 0 to 3).
            return ((int)_orderStatus < (int)OrderClass.OrderStatus.Accepted);
        }

        public OrderClass.OrderStatus Parse(string status)
        {
            // Upper-casing makes the match case-insensitive, and a null status throws. Unknown
            // text becomes Deleted, and this method never produces Public, Trade or Closed.
            switch (status.ToUpper())
            {
                case "NEW":
                    return OrderClass.OrderStatus.New;
                case "SENT":
                    return OrderClass.OrderStatus.Sent;
                case "REJECTED":
                    return OrderClass.OrderStatus.Rejected;
                case "ACCEPTED":
                    return OrderClass.OrderStatus.Accepted;
                case "READYTOPUBLIC":
                    return OrderClass.OrderStatus.ReadyToPublic;
                case "DELETED":
                    return OrderClass.OrderStatus.Deleted;
                case "ONCONFIRM":
                    return OrderClass.OrderStatus.OnConfirm;
                default:
                    return OrderClass.OrderStatus.Deleted;
            }
        }

        /// <summary>
        /// The declaration order matters: AllowReadyToPublic and AllowAccepted compare the integer
        /// positions, so reordering or inserting members changes their results.
        /// </summary>
        public enum OrderStatus
        {
            New,
            Rejected,
            OnConfirm,
            Sent,
            Accepted,
            ReadyToPublic,
            Public,
            Trade,
            Closed,
            Deleted
        }
    }
}
