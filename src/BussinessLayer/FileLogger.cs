using System;
using System.Configuration;
using System.IO;

namespace FileLogger
{
    /// <summary>Kinds of log line; the controllers name them in several spellings.</summary>
    public enum MessageType
    {
        ControllerIN, ControllerOut, Critical, DEBUG, DataLogging, DataTrace, Debug, Diagnostic, ERROR, EXCEPTION,
        End, Error, ErrorTrace, Exception, Exit, FORCED, FlowTrace, FunctionEntry, FunctionExit, INFO, Info,
        Information, LOG, Message, NORMAL, Normal, OUTPUT, Request, Response, Start, Success, Trace, end, error,
        exception, info
    }

    /// <summary>Writes dated lines to a file a day in the folder that the LogFolder setting names.</summary>
    public class FileLogger
    {
        public static readonly FileLogger SingleInstance = new FileLogger();
        private static readonly object gate = new object();

        public void LogMessage(string message)
        {
            LogMessage(message, MessageType.Information);
        }

        public void LogMessage(string message, MessageType type)
        {
            string folder = ConfigurationManager.AppSettings["LogFolder"] ?? "logs";
            lock (gate)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, DateTime.UtcNow.ToString("yyyy-MM-dd") + ".log"),
                    DateTime.UtcNow.ToString("HH:mm:ss.fff") + " [" + type + "] " + message + Environment.NewLine);
            }
        }
    }
}
