/*
 * Event data that pairs a TransportServerStatus value with a status text; both are set once in the
 * constructor and are read-only afterwards.
 */
using System;

namespace Velvotra.Transport.Client {
    public class StatusChangedEventArg:EventArgs {

        private string _statusText;
        private TransportServerStatus _status;

        public string StatusText { get { return _statusText; } }
        public TransportServerStatus Status { get { return _status; } }

        public StatusChangedEventArg(TransportServerStatus status, string statusText) {
            _status = status;
            _statusText = statusText;
        }
    }
}
