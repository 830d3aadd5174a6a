/*
 * Gives each thread its own channel, keyed by managed thread id, and reuses it on every later call
 * from that thread. Lookup and creation run under _guard, but the delegate runs outside the lock.
 * Threads therefore use their channels concurrently, with no upper bound and no closing after each
 * call. Dispose closes all stored channels.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvotra.Common.WcfTools
{
    internal class PerThreadChannelKeeper<TChannel> : IChannelKeeper<TChannel>, IDisposable
        where TChannel : class
    {
        private Func<TChannel> _channelFactory;
        private Dictionary<int, TChannel> _channelPool;
        private bool _disposed;
        private object _guard = new object();

        public PerThreadChannelKeeper(Func<TChannel> channelFactory)
        {
            _channelFactory = channelFactory;
            _channelPool = new Dictionary<int, TChannel>();
            _disposed = false;
        }

        public void WithChannel(Action<TChannel> action)
        {
            var channel = GetChannel();

            // Exceptions pass straight through; the channel stays stored and is checked for
            // liveness on the next call.
            action(channel);
        }

        public TResult WithChannel<TResult>(Func<TChannel, TResult> func)
        {
            var channel = GetChannel();

            return func(channel);
        }

        private TChannel GetChannel()
        {
            TChannel channel = FetchChannel();

            if (channel == null)
            {
                channel = CreateChannel();
            }
            else if (!ChannelUtils.IsAlive(channel))
            {
                // A dead channel is replaced, and CreateChannel overwrites this thread's
                // dictionary entry.
                ChannelUtils.CloseOrAbort(channel);
                channel = CreateChannel();
            }

            return channel;
        }

        private TChannel FetchChannel()
        {
            var tid = Thread.CurrentThread.ManagedThreadId;

            lock (_guard)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                TChannel channel;

                return (_channelPool.TryGetValue(tid, out channel)) ? channel : null;
            }
        }

        private TChannel CreateChannel()
        {
            var tid = Thread.CurrentThread.ManagedThreadId;

            lock (_guard)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                // Indexer assignment adds or overwrites the entry for this thread; channels of
                // threads that have ended stay in the dictionary until Dispose.
                TChannel channel = _channelPool[tid] = _channelFactory();

                return channel;
            }
        }

        public void Dispose()
        {
            lock (_guard)
            {
                if (!_disposed)
                {
                    // Closes every stored channel in parallel, then nulls the fields, so any later
                    // call throws ObjectDisposedException.
                    Parallel.ForEach(_channelPool.Values, c => ChannelUtils.CloseOrAbort(c));

                    _channelPool = null;
                    _channelFactory = null;
                    _disposed = true;
                }
            }
        }
    }
}
