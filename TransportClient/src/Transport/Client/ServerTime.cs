namespace Velvotra.Transport.Client
{
    /// <summary>
    /// Время сервера (в тиках), полученное при последнем обращении через HttpRemoteClient.
    /// </summary>
    public static class ServerTime
    {
        public static long TimeInTicks;
    }
}
