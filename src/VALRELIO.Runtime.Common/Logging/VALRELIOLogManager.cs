/*
 * Hands out loggers that write each message as one line to System.Diagnostics.Trace, tagged with
 * the level and the full name of the type the logger was requested for. Each GetLogger call
 * creates a new logger; none are cached.
 */
using System;
using System.Diagnostics;

namespace VALRELIO.Runtime.Common.Logging
{
    /// <summary>
    /// 日志级别
    /// </summary>
    public enum LogLevel
    {
        DebugMode,
        Info,
        Warn,
        Error,
        /// <summary>
        /// INFO and WARN have the same values as Info and Warn, so they compare equal, and
        /// formatting such a value may print either name.
        /// </summary>
        INFO = Info,
        WARN = Warn
    }

    /// <summary>
    /// 日志记录器
    /// </summary>
    public interface IGTPLog
    {
        void WriteTraceLog(LogLevel level, string message);
    }

    /// <summary>
    /// 日志管理器：记录器写入 System.Diagnostics.Trace
    /// </summary>
    public static class VALRELIOLogManager
    {
        public static IGTPLog GetLogger(Type type)
        {
            return new TraceLog(type.FullName);
        }

        /// <summary>
        /// Same as GetLogger(typeof(T)), so the tag is T's full name.
        /// </summary>
        public static IGTPLog GetLogger<T>()
        {
            return GetLogger(typeof(T));
        }

        private class TraceLog : IGTPLog
        {
            private readonly string _name;

            public TraceLog(string name)
            {
                _name = name;
            }

            public void WriteTraceLog(LogLevel level, string message)
            {
                // A Warn message "x" from a logger for type A.B gives a line such as "[Warn] A.B:
                // x".
                Trace.WriteLine(string.Format("[{0}] {1}: {2}", level, _name, message));
            }
        }
    }
}
