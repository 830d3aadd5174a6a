/*
 * Lends channels from a bounded pool. A semaphore caps how many calls can hold a channel at once,
 * idle channels wait in a queue, and a set records every channel created so that Dispose can close
 * them. Each WithChannel call takes a channel through GetChannel, runs the delegate, and hands the
 * channel back through ReleaseChannel in a finally block. The overload that returns a result also
 * replaces a broken channel once and repeats the call. The queue and the set are touched only
 * under _guard, while the semaphore wait happens outside it.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Velvotra.Common.WcfTools
{
    internal class ChannelPoolKeeper<TChannel> : IChannelKeeper<TChannel>, IDisposable
        where TChannel : class
    {
        private Func<TChannel> _channelFactory;
        private bool _disposable;
        private Queue<TChannel> _freeChannels;
        private HashSet<TChannel> _allChannels;
        private Semaphore _semaphore;
        private bool _disposed;
        private object _guard = new object();

        public ChannelPoolKeeper(Func<TChannel> channelFactory, int poolCapacity, bool disposable = false)
        {
            _channelFactory = channelFactory;
            _disposable = disposable;
            _freeChannels = new Queue<TChannel>();
            _allChannels = new HashSet<TChannel>();
            // The initial and maximum counts both equal poolCapacity. With 4, a fifth concurrent
            // caller blocks in GetChannel until a channel is released, and Semaphore rejects a
            // capacity below 1.
            _semaphore = new Semaphore(poolCapacity, poolCapacity);
            _disposed = false;
        }

        public void WithChannel(Action<TChannel> action)
        {
            var channel = GetChannel();

            try
            {
                action(channel);

                // In disposable mode the closed channel is still queued by the finally block; the
                // next GetChannel finds it is not alive and replaces it.
                if (_disposable)
                {
                    CloseChannel(channel);
                }
            }
            finally
            {
                ReleaseChannel(channel);
            }
        }

        public TResult WithChannel<TResult>(Func<TChannel, TResult> func)
        {
            var channel = GetChannel();

            try
            {
                var result = func(channel);

                if (_disposable)
                {
                    CloseChannel(channel);
                }

                return result;
            }
            // Only a broken channel is replaced and the call repeated. A fault sent back by the
            // service, or any other error of the call itself, reaches the caller unrepeated.
            catch (Exception e) when (e is TimeoutException || (e is CommunicationException && !(e is FaultException)))
            {
                Console.WriteLine(e.Message + e.StackTrace);

                // The slot is given back before GetChannel waits again, so the retry never holds
                // two slots; with capacity 1 it would otherwise block forever. Reassigning channel
                // makes the finally block queue the new channel rather than the broken one.
                CloseChannel(channel);
                _semaphore.Release();
                channel = GetChannel();

                var retryResult = func(channel);

                if (_disposable)
                {
                    CloseChannel(channel);
                }

                return retryResult;
            }
            finally
            {
                ReleaseChannel(channel);
            }
        }

        private TChannel GetChannel()
        {
            // Blocks until a slot is free. An empty queue means a new channel is created, and a
            // dead queued channel is closed and replaced.
            _semaphore.WaitOne();

            TChannel channel = FetchChannel();

            if (channel == null)
            {
                channel = CreateChannel();
            }
            else if (!ChannelUtils.IsAlive(channel))
            {
                CloseChannel(channel);
                channel = CreateChannel();
            }

            return channel;
        }

        private void ReleaseChannel(TChannel channel)
        {
            lock (_guard)
            {
                // Once the pool is disposed, handing a channel back throws, and the semaphore is
                // not released.
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                _freeChannels.Enqueue(channel);
            }

            _semaphore.Release();
        }

        private TChannel FetchChannel()
        {
            lock (_guard)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                return (_freeChannels.Count > 0) ? _freeChannels.Dequeue() : null;
            }
        }

        private TChannel CreateChannel()
        {
            lock (_guard)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                var channel = _channelFactory();

                _allChannels.Add(channel);

                return channel;
            }
        }

        private void CloseChannel(TChannel channel)
        {
            lock (_guard)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                _allChannels.Remove(channel);
            }

            ChannelUtils.CloseOrAbort(channel);
        }

        public void Dispose()
        {
            lock (_guard)
            {
                if (!_disposed)
                {
                    // Closes every tracked channel in parallel, whether it is idle or still lent
                    // out; later calls fail with ObjectDisposedException.
                    Parallel.ForEach(_allChannels, c => ChannelUtils.CloseOrAbort(c));

                    _allChannels = null;
                    _freeChannels = null;
                    _channelFactory = null;

                    _semaphore.Dispose();

                    _disposed = true;
                }
            }
        }
    }
}
