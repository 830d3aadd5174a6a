/*
 * Public facade over a channel keeper. Invoke runs caller code against a channel chosen by the
 * keeper's strategy, and the Connect family opens a channel through the same keeper to check that
 * the service can be reached. Dispose releases the keeper and its channels.
 */
using System;
using System.ServiceModel;
using System.Threading;

namespace Velvotra.Common.WcfTools
{
    public class ServiceInvoker<TChannel> : IDisposable
        where TChannel : class
    {
        private IChannelKeeper<TChannel> _channelKeeper;

        internal ServiceInvoker(IChannelKeeper<TChannel> channelKeeper)
        {
            _channelKeeper = channelKeeper;
        }

        public void Invoke(Action<TChannel> action)
        {
            _channelKeeper.WithChannel(action);
        }

        /// <summary>
        /// With the pooled keeper, this overload also retries once on a broken channel, which the
        /// Action overload does not.
        /// </summary>
        public TResult Invoke<TResult>(Func<TChannel, TResult> func)
        {
            return _channelKeeper.WithChannel(func);
        }

        public void Connect()
        {
            // With a disposable keeper the opened channel is closed straight afterwards, so this
            // only proves that a connection could be made.
            _channelKeeper.WithChannel(channel => ChannelUtils.Open(channel));
        }

        public void Connect(int trials, int delay)
        {
            // trials counts all attempts. With 3 and a delay of 500, up to three Opens run with
            // 500 ms sleeps between them, and the third failure is thrown. Only
            // CommunicationException is retried.
            do
            {
                try
                {
                    _channelKeeper.WithChannel(channel => ChannelUtils.Open(channel));
                    break;
                }
                catch (CommunicationException e)
                {
                    trials--;
                    if (trials <= 0)
                    {
                        throw e;
                    }

                    Thread.Sleep(delay);
                }
            } while (true);
        }

        public bool TryConnect()
        {
            try
            {
                _channelKeeper.WithChannel(channel => ChannelUtils.Open(channel));
                return true;
            }
            catch (CommunicationException)
            {
                // Only CommunicationException becomes false; other exceptions still reach the
                // caller.
                return false;
            }
        }

        public bool TryConnect(out string errorMessage)
        {
            try
            {
                _channelKeeper.WithChannel(channel => ChannelUtils.Open(channel));
                errorMessage = null;
                return true;
            }
            catch (CommunicationException e)
            {
                errorMessage = e.Message;
                return false;
            }
        }

        public bool TryConnect(out CommunicationException exception)
        {
            try
            {
                _channelKeeper.WithChannel(channel => ChannelUtils.Open(channel));
                exception = null;
                return true;
            }
            catch (CommunicationException e)
            {
                exception = e;
                return false;
            }
        }

        public void Dispose()
        {
            // Nulling the keeper makes repeated Dispose calls harmless.
            if (_channelKeeper != null)
            {
                _channelKeeper.Dispose();
                _channelKeeper = null;
            }
        }
    }
}
