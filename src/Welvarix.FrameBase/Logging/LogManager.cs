/*
 * Appends each log message as a timestamped line to one file, and LogManager is its own writer, so
 * WriteLog and Writer.Write both reach the same Write method. Each write runs under one lock,
 * fixes the file path on first use, creates its folder, and drops IO and access errors.
 */
using System;
using System.Globalization;
using System.IO;
using Welvarix.FrameBase.Utility.Generic;

namespace Welvarix.FrameBase.Logging
{
    public interface ILogWriter
    {
        void Write(string message);
    }

    public interface ILogManager
    {
        ILogWriter Writer { get; }
        void WriteLog(string message);
    }

    /// <summary>
    /// Appends timestamped lines to a log file, by default Logs\Welvarix.log in the common
    /// application data folder. A log that cannot be written never stops the caller.
    /// </summary>
    public class LogManager : ILogManager, ILogWriter
    {
        /// <summary>
        /// Serializes writes from all threads so that appended lines never interleave.
        /// </summary>
        private readonly object gate = new object();
        private string logFile;

        public ILogWriter Writer
        {
            get { return this; }
        }

        public void WriteLog(string message)
        {
            Write(message);
        }

        public void Write(string message)
        {
            lock (gate)
            {
                try
                {
                    // The path is built once and kept for later writes.
                    if (logFile == null) logFile = Path.Combine(SpecialFolder.CommonApplicationData, "Logs", "Welvarix.log");
                    Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                    // The invariant culture keeps the stamp format the same whatever the UI
                    // language is.
                    File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
