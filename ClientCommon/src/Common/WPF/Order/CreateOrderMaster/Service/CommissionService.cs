/*
 * Loads interdepartmental commission members through a background worker and publishes them
 * through a property whose setter raises a notification event. GetAllInterdepartmentalMembers asks
 * the server in the work delegate. In the completion delegate it turns each row of the returned
 * DataTable into an InterdepartmentalCommission built with the same mode, then assigns the whole
 * list, which fires InterdepartmentalMembersIsLoaded. A result that is not a DataTable keeps the
 * previous list and raises nothing.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities.FullOrderDataFolder.InterdepartmentalCommissions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    public class CommissionService : ICommissionService
    {
        #region Поля
        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();
        private List<InterdepartmentalCommission> _interdepartmentalCommissions = new List<InterdepartmentalCommission>();
        #endregion

        #region События
        public event Action InterdepartmentalMembersIsLoaded;
        #endregion

        #region Свойства
        public List<InterdepartmentalCommission> InterdepartmentalCommissions
        {
            get { return _interdepartmentalCommissions; }
            set
            {
                // Every assignment raises the event, even when the same list or null is assigned,
                // and subscribers read the new list through the getter.
                _interdepartmentalCommissions = value;
                if (InterdepartmentalMembersIsLoaded != null)
                    InterdepartmentalMembersIsLoaded();
            }
        }
        #endregion

        #region Методы
        public void GetAllInterdepartmentalMembers(int mode)
        {
            _myBackgroundWorker.UseBackgroundWorker(delegate(object o, DoWorkEventArgs args)
            {
                args.Result = ServerProxyCommon.Instance.GetAllInterdepartmentalMembers(mode);
            }, delegate(object o, RunWorkerCompletedEventArgs args)
            {
                var dataTable = args.Result as System.Data.DataTable;
                if (dataTable != null)
                {
                    var list = new List<InterdepartmentalCommission>();
                    dataTable.Rows.Cast<System.Data.DataRow>().ToList().ForEach(x=>list.Add(new InterdepartmentalCommission(x, mode)));
                    // The list is built fully before it is assigned, so the event fires once per
                    // load and never on a half-filled list.
                    InterdepartmentalCommissions = list;
                }
            });
        }
        #endregion
    }
}
