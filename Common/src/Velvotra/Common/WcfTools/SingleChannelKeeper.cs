/*
 * Holds at most one channel, created lazily and recreated when it is no longer alive. Every call,
 * and Dispose, runs under _guard for its full length, so calls on one instance are strictly
 * serialized and a slow call blocks all others. In disposable mode the channel is closed and
 * cleared after each successful call, so the next call builds a fresh one.
 */
using System;

namespace Velvotra.Common.WcfTools
{
    internal class SingleChannelKeeper<TChannel> : IChannelKeeper<TChannel>, IDisposable
        where TChannel : class
    {
        private Func<TChannel> _channelFactory;
        private TChannel _channel;
        private bool _disposable;
        private bool _disposed;
        private object _guard = new object();

        public SingleChannelKeeper(Func<TChannel> channelFactory, bool disposable = false)
        {
            _channelFactory = channelFactory;
            _disposable = disposable;
            _disposed = false;
        }

        public void WithChannel(Action<TChannel> action)
        {
            lock (_guard)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                var channel = GetChannel();

                // If the delegate throws, the close below is skipped and the channel is kept;
                // GetChannel checks its state on the next call.
                action(channel);

                if (_disposable)
                {
                    CloseChannel();
                }
            }
        }

        public TResult WithChannel<TResult>(Func<TChannel, TResult> func)
        {
            lock (_guard)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                var channel = GetChannel();

                var result = func(GetChannel());

                if (_disposable)
                {
                    CloseChannel();
                }

                return result;
            }
        }

        private TChannel GetChannel()
        {
            if (_channel == null)
            {
                _channel = _channelFactory();
            }
            else if (!ChannelUtils.IsAlive(_channel))
            {
                // A channel that is not alive is closed or aborted before it is replaced, so the
                // old one is not left open.
                ChannelUtils.CloseOrAbort(_channel);
                _channel = _channelFactory();
            }

            return _channel;
        }

        private void CloseChannel()
        {
            if (_channel != null)
            {
                ChannelUtils.CloseOrAbort(_channel);
                _channel = null;
            }
        }

        public void Dispose()
        {
            lock (_guard)
            {
                if (!_disposed)
                {
                    // Runs under the lock, so disposal waits for any call in progress to finish
                    // first.
                    CloseChannel();
                    _channelFactory = null;
                    _disposed = true;
                }
            }
        }
    }
}
