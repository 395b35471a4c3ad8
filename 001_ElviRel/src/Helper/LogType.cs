/*
 * Names the levels a log entry can be written under.
 */
namespace ElviRel.Helper
{
    public enum LogType
    {
        Error,
        Info,
        Trace
    }
}
