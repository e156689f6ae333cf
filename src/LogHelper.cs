/*
 * Routes log calls either to MediII.Common.LogHelper or straight to an Enterprise Library
 * LogWriter. Every method that takes a category, except LogError(Exception), checks it first: SQL
 * turns the text into a timestamped line and hands it to the one-argument LogDebug, which writes a
 * Verbose entry under the "SQL" category, while any other category is mapped by LTOMCatagories and
 * forwarded. LogError(Exception) always writes through the LogWriter itself. That writer is built
 * lazily under a lock and shared by all callers.
 */
using System;
using System.Collections.Generic;

namespace IL.Common
{
    #region LogHelper
    /// <summary>
    /// LogWriter
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// Five f's give five fractional-second digits, so the time part reads like 13:05:09 12345.
        /// </summary>
        private const string dtFormat = "yyyy-MM-dd HH:mm:ss fffff";

        /// <summary>
        /// Lazy init
        /// </summary>
        private static Microsoft.Practices.EnterpriseLibrary.Logging.LogWriter writer;

        /// <summary>
        /// Guards the lazy creation so that concurrent first calls cannot build two writers.
        /// </summary>
        private static readonly object writerLock = new object();

        /// <summary>
        /// Logwriter
        /// </summary>
        private static Microsoft.Practices.EnterpriseLibrary.Logging.LogWriter Writer
        {
            // Every read takes the lock, even after the writer exists.
            get
            {
                // Created once, on first use, so that loading this class does not read the logging
                // configuration.
                lock (writerLock)
                    if (writer == null)
                        writer = new Microsoft.Practices.EnterpriseLibrary.Logging.LogWriterFactory().Create();
                return writer;
            }
        }

        /// <summary>
        /// 分类转换
        /// </summary>
        public static MediII.Common.LogCatagories LTOMCatagories(LogCatagories lc)
        {
            // LogCatagories.SQL has no case here and falls to default, giving General; every
            // caller in this class diverts SQL before calling.
            switch (lc)
            {
                case LogCatagories.General:
                default:
                    return MediII.Common.LogCatagories.General;
                case LogCatagories.WebUIApp:
                    return MediII.Common.LogCatagories.WebUIApp;
                case LogCatagories.AdapterBiz:
                    return MediII.Common.LogCatagories.AdapterBiz;
                case LogCatagories.BizBehavior:
                    return MediII.Common.LogCatagories.BizBehavior;
                case LogCatagories.AdapterScan:
                    return MediII.Common.LogCatagories.AdapterScan;
                case LogCatagories.MQAccess:
                    return MediII.Common.LogCatagories.MQAccess;
                case LogCatagories.Sock:
                    return MediII.Common.LogCatagories.Sock;
            }
        }

        /// <summary>
        /// LogHelper.LogDebug
        /// </summary>
        public static void LogDebug(Exception ex, LogCatagories catagories = LogCatagories.General)
        {
            // On the SQL path only the outer exception's message and stack trace are flattened
            // into text; inner exceptions are not written.
            if (catagories == LogCatagories.SQL)
            {
                // The one-argument overload is chosen here because C# prefers a candidate that
                // needs no default arguments, so this reaches the SQL writer instead of recursing
                // into LogDebug(string, General).
                LogDebug(string.Format("DEBUG {0}：{1}\r\n{2}", DateTime.Now.ToString(dtFormat), ex.Message, ex.StackTrace));
            }
            else
            {
                // Non-SQL exceptions are forwarded as the exception object, with no prefix or
                // timestamp added here.
                MediII.Common.LogHelper.LogDebug(ex, LTOMCatagories(catagories));
            }
        }

        /// <summary>
        /// LogHelper.LogDebug
        /// </summary>
        public static void LogDebug(string logContent, LogCatagories catagories = LogCatagories.General)
        {
            if (catagories == LogCatagories.SQL)
            {
                LogDebug(string.Format("DEBUG {0}：{1}", DateTime.Now.ToString(dtFormat), logContent));
            }
            else
            {
                // Non-SQL text gets the same DEBUG prefix and local timestamp before forwarding,
                // so both paths carry them.
                MediII.Common.LogHelper.LogDebug(string.Format("DEBUG {0}：{1}", DateTime.Now.ToString(dtFormat), logContent), LTOMCatagories(catagories));
            }
        }

        /// <summary>
        /// LogHelper.LogError
        /// </summary>
        public static void LogError(string logContent, LogCatagories catagories = LogCatagories.General)
        {
            if (catagories == LogCatagories.SQL)
            {
                // SQL errors also go through the Verbose SQL writer, so only the ERROR prefix in
                // the text marks them as errors.
                LogDebug(string.Format("ERROR {0}：{1}", DateTime.Now.ToString(dtFormat), logContent));
            }
            else
            {
                MediII.Common.LogHelper.LogError(string.Format("ERROR {0}：{1}", DateTime.Now.ToString(dtFormat), logContent), LTOMCatagories(catagories));
            }
        }

        /// <summary>
        /// LogHelper.LogInfo
        /// </summary>
        public static void LogInfo(Exception ex, LogCatagories catagories = LogCatagories.General)
        {
            if (catagories == LogCatagories.SQL)
            {
                LogDebug(string.Format("IFNO {0}：{1}\r\n{2}", DateTime.Now.ToString(dtFormat), ex.Message, ex.StackTrace));
            }
            else
            {
                MediII.Common.LogHelper.LogInfo(ex, LTOMCatagories(catagories));
            }
        }

        /// <summary>
        /// LogHelper.LogInfo
        /// </summary>
        public static void LogInfo(string logContent, LogCatagories catagories = LogCatagories.General)
        {
            if (catagories == LogCatagories.SQL)
            {
                LogDebug(string.Format("IFNO {0}：{1}", DateTime.Now.ToString(dtFormat), logContent));
            }
            else
            {
                MediII.Common.LogHelper.LogInfo(string.Format("IFNO {0}：{1}", DateTime.Now.ToString(dtFormat), logContent), LTOMCatagories(catagories));
            }
        }

        /// <summary>
        /// LogHelper.LogDebug
        /// </summary>
        /// <param name="debug"></param>
        public static void LogDebug(string debug)
        {
            // Each call gets a fresh ActivityId, and the full text serves as both Message and
            // Title. Any one-argument call with a string lands here, not in the General overload,
            // so a General entry needs the category passed explicitly.
            Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry le = new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry();
            le.ActivityId = Guid.NewGuid();
            le.Categories.Add("SQL");
            le.Message = debug;
            le.TimeStamp = DateTime.Now;
            le.Title = debug;
            le.Severity = System.Diagnostics.TraceEventType.Verbose;
            Writer.Write(le);
        }

        /// <summary>
        /// LogHelper.LogError
        /// </summary>
        public static void LogError(Exception ex, LogCatagories catagories = LogCatagories.General)
        {
            // This never goes through MediII.Common; the category is the enum's own name, e.g.
            // LogCatagories.MQAccess gives "MQAccess", and the entry has Error severity.
            Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry le = new Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry();
            le.ActivityId = Guid.NewGuid();
            le.Categories.Add(catagories.ToString());
            // Exception.ToString already includes the inner exceptions; the loop below records
            // them again as separate keyed properties.
            le.Message = ex.ToString();
            le.TimeStamp = DateTime.Now;
            // The title is the outermost exception's Source, which may be null.
            le.Title = ex.Source;
            le.Severity = System.Diagnostics.TraceEventType.Error;
            // index is the depth in the InnerException chain and prefixes every key, e.g. the
            // outer exception's source is "0:Source" and its first inner one's is "1:Source", so
            // keys never repeat.
            int index = 0;
            while (ex != null)
            {
                le.ExtendedProperties.Add(new KeyValuePair<string, object>( index + ":Time", DateTime.Now.ToString(dtFormat)));
                // A message is recorded only when both Source and Message are non-empty.
                if (!String.IsNullOrEmpty(ex.Source))
                    if (!string.IsNullOrEmpty(ex.Message))
                    le.ExtendedProperties.Add(new KeyValuePair<string, object>(index + ":Message", ex.Message));
                if (!String.IsNullOrEmpty(ex.Source))
                    le.ExtendedProperties.Add(new KeyValuePair<string, object>(index + ":Source", ex.Source));
                if (!String.IsNullOrEmpty(ex.StackTrace))
                    le.ExtendedProperties.Add(new KeyValuePair<string, object>(index + ":StackTrace", ex.StackTrace));
                if (!String.IsNullOrEmpty(ex.HelpLink))
                    le.ExtendedProperties.Add(new KeyValuePair<string, object>(index + ":HelpLink", ex.HelpLink));
                // Only the method name of TargetSite is kept.
                if (ex.TargetSite != null)
                    le.ExtendedProperties.Add(new KeyValuePair<string, object>(index + ":TargetSite", ex.TargetSite.Name));
                index = index + 1;
                ex = ex.InnerException;
            }
            Writer.Write(le);
        }
    }
    #endregion
}
