/*
 * Parse ignores its input string and always returns Http.
 */
namespace Velvotra.Transport.Common
{
    public class NetTransportSystemParser
    {
        public static NetTransportSystem Parse(string value)
        {
            return NetTransportSystem.Http;
        }
    }
}
