/*
 * Lists the available transport systems; Http is its only member.
 */
namespace Velvotra.Transport.Common
{
    public enum NetTransportSystem
    {
        Http,
    }
}
