/*
 * Delegate signature for handlers that receive transport error event data.
 */
namespace Velvotra.Common
{
    public delegate void TransportErrorEventHandler(TransportErrorEventArgs e);
}
