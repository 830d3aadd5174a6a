/*
 * Reports the outcome of a connection attempt: each result starts successful with its server info,
 * and only SetError turns it failed, storing the message; nothing reverts it.
 */
namespace Velvotra.Transport.Client {
    public class ConnectResult {
        string _info;
        string _errorMessage;
        bool _success = true;

        internal ConnectResult(string info) {
            _info = info;
        }

        public bool Success { get { return _success; } }
        public string ErrorMessage { get { return _errorMessage; } }

        public string ServerInfo { get { return _info; } }

        internal void SetError(string errorMessage) {
            _errorMessage = errorMessage;
            _success = false;
        }
    }
}
