/*
 * Log severities ordered by value, from Trace as zero to Fatal as five.
 */
namespace BeldaZo.Manager.Logging
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
