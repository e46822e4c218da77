/*
 * Severity levels ordered by value, from DEBUG at -1 up to FATAL at 3.
 */
namespace CalbeVo.Diagnostic
{
    public enum ELogLevel
    {
        DEBUG = -1,
        INFO = 0,
        WARNING = 1,
        ERROR = 2,
        FATAL = 3
    }
}
