namespace Garsaza.AtHome.Infrastructure
{
    /// <summary>
    /// Severity of a Message.
    /// </summary>
    public enum MessageType
    {
        Error = 1,
        Warning = 2,
        Information = 4,
        Success = 8
    }
}
