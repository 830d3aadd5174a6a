using System;
using System.Data;
using System.Threading;

namespace Velvotra.Common
{
    public static class OrderComptFormationWatcher
    {
        public static event Action<DataSet> FormationIsReady;

        private static TimeSpan GetSleepTime()
        {
            int minutes = 30;
            if (Parameters.Instance.Contains("TimeoutFormingParts") &&
                !int.TryParse(Parameters.Instance.GetValue("TimeoutFormingParts"), out minutes))
            {
                minutes = 30;
            }
            return new TimeSpan(0, minutes, 0);
        }

        private static object _guard = new object();
        private static volatile int _requestsCount = 0;
        private static volatile bool _suspended = false;
        /// <summary>
        /// One thread serves all requests; it is started at most once and its loop never exits.
        /// </summary>
        private static Thread _watcherThread = new Thread(WatchForNewRequests) { IsBackground = true };
        private static TimeSpan _sleepTime = new TimeSpan(0, 0, 30);

        public static void NewRequest()
        {
            lock (_guard)
            {
                ++_requestsCount;
                // Runs under _guard so two callers cannot both see Unstarted and start the thread
                // twice.
                EnsureStarted();
            }
        }

        public static void NewRequests(int count)
        {
            // Zero or negative counts are rejected so the pending count can only grow here.
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            lock (_guard)
            {
                _requestsCount += count;
                EnsureStarted();
            }
        }

        /*
         * Метод вызывается в случаях, когда ожидавшийся Watcher`ом ответ все же был получен от сервера штатным
         * способом, и не нужно более контролировать готовность данного формирования через Watcher.
         */
        public static void RequestHandled()
        {
            lock (_guard)
            {
                if (_requestsCount == 0)
                {
                    // Each call must match an earlier request; an extra call throws instead of
                    // letting the count go negative.
                    throw new InvalidOperationException();
                }
                --_requestsCount;
            }
        }

        /* 
         * Watcher может работать в ситуации, когда формирование осуществляется несколькими равноценными потоками
         * (использование нескольких потоков позволяет более наглядно демонстировать процесс формирования пользователю).
         * Однако при этом возможна ситуация, когда в Watcher передается ссылка сразу на несколько таких формирований,
         * в связи с тем, что один из потоков закончил формирование "чуть" раньше другого и данные под него были в
         * базе, в момент когда другой поток проверял, есть ли формирование под его запрос.
         * В таком случае, нам нужно приостановить Watcher до тех пор, пока все "забегающие вперед" формирования не
         * будут обработаны. При обработке результатов формирований Watcher приостанавливается, а по окончанию обработки
         * возобновляется.
         */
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
            {
                _watcherThread.Start();
            }
        }

        private static void WatchForNewRequests()
        {
            while (true)
            {
                // The wait comes first, so the first poll happens at least thirty seconds after a
                // request.
                Thread.Sleep(_sleepTime);

                if (_suspended)
                {
                    continue;
                }

                // The count drops only through RequestHandled, so polling goes on until every
                // request has been handled that way.
                if (_requestsCount == 0)
                {
                    continue;
                }

                DataSet result;
                try
                {
                    result = ServerProxyCommon.Instance.CheckNewFormation();
                }
                catch (Exception)
                {
                    // A failed check is retried on the next pass.
                    continue;
                }
                if (result != null)
                {
                    // A result with no tables is dropped without notifying subscribers.
                    if (result.Tables.Count > 0)
                    {
                        // Subscribers run on the watcher thread and must marshal to the UI thread
                        // themselves.
                        OnReady(result);
                    }
                }
            }
        }

        private static void OnReady(DataSet result)
        {
            if (FormationIsReady!=null)
                FormationIsReady?.Invoke(result);
        }
    }
}
