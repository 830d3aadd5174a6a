namespace Velvotra.Transport.Client
{
    /// <summary>
    /// Состояние связи с сервером, передаваемое в StatusChangedEventArg.
    /// </summary>
    public enum TransportServerStatus
    {
        Normal,
        Busy,
        Reconnecting
    }

    public delegate void StatusChangedEventHandler(StatusChangedEventArg e);

    public delegate void ServerDuplexReplyEventHandler(ServerDuplexReplyEventArgs e);
}
