/*
 * Starts two runs on one worker, holds both at a shared gate, then releases them and expects each
 * completion to report its own argument.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Velvotra.Common.WPF.Tools;
using Xunit;

namespace Velvotra.Tests.Tools
{
    public class MyBackgroundWorkerTests
    {
        // OrderRemarkTypeListVM.WindowLoaded starts two loads on one worker: both must complete
        [Fact]
        public void TwoRunsOnOneInstanceBothComplete()
        {
            var worker = new MyBackgroundWorker();
            var release = new ManualResetEventSlim();
            var done = new CountdownEvent(2);
            var results = new ConcurrentBag<object>();
            // Both runs wait on the same event for up to five seconds, so the second run is
            // started while the first is still working.
            Action<object, DoWorkEventArgs> doWork = (s, e) => { release.Wait(5000); e.Result = e.Argument; };
            Action<object, RunWorkerCompletedEventArgs> completed = (s, e) => { results.Add(e.Error ?? e.Result); done.Signal(); };

            worker.UseBackgroundWorker(doWork, completed, (object)"types");
            worker.UseBackgroundWorker(doWork, completed, (object)"directories");
            release.Set();

            Assert.True(done.Wait(10000));
            // The results are sorted because the completion order is not fixed; an error would
            // take the place of a result and fail the comparison.
            Assert.Equal(new object[] { "directories", "types" }, results.OrderBy(x => x.ToString()));
        }
    }
}
