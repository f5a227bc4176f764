/*
 * Appends timestamped lines to two log files, one for errors and one for info. init sets both
 * paths, and until it is called, or while a path is null, lines for that file are dropped. Every
 * write goes through one shared lock, so lines written from several threads through this class do
 * not interleave. A write that fails with an I/O or access error is swallowed.
 */
namespace dalnetix
{
    using System;
    using System.IO;

    public static class CLog
    {
        #region Fields

        private static string myErrorFile = null;

        private static string myInfoFile = null;

        private static readonly object myLock = new object();

        #endregion

        #region Methods

        public static void init(string _errorFile, string _infoFile)
        {
            // init can be called again; later lines go to the new paths.
            myErrorFile = _errorFile;
            myInfoFile = _infoFile;
        }

        public static void logError(string _text)
        {
            write(myErrorFile, _text);
        }

        public static void logError(string _source, Exception _e)
        {
            // Concatenating the exception calls its ToString, so its type, message and stack trace
            // all end up in the line.
            write(myErrorFile, "[" + _source + "] " + _e);
        }

        public static void logInfo(string _source, string _text)
        {
            write(myInfoFile, "[" + _source + "] " + _text);
        }

        // Appends the line "yyyy-MM-dd HH:mm:ss.fff <text>"; before init there is no file and nothing is written.
        private static void write(string _file, string _text)
        {
            if (_file == null)
            {
                return;
            }

            lock (myLock)
            {
                try
                {
                    File.AppendAllText(_file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + _text + Environment.NewLine);
                }
                catch (IOException)
                {
                    // a log line that cannot be written must not break its caller
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        #endregion
    }
}
