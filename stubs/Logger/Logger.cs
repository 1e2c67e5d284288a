// Stand-in for the maker's separate logging library: it writes each line through
// System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Logger
{
    /// <summary>
    /// Writes the engine's log lines through System.Diagnostics.Trace, to whatever listeners the
    /// caller has added.
    /// </summary>
    public class Logger
    {
        public void Info(string text, string source)
        {
            Trace.WriteLine(text, source);
        }

        public void Info(string text, string source, string direction)
        {
            Trace.WriteLine(direction + ": " + text, source);
        }

        public void Error(Exception exception, string source)
        {
            Trace.TraceError("{0}: {1}", source, exception);
        }
    }
}
