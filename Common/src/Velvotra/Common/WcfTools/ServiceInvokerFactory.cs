/*
 * Builds ServiceInvoker instances over one of three keepers: a single shared channel with
 * serialized calls, a pool capped at poolCapacity concurrent channels, or one channel per thread.
 * Setting disposable closes the channel after each successful call; PerThread has no such option.
 */
using System;

namespace Velvotra.Common.WcfTools
{
    public static class ServiceInvokerFactory
    {
        public static ServiceInvoker<T> Single<T>(Func<T> channelFactory, bool disposable = false)
            where T : class
        {
            return new ServiceInvoker<T>(new SingleChannelKeeper<T>(channelFactory, disposable));
        }

        public static ServiceInvoker<T> Pooled<T>(Func<T> channelFactory, int poolCapacity, bool disposable = false)
            where T : class
        {
            return new ServiceInvoker<T>(new ChannelPoolKeeper<T>(channelFactory, poolCapacity, disposable));
        }

        public static ServiceInvoker<T> PerThread<T>(Func<T> channelFactory)
            where T : class
        {
            return new ServiceInvoker<T>(new PerThreadChannelKeeper<T>(channelFactory));
        }
    }
}
