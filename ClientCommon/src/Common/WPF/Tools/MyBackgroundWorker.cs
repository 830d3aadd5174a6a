using System;
using System.ComponentModel;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// BackgroundWorker, который подключает обработчики только на один запуск: после завершения
    /// они отключаются, так что один и тот же объект можно запускать с разными действиями.
    /// </summary>
    public class MyBackgroundWorker : BackgroundWorker
    {
        public void UseBackgroundWorker(Action<object, DoWorkEventArgs> doWork, Action<object, RunWorkerCompletedEventArgs> runWorkerCompleted, object argument = null)
        {
            UseBackgroundWorker(doWork, runWorkerCompleted, null, argument);
        }

        // несколько аргументов приходят в DoWork одним массивом object[]
        public void UseBackgroundWorker(Action<object, DoWorkEventArgs> doWork, Action<object, RunWorkerCompletedEventArgs> runWorkerCompleted, params object[] arguments)
        {
            UseBackgroundWorker(doWork, runWorkerCompleted, null, (object)arguments);
        }

        public void UseBackgroundWorker(Action<object, DoWorkEventArgs> doWork, Action<object, RunWorkerCompletedEventArgs> runWorkerCompleted,
            Action<object, ProgressChangedEventArgs> progressChanged, object argument)
        {
            // пока объект занят прежним запуском, новый запуск идёт на своём BackgroundWorker с теми же настройками
            BackgroundWorker worker = IsBusy
                ? new BackgroundWorker { WorkerReportsProgress = WorkerReportsProgress, WorkerSupportsCancellation = WorkerSupportsCancellation }
                : this;
            DoWorkEventHandler work = (s, e) => doWork(s, e);
            ProgressChangedEventHandler progress = null;
            RunWorkerCompletedEventHandler completed = null;
            completed = (s, e) =>
            {
                worker.DoWork -= work;
                worker.RunWorkerCompleted -= completed;
                if (progress != null)
                    worker.ProgressChanged -= progress;
                runWorkerCompleted?.Invoke(s, e);
            };

            worker.DoWork += work;
            worker.RunWorkerCompleted += completed;
            if (progressChanged != null)
            {
                progress = (s, e) => progressChanged(s, e);
                worker.WorkerReportsProgress = true;
                worker.ProgressChanged += progress;
            }

            worker.RunWorkerAsync(argument);
        }
    }
}
