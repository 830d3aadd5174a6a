/*
 * Contract for running a delegate against a channel supplied by the keeper, with or without a
 * result.
 */
using System;

namespace Velvotra.Common.WcfTools
{
    internal interface IChannelKeeper<TChannel> : IDisposable
        where TChannel : class
    {
        void WithChannel(Action<TChannel> action);
        TResult WithChannel<TResult>(Func<TChannel, TResult> action);
    }
}
