// Stand-in for MediII.Common, the maker's own helper library, which is not to be had here: only
// the members IL.Common calls, written from what IL.Common expects of them.
// MessageHelper.SetACK keeps the `ack` and `action` parameters of the calls it answers; what they
// did cannot be told from the callers, so this stand-in does nothing with either.
using System;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace MediII.Common
{
    public enum LogCatagories
    {
        General,
        WebUIApp,
        AdapterBiz,
        BizBehavior,
        AdapterScan,
        MQAccess,
        Sock
    }

    public class GUIDHelper
    {
        /// <summary>A new GUID as 32 hex digits without hyphens.</summary>
        public static string NewGUID()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>A random number of exactly 19 digits.</summary>
        public static string GetRandomID()
        {
            ulong random = BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0);
            return (1000000000000000000UL + random % 9000000000000000000UL).ToString();
        }
    }

    /// <summary>Writes through the Enterprise Library LogWriter under the category's name.</summary>
    public class LogHelper
    {
        private static readonly LogWriter writer = new LogWriterFactory().Create();

        public static void LogDebug(Exception ex, LogCatagories catagories)
        {
            Write(ex.ToString(), catagories, System.Diagnostics.TraceEventType.Verbose);
        }

        public static void LogDebug(string logContent, LogCatagories catagories)
        {
            Write(logContent, catagories, System.Diagnostics.TraceEventType.Verbose);
        }

        public static void LogInfo(Exception ex, LogCatagories catagories)
        {
            Write(ex.ToString(), catagories, System.Diagnostics.TraceEventType.Information);
        }

        public static void LogInfo(string logContent, LogCatagories catagories)
        {
            Write(logContent, catagories, System.Diagnostics.TraceEventType.Information);
        }

        public static void LogError(string logContent, LogCatagories catagories)
        {
            Write(logContent, catagories, System.Diagnostics.TraceEventType.Error);
        }

        private static void Write(string message, LogCatagories catagories, System.Diagnostics.TraceEventType severity)
        {
            var entry = new LogEntry { ActivityId = Guid.NewGuid(), Message = message, Title = message, TimeStamp = DateTime.Now, Severity = severity };
            entry.Categories.Add(catagories.ToString());
            writer.Write(entry);
        }
    }

    /// <summary>MLLP frame: start block 0x0B, end block 0x1C 0x0D.</summary>
    public class MLLPHelper
    {
        private const string StartBlock = "\x0B";
        private const string EndBlock = "\x1C\x0D";

        public static string AddMLLP(string source)
        {
            return StartBlock + source + EndBlock;
        }

        public static string TrimMLLP(string source, bool trimLeading, bool trimTailing)
        {
            if (trimLeading && source.StartsWith(StartBlock, StringComparison.Ordinal))
                source = source.Substring(StartBlock.Length);
            if (trimTailing && source.EndsWith(EndBlock, StringComparison.Ordinal))
                source = source.Substring(0, source.Length - EndBlock.Length);
            return source;
        }
    }

    public class MessageHelper
    {
        /// <summary>
        /// An HL7 v2.4 ACK: MSH with the given applications, facilities and message type, a new
        /// control ID; then MSA, AA, or AE with errMSG as its text, acknowledging oldMessageID.
        /// </summary>
        public static string SetACK(string messageType, string trriggerEvent, string messageStruct, string sendingApplication, string sendingFaclity,
                                    string receiveApplication, string receiveFacility, string oldMessageID, string errMSG = "", dynamic ack = null, Action<object> action = null)
        {
            var text = new StringBuilder();
            text.Append(string.Join("|", "MSH", "^~\\&", sendingApplication, sendingFaclity, receiveApplication, receiveFacility,
                DateTime.Now.ToString("yyyyMMddHHmmss"), "", messageType + "^" + trriggerEvent + "^" + messageStruct,
                GUIDHelper.NewGUID(), "P", "2.4")).Append('\r');
            if (string.IsNullOrEmpty(errMSG))
                text.Append(string.Join("|", "MSA", "AA", oldMessageID)).Append('\r');
            else
                text.Append(string.Join("|", "MSA", "AE", oldMessageID, errMSG)).Append('\r');
            return text.ToString();
        }
    }
}
