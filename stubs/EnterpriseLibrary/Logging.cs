// Stand-in for Enterprise Library's logging block (Microsoft.Practices.EnterpriseLibrary.Logging),
// which is not to be had here: only the members IL.Common calls. LogWriter appends each entry as
// text to the file that appSettings "LogFile" names, relative to the application's folder.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        public Guid ActivityId { get; set; }
        public ICollection<string> Categories { get; set; } = new List<string>();
        public string Message { get; set; }
        public DateTime TimeStamp { get; set; }
        public string Title { get; set; }
        public TraceEventType Severity { get; set; }
        public IDictionary<string, object> ExtendedProperties { get; set; } = new Dictionary<string, object>();
    }

    public class LogWriterFactory
    {
        public LogWriter Create()
        {
            return new LogWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["LogFile"]));
        }
    }

    public class LogWriter
    {
        private static readonly object fileLock = new object();
        private readonly string fileName;

        public LogWriter(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Writes every entry, whatever its categories or severity. Enterprise Library instead
        /// passes each entry through the configured filters and routes it to the listeners of its
        /// categories.
        /// </summary>
        public void Write(LogEntry log)
        {
            var text = new StringBuilder();
            text.AppendLine("Timestamp: " + log.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            text.AppendLine("ActivityId: " + log.ActivityId);
            text.AppendLine("Severity: " + log.Severity);
            text.AppendLine("Category: " + string.Join(", ", log.Categories));
            text.AppendLine("Title: " + log.Title);
            text.AppendLine("Message: " + log.Message);
            foreach (var property in log.ExtendedProperties)
                text.AppendLine(property.Key + ": " + property.Value);
            text.AppendLine("----------------------------------------");
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                File.AppendAllText(fileName, text.ToString(), Encoding.UTF8);
            }
        }
    }
}
