using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Velvotra.Common
{
    public static class ReportRequestsWatcher
    {
        static object _guard = new object();
        static volatile int _requestsCount = 0;
        static volatile bool _suspended = false;
        /// <summary>
        /// The thread is created once and can be started only once; EnsureStarted relies on its
        /// Unstarted state for that.
        /// </summary>
        static Thread _watcherThread = new Thread(WatchForNewRequests) { IsBackground = true };
        static TimeSpan _sleepTime = new TimeSpan(0, 0, 30);
        static readonly HashSet<int> _announced = new HashSet<int>();

        public static void NewRequest()
        {
            lock (_guard)
            {
                // Callers hold _guard here, so EnsureStarted cannot start the thread twice.
                ++_requestsCount;
                EnsureStarted();
            }
        }

        public static void NewRequests(int count)
        {
            // Zero or negative counts are rejected so the pending total only grows here.
            if (count <= 0)
                throw new ArgumentOutOfRangeException("count");
            lock (_guard)
            {
                _requestsCount += count;
                EnsureStarted();
            }
        }

        public static void RequestHandled()
        {
            lock (_guard)
            {
                // The count never drops below zero; extra calls while nothing is pending are
                // ignored.
                if (_requestsCount == 0)
                    return;
                --_requestsCount;
            }
        }

        public static void Suspend()
        {
            _suspended = true;
        }

        public static void Resume()
        {
            _suspended = false;
        }

        public static bool Suspended
        {
            get { return _suspended; }
        }

        private static void EnsureStarted()
        {
            if ((_watcherThread.ThreadState & ThreadState.Unstarted) != 0)
                _watcherThread.Start();
        }

        static void WatchForNewRequests()
        {
            // Defaults to 2 minutes when the parameter is absent or does not parse.
            var timeOutInMinutes = 2;
            if (Parameters.Instance.Contains("TimeoutFetchReportRequests"))
                if (!Int32.TryParse(Parameters.Instance.GetValue("TimeoutFetchReportRequests"), out timeOutInMinutes)) timeOutInMinutes = 2;
            // Replaces the initial 30-second value, e.g. a parameter of "5" gives a 5-minute
            // TimeSpan.
            _sleepTime = new TimeSpan(0, timeOutInMinutes, 0);

            for (;;)
            {
                // The wait comes first, so the main window, created after the login started the
                // watcher, listens before the first poll. Asks the server only while a request is
                // pending and no download runs; each ready report is announced once.
                Thread.Sleep(_sleepTime);
                if (!_suspended && _requestsCount > 0)
                {
                    try
                    {
                        foreach (var report in ServerProxyCommon.Instance.FetchReportRequests().Where(r => r.IsREADY && _announced.Add(r.Id)))
                            OnReportReady(report);
                    }
                    catch (Exception)
                    {
                        // A failed check is retried on the next pass.
                    }
                }
            }
        }

        private static void OnReportReady(ReportRequestMessage report)
        {
            if (ReportIsReady != null)
                ReportIsReady(report);
        }

        public static event Action<ReportRequestMessage> ReportIsReady;
    }
}
