// Stand-in for the Intel XTU SDK (IronCity.Common) and the service and hardware behind it: the XTU log.
using System;
using System.IO;

namespace IronCity.Common
{
    /// <summary>
    /// Opens the XTU log file of an application.
    /// </summary>
    public static class Log
    {
        internal static string FilePath { get; private set; }

        public static void Initialize(string application, string folder)
        {
            Directory.CreateDirectory(folder);
            FilePath = Path.Combine(folder, application + ".log");
        }
    }

    /// <summary>
    /// Appends timestamped lines to the log opened by <see cref="Log.Initialize"/>; nothing before that.
    /// </summary>
    public static class XtuLog
    {
        private static readonly object WriteLock = new object();

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Debug(string message)
        {
            Write("DEBUG", message);
        }

        private static void Write(string level, string message)
        {
            if (Log.FilePath == null)
            {
                return;
            }
            lock (WriteLock)
            {
                File.AppendAllText(Log.FilePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {message}{Environment.NewLine}");
            }
        }
    }

    public static class FileSystemCommon
    {
        public static string XtuLogDataDirectory =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intel", "XTU", "Logs");
    }
}
