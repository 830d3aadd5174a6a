namespace Velvotra.Common.OpenAuction
{
    // Действие, ожидаемое от сервера
    internal enum ServerAction
    {
        /// <summary>
        /// Zero is the default, so an unassigned ServerAction means waiting.
        /// </summary>
        Wait = 0,
        Load = 1,
        Update = 2
    }
}
