/*
 * Thin helpers that cast a channel to ICommunicationObject and then read its state, open, close or
 * abort it; an object of any other type fails the cast.
 */
using System.ServiceModel;

namespace Velvotra.Common.WcfTools
{
    internal static class ChannelUtils
    {
        public static CommunicationState GetState(object channel)
        {
            var comm = (ICommunicationObject)channel;
            return comm.State;
        }

        public static bool IsAlive(object channel)
        {
            var comm = (ICommunicationObject)channel;
            // Created, Opening and Opened count as usable; Closing, Closed and Faulted make the
            // keepers replace the channel.
            return (comm.State == CommunicationState.Created || comm.State == CommunicationState.Opening || comm.State == CommunicationState.Opened);
        }

        public static void Open(object channel)
        {
            var comm = (ICommunicationObject)channel;
            comm.Open();
        }

        public static void Close(object channel)
        {
            var comm = (ICommunicationObject)channel;
            comm.Close();
        }

        public static void Abort(object channel)
        {
            var comm = (ICommunicationObject)channel;
            comm.Abort();
        }

        public static void CloseOrAbort(object channel)
        {
            var comm = (ICommunicationObject)channel;

            // A faulted channel cannot close gracefully, so it is aborted. A channel that is
            // already closed is left alone, and a Close that fails with CommunicationException
            // falls back to Abort.
            if (comm.State == CommunicationState.Faulted)
            {
                comm.Abort();
                return;
            }

            if (comm.State != CommunicationState.Closed)
            {
                try
                {
                    comm.Close();
                }
                catch (CommunicationException)
                {
                    comm.Abort();
                }
            }
        }
    }
}
