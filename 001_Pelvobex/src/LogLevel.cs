namespace Pelvobex
{
    /// <summary>
    /// Log message levels. A message is written when its level is at or below the logger's level,
    /// so Error is always written and Info only at the most verbose setting.
    /// </summary>
    public enum LogLevel
    {
        Error,
        Warning,
        Info
    }
}
