/*
 * Polls the server for explanation requests on a background thread that the constructor starts,
 * checking every ten minutes. Each check and any callback run while holding the lock passed in by
 * the caller.
 */
using System;

namespace Velvotra.Client.Operator {
	internal sealed class ExplanationRequestsWatcher {
		#region Construct

		public delegate void CallbackFunc();

		private static readonly TimeSpan _timeout = TimeSpan.FromMinutes(10);

		public ExplanationRequestsWatcher(CallbackFunc callback, object locker) {
			_locker = locker;

			if (callback == null)
				throw new ArgumentNullException();
			_callback = callback;

			// A background thread does not keep the process alive, and the loop never ends on its
			// own.
			new System.Threading.Thread(WatchForNewRequests) {
				IsBackground = true
			}.Start();
		}
		#endregion // Construct

		#region Fields

		private System.Threading.Thread _watchingThread;
		private object _locker;
		private CallbackFunc _callback;
		#endregion // Fields

		#region Private methods
		private void WatchForNewRequests() {
			for (;;) {
				bool? result;

				lock (_locker) {
					try {
						result = Velvotra.Common.ServerProxyCommon.Instance.CheckForExplanationRequests();
					} catch (Exception) {
						// A failed check is retried on the next pass.
						result = null;
					}

					// A failed check (null) and a false result both skip the callback until the
					// next pass.
					if (result.HasValue && result.Value) {
						_callback();
					}
				}
				// The sleep is outside the lock, so other holders of the lock are not blocked
				// between checks.
				System.Threading.Thread.Sleep(_timeout);	
			}
		}

		#endregion // Private methods
	}
}
