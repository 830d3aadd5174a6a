/*
 * Byte-array message contract: send, receive with a server time, plus a Proof call.
 */
using System;

namespace Velvotra.Transport.Common
{
    public interface ITransportMarshal
    {
        byte[] SendMessage(byte[] message);
        byte[] GetMessage(byte[] message, out Int64 serverTime);

        void Proof();
    }
}
