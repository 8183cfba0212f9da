namespace Garsaza.Common.Setup
{
    /// <summary>
    /// Result of the last ping of an application's site; None when it was never pinged.
    /// </summary>
    public enum PingState
    {
        None = 0,
        Up = 1,
        Down = 2
    }
}
