// Written from its callers: the data behind the reject reasons directory (grid source and selection).
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Velvotra.Messages.Votings;

namespace Velvotra.Common.WPF.RejectReasons
{
    public class RejectReasonsDataProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty list, so the grid has a source before the first Refresh.
        /// </summary>
        private List<RejectReason> _rejectReasons = new List<RejectReason>();
        private RejectReason _selectedReason;
        private DataSet _rejectReasonsAdditionalDataSet;

        public event PropertyChangedEventHandler PropertyChanged;

        public List<RejectReason> RejectReasons
        {
            get { return _rejectReasons; }
            // The list is only ever replaced whole, and the change event tells bindings to reread
            // it.
            private set { _rejectReasons = value; OnPropertyChanged("RejectReasons"); }
        }

        public RejectReason SelectedReason
        {
            get { return _selectedReason; }
            set { _selectedReason = value; OnPropertyChanged("SelectedReason"); }
        }

        /// <summary>
        /// Справочные данные окна (загружаются при открытии); с ними список причин читается заново
        /// </summary>
        public DataSet RejectReasonsAdditionalDataSet
        {
            get { return _rejectReasonsAdditionalDataSet; }
            // Any assignment, including null or the same instance, reloads the reasons from the
            // server.
            set { _rejectReasonsAdditionalDataSet = value; Refresh(); }
        }

        public void Refresh()
        {
            // The server result is copied into a new list; SelectedReason is left as it was.
            RejectReasons = new List<RejectReason>(ServerProxyCommon.Instance.GetRejectReasons());
        }

        private void OnPropertyChanged(string name)
        {
            // With no subscribers, raising the event does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
