namespace Velvotra.Common
{
    /// <summary>
    /// Unknown is the last member. Information, the first member, is the default value.
    /// </summary>
    public enum MessageType
    {
        Information,
        Warning,
        Error,
        Accept,
        Unknown
    }
}
