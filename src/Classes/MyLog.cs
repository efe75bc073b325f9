/*
 * Builds one timestamped line per call and appends it to log.txt in a Settings folder under the
 * application base directory; the three-argument overload passes no exception.
 */
using System;
using System.IO;

namespace Close.Classes
{
    /// <summary>
    /// Appends one line per entry to Settings\log.txt beside the executable.
    /// </summary>
    public static class MyLog
    {
        public enum LogType { Message, Warning, Error }

        public static void Write(LogType type, string title, string message)
        {
            Write(type, title, message, null);
        }

        public static void Write(LogType type, string title, string message, Exception ex)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings");
            // CreateDirectory returns without error when the folder already exists, so it runs on
            // every write.
            Directory.CreateDirectory(folder);
            // The s format gives a sortable local timestamp; an exception's ToString text follows
            // the message after one space, and without one the line ends at the message.
            string line = string.Format("{0:s} {1} {2}: {3}{4}", DateTime.Now, type, title, message, ex == null ? string.Empty : " " + ex);
            File.AppendAllText(Path.Combine(folder, "log.txt"), line + Environment.NewLine);
        }
    }
}
